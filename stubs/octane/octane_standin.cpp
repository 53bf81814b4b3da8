// Stand-in for the GPU renderer's native library (libOctaneWrapper.so). It renders no picture:
// it keeps the node graph the add-in builds (node types, pins, pin info, params, attributes,
// meshes), writes and reads graphs in its own plain text format, keeps device, out-of-core,
// network and log state, and refuses every licence activation.
// Build: g++ -std=c++17 -shared -fPIC -O1 -o libOctaneWrapper.so stubs/octane/*.cpp
#include "octane_standin.h"
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <cmath>
#include <dlfcn.h>
#include <unistd.h>

std::recursive_mutex g_mx;
static std::unordered_map<uintptr_t, Node*> g_live;   // handle -> node; handles are never reused
static std::unordered_set<Node*> g_nodes;
static uintptr_t g_nextHandle = 0x10000;
static std::vector<std::string> g_log;
static Node* g_renderTarget = nullptr;
static int g_samples = 0;

void logLine(const std::string& s) { g_log.push_back(s); }

// ---------------------------------------------------------------- node type table
static std::vector<TypeDef> g_types;
typedef std::vector<std::pair<int, std::string>> Opts;

static PinDef P(const char* n, int pt, int defType, int comps, float mn, float mx, const char* full, const char* tip,
                float a = 0, float b = 0, float c = 0, bool log = false, Opts o = {}) {
    PinDef p; p.name = n; p.pt = pt; p.defType = defType; p.comps = comps; p.mn = mn; p.mx = mx;
    p.full = full; p.tip = tip; p.d[0] = a; p.d[1] = b; p.d[2] = c; p.d[3] = 0; p.logCap = log; p.logDef = log; p.opts = o;
    return p;
}
static PinDef F(const char* n, float v, float mn, float mx, const char* full, const char* tip, bool log = false) { return P(n, PT_FLOAT, T_FLOAT, 1, mn, mx, full, tip, v, 0, 0, log); }
static PinDef F2(const char* n, float x, float y, float mn, float mx, const char* full, const char* tip) { return P(n, PT_FLOAT, T_FLOAT, 2, mn, mx, full, tip, x, y); }
static PinDef F3(const char* n, float x, float y, float z, float mn, float mx, const char* full, const char* tip) { return P(n, PT_FLOAT, T_FLOAT, 3, mn, mx, full, tip, x, y, z); }
static PinDef I(const char* n, int v, int mn, int mx, const char* full, const char* tip) { return P(n, PT_INT, T_INT, 1, (float)mn, (float)mx, full, tip, (float)v); }
static PinDef B(const char* n, int v, const char* full, const char* tip) { return P(n, PT_BOOL, T_BOOL, 1, 0, 1, full, tip, (float)v); }
static PinDef E(const char* n, int v, Opts o, const char* full, const char* tip, int mn = -1, int mx = -1) {
    if (mn < 0 && !o.empty()) { mn = o.front().first; mx = o.front().first; for (auto& e : o) { mn = std::min(mn, e.first); mx = std::max(mx, e.first); } }
    return P(n, PT_ENUM, T_LISTINT, 1, (float)mn, (float)mx, full, tip, (float)v, 0, 0, false, o);
}
static PinDef FT(const char* n, float v, const char* full, const char* tip, float mx = 1) { return P(n, PT_TEXTURE, T_FLOATTEXTURE, 1, 0, mx, full, tip, v); }
static PinDef RGB(const char* n, float r, float g, float b, const char* full, const char* tip) { return P(n, PT_TEXTURE, T_RGB, 3, 0, 1, full, tip, r, g, b); }
static PinDef L(const char* n, int pt, int defType, const char* full, const char* tip) { return P(n, pt, defType, 0, 0, 1, full, tip); }

static Opts responseOpts() { return {{99, "Linear/off"}, {100, "Neutral film"}, {101, "Warm film"}, {102, "Cool film"}, {103, "High contrast film"}, {104, "Low contrast film"}, {105, "Gamma 2.2"}}; }

static void T(int id, const char* key, const char* cat, const char* disp, std::vector<PinDef> pins = {}) {
    if ((int)g_types.size() <= id) g_types.resize(id + 1);
    g_types[id] = TypeDef{id, key, cat, disp, pins};
}

