/*
 * Receives Revit's export callbacks and gathers the geometry of a whole view into one set of flat
 * arrays, then builds a single renderer mesh from them in Finish. A stack of transforms follows
 * nested instances and links, so each polymesh is placed in model space, converted to millimetres
 * and remapped on its axes. OnMaterial chooses the material index that the facets of following
 * polymeshes take. The per-mesh counters offset each mesh's local indices into the shared arrays.
 * Invalid meshes or full buffers set m_AbortLoad, which IsCanceled reports back to the exporter,
 * as does the global cancel flag.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.Revit.Utility;

#region Namespaces
using Autodesk.Revit;
using Autodesk.Revit.UI;
using System.Runtime.InteropServices;
#endregion

namespace OctaneRenderPlugin
{
  public class MyExportContext : IExportContext
  {
    #region Member variables

    /// <summary>
    /// Set on an invalid mesh, when a buffer fills up, or when the global cancel flag is seen. It
    /// is never set back to false within this class.
    /// </summary>
    public bool m_AbortLoad;                                              // Set this to true to cancel the export

    /// <summary>
    /// Read from the configuration once, when the object is created. It sets the size of every
    /// buffer, so it caps vertices, normals and UVs as well as polygons.
    /// </summary>
    private long m_NumTriangles = UiManager.GetConfiguration().m_ConfigurationData.MaximumPolygons;            // Total number of triangles

    public long m_NumElements;                                            // Count how many elements were processed.

    public int m_NumElementsWithoutMaterial;                              // Elements whose geometry came with no material.

    private bool m_ElementHasMaterial;                                    // Set once the current element reports a material.

    /// <summary>
    /// Index 0 is the "Unknown" entry for id -1 that the constructor adds, so geometry seen before
    /// any material takes that index.
    /// </summary>
    public int m_CurrentMaterialIndex = 0;                                // Index of current material.

    public ApiVector[] m_Vertices;                                        // Array containing vertices

    private int[] m_PolyVertexIndices;                                    // Vertex indices of polygons

    private int[] m_VerticesPerPoly;                                      // Array of vertices per polygon, always 3 in this case

    private ApiVector[] m_Normals;                                        // Normals

    private int[] m_PolyNormalIndices;                                    // Normal indices of polygons

    private ApiVector[] m_Uvws;                                           // Uvs

    private int[] m_PolyUvwIndices;                                       // UV indices of polygons

    private int[] m_PolyMaterialIndices;                                  // Polygon material indices

    private float m_TextureScaleAdjustment = 2.45f;                       // This is a quick hack to fix the image scaling problem

    /// <summary>
    /// Each counter is the next free slot in its array and, at the end, the number of entries
    /// written. m_VertexIndex and m_UvIndex move together because the mesh check makes the point
    /// count equal the UV count.
    /// </summary>
    private int m_VertexIndex;                                            // counter
    private int m_NormalIndex;                                            // counter
    private int m_UvIndex;                                                // counter
    private int m_PolygonIndex;                                           // counter

    public MaterialLookupInt _materials;                                  // A lookup table of material references

    private Document m_document;                                          // Revit document object

    /// <summary>
    /// True while the current element is a proxy. OnPolymesh drops geometry while it is set, and
    /// OnElementEnd clears it.
    /// </summary>
    private bool m_IgnoreElement = false;                                 // Used to tell the export context to ignore the element

    private View3D m_view;                                                // current view

    #endregion

    #region Exportable ObjectMesh
    /// <summary>
    /// Stays zero until Finish creates the mesh, and stays zero if no vertex was exported.
    /// </summary>
    public IntPtr m_ObjectMesh = IntPtr.Zero;
    #endregion

    #region MyExportContext constructor
    /// <summary>
    /// The per-point arrays get m_NumTriangles slots and the per-corner index arrays get three
    /// times that many. Every array is allocated up front for the largest scene allowed.
    /// </summary>
    public MyExportContext()
    {
      m_VerticesPerPoly = new int[m_NumTriangles];
      m_Vertices = new ApiVector[m_NumTriangles];
      m_PolyVertexIndices = new int[m_NumTriangles * 3];
      m_Normals = new ApiVector[m_NumTriangles];
      m_PolyNormalIndices = new int[m_NumTriangles * 3];
      m_Uvws = new ApiVector[m_NumTriangles];
      m_PolyUvwIndices = new int[m_NumTriangles * 3];
      m_PolyMaterialIndices = new int[m_NumTriangles];

      m_document = HostManager.GetCurrentDocument();

      // The identity at the bottom of the stack means Peek always has a transform, even for
      // geometry outside any instance or link.
      m_TransformationStack.Push(Transform.Identity);

      _materials = new MaterialLookupInt();
      _materials.AddMaterial(new ElementId(-1));
    }
    #endregion MyExportContext constructor

    #region OnPolymesh
    /// <summary>
    /// Appends one polymesh to the shared arrays: first its points, normals and UVs, then one
    /// triangle per facet with indices shifted by where this mesh's data began. Any early return
    /// leaves the data written so far in place.
    /// </summary>
    public void OnPolymesh(PolymeshTopology node)
    {
      try
      {
        // DoEvents lets the setup form repaint its status text while Revit is still running the
        // export.
        UiManager.GetSetupForm().SetStatusText("Loading Scene Element " + m_NumElements + ". Pls wait...");
        System.Windows.Forms.Application.DoEvents();
        if (m_IgnoreElement)
          return;

        Transform currTransformation = m_TransformationStack.Peek();

        // Corner UV indices reuse the vertex indices, so a mesh with a different number of UVs and
        // points cannot be stored this way and aborts the export.
        if (node.NumberOfPoints != node.NumberOfUVs)
        {
          Application.thisApp.m_UiApplication.Application.WriteJournalComment("Invalid polymesh node", false);
          MessageBox.Show("Invalid polymesh node");
          m_AbortLoad = true;
          return;
        }

        // Start offsets of this mesh in the shared arrays, taken before any data is appended. The
        // facet loop adds them to the mesh-local indices.
        int currentVertexIndex = m_VertexIndex;
        int currentNormalIndex = m_NormalIndex;
        int currentPolygonIndex = m_PolygonIndex;

        #region Vertices
        foreach (XYZ point in node.GetPoints())
        {
          // The top of the stack is the combined transform of every enclosing instance and link.
          XYZ transformedPoint = currTransformation.OfPoint(point);

          m_Vertices[m_VertexIndex] = HostManager.ConvertAxis(
            HostManager.ConvertFeetToMillimetres(transformedPoint.X),
            HostManager.ConvertFeetToMillimetres(transformedPoint.Y),
            HostManager.ConvertFeetToMillimetres(transformedPoint.Z));

          m_VertexIndex++;

          // The check runs after the write, so at most m_NumTriangles - 1 vertices stay counted
          // before the export aborts. The normal, UV and polygon checks below follow the same
          // rule.
          if (m_VertexIndex >= m_NumTriangles)
          {
            Application.thisApp.m_UiApplication.Application.WriteJournalComment("Scene too large to load.  Vertex limit reached.", false);
            MessageBox.Show("Scene too large to load.  Vertex limit reached.");

            m_AbortLoad = true;
            return;
          }
        }
        #endregion

        #region Normals
        foreach (XYZ normal in node.GetNormals())
        {
          // Normals turn with the instance as the points do. They go through the same
          // feet-to-millimetre and axis conversion as positions, which scales them, so they are
          // not unit length afterwards.
          XYZ transformedNormal = currTransformation.OfVector(normal);

          m_Normals[m_NormalIndex] = HostManager.ConvertAxis(
            HostManager.ConvertFeetToMillimetres(transformedNormal.X),
            HostManager.ConvertFeetToMillimetres(transformedNormal.Y),
            HostManager.ConvertFeetToMillimetres(transformedNormal.Z));

          m_NormalIndex++;

          if (m_NormalIndex >= m_NumTriangles)
          {
            Application.thisApp.m_UiApplication.Application.WriteJournalComment("Scene too large to load.  Normals limit reached.", false);
            MessageBox.Show("Scene too large to load.  Normals limit reached.");

            m_AbortLoad = true;
            return;
          }
        }
        #endregion

        #region UV Coordinates
        // U and V are multiplied by m_TextureScaleAdjustment. For example, U = 1.0 is stored as
        // 2.45, and W is always 0.
        foreach (UV uv in node.GetUVs())
        {
          ApiVector v;
          v.x = (float)uv.U * m_TextureScaleAdjustment;
          v.y = (float)uv.V * m_TextureScaleAdjustment;
          v.z = 0;

          m_Uvws[m_UvIndex] = v;
          m_UvIndex++;

          if (m_UvIndex >= m_NumTriangles)
          {
            Application.thisApp.m_UiApplication.Application.WriteJournalComment("Scene too large to load.  UV limit reached.", false);
            MessageBox.Show("Scene too large to load.  UV limit reached.");

            m_AbortLoad = true;
            return;
          }
        }
        #endregion

        #region Indices

        foreach (PolymeshFacet facet in node.GetFacets())
        {
          // Every facet takes the material chosen by the most recent OnMaterial call.
          m_PolyMaterialIndices[m_PolygonIndex] = m_CurrentMaterialIndex;
          m_VerticesPerPoly[m_PolygonIndex] = 3;
          m_PolyVertexIndices[m_PolygonIndex * 3] = facet.V1 + currentVertexIndex;
          m_PolyVertexIndices[m_PolygonIndex * 3 + 1] = facet.V2 + currentVertexIndex;
          m_PolyVertexIndices[m_PolygonIndex * 3 + 2] = facet.V3 + currentVertexIndex;

          // Normal indices depend on how the mesh supplies normals: one per point is indexed like
          // the vertices, one for the whole mesh is shared by all corners, and otherwise there is
          // one normal per facet.
          if (node.DistributionOfNormals == DistributionOfNormals.AtEachPoint) // One normal per point
          {
            m_PolyNormalIndices[m_PolygonIndex * 3] = facet.V1 + currentNormalIndex;
            m_PolyNormalIndices[m_PolygonIndex * 3 + 1] = facet.V2 + currentNormalIndex;
            m_PolyNormalIndices[m_PolygonIndex * 3 + 2] = facet.V3 + currentNormalIndex;
          }
          else if (node.DistributionOfNormals == DistributionOfNormals.OnePerFace)
          {
            // With a single normal per mesh, that normal is the last one written, at m_NormalIndex
            // - 1.
            m_PolyNormalIndices[m_PolygonIndex * 3] = m_NormalIndex - 1;
            m_PolyNormalIndices[m_PolygonIndex * 3 + 1] = m_NormalIndex - 1;
            m_PolyNormalIndices[m_PolygonIndex * 3 + 2] = m_NormalIndex - 1;
          }
          else
          {
            // One normal per facet: every corner points at its facet's normal in this mesh.
            m_PolyNormalIndices[m_PolygonIndex * 3] = m_PolygonIndex - currentPolygonIndex + currentNormalIndex;
            // For example, with currentPolygonIndex 50 and currentNormalIndex 100, the facet at
            // m_PolygonIndex 52 is the mesh's third facet and uses normal 102.
            m_PolyNormalIndices[m_PolygonIndex * 3 + 1] = m_PolygonIndex - currentPolygonIndex + currentNormalIndex;
            m_PolyNormalIndices[m_PolygonIndex * 3 + 2] = m_PolygonIndex - currentPolygonIndex + currentNormalIndex;
          }

          // UVs were appended in step with the points, so the vertex offset is also correct for
          // the UV array.
          m_PolyUvwIndices[m_PolygonIndex * 3] = facet.V1 + currentVertexIndex;
          m_PolyUvwIndices[m_PolygonIndex * 3 + 1] = facet.V2 + currentVertexIndex;
          m_PolyUvwIndices[m_PolygonIndex * 3 + 2] = facet.V3 + currentVertexIndex;

          m_PolygonIndex++;
          // Unlike the other limits, the polygon limit check suggests raising the limit in the
          // configuration.
          if (m_PolygonIndex >= m_NumTriangles)
          {
            Application.thisApp.m_UiApplication.Application.WriteJournalComment("Scene too large to load.  Polygon limit reached.  This limit can be increased in the Configuration.", false);
            MessageBox.Show("Scene too large to load.  Polygon limit reached.  This limit can be increased in the Configuration.");

            m_AbortLoad = true;
            return;
          }
        }
        #endregion

      }
      catch (Exception e)
      {
        // Errors are shown to the user and the export goes on with the next callback.
        UiManager.DisplayException("OnPolymesh", e);
      }
    }
    #endregion

    #region OnMaterial
    public void OnMaterial(MaterialNode node)
    {
      try
      {
        // An invalid id means the geometry has no material and falls through to index 0.
        if (node.MaterialId != ElementId.InvalidElementId)
        {
          m_ElementHasMaterial = true;
          // Marks the element as having a material and reuses the index of a material already
          // seen, so repeated materials do not add names.
          m_CurrentMaterialIndex = _materials.AddMaterial(node.MaterialId);
          if (node.HasOverriddenAppearance)
          {
            Autodesk.Revit.Utility.Asset asset = node.GetAppearanceOverride();
            foreach (AssetProperty subAsset in asset.GetAllConnectedProperties())
            {

            }

            IList<string> connectedProperties = asset.GetConnectedPropertiesNames();
            foreach (string s in connectedProperties)
            {

            }

            AssetType type = asset.AssetType;
            int connectedPropertiesCount = asset.NumberOfConnectedProperties;
            int propertyCount = asset.Size;
            string title = asset.Title;
            var propertyType = asset.Type;

            for (int i = 0; i < propertyCount; i++)
            {
              Autodesk.Revit.Utility.AssetProperty prop = asset[i];
            }
          }
        }
        else
        {
          // Geometry without a material takes index 0, the "Unknown" material.
          m_CurrentMaterialIndex = 0;
        }
      }
      catch (Exception e)
      {
        UiManager.DisplayException("OnMaterial", e);
      }
    }
    #endregion

    #region Finish
    /// <summary>
    /// Turns everything collected into a single renderer mesh, using each counter as the number of
    /// entries to pass.
    /// </summary>
    public void Finish()
    {
      try
      {
        UiManager.GetSetupForm().SetStatusText("Voxelizing. Pls wait...");
        System.Windows.Forms.Application.DoEvents();

        // An empty export leaves m_ObjectMesh at zero and skips the renderer calls, which would
        // otherwise pass ref [0] for empty data.
        if (m_VertexIndex == 0)
        {
          m_ObjectMesh = IntPtr.Zero;
          return;
        }
        // Create an Octane Render mesh object
        m_ObjectMesh = OctaneWrapper.CreateObjectMesh();

        // Create material names
        IntPtr[] materialNames = new IntPtr[_materials.Count];
        int i = 0;
        // Names follow the lookup's key order. An id that does not resolve to a Material is named
        // "Unknown".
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

        // Set the Octane Render mesh data
        OctaneWrapper.SetVerticesPerPoly(m_ObjectMesh, ref m_VerticesPerPoly[0], m_PolygonIndex);
        // The polygon counter limits the per-polygon data and three times its value limits the
        // per-corner index data, while vertices, normals and UVs each use their own counter.
        OctaneWrapper.SetVertices(m_ObjectMesh, ref m_Vertices[0], m_VertexIndex);

        OctaneWrapper.SetPolyVertexIndices(m_ObjectMesh, ref m_PolyVertexIndices[0], m_PolygonIndex * 3);
        OctaneWrapper.SetNormals(m_ObjectMesh, ref m_Normals[0], m_NormalIndex);

        // Set the Normal indices
        OctaneWrapper.SetPolyNormalIndices(m_ObjectMesh, ref m_PolyNormalIndices[0], m_PolygonIndex * 3);
        OctaneWrapper.SetUvws(m_ObjectMesh, ref m_Uvws[0], m_UvIndex);
        OctaneWrapper.SetPolyUvwIndices(m_ObjectMesh, ref m_PolyUvwIndices[0], m_PolygonIndex * 3);
        OctaneWrapper.SetPolyMaterialIndices(m_ObjectMesh, ref m_PolyMaterialIndices[0], m_PolygonIndex);
        OctaneWrapper.SetMaterialNames(m_ObjectMesh, ref materialNames[0], _materials.Count);
        // The renderer keeps its own copy of the names.
        foreach (IntPtr materialName in materialNames)
          System.Runtime.InteropServices.Marshal.FreeHGlobal(materialName);
      }
      catch (Exception e)
      {
        UiManager.DisplayException("Finish", e);
      }
    }
    #endregion

    #region IsCanceled
    /// <summary>
    /// The exporter polls this method. Once the global cancel flag has been seen, it keeps
    /// returning true even if that flag is later cleared.
    /// </summary>
    public bool IsCanceled()
    {
      if (RenderManager.m_CancelLoad)
      {
        m_AbortLoad = true;
      }

      return m_AbortLoad;
    }
    #endregion

    #region OnDaylightPortal
    public void OnDaylightPortal(DaylightPortalNode node)
    {
    }
    #endregion

    #region OnElementBegin
    /// <summary>
    /// Resets the per-element material flag and marks proxy elements to be ignored. It always
    /// returns Proceed, so proxy geometry is still visited and then dropped in OnPolymesh.
    /// </summary>
    public RenderNodeAction OnElementBegin(ElementId elementId)
    {
      m_ElementHasMaterial = false;
      try
      {
        if (ProxyManager.m_Proxys.ContainsKey(elementId))
        {
          m_IgnoreElement = true;
        }
        else
        {
          m_IgnoreElement = false;
        }
      }
      catch (Exception e)
      {
        UiManager.DisplayException("OnElementBegin", e);
      }

      return RenderNodeAction.Proceed;
    }
    #endregion

    #region OnElementEnd
    /// <summary>
    /// Counts every element, but counts an element as having no material only if it was not ignored
    /// and no valid material arrived for it.
    /// </summary>
    public void OnElementEnd(ElementId elementId)
    {
      m_NumElements++;                                // Count how many elements we have processed.
      if (!m_IgnoreElement && !m_ElementHasMaterial)
        m_NumElementsWithoutMaterial++;
      m_IgnoreElement = false;
    }
    #endregion

    #region OnFaceBegin
    public RenderNodeAction OnFaceBegin(FaceNode node)
    {
      return RenderNodeAction.Proceed;
    }
    #endregion

    #region OnFaceEnd
    public void OnFaceEnd(FaceNode node)
    {
    }
    #endregion

    #region OnInstanceBegin
    /// <summary>
    /// Pushes the parent transform combined with the instance transform, so nested instances build
    /// on each other. OnInstanceEnd pops it again.
    /// </summary>
    public RenderNodeAction OnInstanceBegin(InstanceNode node)
    {
      ElementId elementId = node.GetSymbolId();
      Element element = m_document.GetElement(elementId);
      m_TransformationStack.Push(m_TransformationStack.Peek().Multiply(node.GetTransform()));
      return RenderNodeAction.Proceed;
    }
    #endregion

    #region OnInstanceEnd
    public void OnInstanceEnd(InstanceNode node)
    {
      m_TransformationStack.Pop();
    }
    #endregion

    #region OnLight
    /// <summary>
    /// Lights, daylight portals and RPC content get no handling; these callbacks are left empty.
    /// </summary>
    public void OnLight(LightNode node)
    {
    }
    #endregion

    #region OnLinkBegin
    /// <summary>
    /// Pushes the link's transform on top of the current one so linked geometry lands in host
    /// coordinates. OnLinkEnd pops it.
    /// </summary>
    public RenderNodeAction OnLinkBegin(LinkNode node)
    {
      try
      {
        ElementId elementId = node.GetSymbolId();
        RevitLinkType linkedElement = m_document.GetElement(elementId) as RevitLinkType;
        string name = linkedElement.Name;
        m_TransformationStack.Push(m_TransformationStack.Peek().Multiply(node.GetTransform()));
      }
      catch (Exception e)
      {
        UiManager.DisplayException("OnLinkBegin", e);
      }

      return RenderNodeAction.Proceed;
    }
    #endregion

    #region OnLinkEnd
    public void OnLinkEnd(LinkNode node)
    {
      m_TransformationStack.Pop();
    }
    #endregion

    #region OnRPC
    public void OnRPC(RPCNode node)
    {
    }
    #endregion

    #region OnViewBegin
    /// <summary>
    /// Field initializers run before the constructor body, so this stack already exists when the
    /// constructor pushes the identity.
    /// </summary>
    private Stack<Transform> m_TransformationStack = new Stack<Transform>();

    /// <summary>
    /// Stores the exported 3D view in m_view. Any exception is reported and the export still goes
    /// on.
    /// </summary>
    public RenderNodeAction OnViewBegin(ViewNode node)
    {
      try
      {
        m_view = (m_document.GetElement(node.ViewId) as View3D);
        String name = m_view.ViewName;
        {
          ViewOrientation3D orientation = m_view.GetOrientation();
        }

        CameraInfo camera = node.GetCameraInfo();
        bool isPerspective = camera.IsPespective;
        RenderingSettings renderingSettings = m_view.GetRenderingSettings();
        BackgroundStyle backgroundStyle = renderingSettings.BackgroundStyle;
        {
          SunAndShadowSettings sunSetting = m_view.SunAndShadowSettings;
          LightingSource lightingSource = renderingSettings.LightingSource;
        }
      }
      catch (Exception e)
      {
        UiManager.DisplayException("OnViewBegin", e);
      }
      return RenderNodeAction.Proceed;
    }
    #endregion

    #region OnViewEnd
    public void OnViewEnd(ElementId elementId)
    {
    }
    #endregion

    #region Start
    /// <summary>
    /// Returning true lets the export begin.
    /// </summary>
    public bool Start()
    {
      return true;
    }
    #endregion Start
  }
}
