/*
 * Keeps Octane render-target node trees for Revit views, plus one default render target, and moves
 * them to and from XML files under the user's configuration folder. View trees live in the
 * inherited m_Views dictionary, keyed by the view index of an ElementIndex. The default tree is
 * cached in m_DefaultRenderTargetNode. The menu commands act on the root node of the tree view
 * passed to SetTreeView, so SetTreeView must run first. Commands that swap the current render
 * target follow a fixed order: store the mesh pin node, build or load the new tree, make it
 * current, rebuild the tree view, reattach the mesh, delete the old root, then update the change
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using Element = Autodesk.Revit.DB.Element;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// Every member is static, so all callers share one set of views and one default render target.
    /// </summary>
    public class ViewManager : ViewElementManager
    {
        /// <summary>
        /// It is appended straight onto the path from GetFolderPath, so it carries its own leading
        /// separator.
        /// </summary>
        public const string viewsFolder = "\\OctaneRender for Revit\\Views";
        public const string viewFileExtension = ".xml";
        /// <summary>
        /// It is built lazily by GetDefaultSceneRenderTargetNode, cleared by ClearAllViews, and
        /// replaced whenever LoadNodesFromViewFile runs with a null view name.
        /// </summary>
        public static Node m_DefaultRenderTargetNode = null;  // The default rendertarget node that sits directly under the root node. 
        /// <summary>
        /// The menu commands read the root Node from the Tag of Nodes[0], and Copy and Paste read
        /// the selected node's Tag.
        /// </summary>
        static TreeView m_TreeView = null;
        static GroupBox m_NodeEditGroupBox = null;
        /// <summary>
        /// Holds the mesh pin node of the current render target between StoreGeometrygroupApiNode
        /// and RestoreGeometrygroupApiNode. IntPtr.Zero means there is nothing to reattach.
        /// </summary>
        static IntPtr m_GeometrygroupApiNode = IntPtr.Zero;

        /// <summary>
        /// Only drops the references. No Octane nodes are deleted here, and the next
        /// GetDefaultSceneRenderTargetNode call rebuilds the default.
        /// </summary>
        public static void ClearAllViews()
        {
            CreateViewDictionary();
            m_DefaultRenderTargetNode = null;
        }

        /// <summary>
        /// Only m_ViewIndex is used as the key. Returns null when that view has no render target of
        /// its own.
        /// </summary>
        public static Node GetViewNode(ElementIndex elementId)
        {
            if(m_Views.ContainsKey(elementId.m_ViewIndex))
                return m_Views[elementId.m_ViewIndex];
            return null;
        }

        /// <summary>
        /// Tries three sources in turn: the cached node, then the Defaults rendertarget.xml file,
        /// then a new tree built from the Octane API. When loading from file, LoadNodesFromViewFile
        /// sets the cache and the current render target itself.
        /// </summary>
        public static Node GetDefaultSceneRenderTargetNode()
        {
            if (m_DefaultRenderTargetNode != null)
            {
                return m_DefaultRenderTargetNode;
            }

            // Read once up front so both the file path and the API path tag the result with the
            // project browser element.
            ElementIndex activeDocumentElement = HostManager.GetProjectBrowserElement();
            if(Node.DefaultFileExists("rendertarget"))
            {
                m_DefaultRenderTargetNode = LoadNodesFromViewFile(null, null);
                if (m_DefaultRenderTargetNode != null)
                {
                    m_DefaultRenderTargetNode.m_ElementIndex = activeDocumentElement;
                    return m_DefaultRenderTargetNode;
                }
            }

            // The cache is still null at this point, so CreateDefaultRendertargetApiNode always
            // builds a new Octane node here.
            IntPtr rendertargetNode = CreateDefaultRendertargetApiNode();
            m_DefaultRenderTargetNode = Node.CreateNodesFromOctaneApiNodes(rendertargetNode, "default rendertarget", null);

            if (m_DefaultRenderTargetNode == null)
                System.Windows.Forms.MessageBox.Show("Exception in GetDefaultSceneRenderTargetNode - no rendertarget found");
            else
                m_DefaultRenderTargetNode.m_ElementIndex = activeDocumentElement;

            return m_DefaultRenderTargetNode;
        }
        /// <summary>
        /// A node counts as a view if it is stored in the dictionary or is the default render
        /// target.
        /// </summary>
        public static bool NodeIsAView(Node node)
        {
            if (m_Views.ContainsValue(node))
                return true;
            if (node == m_DefaultRenderTargetNode)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the existing default's Octane node when it has a live one. Otherwise it creates
        /// a new render target with a dome environment and preset camera, imager and kernel values.
        /// </summary>
        public static IntPtr CreateDefaultRendertargetApiNode()
        {
            if (m_DefaultRenderTargetNode == null || m_DefaultRenderTargetNode.m_OctaneApiNode == IntPtr.Zero)
            {
                IntPtr rendertargetNodeApi = OctaneWrapper.CreateNode(OctaneNodeType.NT_RENDER_TARGET);
                IntPtr environmentNode = OctaneWrapper.CreateNode(OctaneNodeType.NT_ENV_DOME);

                // The model value is sent as an Int3, with only the first component set.
                IntPtr modelPin = OctaneWrapper.GetPinNodeByName(environmentNode, "model");
                OctaneWrapper.SetInt3Param(modelPin, 0, new Int3(1, 0, 0));

                // Only the environment pin gets a new node. The camera, imager and kernel nodes
                // below are read from the new render target's own pins.
                OctaneWrapper.SetPinNodeByPinName(rendertargetNodeApi, "environment", environmentNode);

                IntPtr cameraNode = OctaneWrapper.GetPinNodeByName(rendertargetNodeApi, "camera");
                IntPtr fovNode = OctaneWrapper.GetPinNodeByName(cameraNode, "fov");
                // Scalar pins are written as the first Float4 component with the rest zero. For
                // example, fov 50 is sent as (50, 0, 0, 0).
                OctaneWrapper.SetFloat4Param(fovNode, 0, new Float4(50.0f, 0.0f, 0.0f, 0.0f));
                IntPtr nearClipDepthNode = OctaneWrapper.GetPinNodeByName(cameraNode, "nearClipDepth");
                OctaneWrapper.SetFloat4Param(nearClipDepthNode, 0, new Float4(0.0001f, 0.0f, 0.0f, 0.0f));

                IntPtr imagerNode = OctaneWrapper.GetPinNodeByName(rendertargetNodeApi, "imager");
                IntPtr hotpixelRemovalNode = OctaneWrapper.GetPinNodeByName(imagerNode, "hotpixel_removal");
                OctaneWrapper.SetFloat4Param(hotpixelRemovalNode, 0, new Float4(0.0f, 0.0f, 0.0f, 0.0f));

                IntPtr kernelNode = OctaneWrapper.GetPinNodeByName(rendertargetNodeApi, "kernel");
                IntPtr rayepsilonNode = OctaneWrapper.GetPinNodeByName(kernelNode, "rayepsilon");
                OctaneWrapper.SetFloat4Param(rayepsilonNode, 0, new Float4(0.01f, 0.0f, 0.0f, 0.0f));

                return rendertargetNodeApi;
            }
            else
            {
                return m_DefaultRenderTargetNode.m_OctaneApiNode;
            }
        }

        /// <summary>
        /// Linear search on m_PinName that returns the first match, or null if none.
        /// </summary>
        private static Node FindViewNode(string viewName)
        {
            foreach (Node node in m_Views.Values)
            {
                if (node.m_PinName == viewName)
                    return node;
            }
            return null;
        }
        /// <summary>
        /// Accepts only a root node that is a view or the default. The folder is created before the
        /// dialog so it can open there.
        /// </summary>
        public static void Export(Node node)
        {
            if (node.m_Parent != null || (!NodeIsAView(node)))
            {
                System.Windows.Forms.MessageBox.Show("Cannot save nodes - node is not a view or the default rendertarget.");
                return;
            }

            String directory = System.Environment.GetFolderPath(UiManager.GetConfiguration().GetConfigurationPath());
            directory += viewsFolder;
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Xml File|*.xml";
            saveFileDialog.Title = "Export View";
            saveFileDialog.InitialDirectory = directory;
            saveFileDialog.ShowDialog();

            // A cancelled dialog leaves FileName empty, so nothing is written.
            if (saveFileDialog.FileName != "")
            {
                node.SaveNodeTreeToXmlFile(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Overwrites any entry already stored for the same view index, and stamps the node with
        /// that index.
        /// </summary>
        public static void AppendViewNode(Node newViewNode,ElementIndex viewElementId)
        {
            m_Views[viewElementId.m_ViewIndex] = newViewNode;
            m_Views[viewElementId.m_ViewIndex].m_ElementIndex = viewElementId;
        }

        /// <summary>
        /// A null viewName targets the default render target, and a null fileName reads
        /// Defaults\rendertarget.xml. The XML tree is loaded and the entry it replaces is removed.
        /// If the tree has an Octane node, the Node wrappers are rebuilt from that node. Returns
        /// null if loading fails or an exception is thrown.
        /// </summary>
        public static Node LoadNodesFromViewFile(string viewName, ElementIndex viewId, string fileName = null)
        {
            try
            {
                // This only warns; loading goes on anyway.
                if (HostManager.GetProjectBrowserElement() == null)
                {
                    System.Windows.Forms.MessageBox.Show("Project Browser element not found.  Unable to load Octane data from the Revit scene file. Refer to " + Application.thisApp.m_UiApplication.Application.RecordingJournalFilename + " for details.");
                }
                Node overriddenViewNode = null;
                if (viewName != null)
                {
                    // Looked up before loading, so the entry can be removed once the file has
                    // loaded.
                    overriddenViewNode = FindViewNode(viewName);
                }
                String filePath = "";
                if (fileName != null)
                {
                    filePath = fileName;
                }
                else
                {
                    filePath = System.Environment.GetFolderPath(UiManager.GetConfiguration().GetConfigurationPath());
                    filePath += "\\OctaneRender for Revit\\Defaults";
                    filePath += "\\rendertarget.xml";
                }

                Node viewNode = Node.LoadNodeTreeFromXmlFile(filePath);
                if (viewNode == null)
                {
                    return null;
                }

                // Remove the existing view entry or default node once the file has loaded, so the
                // loaded tree replaces it instead of sitting next to it. If the file fails to load,
                // the old entry stays and null is returned.
                if (viewName != null)
                {
                    if (overriddenViewNode != null)
                        DeleteViewNode(overriddenViewNode.m_ElementIndex);
                }
                else if (m_DefaultRenderTargetNode != null)
                {
                    m_DefaultRenderTargetNode.DeleteThisAndAllChildNodes();
                    m_DefaultRenderTargetNode = null;
                }
                // Captured before the loaded wrappers are deleted, so the rebuild below can still
                // use it.
                IntPtr rendertargetApiNode = viewNode.m_OctaneApiNode;

                // When the loaded tree has no Octane node, it is kept as loaded, without a
                // rebuild.
                if (rendertargetApiNode != IntPtr.Zero)
                {
                    viewNode.DeleteThisAndAllChildNodes();
                    if(viewName == null)
                    {
                        viewNode = Node.CreateNodesFromOctaneApiNodes(rendertargetApiNode, "rendertarget");
                        // This exact pin name is what MenuCommand_LoadFromDefault and
                        // MenuCommand_Import test to tell the default apart from a view.
                        viewNode.m_PinName = "default rendertarget";
                        viewNode.m_ElementIndex = HostManager.GetProjectBrowserElement();
                    }
                    else
                    {
                        viewNode = Node.CreateNodesFromOctaneApiNodes(rendertargetApiNode, viewName);
                        viewNode.m_PinName = viewName;
                        viewNode.m_ElementIndex = viewId;
                    }
                }
                // The default becomes the current render target at once. A view tree is only
                // registered, and the caller decides whether to show it.
                if(viewName == null)
                {
                    RenderManager.SetCurrentRenderTarget(viewNode);
                    m_DefaultRenderTargetNode = viewNode;
                }
                else
                {
                    // Registered under the index set above. Without a rebuild, the index is
                    // whatever the loaded tree holds.
                    AppendViewNode(viewNode, viewNode.m_ElementIndex);
                }

                return viewNode;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Exception in LoadNodesFromMaterialFile : " + ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Uses the same root-and-view check as Export. Writes the file that LoadNodesFromViewFile
        /// and GetDefaultSceneRenderTargetNode read when no file name is given.
        /// </summary>
        public static void SaveRendertargetAsDefault(Node node)
        {
            try
            {
                if (node.m_Parent != null || (!NodeIsAView(node)))
                {
                    System.Windows.Forms.MessageBox.Show("Cannot save nodes - node is not a material or the rendertarget.");
                    return;
                }

                String directory = System.Environment.GetFolderPath(UiManager.GetConfiguration().GetConfigurationPath());
                directory += "\\OctaneRender for Revit\\Defaults";
                if (!System.IO.Directory.Exists(directory))
                {
                    System.IO.Directory.CreateDirectory(directory);
                }
                string fileName = directory + "\\" + Node.CleanseFileName(node.m_PinName) + viewFileExtension;
                // The fixed name keeps one default per configuration folder, whichever view the
                // node came from.
                fileName = directory + "\\rendertarget.xml";

                node.SaveNodeTreeToXmlFile(fileName);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Exception saving rendertarget as default : " + ex.ToString());
            }
        }

        /// <summary>
        /// Only the dictionary entry is removed. The node tree and its Octane nodes are left to the
        /// caller.
        /// </summary>
        public static void DeleteViewNode(ElementIndex viewElementId)
        {
            if (!m_Views.ContainsKey(viewElementId.m_ViewIndex))
            {
                System.Windows.Forms.MessageBox.Show("Error deleting material node - null elementId.");
                return;
            }
            m_Views.Remove(viewElementId.m_ViewIndex);
        }

        /// <summary>
        /// Forwards to every view tree and to the default tree, if one exists.
        /// </summary>
        public static void ClearAllOctaneApiNodeReferences()
        {
            foreach (Node node in m_Views.Values)
            {
                node.ClearAllOctaneApiNodeReferences();
            }
            if (m_DefaultRenderTargetNode != null)
            {
                m_DefaultRenderTargetNode.ClearAllOctaneApiNodeReferences();
            }
        }

        /// <summary>
        /// Must be called before RecreateTree or any menu command, since they all read m_TreeView.
        /// </summary>
        public static void SetTreeView(TreeView treeView, GroupBox groupBox)
        {
            m_TreeView = treeView;
            m_NodeEditGroupBox = groupBox;
        }

        /// <summary>
        /// Does nothing unless the setup window is open. Otherwise it fills the tree from the
        /// current render target and rebuilds the edit controls for the root.
        /// </summary>
        public static void RecreateTree()
        {
            if (UiManager.IsSetupWindowOpen())
            {
                RenderManager.GetCurrentRenderTargetNode().FillTreeView(m_TreeView);
                //To fix issue WER-0106: looks like the tree now resets itself after initially loading properly when the setup window opens.
                Node.ClearNodeEditControls(m_NodeEditGroupBox);
                m_TreeView.SelectedNode = m_TreeView.Nodes[0];  // added this so there is a selected node which otherwise seems to be loosing somehow?
                RenderManager.GetCurrentRenderTargetNode().CreateNodeEditControls(m_NodeEditGroupBox);
            }
        }

        /// <summary>
        /// Saves the root of the tree view as the default, whether it is the default render target
        /// or a view's.
        /// </summary>
        public static void MenuCommand_SaveToDefault()
        {
            Node node = m_TreeView.Nodes[0].Tag as Node;
            ViewManager.SaveRendertargetAsDefault(node);
        }
        /// <summary>
        /// Must run before the current render target changes. When the viewport is closed or the
        /// target has no Octane node, the handle stays zero and the restore step does nothing.
        /// </summary>
        static void StoreGeometrygroupApiNode()
        {
            m_GeometrygroupApiNode = IntPtr.Zero;
            if (UiManager.IsViewportOpen())
            {
                if (RenderManager.GetCurrentRenderTargetNode().m_OctaneApiNode != IntPtr.Zero)
                {
                    m_GeometrygroupApiNode = OctaneWrapper.GetPinNodeByName(RenderManager.GetCurrentRenderTargetNode().m_OctaneApiNode, "mesh");
                }
            }
        }
        /// <summary>
        /// Moves the saved mesh onto whatever render target is now current, brings resolution and
        /// camera up to date, and hands the target to the renderer. Unlocked resolution resets the
        /// resolution and camera pins. Locked resolution only refreshes the camera monitor and the
        /// resolution item's text.
        /// </summary>
        static void RestoreGeometrygroupApiNode()
        {
            if (UiManager.IsViewportOpen())
            {
                if (m_GeometrygroupApiNode != IntPtr.Zero)
                {
                    OctaneWrapper.SetPinNodeByPinName(RenderManager.GetCurrentRenderTargetNode().m_OctaneApiNode, "mesh", m_GeometrygroupApiNode);
                    if (!UiManager.IsResolutionLocked())
                    {
                        RenderManager.SetResolutionAndCameraPins();
                    }
                    else
                    {
                        RenderManager.UpdateCameraMonitor();
                        Node resolutionNode = RenderManager.GetResolutionNode();
                        resolutionNode.SetTreeItemText();
                    }

                    OctaneWrapper.SetRenderTargetNode(RenderManager.GetCurrentRenderTargetNode().m_OctaneApiNode);
                }
            }
        }
        /// <summary>
        /// Reloads the defaults file into the root's slot. For the default render target, pinName
        /// becomes null so the default itself is replaced. For a view, the view whose pin name
        /// matches is replaced with the defaults content.
        /// </summary>
        public static void MenuCommand_LoadFromDefault()
        {
            StoreGeometrygroupApiNode();
            // Taken before loading, since loading may replace the cached default, and deleted only
            // after the tree and mesh have moved.
            Node oldRootNode = RenderManager.GetCurrentRenderTargetNode();
            Node node = m_TreeView.Nodes[0].Tag as Node;
            string pinName = node.m_PinName;
            // This test is case-sensitive, while MenuCommand_Import compares in lower case.
            if (pinName == "default rendertarget")
                pinName = null;
            ElementIndex elementId = node.m_ElementIndex;
            Node loadedNode = LoadNodesFromViewFile(pinName, elementId);
            // A defaults file that fails to load leaves the current render target as it was.
            if (loadedNode == null)
                return;
            // For a view this switches the display. For the default, LoadNodesFromViewFile has
            // already done it.
            RenderManager.SetCurrentRenderTarget(loadedNode);
            
            RecreateTree();
            RestoreGeometrygroupApiNode();
            RenderManager.DeleteOldRendertarget(oldRootNode);
            RenderManager.UpdateChangeManager();
        }
        /// <summary>
        /// Export then refuses any root that is neither a view nor the default.
        /// </summary>
        public static void MenuCommand_Export()
        {
            Node node = m_TreeView.Nodes[0].Tag as Node;
            Export(node);
        }
        /// <summary>
        /// Follows the same swap sequence as MenuCommand_LoadFromDefault, but reads a file the user
        /// picks from the views folder.
        /// </summary>
        public static void MenuCommand_Import()
        {
            StoreGeometrygroupApiNode();
            Node oldRootNode = RenderManager.GetCurrentRenderTargetNode();

            string directory = System.Environment.GetFolderPath(UiManager.GetConfiguration().GetConfigurationPath());
            directory += viewsFolder;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Xml File|*.xml";
            openFileDialog.Title = "Import Rendertarget";
            openFileDialog.InitialDirectory = directory;
            // Created before ShowDialog so the initial directory exists.
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
            openFileDialog.ShowDialog();
            if (openFileDialog.FileName != "")
            {
                Node node = m_TreeView.Nodes[0].Tag as Node;
                string pinName = node.m_PinName;
                if (pinName.ToLower() == "default rendertarget")
                    pinName = null;
                // A new ElementIndex holding only the view index is passed in, so the loaded tree
                // gets its own index object.
                ElementIndex elementId = new ElementIndex(node.m_ElementIndex.m_ViewIndex);
                Node loadedNode = LoadNodesFromViewFile(pinName, elementId, openFileDialog.FileName);
                // A file that fails to load leaves the current render target as it was.
                if (loadedNode == null)
                    return;
                RenderManager.SetCurrentRenderTarget(loadedNode);
                // Marks the imported tree changed before UpdateChangeManager runs below.
                loadedNode.SetChangedFlag();
                RecreateTree();
                RestoreGeometrygroupApiNode();
                RenderManager.DeleteOldRendertarget(oldRootNode);
                RenderManager.UpdateChangeManager();
            }
        }
        /// <summary>
        /// Copies whichever node is selected, not only the root.
        /// </summary>
        public static void MenuCommand_Copy()
        {
            Node node = m_TreeView.SelectedNode.Tag as Node;
            Node.SetClipboardNode(node);
        }
        /// <summary>
        /// Pastes into the selected node and marks it changed. The stored mesh is reattached only
        /// when the root is selected after the tree is rebuilt.
        /// </summary>
        public static void MenuCommand_Paste()
        {
            StoreGeometrygroupApiNode();
            Node node = m_TreeView.SelectedNode.Tag as Node;
            node.PasteFromClipboard();
            node.SetChangedFlag();
            
            RecreateTree();
            if(m_TreeView.SelectedNode == m_TreeView.Nodes[0])
            {
                RestoreGeometrygroupApiNode();
            }
            RenderManager.UpdateChangeManager();
        }
        /// <summary>
        /// Copies the root tree into a new render target owned by the active 3D view. It refuses
        /// when the root already belongs to a view, and does nothing when there is no active 3D
        /// view or root node.
        /// </summary>
        public static void MenuCommand_SaveToView()
        {
            StoreGeometrygroupApiNode();
            Node oldRootNode = RenderManager.GetCurrentRenderTargetNode();
            ElementIndex elementId = HostManager.GetActive3dView();
            Node rendertargetNodeToSave = m_TreeView.Nodes[0].Tag as Node;
            if (rendertargetNodeToSave != null && elementId != null)
            {
                if(GetViewNode(rendertargetNodeToSave.m_ElementIndex) != null)
                {
                    System.Windows.Forms.MessageBox.Show("Error: View already has a rendertarget");
                    return;
                }
                Node.NodeSerializerArrayContainer serializerContainer = new Node.NodeSerializerArrayContainer();
                // Reference numbers are assigned before serializing, so the flattened list can
                // link the shared nodes again.
                rendertargetNodeToSave.AssignNodeReferences();
                serializerContainer.NodeSerializerList = new System.Collections.Generic.List<NodeSerializer>();
                rendertargetNodeToSave.CreateNodeSerializerArray(serializerContainer);

                // Gives an Octane node to wrap. Its wrapper children and references are cleared
                // below, and its type and values are overwritten from the first serialized entry.
                IntPtr octaneRendertarget = ViewManager.CreateDefaultRendertargetApiNode();
                // The active view's name becomes both the tree's root name and its pin name.
                View3D view = HostManager.GetCurrentDocument().GetElement(elementId.m_ViewIndex) as View3D;
                Node rendertargetNode = Node.CreateNodesFromOctaneApiNodes(octaneRendertarget, view.Name);
                rendertargetNode.DeleteAllChildNodes();
                rendertargetNode.ClearNodeReferences();

                // Entry 0 of the serializer list is the root itself. Its type and values are
                // copied onto the new root before CreateOctaneApiNode makes a matching Octane
                // node.
                int nodeTypeInt = Node.GetNodeTypeIntFromNodeTypeString(serializerContainer.NodeSerializerList[0].NodeType);
                rendertargetNode.m_OctaneApiNodeType = (OctaneNodeType)nodeTypeInt;
                rendertargetNode.m_NodeValueFloat4 = serializerContainer.NodeSerializerList[0].NodeValueFloat4;
                rendertargetNode.m_NodeValueInt3 = serializerContainer.NodeSerializerList[0].NodeValueInt3;
                rendertargetNode.m_NodeValueString = serializerContainer.NodeSerializerList[0].NodeValueString;
                rendertargetNode.m_NodeReferenceNumber = serializerContainer.NodeSerializerList[0].NodeReferenceNumber;
                rendertargetNode.m_PinName = view.Name;
                rendertargetNode.CreateOctaneApiNode();
                rendertargetNode.SetOctaneApiNodeValue();

                // Starts at 1, because entry 0 was applied to the root above.
                for (int i = 1; i < serializerContainer.NodeSerializerList.Count; ++i)
                {
                    NodeSerializer nodeSerializerItem = serializerContainer.NodeSerializerList[i];
                    Node.CreateNodeFromNodeSerializerArray(rendertargetNode, nodeSerializerItem);
                }

                // Keyed by a fresh GetActive3dView result rather than by elementId.
                ViewManager.AppendViewNode(rendertargetNode,HostManager.GetActive3dView());
                RenderManager.SetCurrentRenderTarget(rendertargetNode);
                RecreateTree();
                RestoreGeometrygroupApiNode();
                RenderManager.DeleteOldRendertarget(oldRootNode);
                RenderManager.UpdateChangeManager();
            }
        }
        /// <summary>
        /// Removes the active view's render target and switches back to the default. It shows an
        /// error when the root has no view entry.
        /// </summary>
        public static void MenuCommand_DeleteFromView()
        {
            StoreGeometrygroupApiNode();
            Node oldRootNode = RenderManager.GetCurrentRenderTargetNode();
            ElementIndex elementId = HostManager.GetActive3dView();
            Node rendertargetNodeToSave = m_TreeView.Nodes[0].Tag as Node;
            if (rendertargetNodeToSave != null && elementId != null)
            {
                if (GetViewNode(rendertargetNodeToSave.m_ElementIndex) == null)
                {
                    System.Windows.Forms.MessageBox.Show("Error: View has no rendertarget");
                    return;
                }

                ViewManager.DeleteViewNode(rendertargetNodeToSave.m_ElementIndex);
                Node defaultRendertargetNode = ViewManager.GetDefaultSceneRenderTargetNode();
                // The default can hold no Octane node, for example after its references were
                // cleared, so the nodes for all its pins are created before it becomes current.
                if(defaultRendertargetNode.m_OctaneApiNode == IntPtr.Zero)
                {
                    defaultRendertargetNode.CreateOctaneApiNodesForAllPins();
                }
                RenderManager.SetCurrentRenderTarget(defaultRendertargetNode);
                RecreateTree();
                RestoreGeometrygroupApiNode();
                RenderManager.DeleteOldRendertarget(oldRootNode);
                RenderManager.UpdateChangeManager();
            }
        }
        /// <summary>
        /// Applies the same resolution handling as RestoreGeometrygroupApiNode, without moving the
        /// mesh, then updates the change manager.
        /// </summary>
        public static void AdjustResolutionAfterLoadNewRendertarget()
        {
            if (!UiManager.IsResolutionLocked())
            {
                RenderManager.SetResolutionAndCameraPins();
            }
            else
            {
                RenderManager.UpdateCameraMonitor();
                Node resolutionNode = RenderManager.GetResolutionNode();
                resolutionNode.SetTreeItemText();
            }
            RenderManager.UpdateChangeManager();
        }
    }
}
