using System;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using System.IO;
using System.Data.OleDb;
using System.Threading;


namespace RALRARIX.ISKNLib.Geodatabase
{
	/// <summary>
	/// Třída <see cref="TGDBSQLQuery"/> slouží k pohodlnějšímu zacházení s 
	/// spuštěnými SQL příkazy.
	/// </summary>
	public class TGDBSQLQuery
	{
		/// <summary>
		/// Řetězec, který obsahuje SQL dotaz.
		/// </summary>
		protected string _SQLString;
		/// <summary>
		/// Název tabulky, která je jako výsledek SQL dotazu.
		/// </summary>
		protected string _TempTableName;
        /// <summary>
        /// Tabulka reprezentující výsledek dotazu.
        /// </summary>
		protected ITable _Result;



		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="sSQLString">SQL dotaz, který chceme spustit.</param>
		/// <param name="sTempTableName">Název tabulky, která bude vzniklá spuštěním dotazu.</param>
		public TGDBSQLQuery (string sSQLString, string sTempTableName)
		{
			_SQLString = sSQLString;
			_TempTableName = sTempTableName;
			_Result = null;
		}

		/// <summary>
		/// Spuštění SQL dotazu v lokální Geodatabázi reprezentované osobní databází.
		/// </summary>
		/// <param name="pWorkspace">Pracovní prostředí aktuální Geodatabáze.</param>
		/// <returns>Výsledná tabulka.</returns>
		protected ITable ExecuteQueryLocalGDB(ref IWorkspace pWorkspace)
		{
			string sProviderName;
			// The file extension decides between running the SQL through OLE DB Jet and running it
			// through the workspace itself.
			string sFullFilename = pWorkspace.PathName.ToString();
			OleDbConnection oleDB;
			OleDbCommand oleDBCommand;

			//Spustí SQL dotaz v databázi                                   
			if (sFullFilename.Contains(".mdb"))
			{
				sProviderName = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="
					+ pWorkspace.PathName + ";User Id=admin;Password=;";

				oleDB = new OleDbConnection(sProviderName);
				oleDBCommand = new OleDbCommand(_SQLString, oleDB); 
				oleDB.Open();
				try
				{
					oleDBCommand.ExecuteNonQuery();
				}
				finally
				{
					// The connection is closed even if the command fails, so the database file is
					// not left locked.
					oleDB.Close();
				}
			}
			else
			{
				pWorkspace.ExecuteSQL(_SQLString);
			}

            int i = 0;
            while (true)
            {
                // Výsledná tabulka nemusí být ihned dostupná - pokus se opakuje.
                try
                {
                    _Result = ((IFeatureWorkspace)pWorkspace).OpenTable(_TempTableName);
                    break;
                }
                catch (System.Runtime.InteropServices.COMException e)
                {
                    // Only this COM error is retried, at most 20 times at 500 ms each, so about 10
                    // seconds before it gives up and rethrows.
                    if (e.ErrorCode == -2147220655 && i < 20)
                    {
                        Thread.Sleep(500);
                        i++;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            return _Result;
		}

		/// <summary>
		/// Spuštění SQL dotazu ve vzdálené Geodatabázi.
		/// </summary>
		/// <param name="pWorkspace">Pracovní prostředí aktuální Geodatabáze.</param>
		/// <returns>Výsledná tabulka.</returns>
		protected ITable ExecuteQueryRemoteGDB(IWorkspace pWorkspace)
		{
            pWorkspace.ExecuteSQL(_SQLString);
            // Both the returned value and _Result are set, so Close can later delete this table.
            return _Result = ((IFeatureWorkspace)pWorkspace).OpenTable(_TempTableName);
		}

		/// <summary>
		/// Spuštění SQL dotazu.
		/// </summary>
		/// <param name="pWorkspace">Pracovní prostředí aktuální Geodatabáze.</param>
		/// <returns>Výsledná tabulka.</returns>
		public ITable	ExecuteQuery(IWorkspace pWorkspace)
		{
            // Případná dočasná tabulka z předchozího běhu se odstraní
            try
            {
                // Opening and closing a leftover result deletes the temp table from an earlier
                // run; a failure, such as the table not existing, is ignored.
                _Result = ((IFeatureWorkspace)pWorkspace).OpenTable(_TempTableName);
                this.Close();
            }
            catch (Exception)
            {
            }

			switch(pWorkspace.Type)
			{
				case esriWorkspaceType.esriLocalDatabaseWorkspace:
					// The workspace is passed by ref, but the method never reassigns it.
					return this.ExecuteQueryLocalGDB(ref pWorkspace);
				case esriWorkspaceType.esriRemoteDatabaseWorkspace:
					return this.ExecuteQueryRemoteGDB(pWorkspace);
				default:
					StringWriter sb = new StringWriter();
					sb.WriteLine("Geodatabáze : '" + pWorkspace.PathName +"'");
					throw new EGDBSQLQuery("Zadána neplatná geodatabáze (typ).",
						sb.ToString());
			}
		}

		/// <summary>
		/// Uzavření výsledné tabulky - mazání dočasných tabulek.
		/// </summary>
		public void Close()
		{
			if(_Result != null)
			{
				// Delete and release errors are swallowed, and in that case _Result stays set.
				try
				{
					((IDataset)_Result).Delete();
					ComReleaser.ReleaseCOMObject(_Result);
					_Result = null;
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
