/*
 * Collects triangle mesh data in flat arrays and turns it into one renderer mesh object. It then
 * connects that mesh's materials and any instance transforms into a geometry group node. The calls
 * must come in order: the caller sets m_NumTriangles, calls AllocateBuffers, fills the arrays
 * while advancing m_VerticesIndex and m_TriangleIndex, then calls PackBuffers, AddTransform as
 * often as needed, and ConnectMaterials. MaterialLookupInt gives each material id a dense index,
 * with index 0 taken by id -1, and its key order sets the list of material names. PointInt turns a
 * Revit point into integer millimetre coordinates.
 */
using System;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.Revit.UI;

#region Namespaces
using System.Runtime.InteropServices;
#endregion

namespace OctaneRenderPlugin
{
  #region class PoinInt
  /// <summary>
  /// Holds a point as whole-number millimetres, so points that differ only by a fraction of a
  /// millimetre after conversion compare as equal.
  /// </summary>
  class PointInt : IComparable<PointInt>
  {
    public int X { get; set; }
    public int Y { get; set; }
    public int Z { get; set; }

    public PointInt(XYZ p)
    {
      X = HostManager.ConvertFeetToMillimetres(p.X);
      Y = HostManager.ConvertFeetToMillimetres(p.Y);
      Z = HostManager.ConvertFeetToMillimetres(p.Z);
    }

    /// <summary>
    /// Orders points by X, then Y, then Z. For example, (1,2,3) against (1,5,0) gives X difference
    /// 0, so it returns the Y difference, 2 - 5 = -3, and the first point sorts before the second.
    /// </summary>
    public int CompareTo(PointInt a)
    {
      int d = this.X - a.X;
      if (d == 0)
      {
        d = this.Y - a.Y;
        if (d == 0)
        {
          d = this.Z - a.Z;
        }
      }
      return d;
    }
  }
  #endregion class PoinInt

  #region class GeometryHolder
  class GeometryHolder
  {
    public ApiVector[] m_Vertices;
    /// <summary>
    /// Number of vertices written so far. PackBuffers also uses it as the count of normals and UVs,
    /// so those three arrays must be filled in step.
    /// </summary>
    public int m_VerticesIndex;
    public int[] m_PolyVertexIndices;
    public int[] m_VerticesPerPoly;

    public ApiVector[] m_Normals;
    public int[] m_PolyNormalIndices;
    public ApiVector[] m_Uvws;
    public int[] m_PolyUvwIndices;
    public int[] m_PolyMaterialIndices;

    /// <summary>
    /// Set by the caller before AllocateBuffers. AllocateBuffers multiplies it by 3 in place, so
    /// after that call it no longer holds the count that was passed in.
    /// </summary>
    public int m_NumTriangles;
    /// <summary>
    /// Number of triangles written so far. PackBuffers uses it for the per-polygon counts and,
    /// times 3, for the per-corner index counts.
    /// </summary>
    public int m_TriangleIndex;
    public int m_vertexIndexOffset;
    public int m_ProcessedTriangles;
    public IntPtr m_ObjectMesh = IntPtr.Zero;

    public MaterialLookupInt _materials;

    public List<Transform> m_Transforms = new List<Transform>();

    public GeometryHolder()
    {
      _materials = new MaterialLookupInt();

    }

    #region AllocateBuffers
    /// <summary>
    /// Sizes the buffers from m_NumTriangles after tripling it. For an input of 10, the count
    /// becomes 30, the per-polygon arrays get 30 slots and the per-corner and vertex arrays get 90.
    /// Calling it a second time triples the count again and throws away any data already written.
    /// </summary>
    public void AllocateBuffers()
    {
      m_NumTriangles *= 3;
      m_VerticesPerPoly = new int[m_NumTriangles];
      m_Vertices = new ApiVector[m_NumTriangles * 3];
      m_VerticesIndex = 0;
      m_PolyVertexIndices = new int[m_NumTriangles * 3];
      m_Normals = new ApiVector[m_NumTriangles * 3];
      m_PolyNormalIndices = new int[m_NumTriangles * 3];
      m_Uvws = new ApiVector[m_NumTriangles * 3];
      m_PolyUvwIndices = new int[m_NumTriangles * 3];
      m_PolyMaterialIndices = new int[m_NumTriangles];

      // Gives id -1 index 0 in the lookup when the lookup is still empty. ConnectMaterials later
      // binds this entry to the "Unknown" pin.
      _materials.AddMaterial(new ElementId(-1));
    }
    #endregion AllocateBuffers

