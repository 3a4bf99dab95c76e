/*
 * Turns rows of a source table into geodatabase features, using an abstract base and point, line
 * and polygon factories. The base holds the source and destination tables, an abort flag, a
 * progress callback, error, query and feature-creation events, and a native results block that the
 * constructor allocates and Dispose releases. Open opens the tables. Each subclass's Check
 * validates table types and geometry and throws EFeatureFactory on a mismatch, and
 * GetSourceRowsCount counts the rows to process. The point and line counts cast the source to
 * PointLineTable, so they depend on Check having accepted it. WriteFactoryProtocol adds each
 * factory's counts to a shared protocol.
 */
using System;

namespace  RALRARIX
{ 
    namespace ISKNDataLib
    {
        /// <summary>
        /// Holds no state, and its constructor does nothing.
        /// </summary>
        public class TMessageLoop
        {
            public TMessageLoop()
            {
            }
        }

        public abstract partial class TFeatureFactory : IDisposable
        {
            /// <summary>
            /// Rows are read from _sourceTable and features go to _destTable; the SourceTable and
            /// DestTable properties can replace either, and Open opens both.
            /// </summary>
            protected RALRARIX.ISKNLib.Geodatabase.BaseTable _sourceTable;
            protected RALRARIX.ISKNLib.Geodatabase.FeatureTable _destTable;
    
            /// <summary>
            /// Points to a 12-byte native block that the constructor allocates and zeroes.
            /// ReleaseResults frees it and sets the field to null, so it is null after Dispose or
            /// when allocation returned null.
            /// </summary>
            protected unsafe std.d* _pResults;
    
            /// <summary>
            /// Raw pointers to geodatabase cursor, row, feature cursor and feature buffer
            /// interfaces; as class fields they start null, and the constructor leaves them that
            /// way.
            /// </summary>
            protected unsafe esriGeodatabase.ICursor * _pReadCursor;
            protected unsafe esriGeodatabase.IRow * _pReadRow;
            protected unsafe esriGeodatabase.IFeatureCursor * _pDestCursor;
            protected unsafe esriGeodatabase.IFeatureBuffer * _pFeature;
    
            /// <summary>
            /// Set to true by Abort; the constructor starts it at false.
            /// </summary>
            protected bool _bAbortRequest;
            /// <summary>
            /// Progress callback; it stays null until assigned through Callback, so it must be
            /// tested before it is invoked.
            /// </summary>
            protected TCallback _callback;
            protected RALRARIX.ISKNLib.ErrorProtocol _errorProtocol;

            protected static string TempTabName = "FacTemp";

            /// <summary>
            /// Status texts in Czech for gathering and sorting data; they are public, static and
            /// not readonly, so a host can replace them.
            /// </summary>
            public static string GatheringDataString = "Shromažďuji data...";
            public static string SortingDataString = "Třídím data...";

            /// <summary>
            /// Public and writable; the constructor sets it to 0.1.
            /// </summary>
            public double CallbackPercents;

            public event EventHandler OnError;

            /// <summary>
            /// The delegate is copied to a local before the null test, so a handler removed between
            /// the test and the call cannot cause a NullReferenceException. Unlike DoOnError, the
            /// caller chooses the sender.
            /// </summary>
            protected void raise_OnError(object value0, EventArgs value1)
            {
                EventHandler varOnError = this.OnError;
                if (varOnError != null) {
                    varOnError(value0, value1);
                }
            }

            public event TOnQueryHandler OnQuery;

            /// <summary>
            /// Same copy-then-test pattern as raise_OnError, passing a sender chosen by the caller
            /// and the text to OnQuery subscribers.
            /// </summary>
            protected void raise_OnQuery(object value0, string value1)
            {
                TOnQueryHandler varOnQuery = this.OnQuery;
                if (varOnQuery != null) {
                    varOnQuery(value0, value1);
                }
            }

            public event EventHandler OnFeaturesCreate;
            
            /// <summary>
            /// Same pattern again, for OnFeaturesCreate with a sender chosen by the caller.
            /// </summary>
            protected void raise_OnFeaturesCreate(object value0, EventArgs value1)
            {
                EventHandler varOnFeaturesCreate = this.OnFeaturesCreate;
                if (varOnFeaturesCreate != null) {
                    varOnFeaturesCreate(value0, value1);
                }
            }

