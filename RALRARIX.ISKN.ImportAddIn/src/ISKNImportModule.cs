/*
 * Add-in module that finds itself through the framework once, caches that instance, and always
 * allows the host to unload it.
 */
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;

namespace RALRARIX.ISKN.ImportAddIn
{
    internal class ISKNImportModule : Module
    {
        #region Properties
        private static ISKNImportModule _this = null;

        /// <summary>
        /// Retrieve the singleton instance to this module here
        /// </summary>
        public static ISKNImportModule Current
        {
            get
            {
                // The first access looks the module up by its id string and stores it; later calls
                // reuse the stored instance, and a null result is looked up again next time.
                return _this ??
                    (_this = (ISKNImportModule)FrameworkApplication.FindModule("ISKNImportModule"));
            }
        }
        #endregion

        #region Overrides
        protected override bool CanUnload()
        {
            return true;
        }
        #endregion
    }
}
