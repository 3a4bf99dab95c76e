/*
 * Holds one string constant giving an index name, PK_IDX.
 */
namespace RALRARIX.ISKN.Geodatabase
{
    public class EsriIndexAttributes
    {
        public const string INDEX_NAME = "PK_IDX";
    }
}
