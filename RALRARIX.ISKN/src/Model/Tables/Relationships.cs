/*
 * Static catalogue of table links, each pairing a table and column with another table and column.
 * The links are grouped into ordered chains that lead from a parcel or building out to the tables
 * whose rows Nemovitost.Load and Parcela.Load handle: area names, owners, legal relations and
 * parcel details. The link that names VLA.OPSUB_ID and OPSUB.ID is built anew on every access,
 * because those column names follow the IsAnonym flags. The static fields are built once, when the
 * class is first used.
 */
using RALRARIX.ISKN.Geodatabase.Tables;
using System.Collections.Generic;

namespace RALRARIX.ISKN.Model.Tables
{
    public static class Relationships
    {
        private static ISKNTableRelationship parKatuze = new ISKNTableRelationship("PAR", "KATUZE_KOD", "KATUZE", "KOD");
        private static ISKNTableRelationship katuzeObce = new ISKNTableRelationship("KATUZE", "OBCE_KOD", "OBCE", "KOD");
        private static ISKNTableRelationship obceOkresy = new ISKNTableRelationship("OBCE", "OKRESY_KOD", "OKRESY", "KOD");
        private static ISKNTableRelationship okresyKraje = new ISKNTableRelationship("OKRESY", "NKRAJE_KOD", "NKRAJE", "KOD");
        private static ISKNTableRelationship parTel = new ISKNTableRelationship("PAR", "TEL_ID", "TEL", "ID");
        private static ISKNTableRelationship telVla
        {
            get
            {
                return new ISKNTableRelationship("TEL", "ID", "VLA", "TEL_ID");
            }
        }
        /// <summary>
        /// A property rather than a field: VLA.OPSUB_ID and OPSUB.ID are read on each get, so a
        /// change to either IsAnonym flag shows up on the next access. A static field would keep
        /// the names that held at type initialization.
        /// </summary>
        private static ISKNTableRelationship vlaOpsub
        {
            get
            {
                return new ISKNTableRelationship("VLA", VLA.OPSUB_ID, "OPSUB", OPSUB.ID);
            }
        }
        /// <summary>
        /// A new list on each get, so the chain carries the column names current at that moment. It
        /// runs PAR→TEL→VLA→OPSUB. In Nemovitost.Load a VLA row adds to the ListVlastnictvi that
        /// only a TEL row creates, and an OPSUB row only fills an owner already added from VLA.
        /// </summary>
        public static List<ISKNTableRelationship> ParOpsubRelationships
        {
            get
            {
                return new List<ISKNTableRelationship>()
                {
                    parTel,
                    telVla,
                    vlaOpsub
                };
            }
        }

        /// <summary>
        /// The same owner chain, started from a building through its TEL_ID. budTel being declared
        /// further down is harmless: the property body runs only when read, after the type
        /// initializer has set every static field.
        /// </summary>
        public static List<ISKNTableRelationship> BudOpsubRelationships
        {
            get
            {
                return new List<ISKNTableRelationship>()
                {
                    budTel,
                    telVla,
                    vlaOpsub
                };
            }
        }
        private static ISKNTableRelationship budTel = new ISKNTableRelationship("BUD", "TEL_ID", "TEL", "ID");
        private static ISKNTableRelationship budKJpv = new ISKNTableRelationship("BUD", "ID", "JPV", "BUD_ID_K");
        private static ISKNTableRelationship parKJpv = new ISKNTableRelationship("PAR", "ID", "JPV", "PAR_ID_K");
        private static ISKNTableRelationship jpvTyprav = new ISKNTableRelationship("JPV", "TYPRAV_KOD", "TYPRAV", "KOD");

        #region / Relationshipy pro primarni tabulky

        /// <summary>
        /// Relationshipa mezi budovou a parcelou
        /// </summary>
        public static ISKNTableRelationship BudPar = new ISKNTableRelationship("BUD", "ID", "PAR", "BUD_ID");

        /// <summary>
        /// Relationshipa mezi OP_POLY a Parcelou
        /// </summary>
        public static ISKNTableRelationship OpPoly_Par = new ISKNTableRelationship("OP_POLY", "PAR_ID", "PAR", "ID");

