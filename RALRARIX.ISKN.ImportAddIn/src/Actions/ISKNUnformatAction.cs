/*
 * Deletes from the workspace the tables, feature classes and domains named by a template.
 * StartInternalAsync loads Template, opens the workspace, reads its domains once and then walks
 * the template sentences. Block types 'B' and 'C' name tables, and a 'C' sentence also removes a
 * domain of the same name. Block type 'F' names feature classes. Items that do not exist are
 * skipped without error. Status, progress and errors go through Report, every failure is reported
 * and rethrown, and the cancellation token is renewed at the end.
 */
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Properties;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Vfk;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.Geodatabase;
using RALRARIX.Pro.Components.Protocols;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace RALRARIX.ISKN.ImportAddIn.Actions
    {
    public class ISKNUnformatAction : ISKNAction
        {
        /// <summary>
        /// Must be set before the action starts. Its sentence names are matched exactly against
        /// table, feature class and domain names.
        /// </summary>
        public VfkDocument Template;

        public ISKNUnformatAction(string workspacePath, ISKNParameters config) : base(workspacePath, config)
            {
            this.Title = Resources.TITLE_ACTION_UNFORMATING;
            // Copies the title into the protocol so its entries carry this action's title.
            this.Protocol.ActionTitle = this.Title;
            }

        protected override async Task StartInternalAsync()
            {
            // Runs on the ArcGIS Pro queued thread, where geodatabase access has to happen.
            await QueuedTask.Run(
            () =>
            {
                try
                    {
                    this.Report(Resources.STATUS_LOADING_TEMPLATE);
                    Template.Load();
                    }
                catch (ISKNException ex)
                    {
                    // Load errors of the add-in's own exception type keep their message, and
                    // others get the generic load-template message. Both rethrow, so no deletion
                    // happens after a failed load.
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
                    this.Report(Resources.STATUS_UNFORMATING);

                    using (var workspace = new ISKNWorkspaceGP(WorkspacePath, string.Empty))
                        {
                        var t = Token.Token;
                        t.ThrowIfCancellationRequested();

                        // Counts every 'B', 'C' and 'F' sentence, but progress advances only when
                        // an existing item is deleted. With two 'B', one 'C' and one 'F' where one
                        // 'B' table is missing, MaxValue is 4 and only three steps follow.
                        var total = 0;
                        foreach (var sentence in Template)
                            {
                            if (sentence.VfkBlockType == 'B' || sentence.VfkBlockType == 'C' || sentence.VfkBlockType == 'F')
                                total += 1;
                            }
                        this.Report(new ActionProgress { MaxValue = total});

                        // Read once before the loop, so each lookup below searches this one list
                        // rather than the current state of the workspace.
                        var domains = workspace.Database.GetDomains();

                        foreach (var sentence in Template)
                            {
                            t.ThrowIfCancellationRequested();
                            // Reported for every sentence, including block types that are then
                            // passed over.
                            this.Report(string.Format(Resources.STATUS_DELETING, sentence.Name));
                            if (sentence.VfkBlockType == 'B' || sentence.VfkBlockType == 'C')
                                {
                                // A 'C' sentence has its domain removed before its table, and a
                                // missing domain is simply skipped.
                                if (sentence.VfkBlockType == 'C')
                                    {
                                    // string.Equals here is ordinal and case-sensitive, so names
                                    // must match exactly.
                                    var dom = domains.FirstOrDefault(x => x.GetName().Equals(sentence.Name));
                                    if (dom != null)
                                        workspace.DeleteDomain(domains.FirstOrDefault(x => x.GetName().Equals(sentence.Name)));
                                    }

                                // Existence checks let absent tables and feature classes be passed
                                // over instead of failing the run.
                                if (workspace.TableExists(sentence.Name))
                                    {
                                    using (Table esriTable = workspace.OpenTable(sentence.Name))
                                        {
                                        workspace.Delete(esriTable);
                                        this.Report(new ActionProgress() { Value = 1 });
                                        }
                                    }
                                }
                            else if (sentence.VfkBlockType == 'F')
                                {
                                if (workspace.FeatureClassExists(sentence.Name))
                                    {
                                    using (var featureClass = workspace.OpenFc(sentence.Name))
                                        {
                                        workspace.Delete(featureClass);
                                        this.Report(new ActionProgress() { Value = 1 });
                                        }
                                    }
                                }
                            }
                        this.Report(Resources.STATUS_UNFORMATING_DONE);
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
                    this.Report(Resources.ERR_UNFORMATING, ProtocolItemSeverity.Error, ex);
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
