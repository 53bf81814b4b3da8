// Stand-in for the CAD host's API (Autodesk.Revit.DB): geometry and the custom exporter that walks a 3D view.
// Written from the add-in's calls; members marked "host-side" are how the host example (or a test) builds geometry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Utility;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Options carries no settings in this stub, while Revit's Options has members such as
    /// DetailLevel, View and ComputeReferences.
    /// </summary>
    public class Options { }

    public abstract class GeometryObject
    {
        internal abstract GeometryObject Transformed(Transform t);
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        readonly List<GeometryObject> m_Objects;
        public GeometryElement(IEnumerable<GeometryObject> objects) { m_Objects = objects.ToList(); } // host-side
        public GeometryElement GetTransformed(Transform transform) => new GeometryElement(m_Objects.Select(o => o.Transformed(transform)));
        internal override GeometryObject Transformed(Transform t) => GetTransformed(t);
        public IEnumerator<GeometryObject> GetEnumerator() => m_Objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Only the instance geometry is offered here, whereas Revit's GeometryInstance also gives
    /// GetSymbolGeometry and a Transform property.
    /// </summary>
    public class GeometryInstance : GeometryObject
    {
        readonly GeometryElement m_Symbol;
        readonly Transform m_Transform;
        public GeometryInstance(GeometryElement symbolGeometry, Transform transform) { m_Symbol = symbolGeometry; m_Transform = transform; } // host-side
        public GeometryElement GetInstanceGeometry() => m_Symbol.GetTransformed(m_Transform);
        internal override GeometryObject Transformed(Transform t) => new GeometryInstance(m_Symbol, t.Multiply(m_Transform));
    }

    public class Mesh : GeometryObject
    {
        internal readonly IList<int> Indices;
        internal readonly IList<XYZ> Normals;
        internal readonly IList<UV> UVs;
        // host-side: triangles as index triples into vertices; normals and uvs, one per vertex, are optional
        public Mesh(IList<XYZ> vertices, IList<int> triangleIndices, ElementId materialElementId, IList<XYZ> normals = null, IList<UV> uvs = null)
        {
            if (triangleIndices.Count % 3 != 0 || triangleIndices.Any(i => i < 0 || i >= vertices.Count)) throw new ArgumentException("Bad triangle indices.");
            if ((normals != null && normals.Count != vertices.Count) || (uvs != null && uvs.Count != vertices.Count)) throw new ArgumentException("Normals and UVs go one per vertex.");
            Vertices = vertices.ToList().AsReadOnly(); Indices = triangleIndices.ToList(); Normals = normals?.ToList(); UVs = uvs?.ToList();
            MaterialElementId = materialElementId ?? ElementId.InvalidElementId;
        }
        public IList<XYZ> Vertices { get; }
        public int NumTriangles => Indices.Count / 3;
        public ElementId MaterialElementId { get; }
        public MeshTriangle get_Triangle(int index)
        {
            if (index < 0 || index >= NumTriangles) throw new ArgumentOutOfRangeException(nameof(index));
            return new MeshTriangle(Vertices[Indices[3 * index]], Vertices[Indices[3 * index + 1]], Vertices[Indices[3 * index + 2]]);
        }
        internal override GeometryObject Transformed(Transform t) =>
            new Mesh(Vertices.Select(t.OfPoint).ToList(), Indices, MaterialElementId, Normals?.Select(n => t.OfVector(n).Normalize()).ToList(), UVs);
    }

    public class MeshTriangle
    {
        readonly XYZ[] m_V;
        internal MeshTriangle(XYZ a, XYZ b, XYZ c) { m_V = new[] { a, b, c }; }
        public XYZ get_Vertex(int index) => m_V[index];
    }

    public class Solid : GeometryObject
    {
        public Solid(IEnumerable<Face> faces) { Faces = new FaceArray(faces); } // host-side
        public FaceArray Faces { get; }
        internal override GeometryObject Transformed(Transform t) => new Solid(Faces.Cast<Face>().Select(f => (Face)f.Transformed(t)));
    }

    public class FaceArray : IEnumerable
    {
        readonly List<Face> m_Faces;
        internal FaceArray(IEnumerable<Face> faces) { m_Faces = faces.ToList(); }
        public int Size => m_Faces.Count;
        public IEnumerator GetEnumerator() => m_Faces.GetEnumerator();
    }

    /// <summary>
    /// Only UVPoint is kept here, whereas Revit's IntersectionResult also has XYZPoint, Distance
    /// and Parameter.
    /// </summary>
    public class IntersectionResult
    {
        internal IntersectionResult(UV uv) { UVPoint = uv; }
        public UV UVPoint { get; }
    }

    // A face keeps its triangles (its Mesh, whose material is the face's); the subclasses add the surface's parameterization.
    public abstract class Face : GeometryObject
    {
        protected readonly Mesh m_Mesh;
        protected Face(Mesh triangles) { m_Mesh = triangles; }
        public ElementId MaterialElementId => m_Mesh.MaterialElementId;
        public Mesh Triangulate() => m_Mesh;
        public Mesh Triangulate(double levelOfDetail) => m_Mesh; // stored at one level of detail
        public virtual IntersectionResult Project(XYZ point) => null; // no parameterization kept for this kind of face
        /// <summary>
        /// This fallback takes the normal of the mesh's first triangle whatever point is passed,
        /// and get_Triangle throws when the mesh has no triangles, whereas Revit evaluates the
        /// surface normal at the given UV.
        /// </summary>
        public virtual XYZ ComputeNormal(UV point) { var t = m_Mesh.get_Triangle(0); return (t.get_Vertex(1) - t.get_Vertex(0)).CrossProduct(t.get_Vertex(2) - t.get_Vertex(0)).Normalize(); }
        internal override GeometryObject Transformed(Transform t) => Make((Mesh)m_Mesh.Transformed(t), t);
        internal abstract Face Make(Mesh mesh, Transform t);
        // (angle about axis from r0 towards r1, height along axis) of a point
        internal static UV Polar(XYZ p, XYZ origin, XYZ axis, XYZ r0, XYZ r1)
        {
            XYZ v = p - origin;
            double a = Math.Atan2(v.DotProduct(r1.Normalize()), v.DotProduct(r0.Normalize()));
            return new UV(a < 0 ? a + 2 * Math.PI : a, v.DotProduct(axis.Normalize()));
        }
    }

    public class PlanarFace : Face
    {
        readonly XYZ m_Origin, m_X, m_Y;
        public PlanarFace(Mesh triangles, XYZ origin, XYZ xDirection, XYZ yDirection) : base(triangles) { m_Origin = origin; m_X = xDirection.Normalize(); m_Y = yDirection.Normalize(); } // host-side
        public override IntersectionResult Project(XYZ point) => new IntersectionResult(new UV((point - m_Origin).DotProduct(m_X), (point - m_Origin).DotProduct(m_Y)));
        public override XYZ ComputeNormal(UV point) => m_X.CrossProduct(m_Y).Normalize();
        internal override Face Make(Mesh mesh, Transform t) => new PlanarFace(mesh, t.OfPoint(m_Origin), t.OfVector(m_X), t.OfVector(m_Y));
    }

    public class CylindricalFace : Face
    {
        readonly XYZ m_Origin, m_Axis, m_R0, m_R1;
        public CylindricalFace(Mesh triangles, XYZ origin, XYZ axis, XYZ radius0, XYZ radius1) : base(triangles) { m_Origin = origin; m_Axis = axis; m_R0 = radius0; m_R1 = radius1; } // host-side
        public XYZ get_Radius(int index) => index == 0 ? m_R0 : m_R1;
        public override IntersectionResult Project(XYZ point) => new IntersectionResult(Polar(point, m_Origin, m_Axis, m_R0, m_R1));
        public override XYZ ComputeNormal(UV p) => (m_R0.Normalize() * Math.Cos(p.U) + m_R1.Normalize() * Math.Sin(p.U)).Normalize();
        internal override Face Make(Mesh mesh, Transform t) => new CylindricalFace(mesh, t.OfPoint(m_Origin), t.OfVector(m_Axis), t.OfVector(m_R0), t.OfVector(m_R1));
    }

    public class ConicalFace : Face
    {
        readonly XYZ m_Apex, m_Axis, m_R0, m_R1;
        public ConicalFace(Mesh triangles, XYZ apex, XYZ axis, XYZ radius0, XYZ radius1, double halfAngle) : base(triangles) { m_Apex = apex; m_Axis = axis; m_R0 = radius0; m_R1 = radius1; HalfAngle = halfAngle; } // host-side
        public double HalfAngle { get; }
        public XYZ get_Radius(int index) => index == 0 ? m_R0 : m_R1;
        public override IntersectionResult Project(XYZ point) { UV p = Polar(point, m_Apex, m_Axis, m_R0, m_R1); return new IntersectionResult(new UV(p.U, p.V / Math.Cos(HalfAngle))); }
        public override XYZ ComputeNormal(UV p) => ((m_R0.Normalize() * Math.Cos(p.U) + m_R1.Normalize() * Math.Sin(p.U)) * Math.Cos(HalfAngle) - m_Axis.Normalize() * Math.Sin(HalfAngle)).Normalize();
        internal override Face Make(Mesh mesh, Transform t) => new ConicalFace(mesh, t.OfPoint(m_Apex), t.OfVector(m_Axis), t.OfVector(m_R0), t.OfVector(m_R1), HalfAngle);
    }

    public class RevolvedFace : Face { public RevolvedFace(Mesh triangles) : base(triangles) { } internal override Face Make(Mesh m, Transform t) => new RevolvedFace(m); }
    public class HermiteFace : Face { public HermiteFace(Mesh triangles) : base(triangles) { } internal override Face Make(Mesh m, Transform t) => new HermiteFace(m); }
    public class RuledFace : Face { public RuledFace(Mesh triangles) : base(triangles) { } internal override Face Make(Mesh m, Transform t) => new RuledFace(m); }

    // ---- custom export ----

    public interface IExportContext
    {
        bool Start();
        void Finish();
        bool IsCanceled();
        RenderNodeAction OnViewBegin(ViewNode node);
        void OnViewEnd(ElementId elementId);
        RenderNodeAction OnElementBegin(ElementId elementId);
        void OnElementEnd(ElementId elementId);
        RenderNodeAction OnInstanceBegin(InstanceNode node);
        void OnInstanceEnd(InstanceNode node);
        RenderNodeAction OnLinkBegin(LinkNode node);
        void OnLinkEnd(LinkNode node);
        RenderNodeAction OnFaceBegin(FaceNode node);
        void OnFaceEnd(FaceNode node);
        void OnRPC(RPCNode node);
        void OnLight(LightNode node);
        void OnDaylightPortal(DaylightPortalNode node);
        void OnMaterial(MaterialNode node);
        void OnPolymesh(PolymeshTopology node);
    }

    public class CustomExporter
    {
        readonly Document m_Doc;
        readonly IExportContext m_Ctx;
        public CustomExporter(Document document, IExportContext context) { m_Doc = document ?? throw new ArgumentNullException(nameof(document)); m_Ctx = context ?? throw new ArgumentNullException(nameof(context)); }

        // Start, OnViewBegin, then each element with geometry (world coordinates, one polymesh per material part), OnViewEnd, Finish.
        public void Export(View3D view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            if (view.Document != m_Doc) throw new ArgumentException("The view is not in the exporter's document.");
            if (!m_Ctx.Start()) return;
            if (m_Ctx.OnViewBegin(new ViewNode(view.Id, new CameraInfo(view.IsPerspective))) == RenderNodeAction.Proceed)
            {
                var options = new Options();
                // Every non-type element is visited, and ExportObjects flattens instance geometry
                // into world coordinates. Unlike Revit's exporter, this stub never calls
                // OnInstanceBegin, OnLinkBegin, OnLight, OnRPC or OnDaylightPortal, and it checks
                // visibility in the view only through the owner view.
                foreach (Element e in new FilteredElementCollector(m_Doc).WhereElementIsNotElementType())
                {
                    if (m_Ctx.IsCanceled()) break;
                    if (e.OwnerViewId != ElementId.InvalidElementId && e.OwnerViewId != view.Id) continue;
                    GeometryElement geometry = e.get_Geometry(options);
                    if (geometry == null) continue;
                    if (m_Ctx.OnElementBegin(e.Id) == RenderNodeAction.Proceed) ExportObjects(geometry);
                    m_Ctx.OnElementEnd(e.Id);
                }
            }
            m_Ctx.OnViewEnd(view.Id);
            m_Ctx.Finish();
        }

        void ExportObjects(IEnumerable<GeometryObject> objects)
        {
            foreach (GeometryObject o in objects)
            {
                if (m_Ctx.IsCanceled()) return;
                if (o is Mesh mesh) ExportMesh(mesh);
                else if (o is GeometryInstance gi) ExportObjects(gi.GetInstanceGeometry());
                else if (o is Solid solid)
                    foreach (Face f in solid.Faces)
                    {
                        var node = new FaceNode();
                        if (m_Ctx.OnFaceBegin(node) == RenderNodeAction.Proceed) ExportMesh(f.Triangulate());
                        m_Ctx.OnFaceEnd(node);
                    }
            }
        }

        void ExportMesh(Mesh mesh)
        {
            if (mesh.NumTriangles == 0) return;
            // OnMaterial comes before every polymesh, even when the material is unchanged, whereas
            // Revit signals a material only when it changes between meshes.
            m_Ctx.OnMaterial(new MaterialNode(mesh.MaterialElementId));
            m_Ctx.OnPolymesh(PolymeshTopology.Of(mesh));
        }
    }

    /// <summary>
    /// Only the perspective flag is kept, whereas Revit's CameraInfo also gives extents, offsets,
    /// and the near, far and target distances.
    /// </summary>
    public class CameraInfo
    {
        public CameraInfo(bool isPerspective) { IsPespective = isPerspective; } // host-side
        public bool IsPespective { get; }
    }
    public class ViewNode
    {
        readonly CameraInfo m_Camera;
        public ViewNode(ElementId viewId, CameraInfo camera) { ViewId = viewId; m_Camera = camera; } // host-side
        public ElementId ViewId { get; }
        public CameraInfo GetCameraInfo() => m_Camera;
    }
    public class InstanceNode
    {
        readonly ElementId m_Symbol; readonly Transform m_Transform;
        public InstanceNode(ElementId symbolId, Transform transform) { m_Symbol = symbolId; m_Transform = transform; } // host-side
        public ElementId GetSymbolId() => m_Symbol;
        public Transform GetTransform() => m_Transform;
    }
    public class LinkNode
    {
        readonly ElementId m_Symbol; readonly Transform m_Transform;
        public LinkNode(ElementId symbolId, Transform transform) { m_Symbol = symbolId; m_Transform = transform; } // host-side
        public ElementId GetSymbolId() => m_Symbol;
        public Transform GetTransform() => m_Transform;
    }
    public class MaterialNode
    {
        readonly Asset m_Override;
        public MaterialNode(ElementId materialId, Asset appearanceOverride = null) { MaterialId = materialId; m_Override = appearanceOverride; } // host-side
        public ElementId MaterialId { get; }
        public bool HasOverriddenAppearance => m_Override != null;
        public Asset GetAppearanceOverride() => m_Override;
    }
    /// <summary>
    /// These nodes carry nothing in this stub, while Revit's FaceNode gives its face through
    /// GetFace.
    /// </summary>
    public class FaceNode { }
    public class LightNode { }
    public class RPCNode { }
    public class DaylightPortalNode { }

    public class PolymeshFacet
    {
        public PolymeshFacet(int v1, int v2, int v3) { V1 = v1; V2 = v2; V3 = v3; } // host-side
        public int V1 { get; }
        public int V2 { get; }
        public int V3 { get; }
    }

    /// <summary>
    /// Revit's PolymeshTopology also offers NumberOfFacets, NumberOfNormals and per-index getters
    /// such as GetPoint. This stub offers only the point and UV counts and whole lists, and each
    /// Get call returns a new list.
    /// </summary>
    public class PolymeshTopology
    {
        readonly IList<XYZ> m_Points, m_Normals; readonly IList<UV> m_UVs; readonly IList<PolymeshFacet> m_Facets;
        // host-side: normals go one per point (AtEachPoint) or one for all (OnePerFace)
        public PolymeshTopology(IList<XYZ> points, IList<XYZ> normals, IList<UV> uvs, IList<PolymeshFacet> facets, DistributionOfNormals distribution)
        { m_Points = points; m_Normals = normals; m_UVs = uvs; m_Facets = facets; DistributionOfNormals = distribution; }
        public int NumberOfPoints => m_Points.Count;
        public int NumberOfUVs => m_UVs.Count;
        public DistributionOfNormals DistributionOfNormals { get; }
        public IList<XYZ> GetPoints() => m_Points.ToList();
        public IList<XYZ> GetNormals() => m_Normals.ToList();
        public IList<UV> GetUVs() => m_UVs.ToList();
        public IList<PolymeshFacet> GetFacets() => m_Facets.ToList();

        // A mesh part as the exporter hands it over: its own normals, else one normal when it is flat, else averaged ones;
        // its own UVs, else the points projected on the plane most facing their normal.
        internal static PolymeshTopology Of(Mesh m)
        {
            var facets = new List<PolymeshFacet>();
            var faceNormals = new List<XYZ>();
            var sums = m.Vertices.Select(_ => XYZ.Zero).ToArray();
            for (int i = 0; i < m.NumTriangles; i++)
            {
                int a = m.Indices[3 * i], b = m.Indices[3 * i + 1], c = m.Indices[3 * i + 2];
                facets.Add(new PolymeshFacet(a, b, c));
                XYZ n = (m.Vertices[b] - m.Vertices[a]).CrossProduct(m.Vertices[c] - m.Vertices[a]);
                faceNormals.Add(n.Normalize());
                sums[a] += n; sums[b] += n; sums[c] += n;
            }
            IList<XYZ> normals = m.Normals;
            var distribution = DistributionOfNormals.AtEachPoint;
            if (normals == null)
            {
                bool flat = faceNormals.All(n => (n - faceNormals[0]).GetLength() < 1e-9);
                normals = flat ? new List<XYZ> { faceNormals[0] } : sums.Select(n => n.Normalize()).ToList();
                if (flat) distribution = DistributionOfNormals.OnePerFace;
            }
            IList<UV> uvs = m.UVs ?? m.Vertices.Select((p, i) =>
            {
                XYZ n = distribution == DistributionOfNormals.OnePerFace ? normals[0] : normals[i];
                double ax = Math.Abs(n.X), ay = Math.Abs(n.Y), az = Math.Abs(n.Z);
                return az >= ax && az >= ay ? new UV(p.X, p.Y) : ax >= ay ? new UV(p.Y, p.Z) : new UV(p.X, p.Z);
            }).ToList();
            return new PolymeshTopology(m.Vertices, normals, uvs, facets, distribution);
        }
    }
}
