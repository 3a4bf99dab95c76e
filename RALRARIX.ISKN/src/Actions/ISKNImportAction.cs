/*
 * Imports one VFK document into a geodatabase workspace through ArcGIS insert cursors and row
 * edits. Import loads the template and the document header, then chooses a path. For a document
 * with changes, ExecuteChangeInserting walks every sentence inside one ApplyEdits call. Otherwise
 * ExecuteStatusInserting calls ProcessBlock repeatedly, and each call runs one block in its own
 * ApplyEdits. Both paths share one open table at a time in the cursor, rowBuffer, tableIndexes and
 * currentTableName fields. OpenTable/OpenCursor fill these fields, and EndBlockAndSave/EndBlock
 * flush and release them before the next table opens. ImportDataSentence reads the STAV_DAT and
 * PRIZNAK_KONTEXTU values of each data sentence to choose between InsertData, UpdateData and
 * DeleteData, and a metadata row is written last.
 */
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.Protocols;
using ArcGIS.Core.Data;
using ArcGIS.Core.Threading.Tasks;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace RALRARIX.ISKN.Actions
{
public class ISKNImportAction : ISKNAction
{
    /// <summary>
    /// Tables for which a change deletion (state 3, context 1) also removes related rows from
    /// SBM_TABLE through DeleteRelatedRow. ReportCounts adds a separate SBM summary after each of
    /// these tables.
    /// </summary>
    public static readonly List<string> CADASTRAL_MAP_TABLES_SBM = new List<string>()
    {
      "DPM",
      "HBPEJ",
      "OP"
    };
    /// <summary>
    /// Name under which the SBM table parameters are looked up in the import configuration and
    /// reported in summaries.
    /// </summary>
    public static readonly string SBM_TABLE = "SBM";
    public VfkDocument Document;
    public VfkDocument Template;
    /// <summary>
    /// Starts true and is cleared when the header declares personal data. While true, sentences of
    /// tables listed in ISKNDuplicityCheckAction.DEANONYM_TABLES are inserted directly, without any
    /// data-state checks.
    /// </summary>
    public bool AreDataAnonymous = true;
    /// <summary>
    /// Per-table counters, zeroed by ReportCounts after each table summary. deleteRowCountSBM
    /// collects the rows that DeleteRelatedRow removes from SBM for the current map table.
    /// </summary>
    private int insertRowCount = 0;
    private int updateRowCount = 0;
    private int deleteRowCount = 0;
    private int deleteRowCountSBM = 0;
    /// <summary>
    /// Counts errors across the whole import and is compared with MaxErrorCount. errorCount below
    /// counts only the current table's errors, for its summary.
    /// </summary>
    private int totalErrorCount = 0;
    private int errorCount = 0;
    /// <summary>
    /// Insert cursor of the currently open table, or null when no table is open. While it is null,
    /// data sentences are ignored and EndBlockAndSave does nothing.
    /// </summary>
    private InsertCursor cursor = (InsertCursor) null;
    /// <summary>
    /// Name of the block being processed. Data sentences must carry this name to be imported, and
    /// it also labels error messages and table summaries.
    /// </summary>
    private string currentTableName = string.Empty;
    private RowBuffer rowBuffer = (RowBuffer) null;
    /// <summary>
    /// Positions of special columns within the editable field list, with -1 meaning the column is
    /// absent. OpenCursor fills it and EndBlock resets it.
    /// </summary>
    private TableIndexes tableIndexes = new TableIndexes(-1, -1, -1, -1, new List<int>());

    public ISKNImportAction(string workspacePath, ISKNParameters config)
      : base(workspacePath, config)
    {
      this.Title = Properties.Resources.TITLE_ACTION_IMPORT;
      this.Protocol.ActionTitle = this.Title;
    }

    /// <summary>
    /// All three entry points run the same Import: on a background task, synchronously on the
    /// caller, or on the ArcGIS queued task.
    /// </summary>
    protected override async Task StartInternalBackgroundAsync()
    {
      await BackgroundTask.Run(() => this.Import(), BackgroundProgressor.None, TaskContinuationOptions.None);
    }

    protected override void StartInternal()
    {
      this.Import();
    }

    protected override async Task StartInternalAsync()
    {
      await QueuedTask.Run(() => this.Import(), TaskCreationOptions.None);
    }

    /// <summary>
    /// If loading the template fails, the failure is reported and rethrown before any workspace is
    /// opened, so nothing is written.
    /// </summary>
    private void Import()
    {
      this.StartTime = DateTime.Now;
      try
      {
        this.Report(Properties.Resources.STATUS_LOADING_TEMPLATE);
        this.Template.Load();
      }
      catch (ISKNException ex)
      {
        this.Report(ex.Message, ProtocolItemSeverity.Error, ex.InnerException);
        throw;
      }
      catch (Exception ex)
      {
        this.Report(Properties.Resources.ERR_LOAD_TEMPLATE, ProtocolItemSeverity.Error, ex);
        throw;
      }
      try
      {
        try
        {
          // The workspace stays open for the whole import and is disposed when the import finishes
          // or fails.
          using (ISKNWorkspace workspace = new ISKNWorkspace(this.WorkspacePath, string.Empty))
          {
            CancellationToken ct = this.Token.Token;
            this.Report(string.Format(Properties.Resources.STATUS_IMPORT_START, this.Document.Name));
            // The header must be loaded first, because HasPersonalData, HasChanges, Encoding,
            // Groups and the validity dates used later all come from it.
            this.Document.LoadHeader();
            if (this.Document.Header.HasPersonalData)
              this.AreDataAnonymous = false;
            ct.ThrowIfCancellationRequested();
            // The document's line count is reported as the progress range. Later steps each report
            // one unit per processed sentence.
            this.Report(new ActionProgress(null, null, File.ReadLines(this.Document.FilePath).Count()));
            // A change document is imported inside a single ApplyEdits call around all tables. A
            // status document gets one ApplyEdits call per block inside ProcessBlock, plus one for
            // the metadata.
            if (this.Document.Header.HasChanges)
            {
              workspace.Database.ApplyEdits((Action) (() =>
              {
                this.ExecuteChangeInserting(ct, workspace);
                this.Report(Properties.Resources.STATUS_SAVING);
              }));
            }
            else
              this.ExecuteStatusInserting(ct, workspace);
            // Tops progress up to its maximum when fewer steps were reported. For example, a
            // maximum of 1000 with a value of 950 reports the remaining 50.
            if (this.ProgressMaxValue > this.ProgressValue)
            {
              if (!(this.ProgressValue == this.ProgressMaxValue))
                this.Report(new ActionProgress(null, this.ProgressMaxValue - this.ProgressValue));
            }
            this.Report(string.Format(Properties.Resources.STATUS_IMPORT_DONE_TOTAL_COUNT, this.Document.Name, this.Protocol.TotalInsertedCount, this.Protocol.TotalUpdatedCount, this.Protocol.TotalDeletedCount, this.Protocol.TotalErrorCount));
          }
        }
        catch (OperationCanceledException)
        {
          this.Report(Properties.Resources.MSG_CANCEL, ProtocolItemSeverity.Error);
          throw;
        }
        catch (ISKNException ex)
        {
          this.Report(ex.Message, ProtocolItemSeverity.Error, ex.InnerException);
          throw;
        }
        catch (Exception ex)
        {
          this.Report(Properties.Resources.ERR_IMPORT, ProtocolItemSeverity.Error, ex);
          throw;
        }
      }
      finally
      {
        // Runs on success and on failure, so the next run starts with a fresh cancellation source
        // whose token has not been cancelled.
        this.Token = new CancellationTokenSource();
      }
    }

    /// <summary>
    /// Builds the row buffer and insert cursor for a configured table. The table handle is disposed
    /// here, but the cursor and buffer stay in fields until EndBlock releases them. The
    /// special-column positions are counted within the editable fields, the same list that
    /// InsertData and UpdateData fill by position. For example, editable fields [ID, STAV_DAT, …]
    /// give DataStateIndex 1.
    /// </summary>
    private void OpenCursor(ISKNWorkspace workspace, TableImportParameters table)
    {
      using (ArcGIS.Core.Data.Table esriTable = workspace.OpenTable(table.Name))
      {
        this.rowBuffer = esriTable.CreateRowBuffer();
        this.cursor = esriTable.CreateInsertCursor();
        List<ArcGIS.Core.Data.Field> editableFields = this.rowBuffer.GetFields().Where(x => x.IsEditable).ToList();
        ArcGIS.Core.Data.Field dataStateField = editableFields.FirstOrDefault(x => x.Name == "STAV_DAT");
        this.tableIndexes.DataStateIndex = dataStateField == null ? -1 : editableFields.IndexOf(dataStateField);
        ArcGIS.Core.Data.Field contextFlagField = editableFields.FirstOrDefault(x => x.Name == "PRIZNAK_KONTEXTU");
        this.tableIndexes.ContextFlagIndex = contextFlagField == null ? -1 : editableFields.IndexOf(contextFlagField);
        ArcGIS.Core.Data.Field dateCreationField = editableFields.FirstOrDefault(x => x.Name == "DATUM_VZNIKU");
        this.tableIndexes.DateCreationIndex = dateCreationField == null ? -1 : editableFields.IndexOf(dateCreationField);
        ArcGIS.Core.Data.Field dateExtinctionField = editableFields.FirstOrDefault(x => x.Name == "DATUM_ZANIKU");
        this.tableIndexes.DateExtinctionIndex = dateExtinctionField == null ? -1 : editableFields.IndexOf(dateExtinctionField);
      }
      // Primary key positions are needed only for the row lookups done in change mode, and only
      // when a state or context column exists.
      if (!this.Document.Header.HasChanges)
        return;
      if (this.tableIndexes.DataStateIndex != -1 || this.tableIndexes.ContextFlagIndex != -1)
        this.tableIndexes.PksIndexes = this.GetPrimaryKeyIndexes(table);
    }

    /// <summary>
    /// Wraps a flush failure in an ISKNException that names the current table, so the outer
    /// handlers can report which table failed.
    /// </summary>
    private void FlushCursor()
    {
      try
      {
        this.cursor.Flush();
      }
      catch (Exception ex)
      {
        throw new ISKNException(string.Format(Properties.Resources.ERR_IMPORT_FLUSH, this.currentTableName), ex);
      }
    }

    /// <summary>
    /// Returns true, with a cursor open, only when the block has parameters, DoImport is set and
    /// the table exists in the workspace. Every other case is reported as skipped, or as a warning
    /// for a missing table, and leaves the cursor untouched.
    /// </summary>
    private bool OpenTable(ISKNWorkspace workspace, string name)
    {
      TableImportParameters tableParametersByName = this.Config.ImportParams.GetTableParametersByName(name);
      if (tableParametersByName != null)
      {
        if (tableParametersByName.DoImport)
        {
          if (workspace.TableExists(tableParametersByName.Name))
          {
            this.Report(string.Format(Properties.Resources.STATUS_IMPORT_TABLE, tableParametersByName.Name));
            this.OpenCursor(workspace, tableParametersByName);
            return true;
          }
          this.Report(string.Format(Properties.Resources.STATUS_IMPORT_TABLE_NOT_FOUND, tableParametersByName.Name), ProtocolItemSeverity.Warning);
        }
        else
          this.Report(string.Format(Properties.Resources.STATUS_IMPORT_SKIP, tableParametersByName.Name));
      }
      else
        this.Report(string.Format(Properties.Resources.STATUS_IMPORT_SKIP, name));
      return false;
    }

    /// <summary>
    /// First tries the sentence the enumerator already sits on. That is the 'B' header at which
    /// ProcessBlock stopped the previous block, or null before the first move. If that block can't
    /// be opened, the enumerator scans forward to the next block sentence whose table opens,
    /// counting every sentence passed for progress. Passing two non-block sentences and then an
    /// openable header reports 3. Returns false when the file runs out first.
    /// </summary>
    public bool FindAndStartBlock(VfkSentenceEnumerator enumerator, ISKNWorkspace workspace)
    {
      bool blockFound = false;
      if (enumerator.Current != null)
      {
        this.currentTableName = enumerator.Current.Name;
        blockFound = this.OpenTable(workspace, enumerator.Current.Name);
      }
      if (!blockFound)
      {
        int progressValue = 0;
        while (enumerator.MoveNext())
        {
          if (enumerator.Current is VfkBlockSentence)
          {
            this.currentTableName = enumerator.Current.Name;
            if (this.OpenTable(workspace, enumerator.Current.Name))
            {
              blockFound = true;
              ++progressValue;
              break;
            }
          }
          ++progressValue;
        }
        this.Report(new ActionProgress(null, progressValue));
      }
      return blockFound;
    }

    /// <summary>
    /// Imports one block inside its own ApplyEdits call. It returns false once the enumerator is
    /// exhausted, and true to let the caller continue with the next block. Data sentences are
    /// imported only while a cursor is open and their name matches the current table.
    /// </summary>
    private bool ProcessBlock(VfkSentenceEnumerator enumerator, ISKNWorkspace workspace, CancellationToken ct)
    {
      try
      {
        workspace.Database.ApplyEdits((Action) (() =>
        {
          if (!this.FindAndStartBlock(enumerator, workspace))
            return;
          while (enumerator.MoveNext())
          {
            try
            {
              VfkSentence current = enumerator.Current;
              ct.ThrowIfCancellationRequested();
              // A 'B' sentence is the header of the next block. The current table is saved and the
              // loop stops, leaving that header as Current for the next FindAndStartBlock call.
              if (current.VfkBlockType == 'B')
              {
                this.EndBlockAndSave(this.currentTableName);
                break;
              }
              if (current.VfkBlockType == 'D')
              {
                VfkDataSentence vfkDataSentence = current as VfkDataSentence;
                if (this.cursor != null && vfkDataSentence.Name == this.currentTableName)
                {
                  this.ImportDataSentence(vfkDataSentence, workspace);
                }
              }
            }
            catch (OperationCanceledException)
            {
              throw;
            }
            catch (Exception ex)
            {
              // With SkipError set, each failed sentence is reported and skipped until the total
              // reaches MaxErrorCount. With a limit of 10, the tenth error throws. Without
              // SkipError, the first error aborts the block.
              ++this.totalErrorCount;
              ++this.errorCount;
              if (this.Config.ImportParams.SkipError)
              {
                this.Report(ex.ToString(), ProtocolItemSeverity.Error, ex.InnerException);
                if (this.totalErrorCount >= this.Config.ImportParams.MaxErrorCount)
                  throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, this.Config.ImportParams.MaxErrorCount.ToString()));
              }
              else
                throw;
            }
            // Progress advances once for every sentence read, including ignored sentences and
            // skipped failures.
            this.Report(new ActionProgress(null, 1));
          }
          // A null Current means the file ended inside this block rather than at a 'B' header, so
          // the last block still has to be flushed and reported here.
          if (enumerator.Current == null)
            this.EndBlockAndSave(this.currentTableName);
          this.Report(Properties.Resources.STATUS_SAVING);
        }));
        if (enumerator.Current == null)
          return false;
      }
      catch (OperationCanceledException)
      {
        throw;
      }
      catch (Exception ex)
      {
        // Catches whatever escaped ApplyEdits, including the limit exception thrown inside it.
        // Take a limit of 10: the inner throw happens at total 10, and this catch raises the total
        // to 11, which is above the limit. The count is stepped back to 10 and the exception
        // rethrown, so the error is not counted twice.
        ++this.totalErrorCount;
        ++this.errorCount;
        if (this.Config.ImportParams.SkipError)
        {
          if (this.totalErrorCount > this.Config.ImportParams.MaxErrorCount)
          {
            --this.totalErrorCount;
            throw;
          }
          else
          {
            // Any other block-level failure, such as a flush error, is counted and reported.
            // Processing then continues with the next block unless the limit is reached or the
            // file has ended.
            this.Report(ex.ToString(), ProtocolItemSeverity.Error, ex.InnerException);
            if (this.totalErrorCount >= this.Config.ImportParams.MaxErrorCount)
              throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, this.Config.ImportParams.MaxErrorCount.ToString()));
            if (enumerator.Current == null)
              return false;
          }
        }
        else
          throw;
      }
      finally
      {
        // Releases the cursor and buffer even after a failure, so the next block starts without a
        // table open.
        this.EndBlock();
      }
      return true;
    }

    /// <summary>
    /// Processes blocks until ProcessBlock returns false. A cancellation or any failure marks the
    /// run as failed, and exceptions that are not ISKNException are wrapped with the current table
    /// name. The finally block always writes the metadata row in its own ApplyEdits call, even
    /// after cancellation, with the failure flag set accordingly.
    /// </summary>
    private void ExecuteStatusInserting(CancellationToken ct, ISKNWorkspace workspace)
    {
      bool doesActionFailed = false;
      try
      {
        try
        {
          VfkSentenceEnumerator enumerator = new VfkSentenceEnumerator(this.Document.FilePath, this.Document.Header.Encoding);
          while (this.ProcessBlock(enumerator, workspace, ct))
            ;
        }
        catch (OperationCanceledException)
        {
          doesActionFailed = true;
          throw;
        }
        catch (ISKNException)
        {
          doesActionFailed = true;
          throw;
        }
        catch (Exception ex)
        {
          doesActionFailed = true;
          throw new ISKNException(string.Format(Properties.Resources.ERR_IMPORTING_TABLE, this.currentTableName), ex);
        }
      }
      finally
      {
        workspace.Database.ApplyEdits((Action) (() =>
        {
          try
          {
            try
            {
              this.InsertMetadata(workspace, doesActionFailed);
              // Flushes the metadata cursor opened by InsertMetadata and reports its counts under
              // the metadata table name.
              this.EndBlockAndSave(ISKNWorkspaceMetadata.Name);
              this.Report(Properties.Resources.STATUS_SAVING);
            }
            catch (Exception ex)
            {
              ++this.totalErrorCount;
              ++this.errorCount;
              if (this.Config.ImportParams.SkipError)
              {
                this.Report(ex.ToString(), ProtocolItemSeverity.Error, ex.InnerException);
                if (this.totalErrorCount >= this.Config.ImportParams.MaxErrorCount)
                  throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, this.Config.ImportParams.MaxErrorCount.ToString()));
              }
              else
                throw;
            }
          }
          finally
          {
            // The protocol's total error count is overwritten only for a failed run.
            if (doesActionFailed)
              this.Protocol.TotalErrorCount = this.totalErrorCount;
          }
        }));
      }
    }

    /// <summary>
    /// Walks all document sentences inside the single ApplyEdits call opened by Import. Each 'B'
    /// sentence saves the previous table and opens the next. currentTableName changes only when the
    /// new table opens, and the cursor stays null otherwise, so sentences of a skipped table are
    /// ignored. The first sentence's name seeds currentTableName.
    /// </summary>
    private void ExecuteChangeInserting(CancellationToken ct, ISKNWorkspace workspace)
    {
      bool failed = false;
      try
      {
        try
        {
          foreach (VfkSentence vfkSentence in this.Document)
          {
            if (string.IsNullOrEmpty(this.currentTableName))
              this.currentTableName = vfkSentence.Name;
            try
            {
              ct.ThrowIfCancellationRequested();
              if (vfkSentence.VfkBlockType == 'B')
              {
                this.EndBlockAndSave(this.currentTableName);
                if (this.OpenTable(workspace, vfkSentence.Name))
                  this.currentTableName = vfkSentence.Name;
              }
              else if (vfkSentence.VfkBlockType == 'D')
              {
                VfkDataSentence vfkDataSentence = vfkSentence as VfkDataSentence;
                if (this.cursor != null && vfkDataSentence.Name == this.currentTableName)
                  this.ImportDataSentence(vfkDataSentence, workspace);
              }
            }
            catch (OperationCanceledException)
            {
              throw;
            }
            catch (Exception ex)
            {
              ++this.totalErrorCount;
              ++this.errorCount;
              if (this.Config.ImportParams.SkipError)
              {
                this.Report(ex.ToString(), ProtocolItemSeverity.Error, ex.InnerException);
                if (this.totalErrorCount >= this.Config.ImportParams.MaxErrorCount)
                  throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, this.Config.ImportParams.MaxErrorCount.ToString()));
              }
              else
                throw;
            }
            this.Report(new ActionProgress(null, 1));
          }
          // Saves the last table and then writes the metadata row with the failure flag false.
          // Errors here follow the same SkipError and limit rules as sentence errors.
          try
          {
            this.EndBlockAndSave(this.currentTableName);
            this.currentTableName = ISKNWorkspaceMetadata.Name;
            this.InsertMetadata(workspace, false);
            this.EndBlockAndSave(this.currentTableName);
          }
          catch (Exception ex)
          {
            ++this.totalErrorCount;
            ++this.errorCount;
            if (this.Config.ImportParams.SkipError)
            {
              this.Report(ex.ToString(), ProtocolItemSeverity.Error, ex.InnerException);
              if (this.totalErrorCount >= this.Config.ImportParams.MaxErrorCount)
                throw new ISKNException(string.Format(Properties.Resources.ERR_MAX_ERR_COUNT, this.Config.ImportParams.MaxErrorCount.ToString()));
            }
            else
              throw;
          }
        }
        catch (OperationCanceledException)
        {
          failed = true;
          throw;
        }
        catch (ISKNException)
        {
          failed = true;
          throw;
        }
        catch (Exception ex)
        {
          failed = true;
          throw new ISKNException(string.Format(Properties.Resources.ERR_IMPORTING_TABLE, this.currentTableName), ex);
        }
      }
      finally
      {
        // After a failure the inserted, updated and deleted totals in the protocol are zeroed and
        // the error total is copied in. The open cursor is released in every case.
        if (failed)
        {
          this.Protocol.TotalInsertedCount = 0;
          this.Protocol.TotalUpdatedCount = 0;
          this.Protocol.TotalDeletedCount = 0;
          this.Protocol.TotalErrorCount = this.totalErrorCount;
        }
        this.EndBlock();
      }
    }

    /// <summary>
    /// Builds the metadata sentence from the header, the action title, the start time and the
    /// failure flag, then inserts it through a new cursor on the metadata table. The caller must
    /// end the previous block first, because this overwrites the cursor and buffer fields. The
    /// caller must also call EndBlockAndSave afterwards to flush the row.
    /// </summary>
    private void InsertMetadata(ISKNWorkspace workspace, bool doesFailed)
    {
      VfkDataSentence metadataSentence = ISKNWorkspaceMetadata.CreateDataSentence(this.Document.Header, ISKNWorkspaceMetadata.ActionTitleImport, this.StartTime, doesFailed, null);
      using (ArcGIS.Core.Data.Table table = workspace.OpenTable(ISKNWorkspaceMetadata.Name))
      {
        this.cursor = table.CreateInsertCursor();
        this.rowBuffer = table.CreateRowBuffer();
      }
      this.Report(Properties.Resources.STATUS_INSERTING_METADATA);
      this.InsertData(metadataSentence);
    }

    /// <summary>
    /// Chooses the edit for a sentence from the STAV_DAT and PRIZNAK_KONTEXTU values, which are
    /// read by their editable-field positions. An empty value in either used column fails the
    /// sentence, and so does an unlisted value. In status mode, rows are inserted without any
    /// lookup. In change mode, rows are found by primary key and then inserted, updated or deleted.
    /// </summary>
    private void ImportDataSentence(VfkDataSentence dataSentence, ISKNWorkspace workspace)
    {
      if (ISKNDuplicityCheckAction.DEANONYM_TABLES.Contains(dataSentence.Name) && this.AreDataAnonymous)
      {
        this.InsertData(dataSentence);
      }
      else
      {
        if (this.tableIndexes.DataStateIndex == -1 && this.tableIndexes.ContextFlagIndex == -1)
        {
          this.InsertData(dataSentence);
        }
        else
        {
          // Only STAV_DAT is present. States 0, -1 and 1 are accepted in both modes. In change
          // mode the row is updated when the key already exists and inserted otherwise.
          if (this.tableIndexes.DataStateIndex != -1 && this.tableIndexes.ContextFlagIndex == -1)
          {
            string dataState = dataSentence.Values.ElementAt(this.tableIndexes.DataStateIndex);
            if (string.IsNullOrEmpty(dataState))
              throw new ISKNException(Properties.Resources.STATUS_IMPORT_UNKNOWN_DATASTATE, null, dataSentence.Name, dataSentence.LineNumber);
            if (this.Document.Header.HasChanges)
            {
              if (dataState == "0" || dataState == "-1" || dataState == "1")
              {
                Row row = workspace.GetRow(dataSentence, this.rowBuffer, this.tableIndexes.PksIndexes);
                try
                {
                  if (row == null)
                    this.InsertData(dataSentence);
                  else
                    this.UpdateData(dataSentence, row);
                }
                finally
                {
                  row?.Dispose();
                }
              }
              else
                throw new ISKNException(Properties.Resources.STATUS_IMPORT_NOT_VALID_DATASTATE, null, dataSentence.Name, dataSentence.LineNumber);
            }
            else if (dataState == "-1" || dataState == "0" || dataState == "1")
              this.InsertData(dataSentence);
            else
              throw new ISKNException(Properties.Resources.STATUS_IMPORT_NOT_VALID_DATASTATE, null, dataSentence.Name, dataSentence.LineNumber);
          }
          else if (this.tableIndexes.DataStateIndex == -1 && this.tableIndexes.ContextFlagIndex != -1)
          {
            // Only PRIZNAK_KONTEXTU is present. In change mode, context 1 deletes the existing
            // row, and a missing row gives only a warning. Context 3 inserts without a lookup. In
            // status mode the value is not checked at all.
            if (this.Document.Header.HasChanges)
            {
              string context = dataSentence.Values.ElementAt(this.tableIndexes.ContextFlagIndex);
              if (string.IsNullOrEmpty(context))
                throw new ISKNException(Properties.Resources.STATUS_IMPORT_UNKNOWN_DATASTATE, null, dataSentence.Name, dataSentence.LineNumber);
              if (context == "1")
              {
                Row row = workspace.GetRow(dataSentence, this.rowBuffer, this.tableIndexes.PksIndexes);
                try
                {
                  if (row != null)
                    this.DeleteData(dataSentence, row);
                  else
                    this.Report(string.Format(Properties.Resources.WARNING_IMPORT_TEMPLATE, Properties.Resources.ERR_DELETE_ROW_MISSING, dataSentence.Name, dataSentence.LineNumber), ProtocolItemSeverity.Warning);
                }
                finally
                {
                  row?.Dispose();
                }
              }
              else if (context == "3")
              {
                this.InsertData(dataSentence);
              }
              else
                throw new ISKNException(Properties.Resources.STATUS_IMPORT_NOT_VALID_DATASTATE, null, dataSentence.Name, dataSentence.LineNumber);
            }
            else
              this.InsertData(dataSentence);
          }
          else
          {
            string dataState = dataSentence.Values.ElementAt(this.tableIndexes.DataStateIndex);
            string context = dataSentence.Values.ElementAt(this.tableIndexes.ContextFlagIndex);
            if (string.IsNullOrEmpty(dataState) || string.IsNullOrEmpty(context))
              throw new ISKNException(Properties.Resources.STATUS_IMPORT_UNKNOWN_DATASTATE, null, dataSentence.Name, dataSentence.LineNumber);
            // Both columns are present. In change mode: (0,3) upserts, (3,1) deletes, and (-1,3)
            // upserts only rows without an extinction date. (-1,1) and context 2 with state 0, -1
            // or 3 are ignored without error, and every other pair fails.
            if (this.Document.Header.HasChanges)
            {
              if (dataState == "0" && context == "3")
              {
                Row row = workspace.GetRow(dataSentence, this.rowBuffer, this.tableIndexes.PksIndexes);
                try
                {
                  if (row == null)
                    this.InsertData(dataSentence);
                  else
                    this.UpdateData(dataSentence, row);
                }
                finally
                {
                  row?.Dispose();
                }
              }
              else if (dataState == "3" && context == "1")
              {
                // Creation and extinction dates are parsed with Czech culture, the same format
                // used for date fields in InsertData and UpdateData.
                DateTime dateTime1 = DateTime.Parse(dataSentence.Values.ElementAt(this.tableIndexes.DateCreationIndex), CultureInfo.GetCultureInfo("cs-CZ"));
                DateTime dateTime2 = DateTime.Parse(dataSentence.Values.ElementAt(this.tableIndexes.DateExtinctionIndex), CultureInfo.GetCultureInfo("cs-CZ"));
                // For map tables, the related SBM rows are removed before the validity check
                // below, so they are deleted even when this row itself is kept.
                if (ISKNImportAction.CADASTRAL_MAP_TABLES_SBM.Contains(dataSentence.Name))
                {
                  TableImportParameters tableParametersByName = this.Config.ImportParams.GetTableParametersByName(ISKNImportAction.SBM_TABLE);
                  List<int> primaryKeyIndexes = this.GetPrimaryKeyIndexes(tableParametersByName);
                  this.DeleteRelatedRow(dataSentence, primaryKeyIndexes, tableParametersByName.Name, workspace);
                }
                // A row both created and extinguished within the header's ValidFrom–ValidTo range
                // is neither deleted nor reported.
                if (dateTime1 >= this.Document.Header.ValidFrom && dateTime2 <= this.Document.Header.ValidTo)
                  return;
                Row row = workspace.GetRow(dataSentence, this.rowBuffer, this.tableIndexes.PksIndexes);
                try
                {
                  if (row != null)
                    this.DeleteData(dataSentence, row);
                  else
                    this.Report(string.Format(Properties.Resources.WARNING_IMPORT_TEMPLATE, Properties.Resources.ERR_DELETE_ROW_MISSING, dataSentence.Name, dataSentence.LineNumber), ProtocolItemSeverity.Warning);
                }
                finally
                {
                  row?.Dispose();
                }
              }
              else if (dataState == "-1" && context == "3")
              {
                // A row that already has an extinction date is ignored. Only rows with an empty
                // extinction date are inserted or updated.
                if (string.IsNullOrEmpty(dataSentence.Values.ElementAt(this.tableIndexes.DateExtinctionIndex)))
                {
                  Row row = workspace.GetRow(dataSentence, this.rowBuffer, this.tableIndexes.PksIndexes);
                  try
                  {
                    if (row == null)
                      this.InsertData(dataSentence);
                    else
                      this.UpdateData(dataSentence, row);
                  }
                  finally
                  {
                    row?.Dispose();
                  }
                }
              }
              else
              {
                if (dataState == "-1" && context == "1")
                  return;
                if (context == "2")
                {
                  if (dataState == "0" || dataState == "-1" || dataState == "3")
                    return;
                }
                throw new ISKNException(Properties.Resources.STATUS_IMPORT_NOT_VALID_DATASTATE, null, dataSentence.Name, dataSentence.LineNumber);
              }
            }
            else if (dataState == "-1" || dataState == "0")
              this.InsertData(dataSentence);
            else if (this.Document.Header.Groups.Contains("GMPL"))
            {
              if (dataState == "1")
                this.InsertData(dataSentence);
              else
                throw new ISKNException(Properties.Resources.STATUS_IMPORT_NOT_VALID_DATASTATE, null, dataSentence.Name, dataSentence.LineNumber);
            }
            else
              throw new ISKNException(Properties.Resources.STATUS_IMPORT_NOT_VALID_DATASTATE, null, dataSentence.Name, dataSentence.LineNumber);
          }
        }
      }
    }

    /// <summary>
    /// Emits the table summary with the per-table counts. For the map tables it also emits an SBM
    /// summary showing only the related deletions, then zeroes that count. All counters are reset
    /// so the next table starts at zero.
    /// </summary>
    private void ReportCounts(string tableName)
    {
      this.Report(new ActionProgress(new SummaryProtocolItem(string.Format(Properties.Resources.STATUS_IMPORT_TABLE_DONE_COUNT_ERR, tableName, this.insertRowCount, this.updateRowCount, this.deleteRowCount, this.errorCount), ProtocolItemSeverity.Information, tableName, this.insertRowCount, this.updateRowCount, this.deleteRowCount, this.errorCount)));
      if (ISKNImportAction.CADASTRAL_MAP_TABLES_SBM.Contains(tableName))
      {
        this.Report(string.Format(Properties.Resources.STATUS_IMPORT_TABLE, ISKNImportAction.SBM_TABLE));
        this.Report(new ActionProgress(new SummaryProtocolItem(string.Format(Properties.Resources.STATUS_IMPORT_TABLE_DONE_COUNT, ISKNImportAction.SBM_TABLE, 0, 0, this.deleteRowCountSBM), ProtocolItemSeverity.Information, ISKNImportAction.SBM_TABLE, 0, 0, this.deleteRowCountSBM, 0)));
        this.deleteRowCountSBM = 0;
      }
      this.insertRowCount = 0;
      this.updateRowCount = 0;
      this.deleteRowCount = 0;
      this.errorCount = 0;
    }

    /// <summary>
    /// Collects the positions of the fields flagged as primary key in the configured field list.
    /// For example, fields [A(pk), B, C(pk)] give [0, 2]. These positions are then used directly on
    /// sentence values and editable fields, so the configured order is taken to match them.
    /// </summary>
    private List<int> GetPrimaryKeyIndexes(TableImportParameters table)
    {
      List<int> primaryKeyIndexes = new List<int>();
      for (int index = 0; index < table.Fields.Count; ++index)
      {
        if (table.Fields[index].IsPrimaryKey)
        {
          primaryKeyIndexes.Add(index);
        }
      }
      return primaryKeyIndexes;
    }

    /// <summary>
    /// Does nothing when no cursor is open. Otherwise it flushes and reports, and releases the
    /// cursor in finally even when the flush throws.
    /// </summary>
    private void EndBlockAndSave(string name)
    {
      if (this.cursor == null)
        return;
      try
      {
        this.FlushCursor();
        this.ReportCounts(name);
      }
      finally
      {
        this.EndBlock();
      }
    }

    /// <summary>
    /// Disposes and clears the buffer and cursor, then resets the column positions. Calling it
    /// again only repeats the reset.
    /// </summary>
    private void EndBlock()
    {
      if (this.rowBuffer != null)
      {
        this.rowBuffer.Dispose();
        this.rowBuffer = (RowBuffer) null;
      }
      if (this.cursor != null)
      {
        this.cursor.Dispose();
        this.cursor = (InsertCursor) null;
      }
      this.tableIndexes.Reset();
    }

    /// <summary>
    /// Fills the reusable row buffer by position: value i goes to editable field i. Null values
    /// become null. Strings are copied as they are, dates are parsed in Czech culture, integers
    /// with long.Parse and doubles with invariant culture. Values for other field types are not
    /// written. Any failure is wrapped as ERR_INSERT_FAILED with the sentence name and line. The
    /// field objects are disposed afterwards.
    /// </summary>
    private void InsertData(VfkDataSentence dataSentence)
    {
      IReadOnlyList<ArcGIS.Core.Data.Field> editableFields = this.rowBuffer.GetFields().Where(x => x.IsEditable).ToList();
      try
      {
        try
        {
          for (int index = 0; index < dataSentence.Values.Count; ++index)
          {
            if (dataSentence.Values[index] == null)
            {
              this.rowBuffer[editableFields.ElementAt(index).Name] = null;
            }
            else
            {
              switch (editableFields.ElementAt(index).FieldType)
              {
                case FieldType.String:
                  this.rowBuffer[editableFields.ElementAt(index).Name] = dataSentence.Values[index];
                  break;
                case FieldType.Date:
                  try
                  {
                    this.rowBuffer[editableFields.ElementAt(index).Name] = DateTime.Parse(dataSentence.Values[index], CultureInfo.GetCultureInfo("cs-CZ"));
                    break;
                  }
                  catch (OverflowException ex)
                  {
                    if (this.Config.ImportParams.DateCorrection)
                    {
                      this.rowBuffer[editableFields.ElementAt(index).Name] = this.CorrectDate(dataSentence.Values[index]);
                      break;
                    }
                    throw new ISKNException(string.Format(Properties.Resources.ERR_DATE_RANGE, dataSentence.Values[index]), ex, dataSentence.Name, dataSentence.LineNumber);
                  }
                case FieldType.Integer:
                  this.rowBuffer[editableFields.ElementAt(index).Name] = long.Parse(dataSentence.Values[index]);
                  break;
                case FieldType.Double:
                  this.rowBuffer[editableFields.ElementAt(index).Name] = double.Parse(dataSentence.Values[index], CultureInfo.InvariantCulture.NumberFormat);
                  break;
              }
            }
          }
          // The insert counter rises only after the cursor accepts the row. The rows reach the
          // table when FlushCursor runs.
          this.cursor.Insert(this.rowBuffer);
          ++this.insertRowCount;
        }
        catch (Exception ex)
        {
          throw new ISKNException(Properties.Resources.ERR_INSERT_FAILED, ex, dataSentence.Name, dataSentence.LineNumber);
        }
      }
      finally
      {
        foreach (ArcGIS.Core.Data.Field field in editableFields)
          field.Dispose();
      }
    }

    /// <summary>
    /// Deletes the row fetched by primary key and counts it only after the delete succeeds. A
    /// failure is wrapped with the sentence name and line.
    /// </summary>
    private void DeleteData(VfkDataSentence dataSentence, Row row)
    {
      try
      {
        row.Delete();
        ++this.deleteRowCount;
      }
      catch (Exception ex)
      {
        throw new ISKNException(Properties.Resources.ERR_DELETE_FAILED, ex, dataSentence.Name, dataSentence.LineNumber);
      }
    }

    /// <summary>
    /// Writes the sentence values into the fetched row by editable-field position, with the same
    /// type rules as InsertData, then stores it. When the table has more editable fields than the
    /// sentence has values, clearing starts at position Values.Count + 1. With 5 fields and 3
    /// values, only field 4 is set to null and field 3 is left as it was.
    /// </summary>
    private void UpdateData(VfkDataSentence dataSentence, Row row)
    {
      IReadOnlyList<ArcGIS.Core.Data.Field> editableFields = this.rowBuffer.GetFields().Where(x => x.IsEditable).ToList();
      try
      {
        try
        {
          if (editableFields.Count > dataSentence.Values.Count)
          {
            for (int index = dataSentence.Values.Count + 1; index < editableFields.Count; ++index)
              row[editableFields.ElementAt(index).Name] = null;
          }
          for (int index = 0; index < dataSentence.Values.Count; ++index)
          {
            if (dataSentence.Values[index] == null)
            {
              row[editableFields.ElementAt(index).Name] = null;
            }
            else
            {
              switch (editableFields.ElementAt(index).FieldType)
              {
                case FieldType.String:
                  row[editableFields.ElementAt(index).Name] = dataSentence.Values[index];
                  continue;
                case FieldType.Date:
                  try
                  {
                    // If the stored creation date is later than the incoming one, the method
                    // returns before Store. The row is not saved and is not counted as updated.
                    if (editableFields.ElementAt(index).Name == "DATUM_VZNIKU")
                    {
                      if ((DateTime) row[editableFields.ElementAt(index).Name] > DateTime.Parse(dataSentence.Values[index], CultureInfo.GetCultureInfo("cs-CZ")))
                        return;
                    }
                    row[editableFields.ElementAt(index).Name] = DateTime.Parse(dataSentence.Values[index], CultureInfo.GetCultureInfo("cs-CZ"));
                    continue;
                  }
                  catch (OverflowException ex)
                  {
                    if (this.Config.ImportParams.DateCorrection)
                    {
                      row[editableFields.ElementAt(index).Name] = this.CorrectDate(dataSentence.Values[index]);
                      continue;
                    }
                    throw new ISKNException(string.Format(Properties.Resources.ERR_DATE_RANGE, dataSentence.Values[index]), ex, dataSentence.Name, dataSentence.LineNumber);
                  }
                case FieldType.Integer:
                  row[editableFields.ElementAt(index).Name] = long.Parse(dataSentence.Values[index]);
                  continue;
                case FieldType.Double:
                  row[editableFields.ElementAt(index).Name] = double.Parse(dataSentence.Values[index], CultureInfo.InvariantCulture.NumberFormat);
                  continue;
                // Field types not handled above are left unchanged on the row.
                default:
                  continue;
              }
            }
          }
          row.Store();
          ++this.updateRowCount;
        }
        catch (Exception ex)
        {
          throw new ISKNException(Properties.Resources.ERR_UPDATE_FAILED, ex, dataSentence.Name, dataSentence.LineNumber);
        }
      }
      finally
      {
        foreach (ArcGIS.Core.Data.Field field in editableFields)
          field.Dispose();
      }
    }

    /// <summary>
    /// Deletes rows in the target table linked to the sentence. It looks for a target key field
    /// whose name contains both the source table name and the name of one of the source primary key
    /// fields. For example, target field DPM_ID matches table DPM with key ID and gives "DPM_ID =
    /// 17". Only the first match is used. If no field matches, nothing is deleted.
    /// </summary>
    private void DeleteRelatedRow(
      VfkDataSentence dataSentence,
      List<int> targetTableIndexes,
      string targetTableName,
      ISKNWorkspace workspace)
    {
      try
      {
        QueryFilter filter = new QueryFilter();
        using (ArcGIS.Core.Data.Table table = workspace.OpenTable(targetTableName))
        {
          using (RowBuffer rowBuffer = table.CreateRowBuffer())
          {
            IReadOnlyList<ArcGIS.Core.Data.Field> targetFields = rowBuffer.GetFields().Where(x => x.IsEditable).ToList();
            IReadOnlyList<ArcGIS.Core.Data.Field> sourceFields = this.rowBuffer.GetFields().Where(x => x.IsEditable).ToList();
            try
            {
              foreach (int targetIndex in targetTableIndexes)
              {
                if (targetFields.ElementAt(targetIndex).Name.Contains(dataSentence.Name))
                {
                  foreach (int pksIndex in this.tableIndexes.PksIndexes)
                  {
                    if (targetFields.ElementAt(targetIndex).Name.Contains(sourceFields.ElementAt(pksIndex).Name))
                    {
                      // The literal follows the field type. Strings are quoted with inner quotes
                      // doubled, dates become a timestamp literal of the parsed value, and other
                      // types are written as an invariant-culture decimal.
                      if (targetFields.ElementAt(targetIndex).FieldType == FieldType.String)
                        filter.WhereClause = string.Format("{0} = '{1}'", targetFields.ElementAt(targetIndex).Name, dataSentence.Values.ElementAt(pksIndex)?.Replace("'", "''"));
                      else if (targetFields.ElementAt(targetIndex).FieldType == FieldType.Date)
                        filter.WhereClause = string.Format("{0} = timestamp '{1}'", targetFields.ElementAt(targetIndex).Name, DateTime.Parse(dataSentence.Values.ElementAt(pksIndex), CultureInfo.GetCultureInfo("cs-CZ")));
                      else
                        filter.WhereClause = string.Format("{0} = {1}", targetFields.ElementAt(targetIndex).Name, decimal.Parse(dataSentence.Values.ElementAt(pksIndex), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                      // Counts the matching rows before deleting them, so the SBM summary in
                      // ReportCounts can show how many were removed.
                      this.deleteRowCountSBM += table.GetCount(filter);
                      table.DeleteRows(filter);
                      return;
                    }
                  }
                }
              }
            }
            finally
            {
              foreach (ArcGIS.Core.Data.Field field in targetFields)
                field.Dispose();
              foreach (ArcGIS.Core.Data.Field field in sourceFields)
                field.Dispose();
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure, including a parse error in the key value, is wrapped with both the target
        // and the source table names.
        throw new ISKNException(string.Format(Properties.Resources.ERR_DELETE_RELATED_FAILED, targetTableName, dataSentence.Name), ex);
      }
    }

    /// <summary>
    /// Takes the first run of four digits in the value as the year and adds 2000 to it. If the
    /// result is above the current year, it returns DateTime.MaxValue.Date. Otherwise it replaces
    /// every occurrence of that run and parses the result in Czech culture. So 0019 becomes 2019,
    /// and 9999 becomes 11999, which returns the maximum date.
    /// </summary>
    private DateTime CorrectDate(string value)
    {
      string s1 = DateTime.Now.Year.ToString();
      string s2 = new Regex("[0-9][0-9][0-9][0-9]").Match(value).Value;
      int num = int.Parse(s2) + 2000;
      if (num > int.Parse(s1))
        return DateTime.MaxValue.Date;
      return DateTime.Parse(value.Replace(s2, num.ToString()), CultureInfo.GetCultureInfo("cs-CZ"));
    }
}
}
