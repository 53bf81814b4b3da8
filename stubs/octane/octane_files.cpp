// Stand-in for the GPU renderer's native library: its file side. Node graphs are written and read
// in the stand-in's own plain text format (.ocs scenes, .orbx packages, clipboard and camera text),
// the local and online (LiveDB) material databases are folders of such files, and OBJ files load
// into mesh nodes. Text format, one item per line ('#' starts a comment line), node 1 is the root:
//   node <id> <typeKey> <ownerId or 0> <name>
//   pin <id> <childId or 0> <pinName>
//   f4 <id> <paramIx> x y z w      i3 <id> <paramIx> x y z      fa <id> <paramIx> <count> values...
//   attr <id> <attrName> <value>
//   mesh <id> <vpp|v|vi|n|ni|uv|ui|mi> <count> values...
//   end
#include "octane_standin.h"
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <cmath>
#include <filesystem>
#include <fstream>
#include <sstream>

namespace fs = std::filesystem;

// ---------------------------------------------------------------- writing
static void collect(Node* n, std::vector<Node*>& order, std::map<Node*, int>& ids) {
    if (!n || ids.count(n)) return;
    ids[n] = (int)order.size() + 1;
    order.push_back(n);
    for (Node* c : n->pinNodes) collect(c, order, ids);
}

template <class V> static void writeList(std::ostringstream& o, int id, const char* tag, const char* field, const V& v) {
    if (v.empty()) return;
    o << tag << " " << id << " " << field << " " << v.size();
    for (auto x : v) o << " " << x;
    o << "\n";
}

static std::string oneLine(std::string s) { std::replace(s.begin(), s.end(), '\n', ' '); std::replace(s.begin(), s.end(), '\r', ' '); return s; }

static std::string graphToText(Node* root) {
    std::vector<Node*> order;
    std::map<Node*, int> ids;
    collect(root, order, ids);
    std::ostringstream o;
    o.precision(9);
    o << "# render graph stand-in text format 1\n";
    for (Node* n : order) {
        int id = ids[n];
        const TypeDef* td = typeDef(n->type);
        o << "node " << id << " " << (td ? td->key : "unknown") << " " << (ids.count(n->owner) ? ids[n->owner] : 0) << (n->name.empty() ? "" : " ") << oneLine(n->name) << "\n";
        for (auto& p : n->f4) o << "f4 " << id << " " << p.first << " " << p.second[0] << " " << p.second[1] << " " << p.second[2] << " " << p.second[3] << "\n";
        for (auto& p : n->i3) o << "i3 " << id << " " << p.first << " " << p.second[0] << " " << p.second[1] << " " << p.second[2] << "\n";
        for (auto& p : n->fa) { o << "fa " << id << " " << p.first << " " << p.second.size(); for (float x : p.second) o << " " << x; o << "\n"; }
        for (auto& a : n->attrs) o << "attr " << id << " " << a.first << " " << oneLine(a.second) << "\n";
        writeList(o, id, "mesh", "vpp", n->vpp); writeList(o, id, "mesh", "v", n->v); writeList(o, id, "mesh", "vi", n->vi);
        writeList(o, id, "mesh", "n", n->n); writeList(o, id, "mesh", "ni", n->ni); writeList(o, id, "mesh", "uv", n->uv);
        writeList(o, id, "mesh", "ui", n->ui); writeList(o, id, "mesh", "mi", n->mi);
        for (size_t i = 0; i < n->pinNames.size(); i++)
            o << "pin " << id << " " << (n->pinNodes[i] ? ids[n->pinNodes[i]] : 0) << " " << oneLine(n->pinNames[i]) << "\n";
    }
    o << "end\n";
    return o.str();
}

// ---------------------------------------------------------------- reading
static std::string restOf(std::istringstream& s) {
    std::string r;
    std::getline(s, r);
    if (!r.empty() && r[0] == ' ') r.erase(0, 1);
    while (!r.empty() && (r.back() == '\r' || r.back() == '\n')) r.pop_back();
    return r;
}

