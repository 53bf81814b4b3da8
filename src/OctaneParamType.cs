/*
 * Lists the value kinds a parameter can hold: booleans, ints, floats, 2 to 4 component vectors,
 * strings, their array forms, and an unknown fallback.
 */
namespace OctaneRenderPlugin {
    public enum OctaneParamType {
        /// <summary>
        /// Being first, this has value 0, so default(OctaneParamType) and unset fields read as
        /// unknown.
        /// </summary>
        PARAMTYPE_UNKNOWN,
        PARAMTYPE_BOOL,
        PARAMTYPE_INT,
        PARAMTYPE_INT2,
        PARAMTYPE_INT3,
        PARAMTYPE_FLOAT,
        PARAMTYPE_FLOAT2,
        PARAMTYPE_FLOAT3,
        PARAMTYPE_FLOAT4,
        PARAMTYPE_STRING,
        /// <summary>
        /// Array kinds repeat the scalar order, so each sits nine above its scalar, e.g. BOOL 1,
        /// ARRAY_BOOL 10.
        /// </summary>
        PARAMTYPE_ARRAY_BOOL,
        PARAMTYPE_ARRAY_INT,
        PARAMTYPE_ARRAY_INT2,
        PARAMTYPE_ARRAY_INT3,
        PARAMTYPE_ARRAY_FLOAT,
        PARAMTYPE_ARRAY_FLOAT2,
        PARAMTYPE_ARRAY_FLOAT3,
        PARAMTYPE_ARRAY_FLOAT4,
        PARAMTYPE_ARRAY_STRING
    }
}
