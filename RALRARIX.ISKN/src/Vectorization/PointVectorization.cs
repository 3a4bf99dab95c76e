/*
 * Builds ArcGIS point features from rows of configured attribute tables. Vectorize opens the
 * target feature class and stores its row buffer and insert cursor in the shared base fields. It
 * then runs CreatePoints once or twice. Each run asks JoinPointAndSourceTables for a cursor of id,
 * X and Y values: a plain search of a point table, an anti-join built by GetRowCursorForPointFc,
 * or an inner join of two tables. CreatePoints turns each row into a point, inserts it, and counts
 * errors against the configured limits. Inserts are flushed once at the end.
 */
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Geodatabase.Tables;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Properties;
using RALRARIX.Pro.Components.Protocols;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using System;
using System.Collections.Generic;
using System.Threading;

namespace RALRARIX.ISKN.Vectorization
{
    /// <summary>
    /// Point-specific vectorizer that uses the workspace, parameters, cancellation token, row and
    /// error counters and Report from its base class.
    /// </summary>
    public class PointVectorization : Vectorization
    {
        public PointVectorization(ISKNWorkspace workspace, FeatureClassVectorizeParameters fcParams, CancellationToken ct, VectorizeParameters parameters, int totalErrorCount) : base(workspace, fcParams, ct, parameters, totalErrorCount)
        {
        }

        public override void Vectorize(ISKNFeatureClass pointFc)
        {
            ISKNPointFeatureClass cemPointFc = (ISKNPointFeatureClass)pointFc;
            // The buffer and cursor are also stored in _rowBuffer and _insertCursor so
            // CreatePoints can use them. They are disposed when this block ends, so CreatePoints
            // must only run inside it.
            using (FeatureClass esriPointFc = _workspace.OpenFc(cemPointFc.Name))
            using (RowBuffer rowBuffer = _rowBuffer = esriPointFc.CreateRowBuffer())
            using (InsertCursor insertCursor = _insertCursor = esriPointFc.CreateInsertCursor())
            {
                QueryFilter queryFilter = null;
                // With a point-table relationship there are two passes: first the joined rows,
                // then the source rows that were left out of the join.
                if (cemPointFc.PointTableRelationship != null)
                {
                    CreatePoints(cemPointFc, esriPointFc, cemPointFc.PointTableRelationship, queryFilter);
                    queryFilter = new QueryFilter();
                    // The second pass keeps only rows whose Table1 key is null. An inner join on
                    // that key cannot match such rows, so no row is turned into a point by both
                    // passes.
                    queryFilter.WhereClause = string.Format("{0}.{1} IS NULL", _workspace.TableNamePrefix + cemPointFc.PointTableRelationship.Table1, cemPointFc.PointTableRelationship.Table1Key1);
                }
                CreatePoints(cemPointFc, esriPointFc, null, queryFilter);
                // Pending inserts are written here, after both passes. An exception thrown earlier
                // leaves the block without reaching this flush.
                _insertCursor.Flush();
            }
        }

