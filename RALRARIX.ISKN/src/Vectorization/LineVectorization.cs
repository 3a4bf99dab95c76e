/*
 * Builds line features in a target feature class from vertex rows read out of joined source
 * tables. Vectorize asks GetQueryDefForLineFc for one query per line-table relationship and, when
 * an extent produced an ID list, runs that query in IN batches. ProcessLineVectorization walks the
 * ordered rows and gathers consecutive rows of one ID into a point list. CreateLineFeature turns
 * each gathered list into a geometry chosen by the connection type and inserts it through the row
 * buffer and insert cursor that Vectorize keeps open. Errors are counted against the shared total
 * and either reported or rethrown. When a replacement feature class name is given, rows that were
 * overwritten are deleted after the inserts are flushed.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Geodatabase.Tables;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Properties;
using RALRARIX.Pro.Components.Protocols;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;

namespace RALRARIX.ISKN.Vectorization
{
    /// <summary>
    /// Line-specific vectorization: the workspace, parameters, cancellation token, error counters,
    /// RowCount, Report and the _rowBuffer/_insertCursor fields it fills are inherited, not
    /// declared here.
    /// </summary>
    public class LineVectorization : Vectorization
    {
        /// <summary>
        /// Object IDs of target rows being replaced by newly inserted lines. CreateLineFeature adds
        /// them only after a successful insert, and Vectorize deletes them in one call after the
        /// flush, so a row is removed only once its replacement has been written.
        /// </summary>
        List<long> oidsToDelete = new List<long>();
        /// <summary>
        /// When non-empty, CreateLineFeature replaces existing IDs instead of skipping them, and
        /// the value is also handed to the ID restriction of the query.
        /// </summary>
        private readonly string extraFcToVectorize;
        /// <summary>
        /// Passes the shared settings and the running error total to the base; a null
        /// extraFcToVectorize keeps the skip-existing behaviour.
        /// </summary>
        public LineVectorization(
            ISKNWorkspace workspace,
            FeatureClassVectorizeParameters fcParams,
            CancellationToken ct,
            VectorizeParameters parameters,
            int totalErrorCount,
            string extraFcToVectorize = null)
            : base(workspace, fcParams, ct, parameters, totalErrorCount)
        {
            this.extraFcToVectorize = extraFcToVectorize;
        }

        public override void Vectorize(ISKNFeatureClass lineFc)
        {
            // The cast requires a line feature class; any other ISKNFeatureClass throws
            // InvalidCastException here.
            ISKNLineFeatureClass fc = (ISKNLineFeatureClass)lineFc;
            using (FeatureClass esriFc = _workspace.OpenFc(fc.Name))
            {
                // _rowBuffer and _insertCursor are kept in fields so CreateLineFeature can reuse
                // one buffer for every insert; they are valid only inside these using blocks.
                using (_rowBuffer = esriFc.CreateRowBuffer())
                {
                    using (_insertCursor = esriFc.CreateInsertCursor())
                    {
                        foreach (ISKNTableRelationship relationship in fc.LineTableRelationships)
                        {
                            string xFieldName = string.Empty;
                            string yFieldName = string.Empty;
                            string connectionTypeFieldName = string.Empty;
                            string orderFieldName = string.Empty;

                            // The four names come back fully qualified (prefix, table, field) and
                            // are the same keys ProcessLineVectorization reads from each row. iDs
                            // stays null unless a complete extent was given.
                            QueryDef qd = GetQueryDefForLineFc(
                                relationship,
                                ref xFieldName,
                                ref yFieldName,
                                ref orderFieldName,
                                ref connectionTypeFieldName,
                                out List<string> iDs,
                                fc.Attributes);
                            // No extent: the query runs once with only its own where clause.
                            if (iDs == null)
                            {
                                ProcessLineVectorization(qd, fc, esriFc, xFieldName, yFieldName, orderFieldName, connectionTypeFieldName);
                            }
                            else
                            {
                                if (iDs.Count == 0)
                                {
                                    // An extent query that matched no line skips only this
                                    // relationship. Later relationships, the Flush and the deletion
                                    // of replaced rows still run.
                                    continue;
                                }
                                else
                                {
                                    // Splits the extent-matched IDs into IN lists of at most 999
                                    // values, each ANDed with the query's own where clause, which
                                    // is saved first because qd.WhereClause is overwritten for
                                    // every batch. With 2500 IDs, index 999 closes the batch
                                    // 0..998 and seeds the next with ID 999, index 1998 closes
                                    // 999..1997, and the leftover 1998..2499 (502 IDs) runs after
                                    // the loop.
                                    List<string> idsToProcess = new List<string>();
                                    string originalWhereClause = qd.WhereClause;
                                    int maxIdCount = 1;
                                    for (int i = 0; i < iDs.Count; i++)
                                    {
                                        // 999 * maxIdCount is the first index of the next batch;
                                        // reaching it runs the current batch.
                                        if (i < (999 * maxIdCount))
                                        {
                                            idsToProcess.Add(iDs.ElementAt(i));
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(originalWhereClause))
                                            {
                                                qd.WhereClause = string.Format("{0}.{1} IN ({2})",
                                                    _workspace.TableNamePrefix + fc.SourceTable.Name,
                                                    fc.SourceTable.IdFieldName,
                                                    string.Join(", ", idsToProcess));
                                            }
                                            else
                                            {
                                                qd.WhereClause = string.Format("({0}) AND ({1}.{2} IN ({3}))",
                                                    originalWhereClause,
                                                    _workspace.TableNamePrefix + fc.SourceTable.Name,
                                                    fc.SourceTable.IdFieldName,
                                                    string.Join(", ", idsToProcess));
                                            }
                                            // Each batch inserts through the same cursor; nothing
                                            // is flushed between batches.
                                            ProcessLineVectorization(qd, fc, esriFc, xFieldName, yFieldName, orderFieldName, connectionTypeFieldName);
                                            // vycistit pro dalsi iteraci
                                            idsToProcess.Clear();
                                            // dat tam i polygon, ktery by jinak preskocil v pripade iDs.Count%999 != 0
                                            idsToProcess.Add(iDs.ElementAt(i));
                                            maxIdCount++;
                                        }
                                    }
                                    // The last batch holds at least one ID here, because the list
                                    // was non-empty and every flush reseeds it with the current
                                    // ID.
                                    if (string.IsNullOrEmpty(originalWhereClause))
                                    {
                                        qd.WhereClause = string.Format("{0}.{1} IN ({2})",
                                            _workspace.TableNamePrefix + fc.SourceTable.Name,
                                            fc.SourceTable.IdFieldName,
                                            string.Join(", ", idsToProcess));
                                    }
                                    else
                                    {
                                        qd.WhereClause = string.Format("({0}) AND ({1}.{2} IN ({3}))",
                                            originalWhereClause,
                                            _workspace.TableNamePrefix + fc.SourceTable.Name,
                                            fc.SourceTable.IdFieldName,
                                            string.Join(", ", idsToProcess));
                                    }
                                    ProcessLineVectorization(qd, fc, esriFc, xFieldName, yFieldName, orderFieldName, connectionTypeFieldName);
                                }
                            }
                        }
                        // Pushes buffered inserts before the cursor is disposed; the deletion
                        // below runs only afterwards.
                        _insertCursor.Flush();
                    }
                    // Only replace mode collects OIDs to delete; DeleteRows fills
                    // targetCountAfterDelete, which is reported as a debug summary.
                    if (!string.IsNullOrEmpty(extraFcToVectorize))
                    {
                        if (oidsToDelete.Count > 0)
                        {
                            int targetCountAfterDelete = 0;
                            _workspace.DeleteRows(esriFc, oidsToDelete, _ct, ref targetCountAfterDelete);
                            Report(new SummaryProtocolItem(
                            string.Format(Resources.STATUS_PARTIAL_VECTORIZATION_DELETE, fc.Name, targetCountAfterDelete),
                            ProtocolItemSeverity.Debug,
                            fc.Name,
                            0,
                            0,
                            targetCountAfterDelete,
                            0));
                        }
                    }
                }
            }
        }

        private void ProcessLineVectorization(QueryDef qd, ISKNLineFeatureClass fc, FeatureClass esriFc, string xFieldName, string yFieldName, string orderFieldName, string connectionTypeFieldName)
        {
            using (RowCursor rowCursor = _workspace.Database.Evaluate(qd, false))
            {
                // Row values are read by the qualified names used in the query's select list.
                string idFieldName = string.Format("{0}.{1}", _workspace.TableNamePrefix + fc.SourceTable.Name, fc.SourceTable.IdFieldName);
                string geomField = esriFc.GetDefinition().GetShapeField();

                // Every vertex gets the spatial reference built from WKID 5514.
                SpatialReference mapSpatRef = SpatialReferenceBuilder.CreateSpatialReference(5514);
                List<MapPoint> points = new List<MapPoint>();
                // iD, currentOrderValue, currentConnectionTypeValue, points and attributes hold
                // the state of the line being gathered; -1 is the start value before any line
                // exists.
                double iD = -1;
                double currentOrderValue = -1;
                string currentConnectionTypeValue = string.Empty;

                List<object> attributes = new List<object>();

                do
                {
                    try
                    {
                        _ct.ThrowIfCancellationRequested();
                        if (!rowCursor.MoveNext())
                        {
                            // The last gathered line still has to be written; an empty list means
                            // nothing was gathered or the line was dropped after an error.
                            if (points.Count != 0)
                            {
                                CreateLineFeature(fc, esriFc, points, iD, currentConnectionTypeValue, attributes, geomField);
                            }
                            break;
                        }
                        using (Row row = rowCursor.Current)
                        {
                            // Only writing the previous line is guarded here, so a failure in
                            // CreateLineFeature is counted and, with SkipError, reported while the
                            // current row still starts the next line below.
                            try
                            {
                                // The unboxing cast requires the ID column to arrive as a boxed
                                // double; any other type throws InvalidCastException.
                                if (iD != (double)row[idFieldName])
                                {
                                    if (points.Count != 0)
                                    {
                                        CreateLineFeature(fc, esriFc, points, iD, currentConnectionTypeValue, attributes, geomField);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                TotalErrorCount++;
                                ErrorCount++;
                                if (_parameters.SkipError)
                                {
                                    if (ex is ISKNException)
                                    {
                                        Report(new ProtocolItem(ex.ToString(), ProtocolItemSeverity.Warning, ex.InnerException));
                                    }
                                    else
                                    {
                                        Report(new ProtocolItem(string.Format(Resources.ERR_CREATING_LINE_GEOM, fc.Name),
                                    ProtocolItemSeverity.Warning, ex));
                                    }
                                    // The limit is checked after counting, so with MaxErrorCount 3
                                    // the third error throws.
                                    if (!(TotalErrorCount < _parameters.MaxErrorCount))
                                    {
                                        throw new ISKNException(string.Format(Resources.ERR_MAX_ERR_COUNT, _parameters.MaxErrorCount.ToString()));
                                    }
                                }
                                else
                                {
                                    if (ex is ISKNException)
                                    {
                                        throw;
                                    }
                                    throw new ISKNException(string.Format(Resources.ERR_CREATING_LINE_GEOM, fc.Name), ex);
                                }
                            }
                            // Same ID extends the current line, a different ID starts a new one.
                            // An empty list with the same ID means this line was dropped after an
                            // error, so its remaining rows are ignored.
                            if (iD == (double)row[idFieldName])
                            {
                                if (points.Count != 0)
                                {
                                    CheckFields(idFieldName, xFieldName, yFieldName, orderFieldName, connectionTypeFieldName, row, fc.SourceTable.Name);
                                    // Two rows with the same order value for one ID add no second
                                    // vertex; they can only fill a missing second parcel attribute
                                    // below.
                                    if (currentOrderValue == (double)row[orderFieldName])
                                    {
                                        if (fc.Attributes != null)
                                        {
                                            if (fc.Attributes.Count > 1)
                                            {
                                                // When the first two attributes are PAR_ID_1 and
                                                // PAR_ID_2 and PAR_ID_2 is still null, the duplicate
                                                // row supplies it: its PAR_ID_2 if its PAR_ID_1
                                                // equals the kept one, otherwise its PAR_ID_1. Kept
                                                // (A, null) plus row (B, x) gives (A, B); plus row
                                                // (A, C) gives (A, C).
                                                if (fc.Attributes.ElementAt(0) == "PAR_ID_1" && fc.Attributes.ElementAt(1) == "PAR_ID_2")
                                                {
                                                    if (attributes[1] == null)
                                                    {
                                                        attributes.RemoveAt(1);
                                                        object par1Value = row[string.Format("{0}.{1}", _workspace.TableNamePrefix + fc.SourceTable.Name, fc.Attributes[0])];
                                                        if (attributes[0].Equals(par1Value))
                                                        {
                                                            attributes.Add(row[string.Format("{0}.{1}", _workspace.TableNamePrefix + fc.SourceTable.Name, fc.Attributes[1])]);
                                                        }
                                                        else
                                                        {
                                                            attributes.Add(par1Value);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // X and Y are both negated before the point is built, the
                                        // same as for the first vertex of a line.
                                        points.Add(new MapPointBuilder(-(double)row[xFieldName],
                                                    -(double)row[yFieldName], mapSpatRef).ToGeometry());
                                        // The order value is compared only with the previous
                                        // row's, so the ORDER BY is what makes equal values
                                        // neighbours.
                                        currentOrderValue = (double)row[orderFieldName];
                                    }
                                }
                            }
                            else
                            {
                                if (iD != (double)row[idFieldName])
                                {
                                    // Starting a new line: connection type and attribute values
                                    // are taken from the first row of the ID only.
                                    iD = (double)row[idFieldName];
                                    CheckFields(idFieldName, xFieldName, yFieldName, orderFieldName, connectionTypeFieldName, row, fc.SourceTable.Name);
                                    currentOrderValue = (double)row[orderFieldName];
                                    // Kept as text because CreateLineFeature matches it against
                                    // string codes such as "3" or a "15" prefix.
                                    currentConnectionTypeValue = row[connectionTypeFieldName].ToString();
                                    points.Clear();
                                    points.Add(new MapPointBuilder(-(double)row[xFieldName],
                                                    -(double)row[yFieldName], mapSpatRef).ToGeometry());
                                    if (fc.Attributes != null)
                                    {
                                        // Values are read in the order of fc.Attributes, which
                                        // CreateLineFeature relies on to write them back by index.
                                        attributes.Clear();
                                        foreach (string att in fc.Attributes)
                                        {
                                            attributes.Add(row[string.Format("{0}.{1}", _workspace.TableNamePrefix + fc.SourceTable.Name, att)]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (OperationCanceledException) { throw; }
                    catch (Exception ex)
                    {
                        // Cancellation is rethrown by the handler above, so it never counts as an
                        // error; everything else from the row, including CheckFields and cast
                        // failures, lands here.
                        TotalErrorCount++;
                        ErrorCount++;
                        if (_parameters.SkipError)
                        {
                            // If the inner handler already threw the limit exception, the total
                            // was raised there; this undoes the second increment and lets that
                            // exception through. With MaxErrorCount 3, the inner throw happens at
                            // 3, the total reaches 4 here, drops back to 3 and the exception is
                            // rethrown.
                            if (TotalErrorCount > _parameters.MaxErrorCount)
                            {
                                TotalErrorCount--; // To avoid double counting the error.
                                throw;
                            }
                            if (ex is ISKNException)
                            {
                                Report(new ProtocolItem(ex.ToString(), ProtocolItemSeverity.Warning, ex.InnerException));
                            }
                            else
                            {
                                Report(new ProtocolItem(string.Format(Resources.ERR_CREATING_LINE_GEOM, fc.Name), ProtocolItemSeverity.Warning, ex));
                            }
                            if (!(TotalErrorCount < _parameters.MaxErrorCount))
                            {
                                throw new ISKNException(string.Format(Resources.ERR_MAX_ERR_COUNT, _parameters.MaxErrorCount.ToString()));
                            }
                            // Clearing drops the line being gathered, so no partial geometry is
                            // written and later rows of the same ID are ignored until a new ID
                            // arrives.
                            points.Clear();
                            attributes.Clear();
                        }
                        else
                        {
                            // Without SkipError the first error ends the run; ISKNException passes
                            // unchanged, anything else is wrapped with the feature class name.
                            if (ex is ISKNException)
                            {
                                throw;
                            }
                            throw new ISKNException(string.Format(Resources.ERR_CREATING_LINE_GEOM, fc.Name), ex);
                        }
                    }
                } while (rowCursor.Current != null);
            }
        }

        /// <summary>
        /// Turns one gathered point list into a row: applies the replace or skip rule, builds the
        /// geometry from the connection type, copies ID and attributes into the shared buffer and
        /// inserts it. Geometry, ID and listed attributes are set on every call, so no value
        /// carries over from the previous line.
        /// </summary>
        private void CreateLineFeature(ISKNLineFeatureClass fc, FeatureClass esriFc, List<MapPoint> points, double iD, string previousConnectionType, List<object> attributes, string geomField)
        {
            long? oidToDelete = null;
            // Replace mode: an existing target row with this ID is not skipped; its OID is noted
            // and deleted after all inserts.
            if (!string.IsNullOrEmpty(extraFcToVectorize))
            {
                QueryFilter qf = new QueryFilter();
                qf.WhereClause = string.Format("{0} = {1}", fc.IdFieldName, iD);
                using (Row existingRow = _workspace.GetRow(fc.Name, qf))
                {
                    if (existingRow != null)
                    {
                        // The OID is read as text and parsed into a long.
                        oidToDelete = long.Parse(existingRow[esriFc.GetDefinition().GetObjectIDField()].ToString());
                    }
                }
            }
            else if (!_parameters.TruncateBefore)
            {
                // Check whether the ID is already vectorized in the target fc.
                QueryFilter qf = new QueryFilter();
                qf.WhereClause = string.Format("{0} = {1}", fc.IdFieldName, iD);
                // When the target was not truncated, an ID already present there is skipped
                // without inserting or counting a row.
                if (esriFc.GetCount(qf) > 0)
                {
                    return;
                }
            }

            // Point counts per type: "3" exactly two, "4" and "11" at least two, "15" and "16"
            // exactly three, and a "15" code carrying a decimal radius exactly one centre point. A
            // wrong count throws ISKNException with that type's message.
            switch (previousConnectionType)
            {
                case "3":
                    _rowBuffer[geomField] = BuildStraightLine(points, fc.Name, iD);
                    break;

                case "4":
                    _rowBuffer[geomField] = BuildPolyline(points, fc.Name, iD);
                    break;

                case "11":
                    _rowBuffer[geomField] = BuildCurve(points, fc.Name, iD);
                    break;

                case "15":
                    // Single arc or circle segments are wrapped in a one-segment polyline for the
                    // shape field.
                    _rowBuffer[geomField] = PolylineBuilder.CreatePolyline((Segment)BuildCircleThreePoints(points, fc.Name, iD));
                    break;

                case "16":
                    _rowBuffer[geomField] = PolylineBuilder.CreatePolyline((Segment)BuildArc(points, fc.Name, iD));
                    break;

                default:
                    // A code such as "15 r 2.50" yields radius 2.50 from the first
                    // digits-dot-digits run; a code like "150" has no such run and throws.
                    if (previousConnectionType.StartsWith("15"))
                    {
                        bool conversionOk = Double.TryParse(Regex.Match(previousConnectionType, @"\d+[.]\d+").Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double radius);
                        if (conversionOk)
                        {
                            _rowBuffer[geomField] = PolylineBuilder.CreatePolyline((Segment)BuildCircleUsingRadius(points, radius, fc.Name, iD));
                            break;
                        }
                        else
                        {
                            throw new ISKNException(string.Format(Resources.ERR_CIRCLE_RADIUS, iD));
                        }
                    }

                    // Unknown connection types still insert a row, with a null geometry.
                    _rowBuffer[geomField] = null;
                    break;
            }

            // The ID is written as the double read from the source rows.
            _rowBuffer[fc.IdFieldName] = iD;
            if (fc.Attributes != null)
            {
                for (int i = 0; i < fc.Attributes.Count; i++)
                {
                    // Values are matched by position to fc.Attributes, as filled when the line's
                    // first row was read.
                    _rowBuffer[fc.Attributes[i]] = attributes[i];
                }
            }
            _insertCursor.Insert(_rowBuffer);
            if (oidToDelete.HasValue)
            {
                // Recorded only after Insert returned, so a failed insert leaves the old row in
                // place.
                oidsToDelete.Add(oidToDelete.Value);
            }
            // RowCount counts inserted lines, not source rows.
            RowCount++;
        }

        /// <summary>
        /// Connection type 11 is built as a polyline through all points in order, exactly like type
        /// 4; no curve segments are created.
        /// </summary>
        private Polyline BuildCurve(List<MapPoint> points, string name, double id)
        {
            if (points.Count >= 2)
            {
                return PolylineBuilder.CreatePolyline(points);
            }

            throw new ISKNException(string.Format(Resources.ERR_VECTORIZE_BUILDING_CURVE, id, name, points.Count));
        }

        /// <summary>
        /// Fits an arc through the three points and rebuilds it as a full clockwise circle around
        /// the arc's centre, using the semi-major axis as radius.
        /// </summary>
        private EllipticArcSegment BuildCircleThreePoints(List<MapPoint> points, string name, double id)
        {
            if (points.Count == 3)
            {
                EllipticArcSegment arc = BuildArc(points, name, id);

                // The centre comes back as a coordinate, so it is wrapped in a point with the
                // first vertex's spatial reference, as BuildCircleUsingRadius takes a single
                // MapPoint.
                MapPoint center = MapPointBuilder.CreateMapPoint(arc.CenterPoint, points.ElementAt(0).SpatialReference);
                return BuildCircleUsingRadius(new List<MapPoint> { center }, arc.SemiMajorAxis, name, id);
            }

            throw new ISKNException(string.Format(Resources.ERR_VECTORIZE_BUILDING_CIRCLE, id, name, points.Count));
        }

        /// <summary>
        /// points[0] is the start, points[2] the end and points[1] a point the arc passes through,
        /// so the vertex order from the order field decides the arc.
        /// </summary>
        private EllipticArcSegment BuildArc(List<MapPoint> points, string name, double id)
        {
            if (points.Count == 3)
            {
                return EllipticArcBuilder.CreateEllipticArcSegment(points[0], points[2], new Coordinate2D(points[1].X, points[1].Y));
            }

            throw new ISKNException(string.Format(Resources.ERR_VECTORIZE_BUILDING_ARC, id, name, points.Count));
        }

        /// <summary>
        /// Needs exactly one point, the centre; the circle is drawn clockwise in the centre's
        /// spatial reference.
        /// </summary>
        private EllipticArcSegment BuildCircleUsingRadius(List<MapPoint> points, double radius, string name, double id)
        {
            if (points.Count == 1)
            {
                MapPoint center = points.ElementAt(0);
                return EllipticArcBuilder.CreateEllipticArcSegment(center.Coordinate2D, radius, esriArcOrientation.esriArcClockwise, center.SpatialReference);
            }
            throw new ISKNException(string.Format(Resources.ERR_VECTORIZE_BUILDING_CIRCLE_RADIUS, id, name));
        }

        private Polyline BuildPolyline(List<MapPoint> points, string name, double id)
        {
            if (points.Count >= 2)
            {
                return PolylineBuilder.CreatePolyline(points);
            }

            throw new ISKNException(string.Format(Resources.ERR_VECTORIZE_BUILDING_POLYLINE, id, name, points.Count));
        }

        /// <summary>
        /// Type 3 accepts only two points, while type 4 accepts any count from two.
        /// </summary>
        private Polyline BuildStraightLine(List<MapPoint> points, string name, double id)
        {
            if (points.Count == 2)
            {
                return PolylineBuilder.CreatePolyline(points);
            }

            throw new ISKNException(string.Format(Resources.ERR_VECTORIZE_BUILDING_LINE, id, name, points.Count));
        }

        /// <summary>
        /// Builds the main vertex query for one relationship: Table1 holds the line IDs, Table2 is
        /// the line table, joined on the first key pair, and a point table is joined in when the
        /// line table refers to one, which then supplies the coordinates. The ref parameters return
        /// the qualified column names used both in the select list and to read rows. With a
        /// complete extent a preliminary query collects the distinct matching IDs into iDs.
        /// </summary>
        private QueryDef GetQueryDefForLineFc(ISKNTableRelationship relationship,
            ref string xField, ref string yField,
            ref string orderFieldName, ref string connectionTypeFieldName,
            out List<string> iDs, List<string> attributes = null)
        {
            ISKNTable tableWithIdentifier = VectorizationConfiguration.GetTableByName(relationship.Table1);
            ISKNLineTable lineTable = VectorizationConfiguration.GetTableByName(relationship.Table2) as ISKNLineTable;

            iDs = null;
            string startPath = string.Empty;

            // With prefix P, tables A and B and keys k1, k2 this reads "PA INNER JOIN PB on PA.k1
            // = PB.k2".
            string fromPath = string.Format("{0} INNER JOIN {1} on {0}.{2} = {1}.{3}",
                _workspace.TableNamePrefix + relationship.Table1,
                _workspace.TableNamePrefix + relationship.Table2,
                relationship.Table1Key1, relationship.Table2Key1);

            // only source table with supplied ids / only source table feature class
            string tableToProcess = lineTable.Name;
            string xPath = lineTable.XFieldName;
            string idTableName = lineTable.Name;
            string yPath = lineTable.YFieldName;

            // The point join is made between the point relationship's own Table1 and Table2, so it
            // attaches to whichever joined table is named there.
            if (lineTable.PointTableRelationship != null)
            {
                fromPath = string.Format("{0} INNER JOIN {1} on {2}.{3} = {1}.{4}",
                    fromPath,
                    _workspace.TableNamePrefix + lineTable.PointTableRelationship.Table2,
                    _workspace.TableNamePrefix + lineTable.PointTableRelationship.Table1,
                    lineTable.PointTableRelationship.Table1Key1, lineTable.PointTableRelationship.Table2Key1);
                ISKNPointTable pointTable = VectorizationConfiguration.GetTableByName(lineTable.PointTableRelationship.Table2) as ISKNPointTable;
                tableToProcess = pointTable.Name;
                idTableName = pointTable.Name;
                xPath = pointTable.XFieldName;
                yPath = pointTable.YFieldName;
            }
            // Both coordinate names are qualified with the table chosen above: the line table, or
            // the point table when one is joined.
            xField = string.Format("{0}.{1}", _workspace.TableNamePrefix + tableToProcess, xPath);
            yField = string.Format("{0}.{1}", _workspace.TableNamePrefix + idTableName, yPath);
            orderFieldName = string.Format("{0}.{1}", _workspace.TableNamePrefix + lineTable.Name, lineTable.OrderFieldName);
            connectionTypeFieldName = string.Format("{0}.{1}", _workspace.TableNamePrefix + lineTable.Name, lineTable.ConnectionTypeFieldName);

            // The select list starts with ID, X, Y, order and connection type; attribute columns
            // are appended after them.
            string fieldsToSelect = string.Format("{0}.{1}, {2}, {3}, {4}, {5}",
                _workspace.TableNamePrefix + tableWithIdentifier.Name, tableWithIdentifier.IdFieldName,
                xField, yField, orderFieldName, connectionTypeFieldName);

            // only if Extent is defined
            if (_parameters.Extent != null)
            {
                Extent ext = _parameters.Extent;
                // All four bounds must be set; a partial extent leaves iDs null and applies no
                // spatial filter.
                if (ext.MaxX != null && ext.MaxY != null && ext.MinX != null && ext.MinY != null)
                {
                    iDs = new List<string>();
                    // startPath is still empty here, so the ID list is restricted by coordinates
                    // only; feature ID restrictions reach the rows through the main where clause
                    // that Vectorize ANDs with each batch.
                    string whereClause = Vectorization.AddCoordsQueryRestrictions(startPath, xField, yField, _parameters);
                    QueryDef queryPolygonIds = new QueryDef()
                    {
                        SubFields = fieldsToSelect,
                        Tables = fromPath,
                        WhereClause = whereClause
                    };
                    using (RowCursor rowCursor = _workspace.Database.Evaluate(queryPolygonIds, false))
                    {
                        string idField = string.Format("{0}.{1}", _workspace.TableNamePrefix + tableWithIdentifier.Name, tableWithIdentifier.IdFieldName);
                        while (rowCursor.MoveNext())
                        {
                            string id = rowCursor.Current[idField].ToString();
                            // Keeps IDs distinct, in first-seen order, as text for the IN lists.
                            if (!iDs.Contains(id))
                            {
                                iDs.Add(id);
                            }
                        }
                    }
                }
            }

            if (_fcParams.FeatureIDs != null)
            {
                if (_fcParams.FeatureIDs.Count > 0)
                {
                    // Attribute names are passed here before they are qualified below.
                    startPath = Vectorization.AddIDQueryRestrictions(
                        startPath, tableWithIdentifier, _fcParams, _workspace.TableNamePrefix, attributes, extraFcToVectorize);
                }
            }

            if (attributes != null)
            {
                // Rebinding the parameter to a new list leaves the caller's fc.Attributes
                // unchanged; ProcessLineVectorization qualifies the same names itself when reading
                // rows.
                attributes = attributes.Select(x => x = string.Format("{0}.{1}", _workspace.TableNamePrefix + tableWithIdentifier.Name, x)).ToList();
                fieldsToSelect += string.Format(", {0}", string.Join(", ", attributes));
            }

            // Sorting by ID and then order is what lets ProcessLineVectorization gather each line
            // from consecutive rows in vertex order.
            string postFixClause = string.Format("ORDER BY {0}.{1}, {2}",
                _workspace.TableNamePrefix + tableWithIdentifier.Name, tableWithIdentifier.IdFieldName,
                orderFieldName);
            QueryDef queryTables = new QueryDef()
            {
                SubFields = fieldsToSelect,
                Tables = fromPath,
                WhereClause = startPath,
                PostfixClause = postFixClause
            };
            return queryTables;
        }

        /// <summary>
        /// A null X, Y, order or connection type value throws ISKNException naming the row's ID;
        /// ProcessLineVectorization counts it as one error and drops that line.
        /// </summary>
        private void CheckFields(string idFieldName, string xFieldName, string yFieldName,
            string orderFieldName, string connectionTypeFieldName,
            Row currentRow, string fcName)
        {
            if (currentRow[xFieldName] == null
                || currentRow[yFieldName] == null)
            {
                throw new ISKNException(string.Format(Resources.ERR_VECTORIZE_COORDS_NULL, currentRow[idFieldName], fcName));
            }

            if (currentRow[orderFieldName] == null)
            {
                throw new ISKNException(string.Format(Resources.ERR_VECTORIZE_POINT_ORDER_NULL, currentRow[idFieldName], fcName));
            }

            if (currentRow[connectionTypeFieldName] == null)
            {
                throw new ISKNException(string.Format(Resources.ERR_VECTORIZE_CONNECTION_TYPE_NULL, currentRow[idFieldName], fcName));
            }
        }
    }
}
