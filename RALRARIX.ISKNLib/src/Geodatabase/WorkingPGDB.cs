/*
 * Manages a scratch personal geodatabase in the TEMP folder. The constructor creates it,
 * CopyTables brings named tables and feature classes over from another workspace, Clear empties it
 * between uses, and Delete removes the file. CreateNew can be called again to start over, and it
 * deletes the current database first. Workspace is null after a successful Delete until CreateNew
 * runs again.
 */
using System;
using System.Collections;
using System.IO;
using System.Data.OleDb;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;

namespace RALRARIX.ISKNLib.Geodatabase
{
    public class WorkingPGDB
    {
        private IWorkspace _workspace;

        public WorkingPGDB()
        {
            CreateNew();
        }

        public IWorkspace Workspace
        {
            get
            {
                return _workspace;
            }
        }

        /// <summary>
        /// True only for a local database workspace whose path ends in ".gdb"; a personal ".mdb" or
        /// a remote workspace gives false.
        /// </summary>
        public static bool IsFileGeodatabase(IWorkspace pWorkspace)
        {
            if (pWorkspace.Type == esriWorkspaceType.esriLocalDatabaseWorkspace &&
                pWorkspace.PathName.EndsWith(".gdb"))
                return true;

            return false;
        }

        public void CreateNew()
        {
            if (_workspace != null)
            {
                Delete();
            }

            // "ISKNTemp0.mdb" is tried first. While the chosen file exists, a random name from
            // ISKNTemp0.mdb to ISKNTemp999.mdb is tried instead, so the loop ends only once a free
            // name is found.
            string sDir = System.Environment.GetEnvironmentVariable("TEMP");
            string sNewDBName = "ISKNTemp0.mdb";

            while (new FileInfo(sDir + "\\" + sNewDBName).Exists)
                sNewDBName = "ISKNTemp" + new Random().Next(1000).ToString() + ".mdb";

            IWorkspaceFactory pWsFactory = new AccessWorkspaceFactoryClass();

            // A COM failure during creation is rethrown as EWorkingPGDB with the Czech message
            // "Cannot create working geodatabase" and the COM message as detail.
            try
            {
                IWorkspaceName pWsName = pWsFactory.Create(sDir, sNewDBName, null, 0);
                _workspace = ((IName)pWsName).Open() as IWorkspace;
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                throw new EWorkingPGDB("Nelze vytvořit pracovní geodatabázi.", comEx.Message);
            }
        }

        /// <summary>
        /// Each name is copied as a table and, separately, as a feature class. Each copy happens
        /// only when the source has a dataset of that type and name and the working database does
        /// not. Existing copies are never overwritten, names absent from the source are skipped
        /// without error, and list items must be strings.
        /// </summary>
        public void CopyTables(IWorkspace pSourceWorkspace, ArrayList tables)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IFeatureDataConverter pDataConverter = new FeatureDataConverter();
                comReleaser.ManageLifetime(pDataConverter);

                IWorkspaceName pOutputWorkspaceName = (((_workspace as IDataset).FullName) as IWorkspaceName);

