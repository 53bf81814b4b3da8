/*
 * Converts Revit geometry into Octane scene data. ExtractSceneGeometry hands the active view to a
 * Revit CustomExporter driven by a MyExportContext and evaluates the mesh node that context
 * builds. ConnectMaterials needs that to have run: it attaches a new geometry group to the render
 * target and plugs the mesh, its material pins and all proxies into it. Separately,
 * ExtractMaterialList switches the shared mode flags to material-only and walks one element
 * through ProcessElement, which recurses through links, groups and geometry instances down to
 * ProcessMesh and ProcessSolid. Those two resolve each mesh's or face's material, with fallbacks,
 * and either write triangles, indices, normals and UVs into m_CurrentGeometryHolder or only count
 * triangles or collect materials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace OctaneRenderPlugin {
    internal class OctaneMeshLoader {
        /// <summary>
        /// Deduplicating index map for triangle corners: each distinct point gets the next 0-based
        /// index in first-seen order, so a mesh or face writes each shared corner only once.
        /// </summary>
        private class VertexLookupInt : Dictionary<PointInt, int> {
            public VertexLookupInt()
                : base(new PointIntEqualityComparer()) {
            }

            /// <summary>
            /// Returns the stored index for a point already seen, otherwise assigns Count, which is
            /// its insertion position. Adding points A, B, A returns 0, 1, 0 and leaves Count at 2.
            /// The callers rely on this numbering matching the order in which the keys are later
            /// enumerated when m_Vertices is written.
            /// </summary>
            public int AddVertex(PointInt p) {
                if (ContainsKey(p)) return this[p];
                return this[p] = Count;
            }

            /// <summary>
            /// Equality is delegated to PointInt.CompareTo returning 0. The hash is built from the
            /// text of X, Y and Z joined by commas, so points with identical coordinates always
            /// hash alike.
            /// </summary>
            private class PointIntEqualityComparer : IEqualityComparer<PointInt> {
                public bool Equals(PointInt p, PointInt q) {
                    return (0 == p.CompareTo(q));
                }

                public int GetHashCode(PointInt p) {
                    return (p.X.ToString() + "," + p.Y.ToString() + "," + p.Z.ToString()).GetHashCode();
                }
            }
        }

        /// <summary>
        /// Holder that ProcessMesh and ProcessSolid write into; ExtractMaterialList points it at
        /// m_MainSceneGeometryHolder before walking.
        /// </summary>
        public GeometryHolder m_CurrentGeometryHolder;

        /// <summary>
        /// Set true on both the failure exit and the success exit of ExtractSceneGeometry, so
        /// whoever waits on the load can tell that it has ended.
        /// </summary>
        public bool m_ThreadFinished = false;
        /// <summary>
        /// Progress marker: 1 while the exporter runs, 2 once the export call has returned.
        /// </summary>
        public int m_LoadStage = 0;
        /// <summary>
        /// Counts elements whose geometry was obtained and transformed, not every element visited.
        /// </summary>
        public int m_NumElements = 0;
        private int m_NumMeshes = 0;
        private int m_NumSolids = 0;
        /// <summary>
        /// Once set, the loops in ProcessElement stop at their next check, and ConnectMaterials
        /// returns without building any nodes.
        /// </summary>
        public bool m_AbortLoad = false;

        private Dictionary<ElementId, GeometryHolder> m_InstancedFamilies = new Dictionary<ElementId, GeometryHolder>();
        public GeometryHolder m_MainSceneGeometryHolder = new GeometryHolder();
        /// <summary>
        /// Names of elements that had geometry with no resolvable material; each name is kept once.
        /// </summary>
        public List<string> m_UnassignedMaterialElements = new List<string>();
        /// <summary>
        /// Only touched when not in material-only mode. It starts null, so it must be assigned
        /// before ProcessMesh writes triangles.
        /// </summary>
        private Dictionary<ElementId, bool> m_MeshMaterials = null;
        public int m_TotalElementsFoundWithGeometry = 0;
        private bool m_FoundInvalidMaterial;
        /// <summary>
        /// Level of detail passed to Face.Triangulate in ProcessSolid; Revit takes values from 0
        /// (coarse) to 1 (fine).
        /// </summary>
        double m_Triangulate_LOD = 1.0;
        private Options m_GeometryOptions = null;
        /// <summary>
        /// When true, ProcessMesh and ProcessSolid only register materials and write no triangles.
        /// </summary>
        private bool m_IdentifyMaterialsOnly = false;
        /// <summary>
        /// When true, meshes and solids only add their triangle counts to the holder's
        /// m_NumTriangles, the total that later bounds how many triangles may be written.
        /// </summary>
        private bool m_CountMetricsOnly = false;
        /// <summary>
        /// Triangle count of the mesh ProcessMesh is handling, reused as its loop bound.
        /// </summary>
        private int m_TempNumTriangles = 0;
        public MyExportContext m_ExportContext = null;
        /// <summary>
        /// Per face-type tallies, incremented in ProcessSolid: the m_Num fields count vertices
        /// given UVs, and the m_Missing fields count vertices whose projection onto the face
        /// failed.
        /// </summary>
        int m_NumPlanarFaceUvs = 0;
        int m_NumCylindricalFaceUvs = 0;
        int m_NumConicalFaceUvs = 0;
        int m_NumRevolvedFaceUvs = 0;
        int m_NumHermiteFaceUvs = 0;
        int m_NumRuledFaceUvs = 0;
        int m_NumFaceUvs = 0;
        int m_MissingPlanarFaceUvs = 0;
        int m_MissingCylindricalFaceUvs = 0;
        int m_MissingConicalFaceUvs = 0;
        int m_MissingRevolvedFaceUvs = 0;
        int m_MissingHermiteFaceUvs = 0;
        int m_MissingRuledFaceUvs = 0;
        int m_MissingFaceUvs = 0;
        private ElementId m_ActiveViewId;
        private View3D m_ActiveView;
        private int m_NumberOfElementsMissingMaterials = 0;
        /// <summary>
        /// Element whose geometry is being processed; ProcessMesh and ProcessSolid read its
        /// category and parameters when they look for fallback materials.
        /// </summary>
        private Element m_CurrentElement;
        /// <summary>
        /// True when the element's category has a "Light Source" subcategory. Faces of such
        /// elements that have no material of their own are skipped.
        /// </summary>
        private bool m_CurrentElementIsLightSource;
        private int m_NumProxies = 0;

        /// <summary>
        /// Captures the active view when the loader is created, and that view is what
        /// ExtractSceneGeometry exports. m_ActiveView is null if the active view is not a View3D.
        /// </summary>
        public OctaneMeshLoader() {
            m_ActiveViewId = HostManager.GetCurrentDocument().ActiveView.Id;
            m_ActiveView = HostManager.GetCurrentDocument().ActiveView as View3D;
        }

        /// <summary>
        /// Exports the active view through a CustomExporter and evaluates the resulting mesh node.
        /// If MyExportContext cannot be constructed, the failure goes to the journal and a message
        /// box, and the loader is marked finished and aborted, so ConnectMaterials does nothing.
        /// </summary>
        public void ExtractSceneGeometry() {
            m_LoadStage = 1;
            Document doc = HostManager.GetCurrentDocument();
            try {
                m_ExportContext = new MyExportContext();
            }
            catch (Exception)
            {
                Application.thisApp.m_UiApplication.Application.WriteJournalComment("Unable to initiate scene loader.  This is most likely due to insufficent memory.  Decrease the Maximum Number of Polygons in the plugin Configuration.", false);
                MessageBox.Show("Unable to initiate scene loader.  This is most likely due to insufficent memory.  Decrease the Maximum Number of Polygons in the plugin Configuration.");
                m_ThreadFinished = true;
                m_AbortLoad = true;
                return;
            }
            // The exporter drives m_ExportContext's callbacks over the view; the context collects
            // the mesh handle and the materials that ConnectMaterials reads.
            CustomExporter customExporter = new CustomExporter(doc, m_ExportContext);
            customExporter.Export(m_ActiveView);
            m_LoadStage = 2;

            // A zero handle means the export produced no mesh, so there is nothing to evaluate.
            if (m_ExportContext.m_ObjectMesh != IntPtr.Zero)
                OctaneWrapper.Evaluate(m_ExportContext.m_ObjectMesh);

            m_ThreadFinished = true;
            return;
        }

        /// <summary>
        /// Builds the node graph for the loaded geometry. A new geometry group is attached to the
        /// render target's "mesh" pin, the exported mesh gets its material pins filled, and the
        /// mesh and proxies are plugged into the group. It reads m_ExportContext, so
        /// ExtractSceneGeometry must have finished first.
        /// </summary>
        public void ConnectMaterials() {
            if (m_AbortLoad || m_ExportContext == null) return;

            // With no mesh, no instanced family and no proxy there is nothing to connect, and the
            // render target's mesh pin is left as it was.
            if ((m_ExportContext.m_ObjectMesh == IntPtr.Zero) && (m_InstancedFamilies.Count == 0) && (ProxyManager.m_Proxys.Count == 0)) return;

            IntPtr newGeometryGroup = OctaneWrapper.CreateNode((int)NodeType.NT_GEO_GROUP);
            // The group gets one slot for the exported mesh plus one for each instanced family and
            // each proxy; with 2 families and 3 proxies it has 6 slots.
            OctaneWrapper.SetInt3Param(newGeometryGroup, 0, new Int3(1 + m_InstancedFamilies.Count + ProxyManager.m_Proxys.Count, 0, 0));
            IntPtr renderTargetApiNode = RenderManager.GetCurrentRenderTargetNode().m_OctaneApiNode;
            OctaneWrapper.SetPinNodeByPinName(renderTargetApiNode, "mesh", newGeometryGroup);

            if (m_ExportContext.m_ObjectMesh != IntPtr.Zero) {
                // Each material id the export context gathered maps to a pin on the mesh node.
                foreach (ElementId materialId in m_ExportContext._materials.Keys) {
                    // Id -1 stands for geometry with no material. It gets a new diffuse material
                    // with smoothing off and an all-zero diffuse value, linked to the "Unknown"
                    // pin.
                    if (materialId.IntegerValue == -1) {
                        IntPtr diffuseMatNode = OctaneWrapper.CreateNode((int)NodeType.NT_DIFFUSE_MAT);
                        IntPtr smoothNode = OctaneWrapper.GetPinNodeByName(diffuseMatNode, "smooth");
                        OctaneWrapper.SetInt3Param(smoothNode, 0, new Int3(0, 0, 0));
                        IntPtr diffuseNode = OctaneWrapper.GetPinNodeByName(diffuseMatNode, "diffuse");
                        OctaneWrapper.SetFloat4Param(diffuseNode, 0, new Float4(0, 0, 0, 0));

                        OctaneWrapper.SetPinNodeByPinName(m_ExportContext.m_ObjectMesh, "Unknown", diffuseMatNode);
                    }
                    else {
                        // A material with no node in MaterialManager is left unconnected. A node
                        // without an API handle gets its Octane nodes created first, so the link
                        // has something to point to.
                        Node materialNode = MaterialManager.GetMaterialNode(new ElementIndex(materialId));
                        if (materialNode != null) {
                            if (materialNode.m_OctaneApiNode == IntPtr.Zero)
                                materialNode.CreateOctaneApiNodesForAllPins();
                            OctaneWrapper.SetPinNodeByPinName(m_ExportContext.m_ObjectMesh, materialNode.m_PinName, materialNode.m_OctaneApiNode);
                        }
                    }
                }

            }

            // Slot 0 is reserved for the exported mesh. When there is none the slot is skipped
            // rather than filled, so proxies always start at slot 1.
            int pinNumber = 0;
            if (m_ExportContext.m_ObjectMesh != IntPtr.Zero) {
                OctaneWrapper.SetPinNodeByPinNumber(newGeometryGroup, pinNumber++, m_ExportContext.m_ObjectMesh);
            }
            else
                pinNumber++;
            ProxyManager.LoadAllProxies();
            ProxyManager.ConnectAllProxiesToGeometryGroup(newGeometryGroup, pinNumber);
            // The context is dropped once its mesh is linked, so a second call returns at once
            // instead of linking again.
            m_ExportContext = null;

        }

        /// <summary>
        /// Walks one element in material-only mode and returns the materials it uses. A fresh
        /// lookup replaces the main holder's previous one. m_MeshMaterials may stay null on this
        /// path because material-only mode never touches it.
        /// </summary>
        public MaterialLookupInt ExtractMaterialList(Element element) {
            m_GeometryOptions = Application.thisApp.m_UiApplication.Application.Create.NewGeometryOptions();
            m_MainSceneGeometryHolder._materials = new MaterialLookupInt();
            m_CurrentGeometryHolder = m_MainSceneGeometryHolder;
            m_IdentifyMaterialsOnly = true;
            m_CountMetricsOnly = false;
            ProcessElement(element, Transform.Identity);
            return m_MainSceneGeometryHolder._materials;
        }

        // recursive 遞迴 recursion 递归
        void ProcessElement(Element e, Transform transform) {
            // Walks one element under an accumulated transform. Proxies are loaded instead of
            // read, links pull in their document's elements, groups recurse into their members,
            // and everything else has its geometry transformed and passed to
            // ProcessGeometryObject. A null element, such as a member id that GetElement cannot
            // resolve, is ignored.
            if (e == null)
                return;

            // An element registered as a proxy is never triangulated here: in counting mode it is
            // only counted, otherwise its proxy's LoadObj is called.
            if (ProxyManager.m_Proxys.ContainsKey(e.Id)) {
                if (m_CountMetricsOnly) {
                    m_NumProxies += 1;
                    return;
                }

                ProxyManager.m_Proxys[e.Id].LoadObj();

                return;
            }

            // With linked files enabled, a link instance is matched to the first open document
            // whose title appears in the instance's name. All non-type, view-independent elements
            // of that document are then walked with the link's transform composed onto the current
            // one, and the outer break stops after that first match.
            if (UiManager.GetConfiguration().m_ConfigurationData.LoadLinkedFiles) {
                if (e is RevitLinkInstance) {
                    DocumentSet docSet = HostManager.GetCurrentDocument().Application.Documents;
                    foreach (Document doc in docSet) {
                        if ((e as RevitLinkInstance).Name.Contains(doc.Title)) {
                            FilteredElementCollector collector = null;
                            collector = new FilteredElementCollector(doc);
                            collector.WhereElementIsNotElementType().WhereElementIsViewIndependent();
                            foreach (Element linkedElement in collector) {
                                ProcessElement(linkedElement, transform.Multiply((e as RevitLinkInstance).GetTransform()));
                                if (m_AbortLoad) break;
                            }
                            break;
                        }

                    }
                }
            }

            m_CurrentElement = e;
            m_CurrentElementIsLightSource = false;
            if ((e.Category != null) && (e.Category.SubCategories != null) && e.Category.SubCategories.Contains("Light Source")) {
                m_CurrentElementIsLightSource = true;
            }

            if (e is Group) {
                IList<ElementId> grpElemIds = (e as Group).GetMemberIds();
                foreach (ElementId grpElemId in grpElemIds) {
                    // Group members are walked with the group's own transform, the link's inside a
                    // linked file, and the group itself adds no geometry because the method
                    // returns after its members.
                    ProcessElement(e.Document.GetElement(grpElemId), transform);
                    if (m_AbortLoad) break;
                }
                return;
            }

            // Elements without a category, and spatial elements such as rooms, areas and spaces,
            // contribute no geometry.
            if (e.Category == null)
                return;

            if (e is SpatialElement) {
                return;
            }

            // A null result means the element has no geometry for these options.
            GeometryElement geomElem = e.get_Geometry(m_GeometryOptions);
            if (null == geomElem)
                return;

            // Moves the element's geometry into the accumulated frame, so the coordinates of a
            // linked element land in the host document's frame.
            geomElem = geomElem.GetTransformed(transform);
            m_NumElements++;

            if (e is FamilyInstance)
                geomElem = geomElem.GetTransformed(Transform.Identity);

            // ProcessMesh or ProcessSolid raise m_FoundInvalidMaterial. After each geometry object
            // the flag becomes at most one entry per element name and is then cleared, so the next
            // object and the next element start clean.
            foreach (GeometryObject geomObj in geomElem) {
                ProcessGeometryObject(geomObj);
                if (m_AbortLoad) break;
                if (m_FoundInvalidMaterial) {
                    if (!m_UnassignedMaterialElements.Contains(e.Name)) {
                        m_UnassignedMaterialElements.Add(e.Name);
                        m_NumberOfElementsMissingMaterials++;
                    }
                    m_FoundInvalidMaterial = false;
                }
            }

        }

        /// <summary>
        /// Dispatches by geometry type. Meshes and solids with at least one face are written,
        /// geometry instances are expanded and recursed into, and any other object, such as a
        /// curve, is ignored. The abort flag is not checked inside this recursion, only in
        /// ProcessElement's loop.
        /// </summary>
        void ProcessGeometryObject(GeometryObject obj) {
            if (obj is Mesh) {
                m_NumMeshes++;
                ProcessMesh(obj as Mesh);
            }
            else
                if (obj is Solid) {
                    Solid solid = obj as Solid;
                    if (solid.Faces.Size > 0) {
                        m_NumSolids++;
                        ProcessSolid(solid);
                    }
                }
                else
                    if (obj is GeometryInstance) {
                        GeometryInstance geomInst = obj as GeometryInstance;
                        // GetInstanceGeometry returns the symbol geometry with the instance
                        // transform already applied, so nested family geometry needs no extra
                        // transform here.
                        GeometryElement geomElem = geomInst.GetInstanceGeometry();
                        foreach (GeometryObject geomObj in geomElem) {
                            ProcessGeometryObject(geomObj);
                        }
                    }
        }

        /// <summary>
        /// Writes one Revit mesh as triangles into the current holder, or in counting mode only
        /// adds its triangle count. The material is the mesh's own, or a fallback taken from the
        /// element's category, subcategories, instance parameters or type parameters.
        /// </summary>
        void ProcessMesh(Mesh mesh) {
            m_TempNumTriangles = mesh.NumTriangles;

            ElementId lastMaterialId = null;

            if (m_CountMetricsOnly) {
                m_CurrentGeometryHolder.m_NumTriangles += m_TempNumTriangles;
                return;
            }

            ElementId objMatId = mesh.MaterialElementId;
            int matIndex = 0;

            // -1 means the mesh carries no material of its own. lastMaterialId is local and starts
            // null, so the fallback search below runs again for every such mesh.
            if (objMatId.IntegerValue == -1) {
                if (lastMaterialId != null)
                    objMatId = lastMaterialId;
                else {
                    // The category material comes first. Failing that, the subcategory loop keeps
                    // overwriting, so the last subcategory that has a material wins.
                    if (m_CurrentElement.Category != null) {
                        if (m_CurrentElement.Category.Material != null)
                            lastMaterialId = m_CurrentElement.Category.Material.Id;
                        else {
                            CategoryNameMap subCategories = m_CurrentElement.Category.SubCategories;
                            if (subCategories.Size > 0) {
                                foreach (Category subCat in subCategories) {
                                    if (subCat.Material != null) {
                                        lastMaterialId = subCat.Material.Id;
                                    }
                                }
                            }
                        }
                    }

                    // Next the first instance parameter in the Materials group with material type
                    // decides: its value, or the category material when its value is -1. The
                    // search stops at that first parameter even when it yields nothing.
                    if (lastMaterialId == null) {
                        FamilyInstance famInst = m_CurrentElement as FamilyInstance;
                        if (famInst != null) {

                            foreach (Parameter param in famInst.Parameters) {
                                Definition paramDefn = param.Definition;
                                if ((param.StorageType == StorageType.ElementId) && (paramDefn.ParameterGroup == BuiltInParameterGroup.PG_MATERIALS) && (paramDefn.ParameterType == ParameterType.Material)) {
                                    Material material = null;
                                    ElementId id = param.AsElementId();
                                    if (-1 == id.IntegerValue) {
                                        if (famInst.Category == null) break;

                                        material = famInst.Category.Material;
                                        if (material == null) break;
                                        lastMaterialId = material.Id;
                                    }
                                    else {
                                        material = HostManager.GetElement(id) as Material;
                                        if (material == null)
                                            break;
                                        lastMaterialId = material.Id;
                                    }
                                    break;
                                }
                            }
                            // Only when the instance parameters gave nothing are the type's
                            // (Symbol's) parameters searched the same way.
                            if ((lastMaterialId == null) && (famInst.Symbol != null)) {
                                foreach (Parameter param in famInst.Symbol.Parameters) {
                                    Definition paramDefn = param.Definition;
                                    if ((param.StorageType == StorageType.ElementId) && (paramDefn.ParameterGroup == BuiltInParameterGroup.PG_MATERIALS) && (paramDefn.ParameterType == ParameterType.Material)) {
                                        Material material = null;
                                        ElementId id = param.AsElementId();
                                        if (-1 == id.IntegerValue) {
                                            if (famInst.Category == null) break;

                                            material = famInst.Category.Material;
                                            if (material == null) break;
                                            lastMaterialId = material.Id;
                                        }
                                        else {
                                            material = HostManager.GetElement(id) as Material;
                                            if (material == null)
                                                break;
                                            lastMaterialId = material.Id;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // When no fallback was found, the flag makes ProcessElement record the
                    // element's name. A fallback that was found replaces objMatId only in
                    // material-only mode.
                    if (lastMaterialId == null) {
                        lastMaterialId = new ElementId(-1);
                        m_FoundInvalidMaterial = true;
                    }
                    else
                        if (m_IdentifyMaterialsOnly) {
                            objMatId = lastMaterialId;
                        }

                }
            }
            if (objMatId.IntegerValue != -1) {
                // A mesh with its own material, or in identify mode its fallback material, is
                // added to the lookup; otherwise a fallback-material mesh keeps index 0.
                matIndex = m_CurrentGeometryHolder._materials.AddMaterial(objMatId);
                // m_MeshMaterials keeps the set of materials used by meshes that are written.
                if (!m_IdentifyMaterialsOnly) {
                    if (!m_MeshMaterials.ContainsKey(objMatId))
                        m_MeshMaterials[objMatId] = true;
                }
            }

            if (!m_IdentifyMaterialsOnly) {
                // When FbxLoad is set, the triangle arrays are left untouched.
                if (!UiManager.GetConfiguration().m_ConfigurationData.FbxLoad) {
                    // One lookup per mesh, so corners are shared within this mesh but never with
                    // other meshes.
                    VertexLookupInt vertexLookup = new VertexLookupInt();

                    for (int i = 0; i < m_TempNumTriangles; i++) {
                        MeshTriangle triangle = mesh.get_Triangle(i);
                        // An exception on this first write of a triangle goes to the journal and a
                        // message box, and it aborts the load.
                        try {
                            m_CurrentGeometryHolder.m_VerticesPerPoly[(m_CurrentGeometryHolder.m_TriangleIndex)] = 3;
                        } catch (Exception ex) {
                            
                            Application.thisApp.m_UiApplication.Application.WriteJournalComment("Exception exporting mesh : " + ex.ToString(), false);
                            MessageBox.Show("Exception exporting mesh : " + ex.ToString());
                            m_AbortLoad = true;
                            return;
                        }
                        m_CurrentGeometryHolder.m_PolyMaterialIndices[(m_CurrentGeometryHolder.m_TriangleIndex)] = matIndex;


                        // The face normal is the cross product of the two edges leaving vertex 0
                        // and is not normalised: edges (1,0,0) and (0,1,0) give (0,0,1). The
                        // winding order of the vertices sets its direction.
                        var v1 = triangle.get_Vertex(1) - triangle.get_Vertex(0);
                        var v2 = triangle.get_Vertex(2) - triangle.get_Vertex(0);
                        var x = v1.Y * v2.Z - v1.Z * v2.Y;
                        var y = v1.Z * v2.X - v1.X * v2.Z;
                        var z = v1.X * v2.Y - v1.Y * v2.X;
                        XYZ v3 = new XYZ(x, y, z);
                        PointInt norm = new PointInt(v3);

                        // Vertex, normal and UVW indices all use the same global index: the
                        // mesh-local index plus m_vertexIndexOffset. Each corner's normal slot
                        // receives this triangle's normal, so a corner shared by several triangles
                        // keeps the normal of the last one. The UVW is the raw vertex position,
                        // without axis conversion.
                        for (int j = 0; j < 3; j++) {
                            XYZ v = triangle.get_Vertex(j);
                            PointInt p = new PointInt(v);
                            int vIndex = vertexLookup.AddVertex(p) + m_CurrentGeometryHolder.m_vertexIndexOffset;

                            m_CurrentGeometryHolder.m_PolyVertexIndices[(m_CurrentGeometryHolder.m_TriangleIndex * 3 + j)] = vIndex;
                            m_CurrentGeometryHolder.m_PolyNormalIndices[(m_CurrentGeometryHolder.m_TriangleIndex * 3 + j)] = vIndex;
                            m_CurrentGeometryHolder.m_PolyUvwIndices[(m_CurrentGeometryHolder.m_TriangleIndex * 3 + j)] = vIndex;
                            m_CurrentGeometryHolder.m_Normals[vIndex] = HostManager.ConvertAxis(norm.X, norm.Y, norm.Z);
                            m_CurrentGeometryHolder.m_Uvws[vIndex] = new ApiVector((float)v.X, (float)v.Y, (float)v.Z);
                        }
                        m_CurrentGeometryHolder.m_TriangleIndex++;
                        m_CurrentGeometryHolder.m_ProcessedTriangles++;

                        // m_NumTriangles is the holder's expected total, which counting mode
                        // accumulates. Going past it is journaled, shown and aborts the load.
                        if (m_CurrentGeometryHolder.m_ProcessedTriangles > m_CurrentGeometryHolder.m_NumTriangles) {
                            Application.thisApp.m_UiApplication.Application.WriteJournalComment("Exception processing mesh - too many triangles", false);
                            MessageBox.Show("Exception processing mesh - too many triangles");
                            m_AbortLoad = true;
                            return;
                        }
                    }
                    // The offset moves past this mesh's distinct corners: with an offset of 100
                    // and 4 distinct points, indices 100 to 103 were used and the next mesh starts
                    // at 104.
                    m_CurrentGeometryHolder.m_vertexIndexOffset += vertexLookup.Keys.Count;

                    // Positions are appended in key enumeration order, which must match the
                    // indices AddVertex handed out. m_VerticesIndex and m_vertexIndexOffset
                    // advance by the same count, which keeps m_Vertices[vIndex] pointing at the
                    // right point.
                    foreach (PointInt p in vertexLookup.Keys) {
                        m_CurrentGeometryHolder.m_Vertices[(m_CurrentGeometryHolder.m_VerticesIndex++)] = HostManager.ConvertAxis(p.X, p.Y, p.Z);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Triangulates each face of a solid into the current holder, or in counting mode only adds
        /// triangle counts. Each face uses its own material or a fallback that is found once per
        /// solid. Per-vertex normals and UVs come from projecting each vertex back onto the face,
        /// with scaling chosen by the face's surface type.
        /// </summary>
        void ProcessSolid(Solid solid) {
            ElementId lastMaterialId = null;
            foreach (Face face in solid.Faces) {
                if (m_CountMetricsOnly) {
                    Mesh faceMesh = face.Triangulate();
                    m_CurrentGeometryHolder.m_NumTriangles += faceMesh.NumTriangles;
                    continue;
                }
                // face mat overrides solid mat / family mat
                ElementId matId = face.MaterialElementId;
                int matIndex = 0;

                // A face with no material of its own on a light-source element is skipped
                // entirely, and no triangles are written for it.
                if (matId.IntegerValue == -1) {
                    if (m_CurrentElementIsLightSource)
                        continue;

                    // lastMaterialId persists across the faces of this solid, so the fallback
                    // search runs only once. The first face without a material finds the fallback,
                    // and later ones reuse it, even when it is -1.
                    if (lastMaterialId != null)
                        matId = lastMaterialId;
                    else {
                        if (m_CurrentElement.Category != null) {
                            if (m_CurrentElement.Category.Material != null)
                                lastMaterialId = m_CurrentElement.Category.Material.Id;
                            else {
                                CategoryNameMap subCategories = m_CurrentElement.Category.SubCategories;
                                if (subCategories.Size > 0) {
                                    foreach (Category subCat in subCategories) {
                                        if (subCat.Material != null) {
                                            lastMaterialId = subCat.Material.Id;
                                        }
                                    }
                                }
                            }
                        }

                        // Unlike ProcessMesh, only the instance's parameters are searched here,
                        // not its type's.
                        if (lastMaterialId == null) {
                            FamilyInstance famInst = m_CurrentElement as FamilyInstance;
                            if (famInst != null) {
                                foreach (Parameter param in famInst.Parameters) {
                                    Definition paramDefn = param.Definition;
                                    if ((param.StorageType == StorageType.ElementId) && (paramDefn.ParameterGroup == BuiltInParameterGroup.PG_MATERIALS) && (paramDefn.ParameterType == ParameterType.Material)) {
                                        Material material = null;
                                        ElementId id = param.AsElementId();
                                        if (-1 == id.IntegerValue) {
                                            if (famInst.Category == null) break;

                                            material = famInst.Category.Material;
                                            if (material == null) break;
                                            lastMaterialId = material.Id;
                                        }
                                        else {
                                            material = HostManager.GetElement(id) as Material;
                                            if (material == null)
                                                break;
                                            lastMaterialId = material.Id;
                                        }
                                        break;
                                    }
                                }

                            }
                        }

                        if (lastMaterialId == null) {
                            lastMaterialId = new ElementId(-1);
                            m_FoundInvalidMaterial = true;
                        }
                        // The first face takes the fallback as the later ones do.
                        matId = lastMaterialId;
                    }
                }
                // In material-only mode the id is added to the main holder's lookup as well as to
                // the current one.
                if (matId.IntegerValue != -1) {
                    matIndex = m_CurrentGeometryHolder._materials.AddMaterial(matId);
                    if (m_IdentifyMaterialsOnly) {
                        m_MainSceneGeometryHolder._materials.AddMaterial(matId);
                    }
                }

                if (!m_IdentifyMaterialsOnly) {
                    if (!UiManager.GetConfiguration().m_ConfigurationData.FbxLoad) {

                        // UVs are face parameters converted from feet to millimetres and divided
                        // by uvUnitMillimetres; cylinders and cones also scale U by uvEdgeTile.
                        float uvUnitMillimetres = 120.481926f;
                        float uvEdge = 8.0f;
                        XYZ radius = null;
                        double semiAngle = 0.0;
                        PointInt norm = null;
                        VertexLookupInt vertexLookup = new VertexLookupInt();
                        PlanarFace planarFace = face as PlanarFace;
                        CylindricalFace cylFace = face as CylindricalFace;
                        ConicalFace conicalFace = face as ConicalFace;
                        RevolvedFace revolveFace = face as RevolvedFace;
                        HermiteFace hermiteFace = face as HermiteFace;
                        RuledFace ruledFace = face as RuledFace;

                        double uvEdgeTile = 0.0;

                        // For a cylinder, uvEdgeTile is radius.X × 2π / uvEdge. A radius vector
                        // with X of 1 ft gives 2π/8 ≈ 0.785, and that factor multiplies U before
                        // conversion.
                        if (cylFace != null) {
                            radius = cylFace.get_Radius(0);
                            uvEdgeTile = (radius.X * 2.0 * Math.PI / uvEdge);
                        }

                        if (conicalFace != null) {

                            // A cone also keeps HalfAngle, whose cosine later divides V: a half
                            // angle of π/3 has cosine 0.5, so V is doubled.
                            semiAngle = conicalFace.HalfAngle;
                            radius = conicalFace.get_Radius(0);
                            uvEdgeTile = (radius.X * 2.0 * Math.PI / uvEdge);
                        }

                        // Each face is triangulated separately with its own vertex lookup. Faces
                        // of one solid therefore share no corners, and the edge between two faces
                        // gets separate normals and UVs on each side.
                        Mesh faceMesh = face.Triangulate(m_Triangulate_LOD);
                        int numTriangles = faceMesh.NumTriangles;
                        for (int i = 0; i < numTriangles; i++) {
                            MeshTriangle triangle = faceMesh.get_Triangle(i);

                            m_CurrentGeometryHolder.m_VerticesPerPoly[(m_CurrentGeometryHolder.m_TriangleIndex)] = 3;
                            m_CurrentGeometryHolder.m_PolyMaterialIndices[(m_CurrentGeometryHolder.m_TriangleIndex)] = matIndex;

                            for (int j = 0; j < 3; j++) {
                                XYZ v = triangle.get_Vertex(j);
                                PointInt p = new PointInt(v);
                               int vIndex = vertexLookup.AddVertex(p) + m_CurrentGeometryHolder.m_vertexIndexOffset;
                                
                                
                                m_CurrentGeometryHolder.m_PolyVertexIndices[(m_CurrentGeometryHolder.m_TriangleIndex * 3 + j)] = vIndex;
                                m_CurrentGeometryHolder.m_PolyNormalIndices[(m_CurrentGeometryHolder.m_TriangleIndex * 3 + j)] = vIndex;
                                m_CurrentGeometryHolder.m_PolyUvwIndices[(m_CurrentGeometryHolder.m_TriangleIndex * 3 + j)] = vIndex;

                                // A zero UVW marks a slot not yet filled, so each corner's normal
                                // and UV are computed on its first visit only. The test depends on
                                // the UVW entries starting at zero, and a corner whose UV comes
                                // out exactly zero is computed again on later visits.
                                if ((m_CurrentGeometryHolder.m_Uvws[vIndex].x == 0.0f) && (m_CurrentGeometryHolder.m_Uvws[vIndex].y == 0.0f) && (m_CurrentGeometryHolder.m_Uvws[vIndex].z == 0.0f)) {
                                    // The normal comes from the face's surface at the vertex's
                                    // projected UV, not from the triangle. If the projection
                                    // fails, the normal keeps its old value and only the matching
                                    // missing counter grows.
                                    IntersectionResult faceProject = face.Project(v);
                                    if (faceProject != null) {
                                        XYZ faceNorm = face.ComputeNormal(faceProject.UVPoint);
                                        norm = new PointInt(faceNorm);
                                        m_CurrentGeometryHolder.m_Normals[vIndex] = HostManager.ConvertAxis(norm.X, norm.Y, norm.Z);
                                    }

                                    if (planarFace != null) {
                                        if (faceProject != null) {
                                            // Face UV parameters in feet are converted to
                                            // millimetres and divided by uvUnitMillimetres, so 1 ft (304.8 mm)
                                            // gives about 2.53.
                                            m_CurrentGeometryHolder.m_Uvws[vIndex] = new ApiVector(HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.U) / uvUnitMillimetres, HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.V) / uvUnitMillimetres, 0.0f);
                                            m_NumPlanarFaceUvs++;
                                        }
                                        else {
                                            m_MissingPlanarFaceUvs++;
                                        }
                                    }
                                    else {
                                        if (cylFace != null) {
                                            if (faceProject != null) {
                                                // Only U is stretched by uvEdgeTile; V, along the
                                                // axis, is converted as on a plane.
                                                m_CurrentGeometryHolder.m_Uvws[vIndex] = new ApiVector(HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.U * uvEdgeTile) / uvUnitMillimetres, HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.V) / uvUnitMillimetres, 0.0f);
                                                m_NumCylindricalFaceUvs++;
                                            }
                                            else {
                                                m_MissingCylindricalFaceUvs++;
                                            }
                                        }
                                        else {
                                            if (conicalFace != null) {
                                                if (faceProject != null) {
                                                    // V is divided by the cosine of the half angle
                                                    // before conversion, and U is scaled by uvEdgeTile
                                                    // as for cylinders.
                                                    m_CurrentGeometryHolder.m_Uvws[vIndex] = new ApiVector(HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.U * uvEdgeTile) / uvUnitMillimetres, HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.V / Math.Cos(semiAngle)) / uvUnitMillimetres, 0.0f);
                                                    m_NumConicalFaceUvs++;
                                                }
                                                else {
                                                    m_MissingConicalFaceUvs++;
                                                }
                                            }
                                            else {
                                                if (revolveFace != null) {
                                                    if (faceProject != null) {
                                                        m_CurrentGeometryHolder.m_Uvws[vIndex] = new ApiVector(HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.U) / uvUnitMillimetres, HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.V) / uvUnitMillimetres, 0.0f);
                                                        m_NumRevolvedFaceUvs++;
                                                    }
                                                    else {
                                                        m_MissingRevolvedFaceUvs++;
                                                    }
                                                }
                                                else {
                                                    if (hermiteFace != null) {
                                                        if (faceProject != null) {
                                                            m_CurrentGeometryHolder.m_Uvws[vIndex] = new ApiVector(HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.U) / uvUnitMillimetres, HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.V) / uvUnitMillimetres, 0.0f);
                                                            m_NumHermiteFaceUvs++;
                                                        }
                                                        else {
                                                            m_MissingHermiteFaceUvs++;
                                                        }
                                                    }
                                                    else {
                                                        if (ruledFace != null) {
                                                            if (faceProject != null) {
                                                                m_CurrentGeometryHolder.m_Uvws[vIndex] = new ApiVector(HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.U) / uvUnitMillimetres, HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.V) / uvUnitMillimetres, 0.0f);
                                                                m_NumRuledFaceUvs++;
                                                            }
                                                            else {
                                                                m_MissingRuledFaceUvs++;
                                                            }
                                                        }
                                                        else {
                                                            // Faces of any other surface type use the planar
                                                            // formula and are counted in m_NumFaceUvs.
                                                            if (faceProject != null) {
                                                                m_CurrentGeometryHolder.m_Uvws[vIndex] = new ApiVector(HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.U) / uvUnitMillimetres, HostManager.ConvertFeetToMillimetres(faceProject.UVPoint.V) / uvUnitMillimetres, 0.0f);
                                                                m_NumFaceUvs++;
                                                            }
                                                            else {
                                                                m_MissingFaceUvs++;
                                                            }
                                                        }

                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            m_CurrentGeometryHolder.m_TriangleIndex++;
                            m_CurrentGeometryHolder.m_ProcessedTriangles++;

                            // Same guard as in ProcessMesh, counted per triangle across all faces
                            // of the solid.
                            if (m_CurrentGeometryHolder.m_ProcessedTriangles > m_CurrentGeometryHolder.m_NumTriangles) {

                                Application.thisApp.m_UiApplication.Application.WriteJournalComment("Exception processing solid - too many triangles", false);
                                MessageBox.Show("Exception processing solid - too many triangles");
                                m_AbortLoad = true;
                                return;
                            }
                        }
                        // As in ProcessMesh, the offset and m_VerticesIndex advance together by
                        // the number of distinct corners in this face.
                        m_CurrentGeometryHolder.m_vertexIndexOffset += vertexLookup.Keys.Count;

                        foreach (PointInt p in vertexLookup.Keys) {
                            m_CurrentGeometryHolder.m_Vertices[(m_CurrentGeometryHolder.m_VerticesIndex++)] = HostManager.ConvertAxis(p.X, p.Y, p.Z);
                        }
                    }
                }
            }
            return;
        }
    }
}
