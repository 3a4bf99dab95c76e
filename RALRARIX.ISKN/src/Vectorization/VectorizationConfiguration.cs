/*
 * Holds a fixed catalogue of source tables, relationships and feature classes as static readonly
 * fields, and answers name and dependency queries over it. The fields build on each other in
 * declaration order: plain and point tables, then relationships naming those tables, then point
 * and line feature classes, then feature relationships naming line classes, and finally polygon
 * classes. All of these end up in the Tables and FeatureClasses lists. GetTableByName and
 * GetFcByName do linear lookups over those lists. GetUnableToVectorizeFc and GetTableRelations
 * walk the same lists to find which feature classes or relationships touch a given table.
 */
using RALRARIX.ISKN.Geodatabase.Tables;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using System;
using System.Collections.Generic;

namespace RALRARIX.ISKN.Vectorization
{
    /// <summary>
    /// Statická třída obsahující konfiguraci tabulek zdrojových dat a vektorizovaných FC + statické metody k rychlejšímu přístupu k třídám ISKN konfigurace
    /// </summary>
    public static class VectorizationConfiguration
    {
        #region STATIC CONFIG METHODS 

        /// <summary>
        /// Statická metoda pro získání tabulky s daným jménem
        /// </summary>
        /// <param name="name">Jméno tabulky, většinou název tabulky v db</param>
        /// <returns>Vrací objekt ISKNTable podle jména nebo null pokud tabulka neexistuje</returns>
        public static ISKNTable GetTableByName(string name)
        {
            // Linear scan using case-sensitive ordinal string equality; the first table in list
            // order whose Name matches wins, and an unknown name, including null, yields null.
            foreach (var table in Tables)
            {
                if (table.Name == name)
                    return table;
            }
            return null;
        }

        /// <summary>
        /// Statická metoda pro získání featury s daným jménem
        /// </summary>
        /// <param name="name">Jméno, většinou FC název featury</param>
        /// <returns>Vrací objekt ISKNFeatureClass podle jména nebo null pokud tabulka neexistuje</returns>
        public static ISKNFeatureClass GetFcByName(string name)
        {
            // Same first-match scan over FeatureClasses; callers such as AddIDQueryRestrictions
            // cast and dereference the result, so they need a name that exists in this list.
            foreach (var fc in FeatureClasses)
            {
                if (fc.Name == name)
                    return fc;
            }
            return null;
        }

