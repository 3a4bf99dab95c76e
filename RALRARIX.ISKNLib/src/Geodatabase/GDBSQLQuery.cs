/*
 * Runs one SQL statement against a geodatabase and returns the table of a fixed name that the
 * statement is expected to produce. ExecuteQuery first deletes any leftover table of that name,
 * then picks a path by workspace type. Personal .mdb databases go through a Jet OLE DB connection,
 * and remote ones through the workspace's own ExecuteSQL. The opened table is kept in _result, and
 * Close deletes it, so the caller calls Close once finished with the result.
 */
using System;
using System.IO;
using System.Data.OleDb;
using System.Threading;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;

namespace RALRARIX.ISKNLib.Geodatabase
{
   public class GDBSQLQuery
   {
      protected string _sqlString;
      protected string _tempTableName;
      protected ITable _result;

      public GDBSQLQuery(string sSQLString, string sTempTableName)
      {
         _sqlString = sSQLString;
         _tempTableName = sTempTableName;

         _result = null;
      }

      protected ITable ExecuteQueryLocalGDB(ref IWorkspace pWorkspace)
      {
         string sConnection;

         // Only paths containing ".mdb" are accepted; any other local workspace, such as a file
         // geodatabase, raises EGDBSQLQuery with the path in the detail text.
         if (pWorkspace.PathName.Contains(".mdb"))
         {
            sConnection = String.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};User Id=admin;Password=;", pWorkspace.PathName);
         }
         else
         {
            StringWriter sw = new StringWriter();
            sw.WriteLine("Geodatabáze : '" + pWorkspace.PathName + "'");
            throw new EGDBSQLQuery(EGDBSQLQuery.EXC_INVALID_WORKSPACE, sw.ToString());
         }
                   
         OleDbConnection myConnection = new OleDbConnection(sConnection);
         myConnection.Open();
                    
         try
         {
            using (OleDbCommand myCommand = new OleDbCommand(_sqlString, myConnection))
            {
               myCommand.ExecuteNonQuery();
            }
         }
         finally
         {
            myConnection.Close();
         }
  
         // Opening the new table is retried while the COM error keeps this one code: up to 20
         // retries 500 ms apart, about 10 seconds in all. The 21st failure, or any other error, is
         // rethrown.
         int i = 0;
         while (true)
         {
            try
            {
               _result = (pWorkspace as IFeatureWorkspace).OpenTable(_tempTableName);
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
               if (comEx.ErrorCode != -2147220655 || i == 20)
               {
                  throw;
               }
               else
               {
                  Thread.Sleep(500);
                  i++;
                  continue;
               }
            }

            break;
         }

         return _result;
      }

      protected ITable ExecuteQueryRemoteGDB(IWorkspace pWorkspace)
      {
         pWorkspace.ExecuteSQL(_sqlString);

         return _result = (pWorkspace as IFeatureWorkspace).OpenTable(_tempTableName);
      }

      public ITable ExecuteQuery(IWorkspace pWorkspace)
      {
         // A table left from an earlier run is opened and then deleted through Close; a failed
         // open, for instance when no such table exists, is silently ignored.
         try
         {
            _result = (pWorkspace as IFeatureWorkspace).OpenTable(_tempTableName);
            Close();
         }
         catch (System.Exception)
         {
         }
         
         switch (pWorkspace.Type)
         {
            case esriWorkspaceType.esriLocalDatabaseWorkspace:
               return ExecuteQueryLocalGDB(ref pWorkspace);
            case esriWorkspaceType.esriRemoteDatabaseWorkspace:
               return ExecuteQueryRemoteGDB(pWorkspace);
            default:
               StringWriter sw = new StringWriter();
               sw.WriteLine("Geodatabáze : '" + pWorkspace.PathName + "'");
               throw new EGDBSQLQuery(EGDBSQLQuery.EXC_INVALID_WORKSPACE, sw.ToString());
         }            
      }

      /// <summary>
      /// Deletes the result table from the geodatabase and releases its COM object; any error is
      /// swallowed and leaves _result set.
      /// </summary>
      public void Close()
      {
         if (_result != null)
         {
            try
            {
               (_result as IDataset).Delete();
               ComReleaser.ReleaseCOMObject(_result);
               _result = null;
            }
            catch (System.Exception)
            {
            }
         }
      }
   }
}
