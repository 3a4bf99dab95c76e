namespace RALRARIX.ISKN
{
    /// <summary>
    /// Static class that has all constants in this solution.
    /// </summary>
    public static class Constants
    {
        public const string ENCRYPTION_KEY = "ENCRYPTION_KEY_PLACEHOLDER";/// <summary> Encryption key for encryption SSO password/// </summary>
        /// <summary>
        /// Culture used for operations that depend on locale.
        /// </summary>
        public const string CZECH_CULTURE = "cs-CZ";/// <summary> CZ culture needed for LC operations/// </summary>
        public const string VFK_EXTENSION = ".vfk";/// <summary> File extension for vfk (data file) file/// </summary>
        public const string CONFIG_EXTENSION = ".json";/// <summary> File extension for Config file/// </summary>
        public const string CONFIG_NAME = "Config";/// <summary> File name for config file/// </summary>
        public const string FOLDER_RALRARIX = "RALRARIX PRAHA";/// <summary> Name of RALRARIX folder located in Local Appdata folder/// </summary>
        public const string FOLDER_ISKN = "ISKN Import";/// <summary> ISKN Import folder name/// </summary>
        public const string FOLDER_ISKN_VIEW = "ISKN View";/// <summary> ISKN View folder name/// </summary>
        /// <summary>
        /// No anchors, so a longer string that contains four digits also matches.
        /// </summary>
        public const string REG_EXPRESSION_YEAR = "[0-9][0-9][0-9][0-9]";/// <summary> Regular expression to validate year/// </summary>
        /// <summary>
        /// Requires digits on both sides of a dot, so "5" or "5." do not match; a comma decimal
        /// separator is not accepted.
        /// </summary>
        public const string REG_EXPRESSION_DECIMAL = "\\d+[.]\\d+";/// <summary> Regular expression to validate any number with dot decimal separator/// </summary>
        public const string REG_EXPRESSION_INT = "\\d+";/// <summary> Regular expression to validate any number/// </summary>
        public const string TEMPLATE_FOLDER = "Templates";/// <summary> Local Export Template folder name/// </summary>
        public const string TEMPLATE_GP = "_GP";/// <summary> Local Export Template postfix/// </summary>
        public const char CHAR_G = 'G';/// <summary> Used for loma property in line FC in Metadata view/// </summary>
        public const string ALPHABET = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";/// <summary> Upper and lower letter plus numbers. Used eg. for INOVACE field/// </summary>
        /// <summary>
        /// Spatial reference ID of S-JTSK, the coordinate system for the created geometries.
        /// </summary>
        public const int SRID = 5514;/// <summary> S-JTSK (EPSG: 5514) coord. system/// </summary>
    }

    public static class ISKNLicense
    {     
        public enum LicenseType
        {
            Free = 0,
            Full = 1
        }

        /// <summary>
        /// Compile-time constant, so code that depends on it has to be rebuilt to switch licence.
        /// </summary>
        public const LicenseType CurrentLicense = LicenseType.Free;
    }
}
