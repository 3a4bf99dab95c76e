/*
 * Defines a COM-visible ArcMap toolbar that holds one command, the identification tool, and
 * supplies a shared error dialog. ArcMap reads Caption, Name and ItemCount, then asks GetItemInfo
 * for each position. The tool's handlers call the static ShowError to report any exception.
 */
using System;     
using System.Runtime.InteropServices;

using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.CATIDs;
using RALRARIX.ISKNLib;

namespace RALRARIX.ISKNView
{
  /// <summary>
  /// Vlastní nástrojová lišta
  /// </summary>
  [ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
  [ComVisible(true)]
  [Guid("181496CC-D820-4673-B93E-6C8508417C86")]
  public sealed class TToolBar : IToolBarDef
  {
    /// <summary>
    /// Serves as the toolbar caption, the tool's category and the error dialog title.
    /// </summary>
    public const String ApplicationCaption = "ISKN View";
    public const String ApplicationName = "ISKNView";

    public TToolBar()
    {
    }

    #region Component Category Registration

    [ComRegisterFunction()]
    [ComVisible(false)]
    static void RegisterFunction(String regKey)
    {
      MxCommandBars.Register(regKey);
    }

    [ComUnregisterFunction()]
    [ComVisible(false)]
    static void UnregisterFunction(String regKey)
    {
      MxCommandBars.Unregister(regKey);
    }

    #endregion

    #region IToolBarDef Members

    public string Caption
    {
      get { return ApplicationCaption; }
    }

    public string Name
    {
      get { return ApplicationName; }
    }

    //počet příkazů lišty
    public int ItemCount
    {
      // Must match the cases in GetItemInfo: raising it without adding a case makes GetItemInfo
      // throw EToolBar.
      get { return 1; }
    }
    
    //přepisujeme IToolBarDef.GetItemInfo tak, aby nám do lišty přidala
    //náš prvek
    public void GetItemInfo(int pos, IItemDef itemDef)
    {
      switch(pos)
      {
        //náš vlastní nástroj TIdentifyTool v této toolbars 
        case 0:
          // Must equal the full type name of TIdentifyTool so that ArcMap finds the registered
          // command.
          itemDef.ID = "RALRARIX.ISKNView.TIdentifyTool";
          break;
        default:
          throw new EToolBar(EToolBar.EXC_BAR_INVALID_COMMAND_INDEX);

      }
      itemDef.Group = false;
    }

    #endregion

    #region Public methods

    public static void ShowError(Exception e)
    {
      //slepíme zprávu a popis
      String Msg = e.Message;
      // For EISKNError a blank line and MoreDescription are appended, e.g. "Nelze nalézt vrstvu v
      // mapě.\n\n" followed by the detail. Other exceptions show only Message.
      if(e is EISKNError)
      {
        Msg = Msg + "\n\n" + ((EISKNError)e).MoreDescription;
      }                    

      global::System.Windows.Forms.MessageBox.Show(Msg,
                                           ApplicationCaption, 
                                           global::System.Windows.Forms.MessageBoxButtons.OK, 
                                           global::System.Windows.Forms.MessageBoxIcon.Error);
    }

    #endregion
  }
}
