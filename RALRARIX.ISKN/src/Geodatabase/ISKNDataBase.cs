namespace RALRARIX.ISKN.Geodatabase
{
    /// <summary>
    /// Helping class that holds Esri 'Shape' and geometry constatns.
    /// </summary>
    public static class EsriGeomTypes
    {
        /// <summary>
        /// Shape type names passed to Esri geometry creation, written as Esri spells them; lines
        /// use POLYLINE.
        /// </summary>
        public const string POINT = "POINT";
        public const string LINE = "POLYLINE";
        public const string POLYGON = "POLYGON";
    }

    /// <summary>
    /// Helping class that holds Esri constants of destination API for exported file gdb.
    /// </summary>
    public static class EsriRelationShipAttributes
    {
        /// <summary>
        /// Fixed settings for relationship classes: unattributed, simple, one-to-many, with no
        /// message propagation.
        /// </summary>
        public const string ATTRIBUTED = "NONE";
        public const string MESSAGE_DIRECTION = "NONE";
        public const string RELATIONSHIP_TYPE = "SIMPLE";
        public const string CARDINALITY = "ONE_TO_MANY";
    }

}
