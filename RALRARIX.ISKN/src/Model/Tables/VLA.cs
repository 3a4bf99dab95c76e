/*
 * Column names of the VLA table. OPSUB_ID gives OPSUB_ID while IsAnonym is set and OPSUB_ID_D
 * otherwise.
 */
namespace RALRARIX.ISKN.Model.Tables
{
    /// <summary>
    /// Konstanty tabulky VLA
    /// </summary>
    public static class VLA
    {
        public const string NAME = "VLA";
        public const string TEL_ID = "TEL_ID";
        public const string PODIL_CITATEL = "PODIL_CITATEL";
        public const string PODIL_JMENOVATEL = "PODIL_JMENOVATEL";

        private const string OPSUB_ID_DEANONYM = "OPSUB_ID_D";
        private const string OPSUB_ID_ANONYM = "OPSUB_ID";

        public static string OPSUB_ID
        {
            get
            {
                if (IsAnonym)
                    return OPSUB_ID_ANONYM;
                return OPSUB_ID_DEANONYM;
            }
        }

        /// <summary>
        /// Checked on every OPSUB_ID read, so names already formatted keep their old column.
        /// </summary>
        public static bool IsAnonym = false;
    }

}
