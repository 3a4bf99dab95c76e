using System;
using RALRARIX.ISKNLib;
using System.IO;
using System.Reflection;

namespace RALRARIX.ISKNView
{
  /// <summary>
  /// Třída nastavení aplikace ISKNView
  /// </summary>
  public class TSettings
  {
    public string EncodingString;
    public string ISKNDataFilename;
    public string ParXSLFilename;
    public string BudXSLFilename;
    public string LVXSLFilename;
    public string KN_URLFilename;

        public TSettings()
        {
          //nastavíme defaulty nastavení
          EncodingString = "UTF-8";
          //opravíme cesty k souborům

          //získáme cestu k této DLL komponentě a ta nám určí cestu k dalším souborům
          String DLLPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
          //ačkoliv ne příliš elegantní, tak nastavíme cestu na default name
          ISKNDataFilename = DLLPath + @"\Templates\ISKNData.xml";
          // All template paths hang off the folder holding this assembly, so the Templates folder
          // must be deployed beside the DLL.
          ParXSLFilename = DLLPath + @"\Templates\Parcela.xslt";
          BudXSLFilename = DLLPath + @"\Templates\Budova.xslt";
          LVXSLFilename = DLLPath + @"\Templates\LV.xslt";
          KN_URLFilename = DLLPath + @"\Templates\KN_URL.xml";
        }
  }
}
