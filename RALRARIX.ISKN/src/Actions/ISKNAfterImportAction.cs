/*
 * Finishes an ISKN import in a FileGDB. It loads the template, reads the header of the first VFK
 * document, then has the workspace create attribute indexes and relationship classes from the
 * template. Template and VfkDocuments must be set before the action starts. Both entry points run
 * the same private method, which reports each failure to the protocol before rethrowing it.
 */
using System;
using ArcGIS.Core.Licensing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Properties;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.Protocols;
using System.Collections.Generic;
using System.Linq;

namespace RALRARIX.ISKN.Actions
{
    /// <summary>
    /// After import (vlastní import) operations.
    /// </summary>
    public class ISKNAfterImportAction : ISKNAction
    {
        /// <summary>
        /// Template document.
        /// </summary>
        public VfkDocument Template;

        /// <summary>
        /// List of vfk documents.
        /// </summary>
        public List<VfkDocument> VfkDocuments;

        /// <summary>
        /// Initializes the new instance of the <see cref="ISKNAfterImportAction"/> class.
        /// </summary>
        /// <param name="workspacePath">Path to the FileGDB</param>
        /// <param name="config">Configuration file</param>
        public ISKNAfterImportAction(string workspacePath, ISKNParameters config)
            : base(workspacePath, config)
        {
            // Protocol.ActionTitle is copied from Title only after Title is assigned, so both hold
            // the same resource text.
            Title = Resources.TITLE_ACTION_AFTER_IMPORT;
            Protocol.ActionTitle = Title;
        }

        #region Background Execution

        /// <inheritdoc />
        protected override void StartInternal()
        {
            AfterImport();
        }

        /// <inheritdoc />
        protected override async System.Threading.Tasks.Task StartInternalAsync()
        {
            // QueuedTask.Run runs the work on ArcGIS Pro's worker thread, which geodatabase calls
            // need; StartInternal calls the same method directly on the calling thread.
            await QueuedTask.Run(() => { AfterImport(); });
        }

        #endregion Background Execution

        #region After Import

        /// <summary>
        /// Used as the IProgress callback, so workspace progress is routed into this action's own
        /// reporting.
        /// </summary>
        private void ReportInfo(ActionProgress value)
        {
            Report(value);
        }

        private void AfterImport()
        {
            // Template loading has its own handlers. An ISKNException is reported with its own
            // message and inner exception, and anything else gets the generic template-load error.
            // Both rethrow, so nothing below runs.
            try
            {
                Report(Resources.STATUS_LOADING_TEMPLATE);
                Template.Load();
            }
            catch (ISKNException ex)
            {
                Report(ex.Message, ProtocolItemSeverity.Error, ex.InnerException);
                throw;
            }
            catch (Exception ex)
            {
                Report(Resources.ERR_LOAD_TEMPLATE, ProtocolItemSeverity.Error, ex);
                throw;
            }

            IProgress<ActionProgress> reportInfo = new Progress<ActionProgress>(ReportInfo);

            try
            {
                using (ISKNWorkspace iskn = new ISKNWorkspace(WorkspacePath, string.Empty))
                {
                    var token = Token.Token;

                    Report(Resources.STATUS_AFTER_IMPORT);
                    {
                        // Only the first document's header is read. An empty list makes ElementAt
                        // throw, which ends in the generic after-import error.
                        VfkDocuments.ElementAt(0).LoadHeader();
                    }

                    token.ThrowIfCancellationRequested();
                    // The last argument is false only at the Basic license level and true at every
                    // other level.
                    iskn.CreateAttributeIndexesAndRelationshipClasses(Template, reportInfo, (LicenseInformation.Level == LicenseLevels.Basic ? false : true));

                    // Reports the shortfall between maximum and current progress. With maximum 100
                    // and value 80 it reports an item carrying 20; when they are equal, nothing is
                    // reported.
                    if (ProgressMaxValue > ProgressValue)
                    {
                        if (ProgressValue != ProgressMaxValue)
                            Report(new ActionProgress(null, (ProgressMaxValue - ProgressValue)));
                    }

                    Report(Resources.STATUS_AFTER_IMPORT_DONE);
                }
            }
            catch (OperationCanceledException)
            {
                Report(Resources.MSG_CANCEL, ProtocolItemSeverity.Error);
                throw;
            }
            catch (ISKNException ex)
            {
                Report(ex.Message, ProtocolItemSeverity.Error, ex.InnerException);
                throw;
            }
            catch (Exception ex)
            {
                Report(Resources.ERR_AFTER_IMPORT, ProtocolItemSeverity.Error, ex);
                throw;
            }
            finally
            {
                // A cancelled CancellationTokenSource stays cancelled, so a fresh one replaces it
                // on every exit and the next run starts uncancelled.
                Token = new System.Threading.CancellationTokenSource();
            }
        }

        #endregion After Import
    }
}
