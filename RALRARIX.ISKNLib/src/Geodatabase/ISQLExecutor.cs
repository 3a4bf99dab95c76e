/*
 * Contract for an executor that collects named SQL queries, added one at a time or built by
 * CreateQueries from sources and an XML document. It runs them with Execute, can be stopped with
 * Abort, and reports through two events.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace RALRARIX.ISKNLib.Geodatabase
{
    public interface ISQLExecutor
    {
        void Abort();

        void AddQuery(string name, string sqlQuery);

        void CreateQueries(IDictionary<string, object> sources,
            System.Xml.XmlDocument configFile, IList<string> targets = null);

        /// <summary>
        /// Execute last added SQL statemenst to srcDB and DstDB
        /// </summary>
        void Execute();

        event ExecuteSQLEventHandler ExecuteSQLEvent;
        event ExecutorErrorEventHandler SQLErrorEvent;
    }
}