static void buildTypes() {
    if (!g_types.empty()) return;
    Opts borders = {{0, "Wrap Around"}, {1, "Black Color"}, {2, "White Color"}, {3, "Clamp Value"}, {4, "Mirror"}};
    Opts rotOrders = {{0, "XYZ"}, {1, "XZY"}, {2, "YXZ"}, {3, "YZX"}, {4, "ZXY"}, {5, "ZYX"}};
    Opts posTypes = {{0, "Object space"}, {1, "World space"}, {2, "Normal space"}};
    Opts stereoOut = {{0, "Disabled"}, {1, "Left eye"}, {2, "Right eye"}, {3, "Side by side"}, {4, "Anaglyphic"}, {5, "Over-under"}};
    auto kernelBase = [](int samples) {
        return std::vector<PinDef>{I("maxsamples", samples, 1, 1000000, "Max. samples", "Samples per pixel after which the render stops"),
                                   F("rayepsilon", 0.0001f, 0.000001f, 0.1f, "Ray epsilon", "Offset of secondary rays from surfaces", true),
                                   F("filtersize", 1.2f, 1, 8, "Filter size", "Pixel filter radius"),
                                   B("alphachannel", 0, "Alpha channel", "Render the background transparent"),
                                   B("alphashadows", 1, "Alpha shadows", "Shadows respect opacity")};
    };
    auto add = [](std::vector<PinDef> a, std::vector<PinDef> b) { a.insert(a.end(), b.begin(), b.end()); return a; };
    auto xform = [&]() {
        return std::vector<PinDef>{E("rotationOrder", 2, rotOrders, "Rotation order", "Order of the axis rotations"),
                                   F3("rotation", 0, 0, 0, -360, 360, "Rotation", "Rotation in degrees"),
                                   F3("scale", 1, 1, 1, 0.0001f, 10000, "Scale", "Scale per axis"),
                                   F3("translation", 0, 0, 0, -1000000, 1000000, "Translation", "Translation in metres")};
    };
    auto imageTex = [&](float gamma) {
        return std::vector<PinDef>{FT("power", 1, "Power", "Brightness multiplier"),
                                   F("gamma", gamma, 0.1f, 8, "Gamma", "Gamma of the image file"),
                                   B("invert", 0, "Invert", "Invert the image"),
                                   L("transform", PT_TRANSFORM, T_TRANSFORM_3D, "UV transform", "Transform of the texture coordinates"),
                                   L("projection", PT_PROJECTION, T_PROJ_UVW, "Projection", "How texture coordinates are generated"),
                                   E("borderMode", 0, borders, "Border mode", "Lookup outside the image")};
    };
    auto bump = [] {
        return std::vector<PinDef>{L("bump", PT_TEXTURE, 0, "Bump", "Bump map"), L("normal", PT_TEXTURE, 0, "Normal", "Normal map"),
                                   FT("opacity", 1, "Opacity", "Opacity of the surface"), B("smooth", 1, "Smooth", "Interpolate the normals")};
    };
    const char* camTip = "Camera position, target and up vector";
    T(T_UNKNOWN, "unknown", "Unknown", "Unknown");
    T(T_FLOAT, "float", "Float", "Float Value");
    T(T_INT, "int", "Int", "Int Value");
    T(T_BOOL, "bool", "Bool", "Bool Value");
    T(T_MESH, "mesh", "Geometry", "Mesh");
    T(T_SCATTER, "scatter", "Geometry", "Scatter", {L("geometry", PT_GEOMETRY, 0, "Geometry", "Instanced geometry")});
    T(T_GEO_GROUP, "geometryGroup", "Geometry", "Geometry Group");
    T(T_FLOAT2, "float2", "Float", "Float2 Value");
    T(T_FLOAT3, "float3", "Float", "Float3 Value");
    T(T_GEO_TRANSFORM, "placement", "Geometry", "Placement",
      {L("transform", PT_TRANSFORM, T_TRANSFORM_3D, "Transform", "Placement transform"), L("geometry", PT_GEOMETRY, 0, "Geometry", "Placed geometry")});
    T(T_INT2, "int2", "Int", "Int2 Value");
    T(T_OBJECTLAYER_MAP, "objectLayerMap", "Geometry", "Object Layer Map", {L("geometry", PT_GEOMETRY, 0, "Geometry", "Mapped geometry")});
    T(T_RESOLUTION, "resolution", "Int", "Resolution");
    T(T_THINLENS, "thinLensCamera", "Camera", "Thin Lens Camera",
      {B("orthographic", 0, "Orthographic", "Parallel projection"),
       F("sensorWidth", 36, 1, 100, "Sensor width", "Sensor width in mm"),
       F("focalLength", 50, 1, 1200, "Focal length", "Focal length in mm"),
       F("fstop", 2.8f, 0.5f, 64, "F-stop", "Aperture f-number", true),
       F("fov", 39.6f, 1, 180, "Field of view", "Horizontal field of view in degrees"),
       F("scale", 1, 0.001f, 1000, "Scale of view", "Width of the orthographic view", true),
       F("distortion", 0, -1, 1, "Distortion", "Spherical lens distortion"),
       F2("lensShift", 0, 0, -4, 4, "Lens shift", "Shift of the lens"),
       F("nearClipDepth", 0, 0, 1000000, "Near clip depth", "Distance of the near clipping plane"),
       F3("pos", 0, 0.5f, 1, -10000000, 10000000, "Position", camTip),
       F3("target", 0, 0, 0, -10000000, 10000000, "Target", camTip),
       F3("up", 0, 1, 0, -1, 1, "Up-vector", camTip),
       F("aperture", 1, 0, 100, "Aperture", "Aperture radius in cm", true),
       F("focalDepth", 1.118f, 0, 1000000, "Focal depth", "Distance of the focal plane"),
       B("autofocus", 1, "Auto-focus", "Focus on the target"),
       E("stereoMode", 1, {{1, "Off-axis"}, {2, "Parallel"}}, "Stereo mode", "Stereo projection"),
       E("stereoOutput", 0, stereoOut, "Stereo output", "Which eye(s) to render"),
       F("stereodist", 0.065f, 0, 1, "Eye distance", "Distance between the eyes in metres")});
    T(T_PANORAMIC, "panoramicCamera", "Camera", "Panoramic Camera",
      {E("cameramode", 0, {{0, "Spherical"}, {1, "Cylindrical"}, {2, "Cube map"}}, "Camera mode", "Panoramic projection"),
       F("fovx", 360, 1, 360, "Horizontal field of view", "Degrees"), F("fovy", 180, 1, 180, "Vertical field of view", "Degrees"),
       F("nearClipDepth", 0, 0, 1000000, "Near clip depth", "Distance of the near clipping plane"),
       F3("pos", 0, 0.5f, 1, -10000000, 10000000, "Position", camTip), F3("target", 0, 0, 0, -10000000, 10000000, "Target", camTip),
       F3("up", 0, 1, 0, -1, 1, "Up-vector", camTip), B("keepUpright", 0, "Keep upright", "Ignore the up-vector tilt")});
    T(T_CAM_BAKING, "bakingCamera", "Camera", "Baking Camera",
      {I("uvSet", 1, 1, 3, "UV set", "UV set to bake"), B("backfaceCulling", 0, "Backface culling", "Skip back faces"),
       I("padding", 4, 0, 16, "Padding", "Edge padding in pixels")});
    T(T_GLOSSY, "glossyMaterial", "Material", "Glossy Material",
      add({RGB("diffuse", 0.7f, 0.7f, 0.7f, "Diffuse", "Diffuse colour"), FT("specular", 1, "Specular", "Specular reflection"),
           FT("roughness", 0.063f, "Roughness", "Roughness of the reflection"), L("filmwidth", PT_TEXTURE, 0, "Film width", "Thin film thickness"),
           F("filmindex", 1.45f, 1, 8, "Film IOR", "Index of refraction of the thin film"),
           F("index", 1.3f, 1, 8, "Index", "Index of refraction")},
          add(bump(), {L("displacement", PT_DISPLACEMENT, 0, "Displacement", "Displacement map")})));
    T(T_DIFFUSE, "diffuseMaterial", "Material", "Diffuse Material",
      add({RGB("diffuse", 0.7f, 0.7f, 0.7f, "Diffuse", "Diffuse colour"), L("transmission", PT_TEXTURE, 0, "Transmission", "Diffuse transmission"),
           FT("roughness", 0, "Roughness", "Roughness of the surface")},
          add(bump(), {L("emission", PT_EMISSION, 0, "Emission", "Light emitted by the surface"), L("medium", PT_MEDIUM, 0, "Medium", "Interior medium"),
                       L("displacement", PT_DISPLACEMENT, 0, "Displacement", "Displacement map"), B("matte", 0, "Shadow catcher", "Only catch shadows")})));
    T(T_SPECULAR, "specularMaterial", "Material", "Specular Material",
      add({FT("reflection", 1, "Reflection", "Reflection colour"), RGB("transmission", 1, 1, 1, "Transmission", "Transmission colour"),
           F("index", 1.5f, 1, 8, "Index", "Index of refraction"), FT("roughness", 0, "Roughness", "Roughness of the surface"),
           L("filmwidth", PT_TEXTURE, 0, "Film width", "Thin film thickness"), F("filmindex", 1.45f, 1, 8, "Film IOR", "Index of refraction of the thin film")},
          add(bump(), {L("displacement", PT_DISPLACEMENT, 0, "Displacement", "Displacement map"), L("medium", PT_MEDIUM, 0, "Medium", "Interior medium"),
                       B("fake_shadows", 0, "Fake shadows", "Let light pass straight through")})));
    T(T_MIX, "mixMaterial", "Material", "Mix Material",
      {FT("amount", 0.5f, "Amount", "Mix amount"), L("material1", PT_MATERIAL, T_DIFFUSE, "First material", "Material used at amount 1"),
       L("material2", PT_MATERIAL, T_DIFFUSE, "Second material", "Material used at amount 0"), L("displacement", PT_DISPLACEMENT, 0, "Displacement", "Displacement map")});
    T(T_PORTAL, "portalMaterial", "Material", "Portal Material", {B("enabled", 1, "Enabled", "Use the surface as a light portal")});
    T(T_FLOATTEXTURE, "floatTexture", "Texture", "Float Texture");
    T(T_RGB, "rgbTexture", "Texture", "RGB Color");
    T(T_GAUSSIAN, "gaussianSpectrum", "Texture", "Gaussian Spectrum",
      {F("wavelength", 0.5f, 0, 1, "Wavelength", "Centre of the spectrum"), F("width", 0.5f, 0.001f, 1, "Width", "Width of the spectrum"),
       F("power", 1, 0, 1, "Power", "Power of the spectrum")});
    T(T_IMAGE, "imageTexture", "Texture", "Image Texture", imageTex(2.2f));
    T(T_ALPHAIMAGE, "alphaImage", "Texture", "Alpha Image", imageTex(1));
    T(T_FLOATIMAGE, "floatImage", "Texture", "Float Image", imageTex(1));
    T(T_EM_BLACKBODY, "blackbodyEmission", "Emission", "Blackbody Emission",
      {FT("efficiency", 0.025f, "Efficiency", "Efficiency of the emitter"), F("power", 100, 0, 1000000, "Power", "Power in watts", true),
       F("temperature", 6500, 500, 12000, "Temperature", "Colour temperature in kelvin"), B("normalize", 1, "Normalize", "Keep the luminance constant"),
       B("surfaceBrightness", 0, "Surface brightness", "Power is per unit area")});
    T(T_EM_TEXTURE, "textureEmission", "Emission", "Texture Emission",
      {FT("efficiency", 0.025f, "Efficiency or texture", "Emitted colour or efficiency"), F("power", 100, 0, 1000000, "Power", "Power in watts", true),
       B("surfaceBrightness", 0, "Surface brightness", "Power is per unit area")});
    T(T_MED_ABSORPTION, "absorptionMedium", "Medium", "Absorption Medium",
      {FT("absorption", 1, "Absorption", "Absorption per unit"), F("scale", 100, 0.0001f, 10000, "Density", "Density scale", true),
       B("invertAbsorption", 0, "Invert absorption", "Use the inverted colour")});
    T(T_MED_SCATTERING, "scatteringMedium", "Medium", "Scattering Medium",
      {FT("absorption", 0, "Absorption", "Absorption per unit"), FT("scattering", 1, "Scattering", "Scattering per unit"),
       F("phase", 0, -1, 1, "Phase", "Forward (+) or backward (-) scattering"), F("scale", 100, 0.0001f, 10000, "Density", "Density scale", true),
       B("invertAbsorption", 0, "Invert absorption", "Use the inverted colour"), L("emission", PT_EMISSION, 0, "Emission", "Light emitted by the medium")});
    T(T_DISPLACEMENT, "displacement", "Displacement", "Displacement",
      {L("texture", PT_TEXTURE, 0, "Texture", "Height map"), F("amount", 0.01f, 0, 1, "Height", "Displacement height in metres"),
       E("levelOfDetail", 11, {{9, "256x256"}, {10, "512x512"}, {11, "1024x1024"}, {12, "2048x2048"}, {13, "4096x4096"}, {14, "8192x8192"}}, "Level of detail", "Resolution of the displacement")});
    T(T_DAYLIGHT, "daylightEnvironment", "Environment", "Daylight Environment",
      {F3("sundir", 0, 0.7071f, 0.7071f, -1, 1, "Sun direction", "Direction towards the sun"), F("northoffset", 0, -1, 1, "North offset", "Rotation of north"),
       E("model", 0, {{0, "Old"}, {1, "New"}}, "Daylight model", "Sky model"), F("power", 1, 0, 1000, "Power", "Sky brightness", true),
       F("turbidity", 2.2f, 2, 15, "Turbidity", "Haze of the sky"), RGB("sky_color", 0.05f, 0.3f, 1, "Sky color", "Colour of the sky"),
       RGB("sunset_color", 0.6f, 0.12f, 0.02f, "Sunset color", "Colour at sunset"), F("sun_size", 1, 0.1f, 30, "Sun size", "Relative size of the sun"),
       L("texture", PT_TEXTURE, 0, "Ground texture", "Texture below the horizon"), L("medium", PT_MEDIUM, 0, "Medium", "Medium of the scene")});
    T(T_TEXENV, "textureEnvironment", "Environment", "Texture Environment",
      {RGB("texture", 1, 1, 1, "Texture", "Environment texture"), F("power", 1, 0, 1000, "Power", "Environment brightness", true),
       B("importance_sampling", 1, "Importance sampling", "Sample bright regions more"), L("medium", PT_MEDIUM, 0, "Medium", "Medium of the scene")});
    T(T_IMAGER, "imager", "Imager", "Camera Imager",
      {F("exposure", 1, 0.001f, 4096, "Exposure", "Exposure of the film", true), F("hotpixel_removal", 1, 0, 1, "Hot pixel removal", "Removes fireflies"),
       E("response", 100, responseOpts(), "Response curve", "Camera response of the film"), F("gamma", 1, 0.1f, 8, "Gamma", "Output gamma"),
       F("vignetting", 0.3f, 0, 1, "Vignetting", "Darkening of the corners"), F("saturation", 1, 0, 4, "Saturation", "Colour saturation"),
       B("premultiplied_alpha", 0, "Premultiplied alpha", "Store colours premultiplied"), B("dithering", 0, "Dithering", "Dither the output"),
       I("min_display_samples", 1, 1, 32, "Min. display samples", "Samples before the image is shown")});
    T(T_POSTPROC, "postProcessing", "Postprocessing", "Post Processing",
      {B("on_off", 0, "Enable", "Apply post processing"), F("bloom_power", 1, 0, 10000, "Bloom power", "Strength of the bloom", true),
       F("glare_power", 0.01f, 0, 10000, "Glare power", "Strength of the glare", true), I("glare_ray_amount", 3, 1, 8, "Glare ray count", "Number of glare rays"),
       F("cutoff", 0, 0, 1000, "Cutoff", "Minimum brightness for bloom and glare")});
    T(T_PMC, "pmcKernel", "Kernel", "PMC Kernel", add(kernelBase(16000), {I("maxdepth", 512, 1, 2048, "Max. depth", "Maximum path depth")}));
    T(T_DIRECTLIGHT, "directLightingKernel", "Kernel", "Direct Lighting Kernel",
      add(kernelBase(1000), {E("GI_mode", 3, {{0, "None"}, {3, "Ambient occlusion"}, {4, "Diffuse"}}, "GI mode", "Global illumination approximation"),
                             I("speculardepth", 5, 1, 1024, "Specular depth", "Maximum specular bounces"), I("glossydepth", 2, 1, 1024, "Glossy depth", "Maximum glossy bounces"),
                             I("diffusedepth", 2, 1, 8, "Diffuse depth", "Maximum diffuse bounces"), F("aodist", 3, 0.01f, 1024, "AO distance", "Ambient occlusion distance", true)}));
    T(T_PATHTRACING, "pathTracingKernel", "Kernel", "Path Tracing Kernel",
      add(kernelBase(1000), {I("maxDepth", 16, 1, 2048, "Max. depth", "Maximum path depth"), F("causticBlur", 0, 0, 1, "Caustic blur", "Blur of caustics"),
                             F("giClamp", 1000000, 0.001f, 1000000, "GI clamp", "Clamp of indirect light", true)}));
    T(T_INFOCHANNEL, "infoChannelKernel", "Kernel", "Info Channel Kernel",
      add(kernelBase(128), {E("type", 0, {}, "Type", "Info channel to render", 0, 24), F("aodist", 3, 0.01f, 1024, "AO distance", "Ambient occlusion distance", true)}));
    T(T_TRANSFORM_VALUE, "transformValue", "Transform", "Transform Value", xform());
    T(T_TRANSFORM_3D, "transform3D", "Transform", "3D Transformation", xform());
    T(T_PROJ_BOX, "boxProjection", "Projection", "Box Projection",
      {E("positionType", 0, posTypes, "Coordinate space", "Space of the projection"), L("transform", PT_TRANSFORM, T_TRANSFORM_3D, "Box transform", "Placement of the box")});
    T(T_PROJ_UVW, "uvwProjection", "Projection", "Mesh UV Projection", {I("uvSet", 1, 1, 3, "UV set", "UV set of the mesh")});
    T(T_PROJ_SPHERICAL, "sphericalProjection", "Projection", "Spherical Projection",
      {E("positionType", 0, posTypes, "Coordinate space", "Space of the projection"), L("transform", PT_TRANSFORM, T_TRANSFORM_3D, "Sphere transform", "Placement of the sphere")});
    T(T_FILM_SETTINGS, "filmSettings", "FilmSettings", "Film Settings",
      {P("resolution", PT_INT, T_RESOLUTION, 2, 4, 16384, "Resolution", "Image size in pixels", 1024, 576)});
    T(T_RENDER_PASSES, "renderPasses", "RenderPasses", "Render Passes",
      {B("beauty", 1, "Beauty", "Main image"), B("diffuse", 0, "Diffuse", "Diffuse pass"), B("reflection", 0, "Reflection", "Reflection pass"),
       B("refraction", 0, "Refraction", "Refraction pass"), B("normal", 0, "Normal", "Normal pass"), B("zdepth", 0, "Z-depth", "Depth pass")});
    T(T_ANIMATION, "animationSettings", "AnimationSettings", "Animation Settings",
      {E("shutterAlignment", 1, {{1, "Before"}, {2, "Symmetric"}, {3, "After"}}, "Shutter alignment", "Position of the shutter interval"),
       F("shutterTime", 0.02f, 0, 10, "Shutter time", "Open time of the shutter in seconds"),
       F("subframeStart", 0, 0, 1, "Subframe start", "Start of the rendered subframe"), F("subframeEnd", 1, 0, 1, "Subframe end", "End of the rendered subframe")});
    T(T_TEX_NOISE, "noiseTexture", "Texture", "Noise Texture",
      {E("noiseType", 0, {{0, "Perlin"}, {1, "Turbulence"}, {2, "Circular"}, {3, "Chips"}}, "Noise type", "Kind of noise"),
       I("octaves", 5, 1, 16, "Octaves", "Number of octaves"), F("omega", 0.7f, 0.01f, 1, "Omega", "Falloff between octaves"),
       FT("power", 1, "Power", "Brightness multiplier"), B("invert", 0, "Invert", "Invert the noise"), F("gamma", 1, 0.1f, 8, "Gamma", "Gamma of the noise"),
       L("transform", PT_TRANSFORM, T_TRANSFORM_3D, "UV transform", "Transform of the texture coordinates"),
       L("projection", PT_PROJECTION, T_PROJ_UVW, "Projection", "How texture coordinates are generated")});
    T(T_TEX_CHECKS, "checksTexture", "Texture", "Checks Texture",
      {L("transform", PT_TRANSFORM, T_TRANSFORM_3D, "UV transform", "Transform of the texture coordinates"),
       L("projection", PT_PROJECTION, T_PROJ_UVW, "Projection", "How texture coordinates are generated")});
    T(T_TEX_INVERT, "invertTexture", "Texture", "Invert Texture", {FT("texture", 1, "Texture", "Texture to invert")});
    T(T_TEX_MULTIPLY, "multiplyTexture", "Texture", "Multiply Texture", {FT("texture1", 1, "First texture", "Factor 1"), FT("texture2", 1, "Second texture", "Factor 2")});
    T(T_TEX_MIX, "mixTexture", "Texture", "Mix Texture",
      {FT("amount", 0.5f, "Amount", "Mix amount"), FT("texture1", 0, "First texture", "Used at amount 1"), FT("texture2", 1, "Second texture", "Used at amount 0")});
    T(T_SUNDIR, "sunDirection", "Internal", "Sun Direction");
    T(T_EMISSION_NULL, "noEmission", "Internal", "No Emission");
    T(T_CAMERA_RESPONSE, "cameraResponse", "Internal", "Camera Response");
    T(T_RENDER_TARGET, "renderTarget", "Rendertarget", "Render Target",
      {L("camera", PT_CAMERA, T_THINLENS, "Camera", "Camera of the render"), L("environment", PT_ENVIRONMENT, T_DAYLIGHT, "Environment", "Lighting environment"),
       L("cameraEnvironment", PT_ENVIRONMENT, 0, "Visible environment", "Environment seen by the camera"),
       L("imager", PT_IMAGER, T_IMAGER, "Imager", "Film response"), L("postproc", PT_POSTPROCESSING, T_POSTPROC, "Post processing", "Bloom and glare"),
       L("filmSettings", PT_FILMSETTINGS, T_FILM_SETTINGS, "Film settings", "Resolution of the film"),
       L("animation", PT_ANIMATION, T_ANIMATION, "Animation settings", "Motion blur shutter"),
       L("kernel", PT_KERNEL, T_DIRECTLIGHT, "Kernel", "Render kernel"), L("renderPasses", PT_RENDERPASSES, T_RENDER_PASSES, "Render passes", "Passes to render"),
       L("mesh", PT_GEOMETRY, 0, "Mesh", "Scene geometry")});
    T(T_LISTINT, "listInt", "Int", "Enum Value");
}

