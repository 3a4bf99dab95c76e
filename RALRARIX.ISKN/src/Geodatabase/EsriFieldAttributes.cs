/*
 * String constants naming field attribute states: required, non-required and nullable.
 */
namespace RALRARIX.ISKN.Geodatabase
{
    public class EsriFieldAttributes
    {
        public const string REQUIRED = "REQUIRED";
        public const string NON_REQUIRED = "NON_REQUIRED";
        public const string NULLABLE = "NULLABLE";
    }
}
