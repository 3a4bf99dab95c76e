/*
 * Removes duplicate and orphaned rows from the tables of an ISKN workspace, working through the
 * table list in the import parameters. CheckDuplicity runs either directly or on the ArcGIS Pro
 * queued task, opens the workspace, and handles every table inside one ApplyEdits call. For each
 * table it can optionally delete rows of DEANONYM_TABLES that no related table references, using
 * relationships that GetReferenceTables reads from the VFK template. It then deletes rows whose
 * key values repeat, and, when the document header reports changes, deletes rows of
 * NO_HISTORY_TABLES that have no related row. Each deleting method first collects object IDs and
 * then passes them to workspace.DeleteRows, which adds to the shared deleteRowCount that
 * CheckDuplicity reports and resets after each step.
 */
namespace RALRARIX.ISKN.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using RALRARIX.ISKN.Exceptions;
    using RALRARIX.ISKN.Geodatabase;
    using RALRARIX.Pro.Components.Actions;
    using RALRARIX.Pro.Components.Protocols;
    using RALRARIX.ISKN.Vfk;
    using ArcGIS.Core.Data;
    using ArcGIS.Desktop.Framework.Threading.Tasks;
    using RALRARIX.ISKN.Parameters;
    using RALRARIX.ISKN.Vectorization;
    using RALRARIX.ISKN.Geodatabase.Tables;

    /// <summary>
    /// Holds the four values given to its constructor in public fields, storing them as passed
    /// without any checks.
    /// </summary>
    public class AnonymousRow
    {
        public string Key;
        public Row RowToUpdate;
        public int DeanonymFieldIndex;
        public Dictionary<int, int> FieldIndexPairs;

        public AnonymousRow(string key, Row row, int index, Dictionary<int, int> pairs)
        {
            this.Key = key;
            this.RowToUpdate = row;
            this.DeanonymFieldIndex = index;
            this.FieldIndexPairs = pairs;
        }
    }

    public class ISKNDuplicityCheckAction : ISKNAction
    {
        /// <summary>
        /// Tables that get the reference check in DeleteOldAnonymousRows when doAnonymousCheck is
        /// set; names are matched exactly against the import table names.
        /// </summary>
        public static readonly List<string> DEANONYM_TABLES = new List<string>() { "OPSUB" };
        /// <summary>
        /// Tables passed to DeleteNoRelationRows, and only when Document.Header.HasChanges is true.
        /// </summary>
        private static readonly List<string> NO_HISTORY_TABLES = new List<string>() { "SOBR", "SPOM" };

        /// <summary>
        /// Loaded at the start of CheckDuplicity when doAnonymousCheck is set; GetReferenceTables
        /// then walks its sentences for primary keys and relationship blocks.
        /// </summary>
        public VfkDocument Template;

        /// <summary>
        /// Header.HasChanges is read once per imported table, so this must be non-null before the
        /// run starts.
        /// </summary>
        public VfkDocument Document;

        /// <summary>
        /// Gates both the template and header loading and the DeleteOldAnonymousRows step.
        /// </summary>
        private bool doAnonymousCheck = false;

        /// <summary>
        /// Shared by ref with workspace.DeleteRows, which adds each deleted row; CheckDuplicity
        /// reads it into a summary item and sets it back to zero, so each step reports only its own
        /// deletions.
        /// </summary>
        private int deleteRowCount = 0;

        public ISKNDuplicityCheckAction(string workspacePath, ISKNParameters config)
            : base(workspacePath, config)
        {
            this.Title = Properties.Resources.TITLE_ACTION_DUPLICITY_CHECK;
            // The protocol carries the same title, so its entries are labelled with this action.
            this.Protocol.ActionTitle = this.Title;
        }

        protected override void StartInternal()
        {
            this.CheckDuplicity();
        }

        protected override async Task StartInternalAsync()
        {
            // The ArcGIS.Core.Data calls in CheckDuplicity must run on the ArcGIS Pro queued
            // thread, hence the QueuedTask wrapper.
            await QueuedTask.Run(() =>
            {
                this.CheckDuplicity();
            });
        }

        private void CheckDuplicity()
        {
            // The template and header are only needed for the reference lookup of the anonymous
            // check.
            if (doAnonymousCheck)
            {
                try
                {
                    this.Report(Properties.Resources.STATUS_LOADING_TEMPLATE, ProtocolItemSeverity.Information);
                    this.Template.Load();

                    this.Document.LoadHeader();
                }
                catch (ISKNException e)
                {
                    this.Report(e.Message, ProtocolItemSeverity.Error, e.InnerException);

                    // Reporting first puts the message in the protocol; rethrowing stops the run
                    // before any table is touched.
                    throw;
                }
                catch (Exception e)
                {
                    this.Report(Properties.Resources.ERR_LOAD_TEMPLATE, ProtocolItemSeverity.Error, e);

                    throw;
                }
            }

            try
            {
                // The workspace is disposed after all tables are processed or when any step
                // throws.
                using (ISKNWorkspace workspace = new ISKNWorkspace(this.WorkspacePath, string.Empty))
                {
                    // One token is read up front so every method below observes the same
                    // cancellation source.
                    var ct = this.Token.Token;

                    this.Report(Properties.Resources.STATUS_DUPLICITY_CHECK_START, ProtocolItemSeverity.Information);

                    ct.ThrowIfCancellationRequested();

                    // The total is the number of import tables; each table, including a skipped
                    // metadata table, later adds 1, so the progress ends at that total.
                    this.Report(new ActionProgress(null, null, this.Config.ImportParams.TablesForImport.Count()));

                    // All deletions for all tables run inside this single edit callback, and the
                    // saving status is reported as its last step.
                    workspace.Database.ApplyEdits(() =>
                    {
                        foreach (var table in this.Config.ImportParams.TablesForImport)
                        {
                            ct.ThrowIfCancellationRequested();

                            // The workspace metadata table is never deduplicated, but it still
                            // counts one progress step.
                            if (table.Name == ISKNWorkspaceMetadata.Name)
                            {
                                this.Report(new ActionProgress(null, 1));

                                continue;
                            }

                            this.Report(string.Format(Properties.Resources.STATUS_DUPLICITY_CHECK_TABLE, table.Name), ProtocolItemSeverity.Information);

                            //ZKONTROLOVAT ANONYMNI ZAZNAMY
                            if (doAnonymousCheck)
                            {
                                // GetReferenceTables and DeleteOldAnonymousRows share list
                                // positions: queries[i] holds the where-clause templates for
                                // referenceTables[i].
                                if (DEANONYM_TABLES.Contains(table.Name))
                                {
                                    string primaryKey;
                                    List<List<string>> queries;
                                    List<string> referenceTables = GetReferenceTables(table.Name, out primaryKey, out queries);

                                    this.DeleteOldAnonymousRows(table.Name, primaryKey, referenceTables, queries, workspace, ct);
                                }
                            }

                            // These are positions in the configured field list; an empty list
                            // makes DeleteIdentical treat every editable field as part of the key,
                            // and it appends those positions to this list.
                            List<int> pkFieldIndexes = new List<int>();
                            for (int i = 0; i < table.Fields.Count; i++)
                            {
                                if (table.Fields[i].IsPrimaryKey)
                                    pkFieldIndexes.Add(i);
                            }

                            this.DeleteIdentical(table.Name, pkFieldIndexes, workspace, ct);
                            this.Report(new ActionProgress(new SummaryProtocolItem(string.Format(Properties.Resources.STATUS_DUPLICITY_CHECK_TABLE_DONE, table.Name, deleteRowCount), ProtocolItemSeverity.Information, table.Name, 0, 0, deleteRowCount)));
                            // Reset so the point-table step below starts counting from zero.
                            deleteRowCount = 0;

                            // Rows without relations are removed only when the header reports
                            // changes, and only from the listed point tables.
                            if (Document.Header.HasChanges)
                            {
                                if (NO_HISTORY_TABLES.Contains(table.Name))
                                {
                                    this.Report(string.Format(Properties.Resources.STATUS_DELETING_POINT_TABLES, table.Name), ProtocolItemSeverity.Information);
                                    this.DeleteNoRelationRows(table.Name, workspace, ct);
                                    this.Report(new ActionProgress(new SummaryProtocolItem(string.Format(Properties.Resources.STATUS_DELETING_POINT_TABLES_DONE, table.Name, deleteRowCount), ProtocolItemSeverity.Information, table.Name, 0, 0, deleteRowCount)));
                                    deleteRowCount = 0;
                                }
                            }

                            // One progress step per processed table, after all of its deletions.
                            this.Report(new ActionProgress(null, 1));
                        }

                        this.Report(Properties.Resources.STATUS_SAVING, ProtocolItemSeverity.Information);
                    }, false);

                    // The total comes from the protocol, not from deleteRowCount, which is zero by
                    // this point.
                    this.Report(string.Format(Properties.Resources.STATUS_DUPLICITY_CHECK_DONE_TOTAL_COUNT, this.Protocol.TotalDeletedCount), ProtocolItemSeverity.Information);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is reported as an error and still rethrown, so the caller sees the
                // run as failed.
                this.Report(Properties.Resources.MSG_CANCEL, ProtocolItemSeverity.Error);

                throw;
            }
            catch (ISKNException e)
            {
                this.Report(e.Message, ProtocolItemSeverity.Error, e.InnerException);

                throw;
            }
            catch (Exception e)
            {
                this.Report(Properties.Resources.ERR_DUPLICITY_CHECK, ProtocolItemSeverity.Error, e);

                throw;
            }
            finally
            {
                // A cancelled CancellationTokenSource stays cancelled, so a fresh one is created
                // in every case and the next run does not stop at its first token check.
                this.Token = new CancellationTokenSource();
            }
        }

        /// <summary>
        /// Najde tabulky,ktere obsahuji referenci na tabulku 'sourceTableName' a jejich atribut podle ktereho je vazba zajistena
        /// </summary>  
        private List<string> GetReferenceTables(string sourceTableName, out string primaryKey, out List<List<string>> queries)
        {
            // If the template has no block for the table, or that block has no primary key field,
            // primaryKey stays empty and no relationship can match.
            primaryKey = string.Empty;

            queries = new List<List<string>>();

            //SEZNAM TABULEK ODKAZUJICICH NA TABULKU 'sourceTableName'
            List<string> referenceTables = new List<string>();

            // Matching depends on order: a relationship block is compared with primaryKey as it
            // stands then, so only blocks that come after the table's own block can match it.
            foreach (var sentence in this.Template)
            {
                if (sentence.Name == sourceTableName)
                {
                    // Only the first primary key field is taken, so a multi-field key is matched
                    // on its first field only.
                    foreach (var field in ((VfkBlockSentence)sentence).Fields)
                    {
                        if (field.IsPrimaryKey)
                        {
                            primaryKey = field.Name;
                            break;
                        }
                    }
                }
                else if (sentence.VfkBlockType == 'R')
                {
                    // This is a substring test on the block name, so relationship blocks naming
                    // the table anywhere in their name pass and are then filtered by the exact
                    // side and field checks below.
                    if (sentence.Name.Contains(sourceTableName))
                    {
                        List<string> queriesForTable = new List<string>();

                        var relationship = sentence as VfkRelationshipBlockSentence;
                        // The table is the source side linked through its primary key, so the
                        // destination table references it through DestIdField.
                        if (relationship.SourceTableName == sourceTableName && relationship.SourceIdField == primaryKey)
                        {
                            if (referenceTables.Contains(relationship.DestTableName))
                            {
                                // The same referencing table linked through another field gets one
                                // more condition at its existing position, so later OR-joining
                                // covers every link field.
                                for (int i = 0; i < referenceTables.Count; i++)
                                {
                                    if (relationship.DestTableName == referenceTables.ElementAt(i))
                                    {
                                        // The field name is formatted first and the quoted '{0}'
                                        // is appended unformatted, so the placeholder survives for
                                        // the key value; a field X yields "X = '{0}'".
                                        queries[i].Add(string.Format("{0} = ", relationship.DestIdField) + "'{0}'");
                                    }
                                }
                            }
                            else
                            {
                                referenceTables.Add(relationship.DestTableName);
                                // A new table always adds exactly one condition and therefore one
                                // entry in queries, which keeps queries aligned with
                                // referenceTables.
                                queriesForTable.Add(string.Format("{0} = ", relationship.DestIdField) + "'{0}'");
                            }
                        }
                        else if (relationship.DestTableName == sourceTableName && relationship.DestIdField == primaryKey)
                        {
                            if (referenceTables.Contains(relationship.SourceTableName))
                            {
                                for (int i = 0; i < referenceTables.Count; i++)
                                {
                                    if (relationship.SourceTableName == referenceTables.ElementAt(i))
                                    {
                                        queries[i].Add(string.Format("{0} = ", relationship.SourceIdField) + "'{0}'");
                                    }
                                }
                            }
                            else
                            {
                                referenceTables.Add(relationship.SourceTableName);
                                queriesForTable.Add(string.Format("{0} = ", relationship.SourceIdField) + "'{0}'");
                            }
                        }

                        // Empty when nothing matched or when the condition was appended to an
                        // existing entry, so no misaligned empty list is added.
                        if (queriesForTable.Count > 0)
                            queries.Add(queriesForTable);
                    }
                }
            }

            // Entries are in the order of first appearance in the template.
            return referenceTables;
        }

        /// <summary>
        /// Z bodovych tabulek smazat ty, ktere na bodovy objekt nejsou navazany
        /// </summary>
        private void DeleteNoRelationRows(string tableName, ISKNWorkspace workspace, CancellationToken ct)
        {
            //BODOVA TABULKA
            ISKNTable table = VectorizationConfiguration.GetTableByName(tableName);

            // OIDs are collected while the cursor is open and deleted only afterwards, so no row
            // is deleted from under the open cursor.
            List<long> OIDS = new List<long>();

            string oidName;
            // The query returns only the prefixed OID column of the table's rows for which no
            // joined row exists.
            using (var rowCursor = workspace.Database.Evaluate(GetNoRelationRowsQueryDef(table, workspace, out oidName), true))
            {
                while (rowCursor.MoveNext())
                {
                    ct.ThrowIfCancellationRequested();

                    using (var row = rowCursor.Current)
                    {
                        // The value is read through the qualified name set in oidName and parsed
                        // from its string form into the long that DeleteRows expects.
                        OIDS.Add(long.Parse(row[oidName].ToString()));
                    }
                }
            }

            if (OIDS.Count > 0)
            {
                using (var tableToDeleteFrom = workspace.OpenTable(tableName))
                {
                    try
                    {
                        // deleteRowCount is increased by the rows actually deleted, and this count
                        // is reported by CheckDuplicity.
                        workspace.DeleteRows(tableToDeleteFrom, OIDS, ct, ref deleteRowCount);
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation passes through unwrapped so CheckDuplicity reports it as a
                        // cancel; any other failure is wrapped with the table name.
                        throw;
                    }
                    catch (Exception e)
                    {
                        throw new ISKNException(string.Format(Properties.Resources.ERR_DELETING_POINT_TABLES, table.Name), e);
                    }
                }
            }
        }

        /// <summary>
        /// Vrati queryDef pro vybrani OID zaznamu bodove tabulky, ktere nejsou navazany na zadny objekt
        /// </summary>
        private QueryDef GetNoRelationRowsQueryDef(ISKNTable table, ISKNWorkspace workspace, out string oidName)
        {
            List<ISKNTableRelationship> relationships = VectorizationConfiguration.GetTableRelations(table.Name);
            // Relationships where either table name contains "G" are dropped, so they add no join
            // or condition.
            relationships = relationships.Where(x => !x.Table1.Contains("G") && !x.Table2.Contains("G")).ToList();

            const string IS_NULL = "IS NULL";

            // The first relationship starts the FROM expression with the table itself; later ones
            // only append joins to it.
            int index = 0;
            string tables = string.Empty;
            string whereClause = string.Empty;
            foreach (var relationship in relationships)
            {
                if (index > 0)
                {
                    if (relationship.Table1 == table.Name)
                    {
                        // With table T, prefix P and relationships (T.a to X.b) then (Y.c to T.d),
                        // the result is Tables "PT LEFT OUTER JOIN PX on PT.a = PX.b LEFT OUTER
                        // JOIN PY on PT.d = PY.c" and WhereClause "PX.b IS NULL AND PY.c IS NULL".
                        whereClause = string.Format("{0} AND {1}.{2} {3}", whereClause, workspace.TableNamePrefix + relationship.Table2, relationship.Table2Key1, IS_NULL);
                        tables = string.Format("{0} LEFT OUTER JOIN {1} on {2}.{3} = {1}.{4}", tables, workspace.TableNamePrefix + relationship.Table2, workspace.TableNamePrefix + relationship.Table1, relationship.Table1Key1, relationship.Table2Key1);
                    }
                    else
                    {
                        whereClause = string.Format("{0} AND {1}.{2} {3}", whereClause, workspace.TableNamePrefix + relationship.Table1, relationship.Table1Key1, IS_NULL);
                        tables = string.Format("{0} LEFT OUTER JOIN {1} on {2}.{3} = {1}.{4}", tables, workspace.TableNamePrefix + relationship.Table1, workspace.TableNamePrefix + relationship.Table2, relationship.Table2Key1, relationship.Table1Key1);
                    }
                }
                else
                {
                    // The first branch that is not Table1 assumes the table is Table2 and puts
                    // Table2 first in the FROM expression.
                    if (relationship.Table1 == table.Name)
                    {
                        // A NULL key on the joined side means the left outer join found no partner
                        // row for that relationship.
                        whereClause = string.Format("{0}.{1} {2}", workspace.TableNamePrefix + relationship.Table2, relationship.Table2Key1, IS_NULL);
                        tables = string.Format("{0} LEFT OUTER JOIN {1} on {0}.{2} = {1}.{3}", workspace.TableNamePrefix + relationship.Table1, workspace.TableNamePrefix + relationship.Table2, relationship.Table1Key1, relationship.Table2Key1);
                    }
                    else
                    {
                        whereClause = string.Format("{0}.{1} {2}", workspace.TableNamePrefix + relationship.Table1, relationship.Table1Key1, IS_NULL);
                        tables = string.Format("{0} LEFT OUTER JOIN {1} on {0}.{2} = {1}.{3}", workspace.TableNamePrefix + relationship.Table2, workspace.TableNamePrefix + relationship.Table1, relationship.Table2Key1, relationship.Table1Key1);
                    }
                }

                index++;
            }

            using (var tableToDeleteFrom = workspace.OpenTable(table.Name))
            {
                // The OID field is qualified with the prefixed table name because the joined
                // tables may share field names, and it is returned for reading the cursor rows.
                oidName = workspace.TableNamePrefix + table.Name + "." + tableToDeleteFrom.GetDefinition().GetObjectIDField();

                QueryDef def = new QueryDef()
                {
                    Tables = tables,
                    WhereClause = whereClause,
                    SubFields = oidName
                };

                // The opened table is disposed after the definition is returned; only names are
                // carried into the QueryDef.
                return def;
            }
        }

        /// <summary>
        /// Vybere zaznamy, ktere splnuji podminky primarnich klicu (pkFieldIndexes - indexy to primarnich klicu),
        /// pokud je v tabulce vice zaznamu se shodnymi hodnotami, jsou vsechny mimo prvniho smazany
        /// </summary>
        private void DeleteIdentical(string tableName, List<int> pkFieldIndexes, ISKNWorkspace workspace, CancellationToken ct)
        {
            // Rows are read in key order, so equal keys are adjacent and one pass comparing each
            // row with the kept row finds every duplicate.
            using (var table = workspace.OpenTable(tableName))
            {
                using (var buffer = table.CreateRowBuffer())
                {
                    // Only editable fields are candidates for the key, so fields such as the
                    // object ID never make two rows distinct.
                    var editableFields = buffer.GetFields().Where(x => x.IsEditable).ToList();

                    List<SortDescription> sorts = new List<SortDescription>();

                    // Without a primary key, the whole editable row is the key, so only rows equal
                    // in every editable field are treated as duplicates.
                    if (pkFieldIndexes.Count == 0)
                    {
                        for (int j = 0; j < editableFields.Count; j++)
                        {
                            pkFieldIndexes.Add(j);
                            sorts.Add(new SortDescription(editableFields.ElementAt(j)));
                        }
                    }
                    else
                    {
                        foreach (var pkIndex in pkFieldIndexes)
                        {
                            sorts.Add(new SortDescription(editableFields.ElementAt(pkIndex)));
                        }
                    }

                    // The key positions count editable fields only; a row's values are read at
                    // the field's index among all fields.
                    List<int> pkRowIndexes = pkFieldIndexes.Select(i => buffer.FindField(editableFields.ElementAt(i).Name)).ToList();

                    // The sort follows the key fields in order, so rows that match on all of them
                    // are consecutive.
                    TableSortDescription sortDescription = new TableSortDescription(sorts);

                    Row previousRow = null, row = null;
                    List<long> identical = new List<long>();
                    try
                    {
                        // With sorted keys A, A, B, B, B, the first A and the first B are kept and
                        // the other three OIDs are collected.
                        using (var cursor = table.Sort(sortDescription))
                        {
                            while (cursor.MoveNext())
                            {
                                ct.ThrowIfCancellationRequested();

                                row = cursor.Current;

                                // previousRow is the first row of the current run of equal keys
                                // and is replaced only when a key differs.
                                if (previousRow != null)
                                {
                                    int sameFieldsCount = 0;
                                    foreach (var pkIndex in pkRowIndexes)
                                    {
                                        // Original values are compared, which are the stored
                                        // values and not unsaved edits.
                                        object value = row.GetOriginalValue(pkIndex);
                                        object pvalue = previousRow.GetOriginalValue(pkIndex);
                                        // A null on one side only counts as a different key, so a
                                        // new run starts at this row.
                                        if ((value == null && pvalue != null) || (value != null && pvalue == null))
                                        {
                                            previousRow = row;
                                            break;
                                        }
                                        else if (value == null && pvalue == null)
                                        {
                                            // Two nulls count as equal, so rows with null keys are
                                            // also deduplicated against each other.
                                            sameFieldsCount++;
                                            if (sameFieldsCount == pkFieldIndexes.Count)
                                            {
                                                identical.Add(row.GetObjectID());
                                                break;
                                            }
                                            continue;
                                        }
                                        else if (value.Equals(pvalue))
                                        {
                                            // A row is marked as a duplicate only when every key
                                            // field matched.
                                            sameFieldsCount++;
                                            if (sameFieldsCount == pkFieldIndexes.Count)
                                            {
                                                identical.Add(row.GetObjectID());
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // The first differing field ends the comparison, and
                                            // this row becomes the one kept for the next run.
                                            previousRow = row;
                                            break;
                                        }
                                    }

                                    // Duplicate rows skip the assignment below, so the kept row
                                    // stays the first of its run.
                                    continue;
                                }

                                // This is reached only for the first row of the cursor.
                                previousRow = row;
                            }
                        }
                    }
                    finally
                    {
                        // Rows from the cursor are disposed when the pass ends or fails.
                        previousRow?.Dispose();
                        row?.Dispose();
                    }

                    // The deletion runs after the cursor is closed, using the OIDs gathered while
                    // sorting.
                    if (identical.Count > 0)
                    {
                        this.Report(string.Format(Properties.Resources.STATUS_DUPLICITY_CHECK_DELETING, tableName), ProtocolItemSeverity.Information);

                        try
                        {
                            // deleteRowCount is increased by the rows deleted, and CheckDuplicity
                            // then reports it for this table.
                            workspace.DeleteRows(table, identical, ct, ref deleteRowCount);
                        }
                        catch (OperationCanceledException)
                        {
                            throw;
                        }
                        catch (Exception e)
                        {
                            throw new ISKNException(string.Format(Properties.Resources.ERR_DELETING_DUPLICATES, tableName), e);
                        }
                    }
                }
            }
        }

        private void DeleteOldAnonymousRows(string tableName, string primaryKey, List<string> referenceTables, List<List<string>> queries, ISKNWorkspace workspace, CancellationToken ct)
        {
            using (var table = workspace.OpenTable(tableName))
            {
                RowBuffer buffer = table.CreateRowBuffer();

                // primaryKey comes from the template; the same field name is looked up in the
                // workspace table.
                int pkIndex = buffer.FindField(primaryKey);

                List<long> anonymous = new List<long>();

                // One filter is reused for every lookup, and only its WhereClause changes.
                var qf = new QueryFilter();

                // Each row is checked against all referencing tables; rows that any table
                // references are kept.
                using (RowCursor rowCursor = table.Search(null, true))
                {
                    while (rowCursor.MoveNext())
                    {
                        ct.ThrowIfCancellationRequested();
                        using (var row = rowCursor.Current)
                        {
                            int queryCount = 0;

                            // With no referencing tables, this loop does not run and no row is
                            // collected.
                            for (int i = 0; i < referenceTables.Count; i++)
                            {
                                List<string> q = new List<string>();

                                foreach (var s in queries.ElementAt(i))
                                {
                                    // Single quotes in the key are doubled so the value stays one
                                    // SQL string literal, for example O'K becomes 'O''K'.
                                    q.Add(string.Format(s, row.GetOriginalValue(pkIndex).ToString().Replace("'", "''")));
                                }

                                // The conditions for one table are OR-joined, so a match through
                                // any link field counts as a reference.
                                qf.WhereClause = string.Join(" OR ", q.ToArray());

                                // A found row means the key is referenced, and checking stops for
                                // this row.
                                if (workspace.GetRow(referenceTables[i], qf) != null)
                                {
                                    break;
                                }

                                queryCount++;

                                // The row is collected only after every referencing table returns
                                // nothing; with two tables, both lookups must fail so that
                                // queryCount reaches 2.
                                if (queryCount == referenceTables.Count)
                                    anonymous.Add(row.GetObjectID());
                            }
                        }
                    }
                }

                // Rows are deleted after the cursor closes, from the collected OIDs.
                if (anonymous.Count > 0)
                {
                    this.Report(string.Format(Properties.Resources.STATUS_DUPLICITY_CHECK_DELETING_ANONYM, tableName), ProtocolItemSeverity.Information);

                    try
                    {
                        workspace.DeleteRows(table, anonymous, ct, ref deleteRowCount);
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        // Non-cancellation failures are wrapped with the table name; cancellation
                        // propagates as is.
                        throw new ISKNException(string.Format(Properties.Resources.ERR_DELETING_ANONYMOUS, tableName), e);
                    }
                }
            }
        }
    }
}
