/*
 * Declares the add-in's entry points into the native renderer library and gives managed signatures
 * to the calls that need marshalling help. Callers get node, mesh and renderer objects only as
 * IntPtr handles, which they pass back into later calls; nothing here tracks or frees them. A
 * native function that returns a string is imported privately under an EntryPoint alias and
 * wrapped by a public method of the native name that copies the text. Setters that take Float4 or
 * Int3 are wrapped the same way so callers pass the struct by value while the library gets a
 * pointer. The static tables map node type ids and camera response ids to their names for the rest
 * of the add-in.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// The add-in's P/Invoke access to the renderer library ("OctaneWrapper"). Strings come back as
    /// native char pointers owned by the library and are copied with Marshal.PtrToStringAnsi;
    /// structs that callers pass by value go to the library by reference.
    /// </summary>
    public static class OctaneWrapper
    {
        /// <summary>
        /// DllImport resolves this name by the platform's library search rules, for example
        /// OctaneWrapper.dll on Windows. The library is loaded at the first call to any extern
        /// below, so a missing library surfaces as DllNotFoundException at that call rather than
        /// when the class is first used.
        /// </summary>
        private const string Dll = "OctaneWrapper";

        /// <summary>
        /// One row per renderer node type id: [id, 0] the key saved in XML and Revit storage,
        /// [id, 1] the category (types of one category may replace each other in the node type
        /// combo), [id, 2] the display name. Scans stop at the "end" row.
        /// </summary>
        public static string[,] ApiNodeTypesStr = new string[,]
        {
            { "unknown", "Unknown", "Unknown" },                                    // 0
            { "float", "Float", "Float Value" },
            { "int", "Int", "Int Value" },
            { "bool", "Bool", "Bool Value" },
            { "mesh", "Geometry", "Mesh" },
            { "scatter", "Geometry", "Scatter" },                                   // 5
            { "geometryGroup", "Geometry", "Geometry Group" },
            { "float2", "Float", "Float2 Value" },
            { "float3", "Float", "Float3 Value" },
            { "placement", "Geometry", "Placement" },
            { "int2", "Int", "Int2 Value" },                                        // 10
            { "objectLayerMap", "Geometry", "Object Layer Map" },
            { "resolution", "Int", "Resolution" },
            { "thinLensCamera", "Camera", "Thin Lens Camera" },
            { "panoramicCamera", "Camera", "Panoramic Camera" },
            { "bakingCamera", "Camera", "Baking Camera" },                          // 15
            { "glossyMaterial", "Material", "Glossy Material" },
            { "diffuseMaterial", "Material", "Diffuse Material" },
            { "specularMaterial", "Material", "Specular Material" },
            { "mixMaterial", "Material", "Mix Material" },
            { "portalMaterial", "Material", "Portal Material" },                    // 20
            { "floatTexture", "Texture", "Float Texture" },
            { "rgbTexture", "Texture", "RGB Color" },
            { "gaussianSpectrum", "Texture", "Gaussian Spectrum" },
            { "imageTexture", "Texture", "Image Texture" },
            { "alphaImage", "Texture", "Alpha Image" },                             // 25
            { "floatImage", "Texture", "Float Image" },
            { "blackbodyEmission", "Emission", "Blackbody Emission" },
            { "textureEmission", "Emission", "Texture Emission" },
            { "absorptionMedium", "Medium", "Absorption Medium" },
            { "scatteringMedium", "Medium", "Scattering Medium" },                  // 30
            { "displacement", "Displacement", "Displacement" },
            { "daylightEnvironment", "Environment", "Daylight Environment" },
            { "textureEnvironment", "Environment", "Texture Environment" },
            { "imager", "Imager", "Camera Imager" },
            { "postProcessing", "Postprocessing", "Post Processing" },              // 35
            { "pmcKernel", "Kernel", "PMC Kernel" },
            { "directLightingKernel", "Kernel", "Direct Lighting Kernel" },
            { "pathTracingKernel", "Kernel", "Path Tracing Kernel" },
            { "infoChannelKernel", "Kernel", "Info Channel Kernel" },
            { "transformValue", "Transform", "Transform Value" },                   // 40
            { "transform3D", "Transform", "3D Transformation" },
            { "boxProjection", "Projection", "Box Projection" },
            { "uvwProjection", "Projection", "Mesh UV Projection" },
            { "sphericalProjection", "Projection", "Spherical Projection" },
            { "filmSettings", "FilmSettings", "Film Settings" },                    // 45
            { "renderPasses", "RenderPasses", "Render Passes" },
            { "animationSettings", "AnimationSettings", "Animation Settings" },
            { "noiseTexture", "Texture", "Noise Texture" },
            { "checksTexture", "Texture", "Checks Texture" },
            { "invertTexture", "Texture", "Invert Texture" },                       // 50
            { "multiplyTexture", "Texture", "Multiply Texture" },
            { "mixTexture", "Texture", "Mix Texture" },
            { "sunDirection", "Internal", "Sun Direction" },
            { "noEmission", "Internal", "No Emission" },
            { "cameraResponse", "Internal", "Camera Response" },                    // 55
            { "renderTarget", "Rendertarget", "Render Target" },
            { "listInt", "Int", "Enum Value" },
            { "end", "end", "end" }
        };

        /// <summary>
        /// Camera response curve id (the value of an imager's "response" pin) to its label, in
        /// display order.
        /// </summary>
        public static Dictionary<int, string> ResponseCodes = new Dictionary<int, string>()
        {
            { 99, "Linear/off" },
            { 100, "Neutral film" },
            { 101, "Warm film" },
            { 102, "Cool film" },
            { 103, "High contrast film" },
            { 104, "Low contrast film" },
            { 105, "Gamma 2.2" }
        };

        #region Start, licence, version

        /// <summary>
        /// MarshalAs I1 makes the marshaller read a one-byte C++ bool; the default four-byte Win32
        /// BOOL would also read three bytes the native side never set. The same attribute on every
        /// other bool return and parameter below serves the same purpose.
        /// </summary>
        [DllImport(Dll)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool StartOctane();

        [DllImport(Dll)]
        public static extern int GetOctaneVersion();

        /// <summary>
        /// With the default CharSet, user and password go to the library as ANSI char pointers, so
        /// characters outside the current ANSI code page do not arrive unchanged.
        /// </summary>
        [DllImport(Dll)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Activate(string user, string password);

        [DllImport(Dll)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Deactivate(string user, string password);

        /// <summary>
        /// The EntryPoint keeps the native name while the private C# name ends in Ptr, leaving the
        /// native name free for the public wrapper below.
        /// </summary>
        [DllImport(Dll, EntryPoint = "GetActivationStatusStr")]
        private static extern IntPtr GetActivationStatusStrPtr();
        public static string GetActivationStatusStr()
        {
            // Marshal.PtrToStringAnsi copies up to the first zero byte and returns null for
            // IntPtr.Zero, so callers of every such wrapper may get null.
            return Marshal.PtrToStringAnsi(GetActivationStatusStrPtr());
        }
        #endregion

        #region Nodes and pins

        /// <summary>
        /// Takes a raw id from the same numbering as OctaneNodeType and the rows of
        /// ApiNodeTypesStr, for example 17 for a diffuse material.
        /// </summary>
        [DllImport(Dll)]
        public static extern IntPtr CreateNode(int type);
        /// <summary>
        /// This overload only casts, so NODETYPE_DAYLIGHTENVIRONMENT and NT_ENV_DOME, which share
        /// the value 32, create the same node.
        /// </summary>
        public static IntPtr CreateNode(OctaneNodeType type)
        {
            return CreateNode((int)type);
        }

        /// <summary>
        /// Unlike CreateNode, the type here is only an int, so enum values need an explicit cast.
        /// </summary>
        [DllImport(Dll)]
        public static extern IntPtr CreateInternalNode(IntPtr parent, string pinName, int type);

        /// <summary>
        /// The destination handle comes first and the source last; both are IntPtr, so swapping
        /// them still compiles.
        /// </summary>
        [DllImport(Dll)]
        public static extern void CopyInternalNode(IntPtr dest, string pinName, IntPtr src);

        /// <summary>
        /// IntPtr is a plain value, so copies of this handle held elsewhere are not cleared by this
        /// call.
        /// </summary>
        [DllImport(Dll)]
        public static extern void DestroyNode(IntPtr node);

        /// <summary>
        /// Cast the result to OctaneNodeType to compare it. Because 32 and 56 each have two names,
        /// ToString on the cast value may give either name.
        /// </summary>
        [DllImport(Dll)]
        public static extern int GetNodeType(IntPtr node);

        [DllImport(Dll)]
        public static extern void SetName(IntPtr node, string name);

        /// <summary>
        /// GetPinName, GetPinNode and SetPinNodeByPinNumber take a pin index, so a walk over a
        /// node's pins pairs them with this count.
        /// </summary>
        [DllImport(Dll)]
        public static extern int GetPinCount(IntPtr node);

        [DllImport(Dll, EntryPoint = "GetPinName")]
        private static extern IntPtr GetPinNamePtr(IntPtr node, int pinIx);
        public static string GetPinName(IntPtr node, int pinIx)
        {
            return Marshal.PtrToStringAnsi(GetPinNamePtr(node, pinIx));
        }

        [DllImport(Dll)]
        public static extern IntPtr GetPinNode(IntPtr node, int pinIx);

        /// <summary>
        /// Same lookup as GetPinNode, but by pin name instead of index.
        /// </summary>
        [DllImport(Dll)]
        public static extern IntPtr GetPinNodeByName(IntPtr node, string pinName);

        [DllImport(Dll)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool NodeHasPin(IntPtr node, string pinName);

        /// <summary>
        /// PinInfo holds a string, so it is not blittable: the marshaller copies it in and back
        /// out, turning the 64-byte name buffer into a string. mToolTip stays a raw pointer that
        /// the caller must read with PtrToStringAnsi.
        /// </summary>
        [DllImport(Dll)]
        public static extern void GetPinInfo(IntPtr parentNode, string pinName, ref PinInfo info);

        [DllImport(Dll)]
        public static extern void SetPinNodeByPinName(IntPtr node, string pinName, IntPtr child);

        /// <summary>
        /// The index counterpart of SetPinNodeByPinName.
        /// </summary>
        [DllImport(Dll)]
        public static extern void SetPinNodeByPinNumber(IntPtr node, int pinIx, IntPtr child);
        #endregion

        #region Params and attributes

        /// <summary>
        /// The library writes into the caller's struct through the ref; paramIx is unsigned, so
        /// negative indexes cannot be passed.
        /// </summary>
        [DllImport(Dll)]
        public static extern void GetFloat4Param(IntPtr node, uint paramIx, ref Float4 value);

        [DllImport(Dll, EntryPoint = "SetFloat4Param")]
        private static extern void SetFloat4ParamRef(IntPtr node, uint paramIx, ref Float4 value);
        /// <summary>
        /// The value parameter is a copy, so passing it by ref to the library cannot change the
        /// caller's struct. For example, SetFloat4Param(node, 0, new Float4(1, 2, 3, 0)) writes x,
        /// y and z into param 0 of a float value node.
        /// </summary>
        public static void SetFloat4Param(IntPtr node, uint paramIx, Float4 value)
        {
            SetFloat4ParamRef(node, paramIx, ref value);
        }

        [DllImport(Dll)]
        public static extern void GetInt3Param(IntPtr node, uint paramIx, ref Int3 value);

        [DllImport(Dll, EntryPoint = "SetInt3Param")]
        private static extern void SetInt3ParamRef(IntPtr node, uint paramIx, ref Int3 value);
        /// <summary>
        /// Same by-value wrapper as SetFloat4Param, for int, bool, enum and resolution values.
        /// </summary>
        public static void SetInt3Param(IntPtr node, uint paramIx, Int3 value)
        {
            SetInt3ParamRef(node, paramIx, ref value);
        }

        /// <summary>
        /// Pass ref array[0] together with the element count. The library gets only that address
        /// and count, so count must not exceed the array length, and an empty array throws
        /// IndexOutOfRangeException while array[0] is evaluated, before any native call.
        /// </summary>
        [DllImport(Dll)]
        public static extern void SetFloatArrayParam(IntPtr node, uint paramIx, ref float first, uint count);

        [DllImport(Dll, EntryPoint = "GetStringAttribute")]
        private static extern IntPtr GetStringAttributePtr(IntPtr node, string attr);
        public static string GetStringAttribute(IntPtr node, string attr)
        {
            return Marshal.PtrToStringAnsi(GetStringAttributePtr(node, attr));
        }

        [DllImport(Dll)]
        public static extern void SetStringAttribute(IntPtr node, string attr, string value);
        #endregion

        #region Enum options of a pin, by node type

        /// <summary>
        /// Enum options are looked up by node type and pin name, with no node handle; the enum goes
        /// to the library as its underlying int.
        /// </summary>
        [DllImport(Dll)]
        public static extern int GetEnumNum(OctaneNodeType type, string pinName);

        /// <summary>
        /// With GetEnumLabel, an option position below GetEnumNum gives the option's stored value
        /// here and its text there.
        /// </summary>
        [DllImport(Dll)]
        public static extern int GetEnumIndex(OctaneNodeType type, string pinName, int optionIx);

        [DllImport(Dll, EntryPoint = "GetEnumLabel")]
        private static extern IntPtr GetEnumLabelPtr(OctaneNodeType type, string pinName, int optionIx);
        public static string GetEnumLabel(OctaneNodeType type, string pinName, int optionIx)
        {
            return Marshal.PtrToStringAnsi(GetEnumLabelPtr(type, pinName, optionIx));
        }
        #endregion

        #region Meshes

        [DllImport(Dll)]
        public static extern IntPtr CreateObjectMesh();

        /// <summary>
        /// Each mesh setter below takes ref to element 0 of a blittable array, which pins the array
        /// for the call so the library reads count consecutive elements. Counts named polyCount,
        /// here and in SetPolyMaterialIndices, mean one entry per polygon.
        /// </summary>
        [DllImport(Dll)]
        public static extern void SetVerticesPerPoly(IntPtr mesh, ref int first, int polyCount);

        /// <summary>
        /// ApiVector is three sequential floats, so an array of n vertices is read as 3n floats.
        /// </summary>
        [DllImport(Dll)]
        public static extern void SetVertices(IntPtr mesh, ref ApiVector first, int count);

        [DllImport(Dll)]
        public static extern void SetPolyVertexIndices(IntPtr mesh, ref int first, int count);

        [DllImport(Dll)]
        public static extern void SetNormals(IntPtr mesh, ref ApiVector first, int count);

        [DllImport(Dll)]
        public static extern void SetPolyNormalIndices(IntPtr mesh, ref int first, int count);

        [DllImport(Dll)]
        public static extern void SetUvws(IntPtr mesh, ref ApiVector first, int count);

        [DllImport(Dll)]
        public static extern void SetPolyUvwIndices(IntPtr mesh, ref int first, int count);

        [DllImport(Dll)]
        public static extern void SetPolyMaterialIndices(IntPtr mesh, ref int first, int polyCount);

        /// <summary>
        /// The names (ANSI strings, copied by the library) become the mesh's material pins.
        /// </summary>
        [DllImport(Dll)]
        public static extern void SetMaterialNames(IntPtr mesh, ref IntPtr firstAnsiPtr, int count);

        /// <summary>
        /// Takes the mesh handle after its arrays have been set through the calls above.
        /// </summary>
        [DllImport(Dll)]
        public static extern void Evaluate(IntPtr mesh);

        /// <summary>
        /// scaleUnit is passed through as an int; the handle returned is used like one from
        /// CreateObjectMesh.
        /// </summary>
        [DllImport(Dll)]
        public static extern IntPtr LoadObjMesh(string objFile, int scaleUnit);
        #endregion

        #region Rendering

        [DllImport(Dll)]
        public static extern void SetRenderTargetNode(IntPtr renderTarget);

        /// <summary>
        /// Tells the renderer that nodes changed: with redraw the render goes on, otherwise it
        /// restarts (the sample count starts again).
        /// </summary>
        [DllImport(Dll)]
        public static extern void UpdateChangeManager([MarshalAs(UnmanagedType.I1)] bool redraw);

        /// <summary>
        /// Fills the four counts described on RenderStatistics through the ref.
        /// </summary>
        [DllImport(Dll)]
        public static extern void GetRenderStatistics(ref RenderStatistics stats);

        /// <summary>
        /// Call this first so the buffer for GetRenderImage can be sized from width and height.
        /// </summary>
        [DllImport(Dll)]
        public static extern void GetRenderImageSize(ref int width, ref int height);

        /// <summary>
        /// bgra needs four bytes per pixel, for example 1920 × 1080 × 4 = 8,294,400 bytes. [In,
        /// Out] copies the library's writes back into the managed array; renderPass names the pass
        /// to read, as an ANSI string.
        /// </summary>
        [DllImport(Dll)]
        public static extern void GetRenderImage([In, Out] byte[] bgra, int width, int height, string renderPass);
        #endregion

        #region Node graph files and text

        /// <summary>
        /// Returns a node handle built from a saved node graph file.
        /// </summary>
        [DllImport(Dll)]
        public static extern IntPtr LoadNodeFromFile(string file);

        /// <summary>
        /// A false return reports that the save failed; the call throws nothing.
        /// </summary>
        [DllImport(Dll)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SaveNodeToFile(IntPtr node, string file);

        [DllImport(Dll, EntryPoint = "SaveNodeToString")]
        private static extern IntPtr SaveNodeToStringPtr(IntPtr node);
        /// <summary>
        /// The text can be given back to LoadNodeFromString to rebuild a node; LoadCameraFromString
        /// takes the same kind of text for camera nodes.
        /// </summary>
        public static string SaveNodeToString(IntPtr node)
        {
            return Marshal.PtrToStringAnsi(SaveNodeToStringPtr(node));
        }

        [DllImport(Dll)]
        public static extern IntPtr LoadNodeFromString(string text);

        [DllImport(Dll)]
        public static extern IntPtr LoadCameraFromString(string text);
        #endregion

        #region Material databases

        [DllImport(Dll, EntryPoint = "GetLocalDbFolder")]
        private static extern IntPtr GetLocalDbFolderPtr();
        public static string GetLocalDbFolder()
        {
            return Marshal.PtrToStringAnsi(GetLocalDbFolderPtr());
        }

        [DllImport(Dll)]
        public static extern int GetLiveDbCategoryCount();

        /// <summary>
        /// OctaneDbCategory is filled through the ref, for an index below GetLiveDbCategoryCount.
        /// </summary>
        [DllImport(Dll)]
        public static extern void GetLiveDbCategory(int index, ref OctaneDbCategory category);

        /// <summary>
        /// This takes a category id, not the index passed to GetLiveDbCategory, so the id must come
        /// from the struct that call filled.
        /// </summary>
        [DllImport(Dll)]
        public static extern int GetLiveDbMaterialCount(int categoryId);

        [DllImport(Dll)]
        public static extern void GetLiveDbMaterial(int categoryId, int index, ref OctaneDbMaterial material);

        /// <summary>
        /// Returns a node handle for the downloaded material; textureFolder is where its texture
        /// files are placed.
        /// </summary>
        [DllImport(Dll)]
        public static extern IntPtr DownloadLiveDbMaterial(int materialId, string textureFolder);
        #endregion

        #region Devices

        /// <summary>
        /// Device indexes for every call in this region are expected below this count.
        /// </summary>
        [DllImport(Dll)]
        public static extern int GetDeviceCount();

        [DllImport(Dll, EntryPoint = "GetDeviceName")]
        private static extern IntPtr GetDeviceNamePtr(int device);
        public static string GetDeviceName(int device)
        {
            return Marshal.PtrToStringAnsi(GetDeviceNamePtr(device));
        }

        [DllImport(Dll)]
        public static extern int GetDeviceComputeModel(int device);

        [DllImport(Dll)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetDeviceRenderActivity(int device);

        [DllImport(Dll)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetDeviceUsesRenderPriority(int device);

        /// <summary>
        /// Device states are changed one device at a time; ResetDevices and SetRenderPriority act
        /// on the renderer as a whole.
        /// </summary>
        [DllImport(Dll)]
        public static extern void SetDeviceRenderActivity(int device, [MarshalAs(UnmanagedType.I1)] bool active);

        [DllImport(Dll)]
        public static extern void SetDeviceUsesRenderPriority(int device, [MarshalAs(UnmanagedType.I1)] bool use);

        [DllImport(Dll)]
        public static extern void ResetDevices();

        [DllImport(Dll)]
        public static extern void SetRenderPriority(int priority);
        #endregion

        #region Out-of-core memory (bytes)

        [DllImport(Dll)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetOutOfCoreEnabled();

        /// <summary>
        /// Values in this region are bytes in ulong, since sizes such as 4 GiB = 4,294,967,296
        /// bytes exceed the int range.
        /// </summary>
        [DllImport(Dll)]
        public static extern ulong GetOutOfCoreGpuHeadroom();

        [DllImport(Dll)]
        public static extern void GetOutOfCoreMemoryUsage(ref OutOfCoreMemoryUsage usage);

        /// <summary>
        /// Enabling and setting the limits happen in one call; there is no separate setter for
        /// either limit.
        /// </summary>
        [DllImport(Dll)]
        public static extern void SetOutOfCoreEnabled(ulong limitBytes, ulong gpuHeadroomBytes);

        [DllImport(Dll)]
        public static extern void DisableOutOfCore();
        #endregion

        #region Network and subscription status

        /// <summary>
        /// The listener feeds the text read by GetNetworkRenderStatusStr; StopNetStatusListener
        /// ends it.
        /// </summary>
        [DllImport(Dll)]
        public static extern void StartNetStatusListener();

        [DllImport(Dll)]
        public static extern void StopNetStatusListener();

        [DllImport(Dll, EntryPoint = "GetNetworkRenderStatusStr")]
        private static extern IntPtr GetNetworkRenderStatusStrPtr();
        public static string GetNetworkRenderStatusStr()
        {
            return Marshal.PtrToStringAnsi(GetNetworkRenderStatusStrPtr());
        }

        [DllImport(Dll, EntryPoint = "GetSubscriptionStatusStr")]
        private static extern IntPtr GetSubscriptionStatusStrPtr();
        public static string GetSubscriptionStatusStr()
        {
            return Marshal.PtrToStringAnsi(GetSubscriptionStatusStrPtr());
        }
        #endregion

        #region The renderer's own windows (log, node graph, network preferences)

        /// <summary>
        /// These open windows of the renderer itself; they take no arguments and return nothing.
        /// </summary>
        [DllImport(Dll)]
        public static extern void OpenLogWindow();

        [DllImport(Dll)]
        public static extern void ShowGraphWindow();

        [DllImport(Dll)]
        public static extern void OpenOctaneNetworkPreferences();
        #endregion
    }
}
