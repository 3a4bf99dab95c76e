/*
 * Defines two groups of integer codes as const fields on structs: data states from -1 to 3, and
 * change-context codes from 1 to 3.
 */
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using RALRARIX.WSDP.API;

namespace RALRARIX.ISKNLib.Vfk
{
    public struct VfkDataState
    {
        public const int PAST = -1;
        public const int PRESENT = 0;
        public const int FUTURE = 1;
        public const int PROGRESS = 2;
        public const int DELETED = 3;
    }
    public struct VfkChangesContext
    {
        /// <summary>
        /// Codes start at 1, so zero matches none of them.
        /// </summary>
        public const int HISTORY = 1;
        public const int PRESERVE = 2;
        public const int VALIDATE = 3;
    }   
}