            /// <summary>
            /// Receives the sender and the current progress status as a double.
            /// </summary>
            public delegate void TCallback(object Sender, double CurrStatus);
            public delegate void TOnQueryHandler(object Sender, string Text);
    
            /// <summary>
            /// Each subclass here implements Check by throwing EFeatureFactory when a table has the
            /// wrong type or geometry, with the table name in the detail text.
            /// </summary>
            protected abstract void Check();
            /// <summary>
            /// Point and line factories derive this count from coordinate filters; the polygon
            /// factory counts every row.
            /// </summary>
            protected abstract int GetSourceRowsCount();
            protected abstract void CreateResults(ESRI.ArcGIS.Geodatabase.IWorkspace pWorkspace);
            protected abstract unsafe bool CreateFeature(tagVARIANT* vID);
    
            /// <summary>
            /// Adds a line per destination class to the protocol and folds the counts into its
            /// totals. Example: a protocol holding SuccessCount 10 that receives RowsSucceed 5 ends
            /// at 15, while the new item holds 5.
            /// </summary>
            protected virtual void WriteFactoryProtocol(RALRARIX.ISKNLib.ResultProtocol Protocol, int RowsSucceed, int RowsFailed, int RowsMissing)
            {
                // Casting a null Protocol yields null, and then nothing is written.
                RALRARIX.ISKNLib.Protocol staticLocalVar = (RALRARIX.ISKNLib.Protocol) Protocol;
                if (staticLocalVar != null)
                {
                    // The item says features are being generated in the destination class; a child
                    // line then lists succeeded, rejected and missing (no data) counts.
                    RALRARIX.ISKNLib.ResultProtocolItem ProtocolItem = staticLocalVar.AddLine("Generování prvků ve třídě '"
                        + _destTable.Name + "'");

                    ((RALRARIX.ISKNLib.ProtocolItem)ProtocolItem).AddLine(RowsSucceed.ToString() + " prvků úspěšně vytvořeno, "
                        + RowsFailed.ToString() + " prvků odmítnuto, "
                        + RowsMissing.ToString() + " prvků chybí (nejsou data).");

                    // The item keeps this run's counts, while the lines below add to the protocol
                    // totals, so several factories sharing one protocol accumulate.
                    ProtocolItem.SuccessCount = RowsSucceed;
                    ProtocolItem.FailCount = RowsFailed;
                    ProtocolItem.MissingCount = RowsMissing;

                    Protocol.SuccessCount = Protocol.SuccessCount + RowsSucceed;
                    Protocol.FailCount = Protocol.FailCount + RowsFailed;
                    Protocol.MissingCount = Protocol.MissingCount + RowsMissing;
                }
            }

            /// <summary>
            /// Unlike raise_OnError, this always reports the factory itself as the sender.
            /// </summary>
            protected void DoOnError(EventArgs e)
            {
                EventHandler varOnError = this.OnError;
                if (varOnError != null) {
                    varOnError(this, e);
                }
            }

            /// <summary>
            /// Passes this factory as the sender, with the given text, to OnQuery subscribers.
            /// </summary>
            protected void DoOnQuery(String Text)
            {
                TOnQueryHandler varOnQuery = this.OnQuery;
                if (varOnQuery != null) {
                    varOnQuery(this, Text);
                }
            }

            /// <summary>
            /// Passes this factory as the sender to OnFeaturesCreate subscribers.
            /// </summary>
            protected void DoOnFeaturesCreate(EventArgs e)
            {
                EventHandler varOnFeaturesCreate = this.OnFeaturesCreate;
                if (varOnFeaturesCreate != null) {
                    varOnFeaturesCreate(this, e);
                }
            }

            /// <summary>
            /// Allocates the native results block first; the abort flag starts false, the callback
            /// null and CallbackPercents 0.1.
            /// </summary>
            protected unsafe TFeatureFactory(RALRARIX.ISKNLib.Geodatabase.BaseTable ASourceTable, RALRARIX.ISKNLib.Geodatabase.FeatureTable ADestTable)
            {
                _sourceTable = ASourceTable;
                _destTable = ADestTable;
                // Module1.@new is asked for 12 bytes. The block is zeroed as three 4-byte words
                // only when the pointer is not null, so a null result leaves _pResults null and
                // ReleaseResults skips it.
                this._pResults = (std.d*)Module1.@new(12u);

                if (this._pResults != (void*)0)
                {
                    *((uint*)(this._pResults)) = 0;
                    *((uint*)(((byte*)this._pResults) + 4)) = 0;
                    *((uint*)(((byte*)this._pResults) + 8)) = 0;
                }


                this._bAbortRequest = false;
                this._callback = null;
                CallbackPercents = (0.1);
            }

