namespace RALRARIX.ISKN.Model.Tables
{
    /// <summary>
    /// Konstanty tabulky OPSUB
    /// </summary>
    public static class OPSUB
    {
        public const string NAME = "OPSUB";

        public const string ID_DEANONYM = "ID_D";
        private const string ID_ANONYM = "ID";
        /// <summary>
        /// The column name depends on IsAnonym; anonymous tables use "ID", the others "ID_D".
        /// </summary>
        public static string ID
        {
            get
            {
                if (IsAnonym)
                    return ID_ANONYM;
                return ID_DEANONYM;
            }
        }


        /// <summary>
        /// Typ subjektu OPO/OFO/BSM
        /// </summary>
        public const string OPSUB_TYPE = "OPSUB_TYPE";

        /// <summary>
        /// Typ subjektu - OsObaPravnicka
        /// </summary>
        public const string OPSUB_TYPE_OPO = "OPO";
        /// <summary>
        /// Typ subjektu - OsObaFyzicka
        /// </summary>
        public const string OPSUB_TYPE_OFO = "OFO";
        /// <summary>
        /// Typ subjektu - BSM
        /// </summary>
        public const string OPSUB_TYPE_BSM = "BSM";

        /// <summary>
        /// Rodné číslo
        /// </summary>
        public const string RODNE_CISLO = "RODNE_CISLO";
        /// <summary>
        /// Titul před jménem
        /// </summary>
        public const string TITUL_PRED_JMENEM = "TITUL_PRED_JMENEM";
        /// <summary>
        /// Jméno
        /// </summary>
        public const string JMENO = "JMENO";
        /// <summary>
        /// These upper-case column names are not read by the loading code shown.
        /// </summary>
        public const string JMENO_U = "JMENO_U";

        /// <summary>
        /// Příjmení
        /// </summary>
        public const string PRIJMENI = "PRIJMENI";
        public const string PRIJMENI_U = "PRIJMENI_U";
        /// <summary>
        /// Titul za jménem
        /// </summary>
        public const string TITUL_ZA_JMENEM = "TITUL_ZA_JMENEM";

        /// <summary>
        /// IČO
        /// </summary>
        public const string ICO = "ICO";
        /// <summary>
        /// Dolpněk IČO
        /// </summary>
        public const string DOPLNEK_ICO = "DOPLNEK_ICO";
        /// <summary>
        /// Název
        /// </summary>
        public const string NAZEV = "NAZEV";
        public const string NAZEV_U = "NAZEV_U";

        #region / Id partneru BSM
        private const string ID_JE_1_PARTNER_BSM_DEANONYM = "ID_JE_1_PARTNER_BSM_D";
        private const string ID_JE_1_PARTNER_BSM_ANONYM = "ID_JE_1_PARTNER_BSM";

        private const string ID_JE_2_PARTNER_BSM_DEANONYM = "ID_JE_2_PARTNER_BSM_D";
        private const string ID_JE_2_PARTNER_BSM_ANONYM = "ID_JE_2_PARTNER_BSM";

        /// <summary>
        /// Id prvního partnera BSM
        /// </summary>
        public static string ID_JE_1_PARTNER_BSM
        {
            get
            {
                if (IsAnonym)
                    return ID_JE_1_PARTNER_BSM_ANONYM;
                return ID_JE_1_PARTNER_BSM_DEANONYM;
            }
        }
        
        /// <summary>
        /// Id druhého partnera BSM
        /// </summary>
        public static string ID_JE_2_PARTNER_BSM
        {
            get
            {
                if (IsAnonym)
                    return ID_JE_2_PARTNER_BSM_ANONYM;
                return ID_JE_2_PARTNER_BSM_DEANONYM;
            }
        }

        #endregion

        /// <summary>
        /// Číslo domovní
        /// </summary>
        public const string CISLO_DOMOVNI = "CISLO_DOMOVNI";
        /// <summary>
        /// Číslo orientační
        /// </summary>
        public const string CISLO_ORIENTACNI = "CISLO_ORIENTACNI";
        /// <summary>
        /// Název ulice
        /// </summary>
        public const string NAZEV_ULICE = "NAZEV_ULICE";
        /// <summary>
        /// Obec
        /// </summary>
        public const string OBEC = "OBEC";
        /// <summary>
        /// Psč
        /// </summary>
        public const string PSC = "PSC";

        /// <summary>
        /// Jde o anonymní tabulku
        /// </summary>
        public static bool IsAnonym = false;

    }
}