                foreach (string table in tables)
                {
                    if (((IWorkspace2)pSourceWorkspace).get_NameExists(esriDatasetType.esriDTTable, table) &&
                        !((IWorkspace2)_workspace).get_NameExists(esriDatasetType.esriDTTable, table))
                    {
                        IDataset pdataset = ((IFeatureWorkspace)pSourceWorkspace).OpenTable(table) as IDataset;
                        IDatasetName pOutDatasetName = pdataset.FullName as IDatasetName;

                        IDatasetName pOutputTableName = new TableName();
                        pOutputTableName.Name = table;
                        pOutputTableName.WorkspaceName = pOutputWorkspaceName;

                        try
                        {
                            // Copies the whole table with no query filter, using the source's
                            // fields, an empty configuration keyword, a flush interval of 1000
                            // rows and no parent window; a failure becomes EWorkingPGDB carrying
                            // the table name.
                            pDataConverter.ConvertTable(pOutDatasetName, null, pOutputTableName, (pdataset as ITable).Fields, "", 1000, 0);
                        }
                        catch (System.Exception ex)
                        {
                            throw new EWorkingPGDB("Zdrojovou tabulku nelze zkopírovat do pracovní geodatabáze.", table, ex);
                        }
                    }

                    if (((IWorkspace2)pSourceWorkspace).get_NameExists(esriDatasetType.esriDTFeatureClass, table) &&
                        !((IWorkspace2)_workspace).get_NameExists(esriDatasetType.esriDTFeatureClass, table))
                    {                        
                        IFeatureClass pFeatureClass = ((IFeatureWorkspace)pSourceWorkspace).OpenFeatureClass(table);
                        IFeatureClassName pFcName = (pFeatureClass as IDataset).FullName as IFeatureClassName;

                        IFeatureClassName pOutFcName = new FeatureClassName();
                        pOutFcName.FeatureType = pFcName.FeatureType;
                        pOutFcName.ShapeFieldName = pFcName.ShapeFieldName;
                        pOutFcName.ShapeType = pFcName.ShapeType;
                        ((IDatasetName)pOutFcName).Name = table;
                        ((IDatasetName)pOutFcName).WorkspaceName = pOutputWorkspaceName;

                        // The geometry definition is taken from the source shape field, so the
                        // copy keeps its geometry type and spatial reference.
                        IGeometryDef pGeomDef = pFeatureClass.Fields.get_Field(pFeatureClass.FindField(pFeatureClass.ShapeFieldName)).GeometryDef;
 
                        try
                        {
                            pDataConverter.ConvertFeatureClass(pFcName, null, null, pOutFcName, pGeomDef, pFeatureClass.Fields, "", 1000, 0);
                        }
                        catch (System.Exception ex)
                        {
                            throw new EWorkingPGDB("Zdrojovou tabulku nelze zkopírovat do pracovní geodatabáze.", table, ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every table whose name is not in excludeTables, and a null list excludes
        /// nothing. The name test is an exact Contains on the list, and the first failure stops the
        /// loop with EWorkingPGDB.
        /// </summary>
        public void ClearTables(ArrayList excludeTables)
        {
            IEnumDatasetName enumDatasetName = _workspace.get_DatasetNames(esriDatasetType.esriDTTable);

            IDatasetName dsName = enumDatasetName.Next();
            while (dsName != null)
            {
                if (excludeTables == null || !excludeTables.Contains(dsName.Name))
                {
                    try
                    {
                        (_workspace as IFeatureWorkspaceManage).DeleteByName(dsName);
                    } 
                    catch(System.Runtime.InteropServices.COMException ex)
                    {
                        throw new EWorkingPGDB("Nelze smazat tabulku v pracovní geodatabázi.", dsName.Name, ex);
                    }
                }

                dsName = enumDatasetName.Next();
            }
        }

        /// <summary>
        /// Does the same for feature classes, deleting each dataset directly rather than by name.
        /// </summary>
        public void ClearFeatureClasses(ArrayList excludeFeatureClasses)
        {
            IEnumDataset enumDatasetName = _workspace.get_Datasets(esriDatasetType.esriDTFeatureClass);

            IDataset dataset = enumDatasetName.Next();
            while (dataset != null)
            {
                if (excludeFeatureClasses == null || !excludeFeatureClasses.Contains(dataset.Name))
                {
                    try
                    {
                        dataset.Delete();
                    }
                    catch (System.Runtime.InteropServices.COMException ex)
                    {
                        throw new EWorkingPGDB("Nelze smazat tabulku v pracovní geodatabázi.", dataset.Name, ex);
                    }
                }

                dataset = enumDatasetName.Next();
            }        
        }

        /// <summary>
        /// Tables are cleared before feature classes, and the database is then compacted when it
        /// reports that it can be; any compaction failure is ignored.
        /// </summary>
        public void Clear(ArrayList excludeDatasets)
        {
            ClearTables(excludeDatasets);
            ClearFeatureClasses(excludeDatasets);

            try
            {
                IDatabaseCompact pCompact = _workspace as IDatabaseCompact;
                if (pCompact.CanCompact())
                    pCompact.Compact();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any error is swallowed and leaves _workspace set. When CanDelete is false, the database
        /// file stays on disk but the workspace is still dropped.
        /// </summary>
        public void Delete()
        {
            if (_workspace != null)
            {
                try
                {
                    // A full collection followed by waiting for finalizers lets unreferenced COM
                    // wrappers be finalized before the delete is attempted.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    if ((_workspace as IDataset).CanDelete())
                    {
                        (_workspace as IDataset).Delete();
                    }
                    _workspace = null;
                }
                catch
                {
                }
            }
        }
    }
}