        /// <summary>
        /// Reads id and coordinates from the cursor and inserts one point per row through the
        /// shared buffer and cursor. Errors are counted and either reported and skipped or
        /// rethrown, depending on SkipError.
        /// </summary>
        private void CreatePoints(ISKNPointFeatureClass fc, FeatureClass esriFc, ISKNTableRelationship relationship, QueryFilter qf)
        {
            string shapeFieldName = esriFc.GetDefinition().GetShapeField();

            // Points are built with a fixed spatial reference created from WKID 5514, not one read
            // from the target class.
            var refSys = SpatialReferenceBuilder.CreateSpatialReference(5514);
            // JoinPointAndSourceTables fills these with table-qualified names that match the
            // columns of the cursor it returns.
            string xFieldName = string.Empty;
            string yFieldName = string.Empty;
            string idFieldName = string.Empty;
            using (RowCursor rowCursor = JoinPointAndSourceTables(relationship, ref idFieldName, ref xFieldName, ref yFieldName, qf, fc.SourceTable.Name))
            {
                while (rowCursor.MoveNext())
                {
                    try
                    {
                        _ct.ThrowIfCancellationRequested();
                        using (Row row = rowCursor.Current)
                        {
                            // When the target is not truncated first, a row whose id already
                            // exists in the target is skipped, so rerunning does not duplicate
                            // points.
                            if (!_parameters.TruncateBefore)
                            {
                                QueryFilter idQueryFilter = new QueryFilter();
                                // With IdFieldName ID and a row id of 42, the clause is "ID = 42".
                                // The value is inserted as it is, without quotes.
                                idQueryFilter.WhereClause = string.Format("{0} = {1}", fc.IdFieldName, row[idFieldName]);
                                if (esriFc.GetCount(idQueryFilter) > 0)
                                {
                                    //Only create new points when there are no existing points
                                    continue;
                                }
                            }
                            // The ISKNException thrown here is handled by the catch below like any
                            // other point error.
                            if ((row[xFieldName] == null) || (row[yFieldName] == null))
                                throw new ISKNException(string.Format(Resources.ERR_VECTORIZE_COORDS_NULL, row[idFieldName], fc.SourceTable.Name), null, null, -1);

                            // Both source coordinates are negated: X 740000 and Y 1050000 give the
                            // point (-740000, -1050000). The casts expect double values; any other
                            // type throws and takes the generic error path below.
                            _rowBuffer[shapeFieldName] = MapPointBuilder.CreateMapPoint(-(double)row[xFieldName], -(double)row[yFieldName], refSys);
                            _rowBuffer[fc.IdFieldName] = row[idFieldName];
                        }
                        // Insert runs after the row is disposed; the shared buffer still holds the
                        // shape and id just written.
                        _insertCursor.Insert(_rowBuffer);
                        RowCount++;
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation is rethrown unchanged, so it is never counted or reported
                        // as a point error.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // TotalErrorCount is the counter compared with MaxErrorCount; ErrorCount
                        // is raised alongside it.
                        TotalErrorCount++;
                        ErrorCount++;
                        if (_parameters.SkipError)
                        {
                            if (ex is ISKNException)
                                Report(new ProtocolItem(ex.ToString(), ProtocolItemSeverity.Error, ex.InnerException));
                            else
                                Report(new ProtocolItem(string.Format(Resources.ERR_CREATING_POINT_GEOM, fc.Name), ProtocolItemSeverity.Error, ex));

                            // With MaxErrorCount 10, the tenth counted error stops the run with
                            // ERR_MAX_ERR_COUNT instead of moving on to the next row.
                            if (TotalErrorCount >= _parameters.MaxErrorCount)
                            {
                                throw new ISKNException(string.Format(Resources.ERR_MAX_ERR_COUNT, _parameters.MaxErrorCount.ToString()), null, null, -1);
                            }
                            else
                                continue;
                        }
                        // Without SkipError the first failure ends the run. ISKNExceptions pass
                        // through as they are; anything else is wrapped with the feature class
                        // name.
                        if (ex is ISKNException) throw;
                        throw new ISKNException(string.Format(Resources.ERR_CREATING_POINT_GEOM, fc.Name), ex, null, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Method joins point table with source table or other point table in order to create points for a given FeatureClass.
        /// It returns cursor for the resulting QueryDef
        /// </summary>
        /// <param name="relationships">List of TableRelationship from configuration that define how are the Point table
        /// and source, or other point table, joined</param>
        /// <param name="idFieldName">ID field name for points</param>
        /// <param name="xFieldName">X field name for points</param>
        /// <param name="yFieldName">Y field name for points</param>
        /// <returns>Result cursor for queried points</returns>
        private RowCursor GetRowCursorForPointFc(List<ISKNTableRelationship> relationships, string idFieldName, string xFieldName, string yFieldName, QueryFilter qf)
        {
            // Selects the rows of the first relationship's Table1 that have no matching Table2
            // row, using a left outer join plus IS NULL on the right key. With prefix X_, tables P
            // and L and keys PID and LPID, this gives "X_P LEFT OUTER JOIN X_L on X_P.PID =
            // X_L.LPID" where "X_L.LPID IS NULL". The list must have at least one item.
            string subFields = string.Format("{0}, {1}, {2}", idFieldName, xFieldName, yFieldName);

            string whereClauses = string.Format("{0}.{1} IS NULL", _workspace.TableNamePrefix + relationships[0].Table2, relationships[0].Table2Key1);
            string tables = string.Format("{0} LEFT OUTER JOIN {1} on {0}.{2} = {1}.{3}", _workspace.TableNamePrefix + relationships[0].Table1, _workspace.TableNamePrefix + relationships[0].Table2, relationships[0].Table1Key1, relationships[0].Table2Key1);
            // Only a second relationship adds another join and condition; any relationships after
            // the second are ignored.
            if (relationships.Count > 1)
            {
                whereClauses = string.Format("{0} AND {1}.{2} IS NULL", whereClauses, _workspace.TableNamePrefix + relationships[1].Table2, relationships[1].Table2Key1);
                // The left side of this join is relationships[1].Table1, which must already appear
                // in the tables joined so far.
                tables = string.Format("{0} LEFT OUTER JOIN {1} on {2}.{3} = {1}.{4}", tables, _workspace.TableNamePrefix + relationships[1].Table2, _workspace.TableNamePrefix + relationships[1].Table1, relationships[1].Table1Key1, relationships[1].Table2Key1);
            }
            // The caller's filter is ANDed after the parenthesised join conditions.
            if (qf != null)
                whereClauses = string.Format("({0}) AND {1}", whereClauses, qf.WhereClause);

            QueryDef queryDef = new QueryDef() { WhereClause = whereClauses, SubFields = subFields, Tables = tables };
            return _workspace.Database.Evaluate(queryDef, false);
        }

        /// <summary>
        /// Method joins point table with source table or other point table in order to create points for a given FeatureClass.
        /// It returns cursor for the resulting QueryDef
        /// </summary>
        /// <param name="relationship">TableRelationship from configuration that define how are the Point table
        /// and source, or other point table, joined. If it is null source table is queried for points and returned </param>
        /// <param name="idFieldName">ID field name for points</param>
        /// <param name="xFieldName">X field name for points</param>
        /// <param name="yFieldName">Y field name for points</param>
        /// <param name="sourceTableName">If relationship is null sourceTableName parameter is used as source table if source fc is point fc</param>
        /// <returns>Result cursor for queried points</returns>
        private RowCursor JoinPointAndSourceTables(ISKNTableRelationship relationship, ref string idFieldName, ref string xFieldName, ref string yFieldName, QueryFilter qf, string sourceTableName)
        {
            // Without a relationship, points come straight from the source table, which must be a
            // point table.
            if (relationship == null)
            {
                // If the source table is not configured as an ISKNPointTable, the as-cast gives
                // null and the next line throws.
                ISKNPointTable pointTable = VectorizationConfiguration.GetTableByName(sourceTableName) as ISKNPointTable;
                // The names are qualified with the prefixed table name, so they stay unambiguous
                // when used inside a join.
                idFieldName = string.Format("{0}.{1}", _workspace.TableNamePrefix + pointTable.Name, pointTable.IdFieldName);
                xFieldName = string.Format("{0}.{1}", _workspace.TableNamePrefix + pointTable.Name, pointTable.XFieldName);
                yFieldName = string.Format("{0}.{1}", _workspace.TableNamePrefix + pointTable.Name, pointTable.YFieldName);

                if (_parameters.Extent != null)
                {
                    Parameters.Extent extent = _parameters.Extent;
                    // Coordinate limits are added only when all four extent bounds are set.
                    if (extent.MaxX != null && extent.MaxY != null && extent.MinX != null && extent.MinY != null)
                    {
                        // The caller's filter object is changed in place, and the limits are added
                        // to the condition it already holds.
                        if (qf != null)
                            qf.WhereClause = AddCoordsQueryRestrictions(qf.WhereClause, xFieldName, yFieldName, _parameters);
                        else
                        {
                            qf = new QueryFilter();
                            qf.WhereClause = AddCoordsQueryRestrictions(string.Empty, xFieldName, yFieldName, _parameters);
                        }
                    }
                }
                if (_fcParams.FeatureIDs != null)
                {
                    // An empty ID list adds no restriction, just like a null one.
                    if (_fcParams.FeatureIDs.Count > 0)
                    {
                        if (qf != null)
                            qf.WhereClause = AddIDQueryRestrictions(qf.WhereClause, pointTable, _fcParams, _workspace.TableNamePrefix,null,null);
                        else
                        {
                            qf = new QueryFilter();
                            qf.WhereClause = AddIDQueryRestrictions(string.Empty, pointTable, _fcParams, _workspace.TableNamePrefix, null,null);
                        }
                    }
                }
                // The first line feature class found with the same source table decides the query.
                // Points then come only from rows without a match in its line relationship tables.
                foreach (var fc in VectorizationConfiguration.FeatureClasses)
                {
                    if (fc is ISKNLineFeatureClass)
                    {
                        if (fc.SourceTable.Name == sourceTableName)
                        {
                            ISKNLineFeatureClass lineFc = fc as ISKNLineFeatureClass;
                            return GetRowCursorForPointFc(lineFc.LineTableRelationships, idFieldName, xFieldName, yFieldName, qf);
                        }
                    }
                }
                // Otherwise the source table is searched directly; a null filter returns all of
                // its rows.
                using (var tbl = _workspace.OpenTable(sourceTableName))
                {
                    return tbl.Search(qf);
                }
            }
            else
            {
                // The filter argument is not used in this branch. The conditions start empty, and
                // only the extent and ID restrictions are added.
                string whereClauses = string.Empty;

                // The inner join keeps only Table1 rows that have a matching Table2 row. Ids come
                // from Table1 and coordinates from Table2, which must be a point table.
                string tables = string.Format("{0} INNER JOIN {1} on {0}.{2} = {1}.{3}", _workspace.TableNamePrefix + relationship.Table1, _workspace.TableNamePrefix + relationship.Table2, relationship.Table1Key1, relationship.Table2Key1);
                ISKNTable table1 = VectorizationConfiguration.GetTableByName(relationship.Table1);
                ISKNPointTable table2 = VectorizationConfiguration.GetTableByName(relationship.Table2) as ISKNPointTable;

                idFieldName = string.Format("{0}.{1}", _workspace.TableNamePrefix + table1.Name, table1.IdFieldName);
                xFieldName = string.Format("{0}.{1}", _workspace.TableNamePrefix + table2.Name, table2.XFieldName);
                yFieldName = string.Format("{0}.{1}", _workspace.TableNamePrefix + table2.Name, table2.YFieldName);

                string subFields = string.Format("{0}, {1}, {2}", idFieldName, xFieldName, yFieldName);

                if (_parameters.Extent != null)
                {
                    Parameters.Extent extent = _parameters.Extent;
                    if (extent.MaxX != null && extent.MaxY != null && extent.MinX != null && extent.MinY != null)
                        whereClauses = AddCoordsQueryRestrictions(whereClauses, xFieldName, yFieldName, _parameters);
                }
                if (_fcParams.FeatureIDs != null)
                {
                    // The ID restriction is applied to Table1, the table that supplies the point
                    // ids.
                    if (_fcParams.FeatureIDs.Count > 0)
                        whereClauses = AddIDQueryRestrictions(whereClauses, table1, _fcParams, _workspace.TableNamePrefix,null,null);
                }

                QueryDef queryDef = new QueryDef() { SubFields = subFields, Tables = tables, WhereClause = whereClauses };
                return _workspace.Database.Evaluate(queryDef, false);
            }
        }
    }
}
