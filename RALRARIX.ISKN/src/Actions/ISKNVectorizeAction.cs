using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Geodatabase.Tables;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Vectorization;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.Protocols;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RALRARIX.ISKN.Actions
{
    /// <summary>
    /// Column positions for a table's system fields; -1 marks a field that was not found.
    /// PksIndexes holds one position per primary-key column.
    /// </summary>
    public struct TableIndexes
    {
        public int DataStateIndex;
        public int ContextFlagIndex;
        public List<int> PksIndexes;
        public int DateCreationIndex;
        public int DateExtinctionIndex;

        public TableIndexes(int dataStateIndex, int contextFlagIndex,
            int dateCreationIndex, int dateExtinctionIndex, 
            List<int> pksIndexes)
        {
            this.DataStateIndex = dataStateIndex;
            this.ContextFlagIndex = contextFlagIndex;
            this.DateCreationIndex = dateCreationIndex;
            this.DateExtinctionIndex = dateExtinctionIndex;
            this.PksIndexes = pksIndexes;
        }

        /// <summary>
        /// Puts every index back to -1 and gives a fresh empty key list, so a reused struct carries
        /// no positions from the previous table.
        /// </summary>
        public void Reset()
        {
            DataStateIndex = -1;
            ContextFlagIndex = -1;
            DateCreationIndex = -1;
            DateExtinctionIndex = -1;
            PksIndexes = new List<int>();
        }
    }
    /// <summary>
    /// Vectorizes the configured feature classes one by one, counting rows, errors and deletions
    /// per layer and writing a metadata row with the outcome at the end.
    /// </summary>
    public class ISKNVectorizeAction : ISKNAction
    {
        /// <summary>
        /// Per-layer counters are zeroed by ReportCounts after each summary; totalErrorCount runs
        /// across the whole action and is handed to each vectorization so the error limit spans all
        /// layers.
        /// </summary>
        int rowCount = 0;
        int errorCount = 0;
        int totalErrorCount = 0;
        int deleteCount = 0;

        public ISKNVectorizeAction(string workspacePath, Parameters.ISKNParameters config) : base(workspacePath, config)
        {
            Title = Properties.Resources.TITLE_ACTION_VECTORIZATION;
            Protocol.ActionTitle = Title;
        }
        /// <summary>
        /// Override StartInternal method. This is the logic when actoin is running.
        /// </summary>
        protected override void StartInternal()
        {
            Vectorize();
        }
        /// <summary>
        /// Asynchronously override StartInternal method. This is the logic when actoin is running.
        /// </summary>
        /// <returns></returns>
        protected override async Task StartInternalAsync()
        {
            // Geodatabase calls must run on the ArcGIS Pro main CIM thread, hence QueuedTask.
            await QueuedTask.Run(() =>
            {
                Vectorize();
            });
        }
        /// <summary>
        /// Main logic of vectorization. 
        /// Vectorize ISKN workspace is created. 
        /// The progress bar has values total number of FC and the done value is size of how many FC are already vectorized.
        /// ALso status and errors are reported to the logs.
        /// This is again wrapped in ApplyEdits in case someting would go wrong and it would be needed to do the roll back.
        /// </summary>
        private void Vectorize()
        {
            try
            {
                // Taken once before any work, so the metadata row records when the run started,
                // not when it finished.
                StartTime = DateTime.Now;
                using (ISKNWorkspace workspace = new ISKNWorkspace(WorkspacePath, string.Empty))
                {
                    var ct = Token.Token;

                    Report(string.Format(Properties.Resources.STATUS_VECTORIZATION_START, Path.GetFileName(WorkspacePath)));

                    ct.ThrowIfCancellationRequested();

                    // Progress maximum is the number of configured feature classes, including
                    // skipped or missing ones; the finally below advances by one for each of them.
                    Report(new ActionProgress(null, null, Config.VectorizeParams.FcForVectorization.Count()));
                    try
                    {
                        foreach (var fc in Config.VectorizeParams.FcForVectorization)
                        {
                            try
                            {
                                if (fc.DoVectorize)
                                {
                                    if (workspace.FeatureClassExists(fc.Name))
                                    {
                                        var featureClass = VectorizationConfiguration.GetFcByName(fc.Name);

                                        ct.ThrowIfCancellationRequested();
                                            // Each feature class is edited in its own ApplyEdits,
                                            // so a failure rolls back that layer's edits while
                                            // earlier layers stay as they are.
                                            workspace.Database.ApplyEdits(() =>
                                        {
                                            ExecuteVectorization(workspace, featureClass, fc, ct);

                                            Report(Properties.Resources.STATUS_SAVING);
                                        }, false);
                                        ReportCounts(fc.Name);
                                    }
                                    else
                                    {
                                        Report(string.Format(Properties.Resources.STATUS_VECTORIZATION_FC_NOT_FOUND, fc.Name), ProtocolItemSeverity.Warning);
                                    }
                                }
                                else
                                {
                                    Report(string.Format(Properties.Resources.STATUS_VECTORIZATION_SKIP, fc.Name), ProtocolItemSeverity.Information);
                                }
                            }
                            catch (OperationCanceledException)
                            {
                                // Cancellation bypasses the error counting and is never treated as
                                // a skippable error.
                                throw;
                            }
                            catch (Exception e)
                            {
                                // Both the run total and the per-layer count go up, so the failure
                                // appears in this layer's summary as well as the total.
                                totalErrorCount++;
                                errorCount++;

                                if (Config.VectorizeParams.SkipError)
                                {
                                    // Over the limit: the increment is undone before rethrowing,
                                    // so the reported total stays at the limit. With a limit of 3
                                    // and a total that reaches 4, 3 is kept.
                                    if (totalErrorCount > Config.VectorizeParams.MaxErrorCount)
                                    {
                                        totalErrorCount--;
                                        throw;
                                    }

                                    if (e is ISKNException)
                                        Report(e.ToString(), ProtocolItemSeverity.Error, e.InnerException);
                                    else
                                        Report(string.Format(Properties.Resources.ERR_VECTORIZE_FC, fc.Name), ProtocolItemSeverity.Error, e);

                                    // Reaching the limit exactly also stops the run, after this
                                    // error has been reported. With a limit of 3, the third error
                                    // is logged and then the run aborts.
                                    if (totalErrorCount >= Config.VectorizeParams.MaxErrorCount)
                                        throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, Config.VectorizeParams.MaxErrorCount.ToString()));
                                }
                                else
                                {
                                    // Without SkipError the first failure ends the run; a non-ISKN
                                    // exception is wrapped so the layer name reaches the outer
                                    // handler.
                                    if (e is ISKNException)
                                        throw;

                                    throw new ISKNException(string.Format(Properties.Resources.ERR_VECTORIZE_FC, fc.Name), e);
                                }
                            }
                            finally
                            {
                                // In finally, so skipped, missing and failed layers all still
                                // advance the progress bar by one.
                                Report(new ActionProgress(null, 1));
                            }
                        }
                    }
                    catch(Exception)
                    {
                        // Lets IsFailed, read in the finally below, mark the metadata row as
                        // failed before the exception travels on.
                        Status = ActionStatus.Failed;//for metadata insertion in finally
                        throw;//rollback all changes
                    }
                    finally
                    {
                        // Metadata is written in a separate ApplyEdits, so the outcome is recorded
                        // even when a layer's edits were rolled back.
                        workspace.Database.ApplyEdits(() =>
                        {
                            try
                            {
                                InsertMetadata(workspace, IsFailed);

                                Report(Properties.Resources.STATUS_SAVING);
                            }
                            catch (Exception e)
                            {
                                totalErrorCount++;
                                errorCount++;

                                if (Config.VectorizeParams.SkipError)
                                {
                                    Report(e.ToString(), ProtocolItemSeverity.Error, e.InnerException);

                                    if (totalErrorCount >= Config.VectorizeParams.MaxErrorCount)
                                        throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, Config.VectorizeParams.MaxErrorCount.ToString()));
                                }
                                else
                                {
                                    throw;
                                }
                            }
                            finally
                            {
                                // On failure the protocol total is overwritten with this action's
                                // count, and deletions from the layer that failed are taken off
                                // the reported deleted total.
                                if (Status == ActionStatus.Failed)
                                {
                                    Protocol.TotalErrorCount = totalErrorCount;
                                    Protocol.TotalDeletedCount = Protocol.TotalDeletedCount - deleteCount;
                                }
                            }
                        }, false);
                    }
                    //set progress to finish
                    if (ProgressMaxValue > ProgressValue)
                    {
                        if (ProgressValue != ProgressMaxValue)
                            Report(new ActionProgress(null, ProgressMaxValue - ProgressValue));
                    }

                    //create report title
                    Report(string.Format(Properties.Resources.STATUS_VECTORIZATION_DONE_TOTAL_COUNT, Path.GetFileName(WorkspacePath), Protocol.TotalInsertedCount, Protocol.TotalErrorCount));
                }

            }
            catch (OperationCanceledException)
            {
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
                Report(Properties.Resources.ERR_VECTORIZATION, ProtocolItemSeverity.Error, e);
                throw;
            }
            finally
            {
                // A fresh source replaces the used one, so a cancellation from this run does not
                // cancel the next one.
                Token = new CancellationTokenSource();
            }
        }

        /// <summary>
        /// Call particular vectorization based on featureClass type (point/line/polygon).
        /// If truncate before is set to true current data in table is removed before vectorization
        /// Also if vectorizeRequired is set to true and fc is of type polygon the line fc that this polygon FC builds on is vectorized.
        /// This has to be done so polygons are created exactly.
        /// When done a status and counts are set to protocol.
        /// </summary>
        /// <param name="workspace">ISKN Workspace object (File gdb)</param>
        /// <param name="fc">Feature Class</param>
        /// <param name="fcParams">Object holding FC parameters like truncate befor flag or filter parameters</param>
        /// <param name="ct">Cancellation token for termination.</param>
        private void ExecuteVectorization(ISKNWorkspace workspace, ISKNFeatureClass fc,
            FeatureClassVectorizeParameters fcParams, CancellationToken ct)
        {
            if (Config.VectorizeParams.TruncateBefore)
            {
                Report(string.Format(Properties.Resources.STATUS_VECTORIZATION_DELETE, fc.Name));

                // Truncation happens inside the caller's ApplyEdits, so a later failure in this
                // layer also undoes the deletion.
                deleteCount = workspace.TruncateFc(fc.Name);
                
                Report(new ActionProgress(new SummaryProtocolItem(string.Format(Properties.Resources.STATUS_VECTORIZATION_DELETE_DONE,
                    fc.Name, deleteCount
                    ), ProtocolItemSeverity.Information, fc.Name, 0, 0, deleteCount, 0)));
            }
            Report(string.Format(Properties.Resources.STATUS_VECTORIZATION_FC, fc.Name));

            Vectorization.Vectorization vectorization = null;
            try
            {
                if (fc is ISKNPointFeatureClass)
                {
                    // Each vectorization receives the current error total and continues counting
                    // from it toward the shared limit.
                    vectorization = new PointVectorization(workspace, fcParams, ct, Config.VectorizeParams, totalErrorCount);
                }
                else if (fc is ISKNLineFeatureClass)
                {
                    vectorization = new LineVectorization(workspace, fcParams, ct, Config.VectorizeParams, totalErrorCount, null);
                }
                else if (fc is ISKNPolygonFeatureClass)
                {
                    // Boundary lines are built first because polygons are made from the related
                    // line feature class.
                    if (Config.VectorizeParams.VectorizeRequiredFc)
                        VectorizeRequiredLineFc(workspace, fcParams, ct, fc);
                    vectorization = new PolygonVectorization(workspace, fcParams, ct, Config.VectorizeParams, totalErrorCount);
                }
                // If fc matched none of the three types, vectorization is still null and this line
                // throws.
                vectorization.OnReport += ReportStatus;
                vectorization.Vectorize(fc);
            }
            finally
            {
                // Copied back even when vectorization throws, so the summary and the error limit
                // include the partial counts.
                if (vectorization != null)
                {
                    rowCount = vectorization.RowCount;
                    errorCount = vectorization.ErrorCount;
                    totalErrorCount = vectorization.TotalErrorCount;
                }
            }
        }

        /// <summary>
        /// If setting is set to true, all features from line FC are vectorized so that no line fc vectorization is needed.
        /// It is checked if extent is set or filter is defined for polygon FC. In that case if there is same filter for line fc or no filter at all
        /// there is no need to vectorize line fc as well because it will be done in polygon vectorization.
        /// </summary>
        /// <param name="workspace">ISKN Workspace object (File gdb)</param>
        /// <param name="fcParams">Object holding FC parameters like truncate befor flag or filter parameters</param>
        /// <param name="ct">Cancellation token for termination.</param>
        /// <param name="fc">Feature Class</param>
        private void VectorizeRequiredLineFc(ISKNWorkspace workspace, FeatureClassVectorizeParameters fcParams,
            CancellationToken ct,  ISKNFeatureClass fc)
        {
            // Looks for the polygon's related line class among the configured classes to decide
            // whether it is already vectorized on its own.
            var poly = fc as ISKNPolygonFeatureClass;

            //if any filter is present in parameters we need to check if it is equaly defined in line filter and in that case no need to vectorize line fc
            var fcParam = Config.VectorizeParams.FcForVectorization.FirstOrDefault(x => x.Name == poly.LineFeatureClassRelationship.Table2);
            if(fcParam != null)
            {
                // A line class set to vectorize with an empty ID list, or with no ID list, is
                // covered by its own pass, so nothing extra is done.
                if (fcParam.FeatureIDs != null)
                {
                    if(fcParam.DoVectorize && fcParam.FeatureIDs.Count == 0)
                        return;
                }
                else
                {
                    if (fcParam.DoVectorize)
                        return;
                }
            }

            //Execute vectorization for line fc because filter is different or not present so all features need ot be vectorized.
            if (Config.VectorizeParams.Extent != null || fcParams.FeatureIDs != null)
            {
                var hasExtent = false;
                if (Config.VectorizeParams.Extent != null)
                {
                    var extent = Config.VectorizeParams.Extent;
                    // The extent counts only when all four bounds are set; a partial extent falls
                    // through to the ID filter.
                    if (extent.MaxX != null && extent.MaxY != null && extent.MinX != null && extent.MinY != null)
                    {
                        try
                        {
                            VectorizeRequiredLineFc(workspace, poly, fcParams, ct, fc);
                        }
                        finally
                        {
                            // Set in finally so that, even when the line run throws, the ID branch
                            // below does not start a second line run.
                            hasExtent = true;
                        }
                            
                    }
                }
                if (fcParams.FeatureIDs != null && !hasExtent)
                {
                    // An empty ID list builds no lines here.
                    if (fcParams.FeatureIDs.Count > 0)
                        VectorizeRequiredLineFc(workspace, poly, fcParams, ct, fc);
                }
            }
        }
        /// <summary>
        /// Executes vectorization on line FC with all features.
        /// </summary>
        /// <param name="workspace">ISKN Workspace object (File gdb)</param>
        /// <param name="polyFc">Poloygon FC object</param>
        /// <param name="fcParams">Object holding FC parameters like truncate befor flag or filter parameters</param>
        /// <param name="ct">Cancellation token for termination.</param>
        /// <param name="fc">Feature Class</param>
        private void VectorizeRequiredLineFc(ISKNWorkspace workspace, ISKNPolygonFeatureClass polyFc, FeatureClassVectorizeParameters fcParams,
            CancellationToken ct, ISKNFeatureClass fc)
        {
            try
            {
                Report(string.Format(Properties.Resources.STATUS_VECTORIZATION_FC, polyFc.LineFeatureClassRelationship.Table2));

                var relfc = VectorizationConfiguration.GetFcByName(polyFc.LineFeatureClassRelationship.Table2) as ISKNLineFeatureClass;
                // The line run copies the polygon's ID filter and is always set to vectorize,
                // whatever the line class's own setting is.
                var relFcParams = new FeatureClassVectorizeParameters(polyFc.LineFeatureClassRelationship.Table2, true) { FeatureIDs = fcParams.FeatureIDs };

                // Passes the polygon class name, unlike the plain line run in
                // ExecuteVectorization, which passes null.
                LineVectorization vectorization = new LineVectorization(workspace, relFcParams, ct, Config.VectorizeParams, totalErrorCount, polyFc.Name);
                try
                {
                    vectorization.OnReport += ReportStatus;
                    vectorization.Vectorize(relfc);
                }
                finally
                {
                    rowCount = vectorization.RowCount;
                    errorCount = vectorization.ErrorCount;
                    totalErrorCount = vectorization.TotalErrorCount;
                }
            }
            finally
            {
                // In finally, so the line layer gets its summary even when its vectorization
                // fails, and the counters are reset before the polygon run.
                ReportCounts(polyFc.LineFeatureClassRelationship.Table2);
            }
            
        }

        private void ReportStatus(object sender, ProtocolItem item)
        {
            Report(new ActionProgress(item));
        }

        /// <summary>
        /// Reports the per-layer summary, then zeroes the per-layer counters so the next layer
        /// starts from 0.
        /// </summary>
        private void ReportCounts(string tableName)
        {
            Report(new ActionProgress(new SummaryProtocolItem(string.Format(Properties.Resources.STATUS_VECTORIZATION_FC_DONE,
                tableName, rowCount, errorCount), ProtocolItemSeverity.Information, tableName, rowCount, 0, 0, errorCount)));
            //reset 
            rowCount = 0;
            errorCount = 0;
            deleteCount = 0;
        }

        /// <summary>
        /// Inserts one metadata row per run with the action title, start time, and success or fail
        /// state; fields not named here keep their buffer defaults.
        /// </summary>
        private void InsertMetadata(ISKNWorkspace workspace, bool doesFailed)
        {
            using (var table = workspace.OpenTable(ISKNWorkspaceMetadata.Name))
            {
                Report(Properties.Resources.STATUS_INSERTING_METADATA);
                using (var rowBuffer = table.CreateRowBuffer())
                {
                    using (var insertCursor = table.CreateInsertCursor())
                    {
                        var fields = rowBuffer.GetFields();
                        for (int i = 0; i < fields.Count; i++)
                        {
                            // Fields are matched by name, not position, so the field order of the
                            // metadata table does not matter.
                            if (fields.ElementAt(i).Name == ISKNWorkspaceMetadata.ActionTitleField)
                                rowBuffer[i] = ISKNWorkspaceMetadata.ActionTitleCreateGeom;
                            else if (fields.ElementAt(i).Name == ISKNWorkspaceMetadata.ActionTimeField)
                                rowBuffer[i] = StartTime;
                            else if (fields.ElementAt(i).Name == ISKNWorkspaceMetadata.ActionStateField)
                                rowBuffer[i] = doesFailed ? ISKNWorkspaceMetadata.Fail : ISKNWorkspaceMetadata.Success;
                        }

                        insertCursor.Insert(rowBuffer);
                        // Flush writes the buffered insert before the cursor is disposed.
                        insertCursor.Flush();
                    }
                }
            }
        }
    }
}
