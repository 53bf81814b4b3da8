using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// Keeps the current render target, loads the host's scene into the renderer, pushes changes
    /// to it, and runs the devices, activation and background image commands.
    /// </summary>
    public static class RenderManager
    {
        static Node m_CurrentRenderTargetNode = null;

        /// <summary>
        /// Set by Cancel while a scene loads; the export context reads it and stops.
        /// </summary>
        public static bool m_CancelLoad = false;

        // The last load's figures, shown by the viewport when DisplayDiagnostics is set.
        public static int m_LoadedElements = 0;
        public static int m_LoadedTriangles = 0;
        public static int m_ElementsWithoutMaterial = 0;

        public static Node GetCurrentRenderTargetNode()
        {
            return m_CurrentRenderTargetNode;
        }

        /// <summary>
        /// Only records the node: it is handed to the renderer once its mesh, resolution and
        /// camera pins are set.
        /// </summary>
        public static void SetCurrentRenderTarget(Node node)
        {
            m_CurrentRenderTargetNode = node;
        }

        /// <summary>
        /// Frees a replaced render target's renderer nodes, unless it is still current or still
        /// the render target of a view or the default one.
        /// </summary>
        public static void DeleteOldRendertarget(Node oldNode)
        {
            if (oldNode == null || oldNode == m_CurrentRenderTargetNode || ViewManager.NodeIsAView(oldNode))
                return;
            if (oldNode.m_OctaneApiNode != IntPtr.Zero)
            {
                // The geometry group now hangs on the new render target, so it is let go first.
                OctaneWrapper.SetPinNodeByPinName(oldNode.m_OctaneApiNode, "mesh", IntPtr.Zero);
                OctaneWrapper.DestroyNode(oldNode.m_OctaneApiNode);
            }
            oldNode.ClearAllOctaneApiNodeReferences();
        }

        /// <summary>
        /// Pushes the changed nodes to the renderer. A redraw keeps the render going (imager,
        /// post-processing, maxsamples); any other change restarts it.
        /// </summary>
        public static void UpdateChangeManager(bool requiresRedraw = false)
        {
            if (m_CurrentRenderTargetNode == null || m_CurrentRenderTargetNode.m_OctaneApiNode == IntPtr.Zero)
                return;
            OctaneWrapper.UpdateChangeManager(requiresRedraw);
        }

        public static Node GetResolutionNode()
        {
            Node filmSettings = m_CurrentRenderTargetNode.GetChildNode("filmSettings");
            Node resolutionNode = filmSettings != null ? filmSettings.GetChildNode("resolution") : null;
            if (resolutionNode == null)
                resolutionNode = m_CurrentRenderTargetNode.GetChildNode("resolution");
            return resolutionNode;
        }

        /// <summary>
        /// With the resolution unlocked, the resolution follows the viewport's panel less the
        /// padding; the camera follows the host's view.
        /// </summary>
        public static void SetResolutionAndCameraPins()
        {
            if (UiManager.IsViewportOpen())
            {
                Node resolutionNode = GetResolutionNode();
                resolutionNode.m_NodeValueInt3.x = Math.Max(1, UiManager.GetViewportForm().panel1.Width - UiManager.m_ViewportPadding);
                resolutionNode.m_NodeValueInt3.y = Math.Max(1, UiManager.GetViewportForm().panel1.Height - UiManager.m_ViewportPadding);
                resolutionNode.SetOctaneApiNodeValue();
                resolutionNode.SetTreeItemText();
            }
            UpdateCameraMonitor();
        }

        /// <summary>
        /// Copies the host's active 3D view into the thin-lens camera: position, target and up,
        /// in the renderer's millimetre, Y-up space. A locked camera keeps its own place.
        /// </summary>
        public static void UpdateCameraMonitor()
        {
            if (UiManager.IsCameraLocked() || m_CurrentRenderTargetNode == null)
                return;
            ElementIndex activeView = HostManager.GetActive3dView();
            Node cameraNode = m_CurrentRenderTargetNode.GetChildNode("camera");
            if (activeView == null || cameraNode == null || cameraNode.m_OctaneApiNodeType != OctaneNodeType.NODETYPE_THINLENSCAMERA)
                return;
            ViewOrientation3D orientation = (HostManager.GetElement(activeView.m_ViewIndex) as View3D).GetOrientation();
            XYZ eye = orientation.EyePosition;
            XYZ target = eye + orientation.ForwardDirection;
            SetCameraPin(cameraNode, "pos", ConvertPoint(eye));
            SetCameraPin(cameraNode, "target", ConvertPoint(target));
            // The up direction is a unit vector: it takes the axis swap, but no rounding to whole
            // millimetres, which would tilt it.
            XYZ up = orientation.UpDirection;
            SetCameraPin(cameraNode, "up", new ApiVector((float)up.X, (float)up.Z, (float)up.Y));
        }

        static ApiVector ConvertPoint(XYZ point)
        {
            return HostManager.ConvertAxis(HostManager.ConvertFeetToMillimetres(point.X), HostManager.ConvertFeetToMillimetres(point.Y), HostManager.ConvertFeetToMillimetres(point.Z));
        }

        static void SetCameraPin(Node cameraNode, string pinName, ApiVector v)
        {
            Node pinNode = cameraNode.GetChildNode(pinName);
            if (pinNode == null)
                return;
            pinNode.m_NodeValueFloat4 = new Float4(v.x, v.y, v.z, 0);
            pinNode.SetOctaneApiNodeValue();
            pinNode.SetTreeItemText();
        }

        /// <summary>
        /// Loads the active 3D view into the renderer: the host's exporter builds the scene's mesh,
        /// the materials and proxies are wired onto a geometry group on the render target's mesh
        /// pin, then the resolution and camera pins are set and the render target is handed over.
        /// </summary>
        public static void LoadScene()
        {
            SetupForm setupForm = UiManager.GetSetupForm();
            m_CancelLoad = false;
            bool cancelled = false;
            setupForm.HideButtons();
            try
            {
                OctaneMeshLoader loader = new OctaneMeshLoader();
                loader.ExtractSceneGeometry();
                if (m_CancelLoad)
                {
                    cancelled = true;
                    return;
                }
                m_LoadedElements = (int)loader.m_ExportContext.m_NumElements;
                m_ElementsWithoutMaterial = loader.m_ExportContext.m_NumElementsWithoutMaterial;
                loader.ConnectMaterials();
                ViewManager.AdjustResolutionAfterLoadNewRendertarget();
                OctaneWrapper.SetRenderTargetNode(m_CurrentRenderTargetNode.m_OctaneApiNode);
                RenderStatistics statistics = new RenderStatistics();
                OctaneWrapper.GetRenderStatistics(ref statistics);
                m_LoadedTriangles = statistics.mTriangleCount;
            }
            finally
            {
                setupForm.ShowButtons();
                // The status line is hidden with the buttons back, so the user is told here.
                if (cancelled)
                    MessageBox.Show("Load cancelled.", "Render");
            }
        }

        public static void CancelLoad()
        {
            m_CancelLoad = true;
        }

        /// <summary>
        /// The setup window's Active and Use Priority boxes go to the device of the same index.
        /// </summary>
        public static void MenuCommand_ApplyCudaDevices()
        {
            SetupForm setupForm = UiManager.GetSetupForm();
            int deviceCount = Math.Min(OctaneWrapper.GetDeviceCount(), setupForm.m_CudaCheckBoxes.Count);
            for (int i = 0; i < deviceCount; i++)
            {
                OctaneWrapper.SetDeviceRenderActivity(i, setupForm.m_CudaCheckBoxes[i].Checked);
                OctaneWrapper.SetDeviceUsesRenderPriority(i, setupForm.m_CudaPriorityCheckBoxes[i].Checked);
            }
            UpdateChangeManager(false);
        }

        public static void MenuCommand_ResetCudaDevices()
        {
            OctaneWrapper.ResetDevices();
            UiManager.GetSetupForm().PopulateCudaDevices();
        }

        /// <summary>
        /// Activation goes to the renderer's licence check; its answer is shown as it is.
        /// </summary>
        public static void MenuCommand_Activate(string userId, string password)
        {
            bool activated = OctaneWrapper.Activate(userId, password);
            if (activated)
                UiManager.GetSetupForm().AccountActivated = true;
            ShowActivationResult(activated);
        }

        public static void MenuCommand_Deactivate(string userId, string password)
        {
            bool deactivated = OctaneWrapper.Deactivate(userId, password);
            if (deactivated)
                UiManager.GetSetupForm().AccountActivated = false;
            ShowActivationResult(deactivated);
        }

        static void ShowActivationResult(bool succeeded)
        {
            MessageBox.Show(OctaneWrapper.GetActivationStatusStr(), succeeded ? "Activation" : "Activation refused");
        }

        /// <summary>
        /// The chosen image becomes the visible background: a texture environment holding the
        /// image on the render target's camera environment pin. Its folder is remembered.
        /// </summary>
        public static void MenuCommand_LoadBackgroundImage()
        {
            Configuration config = UiManager.GetConfiguration();
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Image Files|*.png;*.jpg;*.jpeg;*.bmp;*.tif;*.tiff;*.exr;*.hdr|All Files|*.*";
            openFileDialog.Title = "Load Background Image";
            openFileDialog.InitialDirectory = config.m_ConfigurationData.BackgroundImageFolder;
            if (openFileDialog.ShowDialog() != DialogResult.OK || openFileDialog.FileName == "")
                return;
            config.m_ConfigurationData.BackgroundImageFolder = Path.GetDirectoryName(openFileDialog.FileName);
            config.SaveSettings();

            Node renderTargetNode = m_CurrentRenderTargetNode;
            Node oldEnvironmentNode = renderTargetNode.GetChildNode("cameraEnvironment");
            if (oldEnvironmentNode == null)
                return;

            IntPtr environmentApiNode = OctaneWrapper.CreateNode(OctaneNodeType.NODETYPE_TEXTUREENVIRONMENT);
            IntPtr imageApiNode = OctaneWrapper.CreateInternalNode(environmentApiNode, "texture", (int)OctaneNodeType.NODETYPE_TEXTURE_IMAGE);
            OctaneWrapper.SetStringAttribute(imageApiNode, "filename", openFileDialog.FileName);
            OctaneWrapper.SetPinNodeByPinName(environmentApiNode, "texture", imageApiNode);

            Node environmentNode = Node.CreateNodesFromOctaneApiNodes(environmentApiNode, "cameraEnvironment", renderTargetNode);
            // The new node was appended as the last child; it is unlinked there and put in the old
            // node's place, which also connects it to the render target's pin.
            environmentNode.m_PreviousSibling.m_NextSibling = null;
            environmentNode.m_PreviousSibling = null;
            Node.ReplaceNode(oldEnvironmentNode, environmentNode);
            UpdateChangeManager(false);
            ViewManager.RecreateTree();
        }
    }
}
