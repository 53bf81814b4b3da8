// Host example standing in for the CAD host: builds a document from a Wavefront OBJ model (units: feet) and its MTL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using ApiApplication = Autodesk.Revit.ApplicationServices.Application;

namespace RevitHost
{
    public static class ObjModel
    {
        static double D(string s) => double.Parse(s, CultureInfo.InvariantCulture);

        // Each "o" object becomes a family instance placed at the centre of its bounding box bottom, one mesh per "usemtl" group;
        // each MTL material a Material; then a perspective 3D view of the whole model (the active view) and the Project Browser view.
        public static Document Load(string objPath, ApiApplication application)
        {
            var doc = new Document(application, Path.GetFileNameWithoutExtension(objPath));
            var materials = new Dictionary<string, Material>();
            var v = new List<XYZ>(); var vt = new List<UV>(); var vn = new List<XYZ>();
            var objects = new List<(string Name, List<(string Mtl, List<int[]> Faces)> Groups)>();
            string mtl = null;
            foreach (string raw in File.ReadLines(objPath))
            {
                string line = raw.Trim();
                int sp = line.IndexOf(' ');
                if (line.Length == 0 || line[0] == '#' || sp < 0) continue;
                string key = line.Substring(0, sp), rest = line.Substring(sp + 1).Trim();
                string[] p = rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                switch (key)
                {
                    case "mtllib": LoadMtl(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(objPath)), rest), doc, materials); break;
                    case "v": v.Add(new XYZ(D(p[0]), D(p[1]), D(p[2]))); break;
                    case "vt": vt.Add(new UV(D(p[0]), p.Length > 1 ? D(p[1]) : 0)); break;
                    case "vn": vn.Add(new XYZ(D(p[0]), D(p[1]), D(p[2]))); break;
                    case "o": objects.Add((rest, new List<(string, List<int[]>)>())); break;
                    case "usemtl": mtl = rest; if (objects.Count > 0) objects.Last().Groups.Add((mtl, new List<int[]>())); break;
                    case "f":
                        if (objects.Count == 0) objects.Add((doc.Title, new List<(string, List<int[]>)>()));
                        var groups = objects.Last().Groups;
                        if (groups.Count == 0) groups.Add((mtl, new List<int[]>()));
                        // each corner: v/vt/vn indices (0-based, -1 when absent; negative OBJ indices count from the end)
                        var corners = p.Select(c => c.Split('/')).Select(c => new[] { Index(c, 0, v.Count), Index(c, 1, vt.Count), Index(c, 2, vn.Count) }).ToList();
                        for (int i = 1; i + 1 < corners.Count; i++) groups.Last().Faces.Add(corners[0].Concat(corners[i]).Concat(corners[i + 1]).ToArray());
                        break;
                }
            }

            var categories = new Dictionary<string, Category>();
            var symbols = new Dictionary<string, FamilySymbol>();
            foreach (var o in objects.Where(o => o.Groups.Any(g => g.Faces.Count > 0)))
            {
                var used = o.Groups.SelectMany(g => g.Faces).SelectMany(f => new[] { f[0], f[3], f[6] }).Select(i => v[i]).ToList();
                var location = new XYZ((used.Min(q => q.X) + used.Max(q => q.X)) / 2, (used.Min(q => q.Y) + used.Max(q => q.Y)) / 2, used.Min(q => q.Z));
                string family = FamilyName(o.Name);
                if (!symbols.TryGetValue(family, out FamilySymbol symbol))
                {
                    var fam = new Family(family); doc.AddElement(fam);
                    doc.AddElement(symbols[family] = symbol = new FamilySymbol(family, fam));
                }
                string catName = CategoryName(family);
                // Categories are made here from a bare name, whereas Revit's categories are built
                // in, come from the document's settings and cannot be constructed by an add-in.
                if (!categories.TryGetValue(catName, out Category category)) categories[catName] = category = new Category(catName);
                var instance = new FamilyInstance(family, symbol, category, new LocationPoint(location));
                foreach (var g in o.Groups.Where(g => g.Faces.Count > 0))
                {
                    var points = new List<XYZ>(); var normals = new List<XYZ>(); var uvs = new List<UV>(); var tris = new List<int>();
                    var seen = new Dictionary<string, int>();
                    bool hasNormals = g.Faces.All(f => f[2] >= 0 && f[5] >= 0 && f[8] >= 0), hasUvs = g.Faces.All(f => f[1] >= 0 && f[4] >= 0 && f[7] >= 0);
                    foreach (int[] f in g.Faces)
                        for (int c = 0; c < 9; c += 3)
                        {
                            string k = f[c] + "/" + f[c + 1] + "/" + f[c + 2];
                            if (!seen.TryGetValue(k, out int index))
                            {
                                seen[k] = index = points.Count;
                                points.Add(v[f[c]] - location);
                                if (hasUvs) uvs.Add(vt[f[c + 1]]);
                                if (hasNormals) normals.Add(vn[f[c + 2]].Normalize());
                            }
                            tris.Add(index);
                        }
                    ElementId matId = g.Mtl != null && materials.TryGetValue(g.Mtl, out Material m) ? m.Id : ElementId.InvalidElementId;
                    instance.LocalGeometry.Add(new Mesh(points, tris, matId, hasNormals ? normals : null, hasUvs ? uvs : null));
                }
                // Elements go into the document directly, with no transaction, whereas Revit only
                // lets a document change inside an open transaction and places instances through
                // the document's creation methods.
                doc.AddElement(instance);
            }