        /// <summary>
        /// Statická metoda, která na základě zadané tabulky zjistí příslušné featury, které by nebylo možné vektorizovat bez této tabulky, která je v metodě zadaná
        /// </summary>
        /// <param name="tableName">Jméno tabulky</param>
        /// <returns>Vrací názvy featur textově v listu</returns>
        public static List<String> GetUnableToVectorizeFc(String tableName)
        {
            // Collects names of feature classes that depend on tableName in one of these ways: as
            // their source table, through their point or line relationship, through a line table's
            // own point relationship, or, for polygons, through a line class already collected.
            // Example for SOBR: OBBP_P and DPM_P match their point relationship, OB_L, HP_L, ZVB_L
            // and DPM_L match through SBP's link to SOBR, and OB_POLY and OP_POLY follow because
            // OB_L and HP_L are already listed.
            List<string> featureClass = new List<string>();
            foreach (var fc in FeatureClasses)
            {
                // The source-table test comes first in the else-if chain, so a class whose own
                // source is tableName is added here and its relationships are not examined.
                if (fc.SourceTable.Name == tableName)
                {
                    featureClass.Add(fc.Name);
                }
                else if (fc is ISKNPointFeatureClass)
                {
                    ISKNPointFeatureClass pfc = fc as ISKNPointFeatureClass;
                    // Point classes built without a relationship, such as SPOL_P and OBDEBO_P,
                    // pass null and are skipped by this check.
                    if (pfc.PointTableRelationship != null)
                    {
                        if (pfc.PointTableRelationship.Table2 == tableName || pfc.PointTableRelationship.Table1 == tableName)
                        {
                            featureClass.Add(fc.Name);
                        }
                    }
                }
                else if (fc is ISKNLineFeatureClass)
                {
                    ISKNLineFeatureClass pfc = fc as ISKNLineFeatureClass;
                    foreach (var rel in pfc.LineTableRelationships)
                    {
                        // Both ends of each relationship are compared, so the result does not
                        // depend on which side the line table sits on.
                        if (rel.Table2 == tableName || rel.Table1 == tableName)
                        {
                            featureClass.Add(fc.Name);
                        }
                        else
                        {
                            // When neither end is tableName, the tables on both ends are looked up
                            // so a line table's own point relationship can be checked; this is how
                            // SBP's BP_ID link to SOBR makes the SBP-based line classes depend on
                            // SOBR.
                            ISKNTable t2 = GetTableByName(rel.Table2);
                            ISKNTable t1 = GetTableByName(rel.Table1);
                            ISKNLineTable ft2 = null;
                            // Table2 is preferred as the line table and Table1 is used only when
                            // Table2 is not one; a null lookup result fails both type tests,
                            // leaving ft2 null.
                            if (t2 is ISKNLineTable)
                                ft2 = t2 as ISKNLineTable;
                            else if (t1 is ISKNLineTable)
                                ft2 = t1 as ISKNLineTable;
                            if (ft2 != null)
                            {
                                if (ft2.PointTableRelationship != null)
                                {
                                    if (ft2.PointTableRelationship.Table2 == tableName || ft2.PointTableRelationship.Table1 == tableName)
                                    {
                                        featureClass.Add(fc.Name);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (fc is ISKNPolygonFeatureClass)
                {
                    ISKNPolygonFeatureClass pfc = fc as ISKNPolygonFeatureClass;
                    // The names compared here are feature class names gathered earlier in this
                    // same loop, so the check relies on FeatureClasses listing polygon classes
                    // after the line classes their relationships refer to.
                    foreach (var tbn in featureClass)
                    {
                        if (pfc.LineFeatureClassRelationship.Table2 == tbn || pfc.LineFeatureClassRelationship.Table1 == tbn)
                        {
                            // Adding to the list being enumerated invalidates the enumerator, so
                            // the break right after the Add is required to avoid an
                            // InvalidOperationException on the next iteration.
                            featureClass.Add(fc.Name);
                            break;
                        }
                    }
                }
            }
            return featureClass;
        }

        /// <summary>
        /// Statická metoda sloužící pro získání relací, kde je zadaná tabulka
        /// </summary>
        /// <param name="tableName">Název tabulky</param>
        /// <returns>Vrací relace na základě zadané tabulky</returns>
        public static List<ISKNTableRelationship> GetTableRelations(string tableName)
        {
            // Gathers every relationship with tableName on either end, first from feature classes
            // and then from line tables. Example for SBP: the feature loop yields R_OB_SBP,
            // R_HP_SBP, R_ZVB_SBP and R_DPM_SBP in FeatureClasses order, and the table loop adds
            // SBP's own relationship to SOBR, giving five in total.
            List<ISKNTableRelationship> relations = new List<ISKNTableRelationship>();
            foreach (var fc in FeatureClasses)
            {
                if (fc is ISKNPointFeatureClass)
                {
                    ISKNPointFeatureClass pfc = fc as ISKNPointFeatureClass;
                    if (pfc.PointTableRelationship != null)
                    {
                        if (pfc.PointTableRelationship.Table1 == tableName || pfc.PointTableRelationship.Table2 == tableName)
                            relations.Add(pfc.PointTableRelationship);
                    }
                }
                else if (fc is ISKNLineFeatureClass)
                {
                    ISKNLineFeatureClass pfc = fc as ISKNLineFeatureClass;
                    foreach (var rel in pfc.LineTableRelationships)
                    {
                        if (rel.Table1 == tableName || rel.Table2 == tableName)
                            relations.Add(rel);
                    }
                }
                else if (fc is ISKNPolygonFeatureClass)
                {
                    ISKNPolygonFeatureClass pfc = fc as ISKNPolygonFeatureClass;
                    // The null check stops a polygon class without a line relationship from
                    // throwing; both polygon classes defined below have one.
                    if (pfc.LineFeatureClassRelationship != null)
                    {
                        if (pfc.LineFeatureClassRelationship.Table1 == tableName || pfc.LineFeatureClassRelationship.Table2 == tableName)
                            relations.Add(pfc.LineFeatureClassRelationship);
                    }
                }
            }


            // A line table's point relationship cannot be reached from any feature class, so it is
            // gathered in this second pass; among the tables defined here only SBP has one.
            foreach (var tab in Tables)
            {
                if (tab is ISKNLineTable)
                {
                    ISKNLineTable pfc = tab as ISKNLineTable;

                    if (pfc.PointTableRelationship != null)
                    {
                        if (pfc.PointTableRelationship.Table1 == tableName || pfc.PointTableRelationship.Table2 == tableName)
                            relations.Add(pfc.PointTableRelationship);
                    }
                }
            }
            return relations;
        }
        #endregion


        #region TABLES DEFINITIONS
        public const string CONST_TABLE_DEF_POINTS = "OBDEBO";
        /// <summary>
        /// These two names are shared by HP_L's field list and by R_PAR_HP_L's keys, so both always
        /// refer to the same columns.
        /// </summary>
        public const string PAR_ID_1_FIELD = "PAR_ID_1";
        public const string PAR_ID_2_FIELD = "PAR_ID_2";

        /// <summary>
        /// Static field initializers run in textual order, so each field below may only use fields
        /// declared above it. A dependency moved lower would still be null when read, and a .Name
        /// read on it would throw inside the type initializer.
        /// </summary>
        private static readonly ISKNTable POM = new ISKNTable("POM", "ID");
        private static readonly ISKNTable HBPEJ = new ISKNTable("HBPEJ", "ID");
        private static readonly ISKNTable ZVB = new ISKNTable("ZVB", "ID");
        private static readonly ISKNTable HP = new ISKNTable("HP", "ID");
        private static readonly ISKNTable PAR = new ISKNTable("PAR", "ID");
        private static readonly ISKNTable BUD = new ISKNTable("BUD", "ID");

        private static readonly ISKNPointTable SOBR = new ISKNPointTable("SOBR", "ID", "SOURADNICE_Y", "SOURADNICE_X");
        private static readonly ISKNPointTable SPOL = new ISKNPointTable("SPOL", "ID", "SOURADNICE_Y", "SOURADNICE_X");
        private static readonly ISKNPointTable OBPEJ = new ISKNPointTable("OBPEJ", "ID", "SOURADNICE_Y", "SOURADNICE_X");
        private static readonly ISKNPointTable OBDEBO = new ISKNPointTable("OBDEBO", "ID", "SOURADNICE_Y", "SOURADNICE_X");
        private static readonly ISKNPointTable OP = new ISKNPointTable("OP", "ID", "SOURADNICE_Y", "SOURADNICE_X");
        private static readonly ISKNPointTable OB = new ISKNPointTable("OB", "ID", "SOURADNICE_Y", "SOURADNICE_X");
        private static readonly ISKNPointTable OBBP = new ISKNPointTable("OBBP", "ID", "SOURADNICE_Y", "SOURADNICE_X");
        private static readonly ISKNPointTable DPM = new ISKNPointTable("DPM", "ID", "SOURADNICE_Y", "SOURADNICE_X");

        /// <summary>
        /// These give OBBP_P and DPM_P a BP_ID link to SOBR.ID, which is why both are reported for
        /// SOBR by GetUnableToVectorizeFc and GetTableRelations.
        /// </summary>
        private static readonly ISKNTableRelationship R_OBBP_SOBR = new ISKNTableRelationship(OBBP.Name, "BP_ID", SOBR.Name, "ID");
        private static readonly ISKNTableRelationship R_DPM_SOBR = new ISKNTableRelationship(DPM.Name, "BP_ID", SOBR.Name, "ID");

        private static readonly ISKNPointFeatureClass SPOL_P = new ISKNPointFeatureClass("SPOL_P", SPOL, null, "ID");
        private static readonly ISKNPointFeatureClass OBDEBO_P = new ISKNPointFeatureClass("OBDEBO_P", OBDEBO, null, "ID");
        private static readonly ISKNPointFeatureClass OBPEJ_P = new ISKNPointFeatureClass("OBPEJ_P", OBPEJ, null, "ID");
        private static readonly ISKNPointFeatureClass OP_P = new ISKNPointFeatureClass("OP_P", OP, null, "ID");
        private static readonly ISKNPointFeatureClass OB_P = new ISKNPointFeatureClass("OB_P", OB, null, "ID");
        private static readonly ISKNPointFeatureClass OBBP_P = new ISKNPointFeatureClass("OBBP_P", OBBP, R_OBBP_SOBR, "ID");
        private static readonly ISKNPointFeatureClass DPM_P = new ISKNPointFeatureClass("DPM_P", DPM, R_DPM_SOBR, "ID");


        private static readonly ISKNLineTable SBM = new ISKNLineTable("SBM", "ID", "SOURADNICE_Y", "SOURADNICE_X", "PORADOVE_CISLO_BODU", "PARAMETRY_SPOJENI", null);
        private static readonly ISKNLineTable SPOM = new ISKNLineTable("SPOM", "POM_ID", "SOURADNICE_Y", "SOURADNICE_X", "PORADOVE_CISLO_BODU", "PARAMETRY_SPOJENI", null);
        /// <summary>
        /// SBP passes null for both coordinate columns and instead carries a BP_ID relationship to
        /// SOBR; it is the only line table here with such a relationship.
        /// </summary>
        private static readonly ISKNLineTable SBP = new ISKNLineTable("SBP", "ID", null, null, "PORADOVE_CISLO_BODU", "PARAMETRY_SPOJENI", new ISKNTableRelationship("SBP", "BP_ID", SOBR.Name, "ID"));

        /// <summary>
        /// Each relationship pairs a source table's ID with the matching foreign key column in SBP,
        /// and each is reused by exactly one line class below.
        /// </summary>
        private static readonly ISKNTableRelationship R_ZVB_SBP = new ISKNTableRelationship(ZVB.Name, "ID", SBP.Name, "ZVB_ID");
        private static readonly ISKNTableRelationship R_HP_SBP = new ISKNTableRelationship(HP.Name, "ID", SBP.Name, "HP_ID");
        private static readonly ISKNTableRelationship R_OB_SBP = new ISKNTableRelationship(OB.Name, "ID", SBP.Name, "OB_ID");
        private static readonly ISKNTableRelationship R_DPM_SBP = new ISKNTableRelationship(DPM.Name, "ID", SBP.Name, "DPM_ID");

        private static readonly ISKNTableRelationship R_HBPEJ_SBM = new ISKNTableRelationship(HBPEJ.Name, "ID", SBM.Name, "HBPEJ_ID");
        private static readonly ISKNTableRelationship R_OP_SBM = new ISKNTableRelationship(OP.Name, "ID", SBM.Name, "OP_ID");
        private static readonly ISKNTableRelationship R_DPM_SBM = new ISKNTableRelationship(DPM.Name, "ID", SBM.Name, "DPM_ID");

        private static readonly ISKNTableRelationship R_POM_SPOM = new ISKNTableRelationship(POM.Name, "ID", SPOM.Name, "POM_ID");

        /// <summary>
        /// The fourth argument is a list of field names: HP_L carries both PAR_ID fields and OB_L
        /// carries BUD_ID, the same columns the feature relationships below use as keys, while the
        /// other line classes pass null.
        /// </summary>
        private static readonly ISKNLineFeatureClass POM_L = new ISKNLineFeatureClass("POM_L", POM, new List<ISKNTableRelationship> { R_POM_SPOM }, null, "ID");
        private static readonly ISKNLineFeatureClass HP_L = new ISKNLineFeatureClass("HP_L", HP, new List<ISKNTableRelationship> { R_HP_SBP }, new List<string>() { PAR_ID_1_FIELD, PAR_ID_2_FIELD }, "ID");
        private static readonly ISKNLineFeatureClass OB_L = new ISKNLineFeatureClass("OB_L", OB, new List<ISKNTableRelationship> { R_OB_SBP }, new List<string>() { "BUD_ID" }, "ID");
        private static readonly ISKNLineFeatureClass OP_L = new ISKNLineFeatureClass("OP_L", OP, new List<ISKNTableRelationship> { R_OP_SBM }, null, "ID");
        /// <summary>
        /// DPM_L is the only line class with two relationships, one to SBM and one to SBP.
        /// </summary>
        private static readonly ISKNLineFeatureClass DPM_L = new ISKNLineFeatureClass("DPM_L", DPM, new List<ISKNTableRelationship> { R_DPM_SBM, R_DPM_SBP }, null, "ID");
        private static readonly ISKNLineFeatureClass HBPEJ_L = new ISKNLineFeatureClass("HBPEJ_L", HBPEJ, new List<ISKNTableRelationship> { R_HBPEJ_SBM }, null, "ID");
        private static readonly ISKNLineFeatureClass ZVB_L = new ISKNLineFeatureClass("ZVB_L", ZVB, new List<ISKNTableRelationship> { R_ZVB_SBP }, null, "ID");


        /// <summary>
        /// R_PAR_HP_L names two key fields on HP_L, which leads AddIDQueryRestrictions to build an
        /// OR of two IN lists. R_BUD_OB_L passes null as its second key, which leads to a single IN
        /// list.
        /// </summary>
        private static readonly ISKNFeatureRelationship R_PAR_HP_L = new ISKNFeatureRelationship(PAR.Name, "ID", HP_L.Name, PAR_ID_1_FIELD, PAR_ID_2_FIELD);
        private static readonly ISKNFeatureRelationship R_BUD_OB_L = new ISKNFeatureRelationship(BUD.Name, "ID", OB_L.Name, "BUD_ID", null);


        /// <summary>
        /// OP_POLY is built on PAR with its relationship to HP_L, and OB_POLY on BUD with its
        /// relationship to OB_L. Both take a final key field name, PAR_ID or BUD_ID.
        /// </summary>
        private static readonly ISKNPolygonFeatureClass OP_POLY = new ISKNPolygonFeatureClass("OP_POLY", PAR, R_PAR_HP_L, "PAR_ID");
        private static readonly ISKNPolygonFeatureClass OB_POLY = new ISKNPolygonFeatureClass("OB_POLY", BUD, R_BUD_OB_L, "BUD_ID");

        /// <summary>
        /// VectorizationConfiguration.Tables obsahuje všechny dostupné tabulky v databázi dané ISKN konfigurací
        /// </summary>
        public static readonly List<ISKNTable> Tables = new List<ISKNTable>() { POM, HBPEJ, ZVB, HP, PAR, BUD, SOBR, SPOL, OBPEJ, OBDEBO, OP, OB, OBBP, DPM, SBM, SBP, SPOM };
        /// <summary>
        /// VectorizationConfiguration.FeatureClasses obsahuje všechny dostupné featury v databázi dané ISKN konfigurací
        /// </summary>
        public static readonly List<ISKNFeatureClass> FeatureClasses = new List<ISKNFeatureClass>() { SPOL_P, OBBP_P, OB_P, OP_P, DPM_P, OBDEBO_P, OBPEJ_P, POM_L, OP_L, OB_L, HP_L, ZVB_L, HBPEJ_L, DPM_L, OB_POLY, OP_POLY };
        #endregion
    }
}
