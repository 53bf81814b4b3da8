/*
 * Mirrors one Octane node graph as a tree of Node objects, linked by parent, first-child and
 * sibling references. Each Node caches its pin's value (a Float4, an Int3 or an image path) and
 * the pin info it reads from the Octane API. Trees are built in one of two ways: walked from live
 * Octane nodes, or rebuilt from flat saved records (XML NodeSerializer lists or Revit
 * extensible-storage entities). Each saved record names its parent by a pre-order reference
 * number, so a parent is always restored before its children. The same objects drive the setup
 * window: FillTreeView mirrors the tree into a TreeView, and CreateNodeEditControls builds
 * per-type editors whose handlers push changes through SetOctaneApiNodeValue and RenderManager.
 * Static state is shared by every node: enum label dictionaries, a clipboard of serialized
 * records, and ISO, f-stop, resolution and stereo values carried from one load call to the next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Globalization;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;

namespace OctaneRenderPlugin
{
    public class Node
    {
        //=============FIELDS

        public const string defaultsFolder = @"\OctaneRender for Revit\Defaults";       // folder to hold backed up material values
        /// <summary>
        /// DefaultFileExists and DefaultOcsFileExists append the folder to the configuration
        /// special-folder path, so its leading backslash is the separator that joins the two. The
        /// extension is added after the cleansed material or view name.
        /// </summary>
        public const string defaultsFileExtension = ".xml";                             // filetype of the backed up material values - cannot change or we lose backwards compatibility

        /// <summary>
        /// Every value slider spans 0..10000. SetSliderValue and Trackbar_ValueChanged map the
        /// pin's min..max range onto it, linearly or on a log scale. With a linear 0..1 pin, one
        /// slider step is 0.0001.
        /// </summary>
        const int m_SliderMaxValue = 10000;

        /// <summary>
        /// Filled by StorePinInfo from the parent's pin, so a root node keeps the default struct.
        /// The editors read its limits, component count, log flag, pin type and tooltip.
        /// </summary>
        public PinInfo m_PinInfo;                // structure with details of this node's pin within its Octane parent node

        /// <summary>
        /// IntPtr.Zero means no Octane node exists for this Node yet, or that
        /// ClearAllOctaneApiNodeReferences has run. The UI handlers test for it before writing, and
        /// SetOctaneApiNodeValue reports an error if it is zero on a connected node.
        /// </summary>
        public IntPtr m_OctaneApiNode;           // reference to the Octane node
        public Node m_Parent;                    // reference to the parent node in the node tree
        public string m_PinName;                 // the name of the pin it connects onto in the parent node

        public bool m_IsProxyMaterial = false;   // tells use if this node is meant to be a proxy or real deal

        public OctaneNodeType m_OctaneApiNodeType;     // works out what type of node the node is
        /// <summary>
        /// Set only when the Node is built from an existing Octane node or when CreateOctaneApiNode
        /// succeeds; otherwise it stays 0.
        /// </summary>
        public int m_NumPins;                    // number of pins of any (also unused pins) within the node
        public Node m_NextSibling;               // the next child node with respect to its parent in the node tree
        public Node m_PreviousSibling;           // the previous child node with respect to its parent in the node tree
        public Node m_FirstChild;                // the first child node within this node

        /// <summary>
        /// Which of the three value fields is live depends on m_OctaneApiNodeType, following the
        /// same type groups in GetOctaneApiNodeValue, SetOctaneApiNodeValue, the serializers and
        /// the loaders. Float, float texture and RGB types use the Float4. Int, bool, resolution
        /// and list types use the Int3. Image textures use the string.
        /// </summary>
        public Float4 m_NodeValueFloat4;         // for float nodes
        public Int3 m_NodeValueInt3;             // for int nodes
        public string m_NodeValueString;         // for other nodes like image nodes

        public TreeNode m_TreeNode;   // reference to the TreeNode within the setup window, if one exists
        /// <summary>
        /// Valid only after AssignNodeReferences has numbered the tree in pre-order, starting at 0
        /// for the root. Saved records use it as the key a child gives to find its parent.
        /// ClearNodeReferences sets it to -1.
        /// </summary>
        public int m_NodeReferenceNumber;        // temporary field that tags node with a unqiue number to differentiate it from others
        /// <summary>
        /// One counter shared by every tree. AssignNodeReferences resets it to 0 only when
        /// numbering starts at a node with no parent.
        /// </summary>
        public static int m_TempNodeReferenceNumber;
        public ElementIndex m_ElementIndex;

        public TreeView m_TreeView;              // reference to the treeview within the setup window, if one exists

        /// <summary>
        /// Set for NODETYPE_UNKNOWN, for a zero Octane pointer, and when CreateOctaneApiNode finds
        /// that the parent has no such pin. Get and SetOctaneApiNodeValue return immediately for
        /// such nodes, and the type combo treats the pin as empty.
        /// </summary>
        public bool m_NullNode;                  // true if the pin is not connected to a node
        /// <summary>
        /// When true, CreateNodeSaveArray stores the pin name with a "LOCKED_" prefix.
        /// </summary>
        public bool m_IsCameraLocked;

        /// <summary>
        /// Indexed directly by the stored list value for "model" pins, so value 0 shows the first
        /// entry and value 1 the second.
        /// </summary>
        public static string[] DaylightModels = new string[] { "Old", "New" };

        private GroupBox m_NodeEditGroupBox = null;      // the UI part of the settings window that holds the Node edit controls
        /// <summary>
        /// KeyPress arms this for any key other than Tab or Enter. The TextChanged that the
        /// keystroke causes then disarms it and returns without committing. A value is therefore
        /// committed on Tab, Enter or focus loss, and not on every keystroke.
        /// </summary>
        private bool m_NonEnterKeyPressed = false;       // used to differentiate between events where the user enters a new float/int and when they simply tab away

        public ComboBox m_NodeEditCtrl_NodeTypeComboBox = null;  // combo box that lets the user change the node type from the UI
        /// <summary>
        /// Offered in the node-type combo only when CanBeDisconnected allows it.
        /// NOT_CONNECTED_STRING is both the label shown for empty pins and the first entry of their
        /// type list.
        /// </summary>
        public static string DELETE_NODE_STRING = "Disconnect";
        public static string NOT_CONNECTED_STRING = "Not Connected";
        /// <summary>
        /// Marker appended between an image's file path and its ORBX package name in XML records
        /// and clipboard records. The XML loader splits on its first occurrence and skips 4
        /// characters, which is the marker's length.
        /// </summary>
        private static string PKG_STRING = "pkg:";

        /// <summary>
        /// Indexed directly by the stored value of "type" list pins. The combo for those pins
        /// selects by index, so entry order must match the Octane enum values.
        /// </summary>
        public static string[] DeepChannelKernelTypes = new string[] {"Geometric Normals",
                                                               "Shading Normals",
                                                               "Position",
                                                               "Z depth",
                                                               "Material ID",
                                                               "Texture coordinates",
                                                               "Not Used",
                                                               "Wireframe",
                                                               "Interpolated Vertex Normals",
                                                               "Object Layer Id",
                                                               "Ambient Occlusion",
                                                               "Motion Vector",
                                                               "Render Layer ID",
                                                               "Render Layer Mask",
                                                               "Light Pass Id",
                                                               "Tangent (Local) Normal",
                                                               "Opacity",
                                                               "Baking Group Id",
                                                               "Roughness",
                                                               "Index of Refraction",
                                                               "Diffuse Filter",
                                                               "Reflection Filter",
                                                               "Refraction Filter",
                                                               "Transmission Filter",
                                                               "Object layer color"};   // common to DeepChannelKernel_Ext and version 2 DecChannelKernel

        /// <summary>
        /// Like DeepChannelKernelTypes, these arrays are indexed directly by the stored value and
        /// selected by combo index, so their order is the value mapping.
        /// </summary>
        public static string[] RotationOrders = new string[] { "XYZ", "XZY", "YXZ", "YZX", "ZXY", "ZYX" };

        public static string[] BorderModes = new string[] { "Wrap Around", "Black Color", "White Color", "Clamp Value", "Mirror" };
        public static string[] NoiseTypes = new string[] { "Perlin", "Turbulence", "Circular", "Chips" };
        /// <summary>
        /// Keyed by Octane enum value, not by position, and filled by LoadComboBoxOptions. Because
        /// keys need not run from 0, lookups and selections go through the key or the label, never
        /// the combo index.
        /// </summary>
        public static Dictionary<int, string> GiModes = new Dictionary<int, string>();
        public static Dictionary<int, string> ShutterAlignments = new Dictionary<int, string>();

        /// <summary>
        /// Private dictionaries of the same kind. All seven are empty until LoadComboBoxOptions
        /// runs, so labels read "ERROR" and combos stay blank before then.
        /// </summary>
        static Dictionary<int, string> CameraModes = new Dictionary<int, string>();
        static Dictionary<int, string> PositionTypes = new Dictionary<int, string>();
        static Dictionary<int, string> LevelOfDetails = new Dictionary<int, string>();
        static Dictionary<int, string> StereoModes = new Dictionary<int, string>();
        static Dictionary<int, string> StereoOutputs = new Dictionary<int, string>();

        /// <summary>
        /// Values stashed while one record is loaded and used by a later call. ISO and f-stop feed
        /// the exposure adjustment; the resolution is applied by CreateNodesFromOctaneApiNodes when
        /// it next builds a render target.
        /// </summary>
        static float m_LastIso = 0f;
        static float m_LastFstop = 0f;
        static int m_LastResolutionX = 0;
        static int m_LastResolutionY = 0;
        /// <summary>
        /// The category is column 1 of the type table for the copied node, and "" means nothing has
        /// been copied. The container holds the copied subtree as pre-order records, with the
        /// copied node first.
        /// </summary>
        static string m_ClipboardNodeCategory = "";
        static NodeSerializerArrayContainer m_ClipboardNodes = null;

        /// <summary>
        /// A freshly constructed NumberFormatInfo is culture-independent and uses "." as the
        /// decimal separator. ParamToString uses it only for NODETYPE_FLOAT labels, so those read
        /// the same under any Windows locale.
        /// </summary>
        public static NumberFormatInfo m_FloatFormat = new NumberFormatInfo() { NumberGroupSeparator = "." };

        /// <summary>
        /// Once the user cancels the folder dialog in CheckTexturemapExists, no missing texture is
        /// searched for again. Nothing in this class sets the flag back to false.
        /// </summary>
        static bool m_SearchMissingTexturemapCancelled = false;

        // the node edit controls used for various nodes types:

        private TextBox m_NodeEditCtrl_TextBox1 = null;
        private TextBox m_NodeEditCtrl_TextBox2 = null;
        private TextBox m_NodeEditCtrl_TextBox3 = null;
        private CheckBox m_NodeEditCtrl_CheckBox = null;
        private Button m_NodeEditCtrl_ImageButton = null;
        private Button m_NodeEditCtrl_ColorButton = null;
        private ComboBox m_NodeEditCtrl_ListIntComboBox = null;
        private ComboBox m_NodeEditCtrl_ResponseComboBox = null;
        /// <summary>
        /// Null unless the current editor was built for a three-component "scale" pin.
        /// FloatField_TextChanged uses a non-null value as the gate for locked scaling.
        /// </summary>
        private Button m_NodeEditCtrl_ScaleSliderLockButton = null;
        private Button m_NodeEditCtrl_ScaleButton = null;

        /// <summary>
        /// Attribute names used to read and write an image texture's file path and package through
        /// the string-attribute calls.
        /// </summary>
        private const string A_FILENAME = "filename";
        private const string A_PACKAGE = "package";

        /// <summary>
        /// Empty when the image comes from the file system. When set, it is saved after PKG_STRING
        /// in XML records, and CheckTexturemapExists skips the disk check.
        /// </summary>
        public string m_Package = "";

        /// <summary>
        /// Raised while locked scaling writes the other two textboxes, so their TextChanged events
        /// return instead of re-entering FloatField_TextChanged and recalculating in a loop.
        /// </summary>
        private bool m_IgnoreTextChangedEvent = false;

        /// <summary>
        /// y/x and z/x of the scale value, captured when the lock is switched on or when the scale
        /// editor is built. Locked edits keep the three axes in these proportions.
        /// </summary>
        private float m_Slider21Ratio;
        private float m_Slider31Ratio;

        /// <summary>
        /// Raised by SetSliderValue while it moves a trackbar from code. Trackbar_ValueChanged then
        /// returns, so the textbox is not rewritten from the slider's rounded position.
        /// </summary>
        private bool m_IgnoreSliderEvent = false;

        /// <summary>
        /// Built or looked up by CreateSchemas. CreateNodeSaveArray needs m_NodeSaveSchema to be
        /// non-null.
        /// </summary>
        public static Schema m_NodeSaveSchema = null;
        public static Schema m_NodeDictionarySchema = null;
        public static Schema m_NodeDictionarySchemaV2 = null;

        /// <summary>
        /// Types in this list are created as standalone Octane nodes (CreateNode) and then plugged
        /// into the parent's pin. All other types are created inside the parent's pin with
        /// CreateInternalNode, which needs the parent's Octane node.
        /// </summary>
        private static List<OctaneNodeType> externalNodes = new List<OctaneNodeType>() { OctaneNodeType.NODETYPE_MATERIAL_DIFFUSE, OctaneNodeType.NODETYPE_MATERIAL_GLOSSY, OctaneNodeType.NODETYPE_MATERIAL_PORTAL, OctaneNodeType.NODETYPE_MATERIAL_MIX, OctaneNodeType.NODETYPE_MATERIAL_SPECULAR, OctaneNodeType.NODETYPE_RENDER_TARGET,
                                                                                                              OctaneNodeType.NODETYPE_CAMERAIMAGER, OctaneNodeType.NODETYPE_DAYLIGHTENVIRONMENT, OctaneNodeType.NODETYPE_TEXTUREENVIRONMENT, OctaneNodeType.NODETYPE_THINLENSCAMERA, OctaneNodeType.NODETYPE_PANORAMIC_CAMERA,
                                                                                                              OctaneNodeType.NODETYPE_MESH, OctaneNodeType.NODETYPE_GEOMETRY_SCATTER, OctaneNodeType.NT_OBJECTLAYER_MAP, OctaneNodeType.NODETYPE_PATHTRACINGKERNEL, OctaneNodeType.NODETYPE_PMCKERNEL,
                                                                                                              OctaneNodeType.NODETYPE_INFOCHANNELKERNEL, OctaneNodeType.NODETYPE_DIRECTLIGHTINGKERNEL, OctaneNodeType.NT_CAM_BAKING};

        /// <summary>
        /// Set when a loaded stereoMode of 0 is moved to 1. Any stereoOutput record loaded after it
        /// is then forced to 0. The flag only works because stereoMode comes before stereoOutput in
        /// the record order.
        /// </summary>
        private static bool g_ChangeStereoOutput = false;

        //=============METHODs

        private static void LoadComboBoxOptions(OctaneNodeType nodeType, string pinName, ref Dictionary<int, string> comboBoxOptions)
        {
            // The dictionary is replaced, not cleared, so the ref parameter is what makes the
            // static field see the new one. Keys are API enum values, and labels are the API's
            // labels.
            comboBoxOptions = new Dictionary<int, string>();
            int numOptions = OctaneWrapper.GetEnumNum(nodeType, pinName);
            for (int index = 0; index < numOptions; index++)
            {
                // The API enum value at each position becomes the key. A repeated value would make
                // Add throw; the public overload catches that, and every dictionary after the
                // failing one stays as it was.
                int value = OctaneWrapper.GetEnumIndex(nodeType, pinName, index);
                string str = OctaneWrapper.GetEnumLabel(nodeType, pinName, index);
                comboBoxOptions.Add(value, str);
            }
        }

        /// <summary>
        /// Loads the seven label dictionaries used by list pins from the Octane enum tables. It
        /// must run before tree text or edit controls are built for those pins. All the loads share
        /// one try, so the first failure skips the rest.
        /// </summary>
        public static void LoadComboBoxOptions()
        {
            try
            {
                LoadComboBoxOptions(OctaneNodeType.NODETYPE_PANORAMIC_CAMERA, "cameramode", ref CameraModes);
                LoadComboBoxOptions(OctaneNodeType.NT_PROJ_BOX, "positionType", ref PositionTypes);
                LoadComboBoxOptions(OctaneNodeType.NODETYPE_DISPLACEMENT, "levelOfDetail", ref LevelOfDetails);
                LoadComboBoxOptions(OctaneNodeType.NODETYPE_THINLENSCAMERA, "stereoMode", ref StereoModes);
                LoadComboBoxOptions(OctaneNodeType.NODETYPE_THINLENSCAMERA, "stereoOutput", ref StereoOutputs);
                LoadComboBoxOptions(OctaneNodeType.NODETYPE_DIRECTLIGHTINGKERNEL, "GI_mode", ref GiModes);
                LoadComboBoxOptions(OctaneNodeType.NT_ANIMATION_SETTINGS, "shutterAlignment", ref ShutterAlignments);
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("LoadComboBoxOptions", ex);
            }
        }

        /// <summary>
        /// Looks up the label by enum value. A value missing from the dictionary, or a dictionary
        /// that has not been loaded, yields "ERROR" instead of throwing.
        /// </summary>
        private string GetComboBoxOptionStr(Dictionary<int, string> comboBoxOptions, int index)
        {
            if (comboBoxOptions.ContainsKey(index))
            {
                return comboBoxOptions[index];
            }
            return "ERROR";
        }

        // fill the options combo box with all the available options for the chosen node - called when creating the controls for the node settings
        private void FillAndSelectOptionComboBox(Dictionary<int, string> comboBoxOptions, int index, ComboBox comboBox)
        {
            // Items are added in dictionary order and the selection is made by label, so the
            // stored value need not equal the combo index. If the value is not a key, the combo is
            // left with no selection.
            foreach (var item in comboBoxOptions.Values)
            {
                comboBox.Items.Add(item);
            }
            if (comboBoxOptions.ContainsKey(index))
            {
                comboBox.SelectedItem = comboBoxOptions[index];
            }
        }

        // initialize variables shared by all node constructors
        private void InitVariables()
        {
            // Resets the values, then appends this node as the last child of m_Parent. Both
            // constructors therefore set m_Parent before calling this.
            m_NodeValueFloat4.x = 0;
            m_NodeValueFloat4.y = 0;
            m_NodeValueFloat4.z = 0;

            m_NodeValueInt3.x = 0;
            m_NodeValueInt3.y = 0;
            m_NodeValueInt3.x = 0;

            m_NodeValueString = "";

            m_FirstChild = null;
            m_NextSibling = null;
            m_PreviousSibling = null;

            if (m_Parent != null)
            {
                // if parent doesn't have any child nodes, set this node as the first child
                if (m_Parent.m_FirstChild == null)
                {
                    m_Parent.m_FirstChild = this;
                }
                else
                {
                    // if the parent already has children, add this node the end of the sibling chain and set the siblings
                    Node node = m_Parent.m_FirstChild;
                    // Walks to the tail of the sibling chain, so children keep creation order.
                    // When CreateNodesFromOctaneApiNodes builds them, that order is pin index
                    // order.
                    while (node.m_NextSibling != null)
                    {
                        node = node.m_NextSibling;
                    }
                    node.m_NextSibling = this;
                    m_PreviousSibling = node;
                }
            }
        }

        // constructor for user created Nodes - creates approriate Octane API node
        public Node(OctaneNodeType octaneApiNodeType, string pinName, Node parent)
        {
            // InitVariables links the node into the parent's child chain, so the parent must
            // already be set. This constructor does not read pin info; CreateOctaneApiNode does
            // that at its end.
            m_Parent = parent;
            InitVariables();

            m_OctaneApiNode = System.IntPtr.Zero;
            m_OctaneApiNodeType = octaneApiNodeType;
            // A daylight-system request never keeps that type: it becomes a plain float node whose
            // y starts at 1.0.
            if (m_OctaneApiNodeType == OctaneNodeType.NODETYPE_FLOAT3DAYLIGHTSYSTEM)
            {
                m_OctaneApiNodeType = OctaneNodeType.NODETYPE_FLOAT;
                m_NodeValueFloat4.y = 1.0f;
            }

            m_PinName = pinName;
            // An unknown type marks an empty pin. No Octane node is created here;
            // CreateOctaneApiNode makes one later for known types.
            if (m_OctaneApiNodeType == OctaneNodeType.NODETYPE_UNKNOWN)
            {
                m_NullNode = true;
            }
        }

        // constructor for contructing a Node based on an existing Octane API node (from the Octane database) 
        public Node(System.IntPtr octaneApiNode, string pinName, Node parent)
        {
            m_Parent = parent;
            InitVariables();

            m_OctaneApiNode = octaneApiNode;
            m_PinName = pinName;
            // An empty pin still gets its pin info, which PopulateNodeTypeComboBox uses to list
            // the types the pin can accept.
            if (octaneApiNode == System.IntPtr.Zero)
            {
                m_OctaneApiNodeType = OctaneNodeType.NODETYPE_UNKNOWN;
                m_NullNode = true;
                StorePinInfo();
                return;
            }
            // The type and pin count come from the API. Pin info is then read from the parent's
            // pin, and the cached value is read last.
            m_OctaneApiNodeType = (OctaneNodeType)OctaneWrapper.GetNodeType(m_OctaneApiNode);
            m_NumPins = OctaneWrapper.GetPinCount(m_OctaneApiNode);
            StorePinInfo();
            GetOctaneApiNodeValue();
        }

        // recursive function that creates all the sub Node structures within the subgraph of a given Octane API node - used for the initial constructing of the material tree

        public static Node CreateNodesFromOctaneApiNodes(IntPtr octaneApiNode, string pinName, Node parent = null)
        {
            // Builds this node under parent, then one child per pin in pin index order. Empty pins
            // become null nodes, so every pin has a child Node, apart from the skipped
            // render-target mesh.
            Node node = new Node(octaneApiNode, pinName, parent);
            if (octaneApiNode != System.IntPtr.Zero)
            {
                int numPins = OctaneWrapper.GetPinCount(octaneApiNode);

                for (int index = 0; index < numPins; index++)
                {
                    string childPinName = OctaneWrapper.GetPinName(octaneApiNode, index);
                    System.IntPtr childOctaneApiNode = OctaneWrapper.GetPinNode(octaneApiNode, index);

                    // don't recurse down the mesh node of the rendertarget, because that is not deletable
                    if (!(node.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_RENDER_TARGET && childPinName == "mesh"))
                    {
                        // Recursion is depth first: a child's whole subtree is built before the
                        // next pin of this node is visited.
                        CreateNodesFromOctaneApiNodes(childOctaneApiNode, childPinName, node);
                    }
                }
            }

            // Workaround for Octane Beta 8 bug in resolution :
            if (node.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_RENDER_TARGET && m_LastResolutionX > 0 && m_LastResolutionY > 0)
            {
                // Applies a resolution stashed by an earlier load whose render target lacked the
                // resolution pin. For example, a stash of 1920 x 1080 is written into the new
                // render target's resolution node and pushed to Octane. The stash is then zeroed,
                // so it is used once. The code assumes a filmSettings child exists, since that
                // result is used without a null check.
                Node resNode = node.GetChildNode("filmSettings").GetChildNode("resolution");
                if (resNode != null)
                {
                    resNode.m_NodeValueInt3.x = m_LastResolutionX;
                    resNode.m_NodeValueInt3.y = m_LastResolutionY;
                    resNode.SetOctaneApiNodeValue();
                    m_LastResolutionX = 0;
                    m_LastResolutionY = 0;
                }
            }

            return node;
        }

        // Returns the child node with a given pinName
        public Node GetChildNode(string pinName)
        {
            // Linear scan of direct children only. It returns the first child whose pin name
            // matches, or null.
            Node child = m_FirstChild;
            while (child != null)
            {
                if (child.m_PinName == pinName)
                {
                    return child;
                }
                child = child.m_NextSibling;
            }
            return null;
        }

        // store the pin information for a given pin in the Node structure
        private void StorePinInfo()
        {
            // Pin info describes the parent's pin. A root, or a parent without an Octane node,
            // leaves m_PinInfo as it was.
            if (m_Parent != null)
            {
                if (m_Parent.m_OctaneApiNode != System.IntPtr.Zero)
                {
                    OctaneWrapper.GetPinInfo(m_Parent.m_OctaneApiNode, m_PinName, ref m_PinInfo);

                    // The code below solves the Octane bug where the power maximum value of a bumpmap is not correct (isn't available).
                    if (m_PinName == "power" && m_Parent != null && m_Parent.m_PinName == "bump")
                    {
                        // This is the "power" pin of an image texture plugged into a "bump" pin.
                        // Its limits are overridden to a maximum of 10 with log/linear capability,
                        // which changes its slider range.
                        if (m_Parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE ||
                             m_Parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE ||
                             m_Parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_TEXTURE_IMAGE)
                        {
                            m_PinInfo.mMaxValue = 10;
                            m_PinInfo.mIsLogLinCapable = true;
                        }
                    }
                }
            }
        }

        // get the values from the Octane API Node and store them in the Node structure - important to set the tree branch bold
        public void GetOctaneApiNodeValue()
        {
            // Null nodes have nothing to read. For value types, parameter index 0 carries all the
            // components.
            if (m_NullNode) return;
            if (m_OctaneApiNode == System.IntPtr.Zero)
            {
                MessageBox.Show("Error in GetOctaneApiNodeValue - null Octane node for pin node " + m_PinName);
                return;
            }

            // Only value-holding types are read. Structural nodes such as materials or cameras
            // keep the zeros from InitVariables, and the FLOAT2, FLOAT3, INT2 and
            // gaussian-spectrum cases read nothing.
            switch (m_OctaneApiNodeType)
            {
                case OctaneNodeType.NODETYPE_FLOAT:
                case OctaneNodeType.NODETYPE_FLOATTEXTURE:
                case OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM:
                    OctaneWrapper.GetFloat4Param(m_OctaneApiNode, 0, ref m_NodeValueFloat4);
                    break;
                case OctaneNodeType.NODETYPE_INT:
                case OctaneNodeType.NODETYPE_BOOL:
                case OctaneNodeType.NODETYPE_INT2RESOLUTION:
                case OctaneNodeType.NODETYPE_LISTINT:
                    OctaneWrapper.GetInt3Param(m_OctaneApiNode, 0, ref m_NodeValueInt3);
                    break;
                case OctaneNodeType.NODETYPE_TEXTURE_IMAGE:
                case OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE:
                case OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE:
                    // An image texture has two parts: an optional ORBX package name and a file
                    // name. Both are cached so that saving and SetOctaneApiNodeValue can write
                    // them back as a pair.
                    m_Package = OctaneWrapper.GetStringAttribute(m_OctaneApiNode, A_PACKAGE);
                    m_NodeValueString = OctaneWrapper.GetStringAttribute(m_OctaneApiNode, A_FILENAME);
                    break;
                case OctaneNodeType.NODETYPE_FLOAT2:
                case OctaneNodeType.NODETYPE_FLOAT3:
                case OctaneNodeType.NODETYPE_INT2:
                case OctaneNodeType.NODETYPE_TEXTURE_GAUSSIANSPECTRUM:
                    break;
            }
        }

        /// <summary>
        /// Applies the sRGB encoding per channel. At or below 0.0031308 the value is scaled by
        /// 12.92; above it, the result is 1.055·v^(1/2.4) − 0.055. Example: linear 0.5 gives about
        /// 0.735, which ParamToString shows as 187 after multiplying by 255. The result's w is 0,
        /// and nothing is clamped, so callers clamp before building a Color.
        /// </summary>
        public static Float4 ConvertLinearToRgb(Float4 color)
        {
            float r, g, b;
            float a = 0.055f;
            float valR = color.x;
            if (valR <= 0.0031308f)
            {
                r = valR * 12.92f;
            }
            else
            {
                r = (1 + a) * (float)Math.Pow(valR, 1 / 2.4f) - a;
            }
            float valG = color.y;
            if (valG <= 0.0031308f)
            {
                g = valG * 12.92f;
            }
            else
            {
                g = (1 + a) * (float)Math.Pow(valG, 1 / 2.4f) - a;
            }
            float valB = color.z;
            if (valB <= 0.0031308f)
            {
                b = valB * 12.92f;
            }
            else
            {
                b = (1 + a) * (float)Math.Pow(valB, 1 / 2.4f) - a;
            }
            return new Float4(r, g, b, 0);
        }

        /// <summary>
        /// Inverse of ConvertLinearToRgb. At or below 0.04045 the value is divided by 12.92; above
        /// it, the result is ((v + 0.055)/1.055)^2.4. Example: 0.735 returns to about 0.5, and 0.04
        /// gives about 0.0031. The result's w is 0.
        /// </summary>
        public static Float4 ConvertRgbToLinear(Float4 rgb)
        {
            float r, g, b;
            float a = 0.055f;
            float x = rgb.x;
            if (x <= 0.04045f)
            {
                r = x * (1 / 12.92f);
            }
            else
            {
                r = (float)Math.Pow((x + a) * (1 / (1 + a)), 2.4f);
            }
            float y = rgb.y;
            if (y <= 0.04045f)
            {
                g = y * (1 / 12.92f);
            }
            else
            {
                g = (float)Math.Pow((y + a) * (1 / (1 + a)), 2.4f);
            }
            float z = rgb.z;
            if (z <= 0.04045f)
            {
                b = z * (1 / 12.92f);
            }
            else
            {
                b = (float)Math.Pow((z + a) * (1 / (1 + a)), 2.4f);
            }
            return new Float4(r, g, b, 0);
        }

        // set Octane API Node from the node structure
        public void SetOctaneApiNodeValue()
        {
            try
            {
                // Null nodes have no Octane counterpart to write.
                if (m_NullNode) return;

                if (m_OctaneApiNode == System.IntPtr.Zero)
                {
                    MessageBox.Show("Error in SetOctaneApiNodeValue - null Octane node for pin node " + m_PinName);
                    return;
                }

                // The thin-lens camera's "scale" pin is never written. The same pin is excluded in
                // CreateOctaneApiNode, IsSaveablePin and both loaders, and these tests must stay
                // in step.
                bool skipNode = false;
                if (m_Parent != null)
                {
                    if (m_Parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_THINLENSCAMERA && m_PinName == "scale")
                    {
                        skipNode = true;
                    }
                }

                if (skipNode)
                {
                    return;
                }

                // Emission-null nodes carry no value to write.
                if (m_OctaneApiNodeType == OctaneNodeType.NODETYPE_EMISSION_NULL)
                {
                    return;
                }

                // Mirrors the read switch in GetOctaneApiNodeValue. A type added to one needs the
                // same grouping in the other, in both serializers and in both loaders.
                switch (m_OctaneApiNodeType)
                {
                    case OctaneNodeType.NODETYPE_FLOAT:
                    case OctaneNodeType.NODETYPE_FLOATTEXTURE:
                    case OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM:
                        OctaneWrapper.SetFloat4Param(m_OctaneApiNode, 0, m_NodeValueFloat4);
                        break;
                    case OctaneNodeType.NODETYPE_INT:
                    case OctaneNodeType.NODETYPE_BOOL:
                    case OctaneNodeType.NODETYPE_INT2RESOLUTION:
                    case OctaneNodeType.NODETYPE_LISTINT:
                        OctaneWrapper.SetInt3Param(m_OctaneApiNode, 0, m_NodeValueInt3);
                        break;
                    case OctaneNodeType.NODETYPE_TEXTURE_IMAGE:
                    case OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE:
                    case OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE:
                        // The package is written before the file name, in the same order
                        // GetOctaneApiNodeValue reads them.
                        OctaneWrapper.SetStringAttribute(m_OctaneApiNode, A_PACKAGE, m_Package);
                        OctaneWrapper.SetStringAttribute(m_OctaneApiNode, A_FILENAME, m_NodeValueString);
                        break;
                    case OctaneNodeType.NODETYPE_FLOAT2:
                    case OctaneNodeType.NODETYPE_FLOAT3:
                    case OctaneNodeType.NODETYPE_INT2:
                    case OctaneNodeType.NODETYPE_TEXTURE_GAUSSIANSPECTRUM:
                        break;
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("SetOctaneApiNodeValue", ex);
            }
        }

        /// <summary>
        /// Builds the value text shown after the pin name in the tree. Children of a daylight
        /// system always show "N/A". List pins are resolved by pin name: dictionary-backed pins
        /// look the label up by enum value, and array-backed pins index the array. A list pin whose
        /// name is not handled shows an empty string. Example: a bool whose x is 0 reads
        /// "Disabled".
        /// </summary>
        private string ParamToString()
        {
            string paramStr = "";

            if (m_Parent != null && m_Parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_FLOAT3DAYLIGHTSYSTEM)
            {
                return "N/A";
            }

            switch (m_OctaneApiNodeType)
            {
                case OctaneNodeType.NODETYPE_BOOL:
                    if (m_NodeValueInt3.x != 0)
                    {
                        paramStr = "Enabled";
                    }
                    else
                    {
                        paramStr = "Disabled";
                    }
                    break;
                case OctaneNodeType.NODETYPE_LISTINT:
                    if (m_PinName == "GI_mode")
                    {
                        paramStr = GetComboBoxOptionStr(GiModes, m_NodeValueInt3.x);
                    }
                    else if (m_PinName == "shutterAlignment")
                    {
                        paramStr = GetComboBoxOptionStr(ShutterAlignments, m_NodeValueInt3.x);
                    }
                    else if (m_PinName == "type")
                    {
                        // Array-backed lists assume stored values run from 0 to n-1 in array
                        // order. This matches ListIntComboBox_SelectedIndexChanged, which stores
                        // the combo's SelectedIndex for these pins.
                        paramStr = DeepChannelKernelTypes[m_NodeValueInt3.x];
                    }
                    else if (m_PinName == "model")
                    {
                        paramStr = DaylightModels[m_NodeValueInt3.x];
                    }
                    else if (m_PinName == "cameramode")
                    {
                        paramStr = GetComboBoxOptionStr(CameraModes, m_NodeValueInt3.x);
                    }
                    else if (m_PinName == "rotationOrder")
                    {
                        paramStr = RotationOrders[m_NodeValueInt3.x];
                    }
                    else if (m_PinName == "positionType")
                    {
                        paramStr = GetComboBoxOptionStr(PositionTypes, m_NodeValueInt3.x);
                    }
                    else if (m_PinName == "levelOfDetail")
                    {
                        paramStr = GetComboBoxOptionStr(LevelOfDetails, m_NodeValueInt3.x);
                    }
                    else if (m_PinName == "stereoMode")
                    {
                        paramStr = GetComboBoxOptionStr(StereoModes, m_NodeValueInt3.x);
                    }
                    else if (m_PinName == "stereoOutput")
                    {
                        paramStr = GetComboBoxOptionStr(StereoOutputs, m_NodeValueInt3.x);
                    }
                    else if (m_PinName == "noiseType")
                    {
                        paramStr = NoiseTypes[m_NodeValueInt3.x];
                    }
                    else if (m_PinName == "borderMode")
                    {
                        paramStr = BorderModes[m_NodeValueInt3.x];
                    }
                    else if (m_PinName == "response")
                    {
                        // Response pins fall back to "Not Set" for codes missing from
                        // ResponseCodes. The camera-response case below indexes ResponseCodes
                        // without that check.
                        if (OctaneWrapper.ResponseCodes.ContainsKey(m_NodeValueInt3.x))
                            paramStr = OctaneWrapper.ResponseCodes[m_NodeValueInt3.x];
                        else
                            paramStr = "Not Set";
                    }
                    break;
                case OctaneNodeType.NODETYPE_INT:
                    // A one-component int shows "5"; two components show "5 x 7".
                    if (m_PinInfo.mComponentCount == 1)
                    {
                        paramStr = m_NodeValueInt3.x.ToString();
                    }
                    else
                    {
                        paramStr = m_NodeValueInt3.x.ToString() + " x " + m_NodeValueInt3.y.ToString();
                    }
                    break;
                case OctaneNodeType.NODETYPE_CAMERARESPONSEDIST:
                    paramStr = OctaneWrapper.ResponseCodes[m_NodeValueInt3.x];
                    break;
                case OctaneNodeType.NODETYPE_INT2:
                case OctaneNodeType.NODETYPE_INT2RESOLUTION:
                    paramStr = m_NodeValueInt3.x.ToString() + " x " + m_NodeValueInt3.y.ToString();
                    break;

                case OctaneNodeType.NODETYPE_FLOAT:
                    // Only this case formats with m_FloatFormat. Examples: "0.5", "0.5, 2" or "1,
                    // 2, 3", by component count. The other float cases below format with the
                    // current culture.
                    if (m_PinInfo.mComponentCount == 1)
                    {
                        paramStr = m_NodeValueFloat4.x.ToString(m_FloatFormat);
                    }
                    else if (m_PinInfo.mComponentCount == 2)
                    {
                        paramStr = m_NodeValueFloat4.x.ToString(m_FloatFormat) + ", " + m_NodeValueFloat4.y.ToString(m_FloatFormat);
                    }
                    else
                    {
                        paramStr = m_NodeValueFloat4.x.ToString(m_FloatFormat) + ", " + m_NodeValueFloat4.y.ToString(m_FloatFormat) + ", " + m_NodeValueFloat4.z.ToString(m_FloatFormat);
                    }
                    break;
                case OctaneNodeType.NODETYPE_FLOATTEXTURE:
                    paramStr = m_NodeValueFloat4.x.ToString();
                    break;
                case OctaneNodeType.NODETYPE_FLOAT2:
                    paramStr = m_NodeValueFloat4.x.ToString() + ", " + m_NodeValueFloat4.y.ToString();
                    break;
                case OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM:
                    // Colours are shown gamma-encoded, 0..255 per channel and truncated. Linear
                    // (0.5, 0.5, 0.5) shows as "187/187/187". 255.0 and 0xFF are the same factor.
                    Float4 rgbVal = Node.ConvertLinearToRgb(m_NodeValueFloat4);
                    paramStr = ((int)(rgbVal.x * 255.0)).ToString() + "/" +
                                       ((int)(rgbVal.y * 0xFF)).ToString() + "/" +
                                        ((int)(rgbVal.z * 0xFF)).ToString();
                    break;
                case OctaneNodeType.NODETYPE_FLOAT3:
                    paramStr = m_NodeValueFloat4.x.ToString() + ", " + m_NodeValueFloat4.y.ToString() + ", " + m_NodeValueFloat4.z.ToString();
                    break;
                case OctaneNodeType.NODETYPE_TEXTURE_IMAGE:
                case OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE:
                case OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE:
                    paramStr = m_NodeValueString;
                    // Keeps only the text after the last backslash, so C:\maps\wood.png shows as
                    // wood.png. Forward slashes are not split.
                    while (paramStr.Contains(@"\"))
                    {
                        paramStr = paramStr.Substring(paramStr.IndexOf(@"\") + 1);
                    }
                    break;
                default:
                    paramStr = "N/A";
                    break;
            }

            return paramStr;
        }

        // set the text for the node in the node tree in the setup window - including pin info, node type and param value
        public void SetTreeItemText()
        {
            // Nodes that are not shown in a tree have no TreeNode, so there is no label to update.
            if (m_TreeNode == null) return;

            string text = m_PinName;
            // modify the pin names for display in the treeView
            if (text.Length > 1)
            {
                // Makes the raw pin name presentable: "GI_mode" becomes "GI mode" with its first
                // letter upper-cased. A one-character name is left as is. A non-empty full pin
                // name from the API replaces this text entirely.
                text = text.Replace('_', ' ');
                text = text.ToUpper()[0] + text.Substring(1);
            }

            if (m_PinInfo.mFullPinName != null && m_PinInfo.mFullPinName != "")
            {
                text = m_PinInfo.mFullPinName;
            }

            // Value-carrying types get " : " plus ParamToString. All other types, empty pins
            // included, get their display type name in brackets, or "Not Connected". So a material
            // pin reads like "Diffuse  [type name] ".
            if (m_OctaneApiNodeType != OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM &&
                m_OctaneApiNodeType != OctaneNodeType.NODETYPE_FLOAT &&
                m_OctaneApiNodeType != OctaneNodeType.NODETYPE_FLOATTEXTURE &&
                m_OctaneApiNodeType != OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM &&
                m_OctaneApiNodeType != OctaneNodeType.NODETYPE_BOOL &&
                m_OctaneApiNodeType != OctaneNodeType.NODETYPE_INT &&
                m_OctaneApiNodeType != OctaneNodeType.NODETYPE_LISTINT &&
                m_OctaneApiNodeType != OctaneNodeType.NODETYPE_INT2RESOLUTION &&
                m_OctaneApiNodeType != OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE &&
                m_OctaneApiNodeType != OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE &&
                m_OctaneApiNodeType != OctaneNodeType.NODETYPE_TEXTURE_IMAGE)
            {
                text += "  [";
                if (m_NullNode)
                {
                    text += NOT_CONNECTED_STRING;
                }
                else
                {
                    // ApiNodeTypesStr is indexed by enum value as its row. Column 0 holds the
                    // saved type string, column 1 the category and column 2 the display name.
                    text += OctaneWrapper.ApiNodeTypesStr[(int)m_OctaneApiNodeType, 2];
                }
                text += "] ";
            }
            else
            {
                // add the parameter value to the tree item based on type
                text += " : " + ParamToString();
            }

            // write text to tree item

            m_TreeNode.Text = text;
        }

        /// <summary>
        /// Zeroes the Octane pointer on this node and every descendant, without deleting anything
        /// in Octane. Afterwards the handlers skip their writes, and SetOctaneApiNodeValue reports
        /// an error, until new Octane nodes are created.
        /// </summary>
        public void ClearAllOctaneApiNodeReferences()
        {
            m_OctaneApiNode = IntPtr.Zero;
            Node child = m_FirstChild;
            while (child != null)
            {
                child.ClearAllOctaneApiNodeReferences();
                child = child.m_NextSibling;
            }
        }

        /// <summary>
        /// Used only when filling from the root: it records the view and empties it before the tree
        /// is added again.
        /// </summary>
        private void ClearTreeView(TreeView treeView)
        {
            m_TreeView = treeView;
            m_TreeView.Nodes.Clear();
        }

        /// <summary>
        /// Applies the static rule to this node's own pin name and parent.
        /// </summary>
        private bool IsSaveablePin()
        {
            return IsSaveablePin(m_PinName, m_Parent);
        }

        // check if a given pin name meets the criteria to be saved into the XML file/Revit node structure
        private static bool IsSaveablePin(String pinName, Node parent)
        {
            // Roots are always saveable. The two excluded pins are left out of the tree view,
            // CreateOctaneApiNodesForAllPins, both serializers and both loaders, so they are never
            // shown, written or read.
            if (parent != null)
            {
                // mesh pins on rendertargets can't be disconnected
                if (pinName == "mesh" && parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_RENDER_TARGET)
                {
                    return false;
                }
                // camera sensor scale pins has been set undeletable in the Octane API - no point saving it
                if (pinName == "scale" && parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_THINLENSCAMERA)
                {
                    return false;
                }
            }
            return true;
        }

        // add Nodes into the TreeView in the setup window
        public void FillTreeView(TreeView treeView)
        {
            // Every call creates a new TreeNode. A child adds it under its parent's TreeNode,
            // which already exists because the recursion fills parents before children.
            m_TreeView = treeView;
            m_TreeNode = new TreeNode(m_PinName);
            if (m_PinInfo.mToolTip != System.IntPtr.Zero)
            {
                // The tooltip arrives as a native ANSI string pointer in the pin info and is
                // copied into a managed string.
                m_TreeNode.ToolTipText = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(m_PinInfo.mToolTip);
            }
            if (m_Parent == null)
            {
                ClearTreeView(treeView);
                treeView.Nodes.Add(m_TreeNode);
            }
            else
            {
                m_Parent.m_TreeNode.Nodes.Add(m_TreeNode);
            }
            SetTreeItemText();
            // machinery to connect the tree node to the node structure
            m_TreeNode.Tag = this;

            // Unsaveable pins are left out of the view together with their whole subtree.
            Node child = m_FirstChild;
            while (child != null)
            {
                if (child.IsSaveablePin())
                {
                    child.FillTreeView(treeView);
                }
                child = child.m_NextSibling;
            }

            // if the node is the root give it some treeview properties that make it look nice
            if (m_Parent == null)
            {
                // Expanding everything and scrolling to the root happen once, after the recursion
                // has added every node.
                treeView.ExpandAll();
                treeView.TopNode = treeView.Nodes[0];
            }
        }

        // check which pins of which parent nodes are 'optional', i.e. don't need to be filled - mostly to do with materials and displacement node types
        private bool CanBeDisconnected()
        {
            // Decides whether "Disconnect" is offered. It returns true only for the listed
            // optional pins under parents of a matching category (column 1). Example: "bump" under
            // any Material-category parent returns true, while "diffuse" returns false. Root nodes
            // always return false.
            if (m_Parent != null)
            {
                if (OctaneWrapper.ApiNodeTypesStr[(int)m_Parent.m_OctaneApiNodeType, 1] == "Material")
                {
                    if (m_PinName == "emission" ||
                         m_PinName == "transmission" ||
                         m_PinName == "bump" ||
                         m_PinName == "normal" ||
                         m_PinName == "filmwidth" ||
                         m_PinName == "filmindex" ||
                         m_PinName == "medium")
                    {
                        return true;
                    }
                }
                if (OctaneWrapper.ApiNodeTypesStr[(int)m_Parent.m_OctaneApiNodeType, 1] == "Material")
                {
                    if (m_PinName == "displacement")
                    {
                        return true;
                    }
                }
                if (OctaneWrapper.ApiNodeTypesStr[(int)m_Parent.m_OctaneApiNodeType, 1] == "Displacement")
                {
                    if (m_PinName == "texture")
                    {
                        return true;
                    }
                }
                if (OctaneWrapper.ApiNodeTypesStr[(int)m_Parent.m_OctaneApiNodeType, 1] == "Environment")
                {
                    if (m_PinName == "texture" ||
                         m_PinName == "medium")
                    {
                        return true;
                    }
                }
                if (OctaneWrapper.ApiNodeTypesStr[(int)m_Parent.m_OctaneApiNodeType, 1] == "Medium")
                {
                    if (m_PinName == "emission")
                    {
                        return true;
                    }
                }

                if (OctaneWrapper.ApiNodeTypesStr[(int)m_Parent.m_OctaneApiNodeType, 1] == "Rendertarget")
                {
                    if (m_PinName == "cameraEnvironment")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // populate the node type combo box in the settings version with all valid node types for the selected node
        private void PopulateNodeTypeComboBox()
        {
            short i;
            int numControls;
            string typeString;

            // Empty pin: the pin's declared type chooses a category. The list then offers "Not
            // Connected" plus every type in that category, with "Not Connected" selected.
            if (m_NullNode)
            {
                i = 0;
                numControls = 0;
                typeString = "";
                if (m_PinInfo.mType == PinType.PINTYPE_EMISSION) typeString = "Emission";
                else if (m_PinInfo.mType == PinType.PINTYPE_TEXTURE) typeString = "Texture";
                else if (m_PinInfo.mType == PinType.PINTYPE_FLOAT) typeString = "Float";
                else if (m_PinInfo.mType == PinType.PINTYPE_MEDIUM) typeString = "Medium";
                else if (m_PinInfo.mType == PinType.PINTYPE_DISPLACEMENT) typeString = "Displacement";
                else if (m_PinInfo.mType == PinType.PINTYPE_ENVIRONMENT) typeString = "Environment";
                else
                {
                    // An empty pin of any other pin type, still of unknown node type, gets a
                    // single disabled "Not Connected" entry.
                    if (m_OctaneApiNodeType == OctaneNodeType.NODETYPE_UNKNOWN)
                    {
                        m_NodeEditCtrl_NodeTypeComboBox.Items.Add(NOT_CONNECTED_STRING);
                        m_NodeEditCtrl_NodeTypeComboBox.SelectedItem = NOT_CONNECTED_STRING;
                        m_NodeEditCtrl_NodeTypeComboBox.Enabled = false;
                        return;
                    }
                    else
                    {
                        MessageBox.Show("Error in PopulateNodeTypeComboBox : Cannot determining node category");
                        return;
                    }
                }
                m_NodeEditCtrl_NodeTypeComboBox.Items.Add(NOT_CONNECTED_STRING);

                // The type table ends at a row whose column 0 is "end". Rows before it are
                // compared on their category column.
                while (OctaneWrapper.ApiNodeTypesStr[i, 0] != "end")
                {
                    if (OctaneWrapper.ApiNodeTypesStr[i, 1] == typeString)
                    {
                        m_NodeEditCtrl_NodeTypeComboBox.Items.Add(OctaneWrapper.ApiNodeTypesStr[i, 2]);
                        numControls++;
                    }
                    i++;
                }
                m_NodeEditCtrl_NodeTypeComboBox.SelectedItem = NOT_CONNECTED_STRING;

            }
            else
            {

                // Connected node: every type in the current type's category is listed, then
                // filtered. Resolution and list-int nodes can only stay themselves. List-int and
                // render-target types are offered only to nodes already of that type.
                short j = 0;
                int numControls2 = 0;
                while (OctaneWrapper.ApiNodeTypesStr[j, 0] != "end")
                {
                    if (OctaneWrapper.ApiNodeTypesStr[j, 1] == OctaneWrapper.ApiNodeTypesStr[(int)m_OctaneApiNodeType, 1])
                    {
                        // restrict the dropdown menu contents in certain contexts by over-riding what the API gives to what makes sense from an Octane point of view
                        if (m_OctaneApiNodeType == OctaneNodeType.NODETYPE_INT2RESOLUTION && j != (int)OctaneNodeType.NODETYPE_INT2RESOLUTION)
                        {
                            j++;
                            continue;
                        }

                        if (m_OctaneApiNodeType == OctaneNodeType.NODETYPE_LISTINT && j != (int)OctaneNodeType.NODETYPE_LISTINT)
                        {
                            j++;
                            continue;
                        }

                        if (m_OctaneApiNodeType != OctaneNodeType.NODETYPE_LISTINT && j == (int)OctaneNodeType.NODETYPE_LISTINT)
                        {
                            j++;
                            continue;
                        }

                        if (m_OctaneApiNodeType == OctaneNodeType.NODETYPE_RENDER_TARGET && j != (int)OctaneNodeType.NODETYPE_RENDER_TARGET)
                        {
                            j++;
                            continue;
                        }

                        if (m_OctaneApiNodeType != OctaneNodeType.NODETYPE_RENDER_TARGET && j == (int)OctaneNodeType.NODETYPE_RENDER_TARGET)
                        {
                            j++;
                            continue;
                        }

                        // A float pin with fewer than two components is not offered FLOAT2.
                        if (m_PinInfo.mType == PinType.PINTYPE_FLOAT && m_PinInfo.mComponentCount < 2 && j == (int)OctaneNodeType.NODETYPE_FLOAT2)
                        {
                            j++;
                            continue;
                        }

                        // FLOAT3 needs at least three components on any pin type. INT2 and
                        // resolution need two on int pins.
                        if (m_PinInfo.mComponentCount < 3 && j == (int)OctaneNodeType.NODETYPE_FLOAT3)
                        {
                            j++;
                            continue;
                        }

                        if (m_PinInfo.mType == PinType.PINTYPE_INT && m_PinInfo.mComponentCount < 2)
                        {
                            if (j == (int)OctaneNodeType.NODETYPE_INT2 || j == (int)OctaneNodeType.NODETYPE_INT2RESOLUTION)
                            {
                                j++;
                                continue;
                            }
                        }

                        m_NodeEditCtrl_NodeTypeComboBox.Items.Add(OctaneWrapper.ApiNodeTypesStr[j, 2]);
                        numControls2++;
                    }
                    j++;
                }
                if (CanBeDisconnected())
                {
                    m_NodeEditCtrl_NodeTypeComboBox.Items.Add(DELETE_NODE_STRING);
                }
                // Selection is by display name. The combo is Sorted, so entries are alphabetical
                // and their positions do not match table rows.
                int index = m_NodeEditCtrl_NodeTypeComboBox.FindStringExact(OctaneWrapper.ApiNodeTypesStr[(int)m_OctaneApiNodeType, 2]);
                m_NodeEditCtrl_NodeTypeComboBox.SelectedIndex = index;
                // With fewer than two entries there is nothing to switch to, so the combo is
                // disabled.
                if (m_NodeEditCtrl_NodeTypeComboBox.Items.Count < 2)
                {
                    m_NodeEditCtrl_NodeTypeComboBox.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Notifies RenderManager of a value change. requiresRedraw is true only for pins under a
        /// camera imager or post-processing node, or for the maxsamples pin of a Kernel-category
        /// node. Root nodes always pass false.
        /// </summary>
        public void UpdateWithoutRestarting()
        {

            bool requiresRedraw = false;
            if (m_Parent != null)
            {

                if (m_Parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_CAMERAIMAGER ||
                     m_Parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_POSTPROCESSING)
                {
                    requiresRedraw = true;
                }

                string parentNodeCategory;
                parentNodeCategory = OctaneWrapper.ApiNodeTypesStr[(int)m_Parent.m_OctaneApiNodeType, 1];

                if (parentNodeCategory == "Kernel" && m_PinName == "maxsamples")
                {
                    requiresRedraw = true;
                }

            }
            RenderManager.UpdateChangeManager(requiresRedraw);
        }

        // detect when a user types new text into a float parameter - update the param value in the node and octane api node, update the tree
        private void FloatField_TextChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                // Consumes the flag armed by an ordinary keystroke, so the text is not committed
                // mid-typing.
                if (m_NonEnterKeyPressed)
                {
                    m_NonEnterKeyPressed = false;
                    return;
                }

                // Set while locked scaling rewrites the other textboxes, so those writes do not
                // re-enter this handler.
                if (m_IgnoreTextChangedEvent)
                {
                    return;
                }

                TextBox textBox = sender as TextBox;
                if (textBox == null)
                {
                    MessageBox.Show("Error Validating Float Field - no textbox found");
                }
                else
                {
                    try
                    {
                        Float4 oldValues = m_NodeValueFloat4;
                        // float.Parse uses the current culture. Text that does not parse throws
                        // into the empty catch below, leaving the value and slider unchanged; the
                        // tree text is still refreshed.
                        float val = float.Parse(textBox.Text);
                        // Values outside the pin's limits are ignored silently: the textbox keeps
                        // the typed text, the node value stays, and the comparison below finds no
                        // change.
                        if (val >= m_PinInfo.mMinValue && val <= m_PinInfo.mMaxValue)
                        {
                            if (textBox.Equals(m_NodeEditCtrl_TextBox1))
                            {
                                m_NodeValueFloat4.x = val;
                                // With the scale lock on, the other two axes follow at the
                                // captured ratios. Example: y/x = 2 and z/x = 0.5, so typing x = 3
                                // sets y to 6 and z to 1.5, and moves both sliders.
                                if (m_NodeEditCtrl_ScaleSliderLockButton != null && UiManager.Configuration.ScaleSlidersLocked)
                                {
                                    // Raised only around the programmatic text writes. It is
                                    // lowered again before any further event can arrive from the
                                    // user.
                                    m_IgnoreTextChangedEvent = true;
                                    m_NodeValueFloat4.y = m_NodeValueFloat4.x * m_Slider21Ratio;
                                    m_NodeEditCtrl_TextBox2.Text = FormatFloatText(m_NodeValueFloat4.y);
                                    TrackBar slider2 = m_NodeEditCtrl_TextBox2.Tag as TrackBar;
                                    SetSliderValue(slider2);

                                    m_NodeValueFloat4.z = m_NodeValueFloat4.x * m_Slider31Ratio;
                                    m_NodeEditCtrl_TextBox3.Text = FormatFloatText(m_NodeValueFloat4.z);
                                    TrackBar slider3 = m_NodeEditCtrl_TextBox3.Tag as TrackBar;
                                    SetSliderValue(slider3);
                                    m_IgnoreTextChangedEvent = false;
                                }
                            }
                            else if (textBox.Equals(m_NodeEditCtrl_TextBox2))
                            {
                                m_NodeValueFloat4.y = val;
                                if (m_NodeEditCtrl_ScaleSliderLockButton != null && UiManager.Configuration.ScaleSlidersLocked)
                                {
                                    m_IgnoreTextChangedEvent = true;
                                    m_NodeValueFloat4.x = m_NodeValueFloat4.y / m_Slider21Ratio;
                                    m_NodeEditCtrl_TextBox1.Text = FormatFloatText(m_NodeValueFloat4.x);
                                    TrackBar slider1 = m_NodeEditCtrl_TextBox1.Tag as TrackBar;
                                    SetSliderValue(slider1);

                                    m_NodeValueFloat4.z = m_NodeValueFloat4.x * m_Slider31Ratio;
                                    m_NodeEditCtrl_TextBox3.Text = FormatFloatText(m_NodeValueFloat4.z);
                                    TrackBar slider3 = m_NodeEditCtrl_TextBox3.Tag as TrackBar;
                                    SetSliderValue(slider3);
                                    m_IgnoreTextChangedEvent = false;
                                }
                            }
                            else if (textBox.Equals(m_NodeEditCtrl_TextBox3))
                            {
                                m_NodeValueFloat4.z = val;
                                if (m_NodeEditCtrl_ScaleSliderLockButton != null && UiManager.Configuration.ScaleSlidersLocked)
                                {
                                    m_IgnoreTextChangedEvent = true;
                                    m_NodeValueFloat4.x = m_NodeValueFloat4.z / m_Slider31Ratio;
                                    m_NodeEditCtrl_TextBox1.Text = FormatFloatText(m_NodeValueFloat4.x);
                                    TrackBar slider1 = m_NodeEditCtrl_TextBox1.Tag as TrackBar;
                                    SetSliderValue(slider1);

                                    m_NodeValueFloat4.y = m_NodeValueFloat4.x * m_Slider21Ratio;
                                    m_NodeEditCtrl_TextBox2.Text = FormatFloatText(m_NodeValueFloat4.y);
                                    TrackBar slider2 = m_NodeEditCtrl_TextBox2.Tag as TrackBar;
                                    SetSliderValue(slider2);
                                    m_IgnoreTextChangedEvent = false;
                                }
                            }
                        }

                        // Pushes to Octane only if a component actually changed and an Octane node
                        // exists, so Tab or focus loss on an unchanged box triggers no render
                        // update.
                        if (m_OctaneApiNode != System.IntPtr.Zero)
                        {
                            if (oldValues.x != m_NodeValueFloat4.x
                                || oldValues.y != m_NodeValueFloat4.y
                                || oldValues.z != m_NodeValueFloat4.z)
                            {
                                SetOctaneApiNodeValue();
                                UpdateWithoutRestarting();
                            }
                        }
                        SetChangedFlag();

                        // Resyncs this field's slider from the textbox text, whether or not the
                        // value was accepted.
                        TrackBar trackbar = textBox.Tag as TrackBar;
                        SetSliderValue(trackbar);
                    }
                    catch
                    {
                    }
                }
                SetTreeItemText();

                // After any float edit on a thin-lens camera pin, these four sibling pins are
                // re-read from Octane and relabelled, so the tree shows what Octane now holds for
                // them.
                if (m_Parent != null && m_Parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_THINLENSCAMERA)
                {
                    List<string> uilinked = new List<string>()
                    {
                        "sensorWidth",
                        "focalLength",
                        "fstop",
                        "aperture"
                    };
                    foreach (string s in uilinked)
                    {
                        Node link = m_Parent.GetChildNode(s);
                        if (link != null)
                        {
                            link.GetOctaneApiNodeValue();
                            link.SetTreeItemText();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("FloatField_TextChanged", ex);
            }
        }

        /// <summary>
        /// Int version of FloatField_TextChanged. It uses the same keystroke gating and limit check
        /// (limits truncated to int), and writes to Octane only on change. There is no scale
        /// locking and no m_IgnoreTextChangedEvent check.
        /// </summary>
        private void IntField_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (m_NonEnterKeyPressed)
                {
                    m_NonEnterKeyPressed = false;
                    return;
                }

                TextBox textBox = sender as TextBox;
                if (textBox == null)
                {
                    MessageBox.Show("Error Validating Int Field - no textbox found");
                }
                else
                {
                    try
                    {
                        Int3 oldValues = m_NodeValueInt3;
                        // int.Parse rejects text such as "1.5" or "abc". The exception falls into
                        // the empty catch, so the value and slider stay as they were.
                        int val = int.Parse(textBox.Text);
                        if (val >= (int)m_PinInfo.mMinValue && val <= (int)m_PinInfo.mMaxValue)
                        {
                            if (textBox.Equals(m_NodeEditCtrl_TextBox1))
                            {
                                m_NodeValueInt3.x = val;
                            }
                            else if (textBox.Equals(m_NodeEditCtrl_TextBox2))
                            {
                                m_NodeValueInt3.y = val;
                            }
                            else if (textBox.Equals(m_NodeEditCtrl_TextBox3))
                            {
                                m_NodeValueInt3.z = val;
                            }
                        }


                        if (m_OctaneApiNode != System.IntPtr.Zero)
                        {
                            if (oldValues.x != m_NodeValueInt3.x
                                || oldValues.y != m_NodeValueInt3.y
                                || oldValues.z != m_NodeValueInt3.z)
                            {
                                SetOctaneApiNodeValue();
                                UpdateWithoutRestarting();
                            }
                        }
                        SetChangedFlag();

                        TrackBar trackbar = textBox.Tag as TrackBar;
                        SetSliderValue(trackbar);
                    }
                    catch
                    {
                    }
                }

                SetTreeItemText();
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("IntField_TextChanged", ex);
            }
        }

        /// <summary>
        /// Stores 1 or 0 in x and pushes it to Octane when a node exists.
        /// </summary>
        private void BoolField_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                m_NodeValueInt3.x = m_NodeEditCtrl_CheckBox.Checked ? 1 : 0;

                if (m_OctaneApiNode != System.IntPtr.Zero)
                {
                    SetOctaneApiNodeValue();
                    if (m_Parent != null) // irrelevant for root nodes
                    {
                        // A camera's orthographic flag also changes what the camera monitor shows,
                        // so the monitor is refreshed.
                        if (m_PinName == "orthographic" && m_Parent.m_PinName == "camera")
                        {
                            RenderManager.UpdateCameraMonitor();
                        }
                    }
                    UpdateWithoutRestarting();
                    if (m_Parent.m_OctaneApiNodeType == OctaneNodeType.NT_RENDER_PASSES && UiManager.IsViewportOpen())
                    {
                        UiManager.GetViewportForm().SetupRenderPassCombobox();
                    }
                }
                SetChangedFlag();
                SetTreeItemText();
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("BoolField_CheckedChanged", ex);
            }
        }

        // required when a node edit control based on an image node is pressed

        private void ImageButton_Click(object sender, EventArgs e)
        {
            // Choosing a file replaces a packaged texture; LoadImageFileWithDialog clears the
            // package name once a file is chosen.
            if (m_Package != "")
            {
                // Answering No keeps the packaged texture and opens no dialog.
                if (MessageBox.Show("This texture is in an ORBX package.  Do you want to replace it with a texture from your file system?", "Warning", MessageBoxButtons.YesNo) == DialogResult.Yes) 
                {
                    LoadImageFileWithDialog();
                }
            }
            else
            {
                LoadImageFileWithDialog();
            }
        }

        /// <summary>
        /// Opens the texture-scaling dialog modally for this node; the handler returns when the
        /// dialog closes.
        /// </summary>
        private void ScaleButton_Click(object sender, EventArgs e)
        {
            ScaleTexturesForm form = new ScaleTexturesForm(this);
            form.ShowDialog();
        }

        /// <summary>
        /// Red when locked, grey when free. The state comes from the shared configuration, so it is
        /// the same for every scale editor.
        /// </summary>
        private void SetScaleSliderLockButton()
        {
            if (UiManager.Configuration.ScaleSlidersLocked)
            {
                m_NodeEditCtrl_ScaleSliderLockButton.BackColor = Color.FromArgb(0xFF, 0x00, 0x00);
            }
            else
            {
                m_NodeEditCtrl_ScaleSliderLockButton.BackColor = Color.FromArgb(0xAA, 0xAA, 0xAA);
            }
        }

        /// <summary>
        /// Toggles the global lock and saves the setting. Switching it on recaptures the ratios
        /// from the current values: scale (2, 4, 1) gives y/x = 2 and z/x = 0.5.
        /// </summary>
        private void ScaleSliderLockButtonButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (UiManager.Configuration.ScaleSlidersLocked)
                {
                    UiManager.Configuration.ScaleSlidersLocked = false;
                }
                else
                {
                    UiManager.Configuration.ScaleSlidersLocked = true;
                    m_Slider21Ratio = m_NodeValueFloat4.y / m_NodeValueFloat4.x;
                    m_Slider31Ratio = m_NodeValueFloat4.z / m_NodeValueFloat4.x;
                }
                SetScaleSliderLockButton();
                UiManager.GetConfiguration().SaveSettings();
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("ScaleSliderLockButtonButton_Click", ex);
            }
        }

        // invokes the full colour colour picker dialog if the color button is clicked on the node settings dialog
        private void ColorButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The picker works in gamma-encoded 0..255, while the node stores linear values.
                // So the colour is encoded, clamped to 0..1 and converted to bytes; after OK it is
                // read back and decoded.
                Float4 rgbColor = ConvertLinearToRgb(m_NodeValueFloat4);
                Float4 oldColorValues = rgbColor;
                ColorChooser2 cp = new ColorChooser2(this);
                // make sure the rgb values are more than 0 and less than 255
                if (rgbColor.x < 0) rgbColor.x = 0;
                if (rgbColor.x > 1) rgbColor.x = 1;
                if (rgbColor.y < 0) rgbColor.y = 0;
                if (rgbColor.y > 1) rgbColor.y = 1;
                if (rgbColor.z < 0) rgbColor.z = 0;
                if (rgbColor.z > 1) rgbColor.z = 1;
                // Truncation to bytes means an unchanged colour can still come back slightly
                // different after the round trip.
                cp.Color = Color.FromArgb((int)(rgbColor.x * 255), (int)(rgbColor.y * 255), (int)(rgbColor.z * 255));
                if (cp.ShowDialog() == DialogResult.OK)
                {
                    rgbColor.x = cp.Color.R / 255.0f;
                    rgbColor.y = cp.Color.G / 255.0f;
                    rgbColor.z = cp.Color.B / 255.0f;
                    m_NodeValueFloat4 = ConvertRgbToLinear(rgbColor);
                    if (m_OctaneApiNode != System.IntPtr.Zero)
                    {
                        // The change test compares in encoded space against the colour before
                        // clamping. Only a real change triggers a write and a render update.
                        if (rgbColor.x != oldColorValues.x
                            || rgbColor.y != oldColorValues.y
                            || rgbColor.z != oldColorValues.z)
                        {
                            SetOctaneApiNodeValue();
                            UpdateWithoutRestarting();
                        }
                    }
                    SetChangedFlag();
                    SetTreeItemText();
                    // Rebuilding the editor makes the colour button show the newly chosen colour.
                    CreateNodeEditControls(m_NodeEditGroupBox);
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("ColorButton_Click", ex);
            }
        }

        // check for a new selection in the ListInt combo box within the node edit controls
        private void ListIntComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Dictionary-backed pins turn the selected label back into its enum value. If two
                // labels were equal, the last match in dictionary order would win. A label not
                // found shows an error and changes nothing.
                int index = -1;
                if (m_PinName == "positionType")
                {
                    foreach (var item in PositionTypes)
                    {
                        if (item.Value == (string)m_NodeEditCtrl_ListIntComboBox.SelectedItem) index = item.Key;
                    }
                    if (index == -1)
                    {
                        MessageBox.Show("Error in m_NodeEditCtrl_ListIntComboBox - string not found.");
                        return;
                    }
                }
                else if (m_PinName == "GI_mode")
                {
                    foreach (var item in GiModes)
                    {
                        if (item.Value == (string)m_NodeEditCtrl_ListIntComboBox.SelectedItem) index = item.Key;
                    }
                    if (index == -1)
                    {
                        MessageBox.Show("Error in m_NodeEditCtrl_ListIntComboBox - string not found.", "Error");
                        return;
                    }
                }
                else if (m_PinName == "shutterAlignment")
                {
                    foreach (var item in ShutterAlignments)
                    {
                        if (item.Value == (string)m_NodeEditCtrl_ListIntComboBox.SelectedItem) index = item.Key;
                    }
                    if (index == -1)
                    {
                        MessageBox.Show("Error in m_NodeEditCtrl_ListIntComboBox - string not found.", "Error");
                        return;
                    }
                }
                else if (m_PinName == "levelOfDetail")
                {
                    foreach (var item in LevelOfDetails)
                    {
                        if (item.Value == (string)m_NodeEditCtrl_ListIntComboBox.SelectedItem) index = item.Key;
                    }
                    if (index == -1)
                    {
                        MessageBox.Show("Error in m_NodeEditCtrl_ListIntComboBox - string not found.", "Error");
                        return;
                    }
                }
                else if (m_PinName == "stereoOutput")
                {
                    foreach (var item in StereoOutputs)
                    {
                        if (item.Value == (string)m_NodeEditCtrl_ListIntComboBox.SelectedItem) index = item.Key;
                    }
                    if (index == -1)
                    {
                        MessageBox.Show("Error in m_NodeEditCtrl_ListIntComboBox - string not found.", "Error");
                        return;
                    }
                }
                else if (m_PinName == "stereoMode")
                {
                    foreach (var item in StereoModes)
                    {
                        if (item.Value == (string)m_NodeEditCtrl_ListIntComboBox.SelectedItem) index = item.Key;
                    }
                    if (index == -1)
                    {
                        MessageBox.Show("Error in m_NodeEditCtrl_ListIntComboBox - string not found.", "Error");
                        return;
                    }
                }
                else if (m_PinName == "cameramode")
                {
                    foreach (var item in CameraModes)
                    {
                        if (item.Value == (string)m_NodeEditCtrl_ListIntComboBox.SelectedItem) index = item.Key;
                    }
                    if (index == -1)
                    {
                        MessageBox.Show("Error in m_NodeEditCtrl_ListIntComboBox - string not found.", "Error");
                        return;
                    }
                }
                else
                {
                    // Array-backed pins store the combo index itself as the value.
                    index = m_NodeEditCtrl_ListIntComboBox.SelectedIndex;
                }

                // Only a changed value is written and relabelled. RenderManager is told with no
                // redraw requested.
                if (m_NodeValueInt3.x != index)
                {
                    m_NodeValueInt3.x = index;

                    if (m_OctaneApiNode != System.IntPtr.Zero)
                    {
                        SetOctaneApiNodeValue();
                        RenderManager.UpdateChangeManager(false);
                    }
                    SetTreeItemText();
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("ListIntComboBox_SelectedIndexChanged", ex);
            }
        }

        /// <summary>
        /// Scans ResponseCodes for the selected label and uses its key as the value. -1 means the
        /// label was not found, and nothing changes.
        /// </summary>
        private void ResponseComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int index = -1;

                foreach (var item in OctaneWrapper.ResponseCodes)
                {
                    if (item.Value == (string)m_NodeEditCtrl_ResponseComboBox.SelectedItem) index = item.Key;
                }
                if (index == -1)
                {
                    MessageBox.Show("Error in ReponseComboBox_SelectedIndexChanged - response not found.");
                    return;
                }

                if (m_NodeValueInt3.x != index)
                {
                    m_NodeValueInt3.x = index;

                    if (m_OctaneApiNode != System.IntPtr.Zero)
                    {
                        SetOctaneApiNodeValue();
                        RenderManager.UpdateChangeManager(false);
                    }
                    SetChangedFlag();
                    SetTreeItemText();
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("ResponseComboBox_SelectedIndexChanged", ex);
            }
        }

        public void SetChangedFlag()
        {
        }

        // set up controls in the settings window for a float node of float texture node
        private void SetupFloatField(int fieldNum, string title, int yCoord)
        {
            // label
            Label label = new Label();
            // Each field row holds a label, a textbox, a slider and min/max labels at yCoord.
            label.AutoSize = true;
            label.Location = new Point(6, yCoord);
            label.Size = new Size(60, 13);
            label.Text = title;
            m_NodeEditGroupBox.Controls.Add(label);

            //textBox
            TextBox textBox = new TextBox();
            textBox.AutoSize = true;
            textBox.Location = new Point(38, yCoord - 2);
            // Pins with a maximum above 999999 get a wider textbox, a hidden slider and no limit
            // labels. A linear slider over 0..10,000,000 would move in steps of 1000.
            if (m_PinInfo.mMaxValue > 999999)
            {
                textBox.Size = new Size(90, 20);
            }
            else
            {
                textBox.Size = new Size(52, 20);
            }
            // These two handlers decide when typed text is committed; TextChanged alone only
            // commits changes made from code.
            textBox.KeyPress += new KeyPressEventHandler(m_NodeEditCtrl_FloatTextBox_KeyPress);
            textBox.LostFocus += new EventHandler(FloatTextBox_LostFocus);
            // fieldNum 1, 2 and 3 map to x, y and z and to TextBox1..3. Each new textbox replaces
            // the field reference left by the previous editor.
            switch (fieldNum)
            {
                case 1:
                    textBox.Text = FormatFloatText(m_NodeValueFloat4.x);
                    m_NodeEditCtrl_TextBox1 = textBox;
                    m_NodeEditCtrl_TextBox1.TextChanged += new EventHandler(FloatField_TextChanged);
                    break;
                case 2:
                    textBox.Text = FormatFloatText(m_NodeValueFloat4.y);
                    m_NodeEditCtrl_TextBox2 = textBox;
                    m_NodeEditCtrl_TextBox2.TextChanged += new EventHandler(FloatField_TextChanged);
                    break;
                case 3:
                    textBox.Text = FormatFloatText(m_NodeValueFloat4.z);
                    m_NodeEditCtrl_TextBox3 = textBox;
                    m_NodeEditCtrl_TextBox3.TextChanged += new EventHandler(FloatField_TextChanged);
                    break;
            }
            m_NodeEditGroupBox.Controls.Add(textBox);

            //slider
            TrackBar slider = new TrackBar();
            slider.AutoSize = false;
            slider.Location = new Point(136, yCoord);
            slider.Size = new Size(120, 15);
            slider.Maximum = m_SliderMaxValue;
            slider.TickStyle = TickStyle.None;
            slider.ValueChanged += new EventHandler(Trackbar_ValueChanged);
            switch (fieldNum)
            {
                case 1:
                    slider.Tag = m_NodeEditCtrl_TextBox1;
                    m_NodeEditCtrl_TextBox1.Tag = slider;
                    break;
                case 2:
                    slider.Tag = m_NodeEditCtrl_TextBox2;
                    m_NodeEditCtrl_TextBox2.Tag = slider;
                    break;
                case 3:
                    slider.Tag = m_NodeEditCtrl_TextBox3;
                    m_NodeEditCtrl_TextBox3.Tag = slider;
                    break;
            }
            // Called after the Tag links are made, because SetSliderValue finds the textbox
            // through the slider's Tag.
            SetSliderValue(slider);
            m_NodeEditGroupBox.Controls.Add(slider);

            // The limit labels show the raw pin limits even when the slider uses a log scale.
            if (m_PinInfo.mMaxValue > 999999)
            {
                slider.Visible = false;
            }
            else
            {
                // lower limit
                label = new Label();
                label.AutoSize = false;
                label.Location = new Point(80, yCoord);
                label.Size = new Size(50, 15);
                label.Text = m_PinInfo.mMinValue.ToString();
                label.TextAlign = ContentAlignment.TopRight;
                m_NodeEditGroupBox.Controls.Add(label);

                // upper limit
                label = new Label();
                label.AutoSize = true;
                label.Location = new Point(255, yCoord);
                label.Text = m_PinInfo.mMaxValue.ToString();
                label.TextAlign = ContentAlignment.TopLeft;
                m_NodeEditGroupBox.Controls.Add(label);
            }
        }

        // enable loss of focus change the float value when leave the float textbox
        private void m_NodeEditCtrl_FloatTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Any key other than Tab or Enter only arms the flag. Tab or Enter commits the current
            // text at once, and Handled stops the key's default processing.
            if (e.KeyChar != '\t' && e.KeyChar != '\r')
            {
                m_NonEnterKeyPressed = true;
                return;
            }

            // Called with null event args; the handler uses only the sender.
            FloatField_TextChanged(sender, null);
            e.Handled = true;
        }

        // generate event to change the value of the float if loose the focus on the float textbox
        private void FloatTextBox_LostFocus(object sender, EventArgs e)
        {
            // Leaving the box commits whatever text it holds, including text whose keystroke
            // commits were suppressed.
            FloatField_TextChanged(sender, null);
        }

        // enable loss of focus change the int value when leave the int textbox
        private void m_NodeEditCtrl_IntTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same gating as the float version, for int fields.
            if (e.KeyChar != '\t' && e.KeyChar != '\r')
            {
                m_NonEnterKeyPressed = true;
                return;
            }

            IntField_TextChanged(sender, null);
            e.Handled = true;
        }

        // generate event to change the value of the int if loose the focus on the int textbox
        private void IntTextBox_LostFocus(object sender, EventArgs e)
        {
            // Leaving an int box commits its text.
            IntField_TextChanged(sender, null);
        }

        // set up the int field text boxes node edit controls
        private void SetupIntField(int fieldNum, string title, int yCoord)
        {
            // label
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(15, yCoord);
            label.Size = new Size(60, 13);
            label.Text = title;
            m_NodeEditGroupBox.Controls.Add(label);

            //textBox
            TextBox textBox = new TextBox();
            textBox.AutoSize = true;
            textBox.Location = new Point(38, yCoord - 2);
            // Int fields always show the slider and both limit labels, whatever the pin's maximum.
            textBox.Size = new Size(52, 20);
            textBox.KeyPress += new KeyPressEventHandler(m_NodeEditCtrl_IntTextBox_KeyPress);
            textBox.LostFocus += new EventHandler(IntTextBox_LostFocus);
            switch (fieldNum)
            {
                case 1:
                    textBox.Text = m_NodeValueInt3.x.ToString();
                    m_NodeEditCtrl_TextBox1 = textBox;
                    m_NodeEditCtrl_TextBox1.TextChanged += new EventHandler(IntField_TextChanged);
                    // Tab order lets Tab move from X to Y on two-field rows such as resolution.
                    m_NodeEditCtrl_TextBox1.TabStop = true;
                    m_NodeEditCtrl_TextBox1.TabIndex = 0;
                    break;
                case 2:
                    textBox.Text = m_NodeValueInt3.y.ToString();
                    m_NodeEditCtrl_TextBox2 = textBox;
                    m_NodeEditCtrl_TextBox2.TextChanged += new EventHandler(IntField_TextChanged);
                    m_NodeEditCtrl_TextBox2.TabStop = true;
                    m_NodeEditCtrl_TextBox2.TabIndex = 1;
                    break;
                case 3:
                    textBox.Text = m_NodeValueInt3.z.ToString();
                    m_NodeEditCtrl_TextBox3 = textBox;
                    m_NodeEditCtrl_TextBox3.TextChanged += new EventHandler(IntField_TextChanged);
                    m_NodeEditCtrl_TextBox3.TabStop = true;
                    m_NodeEditCtrl_TextBox3.TabIndex = 0;
                    break;
            }
            m_NodeEditGroupBox.Controls.Add(textBox);

            //slider
            TrackBar slider = new TrackBar();
            slider.AutoSize = false;
            slider.Location = new Point(136, yCoord);
            slider.Size = new Size(120, 15);
            slider.Maximum = m_SliderMaxValue;
            slider.TickStyle = TickStyle.None;
            slider.ValueChanged += new EventHandler(Trackbar_ValueChanged);
            switch (fieldNum)
            {
                case 1:
                    slider.Tag = m_NodeEditCtrl_TextBox1;
                    m_NodeEditCtrl_TextBox1.Tag = slider;
                    break;
                case 2:
                    slider.Tag = m_NodeEditCtrl_TextBox2;
                    m_NodeEditCtrl_TextBox2.Tag = slider;
                    break;
                case 3:
                    slider.Tag = m_NodeEditCtrl_TextBox3;
                    m_NodeEditCtrl_TextBox3.Tag = slider;
                    break;
            }
            SetSliderValue(slider);
            m_NodeEditGroupBox.Controls.Add(slider);

            // lower limit
            label = new Label();
            label.AutoSize = false;
            label.Location = new Point(80, yCoord);
            label.Size = new Size(50, 15);
            label.Text = m_PinInfo.mMinValue.ToString();
            label.TextAlign = ContentAlignment.TopRight;
            m_NodeEditGroupBox.Controls.Add(label);

            // upper limit
            label = new Label();
            label.AutoSize = true;
            label.Location = new Point(255, yCoord);
            label.Text = m_PinInfo.mMaxValue.ToString();
            label.TextAlign = ContentAlignment.TopLeft;
            m_NodeEditGroupBox.Controls.Add(label);
        }

        // replace a node with another in the node tree and Octane scene 
        public static void ReplaceNode(Node oldNode, Node newNode)
        {
            // get ptr to old node's parent
            Node parent = oldNode.m_Parent;

            // for root nodes (and currently all root nodes are materials) remove via the Material Manager if the node is one of those, else throw an error!
            if (parent == null)
            {
                // Root nodes belong to MaterialManager or ProxyManager, which perform the swap. On
                // this path the Node tree is not relinked and the old node is not deleted here.
                if (MaterialManager.NodeIsAMaterial(oldNode))
                {
                    MaterialManager.ReplaceNode(oldNode, newNode);
                    return;
                }
                else if (ProxyManager.NodeIsAMaterial(oldNode))
                {
                    ProxyManager.ReplaceNode(oldNode, newNode);
                    return;
                }
                else
                {
                    MessageBox.Show("Internal Error - node not found in ReplaceNode.");
                    return;
                }
            }

            // transfer the parent reference to the new node
            newNode.m_Parent = oldNode.m_Parent;

            // the node's new apiPin index is likely to change - update pin info
            newNode.StorePinInfo();

            // find the oldNode within its parent node's chain of child nodes
            parent = parent.m_FirstChild;
            // Walks the parent's children to find oldNode; from here on the variable holds that
            // child, not the parent.
            while (parent != null && parent != oldNode)
            {
                parent = parent.m_NextSibling;
            }

            // insert the newNode within the chain of child nodes of its parent, at the same index as was in the old node
            if (parent != null)
            {
                // insert between the child's siblings
                Node siblingNode = parent.m_NextSibling;
                // newNode is spliced in directly after oldNode, so A→Old→B becomes A→Old→New→B.
                // Deleting oldNode at the end unlinks it, leaving A→New→B. If oldNode was the
                // first child, the deletion makes New the parent's first child.
                parent.m_NextSibling = newNode;
                newNode.m_NextSibling = siblingNode;

                // make sure to repair the previous sibling chain
                newNode.m_PreviousSibling = parent;
                if (siblingNode != null)
                {
                    siblingNode.m_PreviousSibling = newNode;
                }

                // make sure to change what node the Octane API parent is connected to - if the Octane API instances exist
                if (newNode.m_Parent.m_OctaneApiNode != System.IntPtr.Zero)
                {
                    // Plugs the new Octane node into the parent's pin and notifies the render
                    // manager, but only when the parent has an Octane node.
                    OctaneWrapper.SetPinNodeByPinName(newNode.m_Parent.m_OctaneApiNode, newNode.m_PinName, newNode.m_OctaneApiNode);

                    RenderManager.UpdateChangeManager(false);
                }
            }
            // delete all the references to, and children of, the old node
            oldNode.DeleteThisAndAllChildNodes();
        }

        // fill the TreeView branch below this node
        private void FillTreeViewBranch()
        {
            // Each child's FillTreeView adds itself under this node's TreeNode, so that TreeNode
            // must exist.
            if (m_TreeNode == null)
            {
                MessageBox.Show("Internal Error - FillTreeViewBranch had null TreeNode.");
                return;
            }

            Node child = m_FirstChild;
            while (child != null)
            {
                // Unlike FillTreeView's own loop, this loop does not filter children with
                // IsSaveablePin.
                child.FillTreeView(m_TreeView);

                child = child.m_NextSibling;
            }
            m_TreeNode.Expand();
        }

        // replace the node with a new Octane API node of a given node type number and update the tree etc
        public static Node ChangeNodeType(Node oldNode, int newNodeType)
        {
            // The replacement Octane node is created first. External types become standalone
            // nodes, and a material is named after the pin. All other types are created inside the
            // parent's pin, which needs a parent.
            System.IntPtr newOctaneApiNode = System.IntPtr.Zero;

            // if the new node type is one of the external ones, make sure to create an external pin node
            if (externalNodes.Contains((OctaneNodeType)newNodeType))
            {
                newOctaneApiNode = OctaneWrapper.CreateNode(newNodeType);
                if (OctaneWrapper.ApiNodeTypesStr[newNodeType, 1] == "Material")
                {
                    OctaneWrapper.SetName(newOctaneApiNode, oldNode.m_PinName);
                }
            }
            else
            {
                // CreateInternalNode is given the parent's Octane node, so this path is only for
                // nodes that have a parent.
                newOctaneApiNode = OctaneWrapper.CreateInternalNode(oldNode.m_Parent.m_OctaneApiNode, oldNode.m_PinName, newNodeType);
            }

            // For a connected old node, each same-named, non-empty pin's subgraph is copied from
            // the old node to the new external node; "projection" pins are skipped. Internal
            // replacements copy nothing.
            if (!oldNode.m_NullNode)
            {
                if (oldNode.m_OctaneApiNode == System.IntPtr.Zero)
                {
                    MessageBox.Show("Error changing node type - no Octane node found.  Pls restart the plugin.");
                    UiManager.CloseSetupWindow();
                    return null;
                }

                // if the changed node type was an external one, try and copy across bits and pieces of data from the old node if appropriate
                if (externalNodes.Contains((OctaneNodeType)newNodeType))
                {
                    int newNumPins = OctaneWrapper.GetPinCount(newOctaneApiNode);
                    int oldNumPins = OctaneWrapper.GetPinCount(oldNode.m_OctaneApiNode);
                    for (int i = 0; i < newNumPins; i++)
                    {
                        string newPinName = OctaneWrapper.GetPinName(newOctaneApiNode, i);
                        // Compares every new pin with every old pin by name, so pins match
                        // regardless of their index.
                        for (int j = 0; j < oldNumPins; j++)
                        {
                            string oldPinName = OctaneWrapper.GetPinName(oldNode.m_OctaneApiNode, j);
                            if (oldPinName == newPinName && oldPinName != "projection")
                            {
                                IntPtr oldPinNode = OctaneWrapper.GetPinNode(oldNode.m_OctaneApiNode, j);
                                if (oldPinNode != System.IntPtr.Zero)
                                {
                                    OctaneWrapper.CopyInternalNode(newOctaneApiNode, oldPinName, oldNode.m_OctaneApiNode);
                                }
                            }
                        }

                    }
                }
            }
            // The Node tree is rebuilt from the new Octane graph with no parent. ReplaceNode
            // assigns the parent afterwards and refreshes the pin info.
            Node newNode = CreateNodesFromOctaneApiNodes(newOctaneApiNode, oldNode.m_PinName, null);

            // carry over the image file name to image texture nodes
            if (newNode.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE ||
                 newNode.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_TEXTURE_IMAGE ||
                 newNode.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE)
            {
                // Image types inherit the old file name. An empty or "unknown" name opens the file
                // dialog immediately; otherwise the name is written to Octane and shown.
                newNode.m_NodeValueString = oldNode.m_NodeValueString;
                if (newNode.m_NodeValueString == "" || newNode.m_NodeValueString == "unknown")
                {
                    newNode.m_NodeValueString = "";
                    newNode.LoadImageFileWithDialog();
                }
                else
                {
                    newNode.SetOctaneApiNodeValue();
                    RenderManager.UpdateChangeManager(false);
                    newNode.SetChangedFlag();
                    newNode.SetTreeItemText();
                }
            }

            // update the TreeView in the settings window

            TreeView treeView = oldNode.m_TreeView;

            // Root replacement refills the whole view. A child replacement swaps only its own
            // TreeNode, at the same index, and then fills the branch below it.
            if (oldNode.m_Parent == null)
            {
                ReplaceNode(oldNode, newNode);
                newNode.FillTreeView(treeView);
                newNode.m_TreeView.SelectedNode = newNode.m_TreeNode;
            }
            else
            {
                // The setup form's selection handling is switched off while tree nodes are
                // removed, inserted and selected, and switched back on at the end.
                UiManager.GetSetupForm().m_IgnoreTreeSelectionEvents = true;

                TreeNode oldTreeNode = oldNode.m_TreeNode;
                TreeNode parentTreeNode = oldNode.m_Parent.m_TreeNode;

                int newIndex = oldTreeNode.Index;

                TreeNode newTreeNode = new TreeNode(oldNode.m_PinName);
                newTreeNode.Tag = newNode;

                oldTreeNode.Remove();
                parentTreeNode.Nodes.Insert(newIndex, newTreeNode);

                ReplaceNode(oldNode, newNode);

                newNode.m_TreeView = treeView;
                newNode.m_TreeNode = newTreeNode;
                newNode.SetTreeItemText();
                newNode.FillTreeViewBranch();
                newNode.m_TreeView.SelectedNode = newNode.m_TreeNode;

                UiManager.GetSetupForm().m_IgnoreTreeSelectionEvents = false;

                // Changing the camera or environment node also refreshes the camera monitor.
                if ((newNode.m_PinName == "camera") || (newNode.m_PinName == "environment"))
                {
                    RenderManager.UpdateCameraMonitor();
                }
            }

            RenderManager.UpdateChangeManager(false);
            newNode.SetChangedFlag();

            return newNode;
        }

        /// <summary>
        /// Removes the controls from the group box; it does not dispose them.
        /// </summary>
        public static void ClearNodeEditControls(GroupBox groupBox)
        {
            groupBox.Controls.Clear();
        }

        /// <summary>
        /// Rebuilds the editor panel for this node. Pins driven from Revit get a read-only note:
        /// camera position, target and sensor pins, sun direction, and resolution while it is
        /// unlocked. Other nodes get the node-type combo plus a type-specific editor. m_TreeView
        /// must already be set by FillTreeView. Changes made in the type combo are handled by the
        /// setup form.
        /// </summary>
        public void CreateNodeEditControls(GroupBox groupBox)
        {
            m_NodeEditGroupBox = groupBox;

            // Cleared on each rebuild, so locked scaling applies only while this editor includes
            // the lock button.
            m_NodeEditCtrl_ScaleSliderLockButton = null;
            if (m_TreeView == null)
            {
                MessageBox.Show("Internal Error - null tree control whilst creating node edit controls.");

                return;
            }

            ClearNodeEditControls(m_NodeEditGroupBox);

            // The read-only cases depend on the parent's pin name ("camera", "environment"), not
            // on the parent's node type.
            if (m_Parent != null)
            {
                if (m_Parent.m_PinName == "camera")
                {
                    if (m_PinName == "pos" || m_PinName == "fov????" || m_PinName == "target")
                    {
                        Label label;
                        label = new Label();
                        label.Location = new Point(6, 21);
                        label.Size = new Size(280, 60);
                        label.Text = "Adjust the Revit Camera to change this node setting.";
                        groupBox.Controls.Add(label);
                        return;
                    }
                    else if (m_PinName == "lensShift?????")
                    {
                        Label label;
                        label = new Label();
                        label.AutoSize = true;
                        label.Location = new Point(6, 21);
                        label.Size = new Size(280, 60);
                        label.Text = "Adjust the Revit Crop Region to change this node setting.";
                        groupBox.Controls.Add(label);
                        return;
                    }
                    else if (m_PinName == "scale" || m_PinName == "sensorWidth" || m_PinName == "focalLength")
                    {
                        Label label;
                        label = new Label();
                        label.AutoSize = true;
                        label.Location = new Point(6, 21);
                        label.Size = new Size(280, 60);
                        label.Text = "Adjust the fov change this node setting.";
                        groupBox.Controls.Add(label);
                        return;
                    }
                }
                if ((m_PinName == "northoffset" && m_Parent.m_PinName == "environment") || (m_PinName == "sundir" && m_Parent.m_PinName == "environment"))
                {
                    Label label;
                    label = new Label();
                    label.Location = new Point(6, 21);
                    label.Size = new Size(280, 60);
                    label.Text = "Adjust the Revit Sun to change this node setting.";
                    groupBox.Controls.Add(label);
                    return;
                }

                // Any pin named "resolution" is read-only while the resolution is unlocked.
                if (m_PinName == "resolution" && !UiManager.IsResolutionLocked())
                {
                    Label label;
                    label = new Label();
                    label.AutoSize = false;
                    label.Location = new Point(6, 21);
                    label.Size = new Size(280, 60);
                    label.Text = "Resolution is not locked.  Lock the resolution or resize the Viewport window to change the resolution.";
                    groupBox.Controls.Add(label);
                    return;
                }
            }

            // drop down control for displaying acceptable node types for the node pin
            Label label_NodeTypeComboBox = new Label();
            label_NodeTypeComboBox.AutoSize = true;
            label_NodeTypeComboBox.Location = new Point(6, 21);
            label_NodeTypeComboBox.Size = new Size(60, 13);
            label_NodeTypeComboBox.Text = "Node Type:";
            groupBox.Controls.Add(label_NodeTypeComboBox);

            m_NodeEditCtrl_NodeTypeComboBox = new ComboBox();
            m_NodeEditCtrl_NodeTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_NodeEditCtrl_NodeTypeComboBox.Location = new Point(90, 18);
            m_NodeEditCtrl_NodeTypeComboBox.Size = new Size(180, 21);
            // Sorted is set before the list is filled, so entries appear alphabetically.
            m_NodeEditCtrl_NodeTypeComboBox.Sorted = true;
            PopulateNodeTypeComboBox();
            groupBox.Controls.Add(m_NodeEditCtrl_NodeTypeComboBox);

            // The handler is attached after the list is filled and its first selection made, so
            // building the combo does not fire a type change.
            m_NodeEditCtrl_NodeTypeComboBox.SelectedIndexChanged += new EventHandler(UiManager.GetSetupForm().comboBoxNodeType_SelectedIndexChanged);

            // for the given Octane node type, show the editable controls that change the associated Octane API node value
            switch (m_OctaneApiNodeType)
            {
                case OctaneNodeType.NODETYPE_FLOAT:
                    // The component count decides how many rows appear. A float pin with a count
                    // other than 1, 2 or 3 gets no value editor.
                    if (m_PinInfo.mComponentCount == 1)
                    {
                        SetupFloatField(1, "X:", 50);
                    }
                    else if (m_PinInfo.mComponentCount == 2)
                    {
                        SetupFloatField(1, "X:", 50);
                        SetupFloatField(2, "Y:", 75);
                    }
                    else if (m_PinInfo.mComponentCount == 3)
                    {
                        SetupFloatField(1, "X:", 46);
                        SetupFloatField(2, "Y:", 70);
                        SetupFloatField(3, "Z:", 94);
                        // A three-component "scale" pin gets the lock button. Ratios are captured
                        // now, so locked edits work without toggling first.
                        if (m_PinName == "scale")
                        {
                            m_NodeEditCtrl_ScaleSliderLockButton = new Button();
                            m_NodeEditCtrl_ScaleSliderLockButton.Location = new Point(23, 45);
                            m_NodeEditCtrl_ScaleSliderLockButton.Size = new Size(13, 62);
                            m_NodeEditCtrl_ScaleSliderLockButton.TabIndex = 0;
                            m_NodeEditCtrl_ScaleSliderLockButton.Text = "";
                            SetScaleSliderLockButton();
                            // Example: scale (1, 1, 0.5) gives ratios 1 and 0.5.
                            m_Slider21Ratio = m_NodeValueFloat4.y / m_NodeValueFloat4.x;
                            m_Slider31Ratio = m_NodeValueFloat4.z / m_NodeValueFloat4.x;
                            m_NodeEditCtrl_ScaleSliderLockButton.Click += new EventHandler(ScaleSliderLockButtonButton_Click);
                            groupBox.Controls.Add(m_NodeEditCtrl_ScaleSliderLockButton);
                        }
                    }
                    break;
                case OctaneNodeType.NODETYPE_FLOATTEXTURE:
                    SetupFloatField(1, "X:", 50);
                    break;
                case OctaneNodeType.NODETYPE_FLOAT2:
                    // edit control not required for this node
                    break;
                case OctaneNodeType.NODETYPE_FLOAT3:
                    // edit control not required for this node
                    break;
                case OctaneNodeType.NODETYPE_INT:
                    SetupIntField(1, "X:", 50);
                    if (m_PinInfo.mComponentCount > 1)
                    {
                        SetupIntField(2, "Y:", 75);
                    }
                    break;
                case OctaneNodeType.NODETYPE_INT2:
                    // edit control not required for this node
                    break;
                case OctaneNodeType.NODETYPE_BOOL:
                    // edit control for this node is a checkbox
                    Label label_BoolField = new Label();
                    label_BoolField.AutoSize = true;
                    label_BoolField.Location = new Point(15, 50);
                    label_BoolField.Text = "Enabled:";
                    groupBox.Controls.Add(label_BoolField);

                    m_NodeEditCtrl_CheckBox = new CheckBox();
                    m_NodeEditCtrl_CheckBox.AutoSize = true;
                    m_NodeEditCtrl_CheckBox.Location = new Point(90, 50);
                    // The initial check state is set before the handler is attached, so building
                    // the editor writes nothing back.
                    m_NodeEditCtrl_CheckBox.Checked = m_NodeValueInt3.x != 0;
                    m_NodeEditCtrl_CheckBox.CheckedChanged += new EventHandler(BoolField_CheckedChanged);
                    groupBox.Controls.Add(m_NodeEditCtrl_CheckBox);
                    break;
                case OctaneNodeType.NODETYPE_INT2RESOLUTION:
                    SetupIntField(1, "X:", 50);
                    SetupIntField(2, "Y:", 75);
                    break;
                case OctaneNodeType.NODETYPE_THINLENSCAMERA:
                    // edit control not required for this node
                    break;
                case OctaneNodeType.NODETYPE_DAYLIGHTENVIRONMENT:
                    // edit control not required for this node
                    break;
                // Transform-value nodes have no direct editor; the label points the user to the 3D
                // transformation type instead.
                case OctaneNodeType.NT_TRANSFORM_VALUE:
                    Label movetoNodeLabel = new Label();
                    movetoNodeLabel.AutoSize = false;
                    movetoNodeLabel.Location = new Point(15, 50);
                    movetoNodeLabel.Size = new Size(280, 40);
                    movetoNodeLabel.Text = "Convert to a 3D Transformation to edit.";
                    groupBox.Controls.Add(movetoNodeLabel);
                    break;
                case OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM:
                    // edit control for this node is a big color button
                    Label label_ColorButton = new Label();
                    label_ColorButton.AutoSize = true;
                    label_ColorButton.Location = new Point(15, 50);
                    label_ColorButton.Text = "Color:";
                    groupBox.Controls.Add(label_ColorButton);

                    m_NodeEditCtrl_ColorButton = new Button();
                    m_NodeEditCtrl_ColorButton.Location = new Point(90, 50);
                    m_NodeEditCtrl_ColorButton.Size = new Size(180, 50);
                    m_NodeEditCtrl_ColorButton.TabIndex = 0;
                    m_NodeEditCtrl_ColorButton.Text = "Click to Select";
                    Float4 val = ConvertLinearToRgb(m_NodeValueFloat4);
                    // The button shows the colour clamped to 0..1, as the picker does.
                    m_NodeEditCtrl_ColorButton.BackColor = Color.FromArgb((int)(Math.Min(Math.Max(val.x, 0), 1) * 255), (int)(Math.Min(Math.Max(val.y, 0), 1) * 255), (int)(Math.Min(Math.Max(val.z, 0), 1) * 255));
                    m_NodeEditCtrl_ColorButton.Click += new EventHandler(ColorButton_Click);
                    groupBox.Controls.Add(m_NodeEditCtrl_ColorButton);
                    break;
                case OctaneNodeType.NODETYPE_TEXTURE_IMAGE:
                case OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE:
                case OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE:
                    // edit control for this node is a big label button with the image file name in it
                    Label label_ImageButton = new Label();
                    label_ImageButton.AutoSize = true;
                    label_ImageButton.Location = new Point(15, 50);
                    label_ImageButton.Text = "Image:";
                    groupBox.Controls.Add(label_ImageButton);

                    m_NodeEditCtrl_ImageButton = new Button();
                    m_NodeEditCtrl_ImageButton.Location = new Point(90, 50);
                    m_NodeEditCtrl_ImageButton.Size = new Size(180, 23);
                    m_NodeEditCtrl_ImageButton.TabIndex = 0;
                    // An empty path shows a prompt; otherwise only the file name after the last
                    // backslash is shown.
                    if (m_NodeValueString == "")
                    {
                        m_NodeEditCtrl_ImageButton.Text = "Click to Select";
                    }
                    else
                    {
                        string imageFilename = m_NodeValueString;
                        while (imageFilename.Contains(@"\"))
                        {
                            imageFilename = imageFilename.Substring(imageFilename.IndexOf(@"\") + 1);
                        }
                        m_NodeEditCtrl_ImageButton.Text = imageFilename;
                    }
                    m_NodeEditCtrl_ImageButton.UseVisualStyleBackColor = true;
                    m_NodeEditCtrl_ImageButton.Click += new EventHandler(ImageButton_Click);
                    groupBox.Controls.Add(m_NodeEditCtrl_ImageButton);
                    break;

                case OctaneNodeType.NODETYPE_LISTINT:
                    if (m_PinName == "response")
                    {
                        Label label_ResponseComboBox = new Label();
                        label_ResponseComboBox.AutoSize = true;
                        label_ResponseComboBox.Location = new Point(6, 50);
                        label_ResponseComboBox.Text = "Response:";
                        groupBox.Controls.Add(label_ResponseComboBox);

                        m_NodeEditCtrl_ResponseComboBox = new ComboBox();
                        m_NodeEditCtrl_ResponseComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        m_NodeEditCtrl_ResponseComboBox.Location = new Point(70, 48);
                        m_NodeEditCtrl_ResponseComboBox.Size = new Size(180, 21);
                        m_NodeEditCtrl_ResponseComboBox.Sorted = false;

                        foreach (var item in OctaneWrapper.ResponseCodes.Values)
                        {
                            m_NodeEditCtrl_ResponseComboBox.Items.Add(item);
                        }

                        // The selection is made before the handler is attached, so the initial
                        // selection is not written back.
                        m_NodeEditCtrl_ResponseComboBox.SelectedItem = OctaneWrapper.ResponseCodes[m_NodeValueInt3.x];
                        m_NodeEditCtrl_ResponseComboBox.SelectedIndexChanged += new EventHandler(ResponseComboBox_SelectedIndexChanged);

                        groupBox.Controls.Add(m_NodeEditCtrl_ResponseComboBox);
                    }
                    else
                    {
                        Label label_ListIntTextBox = new Label();
                        label_ListIntTextBox.AutoSize = true;
                        label_ListIntTextBox.Location = new Point(15, 50);
                        m_NodeEditCtrl_ListIntComboBox = new ComboBox();
                        m_NodeEditCtrl_ListIntComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        m_NodeEditCtrl_ListIntComboBox.Location = new Point(90, 50);
                        m_NodeEditCtrl_ListIntComboBox.Size = new Size(180, 21);
                        m_NodeEditCtrl_ListIntComboBox.Sorted = false;

                        // The label text depends on the pin name. A list pin whose name is not
                        // listed here gets an empty label and an empty combo.
                        if (m_PinName == "GI_mode")
                        {
                            label_ListIntTextBox.Text = "GI Mode:";
                            FillAndSelectOptionComboBox(GiModes, m_NodeValueInt3.x, m_NodeEditCtrl_ListIntComboBox);
                        }
                        else if (m_PinName == "shutterAlignment")
                        {
                            label_ListIntTextBox.Text = "Alignment:";
                            FillAndSelectOptionComboBox(ShutterAlignments, m_NodeValueInt3.x, m_NodeEditCtrl_ListIntComboBox);
                        }
                        else if (m_PinName == "type")
                        {
                            label_ListIntTextBox.Text = "Type:";
                            m_NodeEditCtrl_ListIntComboBox.Items.AddRange(DeepChannelKernelTypes);
                        }
                        else if (m_PinName == "model")
                        {
                            label_ListIntTextBox.Text = "Model:";
                            m_NodeEditCtrl_ListIntComboBox.Items.AddRange(DaylightModels);
                        }
                        else if (m_PinName == "cameramode")
                        {
                            label_ListIntTextBox.Text = "Mode:";
                            FillAndSelectOptionComboBox(CameraModes, m_NodeValueInt3.x, m_NodeEditCtrl_ListIntComboBox);
                        }
                        else if (m_PinName == "rotationOrder")
                        {
                            label_ListIntTextBox.Text = "Rot Order:";
                            m_NodeEditCtrl_ListIntComboBox.Items.AddRange(RotationOrders);
                        }
                        else if (m_PinName == "positionType")
                        {
                            label_ListIntTextBox.Text = "Position:";
                            FillAndSelectOptionComboBox(PositionTypes, m_NodeValueInt3.x, m_NodeEditCtrl_ListIntComboBox);
                        }
                        else if (m_PinName == "levelOfDetail")
                        {
                            label_ListIntTextBox.Text = "LoD:";
                            FillAndSelectOptionComboBox(LevelOfDetails, m_NodeValueInt3.x, m_NodeEditCtrl_ListIntComboBox);
                        }
                        else if (m_PinName == "stereoMode")
                        {
                            label_ListIntTextBox.Text = "Mode:";
                            FillAndSelectOptionComboBox(StereoModes, m_NodeValueInt3.x, m_NodeEditCtrl_ListIntComboBox);
                        }
                        else if (m_PinName == "stereoOutput")
                        {
                            label_ListIntTextBox.Text = "Output:";
                            FillAndSelectOptionComboBox(StereoOutputs, m_NodeValueInt3.x, m_NodeEditCtrl_ListIntComboBox);
                        }
                        else if (m_PinName == "noiseType")
                        {
                            label_ListIntTextBox.Text = "Noise Type:";
                            m_NodeEditCtrl_ListIntComboBox.Items.AddRange(NoiseTypes);
                        }
                        else if (m_PinName == "borderMode")
                        {
                            label_ListIntTextBox.Text = "Border:";
                            m_NodeEditCtrl_ListIntComboBox.Items.AddRange(BorderModes);
                        }

                        groupBox.Controls.Add(label_ListIntTextBox);
                        groupBox.Controls.Add(m_NodeEditCtrl_ListIntComboBox);

                        // pre-selecting option will always be correct selection in some comboboxes. 
                        // Just populate options, selection done with global options dictionary
                        if (!(m_PinName == "positionType" ||
                            m_PinName == "levelOfDetail" ||
                            m_PinName == "stereoOutput" ||
                            m_PinName == "stereoMode" ||
                            m_PinName == "GI_mode" ||
                            m_PinName == "cameramode" ||
                            m_PinName == "shutterAlignment"))
                        {
                            // Array-backed pins select by index, which is also the stored value.
                            // Dictionary-backed pins were already selected by
                            // FillAndSelectOptionComboBox.
                            m_NodeEditCtrl_ListIntComboBox.SelectedIndex = m_NodeValueInt3.x;
                        }

                        // Attached after the initial selection, so only user choices reach the
                        // handler.
                        m_NodeEditCtrl_ListIntComboBox.SelectedIndexChanged += new EventHandler(ListIntComboBox_SelectedIndexChanged);
                    }
                    break;
                case OctaneNodeType.NODETYPE_CAMERARESPONSEDIST:
                    Label label_CameraResponseComboBox = new Label();
                    label_CameraResponseComboBox.AutoSize = true;
                    label_CameraResponseComboBox.Location = new Point(15, 50);
                    label_CameraResponseComboBox.Text = "Response:";
                    groupBox.Controls.Add(label_CameraResponseComboBox);

                    m_NodeEditCtrl_ResponseComboBox = new ComboBox();
                    m_NodeEditCtrl_ResponseComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    m_NodeEditCtrl_ResponseComboBox.Location = new Point(90, 50);
                    m_NodeEditCtrl_ResponseComboBox.Size = new Size(180, 21);
                    m_NodeEditCtrl_ResponseComboBox.Sorted = false;

                    foreach (var item in OctaneWrapper.ResponseCodes.Values)
                    {
                        m_NodeEditCtrl_ResponseComboBox.Items.Add(item);
                    }

                    m_NodeEditCtrl_ResponseComboBox.SelectedItem = OctaneWrapper.ResponseCodes[m_NodeValueInt3.x];
                    m_NodeEditCtrl_ResponseComboBox.SelectedIndexChanged += new EventHandler(ResponseComboBox_SelectedIndexChanged);
                    groupBox.Controls.Add(m_NodeEditCtrl_ResponseComboBox);
                    break;
                // These material types show a button that opens the texture-scaling dialog.
                case OctaneNodeType.NODETYPE_MATERIAL_GLOSSY:
                case OctaneNodeType.NODETYPE_MATERIAL_DIFFUSE:
                case OctaneNodeType.NODETYPE_MATERIAL_SPECULAR:
                case OctaneNodeType.NODETYPE_MATERIAL_MIX:
                    m_NodeEditCtrl_ScaleButton = new Button();
                    m_NodeEditCtrl_ScaleButton.Location = new Point(90, 50);
                    m_NodeEditCtrl_ScaleButton.Size = new Size(180, 23);
                    m_NodeEditCtrl_ScaleButton.TabIndex = 0;
                    m_NodeEditCtrl_ScaleButton.Text = "Scale Texturemaps";
                    m_NodeEditCtrl_ScaleButton.UseVisualStyleBackColor = true;
                    m_NodeEditCtrl_ScaleButton.Click += new EventHandler(this.ScaleButton_Click);
                    groupBox.Controls.Add(m_NodeEditCtrl_ScaleButton);
                    break;
                case OctaneNodeType.NODETYPE_TEXTURE_GAUSSIANSPECTRUM:
                    break;

            }
        }

        // create the appropriate Octane API node for the given member variables in the Node structure
        public void CreateOctaneApiNode()
        {
            // Unknown types skip creation but still get pin info. On every path that marks the
            // node null or skips it, the method returns before storing pin info.
            if (m_OctaneApiNodeType != OctaneNodeType.NODETYPE_UNKNOWN)
            {
                int octaneApiValue = (int)m_OctaneApiNodeType;

                // A camera-response node is created as a list-int node, and the Node's own type is
                // changed to match, so later reads, writes and saves treat it as list-int.
                if (m_OctaneApiNodeType == OctaneNodeType.NODETYPE_CAMERARESPONSEDIST)
                {
                    octaneApiValue = (int)OctaneNodeType.NODETYPE_LISTINT; // listInt node - used for both response codes and rotationOrder
                    m_OctaneApiNodeType = OctaneNodeType.NODETYPE_LISTINT;
                }

                bool skipNode = false;
                if (m_Parent != null)
                {
                    if (m_Parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_THINLENSCAMERA && m_PinName == "scale")
                    {
                        skipNode = true;
                    }
                }

                // The thin-lens "scale" pin and emission-null nodes get no Octane node here.
                if (skipNode)
                {
                    return;
                }

                if (m_OctaneApiNodeType == OctaneNodeType.NODETYPE_EMISSION_NULL)
                {
                    return;
                }

                // Roots of external type are always created. A child of external type is created
                // only if its parent's Octane node has the pin.
                if (externalNodes.Contains(m_OctaneApiNodeType))
                {
                    if (m_Parent == null)
                    {
                        m_OctaneApiNode = OctaneWrapper.CreateNode(octaneApiValue);
                        if (m_OctaneApiNode == System.IntPtr.Zero)
                        {
                            MessageBox.Show("Error creating external Octane node of type " + octaneApiValue, "Error");
                            return;
                        }

                        // setting the Octane node name is important - it is the name of the material that is passed back to Revit and displayed in the material list
                        if (OctaneWrapper.ApiNodeTypesStr[octaneApiValue, 1] == "Material")
                        {
                            OctaneWrapper.SetName(m_OctaneApiNode, m_PinName);
                        }
                    }
                    else if (OctaneWrapper.NodeHasPin(m_Parent.m_OctaneApiNode, m_PinName))
                    {
                        m_OctaneApiNode = OctaneWrapper.CreateNode(octaneApiValue);
                        if (m_OctaneApiNode == System.IntPtr.Zero)
                        {
                            MessageBox.Show("Error creating external Octane node of type " + octaneApiValue, "Error");
                            return;
                        }
                        if (OctaneWrapper.ApiNodeTypesStr[octaneApiValue, 1] == "Material")
                        {
                            OctaneWrapper.SetName(m_OctaneApiNode, m_PinName);
                        }
                    }
                    else
                    {
                        m_NullNode = true;
                        return;
                    }
                }
                else // internal node
                {
                    // Internal nodes are created inside the parent's pin, so a root of internal
                    // type always ends up as a null node.
                    if (m_Parent != null && OctaneWrapper.NodeHasPin(m_Parent.m_OctaneApiNode, m_PinName))
                    {
                        m_OctaneApiNode = OctaneWrapper.CreateInternalNode(m_Parent.m_OctaneApiNode, m_PinName, octaneApiValue);
                        if (m_OctaneApiNode == System.IntPtr.Zero)
                        {
                            MessageBox.Show("Error creating internal Octane node of type " + octaneApiValue + " for pin " + m_PinName, "Error");
                            return;
                        }
                    }
                    else
                    {
                        m_NullNode = true;
                        return;
                    }
                }
                // The pin count is read only after a successful creation.
                m_NumPins = OctaneWrapper.GetPinCount(m_OctaneApiNode);
            }

            StorePinInfo();
        }

        // setup the API node for the given member variable values in the Node structure
        public void CreateOctaneApiNodesForAllPins()
        {
            // Pre-order: this node's Octane node is created and valued, then plugged into the
            // parent's pin, before any child is processed. Children that are created internally
            // need this node's pointer to exist already.
            CreateOctaneApiNode();
            SetOctaneApiNodeValue();

            // recursive helper function so we can lump the full initial material creation under one root Node method
            if (m_Parent != null)
            {
                // Pin info is read again after the node has been connected to the parent's pin.
                OctaneWrapper.SetPinNodeByPinName(m_Parent.m_OctaneApiNode, m_PinName, m_OctaneApiNode);
                StorePinInfo();
            }

            // iterate over all the children in the node tree
            Node child = m_FirstChild;
            while (child != null)
            {
                if (child.IsSaveablePin())
                {
                    child.CreateOctaneApiNodesForAllPins();
                }
                child = child.m_NextSibling;
            }
        }

        /// <summary>
        /// Numbers the subtree in pre-order. Called on a root: root 0, its first child 1, that
        /// child's first child 2, the root's second child 3. The serializers walk in the same
        /// order, so each record's parent number is lower than its own, and the loaders find every
        /// parent already built. Called on a non-root, numbering continues from the shared counter.
        /// </summary>
        public void AssignNodeReferences()
        {
            if (m_Parent == null)
            {
                m_TempNodeReferenceNumber = 0;
            }
            m_NodeReferenceNumber = m_TempNodeReferenceNumber;
            m_TempNodeReferenceNumber += 1;

            Node child = m_FirstChild;
            while (child != null)
            {
                child.AssignNodeReferences();
                child = child.m_NextSibling;
            }
        }

        /// <summary>
        /// Sets -1 on every node in the subtree, so FindNodeByNodeReferenceNumber cannot match
        /// numbers left over from an earlier save.
        /// </summary>
        public void ClearNodeReferences()
        {
            m_NodeReferenceNumber = -1;
            Node child = m_FirstChild;
            while (child != null)
            {
                child.ClearNodeReferences();
                child = child.m_NextSibling;
            }
        }

        // creating the node serializer - used by the XML saving technology
        public void CreateNodeSerializerArray(NodeSerializerArrayContainer nsArray)
        {
            // An unsaveable pin is skipped together with its whole subtree.
            if (!this.IsSaveablePin())
            {
                return;
            }

            NodeSerializer ns = new NodeSerializer();

            // The parent number -1 marks the record for the subtree's top node.
            ns.NodeReferenceNumber = m_NodeReferenceNumber;
            if (m_Parent != null)
            {
                ns.ParentNodeReferenceNumber = m_Parent.m_NodeReferenceNumber;
            }
            else
            {
                ns.ParentNodeReferenceNumber = -1;
            }
            // The type is stored as its column-0 string, not its enum value; loaders map it back
            // with GetNodeTypeIntFromNodeTypeString.
            ns.NodeType = OctaneWrapper.ApiNodeTypesStr[(int)m_OctaneApiNodeType, 0];

            ns.PinName = m_PinName;

            switch (m_OctaneApiNodeType)
            {
                case OctaneNodeType.NODETYPE_FLOAT:
                case OctaneNodeType.NODETYPE_FLOATTEXTURE:
                case OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM:
                    ns.NodeValueFloat4 = m_NodeValueFloat4;
                    break;
                case OctaneNodeType.NODETYPE_INT:
                case OctaneNodeType.NODETYPE_BOOL:
                case OctaneNodeType.NODETYPE_INT2RESOLUTION:
                case OctaneNodeType.NODETYPE_LISTINT:
                    ns.NodeValueInt3 = m_NodeValueInt3;
                    break;
                case OctaneNodeType.NODETYPE_TEXTURE_IMAGE:
                case OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE:
                case OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE:
                    ns.NodeValueString = m_NodeValueString;
                    // Example: path C:\t\a.png with package p.orbx is saved as
                    // "C:\t\a.pngpkg:p.orbx", and the loader splits it at the first "pkg:".
                    if (m_Package != "")
                    {
                        ns.NodeValueString += PKG_STRING + m_Package;
                    }
                    break;
                case OctaneNodeType.NODETYPE_FLOAT2:
                case OctaneNodeType.NODETYPE_FLOAT3:
                case OctaneNodeType.NODETYPE_INT2:
                case OctaneNodeType.NODETYPE_TEXTURE_GAUSSIANSPECTRUM:
                    break;
            }

            try
            {
                nsArray.NodeSerializerList.Add(ns);
                Node child = m_FirstChild;
                while (child != null)
                {
                    child.CreateNodeSerializerArray(nsArray);
                    child = child.m_NextSibling;
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("CreateNodeSerializerArray", ex);
            }
        }

        /// <summary>
        /// Numbers the tree, flattens it in pre-order and writes the record list with
        /// XmlSerializer, replacing any existing file. The numbering restarts at 0 only when this
        /// is called on a root.
        /// </summary>
        public void SaveNodeTreeToXmlFile(string fileName)
        {
            AssignNodeReferences();
            NodeSerializerArrayContainer nsArray = new NodeSerializerArrayContainer();
            nsArray.NodeSerializerList = new List<NodeSerializer>();
            CreateNodeSerializerArray(nsArray);
            using (Stream streamWrite = File.Open(fileName, FileMode.Create))
            {
                XmlSerializer serial = new XmlSerializer(nsArray.GetType());
                serial.Serialize(streamWrite, nsArray);
            }
        }

        /// <summary>
        /// XML root for a flattened tree: one NodeSerializer per saved node, in pre-order, with the
        /// subtree's top node first. The attribute names fix the element names, so renaming them
        /// stops older files from loading.
        /// </summary>
        public class NodeSerializerArrayContainer
        {
            [XmlArray("NodeSerializerList")]
            [XmlArrayItem(typeof(NodeSerializer), ElementName = "NodeSerializer")]
            public List<NodeSerializer> NodeSerializerList { get; set; }
        }

        /// <summary>
        /// Rebuilds a tree from an XML file. The first record that builds becomes the root. Each
        /// later record is attached under the already built node whose number equals its parent
        /// number. If a record fails while there is still no root, the next record is tried as the
        /// root. An empty list returns null.
        /// </summary>
        public static Node LoadNodeTreeFromXmlFile(string fileName)
        {
            Stream streamRead = File.Open(fileName, FileMode.Open);
            NodeSerializerArrayContainer container = new NodeSerializerArrayContainer();
            XmlSerializer serial = new XmlSerializer(container.GetType());
            // DTD processing is prohibited and no external resolver is used, so the reader
            // resolves no external entities while reading the file.
            XmlReaderSettings readerSettings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            XmlReader xmlReader = XmlReader.Create(streamRead, readerSettings);
            // The file is closed also when it fails to deserialize.
            try
            {
                container = serial.Deserialize(xmlReader) as NodeSerializerArrayContainer;
            }
            finally
            {
                xmlReader.Close();
                streamRead.Close();
            }

            Node rootNode = null;
            // Records must come in the pre-order saved by CreateNodeSerializerArray; a child read
            // before its parent finds no parent node.
            foreach (var ns in container.NodeSerializerList)
            {
                if (rootNode == null)
                {
                    rootNode = CreateNodeFromNodeSerializerArray(null, ns);
                }
                else
                {
                    CreateNodeFromNodeSerializerArray(rootNode, ns);
                }
            }

            return rootNode;
        }

        /// <summary>
        /// Divides x, y and z of every "scale" pin in the subtree by the configured LiveDb scaling
        /// factor. Example: factor 100 turns (50, 50, 1) into (0.5, 0.5, 0.01). The new value is
        /// pushed to Octane where a node exists. Each call divides again.
        /// </summary>
        public void AdjustTextureScale()
        {
            if (m_PinName.Length > 0)
            {
                if (m_PinName == "scale")
                {
                    m_NodeValueFloat4.x /= (float)UiManager.GetConfiguration().m_ConfigurationData.LiveDbTextureScaling;
                    m_NodeValueFloat4.y /= (float)UiManager.GetConfiguration().m_ConfigurationData.LiveDbTextureScaling;
                    m_NodeValueFloat4.z /= (float)UiManager.GetConfiguration().m_ConfigurationData.LiveDbTextureScaling;
                    if (m_OctaneApiNode != IntPtr.Zero)
                    {
                        SetOctaneApiNodeValue();
                    }

                }
            }
            Node child = m_FirstChild;
            while (child != null)
            {
                child.AdjustTextureScale();
                child = child.m_NextSibling;
            }
        }

        // the counterpart to CreateNodeSerializerArray - used by the XML loading technology
        public static Node CreateNodeFromNodeSerializerArray(Node rootNode, NodeSerializer ns)
        {
            try
            {
                // A null rootNode means a new load is starting, so the stashed resolution is
                // cleared. The ISO and f-stop stashes are not cleared.
                if (rootNode == null)
                {
                    m_LastResolutionX = 0;
                    m_LastResolutionY = 0;
                }

                Node parentNode = null;
                if (rootNode != null)
                {
                    // The parent is found by number in the part of the tree built so far. If no
                    // node has that number, parentNode stays null.
                    parentNode = rootNode.FindNodeByNodeReferenceNumber(ns.ParentNodeReferenceNumber);
                }
                // Pins excluded from saving are also refused when loading, in case a file contains
                // them.
                if (!IsSaveablePin(ns.PinName, parentNode))
                {
                    return null;
                }
                if (ns.PinName.Length == 0)
                {
                    return null;
                }

                // A type string that is not in the table gives -1, and the record is dropped.
                int nodeType = GetNodeTypeIntFromNodeTypeString(ns.NodeType);
                if (nodeType != -1)
                {

                    // If the parent's Octane node has no such pin, the record is not built. Only
                    // the workaround values below are stashed.
                    if (parentNode != null && !OctaneWrapper.NodeHasPin(parentNode.m_OctaneApiNode, ns.PinName))
                    {
                        // Deal with Octane bug in 1.2 where correct iso is not restored to cameraImager node if exposure is 32
                        if (parentNode != null)
                        {
                            if (parentNode.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_CAMERAIMAGER)
                            {
                                if (ns.PinName == "ISO")
                                {
                                    // When ISO arrives, the existing exposure child is
                                    // recalculated as exposure / fstop² × ISO × 0.1 × 118 / 255
                                    // and pushed. Example: exposure 1, f-stop 2, ISO 100 gives 1/4
                                    // × 100 × 0.1 × 0.4627 ≈ 1.157. The f-stop used is the one
                                    // stashed from an earlier record.
                                    m_LastIso = ns.NodeValueFloat4.x;
                                    if (OctaneWrapper.GetOctaneVersion() >= 2150000)
                                    {
                                        //workaround this bug in Octane
                                        Node expNode = parentNode.GetChildNode("exposure");
                                        expNode.m_NodeValueFloat4.x = (expNode.m_NodeValueFloat4.x / (m_LastFstop * m_LastFstop)) * m_LastIso * 0.1f * 118.0f / 255.0f;
                                        expNode.SetOctaneApiNodeValue();
                                    }
                                }
                                else if (ns.PinName == "fstop")
                                {
                                    m_LastFstop = ns.NodeValueFloat4.x;
                                }
                            }
                            else
                            {
                                // Workaround for Octane 1.2 bug in resolution :
                                if (parentNode.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_RENDER_TARGET && nodeType == (int)OctaneNodeType.NODETYPE_INT2RESOLUTION)
                                {
                                    // This stash is applied later by CreateNodesFromOctaneApiNodes
                                    // when it builds a render target.
                                    m_LastResolutionX = ns.NodeValueInt3.x;
                                    m_LastResolutionY = ns.NodeValueInt3.y;
                                }
                            }
                        }
                        return null;
                    }

                    // The constructor links the node under parentNode. CreateOctaneApiNode then
                    // makes its Octane node. The saved number is set afterwards, so later records
                    // can find this node as their parent.
                    Node newNode = new Node((OctaneNodeType)nodeType, ns.PinName, parentNode);
                    if (newNode == null)
                    {
                        return null;
                    }

                    newNode.CreateOctaneApiNode();
                    newNode.m_NodeReferenceNumber = ns.NodeReferenceNumber;

                    newNode.m_Parent = parentNode;
                    if (newNode.m_Parent != null)
                    {
                        // Plugs the new Octane node into the parent's pin before the value is
                        // written.
                        OctaneWrapper.SetPinNodeByPinName(newNode.m_Parent.m_OctaneApiNode, newNode.m_PinName, newNode.m_OctaneApiNode);
                    }

                    switch (newNode.m_OctaneApiNodeType)
                    {
                        case OctaneNodeType.NODETYPE_FLOAT:
                        case OctaneNodeType.NODETYPE_FLOATTEXTURE:
                        case OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM:
                            newNode.m_NodeValueFloat4 = ns.NodeValueFloat4;
                            break;
                        case OctaneNodeType.NODETYPE_INT:
                        case OctaneNodeType.NODETYPE_BOOL:
                        case OctaneNodeType.NODETYPE_INT2RESOLUTION:
                            newNode.m_NodeValueInt3 = ns.NodeValueInt3;
                            break;
                        case OctaneNodeType.NODETYPE_LISTINT:
                            newNode.m_NodeValueInt3 = ns.NodeValueInt3;
                            // From this version threshold on, stored GI_mode values 1 and 2 load
                            // as 3; other values load unchanged.
                            if (OctaneWrapper.GetOctaneVersion() >= 3000000 && ns.PinName == "GI_mode")
                            {
                                if (newNode.m_NodeValueInt3.x == 1 || newNode.m_NodeValueInt3.x == 2) newNode.m_NodeValueInt3.x = 3;
                            }
                            if (OctaneWrapper.GetOctaneVersion() >= 2220001)
                            {
                                // A stored stereoMode of 0 loads as 1, and stereo output must then
                                // be 0. A stereoOutput node already built is set to 0 directly,
                                // and the flag sets one loaded later to 0. A non-zero mode clears
                                // the flag.
                                if (ns.PinName == "stereoMode")
                                {
                                    if (newNode.m_NodeValueInt3.x == 0)
                                    {
                                        g_ChangeStereoOutput = true;
                                        newNode.m_NodeValueInt3.x = 1;
                                        if (newNode.m_Parent != null)
                                        {
                                            Node stereoOutputNode = newNode.m_Parent.GetChildNode("stereoOutput");
                                            if (stereoOutputNode != null)
                                            {
                                                stereoOutputNode.m_NodeValueInt3.x = 0;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        g_ChangeStereoOutput = false;
                                    }
                                }
                                else if (ns.PinName == "stereoOutput" && g_ChangeStereoOutput)
                                {
                                    newNode.m_NodeValueInt3.x = 0;
                                }
                            }
                            break;
                        case OctaneNodeType.NODETYPE_TEXTURE_IMAGE:
                        case OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE:
                        case OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE:
                            newNode.m_NodeValueString = ns.NodeValueString;
                            // Splits the value at the first "pkg:": the text before it is the file
                            // path, and the text after it is the package name.
                            if (newNode.m_NodeValueString.Contains(PKG_STRING))
                            {
                                newNode.m_Package = newNode.m_NodeValueString.Substring(newNode.m_NodeValueString.IndexOf(PKG_STRING) + 4);
                                newNode.m_NodeValueString = newNode.m_NodeValueString.Substring(0, newNode.m_NodeValueString.IndexOf(PKG_STRING));
                            }
                            else if(newNode.m_NodeValueString.Length > 0)
                            {
                                // A filename with no backslash that is not a rooted path is taken as
                                // relative to the user's Favourites folder under the configuration path.
                                if(!newNode.m_NodeValueString.Contains(@"\") && !Path.IsPathRooted(newNode.m_NodeValueString))
                                { // relative path construct
                                    newNode.m_NodeValueString = Environment.GetFolderPath(UiManager.GetConfiguration().GetConfigurationPath()) + @"\OctaneRender for Revit\Favourites\" + newNode.m_NodeValueString;
                                }
                            }

                            // Runs before the value is pushed, so a re-linked path reaches Octane.
                            newNode.CheckTexturemapExists();
                            break;
                        case OctaneNodeType.NODETYPE_FLOAT2:
                        case OctaneNodeType.NODETYPE_FLOAT3:
                        case OctaneNodeType.NODETYPE_INT2:
                        case OctaneNodeType.NODETYPE_TEXTURE_GAUSSIANSPECTRUM:
                            break;
                    }

                    // Same skip rule as SetOctaneApiNodeValue, applied before that call.
                    bool skipNode = false;
                    if (newNode.m_Parent != null)
                    {
                        if (newNode.m_Parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_THINLENSCAMERA && newNode.m_PinName == "scale")
                        {
                            skipNode = true;
                        }
                    }
                    if (newNode.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_EMISSION_NULL)
                    {
                        skipNode = true;
                    }
                    if (!skipNode)
                    {
                        newNode.SetOctaneApiNodeValue();
                    }
                    return newNode;
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("CreateNodeFromNodeSerializerArray", ex);
            }
            return null;
        }

        // given the node type string, returns the index of the node type within Octane API node types array
        public static int GetNodeTypeIntFromNodeTypeString(string nodeTypeStr)
        {
            try
            {
                // Linear scan of column 0 up to the "end" row. The row index returned is the enum
                // value the callers cast to OctaneNodeType, and a missing string ends with -1.
                for (int i = 0; i >= 0; i++)
                {
                    if (OctaneWrapper.ApiNodeTypesStr[i, 0] == "end")
                    {
                        i = -2;
                        break;
                    }
                    else if (OctaneWrapper.ApiNodeTypesStr[i, 0] == nodeTypeStr)
                    {
                        return i;
                    }
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("GetNodeTypeIntFromNodeTypeString", ex);
            }
            return -1;
        }

        // remove all node references to this node and delete all child nodes
        public void DeleteThisAndAllChildNodes()
        {
            try
            {
                // Deleting a child unlinks it and moves m_FirstChild on to the next sibling, so
                // the loop ends when the chain is empty. Subtrees are removed depth first.
                while (m_FirstChild != null)
                {
                    m_FirstChild.DeleteThisAndAllChildNodes();
                }

                // Splices this node out of its sibling chain. Its own parent and sibling fields
                // are left as they were, and nothing is released in Octane.
                if (m_PreviousSibling != null)
                {
                    m_PreviousSibling.m_NextSibling = m_NextSibling;
                }
                if (m_NextSibling != null)
                {
                    m_NextSibling.m_PreviousSibling = m_PreviousSibling;
                }

                // If this node was the parent's first child, the next sibling takes its place, or
                // null if there is none.
                if (m_Parent != null && m_Parent.m_FirstChild == this)
                {
                    m_Parent.m_FirstChild = m_NextSibling;
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("DeleteThisAndAllChildNodes", ex);
            }
        }

        // creating the node serializer - used by the Revit saving technology
        public void CreateNodeSaveArray(IDictionary<int, Entity> nodeMap)
        {
            if (!this.IsSaveablePin())
            {
                return;
            }

            // One entity per saved node, keyed in nodeMap by reference number, so
            // AssignNodeReferences must have numbered the tree first. m_NodeSaveSchema must
            // already exist.
            Entity nodeEntity = new Entity(m_NodeSaveSchema);

            Field NodeReferenceNumberField = m_NodeSaveSchema.GetField("NodeReferenceNumber");
            Field ParentNodeReferenceNumberField = m_NodeSaveSchema.GetField("ParentNodeReferenceNumber");
            Field NodeValueFloat4Field = m_NodeSaveSchema.GetField("NodeValueFloat4");
            Field NodeValueInt3Field = m_NodeSaveSchema.GetField("NodeValueInt3");

            // The parent number links records the same way as in the XML format, with -1 for the
            // top record.
            nodeEntity.Set(NodeReferenceNumberField, m_NodeReferenceNumber);
            if (m_Parent != null)
            {
                nodeEntity.Set(ParentNodeReferenceNumberField, m_Parent.m_NodeReferenceNumber);
            }
            else
            {
                nodeEntity.Set(ParentNodeReferenceNumberField, -1);
            }
            // The type is stored as its column-0 string, as in the XML format.
            nodeEntity.Set("OctaneApiNodeType", OctaneWrapper.ApiNodeTypesStr[(int)m_OctaneApiNodeType, 0]);

            // A locked camera node's pin name gets the "LOCKED_" prefix.
            if (m_IsCameraLocked)
            {
                nodeEntity.Set("PinName", "LOCKED_" + m_PinName);
            }
            else
            {
                nodeEntity.Set("PinName", m_PinName);
            }

            switch (m_OctaneApiNodeType)
            {
                case OctaneNodeType.NODETYPE_FLOAT:
                case OctaneNodeType.NODETYPE_FLOATTEXTURE:
                case OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM:
                    IList<float> float4List = new List<float>();
                    float4List.Add(m_NodeValueFloat4.x);
                    float4List.Add(m_NodeValueFloat4.y);
                    float4List.Add(m_NodeValueFloat4.z);
                    // Four floats are stored, with w always 0, although the project loader reads
                    // only three.
                    float4List.Add(0);
                    // The float array field has a length unit, so Set requires a display unit. The
                    // loader reads with the same DUT_DECIMAL_INCHES unit.
                    nodeEntity.Set(NodeValueFloat4Field, float4List, DisplayUnitType.DUT_DECIMAL_INCHES);
                    break;

                case OctaneNodeType.NODETYPE_INT:
                case OctaneNodeType.NODETYPE_BOOL:
                case OctaneNodeType.NODETYPE_INT2RESOLUTION:
                case OctaneNodeType.NODETYPE_LISTINT:
                    IList<int> int3List = new List<int>();
                    int3List.Add(m_NodeValueInt3.x);
                    int3List.Add(m_NodeValueInt3.y);
                    int3List.Add(m_NodeValueInt3.z);
                    nodeEntity.Set(NodeValueInt3Field, int3List);
                    break;
                case OctaneNodeType.NODETYPE_TEXTURE_IMAGE:
                case OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE:
                case OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE:
                    // Only the file path is stored. m_Package is not written to the entity, unlike
                    // the XML format.
                    nodeEntity.Set("NodeValueString", m_NodeValueString);
                    break;

                case OctaneNodeType.NODETYPE_FLOAT2:
                case OctaneNodeType.NODETYPE_FLOAT3:
                case OctaneNodeType.NODETYPE_INT2:
                case OctaneNodeType.NODETYPE_TEXTURE_GAUSSIANSPECTRUM:
                    break;
            }

            try
            {
                nodeMap.Add(m_NodeReferenceNumber, nodeEntity);
                Node child = m_FirstChild;
                while (child != null)
                {
                    child.CreateNodeSaveArray(nodeMap);
                    child = child.m_NextSibling;
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("CreateNodeSaveArray", ex);
            }
        }

        /// <summary>
        /// Makes three schemas available: one for a single node record, a map of node records keyed
        /// by int plus an ElementId, and a second map schema that also stores the element id as an
        /// int. A schema is built only when it is neither held already nor found by lookup. The
        /// GUIDs must never change, or projects saved earlier cannot be read. This must run before
        /// CreateNodeSaveArray.
        /// </summary>
        public static void CreateSchemas()
        {
            try
            {
                // A project opened earlier in the session has already registered the schemas it
                // holds: those are looked up, and only the missing ones are built.
                m_NodeSaveSchema = m_NodeSaveSchema ?? Schema.Lookup(new Guid(0x6199620d, 0xab0f, 0x4304, 0xae, 0x04, 0x0c, 0xf4, 0x76, 0x5a, 0x9f, 0x03));
                m_NodeDictionarySchema = m_NodeDictionarySchema ?? Schema.Lookup(new Guid(0x27D92530, 0x25C8, 0x49C1, 0x93, 0xDD, 0x36, 0x31, 0x4D, 0xEC, 0x8E, 0x73));
                m_NodeDictionarySchemaV2 = m_NodeDictionarySchemaV2 ?? Schema.Lookup(new Guid(0xCF760D76, 0xB8F1, 0x48A6, 0xA5, 0x31, 0x1E, 0x14, 0x55, 0xF7, 0x3A, 0x57));
                if (m_NodeSaveSchema == null)
                {
                    // Same GUID as the lookup above. Both map schemas use it as the sub-schema of
                    // their entity values.
                    Guid nodeSaveGuid = new Guid(0x6199620d, 0xab0f, 0x4304, 0xae, 0x04, 0x0c, 0xf4, 0x76, 0x5a, 0x9f, 0x03);
                    SchemaBuilder schemaBuilder = new SchemaBuilder(nodeSaveGuid);
                    schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                    schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
                    schemaBuilder.SetSchemaName("OctaneNodes");

                    FieldBuilder builder = schemaBuilder.AddSimpleField("NodeReferenceNumber", typeof(int));
                    builder = schemaBuilder.AddSimpleField("ParentNodeReferenceNumber", typeof(int));
                    builder = schemaBuilder.AddSimpleField("OctaneApiNodeType", typeof(string));
                    builder = schemaBuilder.AddSimpleField("PinName", typeof(string));

                    // The length unit set on the float array is why Set and Get on this field pass
                    // a display unit.
                    builder = schemaBuilder.AddArrayField("NodeValueFloat4", typeof(float));
                    builder.SetUnitType(UnitType.UT_Length);

                    builder = schemaBuilder.AddArrayField("NodeValueInt3", typeof(int));

                    builder = schemaBuilder.AddSimpleField("NodeValueString", typeof(string));

                    m_NodeSaveSchema = schemaBuilder.Finish();
                }
                if (m_NodeDictionarySchema == null)
                {
                    Guid nodeDictGuid = new Guid(0x27D92530, 0x25C8, 0x49C1, 0x93, 0xDD, 0x36, 0x31, 0x4D, 0xEC, 0x8E, 0x73);
                    SchemaBuilder schemaBuilder = new SchemaBuilder(nodeDictGuid);
                    schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                    schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
                    schemaBuilder.SetSchemaName("OctaneNodes");

                    // Map from int (the node reference number) to node entities in the record
                    // schema.
                    FieldBuilder builder = schemaBuilder.AddMapField("OctaneNodes", typeof(int), typeof(Entity));
                    builder.SetSubSchemaGUID(new Guid(0x6199620d, 0xab0f, 0x4304, 0xae, 0x04, 0x0c, 0xf4, 0x76, 0x5a, 0x9f, 0x03));
                    builder = schemaBuilder.AddSimpleField("ElementId", typeof(ElementId));

                    m_NodeDictionarySchema = schemaBuilder.Finish();
                }
                if (m_NodeDictionarySchemaV2 == null)
                {
                    Guid nodeDictGuid = new Guid(0xCF760D76, 0xB8F1, 0x48A6, 0xA5, 0x31, 0x1E, 0x14, 0x55, 0xF7, 0x3A, 0x57);
                    SchemaBuilder schemaBuilder = new SchemaBuilder(nodeDictGuid);
                    schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                    schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
                    schemaBuilder.SetSchemaName("OctaneNodes");
                
                    // Same map as the first dictionary schema, plus an int copy of the element id.
                    FieldBuilder builder = schemaBuilder.AddMapField("OctaneNodes", typeof(int), typeof(Entity));
                    builder.SetSubSchemaGUID(new Guid(0x6199620d, 0xab0f, 0x4304, 0xae, 0x04, 0x0c, 0xf4, 0x76, 0x5a, 0x9f, 0x03));
                    builder = schemaBuilder.AddSimpleField("ElementId", typeof(ElementId));
                    builder = schemaBuilder.AddSimpleField("ElementIdInt", typeof(int));
                
                    m_NodeDictionarySchemaV2 = schemaBuilder.Finish();
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("CreateSchemas", ex);
            }
        }

        // the counterpart to CreateNodeSaveArray that uses the Revit Storage technology
        public static Node CreateNodeFromNodeSaveArray(Node rootNode, Entity nodeEntity)
        {
            try
            {

                Node parentNode = null;
                if (rootNode != null)
                {
                    // Same parent lookup as the XML loader. This loader does not clear the stashed
                    // resolution when rootNode is null.
                    parentNode = rootNode.FindNodeByNodeReferenceNumber(nodeEntity.Get<int>("ParentNodeReferenceNumber"));
                }
                if (!IsSaveablePin(nodeEntity.Get<string>("PinName"), parentNode))
                {
                    return null;
                }
                if (nodeEntity.Get<string>("PinName").Length == 0)
                {
                    return null;
                }

                int nodeType = GetNodeTypeIntFromNodeTypeString(nodeEntity.Get<string>("OctaneApiNodeType"));
                if (nodeType != -1)
                {

                    // Records for pins the parent lacks are not built; only the workaround values
                    // are stashed, as in the XML loader.
                    if (parentNode != null && !OctaneWrapper.NodeHasPin(parentNode.m_OctaneApiNode, nodeEntity.Get<string>("PinName")))
                    {
                        // Deal with Octane bug in 1.2 where correct iso is not restored to cameraImager node if exposure is 32
                        if (parentNode != null)
                        {
                            if (parentNode.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_CAMERAIMAGER)
                            {
                                if (nodeEntity.Get<string>("PinName") == "ISO")
                                {
                                    IList<float> float4Values;
                                    float4Values = nodeEntity.Get<IList<float>>("NodeValueFloat4", DisplayUnitType.DUT_DECIMAL_INCHES);
                                    m_LastIso = float4Values[0];
                                    if (OctaneWrapper.GetOctaneVersion() >= 2150000)
                                    {
                                        //workaround this bug in Octane
                                        Node expNode = parentNode.GetChildNode("exposure");
                                        expNode.m_NodeValueFloat4.x = (expNode.m_NodeValueFloat4.x / (m_LastFstop * m_LastFstop)) * m_LastIso * 0.1f * 118.0f / 255.0f;
                                        expNode.SetOctaneApiNodeValue();
                                    }
                                }
                                if (nodeEntity.Get<string>("PinName") == "fstop")
                                {
                                    IList<float> float4Values;
                                    float4Values = nodeEntity.Get<IList<float>>("NodeValueFloat4", DisplayUnitType.DUT_DECIMAL_INCHES);
                                    m_LastFstop = float4Values[0];
                                }
                            }
                            // Workaround for Octane 1.2 bug in resolution :
                            if (parentNode.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_RENDER_TARGET && nodeEntity.Get<string>("PinName") == "resolution")
                            {
                                IList<int> int3Values = nodeEntity.Get<IList<int>>("NodeValueInt3");
                                m_LastResolutionX = int3Values[0];
                                m_LastResolutionY = int3Values[1];
                            }
                        }
                        return null;
                    }

                    // Construction, Octane creation and numbering happen in the same order as in
                    // the XML loader.
                    Node newNode = new Node((OctaneNodeType)nodeType, nodeEntity.Get<string>("PinName"), parentNode);
                    if (newNode == null)
                    {
                        return null;
                    }

                    newNode.CreateOctaneApiNode();
                    newNode.m_NodeReferenceNumber = nodeEntity.Get<int>("NodeReferenceNumber");

                    newNode.m_Parent = parentNode;
                    if (newNode.m_Parent != null)
                    {
                        OctaneWrapper.SetPinNodeByPinName(newNode.m_Parent.m_OctaneApiNode, newNode.m_PinName, newNode.m_OctaneApiNode);
                    }

                    switch (newNode.m_OctaneApiNodeType)
                    {
                        case OctaneNodeType.NODETYPE_FLOAT:
                        // The project loader reads three components even though four floats are
                        // stored. FLOAT2, FLOAT3 and INT2 carry no value, as in CreateNodeSaveArray.
                        case OctaneNodeType.NODETYPE_FLOATTEXTURE:
                        case OctaneNodeType.NODETYPE_TEXTURE_RGBSPECTRUM:
                            IList<float> float4Values;
                            float4Values = nodeEntity.Get<IList<float>>("NodeValueFloat4", DisplayUnitType.DUT_DECIMAL_INCHES);
                            // Reads three of the stored floats; w keeps its default of 0.
                            newNode.m_NodeValueFloat4.x = float4Values[0];
                            newNode.m_NodeValueFloat4.y = float4Values[1];
                            newNode.m_NodeValueFloat4.z = float4Values[2];
                            break;
                        case OctaneNodeType.NODETYPE_INT:
                        case OctaneNodeType.NODETYPE_BOOL:
                        case OctaneNodeType.NODETYPE_INT2RESOLUTION:
                            IList<int> int3Values;
                            int3Values = nodeEntity.Get<IList<int>>("NodeValueInt3");
                            // CreateNodeSaveArray always stores three ints, which these reads
                            // expect.
                            newNode.m_NodeValueInt3.x = int3Values[0];
                            newNode.m_NodeValueInt3.y = int3Values[1];
                            newNode.m_NodeValueInt3.z = int3Values[2];
                            break;
                        case OctaneNodeType.NODETYPE_LISTINT:
                            IList<int> listIntValues;
                            listIntValues = nodeEntity.Get<IList<int>>("NodeValueInt3");
                            newNode.m_NodeValueInt3.x = listIntValues[0];
                            newNode.m_NodeValueInt3.y = listIntValues[1];
                            newNode.m_NodeValueInt3.z = listIntValues[2];
                            if (OctaneWrapper.GetOctaneVersion() >= 3000000 && newNode.m_PinName == "GI_mode")
                            {
                                // On Octane 3.0 and later, saved GI_mode values 1 and 2 are
                                // remapped to 3 when loading from project storage, as the XML
                                // loader does.
                                if (newNode.m_NodeValueInt3.x == 1 || newNode.m_NodeValueInt3.x == 2) newNode.m_NodeValueInt3.x = 3;
                            }
                            if (OctaneWrapper.GetOctaneVersion() >= 2220001)
                            {
                                // Same stereo remapping as the XML loader. It depends on
                                // stereoMode being loaded before stereoOutput.
                                if (newNode.m_PinName == "stereoMode")
                                {
                                    if (newNode.m_NodeValueInt3.x == 0)
                                    {
                                        g_ChangeStereoOutput = true;
                                        newNode.m_NodeValueInt3.x = 1;
                                        if (newNode.m_Parent != null)
                                        {
                                            Node stereoOutputNode = newNode.m_Parent.GetChildNode("stereoOutput");
                                            if (stereoOutputNode != null)
                                            {
                                                stereoOutputNode.m_NodeValueInt3.x = 0;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        g_ChangeStereoOutput = false;
                                    }
                                }
                                else if (newNode.m_PinName == "stereoOutput" && g_ChangeStereoOutput)
                                {
                                    newNode.m_NodeValueInt3.x = 0;
                                }
                            }
                            break;
                        case OctaneNodeType.NODETYPE_TEXTURE_IMAGE:
                        case OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE:
                        case OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE:
                            // The stored string is used as it is: no package split, no
                            // relative-path expansion and no missing-file search on this path.
                            newNode.m_NodeValueString = nodeEntity.Get<string>("NodeValueString");
                            break;
                        case OctaneNodeType.NODETYPE_FLOAT2:
                        case OctaneNodeType.NODETYPE_FLOAT3:
                        case OctaneNodeType.NODETYPE_INT2:
                        case OctaneNodeType.NODETYPE_TEXTURE_GAUSSIANSPECTRUM:
                            break;

                    }

                    // Same skip rule as SetOctaneApiNodeValue.
                    bool skipNode = false;
                    if (newNode.m_Parent != null)
                    {
                        if (newNode.m_Parent.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_THINLENSCAMERA && newNode.m_PinName == "scale")
                        {
                            skipNode = true;
                        }
                    }
                    if (newNode.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_EMISSION_NULL)
                    {
                        skipNode = true;
                    }
                    if (!skipNode)
                    {
                        newNode.SetOctaneApiNodeValue();
                    }
                    return newNode;
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("CreateSchemas", ex);
            }
            return null;
        }

        /// <summary>
        /// Turns a material or view name into a file name of the same length. ASCII letters, the
        /// digits 1–9, '-' and space are kept, and every other character becomes '_'. Example:
        /// "Oak:Floor 2.0" becomes "Oak_Floor 2__". Different names can therefore map to the same
        /// file name.
        /// </summary>
        public static string CleanseFileName(string inFilename)
        {
            char[] cleanChars = inFilename.ToCharArray();
            for (int i = 0; i < cleanChars.Length; i++)
            {
                // replace separators with '_'
                if (cleanChars[i] == ',') cleanChars[i] = '_';
                // path seperators can no appear in material names
                if (cleanChars[i] == '\\') cleanChars[i] = '_';
                if (cleanChars[i] == '/') cleanChars[i] = '_';

                if (cleanChars[i] == ':') cleanChars[i] = '_';

                // check for valid a-z and numeric, and spaces
                if (cleanChars[i] < 'A' || cleanChars[i] > 'Z')
                {
                    if (cleanChars[i] < 'a' || cleanChars[i] > 'z')
                    {
                        if (cleanChars[i] < '1' || cleanChars[i] > '9')
                        {
                            if (cleanChars[i] != '-' && cleanChars[i] != ' ')
                            {
                                cleanChars[i] = '_';
                            }
                        }
                    }
                }
            }
            return new string(cleanChars);
        }

        /// <summary>
        /// Depth-first pre-order search of this subtree. It returns the first node with the number,
        /// or null. Each loaded record searches from the root, so a load's cost grows with the
        /// square of the node count.
        /// </summary>
        private Node FindNodeByNodeReferenceNumber(int nodeReferenceNum)
        {
            if (m_NodeReferenceNumber == nodeReferenceNum) return this;

            Node child = m_FirstChild;
            while (child != null)
            {
                Node returnVal = child.FindNodeByNodeReferenceNumber(nodeReferenceNum);
                if (returnVal != null) return returnVal;

                child = child.m_NextSibling;
            }
            return null;
        }

        /// <summary>
        /// Checks for a saved defaults XML file. The path is built from the configuration special
        /// folder, defaultsFolder, the cleansed name and ".xml". Example: "Brick Red" gives
        /// ...\OctaneRender for Revit\Defaults\Brick Red.xml. Errors are reported, and the method
        /// then returns false.
        /// </summary>
        public static bool DefaultFileExists(string materialOrViewName)
        {
            try
            {
                string folderName = Environment.GetFolderPath(UiManager.GetConfiguration().GetConfigurationPath());
                folderName += defaultsFolder;

                string fileName = CleanseFileName(materialOrViewName);
                // The cleansed name keeps spaces, so "default rendertarget" still matches here and
                // is mapped to the shared "rendertarget" file name.
                if (fileName == "default rendertarget")
                {
                    fileName = "rendertarget";
                }

                fileName = folderName + @"\" + fileName;
                fileName += defaultsFileExtension;

                return File.Exists(fileName);
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("DefaultFileExists", ex);
            }
            return false;
        }

        /// <summary>
        /// Same folder and name cleansing as DefaultFileExists, but with the ".ocs" extension and
        /// no rendertarget mapping.
        /// </summary>
        public static bool DefaultOcsFileExists(string materialName)
        {
            try
            {
                string folderName = Environment.GetFolderPath(UiManager.GetConfiguration().GetConfigurationPath());
                folderName += defaultsFolder;

                string fileName = CleanseFileName(materialName);

                fileName = folderName + @"\" + fileName;
                fileName += ".ocs";

                return File.Exists(fileName);
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("DefaultOrbxFileExists", ex);
            }
            return false;
        }

        /// <summary>
        /// Copies by value: the subtree is numbered and flattened into records, so later edits to
        /// the source do not change the clipboard. If copyNode is not a root, its numbers continue
        /// from the shared counter. The stored category limits where the copy can be pasted.
        /// </summary>
        public static void SetClipboardNode(Node copyNode)
        {
            m_ClipboardNodeCategory = OctaneWrapper.ApiNodeTypesStr[(int)copyNode.m_OctaneApiNodeType, 1];
            m_ClipboardNodes = new NodeSerializerArrayContainer();
            copyNode.AssignNodeReferences();
            m_ClipboardNodes.NodeSerializerList = new List<NodeSerializer>();
            copyNode.CreateNodeSerializerArray(m_ClipboardNodes);
        }

        /// <summary>
        /// Pasting is allowed only onto a node of the copied node's category; an empty category
        /// means nothing has been copied.
        /// </summary>
        public bool CanPasteFromClipboard()
        {
            if (m_ClipboardNodeCategory == "") return false;
            if (m_ClipboardNodeCategory == OctaneWrapper.ApiNodeTypesStr[(int)m_OctaneApiNodeType, 1]) return true;
            return false;
        }

        /// <summary>
        /// Same loop as the start of DeleteThisAndAllChildNodes, but this node itself stays linked.
        /// </summary>
        public void DeleteAllChildNodes()
        {
            while (m_FirstChild != null)
            {
                m_FirstChild.DeleteThisAndAllChildNodes();
            }
        }

        /// <summary>
        /// Turns this node into the clipboard's top node in place. Its children are removed, its
        /// type and values are taken from record 0, and a new Octane node is created. Records 1..n
        /// are then rebuilt beneath it by reference number. The tree view and the parent's pin, or
        /// the owning manager for a root, are updated to the new Octane node.
        /// </summary>
        public void PasteFromClipboard()
        {
            try
            {
                if (m_ClipboardNodeCategory == "")
                {
                    MessageBox.Show("Error - no node in th eclipboard");
                    return;
                }

                // first delete all children since we are going to replace this node with the node on the clipboard
                DeleteAllChildNodes();
                // Only this node's number needs clearing, since its children are already gone.
                ClearNodeReferences();

                int numType = GetNodeTypeIntFromNodeTypeString(m_ClipboardNodes.NodeSerializerList[0].NodeType);
                m_OctaneApiNodeType = (OctaneNodeType)numType;
                m_NodeValueFloat4 = m_ClipboardNodes.NodeSerializerList[0].NodeValueFloat4;
                m_NodeValueInt3 = m_ClipboardNodes.NodeSerializerList[0].NodeValueInt3;
                m_NodeValueString = m_ClipboardNodes.NodeSerializerList[0].NodeValueString;
                // Takes the copied node's number, so records whose parent number matches it attach
                // to this node.
                m_NodeReferenceNumber = m_ClipboardNodes.NodeSerializerList[0].NodeReferenceNumber;

                // Saved before CreateOctaneApiNode overwrites the field, so the managers can swap
                // the old pointer for the new one.
                IntPtr oldApiNode = m_OctaneApiNode;
                CreateOctaneApiNode();

                SetOctaneApiNodeValue();

                for (int index = 1; index < m_ClipboardNodes.NodeSerializerList.Count; index++)
                {
                    NodeSerializer ns = m_ClipboardNodes.NodeSerializerList[index];
                    CreateNodeFromNodeSerializerArray(this, ns);
                }

                // A root refills the whole view and has its manager swap the Octane node.
                if (m_Parent == null)
                {
                    FillTreeView(m_TreeView);
                    if (MaterialManager.NodeIsAMaterial(this))
                    {
                        MaterialManager.ReplaceOctaneApiNode(oldApiNode, m_OctaneApiNode);
                    }
                    else if (ProxyManager.NodeIsAMaterial(this))
                    {
                        ProxyManager.ReplaceOctaneApiNode(m_PinName, this);
                    }
                }
                else
                {
                    // A child is plugged into the parent's pin, and its pin info is read again.
                    if (m_Parent.m_OctaneApiNode != IntPtr.Zero)
                    {
                        OctaneWrapper.SetPinNodeByPinName(m_Parent.m_OctaneApiNode, m_PinName, m_OctaneApiNode);
                        StorePinInfo();
                    }

                    TreeNode parentTreeNode = m_Parent.m_TreeNode;
                    TreeNode myTreeNode = m_TreeNode;

                    m_TreeNode = new TreeNode(m_PinName);
                    m_TreeNode.Tag = this;
                    SetTreeItemText();

                    // The new TreeNode is inserted just after the old one, its branch is filled,
                    // then the old one is removed, so the new node ends up at the same position.
                    parentTreeNode.Nodes.Insert(myTreeNode.Index + 1, m_TreeNode);
                    FillTreeViewBranch();

                    myTreeNode.Remove();

                    m_TreeView.SelectedNode = m_TreeNode;
                }

                RenderManager.UpdateChangeManager(false);
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("PasteFromClipboard", ex);
            }
        }

        // set the slider to the correct position for the current value in the parameter edit textbox
        private void SetSliderValue(TrackBar trackBar)
        {
            try
            {
                // The slider's Tag is the textbox whose text is mapped; it is set up by
                // SetupFloatField and SetupIntField.
                TextBox textBox = trackBar.Tag as TextBox;
                // -999999 is a sentinel for types with no numeric text. For those the slider is
                // not moved.
                float val = -999999;
                switch (m_OctaneApiNodeType)
                {
                    case OctaneNodeType.NODETYPE_FLOAT:
                    case OctaneNodeType.NODETYPE_FLOAT2:
                    case OctaneNodeType.NODETYPE_FLOAT3:
                    case OctaneNodeType.NODETYPE_FLOATTEXTURE:
                        val = float.Parse(textBox.Text);
                        break;
                    case OctaneNodeType.NODETYPE_INT:
                    case OctaneNodeType.NODETYPE_INT2:
                    case OctaneNodeType.NODETYPE_INT2RESOLUTION:
                    case OctaneNodeType.NODETYPE_LISTINT:
                        val = int.Parse(textBox.Text);
                        break;
                    case OctaneNodeType.NODETYPE_BOOL:
                        return;
                }
                if (val == -999999) return;               // load the float value from the textBox - errors in the user input are not important at this point

                const double UPPER = m_SliderMaxValue;
                const double LOWER = 0;

                double min = 0;
                double max = 0;
                double a = 0;
                long sliderVal = 0;

                // Log scale example: min 0 (floored to 1e-6) and max 100 give ln 1e-6 ≈ −13.82 and
                // ln 100 ≈ 4.61, a span of 18.42. A value of 1 then maps to 13.82 / 18.42 × 10000
                // = 7500. A value of 0 maps directly to 0, since its logarithm is undefined.
                if (m_PinInfo.mUseLogByDefault)
                {
                    //  use a log scale
                    if (val == 0)
                    {
                        sliderVal = 0;
                    }
                    else
                    {
                        if (m_PinInfo.mMinValue == 0)
                        {
                            min = Math.Log(1e-6);
                        }
                        else
                        {
                            min = Math.Log(m_PinInfo.mMinValue);
                        }

                        max = Math.Log(m_PinInfo.mMaxValue);
                        a = (max - min) / (UPPER - LOWER);
                        sliderVal = (long)(((Math.Log(val) - min) / a) + LOWER);
                    }
                }
                else
                {
                    // use a linear scale
                    min = m_PinInfo.mMinValue;
                    max = m_PinInfo.mMaxValue;
                    // Linear example: on a 0..1 pin each step is 0.0001, so 0.25 maps to 2500.
                    a = (max - min) / (UPPER - LOWER);
                    sliderVal = (long)((val - min) / a);
                }
                // make sure the sliders value 
                m_IgnoreSliderEvent = true;
                // Positions outside the trackbar range are clamped to its ends. The ignore flag
                // keeps Trackbar_ValueChanged from rewriting the textbox during this move.
                if (sliderVal < trackBar.Minimum)
                {
                    trackBar.Value = trackBar.Minimum;
                }
                else if (sliderVal > trackBar.Maximum)
                {
                    trackBar.Value = trackBar.Maximum;
                }
                else
                {
                    trackBar.Value = (int)sliderVal;
                }
                m_IgnoreSliderEvent = false;
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("SetSliderValue", ex);
            }
        }

        /// <summary>
        /// Five fixed decimals in the current culture: 0.25 becomes "0.25000". float.Parse reads it
        /// back in the same culture.
        /// </summary>
        string FormatFloatText(double val)
        {
            return val.ToString("0.00000");
        }

        // invoked when the slider is changed
        private void Trackbar_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Moves made by SetSliderValue are ignored here.
                if (m_IgnoreSliderEvent) return;

                TrackBar trackBar = sender as TrackBar;
                TextBox textBox = trackBar.Tag as TextBox;

                // The slider position is mapped back to a value using the same range formulas as
                // SetSliderValue, in reverse.
                double val = trackBar.Value;
                double UPPER = m_SliderMaxValue;
                double LOWER = 0;

                double min = 0;
                double max = 0;
                double a = 0;

                switch (m_OctaneApiNodeType)
                {
                    case OctaneNodeType.NODETYPE_FLOAT:
                    case OctaneNodeType.NODETYPE_FLOAT2:
                    case OctaneNodeType.NODETYPE_FLOAT3:
                    case OctaneNodeType.NODETYPE_FLOATTEXTURE:
                        // The log branch uses the same 1e-6 floor as SetSliderValue, so a value
                        // maps back to the same slider position.
                        if (m_PinInfo.mUseLogByDefault)
                        {
                            if (m_PinInfo.mMinValue == 0)
                            {
                                min = Math.Log(1e-6);
                            }
                            else
                            {
                                min = Math.Log(m_PinInfo.mMinValue);
                            }
                            max = Math.Log(m_PinInfo.mMaxValue);
                            a = (max - min) / (UPPER - LOWER);
                            // Example: min 0 and max 100, slider 7500 gives exp(−13.82 + 0.001842
                            // × 7500) = exp(0) = 1.
                            val = Math.Exp(min + (a * (val - LOWER)));
                        }
                        else
                        {
                            min = m_PinInfo.mMinValue;
                            max = m_PinInfo.mMaxValue;
                            a = (max - min) / (UPPER - LOWER);
                            // Example: on a 0..1 pin, slider 2500 gives 0.25.
                            val = min + (a * val);
                        }
                        // Writing the text fires the textbox's TextChanged. With no keystroke
                        // pending, that commits the value as if it had been typed.
                        textBox.Text = FormatFloatText(val);
                        break;
                    case OctaneNodeType.NODETYPE_INT:
                    case OctaneNodeType.NODETYPE_INT2:
                    case OctaneNodeType.NODETYPE_INT2RESOLUTION:
                    case OctaneNodeType.NODETYPE_LISTINT:
                        // Int pins use the same mapping, then truncate the result.
                        if (m_PinInfo.mUseLogByDefault)
                        {
                            if (m_PinInfo.mMinValue == 0)
                            {
                                // The same log(1e-6) floor as SetSliderValue, so a typed int and
                                // a dragged int map to the same slider position.
                                min = Math.Log(1e-6);
                            }
                            else
                            {
                                min = Math.Log(m_PinInfo.mMinValue);
                            }
                            max = Math.Log(m_PinInfo.mMaxValue);
                            a = (max - min) / (UPPER - LOWER);
                            val = Math.Exp(min + (a * (val - LOWER)));
                        }
                        else
                        {
                            min = m_PinInfo.mMinValue;
                            max = m_PinInfo.mMaxValue;
                            a = (max - min) / (UPPER - LOWER);
                            val = min + (a * val);
                        }
                        // Truncation toward zero: on a log pin with min 0, the lowest slider
                        // position gives exp(ln 1e-6), which is written as 0.
                        textBox.Text = ((int)val).ToString();
                        break;
                    case OctaneNodeType.NODETYPE_BOOL:
                        return;
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("Trackbar_ValueChanged", ex);
            }
        }

        /// <summary>
        /// Opens a file picker, starting in the current image's folder. On OK, the new path is
        /// stored and pushed to Octane if it changed and a node exists, and the edit panel is
        /// rebuilt when the node is in a tree. Cancel changes nothing.
        /// </summary>
        public void LoadImageFileWithDialog()
        {
            try
            {
                string imgOld = m_NodeValueString;
                OpenFileDialog of = new OpenFileDialog();
                of.Filter = "Image Files|*.png;*.jpg;*.bmp;*.ies;*.tif;*.hdr;*.bmp;*.exr;*.tga";
                of.Title = "Select an Image File";
                // The starting folder is taken from the current path only when a path is set.
                if (m_NodeValueString != "") of.InitialDirectory = Path.GetDirectoryName(m_NodeValueString);

                if (of.ShowDialog() == DialogResult.OK)
                {
                    // A file from the file system is in no package.
                    m_Package = "";
                    m_NodeValueString = of.FileName;

                    // The path is written only when it changed; choosing the same file again
                    // triggers no render update.
                    if (m_OctaneApiNode != System.IntPtr.Zero && m_NodeValueString != imgOld)
                    {
                        SetOctaneApiNodeValue();
                        RenderManager.UpdateChangeManager(false);
                    }

                    SetChangedFlag();
                    SetTreeItemText();
                    // ChangeNodeType calls this on a node that is not yet in a tree, so the editor
                    // rebuild waits for the tree.
                    if (m_TreeView != null)
                    {
                        CreateNodeEditControls(m_NodeEditGroupBox);
                    }
                }
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("ImageButton_Click", ex);
            }
        }

        private void CheckTexturemapExists()
        {
            // Only image texture types carry a file path to check.
            if (m_OctaneApiNodeType == OctaneNodeType.NODETYPE_TEXTURE_ALPHAIMAGE ||
                  m_OctaneApiNodeType == OctaneNodeType.NODETYPE_TEXTURE_FLOATIMAGE ||
                  m_OctaneApiNodeType == OctaneNodeType.NODETYPE_TEXTURE_IMAGE)
            {
                // Packaged textures are not files on disk, so they are not checked.
                if (m_Package != "") return;
                // check texturemap
                if (m_NodeValueString != "" && !File.Exists(m_NodeValueString))
                {
                    // Missing file: the configured search folder is searched recursively by file
                    // name. If nothing is found, the user is asked for another folder until the
                    // file is found or the dialog is cancelled.
                    string missingFilename = Path.GetFileName(m_NodeValueString);
                    string imgSearchPath = UiManager.Configuration.MissingTexturemapsSearchFolder;
                    string imgPath = "";
                    string[] mapFiles = new string[0];
                    if (!m_SearchMissingTexturemapCancelled)
                    {
                        try
                        {
                            // An access error in any subfolder aborts the whole search and shows a
                            // message. Other errors are reported, and the search then counts as
                            // finding nothing.
                            mapFiles = Directory.GetFiles(imgSearchPath, missingFilename, SearchOption.AllDirectories);
                        }
                        catch (UnauthorizedAccessException)
                        {
                            MessageBox.Show("You do not have read access to a folder within the missing texturemaps search path.  Unable to complete search.", "Error searching for missing texturemap " + missingFilename);
                        }
                        catch (Exception ex)
                        {
                            UiManager.DisplayException("GetFiles", ex);
                        }
                        // After a cancel the flag stays set, so later missing textures skip the
                        // search entirely.
                        while (mapFiles.Length == 0 && !m_SearchMissingTexturemapCancelled)
                        {
                            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
                            folderDialog.Description = missingFilename + " not found.  Select a seach folder or cancel searching";
                            folderDialog.SelectedPath = UiManager.GetConfiguration().m_ConfigurationData.MissingTexturemapsSearchFolder;
                            if (folderDialog.ShowDialog() == DialogResult.OK)
                            {
                                // Each chosen folder is saved in the configuration and becomes the
                                // starting folder for the next search.
                                UiManager.Configuration.MissingTexturemapsSearchFolder = folderDialog.SelectedPath;
                                UiManager.GetConfiguration().SaveSettings();
                                imgSearchPath = UiManager.Configuration.MissingTexturemapsSearchFolder;
                                try
                                {
                                    mapFiles = Directory.GetFiles(imgSearchPath, missingFilename, SearchOption.AllDirectories);
                                }
                                catch (UnauthorizedAccessException)
                                {
                                    MessageBox.Show("You do not have read access to a folder within the missing texturemaps search path.  Unable to complete search.", "Error searching for missing texturemap " + missingFilename);
                                }
                                catch (Exception ex)
                                {
                                    UiManager.DisplayException("GetFiles", ex);
                                }
                            }
                            else
                            {
                                m_SearchMissingTexturemapCancelled = true;
                            }
                        }
                        if (mapFiles.Length > 0)
                        {
                            // When the name exists in several folders, the first match returned
                            // wins.
                            imgPath = mapFiles[0];
                            MessageBox.Show("Re-linked " + missingFilename + " to " + imgPath, "Success");
                        }
                    }
                    // If nothing was found, the stored path is left as it was.
                    if (imgPath != "")
                    {
                        m_NodeValueString = imgPath;
                    }
                }
            }
        }
    }
}
