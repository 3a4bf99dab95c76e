namespace RALRARIX.WSDP.API
{
    #region Using directives.

    using RALRARIX.WSDP.v28.CtiOs;
    using System;
    using System.Globalization;
    using System.Linq;

    #endregion

    /// <summary>
    /// Převod údajů subjektu vrácených službou ctiOs na hodnoty sloupců tabulky OPSUB
    /// výměnného formátu ISKN (VFK).
    /// </summary>
    public static class OSDetailTypeMethods
    {
        /// <summary>
        /// Sloupec OPSUB s identifikátorem subjektu (hodnota je osId, ne údaj z osDetail).
        /// </summary>
        public static readonly string OpSudIdFieldName = "ID";

        /// <summary>
        /// Sloupce OPSUB, které služba vrací v údajích subjektu, v pořadí tabulky.
        /// </summary>
        private static readonly string[] IsknFieldNames = new string[]
        {
            "STAV_DAT", "DATUM_VZNIKU", "DATUM_ZANIKU", "PRIZNAK_KONTEXTU", "RIZENI_ID_VZNIKU", "RIZENI_ID_ZANIKU",
            "ID_JE_1_PARTNER_BSM", "ID_JE_2_PARTNER_BSM", "ID_ZDROJ", "OPSUB_TYPE", "CHAROS_KOD", "ICO", "DOPLNEK_ICO",
            "NAZEV", "NAZEV_U", "RODNE_CISLO", "TITUL_PRED_JMENEM", "JMENO", "JMENO_U", "PRIJMENI", "PRIJMENI_U",
            "TITUL_ZA_JMENEM", "CISLO_DOMOVNI", "CISLO_ORIENTACNI", "NAZEV_ULICE", "CAST_OBCE", "OBEC", "OKRES", "STAT",
            "PSC", "MESTSKA_CAST", "CP_CE", "DATUM_VZNIKU2", "RIZENI_ID_VZNIKU2", "KOD_ADRM", "ID_NADRIZENE_PO",
        };

        /// <summary>
        /// Všechny údaje subjektu v pořadí sloupců OPSUB.
        /// </summary>
        /// <param name="subject">Údaje subjektu ze služby ctiOs.</param>
        public static string[] GetAllPropertyValues(this OSDetailType subject)
        {
            return IsknFieldNames.Select(f => subject.GetPropertyValueByIskn(f)).ToArray();
        }

        /// <summary>
        /// Hodnota údaje subjektu pro sloupec OPSUB. Datum je ve tvaru dd.MM.yyyy HH:mm:ss,
        /// pro nevyplněné datum a neznámý sloupec se vrací prázdný řetězec.
        /// </summary>
        /// <param name="subject">Údaje subjektu ze služby ctiOs.</param>
        /// <param name="isknFieldName">Název sloupce tabulky OPSUB.</param>
        public static string GetPropertyValueByIskn(this OSDetailType subject, string isknFieldName)
        {
            switch (isknFieldName)
            {
                case "STAV_DAT": return subject.stavDat;
                case "DATUM_VZNIKU": return FormatDate(subject.datumVzniku, subject.datumVznikuSpecified);
                case "DATUM_ZANIKU": return FormatDate(subject.datumZaniku, subject.datumZanikuSpecified);
                case "PRIZNAK_KONTEXTU": return subject.priznakKontext;
                case "RIZENI_ID_VZNIKU": return subject.rizeniIdVzniku;
                case "RIZENI_ID_ZANIKU": return subject.rizeniIdZaniku;
                case "ID_JE_1_PARTNER_BSM": return subject.partnerBsm1;
                case "ID_JE_2_PARTNER_BSM": return subject.partnerBsm2;
                case "ID_ZDROJ": return subject.idZdroj;
                case "OPSUB_TYPE": return subject.opsubType;
                case "CHAROS_KOD": return subject.charOsType;
                case "ICO": return subject.ico;
                case "DOPLNEK_ICO": return subject.doplnekIco;
                case "NAZEV": return subject.nazev;
                case "NAZEV_U": return subject.nazevU;
                case "RODNE_CISLO": return subject.rodneCislo;
                case "TITUL_PRED_JMENEM": return subject.titulPredJmenem;
                case "JMENO": return subject.jmeno;
                case "JMENO_U": return subject.jmenoU;
                case "PRIJMENI": return subject.prijmeni;
                case "PRIJMENI_U": return subject.prijmeniU;
                case "TITUL_ZA_JMENEM": return subject.titulZaJmenem;
                case "CISLO_DOMOVNI": return subject.cisloDomovni;
                case "CISLO_ORIENTACNI": return subject.cisloOrientacni;
                case "NAZEV_ULICE": return subject.nazevUlice;
                case "CAST_OBCE": return subject.castObce;
                case "OBEC": return subject.obec;
                case "OKRES": return subject.okres;
                case "STAT": return subject.stat;
                case "PSC": return subject.psc;
                case "MESTSKA_CAST": return subject.mestskaCast;
                case "CP_CE": return subject.cpCe;
                case "DATUM_VZNIKU2": return FormatDate(subject.datumVzniku2, subject.datumVzniku2Specified);
                case "RIZENI_ID_VZNIKU2": return subject.rizeniIdVzniku2;
                case "KOD_ADRM": return subject.kodAdresnihoMista;
                case "ID_NADRIZENE_PO": return subject.idNadrizenePravnickeOsoby;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Datum ve tvaru, který čte česká kultura (dd.MM.yyyy HH:mm:ss).
        /// </summary>
        private static string FormatDate(DateTime value, bool specified)
        {
            return specified ? value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) : string.Empty;
        }
    }
}
