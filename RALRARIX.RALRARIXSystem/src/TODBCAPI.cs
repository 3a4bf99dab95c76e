/*
 * Creates or changes an ODBC data source for an Access database through the installer function
 * SQLConfigDataSource.
 */
using System;
using System.Runtime.InteropServices;

namespace RALRARIX.RALRARIXSystem {
    public class TODBCAPI {
        [DllImport("ODBCCP32.dll")]
        public static extern bool SQLConfigDataSource(IntPtr hwndParent, int fRequest, string sDriver, string sAttributes);
        public static bool SQLConfigAccessDataSource(IntPtr hwndParent, int fRequest, string sDSNCaption, string sDBPath) {
            // Attribute pairs are separated by \0, and the marshaled string's own terminator ends
            // the list.
            return SQLConfigDataSource(hwndParent, fRequest, "Microsoft Access Driver (*.MDB)\0", "DSN=" + sDSNCaption + "\0Uid=Admin\0pwd=\0DBQ=" + sDBPath + "\0");
        }
    }
}
