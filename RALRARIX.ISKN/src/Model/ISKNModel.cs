/*
 * Wraps a geodatabase workspace and answers cadastral lookups. The search methods build SQL
 * where-clauses or joined QueryDefs and return lists of numeric IDs. The Get and AssignInfo
 * methods load those IDs into Parcela or Budova objects through Nemovitost.Load. The constructor
 * opens the workspace, checks that every table named by a fixed set of relationships exists, and
 * sets the IsAnonym flags on VLA and OPSUB, so it must succeed before any query runs. Joined
 * queries are built by CreateQueryDefinitionJoin with table names carrying the workspace's
 * TableNamePrefix, so result fields are read as prefix+table.field.
 */
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase.Tables;
using RALRARIX.ISKN.Model.Tables;
using ArcGIS.Core.Data;
using RALRARIX.ISKN.Properties;
using RALRARIX.Pro.Components.Geodatabase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALRARIX.ISKN.Model
{
    /// <summary>
    /// Provides method for accessing ISKN database
    /// </summary>
    
    public class ISKNModel: IDisposable
    {
        /// <summary>
        /// Owned by this model: created in the constructor, then disposed and set to null in
        /// Dispose.
        /// </summary>
        private Workspace workspace;

        public ISKNModel(string workspacePath, string prefix)
        {
            this.workspace = new Workspace(workspacePath, prefix);

            // Runs before any table is opened, so a missing required table throws with the
            // database path and table name before any query touches it.
            CheckTables();

            using (Table tb = workspace.OpenTable(Tables.Tables.OPSUB))
            {
                TableDefinition df = tb.GetDefinition();
                // The database counts as anonymized when OPSUB has no ID_DEANONYM column:
                // FindField then returns -1 and jt becomes true.
                int fi = df.FindField(Tables.OPSUB.ID_DEANONYM);
                bool jt = false;
                if (fi == -1)
                    jt = true;

                // Both flags are set through type names rather than this instance, so they apply
                // beyond this model and the most recently constructed model decides them.
                VLA.IsAnonym = jt;
                OPSUB.IsAnonym = jt;

            }
        }

        public void Dispose()
        {
            // The null check and the reset to null make a second Dispose call do nothing.
            if (workspace != null)
            {
                workspace.Dispose();
                workspace = null;
            }
        }

        /// <summary>
        /// Gets dictionary of name and code pairs in ascending order of name from table
        /// </summary>
        public Dictionary<string, long> GetTableCodeNamePairs(string tableName, string codeField, string titleField)
        {
            // Keyed by title and mapped to code. A row whose code does not parse as a long is
            // skipped. For a repeated title, only the first row in title order is kept, e.g. rows
            // ('A', 5) and ('A', 7) yield just 'A' -> 5.
            Dictionary<string, long> result = new Dictionary<string, long>();
            using (Table tb = workspace.OpenTable(tableName))
            {
                QueryFilter qf = new QueryFilter();
                // PostfixClause appends ORDER BY to the generated query, so rows arrive sorted by
                // title before they are inserted.
                qf.PostfixClause = string.Format("ORDER BY {0}", titleField);
                using (RowCursor rc = tb.Search(qf))
                    while (rc.MoveNext())
                    {
                        if (long.TryParse(Nemovitost.GetFieldValue(rc.Current, codeField), out long code))
                        {
                            string title = Nemovitost.GetFieldValue(rc.Current, titleField);
                            if (!result.ContainsKey(title))
                                result.Add(title, code);
                        }
                    }
            }
            return result;
        }

        /// <summary>
        /// Queries parcels base on its number and number subdivision and IdsList number
        /// </summary>
        public List<long> QueryParcelsByParcelNum(long katuzeKod, int parcelNum, int parcelSubNum)
        {
            string whereClause;
            // -1 means no subdivision was given, so the query matches every PODDELENI_CISLA_PAR
            // value under that KMENOVE_CISLO_PAR, e.g. stem 120 returns all of its subdivided
            // parcels.
            if (parcelSubNum == -1)
                whereClause = String.Format("{0} = {1} AND {2} = {3}", Tables.PAR.KATUZE_KOD, katuzeKod,
                                                                           Tables.PAR.KMENOVE_CISLO_PAR, parcelNum);
            else
                whereClause = String.Format("{0} = {1} AND {2} = {3} AND {4} = {5}", Tables.PAR.KATUZE_KOD, katuzeKod,
                                                                           Tables.PAR.KMENOVE_CISLO_PAR, parcelNum,
                                                                           Tables.PAR.PODDELENI_CISLA_PAR, parcelSubNum);

            // Returns the PAR.ID values of matching rows, or an empty list when none match.
            return this.Find(whereClause, Tables.Tables.PAR, Tables.PAR.ID);
        }

        /// <summary>
        /// Queries parcels base on official designation
        /// </summary>
        public List<long> QueryParcelsByDrupoz(long katuzeKod, long drupozKod)
        {
            string whereClause = String.Format("{0} = {1} AND {2} = {3}", Tables.PAR.KATUZE_KOD, katuzeKod,
                                                                       Tables.PAR.DRUPOZ_KOD, drupozKod);
            return this.Find(whereClause, Tables.Tables.PAR, Tables.PAR.ID);
        }

        /// <summary>
        /// Queries parcels and buildings for OPSUB table join where JMENO or PRIJMENI or NAZEV in OPSUB table like the occurence of name
        /// </summary>
        public List<long> QueryEstatesByOpsub(string owner,
                                              long katuzeKod,
                                              bool searchForParcels,
                                              long drupozKod = -1)
        {
            // jelikož se v DB Oracle používá standard ISO-8859-8, který nepodporuje hledání s diakritikou, je potřeba převést znaky na standardní UTF-8
            byte[] encodedData = System.Text.Encoding.GetEncoding("ISO-8859-8").GetBytes(owner);
            owner = System.Text.Encoding.UTF8.GetString(encodedData);

            // Matches the uppercased text as a substring of NAZEV_U, JMENO_U or PRIJMENI_U. The
            // columns are qualified with the OPSUB table name because the query joins several
            // tables. Single quotes are doubled so a name containing an apostrophe stays inside
            // the SQL literal.
            string whereClause = String.Format("{0}.{1} LIKE '%{2}%' OR {0}.{3} LIKE '%{2}%' OR {0}.{4} LIKE '%{2}%'",
                Tables.Tables.OPSUB, Tables.OPSUB.NAZEV_U, owner.ToUpper().Replace("'", "''"), Tables.OPSUB.JMENO_U, Tables.OPSUB.PRIJMENI_U);

            // Setup
            string idField;
            string sourceTable;
            List<ISKNTableRelationship> relationships;

            // For buildings, BudPar is put first so that PAR is in the join and the PAR.KATUZE_KOD
            // and PAR.DRUPOZ_KOD filters below can apply. The owner relationships then chain on
            // from there.
            if (searchForParcels)
            {
                idField = Tables.PAR.ID;
                sourceTable = Tables.Tables.PAR;
                relationships = Tables.Relationships.ParOpsubRelationships;
            }
            else
            {
                idField = Tables.BUD.ID;
                sourceTable = Tables.Tables.BUD;
                relationships = new List<ISKNTableRelationship>();
                relationships.Add(Tables.Relationships.BudPar);
                relationships.AddRange(Tables.Relationships.BudOpsubRelationships);
            }

            // The name matches are wrapped in parentheses so the KATUZE_KOD filter applies to all
            // three OR branches. A drupozKod of -1 means no DRUPOZ_KOD filter.
            if (drupozKod == -1)
                whereClause = string.Format("({0}) AND {1}.{2} = {3}", whereClause, Tables.Tables.PAR, Tables.PAR.KATUZE_KOD, katuzeKod);
            else
                whereClause = string.Format("({0}) AND {1}.{2} = {3} AND {1}.{4} = {5}", whereClause, Tables.Tables.PAR, Tables.PAR.KATUZE_KOD, katuzeKod,
                                          Tables.PAR.DRUPOZ_KOD, drupozKod);


            string join = string.Empty;
            // Each relationship extends the same join string. The first one sets the starting
            // table pair and later ones chain further INNER JOINs, so list order matters.
            foreach (ISKNTableRelationship r in relationships)
                CreateQueryDefinitionJoin(r, "INNER JOIN", ref join);

            // Only the source table's columns are selected, prefixed like the joined table names,
            // so Find can read the ID under prefix+table.field.
            string subFields = string.Format("{0}.*", sourceTable.ToString());
            if (!string.IsNullOrEmpty(workspace.TableNamePrefix))
                subFields = string.Format("{0}{1}", workspace.TableNamePrefix, subFields);
            var queryDef = new QueryDef
            {
                SubFields = subFields,
                WhereClause = whereClause,
                Tables = join
            };

            // One ID is returned per joined row, so an estate whose several owner records all
            // match appears more than once.
            return Find(queryDef, sourceTable.ToString(), idField);
        }

        /// <summary>
        /// Queries buildings via whereClause
        /// </summary>
        public List<long> QueryBuildingsByNum(long katuzeKod, int buildingNum)
        {
            // BudPar.Table2 is qualified with PAR fields and Table1 with BUD fields, matching the
            // BUD-to-PAR join that FindBuildings builds.
            string whereClause = string.Format("{0}.{1} = {2} AND {3}.{4} = {5}", Tables.Relationships.BudPar.Table2, Tables.PAR.KATUZE_KOD,
                                                           katuzeKod, Tables.Relationships.BudPar.Table1, Tables.BUD.CISLO_DOMOVNI, buildingNum);

            return this.FindBuildings(whereClause);
        }

        /// <summary>
        /// Queries buildings or parcels based on LV number
        /// </summary>
        public List<long> QueryEstatesByLvNum(int lvNumber, long katuzeKod, bool searchParcels)
        {
            string whereClause = string.Format("{0} = {1}", Tables.TEL.CISLO_TEL, lvNumber);

            // The LV number is first resolved to TEL row IDs, which then filter PAR or BUD by
            // TEL_ID.
            List<long> telIds = this.Find(whereClause, Tables.Tables.TEL, Tables.TEL.ID);
            if (telIds.Count == 0)
                throw new Exception(String.Format(Resources.ERR_LV_NOT_FOUND, lvNumber));
            // Above 1000 IDs the IN list is split into chunks of at most 1000, and the results are
            // concatenated. For example, 2500 IDs give loops = 3, with chunks of 1000, 1000 and
            // 500.
            if (telIds.Count > 1000) // Oracle limit for number of items in IN ()
            {
                List<long> result = new List<long>();

                int loops = (int)Math.Ceiling(telIds.Count / (double)1000);
                for (int j = 0; j < loops; j++)
                {
                    List<long> subTel;
                    // Takes a full chunk while more than 1000 IDs remain from offset j*1000,
                    // otherwise only the remainder. For 2500 IDs at j = 2 that is GetRange(2000,
                    // 500).
                    if (telIds.Count - (j * 1000) > 1000)
                        subTel = telIds.GetRange(j * 1000, 1000);
                    else
                        subTel = telIds.GetRange(j * 1000, telIds.Count - (j * 1000));
                    if (searchParcels)
                    {
                        whereClause = String.Format("{0} = {1} AND {2} IN ({3})",
                            Tables.PAR.KATUZE_KOD, katuzeKod,
                            Tables.PAR.TEL_ID, string.Join(", ", subTel));

                        result.AddRange(this.Find(whereClause, Tables.Tables.PAR, Tables.PAR.ID));
                    }
                    else
                    {
                        whereClause = string.Format("{0}.{1} = {2} AND {3}.{4} IN ({5})", Tables.Relationships.BudPar.Table2,
                            Tables.PAR.KATUZE_KOD, katuzeKod,
                            Tables.Relationships.BudPar.Table1, Tables.PAR.TEL_ID, string.Join(", ", subTel));

                        result.AddRange(this.FindBuildings(whereClause));
                    }
                }
                return result;
            }
            else
            {
                // With at most 1000 IDs everything fits in one IN list, so a single query runs.
                if (searchParcels)
                {
                    whereClause = String.Format("{0} = {1} AND {2} IN ({3})",
                        Tables.PAR.KATUZE_KOD, katuzeKod,
                        Tables.PAR.TEL_ID, string.Join(", ", telIds));

                    return this.Find(whereClause, Tables.Tables.PAR, Tables.PAR.ID);
                }
                else
                {
                    whereClause = string.Format("{0}.{1} = {2} AND {3}.{4} IN ({5})", Tables.Relationships.BudPar.Table2,
                            Tables.PAR.KATUZE_KOD, katuzeKod,
                            Tables.Relationships.BudPar.Table1, Tables.PAR.TEL_ID, string.Join(", ", telIds));

                    return this.FindBuildings(whereClause);
                }
            }
        }

        public Nemovitost GetParcel(long id)
        {
            Nemovitost parcel = new Parcela();
            // Looks the ID up in the parcel table named by OpPoly_Par. Throws ISKNException when
            // no row has that ID.
            AssignTableValuesToEstateByID(id, Tables.Relationships.OpPoly_Par.Table2, Tables.Relationships.OpPoly_Par.Table2Key1, parcel);

            return parcel;
        }

        public Nemovitost GetBuilding(long id)
        {
            Nemovitost building = new Budova();
            // Same as GetParcel, but for the building table named by ObPoly_Bud.
            AssignTableValuesToEstateByID(id, Tables.Relationships.ObPoly_Bud.Table2, Tables.Relationships.ObPoly_Bud.Table2Key1, building);

            return building;
        }

        /// <summary>
        /// Returns parcel or building with info if it has info saved in database.
        /// </summary>
        public Nemovitost GetDefPoint(long id)
        {
            bool isParcel = false;
            long realId = -1;
            // The argument is an OBDEBO ID. It is resolved to a PAR or BUD ID, and a plain
            // Exception is thrown when the OBDEBO row yields neither.
            if (IsOBDEBOParcelElement(id, out realId))
                isParcel = true;

            try
            {
                if (isParcel)
                    return GetParcel(realId);

                return GetBuilding(realId);
            }
            catch (ISKNException)
            {
                // A missing parcel or building row gives an empty estate of the matching type.
                // Only Id is set and HasSPIRecord is false, so callers still receive an object.
                Nemovitost blank = null;
                if (isParcel)
                    blank = new Parcela();
                else
                    blank = new Budova();

                blank.Id = realId.ToString();
                blank.HasSPIRecord = false;

                return blank;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Assigns building codelist values and geometry
        /// </summary>
        public void AssignInfoToBuilding(Budova building)
        {
            // Each inner list becomes its own joined query in
            // AssignValuesToEstateFromRelatedTables, so the Info, Katuze, JPV and Opsub groups
            // load separately into the same building.
            List<List<ISKNTableRelationship>> relationships = new List<List<ISKNTableRelationship>>();
            relationships.Add(Tables.Relationships.BudInfoRelationships);
            relationships.Add(Tables.Relationships.BudKatuzeRelationships);
            relationships.Add(Tables.Relationships.BudJPVRelationships);
            relationships.Add(Tables.Relationships.BudOpsubRelationships);

            string whereClause = String.Empty;
            // The table is opened only to read its real name and ObjectID field name. The filter
            // selects by building.Oid, so Oid must already be set, e.g. by GetBuilding.
            using (var table = workspace.OpenTable(Tables.Tables.BUD))
                whereClause = string.Format("{0}.{1} = {2}", table.GetName(), table.GetDefinition().GetObjectIDField(), building.Oid);
            AssignValuesToEstateFromRelatedTables(relationships, whereClause, building);
        }

        /// <summary>
        /// Assigns parcel codelist values and geometry
        /// </summary>
        public void AssignInfoToParcel(Parcela parcel)
        {
            List<List<ISKNTableRelationship>> relationships = new List<List<ISKNTableRelationship>>();
            relationships.Add(Tables.Relationships.ParInfoRelationships);
            relationships.Add(Tables.Relationships.ParKatuzeRelationships);
            relationships.Add(Tables.Relationships.ParJPVRelationships);
            relationships.Add(Tables.Relationships.ParOpsubRelationships);

            string whereClause = String.Empty;
            using (var table = workspace.OpenTable(Tables.Tables.PAR))
                whereClause = string.Format("{0}.{1} = {2}", table.GetName(), table.GetDefinition().GetObjectIDField(), parcel.Oid);
            AssignValuesToEstateFromRelatedTables(relationships, whereClause, parcel);
            // A Bud_ID of -1 means the parcel has no building. Otherwise the building is loaded by
            // ID, which sets its Oid, and is then filled in the same way.
            if (parcel.Bud_ID != -1)
            {
                parcel.Budova = GetBuilding(parcel.Bud_ID) as Budova;
                AssignInfoToBuilding(parcel.Budova);
            }
        }

        /// <summary>
        /// List of all estates on LV
        /// </summary>
        public void AssignEstatesToOwnershipSheet(Nemovitost estate)
        {
            // The estate itself goes first. Then come the other parcels and buildings with the
            // same TelID, excluding rows that carry this estate's ObjectID.
            estate.ListVlastnictvi.Nemovitosti.Add(estate);
            estate.ListVlastnictvi.Nemovitosti.AddRange(GetEstatesOnOwnershipSheet(estate.TelID, estate.Oid));
        }

        public string GetOBDEBOIdFromEstate(Nemovitost nemovitost)
        {
            // Picks PAR_ID or BUD_ID by the runtime type. The method returns the ID of the first
            // matching OBDEBO row, or null when none match.
            string definingField;
            if (nemovitost is Parcela)
                definingField = OBDEBO.PAR_ID;
            else
                definingField = OBDEBO.BUD_ID;

            using (var table = workspace.OpenTable(Tables.Tables.OBDEBO))
            {
                QueryFilter qf = new QueryFilter();
                qf.WhereClause = string.Format("{0} = {1}", definingField, nemovitost.Id);

                using (RowCursor rc = table.Search(qf))
                {
                    if (rc.MoveNext())
                    {
                        return rc.Current["ID"].ToString();
                    }
                }
            }

            return null;
        }

        #region PRIVATE METHODS
        /// <summary>
        /// Runs a plain filter on one table and collects the idFieldName values that parse as long.
        /// Empty or non-numeric values are skipped.
        /// </summary>
        private List<long> Find(string whereClause, string tableName, string idFieldName)
        {
            List<long> result = new List<long>();

            using (Table tb = workspace.OpenTable(tableName))
            {
                ArcGIS.Core.Data.QueryFilter qf = new ArcGIS.Core.Data.QueryFilter();
                qf.WhereClause = whereClause;

                using (RowCursor rc = tb.Search(qf))
                    while (rc.MoveNext())
                        if (long.TryParse(Nemovitost.GetFieldValue(rc.Current, idFieldName), out long id))
                            result.Add(id);
            }

            return result;
        }

        private List<long> Find(QueryDef qd, string tableName, string idFieldName)
        {
            List<long> result = new List<long>();

            // The true flag requests a recycling cursor. That is enough here because each row's ID
            // is read before the next MoveNext.
            using (RowCursor rc = workspace.Database.Evaluate(qd, true))
            {
                while (rc.MoveNext())
                {
                    // Rows from a joined query name their fields as prefix+table.field, so the ID
                    // is read under that qualified name.
                    if (long.TryParse(Nemovitost.GetFieldValue(rc.Current, string.Format("{0}.{1}", workspace.TableNamePrefix + tableName, idFieldName)), out long id))
                        result.Add(id);
                }
            }

            return result;
        }

        private List<long> FindBuildings(string whereClause)
        {
            // ||||||||||||||||| definice joinu |||||||||||||
            string join = string.Empty;
            // Joins BUD to PAR through BudPar and selects both tables' columns, so where-clauses
            // can filter on PAR fields such as KATUZE_KOD. BUD.ID values are returned.
            CreateQueryDefinitionJoin(Tables.Relationships.BudPar, "INNER JOIN", ref join);

            // ||||||||||||||| definice tabulek ||||||||||||||
            string tableBud = string.Empty;
            string tablePar = string.Empty;
            tableBud = string.Format("{0}.*", Tables.Relationships.BudPar.Table1);
            tablePar = string.Format("{0}.*", Tables.Relationships.BudPar.Table2);

            // || zajistime pouziti/nepouziti prefixu tabulky
            if (!string.IsNullOrEmpty(workspace.TableNamePrefix))
            {
                tableBud = string.Format("{0}{1}", workspace.TableNamePrefix, tableBud);
                tablePar = string.Format("{0}{1}", workspace.TableNamePrefix, tablePar);
            }

            var queryDef = new QueryDef
            {
                SubFields = string.Format("{0}, {1}", tableBud, tablePar),
                Tables = join,
                WhereClause = whereClause
            };

            return Find(queryDef, Tables.Tables.BUD, Tables.BUD.ID);
        }

        private void AssignTableValuesToEstateByID(long id, string table, string idField, Nemovitost estate)
        {
            using (var tb = workspace.OpenTable(table))
            {
                QueryFilter qf = new QueryFilter();
                qf.WhereClause = string.Format("{0} = {1}", idField, id);

                // Only the first matching row is used: it sets Oid, is loaded, and the method
                // returns. With no row, execution falls through to the ISKNException that
                // GetDefPoint catches.
                using (var rc = tb.Search(qf, true))
                    while (rc.MoveNext())
                    {
                        estate.Oid = rc.Current.GetObjectID();
                        AssignValuesToEstate(estate, new List<string> { table }, new List<Row> { rc.Current });
                        return;
                    }
            }

            throw new ISKNException(
                    string.Format(Resources.ERR_ID_NOT_FOUND, id, table));

        }

        /// <summary>
        /// Zjisti zda se jedna o BUD_ID nebo PAR_ID
        /// </summary>
        private bool IsOBDEBOParcelElement(long obdeboId, out long id)
        {
            using (var table = workspace.OpenTable(Tables.Tables.OBDEBO))
            {
                QueryFilter qf = new QueryFilter();
                // Filters OBDEBO by the key named in ObdeboP_Obdebo.Table2Key1.
                qf.WhereClause = string.Format("{0} = {1}", Relationships.ObdeboP_Obdebo.Table2Key1, obdeboId);

                using (var rows = table.Search(qf, true))
                {
                    while (rows.MoveNext())
                    {
                        // The PAR-side key is checked first, so a row with both values counts as a
                        // parcel. An empty or non-numeric value moves on to the BUD key and then
                        // to the next row.
                        string value = Nemovitost.GetFieldValue(rows.Current, Relationships.Obdebo_Par.Table1Key1);
                        if (!string.IsNullOrEmpty(value))
                        {
                            if (long.TryParse(value, out long result))
                            {
                                id = result;
                                return true;
                            }
                        }

                        value = Nemovitost.GetFieldValue(rows.Current, Relationships.Obdebo_Bud.Table1Key1);
                        if (!string.IsNullOrEmpty(value))
                        {
                            if (long.TryParse(value, out long result))
                            {
                                id = result;
                                return false;
                            }
                        }
                    }
                }
            }

            // Reached only when no matching row gave a usable PAR or BUD ID.
            throw new Exception(String.Format(Resources.ERR_OBDEBO_IDENTIFYING, obdeboId));
        }

        private List<Nemovitost> GetEstatesOnOwnershipSheet(string telId, long oid)
        {
            List<Nemovitost> estates = new List<Nemovitost>();

            // Parcels are listed before buildings.
            estates.AddRange(GetEstatesOnOwnershipSheet(telId, Tables.Tables.PAR, Tables.PAR.TEL_ID, oid, Tables.PAR.ID));
            estates.AddRange(GetEstatesOnOwnershipSheet(telId, Tables.Tables.BUD, Tables.BUD.TEL_ID, oid, Tables.BUD.ID));

            return estates;
        }

        private List<Nemovitost> GetEstatesOnOwnershipSheet(string telId, string tableName, string telIdFieldName, long identifiedOid, string idFieldName)
        {
            List<Nemovitost> estates = new List<Nemovitost>();
            List<long> oids = new List<long>();

            using (var table = workspace.OpenTable(tableName))
            {
                // telId is inserted without quotes, so it is compared as a number. Rows with the
                // identified ObjectID are left out.
                string whereClause = String.Format("{0} = {1} AND {2} <> {3}", telIdFieldName, telId, table.GetDefinition().GetObjectIDField(), identifiedOid);
                var qf = new QueryFilter();
                qf.WhereClause = whereClause;

                using (var rows = table.Search(qf, true))
                {
                    while (rows.MoveNext())
                    {
                        // This holds the idFieldName value, which GetParcel and GetBuilding then
                        // look up.
                        string oid = Nemovitost.GetFieldValue(rows.Current, idFieldName);
                        if (long.TryParse(oid, out long id))
                            oids.Add(id);
                    }
                }
            }

            // IDs are collected first and the cursor is closed before GetParcel or GetBuilding
            // open the tables again.
            foreach (long id in oids)
            {
                Nemovitost typedNemovitost;
                // The table name decides the type: PAR gives parcels, and any other table gives
                // buildings.
                if (tableName == Tables.Tables.PAR)
                    typedNemovitost = GetParcel(id);
                else
                    typedNemovitost = GetBuilding(id);

                estates.Add(typedNemovitost);
            }

            return estates;
        }

        private void AssignValuesToEstateFromRelatedTables(List<List<ISKNTableRelationship>> relationships,
                                                           string whereClause, Nemovitost estate)
        {
            //https://community.esri.com/thread/127670
            foreach (List<ISKNTableRelationship> relationshipsList in relationships)
            {
                // Setup
                List<string> tableNames = new List<string>();
                string relationshipsNames = string.Empty;
                // Only each relationship's Table2 is selected. The LEFT OUTER JOIN keeps the
                // filtered estate row even when a related table has no match.
                foreach (ISKNTableRelationship r in relationshipsList)
                {
                    //vraci tabulku geomentrickou nebo negeometrickou
                    tableNames.Add(r.Table2);
                    CreateQueryDefinitionJoin(r, "LEFT OUTER JOIN", ref relationshipsNames);
                }
                // kazda tabulka ma svoje sloupce
                var tableNameColumns = tableNames.Select(x => string.Format("{0}.*", x)).ToList(); // predchozi vratilo tabulku a ted sloupce [a.x,a.y, ..]
                if (!string.IsNullOrEmpty(workspace.TableNamePrefix))
                    tableNameColumns = tableNameColumns.Select(x => string.Format("{0}{1}", workspace.TableNamePrefix, x)).ToList();

                //query definition pripravime tak jako prikaz SQL select
                var queryDef = new QueryDef
                {
                    //prvni sloupce tabulky pak join pak filtrovani
                    SubFields = string.Join(", ", tableNameColumns),
                    WhereClause = whereClause,
                    Tables = relationshipsNames
                };

                List<Row> records = new List<Row>();
                // The false flag requests a non-recycling cursor. This is needed because rows are
                // kept in records after MoveNext and disposed later.
                using (RowCursor result = workspace.Database.Evaluate(queryDef, false))
                {
                    while (result.MoveNext())
                    {
                        records.Add(result.Current);
                    }
                }

                // Rows are disposed in finally, so their handles are released even when Load
                // throws.
                try
                {
                    AssignValuesToEstate(estate, tableNames, records);
                }
                finally
                {
                    foreach (ArcGIS.Core.Data.Row r in records)
                        r.Dispose();
                }
            }

            // Set only after every relationship group has loaded without an exception.
            estate.IsIdentified = true;
        }

        private void AssignValuesToEstate(Nemovitost estate, List<string> tables, List<Row> rows)
        {
            // Each row is loaded once per table name, so Load reads the same row under each
            // table's qualifier. A failure is rethrown naming the table, with the original
            // exception as the inner one.
            foreach (Row row in rows)
            {
                foreach (string table in tables)
                {
                    try
                    {
                        estate.Load(workspace, row, table);
                    }
                    catch (Exception e)
                    {
                        throw new Exception(String.Format(Resources.ERR_ASSIGNING_VALUES, table), e);
                    }
                }
            }
        }

        /// <summary>
        /// Zajisti aby existovaly vsechny potrebne tabulky/vztahy, pokud ne, tak hodi userfriendly error
        /// </summary>
        private void CheckTables()
        {
            // ||||||||||||||||| seznam vsech potrebnych relationships pro aplikaci ||||||||||||
            var relationships = new List<List<ISKNTableRelationship>>
            {
                Tables.Relationships.ParOpsubRelationships,
                Tables.Relationships.BudInfoRelationships,
                Tables.Relationships.ParInfoRelationships,
                Tables.Relationships.BudKatuzeRelationships,
                Tables.Relationships.ParJPVRelationships,
                new List<ISKNTableRelationship>(){ Tables.Relationships.Obdebo_Par}
            };

            // Collects the distinct Table1 and Table2 names across the listed groups and throws on
            // the first one the workspace lacks.
            var tableNames = new List<string>();
            foreach (List<ISKNTableRelationship> l in relationships)
            {
                foreach (ISKNTableRelationship r in l)
                {
                    if (!tableNames.Contains(r.Table1))
                        tableNames.Add(r.Table1);
                    if (!tableNames.Contains(r.Table2))
                        tableNames.Add(r.Table2);
                }
            }

            foreach (string table in tableNames)
            {
                if (!workspace.TableExists(table))
                    throw new Exception(string.Format(Resources.ERR_TABLE_NOT_EXISTS, workspace.Database.GetPath().OriginalString, table));
            }
        }

        /// <summary>
        /// Helper function to easily create query definition join string 
        /// </summary>
        private void CreateQueryDefinitionJoin(ISKNTableRelationship r, string joinType, ref string join)
        {
            // The first call writes "P+T1 JOIN P+T2 ON P+T1.k1 = P+T2.k2". Later calls append "
            // JOIN P+T2 ON P+T1.k1 = P+T2.k2" to the existing string, so each relationship's
            // Table1 must already be in the join. For example, with prefix X_ and (PAR, OPSUB, a,
            // b) the first call gives "X_PAR INNER JOIN X_OPSUB ON X_PAR.a = X_OPSUB.b".
            if (string.IsNullOrEmpty(join))
                join = string.Format("{0} {4} {1} ON {0}.{2} = {1}.{3}",
                    (workspace.TableNamePrefix + r.Table1), (workspace.TableNamePrefix + r.Table2),
                    r.Table1Key1, r.Table2Key1, joinType);
            else
                join = string.Format("{0} {5} {1} ON {2}.{3} = {1}.{4}", join,
                    (workspace.TableNamePrefix + r.Table2), (workspace.TableNamePrefix + r.Table1),
                    r.Table1Key1, r.Table2Key1, joinType);
        }
        #endregion
    }
}
