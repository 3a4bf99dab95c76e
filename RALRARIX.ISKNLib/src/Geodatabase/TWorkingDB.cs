using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geometry;

namespace RALRARIX.ISKNLib.Geodatabase
{

	/// Třída reprezentující pracovní DB. V konstruktoru je geodatabáze vytvořena v adresáři Temp pro aktuálního
	/// uživatele. Metodou CopyTables() se do ní kopírují tabulky. Metodou Clear() se vymaže obsah geodatabáze
	/// kromě zadaných tabulek a tříd prvků. Metodou Delete() se geodatabáze odstraní.
	public class TWorkingDB
	{
		/// Pracovní prostředí
		private IWorkspace _Workspace;

		/// Konstruktor. Pokusí se vytvořit pracovní prostředí. 
		/// Pro plné pracovní prostředí kopírování tabulek spusťte metodou CopyTables.
		public TWorkingDB()
		{
			// Vytvoř unikátní jméno a cestu pro pracovní prostředí
			string Path=System.Environment.GetEnvironmentVariable("TEMP");
			string FName="ISKNTemp0.mdb";
			System.IO.FileInfo Info=new FileInfo(Path+@"\"+FName);
			// The fixed name is tried first, and random names follow until a free file name is
			// found in TEMP.
			while (Info.Exists)
			{
				FName="ISKNTemp"+new Random().Next(1000).ToString()+".mdb";
				Info=new FileInfo(Path+@"\"+FName);
			}

			// Získej třídu pro vytváření pracovního prostředí
			IWorkspaceFactory pWorkspaceFact=new AccessWorkspaceFactoryClass();
			// Pokus se vytvořit pracovní prostředí
			try
			{
				// Vytvoř pracovní prostředí
				IWorkspaceName pWorkspaceName=pWorkspaceFact.Create(Path,FName,null,0);
				// Získej implicitní pracovní prostředí
				_Workspace=((IName)pWorkspaceName).Open() as IWorkspace;
			}
			catch (COMException e)
			{
				// COM failures are wrapped, so callers catch only EWorkingDB.
				throw new EWorkingDB("Nelze vytvořit pracovní geodatabázi.",e.Message);
			}
		}

		/// Vlastnost s pracovním prostředí
		public IWorkspace Workspace
		{
			get
			{
				return _Workspace;
			}
		}

		/// Zjistí, zda pracovní prostředí je Geodatabáze ze souboru
		/// <param name="pWorkspace">Pracovní prostředí</param>
		/// <returns>True, pokud je Geodatabáze ze souboru</returns>
		static public bool IsFileGeodatabase(IWorkspace pWorkspace)
		{
			// Only a local database whose path ends in .gdb counts as a file geodatabase. A .mdb
			// path returns false.
			if (pWorkspace.Type==esriWorkspaceType.esriLocalDatabaseWorkspace 
				&& pWorkspace.PathName.EndsWith(".gdb")) return true;
			return false;
		}

		/// Kopíruje datový obsah z jednoho pracovního prostření do pracovního prostředí
		/// této třídy.
		/// <param name="pSourceWorkspace">Zdrojové pracovní prostředí</param>
		/// <param name="tables">Tabulky, které je třeba zkopírovat</param>
		public void CopyTables(IWorkspace pSourceWorkspace,ArrayList tables)
		{
			IFeatureDataConverter pFeatureConv=new FeatureDataConverterClass();
			IWorkspaceName pWorkspaceName=(_Workspace as IDataset).FullName as IWorkspaceName;
			// Projdi všechny zadané tabulky a kopíruj je
			foreach (string tn in tables)
			{
				// Je to tabulka?
				if ((pSourceWorkspace as IWorkspace2).get_NameExists(esriDatasetType.esriDTTable,tn) 
					&& !(_Workspace as IWorkspace2).get_NameExists(esriDatasetType.esriDTTable,tn))
				{
					// Získej tabulku
					IDataset dsTS=(pSourceWorkspace as IFeatureWorkspace).OpenTable(tn) as IDataset;
					IDatasetName pSrcDatasetName =dsTS.FullName as IDatasetName;
					// Nastav cílovou tabulku
					IDatasetName pDestDatasetName = new TableNameClass();
					pDestDatasetName.Name = tn;
					pDestDatasetName.WorkspaceName=pWorkspaceName;
					// Kopíruj tabulku
					try
					{
						// The source field set is passed unchanged. The empty where clause copies
						// all rows, with a flush interval of 1000.
						pFeatureConv.ConvertTable(pSrcDatasetName,null,pDestDatasetName,(dsTS as ITable).Fields, "", 1000, 0);
					}
					catch (Exception e)
					{
						throw new EWorkingDB("Zdrojovou tabulku nelze zkopírovat do pracovní geodatabáze.",tn,e);
					}
				}
				// Je to třída prvků?
				else if ((pSourceWorkspace as IWorkspace2).get_NameExists(esriDatasetType.esriDTFeatureClass,tn) 
					&& !(_Workspace as IWorkspace2).get_NameExists(esriDatasetType.esriDTFeatureClass,tn))
				{
					// Získej třídu prvků
					IFeatureClass fcFC=(pSourceWorkspace as IFeatureWorkspace).OpenFeatureClass(tn);
					IFeatureClassName pSrcFeatureClassName=(fcFC as IDataset).FullName as IFeatureClassName;
					// Nastav cílovou třídu prvků
					IFeatureClassName pDestFeatureClassName = new FeatureClassNameClass();
					// The destination keeps the source feature type, shape field and shape type,
					// so the copied features keep the same geometry type.
					pDestFeatureClassName.FeatureType = pSrcFeatureClassName.FeatureType;
					pDestFeatureClassName.ShapeFieldName = pSrcFeatureClassName.ShapeFieldName;
					pDestFeatureClassName.ShapeType =pSrcFeatureClassName.ShapeType;
					((IDatasetName)pDestFeatureClassName).Name =tn;
					((IDatasetName)pDestFeatureClassName).WorkspaceName=pWorkspaceName;
					// Získej gemetrickou definici
					IGeometryDef pGeomDef;
					// The geometry definition, including its spatial reference, is taken from the
					// source shape field.
					pGeomDef = fcFC.Fields.get_Field(fcFC.FindField(fcFC.ShapeFieldName)).GeometryDef;
					// Pokus se kopírovat
					try
					{
						pFeatureConv.ConvertFeatureClass(pSrcFeatureClassName,null,null,pDestFeatureClassName,pGeomDef,
							fcFC.Fields, "",1000,0);
					}
					catch (Exception e)
					{
						throw new EWorkingDB("Zdrojovou tabulku nelze zkopírovat do pracovní geodatabáze.",tn,e);
					}
				}
			}
			// Ukliď
			Marshal.ReleaseComObject(pFeatureConv);
		}

		/// Vymaže všechny tabulky kromě těch uvedenych v patřičném poli
		/// <param name="excludeTables">pole názvů tabulek, které se neodstraní</param>
		public void ClearTables(ArrayList excludeTables)
		{
			// Projdi všechny tabulky v pracovní geodatabázi a smaž je kromě témto, které se nemazou
			IEnumDataset pEnumerator=_Workspace.get_Datasets(esriDatasetType.esriDTTable);
			IDataset ds=pEnumerator.Next();
			while (ds!=null)
			{
				// A null list deletes every table. Names are compared with ArrayList.Contains,
				// which is case-sensitive.
				if (excludeTables==null || !excludeTables.Contains(ds.Name))
				{
					try
					{
						// The first delete failure stops the loop, so tables already deleted stay
						// deleted.
						ds.Delete();
					}
					catch (COMException e)
					{
						throw new EWorkingDB("Nelze smazat tabulku v pracovní geodatabázi.",ds.Name,e);
					}
				}
				ds=pEnumerator.Next();
			}
		}

		/// Vymaže všechny třídy prvků kromě těch uvedenych v patřičném poli
		/// <param name="excludeFeatureClasses">pole názvů tříd prvků, které se neodstraní</param>
		public void ClearFeatureClasses(ArrayList excludeFeatureClasses)
		{
			// Projdi všechny třídy prvků v pracovní geodatabázi a smaž je kromě témto, které se nemazou
			IEnumDataset pEnumerator=_Workspace.get_Datasets(esriDatasetType.esriDTFeatureClass);
			IDataset ds=pEnumerator.Next();
			while (ds!=null)
			{
				// A null list deletes every feature class. Names are compared exactly.
				if (excludeFeatureClasses==null || !excludeFeatureClasses.Contains(ds.Name))
				{
					try
					{
						ds.Delete();
					}
					catch (COMException e)
					{
						throw new EWorkingDB("Nelze smazat tabulku v pracovní geodatabázi.",ds.Name,e);
					}
				}
				ds=pEnumerator.Next();
			}
		}

		/// Plně maže databázi. Jen je důležité uvést názvy tabulek, které se nesmají odstranit. 
		public void Clear(ArrayList excludeDatasets)
		{
			// Tables are cleared first, then feature classes. Both use the same exclusion list, so
			// one name protects a dataset of either kind.
			ClearTables(excludeDatasets);
			ClearFeatureClasses(excludeDatasets);
			// Compact only shrinks the file. A failure here is ignored, because the data is
			// already cleared.
			try // Zmenši geodatabázi
			{
				IDatabaseCompact pDBCompact=_Workspace as IDatabaseCompact;
				pDBCompact.Compact();
			}
			catch
			{
			}
		}

		/// Smaže DB
		public void Delete()
		{
			if (_Workspace!=null)
			{
				// Pokusím se odstranit pracovní geodatabázi za předpokladu, že není otevřená v mabinu.
				try
				{
					// Runs pending finalizers first, so that unreferenced COM wrappers are
					// released before CanDelete is checked.
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
					// Delete is attempted only when the workspace reports it can be deleted. Any
					// failure is ignored and the file stays in TEMP.
					if ((_Workspace as IDataset).CanDelete())
						(_Workspace as IDataset).Delete();
				}
				catch
				{
				}
			}
		}
	}
}