const TypeDef* typeDef(int t) {
    buildTypes();
    if (t <= T_UNKNOWN || t >= (int)g_types.size() || !g_types[t].key) return nullptr;
    return &g_types[t];
}
const TypeDef* typeByKey(const std::string& k) {
    buildTypes();
    for (auto& t : g_types) if (t.key && k == t.key) return &t;
    return nullptr;
}
static bool isPseudo(int t) { return t == T_SUNDIR || t == T_EMISSION_NULL || t == T_CAMERA_RESPONSE; }

// ---------------------------------------------------------------- nodes
Node* N(void* h) {
    auto it = g_live.find((uintptr_t)h);
    return it == g_live.end() ? nullptr : it->second;
}
void* H(Node* n) { return n ? (void*)n->h : nullptr; }
bool alive(Node* n) { return n && g_nodes.count(n); }
static void registerNode(Node* n, Node* owner) {
    n->h = g_nextHandle += 16;
    n->owner = owner;
    g_live[n->h] = n;
    g_nodes.insert(n);
    if (owner) owner->owned.push_back(n);
}

static void setValue(Node* n, const float* d) {
    switch (n->type) {
        case T_INT: case T_BOOL: case T_INT2: case T_RESOLUTION: case T_LISTINT:
            n->i3[0] = {(int)d[0], (int)d[1], (int)d[2]}; break;
        case T_FLOAT: case T_FLOAT2: case T_FLOAT3: case T_FLOATTEXTURE: case T_RGB:
            n->f4[0] = {d[0], d[1], d[2], d[3]}; break;
    }
}