    #region PackBuffers
    /// <summary>
    /// Does nothing when no triangle was written, so m_ObjectMesh stays zero and ConnectMaterials
    /// skips the mesh. This check also keeps the ref [0] arguments below away from empty data.
    /// </summary>
    public void PackBuffers()
    {
      if (m_TriangleIndex == 0)
        return;

      // Create an Octane Render mesh object
      m_ObjectMesh = OctaneWrapper.CreateObjectMesh();

      // Create material names
      IntPtr[] materialNames = new IntPtr[_materials.Count];
      var i = 0;
      // Name i goes with the i-th key that the lookup enumerates. Ids that do not resolve to a
      // Material get the name "Unknown", which is the pin that ConnectMaterials fills for id -1.
      foreach (ElementId id in _materials.Keys)
      {
        Material material = HostManager.GetElement(id) as Material;
        if (material == null)
        {
          materialNames[i++] = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi("Unknown");
          continue;
        }
        string name = material.Name;
        materialNames[i++] = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(name);
      }

      // Passing element 0 by ref gives the native side the start of each array. The count that
      // follows limits how much of the array it reads.
      OctaneWrapper.SetVerticesPerPoly(m_ObjectMesh, ref m_VerticesPerPoly[0], m_TriangleIndex);
      OctaneWrapper.SetVertices(m_ObjectMesh, ref m_Vertices[0], m_VerticesIndex);

      OctaneWrapper.SetPolyVertexIndices(m_ObjectMesh, ref m_PolyVertexIndices[0], m_TriangleIndex * 3);
      OctaneWrapper.SetNormals(m_ObjectMesh, ref m_Normals[0], m_VerticesIndex);

      // Set the Normal indices
      OctaneWrapper.SetPolyNormalIndices(m_ObjectMesh, ref m_PolyNormalIndices[0], m_TriangleIndex * 3);
      OctaneWrapper.SetUvws(m_ObjectMesh, ref m_Uvws[0], m_VerticesIndex);
      OctaneWrapper.SetPolyUvwIndices(m_ObjectMesh, ref m_PolyUvwIndices[0], m_TriangleIndex * 3);
      OctaneWrapper.SetPolyMaterialIndices(m_ObjectMesh, ref m_PolyMaterialIndices[0], m_TriangleIndex);
      OctaneWrapper.SetMaterialNames(m_ObjectMesh, ref materialNames[0], _materials.Count);
      // The renderer keeps its own copy of the names.
      foreach (IntPtr materialName in materialNames)
        System.Runtime.InteropServices.Marshal.FreeHGlobal(materialName);
      OctaneWrapper.Evaluate(m_ObjectMesh);
    }
    #endregion PackBuffers

