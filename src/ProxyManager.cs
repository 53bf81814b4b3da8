/*
 * Keeps the plugin's in-memory record of proxies (host elements, keyed by ElementId, that are
 * rendered as external mesh geometry) and of proxy material node trees, keyed by material name,
 * all in static fields shared by every caller. SetupProxyButton reads the host selection, sets the
 * setup form's proxy controls and records the single selected element; AddProxy, CopyProxyInfo,
 * ReplicateProxyInfo and ReplaceOctaneApiNode all work on that recorded element.
 * LoadProxiesFromSceneSaveData and SaveProxiesToSceneSaveData move both dictionaries to and from
 * extensible-storage entities on a view element, and each calls CreateSchemas first.
 * ConnectAllProxiesToGeometryGroup turns every proxy that has a loaded mesh into a chain of render
 * transform nodes that feeds a shared geometry group.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Selection;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// All members are static, so one set of proxy and material state serves the whole session.
    /// </summary>
    class ProxyManager
    {
        // Note - we use two ways of identifying proxy "objects" - one is the ElementId, the other is the material name.
        // We use the ElementIds to determine if the selected object is a proxy, and to get the ProxyInfo class which 
        // transform information.
        // We use material names to find the corresponding Node in the material nodes tree.

        public static ElementIndex m_CurrentSelectedElementIndex = null;
        /// <summary>
        /// Only membership in this map makes an element count as a proxy; SetupProxyButton checks
        /// exactly this. ClearAllProxies swaps in a new instance instead of clearing, so any
        /// reference taken earlier still sees the old entries.
        /// </summary>
        public static Dictionary<ElementId, ProxyInfo> m_Proxys = new Dictionary<ElementId, ProxyInfo>();
        
        /// <summary>
        /// The item schema holds the saved fields of one proxy. The dictionary schema wraps an
        /// int-keyed map of item entities, and that map is what gets stored on the view. Both stay
        /// null until CreateSchemas runs.
        /// </summary>
        public static Schema m_ProxyItemSchema = null;
        public static Schema m_ProxyDictionarySchema = null;

        /// <summary>
        /// The material pair works the same way: an item holds one material's node entities, and
        /// the dictionary holds the int-keyed map of items.
        /// </summary>
        public static Schema m_ProxyMaterialItemsSchema = null;
        public static Schema m_ProxyMaterialDictionarySchema = null;

        // The dictionary of proxy material nodes is used for scene management (saving and loading proxy data).
        public static Dictionary<string, Node> m_ProxyMaterials = new Dictionary<string, Node>();

        // strings for proxy UI controls

        public static string IS_PROXY_STRING = "Is a proxy";
        /// <summary>
        /// ElementIsAProxy compares the button caption against IS_PROXY_STRING, so the caption also
        /// serves as state; editing these texts changes that test.
        /// </summary>
        public static string NOT_PROXY_STRING = "Not a proxy";
        public static string ELEMENT_NOT_AN_OBJECT_STRING = "Not an Object";
        public static string NO_ELEMENT_SELECTED_STRING = "None";
        public static string MULTIPLE_ELEMENTS_SELECTED_STRING = "Multiple";
        
        /// <summary>
        /// This is non-null only while LoadProxiesFromSceneSaveData or LoadAllProxies runs. Each
        /// creates it empty before meshes load and sets it back to null afterwards.
        /// </summary>
        public static List<string> m_MissingGeometryWarningDisplayed = null;

        /// <summary>
        /// Connect all proxy mesh nodes to the shared group node
        /// </summary>
        /// <param name="geometryGroupApiNode">Node to connect the proxies to</param>
        /// <param name="firstPinNum">First pin to connect it to</param>
        public static void ConnectAllProxiesToGeometryGroup( IntPtr geometryGroupApiNode, int firstPinNum )
        {
            
            // Pins are numbered from firstPinNum and rise by one only for proxies that have a
            // mesh. With three proxies where the second has none, the first and third land on
            // firstPinNum and firstPinNum + 1.
            int currentPin = firstPinNum;

            foreach ( ProxyInfo proxyInfo in m_Proxys.Values )
            {
                // Proxies without a mesh node (for example after ClearAllApiNodeReferences) are
                // skipped entirely.
                if (proxyInfo.m_MeshApiNode != IntPtr.Zero)
                {
                    // The three geometry transforms nest inside one another, each wrapping the one
                    // before. The effect is: the proxy's own rotation and scale about the mesh
                    // origin, then the host rotation, then the translation.
                    IntPtr transformApiNode = OctaneWrapper.CreateNode((int)OctaneConstants.NodeType.NT_GEO_TRANSFORM);
                    IntPtr rotationApiNode = OctaneWrapper.CreateNode((int)OctaneConstants.NodeType.NT_GEO_TRANSFORM);
                    IntPtr translationApiNode = OctaneWrapper.CreateNode((int)OctaneConstants.NodeType.NT_GEO_TRANSFORM);

                    // We need to rotate the mesh about the obj file origin before we move it
                    IntPtr offsetApiNode = OctaneWrapper.CreateNode((int)OctaneConstants.NodeType.NT_TRANSFORM_VALUE);

                    // Then we apply the host rotation
                    IntPtr rotateApiNode = OctaneWrapper.CreateNode((int)OctaneConstants.NodeType.NT_TRANSFORM_VALUE);

                    // Finally we move it
                    IntPtr moveApiNode = OctaneWrapper.CreateNode((int)OctaneConstants.NodeType.NT_TRANSFORM_VALUE);

                    // These four value nodes are stored on the ProxyInfo, which overwrites any
                    // handles left from an earlier call. UpdateLiveParameters is called only once
                    // all of them are wired.
                    proxyInfo.m_RotationApiNode = OctaneWrapper.CreateNode((int)OctaneConstants.NodeType.NT_FLOAT4_CONST);
                    proxyInfo.m_ScaleApiNode = OctaneWrapper.CreateNode((int)OctaneConstants.NodeType.NT_FLOAT4_CONST);
                    proxyInfo.m_HostRotationApiNode = OctaneWrapper.CreateNode((int)OctaneConstants.NodeType.NT_FLOAT4_CONST);
                    proxyInfo.m_TranslationApiNode = OctaneWrapper.CreateNode((int)OctaneConstants.NodeType.NT_FLOAT4_CONST);

                    // This is the innermost stage: the offset value takes the proxy's rotation and
                    // scale and transforms the raw mesh.
                    OctaneWrapper.SetPinNodeByPinName(offsetApiNode, "rotation", proxyInfo.m_RotationApiNode);
                    OctaneWrapper.SetPinNodeByPinName(offsetApiNode, "scale", proxyInfo.m_ScaleApiNode);
                    OctaneWrapper.SetPinNodeByPinName(transformApiNode, "transform", offsetApiNode);
                    OctaneWrapper.SetPinNodeByPinName(transformApiNode, "geometry", proxyInfo.m_MeshApiNode);

                    // The middle stage applies the host rotation to the output of the offset
                    // stage.
                    OctaneWrapper.SetPinNodeByPinName(rotateApiNode, "rotation", proxyInfo.m_HostRotationApiNode);
                    OctaneWrapper.SetPinNodeByPinName(rotationApiNode, "transform", rotateApiNode);
                    OctaneWrapper.SetPinNodeByPinName(rotationApiNode, "geometry", transformApiNode);

                    // The outer stage moves the rotated geometry by the proxy's translation.
                    OctaneWrapper.SetPinNodeByPinName(moveApiNode, "translation", proxyInfo.m_TranslationApiNode);
                    OctaneWrapper.SetPinNodeByPinName(translationApiNode, "transform", moveApiNode);
                    OctaneWrapper.SetPinNodeByPinName(translationApiNode, "geometry", rotationApiNode);

                    // The finished chain goes into pin 0 of the proxy's scatter node, and the
                    // group receives the scatter node. m_ScatterApiNode is not created here, so it
                    // has to be set before this call.
                    OctaneWrapper.SetPinNodeByPinNumber(proxyInfo.m_ScatterApiNode, 0, translationApiNode);
                    OctaneWrapper.SetPinNodeByPinNumber(geometryGroupApiNode, currentPin, proxyInfo.m_ScatterApiNode);

                    // Values are pushed only after the whole chain is connected.
                    proxyInfo.UpdateLiveParameters();
                    currentPin += 1;
                }
            }
            
        }


        /// <summary>
        /// Clear the proxy objects (called before loading data from a saved scene)
        /// </summary>
        public static void ClearAllProxies()
        {
            // Only the dictionaries are replaced. The old ProxyInfo and Node objects are not
            // touched, and no render nodes are deleted here.
            m_Proxys = new Dictionary<ElementId, ProxyInfo>();
            m_ProxyMaterials = new Dictionary<string, Node>();
        }

        /// <summary>
        /// Resets every stored render-node handle to IntPtr.Zero and keeps all proxy settings. A
        /// later ConnectAllProxiesToGeometryGroup therefore skips each proxy until its mesh handle
        /// is set again.
        /// </summary>
        public static void ClearAllApiNodeReferences()
        {
            foreach (ProxyInfo proxyItem in m_Proxys.Values)
            {
                proxyItem.m_MeshApiNode = IntPtr.Zero;
                proxyItem.m_ScatterApiNode = IntPtr.Zero;
                proxyItem.m_HostRotationApiNode = IntPtr.Zero;
                proxyItem.m_RotationApiNode = IntPtr.Zero;
                proxyItem.m_ScaleApiNode = IntPtr.Zero;
                proxyItem.m_TranslationApiNode = IntPtr.Zero;
            }

            foreach (Node materialNode in m_ProxyMaterials.Values)
            {
                materialNode.ClearAllOctaneApiNodeReferences();
            }
        }

        /// <summary>
        /// Requires m_CurrentSelectedElementIndex to be non-null, which SetupProxyButton ensures
        /// only for a single point-located selection. Dictionary.Add throws ArgumentException if
        /// the element is already a proxy.
        /// </summary>
        public static void AddProxy()
        {
            m_Proxys.Add(m_CurrentSelectedElementIndex.m_ProxyIndex, new ProxyInfo() );
            // The proxy keeps the same ElementIndex object as the selection field.
            // SetupProxyButton later assigns a new object rather than changing this one.
            m_Proxys[m_CurrentSelectedElementIndex.m_ProxyIndex].m_ElementIndex = m_CurrentSelectedElementIndex;
        }






        /// <summary>
        /// The answer comes from the button caption, not from m_Proxys, so it is only correct after
        /// SetupProxyButton has refreshed the form for the current selection.
        /// </summary>
        public static bool ElementIsAProxy()
        {
            if (UiManager.GetSetupForm().proxyButton.Text == IS_PROXY_STRING)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Sets the form for one of four cases: nothing selected, several selected, one element
        /// without a point location, or one element that is or is not a proxy. In every case except
        /// the last, m_CurrentSelectedElementIndex is set to null.
        /// </summary>
        public static void SetupProxyButton()
        {
            ICollection<Autodesk.Revit.DB.ElementId> selectedElements = Application.thisApp.m_UiApplication.ActiveUIDocument.Selection.GetElementIds();

            // If no elements are selected, disable the panel
            if (selectedElements.Count < 1)
            {
                UiManager.GetSetupForm().proxyButton.Text = NO_ELEMENT_SELECTED_STRING;
                UiManager.GetSetupForm().proxyButton.Enabled = false;
                UiManager.GetSetupForm().copyProxyButton.Enabled = false;
                UiManager.GetSetupForm().pasteProxyButton.Enabled = false;
                m_CurrentSelectedElementIndex = null;
                return;
            }

            // If we have multiple elements selected, indicate that.
            if (selectedElements.Count > 1)
            {
                // Paste stays enabled for several elements, even with an empty clipboard.
                // PasteProxyInfo walks the whole selection and does nothing when m_ClipboardProxy
                // is null.
                UiManager.GetSetupForm().proxyButton.Text = MULTIPLE_ELEMENTS_SELECTED_STRING;
                UiManager.GetSetupForm().proxyButton.Enabled = false;
                UiManager.GetSetupForm().copyProxyButton.Enabled = false;
                UiManager.GetSetupForm().pasteProxyButton.Enabled = true;
                m_CurrentSelectedElementIndex = null;
                return;
            }

            // At this point we must have one element selected.
            UiManager.GetSetupForm().proxyButton.Enabled = true;

            // The count is exactly one at this point, so the loop body runs once.
            foreach (Autodesk.Revit.DB.ElementId elementId in selectedElements)
            {
                // Only elements with a LocationPoint count as objects. Elements located by a
                // curve, such as walls, or with no location, fall into the "Not an Object" branch.
                Autodesk.Revit.DB.Element element = HostManager.GetElement( elementId );
                bool isAnObject = false;
                if (element != null)
                {
                    Autodesk.Revit.DB.Location location = element.Location;
                    if (location != null)
                    {
                        Autodesk.Revit.DB.LocationPoint locationPoint = location as Autodesk.Revit.DB.LocationPoint;
                        if (locationPoint != null)
                        {
                            isAnObject = true;
                        }
                    }
                }
                if ( !isAnObject )
                {
                    UiManager.GetSetupForm().proxyButton.Text = ELEMENT_NOT_AN_OBJECT_STRING;
                    UiManager.GetSetupForm().proxyButton.Enabled = false;
                    UiManager.GetSetupForm().copyProxyButton.Enabled = false;
                    UiManager.GetSetupForm().pasteProxyButton.Enabled = false;
                    m_CurrentSelectedElementIndex = null;
                } else 
                { 
                    // A new ElementIndex is built on every refresh, even when the same element
                    // stays selected.
                    m_CurrentSelectedElementIndex = new ElementIndex( element.Id );
                    if (m_Proxys.ContainsKey(element.Id))
                    {
                        // Its a proxy element
                        UiManager.GetSetupForm().proxyButton.Text = IS_PROXY_STRING;
                        // For an existing proxy, the form's material combo box is refilled from
                        // that proxy.
                        m_Proxys[element.Id].FillMaterialComboBox();

                        UiManager.GetSetupForm().copyProxyButton.Enabled = true;
                        // Paste is enabled only after something has been copied, whether or not
                        // the element is already a proxy.
                        UiManager.GetSetupForm().pasteProxyButton.Enabled = m_ClipboardProxy != null;
                    }
                    else
                    {
                        UiManager.GetSetupForm().proxyButton.Text = NOT_PROXY_STRING;
                        UiManager.GetSetupForm().copyProxyButton.Enabled = false;
                        UiManager.GetSetupForm().pasteProxyButton.Enabled = m_ClipboardProxy != null;
                    }
                }
            }
        }


        /// <summary>
        /// Sets all four schema fields. The item schemas are built before the dictionary schemas
        /// that name their GUIDs as sub-schemas. Any exception is shown and swallowed, so a failure
        /// can leave some fields null for the callers that follow.
        /// </summary>
        public static void CreateSchemas()
        {
            try
            {
                // A project opened earlier in the session has already registered the schemas it
                // holds: those are looked up, and only the missing ones are built.
                m_ProxyItemSchema = m_ProxyItemSchema ?? Schema.Lookup(new Guid("A5A1FFF5-7A3A-42CF-8769-0796B05685EA"));
                m_ProxyDictionarySchema = m_ProxyDictionarySchema ?? Schema.Lookup(new Guid("D92276AB-E173-4B99-966A-2C453472C56D"));
                m_ProxyMaterialItemsSchema = m_ProxyMaterialItemsSchema ?? Schema.Lookup(new Guid("642509F2-E750-47AF-AD6A-5112391CED49"));
                m_ProxyMaterialDictionarySchema = m_ProxyMaterialDictionarySchema ?? Schema.Lookup(new Guid("C1568B48-F5A4-4A52-B8E7-4387C9A635C8"));
                if (m_ProxyItemSchema == null)
                {
                    // create a Schema object for ProxyItem - this is the actual proxy information
                    if (m_ProxyItemSchema == null)
                    {

                        // Each AddSimpleField name becomes the key by which entities of this
                        // schema are read and written. A registered schema cannot change its
                        // fields under the same GUID.
                        SchemaBuilder proxyItemSchemaBuilder = new SchemaBuilder(new Guid("A5A1FFF5-7A3A-42CF-8769-0796B05685EA"));
                        proxyItemSchemaBuilder.SetReadAccessLevel(AccessLevel.Public); // allow anyone to read the object
                        proxyItemSchemaBuilder.SetWriteAccessLevel(AccessLevel.Public); // allow anyone to modify the object
                        proxyItemSchemaBuilder.SetSchemaName("OctaneProxyItem");

                        // create the fields in the Schema
                        FieldBuilder fieldBuilder;
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_ObjFilename", typeof(string));
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_CsvFilename", typeof(string));

                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_ScaleAllAxis", typeof(bool));
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_Scale", typeof(Double));
                        // Revit extensible storage needs a unit type on every Double field, so
                        // each Double added here is followed by SetUnitType.
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_XScale", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_YScale", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_ZScale", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_XRotation", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_YRotation", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_ZRotation", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        // ElementId fields keep references to host elements inside the saved
                        // entity.
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_ElementId", typeof(ElementId));

                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_NumTransforms", typeof(int));
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_MeshElementId", typeof(ElementId));
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_NumRows", typeof(int));
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_NumCols", typeof(int));
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_FollowMeshNormals", typeof(bool));
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_RotationRandomnessX", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_RotationRandomnessY", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_RotationRandomnessZ", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_ScaleRandomness", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_ScaleRandomnessX", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_ScaleRandomnessY", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);
                        fieldBuilder = proxyItemSchemaBuilder.AddSimpleField("m_ScaleRandomnessZ", typeof(Double));
                        fieldBuilder.SetUnitType(UnitType.UT_Length);


                        m_ProxyItemSchema = proxyItemSchemaBuilder.Finish();
                    }
                }

                if (m_ProxyDictionarySchema == null)
                {
                    // create a Schema object to hold the proxy array
                    if (m_ProxyDictionarySchema == null)
                    {

                        SchemaBuilder proxyDictionarySchemaBuilder = new SchemaBuilder(new Guid("D92276AB-E173-4B99-966A-2C453472C56D"));
                        proxyDictionarySchemaBuilder.SetReadAccessLevel(AccessLevel.Public); // allow anyone to read the object
                        proxyDictionarySchemaBuilder.SetWriteAccessLevel(AccessLevel.Public); // allow anyone to modify the object
                        proxyDictionarySchemaBuilder.SetSchemaName("OctaneProxyDictionary");

                        // Entries are keyed by the running index that SaveProxiesToSceneSaveData
                        // assigns from 0; each value is an entity of the proxy item schema.
                        FieldBuilder fieldBuilder = proxyDictionarySchemaBuilder.AddMapField("OctaneProxyItems", typeof(int), typeof(Entity));
                        fieldBuilder.SetSubSchemaGUID(new Guid("A5A1FFF5-7A3A-42CF-8769-0796B05685EA"));

                        m_ProxyDictionarySchema = proxyDictionarySchemaBuilder.Finish();
                    }
                }

                // Now create the schemas for proxy materials

                if (m_ProxyMaterialItemsSchema == null)
                {
                    SchemaBuilder proxyMaterialItemsSchemaBuilder = new SchemaBuilder(new Guid("642509F2-E750-47AF-AD6A-5112391CED49"));
                    proxyMaterialItemsSchemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                    proxyMaterialItemsSchemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
                    proxyMaterialItemsSchemaBuilder.SetSchemaName("OctaneProxyMaterialNodes");

                    FieldBuilder fieldBuilder;
                    fieldBuilder = proxyMaterialItemsSchemaBuilder.AddMapField("OctaneNodes", typeof(int), typeof(Entity));
                    // This sub-schema GUID is not one of the four schemas built in this method.
                    fieldBuilder.SetSubSchemaGUID( new Guid("6199620d-ab0f-4304-ae04-0cf4765a9f03") );

                    m_ProxyMaterialItemsSchema = proxyMaterialItemsSchemaBuilder.Finish();
                }

                if (m_ProxyMaterialDictionarySchema == null)
                {

                    SchemaBuilder proxyMaterialDictionarySchemaBuilder = new SchemaBuilder(new Guid("C1568B48-F5A4-4A52-B8E7-4387C9A635C8"));
                    proxyMaterialDictionarySchemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                    proxyMaterialDictionarySchemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
                    proxyMaterialDictionarySchemaBuilder.SetSchemaName("OctaneProxyMaterialDictionary");

                    // Map values are entities of the material item schema, each of which in turn
                    // holds the node entity map.
                    FieldBuilder fieldBuilder = proxyMaterialDictionarySchemaBuilder.AddMapField("OctaneProxyMaterialItems", typeof(int), typeof(Entity));
                    fieldBuilder.SetSubSchemaGUID(new Guid("642509F2-E750-47AF-AD6A-5112391CED49"));

                    m_ProxyMaterialDictionarySchema = proxyMaterialDictionarySchemaBuilder.Finish();
                }
            }
            catch (Exception e)
            {
                UiManager.DisplayException("CreateSchemas", e);
            }



        }
        /// <summary>
        /// Replaces any list left from an earlier load with an empty one.
        /// </summary>
        private static void CreateBlankMissingGeometryList()
        {
            m_MissingGeometryWarningDisplayed = new List<string>();
        }
        /// <summary>
        /// Don't call this when the scene geometry and materials already exist
        /// </summary>
        /// <param name="viewElementId"></param>
        public static void LoadProxiesFromSceneSaveData(ElementIndex viewElementId)
        {
            // Clearing first keeps the Add calls below from colliding with earlier entries.
            // CreateSchemas must run before GetEntity can be given the schemas.
            ClearAllProxies();

            CreateSchemas();

            CreateBlankMissingGeometryList();

            // Both saved entities sit on the view element given by m_ViewIndex. If no material
            // entity is found, the method returns before any proxy is read, and
            // ApplyAllDefaultProxies does not run.
            Autodesk.Revit.DB.Element view = HostManager.GetElement(viewElementId.m_ViewIndex);
            Autodesk.Revit.DB.ExtensibleStorage.Entity entity = view.GetEntity(m_ProxyMaterialDictionarySchema);
            if (!entity.IsValid())
            {
                return;
            }
            IDictionary<int, Entity> proxyMaterialItems = entity.Get<IDictionary<int, Entity>>("OctaneProxyMaterialItems");

            foreach (Entity proxyMaterialItemEntity in proxyMaterialItems.Values)
            {
                IDictionary<int, Entity> octaneNodeItems = proxyMaterialItemEntity.Get<IDictionary<int, Entity>>("OctaneNodes");
                Node loadedMaterialNode = null;
                // The first value enumerated becomes the root. Every later one is created with
                // that root as its first argument.
                foreach (Entity nodeEntity in octaneNodeItems.Values)
                {
                    if (loadedMaterialNode == null)
                    {
                        loadedMaterialNode = Node.CreateNodeFromNodeSaveArray(null, nodeEntity);
                    }
                    else
                    {
                        Node.CreateNodeFromNodeSaveArray(loadedMaterialNode, nodeEntity);
                    }
                }
                // A tree that already has a render node is discarded and rebuilt from the render
                // node graph. The material name is re-attached as the pin name, since the rebuild
                // is given it separately.
                if (loadedMaterialNode != null)
                {
                    // recreate the octane api node
                    IntPtr octaneApiNode = loadedMaterialNode.m_OctaneApiNode;
                    // The name is read before DeleteThisAndAllChildNodes destroys the tree it
                    // comes from.
                    String materialName = loadedMaterialNode.m_PinName;
                    if (octaneApiNode != IntPtr.Zero)
                    {
                        loadedMaterialNode.DeleteThisAndAllChildNodes();

                        loadedMaterialNode = Node.CreateNodesFromOctaneApiNodes(octaneApiNode, materialName, null);
                        loadedMaterialNode.m_PinName = materialName;
                    }
                    loadedMaterialNode.m_IsProxyMaterial = true;

                    // The pin name becomes the dictionary key. Add throws ArgumentException if two
                    // saved materials share a name, and nothing here catches it.
                    m_ProxyMaterials.Add(materialName, loadedMaterialNode);
                }
                else
                {
                    // A material item with no node entities is reported and skipped; loading goes
                    // on with the next one.
                    MessageBox.Show("Error in LoadProxiesFromSceneSaveData");
                }
            }

            // The proxy entity is read from the same view as the material entity.
            entity = view.GetEntity(m_ProxyDictionarySchema);
            if (!entity.IsValid())
            {
                return;
            }
            IDictionary<int, Entity> proxyItems = entity.Get<IDictionary<int, Entity>>("OctaneProxyItems");

            foreach (Entity proxyItemEntity in proxyItems.Values)
            {
                // Get that object entity
                ProxyInfo proxyItem = new ProxyInfo();
                proxyItem.LoadFromEntity(proxyItemEntity);

                // Saved proxies whose host element no longer exists are dropped silently. Only
                // surviving ones are registered and have their mesh loaded.
                if (HostManager.GetElement(proxyItem.m_ElementIndex.m_ProxyIndex) != null)
                {
                    m_Proxys.Add(proxyItem.m_ElementIndex.m_ProxyIndex, proxyItem);

                    m_Proxys[proxyItem.m_ElementIndex.m_ProxyIndex].LoadObj();
                }

            }

            // Pruning waits until both sets are loaded, because a material counts as used only
            // through a proxy's mesh name.
            DeleteUnusedMaterials();
            DeleteUnusedProxies();

            m_MissingGeometryWarningDisplayed = null;

            // Family defaults come last and are applied only to family instances that were not
            // restored as proxies above.
            ApplyAllDefaultProxies();
        }

        /// <summary>
        /// Save the proxies and proxy materials to the scene save data
        /// </summary>
        public static void SaveProxiesToSceneSaveData(ElementIndex viewElementId)
        {
            // Pruning first keeps unused materials and proxies out of the saved data.
            DeleteUnusedMaterials();
            DeleteUnusedProxies();

            CreateSchemas();

            // Now save the proxy materials   
            IDictionary<int, Entity> proxyMaterialItems = new Dictionary<int, Entity>();

            Entity proxyMaterialItem = new Entity(m_ProxyMaterialItemsSchema);

            // Keys are consecutive indexes from 0 in dictionary enumeration order. The material
            // name is not stored as a key; it travels inside the node data as the pin name, which
            // loading reads back.
            int matertialItemIndex = 0;
            foreach (Node proxyNode in m_ProxyMaterials.Values)
            {
                // Assign all node references for saving.
                proxyNode.AssignNodeReferences();

                IDictionary<int, Entity> materialOctaneNodeItemDictionary = new Dictionary<int, Entity>();
                proxyNode.CreateNodeSaveArray(materialOctaneNodeItemDictionary);

                proxyMaterialItem = new Entity(m_ProxyMaterialItemsSchema);
                proxyMaterialItem.Set<IDictionary<int, Entity>>("OctaneNodes", materialOctaneNodeItemDictionary);
                proxyMaterialItems.Add(matertialItemIndex++, proxyMaterialItem);
            }

            Entity proxyMaterialDictionary = new Entity(m_ProxyMaterialDictionarySchema);
            proxyMaterialDictionary.Set<IDictionary<int, Entity>>("OctaneProxyMaterialItems", proxyMaterialItems);

            Autodesk.Revit.DB.Element view = HostManager.GetElement( viewElementId.m_ViewIndex );
            // SetEntity replaces any earlier entity of the same schema on the view, so each save
            // overwrites the last one. The material and proxy entities use different schemas and
            // sit side by side on the same element.
            view.SetEntity(proxyMaterialDictionary);


            // Now save the proxy transforms
            IDictionary<int, Entity> proxyItems = new Dictionary<int, Entity>();

            Entity proxyItem;

            int proxyItemIndex = 0;
            foreach (ProxyInfo proxyInfo in m_Proxys.Values)
            {
                // Each ProxyInfo builds its own item entity.
                proxyItem = proxyInfo.CreateNodeSaveArray();

                // Finally, transfer the proxy item dictionary to the view
                proxyItems.Add(proxyItemIndex++, proxyItem);

            }
            
            Entity proxyArray = new Entity(m_ProxyDictionarySchema);
            proxyArray.Set<IDictionary<int, Entity>>("OctaneProxyItems", proxyItems);
            view.SetEntity(proxyArray);
        }

        /// <summary>
        /// A linear search through the material trees' root nodes.
        /// </summary>
        public static bool NodeIsAMaterial( Node node )
        {
            return m_ProxyMaterials.ContainsValue( node );
        }
        /// <summary>
        /// Swaps newNode in under the key whose tree is oldNode, then rewires the render mesh pins,
        /// using newNode's pin name rather than the key. It stops at the first match and reports an
        /// internal error if there is none.
        /// </summary>
        public static void ReplaceNode( Node oldNode, Node newNode )
        {
            foreach (string materialName in m_ProxyMaterials.Keys)
            {
                // Returning right after the assignment matters: writing through the indexer while
                // enumerating Keys can invalidate the enumerator for the next step.
                if (m_ProxyMaterials[materialName] == oldNode)
                {
                    m_ProxyMaterials[materialName] = newNode;
                    ReplaceOctaneApiNode(newNode.m_PinName, newNode);
                    return;
                }
            }
            MessageBox.Show("Internal Error - node not found in ReplaceNode.");
        }

        /// <summary>
        /// Reloads the mesh of every registered proxy, with a fresh warning list that is dropped
        /// again afterwards.
        /// </summary>
        public static void LoadAllProxies()
        {
            CreateBlankMissingGeometryList();

            DeleteUnusedProxies();

            foreach (ProxyInfo proxyInfo in m_Proxys.Values)
            {
                proxyInfo.LoadObj();
            }

            m_MissingGeometryWarningDisplayed = null;
        }

        /// <summary>
        /// A material name is the mesh name, one separator character, then the slot name. For mesh
        /// "chair" (5 characters) and material "chair.seat", Substring(6) gives "seat". The mesh
        /// name comes from the selected element, so a proxy must be selected; otherwise the lookup
        /// throws.
        /// </summary>
        public static void ReplaceOctaneApiNode(String materialName, Node newNode)
        {
            String meshName = m_Proxys[m_CurrentSelectedElementIndex.m_ProxyIndex].GetObjMeshName();
            String slotName = materialName.Substring(meshName.Length + 1);

            // We have to go through all of the proxies in case more than one proxy uses this geometry
            foreach (ProxyInfo proxyInfo in m_Proxys.Values)
            {
                if (proxyInfo.m_MeshApiNode != IntPtr.Zero)
                    if (proxyInfo.GetObjMeshName() == meshName)
                    {
                        // Pins are matched by name against the slot. Every proxy sharing this mesh
                        // has each matching pin pointed at the new material, and the change
                        // manager is updated after each pin is set.
                        for (int j = 0; j < OctaneWrapper.GetPinCount(proxyInfo.m_MeshApiNode); j++)
                        {
                            String pinName = OctaneWrapper.GetPinName(proxyInfo.m_MeshApiNode, j);
                            if (pinName == slotName)
                            {
                                OctaneWrapper.SetPinNodeByPinNumber(proxyInfo.m_MeshApiNode, j, newNode.m_OctaneApiNode);
                                RenderManager.UpdateChangeManager(false);
                            }
                        }
                    }
            }

        }

        /// <summary>
        /// A missing name is reported in a message box, not thrown, and the dictionary is left
        /// unchanged.
        /// </summary>
        public static void DeleteMaterialNode(String materialName)
        {
            if (!m_ProxyMaterials.ContainsKey(materialName))
            {
                MessageBox.Show("Error deleting proxy material - material not found.");
                return;
            }

            m_ProxyMaterials.Remove(materialName);
        }

        /// <summary>
        /// The indexer adds a new entry or overwrites an existing one, so unlike Add it never
        /// throws on a duplicate name.
        /// </summary>
        public static void AppendMaterialNode(Node newMaterialNode, String materialName)
        {
            m_ProxyMaterials[materialName] = newMaterialNode;
            m_ProxyMaterials[materialName].m_IsProxyMaterial = true;
        }


        /// <summary>
        /// Replaces a registered material's tree with one read from an XML file, then registers the
        /// result under the same name. It returns the new root, or null on a missing name, a failed
        /// load or any exception, each of which is caught and shown.
        /// </summary>
        public static Node LoadNodesFromMaterialFile(String materialName, String fileName = null)
        {
            try
            {

                // If materialName is not null, we have to delete the underlying Octane node and all of it's children.
                Node materialNode = null;
                if (materialName != null)
                {
                    // The indexer throws KeyNotFoundException for an unregistered name; the catch
                    // below turns that into a message box.
                    materialNode = m_ProxyMaterials[materialName];
                }
                else
                {
                    MessageBox.Show("Error in LoadNodesFromMaterialFile - no material name provided");
                    return null;
                }

                String materialFilePath = "";
                if (fileName != null)
                {
                    // The caller wants to load from a specific file
                    materialFilePath = fileName;
                }
                else
                {
                    // Standard behavior - just load from the user's defaults directory
                    String defaultsPath = Environment.GetFolderPath(UiManager.GetConfiguration().GetConfigurationPath());

                    // The default path is the configured special folder, then "OctaneRender for
                    // Revit\Defaults", then the cleansed material name plus ".xml".
                    defaultsPath += "\\OctaneRender for Revit\\Defaults";

                    // Just assume that the material file exists in the defaults directory
                    materialFilePath = Node.CleanseFileName( materialName );
                    materialFilePath = defaultsPath + "\\" + materialFilePath;
                    materialFilePath += ".xml";
                }

                // Here we replace (in the proxy material tree) the MaterialName node with all of its children, and replace it
                // with the MaterialName node loaded from the xml file.
                if (materialName != null && materialNode != null)
                {
                    
                    // The old entry is removed before the file is read, so when the load returns
                    // null the name is left with no material registered.
                    DeleteMaterialNode(materialName);
                }
                              

                Node nodeLoadedFromXml = Node.LoadNodeTreeFromXmlFile(materialFilePath);
                if (nodeLoadedFromXml == null)
                {
                    return null;
                }

                // Recreate the nodes from the Octane API node
                IntPtr octaneApiNode = nodeLoadedFromXml.m_OctaneApiNode;
                // This uses the same rebuild-from-render-node step as
                // LoadProxiesFromSceneSaveData, and restores the pin name the same way.
                if (octaneApiNode != IntPtr.Zero)
                {
                    nodeLoadedFromXml.DeleteThisAndAllChildNodes();
                    
                    nodeLoadedFromXml = Node.CreateNodesFromOctaneApiNodes(octaneApiNode, materialName, null);
                    nodeLoadedFromXml.m_PinName = materialName;
                }

                // Now append the loaded node the the dictionary (thus set up the proxy material link)
                AppendMaterialNode( nodeLoadedFromXml, materialName );

                return nodeLoadedFromXml;
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception in LoadNodesFromMaterialFile : " + e.ToString());
            }
            return null;
        }

        public static void DeleteUnusedProxies()
        {
        }

        /// <summary>
        /// Mark and sweep: every material is cleared, then each material whose pin name starts with
        /// some proxy's mesh name and is longer than it is marked, then the unmarked ones are
        /// removed. With mesh "chair", "chair.seat" is kept, while "chair" alone (equal length) and
        /// "table.top" are removed.
        /// </summary>
        public static void DeleteUnusedMaterials()
        {


            // once through, resetting the count
            foreach (Node node in m_ProxyMaterials.Values)
            {
                node.m_NodeReferenceNumber = 0;
            }

            // again through, adding the count
            foreach (ProxyInfo proxyInfo in m_Proxys.Values)
            {
                
                String objMeshName = proxyInfo.GetObjMeshName();
                foreach (Node node in m_ProxyMaterials.Values)
                {
                    if (node.m_PinName.Length > objMeshName.Length)
                    {
                        // Only a prefix is compared, so "chairs.x" would also be kept for mesh
                        // "chair".
                        String checkName = node.m_PinName.Substring(0, objMeshName.Length);
                        if (checkName == objMeshName)
                        {
                            node.m_NodeReferenceNumber = 1;
                        }
                    }
                }
            }

            // final sweep, remove any with zero's
            List<String> deleteList = new List<string>();
            foreach (Node node in m_ProxyMaterials.Values)
            {
                if (node.m_NodeReferenceNumber == 0)
                {
                    deleteList.Add(node.m_PinName);
                }
            }
            foreach (String key in deleteList)
            {
                // Removal looks entries up by m_PinName, so it relies on each key matching its
                // node's pin name, as the loading paths above arrange.
                m_ProxyMaterials.Remove(key);
            }
        }

        /// <summary>
        /// Returns the first material root whose render node equals apiNode, or null if none does.
        /// </summary>
        public static Node FindMaterialNodeByApiNode( IntPtr apiNode )
        {
            foreach (Node node in m_ProxyMaterials.Values)
                if (node.m_OctaneApiNode.Equals(apiNode) )
                    return node;
            return null;
        }

        /// <summary>
        /// The clipboard holds a reference to the live source ProxyInfo, not a copy. Any edit made
        /// to the source before pasting is what gets pasted.
        /// </summary>
        private static ProxyInfo m_ClipboardProxy = null;
        public static void ClearProxyClipbord()
        {
            m_ClipboardProxy = null;
        }

        public static void CopyProxyInfo()
        {
            // Needs a single proxy selection; a null m_CurrentSelectedElementIndex would throw
            // here.
            if (m_Proxys.ContainsKey(m_CurrentSelectedElementIndex.m_ProxyIndex))
            {
                m_ClipboardProxy = m_Proxys[m_CurrentSelectedElementIndex.m_ProxyIndex];
                // Refreshing the form is what enables the paste button now that the clipboard is
                // filled.
                SetupProxyButton();
            }
            else
            {
                MessageBox.Show("Unable to find proxy info for the scene element.");
            }
        }
        /// <summary>
        /// Applies the clipboard settings to every selected point-located element, creating a
        /// ProxyInfo where needed. Fields not copied below, such as the CSV file name and the
        /// randomness settings, keep their existing or default values on each target.
        /// </summary>
        public static void PasteProxyInfo()
        {

            ICollection<Autodesk.Revit.DB.ElementId> selectedElements = Application.thisApp.m_UiApplication.ActiveUIDocument.Selection.GetElementIds();
            if (selectedElements.Count > 0 && m_ClipboardProxy != null)
            {
                foreach (Autodesk.Revit.DB.ElementId elementId in selectedElements)
                {
                    Autodesk.Revit.DB.Element element = HostManager.GetElement(elementId);
                    if (element != null)
                    {
                        Autodesk.Revit.DB.Location location = element.Location;
                        if (location != null)
                        {
                            Autodesk.Revit.DB.LocationPoint locationPoint = location as Autodesk.Revit.DB.LocationPoint;
                            if (locationPoint != null)
                            {
                                if (!m_Proxys.ContainsKey(elementId))
                                {
                                    m_Proxys.Add(elementId, new ProxyInfo());
                                }
                                m_Proxys[elementId].m_ObjFilename = m_ClipboardProxy.m_ObjFilename;
                                // SetIsOrbx is called only after the target's m_ObjFilename has
                                // been set.
                                m_Proxys[elementId].SetIsOrbx();
                                m_Proxys[elementId].m_ScaleAllAxis = m_ClipboardProxy.m_ScaleAllAxis;
                                m_Proxys[elementId].m_Scale = m_ClipboardProxy.m_Scale;
                                m_Proxys[elementId].m_XScale = m_ClipboardProxy.m_XScale;
                                m_Proxys[elementId].m_YScale = m_ClipboardProxy.m_YScale;
                                m_Proxys[elementId].m_ZScale = m_ClipboardProxy.m_ZScale;
                                m_Proxys[elementId].m_XRotation = m_ClipboardProxy.m_XRotation;
                                m_Proxys[elementId].m_YRotation = m_ClipboardProxy.m_YRotation;
                                m_Proxys[elementId].m_ZRotation = m_ClipboardProxy.m_ZRotation;
                                // Each target gets its own ElementIndex rather than sharing the
                                // source's.
                                m_Proxys[elementId].m_ElementIndex = new ElementIndex(elementId);
                                m_Proxys[elementId].m_OctaneScale = m_ClipboardProxy.m_OctaneScale;
                            }
                        }
                    }
                }
            }
            // The form is refreshed even when nothing was pasted.
            SetupProxyButton();
            // The render graph is not rebuilt here, so an open viewport keeps the old proxies
            // until the scene is refreshed.
            if (UiManager.IsViewportOpen())
            {
                MessageBox.Show("You will need to refresh the scene in order to view this change");
            }
        }
        /// <summary>
        /// Copies the selected proxy to the clipboard, then gives every other family instance whose
        /// Element.Name matches the same settings that PasteProxyInfo would. Matching is by name
        /// alone, not by family or type id.
        /// </summary>
        public static void ReplicateProxyInfo()
        {
            if (m_Proxys.ContainsKey(m_CurrentSelectedElementIndex.m_ProxyIndex))
            {
                m_ClipboardProxy = m_Proxys[m_CurrentSelectedElementIndex.m_ProxyIndex];
                SetupProxyButton();
            }
            else
            {
                MessageBox.Show("Unable to find proxy info for the scene element.");
                return;
            }

            Autodesk.Revit.DB.Element currentElement = HostManager.GetElement(m_CurrentSelectedElementIndex.m_ProxyIndex);
            Autodesk.Revit.DB.FilteredElementCollector collector = null;

            collector = new Autodesk.Revit.DB.FilteredElementCollector(HostManager.GetCurrentDocument());

            collector.OfClass(typeof(Autodesk.Revit.DB.FamilyInstance));

            foreach (Autodesk.Revit.DB.Element element in collector)
            {
                Autodesk.Revit.DB.FamilyInstance familyInstance = element as Autodesk.Revit.DB.FamilyInstance;
                if (familyInstance != null)
                {
                    // Skipping the source's own id leaves its settings untouched.
                    if (currentElement.Id != element.Id && currentElement.Name == element.Name)
                    {
                        if (!m_Proxys.ContainsKey(element.Id))
                        {
                            m_Proxys.Add(element.Id, new ProxyInfo());
                        }
                        // currentElement comes from m_ProxyIndex, so m_Proxys[currentElement.Id]
                        // is the proxy already checked above.
                        m_Proxys[element.Id].m_ObjFilename = m_Proxys[currentElement.Id].m_ObjFilename;
                        m_Proxys[element.Id].SetIsOrbx();
                        m_Proxys[element.Id].m_ScaleAllAxis = m_Proxys[currentElement.Id].m_ScaleAllAxis;
                        m_Proxys[element.Id].m_Scale = m_Proxys[currentElement.Id].m_Scale;
                        m_Proxys[element.Id].m_XScale = m_Proxys[currentElement.Id].m_XScale;
                        m_Proxys[element.Id].m_YScale = m_Proxys[currentElement.Id].m_YScale;
                        m_Proxys[element.Id].m_ZScale = m_Proxys[currentElement.Id].m_ZScale;
                        m_Proxys[element.Id].m_XRotation = m_Proxys[currentElement.Id].m_XRotation;
                        m_Proxys[element.Id].m_YRotation = m_Proxys[currentElement.Id].m_YRotation;
                        m_Proxys[element.Id].m_ZRotation = m_Proxys[currentElement.Id].m_ZRotation;
                        m_Proxys[element.Id].m_ElementIndex = new ElementIndex(element.Id);
                        m_Proxys[element.Id].m_OctaneScale = m_Proxys[currentElement.Id].m_OctaneScale;
                    }
                }
            }
            if (UiManager.IsViewportOpen())
            {
                MessageBox.Show("You will need to refresh the scene in order to view this change");
            }
        }

        /// <summary>
        /// For each family instance that is not yet a proxy but whose family has a stored proxy
        /// default, adds an empty ProxyInfo and then calls LoadProxyFromFamilyDefault with that id.
        /// An exception is shown and ends the loop, and entries already added stay in place.
        /// </summary>
        public static void ApplyAllDefaultProxies()
        {
            try
            {
                Autodesk.Revit.DB.FilteredElementCollector collector = null;

                collector = new Autodesk.Revit.DB.FilteredElementCollector(HostManager.GetCurrentDocument());

                collector.OfClass(typeof(Autodesk.Revit.DB.FamilyInstance));

                foreach (Autodesk.Revit.DB.Element element in collector)
                {
                    Autodesk.Revit.DB.FamilyInstance familyInstance = element as Autodesk.Revit.DB.FamilyInstance;
                    if (familyInstance != null)
                    {
                        if (!m_Proxys.ContainsKey(element.Id))
                        {
                            if (ProxyForm.FamilyHasProxyDefault(element.Id))
                            {
                                m_Proxys.Add(element.Id, new ProxyInfo());
                                ProxyForm.LoadProxyFromFamilyDefault(element.Id);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                UiManager.DisplayException("ApplyAllDefaultProxies", e);
            }
        }
    }
}
