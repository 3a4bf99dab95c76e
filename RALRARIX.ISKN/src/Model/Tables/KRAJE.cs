namespace RALRARIX.ISKN.Model.Tables
{
    /// <summary>
    /// Konstanty tyabulky KRAJE.
    /// Zdroj dat RUIAN.
    /// </summary>
    public static class KRAJE
    {
        /// <summary>
        /// Název tabulky
        /// </summary>
        public const string NAME = "KRAJE";
        /// <summary>
        /// Název pole nazev
        /// </summary>
        public const string NAZEV = "NAZEV";
        /// <summary>
        /// Název pole kód
        /// </summary>
        public const string KOD = "KOD";
    }
}