template <class T> static bool readList(std::istringstream& s, std::vector<T>& v) {
    size_t c = 0;
    if (!(s >> c)) return false;
    v.resize(c);
    for (size_t i = 0; i < c; i++) if (!(s >> v[i])) return false;
    return true;
}

// parses a graph; on success returns the root (node 1), on failure destroys what it made
static Node* textToGraph(const std::string& text, std::vector<Node*>* all = nullptr) {
    std::map<int, Node*> nodes;
    std::map<int, int> owners;
    std::set<std::pair<Node*, int>> mentioned;
    std::vector<std::string> lines;
    std::string line, err;
    std::istringstream in(text);
    while (std::getline(in, line)) lines.push_back(line);
    for (auto& l : lines) {                         // pass 1: the nodes
        std::istringstream s(l);
        std::string tag, key;
        int id = 0, owner = 0;
        if (!(s >> tag) || tag != "node") continue;
        if (!(s >> id >> key >> owner)) { err = "bad node line"; break; }
        const TypeDef* td = typeByKey(key);
        if (!td && !key.empty() && isdigit((unsigned char)key[0])) td = typeDef(atoi(key.c_str()));
        Node* n = td ? makeNode(td->id, nullptr, false) : nullptr;
        if (!n) { err = "unknown node type " + key; break; }
        n->name = restOf(s);
        nodes[id] = n;
        owners[id] = owner;
    }
    bool ended = false;
    for (size_t li = 0; li < lines.size() && err.empty(); li++) {   // pass 2: data and pins
        std::istringstream s(lines[li]);
        std::string tag;
        int id = 0;
        if (!(s >> tag) || tag[0] == '#' || tag == "node") continue;
        if (tag == "end") { ended = true; break; }
        if (!(s >> id) || !nodes.count(id)) { err = "bad line " + std::to_string(li + 1); break; }
        Node* n = nodes[id];
        bool ok = true;
        if (tag == "pin") {
            int child = 0;
            ok = (bool)(s >> child) && (child == 0 || nodes.count(child));
            std::string pin = restOf(s);
            int i = pinIndex(n, pin);
            if (ok && i < 0 && (n->type == T_MESH || n->type == T_GEO_GROUP)) { n->pinNames.push_back(pin); n->pinNodes.push_back(nullptr); i = (int)n->pinNames.size() - 1; }
            if (ok && i >= 0) { n->pinNodes[i] = child ? nodes[child] : nullptr; mentioned.insert({n, i}); }
        } else if (tag == "f4") {
            unsigned ix; std::array<float, 4> v;
            ok = (bool)(s >> ix >> v[0] >> v[1] >> v[2] >> v[3]);
            if (ok) n->f4[ix] = v;
        } else if (tag == "i3") {
            unsigned ix; Int3 v;
            ok = (bool)(s >> ix >> v.x >> v.y >> v.z);
            if (ok) setInt3(n, ix, v);
        } else if (tag == "fa") {
            unsigned ix;
            ok = (s >> ix) && readList(s, n->fa[ix]);
        } else if (tag == "attr") {
            std::string name;
            ok = (bool)(s >> name);
            if (ok) n->attrs[name] = restOf(s);
        } else if (tag == "mesh") {
            std::string f;
            s >> f;
            if (f == "vpp") ok = readList(s, n->vpp); else if (f == "vi") ok = readList(s, n->vi); else if (f == "ni") ok = readList(s, n->ni);
            else if (f == "ui") ok = readList(s, n->ui); else if (f == "mi") ok = readList(s, n->mi); else if (f == "v") ok = readList(s, n->v);
            else if (f == "n") ok = readList(s, n->n); else if (f == "uv") ok = readList(s, n->uv); else ok = false;
        } else ok = false;
        if (!ok) err = "bad line " + std::to_string(li + 1);
    }
    if (err.empty() && !ended) err = "missing end";
    if (err.empty() && !nodes.count(1)) err = "no root node";
    if (!err.empty()) {
        logLine("Loading node graph failed: " + err);
        for (auto& p : nodes) destroyNode(p.second);
        return nullptr;
    }
    for (auto& p : nodes) {
        Node* n = p.second;
        int o = owners[p.first];
        if (o && nodes.count(o) && nodes[o] != n) { n->owner = nodes[o]; n->owner->owned.push_back(n); }
    }
    for (auto& p : nodes) {                          // pins the text does not mention get their defaults
        Node* n = p.second;
        const TypeDef* td = typeDef(n->type);
        for (size_t i = 0; td && i < td->pins.size() && i < n->pinNodes.size(); i++) {
            const PinDef& d = td->pins[i];
            if (!mentioned.count({n, (int)i})) n->pinNodes[i] = makePinDefault(d, n);
        }
    }
    if (all) for (auto& p : nodes) all->push_back(p.second);
    return nodes[1];
}