            /// <summary>
            /// Hands the block to Module1.fg, returns its 12 bytes through Module1.delete, then
            /// nulls the field, so a second call such as a repeated Dispose does nothing.
            /// </summary>
            private unsafe void ReleaseResults()
            {
                std.d* results = this._pResults;
                if (results != (void*)0)
                {
                    Module1.fg(results);
                    Module1.delete((void*)results, 12u);
                    this._pResults = null;
                }
            }

            /// <summary>
            /// Opens the source table in the temporary workspace and the destination table in the
            /// main workspace; TPolygonFactory extends this to open its relationship tables too.
            /// </summary>
            public virtual void Open(ESRI.ArcGIS.Geodatabase.IWorkspace pWorkspace, ESRI.ArcGIS.Geodatabase.IWorkspace pTempWorkspace)
            {
                _sourceTable.Open(pTempWorkspace);
                _destTable.Open(pWorkspace);
            }

            /// <summary>
            /// Both tables open in the same workspace.
            /// </summary>
            public virtual void Open(ESRI.ArcGIS.Geodatabase.IWorkspace pWorkspace)
            {
                _sourceTable.Open(pWorkspace);
                _destTable.Open(pWorkspace);
            }
    
            /// <summary>
            /// Forwards to the four-argument overload, passing pWorkspace as both the main and the
            /// temporary workspace.
            /// </summary>
            public virtual bool CreateFeatures(ESRI.ArcGIS.Geodatabase.IWorkspace pWorkspace, RALRARIX.ISKNLib.ErrorProtocol errorProtocol, RALRARIX.ISKNLib.ResultProtocol factoryProtocol)
            {
                return CreateFeatures(pWorkspace, pWorkspace, errorProtocol, factoryProtocol);
            }

            /// <summary>
            /// Only sets the flag; it stops nothing by itself.
            /// </summary>
            public void Abort()
            {
                _bAbortRequest = true;
            }
    
            /// <summary>
            /// The setters only replace the reference; they neither open nor check the new table.
            /// </summary>
            public RALRARIX.ISKNLib.Geodatabase.BaseTable SourceTable
            {
                get { return _sourceTable; }
                set { _sourceTable = value; }
            }
    
            public RALRARIX.ISKNLib.Geodatabase.FeatureTable DestTable
            {
                get { return _destTable; }
                set { _destTable = value; }
            }
    
            public TCallback Callback
            {
                get { return _callback; }
                set { _callback = value; }
            }
    
