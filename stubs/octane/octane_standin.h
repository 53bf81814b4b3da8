// Stand-in for the GPU renderer's native library: shared declarations of its node graph.
// Node type ids, pin types and struct layouts match src/OctaneTypes.cs and src/OctaneWrapper.cs.
#pragma once
#include <algorithm>
#include <array>
#include <cstdint>
#include <map>
#include <mutex>
#include <set>
#include <string>
#include <unordered_map>
#include <unordered_set>
#include <vector>

#define API extern "C" __attribute__((visibility("default")))
#define LK std::lock_guard<std::recursive_mutex> lk_(g_mx)

enum NodeTypeId {
    T_UNKNOWN = 0, T_FLOAT = 1, T_INT = 2, T_BOOL = 3, T_MESH = 4, T_SCATTER = 5, T_GEO_GROUP = 6, T_FLOAT2 = 7, T_FLOAT3 = 8,
    T_GEO_TRANSFORM = 9, T_INT2 = 10, T_OBJECTLAYER_MAP = 11, T_RESOLUTION = 12, T_THINLENS = 13, T_PANORAMIC = 14, T_CAM_BAKING = 15,
    T_GLOSSY = 16, T_DIFFUSE = 17, T_SPECULAR = 18, T_MIX = 19, T_PORTAL = 20, T_FLOATTEXTURE = 21, T_RGB = 22, T_GAUSSIAN = 23,
    T_IMAGE = 24, T_ALPHAIMAGE = 25, T_FLOATIMAGE = 26, T_EM_BLACKBODY = 27, T_EM_TEXTURE = 28, T_MED_ABSORPTION = 29,
    T_MED_SCATTERING = 30, T_DISPLACEMENT = 31, T_DAYLIGHT = 32, T_TEXENV = 33, T_IMAGER = 34, T_POSTPROC = 35, T_PMC = 36,
    T_DIRECTLIGHT = 37, T_PATHTRACING = 38, T_INFOCHANNEL = 39, T_TRANSFORM_VALUE = 40, T_TRANSFORM_3D = 41, T_PROJ_BOX = 42,
    T_PROJ_UVW = 43, T_PROJ_SPHERICAL = 44, T_FILM_SETTINGS = 45, T_RENDER_PASSES = 46, T_ANIMATION = 47, T_TEX_NOISE = 48,
    T_TEX_CHECKS = 49, T_TEX_INVERT = 50, T_TEX_MULTIPLY = 51, T_TEX_MIX = 52, T_SUNDIR = 53, T_EMISSION_NULL = 54,
    T_CAMERA_RESPONSE = 55, T_RENDER_TARGET = 56, T_LISTINT = 57
};

enum PinTypeId {
    PT_UNKNOWN, PT_BOOL, PT_FLOAT, PT_INT, PT_ENUM, PT_TEXTURE, PT_EMISSION, PT_MEDIUM, PT_DISPLACEMENT, PT_ENVIRONMENT, PT_MATERIAL,
    PT_CAMERA, PT_IMAGER, PT_POSTPROCESSING, PT_KERNEL, PT_GEOMETRY, PT_TRANSFORM, PT_PROJECTION, PT_FILMSETTINGS, PT_RENDERPASSES, PT_ANIMATION
};

struct Float4 { float x, y, z, w; };
struct Int3 { int x, y, z; };
struct PinInfo {               // C#: PinInfo (sequential, bools as I1, name ByValTStr 64)
    int mType;
    int mComponentCount;
    float mMinValue, mMaxValue;
    bool mIsLogLinCapable, mUseLogByDefault;
    char mFullPinName[64];
    const char* mToolTip;
};
struct RenderStatistics { int mMeshCount, mTriangleCount, mMaterialCount, mSampleCount; };
struct OutOfCoreMemoryUsage { uint64_t usedOutOfCore, maxOutOfCore, usedByOctane, totalUsed, totalRam; };
struct OctaneDbMaterial { int mID, mCategoryID; char mName[256], mNickname[256], mCopyright[256]; };
struct OctaneDbCategory { int mID, mParentID, mTypeID; char mName[256]; };

struct PinDef {
    std::string name;
    int pt = 0, defType = 0, comps = 0;   // pin type, default internal node type (0 = empty), components
    float d[4] = {0, 0, 0, 0}, mn = 0, mx = 1;
    bool logCap = false, logDef = false;
    std::string full, tip;
    std::vector<std::pair<int, std::string>> opts;   // enum options (value, label)
};
struct TypeDef {
    int id = 0;
    const char *key = nullptr, *cat = nullptr, *disp = nullptr;
    std::vector<PinDef> pins;
};

struct Node {
    uintptr_t h = 0;                       // the handle the add-in holds (an IntPtr)
    int type = 0;
    std::string name;
    Node* owner = nullptr;                 // the node whose pin created it (internal node), or null
    std::vector<std::string> pinNames;
    std::vector<Node*> pinNodes;
    std::map<unsigned, std::array<float, 4>> f4;
    std::map<unsigned, std::array<int, 3>> i3;
    std::map<unsigned, std::vector<float>> fa;
    std::map<std::string, std::string> attrs;
    std::vector<Node*> owned;
    std::vector<int> vpp, vi, ni, ui, mi;  // mesh: vertices per poly, vertex/normal/uvw/material indices
    std::vector<float> v, n, uv;           // mesh: xyz triples
};

extern std::recursive_mutex g_mx;
void logLine(const std::string& s);
const TypeDef* typeDef(int t);
const TypeDef* typeByKey(const std::string& k);
Node* N(void* handle);                 // handle -> live node, or null
void* H(Node* n);                      // node -> handle
bool alive(Node* n);
Node* makeNode(int type, Node* owner, bool defaults);
Node* makePinDefault(const PinDef& p, Node* owner);
int pinIndex(Node* n, const std::string& name);
const PinDef* pinDef(int type, const std::string& name);
void setInt3(Node* n, unsigned ix, const Int3& v);
void destroyNode(Node* n);
void setMaterialNames(Node* n, const std::vector<std::string>& names);
std::string libDir();
