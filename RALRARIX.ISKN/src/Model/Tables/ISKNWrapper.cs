/*
 * Holds table and column names as string constants, one static class per table, so other code can
 * name these tables and columns without repeating literals. Each class has a NAME constant for the
 * table and one constant per column, with no state or methods. Almost every value comes from
 * nameof, so each string equals its own identifier. Renaming a class or constant therefore also
 * changes the name written into queries or lookups.
 */
namespace RALRARIX.ISKN.Model.Tables
{
    #region Tables helping classes
    public static class OBDEBO
    {
        /// <summary>
        /// nameof of the enclosing class gives "OBDEBO", so the table name follows the class name.
        /// </summary>
        public const string NAME = nameof(OBDEBO);
        public const string ID = nameof(ID);
        /// <summary>
        /// The same column strings, such as PAR_ID, KOD and NAZEV, appear in several classes with
        /// identical values. A bare column name does not identify its table without the matching
        /// NAME.
        /// </summary>
        public const string PAR_ID = nameof(PAR_ID);
        public const string BUD_ID = nameof(BUD_ID);
    }
    public static class OBDEBO_P
    {
        public const string NAME = nameof(OBDEBO_P);
        public const string ID = nameof(ID);
    }
    public static class JPV
    {
        public const string NAME = nameof(JPV);
        public const string TYPRAV_KOD = nameof(TYPRAV_KOD);
        /// <summary>
        /// The _PRO and _K variants of PAR_ID and BUD_ID are distinct strings, so each pair needs
        /// its own constant.
        /// </summary>
        public const string PAR_ID_PRO = nameof(PAR_ID_PRO);
        public const string PAR_ID_K = nameof(PAR_ID_K);
        public const string BUD_ID_PRO = nameof(BUD_ID_PRO);
        public const string BUD_ID_K = nameof(BUD_ID_K);
    }
    public static class ZPOCHN
    {
        public const string NAME = nameof(ZPOCHN);
        public const string NAZEV = nameof(NAZEV);
        public const string KOD = nameof(KOD);
    }


    public static class ISKN_DRUH_CISLOVANI_PARCEL
    {
        /// <summary>
        /// The table string is the full class identifier, "ISKN_DRUH_CISLOVANI_PARCEL".
        /// </summary>
        public const string NAME = nameof(ISKN_DRUH_CISLOVANI_PARCEL);
        public const string KOD = nameof(KOD);
        public const string VYZNAM = nameof(VYZNAM);
    }
    public static class OBCE
    {
        public const string NAME = nameof(OBCE);
        public const string NAZEV = nameof(NAZEV);
        public const string KOD = nameof(KOD);
        /// <summary>
        /// Its text is the OKRESY table name followed by "_KOD". KATUZE.OBCE_KOD, PAR.KATUZE_KOD
        /// and BUD.ZPVYBU_KOD follow the same pattern.
        /// </summary>
        public const string OKRESY_KOD = nameof(OKRESY_KOD);
    }
    public static class NKRAJE
    {
        public const string NAME = nameof(NKRAJE);
        public const string NAZEV = nameof(NAZEV);
        public const string KOD = nameof(KOD);
    }
    public static class OKRESY
    {
        public const string NAME = nameof(OKRESY);
        public const string NAZEV = nameof(NAZEV);
        public const string KOD = nameof(KOD);
        /// <summary>
        /// This is the only constant whose value differs from its identifier: KRAJE_KOD holds
        /// "NKRAJE_KOD", which is NKRAJE.NAME plus "_KOD". Renaming the constant leaves the string
        /// unchanged, while writing it as nameof would change the value to "KRAJE_KOD".
        /// </summary>
        public const string KRAJE_KOD = "NKRAJE_KOD";
    }
    public static class KATUZE
    {
        public const string NAME = nameof(KATUZE);
        public const string NAZEV = nameof(NAZEV);
        public const string KOD = nameof(KOD);
        public const string OBCE_KOD = nameof(OBCE_KOD);
    }
    public static class TYPRAV
    {
        public const string NAME = nameof(TYPRAV);
        public const string KOD = nameof(KOD);
        public const string NAZEV = nameof(NAZEV);
    }
    public static class ZPVYBU
    {
        public const string NAME = nameof(ZPVYBU);
        public const string KOD = nameof(KOD);
        public const string ZKRATKA = nameof(ZKRATKA);
        public const string NAZEV = nameof(NAZEV);
    }
    public static class DRUPOZ
    {
        public const string NAME = nameof(DRUPOZ);
        public const string NAZEV = nameof(NAZEV);
        public const string KOD = nameof(KOD);
    }