            /// <summary>
            /// Native memory is released only when disposing is true; the false path does nothing
            /// in the base.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    ReleaseResults();
                }
            }
            /// <summary>
            /// GC.SuppressFinalize keeps the object from being finalized after this explicit
            /// disposal.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        public partial class TPointFactory : TFeatureFactory
        {		
            /// <summary>
            /// Expects a PointLineTable source and a destination feature class with point geometry.
            /// </summary>
            public TPointFactory(RALRARIX.ISKNLib.Geodatabase.BaseTable ASourceTable, RALRARIX.ISKNLib.Geodatabase.FeatureTable ADesPointTable) 
                : base(ASourceTable, ADesPointTable)
            {
            }
    
            /// <summary>
            /// Runs the table's own Check first, then rejects any source that is not a
            /// PointLineTable and puts the table name in the exception detail.
            /// </summary>
            protected void CheckSourceTable()
            {
                _sourceTable.Check();
                if (!(_sourceTable is RALRARIX.ISKNLib.Geodatabase.PointLineTable))
                {
                    System.IO.StringWriter staticLocalVar = new System.IO.StringWriter();
                    staticLocalVar.WriteLine("Název tabulky : '" + _sourceTable.Name + "'");
                    throw new RALRARIX.ISKNLib.EFeatureFactory("Neplatná zdrojová tabulka.", staticLocalVar.ToString());
                }
            }

            /// <summary>
            /// Runs the destination's Check, then requires the esriGeometryPoint shape type; any
            /// other geometry throws EFeatureFactory naming the table.
            /// </summary>
            protected void CheckPointTable()
            {
                _destTable.Check();
                if (_destTable == null
                        || (_destTable.FeatureClass.ShapeType
                            != ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint))
                {
                    System.IO.StringWriter staticLocalVar = new System.IO.StringWriter();
                    staticLocalVar.WriteLine("Název tabulky : '" + _destTable.Name + "'");
                    throw new RALRARIX.ISKNLib.EFeatureFactory("Neplatná cílová tabulka (třída prvků).", staticLocalVar.ToString());
                }
            }

            /// <summary>
            /// The source is validated before the destination, so a bad source is reported first.
            /// </summary>
            protected override void Check()
            {
                CheckSourceTable();
                CheckPointTable();
            }
    
            /// <summary>
            /// Counts source rows with usable coordinates: positive X and Y values, or a positive
            /// foreign key into the coordinates relationship. Example: with fields X and Y and key
            /// KOD, the filter is ' ( X &gt; 0  AND Y &gt; 0 ) OR KOD &gt; 0'.
            /// </summary>
            protected override int GetSourceRowsCount()
            {
                string WhereClause;
                string s;
                ESRI.ArcGIS.Geodatabase.IQueryFilter QueryFilter = new ESRI.ArcGIS.Geodatabase.QueryFilterClass();
                WhereClause = "";

                // A direct cast to PointLineTable throws InvalidCastException for any other
                // source, so Check must have accepted the source before this runs.
                if (((RALRARIX.ISKNLib.Geodatabase.PointLineTable)_sourceTable).XYFields)
                {
                    string[] staticLocalVar = new string[5];
                    staticLocalVar[0] = " ( ";

                    RALRARIX.ISKNLib.Geodatabase.PointLineTable staticCastVar1 = ((RALRARIX.ISKNLib.Geodatabase.PointLineTable) _sourceTable);
                    staticLocalVar[1] = staticCastVar1.XFieldName;

                    staticLocalVar[2] = " > 0  AND ";

                    RALRARIX.ISKNLib.Geodatabase.PointLineTable staticCastVar4 = ((RALRARIX.ISKNLib.Geodatabase.PointLineTable)_sourceTable);
                    staticLocalVar[3] = staticCastVar4.YFieldName;

                    staticLocalVar[4] = " > 0 )";
                    WhereClause = string.Concat(staticLocalVar);
                }

                // The OR is added only when an XY condition already exists; otherwise the key test
                // stands alone, as in 'KOD > 0'.
                if (((RALRARIX.ISKNLib.Geodatabase.PointLineTable)_sourceTable).CoordinatesRel != null)
                {
                    if (WhereClause.Length > 0)
                    {
                        s = " OR ";
                    }
                    else
                    {
                        s = "";
                    }

                    RALRARIX.ISKNLib.Geodatabase.PointLineTable staticCastVar5 = ((RALRARIX.ISKNLib.Geodatabase.PointLineTable)_sourceTable);
                    WhereClause = (WhereClause + string.Concat(s , staticCastVar5.CoordinatesRel.ForeignKey) + " > 0");
                }

                QueryFilter.WhereClause = WhereClause;
                // RowCount runs on the underlying table with the filter built above.
                return ((RALRARIX.ISKNLib.Geodatabase.PointLineTable) _sourceTable).Table.RowCount(QueryFilter);
            }
    
            /// <summary>
            /// Returns null through 'as' instead of throwing when the source is not a
            /// PointLineTable.
            /// </summary>
            public RALRARIX.ISKNLib.Geodatabase.PointLineTable SourcePointTable
            {
                get 
                { 
                    return _sourceTable as RALRARIX.ISKNLib.Geodatabase.PointLineTable;
                }
            }
        }

        public partial class TLineFactory : TFeatureFactory
        {		
            protected int _CurrResult;
    
            /// <summary>
            /// Uses the point factory's source rule, but the destination must have polyline
            /// geometry.
            /// </summary>
            public TLineFactory(RALRARIX.ISKNLib.Geodatabase.BaseTable ASourceTable, RALRARIX.ISKNLib.Geodatabase.FeatureTable ADestLineTable)
                : base(ASourceTable, ADestLineTable)
            {
            }
    
