using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// The add-in's access to the host: unit and axis conversion, element lookup, the document and
    /// its views, the material lists of the setup window and the animation state.
    /// </summary>
    public static class HostManager
    {
        public const string favouritesFolder = "\\OctaneRender for Revit\\Favourites";

        public static int m_ShutterSpeed = 0;
        public static int m_LastAnimationFrame = 0;
        public static bool m_StartAtCurrentAnimationFrame = false;
        public static bool m_AnimationCancelled = false;

        /// <summary>
        /// The document whose stored data the add-in holds.
        /// </summary>
        public static Document m_LoadedDocument = null;

        /// <summary>
        /// A combo box item: the text shown and the element it stands for.
        /// </summary>
        public class UserData
        {
            public string Text;
            public ElementIndex Value;

            public UserData(string text, ElementIndex value)
            {
                Text = text;
                Value = value;
            }

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// The host works in feet; the renderer's scene is in whole millimetres.
        /// </summary>
        public static int ConvertFeetToMillimetres(double feet)
        {
            return (int)Math.Round(feet * 304.8);
        }

        /// <summary>
        /// The host is Z-up and the renderer Y-up, so Y and Z swap.
        /// </summary>
        public static ApiVector ConvertAxis(int x, int y, int z)
        {
            return new ApiVector(x, z, y);
        }

        public static Document GetCurrentDocument()
        {
            UIApplication uiApplication = Application.thisApp.m_UiApplication;
            if (uiApplication == null || uiApplication.ActiveUIDocument == null)
                return null;
            return uiApplication.ActiveUIDocument.Document;
        }

        /// <summary>
        /// Null for the invalid id and for ids the document does not hold.
        /// </summary>
        public static Element GetElement(ElementId elementId)
        {
            Document document = GetCurrentDocument();
            if (document == null || elementId == null || elementId == ElementId.InvalidElementId)
                return null;
            return document.GetElement(elementId);
        }

        public static ElementId NullElementId()
        {
            return ElementId.InvalidElementId;
        }

        /// <summary>
        /// The Project Browser's view element holds the add-in's project-wide data.
        /// </summary>
        public static ElementIndex GetProjectBrowserElement()
        {
            Document document = GetCurrentDocument();
            if (document == null)
                return null;
            foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.View)))
            {
                Autodesk.Revit.DB.View view = element as Autodesk.Revit.DB.View;
                if (view != null && view.ViewType == ViewType.ProjectBrowser)
                    return new ElementIndex(view.Id);
            }
            return null;
        }

        /// <summary>
        /// Null when the active view is not a 3D view.
        /// </summary>
        public static ElementIndex GetActive3dView()
        {
            Document document = GetCurrentDocument();
            if (document == null)
                return null;
            View3D view = document.ActiveView as View3D;
            if (view == null)
                return null;
            return new ElementIndex(view.Id);
        }

        /// <summary>
        /// Makes the active 3D view's render target current, or the default one when the view
        /// has none. An open viewport shows the old render target's scene, so it is reloaded.
        /// </summary>
        public static void HandleViewChangeEvent()
        {
            ElementIndex activeView = GetActive3dView();
            Node renderTargetNode = activeView != null ? ViewManager.GetViewNode(activeView) : null;
            if (renderTargetNode == null)
                renderTargetNode = ViewManager.GetDefaultSceneRenderTargetNode();
            if (renderTargetNode.m_OctaneApiNode == IntPtr.Zero)
                renderTargetNode.CreateOctaneApiNodesForAllPins();
            if (renderTargetNode == RenderManager.GetCurrentRenderTargetNode())
                return;

            RenderManager.SetCurrentRenderTarget(renderTargetNode);
            ViewManager.RecreateTree();
            if (UiManager.IsViewportOpen())
                RenderManager.LoadScene();
        }

        /// <summary>
        /// This build renders no animation: the animation buttons only show the demo message.
        /// </summary>
        public static bool IsRenderingAnimation()
        {
            return false;
        }

        /// <summary>
        /// Lists the materials of the selected elements. A proxy's own slot materials are listed
        /// by the proxy instead (ProxyManager.SetupProxyButton).
        /// </summary>
        public static void PopulateSelectionMaterialsComboBox()
        {
            SetupForm setupForm = UiManager.GetSetupForm();
            if (ProxyManager.ElementIsAProxy())
                return;
            setupForm.selectionMaterialsComboBox.Items.Clear();

            MaterialLookupInt materials = new MaterialLookupInt();
            foreach (ElementId elementId in Application.thisApp.m_UiApplication.ActiveUIDocument.Selection.GetElementIds())
            {
                Element element = GetElement(elementId);
                if (element == null)
                    continue;
                foreach (ElementId materialId in new OctaneMeshLoader().ExtractMaterialList(element).Keys)
                    materials.AddMaterial(materialId);
            }
            FillMaterialsComboBox(setupForm.selectionMaterialsComboBox, materials.Keys);
        }

        /// <summary>
        /// Lists every material of the document.
        /// </summary>
        public static void PopulateSceneMaterialsComboBox()
        {
            SetupForm setupForm = UiManager.GetSetupForm();
            setupForm.sceneMaterialsComboBox.Items.Clear();
            List<ElementId> materialIds = new List<ElementId>();
            foreach (Element element in new FilteredElementCollector(GetCurrentDocument()).OfClass(typeof(Material)))
                materialIds.Add(element.Id);
            FillMaterialsComboBox(setupForm.sceneMaterialsComboBox, materialIds);
        }

        /// <summary>
        /// The first item is a placeholder holding the null element id, so no material loads until
        /// one is chosen.
        /// </summary>
        static void FillMaterialsComboBox(System.Windows.Forms.ComboBox comboBox, IEnumerable<ElementId> materialIds)
        {
            comboBox.Items.Add(new UserData("", new ElementIndex(NullElementId())));
            foreach (ElementId materialId in materialIds)
            {
                Element material = GetElement(materialId);
                if (material != null)
                    comboBox.Items.Add(new UserData(material.Name, new ElementIndex(materialId)));
            }
        }

        /// <summary>
        /// The favourites are the material files saved in the Favourites folder.
        /// </summary>
        public static void FillFavouritesComboBox(SetupForm setupForm)
        {
            setupForm.favouritesComboBox.Items.Clear();
            string directory = GetFavouritesFolder();
            if (!Directory.Exists(directory))
                return;
            foreach (string fileName in Directory.GetFiles(directory, "*" + Node.defaultsFileExtension))
                setupForm.favouritesComboBox.Items.Add(Path.GetFileNameWithoutExtension(fileName));
        }

        public static string GetFavouritesFolder()
        {
            return Environment.GetFolderPath(UiManager.GetConfiguration().GetConfigurationPath()) + favouritesFolder;
        }

        /// <summary>
        /// Stores the add-in's data in the document inside one transaction: each material's tree on
        /// its material, each 3D view's render target on its view, and the project-wide data (the default render target, the proxies
        /// and their materials) on the Project Browser element. A document whose data the add-in has
        /// not loaded keeps what it stores.
        /// </summary>
        public static void SaveOctaneData()
        {
            Document document = GetCurrentDocument();
            ElementIndex projectBrowser = GetProjectBrowserElement();
            if (projectBrowser == null || document != m_LoadedDocument)
                return;
            Node.CreateSchemas();
            Transaction transaction = new Transaction(document, "Save render settings");
            transaction.Start();
            try
            {
                MaterialManager.SaveMaterialsToSceneSaveData();
                foreach (Element view in new FilteredElementCollector(document).OfClass(typeof(View3D)))
                    SaveNodeTree(ViewManager.GetViewNode(new ElementIndex(view.Id)), view);
                SaveNodeTree(ViewManager.m_DefaultRenderTargetNode, GetElement(projectBrowser.m_ViewIndex));
                ProxyManager.SaveProxiesToSceneSaveData(projectBrowser);
                transaction.Commit();
            }
            catch (Exception)
            {
                transaction.RollBack();
                throw;
            }
        }

        /// <summary>
        /// Drops what the add-in holds and loads the document's stored data back; the active 3D
        /// view's render target, or the default one, becomes current.
        /// </summary>
        public static void LoadOctaneData()
        {
            m_LoadedDocument = GetCurrentDocument();
            ViewManager.ClearAllViews();
            ProxyManager.ClearAllProxies();
            MaterialManager.ClearAllMaterials();
            ElementIndex projectBrowser = GetProjectBrowserElement();
            if (projectBrowser == null)
                return;
            Node.CreateSchemas();
            MaterialManager.LoadMaterialsFromSceneSaveData();
            foreach (Element view in new FilteredElementCollector(GetCurrentDocument()).OfClass(typeof(View3D)))
            {
                Node viewNode = LoadNodeTree(view);
                if (viewNode != null)
                    ViewManager.AppendViewNode(viewNode, new ElementIndex(view.Id));
            }
            Node defaultNode = LoadNodeTree(GetElement(projectBrowser.m_ViewIndex));
            if (defaultNode != null)
            {
                defaultNode.m_PinName = "default rendertarget";
                defaultNode.m_ElementIndex = projectBrowser;
                ViewManager.m_DefaultRenderTargetNode = defaultNode;
            }
            ProxyManager.LoadProxiesFromSceneSaveData(projectBrowser);

            HandleViewChangeEvent();
            Node cameraNode = RenderManager.GetCurrentRenderTargetNode().GetChildNode("camera");
            UiManager.SetCameraLocked(cameraNode != null && cameraNode.m_IsCameraLocked);
            if (UiManager.IsSetupWindowOpen())
                UiManager.GetSetupForm().RefreshSelectionControls();
        }

        /// <summary>
        /// Removes every entity the add-in stored in the document.
        /// </summary>
        public static void DeleteOctaneData()
        {
            Node.CreateSchemas();
            ProxyManager.CreateSchemas();
            Schema[] schemas = { Node.m_NodeDictionarySchemaV2, Node.m_NodeDictionarySchema, ProxyManager.m_ProxyDictionarySchema, ProxyManager.m_ProxyMaterialDictionarySchema };
            Document document = GetCurrentDocument();
            Transaction transaction = new Transaction(document, "Purge render settings");
            transaction.Start();
            foreach (Element element in new FilteredElementCollector(document))
            {
                foreach (Schema schema in schemas)
                    element.DeleteEntity(schema);
            }
            transaction.Commit();
        }

        /// <summary>
        /// A node tree is stored as one entity on its element: the tree's nodes in a map, and the
        /// element's id. Without a tree, a stored one is removed.
        /// </summary>
        public static void SaveNodeTree(Node node, Element element)
        {
            if (node == null)
            {
                element.DeleteEntity(Node.m_NodeDictionarySchemaV2);
                return;
            }
            node.AssignNodeReferences();
            IDictionary<int, Entity> nodeItems = new Dictionary<int, Entity>();
            node.CreateNodeSaveArray(nodeItems);
            Entity entity = new Entity(Node.m_NodeDictionarySchemaV2);
            entity.Set<IDictionary<int, Entity>>("OctaneNodes", nodeItems);
            entity.Set("ElementId", element.Id);
            entity.Set("ElementIdInt", element.Id.IntegerValue);
            element.SetEntity(entity);
        }

        /// <summary>
        /// Rebuilds a stored node tree, or gives null when the element holds none. A camera saved
        /// with the "LOCKED_" prefix comes back locked, under its own pin name.
        /// </summary>
        public static Node LoadNodeTree(Element element)
        {
            Entity entity = element.GetEntity(Node.m_NodeDictionarySchemaV2);
            if (!entity.IsValid())
                entity = element.GetEntity(Node.m_NodeDictionarySchema);
            if (!entity.IsValid())
                return null;

            Node rootNode = null;
            string lockedPinName = null;
            foreach (Entity nodeEntity in entity.Get<IDictionary<int, Entity>>("OctaneNodes").Values)
            {
                string pinName = nodeEntity.Get<string>("PinName");
                if (pinName.StartsWith("LOCKED_"))
                {
                    lockedPinName = pinName.Substring("LOCKED_".Length);
                    nodeEntity.Set("PinName", lockedPinName);
                }
                if (rootNode == null)
                    rootNode = Node.CreateNodeFromNodeSaveArray(null, nodeEntity);
                else
                    Node.CreateNodeFromNodeSaveArray(rootNode, nodeEntity);
            }
            if (rootNode == null)
                return null;

            // The tree is rebuilt from the renderer nodes the load created, as the file loaders do.
            string rootPinName = rootNode.m_PinName;
            if (rootNode.m_OctaneApiNode != IntPtr.Zero)
            {
                IntPtr octaneApiNode = rootNode.m_OctaneApiNode;
                rootNode.DeleteThisAndAllChildNodes();
                rootNode = Node.CreateNodesFromOctaneApiNodes(octaneApiNode, rootPinName);
                rootNode.m_PinName = rootPinName;
            }
            Node lockedNode = lockedPinName != null ? rootNode.GetChildNode(lockedPinName) : null;
            if (lockedNode != null)
                lockedNode.m_IsCameraLocked = true;
            return rootNode;
        }
    }
}
