/*
 * Caches one node tree per host material in a static dictionary. GetMaterialNode fills the cache
 * on demand through ConvertMaterial, which picks an emissive diffuse, specular, glossy or plain
 * diffuse node from the material's properties and the configured thresholds, then attaches
 * catalogue texture images. Save and Load move the cache to and from the document through
 * HostManager's node-tree storage; Save must run inside the transaction HostManager.SaveOctaneData
 * opens. SetTreeView must come first for the menu commands. Most of them act on the shown root and
 * swap it through ReplaceRootNode, which checks the new node, renames it, puts it in place and
 * redraws the tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// Holds the scene materials' node trees, keyed by the host material's id. A tree is converted
    /// from the host material the first time it is asked for; its root pin is named after the
    /// material, as the scene mesh's material pins are.
    /// </summary>
    public class MaterialManager
    {
        /// <summary>
        /// Relative to the folder the configuration path names; GetFolder creates it on first use.
        /// </summary>
        public const string materialsFolder = "\\OctaneRender for Revit\\Materials";
        // UV coordinates are in units of this many millimetres, the same unit OctaneMeshLoader uses.
        const float uvUnitMillimetres = 120.481926f;

        /// <summary>
        /// Keys are host material ids; each value is that material's root node.
        /// </summary>
        static Dictionary<ElementId, Node> m_Materials = new Dictionary<ElementId, Node>();
        /// <summary>
        /// Built on the first texture lookup and kept for every later conversion.
        /// </summary>
        static TexturemapPaths m_TexturemapPaths = null;
        /// <summary>
        /// Null until SetTreeView is called, in which case GetRootNode gives null. Copy and Paste
        /// additionally need a node selected in it.
        /// </summary>
        static TreeView m_TreeView = null;
        static GroupBox m_NodeEditGroupBox = null;

        public static Node GetMaterialNode(ElementIndex materialId)
        {
            // A cached tree is returned as it stands, edits included, without converting again.
            if (m_Materials.ContainsKey(materialId.m_MaterialIndex))
                return m_Materials[materialId.m_MaterialIndex];

            // An id the document lacks, or one that is not a material, gives null and caches
            // nothing, so a later call tries again.
            Material material = HostManager.GetElement(materialId.m_MaterialIndex) as Material;
            if (material == null)
                return null;

            Node materialNode = Node.CreateNodesFromOctaneApiNodes(ConvertMaterial(material), material.Name, null);
            // The element index lets MenuCommand_ReconvertMaterial find the host material again
            // later.
            materialNode.m_ElementIndex = materialId;
            m_Materials[materialId.m_MaterialIndex] = materialNode;
            return materialNode;
        }

        public static void ClearAllMaterials()
        {
            m_Materials = new Dictionary<ElementId, Node>();
            if (m_TreeView != null)
            {
                // The shown tree and its edit controls may belong to a dropped material, so they
                // are emptied too.
                m_TreeView.Nodes.Clear();
                Node.ClearNodeEditControls(m_NodeEditGroupBox);
            }
        }

        /// <summary>
        /// Each material's tree is stored on its host material; a material without one loses a
        /// stored tree.
        /// </summary>
        public static void SaveMaterialsToSceneSaveData()
        {
            foreach (Element material in new FilteredElementCollector(HostManager.GetCurrentDocument()).OfClass(typeof(Material)))
            {
                Node materialNode;
                // TryGetValue leaves materialNode null for an uncached id, and SaveNodeTree treats
                // null as removing the stored entity.
                m_Materials.TryGetValue(material.Id, out materialNode);
                HostManager.SaveNodeTree(materialNode, material);
            }
        }

        public static void LoadMaterialsFromSceneSaveData()
        {
            foreach (Element material in new FilteredElementCollector(HostManager.GetCurrentDocument()).OfClass(typeof(Material)))
            {
                // Materials with no stored tree are skipped here; GetMaterialNode converts them
                // when first asked for.
                Node materialNode = HostManager.LoadNodeTree(material);
                if (materialNode == null)
                    continue;
                // The loaded root gets its element index here, just as converted roots do in
                // GetMaterialNode.
                materialNode.m_ElementIndex = new ElementIndex(material.Id);
                m_Materials[material.Id] = materialNode;
            }
        }

        public static bool NodeIsAMaterial(Node node)
        {
            // True only for a root held in the cache; a child node of a material tree gives false.
            return m_Materials.ContainsValue(node);
        }

        /// <summary>
        /// The new node takes the old node's id and name. Pins are rewired before the old tree is
        /// deleted, because the rewiring still reads oldNode's renderer node.
        /// </summary>
        public static void ReplaceNode(Node oldNode, Node newNode)
        {
            foreach (ElementId materialId in m_Materials.Keys)
            {
                if (m_Materials[materialId] == oldNode)
                {
                    // The loop is left right after the value is set, before the enumeration goes on.
                    m_Materials[materialId] = newNode;
                    newNode.m_ElementIndex = oldNode.m_ElementIndex;
                    newNode.m_PinName = oldNode.m_PinName;
                    ReplaceOctaneApiNode(oldNode.m_OctaneApiNode, newNode.m_OctaneApiNode);
                    oldNode.DeleteThisAndAllChildNodes();
                    return;
                }
            }
            // A node missing from the cache is left untouched, and nothing is rewired.
            MessageBox.Show("Internal Error - node not found in ReplaceNode.");
        }

        /// <summary>
        /// Every pin in the current render target's geometry (meshes, groups, placements) that
        /// pointed at the old material node is pointed at the new one.
        /// </summary>
        public static void ReplaceOctaneApiNode(IntPtr oldApiNode, IntPtr newApiNode)
        {
            // A zero old node cannot match any pin, and identical nodes need no change.
            if (oldApiNode == IntPtr.Zero || oldApiNode == newApiNode)
                return;
            Node renderTarget = RenderManager.GetCurrentRenderTargetNode();
            // Without a current render target that has a renderer node, there is no geometry to
            // walk.
            if (renderTarget == null || renderTarget.m_OctaneApiNode == IntPtr.Zero)
                return;
            // Only the subtree under the render target's mesh pin is searched; material pins
            // elsewhere keep the old node.
            IntPtr geometry = OctaneWrapper.GetPinNodeByName(renderTarget.m_OctaneApiNode, "mesh");
            RewirePins(geometry, oldApiNode, newApiNode, new HashSet<IntPtr>());
            RenderManager.UpdateChangeManager(false);
        }

        static void RewirePins(IntPtr apiNode, IntPtr oldApiNode, IntPtr newApiNode, HashSet<IntPtr> visited)
        {
            // Add returns false for a node already seen, so shared nodes are walked once and a
            // cycle ends the walk.
            if (apiNode == IntPtr.Zero || !visited.Add(apiNode))
                return;
            int numPins = OctaneWrapper.GetPinCount(apiNode);
            for (int i = 0; i < numPins; i++)
            {
                IntPtr pinNode = OctaneWrapper.GetPinNode(apiNode, i);
                // A matching pin is repointed and not descended into. If pins 0 and 2 hold the old
                // node and pin 1 holds a placement, pins 0 and 2 are set and pin 1 is searched.
                if (pinNode == oldApiNode)
                    OctaneWrapper.SetPinNodeByPinNumber(apiNode, i, newApiNode);
                else
                    RewirePins(pinNode, oldApiNode, newApiNode, visited);
            }
        }

        /// <summary>
        /// The first node of this tree view is taken as the shown material root. The group box
        /// holds the edit controls that replacements and clears empty.
        /// </summary>
        public static void SetTreeView(TreeView treeView, GroupBox groupBox)
        {
            m_TreeView = treeView;
            m_NodeEditGroupBox = groupBox;
        }

        #region Conversion from the host material

        static IntPtr ConvertMaterial(Material material)
        {
            ConfigurationData config = UiManager.GetConfiguration().m_ConfigurationData;
            // Channels are scaled from 0–255 to 0–1 before the linear conversion; 128 becomes
            // about 0.502.
            Float4 color = Node.ConvertRgbToLinear(new Float4(material.Color.Red / 255.0f, material.Color.Green / 255.0f, material.Color.Blue / 255.0f, 0));
            IntPtr apiNode;
            // Remembered so that AddTexturemaps puts the colour image on the pin that holds the
            // colour: diffuse, or transmission for glass.
            string colorPin = "diffuse";
            if (material.Glow)
            {
                // A light source. Only diffuse materials emit; the emission's efficiency is what
                // EmissionAttenuation (a percentage) leaves over.
                apiNode = OctaneWrapper.CreateNode((int)OctaneNodeType.NODETYPE_MATERIAL_DIFFUSE);
                SetPinValue(apiNode, colorPin, OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM, color);
                IntPtr emission = OctaneWrapper.CreateInternalNode(apiNode, "emission", (int)OctaneNodeType.NT_EMIS_TEXTURE);
                SetPinValue(emission, "power", OctaneNodeType.NODETYPE_FLOAT, new Float4(config.DefaultLightSourcePower, 0, 0, 0));
                // For example, an EmissionAttenuation of 20 gives an efficiency of 0.8, and 0
                // gives 1.
                SetPinValue(emission, "efficiency", OctaneNodeType.NODETYPE_FLOATTEXTURE, new Float4(1 - config.EmissionAttenuation / 100.0f, 0, 0, 0));
            }
            else if (material.Transparency > config.SpecularThreshold)
            {
                // Glass: the material colour tints the transmission by TransparencyTransmittance
                // percent, so 30 leaves it mostly clear.
                apiNode = OctaneWrapper.CreateNode((int)OctaneNodeType.NODETYPE_MATERIAL_SPECULAR);
                // A channel of 0.2 with a tint of 0.3 gives 1 − 0.8 × 0.3 = 0.76. A tint of 0
                // gives white, and a tint of 1 gives the plain colour.
                float tint = config.TransparencyTransmittance / 100.0f;
                colorPin = "transmission";
                SetPinValue(apiNode, colorPin, OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM,
                    new Float4(1 - (1 - color.x) * tint, 1 - (1 - color.y) * tint, 1 - (1 - color.z) * tint, 0));
            }
            else if (Math.Max(material.Smoothness, material.Shininess * 100 / 128) > config.GlossyDiffuseThreshold)
            {
                // Shininess is scaled by 100/128 to compare with Smoothness. Shininess 64 gives
                // 50, so with Smoothness 30 the larger value, 50, is tested against
                // GlossyDiffuseThreshold.
                apiNode = OctaneWrapper.CreateNode((int)OctaneNodeType.NODETYPE_MATERIAL_GLOSSY);
                SetPinValue(apiNode, colorPin, OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM, color);
                SetPinValue(apiNode, "specular", OctaneNodeType.NODETYPE_FLOATTEXTURE, new Float4((float)config.DefaultSpecular, 0, 0, 0));
                SetPinValue(apiNode, "roughness", OctaneNodeType.NODETYPE_FLOATTEXTURE, new Float4((float)config.DefaultRoughness, 0, 0, 0));
            }
            else
            {
                // Everything else becomes a plain diffuse material carrying only the colour.
                apiNode = OctaneWrapper.CreateNode((int)OctaneNodeType.NODETYPE_MATERIAL_DIFFUSE);
                SetPinValue(apiNode, colorPin, OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM, color);
            }
            // The renderer node takes the material's name, matching the root pin name
            // GetMaterialNode gives the tree.
            OctaneWrapper.SetName(apiNode, material.Name);

            AddTexturemaps(apiNode, material.Name, colorPin, config);
            return apiNode;
        }

        static void SetPinValue(IntPtr apiNode, string pinName, OctaneNodeType type, Float4 value)
        {
            IntPtr pinNode = OctaneWrapper.GetPinNodeByName(apiNode, pinName);
            // A missing pin node, or one of another type, is replaced by a fresh internal node of
            // the wanted type. Only parameter 0 is then set.
            if (pinNode == IntPtr.Zero || OctaneWrapper.GetNodeType(pinNode) != (int)type)
            {
                pinNode = OctaneWrapper.CreateInternalNode(apiNode, pinName, (int)type);
            }
            OctaneWrapper.SetFloat4Param(pinNode, 0, value);
        }

        /// <summary>
        /// A material in the texture catalogue gets the catalogue's images that exist under
        /// TexturemapPath\folder, each scaled to the catalogue's tile size.
        /// </summary>
        static void AddTexturemaps(IntPtr apiNode, string materialName, string colorPin, ConfigurationData config)
        {
            if (m_TexturemapPaths == null)
                m_TexturemapPaths = new TexturemapPaths();
            TexturemapPaths.TexturemapArray entry;
            // texturemapPaths is checked before assetTexturemapPaths; a name found in neither gets
            // no images.
            if (!m_TexturemapPaths.texturemapPaths.TryGetValue(materialName, out entry) && !m_TexturemapPaths.assetTexturemapPaths.TryGetValue(materialName, out entry))
                return;

            // The tile size is divided by the UV unit, so a width of 1204.81926 gives an x scale
            // of 10.
            Float4 scale = new Float4(entry.width / uvUnitMillimetres, entry.height / uvUnitMillimetres, 1, 0);
            // A separator is added only when TexturemapPath lacks one; "D:\Maps" with folder
            // "Brick" gives "D:\Maps\Brick\".
            string folder = config.TexturemapPath + (config.TexturemapPath.EndsWith("\\") || config.TexturemapPath.EndsWith("/") ? "" : "\\") + entry.texturemapFolder + "\\";
            SetPinImage(apiNode, colorPin, OctaneNodeType.NODETYPE_TEXTURE_IMAGE, folder, entry.texturemapPath, scale);
            SetPinImage(apiNode, "bump", OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE, folder, entry.bumpmapPath, scale);
            // The displacement node is created only when its relief file exists, so no
            // displacement is added without an image.
            if (!string.IsNullOrEmpty(entry.reliefPath) && File.Exists(folder + entry.reliefPath))
            {
                IntPtr displacement = OctaneWrapper.CreateInternalNode(apiNode, "displacement", (int)OctaneNodeType.NODETYPE_DISPLACEMENT);
                SetPinImage(displacement, "texture", OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE, folder, entry.reliefPath, scale);
            }
        }

        static void SetPinImage(IntPtr apiNode, string pinName, OctaneNodeType type, string folder, string file, Float4 scale)
        {
            // An empty name or a missing file leaves the pin as it is.
            if (string.IsNullOrEmpty(file) || !File.Exists(folder + file))
                return;
            IntPtr image = OctaneWrapper.CreateInternalNode(apiNode, pinName, (int)type);
            OctaneWrapper.SetStringAttribute(image, "filename", folder + file);
            // The scale goes on the scale pin of the image's transform node.
            SetPinValue(OctaneWrapper.GetPinNodeByName(image, "transform"), "scale", OctaneNodeType.NODETYPE_FLOAT, scale);
        }
        #endregion

        #region Replacing the shown material

        static Node GetRootNode()
        {
            if (m_TreeView == null || m_TreeView.Nodes.Count == 0)
                return null;
            // A first node whose Tag is not a Node gives null, like an empty tree does.
            return m_TreeView.Nodes[0].Tag as Node;
        }

        static string GetFolder(string subFolder)
        {
            // A missing folder is created, so the dialogs and saves that use it find it.
            string directory = Environment.GetFolderPath(UiManager.GetConfiguration().GetConfigurationPath()) + subFolder;
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>
        /// The shown material (a scene or proxy material) is replaced by a tree built from a
        /// renderer node, keeping its name; the meshes are rewired and the tree is shown again.
        /// </summary>
        static void ReplaceRootNode(Node oldNode, IntPtr newApiNode, bool adjustTextureScale = false)
        {
            if (newApiNode == IntPtr.Zero)
            {
                MessageBox.Show("Error - the material could not be loaded.");
                return;
            }
            // Column 1 of ApiNodeTypesStr holds the type's category. Any node not categorised as
            // Material is refused, and the old tree stays.
            if (OctaneWrapper.ApiNodeTypesStr[OctaneWrapper.GetNodeType(newApiNode), 1] != "Material")
            {
                MessageBox.Show("Error - the loaded node is not a material.");
                return;
            }
            // Renamed to the old pin name, so the replacement keeps the material's name in the
            // renderer and in the tree.
            OctaneWrapper.SetName(newApiNode, oldNode.m_PinName);
            Node newNode = Node.CreateNodesFromOctaneApiNodes(newApiNode, oldNode.m_PinName, null);
            if (adjustTextureScale)
                newNode.AdjustTextureScale();
            Node.ReplaceNode(oldNode, newNode);
            newNode.FillTreeView(m_TreeView);
            // The edit controls may show a node of the replaced tree, so they are cleared.
            Node.ClearNodeEditControls(m_NodeEditGroupBox);
            RenderManager.UpdateChangeManager(false);
        }

        // An xml tree is loaded as the renderer builds it, then its nodes are rebuilt from that.
        static void ReplaceRootNodeFromXmlFile(Node oldNode, string fileName)
        {
            // A failed load gives null, and the shown material stays.
            Node loadedNode = Node.LoadNodeTreeFromXmlFile(fileName);
            if (loadedNode == null)
                return;
            IntPtr apiNode = loadedNode.m_OctaneApiNode;
            loadedNode.DeleteThisAndAllChildNodes();
            ReplaceRootNode(oldNode, apiNode);
        }

        static string GetDefaultFileName(Node node, string extension)
        {
            // The file is named from the root's pin name and placed in the defaults folder, which
            // is created if missing.
            return GetFolder(Node.defaultsFolder) + "\\" + Node.CleanseFileName(node.m_PinName) + extension;
        }
        #endregion

        #region Menu commands

        public static void MenuCommand_Copy()
        {
            // Copy and Paste act on the selected tree node, which may be a child rather than the
            // root.
            Node node = m_TreeView.SelectedNode.Tag as Node;
            Node.SetClipboardNode(node);
        }

        public static void MenuCommand_Paste()
        {
            Node node = m_TreeView.SelectedNode.Tag as Node;
            node.PasteFromClipboard();
            node.SetChangedFlag();
            // Only a paste into a root clears the edit controls.
            if (node.m_Parent == null)
                Node.ClearNodeEditControls(m_NodeEditGroupBox);
        }

        public static void MenuCommand_ReconvertMaterial()
        {
            Node node = GetRootNode();
            // Only roots held in the cache can be reconverted; any other shown root is skipped.
            if (node == null || !NodeIsAMaterial(node))
                return;
            Material material = HostManager.GetElement(node.m_ElementIndex.m_MaterialIndex) as Material;
            if (material == null)
            {
                MessageBox.Show("Error - the Revit material no longer exists.");
                return;
            }
            // The tree is rebuilt from the host material with the current settings, so edits made
            // in the tree are replaced.
            ReplaceRootNode(node, ConvertMaterial(material));
        }

        public static void MenuCommand_SaveToDefault()
        {
            Node node = GetRootNode();
            if (node != null)
                node.SaveNodeTreeToXmlFile(GetDefaultFileName(node, Node.defaultsFileExtension));
        }

        /// <summary>
        /// The xml default is preferred; otherwise the renderer's .ocs default is loaded.
        /// </summary>
        public static void MenuCommand_LoadFromDefault()
        {
            Node node = GetRootNode();
            if (node == null)
                return;
            // The xml default is tried first, then the .ocs default; a material with neither is
            // left unchanged.
            if (Node.DefaultFileExists(node.m_PinName))
                ReplaceRootNodeFromXmlFile(node, GetDefaultFileName(node, Node.defaultsFileExtension));
            else if (Node.DefaultOcsFileExists(node.m_PinName))
                ReplaceRootNode(node, OctaneWrapper.LoadNodeFromFile(GetDefaultFileName(node, ".ocs")));
        }

        public static void MenuCommand_SaveAllMaterialsToDefault()
        {
            foreach (object item in UiManager.GetSetupForm().sceneMaterialsComboBox.Items)
            {
                HostManager.UserData userData = item as HostManager.UserData;
                // The placeholder item holds the null id and is skipped.
                if (userData == null || userData.Value.m_MaterialIndex == HostManager.NullElementId())
                    continue;
                // GetMaterialNode converts any uncached material, so this also caches every scene
                // material it saves.
                Node node = GetMaterialNode(userData.Value);
                if (node != null)
                    node.SaveNodeTreeToXmlFile(GetDefaultFileName(node, Node.defaultsFileExtension));
            }
        }

        public static void MenuCommand_Export()
        {
            Node node = GetRootNode();
            if (node == null)
                return;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Xml File|*.xml";
            saveFileDialog.Title = "Export Material";
            saveFileDialog.InitialDirectory = GetFolder(materialsFolder);
            saveFileDialog.FileName = Node.CleanseFileName(node.m_PinName) + ".xml";
            // A cancelled dialog or an empty file name saves nothing.
            if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != "")
                node.SaveNodeTreeToXmlFile(saveFileDialog.FileName);
        }

        public static void MenuCommand_Import()
        {
            Node node = GetRootNode();
            if (node == null)
                return;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Xml File|*.xml";
            openFileDialog.Title = "Import Material";
            openFileDialog.InitialDirectory = GetFolder(materialsFolder);
            if (openFileDialog.ShowDialog() == DialogResult.OK && openFileDialog.FileName != "")
                ReplaceRootNodeFromXmlFile(node, openFileDialog.FileName);
        }

        /// <summary>
        /// Fired by every index change of the favourites combo, so an empty selection is ignored;
        /// the combo is cleared after a load so the same favourite can be chosen again.
        /// </summary>
        public static void LoadFromFavourites()
        {
            try
            {
                ComboBox comboBox = UiManager.GetSetupForm().favouritesComboBox;
                Node node = GetRootNode();
                if (comboBox.SelectedIndex < 0 || node == null)
                    return;
                // Items are file names without extension. A name that is not an existing file is
                // resolved in the Favourites folder with .xml added, so "Oak" becomes
                // Favourites\Oak.xml.
                string fileName = comboBox.SelectedItem.ToString();
                if (!File.Exists(fileName))
                    fileName = GetFolder(HostManager.favouritesFolder) + "\\" + fileName + (fileName.EndsWith(".xml") ? "" : ".xml");
                ReplaceRootNodeFromXmlFile(node, fileName);
                // Setting −1 raises the index change again, and the SelectedIndex < 0 check
                // returns from that call.
                comboBox.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("LoadFromFavourites", ex);
            }
        }

        public static void MenuCommand_SaveAsFavourite()
        {
            try
            {
                Node node = GetRootNode();
                if (node == null)
                    return;
                node.SaveNodeTreeToXmlFile(GetFolder(HostManager.favouritesFolder) + "\\" + Node.CleanseFileName(node.m_PinName) + ".xml");
                // The combo is refilled so that the new favourite is listed.
                HostManager.FillFavouritesComboBox(UiManager.GetSetupForm());
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("MenuCommand_SaveAsFavourite", ex);
            }
        }

        public static void MenuCommand_LoadMaterialFromORBX(bool fromLocalDb)
        {
            Node node = GetRootNode();
            if (node == null)
                return;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "ORBX|*.orbx";
            openFileDialog.Title = fromLocalDb ? "Import Material from LocalDb" : "Import Material from ORBX";
            // LocalDb imports start in the renderer's LocalDb folder; other imports start in the
            // Materials folder.
            openFileDialog.InitialDirectory = fromLocalDb ? OctaneWrapper.GetLocalDbFolder() : GetFolder(materialsFolder);
            if (openFileDialog.ShowDialog() == DialogResult.OK && openFileDialog.FileName != "")
                ReplaceRootNode(node, OctaneWrapper.LoadNodeFromFile(openFileDialog.FileName));
        }

        public static void MenuCommand_ExportMaterialToORBX()
        {
            Node node = GetRootNode();
            if (node == null)
                return;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "ORBX|*.orbx";
            saveFileDialog.Title = "Export Material to LocalDb";
            saveFileDialog.InitialDirectory = OctaneWrapper.GetLocalDbFolder();
            saveFileDialog.FileName = Node.CleanseFileName(node.m_PinName) + ".orbx";
            if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != "")
            {
                // A failed save is reported, and nothing else changes.
                if (!OctaneWrapper.SaveNodeToFile(node.m_OctaneApiNode, saveFileDialog.FileName))
                    MessageBox.Show("Error - the material could not be saved to " + saveFileDialog.FileName);
            }
        }

        public static void MenuCommand_CopyMaterialToClipboard()
        {
            Node node = GetRootNode();
            if (node != null)
                Clipboard.SetText(OctaneWrapper.SaveNodeToString(node.m_OctaneApiNode));
        }

        public static void MenuCommand_PasteMaterialFromClipboard()
        {
            Node node = GetRootNode();
            if (node == null)
                return;
            // Only the presence of text is checked here; ReplaceRootNode then checks that the text
            // loads as a material.
            if (!Clipboard.ContainsText())
            {
                MessageBox.Show("Error - there is no material in the clipboard.");
                return;
            }
            ReplaceRootNode(node, OctaneWrapper.LoadNodeFromString(Clipboard.GetText()));
        }

        /// <summary>
        /// The chosen online material's textures go to LiveDbTexturemapFolder, and its texture
        /// scales are adjusted by LiveDbTextureScaling.
        /// </summary>
        public static void MenuCommand_LoadFromLiveDB()
        {
            Node node = GetRootNode();
            if (node == null)
                return;
            // ChooseLiveDbMaterial returns −1 when nothing was chosen.
            int materialId = ChooseLiveDbMaterial();
            if (materialId < 0)
                return;
            string textureFolder = UiManager.GetConfiguration().m_ConfigurationData.LiveDbTexturemapFolder;
            if (!Directory.Exists(textureFolder))
                Directory.CreateDirectory(textureFolder);
            // This is the only replacement that asks ReplaceRootNode to adjust texture scales.
            ReplaceRootNode(node, OctaneWrapper.DownloadLiveDbMaterial(materialId, textureFolder), true);
        }

        /// <summary>
        /// A list item pairing a database id with its name; ToString lets the list box show the
        /// name.
        /// </summary>
        class DbItem
        {
            public int m_Id;
            public string m_Name;

            public DbItem(int id, string name)
            {
                m_Id = id;
                m_Name = name;
            }

            public override string ToString()
            {
                return m_Name;
            }
        }

        // A small browser: the categories on the left, the chosen category's materials on the right.
        class LiveDbForm : Form
        {
            public ListBox categoryList = new ListBox();
            public ListBox materialList = new ListBox();
            Button loadButton = new Button();

            public LiveDbForm()
            {
                Text = "LiveDB Materials";
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MinimizeBox = false;
                MaximizeBox = false;
                StartPosition = FormStartPosition.CenterParent;
                ClientSize = new System.Drawing.Size(500, 350);
                categoryList.SetBounds(10, 10, 235, 295);
                materialList.SetBounds(255, 10, 235, 295);
                loadButton.Text = "Load";
                loadButton.SetBounds(330, 315, 75, 25);
                loadButton.DialogResult = DialogResult.OK;
                loadButton.Enabled = false;
                Button cancelButton = new Button();
                cancelButton.Text = "Cancel";
                cancelButton.SetBounds(415, 315, 75, 25);
                cancelButton.DialogResult = DialogResult.Cancel;
                Controls.AddRange(new Control[] { categoryList, materialList, loadButton, cancelButton });
                AcceptButton = loadButton;
                CancelButton = cancelButton;

                // Categories are read once, when the form is built; each category's materials are
                // read when it is selected.
                int numCategories = OctaneWrapper.GetLiveDbCategoryCount();
                for (int i = 0; i < numCategories; i++)
                {
                    OctaneDbCategory category = new OctaneDbCategory();
                    OctaneWrapper.GetLiveDbCategory(i, ref category);
                    categoryList.Items.Add(new DbItem(category.mID, category.mName));
                }
                categoryList.SelectedIndexChanged += new System.EventHandler(this.categoryList_SelectedIndexChanged);
                materialList.SelectedIndexChanged += new System.EventHandler(this.materialList_SelectedIndexChanged);
                materialList.DoubleClick += new System.EventHandler(this.materialList_DoubleClick);
            }

            private void categoryList_SelectedIndexChanged(object sender, EventArgs e)
            {
                // The material list is emptied before it is refilled, so a new category never
                // shows the previous one's materials.
                materialList.Items.Clear();
                if (categoryList.SelectedItem == null)
                    return;
                int categoryId = ((DbItem)categoryList.SelectedItem).m_Id;
                int numMaterials = OctaneWrapper.GetLiveDbMaterialCount(categoryId);
                for (int i = 0; i < numMaterials; i++)
                {
                    OctaneDbMaterial dbMaterial = new OctaneDbMaterial();
                    OctaneWrapper.GetLiveDbMaterial(categoryId, i, ref dbMaterial);
                    materialList.Items.Add(new DbItem(dbMaterial.mID, dbMaterial.mName));
                }
            }

            private void materialList_SelectedIndexChanged(object sender, EventArgs e)
            {
                // Load stays disabled until a material is selected.
                loadButton.Enabled = materialList.SelectedItem != null;
            }

            private void materialList_DoubleClick(object sender, EventArgs e)
            {
                // Setting DialogResult closes the modal form with OK, as the Load button does.
                if (materialList.SelectedItem != null)
                    DialogResult = DialogResult.OK;
            }
        }

        static int ChooseLiveDbMaterial()
        {
            LiveDbForm form = new LiveDbForm();
            // The result is the database id of the selected material, not its list index; Cancel
            // or no selection gives −1.
            if (form.ShowDialog() == DialogResult.OK && form.materialList.SelectedItem != null)
                return ((DbItem)form.materialList.SelectedItem).m_Id;
            return -1;
        }
        #endregion
    }
}
