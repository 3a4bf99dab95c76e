/*
 * String codes for how points join in a geometry: straight line, polyline, curve, circle and arc.
 */
namespace RALRARIX.ISKN.Vfk
{
    public class VfkConnectionType
    {
        public const string STRAIGHT_LINE = "3";
        public const string POLYLINE = "4";
        public const string CURVE = "11";
        public const string CIRCLE = "15";
        public const string ARC = "16";
    }
}