// the default internal node of a pin, holding the pin's default value
Node* makePinDefault(const PinDef& p, Node* owner) {
    Node* c = p.defType ? makeNode(p.defType, owner, true) : nullptr;
    if (c) setValue(c, p.d);
    return c;
}

Node* makeNode(int type, Node* owner, bool defaults) {
    const TypeDef* td = typeDef(type);
    if (!td || isPseudo(type)) return nullptr;
    Node* n = new Node();
    n->type = type;
    registerNode(n, owner);
    for (auto& p : td->pins) {
        n->pinNames.push_back(p.name);
        n->pinNodes.push_back(defaults ? makePinDefault(p, n) : nullptr);
    }
    if (type == T_GEO_GROUP) n->i3[0] = {0, 0, 0};
    return n;
}

int pinIndex(Node* n, const std::string& name) {
    for (size_t i = 0; i < n->pinNames.size(); i++) if (n->pinNames[i] == name) return (int)i;
    return -1;
}

const PinDef* pinDef(int type, const std::string& name) {
    const TypeDef* td = typeDef(type);
    if (!td) return nullptr;
    for (auto& p : td->pins) if (p.name == name) return &p;
    return nullptr;
}

static void resizeGroup(Node* n, int count) {
    if (count < 0) count = 0;
    n->pinNodes.resize(count, nullptr);
    n->pinNames.resize(count);
    for (int i = 0; i < count; i++) n->pinNames[i] = "geometry" + std::to_string(i + 1);
}

