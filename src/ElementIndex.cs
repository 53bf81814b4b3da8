using Autodesk.Revit.DB;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// Identifies a host element by its id. The one id serves as the view, proxy and material
    /// index alike, so whichever index a caller reads, it gets the element it was built from.
    /// </summary>
    public class ElementIndex
    {
        public ElementId m_ViewIndex;
        public ElementId m_ProxyIndex;
        public ElementId m_MaterialIndex;

        public ElementIndex(ElementId elementId)
        {
            m_ViewIndex = elementId;
            m_ProxyIndex = elementId;
            m_MaterialIndex = elementId;
        }
    }
}
