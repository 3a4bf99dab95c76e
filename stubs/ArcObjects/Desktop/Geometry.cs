// Stands for ESRI's ESRI.ArcGIS.Geometry as the ArcMap side uses it: geometries of features, envelopes
// (extent, zoom) and the buffer of a clicked point. Coordinates are kept as stubs/Gdb shapes.
using System;
using System.Collections.Generic;
using Stubs.Gdb;

namespace ESRI.ArcGIS.Geometry
{
    public interface IGeometry
    {
        bool IsEmpty { get; }
        IEnvelope Envelope { get; }
    }

    public interface IEnvelope : IGeometry
    {
        double XMin { get; }
        double YMin { get; }
        double XMax { get; }
        double YMax { get; }
        double Width { get; }
        double Height { get; }
        void PutCoords(double XMin, double YMin, double XMax, double YMax);
        void Union(IEnvelope inEnvelope);
        void Expand(double dx, double dy, bool asRatio);
    }

    public interface ITopologicalOperator
    {
        IGeometry Buffer(double distance);
    }

    /// <summary>A rectangle; a new one is empty until coordinates are put or another envelope is joined.</summary>
    public class EnvelopeClass : IEnvelope
    {
        public double XMin { get; private set; } = double.NaN;
        public double YMin { get; private set; } = double.NaN;
        public double XMax { get; private set; } = double.NaN;
        public double YMax { get; private set; } = double.NaN;
        public double Width => IsEmpty ? 0 : XMax - XMin;
        public double Height => IsEmpty ? 0 : YMax - YMin;
        public bool IsEmpty => double.IsNaN(XMin);
        public IEnvelope Envelope => this;

        public void PutCoords(double XMin, double YMin, double XMax, double YMax)
        {
            this.XMin = Math.Min(XMin, XMax); this.XMax = Math.Max(XMin, XMax);
            this.YMin = Math.Min(YMin, YMax); this.YMax = Math.Max(YMin, YMax);
        }

        public void Union(IEnvelope inEnvelope)
        {
            if (inEnvelope == null || inEnvelope.IsEmpty) return;
            if (IsEmpty) PutCoords(inEnvelope.XMin, inEnvelope.YMin, inEnvelope.XMax, inEnvelope.YMax);
            else PutCoords(Math.Min(XMin, inEnvelope.XMin), Math.Min(YMin, inEnvelope.YMin), Math.Max(XMax, inEnvelope.XMax), Math.Max(YMax, inEnvelope.YMax));
        }

        /// <summary>As a ratio the size is multiplied around the centre; otherwise dx, dy are added on each side.</summary>
        public void Expand(double dx, double dy, bool asRatio)
        {
            if (IsEmpty) return;
            double cx = (XMin + XMax) / 2, cy = (YMin + YMax) / 2;
            double hw = asRatio ? Width * dx / 2 : Width / 2 + dx, hh = asRatio ? Height * dy / 2 : Height / 2 + dy;
            PutCoords(cx - hw, cy - hh, cx + hw, cy + hh);
        }

        internal static IEnvelope Of(GdbShape s)
        {
            var e = new EnvelopeClass();
            if (s != null && !s.IsEmpty) e.PutCoords(s.XMin, s.YMin, s.XMax, s.YMax);
            return e;
        }
    }

    /// <summary>A geometry over a stubs/Gdb shape (feature shapes, buffers).</summary>
    internal class ShapeGeometry : IGeometry
    {
        public readonly GdbShape Shape;

        public ShapeGeometry(GdbShape shape) { Shape = shape; }
        public bool IsEmpty => Shape == null || Shape.IsEmpty;
        public IEnvelope Envelope => EnvelopeClass.Of(Shape);

        /// <summary>The geometry of a stored shape (JSON text); a point is also an IPoint.</summary>
        public static IGeometry From(object json)
        {
            GdbShape s = json is string text ? GdbShape.Parse(text) : null;
            if (s == null) return null;
            return s.Type == "Point" ? new ShapePoint(s) : new ShapeGeometry(s);
        }

        /// <summary>Whether two shapes meet: a point inside or on the other, or a vertex of one inside the other.</summary>
        public static bool Meet(GdbShape a, GdbShape b)
        {
            if (a == null || b == null || a.IsEmpty || b.IsEmpty) return false;
            foreach (var part in a.Parts) foreach (var p in part) if (b.Distance(p[0], p[1]) == 0) return true;
            foreach (var part in b.Parts) foreach (var p in part) if (a.Distance(p[0], p[1]) == 0) return true;
            return false;
        }
    }

    internal sealed class ShapePoint : ShapeGeometry, IPoint, ITopologicalOperator
    {
        public ShapePoint(double x, double y) : base(GdbShape.Point(x, y)) { }
        public ShapePoint(GdbShape point) : base(point) { }

        public double X { get => Shape.Parts[0][0][0]; set => Shape.Parts[0][0][0] = value; }
        public double Y { get => Shape.Parts[0][0][1]; set => Shape.Parts[0][0][1] = value; }

        /// <summary>A circle of the given radius around the point, as a polygon of 36 vertices.</summary>
        public IGeometry Buffer(double distance)
        {
            var ring = new List<double[]>();
            for (int i = 0; i <= 36; i++)
                ring.Add(new[] { X + distance * Math.Cos(i * Math.PI / 18), Y + distance * Math.Sin(i * Math.PI / 18) });
            return new ShapeGeometry(new GdbShape("Polygon", new List<List<double[]>> { ring }));
        }
    }
}
