// Stands for a geodatabase geometry (point, multipoint, polyline, polygon) as stored in the Shape
// column: Esri-JSON-style text (stubs/README.md), with the few computations the stand-ins need.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Stubs.Gdb
{
    public sealed class GdbShape
    {
        public string Type;                                          // Point | Multipoint | Polyline | Polygon
        public List<List<double[]>> Parts = new List<List<double[]>>(); // point: one part with one [x,y]

        public GdbShape() { }
        public GdbShape(string type, List<List<double[]>> parts = null) { Type = type; if (parts != null) Parts = parts; }
        public static GdbShape Point(double x, double y) => new GdbShape("Point", new List<List<double[]>> { new List<double[]> { new[] { x, y } } });

        public bool IsEmpty => Parts.All(p => p.Count == 0);
        IEnumerable<double[]> All => Parts.SelectMany(p => p);
        public double XMin => IsEmpty ? double.NaN : All.Min(p => p[0]);
        public double YMin => IsEmpty ? double.NaN : All.Min(p => p[1]);
        public double XMax => IsEmpty ? double.NaN : All.Max(p => p[0]);
        public double YMax => IsEmpty ? double.NaN : All.Max(p => p[1]);

        // ---- encoding

        public static GdbShape Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            int i = 0;
            var o = Value(json, ref i) as Dictionary<string, object>;
            if (o == null) throw new FormatException("Not a geometry: " + json);
            if (o.TryGetValue("x", out var x))
                {
                if (x == null) return new GdbShape("Point");
                var pt = Point((double)x, (double)o["y"]);
                if (o.TryGetValue("z", out var z) && z != null) pt.Parts[0][0] = new[] { (double)x, (double)o["y"], (double)z };
                return pt;
            }
            // hasZ, hasM and spatialReference are not read. Each coordinate array keeps however
            // many values it has, so a third value is never marked as z or m, whereas Esri JSON
            // uses those flags to tell them apart. ToJson writes no such flags either.
            if (o.TryGetValue("points", out var pts))
                return new GdbShape("Multipoint", new List<List<double[]>> { Coords(pts) });
            foreach (var k in new[] { "paths", "rings" })
                if (o.TryGetValue(k, out var parts))
                    return new GdbShape(k == "paths" ? "Polyline" : "Polygon", ((List<object>)parts).Select(Coords).ToList());
            // Esri-JSON envelopes (xmin, ymin, xmax, ymax) and curve geometries (curvePaths,
            // curveRings) are not recognised and end here.
            throw new FormatException("Not a geometry: " + json);
        }

        static List<double[]> Coords(object list) => ((List<object>)list).Select(c => ((List<object>)c).Select(v => (double)v).ToArray()).ToList();

        public string ToJson()
        {
            // An empty shape gives null, not an Esri-JSON empty geometry such as {"x":null} or
            // {"paths":[]}, although Parse reads both and the second becomes an empty polyline.
            if (IsEmpty) return null;
            var sb = new StringBuilder();
            switch (Type)
            {
                case "Point": var p = Parts[0][0]; return "{\"x\":" + N(p[0]) + ",\"y\":" + N(p[1]) + (p.Length > 2 ? ",\"z\":" + N(p[2]) : "") + "}";
                case "Multipoint": sb.Append("{\"points\":"); Part(sb, All); break;
                default:
                    sb.Append(Type == "Polygon" ? "{\"rings\":[" : "{\"paths\":[");
                    for (int i = 0; i < Parts.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        var ring = Parts[i];
                        if (Type == "Polygon" && ring.Count > 0 && (ring[0][0] != ring[ring.Count - 1][0] || ring[0][1] != ring[ring.Count - 1][1]))
                            ring = ring.Concat(new[] { ring[0] }).ToList();
                        Part(sb, ring);
                    }
                    sb.Append(']');
                    break;
            }
            return sb.Append('}').ToString();
        }

        static void Part(StringBuilder sb, IEnumerable<double[]> pts) =>
            sb.Append('[').Append(string.Join(",", pts.Select(c => "[" + string.Join(",", c.Select(N)) + "]"))).Append(']');
        static string N(double d) => d.ToString("R", CultureInfo.InvariantCulture);

        // minimal JSON reader: objects, arrays, numbers, strings, true/false/null
        static object Value(string s, ref int i)
        {
            while (char.IsWhiteSpace(s[i])) i++;
            char c = s[i];
            if (c == '{')
            {
                var d = new Dictionary<string, object>(); i++;
                while (true)
                {
                    while (char.IsWhiteSpace(s[i]) || s[i] == ',') i++;
                    if (s[i] == '}') { i++; return d; }
                    var key = (string)Value(s, ref i);
                    while (char.IsWhiteSpace(s[i]) || s[i] == ':') i++;
                    d[key] = Value(s, ref i);
                }
            }
            if (c == '[')
            {
                var l = new List<object>(); i++;
                while (true)
                {
                    while (char.IsWhiteSpace(s[i]) || s[i] == ',') i++;
                    if (s[i] == ']') { i++; return l; }
                    l.Add(Value(s, ref i));
                }
            }
            if (c == '"')
            {
                int e = s.IndexOf('"', i + 1); var str = s.Substring(i + 1, e - i - 1); i = e + 1; return str;
            }
            int st = i;
            while (i < s.Length && "{}[],: \t\r\n".IndexOf(s[i]) < 0) i++;
            var tok = s.Substring(st, i - st);
            if (tok == "null") return null;
            if (tok == "true" || tok == "false") return tok == "true";
            if (tok == "NaN") return null;
            return double.Parse(tok, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        // ---- computations
        public bool Contains(double x, double y)
        {
            if (Type != "Polygon") return false;
            bool inside = false;
            // Inside is decided by the even-odd count of crossings over all rings together. Ring
            // direction, which Esri uses to tell outer rings from holes, is not looked at.
            foreach (var r in Parts)
                for (int i = 0, j = r.Count - 1; i < r.Count; j = i++)
                    if ((r[i][1] > y) != (r[j][1] > y) && x < (r[j][0] - r[i][0]) * (y - r[i][1]) / (r[j][1] - r[i][1]) + r[i][0])
                        inside = !inside;
            return inside;
        }

        public double Distance(double x, double y)
        {
            if (IsEmpty) return double.PositiveInfinity;
            if (Type == "Point" || Type == "Multipoint") return All.Min(p => Math.Sqrt((p[0] - x) * (p[0] - x) + (p[1] - y) * (p[1] - y)));
            if (Contains(x, y)) return 0;
            double best = double.PositiveInfinity;
            foreach (var r in Parts)
            {
                int n = r.Count, segs = Type == "Polygon" ? n : n - 1;
                if (n == 1) best = Math.Min(best, Seg(x, y, r[0], r[0]));
                for (int i = 0; i < segs; i++) best = Math.Min(best, Seg(x, y, r[i], r[(i + 1) % n]));
            }
            return best;
        }

        static double Seg(double x, double y, double[] a, double[] b)
        {
            double dx = b[0] - a[0], dy = b[1] - a[1], len = dx * dx + dy * dy;
            double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - a[0]) * dx + (y - a[1]) * dy) / len));
            double px = a[0] + t * dx - x, py = a[1] + t * dy - y;
            return Math.Sqrt(px * px + py * py);
        }
    }
}