void setInt3(Node* n, unsigned ix, const Int3& v) {
    n->i3[ix] = {v.x, v.y, v.z};
    if (n->type == T_GEO_GROUP && ix == 0) resizeGroup(n, v.x);
}

void destroyNode(Node* n) {
    if (!alive(n)) return;
    std::vector<Node*> owned = n->owned;
    n->owned.clear();
    g_live.erase(n->h);
    g_nodes.erase(n);
    for (Node* o : owned) destroyNode(o);
    for (Node* o : g_nodes) {
        for (auto& c : o->pinNodes) if (c == n) c = nullptr;
        o->owned.erase(std::remove(o->owned.begin(), o->owned.end(), n), o->owned.end());
    }
    if (g_renderTarget == n) g_renderTarget = nullptr;
    delete n;
}

// a copy of the node; internal nodes it owns are copied too, external ones are shared
Node* cloneNode(Node* s, Node* owner) {
    Node* n = new Node(*s);
    n->owned.clear();
    registerNode(n, owner);
    for (auto& c : n->pinNodes)
        if (c && c->owner == s) c = cloneNode(c, n);
    return n;
}

// ---------------------------------------------------------------- statistics
static void walkGeometry(Node* g, long mult, std::set<Node*>& meshes, std::set<Node*>& mats, long& tris, std::set<Node*>& path) {
    if (!g || path.count(g)) return;
    path.insert(g);
    if (g->type == T_MESH) {
        meshes.insert(g);
        long t = 0;
        for (int k : g->vpp) if (k >= 3) t += k - 2;
        tris += t * mult;
        for (Node* m : g->pinNodes) if (m) mats.insert(m);
    } else if (g->type == T_SCATTER) {
        auto it = g->fa.find(0);
        long inst = it == g->fa.end() ? 0 : (long)(it->second.size() / 12);
        for (Node* c : g->pinNodes) walkGeometry(c, mult * inst, meshes, mats, tris, path);
    } else if (g->type == T_GEO_GROUP || g->type == T_GEO_TRANSFORM || g->type == T_OBJECTLAYER_MAP) {
        for (size_t i = 0; i < g->pinNodes.size(); i++)
            if (g->type == T_GEO_GROUP || g->pinNames[i] == "geometry") walkGeometry(g->pinNodes[i], mult, meshes, mats, tris, path);
    }
    path.erase(g);
}

