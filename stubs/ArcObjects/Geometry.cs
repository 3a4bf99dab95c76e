// Stands for ESRI's ESRI.ArcGIS.Geometry: the geometry types and points that the libraries use.
namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType { esriGeometryPoint, esriGeometryPolyline, esriGeometryPolygon }

    public interface ISpatialReference { }

    public interface IPoint
    {
        double X { get; set; }
        double Y { get; set; }
    }

    public class PointClass : IPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
