/*
 * Merges table data from several file geodatabases into the workspace's tables, with a loaded
 * template choosing which tables take part. StartInternalAsync first loads Template. It then opens
 * the workspace and handles each template sentence of block type 'B': it appends the same-named
 * table from every path in FGDBPaths into the workspace table and reports that table's row count.
 * Status, progress and errors go through the inherited Report calls and Protocol. Every failure is
 * reported and rethrown, and the cancellation token is renewed when the run ends.
 */
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Properties;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Vfk;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.Geodatabase;
using RALRARIX.Pro.Components.Protocols;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RALRARIX.ISKN.ImportAddIn.Actions
    {
    public class ISKNMergeDataAction : ISKNAction
        {
        /// <summary>
        /// Must be assigned before the action starts. Its 'B' sentences name the tables to merge,
        /// and the same name serves as both source and target table name.
        /// </summary>
        public VfkDocument Template;
        /// <summary>
        /// Each folder is joined with a table name to form a source path and appended in list
        /// order. An empty list leaves the tables unchanged but still reports their counts.
        /// </summary>
        public List<string> FGDBPaths;

        public ISKNMergeDataAction(string workspacePath, ISKNParameters config) : base(workspacePath, config)
            {
            this.Title = Resources.TITLE_ACTION_MERGE_DATA;
            // Copies the title into the protocol so its entries carry this action's title.
            this.Protocol.ActionTitle= this.Title ;
            }

        protected override async Task StartInternalAsync()
            {
            // Runs on the ArcGIS Pro queued thread, where geodatabase access has to happen.
            await QueuedTask.Run(async () =>
            {
                try
                    {
                    this.Report(Resources.STATUS_LOADING_TEMPLATE);
                    Template.Load();
                    }
                catch (ISKNException ex)
                    {
                    // Load errors of the add-in's own exception type are reported with their own
                    // message, and any other error gets the generic load-template message. Both
                    // rethrow, so the merge never starts after a failed load.
                    this.Report(ex.Message, ProtocolItemSeverity.Error, ex.InnerException);
                    throw;
                    }
                catch (Exception ex)
                    {
                    this.Report(Resources.ERR_LOAD_TEMPLATE, ProtocolItemSeverity.Error, ex);
                    throw;
                    }

                try
                    {
                    using (var workspace = new ISKNWorkspaceGP(WorkspacePath, string.Empty))
                        {
                        this.Report(Resources.STATUS_MERGING);

                        var t = Token.Token;
                        t.ThrowIfCancellationRequested();

                        // The template is walked twice: first to count 'B' sentences for the
                        // progress maximum, then to merge. With three 'B' and two other sentences,
                        // MaxValue is 3 and three steps of 1 follow.
                        var total = 0;
                        foreach (var sentence in Template)
                            {
                            if (sentence.VfkBlockType == 'B')
                                total += 1;
                            }
                        this.Report(new ActionProgress { MaxValue = total });

                        foreach (var sentence in Template)
                            {
                            t.ThrowIfCancellationRequested();
                            if (sentence.VfkBlockType == 'B')
                                {
                                this.Report(string.Format(Resources.STATUS_MERGING_TABLE, sentence.Name));
                                using (Table esriTable = workspace.OpenTable(sentence.Name))
                                    {
                                    // The table's own path is the append target for every source
                                    // folder.
                                    var outputPath = esriTable.GetPath().OriginalString;
                                    foreach (string path in FGDBPaths)
                                        {
                                        await workspace.AppendData(System.IO.Path.Combine(path, sentence.Name), outputPath);
                                        }

                                    // Counts the whole target table after all appends, so rows
                                    // that were there before the merge are included.
                                    int outputRows = esriTable.GetCount();

                                    this.Report(new ActionProgress
                                        {
                                        ProtocolItem = new SummaryProtocolItem(
                                        string.Format(Resources.STATUS_MERGING_TABLE_DONE, sentence.Name, outputRows),
                                        ProtocolItemSeverity.Information,
                                        sentence.Name,
                                        outputRows),
                                        });
                                    }
                                this.Report(new ActionProgress { Value = 1 });
                                }
                            }

                        this.Report(string.Format(Resources.STATUS_MERGE_DONE, WorkspacePath, this.Protocol.TotalInsertedCount));
                        }
                    }
                catch (OperationCanceledException)
                    {
                    this.Report(Resources.MSG_CANCEL, ProtocolItemSeverity.Error);
                    throw;
                    }
                catch (ISKNException ex)
                    {
                    this.Report(ex.Message, ProtocolItemSeverity.Error, ex.InnerException);
                    throw;
                    }
                catch (Exception ex)
                    {
                    this.Report(Resources.ERR_MERGE_DATA, ProtocolItemSeverity.Error, ex);
                    throw;
                    }
                finally
                    {
                    // Runs on success, failure and cancellation, replacing the token source so the
                    // next run does not start already cancelled.
                    this.Token = new();
                    }
                }
 );
            }
        }
    }
