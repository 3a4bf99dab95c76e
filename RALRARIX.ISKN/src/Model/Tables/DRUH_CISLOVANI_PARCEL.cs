namespace RALRARIX.ISKN.Model.Tables
{
    /// <summary>
    /// Konstanty tabulky DRUH_CISLOVANI_PARCEL.
    /// Zdroj dat RUIAN.
    /// </summary>
    public static class DRUH_CISLOVANI_PARCEL
    {
        /// <summary>
        /// Název tabulky
        /// </summary>
        public const string NAME = "DRUH_CISLOVANI_PARCEL";
        /// <summary>
        /// Název pole kód
        /// </summary>
        public const string KOD = "KOD";
        /// <summary>
        /// Název pole hodnota
        /// </summary>
        public const string VYZNAM = "VYZNAM";
    }
}
