// Stand-in for the CAD host's API (Autodesk.Revit.DB): values, document, elements, transactions.
// Written from the add-in's calls; members marked "host-side" are how the host example (or a test) builds a document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;
using ApiApplication = Autodesk.Revit.ApplicationServices.Application;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public ElementId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public static ElementId InvalidElementId => new ElementId(-1);
        public int Compare(ElementId id) => IntegerValue.CompareTo(id.IntegerValue);
        public override bool Equals(object obj) => obj is ElementId e && e.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);
        public XYZ Add(XYZ v) => new XYZ(X + v.X, Y + v.Y, Z + v.Z);
        public XYZ Multiply(double s) => new XYZ(X * s, Y * s, Z * s);
        public double DotProduct(XYZ v) => X * v.X + Y * v.Y + Z * v.Z;
        public XYZ CrossProduct(XYZ v) => new XYZ(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public XYZ Normalize() { double l = GetLength(); return l == 0 ? this : Multiply(1 / l); }
        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator *(XYZ a, double s) => a.Multiply(s);
        public override string ToString() => $"({X}, {Y}, {Z})";
    }

    public class UV
    {
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
    }

    public class Transform
    {
        // host-side: a transform from its origin and basis vectors
        public Transform(XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ) { Origin = origin; BasisX = basisX; BasisY = basisY; BasisZ = basisZ; }
        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
        public XYZ Origin { get; }
        public XYZ BasisX { get; }
        public XYZ BasisY { get; }
        public XYZ BasisZ { get; }
        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);
        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        public Transform Multiply(Transform right) => new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }

    /// <summary>
    /// These enums list only the members the add-in names, while the host's enums have many more.
    /// BackgroundStyle and LightingSource here have no members at all, so RenderingSettings reads 0
    /// for both, which is not a defined value of either.
    /// </summary>
    public enum DisplayUnitType { DUT_DECIMAL_INCHES }
    public enum UnitType { UT_Length }
    public enum StorageType { ElementId }
    public enum ParameterType { Material }
    public enum BuiltInParameterGroup { PG_MATERIALS = -5000105 } // host-side name for the material group
    public enum DistributionOfNormals { AtEachPoint, OnePerFace }
    public enum RenderNodeAction { Proceed }
    public enum BackgroundStyle { }
    public enum LightingSource { }
    public enum ViewType { Undefined, ThreeD, ProjectBrowser }
    public enum TransactionStatus { Uninitialized, Started, Committed, RolledBack }

    public class Document
    {
        readonly List<Element> m_Elements = new List<Element>();
        readonly Dictionary<ElementId, Element> m_ById = new Dictionary<ElementId, Element>();
        int m_NextId = 1000;
        View m_ActiveView;
        internal Transaction m_Open;
        internal List<ElementId> m_Selection = new List<ElementId>();

        // host-side: a new empty document; it joins application.Documents (the first one there is the active document)
        public Document(ApiApplication application, string title)
        {
            Application = application ?? throw new ArgumentNullException(nameof(application));
            Title = title;
            application.Documents.Insert(this);
        }
        public ApiApplication Application { get; }
        public string Title { get; }
        public bool IsModifiable => m_Open != null;
        public Element GetElement(ElementId id) => id != null && m_ById.TryGetValue(id, out Element e) ? e : null;
        public View ActiveView // the setter is host-side
        {
            get => m_ActiveView;
            set { if (value != null && value.Document != this) throw new ArgumentException("The view is not in this document."); m_ActiveView = value; }
        }
        // host-side: adds an element, giving it the next id
        public ElementId AddElement(Element element)
        {
            if (element.Document != null) throw new InvalidOperationException("The element is already in a document.");
            element.Id = new ElementId(m_NextId++); element.Document = this;
            m_Elements.Add(element); m_ById[element.Id] = element;
            return element.Id;
        }
        internal IList<Element> Elements => m_Elements;
    }

    public class DocumentSet : IEnumerable
    {
        readonly List<Document> m_Docs = new List<Document>();
        public void Insert(Document document) { if (!m_Docs.Contains(document)) m_Docs.Add(document); } // host-side
        public IEnumerator GetEnumerator() => m_Docs.ToList().GetEnumerator();
    }

    public class ElementSet { }
    public class CategorySet { }

    public class Transaction : IDisposable
    {
        readonly Document m_Doc;
        readonly string m_Name;
        TransactionStatus m_Status = TransactionStatus.Uninitialized;
        Dictionary<Element, Dictionary<Guid, Entity>> m_Saved;

        public Transaction(Document document, string name) { m_Doc = document ?? throw new ArgumentNullException(nameof(document)); m_Name = name; }
        public TransactionStatus Start()
        {
            if (m_Status != TransactionStatus.Uninitialized) throw new InvalidOperationException("The transaction '" + m_Name + "' was already started.");
            if (m_Doc.m_Open != null) throw new InvalidOperationException("Another transaction is already open in the document.");
            m_Saved = m_Doc.Elements.ToDictionary(e => e, e => new Dictionary<Guid, Entity>(e.Entities));
            m_Doc.m_Open = this;
            return m_Status = TransactionStatus.Started;
        }
        public TransactionStatus Commit() { End(); return m_Status = TransactionStatus.Committed; }
        /// <summary>
        /// Only extensible-storage entities are restored here, and only for elements that were
        /// already in the document at Start. Elements added during the transaction stay in the
        /// document. The host's RollBack undoes every change made in the transaction.
        /// </summary>
        public TransactionStatus RollBack()
        {
            End();
            foreach (var kv in m_Saved) { kv.Key.Entities.Clear(); foreach (var en in kv.Value) kv.Key.Entities.Add(en.Key, en.Value); }
            return m_Status = TransactionStatus.RolledBack;
        }
        void End()
        {
            if (m_Status != TransactionStatus.Started) throw new InvalidOperationException("The transaction '" + m_Name + "' is not open.");
            m_Doc.m_Open = null;
        }
        public void Dispose() { if (m_Status == TransactionStatus.Started) RollBack(); }
    }

    public class Element
    {
        internal readonly Dictionary<Guid, Entity> Entities = new Dictionary<Guid, Entity>();
        // host-side: an element; give it to Document.AddElement to get its id
        public Element(string name, Category category = null, Location location = null) { Name = name; Category = category; Location = location; }
        // host-side: the element's geometry, in coordinates local to its LocationPoint (world ones without it)
        public List<GeometryObject> LocalGeometry { get; } = new List<GeometryObject>();
        // host-side: the view an element drawn only there belongs to; InvalidElementId for model elements
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public string Name { get; }
        public Location Location { get; }
        public Category Category { get; }
        public Document Document { get; internal set; }
        public ParameterSet Parameters { get; } = new ParameterSet();
        /// <summary>
        /// The options argument is ignored here, so detail level and view settings never change the
        /// result. In the host, Options shapes the geometry that is returned.
        /// </summary>
        public GeometryElement get_Geometry(Options options)
        {
            if (LocalGeometry.Count == 0) return null;
            var geometry = new GeometryElement(LocalGeometry);
            return Location is LocationPoint lp ? geometry.GetTransformed(lp.Placement) : geometry;
        }
        public Entity GetEntity(Schema schema)
        {
            if (schema == null) throw new ArgumentNullException(nameof(schema));
            return Entities.TryGetValue(schema.GUID, out Entity e) ? e.Copy() : new Entity();
        }
        public void SetEntity(Entity entity)
        {
            if (entity == null || !entity.IsValid()) throw new ArgumentException("The entity is not valid.", nameof(entity));
            CheckModifiable();
            Entities[entity.Schema.GUID] = entity.Copy();
        }
        public bool DeleteEntity(Schema schema)
        {
            if (schema == null) throw new ArgumentNullException(nameof(schema));
            CheckModifiable();
            return Entities.Remove(schema.GUID);
        }
        void CheckModifiable()
        {
            if (Document == null || !Document.IsModifiable)
                throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
        }
    }

    public class ElementType : Element { public ElementType(string name) : base(name) { } }
    public class Family : Element { public Family(string name) : base(name) { } }
    public class FamilySymbol : ElementType
    {
        public FamilySymbol(string name, Family family) : base(name) { Family = family; }
        public Family Family { get; }
    }
    public class FamilyInstance : Element
    {
        public FamilyInstance(string name, FamilySymbol symbol, Category category, Location location) : base(name, category, location) { Symbol = symbol; }
        public FamilySymbol Symbol { get; }
    }
    public class RevitLinkType : ElementType { public RevitLinkType(string name) : base(name) { } }
    public class RevitLinkInstance : Element
    {
        readonly Transform m_Transform;
        public RevitLinkInstance(string name, Transform transform) : base(name) { m_Transform = transform; }
        public Transform GetTransform() => m_Transform;
    }
    public class Group : Element
    {
        readonly List<ElementId> m_Members;
        public Group(string name, IEnumerable<ElementId> memberIds, Category category = null) : base(name, category) { m_Members = memberIds.ToList(); }
        public IList<ElementId> GetMemberIds() => m_Members.ToList();
    }
    public class SpatialElement : Element { public SpatialElement(string name = "", Category category = null) : base(name, category) { } }

    public class Material : Element
    {
        public Material(string name, Color color, int transparency = 0, int shininess = 0, int smoothness = 50, bool glow = false) : base(name)
        { Color = color; Transparency = transparency; Shininess = shininess; Smoothness = smoothness; Glow = glow; }
        public Color Color { get; }
        public int Transparency { get; }
        public int Shininess { get; }
        public int Smoothness { get; }
        public bool Glow { get; }
    }

    public class View : Element
    {
        readonly RenderingSettings m_Rendering = new RenderingSettings();
        public View(string name, ViewType viewType) : base(name) { ViewType = viewType; }
        public string ViewName => Name;
        public ViewType ViewType { get; }
        public SunAndShadowSettings SunAndShadowSettings { get; } = new SunAndShadowSettings();
        public RenderingSettings GetRenderingSettings() => m_Rendering;
    }
    public class View3D : View
    {
        readonly ViewOrientation3D m_Orientation;
        public View3D(string name, ViewOrientation3D orientation, bool isPerspective = true) : base(name, ViewType.ThreeD) { m_Orientation = orientation; IsPerspective = isPerspective; }
        public ViewOrientation3D GetOrientation() => m_Orientation;
        public bool IsPerspective { get; }
    }
    public class ViewOrientation3D
    {
        public ViewOrientation3D(XYZ eyePosition, XYZ forwardDirection, XYZ upDirection) { EyePosition = eyePosition; ForwardDirection = forwardDirection.Normalize(); UpDirection = upDirection.Normalize(); }
        public XYZ EyePosition { get; }
        public XYZ ForwardDirection { get; }
        public XYZ UpDirection { get; }
    }
    public class SunAndShadowSettings { internal SunAndShadowSettings() { } }
    public class RenderingSettings
    {
        internal RenderingSettings() { }
        public BackgroundStyle BackgroundStyle { get; }
        public LightingSource LightingSource { get; }
    }

    public class Location { }
    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point, double rotation = 0) { Point = point; Rotation = rotation; }
        public XYZ Point { get; }
        public double Rotation { get; }
        internal Transform Placement => new Transform(Point, new XYZ(Math.Cos(Rotation), Math.Sin(Rotation), 0), new XYZ(-Math.Sin(Rotation), Math.Cos(Rotation), 0), XYZ.BasisZ);
    }

    public class Category
    {
        public Category(string name, Material material = null) { Name = name; Material = material; }
        public string Name { get; } // host-side
        public Material Material { get; }
        public CategoryNameMap SubCategories { get; } = new CategoryNameMap();
    }
    public class CategoryNameMap : IEnumerable
    {
        readonly Dictionary<string, Category> m_Map = new Dictionary<string, Category>();
        public void Insert(string name, Category category) => m_Map[name] = category; // host-side
        public bool Contains(string name) => m_Map.ContainsKey(name);
        public int Size => m_Map.Count;
        public IEnumerator GetEnumerator() => m_Map.Values.ToList().GetEnumerator();
    }

    public class Definition
    {
        public Definition(BuiltInParameterGroup parameterGroup, ParameterType parameterType) { ParameterGroup = parameterGroup; ParameterType = parameterType; } // host-side
        public BuiltInParameterGroup ParameterGroup { get; }
        public ParameterType ParameterType { get; }
    }
    public class Parameter
    {
        readonly ElementId m_Value;
        public Parameter(Definition definition, ElementId value) { Definition = definition; m_Value = value; } // host-side: an ElementId parameter
        public Definition Definition { get; }
        /// <summary>
        /// Every parameter in this stub stores an ElementId. In the host, StorageType follows the
        /// parameter's definition and can also be Integer, Double, String or None.
        /// </summary>
        public StorageType StorageType => StorageType.ElementId;
        public ElementId AsElementId() => m_Value;
    }
    public class ParameterSet : IEnumerable
    {
        readonly List<Parameter> m_Params = new List<Parameter>();
        public void Insert(Parameter parameter) => m_Params.Add(parameter); // host-side
        public IEnumerator GetEnumerator() => m_Params.ToList().GetEnumerator();
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        readonly Document m_Doc;
        readonly List<Func<Element, bool>> m_Filters = new List<Func<Element, bool>>();
        public FilteredElementCollector(Document document) { m_Doc = document ?? throw new ArgumentNullException(nameof(document)); }
        FilteredElementCollector Where(Func<Element, bool> f) { m_Filters.Add(f); return this; }
        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
        public FilteredElementCollector WhereElementIsViewIndependent() => Where(e => e.OwnerViewId == ElementId.InvalidElementId);
        public IEnumerator<Element> GetEnumerator() => m_Doc.Elements.Where(e => m_Filters.All(f => f(e))).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class DocumentOpenedEventArgs : EventArgs { public DocumentOpenedEventArgs(Document document) { Document = document; } public Document Document { get; } }
    public class DocumentSavingEventArgs : EventArgs { public DocumentSavingEventArgs(Document document) { Document = document; } public Document Document { get; } }
}

// Namespaces the add-in imports; each needs one public type.
namespace Autodesk.Revit.DB.Architecture { public class Room : SpatialElement { public Room(string name = "") : base(name) { } } }
namespace Autodesk.Revit.DB.IFC { public class ExporterIFC { } }
namespace Autodesk.Revit.DB.Electrical { public class Wire : Element { public Wire(string name = "") : base(name) { } } }
namespace Autodesk.Revit.DB.Structure { public enum StructuralType { NonStructural } }
