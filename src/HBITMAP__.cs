/*
 * Declares a value type holding only a single int field.
 */
namespace OctaneRenderPlugin {
    
    
    public struct HBITMAP__
    {
        /// int
        public int unused;
    }
}
