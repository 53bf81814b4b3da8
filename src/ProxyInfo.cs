using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// One geometry proxy: a point-placed element whose own geometry is replaced in the render by a
    /// mesh file (.obj or .orbx), rotated and scaled about the file's origin and then placed at the
    /// element's location and rotation.
    /// </summary>
    class ProxyInfo
    {
        public ElementIndex m_ElementIndex = null;

        // Renderer handles. The mesh and scatter nodes are made by LoadObj; the four value nodes
        // are made by ProxyManager.ConnectAllProxiesToGeometryGroup and filled by UpdateLiveParameters.
        public IntPtr m_MeshApiNode = IntPtr.Zero;
        public IntPtr m_ScatterApiNode = IntPtr.Zero;
        public IntPtr m_RotationApiNode = IntPtr.Zero;
        public IntPtr m_ScaleApiNode = IntPtr.Zero;
        public IntPtr m_HostRotationApiNode = IntPtr.Zero;
        public IntPtr m_TranslationApiNode = IntPtr.Zero;

        // The settings, named as the fields of the stored OctaneProxyItem schema
        // (ProxyManager.CreateSchemas). Rotations are in degrees about the mesh's own axes.
        public string m_ObjFilename = "";
        public string m_CsvFilename = "";
        public bool m_ScaleAllAxis = true;
        public double m_Scale = 1;
        public double m_XScale = 1;
        public double m_YScale = 1;
        public double m_ZScale = 1;
        public double m_XRotation = 0;
        public double m_YRotation = 0;
        public double m_ZRotation = 0;
        public int m_OctaneScale = 4;
        public int m_NumTransforms = 1;
        public ElementId m_MeshElementId = ElementId.InvalidElementId;
        public int m_NumRows = 1;
        public int m_NumCols = 1;
        public bool m_FollowMeshNormals = false;
        public double m_RotationRandomnessX = 0;
        public double m_RotationRandomnessY = 0;
        public double m_RotationRandomnessZ = 0;
        public double m_ScaleRandomness = 0;
        public double m_ScaleRandomnessX = 0;
        public double m_ScaleRandomnessY = 0;
        public double m_ScaleRandomnessZ = 0;

        private bool m_IsOrbx = false;

        /// <summary>
        /// The slot material names are the mesh name, this separator, then the slot (pin) name.
        /// </summary>
        public const string MATERIAL_SEPARATOR = "_";

        /// <summary>
        /// The renderer loads the mesh converted to metres (m_OctaneScale names the file's unit),
        /// while the scene is built in millimetres (HostManager.ConvertFeetToMillimetres).
        /// </summary>
        const double MetresToSceneUnits = 1000.0;

        public void SetIsOrbx()
        {
            m_IsOrbx = m_ObjFilename != null && m_ObjFilename.EndsWith(".orbx", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The file name without folder and extension, e.g. "chair" for ...\chair.obj. It prefixes
        /// the names of the proxy's slot materials.
        /// </summary>
        public string GetObjMeshName()
        {
            if (string.IsNullOrEmpty(m_ObjFilename))
                return "";
            return Path.GetFileNameWithoutExtension(m_ObjFilename.Replace('\\', '/'));
        }

        /// <summary>
        /// Has the renderer load the mesh file into m_MeshApiNode, gives each material slot its
        /// proxy material (an existing one of the same name, else the one the file brought, else a
        /// new diffuse material), and creates the scatter node with one identity transform.
        /// </summary>
        public void LoadObj()
        {
            m_MeshApiNode = IntPtr.Zero;
            m_ScatterApiNode = IntPtr.Zero;

            if (!File.Exists(m_ObjFilename))
            {
                ShowMissingGeometryWarning("Unable to find the proxy geometry file " + m_ObjFilename);
                return;
            }

            IntPtr meshApiNode = m_IsOrbx ? OctaneWrapper.LoadNodeFromFile(m_ObjFilename) : OctaneWrapper.LoadObjMesh(m_ObjFilename, m_OctaneScale);
            if (meshApiNode == IntPtr.Zero)
            {
                ShowMissingGeometryWarning("Unable to load the proxy geometry file " + m_ObjFilename);
                return;
            }

            String meshName = GetObjMeshName();
            for (int j = 0; j < OctaneWrapper.GetPinCount(meshApiNode); j++)
            {
                String materialName = meshName + MATERIAL_SEPARATOR + OctaneWrapper.GetPinName(meshApiNode, j);
                Node materialNode;
                if (ProxyManager.m_ProxyMaterials.TryGetValue(materialName, out materialNode))
                {
                    // Another proxy of this mesh, or the saved scene, has the material already.
                    if (materialNode.m_OctaneApiNode == IntPtr.Zero)
                        materialNode.CreateOctaneApiNodesForAllPins();
                }
                else
                {
                    IntPtr materialApiNode = OctaneWrapper.GetPinNode(meshApiNode, j);
                    if (materialApiNode == IntPtr.Zero)
                        materialApiNode = OctaneWrapper.CreateNode((int)NodeType.NT_DIFFUSE_MAT);
                    materialNode = Node.CreateNodesFromOctaneApiNodes(materialApiNode, materialName, null);
                    ProxyManager.AppendMaterialNode(materialNode, materialName);
                }
                OctaneWrapper.SetPinNodeByPinNumber(meshApiNode, j, materialNode.m_OctaneApiNode);
            }
            m_MeshApiNode = meshApiNode;

            // One instance: a 3x4 row-major identity matrix. The placement is done by the transform
            // chain ConnectAllProxiesToGeometryGroup puts in front of it.
            float[] identity = new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0 };
            m_ScatterApiNode = OctaneWrapper.CreateNode((int)OctaneNodeType.NODETYPE_GEOMETRY_SCATTER);
            OctaneWrapper.SetFloatArrayParam(m_ScatterApiNode, (uint)0, ref identity[0], (uint)identity.Length);
        }

        /// <summary>
        /// During a load (the list exists) each message is shown once; otherwise it is always shown.
        /// </summary>
        private void ShowMissingGeometryWarning(string message)
        {
            List<string> displayed = ProxyManager.m_MissingGeometryWarningDisplayed;
            if (displayed != null)
            {
                if (displayed.Contains(message))
                    return;
                displayed.Add(message);
            }
            MessageBox.Show(message, "Geometry Proxy");
        }

        /// <summary>
        /// Writes the settings and the element's current placement into the value nodes of the
        /// proxy's transform chain. Does nothing while the proxy is not connected to a render.
        /// </summary>
        public void UpdateLiveParameters()
        {
            if (m_RotationApiNode == IntPtr.Zero || m_ScaleApiNode == IntPtr.Zero || m_HostRotationApiNode == IntPtr.Zero || m_TranslationApiNode == IntPtr.Zero)
                return;

            OctaneWrapper.SetFloat4Param(m_RotationApiNode, 0, new Float4((float)m_XRotation, (float)m_YRotation, (float)m_ZRotation, 0));
            double xScale = m_ScaleAllAxis ? m_Scale : m_XScale;
            double yScale = m_ScaleAllAxis ? m_Scale : m_YScale;
            double zScale = m_ScaleAllAxis ? m_Scale : m_ZScale;
            OctaneWrapper.SetFloat4Param(m_ScaleApiNode, 0, new Float4((float)(xScale * MetresToSceneUnits), (float)(yScale * MetresToSceneUnits), (float)(zScale * MetresToSceneUnits), 0));

            Element element = m_ElementIndex == null ? null : HostManager.GetElement(m_ElementIndex.m_ProxyIndex);
            LocationPoint locationPoint = element == null ? null : element.Location as LocationPoint;
            if (locationPoint == null)
                return;

            // The host turns the element about its Z (up) axis, counter-clockwise seen from above;
            // with the axes swapped (ConvertAxis) that is a turn about the renderer's Y axis the
            // other way round.
            OctaneWrapper.SetFloat4Param(m_HostRotationApiNode, 0, new Float4(0, (float)(-locationPoint.Rotation * 180.0 / Math.PI), 0, 0));
            ApiVector translation = HostManager.ConvertAxis(
                HostManager.ConvertFeetToMillimetres(locationPoint.Point.X),
                HostManager.ConvertFeetToMillimetres(locationPoint.Point.Y),
                HostManager.ConvertFeetToMillimetres(locationPoint.Point.Z));
            OctaneWrapper.SetFloat4Param(m_TranslationApiNode, 0, new Float4(translation.x, translation.y, translation.z, 0));
        }

        /// <summary>
        /// Lists this proxy's slot materials in the selection materials combo. Selecting the first
        /// one shows it in the material tree (SetupForm.comboBoxSelectionMaterials_SelectedIndexChanged).
        /// </summary>
        public void FillMaterialComboBox()
        {
            // A proxy made by paste, replicate or a family default gets its mesh (and so its slot
            // materials) the first time it is shown.
            if (m_MeshApiNode == IntPtr.Zero && File.Exists(m_ObjFilename))
                LoadObj();

            ComboBox comboBox = UiManager.GetSetupForm().selectionMaterialsComboBox;
            comboBox.Items.Clear();
            String prefix = GetObjMeshName() + MATERIAL_SEPARATOR;
            foreach (String materialName in ProxyManager.m_ProxyMaterials.Keys)
            {
                if (materialName.Length > prefix.Length && materialName.StartsWith(prefix))
                    comboBox.Items.Add(new HostManager.UserData(materialName, m_ElementIndex));
            }
            if (comboBox.Items.Count > 0)
                comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows the slot material chosen in the selection materials combo in the material tree.
        /// </summary>
        public void FillMaterialTree()
        {
            SetupForm setupForm = UiManager.GetSetupForm();
            if (setupForm.selectionMaterialsComboBox.SelectedItem == null)
                return;
            Node materialNode;
            if (!ProxyManager.m_ProxyMaterials.TryGetValue(setupForm.selectionMaterialsComboBox.SelectedItem.ToString(), out materialNode))
                return;
            if (materialNode.m_OctaneApiNode == IntPtr.Zero)
                materialNode.CreateOctaneApiNodesForAllPins();
            materialNode.FillTreeView(setupForm.materialTreeView);
            Node.ClearNodeEditControls(setupForm.groupBoxMaterials);
        }

        /// <summary>
        /// Reads an entity of ProxyManager.m_ProxyItemSchema. Lengths use the display unit Node uses.
        /// </summary>
        public void LoadFromEntity(Entity entity)
        {
            m_ObjFilename = entity.Get<string>("m_ObjFilename");
            m_CsvFilename = entity.Get<string>("m_CsvFilename");
            m_ScaleAllAxis = entity.Get<bool>("m_ScaleAllAxis");
            m_Scale = GetLength(entity, "m_Scale");
            m_XScale = GetLength(entity, "m_XScale");
            m_YScale = GetLength(entity, "m_YScale");
            m_ZScale = GetLength(entity, "m_ZScale");
            m_XRotation = GetLength(entity, "m_XRotation");
            m_YRotation = GetLength(entity, "m_YRotation");
            m_ZRotation = GetLength(entity, "m_ZRotation");
            m_ElementIndex = new ElementIndex(entity.Get<ElementId>("m_ElementId"));
            m_NumTransforms = entity.Get<int>("m_NumTransforms");
            m_MeshElementId = entity.Get<ElementId>("m_MeshElementId");
            m_NumRows = entity.Get<int>("m_NumRows");
            m_NumCols = entity.Get<int>("m_NumCols");
            m_FollowMeshNormals = entity.Get<bool>("m_FollowMeshNormals");
            m_RotationRandomnessX = GetLength(entity, "m_RotationRandomnessX");
            m_RotationRandomnessY = GetLength(entity, "m_RotationRandomnessY");
            m_RotationRandomnessZ = GetLength(entity, "m_RotationRandomnessZ");
            m_ScaleRandomness = GetLength(entity, "m_ScaleRandomness");
            m_ScaleRandomnessX = GetLength(entity, "m_ScaleRandomnessX");
            m_ScaleRandomnessY = GetLength(entity, "m_ScaleRandomnessY");
            m_ScaleRandomnessZ = GetLength(entity, "m_ScaleRandomnessZ");
            SetIsOrbx();
        }

        /// <summary>
        /// The counterpart of LoadFromEntity. The schema has no field for the scale unit, so a
        /// loaded proxy gets the default one.
        /// </summary>
        public Entity CreateNodeSaveArray()
        {
            Entity entity = new Entity(ProxyManager.m_ProxyItemSchema);
            entity.Set<string>("m_ObjFilename", m_ObjFilename);
            entity.Set<string>("m_CsvFilename", m_CsvFilename);
            entity.Set<bool>("m_ScaleAllAxis", m_ScaleAllAxis);
            SetLength(entity, "m_Scale", m_Scale);
            SetLength(entity, "m_XScale", m_XScale);
            SetLength(entity, "m_YScale", m_YScale);
            SetLength(entity, "m_ZScale", m_ZScale);
            SetLength(entity, "m_XRotation", m_XRotation);
            SetLength(entity, "m_YRotation", m_YRotation);
            SetLength(entity, "m_ZRotation", m_ZRotation);
            entity.Set<ElementId>("m_ElementId", m_ElementIndex.m_ProxyIndex);
            entity.Set<int>("m_NumTransforms", m_NumTransforms);
            entity.Set<ElementId>("m_MeshElementId", m_MeshElementId);
            entity.Set<int>("m_NumRows", m_NumRows);
            entity.Set<int>("m_NumCols", m_NumCols);
            entity.Set<bool>("m_FollowMeshNormals", m_FollowMeshNormals);
            SetLength(entity, "m_RotationRandomnessX", m_RotationRandomnessX);
            SetLength(entity, "m_RotationRandomnessY", m_RotationRandomnessY);
            SetLength(entity, "m_RotationRandomnessZ", m_RotationRandomnessZ);
            SetLength(entity, "m_ScaleRandomness", m_ScaleRandomness);
            SetLength(entity, "m_ScaleRandomnessX", m_ScaleRandomnessX);
            SetLength(entity, "m_ScaleRandomnessY", m_ScaleRandomnessY);
            SetLength(entity, "m_ScaleRandomnessZ", m_ScaleRandomnessZ);
            return entity;
        }

        private static double GetLength(Entity entity, string fieldName)
        {
            return entity.Get<double>(fieldName, DisplayUnitType.DUT_DECIMAL_INCHES);
        }

        private static void SetLength(Entity entity, string fieldName, double value)
        {
            entity.Set<double>(fieldName, value, DisplayUnitType.DUT_DECIMAL_INCHES);
        }
    }
}
