/*
 * Builds polygon features from line geometries. Rows joining a polygon table to its line table are
 * read in ascending polygon id order, and consecutive lines of one id are chained end to end into
 * rings. Each result is written to the output feature class through an insert cursor that is
 * shared across the run. Vectorize opens that cursor and row buffer, builds one or two query
 * definitions, can limit them to batches of ids found by a point extent search, and hands each
 * query to a grouping loop. When a second join key exists, a second cursor is merged with the
 * first by id using one row of lookahead, and BuildPolygon with AddSegmentToRing does the
 * geometric ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Geodatabase.Tables;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Exceptions;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using RALRARIX.Pro.Components.Protocols;
using RALRARIX.ISKN.Properties;
using System.Runtime.CompilerServices;
using System.Threading;

namespace RALRARIX.ISKN.Vectorization
{
    /// <summary>
    /// Vectorizer for polygon classes whose outlines are stored as line features linked through a
    /// relationship; the inherited row buffer and insert cursor exist only inside a Vectorize call,
    /// which creates and disposes them.
    /// </summary>
    public class PolygonVectorization : Vectorization
    {
        #region Fields
        /// <summary>
        /// Target polygon class of the current run, set at the start of Vectorize and read later
        /// for names and id fields.
        /// </summary>
        private ISKNPolygonFeatureClass fc;

        /// <summary>
        /// Qualified id column (prefixed source table name, a dot, then the id field), used to read
        /// ids from joined rows and in the IN clauses of id batches.
        /// </summary>
        private string idFieldName;

        /// <summary>
        /// Qualified shape column of the line table, filled by GetQueryDefsForPolygonFc; joined
        /// rows are read through this name, so it must be set before any cursor is processed.
        /// </summary>
        private string lineGeomField;
        #endregion

        #region Constructor

        /// <summary>
        /// Keeps no state of its own; workspace, parameters, cancellation token and the incoming
        /// error total are stored by the base.
        /// </summary>
        public PolygonVectorization(ISKNWorkspace workspace, FeatureClassVectorizeParameters fcParams, CancellationToken ct, VectorizeParameters parameters, int totalErrorCount) :
            base(workspace, fcParams, ct, parameters, totalErrorCount)
        { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Everything written here goes through one row buffer and one insert cursor, flushed once
        /// after all batches. Without an extent filter the queries run unrestricted; with one,
        /// polygon ids are split into batches of 999, so 2500 ids run as 999, 999 and 502.
        /// </summary>
        public override void Vectorize(ISKNFeatureClass polyFc)
        {
            fc = (ISKNPolygonFeatureClass)polyFc;
            this.idFieldName = string.Format("{0}.{1}", this._workspace.TableNamePrefix + fc.SourceTable.Name, fc.SourceTable.IdFieldName);
            // The output class stays open for the whole run because CreatePolygonFeature both
            // queries it for existing ids and inserts into it.
            using (FeatureClass esriFc = _workspace.OpenFc(fc.Name))
                using (_rowBuffer = esriFc.CreateRowBuffer())
                {
                    using (_insertCursor = esriFc.CreateInsertCursor())
                    {
                        // Returns one query, or two when the relationship has a second line key;
                        // the count decides which grouping routine runs below.
                        List<QueryDef> qds = this.GetQueryDefsForPolygonFc(fc.LineFeatureClassRelationship, out this.lineGeomField);
                        // Null means no usable extent, so all polygons are processed; an empty
                        // list means the extent matched no points.
                        List<string> polyIDs = GetPolyIdsWithinExtent(this._parameters, this._workspace, fc);
                        if (polyIDs == null)
                        {
                            if (qds.Count == 1)
                                ProcessPolygonVectorization(qds[0], esriFc);
                        
                            else
                            //2 qds - ring table
                                ProcessPolygonVectorization(qds, esriFc);
                          
                        }
                        else
                        {
                            // No polygon lies in the extent, so nothing is queried or inserted.
                            if (polyIDs.Count == 0) return;
                            List<string> currentIdList = new List<string>();
                            // Captured once so each batch rebuilds its where clause from the
                            // original restriction instead of nesting earlier IN lists.
                            string origWhereClause = qds[0].WhereClause;
                            int partNumber = 1;
                            for (int i = 0; i < polyIDs.Count; i ++)
                            {
                                // partNumber sets the batch upper bound: indices below 999 times
                                // partNumber join the current batch, and the first index past it
                                // processes that batch and then seeds the next one with itself.
                                if (i < 999 * partNumber)
                                    currentIdList.Add(polyIDs.ElementAt(i));
                                else
                                {
                                    //PROCESS POLY
                                    //append ID's to qds where clause
                                    if (string.IsNullOrEmpty(origWhereClause))
                                        qds[0].WhereClause = string.Format("{0} IN ({1})", idFieldName, string.Join(", ", currentIdList));
                                    else
                                        qds[0].WhereClause = string.Format("({0}) AND ({1} IN ({2}))", origWhereClause, idFieldName, string.Join(", ", currentIdList));

                                    // The secondary query gets the same restriction, so both
                                    // cursors cover the same ids and can be merged by id.
                                    if (qds.Count == 1)
                                        ProcessPolygonVectorization(qds[0], esriFc);
                                    else
                                    {
                                        //2 qds - ring table
                                        if (string.IsNullOrEmpty(origWhereClause))
                                            qds[1].WhereClause = string.Format("{0} IN ({1})", idFieldName, string.Join(", ", currentIdList));
                                        else
                                            qds[1].WhereClause = string.Format("({0}) AND ({1} IN ({2}))", origWhereClause, idFieldName, string.Join(", ", currentIdList));

                                        ProcessPolygonVectorization(qds, esriFc);
                                    }
                                    // The id that overflowed the batch starts the next one, so no
                                    // id is skipped between batches.
                                    currentIdList.Clear();
                                    currentIdList.Add(polyIDs.ElementAt(i));
                                    partNumber++;
                                }
                            }
                            //PROCESS POLY
                            //append ID's to qds where clause
                            if (string.IsNullOrEmpty(origWhereClause))
                                qds[0].WhereClause = string.Format("{0} IN ({1})", idFieldName, string.Join(", ", currentIdList));
                            else
                                qds[0].WhereClause = string.Format("({0}) AND ({1} IN ({2}))", origWhereClause, idFieldName, string.Join(", ", currentIdList));
                            // Processes the final, partly filled batch left after the loop; for
                            // fewer than 1000 ids this is the only batch.
                            if (qds.Count == 1)
                                ProcessPolygonVectorization(qds[0], esriFc);
                            else
                            {
                                //2 qds - ring table
                                if (string.IsNullOrEmpty(origWhereClause))
                                    qds[1].WhereClause = string.Format("{0} IN ({1})", idFieldName, string.Join(", ", currentIdList));
                                else
                                    qds[1].WhereClause = string.Format("({0}) AND ({1} IN ({2}))", origWhereClause, idFieldName, string.Join(", ", currentIdList));
                                ProcessPolygonVectorization(qds, esriFc);
                            }
                        }
                        // Writes any inserts still buffered by the insert cursor before the using
                        // block disposes it.
                        _insertCursor.Flush();
                    }
                }

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Single-cursor grouping: rows are ordered by polygon id, so lines of one polygon arrive
        /// consecutively, and a polygon is built when the id changes and once more at the end. For
        /// ids 5, 5, 7 the first 5 starts a group, the second joins it, 7 builds polygon 5 from two
        /// lines, and the end of rows builds polygon 7.
        /// </summary>
        private void ProcessPolygonVectorization(QueryDef qd, FeatureClass esriFc)
        {
            // -1 is the no-group marker, so the first row starts a new group unless its id is -1.
            double currentId = -1;
            List<Polyline> polylines = new List<Polyline>();
            // Tells the error handler whether the failing row had already started a fresh group,
            // so that group is not discarded.
            bool newPolygonStarted = false;

            using (RowCursor rowCursor = _workspace.Database.Evaluate(qd, false))
            {
                do
                {
                    try
                    {
                        newPolygonStarted = false;
                        // Cancellation is checked once per row and passes through the handler
                        // below unchanged.
                        _ct.ThrowIfCancellationRequested();
                        if (!rowCursor.MoveNext())
                        {
                            // no more rows
                            if (polylines.Count != 0)
                                this.CreatePolygonFeature(esriFc, polylines, currentId);
                            // Normal exit path, reached after the last group has been built.
                            break;
                        }
                        using (Row row = rowCursor.Current)
                        {
                            // Ids are compared as doubles read from the joined row, so the id
                            // column must hold a value that casts to double.
                            if (currentId == (double)row[idFieldName])
                            {
                                //polygon line already exists in rowcursor, so add it to previous id\
                                polylines.Add((Polyline)row[lineGeomField]);
                            }
                            else
                            {
                                // The finished group is set aside before the new one replaces it,
                                // so the new row is already recorded even if building the previous
                                // polygon throws.
                                List<Polyline> previousLines = polylines;
                                double previousId = currentId;

                                //a different polygon from before, start a new list of polygon lines
                                polylines = new List<Polyline>();
                                currentId = (double)row[idFieldName];
                                polylines.Add((Polyline)row[lineGeomField]);
                                newPolygonStarted = true;

                                if (previousLines.Count != 0)
                                    this.CreatePolygonFeature(esriFc, previousLines, previousId);
                            }
                           
                        }

                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation skips error counting and reporting.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Each failure counts toward this class's count and the running total;
                        // reaching MaxErrorCount aborts even when errors are skipped.
                        this.TotalErrorCount++;
                        this.ErrorCount++;
                        if (this._parameters.SkipError)
                        {
                            // ISKNException text is reported as it is with its inner exception;
                            // any other exception gets the generic polygon error text with the
                            // exception attached.
                            if (ex is ISKNException)
                                this.Report(new ProtocolItem(ex.ToString(), ProtocolItemSeverity.Error, ex.InnerException));
                            else
                                this.Report(new ProtocolItem(string.Format(Resources.ERR_CREATING_POLYGON_GEOM, fc.Name), ProtocolItemSeverity.Error, ex));

                            if (this.TotalErrorCount >= this._parameters.MaxErrorCount)
                                throw new ISKNException((string.Format(Resources.ERR_MAX_ERR_COUNT, this._parameters.MaxErrorCount.ToString())));

                            // A failure while extending a group drops the lines gathered so far
                            // and resets the id; remaining rows of that id then start a new group
                            // because they no longer match -1.
                            if (!newPolygonStarted)
                            {
                                // clear error polyline
                                polylines.Clear();

                                //set current id to keep processing next polygon
                                currentId = -1;
                            }
                        }
                        else
                        {
                            // Without SkipError the first failure ends the run, wrapped in
                            // ISKNException unless it already is one.
                            if (ex is ISKNException)
                                throw;
                            else
                                throw new ISKNException(string.Format(Resources.ERR_CREATING_POLYGON_GEOM, fc.Name), ex);
                        }
                    }

                } while (rowCursor.Current != null);

            }
        }

        /// <summary>
        /// Two-cursor variant: the first cursor yields lines joined on the first key and the second
        /// those joined on the second key, both ordered by id. Lines from the second cursor join
        /// the group of the same id through a one-row lookahead; ids found only in the second
        /// cursor become polygons of their own.
        /// </summary>
        private void ProcessPolygonVectorization(List<QueryDef> qds, FeatureClass esriFc)
        {
            double currentId = -1;
            List<Polyline> polylines = new List<Polyline>();
            // Lookahead of the second cursor, the id and line of a row already read but not yet
            // given to a polygon; -1 means nothing has been read yet or the cursor is exhausted.
            double currentId2 = -1;
            Polyline currentPolyline2 = null;
            bool newPolygonStarted = false;

            using (RowCursor rowCursor = _workspace.Database.Evaluate(qds[0], false))
            using (RowCursor rowCursor2 = _workspace.Database.Evaluate(qds[1], false))
            {
                do
                {
                    try
                    {
                        newPolygonStarted = false;
                        if (_ct.IsCancellationRequested)
                            _ct.ThrowIfCancellationRequested();
                        if (!rowCursor.MoveNext())
                        {
                            // no more rows
                            if (polylines.Count != 0)
                                this.CreatePolygonFeature(esriFc, ref polylines, currentId, rowCursor2, ref currentId2, ref currentPolyline2);


                            // Each call builds one polygon from the lookahead id and moves the
                            // lookahead on, until GetLinesFromCursor reports exhaustion with -1.
                            while (currentId2 != -1)
                            {
                                //no more polylines for last id, but still more cursor 2 ids. So process them all
                                CreatePolygonFromFeatureCursor2(rowCursor2, ref currentId2, ref currentPolyline2, esriFc);
                            }


                            break;
                        }
                        using (Row row = rowCursor.Current)
                        {
                            if (currentId == (double)row[idFieldName])
                            {
                                //polygon line already exists in rowcursor, so add it to previous id\
                                polylines.Add((Polyline)row[lineGeomField]);
                            }
                            else
                            {
                                List<Polyline> previousLines = polylines;
                                double previousId = currentId;

                                //a different polygon from before, start a new list of polygon lines
                                polylines = new List<Polyline>();
                                currentId = (double)row[idFieldName];
                                polylines.Add((Polyline)row[lineGeomField]);
                                newPolygonStarted = true;

                                // Passing the second cursor lets the polygon for previousId also
                                // collect that id's lines from the second cursor before it is
                                // built.
                                if (previousLines.Count != 0)
                                    this.CreatePolygonFeature(esriFc, ref previousLines, previousId, rowCursor2, ref currentId2, ref currentPolyline2);
                            }

                        }

                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        this.TotalErrorCount++;
                        this.ErrorCount++;

                        if (this._parameters.SkipError)
                        {
                            if (ex is ISKNException)
                                this.Report(new ProtocolItem(ex.ToString(), ProtocolItemSeverity.Error, ex.InnerException));
                            else
                                this.Report(new ProtocolItem(string.Format(Resources.ERR_CREATING_POLYGON_GEOM, fc.Name), ProtocolItemSeverity.Error, ex));

                            if (this.TotalErrorCount >= this._parameters.MaxErrorCount)
                                throw new ISKNException((string.Format(Resources.ERR_MAX_ERR_COUNT, this._parameters.MaxErrorCount.ToString())));

                            if (!newPolygonStarted)
                            {
                                // clear error polyline
                                polylines.Clear();

                                //set current id to keep processing next polygon
                                currentId = -1;
                            }

                        }
                        else
                        {
                            if (ex is ISKNException)
                                throw;
                            else
                                throw new ISKNException(string.Format(Resources.ERR_CREATING_POLYGON_GEOM, fc.Name), ex);
                        }

                    }
                } while (rowCursor.Current != null || rowCursor2.Current != null);
            }
        }

        /// <summary>
        /// Builds a polygon for an id reached through the second cursor: the lookahead row is that
        /// id's first line, GetLinesFromCursor reads its remaining lines and advances the lookahead
        /// to the next id. Failures follow the same skip and limit policy as the grouping loops.
        /// </summary>
        private void CreatePolygonFromFeatureCursor2(RowCursor rowCursor2, ref double currentId, ref Polyline currentLine, FeatureClass esriFc)
        {
            try
            {
                double previousId = currentId;
                Polyline previousLine = currentLine;

                List<Polyline> polylinesNew = GetLinesFromCursor(rowCursor2, previousId, ref currentId, ref currentLine);
                // The lookahead line was read before this call, so it is appended here; list order
                // is not kept because BuildPolygon chains lines by matching end points.
                polylinesNew.Add(previousLine);
                CreatePolygonFeature(esriFc, polylinesNew, previousId);
            }
            catch (Exception ex)
            {
                this.TotalErrorCount++;
                this.ErrorCount++;

                if (this._parameters.SkipError)
                {
                    if (ex is ISKNException)
                        this.Report(new ProtocolItem(ex.ToString(), ProtocolItemSeverity.Error, ex.InnerException));
                    else
                        this.Report(new ProtocolItem(string.Format(Resources.ERR_CREATING_POLYGON_GEOM, fc.Name), ProtocolItemSeverity.Error, ex));

                    if (this.TotalErrorCount >= this._parameters.MaxErrorCount)
                        throw new ISKNException((string.Format(Resources.ERR_MAX_ERR_COUNT, this._parameters.MaxErrorCount.ToString())));

                }
                else
                {
                    if (ex is ISKNException)
                        throw;
                    else
                        throw new ISKNException(string.Format(Resources.ERR_CREATING_POLYGON_GEOM, fc.Name), ex);
                }
            }
        }

        /// <summary>
        /// Reads forward, collecting lines while the id equals the given id; the first row with a
        /// different id is not lost but handed back through currentId and currentLine as the new
        /// lookahead. With rows 4, 4, 6 and id 4 it returns two lines and leaves 6 with its line;
        /// at the end of rows the lookahead becomes -1 and null.
        /// </summary>
        private List<Polyline> GetLinesFromCursor(RowCursor cursor, double id, ref double currentId, ref Polyline currentLine)
        {
            List<Polyline> polylines = new List<Polyline>();
            while (cursor.MoveNext())
            {
                using (Row currentRow = cursor.Current)
                {
                    // Plain double equality, so an id matches only if it reads back exactly as the
                    // compared value.
                    if (id == (double)currentRow[idFieldName])
                        polylines.Add((Polyline)currentRow[this.lineGeomField]);
                    else
                    {
                        //found new id, so return polylines as is along with next id and polyline
                        currentId = (double)currentRow[idFieldName];
                        currentLine = (Polyline)currentRow[lineGeomField];
                        return polylines;
                    }

                }
            }

            //set current id and line to invalid. Done this way to not declare these variables as null or ignoring nullable reference types, which might cause issues elsewhere
            currentId = -1;
            currentLine = null;
            return polylines;

        }

        /// <summary>
        /// Completes a first-cursor group with lines of the same id from the second cursor, then
        /// builds it. Lookahead ids below previousId are built as separate polygons first, so the
        /// second cursor catches up; with lookahead 3 and previousId 5, id 3 is built alone, and if
        /// the lookahead then reads 5 its lines join polygon 5.
        /// </summary>
        private void CreatePolygonFeature(FeatureClass esriFc, ref List<Polyline> lines, double previousId, RowCursor rowCursor2, ref double currentCursor2Id, ref Polyline currentCursor2Polyline)
        {
            List<Polyline> rowCursor2Lines = new List<Polyline>();



            // -1 covers both the first call, before the second cursor has been read, and its
            // exhaustion; the else branch reads from the cursor, which yields an empty list once
            // the cursor is exhausted.
            if (currentCursor2Id != -1)
            {
                //haven't reached end of rowCursor2 yet
                //need to make sure that current row from rowCurosr2 is same id as current polygon

                //check for potential missing polys
                while (currentCursor2Id < previousId && currentCursor2Id != -1)
                {
                    CreatePolygonFromFeatureCursor2(rowCursor2, ref currentCursor2Id, ref currentCursor2Polyline, esriFc);
                }




                // Only an exact match merges; a lookahead above previousId stays for a later
                // group.
                if (currentCursor2Id == previousId)
                {
                    // The lookahead row belongs to this polygon but was read earlier, so it is
                    // added before the rest of its lines are read.
                    lines.Add(currentCursor2Polyline);
                    rowCursor2Lines = GetLinesFromCursor(rowCursor2, previousId, ref currentCursor2Id, ref currentCursor2Polyline);

                }


            }
           
           
            else
                //at end of rowcursor2, meaning there are no more rings for polygons and there were no previous rings, so add an empty list
                rowCursor2Lines = GetLinesFromCursor(rowCursor2, previousId, ref currentCursor2Id, ref currentCursor2Polyline);



            foreach (var line in rowCursor2Lines)
            {
                lines.Add(line);
            }
           

            // Lines from both cursors go through the common build and insert path.
            this.CreatePolygonFeature(esriFc, lines, previousId);
        }

        /// <summary>
        /// Builds and inserts one polygon. Unless the output was truncated beforehand, an id
        /// already present in the output class is skipped, so a rerun over the same data adds no
        /// second feature for that id.
        /// </summary>
        private void CreatePolygonFeature(FeatureClass esriFc, List<Polyline> lines, double iD)
        {
            Polygon polygon;
            // Check if geometry is already present
            if (!_parameters.TruncateBefore)
            {
                QueryFilter filter = new QueryFilter();
                filter.WhereClause = $"{fc.IdFieldName} = {iD}";
                if (esriFc.GetCount(filter) > 0) return;
            }
            // A null result means no polygon could be formed; nothing is inserted or counted.
            polygon = this.BuildPolygon(fc.IdFieldName, iD, lines);

            if (polygon != null)
            {
                // The shared buffer is reused for every polygon; shape and id are set on each
                // insert, so neither carries over from the previous feature.
                _rowBuffer[esriFc.GetDefinition().GetShapeField()] = polygon;
                _rowBuffer[fc.IdFieldName] = iD;
                _insertCursor.Insert(_rowBuffer);
                RowCount++;
            }
        }

        /// <summary>
        /// Turns a set of lines into a polygon: duplicates are removed, a single line is accepted
        /// only if it closes on itself, and otherwise lines are chained by shared end points into
        /// rings, each closed ring becoming one part. Lines that cannot be chained are either added
        /// as open parts when DoClosePolygon is set or make the whole polygon fail with a report.
        /// </summary>
        private Polygon? BuildPolygon(string idFieldName, double iD, List<Polyline> lines)
        {
            List<Polyline> uniqueLines = new List<Polyline>();


            //remove duplicate lines
            foreach (var line in lines)
            {
                bool dupe = false;

                // Pairwise test with IsEqual, so the cost grows with the square of the line count.
                foreach (var l in uniqueLines)
                {
                    if (l.IsEqual(line))
                    {
                        dupe = true;
                        break;
                    }
                }

                if (!dupe)
                    uniqueLines.Add(line);

            }

            // A single line is checked only on the X and Y of its first and last vertex: a line
            // from (0,0) back to (0,0) forms a polygon, while one ending at (0,1) is reported and
            // dropped.
            if (uniqueLines.Count < 2)
            {
                //polygon only made up of one line, only valid if an island, IE returns to itself
                var pts = uniqueLines[0].Copy2DCoordinatesToList();
                if (pts.First().X == pts.Last().X && pts.First().Y == pts.Last().Y)
                    //form is closed, so return valid polygon
                    return GeometryEngine.Instance.SimplifyAsFeature(PolygonBuilder.CreatePolygon(uniqueLines[0]), false) as Polygon; // this is because of self intersections
                else
                {
                    // Reported as information, not as an error, so the skipped polygon does not
                    // count toward the error limit.
                    Report(new ProtocolItem(string.Format(Resources.STATUS_POLYGON_MISSING_LINES, idFieldName, iD, uniqueLines.Count), ProtocolItemSeverity.Information));
                    return null;
                }

            }

            using (PolygonBuilder pb = new PolygonBuilder())
            {

                List<Polyline> polylineRing = new List<Polyline>();

                MapPoint firstPoint = null;
                MapPoint previousLastPoint = null;

                // Add them in right order


                int previousListCount = uniqueLines.Count;
                // Set whenever an open ring is accepted as a part, so a note that the polygon was
                // forced closed is reported at the end.
                bool closePolygon = false;
                // Each pass asks AddSegmentToRing for one more line; a pass that takes none means
                // the current ring cannot be extended.
                while (uniqueLines.Count > 0)
                {


                    polylineRing = AddSegmentToRing(ref uniqueLines, ref previousLastPoint, ref firstPoint, polylineRing);




                    // A ring is complete when its open end meets its start; a single closed line
                    // seeded into an empty ring meets this at once.
                    if (previousLastPoint.IsEqual(firstPoint))
                    {
                        //went full cirlce, so add this ring to the polygon, then go back for next ring
                        ICollection<Segment> segs = null;
                        PolylineBuilder.CreatePolyline(polylineRing).GetAllSegments(ref segs);
                        pb.AddPart(segs);
                        firstPoint = null;
                        previousLastPoint = null;
                        polylineRing = new List<Polyline>();
                        if (uniqueLines.Count == 0)
                        {
                            //all rings were made into their own polygons
                            break;
                        }

                    }

                    //going through the sorting routine below without sorting any lines means there are duplicate lines, or some
                    //weird shape that can't be closed
                    if (previousListCount == uniqueLines.Count)
                    {
                        // Stall case: with DoClosePolygon the partial ring is kept as a part and
                        // the remaining lines start a new ring; otherwise the polygon is rejected.
                        if (this._parameters.DoClosePolygon)
                        {
                            //no lines were added to polygon this pass through uniqueLines so there are duplicate lines, or some weird shape that can't be closed
                            ICollection<Segment> segs = null;
                            PolylineBuilder.CreatePolyline(polylineRing).GetAllSegments(ref segs);
                            pb.AddPart(segs);
                            closePolygon = true;
                            firstPoint = null;
                            previousLastPoint = null;
                            polylineRing = new List<Polyline>();
                        }
                        else
                        {
                            this.Report(new ProtocolItem(string.Format(Resources.ERR_POLYGON_BUILD_NOT_CLOSED, idFieldName, iD), ProtocolItemSeverity.Error));
                            return null;
                        }


                    }

                    //update previous list count for comparison on next pass
                    previousListCount = uniqueLines.Count;

                }

                //if polygon ring didn't complete a full cirlce go back to add end points
                if (polylineRing.Count > 0)
                {
                    // Lines remain in an unfinished ring when the lines ran out before its ends
                    // met; the same DoClosePolygon rule decides whether it becomes a part.
                    if (this._parameters.DoClosePolygon)
                    {
                        ICollection<Segment> segs = null;
                        PolylineBuilder.CreatePolyline(polylineRing).GetAllSegments(ref segs);
                        pb.AddPart(segs);
                        closePolygon = true;
                    }
                    else
                    {
                        this.Report(new ProtocolItem(string.Format(Resources.ERR_POLYGON_BUILD_NOT_CLOSED, idFieldName, iD), ProtocolItemSeverity.Error));
                        return null;
                    }
                }

                // Reported as information, so forced closures show up in the protocol without
                // counting as errors.
                if (closePolygon)
                    Report(new ProtocolItem(string.Format(Resources.STATUS_POLYGON_BUILD_CLOSED, idFieldName, iD), ProtocolItemSeverity.Information));

                // Parts are added in whatever direction chaining produced; SimplifyAsFeature
                // returns the stored form, and the cast yields null if that result is not a
                // polygon.
                if (pb.CountParts > 0)
                    return GeometryEngine.Instance.SimplifyAsFeature(pb.ToGeometry(), false) as Polygon;// this is because of self intersections
                else
                    return null;

            }


        }

        /// <summary>
        /// Extends the ring by at most one line per call. The open ends are tracked in firstPoint
        /// and previousLastPoint, and a line touching either end is reversed if needed, attached
        /// there, and its other end becomes the new open end. For a ring from (0,0) to (1,0) and a
        /// line from (1,1) to (1,0), the line's last point meets the ring end, so it is reversed
        /// and appended, and the end moves to (1,1).
        /// </summary>
        private List<Polyline> AddSegmentToRing(ref List<Polyline> uniqeLines, ref MapPoint? previousLastPoint, ref MapPoint? firstPoint, List<Polyline> sortedSegments)
        {


            foreach (var line in uniqeLines)
            {
                var pts = line.Points;

                // An empty ring takes the first remaining line as it is, which fixes both open
                // ends.
                if (sortedSegments.Count == 0)
                {
                    //nothing in list yet, so add this line as is
                    sortedSegments.Add(line);
                    previousLastPoint = pts.Last();
                    firstPoint = pts.First();
                    // Removing from the list being enumerated works only because the loop breaks
                    // at once; continuing the foreach after Remove would throw.
                    uniqeLines.Remove(line);
                    break;
                }
                else
                {


                    //check if previousLastPoint is shared with the tested line
                    if (previousLastPoint.IsEqual(pts.Last()))
                    {
                            //add it normally to the polyLIne segment, but flip direction first


                        using (var pl = new PolylineBuilder(line))
                        {
                            pl.ReverseOrientation();

                            sortedSegments.Add((Polyline)pl.ToGeometry());
                        }
                        
                        // After the reversal, the line's original first point is the new open end.
                        previousLastPoint = pts.First();
                        uniqeLines.Remove(line);
                        break;
                    }
                    else if (previousLastPoint.IsEqual(pts.First()))
                        {
                        //add to end of polyline normally, no flippy flop needed
                        sortedSegments.Add(line);
                        previousLastPoint = pts.Last();
                        uniqeLines.Remove(line);
                        break;
                        }

                    //check if previoulsy added point is connected to first polyline of list

                    else if (firstPoint.IsEqual(pts.First()))
                    {

                        //add it normally to the polyLIne segment, but flip direction first

                        using (var pl = new PolylineBuilder(line))
                        {
                            pl.ReverseOrientation();

                            // Prepending keeps the ring in vertex order from firstPoint to
                            // previousLastPoint, so the later PolylineBuilder call joins the lines
                            // in sequence.
                            sortedSegments.Insert(0, (Polyline)pl.ToGeometry());
                        }
                        firstPoint = pts.Last();
                        uniqeLines.Remove(line);
                        break;
                    }
                    else if (firstPoint.IsEqual(pts.Last()))
                        {
                        //insert the original, no flippy-flop needed as end of other polyline is connected to beginning of this line
                        sortedSegments.Insert(0,line);
                        firstPoint = pts.First();
                        uniqeLines.Remove(line);
                        break;
                        }
                }

            }

            // If no line touched either end, the list comes back unchanged and the caller sees
            // that no line was removed.
            return sortedSegments;

        }

        /// <summary>
        /// Builds SQL for the join of the polygon table (Table1) and the line table (Table2),
        /// selecting the polygon id and the line shape ordered by id ascending, which the grouping
        /// loops rely on. The out parameter returns the qualified shape column used to read the
        /// rows.
        /// </summary>
        private List<QueryDef> GetQueryDefsForPolygonFc(ISKNFeatureRelationship relationship, out string lineGeomField)
        {
            List<QueryDef> result = new List<QueryDef>();
            ISKNTable table = VectorizationConfiguration.GetTableByName(relationship.Table1);
            // Join condition is prefixed Table1.Table1Key1 = prefixed Table2.Table2Key1; table
            // names carry the workspace prefix here and in the selected fields.
            string polyTables = string.Format("{0} INNER JOIN {1} on {0}.{2} = {1}.{3}",
                this._workspace.TableNamePrefix + relationship.Table1, this._workspace.TableNamePrefix + relationship.Table2, relationship.Table1Key1, relationship.Table2Key1);
            string fields;

            using (FeatureClass fC = _workspace.OpenFc(relationship.Table2))
            {
                // Qualified with the prefixed table name so the column is unambiguous in the join.
                lineGeomField = string.Format("{0}.{1}", this._workspace.TableNamePrefix + relationship.Table2, fC.GetDefinition().GetShapeField());
                fields = string.Format("{0}.{1}, {2}",
                this._workspace.TableNamePrefix + table.Name, table.IdFieldName, lineGeomField);
            }

            string orderBy = string.Format("ORDER BY {0}.{1} ASC", this._workspace.TableNamePrefix + table.Name, table.IdFieldName);
            string whereClause = string.Empty;

            // The feature id restriction applies only when ids are listed; null and empty both
            // leave the query unrestricted.
            if (this._fcParams.FeatureIDs != null)
            {
                if (this._fcParams.FeatureIDs.Count > 0)
                    whereClause = AddIDQueryRestrictions(whereClause, table, this._fcParams, _workspace.TableNamePrefix);
            }

            QueryDef dataQueryDef = new QueryDef
            {
                SubFields = fields,
                Tables = polyTables,
                WhereClause = whereClause,
                PostfixClause = orderBy
            };

            result.Add(dataQueryDef);

            // 2nd entry line-ring table
            if (!string.IsNullOrEmpty(relationship.Table2Key2))
            {
                // Same tables joined on the second line key; fields, filter and ordering are
                // copied so both cursors return rows in the same id order.
                string poly2Tables = string.Format("{0} INNER JOIN {1} on {0}.{2} = {1}.{3}",
                this._workspace.TableNamePrefix + relationship.Table1, this._workspace.TableNamePrefix + relationship.Table2, relationship.Table1Key1, relationship.Table2Key2);

                QueryDef secondaryDataQueryDef = new QueryDef
                {
                    SubFields = dataQueryDef.SubFields,
                    Tables = poly2Tables,
                    WhereClause = dataQueryDef.WhereClause,
                    PostfixClause = dataQueryDef.PostfixClause
                };



                result.Add(secondaryDataQueryDef);
            }

            return result;
        }

        /// <summary>
        /// With a complete extent, finds polygon ids by searching a point table on its X and Y
        /// fields and collecting the distinct id values in first-seen order. Returns null when no
        /// extent or an incomplete one is set, which tells Vectorize to process all polygons.
        /// </summary>
        public List<string> GetPolyIdsWithinExtent(VectorizeParameters parameters, ISKNWorkspace workspace, ISKNPolygonFeatureClass polyFc)
        {
            //if point extent parameters are present, this gets the polygon id's of the points in extent, and uses that to inform query for polys
            //needed because of the add_x and add_y fields on points that are present for high performance extent queries.

            if (this._parameters.Extent != null)
            {
                Extent e = parameters.Extent;
                if (e.MaxX != null && e.MaxY != null && e.MinX != null && e.MinY != null)
                {
                    List<string> tabl_guids = new List<string>();
                    HashSet<string> seenGuids = new HashSet<string>();
                    string tableName = "OBDEBO";
                    if (polyFc.Name.Contains('G')) tableName += "G";
                    ISKNPointTable? pTable = VectorizationConfiguration.GetTableByName(tableName) as ISKNPointTable;
                    // The coordinate bounds from the parameters become the search filter on the
                    // point table's X and Y fields.
                    string whereClause = AddCoordsQueryRestrictions(string.Empty, pTable.XFieldName, pTable.YFieldName, parameters);


                    using (ArcGIS.Core.Data.Table obdeboTable = workspace.OpenTable(tableName))
                    {

                        QueryFilter queryObdeboTable = new QueryFilter
                        {

                            WhereClause = whereClause,
                        };


                        // The cursor is opened as recycling, so each value is turned into a string
                        // before the next MoveNext.
                        using (RowCursor cursor_obdebo = obdeboTable.Search(queryObdeboTable, true))
                        {
                            while (cursor_obdebo.MoveNext())
                            {
                                var guid_obdebo = cursor_obdebo.Current[polyFc.IdFieldName];
                                // The set filters out repeated ids while the list keeps their
                                // order; null ids are skipped.
                                if (guid_obdebo != null && seenGuids.Add(guid_obdebo.ToString()))
                                    tabl_guids.Add(guid_obdebo.ToString());
                            }
                        }
                    }
                    // Empty when no point falls inside the extent; Vectorize then writes nothing.
                    return tabl_guids;
                }
            }
            return null;

        }

        #endregion


    }
}
