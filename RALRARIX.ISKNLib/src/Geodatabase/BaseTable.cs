/*
 * Wraps ArcObjects geodatabase tables, known by name, so they can be opened in a workspace, have
 * their ID field resolved to an index, and serve rows and values; failures are rethrown as ETable
 * carrying the table. Open finds the table and then resolves field indexes through the virtual
 * OpenAttributes, which subclasses extend. Close sets the table to null and the indexes to -1, and
 * the name, ID-field and table setters only work while closed. PointLineTable adds point
 * coordinates, read from X/Y fields or through a relation to a PointTable. It also builds ordered
 * vertex lists through relations to PointTables that have an order field.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;

namespace RALRARIX.ISKNLib.Geodatabase
{
    public class BaseTable
    {
        protected string _name;
        /// <summary>
        /// Name of the ID field; null means the table's OID field is used.
        /// </summary>
        protected string _idFieldName;
        /// <summary>
        /// When true, a missing ID field falls back to the OID field instead of failing in
        /// OpenAttributes.
        /// </summary>
        protected bool _alternativeIDField;
        protected ITable _table;
        /// <summary>
        /// -1 whenever the table is closed; GetID checks for this.
        /// </summary>
        protected Int32 _idFieldIndex;

        public string Description;


        #region Construction

        public BaseTable(string sName, string sIDFieldName)
        {
            _name = sName;
            _idFieldName = sIDFieldName;
            _alternativeIDField = false;
            // Close starts the object in the closed state. Because Close is virtual, the
            // PointTable and PointLineTable overrides also run here, before their constructor
            // bodies, so their indexes start at -1 too.
            Close();
        }


        /// <summary>Běžný konstruktor + alternativní name pole (viz OpenAttributes()).</summary>
        public BaseTable(string sName, string sIDFieldName, bool bAlternativeIDField)
        {
            _name = sName;
            _idFieldName = sIDFieldName;
            _alternativeIDField = bAlternativeIDField;
            Close();
        }


        /// <summary>
        /// With no ID field name, OpenAttributes uses the OID field as the ID.
        /// </summary>
        public BaseTable(string sName)
        {
            _name = sName;
            _idFieldName = null;
            _alternativeIDField = false;
            Close();
        }

        #endregion

        #region Opening & closing

        /// <summary>Otevře tabulku podle jména _name.</summary>
        protected virtual void OpenTable(IWorkspace Workspace)
        {
            try
            {
                // Any failure becomes ETable. This includes a workspace that is not an
                // IFeatureWorkspace, where the cast yields null and the call then throws.
                _table = (Workspace as IFeatureWorkspace).OpenTable(_name);
            }
            catch (Exception)
            {
                throw new ETable("Nelze otevřít tabulku.", this);
            }
        }


        /// <summary>Otevře atributy tabulky (ASC).</summary>
        protected virtual void OpenAttributes(IWorkspace pWorkspace)
        {
            // Resolution order is the named ID field first, then the OID field only if the
            // constructor flag allows it; with no ID field name, the OID field is used directly.
            if (_idFieldName != null)
                try
                {
                    _idFieldIndex = GetFieldIndex(_idFieldName);
                }
                catch (ETable)
                {
                    // Alternativní pole.

                    if (_alternativeIDField)
                        _idFieldIndex = GetFieldIndex(_table.OIDFieldName);

                    else throw;
                }

            else _idFieldIndex = GetFieldIndex(_table.OIDFieldName);
        }

        #endregion

        #region Others

        #region Static operations

        /// <summary>Najde dataset (tabulku) podle jména a typu.</summary>
        public static IDataset FindDataset(IWorkspace Workspace, string TableName, esriDatasetType Type)
        {
            IEnumDataset aEnumDataset = Workspace.get_Datasets(Type);
            aEnumDataset.Reset();
            IDataset aDataset;
            // Names are compared case-insensitively through ToUpper; if nothing matches, the loop
            // ends with aDataset null, and that null is returned.
            while ((aDataset = aEnumDataset.Next()) != null)
                if (aDataset.Name.ToUpper() == TableName.ToUpper()) break;

            return aDataset;
        }


        /// <summary>Ekvivalent FindDataset, pouze vyvolá výjimku, pokud nelze dataset najít.</summary>
        public static IDataset GetDataset(IWorkspace Workspace, string Name, esriDatasetType Type)
        {
            IDataset d = FindDataset(Workspace, Name, Type);

            if (d == null)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();

                string s = "Název ";

                // The message wording depends on the dataset type; any other type gets a generic
                // dataset label.
                if (Type == esriDatasetType.esriDTTable)
                    s += "tabulky";
                else if (Type == esriDatasetType.esriDTFeatureClass)
                    s += "třídy prvků";
                else if (Type == esriDatasetType.esriDTRelationshipClass)
                    s += "relační třídy";
                else s += "datové sady";

                sw.WriteLine(s + " : '" + Name + "'");
                sw.WriteLine("Geodatabáze : '" + Workspace.PathName + "'");

                throw new EISKNError("Nelze nalézt datovou sadu/tabulku.", sw.ToString());
            }

            return d;
        }

        #endregion

        #region Miscellaneous

        /// <summary>Pro vyvolání výjimek.</summary>
        public virtual string GetTableNameMess()
        {
            // Passed to ETable for error messages; FeatureTable overrides it to name a feature
            // class instead.
            return "Název tabulky : '" + _name + "'";
        }


        /// <summary>Vrací plné jméno geodatabázové tabulky.</summary>
        public string GetFullTableName(IWorkspace pWorkspace)
        {
            // File system workspaces use the bare name with no database or user prefix.
            if (pWorkspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
                return _name;

            try
            {
                ESRI.ArcGIS.esriSystem.IPropertySet pProperties = pWorkspace.ConnectionProperties;
                object o;
                // For DATABASE gis and USER owner, table PARCEL becomes gis.owner.PARCEL. Only a
                // COMException from this lookup is translated to ETable.
                pProperties.GetProperties(new string[] { "DATABASE", "USER" }, out o);
                Array asProperties = (Array)o;

                return asProperties.GetValue(0).ToString() + "." + asProperties.GetValue(1).ToString() + "." + _name;
            }
            catch (COMException)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                sw.WriteLine("Název geodatabáze : '" + pWorkspace.PathName + "'");

                throw (new ETable("Nelze získat název databáze nebo uživatele pro vytvoření plného jména tabulky.", sw.ToString(), this));
            }
        }


        /// <summary>Vrací index atributu sName, pokud neexistuje, pak vyvolá výjimku.</summary>
        public Int32 GetFieldIndex(string sName)
        {
            // Check throws ETable if the table is not open, so a lookup before Open fails with a
            // clear message rather than a null reference.
            Check();

            Int32 x = _table.FindField(sName);
            // FindField reports a missing field as -1. It is turned into ETable here, so callers
            // always get a usable index.
            if (x == -1)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                sw.WriteLine("Název pole : '" + sName + "'");

                throw new ETable("Nelze nalézt pole v tabulce.", sw.ToString(), this);
            }

            return x;
        }


        public bool IsOpened(IWorkspace pWorkspace)
        {
            // True only when a table is held and its workspace is the same object as pWorkspace; a
            // table open in another workspace counts as not opened.
            return (_table != null) && (((IDataset)_table).Workspace == pWorkspace);
        }


        public virtual void Check()
        {
            if (_table == null)
                throw new ETable("Tabulka není otevřena.", this);
        }


        public virtual void Open(IWorkspace pWorkspace)
        {
            // On any failure the object is closed again before rethrowing, so it is never left
            // half open with stale indexes.
            if (IsOpened(pWorkspace)) return;

            try
            {
                OpenTable(pWorkspace);
                OpenAttributes(pWorkspace);
            }
            catch (Exception) { Close(); throw; }
        }


        public virtual void Open(ITable ATable)
        {
            // Returns early, keeping the current table, when the held table belongs to ATable's
            // workspace.
            if (IsOpened(((IDataset)ATable).Workspace)) return;

            try
            {
                _table = ATable;
                // Workspace is read from the table just assigned, so it is ATable's own workspace.
                OpenAttributes(Workspace);
            }
            catch (Exception) { Close(); throw; }
        }


        public virtual void Close()
        {
            _table = null;
            _idFieldIndex = -1;
        }

        #endregion

        #region Typical values

        public object GetValue(IRowBuffer pRow, Int32 Index)
        {
            try
            {
                // COM failures are rethrown as ETable carrying the original message, the field
                // index and the field name.
                return pRow.get_Value(Index);
            }
            catch (COMException e)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                sw.WriteLine("Původní chybová zpráva : " + e.Message);
                sw.WriteLine("Index pole : " + Index);
                sw.WriteLine("Název pole : '" + pRow.Fields.get_Field(Index).Name + "'");

                throw (new ETable("Nelze získat požadovanou hodnotu řádku.", sw.ToString(), this));
            }
        }


        public void SetValue(IRowBuffer pRow, Int32 Index, object Value)
        {
            try
            {
                // Writes are translated the same way as reads in GetValue.
                pRow.set_Value(Index, Value);
            }
            catch (COMException e)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                sw.WriteLine("Původní chybová zpráva : " + e.Message);
                sw.WriteLine("Index pole : " + Index);
                sw.WriteLine("Název pole : '" + pRow.Fields.get_Field(Index).Name + "'");

                throw (new ETable("Nelze zapsat požadovanou hodnotu řádku.", sw.ToString(), this));
            }
        }


        public object GetCompulsoryValue(IRowBuffer pRow, Int32 Index)
        {
            object aObject = GetValue(pRow, Index);

            // Only DBNull counts as empty and is rejected; any other value, including an empty
            // string, is returned.
            if (Convert.IsDBNull(aObject))
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                sw.WriteLine("Index pole : " + Index);
                sw.WriteLine("Název pole : '" + pRow.Fields.get_Field(Index).Name + "'");

                throw (new ETable("Povinná položka nemůže být prázdná.", sw.ToString(), this));
            }

            return aObject;
        }


        public object GetID(IRowBuffer pRow)
        {
            // After Close the index is -1, so reading IDs from a closed table fails here.
            if (_idFieldIndex == -1) throw new ETable("Tabulka není otevřena.", this);

            return GetCompulsoryValue(pRow, _idFieldIndex);
        }


        /// <summary>Zjistí, zda tabulka obsahuje záznam s daným ID.</summary>
        public bool IsRowInTable(object ID)
        {
            // Neplatné ID
            if (Convert.ToDouble(ID) < 0) return false;

            // Negative IDs have already returned false without a query. The ID is inserted into
            // the where clause through its ToString against the opened ID field name, so 42 gives
            // ID = 42.
            IQueryFilter qf = new QueryFilterClass();
            qf.WhereClause = OpenIDFieldName + " = " + ID;

            // True when at least one row matches.
            return (_table.RowCount(qf) > 0);
        }


        public IRow FindRow(string ID)
        {
            decimal aID;
            // A non-numeric ID gives null rather than an exception. The number is parsed and
            // written back in invariant culture, so "12.5" becomes the clause ID = 12.5 whatever
            // the thread culture.
            if (!decimal.TryParse(ID, NumberStyles.Number, CultureInfo.InvariantCulture, out aID)) return null;

            ICursor pCursor = null;
            try
            {
                IQueryFilter pQueryFilter = new QueryFilterClass();
                pQueryFilter.WhereClause = OpenIDFieldName + " = " + aID.ToString(CultureInfo.InvariantCulture);
                // Recycling is off, so the returned row is its own object and stays usable after
                // the cursor is released below. Only the first match is returned.
                pCursor = _table.Search(pQueryFilter, false);

                return pCursor.NextRow();
            }
            finally
            {
                // The cursor is released whether the search succeeds or throws.
                ComReleaser.ReleaseCOMObject(pCursor);
            }
        }


        public IRow GetRow(string ID)
        {
            IRow pRow = FindRow(ID);
            // Same lookup as FindRow, but a missing or unparsable ID raises ETable instead of
            // returning null.
            if (pRow == null)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                sw.WriteLine("ID řádku : " + ID);

                throw new ETable("Nelze nalézt řádek se zadaným ID.", sw.ToString(), this);
            }

            return pRow;
        }

        #endregion

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
            set
            {
                // The name can only change while closed; the next Open then uses the new name.
                if (_table != null)
                    throw new ETable("Tabulka musí být uzavřená.", this);

                _name = value;
            }
        }


        /// <summary>Plné jméno datové sady tabulky bez verze, uživatele, databáze.</summary>
        public string DatasetName
        {
            get
            {
                Check();
                return ((IDataset)_table).Name;
            }
        }


        /// <summary>Jméno atributu s ID.</summary>
        public string IDFieldName
        {
            get { return _idFieldName; }
            set
            {
                if (_table != null)
                    throw new ETable("Tabulka musí být uzavřená.", this);

                _idFieldName = value;
            }
        }


        public ITable Table
        {
            get { return _table; }
            set
            {
                if (_table != null)
                    throw new ETable("Tabulka musí být uzavřená.", this);

                // Open both stores the table and resolves its field indexes.
                Open(value);
            }
        }


        public IWorkspace Workspace
        {
            // Null while closed.
            get { return (_table != null) ? ((IDataset)_table).Workspace : null; }
        }


        /// <summary>Pouze pro potřeby chybových zpráv.</summary>
        public virtual esriDatasetType DatasetType
        {
            get { return esriDatasetType.esriDTTable; }
        }


        /// <summary>Index atributu s ID.</summary>
        public Int32 IDFieldIndex
        {
            get { return _idFieldIndex; }
        }


        /// <summary>Jméno atributu s ID v otevřené tabulce; OID atribut, pokud slouží jako ID.</summary>
        public string OpenIDFieldName
        {
            // Needs an open table with a resolved index. After an OID fallback this is the OID
            // field name, which is why the queries above use it rather than IDFieldName.
            get { return _table.Fields.get_Field(_idFieldIndex).Name; }
        }
        #endregion
    }


    #region FeatureTable 

    /// <summary>
    /// Behaves like BaseTable; only the error-message label and the reported dataset type differ,
    /// and FeatureClass casts the held table.
    /// </summary>
    public class FeatureTable : BaseTable
    {
        #region Construction

        public FeatureTable(string sName, string sIDFieldName) :
            base(sName, sIDFieldName)
        {
        }


        public FeatureTable(string sName) :
            base(sName)
        {
        }


        #endregion

        #region Others

        public override string GetTableNameMess()
        {
            return "Název třídy prvků : '" + _name + "'";
        }

        #endregion

        #region Properties

        public IFeatureClass FeatureClass
        {
            // The cast fails if the opened dataset does not implement IFeatureClass.
            get { return (IFeatureClass)_table; }
        }



        public override esriDatasetType DatasetType
        {
            get { return esriDatasetType.esriDTFeatureClass; }
        }

        #endregion
    }
    #endregion

    #region class LineTable

    /// <summary>
    /// Vrcholy tabulky jsou uspořádané.
    /// </summary>
    public class LineTable : PointLineTable
    {
        #region Construction

        /// <summary>
        /// No coordinate fields or relation are given, so _XYFields is false; only the vertex
        /// relations are checked and stored.
        /// </summary>
        public LineTable(string sName, string sIDFieldName, ArrayList AVertexRels) :
            base(sName, sIDFieldName, null, null, null, AVertexRels, false, true)
        {
        }


        #endregion

        #region Others

        public IPoint GetXY(IRowBuffer pRow)
        {
            return null;
        }

        #endregion
    }
    #endregion

    #region class PointTable

    /// <summary>Reprezentuje tabulku obsahující pouze souřadnice (bodové prvky).</summary>
    public class PointTable : PointLineTable
    {
        #region Attributes definition

        /// <summary>Jméno atributu s pořadím.</summary>
        protected string _OrderFieldName;

        /// <summary>Index atributu s pořadím.</summary>
        protected Int32 _OrderFieldIndex;

        /// <summary>Jméno atributu s typem opěrného bodu.</summary>
        protected string _ConnectionTypeFieldName;

        /// <summary>Index atributu s typem opěrného bodu.</summary>
        protected Int32 _ConnectionTypeFieldIndex;

        #endregion

        #region Construction

        /// <summary>Souřadnice jsou v tabulce a nejsou obousměrné.</summary>
        public PointTable(string sName, string sIDFieldName,
            string sXFieldName, string sYFieldName, string sOrderFieldName) :
            base(sName, sIDFieldName, sXFieldName, sYFieldName, null, null, false, false)
        {
            // Coordinates come only from the X/Y fields. No relation is checked, and _VertexRels
            // stays null because none is passed.
            _OrderFieldName = sOrderFieldName;
        }

        /// <summary>Souřadnice jsou v tabulce a nejsou obousměrné.</summary>
        public PointTable(string sName, string sIDFieldName,
            string sXFieldName, string sYFieldName, string sOrderFieldName, string sConnectionTypeFieldName) :
            base(sName, sIDFieldName, sXFieldName, sYFieldName, null, null, false, false)
        {
            _OrderFieldName = sOrderFieldName;
            _ConnectionTypeFieldName = sConnectionTypeFieldName;
        }



        /// <summary>Souřadnice jsou v jiné (cizí) tabulce.</summary>
        public PointTable(string sName, string sIDFieldName,
            TableRelationship ACoordinatesTable, string sOrderFieldName) :
            base(sName, sIDFieldName, null, null, ACoordinatesTable, null, true, false)
        {
            // Coordinates come only through ACoordinatesTable, whose source must be a PointTable.
            _OrderFieldName = sOrderFieldName;
        }

        /// <summary>Souřadnice jsou v jiné (cizí) tabulce.</summary>
        public PointTable(string sName, string sIDFieldName,
            TableRelationship ACoordinatesTable, string sOrderFieldName, string sConnectionTypeFieldName) :
            base(sName, sIDFieldName, null, null, ACoordinatesTable, null, true, false)
        {
            _OrderFieldName = sOrderFieldName;
            _ConnectionTypeFieldName = sConnectionTypeFieldName;
        }



        /// <summary>Souřadnice jsou v tabulce a mají přednost před souřadnicemi v jiné tabulce.</summary>
        public PointTable(string sName, string sIDFieldName,
            string sXFieldName, string sYFieldName,
            TableRelationship ACoordinatesTable, string sOrderFieldName) :
            base(sName, sIDFieldName, sXFieldName, sYFieldName, ACoordinatesTable, null, true, false)
        {
            // Both sources are set: GetXY reads the fields first and uses the relation only when
            // either field is DBNull.
            _OrderFieldName = sOrderFieldName;
        }

        #endregion

        #region Opening & closing

        /// <summary>Otevře atributy geodatabázové tabulky.</summary>
        protected override void OpenAttributes(IWorkspace pWorkspace)
        {
            base.OpenAttributes(pWorkspace);

            // Runs after the base, so the table is already open. A given but missing field throws
            // ETable, and Open then closes the table.
            if (_OrderFieldName != null)
            {
                _OrderFieldIndex = GetFieldIndex(_OrderFieldName);
            }

            if (_ConnectionTypeFieldName != null)
            {
                _ConnectionTypeFieldIndex = GetFieldIndex(_ConnectionTypeFieldName);
            }
        }


        /// <summary>Vrací seznam vrcholů.</summary>
        protected ArrayList GetVerteces(IRowBuffer pRow)
        {
            return null;
        }


        public override void Close()
        {
            base.Close();
            // Only the order index is reset here; the X/Y and ID indexes are reset by the base
            // Close chain.
            _OrderFieldIndex = -1;
        }

        #endregion

        #region Others

        public object GetOrder(IRowBuffer pRow)
        {
            // Without an order field this gives null instead of throwing; with one, a DBNull order
            // throws ETable.
            if (_OrderFieldName == null) return null;
            return GetCompulsoryValue(pRow, _OrderFieldIndex);
        }

        #endregion

        #region Properties

        public string OrderFieldName
        {
            get { return _OrderFieldName; }
        }


        public string ConnectionTypeFieldName
        {
            get { return _ConnectionTypeFieldName; }
        }

        #endregion
    }
    #endregion

    #region class PointLineTable

    public class PointLineTable : BaseTable
    {
        #region Attributes definition

        protected string _XFieldName;

        protected string _YFieldName;

        /// <summary>
        /// Relation in which this table is the destination and a PointTable is the source of
        /// coordinates.
        /// </summary>
        protected TableRelationship _CoordinatesRel;
        /// <summary>
        /// Relations in which this table is the source and a PointTable with an order field is the
        /// destination; null when the protected constructor receives none.
        /// </summary>
        protected ArrayList _VertexRels;
        /// <summary>
        /// -1 while closed; set only when _XYFields is true.
        /// </summary>
        protected Int32 _XFieldIndex;

        protected Int32 _YFieldIndex;


        /// <summary><i>True</i> souřadnice jsou v tabulce.</summary>
        protected bool _XYFields;

        #endregion

        #region Construction

        /// <summary>Souřadnice a vrcholy jsou v tabulce a nejsou obousměrné.</summary>
        public PointLineTable(string sName, string sIDFieldName, string sXFieldName, string sYFieldName,
            ArrayList AVertexRels) :
            base(sName, sIDFieldName)
        {
            // The vertex relations are validated before any field is set, so an invalid list fails
            // construction.
            CheckVertexRels(AVertexRels);

            _XFieldName = sXFieldName;
            _YFieldName = sYFieldName;
            _XYFields = true;

            _CoordinatesRel = null;
            _VertexRels = new ArrayList();

            for (Int32 i = 0; i < AVertexRels.Count; i++)
            {
                // A new TableRelationship is built from each one passed in, and its Source is then
                // set to this table; VertexRel(i) reads the item just added.
                _VertexRels.Add(new TableRelationship((TableRelationship)AVertexRels[i]));
                VertexRel(i).Source = this;
            }
        }


        public PointLineTable(string sName, string sIDFieldName, TableRelationship ACoordinatesTable, ArrayList AVertexRels) :
            base(sName, sIDFieldName)
        {
            // Check
            CheckCoordinatesRel(ACoordinatesTable);
            CheckVertexRels(AVertexRels);

            // This table becomes the relation's destination, the opposite side from the vertex
            // relations.
            _CoordinatesRel = new TableRelationship(ACoordinatesTable);
            _CoordinatesRel.Dest = this;
            _XYFields = false;

            _VertexRels = new ArrayList();
            for (Int32 i = 0; i < AVertexRels.Count; i++)
            {
                _VertexRels.Add(new TableRelationship((TableRelationship)AVertexRels[i]));
                VertexRel(i).Source = this;
            }
        }


        public PointLineTable(string sName, string sIDFieldName, string sXFieldName, string sYFieldName,
            TableRelationship ACoordinatesTable, ArrayList AVertexRels) :
            base(sName, sIDFieldName)
        {
            // Kontrola
            CheckCoordinatesRel(ACoordinatesTable);
            CheckVertexRels(AVertexRels);

            _XFieldName = sXFieldName;
            _YFieldName = sYFieldName;
            _XYFields = true;

            _CoordinatesRel = new TableRelationship(ACoordinatesTable);
            _CoordinatesRel.Dest = this;

            _VertexRels = new ArrayList();
            for (Int32 i = 0; i < AVertexRels.Count; i++)
            {
                _VertexRels.Add(new TableRelationship((TableRelationship)AVertexRels[i]));
                VertexRel(i).Source = this;
            }
        }


        protected PointLineTable(string sName, string sIDFieldName,
            string sXFieldName, string sYFieldName,
            TableRelationship ACoordinatesTable, ArrayList AVertexRels,
            bool bCheckCoordRel, bool bCheckVertexRels) :
            base(sName, sIDFieldName)
        {
            // Kontrola
            if (bCheckCoordRel)
                CheckCoordinatesRel(ACoordinatesTable);
            if (bCheckVertexRels)
                CheckVertexRels(AVertexRels);

            _XFieldName = sXFieldName;
            _YFieldName = sYFieldName;
            // Field coordinates are enabled only when both names are given.
            _XYFields = (_XFieldName != null) && (_YFieldName != null);

            // Unlike the public constructors, this one accepts null relations and leaves the
            // matching field null.
            if (ACoordinatesTable != null)
            {
                _CoordinatesRel = new TableRelationship(ACoordinatesTable);
                _CoordinatesRel.Dest = this;
            }

            if (AVertexRels != null)
            {
                _VertexRels = new ArrayList();

                for (Int32 i = 0; i < AVertexRels.Count; i++)
                {
                    _VertexRels.Add(new TableRelationship((TableRelationship)AVertexRels[i]));
                    VertexRel(i).Source = this;
                }
            }
        }

        #endregion

        #region Opening & closing

        protected override void OpenAttributes(IWorkspace pWorkspace)
        {
            base.OpenAttributes(pWorkspace);

            // Related tables are opened in the same workspace as this one. A failure opening the
            // coordinate source propagates, so Open closes this table.
            if (_CoordinatesRel != null) _CoordinatesRel.Source.Open(pWorkspace);

            if (_VertexRels != null)
                for (Int32 i = 0; i < _VertexRels.Count; i++)
                {
                    // A vertex table that fails to open is skipped here without an error.
                    try { VertexRel(i).Dest.Open(pWorkspace); }
                    catch { }
                }

            if (_XYFields)
            {
                // A missing X or Y field throws ETable.
                _XFieldIndex = GetFieldIndex(_XFieldName);
                _YFieldIndex = GetFieldIndex(_YFieldName);
            }
        }


        /// <summary>Kontroluje "validitu" relace CoordinatesRel.</summary>
        protected void CheckCoordinatesRel(TableRelationship Rel)
        {
            if (Rel == null)
                throw new ETable("Chybí zdrojová tabulka souřadnic.", this);

            // The source must be a PointTable because GetXYFromRel casts it to one.
            if (!(Rel.Source is PointTable))
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                sw.WriteLine("Název neplatné tabulky : " + Rel.Source.Name);

                throw new ETable("Neplatná zdrojová tabulka souřadnic.", sw.ToString(), this);
            }
        }


        /// <summary>Kontroluje "validitu" relací v poli Rels.</summary>
        protected void CheckVertexRels(ArrayList Rels)
        {
            if (Rels == null || Rels.Count == 0)
                throw new ETable("Chybí cílová tabulka vrcholů.", this);

            for (Int32 i = 0; i < Rels.Count; i++)
            {
                // Each destination must be a PointTable with an order field, because GetVerteces
                // casts to it and places vertices by order.
                PointTable aPT = ((TableRelationship)Rels[i]).Dest as PointTable;

                if (aPT == null)
                {
                    System.IO.StringWriter sw = new System.IO.StringWriter();
                    sw.WriteLine("Název neplatné tabulky : " + ((TableRelationship)Rels[i]).Dest.Name);

                    throw new ETable("Neplatná cílová tabulka vrcholů.", sw.ToString(), this);
                }
                else if (aPT.OrderFieldName == null)
                {
                    System.IO.StringWriter sw = new System.IO.StringWriter();
                    sw.WriteLine("Název tabulky vrcholů : " + ((TableRelationship)Rels[i]).Dest.Name);
                    throw new ETable("V tabulce vrcholů chybí pole pro pořadí vrcholu.", sw.ToString(), this);
                }
            }
        }


        protected IPoint GetXYFromXYFields(IRowBuffer pRow)
        {
            object aX = GetValue(pRow, _XFieldIndex);
            object aY = GetValue(pRow, _YFieldIndex);

            // If either value is DBNull there are no field coordinates, which lets GetXY fall back
            // to the relation.
            if (Convert.IsDBNull(aX) || Convert.IsDBNull(aY))
                return null;

            try
            {
                // Zjištění bodu.
                IPoint aPoint = new PointClass();

                // Zjištěné souřadnice jsou vždy Y,X.

                aPoint.X = -Convert.ToDouble(aY);
                // Swaps and negates the values: X field 1100000 and Y field 700000 give point X =
                // -700000 and Y = -1100000.
                aPoint.Y = -Convert.ToDouble(aX);

                return aPoint;
            }
            catch (Exception)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();

                sw.WriteLine("Hodnota pro X : '" + aX.ToString() + "'");
                sw.WriteLine("Hodnota pro Y : '" + aY.ToString() + "'");
                sw.WriteLine("ID prvku : " + GetID(pRow));

                throw new ETable("Neplatná hodnota pro souřadnice.", sw.ToString(), this);
            }
        }


        /// <summary>Vrací point ze _CoordinatesRel.</summary>
        protected IPoint GetXYFromRel(IRowBuffer pRow)
        {
            // Bod získáme pomocí relace.
            ICursor pCursor = _CoordinatesRel.GetSourceRows(pRow);
            // A null cursor from the relation means no coordinates.
            if (pCursor == null) return null;

            try
            {
                IRow aRow = pCursor.NextRow();

                // More than one related coordinate row is an error; exactly one row is used, and
                // none returns null.
                if (pCursor.NextRow() != null)
                {
                    System.IO.StringWriter sw = new System.IO.StringWriter();
                    sw.WriteLine("ID prvku : " + GetID(pRow));

                    throw new ETable("Nalezeny více než jedny souřadnice.", sw.ToString(), this);
                }

                if (aRow == null) return null;

                // Calls the source PointTable's GetXY, so that table's own field-then-relation
                // precedence applies.
                return ((PointTable)_CoordinatesRel.Source).GetXY(aRow);
            }
            finally
            {
                ComReleaser.ReleaseCOMObject(pCursor);
            }
        }


        /// <summary>Vrací seznam vrcholů jak jsou jsou dostupné.</summary>
        public ArrayList GetVerteces(IRowBuffer pRow,
            Int32 VertexRelIndex)
        {
            ArrayList aVerteces = new ArrayList();

            ICursor pCursor = VertexRel(VertexRelIndex).GetDestRows(pRow);
            // No related rows give an empty list, which makes GetVerteces(pRow) try the next
            // relation.
            if (pCursor == null) return aVerteces;

            try
            {
                IRow aRow;
                IPoint aVertex;
                Int32 aOrder = 0;

                // Orders are 1-based positions. For example, rows ordered 2, 1, 3 give [null, v2],
                // then [v1, v2], then [v1, v2, v3]; gaps stay null, and a repeated order
                // overwrites the earlier vertex.
                while ((aRow = pCursor.NextRow()) != null)
                {
                    // Souřadnice
                    aVertex = ((PointTable)VertexRel(VertexRelIndex).Dest).GetXY(aRow);

                    // A vertex without coordinates aborts the whole list with ETable.
                    if (aVertex == null)
                    {
                        System.IO.StringWriter sw = new System.IO.StringWriter();
                        sw.WriteLine("ID prvku : " + GetID(pRow));

                        throw new ETable("Chybí souřadnice vrcholu.", sw.ToString(), this);
                    }

                    // Pořadí vrcholu
                    try
                    {
                        // An order that cannot be converted becomes ETable carrying the row ID.
                        aOrder = Convert.ToInt32(((PointTable)VertexRel(VertexRelIndex).Dest).GetOrder(aRow));
                    }
                    catch (SystemException)
                    {
                        System.IO.StringWriter sw =
                            new System.IO.StringWriter();
                        sw.WriteLine("Hodnota : '" + aOrder + "'");
                        sw.WriteLine("ID prvku : " + GetID(pRow));

                        throw new ETable("Neplatná hodnota pro pořadí vrcholu.", sw.ToString(), this);
                    }

                    // Přidání pole pro vrchol, pokud je zapotřebí.
                    for (Int32 i = aVerteces.Count; i < aOrder; i++) aVerteces.Add(null);

                    // Přiřazení vrcholu.
                    aVerteces[aOrder - 1] = aVertex;
                }

                return aVerteces;
            }
            finally
            {
                ComReleaser.ReleaseCOMObject(pCursor);
            }
        }
        #endregion

        #region Others

        public TableRelationship VertexRel(Int32 Index)
        {
            // The index is not checked: an out-of-range index throws ArgumentOutOfRangeException
            // from ArrayList.
            return (TableRelationship)_VertexRels[Index];
        }


        public override void Close()
        {
            base.Close();
            // Chains to BaseTable.Close, so the table and ID index are reset as well.
            _XFieldIndex = _YFieldIndex = -1;
        }


        /// <summary>Získá souřadnice ze <b>všech</b> zdrojů.</summary>
        public IPoint GetXY(IRowBuffer pRow)
        {
            IPoint aPoint = null;

            // Fields take precedence; the relation is consulted only when fields are absent or
            // gave null.
            if (_XYFields) aPoint = GetXYFromXYFields(pRow);
            if (_CoordinatesRel != null && aPoint == null) aPoint = GetXYFromRel(pRow);

            return aPoint;
        }


        /// <summary>Získá vrcholy ze <b>všech</b> zdrojů.</summary>
        public ArrayList GetVerteces(IRowBuffer pRow)
        {
            ArrayList aVerteces = new ArrayList();

            // Relations are tried in order and the first non-empty list is returned; if all are
            // empty, the result is an empty list.
            for (Int32 i = 0; i < _VertexRels.Count && aVerteces.Count == 0; i++)
                aVerteces = GetVerteces(pRow, i);

            return aVerteces;
        }
        #endregion

        #region Properties

        /// <summary>Jméno atributu X-ové souřadnice.</summary>
        public string XFieldName
        {
            get { return _XFieldName; }
        }

        /// <summary>Jméno atributu Y-ové souřadnice.</summary>
        public string YFieldName
        {
            get { return _YFieldName; }
        }

        /// <summary>Jsou souřadnice přímo v atributech tabulky?</summary>
        public bool XYFields
        {
            get { return _XYFields; }
        }


        /// <summary>Relace do tabulky se souřadnicemi pevného bodu.</summary>
        public TableRelationship CoordinatesRel
        {
            get { return _CoordinatesRel; }
        }


        public ArrayList VertexRels
        {
            get { return _VertexRels; }
        }

        #endregion
    }
    #endregion
}
