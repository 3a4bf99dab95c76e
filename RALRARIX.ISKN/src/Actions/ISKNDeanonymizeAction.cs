/*
 * Fills the de-anonymized columns of a workspace: rows of the OPSUB table, and of every table the
 * VFK template relates to OPSUB through its ID field, get their paired "_D" columns written from
 * values resolved by the WSDP CtiOs proxy. Deanonymize drives the run. It loads the template and
 * removes OPSUB rows with duplicate IDs. It then processes OPSUB first in batched service calls
 * (ExecuteDeanonymization, DeanonymizeRows, ProcessResolvedPosIds, ProcessInvalidPosIds), and then
 * copies OPSUB.ID_D into each related table through a left outer join (DeanonymizeRelatedTable).
 * The counters rowCount, errorCount and totalErrorCount are shared by all these methods and decide
 * when SkipError and MaxErrorCount stop the run. A metadata row recording the outcome is attempted
 * at the end, whether the run succeeded or failed.
 */
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.Protocols;
using RALRARIX.Pro.Components.Security;
using RALRARIX.WSDP.API;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace RALRARIX.ISKN.Actions
{
    /// <summary>
    /// One run is one call to StartInternal or StartInternalAsync on a single workspace; the fields
    /// below hold per-run state and are reset only where noted.
    /// </summary>
    public class ISKNDeanonymizeAction : ISKNAction
    {
        #region Props

        /// <summary>
        /// OPSUB holds the anonymized ids; it is always the first entry returned by
        /// GetTablesForDeanonymization and the only table whose rows are sent to the web service.
        /// </summary>
        private const string anonymTable = "OPSUB";
        /// <summary>
        /// ID is the OPSUB column that related tables join to, and the single field name requested
        /// in the connection tests.
        /// </summary>
        private const string anonymRelationField = "ID";
        /// <summary>
        /// A field named X_D is paired with a field named X; ID plus this mark gives ID_D, the
        /// OPSUB column read by the join and used for the final duplicate cleanup.
        /// </summary>
        private const string deanonymFieldsMark = "_D";
        /// <summary>
        /// Must be assigned before the action starts; Deanonymize loads it and
        /// GetTablesForDeanonymization reads its relationship sentences to find related tables.
        /// </summary>
        public VfkDocument Template;

        /// <summary>
        /// Created from the configured WSDP credentials at the start of each run and disposed in
        /// the run's finally block; DeanonymizeRows uses it for every batch.
        /// </summary>
        private CtiOsProxy ctiOsProxy;
        /// <summary>
        /// Upper bound on ids per service request; ExecuteDeanonymization subtracts its number of
        /// key pairs, so with one pair a batch is sent once it holds 99 distinct keys.
        /// </summary>
        private const int maxDeanonymIdCount = 99;
        /// <summary>
        /// rowCount and errorCount are per table and zeroed by ReportCounts; totalErrorCount spans
        /// the whole run and is compared with MaxErrorCount.
        /// </summary>
        private int rowCount = 0;
        private int errorCount = 0;
        private int totalErrorCount = 0;
        #endregion

        #region Ctors
        public ISKNDeanonymizeAction(string workspacePath, ISKNParameters config) : base(workspacePath, config)
        {
            // The title is also copied to the protocol so its entries carry the action name.
            Title = Properties.Resources.TITLE_ACTION_DEANONYMIZATION;
            Protocol.ActionTitle = Title;
        }
        #endregion

        #region Methods
        protected override void StartInternal()
        {
            // Runs the whole de-anonymization on the calling thread.
            Deanonymize();
        }

        protected async override Task StartInternalAsync()
        {
            // QueuedTask.Run puts the work on ArcGIS Pro's worker thread, where the geodatabase
            // calls made by Deanonymize are allowed.
            await QueuedTask.Run(() =>
            {
                Deanonymize();
            }, TaskCreationOptions.None);
        }

        /// <summary>
        /// Steps run in a fixed order: load template, count rows for progress, remove OPSUB
        /// duplicates by ID, process OPSUB and then each related table, remove OPSUB duplicates by
        /// ID_D, and finally write metadata and dispose the proxy. Every failure is reported to the
        /// protocol and rethrown to the caller.
        /// </summary>
        private void Deanonymize()
        {
            try
            {
                // A template failure is reported and rethrown before the workspace is opened, so
                // no table is touched in that case.
                Report(Properties.Resources.STATUS_LOADING_TEMPLATE, ProtocolItemSeverity.Information);
                Template.Load();
            }
            catch (ISKNException e)
            {
                Report(e.Message, ProtocolItemSeverity.Error, e.InnerException);
                throw;
            }
            catch (Exception e)
            {
                Report(Properties.Resources.ERR_LOAD_TEMPLATE, ProtocolItemSeverity.Error, e);
                throw;
            }

            try
            {
                // StartTime is taken here and later written to the metadata row by InsertMetadata.
                StartTime = DateTime.Now;
                using (ISKNWorkspace workspace = new ISKNWorkspace(WorkspacePath, string.Empty))
                {
                    //Init wsdp proxy.
                    string decryptedPw = StringSecurity.TryDecrypt(Config.DeanonymizeParams.WSDPPassword, Constants.ENCRYPTION_KEY);
                    // The stored password is decrypted with the shared key before the proxy is
                    // built; the proxy lives until the finally block below disposes it.
                    ctiOsProxy = new CtiOsProxy(Config.DeanonymizeParams.WSDPName, decryptedPw,
                        new EndpointAddress(Config.DeanonymizeParams.WSDPServiceUrl));

                    try
                    {
                        CancellationToken ct = Token.Token;
                        Report(string.Format(Properties.Resources.STATUS_DEANONYMIZATION_START,
                            Path.GetFileName(WorkspacePath)), ProtocolItemSeverity.Information);
                        // Cancellation is checked before the first table is opened and again per
                        // table and per row further down.
                        ct.ThrowIfCancellationRequested();
                        List<string> tables = GetTablesForDeanonymization();

                        //Count features for all deanonymization tables.
                        int totalDeanonymCount = 0;
                        // The progress maximum is the sum of row counts over every listed table
                        // that exists. Each processed, skipped or failed row later adds one, and
                        // any shortfall is topped up after the loop.
                        foreach (var tableName in tables)
                        {
                            if (workspace.TableExists(tableName))
                            {
                                using (Table table = workspace.OpenTable(tableName))
                                {
                                    totalDeanonymCount += table.GetCount();
                                }
                            }
                        }
                        Report(new ActionProgress() { MaxValue = totalDeanonymCount });

                        //Delete duplicite rows in OPSUB table.
                        DeleteIdentical(anonymTable, anonymRelationField, workspace, ct);

                        // OPSUB rows sharing an ID were removed just above, so the left outer join
                        // in DeanonymizeRelatedTable yields one joined row per related row; OPSUB
                        // comes first in the list, so its ID_D values are written before any
                        // related table reads them.
                        foreach (var tableName in tables)
                        {
                            try
                            {
                                // A table named by the template but absent from the workspace is
                                // only warned about and skipped, not counted as an error.
                                if (!workspace.TableExists(tableName))
                                {
                                    Report(string.Format(Properties.Resources.STATUS_IMPORT_TABLE_NOT_FOUND, tableName), ProtocolItemSeverity.Warning);
                                    continue;
                                }
                                ct.ThrowIfCancellationRequested();
                                Report(string.Format(Properties.Resources.STATUS_DEANONYMIZATION_TABLE, tableName), ProtocolItemSeverity.Information);

                                // Each table is edited in its own ApplyEdits call, so OPSUB is
                                // fully processed before the related tables join against it.
                                workspace.Database.ApplyEdits(() =>
                                {
                                    if (tableName == anonymTable)
                                        ExecuteDeanonymization(workspace, ct, tableName);
                                    else
                                        DeanonymizeRelatedTable(workspace, ct, tableName);

                                    Report(Properties.Resources.STATUS_SAVING, ProtocolItemSeverity.Information);
                                }, false);

                                // Per-table counts are summarized and reset only after a table
                                // succeeds; when it fails, the catch below runs instead and the
                                // counts carry over to the next table.
                                ReportCounts(tableName);
                            }
                            catch (OperationCanceledException)
                            {
                                throw;
                            }
                            catch (Exception e)
                            {
                                // Worked example with MaxErrorCount 3: an inner method that raises
                                // the count to 3 throws the max-error exception; here the count
                                // becomes 4, which is above 3, so it is put back to 3 and the
                                // exception is rethrown unreported, because it was already
                                // reported once.
                                totalErrorCount++;
                                errorCount++;
                                if (Config.DeanonymizeParams.SkipError)
                                {
                                    // If the error count has already been reported, the exception is directly thrown further.
                                    if (totalErrorCount > Config.DeanonymizeParams.MaxErrorCount)
                                    {
                                        totalErrorCount--;
                                        throw;
                                    }

                                    // Under SkipError the failure is logged and the loop moves to
                                    // the next table until the run-wide count reaches
                                    // MaxErrorCount.
                                    if (e is ISKNException)
                                        Report(e.ToString(), ProtocolItemSeverity.Error, e.InnerException);
                                    else
                                        Report(string.Format(Properties.Resources.ERR_DEANONYMIZE_TABLE, tableName), ProtocolItemSeverity.Error, e);

                                    if (totalErrorCount >= Config.DeanonymizeParams.MaxErrorCount)
                                        throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, Config.DeanonymizeParams.MaxErrorCount.ToString()));
                                }
                                else
                                {
                                    // Without SkipError the first failure ends the run; an
                                    // ISKNException keeps its own message, and anything else is
                                    // wrapped with the table name.
                                    if (e is ISKNException)
                                        throw;

                                    throw new ISKNException(string.Format(Properties.Resources.ERR_DEANONYMIZE_TABLE, tableName), e);
                                }
                            }
                        }

                        // Builds "ID_D", so OPSUB rows that resolved to the same de-anonymized id
                        // are reduced to one after the service has filled them.
                        string primaryKey = string.Format("{0}{1}", anonymRelationField, deanonymFieldsMark);
                        DeleteIdentical(anonymTable, primaryKey, workspace, ct);
                        // Rows that never reported progress, such as those of tables that were
                        // skipped or abandoned, are added in one step so the bar ends at its
                        // maximum.
                        if (ProgressMaxValue > ProgressValue)
                        {
                            if (ProgressValue != ProgressMaxValue)
                                Report(new ActionProgress() { Value = ProgressMaxValue - ProgressValue });
                        }
                    }
                    catch (Exception)
                    {
                        // Status is set before the finally block runs, so the metadata row is
                        // written as failed and the protocol total is taken from this run's
                        // counter.
                        Status = ActionStatus.Failed;
                        throw;
                    }
                    finally
                    {
                        // Metadata is written in its own ApplyEdits call on both success and
                        // failure; its own errors follow the same SkipError and MaxErrorCount
                        // rules as table errors.
                        workspace.Database.ApplyEdits(() =>
                        {
                            try
                            {
                                InsertMetadata(workspace, IsFailed);
                                Report(Properties.Resources.STATUS_SAVING, ProtocolItemSeverity.Information);
                            }
                            catch (Exception e)
                            {
                                totalErrorCount++;
                                errorCount++;
                                if (Config.DeanonymizeParams.SkipError)
                                {
                                    Report(e.ToString(), ProtocolItemSeverity.Error, e.InnerException);
                                    if (totalErrorCount >= Config.DeanonymizeParams.MaxErrorCount)
                                        throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, Config.DeanonymizeParams.MaxErrorCount.ToString()));
                                }
                                else
                                    throw;
                            }
                            finally
                            {
                                // On a failed run the protocol's total error count is overwritten
                                // with this action's run-wide counter.
                                if (Status == ActionStatus.Failed)
                                    Protocol.TotalErrorCount = totalErrorCount;
                            }
                        }, false);
                        // The proxy is released after the metadata step; the next run creates a
                        // new one.
                        ctiOsProxy.Dispose();
                    }
                    // Reached only when no exception escaped, so this summary appears only for
                    // runs that finished.
                    Report(string.Format(Properties.Resources.STATUS_DEANONYMIZATION_DONE_TOTAL_COUNT,
                        Path.GetFileName(WorkspacePath), Protocol.TotalUpdatedCount, Protocol.TotalErrorCount), ProtocolItemSeverity.Information);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is reported as an error entry and rethrown so the caller sees the
                // run as cancelled.
                Report(Properties.Resources.MSG_CANCEL, ProtocolItemSeverity.Error);
                throw;
            }
            catch (ISKNException e)
            {
                Report(e.Message, ProtocolItemSeverity.Error, e.InnerException);
                throw;
            }
            catch (Exception e)
            {
                Report(Properties.Resources.ERR_DEANONYMIZATION, ProtocolItemSeverity.Error, e);
                throw;
            }
            finally
            {
                // A fresh token source replaces the used one, so a later run does not start with a
                // token that is already cancelled.
                Token = new CancellationTokenSource();
            }
        }

        /// <summary>
        /// Fills the _D columns of a table related to OPSUB. For each key pair it runs a join query
        /// and a plain scan of the table, both ordered by object id, and walks them in step. It
        /// writes the joined OPSUB.ID_D into the matching _D column of each row.
        /// </summary>
        private void DeanonymizeRelatedTable(ISKNWorkspace workspace, CancellationToken ct, string tableName)
        {
            using (Table table = workspace.OpenTable(tableName))
            {
                using (var rowBuffer = table.CreateRowBuffer())
                {
                    // Keys are indexes of base fields (for example the field linking to OPSUB) and
                    // values are the indexes of their _D fields; fieldNames is not used in this
                    // method.
                    var fieldIndexPairs = GetFieldsPairsForDeanonymization(tableName, table, rowBuffer, out List<string> fieldNames);
                    var esriFields = rowBuffer.GetFields();
                    // One query per pair, in the same enumeration order as fieldIndexPairs, so
                    // queryDefs[i] belongs to the i-th pair.
                    var queryDefs = GetQueryDefForJoin(workspace, fieldIndexPairs, esriFields, table);
                    // Pass i joins on the i-th base field and writes into the i-th _D column; a
                    // table with two pairs is therefore scanned twice.
                    for (int i = 0; i < fieldIndexPairs.Count; i++)
                    {
                        using (var cursor = workspace.Database.Evaluate(queryDefs[i], true))
                        {
                            // Names of every _D column of the table, in pair order, so
                            // ElementAt(i) is the column for pass i.
                            List<string> columnsToUpdate = new List<string>();
                            foreach (var item in fieldIndexPairs)
                            {
                                columnsToUpdate.Add(esriFields.ElementAt(item.Value).Name);
                            }
                            string objectID = table.GetDefinition().GetObjectIDField();
                            // The join result names columns as table.field, while the plain cursor
                            // uses bare names, hence two forms of the object id field.
                            string objectIDQuote = string.Format("{0}.{1}", table.GetName(), table.GetDefinition().GetObjectIDField());
                            QueryFilter filter = new QueryFilter()
                            {
                                PostfixClause = string.Format("ORDER BY {0}", objectID)
                            };
                            // A non-recycling cursor, so each row object it returns can be edited
                            // and stored on its own.
                            using (var cursorOrdered = table.Search(filter, false))
                            {
                                // The ID_D column of the prefixed OPSUB table, as it appears in
                                // the join's SubFields.
                                string columnName = string.Format("{0}.{1}", workspace.TableNamePrefix + anonymTable, "ID_D");
                                while (cursor.MoveNext())
                                {
                                    try
                                    {
                                        // Advances in step with the join cursor; both are ordered
                                        // by object id, so the i-th row of each should be the same
                                        // record.
                                        cursorOrdered.MoveNext();

                                        using (Row row = cursor.Current)
                                        using (Row rowOrdered = cursorOrdered.Current)
                                        {
                                            ct.ThrowIfCancellationRequested();
                                            // Equal object ids confirm that both cursors stand on
                                            // the same record before any value is written.
                                            if (row[objectIDQuote].Equals(rowOrdered[objectID]))
                                            {
                                                // If the config value to skip rows already deanonymized is true, end current iteration if these rows are deanonymized.
                                                if (Config.DeanonymizeParams.SkipDeanonymRows)
                                                {
                                                    // nullCount here counts _D columns that already hold
                                                    // a value; when all are filled the row is skipped
                                                    // and still advances progress by one.
                                                    int nullCount = 0;
                                                    foreach (var column in columnsToUpdate)
                                                    {
                                                        if (rowOrdered[column] != null)
                                                            nullCount++;
                                                    }
                                                    if (nullCount == columnsToUpdate.Count)
                                                    {
                                                        Report(new ActionProgress()
                                                        {
                                                            Value = 1
                                                        });
                                                        continue;
                                                    }
                                                }

                                                // Null when the left outer join found no OPSUB row
                                                // for the key, or when that row has no ID_D yet.
                                                var value = row[columnName];
                                                if (value != null)
                                                {
                                                    // With several _D columns the row is counted only on
                                                    // the pass that first writes into it. With two
                                                    // columns, pass 0 finds both empty, writes column 0
                                                    // and counts the row; pass 1 sees column 0 filled,
                                                    // writes column 1 and does not count it again.
                                                    if (columnsToUpdate.Count > 1)
                                                    {
                                                        int nullCount = 0;
                                                        foreach (var columnToUpdate in columnsToUpdate)
                                                        {
                                                            if (rowOrdered[columnToUpdate] != null)
                                                                nullCount++;
                                                        }

                                                        rowOrdered[columnsToUpdate.ElementAt(i)] = value;
                                                        rowOrdered.Store();
                                                        if (nullCount == 0)
                                                        {
                                                            rowCount++;
                                                            Report(new ActionProgress()
                                                            {
                                                                Value = 1
                                                            });
                                                        }
                                                    }
                                                    else
                                                    {
                                                        rowOrdered[columnsToUpdate.ElementAt(0)] = value;
                                                        rowOrdered.Store();
                                                        rowCount++;
                                                        Report(new ActionProgress()
                                                        {
                                                            Value = 1
                                                        });
                                                    }
                                                }
                                                else
                                                {
                                                    //Report missing key that is not null in OPSUB table.
                                                    var fieldByDeanonymField = esriFields.ElementAt(fieldIndexPairs.ElementAt(i).Key);
                                                    // A warning is raised only when the base field holds
                                                    // a key that OPSUB could not supply; rows with an
                                                    // empty link only advance progress.
                                                    var deanonymizedValue = rowOrdered[fieldByDeanonymField.Name];
                                                    if (deanonymizedValue != null)
                                                        Report(string.Format(Properties.Resources.STATUS_DEANONYMIZATION_KEY_NOT_FOUND, deanonymizedValue, rowOrdered.GetObjectID(), tableName), ProtocolItemSeverity.Warning);

                                                    Report(new ActionProgress()
                                                    {
                                                        Value = 1
                                                    });
                                                }
                                            }
                                            else
                                            {
                                                // A mismatch means the two cursors are out of step;
                                                // the table is left at this point and no later pass
                                                // runs, and the remaining rows do not advance
                                                // progress.
                                                Report(string.Format(Properties.Resources.ERR_DEANONYM_ROWS_DIFFER, tableName, anonymTable), ProtocolItemSeverity.Error);
                                                return;
                                            }
                                        }
                                    }
                                    catch (OperationCanceledException)
                                    {
                                        throw;
                                    }
                                    catch (Exception e)
                                    {
                                        // Row errors follow the run-wide policy: logged and
                                        // counted under SkipError until MaxErrorCount, otherwise
                                        // raised at once and ending the table and the run.
                                        totalErrorCount++;
                                        errorCount++;
                                        if (Config.DeanonymizeParams.SkipError)
                                        {
                                            if (e is ISKNException)
                                                Report(e.ToString(), ProtocolItemSeverity.Error, e.InnerException);
                                            else
                                                Report(string.Format(Properties.Resources.ERR_DEANONYMIZE_TABLE, tableName), ProtocolItemSeverity.Error, e);

                                            if (totalErrorCount >= Config.DeanonymizeParams.MaxErrorCount)
                                                throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, Config.DeanonymizeParams.MaxErrorCount.ToString()));
                                        }
                                        else
                                        {
                                            if (e is ISKNException)
                                                throw;

                                            throw new ISKNException(string.Format(Properties.Resources.ERR_DEANONYMIZE_TABLE, tableName), e);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the definition list of related table with OPSUB id (by field ID) and related table
        /// to join these tables, using LEFT OUTER JOIN.
        /// </summary>
        private List<QueryDef> GetQueryDefForJoin(ISKNWorkspace workspace, Dictionary<int,int> fieldIndexPairs,
            IReadOnlyList<Field> esriFields, Table table)
        {
            List<QueryDef> queryDefs = new List<QueryDef>();
            foreach (var item in fieldIndexPairs)
            {
                // Selects only the related table's object id and OPSUB's ID_D, which are the two
                // values the row loop needs.
                var subFields = string.Format("{0}.{1}, {2}.{3}",
                                           table.GetName(), table.GetDefinition().GetObjectIDField(), workspace.TableNamePrefix + anonymTable, "ID_D");

                // A left outer join keeps related rows that have no OPSUB match, so the joined and
                // plain cursors return the same number of rows.
                var joinTable = string.Format("{0} LEFT OUTER JOIN {1} ON {0}.{2} = {1}.{3}",
                                               table.GetName(), workspace.TableNamePrefix + anonymTable, esriFields.ElementAt(item.Key).Name, anonymRelationField);

                // Same order as the plain cursor's ORDER BY, which the lock-step walk in
                // DeanonymizeRelatedTable depends on.
                var orderedByClause = string.Format("ORDER BY {0}.{1}",
                                               table.GetName(), table.GetDefinition().GetObjectIDField());
                QueryDef queryDef = new QueryDef()
                {
                    SubFields = subFields,
                    Tables = joinTable,
                    PostfixClause = orderedByClause
                };
                queryDefs.Add(queryDef);
            }

            return queryDefs;
        }

        /// <summary>
        /// Fills OPSUB from the web service. Rows are read in one scan, their keys are collected
        /// into batches of distinct ids, and each batch is resolved and written back by
        /// DeanonymizeRows.
        /// </summary>
        private void ExecuteDeanonymization(ISKNWorkspace workspace, CancellationToken ct, string tableName)
        {
            using (Table table = workspace.OpenTable(tableName))
            {
                using (var rowBuffer = table.CreateRowBuffer())
                {
                    var fieldIndexPairs = GetFieldsPairsForDeanonymization(tableName, table, rowBuffer, out List<string> fieldNames);
                    var esriFields = rowBuffer.GetFields();
                    Dictionary<int, int> otherFieldIndexPairs = new Dictionary<int, int>();
                    if (tableName == anonymTable)
                    {
                        // Only the first enumerated pair supplies the key sent to the service; the
                        // remaining pairs go into otherFieldIndexPairs, where
                        // ProcessResolvedPosIds uses them to route extra returned values into _D
                        // columns. A table with no pairs makes First throw, which the per-table
                        // catch in Deanonymize handles.
                        var firstKeyValue = fieldIndexPairs.First();
                        fieldIndexPairs.Remove(firstKeyValue.Key);
                        for (int i = 0; i < fieldIndexPairs.Count; i++)
                        {
                            otherFieldIndexPairs.Add(fieldIndexPairs.ElementAt(i).Key, fieldIndexPairs.ElementAt(i).Value);
                        }
                        fieldIndexPairs.Clear();
                        fieldIndexPairs.Add(firstKeyValue.Key, firstKeyValue.Value);
                    }
                    using (var cursor = table.Search(null, false))
                    {
                        List<AnonymousRow> anonymousRows = new List<AnonymousRow>();
                        List<string> keys = new List<string>();
                        // With a single key pair this is 98, and a batch is sent when keys.Count
                        // exceeds it, that is, at 99 distinct keys.
                        int maxKeyCount = maxDeanonymIdCount - fieldIndexPairs.Count;
                        do
                        {
                            try
                            {
                                ct.ThrowIfCancellationRequested();
                                // At the end of the cursor the last partial batch is sent;
                                // maxKeyCount set to 0 makes the finally block release it, and
                                // break leaves the do-while.
                                if (!cursor.MoveNext())
                                {
                                    maxKeyCount = 0;
                                    if (keys.Count > 0)
                                        DeanonymizeRows(anonymousRows, fieldNames, rowBuffer, tableName, keys);
                                    break;
                                }
                                // If the config value to skip rows already deanonymized is true, end current iteration if these rows are deanonymized.
                                if (Config.DeanonymizeParams.SkipDeanonymRows)
                                {
                                    // The row is skipped when its _D field already has a value; it
                                    // still counts one step of progress.
                                    bool hasNotDeanonymKeys = true;
                                    for (int j = 0; j < fieldIndexPairs.Count; j++)
                                    {
                                        if (cursor.Current.GetOriginalValue(fieldIndexPairs.ElementAt(j).Value) != null)
                                        {
                                            hasNotDeanonymKeys = false;
                                            break;
                                        }
                                    }
                                    if (!hasNotDeanonymKeys)
                                    {
                                        Report(new ActionProgress()
                                        {
                                            Value = 1
                                        });
                                        continue;
                                    }
                                }
                                // Recording the key count first shows below whether this row added
                                // a new distinct key.
                                int keyCount = keys.Count;
                                for (int i = 0; i < fieldIndexPairs.Count; i++)
                                {
                                    var row = cursor.Current;
                                    // The key is read from the base field; each row with a key is
                                    // kept, together with its open row object, until its batch is
                                    // sent.
                                    var key = row.GetOriginalValue(fieldIndexPairs.ElementAt(i).Key);
                                    if (key != null)
                                    {
                                        anonymousRows.Add(new AnonymousRow(key.ToString(), row, fieldIndexPairs.ElementAt(i).Value, otherFieldIndexPairs));
                                        if (!keys.Contains(key.ToString()))
                                            keys.Add(key.ToString());
                                    }
                                }
                                // A row that added no new key, because it has no key or repeats
                                // one, advances progress here.
                                if (keyCount == keys.Count)
                                    Report(new ActionProgress()
                                    {
                                        Value = 1
                                    });
                                // Sends the batch once it exceeds the limit; the finally block
                                // then clears it.
                                if (keys.Count > maxKeyCount)
                                    DeanonymizeRows(anonymousRows, fieldNames, rowBuffer, tableName, keys);
                            }
                            catch (OperationCanceledException)
                            {
                                throw;
                            }
                            catch (Exception e)
                            {
                                // Errors from reading a row or sending a batch share the policy
                                // used in Deanonymize, including the one-step rollback when a
                                // max-error exception is already on its way out.
                                totalErrorCount++;
                                errorCount++;

                                if (Config.DeanonymizeParams.SkipError)
                                {
                                    // If the error count has already been reported, the exception is directly thrown further.
                                    if (totalErrorCount > Config.DeanonymizeParams.MaxErrorCount)
                                    {
                                        totalErrorCount--;
                                        throw;
                                    }

                                    if (e is ISKNException)
                                        Report(e.ToString(), ProtocolItemSeverity.Error, e.InnerException);
                                    else
                                        Report(string.Format(Properties.Resources.ERR_DEANONYMIZE_TABLE, tableName), ProtocolItemSeverity.Error, e);

                                    if (totalErrorCount >= Config.DeanonymizeParams.MaxErrorCount)
                                        throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, Config.DeanonymizeParams.MaxErrorCount.ToString()));
                                }
                                else
                                {
                                    if (e is ISKNException)
                                        throw;

                                    throw new ISKNException(string.Format(Properties.Resources.ERR_DEANONYMIZE_TABLE, tableName), e);
                                }
                            }
                            finally
                            {
                                // Runs on success and on failure, so a failed batch is dropped
                                // along with its row objects and the scan can continue under
                                // SkipError.
                                if (keys.Count > maxKeyCount)
                                {
                                    foreach (var item in anonymousRows)
                                    {
                                        if (item.RowToUpdate != null)
                                            item.RowToUpdate.Dispose();
                                    }
                                    anonymousRows.Clear();
                                    keys.Clear();
                                }
                            }
                        } while (cursor.Current != null);
                    }
                }
            }
        }

        /// <summary>
        /// Sends one batch of distinct keys with the requested field names, writes resolved values
        /// into the collected rows and records an error for each unresolved key.
        /// </summary>
        private void DeanonymizeRows(List<AnonymousRow> anonymousRows, List<string> fieldNames,
            RowBuffer rowBuffer, string tableName, List<string> keys)
        {
            // The asynchronous service call is waited on synchronously, since the whole run
            // already executes on one worker thread.
            CtiOsResults result = ctiOsProxy.ResolveOpSubIds(keys, fieldNames.ToArray(), true).GetAwaiter().GetResult();
            try
            {
                if (!string.IsNullOrEmpty(result.ServiceWarningMessage))
                    Report(result.ServiceWarningMessage, ProtocolItemSeverity.Warning);
                // A single result can hold both resolved and invalid ids, so both branches may run
                // for the same batch.
                if (result.HasResolvedPosIds)
                    ProcessResolvedPosIds(result, rowBuffer, fieldNames, anonymousRows, tableName);
                if (result.HasInvalidPosIds)
                    ProcessInvalidPosIds(result, anonymousRows, tableName);
            }
            finally
            {
                // The result is disposed even when processing throws, for example on reaching
                // MaxErrorCount.
                if (result != null)
                    result.Dispose();
            }
        }

        /// <summary>
        /// Pairs each X_D field with field X and builds the field list asked of the service.
        /// Example with OPSUB fields OBJECTID, ID, ID_D, NAME, NAME_D: pairs are {ID→ID_D,
        /// NAME→NAME_D} by index and fieldNames becomes [ID, NAME]. For any other table fieldNames
        /// becomes just [ID].
        /// </summary>
        private Dictionary<int, int> GetFieldsPairsForDeanonymization(string tableName, Table table, RowBuffer rowBuffer, out List<string> fieldNames)
        {
            Dictionary<int, int> fieldIndexPairs = new Dictionary<int, int>();
            var fields = rowBuffer.GetFields();
            fieldNames = new List<string>();
            foreach (var field in fields)
            {
                fieldNames.Add(field.Name);

                // Replace strips every occurrence of the mark, and Contains matches it anywhere in
                // the name, not only at the end.
                if (field.Name.Contains(deanonymFieldsMark))
                {
                    string toFindFieldName = field.Name.Replace(deanonymFieldsMark, string.Empty);
                    for (int i = 0; i < fields.Count; i++)
                    {
                        if (toFindFieldName == fields.ElementAt(i).Name)
                        {
                            // Dictionary.Add throws when two _D fields would pair with the same
                            // base field.
                            fieldIndexPairs.Add(rowBuffer.FindField(fields.ElementAt(i).Name), rowBuffer.FindField(field.Name));
                            fieldNames.Remove(field.Name);
                        }
                    }
                }
            }
            // OPSUB keeps every non-_D field except the object id as requested service fields, in
            // table order, which is the order the returned values are mapped back in.
            if (tableName == anonymTable)
                fieldNames.Remove(table.GetDefinition().GetObjectIDField());
            else
                fieldNames = new List<string>() { anonymRelationField };

            return fieldIndexPairs;
        }

        /// <summary>
        /// Writes a service value into a row field, converting the text to the field's type; empty
        /// values leave the field unchanged.
        /// </summary>
        private void UpdateValue(string value, Field field, ref Row row, int index)
        {
            if (string.IsNullOrEmpty(value))
                return;
            switch (field.FieldType)
            {
                case FieldType.String:
                    row[index] = value;
                    break;
                case FieldType.Date:
                    // Dates arrive in Czech formatting, so they are parsed with the cs-CZ culture
                    // rather than the machine's culture.
                    row[index] = DateTime.Parse(value, CultureInfo.GetCultureInfo("cs-CZ"));
                    break;
                case FieldType.Integer:
                    // Integers are parsed with the current culture and stored as long; a value
                    // that is not a number throws and is handled by the caller's catch.
                    row[index] = long.Parse(value);
                    break;
                case FieldType.Double:
                    // Doubles use the invariant culture, so a dot is the decimal separator. Field
                    // types not listed in this switch are left untouched.
                    double num = double.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
                    row[index] = num;
                    break;
            }
        }

        /// <summary>
        /// Returns all tables that includes id from deanonymization table (<see cref="anonymTable"/>).
        /// In another words all tables related to anonymization table.
        /// </summary>
        private List<string> GetTablesForDeanonymization()
        {
            // OPSUB is added first so it is processed before every table that joins to it.
            List<string> tables = new List<string>();
            tables.Add(anonymTable);

            foreach (var vfkSentence in Template)
            {
                // Only relationship sentences (block type 'R') are read; a table is added once
                // when either end of the relation is OPSUB linked by its ID field.
                if (vfkSentence.VfkBlockType == 'R')
                {
                    var relationSentence = vfkSentence as VfkRelationshipBlockSentence;
                    if (relationSentence.SourceTableName == anonymTable)
                    {
                        if (relationSentence.SourceIdField == anonymRelationField &&
                            !tables.Contains(relationSentence.DestTableName))
                            tables.Add(relationSentence.DestTableName);
                    }
                    else if (relationSentence.DestTableName == anonymTable)
                    {
                        if (relationSentence.DestIdField == anonymRelationField &&
                            !tables.Contains(relationSentence.SourceTableName))
                            tables.Add(relationSentence.SourceTableName);
                    }
                }
            }

            return tables;
        }

        /// <summary>
        /// Writes service values into the batch's rows. For each resolved key, value 0 goes to the
        /// row's DeanonymFieldIndex, and value i goes to the field named fieldNames[i], or to its
        /// paired _D field when that name has a pair in the row's FieldIndexPairs.
        /// </summary>
        private void ProcessResolvedPosIds(CtiOsResults result, RowBuffer rowBuffer, List<string> fieldNames,
            List<AnonymousRow> anonymousRows,
            string tableName)
        {
            var fields = rowBuffer.GetFields();
            List<Row> rowsToUpdate = new List<Row>();
            foreach (var pair in result.ResolvedPosIds)
            {
                var rows = anonymousRows.Where(x => x.Key == pair.Key).ToList();
                foreach (var anonymousRow in rows)
                {
                    try
                    {
                        // Every AnonymousRow with this key is updated, so OPSUB rows sharing a key
                        // all receive the same values.
                        UpdateValue(pair.Value[0], fields.ElementAt(anonymousRow.DeanonymFieldIndex), ref anonymousRow.RowToUpdate, anonymousRow.DeanonymFieldIndex);
                        if (pair.Value.Length > 1)
                        {
                            for (int i = 1; i < pair.Value.Length; i++)
                            {
                                // Returned values line up with the field names sent in the
                                // request, so index i selects the i-th requested field.
                                int index = rowBuffer.FindField(fieldNames.ElementAt(i));
                                if (anonymousRow.FieldIndexPairs.Keys.Contains(index))
                                {
                                    foreach (var item in anonymousRow.FieldIndexPairs)
                                    {
                                        if (item.Key == index)
                                            UpdateValue(pair.Value[i], fields.ElementAt(item.Value), ref anonymousRow.RowToUpdate, item.Value);
                                    }
                                }
                                else
                                    UpdateValue(pair.Value[i], fields.ElementAt(index), ref anonymousRow.RowToUpdate, index);
                            }
                        }
                        // Each row is stored right after its values are set, so a later failure in
                        // the batch does not undo earlier rows.
                        anonymousRow.RowToUpdate.Store();
                        // rowsToUpdate prevents counting or reporting progress twice for a row
                        // object that appears under more than one key in the batch.
                        if (!rowsToUpdate.Contains(anonymousRow.RowToUpdate))
                            rowCount++;
                    }
                    catch (Exception e)
                    {
                        totalErrorCount++;
                        errorCount++;
                        if (Config.DeanonymizeParams.SkipError)
                        {
                            Report(string.Format(Properties.Resources.ERR_DEANONYMIZE_UPDATE_ROW,
                                     anonymousRow.RowToUpdate.GetObjectID(), tableName), ProtocolItemSeverity.Error, e);

                            if (totalErrorCount >= Config.DeanonymizeParams.MaxErrorCount)
                                throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, Config.DeanonymizeParams.MaxErrorCount.ToString()));
                        }
                        else
                            throw new ISKNException(
                                string.Format(Properties.Resources.ERR_DEANONYMIZE_UPDATE_ROW,
                                     anonymousRow.RowToUpdate.GetObjectID(), tableName),
                                     e);
                    }
                    finally
                    {
                        // Runs even when the update failed, so a failed row still advances the
                        // progress bar once.
                        if (!rowsToUpdate.Contains(anonymousRow.RowToUpdate))
                            Report(new ActionProgress()
                            {
                                Value = 1
                            });
                        rowsToUpdate.Add(anonymousRow.RowToUpdate);
                    }
                }
            }
        }

        /// <summary>
        /// Turns every unresolved key into one error per affected row, with a message chosen by the
        /// service's error state, and applies the SkipError and MaxErrorCount policy.
        /// </summary>
        private void ProcessInvalidPosIds(CtiOsResults result, List<AnonymousRow> anonymousRows, string tableName)
        {
            foreach (var error in result.InvalidPosIds)
            {
                var rows = anonymousRows.Where(x => x.Key == error.Key).ToList();
                foreach (var anonymousRow in rows)
                {
                    totalErrorCount++;
                    errorCount++;
                    var reportMessage = string.Format(Properties.Resources.ERR_DEANONYMIZE_ROW,
                                                 anonymousRow.RowToUpdate.GetObjectID(), tableName);
                    // States outside this list keep the generic row message without a reason
                    // appended.
                    switch (error.Value.State)
                    {
                        case PosIdentsErrors.ApplicationError:
                            reportMessage = string.Format("{0} {1}", reportMessage, Properties.Resources.ERR_DEANONYMIZATION_APPLICATION_ERR);
                            break;
                        case PosIdentsErrors.InvalidPosId:
                            reportMessage = string.Format("{0} {1}", reportMessage, Properties.Resources.ERR_DEANONYMIZATION_INVALID_ID);
                            break;
                        case PosIdentsErrors.TimeoutReached:
                            reportMessage = string.Format("{0} {1}", reportMessage, Properties.Resources.ERR_DEANONYMIZATION_TIMEOUT);
                            break;
                        case PosIdentsErrors.TransportationError:
                            reportMessage = string.Format("{0} {1}", reportMessage, Properties.Resources.ERR_DEANONYMIZATION_SERVICE_ERR);
                            break;
                        case PosIdentsErrors.OpsubNotExist:
                            reportMessage = string.Format("{0} {1}", reportMessage, Properties.Resources.ERR_DEANONYMIZATION_OPSUB_NOT_EXISTS);
                            break;
                        default:
                            break;
                    }

                    // Without SkipError the first invalid id ends the batch and, through the
                    // callers, the run.
                    if (Config.DeanonymizeParams.SkipError)
                    {
                        Report(reportMessage, ProtocolItemSeverity.Error, error.Value.InnerException);
                        if (totalErrorCount >= Config.DeanonymizeParams.MaxErrorCount)
                            throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, Config.DeanonymizeParams.MaxErrorCount.ToString()));
                    }
                    else
                        throw new ISKNException(reportMessage, error.Value.InnerException);

                    // Progress is advanced only for rows whose error did not end the run.
                    Report(new ActionProgress()
                    {
                        Value = 1
                    });
                }
            }
            return;
        }

        /// <summary>
        /// Inserts deanonymization metadata to deanonymized workspace. Some of these metadata include
        /// deanonymization purpose and WSDP user name as well.
        /// </summary>
        private void InsertMetadata(ISKNWorkspace workspace, bool doesFailed)
        {
            // Adds one row to the workspace metadata table describing this run.
            using (Table table = workspace.OpenTable(ISKNWorkspaceMetadata.Name))
            {
                Report(Properties.Resources.STATUS_INSERTING_METADATA, ProtocolItemSeverity.Information);
                using (RowBuffer rowBuffer = table.CreateRowBuffer())
                {
                    using (InsertCursor insert = table.CreateInsertCursor())
                    {
                        var fields = rowBuffer.GetFields();
                        // Fields are matched by name; any metadata field not named here keeps its
                        // default value.
                        for (int i = 0; i < fields.Count; i++)
                        {
                            if (fields.ElementAt(i).Name == ISKNWorkspaceMetadata.ActionTitleField)
                                rowBuffer[i] = ISKNWorkspaceMetadata.ActionTitleDeanonym;
                            else if (fields.ElementAt(i).Name == ISKNWorkspaceMetadata.ActionTimeField)
                                rowBuffer[i] = StartTime;
                            else if (fields.ElementAt(i).Name == ISKNWorkspaceMetadata.ActionStateField)
                                rowBuffer[i] = doesFailed ? ISKNWorkspaceMetadata.Fail : ISKNWorkspaceMetadata.Success;
                            else if (fields.ElementAt(i).Name == ISKNWorkspaceMetadata.DeanonymPurposeField)
                                rowBuffer[i] = Config.DeanonymizeParams.DeanonymPurpose;
                            else if (fields.ElementAt(i).Name == ISKNWorkspaceMetadata.DeanonymUserField)
                                rowBuffer[i] = Config.DeanonymizeParams.WSDPName;
                        }
                        // Flush pushes the buffered insert to the table before the cursor is
                        // disposed.
                        insert.Insert(rowBuffer);
                        insert.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes duplicity rows in special columns.
        /// </summary>
        /// <param name="tableName">table name to delete duplicite rows</param>
        /// <param name="primaryKey">field name to search duplicity rows</param>
        /// <param name="workspace">workspace where table is placed</param>
        /// <param name="ct">cancellation token</param>
        private void DeleteIdentical(string tableName, string primaryKey, ISKNWorkspace workspace, CancellationToken ct)
        {
            // Sorts the table by the given field and deletes each row whose value equals that of
            // the preceding kept row. Sorted keys 5, 5, 5, 7 delete the second and third rows with
            // 5 and keep the first.
            using (Table table = workspace.OpenTable(tableName))
            {
                using (RowBuffer rowBuffer = table.CreateRowBuffer())
                {
                    var fields = rowBuffer.GetFields();
                    List<SortDescription> listSortDescriptions = new List<SortDescription>();
                    // The field must exist; FindField returns -1 for an unknown name, and
                    // ElementAt(-1) would throw.
                    int primaryKeyIndex = rowBuffer.FindField(primaryKey);
                    listSortDescriptions.Add(new SortDescription(fields.ElementAt(primaryKeyIndex)));
                    TableSortDescription tableSortDescription = new TableSortDescription(listSortDescriptions);
                    Row rowToCheck = null;
                    Row nextRow = null;
                    List<long> deletedOIDs = new List<long>();
                    try
                    {
                        // Sorting places equal values next to each other, so comparing each row
                        // with the last kept one finds every duplicate.
                        using (RowCursor cursor = table.Sort(tableSortDescription))
                        {
                            while (cursor.MoveNext())
                            {
                                ct.ThrowIfCancellationRequested();
                                nextRow = cursor.Current;
                                if (rowToCheck != null)
                                {
                                    var first = nextRow.GetOriginalValue(primaryKeyIndex);
                                    var second = rowToCheck.GetOriginalValue(primaryKeyIndex);
                                    // Rows with a null value are never treated as duplicates, even
                                    // when several are adjacent.
                                    if ((first == null && second != null) || (first != null && second == null))
                                        rowToCheck = nextRow;
                                    else if (first == null && second == null)
                                        rowToCheck = nextRow;
                                    else if (first.Equals(second))
                                        deletedOIDs.Add(nextRow.GetObjectID());
                                    else
                                        rowToCheck = nextRow;
                                }
                                else
                                    rowToCheck = nextRow;
                            }
                        }
                    }
                    finally
                    {
                        // Only the last two row references are disposed here.
                        if (rowToCheck != null)
                            rowToCheck.Dispose();
                        if (nextRow != null)
                            nextRow.Dispose();
                    }
                    // Deletion happens only after the scan has ended, so the sorted cursor is
                    // never read while rows are removed from the table.
                    if (deletedOIDs.Count > 0)
                    {
                        Report(string.Format(Properties.Resources.STATUS_DUPLICITY_CHECK_DELETING, tableName), ProtocolItemSeverity.Information);
                        try
                        {
                            int deleteCount = 0;
                            // deleteCount is filled by DeleteRows and reported, since it can
                            // differ from the number of collected object ids.
                            workspace.DeleteRows(table, deletedOIDs, ct, ref deleteCount);
                            Report(string.Format(Properties.Resources.STATUS_DUPLICITY_CHECK_TABLE_DONE, tableName, deleteCount), ProtocolItemSeverity.Information);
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

        /// <summary>
        /// Reports deanonymized counts of rows and errors (<see cref="rowCount"/> and <see cref="errorCount"/>).
        /// </summary>
        private void ReportCounts(string tableName)
        {
            // Writes a summary item for the table with the rows updated and errors counted since
            // the last reset.
            Report(new ActionProgress()
            {
                ProtocolItem = new SummaryProtocolItem(string.Format(Properties.Resources.STATUS_DEANONYMIZATION_TABLE_DONE, tableName, rowCount, errorCount),
                ProtocolItemSeverity.Information, tableName, 0, rowCount, 0, errorCount)
            });
            // Zeroing here makes both counters per table; totalErrorCount is not touched.
            rowCount = 0;
            errorCount = 0;
        }

        /// <summary>
        /// Inits the WSDP ctiOsProxy and resolves test id, throws if the connection fails.
        /// </summary>
        public void WSDPConnectionTest()
        {
            // Resolves a dummy id with the configured credentials. Only a transport error in the
            // result, or an exception, counts as a failed connection; any other outcome, including
            // the id being rejected as invalid, passes.
            try
            {
                string decryptedPw = StringSecurity.TryDecrypt(Config.DeanonymizeParams.WSDPPassword, Constants.ENCRYPTION_KEY);
                using (var proxy = new CtiOsProxy(Config.DeanonymizeParams.WSDPName, decryptedPw, new EndpointAddress(Config.DeanonymizeParams.WSDPServiceUrl)))
                {
                    // The service call is waited on synchronously; the asynchronous variant below
                    // awaits it instead.
                    var result = proxy.ResolveOpSubIds(new List<string>() { "test" }, new string[] { anonymRelationField }, true).GetAwaiter().GetResult();
                    try
                    {
                        if (result.HasInvalidPosIds)
                        {
                            foreach (var error in result.InvalidPosIds)
                            {
                                // Only a transport failure for an id signals a failed connection;
                                // other error states are expected for a dummy id.
                                if (error.Value.State == PosIdentsErrors.TransportationError)
                                    throw new ISKNException(Properties.Resources.ERR_DEANONYMIZATION_CONNECTION_FAILED, error.Value.InnerException);
                            }
                        }
                    }
                    finally
                    {
                        if (result != null)
                            result.Dispose();
                    }
                }
            }
            catch (ISKNException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new ISKNException(Properties.Resources.ERR_DEANONYMIZATION_CONNECTION_FAILED, e);
            }
        }

        /// <summary>
        /// Inits the WSDP ctiOsProxy and resolves test id asynchronously, throws if the connection fails.
        /// </summary>
        public async Task WSDPConnectionTestAsync()
        {
            // Same check as WSDPConnectionTest, but the service call is awaited instead of
            // blocking the caller.
            try
            {
                string decryptedPw = StringSecurity.TryDecrypt(Config.DeanonymizeParams.WSDPPassword, Constants.ENCRYPTION_KEY);
                using (var test = new CtiOsProxy(Config.DeanonymizeParams.WSDPName, decryptedPw, new EndpointAddress(Config.DeanonymizeParams.WSDPServiceUrl)))
                {
                    // The using block disposes the result even when the transport check throws.
                    using (var results = await test.ResolveOpSubIds(new List<string>() { "test" }, new string[] { anonymRelationField }, true))
                    {
                        if (results.HasInvalidPosIds)
                        {
                            foreach (var error in results.InvalidPosIds)
                            {
                                if (error.Value.State == PosIdentsErrors.TransportationError)
                                    throw new ISKNException(Properties.Resources.ERR_DEANONYMIZATION_CONNECTION_FAILED, error.Value.InnerException);
                            }
                        }
                    }
                }
            }
            catch (ISKNException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new ISKNException(Properties.Resources.ERR_DEANONYMIZATION_CONNECTION_FAILED, e);
            }
        }
        #endregion
    }
}
