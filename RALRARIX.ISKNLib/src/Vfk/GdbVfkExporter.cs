using System;
using ESRI.ArcGIS.Geodatabase;
using RALRARIX.ISKNLib.Settings;

namespace RALRARIX.ISKNLib.Vfk
{
  /// <summary>
  /// Implements interface used for writing VFK data blocks into geodatabase tables: each data block
  /// goes to the table (or feature class) of its caption, each of its data rows becomes a new row.
  /// </summary>
  public class GdbVfkExporter : IVfkExporter2, IDisposable
  {
    private IWorkspace workspace;
    private ResultProtocol resultProtocol;
    private ErrorProtocol errorProtocol;

    private VfkDataBlockElement block;
    private ITable table;
    private ResultProtocolItem blockItem;
    private int successCount, failCount;

    public GdbVfkExporter(IWorkspace workspace)
    {
      this.workspace = workspace;
      this.ExportSettings = new VfkExportSettings();
    }

    /// <summary>
    /// CorrectMistypedDates is used when values are written.
    /// </summary>
    public VfkExportSettings ExportSettings { get; }

    public ResultProtocol ResultProtocol
    {
      get { return this.resultProtocol; }
      set { this.resultProtocol = value; }
    }

    /// <summary>
    /// With an error protocol a row that cannot be written is recorded there and the export goes on;
    /// without one the error is thrown.
    /// </summary>
    public ErrorProtocol ErrorProtocol
    {
      get { return this.errorProtocol; }
      set { this.errorProtocol = value; }
    }

    public void Init()
    {
      this.block = null;
      this.table = null;
    }

    /// <summary>
    /// Opens the table of a data block; other blocks (header elements) have no table and their
    /// elements are skipped.
    /// </summary>
    public void BeginBlock(VfkBlockElement blockElement)
    {
      this.block = blockElement as VfkDataBlockElement;
      this.table = null;
      this.blockItem = null;
      this.successCount = this.failCount = 0;
      if (this.block == null)
        return;

      try
      {
        this.table = ((IFeatureWorkspace)this.workspace).OpenTable(this.block.Caption);
      }
      catch (System.Runtime.InteropServices.COMException e)
      {
        System.IO.StringWriter sw = new System.IO.StringWriter();
        sw.WriteLine("Původní chybová zpráva : " + e.Message);
        throw new EDataBlock("Nelze otevřít tabulku.", sw.ToString(), this.block, this.block.SentenceNumber, this.block.LineNumber);
      }
      this.block.SetGDBFieldsIndexes(this.table.Fields);
      if (this.resultProtocol != null)
        this.blockItem = (ResultProtocolItem)this.resultProtocol.AddLine("Import dat do tabulky '" + this.block.Caption + "'");
    }

    /// <summary>
    /// Writes the counts of the block into the result protocol.
    /// </summary>
    public void EndBlock()
    {
      if (this.block == null)
        return;
      if (this.blockItem != null)
      {
        this.blockItem.AddLine(this.successCount + " řádků úspěšně vloženo, " + this.failCount + " řádků odmítnuto.");
        this.blockItem.SuccessCount = this.blockItem.InsertCount = this.successCount;
        this.blockItem.FailCount = this.failCount;
        this.resultProtocol.SuccessCount += this.successCount;
        this.resultProtocol.InsertCount += this.successCount;
        this.resultProtocol.FailCount += this.failCount;
      }
      this.block = null;
      this.table = null;
    }

    /// <summary>
    /// Inserts a data row of the open block as a new row of its table; blocks and other elements are
    /// skipped. The two flags are not used here.
    /// </summary>
    public void Export(VfkElement element, bool containsChanges = false, bool containsPersonalData = true)
    {
      VfkDataElement dataElement = element as VfkDataElement;
      if (dataElement == null || this.table == null || dataElement.DataBlock != this.block)
        return;

      try
      {
        IRow row = this.table.CreateRow();
        dataElement.SetRowValues(row, esriConnectionDBMS.esriDBMS_Unknown, this.ExportSettings.CorrectMistypedDates);
        row.Store();
        this.successCount++;
      }
      catch (EISKNError e)
      {
        this.failCount++;
        if (this.errorProtocol == null)
          throw;
        e.GenerateProtocol(this.errorProtocol.AddLine(""));
      }
      catch (System.Runtime.InteropServices.COMException e)
      {
        this.failCount++;
        System.IO.StringWriter sw = new System.IO.StringWriter();
        sw.WriteLine("Původní chybová zpráva : " + e.Message);
        EDataElement error = new EDataElement("Řádek nelze zapsat do tabulky.", sw.ToString(), dataElement, dataElement.SentenceNumber, dataElement.LineNumber);
        if (this.errorProtocol == null)
          throw error;
        error.GenerateProtocol(this.errorProtocol.AddLine(""));
      }
    }

    public void Dispose()
    {
      this.block = null;
      this.table = null;
    }
  }
}