static bool readFile(const std::string& f, std::string& out) {
    std::ifstream in(f, std::ios::binary);
    if (!in) return false;
    std::ostringstream ss;
    ss << in.rdbuf();
    out = ss.str();
    return true;
}

// The add-in hands over paths in the host's Windows form; here they take forward slashes.
static std::string hostPath(const char* path) {
    std::string p = path ? path : "";
    for (char& c : p) if (c == '\\') c = '/';
    return p;
}

API void* LoadNodeFromFile(const char* path) {
    LK;
    std::string fileName = hostPath(path);
    const char* file = path ? fileName.c_str() : nullptr;
    std::string text;
    if (!file || !readFile(file, text)) { logLine(std::string("Cannot read node file ") + (file ? file : "")); return nullptr; }
    Node* n = textToGraph(text);
    logLine(std::string(n ? "Loaded node graph from " : "Failed to load node graph from ") + file);
    return H(n);
}
API bool SaveNodeToFile(void* node, const char* path) {
    LK;
    std::string fileName = hostPath(path);
    const char* file = path ? fileName.c_str() : nullptr;
    Node* n = N(node);
    if (!n || !file) return false;
    std::ofstream out(file, std::ios::binary);
    if (!out) { logLine(std::string("Cannot write node file ") + file); return false; }
    out << graphToText(n);
    logLine(std::string("Saved node graph to ") + file);
    return (bool)out;
}
API const char* SaveNodeToString(void* node) {
    LK;
    static std::string s;
    Node* n = N(node);
    s = n ? graphToText(n) : std::string();
    return s.c_str();
}
API void* LoadNodeFromString(const char* text) { LK; return text ? H(textToGraph(text)) : nullptr; }
API void* LoadCameraFromString(const char* text) {
    LK;
    std::vector<Node*> all;
    Node* n = text ? textToGraph(text, &all) : nullptr;
    const TypeDef* td = n ? typeDef(n->type) : nullptr;
    if (n && td && std::string(td->cat) == "Camera") return H(n);
    if (n) { logLine("Camera text does not hold a camera"); for (Node* x : all) destroyNode(x); }
    return nullptr;
}

// ---------------------------------------------------------------- material databases
static std::string folderFromEnv(const char* env, const char* sub) {
    const char* e = getenv(env);
    std::string f = (e && *e) ? e : libDir() + "/" + sub;
    std::error_code ec;
    fs::create_directories(f, ec);
    return f;
}
API const char* GetLocalDbFolder() { LK; static std::string s; s = folderFromEnv("OCTANE_LOCALDB_FOLDER", "localdb"); return s.c_str(); }

static std::vector<fs::path> sortedEntries(const fs::path& dir, bool dirs) {
    std::vector<fs::path> r;
    std::error_code ec;
    for (auto& e : fs::directory_iterator(dir, ec)) {
        if (dirs ? e.is_directory() : (e.is_regular_file() && e.path().extension() == ".orbx")) r.push_back(e.path());
    }
    std::sort(r.begin(), r.end());
    return r;
}
static std::vector<fs::path> liveCategories() { return sortedEntries(folderFromEnv("OCTANE_LIVEDB_FOLDER", "livedb"), true); }
static std::vector<fs::path> liveMaterials(int categoryId) {
    auto c = liveCategories();
    return (categoryId >= 1 && categoryId <= (int)c.size()) ? sortedEntries(c[categoryId - 1], false) : std::vector<fs::path>();
}
static void copyStr(char* dst, const std::string& s) { snprintf(dst, 256, "%s", s.c_str()); }