            /// <summary>
            /// Same as the point factory's source check: the table's Check first, then the
            /// PointLineTable type test.
            /// </summary>
            protected void CheckSourceTable()
            {
                _sourceTable.Check();
                if (!(_sourceTable is RALRARIX.ISKNLib.Geodatabase.PointLineTable)) 
                {
                    System.IO.StringWriter staticLocalVar = new System.IO.StringWriter();
                    staticLocalVar.WriteLine("Název tabulky : '" + _sourceTable.Name + "'");
                    throw new RALRARIX.ISKNLib.EFeatureFactory("Neplatná zdrojová tabulka.", staticLocalVar.ToString());
                }
            }

            /// <summary>
            /// Requires esriGeometryPolyline on the destination feature class; otherwise throws
            /// EFeatureFactory naming the table.
            /// </summary>
            protected void CheckLineTable()
            {
                _destTable.Check();
                if (_destTable == null
                        || (_destTable.FeatureClass.ShapeType
                            != ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline))
                {
                    System.IO.StringWriter staticLocalVar = new System.IO.StringWriter();
                    staticLocalVar.WriteLine("Název tabulky : '" + _destTable.Name + "'");
                    throw new RALRARIX.ISKNLib.EFeatureFactory("Neplatná cílová tabulka (třída prvků).", staticLocalVar.ToString());
                }
            }

            protected override void Check()
            {
                CheckSourceTable();
                CheckLineTable();
            }
    
            /// <summary>
            /// Starts from all source rows. For a source that is not a LineTable, it subtracts the
            /// rows matching the point factory's coordinate filter. Example: 100 rows, 30 of them
            /// with positive X and Y, gives 70.
            /// </summary>
            protected override int GetSourceRowsCount()
            {
                int ReturnValue = _sourceTable.Table.RowCount(null);

                RALRARIX.ISKNLib.Geodatabase.BaseTable staticLocalVar1 = _sourceTable;
                // A LineTable source skips the subtraction and returns the full count.
                if (!(staticLocalVar1 is RALRARIX.ISKNLib.Geodatabase.LineTable))
                {
                    {
                        string WhereClause;
                        string s;

                        WhereClause = "";
                        {
                            // This cast assumes that a source which is not a LineTable is a
                            // PointLineTable, which Check enforces.
                            RALRARIX.ISKNLib.Geodatabase.PointLineTable staticCastVar1 = ((RALRARIX.ISKNLib.Geodatabase.PointLineTable) staticLocalVar1);
                            {
                                ESRI.ArcGIS.Geodatabase.IQueryFilter QueryFilter = new ESRI.ArcGIS.Geodatabase.QueryFilterClass();
                                if (staticCastVar1.XYFields)
                                {
                                    // Same text as the point factory's filter, built in two
                                    // concatenations.
                                    WhereClause = string.Concat(" ( ", staticCastVar1.XFieldName, " > 0  AND ") + string.Concat(staticCastVar1.YFieldName, " > 0 )");
                                }

                                RALRARIX.ISKNLib.Geodatabase.PointLineTable staticCastVar2 = ((RALRARIX.ISKNLib.Geodatabase.PointLineTable)_sourceTable);
                                if (staticCastVar2.CoordinatesRel != null)
                                {
                                    if (WhereClause.Length > 0)
                                    {
                                        s = " OR ";
                                    }
                                    else
                                    {
                                        s = "";
                                    }
                                    WhereClause = (WhereClause + string.Concat(s, staticCastVar2.CoordinatesRel.ForeignKey)) + " > 0";
                                }
                                QueryFilter.WhereClause = WhereClause;
                                // Subtracts the matching rows from the full count taken at the
                                // start.
                                ReturnValue = ReturnValue - staticCastVar1.Table.RowCount(QueryFilter);
                            }
                        }
                    }
                }

                return ReturnValue;
            }
    
            public RALRARIX.ISKNLib.Geodatabase.PointLineTable SourceLineTable
            {
                get 
                { 
                    return _sourceTable as RALRARIX.ISKNLib.Geodatabase.PointLineTable;
                }
            }
        }

        public partial class TPolygonFactory : TFeatureFactory
        {		
            /// <summary>
            /// _SourceEdgesRel must lead from _sourceTable to the edge table, and _EdgesRel from
            /// that edge table to a polyline edge feature class; Check enforces this chain.
            /// </summary>
            protected RALRARIX.ISKNLib.Geodatabase.TableRelationship _SourceEdgesRel;
            protected RALRARIX.ISKNLib.Geodatabase.TableRelationship _EdgesRel;
            /// <summary>
            /// Two more 12-byte native blocks, zeroed in the constructor and freed by
            /// ReleaseRelationBuffers.
            /// </summary>
            protected unsafe std.h* _RCurs;
            protected unsafe std.i* _RRows;
    