static Node* pinNode(Node* n, const char* name) {
    if (!n) return nullptr;
    int i = pinIndex(n, name);
    return i < 0 ? nullptr : n->pinNodes[i];
}

static Node* resolutionNode() {
    Node* r = pinNode(pinNode(g_renderTarget, "filmSettings"), "resolution");
    return r ? r : pinNode(g_renderTarget, "resolution");
}

// ---------------------------------------------------------------- exports: nodes and pins
API bool StartOctane() {
    LK;
    static bool started = false;
    if (!started) { buildTypes(); logLine("Render engine stand-in started (version 3.00, no GPU rendering)"); started = true; }
    return true;
}
API int GetOctaneVersion() { return 3000000; }

API void* CreateNode(int type) {
    LK;
    Node* n = makeNode(type, nullptr, true);
    if (!n) logLine("CreateNode: unknown node type " + std::to_string(type));
    return H(n);
}
API void* CreateInternalNode(void* parent, const char* pin, int type) {
    LK;
    Node* p = N(parent);
    if (!p || !pin) return nullptr;
    int i = pinIndex(p, pin);
    if (i < 0) return nullptr;
    Node* n = makeNode(type, p, true);
    if (n) p->pinNodes[i] = n;
    return H(n);
}
API void CopyInternalNode(void* dest, const char* pin, void* src) {
    LK;
    Node *d = N(dest), *s = N(src);
    if (!d || !s || !pin) return;
    int di = pinIndex(d, pin), si = pinIndex(s, pin);
    if (di < 0 || si < 0) return;
    Node* c = s->pinNodes[si];
    d->pinNodes[di] = !c ? nullptr : (c->owner == s ? cloneNode(c, d) : c);
}
API void DestroyNode(void* node) { LK; destroyNode(N(node)); }
API int GetNodeType(void* node) { LK; Node* n = N(node); return n ? n->type : T_UNKNOWN; }
API void SetName(void* node, const char* name) { LK; if (Node* n = N(node)) n->name = name ? name : ""; }
API int GetPinCount(void* node) { LK; Node* n = N(node); return n ? (int)n->pinNames.size() : 0; }
API const char* GetPinName(void* node, int ix) {
    LK;
    Node* n = N(node);
    return (n && ix >= 0 && ix < (int)n->pinNames.size()) ? n->pinNames[ix].c_str() : "";
}
API void* GetPinNode(void* node, int ix) {
    LK;
    Node* n = N(node);
    return (n && ix >= 0 && ix < (int)n->pinNodes.size()) ? H(n->pinNodes[ix]) : nullptr;
}
API void* GetPinNodeByName(void* node, const char* pin) { LK; return pin ? H(pinNode(N(node), pin)) : nullptr; }
API bool NodeHasPin(void* node, const char* pin) { LK; Node* n = N(node); return n && pin && pinIndex(n, pin) >= 0; }
API void SetPinNodeByPinName(void* node, const char* pin, void* child) {
    LK;
    Node* n = N(node);
    if (!n || !pin) return;
    int i = pinIndex(n, pin);
    if (i >= 0) n->pinNodes[i] = N(child);
}
API void SetPinNodeByPinNumber(void* node, int ix, void* child) {
    LK;
    Node* n = N(node);
    if (n && ix >= 0 && ix < (int)n->pinNodes.size()) n->pinNodes[ix] = N(child);
}
API void GetPinInfo(void* node, const char* pin, PinInfo* info) {
    LK;
    if (!info) return;
    memset(info, 0, sizeof(PinInfo));
    Node* n = N(node);
    if (!n || !pin || pinIndex(n, pin) < 0) return;
    const PinDef* d = pinDef(n->type, pin);
    if (!d) {   // mesh material pins and geometry group pins
        info->mType = n->type == T_MESH ? PT_MATERIAL : PT_GEOMETRY;
        info->mMaxValue = 1;
        snprintf(info->mFullPinName, sizeof(info->mFullPinName), "%s", pin);
        static const char* tips[2] = {"Material slot of the mesh", "Geometry slot of the group"};
        info->mToolTip = tips[n->type == T_MESH ? 0 : 1];
        return;
    }
    info->mType = d->pt;
    info->mComponentCount = d->comps;
    info->mMinValue = d->mn;
    info->mMaxValue = d->mx;
    info->mIsLogLinCapable = d->logCap;
    info->mUseLogByDefault = d->logDef;
    snprintf(info->mFullPinName, sizeof(info->mFullPinName), "%s", d->full.c_str());
    info->mToolTip = d->tip.c_str();
}

// ---------------------------------------------------------------- params and attributes
API void GetFloat4Param(void* node, unsigned ix, Float4* v) {
    LK;
    if (!v) return;
    Node* n = N(node);
    if (!n || !n->f4.count(ix)) { *v = Float4{0, 0, 0, 0}; return; }
    auto& a = n->f4[ix];
    *v = Float4{a[0], a[1], a[2], a[3]};
}
API void SetFloat4Param(void* node, unsigned ix, const Float4* v) { LK; if (Node* n = N(node)) if (v) n->f4[ix] = {v->x, v->y, v->z, v->w}; }
API void GetInt3Param(void* node, unsigned ix, Int3* v) {
    LK;
    if (!v) return;
    Node* n = N(node);
    if (!n || !n->i3.count(ix)) { *v = Int3{0, 0, 0}; return; }
    auto& a = n->i3[ix];
    *v = Int3{a[0], a[1], a[2]};
}
API void SetInt3Param(void* node, unsigned ix, const Int3* v) { LK; if (Node* n = N(node)) if (v) setInt3(n, ix, *v); }
API void SetFloatArrayParam(void* node, unsigned ix, const float* first, unsigned count) {
    LK;
    if (Node* n = N(node)) n->fa[ix].assign(first, first + (first ? count : 0));
}
API const char* GetStringAttribute(void* node, const char* attr) {
    LK;
    Node* n = N(node);
    if (!n || !attr) return "";
    auto it = n->attrs.find(attr);
    return it == n->attrs.end() ? "" : it->second.c_str();
}
API void SetStringAttribute(void* node, const char* attr, const char* value) {
    LK;
    if (Node* n = N(node)) if (attr) n->attrs[attr] = value ? value : "";
}

