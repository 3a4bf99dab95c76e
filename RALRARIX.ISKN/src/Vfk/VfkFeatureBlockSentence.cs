/*
 * A block that also records its geometry type, read from the third character of the first segment,
 * so &FOXY gives a polygon. Any other letter leaves GeomType at its default value.
 */
using ArcGIS.Core.Geometry;
using System.Linq;

namespace RALRARIX.ISKN.Vfk
{
    public class VfkFeatureBlockSentence : VfkBlockSentence
    {
        public readonly GeometryType GeomType;
        public VfkFeatureBlockSentence(string content, int lineNumber) : base(content, lineNumber)
        {
            string[] parts = content.Split(VfkDocumentConstants.SEPARATOR_ATTRIBUTE);
            // Index 0 is &, index 1 is F and index 2 is the geometry letter; VfkSentence skips
            // both letters when it builds Name.
            char geomType = parts[0].ElementAt(2);
            switch (geomType)
            {
                case VfkDocumentConstants.GEOMETRY_POLYGON:
                    this.GeomType = GeometryType.Polygon;
                    break;

                case VfkDocumentConstants.GEOMETRY_LINE:
                    this.GeomType = GeometryType.Polyline;
                    break;

                case VfkDocumentConstants.GEOMETRY_POINT:
                    this.GeomType = GeometryType.Point;
                    break;
            }
        }
    }
}