API int GetLiveDbCategoryCount() { LK; return (int)liveCategories().size(); }
API void GetLiveDbCategory(int index, OctaneDbCategory* c) {
    LK;
    auto cats = liveCategories();
    if (!c || index < 0 || index >= (int)cats.size()) return;
    c->mID = index + 1; c->mParentID = 0; c->mTypeID = 1;
    copyStr(c->mName, cats[index].filename().string());
}
API int GetLiveDbMaterialCount(int categoryId) { LK; return (int)liveMaterials(categoryId).size(); }
API void GetLiveDbMaterial(int categoryId, int index, OctaneDbMaterial* m) {
    LK;
    auto mats = liveMaterials(categoryId);
    if (!m || index < 0 || index >= (int)mats.size()) return;
    m->mID = categoryId * 1000 + index + 1;
    m->mCategoryID = categoryId;
    copyStr(m->mName, mats[index].stem().string());
    std::string text, line, nick, copyright;
    readFile(mats[index].string(), text);
    std::istringstream in(text);
    while (std::getline(in, line)) {
        if (line.rfind("# nickname ", 0) == 0) nick = line.substr(11);
        if (line.rfind("# copyright ", 0) == 0) copyright = line.substr(12);
    }
    copyStr(m->mNickname, nick);
    copyStr(m->mCopyright, copyright);
}
API void* DownloadLiveDbMaterial(int materialId, const char* textureFolder) {
    LK;
    auto mats = liveMaterials(materialId / 1000);
    int ix = materialId % 1000 - 1;
    if (ix < 0 || ix >= (int)mats.size()) { logLine("LiveDB: no material " + std::to_string(materialId)); return nullptr; }
    std::string text;
    std::vector<Node*> all;
    Node* root = readFile(mats[ix].string(), text) ? textToGraph(text, &all) : nullptr;
    if (!root) return nullptr;
    std::error_code ec;
    fs::path dest = textureFolder && *textureFolder ? fs::path(hostPath(textureFolder)) : fs::temp_directory_path();
    fs::create_directories(dest, ec);
    for (Node* n : all) {
        if (n->type != T_IMAGE && n->type != T_ALPHAIMAGE && n->type != T_FLOATIMAGE) continue;
        auto it = n->attrs.find("filename");
        if (it == n->attrs.end() || it->second.empty() || fs::path(it->second).is_absolute()) continue;
        fs::path src = mats[ix].parent_path() / it->second, dst = dest / fs::path(it->second).filename();
        // the copy's path goes back in the add-in's form: its folder as given, a backslash, the file name
        if (fs::copy_file(src, dst, fs::copy_options::overwrite_existing, ec)) it->second = (textureFolder && *textureFolder ? std::string(textureFolder) : dest.string()) + "\\" + dst.filename().string();
        else logLine("LiveDB: texture " + src.string() + " could not be copied");
    }
    logLine("LiveDB: downloaded " + mats[ix].stem().string() + " (textures in " + dest.string() + ")");
    return H(root);
}

