namespace RALRARIX.ISKN.Geodatabase
{
    /// <summary>
    /// Standardizované datové typy pole v Esri geodatabázi
    /// </summary>
    public static class EsriDataTypes
    {
        /// <summary>
        /// Field type names written as text for geodatabase field definitions.
        /// </summary>
        public const string TEXT = "TEXT";
        public const string DATE = "DATE";
        public const string LONG = "LONG";
        public const string DOUBLE = "DOUBLE";

    }
}
