namespace RALRARIX.ISKN.Geodatabase
{
    /// <summary>
    /// Uchovává informace o atributech domény
    /// </summary>
    public class EsriDomainAttributes
    {
        // Je kód v doméně
        public const string CODED = "CODED";


    }
}
