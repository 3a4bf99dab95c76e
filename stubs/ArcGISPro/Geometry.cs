// Stands for the ArcGIS Pro SDK 2.x geometry (ArcGIS.Core.Geometry) that the ISKN add-in uses:
// points, polylines and polygons made of line and elliptic-arc segments, their builders, the
// spatial reference and SimplifyAsFeature. In the stand-in geodatabase a shape is stored as
// Stubs.Gdb.GdbShape text; arcs are densified when written.
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs.Gdb;

namespace ArcGIS.Core.Geometry
{
    public enum GeometryType { Point, Multipoint, Polyline, Polygon }

    public enum esriArcOrientation { esriArcClockwise, esriArcCounterClockwise }

    public sealed class SpatialReference
    {
        internal SpatialReference(int wkid) { Wkid = wkid; }
        public int Wkid { get; }
    }

    public static class SpatialReferenceBuilder
    {
        /// <summary>
        /// Any well-known ID is accepted here and only kept as a number, unlike ArcGIS Pro, which
        /// throws for a WKID it does not know and gives a full spatial reference.
        /// </summary>
        public static SpatialReference CreateSpatialReference(int wkid) => new SpatialReference(wkid);
    }

    public struct Coordinate2D
    {
        public Coordinate2D(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public abstract class Geometry
    {
        protected Geometry(SpatialReference sr) { SpatialReference = sr; }
        public SpatialReference SpatialReference { get; }
        public abstract GeometryType GeometryType { get; }
        public abstract bool IsEqual(Geometry other);

        internal abstract GdbShape ToShape();

        internal static Geometry FromShape(GdbShape shape, SpatialReference sr)
        {
            if (shape == null || shape.IsEmpty) return null;
            if (shape.Type == "Point") return new MapPoint(shape.Parts[0][0][0], shape.Parts[0][0][1], sr);
            // Every stored part comes back as straight line segments, so an arc that was densified
            // when written returns as its chords, unlike ArcGIS Pro, where a geodatabase keeps
            // true curves.
            var parts = shape.Parts.Select(p => Enumerable.Range(1, p.Count - 1)
                .Select(i => (Segment)new LineSegment(new MapPoint(p[i - 1][0], p[i - 1][1], sr), new MapPoint(p[i][0], p[i][1], sr))).ToList()).ToList();
            if (shape.Type == "Polyline") return new Polyline(parts, sr);
            if (shape.Type == "Polygon") return new Polygon(parts, sr);
            throw new NotSupportedException("Geometry type " + shape.Type + " is not supported by the stand-in.");
        }
    }

    public sealed class MapPoint : Geometry
    {
        internal MapPoint(double x, double y, SpatialReference sr) : base(sr) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public Coordinate2D Coordinate2D => new Coordinate2D(X, Y);
        public override GeometryType GeometryType => GeometryType.Point;
        public override bool IsEqual(Geometry other) => other is MapPoint p && p.X == X && p.Y == Y;
        internal override GdbShape ToShape() => GdbShape.Point(X, Y);
    }

    public abstract class Segment
    {
        protected Segment(MapPoint start, MapPoint end) { StartPoint = start; EndPoint = end; }
        public MapPoint StartPoint { get; }
        public MapPoint EndPoint { get; }
        public SpatialReference SpatialReference => StartPoint.SpatialReference;
        // Vertices after the start point up to and including the end point (arcs densified).
        internal abstract IEnumerable<double[]> Densify();
        internal abstract Segment Reverse();
        internal virtual bool Same(Segment s) => s.GetType() == GetType() && s.StartPoint.IsEqual(StartPoint) && s.EndPoint.IsEqual(EndPoint);
    }

    public sealed class LineSegment : Segment
    {
        internal LineSegment(MapPoint start, MapPoint end) : base(start, end) { }
        internal override IEnumerable<double[]> Densify() { yield return new[] { EndPoint.X, EndPoint.Y }; }
        internal override Segment Reverse() => new LineSegment(EndPoint, StartPoint);
    }

    /// <summary>A circular arc (the only elliptic arcs the add-in builds): centre, radius, start angle and signed sweep.</summary>
    public sealed class EllipticArcSegment : Segment
    {
        readonly double _startAngle, _sweep;

        internal EllipticArcSegment(MapPoint start, MapPoint end, Coordinate2D center, double radius, double startAngle, double sweep)
            : base(start, end)
        {
            CenterPoint = center; SemiMajorAxis = radius; _startAngle = startAngle; _sweep = sweep;
        }

        public Coordinate2D CenterPoint { get; }
        public double SemiMajorAxis { get; }

        internal static MapPoint Along(Coordinate2D c, double r, double a, SpatialReference sr) => new MapPoint(c.X + r * Math.Cos(a), c.Y + r * Math.Sin(a), sr);

        internal override IEnumerable<double[]> Densify()
        {
            // 72 chords for a whole circle, fewer for shorter arcs (at least 4).
            int n = Math.Max(4, (int)Math.Ceiling(Math.Abs(_sweep) / (2 * Math.PI) * 72));
            for (int k = 1; k < n; k++)
            {
                double a = _startAngle + _sweep * k / n;
                yield return new[] { CenterPoint.X + SemiMajorAxis * Math.Cos(a), CenterPoint.Y + SemiMajorAxis * Math.Sin(a) };
            }
            yield return new[] { EndPoint.X, EndPoint.Y };
        }

        internal override Segment Reverse() => new EllipticArcSegment(EndPoint, StartPoint, CenterPoint, SemiMajorAxis, _startAngle + _sweep, -_sweep);

        internal override bool Same(Segment s) => base.Same(s) && s is EllipticArcSegment e
            && e.CenterPoint.X == CenterPoint.X && e.CenterPoint.Y == CenterPoint.Y && e._sweep == _sweep;
    }

    public abstract class Multipart : Geometry
    {
        internal readonly List<List<Segment>> Parts;

        internal Multipart(List<List<Segment>> parts, SpatialReference sr) : base(sr) { Parts = parts; }

        /// <summary>The vertices: each part's start point, then the end point of every segment.</summary>
        public IReadOnlyList<MapPoint> Points =>
            Parts.Where(p => p.Count > 0).SelectMany(p => new[] { p[0].StartPoint }.Concat(p.Select(s => s.EndPoint))).ToList();

        public IList<Coordinate2D> Copy2DCoordinatesToList() => Points.Select(p => p.Coordinate2D).ToList();

        public void GetAllSegments(ref ICollection<Segment> segments)
        {
            if (segments == null) segments = new List<Segment>();
            foreach (var s in Parts.SelectMany(p => p)) segments.Add(s);
        }

        public override bool IsEqual(Geometry other) =>
            other is Multipart m && m.GeometryType == GeometryType && m.Parts.Count == Parts.Count
            && Parts.Zip(m.Parts, (a, b) => a.Count == b.Count && a.Zip(b, (x, y) => x.Same(y)).All(t => t)).All(t => t);

        internal List<List<double[]>> Coordinates() =>
            Parts.Where(p => p.Count > 0).Select(p => new[] { new[] { p[0].StartPoint.X, p[0].StartPoint.Y } }.Concat(p.SelectMany(s => s.Densify())).ToList()).ToList();

        internal override GdbShape ToShape() => new GdbShape(GeometryType.ToString(), Coordinates());
    }

    public sealed class Polyline : Multipart
    {
        internal Polyline(List<List<Segment>> parts, SpatialReference sr) : base(parts, sr) { }
        public override GeometryType GeometryType => GeometryType.Polyline;
    }

    public sealed class Polygon : Multipart
    {
        internal Polygon(List<List<Segment>> parts, SpatialReference sr) : base(parts.Select(Close).ToList(), sr) { }
        public override GeometryType GeometryType => GeometryType.Polygon;

        static List<Segment> Close(List<Segment> ring)
        {
            if (ring.Count > 0 && !ring[ring.Count - 1].EndPoint.IsEqual(ring[0].StartPoint))
                ring = ring.Concat(new[] { new LineSegment(ring[ring.Count - 1].EndPoint, ring[0].StartPoint) }).ToList();
            return ring;
        }
    }

    public sealed class MapPointBuilder : IDisposable
    {
        readonly MapPoint _point;
        public MapPointBuilder(double x, double y, SpatialReference spatialReference) { _point = new MapPoint(x, y, spatialReference); }
        public MapPoint ToGeometry() => _point;
        public void Dispose() { }

        public static MapPoint CreateMapPoint(double x, double y, SpatialReference spatialReference = null) => new MapPoint(x, y, spatialReference);
        public static MapPoint CreateMapPoint(Coordinate2D coordinate, SpatialReference spatialReference = null) => new MapPoint(coordinate.X, coordinate.Y, spatialReference);
    }

    public sealed class PolylineBuilder : IDisposable
    {
        List<List<Segment>> _parts;
        readonly SpatialReference _sr;

        public PolylineBuilder(Polyline polyline) { _parts = polyline.Parts.Select(p => p.ToList()).ToList(); _sr = polyline.SpatialReference; }

        public void ReverseOrientation()
        {
            _parts = _parts.Select(p => p.Select(s => s.Reverse()).Reverse().ToList()).Reverse().ToList();
        }

        public Polyline ToGeometry() => new Polyline(_parts.Select(p => p.ToList()).ToList(), _sr);
        public void Dispose() { }

        public static Polyline CreatePolyline(IEnumerable<MapPoint> points, SpatialReference spatialReference = null)
        {
            var pts = points.ToList();
            var part = Enumerable.Range(1, Math.Max(0, pts.Count - 1)).Select(i => (Segment)new LineSegment(pts[i - 1], pts[i])).ToList();
            return new Polyline(new List<List<Segment>> { part }, spatialReference ?? pts.FirstOrDefault()?.SpatialReference);
        }

        public static Polyline CreatePolyline(Segment segment, SpatialReference spatialReference = null) =>
            new Polyline(new List<List<Segment>> { new List<Segment> { segment } }, spatialReference ?? segment.SpatialReference);

        /// <summary>The parts of the given polylines, in order, as the parts of one polyline.</summary>
        public static Polyline CreatePolyline(IEnumerable<Polyline> polylines, SpatialReference spatialReference = null)
        {
            var lines = polylines.ToList();
            return new Polyline(lines.SelectMany(l => l.Parts.Select(p => p.ToList())).ToList(), spatialReference ?? lines.FirstOrDefault()?.SpatialReference);
        }
    }

    public sealed class PolygonBuilder : IDisposable
    {
        readonly List<List<Segment>> _parts = new List<List<Segment>>();
        SpatialReference _sr;

        public void AddPart(IEnumerable<Segment> segments)
        {
            var part = segments.ToList();
            _sr = _sr ?? part.FirstOrDefault()?.SpatialReference;
            _parts.Add(part);
        }

        public int CountParts => _parts.Count;
        public Polygon ToGeometry() => new Polygon(_parts.Select(p => p.ToList()).ToList(), _sr);
        public void Dispose() { }

        /// <summary>Each path of the polyline becomes a ring, closed if it is open.</summary>
        public static Polygon CreatePolygon(Polyline polyline) => new Polygon(polyline.Parts.Select(p => p.ToList()).ToList(), polyline.SpatialReference);
    }

    public static class EllipticArcBuilder
    {
        /// <summary>The circular arc from start to end passing through the interior point.</summary>
        public static EllipticArcSegment CreateEllipticArcSegment(MapPoint startPt, MapPoint endPt, Coordinate2D interiorPt, SpatialReference spatialReference = null)
        {
            double ax = startPt.X, ay = startPt.Y, bx = interiorPt.X, by = interiorPt.Y, cx = endPt.X, cy = endPt.Y;
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            if (d == 0) throw new ArgumentException("The three points of an arc lie on one line.");
            double ux = ((ax * ax + ay * ay) * (by - cy) + (bx * bx + by * by) * (cy - ay) + (cx * cx + cy * cy) * (ay - by)) / d;
            double uy = ((ax * ax + ay * ay) * (cx - bx) + (bx * bx + by * by) * (ax - cx) + (cx * cx + cy * cy) * (bx - ax)) / d;
            double r = Math.Sqrt((ax - ux) * (ax - ux) + (ay - uy) * (ay - uy));
            double a0 = Math.Atan2(ay - uy, ax - ux), a1 = Math.Atan2(cy - uy, cx - ux);
            bool ccw = (bx - ax) * (cy - ay) - (by - ay) * (cx - ax) > 0;   // start → interior → end turns left
            double sweep = ccw ? Positive(a1 - a0) : -Positive(a0 - a1);
            var sr = spatialReference ?? startPt.SpatialReference;
            return new EllipticArcSegment(new MapPoint(ax, ay, sr), new MapPoint(cx, cy, sr), new Coordinate2D(ux, uy), r, a0, sweep);
        }

        /// <summary>A whole circle around the centre, starting and ending east of it.</summary>
        public static EllipticArcSegment CreateEllipticArcSegment(Coordinate2D centerPt, double radius, esriArcOrientation orientation, SpatialReference spatialReference = null)
        {
            if (radius <= 0) throw new ArgumentException("The radius of a circle must be positive.");
            var start = EllipticArcSegment.Along(centerPt, radius, 0, spatialReference);
            return new EllipticArcSegment(start, start, centerPt, radius, 0, orientation == esriArcOrientation.esriArcClockwise ? -2 * Math.PI : 2 * Math.PI);
        }

        static double Positive(double a) { while (a <= 0) a += 2 * Math.PI; while (a > 2 * Math.PI) a -= 2 * Math.PI; return a; }
    }

    public sealed class GeometryEngine
    {
        public static GeometryEngine Instance { get; } = new GeometryEngine();

        /// <summary>
        /// Drops zero-length segments and empty parts; for polygons also drops rings without area and
        /// turns outer rings clockwise and holes (rings inside an odd number of others)
        /// counter-clockwise. Self-intersections are not split.
        /// </summary>
        public Geometry SimplifyAsFeature(Geometry geometry, bool forceSimplify = false)
        {
            if (!(geometry is Multipart m)) return geometry;
            // A segment counts as zero-length only when its end points are exactly equal, and arcs
            // are never dropped, unlike ArcGIS Pro, which simplifies within the XY tolerance of
            // the spatial reference.
            var parts = m.Parts.Select(p => p.Where(s => !(s is LineSegment) || !s.StartPoint.IsEqual(s.EndPoint)).ToList()).Where(p => p.Count > 0).ToList();
            if (m is Polyline) return new Polyline(parts, m.SpatialReference);
            var rings = new Polygon(parts, m.SpatialReference);
            var coords = rings.Coordinates();
            var kept = new List<List<Segment>>();
            for (int i = 0; i < rings.Parts.Count; i++)
            {
                double area = Area(coords[i]);
                if (area == 0) continue;
                var p = coords[i][0];
                bool hole = Enumerable.Range(0, coords.Count).Count(j => j != i && new GdbShape("Polygon", new List<List<double[]>> { coords[j] }).Contains(p[0], p[1])) % 2 == 1;
                // Esri rings: outer rings clockwise (negative signed area), holes counter-clockwise.
                bool reverse = hole ? area < 0 : area > 0;
                kept.Add(reverse ? rings.Parts[i].Select(s => s.Reverse()).Reverse().ToList() : rings.Parts[i]);
            }
            return new Polygon(kept, m.SpatialReference);
        }

        static double Area(List<double[]> ring)
        {
            double a = 0;
            for (int i = 0; i + 1 < ring.Count; i++) a += ring[i][0] * ring[i + 1][1] - ring[i + 1][0] * ring[i][1];
            return a / 2;
        }
    }
}