    public static class ZPVYPO
    {
        public const string NAME = nameof(ZPVYPO);
        public const string NAZEV = nameof(NAZEV);
        public const string KOD = nameof(KOD);
    }
    public static class BDP
    {
        public const string NAME = nameof(BDP);
        public const string BPEJ_KOD = nameof(BPEJ_KOD);
        public const string VYMERA = nameof(VYMERA);
        public const string PAR_ID = nameof(PAR_ID);
    }


    public static class ZPVYJE
    {
        public const string NAME = nameof(ZPVYJE);
        public const string KOD = nameof(KOD);
        public const string NAZEV = nameof(NAZEV);
    }
    public static class TYPBUD
    {
        public const string NAME = nameof(TYPBUD);
        public const string KOD = nameof(KOD);
        public const string ZKRATKA = nameof(ZKRATKA);
        public const string NAZEV = nameof(NAZEV);
    }
    #endregion

    #region Tables we use in code for vectorization
    public static class OB_POLY
    {
        /// <summary>
        /// Holds only the table name and BUD_ID, the one column this class names.
        /// </summary>
        public const string NAME = nameof(OB_POLY);
        public const string BUD_ID = nameof(BUD_ID);
    }
    public static class OP_POLY
    {
        /// <summary>
        /// Pairs the table name with the PAR_ID column, which has the same text as PAR_ID in
        /// OBDEBO, BDP and RZO.
        /// </summary>
        public const string NAME = nameof(OP_POLY);
        public const string PAR_ID = nameof(PAR_ID);
    }
    public static class RZO
    {
        public const string NAME = nameof(RZO);
        public const string PAR_ID = nameof(PAR_ID);
        public const string ZPOCHR_KOD = nameof(ZPOCHR_KOD);
    }
    public static class TEL
    {
        public const string NAME = nameof(TEL);
        public const string ID = nameof(ID);
        public const string CISLO_TEL = nameof(CISLO_TEL);
    }
    public static class PAR
    {
        /// <summary>
        /// Has the most columns of any class here. ID, BUD_ID and TEL_ID each share their text with
        /// constants in other classes, so the table must be chosen by NAME.
        /// </summary>
        public const string NAME = nameof(PAR);
        public const string ID = nameof(ID);
        public const string BUD_ID = nameof(BUD_ID);
        public const string KATUZE_KOD = nameof(KATUZE_KOD);
        public const string DRUPOZ_KOD = nameof(DRUPOZ_KOD);
        public const string ZPVYPA_KOD = nameof(ZPVYPA_KOD);
        public const string PAR_TYPE = nameof(PAR_TYPE);
        public const string VYMERA_PARCELY = nameof(VYMERA_PARCELY);
        public const string KMENOVE_CISLO_PAR = nameof(KMENOVE_CISLO_PAR);
        public const string PODDELENI_CISLA_PAR = nameof(PODDELENI_CISLA_PAR);
        /// <summary>
        /// Its text is the TEL table name followed by "_ID", the same form as PAR_ID and BUD_ID
        /// elsewhere.
        /// </summary>
        public const string TEL_ID = nameof(TEL_ID);
        public const string DRUH_CISLOVANI_PAR = nameof(DRUH_CISLOVANI_PAR);
    }
    public static class BUD
    {
        public const string NAME = nameof(BUD);
        public const string ID = nameof(ID);
        public const string ZPVYBU_KOD = nameof(ZPVYBU_KOD);
        public const string TYPBUD_KOD = nameof(TYPBUD_KOD);
        public const string TEL_ID = nameof(TEL_ID);
        public const string CISLO_DOMOVNI = nameof(CISLO_DOMOVNI);
    }
    public static class JED
    {
        /// <summary>
        /// Each column string equals its identifier. PODIL_CITATEL and PODIL_JMENOVATEL are
        /// separate columns, so reading one needs its own constant.
        /// </summary>
        public const string NAME = nameof(JED);
        public const string BUD_ID = nameof(BUD_ID);
        public const string ZPVYJE_KOD = nameof(ZPVYJE_KOD);
        public const string CISLO_JEDNOTKY = nameof(CISLO_JEDNOTKY);
        public const string PODIL_CITATEL = nameof(PODIL_CITATEL);
        public const string PODIL_JMENOVATEL = nameof(PODIL_JMENOVATEL);
    }
    #endregion
}
