using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// Holds the render target of each 3D view that has its own, keyed by the view's element id.
    /// </summary>
    public class ViewElementManager
    {
        protected static Dictionary<ElementId, Node> m_Views = new Dictionary<ElementId, Node>();

        protected static void CreateViewDictionary()
        {
            m_Views = new Dictionary<ElementId, Node>();
        }
    }
}