        /// <summary>
        /// Relationshipa mezi OB_POLY a Budovou
        /// </summary>
        public static ISKNTableRelationship ObPoly_Bud = new ISKNTableRelationship("OB_POLY", "BUD_ID", "BUD", "ID");

        /// <summary>
        /// Relationshipa mezi OBDEBO a OBDEBO_P
        /// </summary>
        public static ISKNTableRelationship ObdeboP_Obdebo = new ISKNTableRelationship("OBDEBO_P", "ID", "OBDEBO", "ID");

        /// <summary>
        /// Relationshipa mezi OBDEBO a Parcelou
        /// </summary>
        public static ISKNTableRelationship Obdebo_Par = new ISKNTableRelationship("OBDEBO", "PAR_ID", "PAR", "ID");

        /// <summary>
        /// Relationshipa mezi OBDEBO a Budovou
        /// </summary>
        public static ISKNTableRelationship Obdebo_Bud = new ISKNTableRelationship("OBDEBO", "BUD_ID", "BUD", "ID");

        #endregion 

        #region / Relationshipy na informace o parcele

        /// <summary>
        /// Relationship pro informace o parcele
        /// </summary>
        public static List<ISKNTableRelationship> ParInfoRelationships = new List<ISKNTableRelationship>()
        {
            new ISKNTableRelationship("PAR","ID","BDP","PAR_ID"),
            new ISKNTableRelationship("PAR","DRUPOZ_KOD","DRUPOZ","KOD"),
            new ISKNTableRelationship("PAR","ZPVYPA_KOD","ZPVYPO","KOD"),
            new ISKNTableRelationship("PAR","DRUH_CISLOVANI_PAR","ISKN_DRUH_CISLOVANI_PARCEL","KOD"),
            new ISKNTableRelationship("PAR","ID","RZO","PAR_ID"),
            new ISKNTableRelationship("RZO","ZPOCHR_KOD","ZPOCHN","KOD")
        };

        /// <summary>
        /// Static field initializers run in textual order, so this list and those below must stay
        /// after the link fields they name; placed above them, they would hold nulls. The chain
        /// walks PAR→KATUZE→OBCE→OKRESY→NKRAJE, the tables whose NAZEV and KOD Nemovitost.Load
        /// copies into the area fields.
        /// </summary>
        public static List<ISKNTableRelationship> ParKatuzeRelationships = new List<ISKNTableRelationship>()
        {
            parKatuze,
            katuzeObce,
            obceOkresy,
            okresyKraje
        };

        /// <summary>
        /// Parcel to JPV by PAR_ID_K, then to TYPRAV, whose rows Nemovitost.Load turns into
        /// JinyPravniVztah entries when the name is not empty.
        /// </summary>
        public static List<ISKNTableRelationship> ParJPVRelationships = new List<ISKNTableRelationship>()
        {
            parKJpv,
            jpvTyprav
        };

        /// <summary>
        /// Relationship pro informace o stavbě
        /// </summary>
        public static List<ISKNTableRelationship> BudInfoRelationships = new List<ISKNTableRelationship>()
        {
            new ISKNTableRelationship("BUD","TYPBUD_KOD","TYPBUD","KOD"),
            new ISKNTableRelationship("BUD","ZPVYBU_KOD","ZPVYBU","KOD"),
            new ISKNTableRelationship("BUD","ID","JED","BUD_ID"),
            new ISKNTableRelationship("JED","ZPVYJE_KOD","ZPVYJE","KOD")
        };

        /// <summary>
        /// Reaches the area names from a building through the parcel whose BUD_ID equals the
        /// building's ID, then follows the same chain as a parcel.
        /// </summary>
        public static List<ISKNTableRelationship> BudKatuzeRelationships = new List<ISKNTableRelationship>()
        {
            BudPar,
            parKatuze,
            katuzeObce,
            obceOkresy,
            okresyKraje
        };

        /// <summary>
        /// Building counterpart of ParJPVRelationships, linked by BUD_ID_K.
        /// </summary>
        public static List<ISKNTableRelationship> BudJPVRelationships = new List<ISKNTableRelationship>()
        {
            budKJpv,
            jpvTyprav
        };
        #endregion
    }
}
