/*
 * Prepares a FileGDB for an ISKN import. After loading the template, it reads every VFK document's
 * header and splits the documents by whether the header has changes. It rejects any set that
 * contains a changed document. Only when no header has changes does it have the workspace remove
 * the attribute indexes and relationship classes the template describes. Errors are written to the
 * protocol and rethrown, and the cancellation source is renewed on every exit.
 */
using System;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Properties;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.Protocols;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using System.Threading;

namespace RALRARIX.ISKN.Actions
{
    /// <summary>
    /// Before import (předběžný import) operations.
    /// </summary>
    public class ISKNBeforeImportAction : ISKNAction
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
        /// Initializes the new instance of the <see cref="ISKNBeforeImportAction"/> class.
        /// </summary>
        /// <param name="workspacePath">Path to the FileGDB</param>
        /// <param name="config">Configuration file</param>
        public ISKNBeforeImportAction(string workspacePath, ISKNParameters config)
            : base(workspacePath, config)
        {
            Title = Resources.TITLE_ACTION_BEFORE_IMPORT;
            Protocol.ActionTitle = Title;
        }

        #region Background Execution

        /// <inheritdoc />
        protected override void StartInternal()
        {
            BeforeImport();
        }

        /// <inheritdoc />
        protected override async System.Threading.Tasks.Task StartInternalAsync()
        {
            // The work runs on ArcGIS Pro's worker thread here and on the calling thread in
            // StartInternal.
            await QueuedTask.Run(()=>{ BeforeImport(); });
        }
        
        #endregion Background Execution

        #region Before Import

        private void ReportInfo(ActionProgress value)
        {
            Report(value);
        }

        private void BeforeImport()
        {
            // A template load failure is reported and rethrown, so no header is read and the
            // workspace is never opened.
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

                    Report(Resources.STATUS_BEFORE_IMPORT);
                    {
                        // Every header is loaded before the split, because HasChanges comes from
                        // the loaded header.
                        VfkDocuments.ForEach(x => x.LoadHeader());
                        var vfkDocumentToImport = VfkDocuments.Where(x => x.Header.HasChanges).ToList();
                        var vfkDocumentToUpdate = VfkDocuments.Where(x => !x.Header.HasChanges).ToList();

                        // Cancellation is checked after header reading and before any change to
                        // the workspace.
                        token.ThrowIfCancellationRequested();

                        // A mix of changed and unchanged documents gets its own message. Otherwise
                        // any changed document stops the action with the license error, so
                        // execution continues only when no header has changes or the list is
                        // empty.
                        if (vfkDocumentToImport.Count > 0 && vfkDocumentToUpdate.Count > 0)
                            throw new ISKNException(Resources.ERR_VFK_FILE_MIX);

                        if (vfkDocumentToImport.Count > 0)
                        {
                            throw new ISKNException(Resources.ERR_FREE_LICENSE_UPDATE);
                        }
                    }

                    // This is reached only after the checks pass, so indexes and relationship
                    // classes are removed only for a set of unchanged documents.
                    iskn.RemoveAttributeIndexesAndRelationshipClasses(Template, reportInfo);

                    // Reports the gap between maximum and current progress. For example, maximum
                    // 50 and value 45 yields an item carrying 5, and nothing is reported when they
                    // are equal.
                    if (ProgressMaxValue > ProgressValue)
                    {
                        if (ProgressValue != ProgressMaxValue)
                            Report(new ActionProgress(null, (ProgressMaxValue - ProgressValue)));
                    }

                    Report(Resources.STATUS_BEFORE_IMPORT_DONE);
                }
            }
            catch (OperationCanceledException)
            {
                // This handler sits before the generic one, since OperationCanceledException would
                // otherwise be caught as Exception and reported as a before-import failure.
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
                Report(Resources.ERR_BEFORE_IMPORT, ProtocolItemSeverity.Error, ex);
                throw;
            }
            finally
            {
                // A new CancellationTokenSource replaces a possibly cancelled one, so later runs
                // are not cancelled at once.
                Token = new System.Threading.CancellationTokenSource();
            }
        }

        #endregion Before Import
    }
}
