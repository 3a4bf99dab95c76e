// Stands for ESRI's ESRI.ArcGIS.Geodatabase feature (a row of a feature class with its shape), as the ArcMap side uses it.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFeature : IRow
    {
        IGeometry Shape { get; }
        IEnvelope Extent { get; }
        IObjectClass Class { get; }
    }

    /// <summary>A row of a feature class: its shape is the stored geometry of the shape field.</summary>
    internal class GdbFeature : GdbRow, IFeature
    {
        public GdbFeature(GdbTable table, long? oid, object[] values) : base(table, oid, values) { }

        public IGeometry Shape => ShapeGeometry.From(get_Value(Fields.FindField(((IFeatureClass)Table).ShapeFieldName)));
        public IEnvelope Extent => Shape?.Envelope ?? new EnvelopeClass();
        public IObjectClass Class => (IObjectClass)Table;
    }
}
