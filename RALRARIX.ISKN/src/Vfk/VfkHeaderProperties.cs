/*
 * Caption keywords that VfkHeader.LoadProperty looks for as substrings in the first segment of
 * each &H line, plus the _OD and _DO suffix pair.
 */
namespace RALRARIX.ISKN.Vfk
{
    public class VfkHeaderProperties
    {
        public const string VALIDITYFROM = "_OD";
        public const string VALIDITYTO = "_DO";

        public const string DOCVERSIONCAPTION = "VERZE";
        public const string CREATEDCAPTION = "VYTVORENO";
        public const string ORIGINCAPTION = "PUVOD";
        public const string CODEPAGECAPTION = "CODEPAGE";
        public const string GROUPCAPTION = "SKUPINA";
        public const string NAMECAPTION = "JMENO";
        public const string VALIDITYCAPTION = "PLATNOST";
        public const string CHANGESCAPTION = "ZMENY";
        public const string PERSONALDATACAPTION = "OSOBDATA";
    }
}