            /// <summary>
            /// Raw pointer to an edge feature class interface; it starts null.
            /// </summary>
            protected unsafe esriGeodatabase.IFeatureClass* _pEdgesClass;
    
            public bool AutoClose;
    
            /// <summary>
            /// staticLocalVar turns true only after both native blocks are set up. If anything
            /// throws before that, the finally block disposes the base, so _pResults from the base
            /// constructor is freed before the exception leaves.
            /// </summary>
            public unsafe TPolygonFactory(RALRARIX.ISKNLib.Geodatabase.BaseTable ASourceTable, RALRARIX.ISKNLib.Geodatabase.FeatureTable ADestTable, RALRARIX.ISKNLib.Geodatabase.TableRelationship ASourceEdgesRel, RALRARIX.ISKNLib.Geodatabase.TableRelationship AEdgesRel)
                : base(ASourceTable, ADestTable)
            {
                bool staticLocalVar = false;
                try
                {
                    _SourceEdgesRel = ASourceEdgesRel;
                    _EdgesRel = AEdgesRel;

                    // Each block is zeroed as three 4-byte words only when Module1.@new returned a
                    // non-null pointer.
                    this._RCurs = (std.h*)Module1.@new(12u);

                    std.h* staticLocalVar1 = this._RCurs;
                    if (staticLocalVar1 != (void*)0)
                    {
                        *((uint*)(staticLocalVar1)) = 0;
                        *((uint*)(((byte*)staticLocalVar1) + 4)) = 0;
                        *((uint*)(((byte*)staticLocalVar1) + 8)) = 0;
                    }
            
                    this._RRows = (std.i*)Module1.@new(12u);
                    std.i* staticLocalVar2 = this._RRows;
                    if (staticLocalVar2 != (void*)0)
                    {
                        *((uint*)(staticLocalVar2)) = 0;
                        *((uint*)(((byte*)staticLocalVar2) + 4)) = 0;
                        *((uint*)(((byte*)staticLocalVar2) + 8)) = 0;
                    }
                    staticLocalVar = true;
                }
                finally
                {
                    if (!staticLocalVar)
                    {
                        base.Dispose(true);
                    }
                }
            }

            /// <summary>
            /// Frees the cursor block through Module1.fe and the row block through Module1.fc,
            /// returns each 12 bytes through Module1.delete, and nulls both fields, so a repeated
            /// call does nothing.
            /// </summary>
            private unsafe void ReleaseRelationBuffers()
            {
                std.h* cursors = this._RCurs;
                if (cursors != (void*)0)
                {
                    Module1.fe(cursors);
                    Module1.delete((void*)cursors, 12u);
                    this._RCurs = null;
                }

                std.i* rows = this._RRows;
                if (rows != (void*)0)
                {
                    Module1.fc(rows);
                    Module1.delete((void*)rows, 12u);
                    this._RRows = null;
                }
            }
    