    #region ConnectMaterials
    /// <summary>
    /// Works only after PackBuffers has created a mesh. It binds a material node to each mesh
    /// material pin, then plugs either the mesh or a scatter node that wraps it into pin pinNum of
    /// the group.
    /// </summary>
    public void ConnectMaterials(IntPtr geometryGroupApiNode, int pinNum)
    {
      if (m_ObjectMesh != IntPtr.Zero)
      {
        foreach (ElementId id in _materials.Keys)
        {
          // The placeholder entry gets a new diffuse node whose smooth and diffuse parameters are
          // set to zero, bound to the pin named "Unknown".
          if (id.IntegerValue == -1)
          {
            IntPtr diffuse = OctaneWrapper.CreateNode((int)NodeType.NT_DIFFUSE_MAT);      // Diffuse material
            IntPtr pinNode = OctaneWrapper.GetPinNodeByName(diffuse, "smooth");
            OctaneWrapper.SetInt3Param(pinNode, 0, new Int3(0, 0, 0));
            pinNode = OctaneWrapper.GetPinNodeByName(diffuse, "diffuse");
            OctaneWrapper.SetFloat4Param(pinNode, 0, new Float4(0, 0, 0, 0));
            OctaneWrapper.SetPinNodeByPinName(m_ObjectMesh, "Unknown", diffuse);
          }
          else
          {
            Node materialNode = MaterialManager.GetMaterialNode(new ElementIndex(id));
            if (materialNode != null)
            {
              // The material's renderer nodes are built on first use only, so a material shared by
              // several holders is created once and then reused.
              if (materialNode.m_OctaneApiNode == IntPtr.Zero)
              {
                materialNode.CreateOctaneApiNodesForAllPins(); 									// Recursive
              }
              OctaneWrapper.SetPinNodeByPinName(m_ObjectMesh, materialNode.m_PinName, materialNode.m_OctaneApiNode);
            }
          }
        }

        #region Connect instances / transformations
        // Instances are expressed as one scatter node that holds the mesh together with a float
        // array of 12 values per transform.
        if (m_Transforms.Count > 0)
        {
          IntPtr scatterNode = OctaneWrapper.CreateNode((int)OctaneNodeType.NODETYPE_GEOMETRY_SCATTER);  // Scatter node

          uint elements;
          float[] par = new float[m_Transforms.Count * 12];
          int i = 0;
          foreach (Transform aTransform in m_Transforms)
          {
            PointInt origin = new PointInt(aTransform.Origin);
            ApiVector v;
            v = HostManager.ConvertAxis(origin.X, origin.Y, origin.Z);

            // Each transform is written as a 3x4 row-major matrix. The rows come in X, Z, Y order
            // and the columns in BasisX, BasisZ, BasisY order, and the fourth column holds the
            // origin after millimetre and axis conversion. The identity transform therefore stays
            // identity: row 0 is 1,0,0, row 1 is 0,1,0 and row 2 is 0,0,1.
            par[i * 12] = (float)aTransform.BasisX.X;
            par[i * 12 + 1] = (float)aTransform.BasisZ.X;
            par[i * 12 + 2] = (float)aTransform.BasisY.X;
            par[i * 12 + 3] = v.x;

            par[i * 12 + 4] = (float)aTransform.BasisX.Z;
            par[i * 12 + 5] = (float)aTransform.BasisZ.Z;
            par[i * 12 + 6] = (float)aTransform.BasisY.Z;
            par[i * 12 + 7] = v.y;

            par[i * 12 + 8] = (float)aTransform.BasisX.Y;
            par[i * 12 + 9] = (float)aTransform.BasisZ.Y;
            par[i * 12 + 10] = (float)aTransform.BasisY.Y;
            par[i * 12 + 11] = v.z;
            ++i;
          }

          elements = (uint)(m_Transforms.Count * 12);

          OctaneWrapper.SetPinNodeByPinNumber(scatterNode, 0, m_ObjectMesh);
          OctaneWrapper.SetFloatArrayParam(scatterNode, 0,
              ref par[0], elements);
          OctaneWrapper.SetPinNodeByPinNumber(geometryGroupApiNode, pinNum, scatterNode);
          // Returns here so that the group pin keeps the scatter node and is not then overwritten
          // by the raw mesh below.
          return;
        }

        OctaneWrapper.SetPinNodeByPinNumber(geometryGroupApiNode, pinNum, m_ObjectMesh);
        #endregion
      }
    }
    #endregion

    #region AddTransform
    public void AddTransform(Transform transform)
    {
      m_Transforms.Add(transform);
    }
    #endregion AddTransform

  }
  #endregion class GeometryHolder

  #region Material int lookup table
  /// <summary>
  /// Maps material ids to consecutive indices, which fixes the order of material names and the
  /// per-polygon material indices.
  /// </summary>
  public class MaterialLookupInt : Dictionary<ElementId, int>
  {
    class MaterialIntEqualityComparer : IEqualityComparer<ElementId>
    {
      public bool Equals(ElementId p, ElementId q)
      {
        // Two ids count as equal when Compare returns 0. Hashing uses the id's string form, so
        // equal ids must print the same for lookups to find them.
        return (0 == p.Compare(q));
      }

      public int GetHashCode(ElementId p)
      {
        return p.ToString().GetHashCode();
      }
    }

    public MaterialLookupInt()
      : base(new MaterialIntEqualityComparer())
    {
    }

    /// <summary>
    /// Returns the id's existing index, or gives it the next index, which equals Count. On a fresh
    /// lookup, -1 gets 0, id 42 gets 1, and adding 42 again returns 1 without adding an entry.
    /// </summary>
    public int AddMaterial(ElementId materialId)
    {
      if (base.ContainsKey(materialId))
      {
        return base[materialId];
      }
      else
      {
        int materialIndex = Count;
        base[materialId] = materialIndex;
        return materialIndex;
      }
    }
  }
  #endregion Material int lookup table
}