            doc.ActiveView = AddView3D(doc, "{3D}", new XYZ(-1, -1.5, 0.8));
            doc.AddElement(new View("Project Browser", ViewType.ProjectBrowser));
            return doc;
        }

        // Adds a perspective 3D view looking at the bounding box of the document's meshes, from the given direction off its centre.
        public static View3D AddView3D(Document doc, string name, XYZ fromDirection)
        {
            var all = new FilteredElementCollector(doc).Select(e => e.get_Geometry(new Options())).Where(g => g != null)
                .SelectMany(g => g.OfType<Mesh>()).SelectMany(m => m.Vertices).DefaultIfEmpty(XYZ.Zero).ToList();
            XYZ min = new XYZ(all.Min(q => q.X), all.Min(q => q.Y), all.Min(q => q.Z)), max = new XYZ(all.Max(q => q.X), all.Max(q => q.Y), all.Max(q => q.Z));
            XYZ centre = (min + max) * 0.5, dir = fromDirection.Normalize();
            double radius = Math.Max((max - min).GetLength() / 2, 1);
            XYZ eye = centre + dir * (radius / Math.Sin(Math.PI / 8) * 0.9); // fits the box in a ~45 degree field of view
            XYZ forward = (centre - eye).Normalize();
            XYZ up = forward.CrossProduct(XYZ.BasisZ).CrossProduct(forward).Normalize();
            var view = new View3D(name, new ViewOrientation3D(eye, forward, up), true);
            doc.AddElement(view);
            return view;
        }

        // "Chair_1", "Chair.001", "Chair2" -> "Chair"
        public static string FamilyName(string objectName)
        {
            int cut = objectName.IndexOfAny(new[] { '_', '.' });
            string name = (cut > 0 ? objectName.Substring(0, cut) : objectName).TrimEnd("0123456789".ToCharArray()).Trim();
            return name.Length > 0 ? name : objectName;
        }

        static string CategoryName(string family)
        {
            string f = family.ToLowerInvariant();
            return f.Contains("floor") ? "Floors" : f.Contains("wall") ? "Walls" : f.Contains("glass") || f.Contains("window") ? "Windows" : "Furniture";
        }

        static int Index(string[] c, int i, int count)
        {
            if (c.Length <= i || c[i].Length == 0) return -1;
            int n = int.Parse(c[i], CultureInfo.InvariantCulture);
            return n < 0 ? count + n : n - 1;
        }

        static void LoadMtl(string path, Document doc, Dictionary<string, Material> materials)
        {
            if (!File.Exists(path)) return;
            var lines = File.ReadLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#').ToList();
            for (int i = 0; i < lines.Count; i++)
            {
                if (!lines[i].StartsWith("newmtl ")) continue;
                string name = lines[i].Substring(7).Trim();
                var props = new Dictionary<string, double[]>();
                for (i++; i < lines.Count && !lines[i].StartsWith("newmtl "); i++)
                {
                    string[] p = lines[i].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    double[] vals = p.Skip(1).Select(s => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0).ToArray();
                    if (vals.Length > 0) props[p[0]] = vals;
                }
                i--;
                double[] kd = props.TryGetValue("Kd", out var k) && k.Length >= 3 ? k : new[] { 0.8, 0.8, 0.8 };
                byte B(double x) => (byte)Math.Round(Math.Max(0, Math.Min(1, x)) * 255);
                double transparency = props.TryGetValue("d", out var d) ? 1 - d[0] : props.TryGetValue("Tr", out var tr) ? tr[0] : 0;
                double ns = props.TryGetValue("Ns", out var n) ? n[0] : 0;
                bool glow = props.TryGetValue("Ke", out var ke) && ke.Any(x => x != 0);
                var material = new Material(name, new Color(B(kd[0]), B(kd[1]), B(kd[2])), (int)Math.Round(Math.Max(0, Math.Min(1, transparency)) * 100),
                    (int)Math.Round(Math.Max(0, Math.Min(128, ns))), (int)Math.Round(Math.Max(0, Math.Min(100, ns / 10))), glow);
                doc.AddElement(material);
                materials[name] = material;
            }
        }
    }
}