// ---------------------------------------------------------------- enums
static const PinDef* enumPin(int type, const char* pin) { LK; return pin ? pinDef(type, pin) : nullptr; }
API int GetEnumNum(int type, const char* pin) { const PinDef* d = enumPin(type, pin); return d ? (int)d->opts.size() : 0; }
API int GetEnumIndex(int type, const char* pin, int ix) {
    const PinDef* d = enumPin(type, pin);
    return (d && ix >= 0 && ix < (int)d->opts.size()) ? d->opts[ix].first : -1;
}
API const char* GetEnumLabel(int type, const char* pin, int ix) {
    const PinDef* d = enumPin(type, pin);
    return (d && ix >= 0 && ix < (int)d->opts.size()) ? d->opts[ix].second.c_str() : "";
}

// ---------------------------------------------------------------- meshes
static Node* meshNode(void* p) { Node* n = N(p); return (n && n->type == T_MESH) ? n : nullptr; }
API void* CreateObjectMesh() { LK; return H(makeNode(T_MESH, nullptr, true)); }
API void SetVerticesPerPoly(void* m, const int* f, int c) { LK; if (Node* n = meshNode(m)) n->vpp.assign(f, f + (f ? c : 0)); }
API void SetVertices(void* m, const float* f, int c) { LK; if (Node* n = meshNode(m)) n->v.assign(f, f + (f ? 3 * c : 0)); }
API void SetPolyVertexIndices(void* m, const int* f, int c) { LK; if (Node* n = meshNode(m)) n->vi.assign(f, f + (f ? c : 0)); }
API void SetNormals(void* m, const float* f, int c) { LK; if (Node* n = meshNode(m)) n->n.assign(f, f + (f ? 3 * c : 0)); }
API void SetPolyNormalIndices(void* m, const int* f, int c) { LK; if (Node* n = meshNode(m)) n->ni.assign(f, f + (f ? c : 0)); }
API void SetUvws(void* m, const float* f, int c) { LK; if (Node* n = meshNode(m)) n->uv.assign(f, f + (f ? 3 * c : 0)); }
API void SetPolyUvwIndices(void* m, const int* f, int c) { LK; if (Node* n = meshNode(m)) n->ui.assign(f, f + (f ? c : 0)); }
API void SetPolyMaterialIndices(void* m, const int* f, int c) { LK; if (Node* n = meshNode(m)) n->mi.assign(f, f + (f ? c : 0)); }
void setMaterialNames(Node* n, const std::vector<std::string>& names) {
    std::vector<Node*> nodes;
    for (auto& s : names) { int i = pinIndex(n, s); nodes.push_back(i < 0 ? nullptr : n->pinNodes[i]); }
    n->pinNames = names;
    n->pinNodes = nodes;
}
API void SetMaterialNames(void* m, const char** names, int c) {
    LK;
    Node* n = meshNode(m);
    if (!n) return;
    std::vector<std::string> v;
    for (int i = 0; i < c && names; i++) v.push_back(names[i] ? names[i] : "");
    setMaterialNames(n, v);
}
API void Evaluate(void* m) {
    LK;
    Node* n = meshNode(m);
    if (!n) return;
    size_t need = 0, bad = 0, nv = n->v.size() / 3;
    for (int k : n->vpp) need += k;
    for (int i : n->vi) if (i < 0 || (size_t)i >= nv) bad++;
    char b[200];
    snprintf(b, sizeof b, "Mesh evaluated: %zu polygons, %zu vertices, %zu material slots%s", n->vpp.size(), nv, n->pinNames.size(),
             (need != n->vi.size() || bad) ? " (WARNING: inconsistent indices)" : "");
    logLine(b);
}

// ---------------------------------------------------------------- render target, image, statistics
API void SetRenderTargetNode(void* rt) {
    LK;
    g_renderTarget = N(rt);
    g_samples = 0;
    logLine(g_renderTarget ? "Render target set: \"" + g_renderTarget->name + "\"" : std::string("Render target cleared"));
}
// the add-in reports changed nodes: a redraw keeps the samples, any other change restarts the render
API void UpdateChangeManager(bool redraw) { LK; if (!redraw) g_samples = 0; }
API void GetRenderStatistics(RenderStatistics* s) {
    LK;
    if (!s) return;
    std::set<Node*> meshes, mats, path;
    long tris = 0;
    walkGeometry(pinNode(g_renderTarget, "mesh"), 1, meshes, mats, tris, path);
    s->mMeshCount = (int)meshes.size();
    s->mTriangleCount = (int)tris;
    s->mMaterialCount = (int)mats.size();
    if (g_renderTarget) {
        Node* ms = pinNode(pinNode(g_renderTarget, "kernel"), "maxsamples");
        int limit = (ms && ms->i3.count(0)) ? ms->i3[0][0] : 1000;
        g_samples = std::min(limit, g_samples + 16);
    }
    s->mSampleCount = g_samples;
}
API void GetRenderImageSize(int* w, int* h) {
    LK;
    Node* r = resolutionNode();
    *w = (r && r->i3.count(0)) ? r->i3[0][0] : 0;
    *h = (r && r->i3.count(0)) ? r->i3[0][1] : 0;
}
// the picture stays blank; the log tells each change of the render pass an image is asked for
static std::string g_imagePass;
API void GetRenderImage(unsigned char* bgra, int w, int h, const char* pass) {
    LK;
    if (std::string(pass ? pass : "") != g_imagePass) { g_imagePass = pass ? pass : ""; logLine("Image asked for render pass \"" + g_imagePass + "\""); }
    if (!bgra || w <= 0 || h <= 0) return;
    for (long i = 0; i < (long)w * h; i++) { bgra[4 * i] = bgra[4 * i + 1] = bgra[4 * i + 2] = 0; bgra[4 * i + 3] = 255; }
}

// ---------------------------------------------------------------- devices, out-of-core, network, licence
static bool g_devActive = true, g_devPriority = true, g_ooc = false, g_netListener = false;
static uint64_t g_oocLimit = 4ull << 30, g_oocHeadroom = 300ull << 20;
static std::string g_activation = "Not activated";

