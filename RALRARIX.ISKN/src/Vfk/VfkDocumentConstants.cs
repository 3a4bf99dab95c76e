/*
 * Characters and names that define the VFK text format as this parser reads it. Each line begins
 * with & and a marker letter, attributes are split by semicolons and field definitions by spaces.
 * A trailing ¤ continues a line onto the next one.
 */
namespace RALRARIX.ISKN.Vfk
{
    public class VfkDocumentConstants
    {
        /// <summary>
        /// Third character of an &amp;F line, which VfkFeatureBlockSentence maps to ArcGIS geometry
        /// types.
        /// </summary>
        public const char GEOMETRY_POLYGON = 'O';
        public const char GEOMETRY_LINE = 'L';
        public const char GEOMETRY_POINT = 'P';

        public const string HEADER_GROUP_GP = "GMPL";

        /// <summary>
        /// Marker letter right after &amp;, which VfkSentence reads as the block type.
        /// </summary>
        public const char MARK_HEADER = 'H';
        public const char MARK_BLOCK = 'B';
        public const char MARK_RELATIONSHIP = 'R';
        public const char MARK_FEATURE = 'F';
        public const char MARK_DOMAIN = 'C';
        public const char MARK_DATA = 'D';
        public const char MARK_END = 'K';

        /// <summary>
        /// Flags in the third to fifth space-separated parts of a field definition; D- prefixes a
        /// domain name.
        /// </summary>
        public const char MARK_REQUIRED_FIELD = 'P';
        public const char MARK_PRIMARY_KEY_FIELD = 'I';
        public const string MARK_DOMAIN_FIELD = "D-";

        public const char SEPARATOR_ATTRIBUTE = ';';
        public const char SEPARATOR_ATTRIBUTE_VALUES = ' ';
        public const char SEPARATOR_DECIMAL = '.';

        /// <summary>
        /// The double-quote character itself. QUOTES_DOUBLE is two of them, read as an escaped
        /// quote inside a value or, standing alone, as a null value.
        /// </summary>
        public const char QUOTES_SINGLE = '"';
        public const string QUOTES_DOUBLE = "\"\"";
        public const char CHAR_TO_TRIM = '"';
        public const char CHAR_LEADING_ELEMENT = '&';
        public const char CHAR_NEW_LINE = '¤';

        /// <summary>
        /// First letter of a field type token, as in N10.2, T100 or D.
        /// </summary>
        public const char FIELD_CHAR_NUMERIC = 'N';
        public const char FIELD_CHAR_TEXT = 'T';
        public const char FIELD_CHAR_DATE = 'D';

        public const int YEAR_ADDITION = 2000;

        public const string FIELD_DATE_CREATION = "DATUM_VZNIKU";
        public const string FIELD_DATE_END = "DATUM_ZANIKU";

        public const string FIELD_DATA_STATE = "STAV_DAT";
        public const string FIELD_CONTEXT_FLAG = "PRIZNAK_KONTEXTU";
        public const string FIELD_COORDINATES_X = "SOURADNICE_Y";
        public const string FIELD_COORDINATES_Y = "SOURADNICE_X";
        public const string FIELD_POINT_ORDER = "PORADOVE_CISLO_BODU";
        public const string FIELD_CONNECTION_TYPE = "PARAMETRY_SPOJENI";

        public const string FIELD_ID = "ID";

        public const string ENCODING_Win1250CodePageString = "EE8MSWIN1250";//kód pro Windows-1250
        public const string ENCODING_ISO8859P2CodePageString = "WE8ISO8859P2";//kód pro ISO 8859-2
        public const string ENCODING_UTF_8CodePageString = "UTF-8";//kód pro UTF-8;
    }
}
