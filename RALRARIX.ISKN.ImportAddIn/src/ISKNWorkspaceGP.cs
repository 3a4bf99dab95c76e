/*
 * Workspace subtype that appends one dataset into another by running the geoprocessing Append tool
 * asynchronously and raising an ISKNException when the run fails.
 */
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Properties;
using RALRARIX.ISKN.Geodatabase;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Geoprocessing;
using System;
using System.Threading.Tasks;

namespace RALRARIX.ISKN.ImportAddIn
{
    public class ISKNWorkspaceGP : ISKNWorkspace
    {
        #region Constructors
        public ISKNWorkspaceGP(string path, string tableNamePrefix) : base(path, tableNamePrefix)
        {
        }
        #endregion

        #region ISKN Methods
        public async Task AppendData(string inputPath, string outputPath)
        {
            // The two paths become the tool's first two parameters, input then target; awaiting
            // returns once the tool has finished.
            IGPResult result = await Geoprocessing.ExecuteToolAsync("Append_management", Geoprocessing.MakeValueArray(inputPath, outputPath));

            // Both paths go into the error message so the failing pair can be identified.
            if (result.IsFailed)
                throw new ISKNException(string.Format(Resources.ERR_APPEND, inputPath, outputPath));
        }
        #endregion
    }
}