API int GetDeviceCount() { return 1; }
API const char* GetDeviceName(int i) { return i == 0 ? "Stand-in device" : ""; }
API int GetDeviceComputeModel(int i) { return i == 0 ? 61 : 0; }
API bool GetDeviceRenderActivity(int i) { LK; return i == 0 && g_devActive; }
API bool GetDeviceUsesRenderPriority(int i) { LK; return i == 0 && g_devPriority; }
API void SetDeviceRenderActivity(int i, bool a) { LK; if (i == 0) { g_devActive = a; logLine(std::string("Device 0 render activity ") + (a ? "on" : "off")); } }
API void SetDeviceUsesRenderPriority(int i, bool u) { LK; if (i == 0) { g_devPriority = u; logLine(std::string("Device 0 render priority ") + (u ? "on" : "off")); } }
API void ResetDevices() { LK; g_devActive = g_devPriority = true; logLine("Devices reset"); }
API void SetRenderPriority(int p) { LK; logLine("Render priority " + std::to_string(p)); }
API bool GetOutOfCoreEnabled() { LK; return g_ooc; }
API uint64_t GetOutOfCoreGpuHeadroom() { LK; return g_oocHeadroom; }
API void SetOutOfCoreEnabled(uint64_t limit, uint64_t headroom) {
    LK;
    g_ooc = true; g_oocLimit = limit; g_oocHeadroom = headroom;
    logLine("Out-of-core enabled: limit " + std::to_string(limit) + " bytes, GPU headroom " + std::to_string(headroom) + " bytes");
}
API void DisableOutOfCore() { LK; g_ooc = false; logLine("Out-of-core disabled"); }
API void GetOutOfCoreMemoryUsage(OutOfCoreMemoryUsage* u) {
    LK;
    if (!u) return;
    uint64_t used = 0;
    for (Node* n : g_nodes) used += sizeof(Node) + 4 * (n->v.size() + n->n.size() + n->uv.size() + n->vi.size() + n->ni.size() + n->ui.size() + n->mi.size() + n->vpp.size());
    u->usedOutOfCore = 0;
    u->maxOutOfCore = g_oocLimit;
    u->usedByOctane = used;
    u->totalUsed = used;
    u->totalRam = (uint64_t)sysconf(_SC_PHYS_PAGES) * (uint64_t)sysconf(_SC_PAGESIZE);
}
API void StartNetStatusListener() { LK; g_netListener = true; }
API void StopNetStatusListener() { LK; g_netListener = false; }
API const char* GetNetworkRenderStatusStr() {
    LK;
    static std::string s;
    s = g_netListener ? "Network rendering: listening, 0 render nodes found" : "Network rendering: not listening";
    return s.c_str();
}
API const char* GetSubscriptionStatusStr() { LK; static std::string s; s = "Subscription: " + g_activation; return s.c_str(); }
API bool Activate(const char* user, const char*) {
    LK;
    g_activation = "Activation refused: no licence server";
    logLine(std::string("Activation of \"") + (user ? user : "") + "\" refused: the stand-in has no licence server");
    return false;
}
API bool Deactivate(const char* user, const char*) {
    LK;
    g_activation = "Deactivation refused: no licence server";
    logLine(std::string("Deactivation of \"") + (user ? user : "") + "\" refused: the stand-in has no licence server");
    return false;
}
API const char* GetActivationStatusStr() { LK; static std::string s; s = g_activation; return s.c_str(); }

// ---------------------------------------------------------------- log, graph and network "windows"
static int g_masterPort = 21000, g_daemonPort = 21001, g_scanIface = -1;
API const char* GetLogStr() {
    LK;
    static std::string s;
    s.clear();
    for (auto& l : g_log) s += l + "\n";
    return s.c_str();
}
API const char* GetNetworkSettingsStr() {
    LK;
    static std::string s;
    s = "Network render settings\n  master port: " + std::to_string(g_masterPort) + "\n  daemon port: " + std::to_string(g_daemonPort) +
        "\n  scan interface: " + (g_scanIface < 0 ? std::string("all IPv4 interfaces") : std::to_string(g_scanIface)) +
        "\n  listener: " + (g_netListener ? "running" : "stopped") + "\n  render nodes: none\n";
    return s.c_str();
}
static void printTree(Node* n, const std::string& pin, int depth, std::set<Node*>& seen, std::string& out) {
    std::string ind(2 * depth, ' ');
    if (!n) { out += ind + pin + ": (not connected)\n"; return; }
    const TypeDef* td = typeDef(n->type);
    char b[160] = "";
    out += ind + pin + ": " + (td ? td->disp : "?");
    if (!n->name.empty()) out += " \"" + n->name + "\"";
    if (n->f4.count(0) && n->type != T_MESH) { auto& f = n->f4[0]; snprintf(b, sizeof b, " = (%g, %g, %g)", f[0], f[1], f[2]); out += b; }
    if (n->i3.count(0) && n->type != T_GEO_GROUP) { auto& i = n->i3[0]; snprintf(b, sizeof b, " = (%d, %d, %d)", i[0], i[1], i[2]); out += b; }
    for (auto& a : n->attrs) out += " " + a.first + "=\"" + a.second + "\"";
    if (n->type == T_MESH) { snprintf(b, sizeof b, " [%zu polygons, %zu vertices]", n->vpp.size(), n->v.size() / 3); out += b; }
    if (n->fa.count(0)) { snprintf(b, sizeof b, " [%zu instances]", n->fa[0].size() / 12); out += b; }
    if (seen.count(n)) { out += " (shown above)\n"; return; }
    seen.insert(n);
    out += "\n";
    for (size_t i = 0; i < n->pinNodes.size(); i++) printTree(n->pinNodes[i], n->pinNames[i], depth + 1, seen, out);
}
API const char* GetGraphStr() {
    LK;
    static std::string s;
    std::set<Node*> seen;
    s = "Node graph of the current render target\n";
    if (!g_renderTarget) s += "  (no render target)\n";
    else printTree(g_renderTarget, "rendertarget", 1, seen, s);
    return s.c_str();
}
API void OpenLogWindow() { printf("==== Render log ====\n%s", GetLogStr()); fflush(stdout); }
API void ShowGraphWindow() { printf("==== Node graph ====\n%s", GetGraphStr()); fflush(stdout); }
API void OpenOctaneNetworkPreferences() { printf("==== Network preferences ====\n%s", GetNetworkSettingsStr()); fflush(stdout); }

// ---------------------------------------------------------------- folders
std::string libDir() {
    Dl_info info;
    if (dladdr((void*)&GetOctaneVersion, &info) && info.dli_fname) {
        std::string p = info.dli_fname;
        size_t s = p.rfind('/');
        return s == std::string::npos ? std::string(".") : p.substr(0, s);
    }
    return ".";
}
