/*
 * Deletes every row from the tables and feature classes that a VFK template describes in the
 * workspace at WorkspacePath, leaving the metadata table intact. The template is loaded first, and
 * its failures are reported apart from deletion failures. The blocks are then counted to size the
 * progress bar, and each 'B' block (table) or 'F' block (feature class) is truncated in template
 * order. A progress step and a per-block summary with the deleted row count are reported for each
 * block. On success, failure or cancellation the token source is replaced, so the action can be
 * started again.
 */
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.Protocols;
using System;
using System.Threading;
using System.Threading.Tasks;
using RALRARIX.ISKN.Properties;

namespace RALRARIX.ISKN.ImportAddIn.Actions
{
    /// <summary>
    /// Triede uchovavajuca informacie o akcii "Delete Data" - odstranenie vsetkych dat z aktualnej FGDB.<br>
    /// Class holding information about "Delete Data" action - remove all data from current FGDB.
    /// </summary>
    public class ISKNDeleteDataAction : ISKNAction
    {
        #region Private fields

        /// <summary>
        /// Must be assigned before the action starts: StartInternalAsync calls Load on it and then
        /// iterates it twice, once to count blocks and once to delete.
        /// </summary>
        public VfkDocument Template;
        #endregion

        public ISKNDeleteDataAction(string workspacePath, ISKNParameters config)
            : base(workspacePath, config)
        {
            Title = Resources.TITLE_ACTION_DELETE_DATA;
            // The protocol heading shows the same localized title as the action.
            Protocol.ActionTitle = Title;
        }

        protected override Task StartInternalAsync()
        {
            return QueuedTask.Run(() =>
            {
                try
                {
                    Report(Resources.STATUS_LOADING_TEMPLATE, ProtocolItemSeverity.Information);

                    // A load failure is reported with its own message and rethrown, so the task
                    // faults before any workspace is opened and no data is deleted.
                    Template.Load();
                }
                catch (ISKNException e)
                {
                    Report(e.Message, ProtocolItemSeverity.Error, e.InnerException);
                    throw;
                }
                catch (Exception ex)
                {
                    Report(Resources.ERR_LOAD_TEMPLATE, ProtocolItemSeverity.Error, ex);
                    throw;
                }

                try
                {
                    using (ISKNWorkspace workspace = new ISKNWorkspace(WorkspacePath, string.Empty))
                    {
                        CancellationToken cancellationToken = Token.Token;
                        // Checked once before counting, so a cancel requested before the start
                        // stops the run without touching any table.
                        cancellationToken.ThrowIfCancellationRequested();

                        int totalCount = 0;

                        // The maximum counts every 'B' and 'F' block, the metadata block included,
                        // because the second loop reports one step for each of them; e.g. 3 tables
                        // and 2 feature classes give a maximum of 5.
                        foreach (var t in Template)
                        {
                            if (t.VfkBlockType == 'B')
                                totalCount += 1;
                            else if (t.VfkBlockType == 'F')
                                totalCount += 1;
                        }

                        Report(new ActionProgress(maxValue: totalCount));

                        foreach (var t in Template)
                        {
                            // Checked before each block, so a cancel stops between truncations and
                            // blocks already emptied stay empty.
                            cancellationToken.ThrowIfCancellationRequested();

                            if (t.VfkBlockType == 'B' || t.VfkBlockType == 'F')
                            {
                                // The metadata table is never truncated, but its progress step
                                // below is still reported so the bar reaches the maximum.
                                if (t.Name != ISKNWorkspaceMetadata.Name)
                                {
                                    Report(string.Format(Resources.STATUS_DELETING_DATA, t.Name), ProtocolItemSeverity.Information);

                                    int count;
                                    // Tables and feature classes are emptied through different
                                    // workspace calls; the returned count is the number of removed
                                    // rows shown in the summary.
                                    if (t.VfkBlockType == 'B')
                                        count = workspace.TruncateTable(t.Name);
                                    else
                                        count = workspace.TruncateFc(t.Name);

                                    // Only the deleted figure is filled in; inserted, updated and
                                    // errors are reported as zero for a delete.
                                    Report(new ActionProgress(protocolItem: new SummaryProtocolItem(string.Format(Resources.STATUS_DELETING_DONE, t.Name, count), ProtocolItemSeverity.Information, t.Name, inserted: 0, updated: 0, deleted: count, errors: 0)));
                                }

                                Report(new ActionProgress(value: 1));
                            }
                        }

                        // The total is read from the protocol, which receives each block's summary
                        // item above.
                        Report(string.Format(Resources.STATUS_DELETE_FINISHED, Protocol.TotalDeletedCount), ProtocolItemSeverity.Information);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is logged at error severity and rethrown so the caller sees the
                    // task as cancelled.
                    Report(Resources.MSG_CANCEL, ProtocolItemSeverity.Error);
                    throw;
                }
                catch (ISKNException e)
                {
                    Report(e.Message, ProtocolItemSeverity.Error, e.InnerException);
                    throw;
                }
                catch (Exception ex)
                {
                    Report(Resources.ERR_DELETE_DATA, ProtocolItemSeverity.Error, ex);
                    throw;
                }
                finally
                {
                    // A new source replaces the used one on every exit path, so the next start
                    // does not begin with an already cancelled token.
                    Token = new CancellationTokenSource();
                }
            });
        }
    }
}
