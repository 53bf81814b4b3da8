using System;
using System.Runtime.InteropServices;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// Four floats passed to and from the renderer (colours, float values, positions). A struct so
    /// that copies can be compared for changes; the public fields are part of the saved XML.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Float4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Float4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    /// <summary>
    /// Three ints passed to and from the renderer (int, bool, enum and resolution values).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Int3
    {
        public int x;
        public int y;
        public int z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>
    /// A mesh vertex, normal or uvw; blittable, since arrays of it are handed to the renderer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ApiVector
    {
        public float x;
        public float y;
        public float z;

        public ApiVector(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>
    /// The kind of node a pin takes. The values match the renderer library's pin types.
    /// </summary>
    public enum PinType
    {
        PINTYPE_UNKNOWN = 0,
        PINTYPE_BOOL,
        PINTYPE_FLOAT,
        PINTYPE_INT,
        PINTYPE_ENUM,
        PINTYPE_TEXTURE,
        PINTYPE_EMISSION,
        PINTYPE_MEDIUM,
        PINTYPE_DISPLACEMENT,
        PINTYPE_ENVIRONMENT,
        PINTYPE_MATERIAL,
        PINTYPE_CAMERA,
        PINTYPE_IMAGER,
        PINTYPE_POSTPROCESSING,
        PINTYPE_KERNEL,
        PINTYPE_GEOMETRY,
        PINTYPE_TRANSFORM,
        PINTYPE_PROJECTION,
        PINTYPE_FILMSETTINGS,
        PINTYPE_RENDERPASSES,
        PINTYPE_ANIMATION
    }

    /// <summary>
    /// Details of one pin of a renderer node, filled by OctaneWrapper.GetPinInfo. The layout
    /// matches the native struct: C++ bools are one byte, the full name a 64 byte buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct PinInfo
    {
        public PinType mType;
        public int mComponentCount;
        public float mMinValue;
        public float mMaxValue;
        [MarshalAs(UnmanagedType.I1)]
        public bool mIsLogLinCapable;
        [MarshalAs(UnmanagedType.I1)]
        public bool mUseLogByDefault;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string mFullPinName;
        public IntPtr mToolTip;
    }

    /// <summary>
    /// Renderer node type ids. The value is the row of OctaneWrapper.ApiNodeTypesStr. Members
    /// named NT_ with the value of a NODETYPE_ member are the same type under a second name.
    /// FLOAT3DAYLIGHTSYSTEM, EMISSION_NULL and CAMERARESPONSEDIST are the add-in's own markers and
    /// are never created in the renderer.
    /// </summary>
    public enum OctaneNodeType
    {
        NODETYPE_UNKNOWN = 0,
        NODETYPE_FLOAT = 1,
        NODETYPE_INT = 2,
        NODETYPE_BOOL = 3,
        NODETYPE_MESH = 4,
        NODETYPE_GEOMETRY_SCATTER = 5,
        NODETYPE_FLOAT2 = 7,
        NODETYPE_FLOAT3 = 8,
        NODETYPE_INT2 = 10,
        NT_OBJECTLAYER_MAP = 11,
        NODETYPE_INT2RESOLUTION = 12,
        NODETYPE_THINLENSCAMERA = 13,
        NODETYPE_PANORAMIC_CAMERA = 14,
        NT_CAM_BAKING = 15,
        NODETYPE_MATERIAL_GLOSSY = 16,
        NODETYPE_MATERIAL_DIFFUSE = 17,
        NODETYPE_MATERIAL_SPECULAR = 18,
        NODETYPE_MATERIAL_MIX = 19,
        NODETYPE_MATERIAL_PORTAL = 20,
        NODETYPE_FLOATTEXTURE = 21,
        NODETYPE_TEXTURE_RGBSPECTRUM = 22,
        NODETYPE_TEXTURE_GAUSSIANSPECTRUM = 23,
        NODETYPE_TEXTURE_IMAGE = 24,
        NODETYPE_TEXTURE_ALPHAIMAGE = 25,
        NODETYPE_TEXTURE_FLOATIMAGE = 26,
        NT_EMIS_TEXTURE = 28,
        NODETYPE_DISPLACEMENT = 31,
        NODETYPE_DAYLIGHTENVIRONMENT = 32,
        NT_ENV_DOME = 32,
        NODETYPE_TEXTUREENVIRONMENT = 33,
        NODETYPE_CAMERAIMAGER = 34,
        NODETYPE_POSTPROCESSING = 35,
        NODETYPE_PMCKERNEL = 36,
        NODETYPE_DIRECTLIGHTINGKERNEL = 37,
        NODETYPE_PATHTRACINGKERNEL = 38,
        NODETYPE_INFOCHANNELKERNEL = 39,
        NT_TRANSFORM_VALUE = 40,
        NT_PROJ_BOX = 42,
        NT_RENDER_PASSES = 46,
        NT_ANIMATION_SETTINGS = 47,
        NODETYPE_FLOAT3DAYLIGHTSYSTEM = 53,
        NODETYPE_EMISSION_NULL = 54,
        NODETYPE_CAMERARESPONSEDIST = 55,
        NODETYPE_RENDER_TARGET = 56,
        NT_RENDER_TARGET = 56,
        NODETYPE_LISTINT = 57
    }

    /// <summary>
    /// Renderer node type ids under the renderer's own names (the same values as OctaneNodeType).
    /// </summary>
    public enum NodeType
    {
        NT_GEO_GROUP = 6,
        NT_DIFFUSE_MAT = 17
    }

    public static class OctaneConstants
    {
        /// <summary>
        /// Node type ids used by the proxy placement chain (the same values as OctaneNodeType).
        /// NT_FLOAT4_CONST is the plain float value node, whose Float4 param 0 holds x, y and z.
        /// </summary>
        public enum NodeType
        {
            NT_FLOAT4_CONST = 1,
            NT_GEO_TRANSFORM = 9,
            NT_TRANSFORM_VALUE = 40
        }
    }

    /// <summary>
    /// What the renderer reports about the current render target: meshes reachable through its
    /// "mesh" pin, their triangles (times scatter instances), distinct connected materials, and
    /// the samples rendered so far.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RenderStatistics
    {
        public int mMeshCount;
        public int mTriangleCount;
        public int mMaterialCount;
        public int mSampleCount;
    }
}