// ---------------------------------------------------------------- OBJ meshes
static double unitToMetres(int unit) {
    static const double f[] = {1, 0.001, 0.01, 0.1, 1, 10, 100, 1000, 0.0254, 0.3048, 0.9144, 1609.344};
    return (unit >= 1 && unit <= 11) ? f[unit] : 1;   // 1 mm, 2 cm, 3 dm, 4 m, 5 dam, 6 hm, 7 km, 8 in, 9 ft, 10 yd, 11 mi
}
API void* LoadObjMesh(const char* objFile, int scaleUnit) {
    LK;
    std::ifstream in(hostPath(objFile));
    if (!in) { logLine(std::string("Cannot read OBJ file ") + (objFile ? objFile : "")); return nullptr; }
    double sc = unitToMetres(scaleUnit);
    std::vector<float> v, uv, nr;
    std::vector<int> vi, ui, ni, mi;
    std::vector<std::string> mats;
    int cur = -1;
    std::string line;
    auto fix = [](int i, size_t count) { return i < 0 ? (int)count + i : i - 1; };
    while (std::getline(in, line)) {
        std::istringstream s(line);
        std::string t;
        if (!(s >> t)) continue;
        if (t == "v" || t == "vn" || t == "vt") {
            float a = 0, b = 0, c = 0;
            s >> a >> b >> c;
            auto& dst = t == "v" ? v : t == "vn" ? nr : uv;
            if (t == "v") { a *= sc; b *= sc; c *= sc; }
            dst.insert(dst.end(), {a, b, c});
        } else if (t == "usemtl") {
            std::string m = restOf(s);
            auto it = std::find(mats.begin(), mats.end(), m);
            cur = (int)(it - mats.begin());
            if (it == mats.end()) mats.push_back(m);
        } else if (t == "f") {
            std::vector<std::array<int, 3>> f;
            std::string tok;
            while (s >> tok) {
                std::array<int, 3> ix = {0, -1, -1};
                int part = 0;
                std::string num;
                for (size_t i = 0; i <= tok.size(); i++) {
                    if (i == tok.size() || tok[i] == '/') {
                        if (!num.empty() && part < 3) ix[part] = fix(atoi(num.c_str()), (part == 0 ? v : part == 1 ? uv : nr).size() / 3);
                        num.clear(); part++;
                    } else num += tok[i];
                }
                f.push_back(ix);
            }
            if (cur < 0) { cur = (int)mats.size(); mats.push_back("default"); }
            for (size_t k = 2; k < f.size(); k++) {
                for (auto& c : {f[0], f[k - 1], f[k]}) {
                    vi.push_back(c[0]);
                    ui.push_back(c[1]);
                    ni.push_back(c[2]);
                }
                mi.push_back(cur);
            }
        }
    }
    bool bad = vi.empty();
    for (size_t t = 0; t < vi.size(); t++)
        bad = bad || vi[t] < 0 || vi[t] >= (int)v.size() / 3 || ui[t] >= (int)uv.size() / 3 || ni[t] >= (int)nr.size() / 3;
    if (bad) { logLine(std::string("OBJ file has no faces or bad indices: ") + objFile); return nullptr; }
    for (size_t t = 0; t < vi.size(); t += 3) {       // faces without normals get their face normal
        if (ni[t] >= 0 && ni[t + 1] >= 0 && ni[t + 2] >= 0) continue;
        float* a = &v[3 * vi[t]]; float* b = &v[3 * vi[t + 1]]; float* c = &v[3 * vi[t + 2]];
        float u[3] = {b[0] - a[0], b[1] - a[1], b[2] - a[2]}, w[3] = {c[0] - a[0], c[1] - a[1], c[2] - a[2]};
        float n[3] = {u[1] * w[2] - u[2] * w[1], u[2] * w[0] - u[0] * w[2], u[0] * w[1] - u[1] * w[0]};
        float l = std::sqrt(n[0] * n[0] + n[1] * n[1] + n[2] * n[2]);
        if (l > 0) for (float& x : n) x /= l;
        nr.insert(nr.end(), {n[0], n[1], n[2]});
        ni[t] = ni[t + 1] = ni[t + 2] = (int)nr.size() / 3 - 1;
    }
    if (std::count(ui.begin(), ui.end(), -1)) {     // corners without texture coordinates use (0, 0, 0)
        uv.insert(uv.end(), {0, 0, 0});
        std::replace(ui.begin(), ui.end(), -1, (int)uv.size() / 3 - 1);
    }
    Node* m = makeNode(T_MESH, nullptr, true);
    m->name = fs::path(objFile).stem().string();
    m->v = v; m->uv = uv; m->n = nr; m->vi = vi; m->ui = ui; m->ni = ni; m->mi = mi;
    m->vpp.assign(mi.size(), 3);
    setMaterialNames(m, mats);
    logLine("Loaded OBJ " + std::string(objFile) + ": " + std::to_string(mi.size()) + " triangles, " + std::to_string(mats.size()) + " materials");
    return H(m);
}
