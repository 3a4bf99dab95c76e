// Stands for ESRI's ESRI.ArcGIS.Display: the map window's display and its transformation between
// device pixels and map coordinates. Nothing is drawn.
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public struct tagPOINT
    {
        public int x;
        public int y;
    }

    public struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    public interface IScreenDisplay
    {
        IDisplayTransformation DisplayTransformation { get; }
    }

    public interface IDisplayTransformation
    {
        /// <summary>The map area shown in the device frame.</summary>
        IEnvelope VisibleBounds { get; set; }
        /// <summary>The window area in pixels.</summary>
        tagRECT DeviceFrame { get; set; }
        IPoint ToMapPoint(int x, int y);
        void FromMapPoint(IPoint mapPoint, out int x, out int y);
        void TransformCoords(ref WKSPoint mapPoints, ref tagPOINT devPoints, int numPoints, int options);
    }

    public class ScreenDisplayClass : IScreenDisplay
    {
        public IDisplayTransformation DisplayTransformation { get; } = new DisplayTransformationClass();
    }

    /// <summary>
    /// The visible bounds are centred in the device frame at one scale for both axes (the larger of the
    /// two ratios), y growing downwards on the device.
    /// </summary>
    public class DisplayTransformationClass : IDisplayTransformation
    {
        /// <summary>TransformCoords options: convert to map coordinates (else to device), and sizes (else positions).</summary>
        private const int ToMap = 2, Size = 4;

        private IEnvelope _bounds = new EnvelopeClass();

        public tagRECT DeviceFrame { get; set; } = new tagRECT { right = 800, bottom = 600 };

        public IEnvelope VisibleBounds
        {
            get => _bounds;
            set { var e = new EnvelopeClass(); e.Union(value); _bounds = e; }
        }

        private int Width => Math.Max(1, DeviceFrame.right - DeviceFrame.left);
        private int Height => Math.Max(1, DeviceFrame.bottom - DeviceFrame.top);

        /// <summary>Map units per pixel.</summary>
        private double Resolution => _bounds.IsEmpty ? 1 : Math.Max(Math.Max(_bounds.Width / Width, _bounds.Height / Height), 1e-9);
        private double CenterX => _bounds.IsEmpty ? 0 : (_bounds.XMin + _bounds.XMax) / 2;
        private double CenterY => _bounds.IsEmpty ? 0 : (_bounds.YMin + _bounds.YMax) / 2;

        public IPoint ToMapPoint(int x, int y) =>
            new ShapePoint(CenterX + (x - DeviceFrame.left - Width / 2.0) * Resolution, CenterY - (y - DeviceFrame.top - Height / 2.0) * Resolution);

        public void FromMapPoint(IPoint mapPoint, out int x, out int y)
        {
            x = DeviceFrame.left + (int)Math.Round(Width / 2.0 + (mapPoint.X - CenterX) / Resolution);
            y = DeviceFrame.top + (int)Math.Round(Height / 2.0 - (mapPoint.Y - CenterY) / Resolution);
        }

        /// <summary>Converts one point (or one size) between device and map units.</summary>
        public void TransformCoords(ref WKSPoint mapPoints, ref tagPOINT devPoints, int numPoints, int options)
        {
            bool toMap = (options & ToMap) != 0, size = (options & Size) != 0;
            if (toMap && size) { mapPoints.X = devPoints.x * Resolution; mapPoints.Y = devPoints.y * Resolution; }
            else if (toMap) { IPoint p = ToMapPoint(devPoints.x, devPoints.y); mapPoints.X = p.X; mapPoints.Y = p.Y; }
            else if (size) { devPoints.x = (int)Math.Round(mapPoints.X / Resolution); devPoints.y = (int)Math.Round(mapPoints.Y / Resolution); }
            else FromMapPoint(new ShapePoint(mapPoints.X, mapPoints.Y), out devPoints.x, out devPoints.y);
        }
    }
}