            /// <summary>
            /// Runs Check on all four tables, then validates in order: the destination is a polygon
            /// class, the edge source is a PointLineTable, the edge destination is a polyline
            /// FeatureTable, and the two relationships join up. The first failure throws
            /// EFeatureFactory naming the table or tables involved.
            /// </summary>
            protected override void Check()
            {
                _sourceTable.Check();
                _destTable.Check();
                _EdgesRel.Source.Check();
                _EdgesRel.Dest.Check();

                // A null destination or any geometry other than polygon falls to the final else
                // branch.
                if (_destTable != null && _destTable.FeatureClass.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
                {
                    if (!(_EdgesRel.Source is RALRARIX.ISKNLib.Geodatabase.PointLineTable))
                    {
                        System.IO.StringWriter staticLocalVar = new System.IO.StringWriter();
                        staticLocalVar.WriteLine("Název tabulky : '" + _EdgesRel.Source.Name + "'");
                        throw new RALRARIX.ISKNLib.EFeatureFactory("Neplatná tabulka hranic polygonů.", staticLocalVar.ToString());
                    }

                    // The FeatureTable type test guards the cast, so an edge destination that is
                    // not a feature table throws the edge feature class error rather than
                    // InvalidCastException.
                    if (_EdgesRel.Dest is RALRARIX.ISKNLib.Geodatabase.FeatureTable && ((RALRARIX.ISKNLib.Geodatabase.FeatureTable) _EdgesRel.Dest).FeatureClass.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline)
                    {
                        RALRARIX.ISKNLib.Geodatabase.TableRelationship staticLocalVar3 = _SourceEdgesRel;
                        // Casting to object compares references, so two distinct table objects
                        // with the same name still fail; the factory's source must be the very
                        // object at the start of _SourceEdgesRel.
                        if ((object)_sourceTable != (object)staticLocalVar3.Source)
                        {
                            System.IO.StringWriter staticLocalVar5 = new System.IO.StringWriter();
                            staticLocalVar5.WriteLine("Název první tabulky : '" + _sourceTable.Name + "'");
                            staticLocalVar5.WriteLine("Název druhé tabulky : '" + _SourceEdgesRel.Source.Name + "'");
                            throw new RALRARIX.ISKNLib.EFeatureFactory("Nesouhlasí zadané zdrojové tabulky.", staticLocalVar5.ToString());
                        }

                        // The edge table reached through _SourceEdgesRel must be the same object
                        // that _EdgesRel starts from.
                        if ((object)_EdgesRel.Source != (object)staticLocalVar3.Dest)
                        {
                            System.IO.StringWriter staticLocalVar6 = new System.IO.StringWriter();
                            staticLocalVar6.WriteLine("Název první tabulky : '" + _EdgesRel.Source.Name + "'");
                            staticLocalVar6.WriteLine("Název druhé tabulky : '" + _SourceEdgesRel.Dest.Name + "'");
                            throw new RALRARIX.ISKNLib.EFeatureFactory("Nesouhlasí zadané zdrojové tabulky hranic polygonů.", staticLocalVar6.ToString());
                        }
                    }
                    else
                    {
                        System.IO.StringWriter staticLocalVar2 = new System.IO.StringWriter();
                        staticLocalVar2.WriteLine("Název tabulky : '" + _EdgesRel.Dest.Name + "'");
                        throw new RALRARIX.ISKNLib.EFeatureFactory("Neplatná třída prvků hranic polygonů.", staticLocalVar2.ToString());
                    }
                }
                else
                {
                    System.IO.StringWriter staticLocalVar1 = new System.IO.StringWriter();
                    staticLocalVar1.WriteLine("Název tabulky : '" + _destTable.Name + "'");
                    throw new RALRARIX.ISKNLib.EFeatureFactory("Neplatná cílová tabulka (třída prvků).", staticLocalVar1.ToString());
                }

            }
    
            /// <summary>
            /// Every source row counts; no coordinate filter applies.
            /// </summary>
            protected override int GetSourceRowsCount()
            {
                return _sourceTable.Table.RowCount(null);
            }
    
            /// <summary>
            /// After the base opens the source and destination, both relationships open their
            /// tables in the temporary workspace, not the main one.
            /// </summary>
            public override void Open(ESRI.ArcGIS.Geodatabase.IWorkspace pWorkspace, ESRI.ArcGIS.Geodatabase.IWorkspace TempWorkspace)
            {
                base.Open(pWorkspace, TempWorkspace);
                _SourceEdgesRel.OpenTables(TempWorkspace);
                _EdgesRel.OpenTables(TempWorkspace);
            }
    
            /// <summary>
            /// The base tables and both relationships' tables all open in the one workspace.
            /// </summary>
            public override void Open(ESRI.ArcGIS.Geodatabase.IWorkspace pWorkspace)
            {
                base.Open(pWorkspace);
                _SourceEdgesRel.OpenTables(pWorkspace);
                _EdgesRel.OpenTables(pWorkspace);
            }
    
            /// <summary>
            /// Name of the edge feature class at the end of _EdgesRel.
            /// </summary>
            public string EdgesClassName 
            { 
                get {return _EdgesRel.Dest.Name; }
            }  
            
            /// <summary>
            /// Name of the edge table at the end of _SourceEdgesRel.
            /// </summary>
            public string EdgesTabName 
            { 
                get {return _SourceEdgesRel.Dest.Name; }
            }  
    
            /// <summary>
            /// The finally block makes base disposal run even if freeing the relation buffers
            /// throws, so _pResults is still released.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    try
                    {
                        ReleaseRelationBuffers();
                    }
                    finally
                    {
                        base.Dispose(true);
                    }
                }
                else
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
