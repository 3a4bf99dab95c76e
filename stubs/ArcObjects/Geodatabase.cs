// Stands for ESRI's ESRI.ArcGIS.Geodatabase: workspaces, tables, feature classes, rows, cursors, fields,
// indexes, relationship classes and the feature data converter, kept in a stubs/Gdb geodatabase (SQLite).
// Errors are COMExceptions with the HRESULTs the callers test for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using Stubs.Gdb;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriDatasetType { esriDTFeatureClass, esriDTTable, esriDTRelationshipClass, esriDTAny }

    public enum esriFieldType
    {
        esriFieldTypeSmallInteger, esriFieldTypeInteger, esriFieldTypeSingle, esriFieldTypeDouble,
        esriFieldTypeString, esriFieldTypeDate, esriFieldTypeOID, esriFieldTypeGeometry
    }

    public enum esriWorkspaceType { esriFileSystemWorkspace, esriLocalDatabaseWorkspace, esriRemoteDatabaseWorkspace }
    public enum esriSchemaLock { esriSharedSchemaLock, esriExclusiveSchemaLock }
    public enum esriFeatureType { esriFTSimple }
    public enum esriRelCardinality { esriRelCardinalityOneToMany }
    public enum esriRelNotification { esriRelNotificationNone }
    public enum esriConnectionDBMS { esriDBMS_Unknown, esriDBMS_Oracle, esriDBMS_SQLServer }

    #region Interfaces

    public interface IWorkspace
    {
        string PathName { get; }
        esriWorkspaceType Type { get; }
        IPropertySet ConnectionProperties { get; }
        void ExecuteSQL(string sqlStmt);
        IEnumDataset get_Datasets(esriDatasetType datasetType);
        IEnumDatasetName get_DatasetNames(esriDatasetType datasetType);
    }

    public interface IWorkspace2 : IWorkspace
    {
        bool get_NameExists(esriDatasetType datasetType, string Name);
    }

    public interface IWorkspaceName { }

    public interface IWorkspaceFactory
    {
        IWorkspaceName Create(string path, string Name, IPropertySet ConnectionProperties, int hWnd);
        IWorkspace Open(IPropertySet ConnectionProperties, int hWnd);
        IWorkspace OpenFromFile(string fileName, int hWnd);
    }

    public interface IFeatureWorkspace
    {
        ITable OpenTable(string Name);
        IFeatureClass OpenFeatureClass(string Name);
        ITable CreateTable(string Name, IFields Fields, UID CLSID, UID EXTCLSID, string ConfigKeyword);
        IFeatureClass CreateFeatureClass(string Name, IFields Fields, UID CLSID, UID EXTCLSID, esriFeatureType FeatureType, string ShapeFieldName, string ConfigKeyword);
        IRelationshipClass CreateRelationshipClass(string relClassName, IObjectClass OriginClass, IObjectClass DestinationClass,
            string ForwardLabel, string BackwardLabel, esriRelCardinality Cardinality, esriRelNotification Notification,
            bool IsComposite, bool IsAttributed, IFields relAttrFields, string OriginPrimaryKey, string destPrimaryKey,
            string OriginForeignKey, string destForeignKey);
    }

    public interface IFeatureWorkspaceManage
    {
        void DeleteByName(IDatasetName Name);
    }

    public interface IDatabaseCompact
    {
        bool CanCompact();
        void Compact();
    }

    public interface IWorkspaceConfiguration
    {
        IEnumConfigurationKeyword ConfigurationKeywords { get; }
    }

    public interface IEnumConfigurationKeyword
    {
        IConfigurationKeyword Next();
    }

    public interface IConfigurationKeyword
    {
        string Name { get; }
    }

    public interface IDataset
    {
        string Name { get; }
        IName FullName { get; }
        IWorkspace Workspace { get; }
        bool CanDelete();
        void Delete();
    }

    public interface IDatasetName
    {
        string Name { get; set; }
        IWorkspaceName WorkspaceName { get; set; }
    }

    public interface IFeatureClassName
    {
        esriFeatureType FeatureType { get; set; }
        string ShapeFieldName { get; set; }
        esriGeometryType ShapeType { get; set; }
    }

    public interface IFeatureDatasetName { }

    public interface IEnumDataset
    {
        IDataset Next();
        void Reset();
    }

    public interface IEnumDatasetName
    {
        IDatasetName Next();
        void Reset();
    }

    public interface IClass
    {
        IFields Fields { get; }
        int FindField(string Name);
        void AddIndex(IIndex Index);
        void DeleteIndex(IIndex Index);
        IIndexes Indexes { get; }
    }

    public interface IObjectClass : IClass { }

    public interface ITable : IClass
    {
        string OIDFieldName { get; }
        void AddField(IField Field);
        int RowCount(IQueryFilter QueryFilter);
        ICursor Search(IQueryFilter QueryFilter, bool Recycling);
        IRow CreateRow();
    }

    public interface IFeatureClass : IObjectClass
    {
        string ShapeFieldName { get; }
        esriGeometryType ShapeType { get; }
    }

    public interface IRelationshipClass { }

    public interface IRowBuffer
    {
        object get_Value(int Index);
        void set_Value(int Index, object Value);
        IFields Fields { get; }
    }

    public interface IRow : IRowBuffer
    {
        void Store();
        ITable Table { get; }
    }

    public interface ICursor
    {
        IRow NextRow();
        int FindField(string Name);
    }

    public interface IQueryFilter
    {
        string WhereClause { get; set; }
    }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int Index);
        int FindField(string Name);
    }

    public interface IFieldsEdit : IFields
    {
        void AddField(IField Field);
    }

    public interface IField
    {
        string Name { get; }
        esriFieldType Type { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        bool IsNullable { get; }
        IGeometryDef GeometryDef { get; }
    }

    public interface IFieldEdit : IField
    {
        new string Name { get; set; }
        new esriFieldType Type { get; set; }
        new int Length { get; set; }
        new int Precision { get; set; }
        new int Scale { get; set; }
        new bool IsNullable { get; set; }
        new IGeometryDef GeometryDef { get; set; }
    }

    public interface IFieldEdit2 : IFieldEdit { }

    public interface IIndex
    {
        string Name { get; }
        bool IsUnique { get; }
        bool IsAscending { get; }
        IFields Fields { get; }
    }

    public interface IIndexEdit : IIndex
    {
        new string Name { get; set; }
        new bool IsUnique { get; set; }
        new bool IsAscending { get; set; }
        new IFields Fields { get; set; }
    }

    public interface IIndexes
    {
        int IndexCount { get; }
        IEnumIndex FindIndexesByFieldName(string Name);
    }

    public interface IEnumIndex
    {
        IIndex Next();
    }

    public interface ISchemaLock
    {
        void ChangeSchemaLock(esriSchemaLock schemaLock);
    }

    public interface IGeometryDef
    {
        esriGeometryType GeometryType { get; }
        ISpatialReference SpatialReference { get; }
        int GridCount { get; }
    }

    public interface IGeometryDefEdit : IGeometryDef
    {
        new esriGeometryType GeometryType { get; set; }
        new ISpatialReference SpatialReference { get; set; }
        new int GridCount { get; set; }
        void set_GridSize(int Index, double size);
    }

    public interface IFeatureDataConverter
    {
        void ConvertTable(IDatasetName InputDatasetName, IQueryFilter InputQueryFilter, IDatasetName outputDatasetName,
            IFields OutputFields, string ConfigKey, int FlushInterval, int parentHWND);
        void ConvertFeatureClass(IFeatureClassName InputDatasetName, IQueryFilter InputQueryFilter, IFeatureDatasetName outputFDatasetName,
            IFeatureClassName outputFClassName, IGeometryDef OutputGeometryDef, IFields OutputFields, string ConfigKey, int FlushInterval, int parentHWND);
    }

    #endregion

    #region Classes the callers create

    public class QueryFilter : IQueryFilter
    {
        public string WhereClause { get; set; } = "";
    }

    public class QueryFilterClass : QueryFilter { }

    public class FieldClass : IFieldEdit2
    {
        public string Name { get; set; }
        public esriFieldType Type { get; set; }
        public int Length { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }
        public bool IsNullable { get; set; } = true;
        public IGeometryDef GeometryDef { get; set; }
    }

    public class FieldsClass : IFieldsEdit
    {
        private readonly List<IField> _fields = new List<IField>();

        public int FieldCount => _fields.Count;
        public IField get_Field(int Index) => _fields[Index];
        public int FindField(string Name) => _fields.FindIndex(f => string.Equals(f.Name, Name, StringComparison.OrdinalIgnoreCase));
        public void AddField(IField Field) => _fields.Add(Field);
    }

    public class IndexClass : IIndexEdit
    {
        public string Name { get; set; }
        public bool IsUnique { get; set; }
        public bool IsAscending { get; set; } = true;
        public IFields Fields { get; set; }
    }

    public class GeometryDefClass : IGeometryDefEdit
    {
        private double[] _gridSizes = new double[0];

        public esriGeometryType GeometryType { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public int GridCount { get => _gridSizes.Length; set => Array.Resize(ref _gridSizes, value); }
        public void set_GridSize(int Index, double size) => _gridSizes[Index] = size;
    }

    /// <summary>Names a table by its name and the workspace that holds it.</summary>
    public class TableName : IDatasetName, IName
    {
        public string Name { get; set; }
        public IWorkspaceName WorkspaceName { get; set; }
        public object Open() => ((IFeatureWorkspace)((IName)WorkspaceName).Open()).OpenTable(Name);
    }

    public class TableNameClass : TableName { }

    public class FeatureClassName : TableName, IFeatureClassName
    {
        public esriFeatureType FeatureType { get; set; }
        public string ShapeFieldName { get; set; }
        public esriGeometryType ShapeType { get; set; }
    }

    public class FeatureClassNameClass : FeatureClassName { }

    /// <summary>Copies a table or feature class (schema given by the output fields, and the rows the
    /// filter selects) into another workspace under the output name; object ids are given anew.</summary>
    public class FeatureDataConverter : IFeatureDataConverter
    {
        public void ConvertTable(IDatasetName InputDatasetName, IQueryFilter InputQueryFilter, IDatasetName outputDatasetName,
            IFields OutputFields, string ConfigKey, int FlushInterval, int parentHWND)
        {
            // ConfigKey, FlushInterval and parentHWND are ignored in this stub, all rows go in one
            // transaction, and nothing is returned, whereas ArcObjects' ConvertTable flushes every
            // FlushInterval rows and returns an enumeration of the rows it could not convert.
            Copy(InputDatasetName, InputQueryFilter, outputDatasetName, OutputFields, null);
        }

        public void ConvertFeatureClass(IFeatureClassName InputDatasetName, IQueryFilter InputQueryFilter, IFeatureDatasetName outputFDatasetName,
            IFeatureClassName outputFClassName, IGeometryDef OutputGeometryDef, IFields OutputFields, string ConfigKey, int FlushInterval, int parentHWND)
        {
            // outputFDatasetName is ignored here, so the output always lands at the workspace's
            // root, whereas ArcObjects places it in the named feature dataset when one is given;
            // as with tables, no enumeration of rejected rows is returned.
            Copy((IDatasetName)InputDatasetName, InputQueryFilter, (IDatasetName)outputFClassName, OutputFields,
                OutputGeometryDef != null ? OutputGeometryDef.GeometryType : outputFClassName.ShapeType);
        }

        private static void Copy(IDatasetName input, IQueryFilter filter, IDatasetName output, IFields fields, esriGeometryType? shapeType)
        {
            var source = (GdbWorkspace)((IName)input.WorkspaceName).Open();
            var target = (GdbWorkspace)((IName)output.WorkspaceName).Open();
            GdbDataset sourceSet = source.Dataset(input.Name);
            if (sourceSet == null) throw Hr.Error("Dataset not found: " + input.Name, Hr.TableNotFound);
            if (target.Db.Exists(output.Name)) throw Hr.Error("Dataset already exists: " + output.Name, Hr.AlreadyExists);

            var targetSet = new GdbDataset { Name = output.Name, Kind = shapeType == null ? "Table" : "FeatureClass", Wkid = sourceSet.Wkid,
                GeometryType = shapeType == null ? null : Gdbx.GeometryName(shapeType.Value) };
            for (int i = 0; i < fields.FieldCount; i++) targetSet.Fields.Add(Gdbx.ToGdb(fields.get_Field(i)));
            target.Try(() => target.Db.CreateDataset(targetSet));

            var copied = targetSet.Fields.Where(f => f.Type != GdbFieldType.OID && sourceSet.FindField(f.Name) != null).Select(f => f.Name).ToList();
            target.Try(() =>
            {
                using (var tx = target.Db.BeginTransaction())
                using (var r = source.Db.Select(sourceSet.Name, "*", filter?.WhereClause))
                {
                    while (r.Read())
                        target.Db.Insert(targetSet.Name, copied.ToDictionary(n => n, n => r[n]));
                    tx.Commit();
                }
            });
        }
    }

    public class FeatureDataConverterClass : FeatureDataConverter { }

    #endregion

    #region Implementation over stubs/Gdb

    /// <summary>HRESULTs of the geodatabase errors, as the callers test them.</summary>
    internal static class Hr
    {
        public const int TableNotFound = -2147220655;
        public const int AlreadyExists = -2147220653;
        public const int IndexExists = -2147216060;
        public const int Fail = -2147467259;

        public static COMException Error(string message, int code) => new COMException(message, code);
    }

    /// <summary>Conversions between the ArcObjects names and the stubs/Gdb model.</summary>
    internal static class Gdbx
    {
        public static GdbFieldType ToGdb(esriFieldType t) => (GdbFieldType)Enum.Parse(typeof(GdbFieldType), t.ToString().Substring("esriFieldType".Length));

        public static esriFieldType ToEsri(GdbFieldType t) =>
            Enum.TryParse("esriFieldType" + t, out esriFieldType e) ? e : esriFieldType.esriFieldTypeString;

        public static string GeometryName(esriGeometryType t) => t.ToString().Substring("esriGeometry".Length);

        public static esriGeometryType GeometryType(string name) =>
            Enum.TryParse("esriGeometry" + name, out esriGeometryType g) ? g : esriGeometryType.esriGeometryPoint;

        public static GdbField ToGdb(IField f) => new GdbField
        {
            Name = f.Name, Type = ToGdb(f.Type), Length = f.Length, Precision = f.Precision, Scale = f.Scale, IsNullable = f.IsNullable
        };

        public static IField ToEsri(GdbField f, GdbDataset ds) => new FieldClass
        {
            Name = f.Name, Type = ToEsri(f.Type), Length = f.Length, Precision = f.Precision, Scale = f.Scale, IsNullable = f.IsNullable,
            GeometryDef = f.Type == GdbFieldType.Geometry ? new GeometryDefClass { GeometryType = GeometryType(ds.GeometryType), GridCount = 1 } : null
        };
    }

    internal class WorkspaceName : IWorkspaceName, IName
    {
        public readonly string Path;
        public esriWorkspaceType Type = esriWorkspaceType.esriLocalDatabaseWorkspace;
        public IPropertySet ConnectionProperties;
        private GdbWorkspace _open;

        public WorkspaceName(string path) { Path = path; }
        public WorkspaceName(GdbWorkspace open) { Path = open.PathName; _open = open; }

        /// <summary>Opens a connection: DATABASE names the geodatabase (for a server connection, the
        /// stubs/Gdb geodatabase that stands for the server's database).</summary>
        public static IWorkspace Open(IPropertySet connection, esriWorkspaceType type) =>
            (IWorkspace)new WorkspaceName(Convert.ToString(connection.GetProperty("DATABASE"))) { Type = type, ConnectionProperties = connection }.Open();

        public object Open()
        {
            if (_open == null || _open.Deleted)
            {
                try { _open = new GdbWorkspace(GdbDatabase.Open(Path), this); }
                catch (Exception e) { throw Hr.Error("Cannot open the geodatabase " + Path + ": " + e.Message, Hr.Fail); }
            }
            return _open;
        }

        /// <summary>Creates the geodatabase (a .gdb folder or an .mdb file) and names it.</summary>
        public static IWorkspaceName Create(string directory, string name, string extension)
        {
            if (!name.EndsWith(extension, StringComparison.OrdinalIgnoreCase)) name += extension;
            string path = System.IO.Path.Combine(directory, name);
            if (GdbDatabase.Exists(path)) throw Hr.Error("The geodatabase already exists: " + path, Hr.AlreadyExists);
            try { GdbDatabase.Create(path).Dispose(); }
            catch (Exception e) { throw Hr.Error("Cannot create the geodatabase " + path + ": " + e.Message, Hr.Fail); }
            return new WorkspaceName(path);
        }
    }

    internal class GdbWorkspace : IWorkspace2, IFeatureWorkspace, IFeatureWorkspaceManage, IDatabaseCompact, IDataset
    {
        public readonly GdbDatabase Db;
        private readonly WorkspaceName _name;
        public bool Deleted;

        public GdbWorkspace(GdbDatabase db, WorkspaceName name)
        {
            Db = db;
            _name = name ?? new WorkspaceName(this);
        }

        /// <summary>Runs a geodatabase call and reports its failure as a COM error.</summary>
        public T Try<T>(Func<T> call)
        {
            try { return call(); }
            catch (COMException) { throw; }
            catch (Exception e) when (!(e is OverflowException)) { throw Hr.Error(e.Message, Hr.Fail); }
        }

        public void Try(Action call) => Try(() => { call(); return 0; });

        /// <summary>The dataset's description; a table made by SQL outside the geodatabase is described
        /// from its columns (not registered: no object id field).</summary>
        public GdbDataset Dataset(string name)
        {
            GdbDataset ds = Db.GetDataset(name);
            if (ds != null || name.StartsWith("GDB_", StringComparison.OrdinalIgnoreCase)) return ds;
            var columns = new List<GdbField>();
            using (var r = Db.Query("SELECT name, type FROM pragma_table_info($p0)", name))
                while (r.Read())
                {
                    string type = r.GetString(1).ToUpperInvariant();
                    columns.Add(new GdbField(r.GetString(0), type.Contains("INT") ? GdbFieldType.Integer
                        : type.Contains("REAL") || type.Contains("FLOA") || type.Contains("DOUB") || type.Contains("NUM") ? GdbFieldType.Double
                        : GdbFieldType.String));
                }
            if (columns.Count == 0) return null;
            var unregistered = new GdbDataset { Name = name, Fields = columns };
            return unregistered;
        }

        private IEnumerable<string> Names(esriDatasetType type) =>
            type == esriDatasetType.esriDTRelationshipClass ? Db.RelationshipNames()
            : type == esriDatasetType.esriDTAny ? Db.DatasetNames()
            : Db.DatasetNames(type == esriDatasetType.esriDTFeatureClass ? "FeatureClass" : "Table");

        public string PathName => Db.Path;
        public esriWorkspaceType Type => _name.Type;

        public IPropertySet ConnectionProperties
        {
            get
            {
                if (_name.ConnectionProperties != null) return _name.ConnectionProperties;
                var p = new PropertySet();
                p.SetProperty("DATABASE", PathName);
                return p;
            }
        }

        /// <summary>
        /// The statement is run by the SQLite database beneath this stub, so it must follow
        /// SQLite's dialect, whereas ArcObjects passes it to the workspace's own DBMS.
        /// </summary>
        public void ExecuteSQL(string sqlStmt) => Try(() => Db.Execute(sqlStmt));

        public IEnumDataset get_Datasets(esriDatasetType datasetType) =>
            new EnumDataset(Names(datasetType).Select(n => (IDataset)(datasetType == esriDatasetType.esriDTRelationshipClass
                ? new GdbRelationshipClass(this, n) : (object)OpenTable(n))).ToList());

        public IEnumDatasetName get_DatasetNames(esriDatasetType datasetType) =>
            new EnumDatasetName(Names(datasetType).Select(n => (IDatasetName)(datasetType == esriDatasetType.esriDTFeatureClass
                ? new FeatureClassName { Name = n, WorkspaceName = _name } : new TableName { Name = n, WorkspaceName = _name })).ToList());

        public bool get_NameExists(esriDatasetType datasetType, string Name) =>
            Names(datasetType).Any(n => string.Equals(n, Name, StringComparison.OrdinalIgnoreCase));

        public ITable OpenTable(string Name)
        {
            GdbDataset ds = Try(() => Dataset(Name));
            if (ds == null) throw Hr.Error("The table was not found: " + Name, Hr.TableNotFound);
            return ds.Kind == "FeatureClass" ? new GdbFeatureClass(this, ds) : new GdbTable(this, ds);
        }

        public IFeatureClass OpenFeatureClass(string Name) =>
            OpenTable(Name) as IFeatureClass ?? throw Hr.Error("The feature class was not found: " + Name, Hr.TableNotFound);

        /// <summary>
        /// CLSID, EXTCLSID and ConfigKeyword are ignored in this stub, whereas ArcObjects takes the
        /// class's behaviour from the CLSIDs and its storage settings from the configuration
        /// keyword.
        /// </summary>
        public ITable CreateTable(string Name, IFields Fields, UID CLSID, UID EXTCLSID, string ConfigKeyword) =>
            Create(new GdbDataset { Name = Name, Kind = "Table" }, Fields);

        /// <summary>
        /// As in CreateTable, the CLSIDs and ConfigKeyword are ignored here, and so is FeatureType.
        /// </summary>
        public IFeatureClass CreateFeatureClass(string Name, IFields Fields, UID CLSID, UID EXTCLSID, esriFeatureType FeatureType, string ShapeFieldName, string ConfigKeyword)
        {
            IField shape = Fields.get_Field(Fields.FindField(ShapeFieldName));
            var ds = new GdbDataset { Name = Name, Kind = "FeatureClass", GeometryType = Gdbx.GeometryName(shape.GeometryDef.GeometryType) };
            return (IFeatureClass)Create(ds, Fields);
        }

        private ITable Create(GdbDataset ds, IFields fields)
        {
            if (Db.Exists(ds.Name)) throw Hr.Error("The table already exists: " + ds.Name, Hr.AlreadyExists);
            for (int i = 0; i < fields.FieldCount; i++) ds.Fields.Add(Gdbx.ToGdb(fields.get_Field(i)));
            Try(() => Db.CreateDataset(ds));
            return OpenTable(ds.Name);
        }

        public IRelationshipClass CreateRelationshipClass(string relClassName, IObjectClass OriginClass, IObjectClass DestinationClass,
            string ForwardLabel, string BackwardLabel, esriRelCardinality Cardinality, esriRelNotification Notification,
            bool IsComposite, bool IsAttributed, IFields relAttrFields, string OriginPrimaryKey, string destPrimaryKey,
            string OriginForeignKey, string destForeignKey)
        {
            if (Db.RelationshipNames().Any(n => string.Equals(n, relClassName, StringComparison.OrdinalIgnoreCase)))
                throw Hr.Error("The relationship class already exists: " + relClassName, Hr.AlreadyExists);
            // Notification and relAttrFields are not kept in this stub, so an attributed
            // relationship gets no table of relationship attributes, whereas ArcObjects builds one
            // from relAttrFields.
            Try(() => Db.CreateRelationship(new GdbRelationship
            {
                Name = relClassName, Origin = ((IDataset)OriginClass).Name, Destination = ((IDataset)DestinationClass).Name,
                OriginPrimaryKey = OriginPrimaryKey, OriginForeignKey = OriginForeignKey,
                DestinationPrimaryKey = destPrimaryKey, DestinationForeignKey = destForeignKey,
                Cardinality = Cardinality.ToString().Substring("esriRelCardinality".Length),
                ForwardLabel = ForwardLabel, BackwardLabel = BackwardLabel, IsComposite = IsComposite, IsAttributed = IsAttributed
            }));
            return new GdbRelationshipClass(this, relClassName);
        }

        public void DeleteByName(IDatasetName Name)
        {
            if (!Db.Exists(Name.Name)) throw Hr.Error("The table was not found: " + Name.Name, Hr.TableNotFound);
            Try(() => Db.DeleteDataset(Name.Name));
        }

        public bool CanCompact() => true;
        public void Compact() => Try(() => Db.Execute("VACUUM"));

        public string Name => System.IO.Path.GetFileName(PathName);
        public IName FullName => _name;
        public IWorkspace Workspace => this;
        public bool CanDelete() => true;

        public void Delete()
        {
            Deleted = true;
            Db.Dispose();
            Try(() => GdbDatabase.Delete(PathName));
        }
    }

    internal class GdbTable : ITable, IObjectClass, IDataset, ISchemaLock
    {
        protected readonly GdbWorkspace Ws;
        protected GdbDataset Ds;
        private FieldsClass _fields;

        public GdbTable(GdbWorkspace ws, GdbDataset ds)
        {
            Ws = ws;
            Ds = ds;
        }

        private bool Registered => Ds.Fields.Any(f => f.Type == GdbFieldType.OID);

        public IFields Fields
        {
            get
            {
                if (_fields == null)
                {
                    _fields = new FieldsClass();
                    foreach (var f in Ds.Fields) _fields.AddField(Gdbx.ToEsri(f, Ds));
                }
                return _fields;
            }
        }

        public int FindField(string Name) => Fields.FindField(Name);
        public string OIDFieldName => Registered ? Ds.OidFieldName : "";

        public void AddField(IField Field)
        {
            Ws.Try(() => Ws.Db.AddField(Ds.Name, Gdbx.ToGdb(Field)));
            Ds = Ws.Db.GetDataset(Ds.Name);
            _fields = null;
        }

        public int RowCount(IQueryFilter QueryFilter) => Ws.Try(() => (int)Ws.Db.Count(Ds.Name, QueryFilter?.WhereClause));

        /// <summary>The rows are read at once, so the table may be changed while the cursor is used.</summary>
        public ICursor Search(IQueryFilter QueryFilter, bool Recycling) => Ws.Try(() =>
        {
            // Recycling is ignored in this stub: each NextRow gives its own row object, whereas an
            // ArcObjects recycling cursor hands back one reused row each time.
            var rows = new List<IRow>();
            IFields fields = Fields;
            using (var r = Ws.Db.Select(Ds.Name, "rowid AS \"rowid\", *", QueryFilter?.WhereClause))
                while (r.Read())
                {
                    var values = new object[fields.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                    {
                        GdbField f = Ds.FindField(fields.get_Field(i).Name);
                        object raw = f.Type == GdbFieldType.OID ? r.GetValue(0) : r[f.Name];
                        values[i] = raw is DBNull ? DBNull.Value : GdbDatabase.FromDb(raw, f.Type) ?? DBNull.Value;
                    }
                    rows.Add(NewRow(r.GetInt64(0), values));
                }
            return (ICursor)new GdbCursor(rows, fields);
        });

        /// <summary>
        /// The new row is not written and has no object id (get_Value gives DBNull for it) until
        /// Store, whereas ArcObjects' CreateRow adds the row to the table and gives it its object
        /// id at once.
        /// </summary>
        public IRow CreateRow() => NewRow(null, Enumerable.Repeat((object)DBNull.Value, Fields.FieldCount).ToArray());

        internal virtual GdbRow NewRow(long? oid, object[] values) => new GdbRow(this, oid, values);

        /// <summary>Writes a row: inserts a new one (and gives it its object id) or updates a stored one.</summary>
        internal long Store(long? oid, object[] values)
        {
            var columns = new Dictionary<string, object>();
            for (int i = 0; i < values.Length; i++)
            {
                IField f = Fields.get_Field(i);
                if (f.Type != esriFieldType.esriFieldTypeOID) columns[f.Name] = values[i];
            }
            return Ws.Try(() =>
            {
                if (oid == null) return Ws.Db.Insert(Ds.Name, columns);
                Ws.Db.Update(Ds.Name, oid.Value, columns);
                return oid.Value;
            });
        }

        public void AddIndex(IIndex Index)
        {
            if (Ws.Db.GetIndexes(Ds.Name).Any(i => string.Equals(i.Name, Index.Name, StringComparison.OrdinalIgnoreCase))
                || Ws.Db.Scalar("SELECT name FROM sqlite_master WHERE type='index' AND name=$p0 COLLATE NOCASE", Index.Name) != null)
                throw Hr.Error("An index with this name already exists: " + Index.Name, Hr.IndexExists);
            var index = new GdbIndex { Name = Index.Name, Table = Ds.Name, IsUnique = Index.IsUnique };
            for (int i = 0; i < Index.Fields.FieldCount; i++) index.Fields.Add(Index.Fields.get_Field(i).Name);
            Ws.Try(() => Ws.Db.CreateIndex(index));
        }

        public void DeleteIndex(IIndex Index) => Ws.Try(() => Ws.Db.DeleteIndex(Ds.Name, Index.Name));

        public IIndexes Indexes => new GdbIndexes(Ws.Db.GetIndexes(Ds.Name).Select(i =>
        {
            var fields = new FieldsClass();
            foreach (string name in i.Fields) fields.AddField(Fields.get_Field(FindField(name)));
            return (IIndex)new IndexClass { Name = i.Name, IsUnique = i.IsUnique, Fields = fields };
        }).ToList());

        /// <summary>Schema locks are not kept: one process uses the geodatabase at a time.</summary>
        public void ChangeSchemaLock(esriSchemaLock schemaLock) { }

        public string Name => Ds.Name;
        public IName FullName => Ds.Kind == "FeatureClass"
            ? new FeatureClassName { Name = Ds.Name, WorkspaceName = (IWorkspaceName)Ws.FullName, FeatureType = esriFeatureType.esriFTSimple,
                ShapeFieldName = Ds.ShapeFieldName, ShapeType = Gdbx.GeometryType(Ds.GeometryType) }
            : new TableName { Name = Ds.Name, WorkspaceName = (IWorkspaceName)Ws.FullName };
        public IWorkspace Workspace => Ws;
        public bool CanDelete() => true;

        public void Delete() => Ws.Try(() =>
        {
            if (Registered) Ws.Db.DeleteDataset(Ds.Name);
            else Ws.Db.Execute("DROP TABLE " + GdbDatabase.Q(Ds.Name));
        });
    }

    internal class GdbFeatureClass : GdbTable, IFeatureClass
    {
        public GdbFeatureClass(GdbWorkspace ws, GdbDataset ds) : base(ws, ds) { }

        public string ShapeFieldName => Ds.ShapeFieldName;
        public esriGeometryType ShapeType => Gdbx.GeometryType(Ds.GeometryType);
        internal override GdbRow NewRow(long? oid, object[] values) => new GdbFeature(this, oid, values);
    }

    internal class GdbRow : IRow
    {
        private readonly GdbTable _table;
        private long? _oid;
        private readonly object[] _values;

        public GdbRow(GdbTable table, long? oid, object[] values)
        {
            _table = table;
            _oid = oid;
            _values = values;
        }

        public IFields Fields => _table.Fields;
        public ITable Table => _table;

        public object get_Value(int Index) =>
            Fields.get_Field(Index).Type == esriFieldType.esriFieldTypeOID ? (_oid == null ? (object)DBNull.Value : (int)_oid.Value) : _values[Index];

        /// <summary>Takes the value in the field's type; a value that does not fit is refused as COM errors are.</summary>
        public void set_Value(int Index, object Value)
        {
            IField f = Fields.get_Field(Index);
            if (Value == null || Value is DBNull)
            {
                if (!f.IsNullable) throw Hr.Error("The field " + f.Name + " does not allow null values.", Hr.Fail);
                _values[Index] = DBNull.Value;
                return;
            }
            try
            {
                CultureInfo c = CultureInfo.InvariantCulture;
                switch (f.Type)
                {
                    case esriFieldType.esriFieldTypeSmallInteger: _values[Index] = Convert.ToInt16(Value, c); break;
                    case esriFieldType.esriFieldTypeInteger: _values[Index] = Convert.ToInt32(Value, c); break;
                    case esriFieldType.esriFieldTypeSingle: _values[Index] = Convert.ToSingle(Value, c); break;
                    case esriFieldType.esriFieldTypeDouble: _values[Index] = Convert.ToDouble(Value, c); break;
                    case esriFieldType.esriFieldTypeDate: _values[Index] = Convert.ToDateTime(Value, c); break;
                    case esriFieldType.esriFieldTypeOID: throw Hr.Error("The object id field cannot be written.", Hr.Fail);
                    case esriFieldType.esriFieldTypeString:
                        string s = Convert.ToString(Value, c);
                        if (f.Length > 0 && s.Length > f.Length)
                            throw Hr.Error("The value is longer than the field " + f.Name + " (" + f.Length + ").", Hr.Fail);
                        _values[Index] = s;
                        break;
                    default: _values[Index] = Value; break;
                }
            }
            catch (InvalidCastException e) { throw Hr.Error(e.Message, Hr.Fail); }
            catch (FormatException e) { throw Hr.Error(e.Message, Hr.Fail); }
        }

        public void Store() => _oid = _table.Store(_oid, _values);
    }

    internal class GdbCursor : ICursor
    {
        private readonly List<IRow> _rows;
        private readonly IFields _fields;
        private int _next;

        public GdbCursor(List<IRow> rows, IFields fields) { _rows = rows; _fields = fields; }
        public IRow NextRow() => _next < _rows.Count ? _rows[_next++] : null;
        public int FindField(string Name) => _fields.FindField(Name);
    }

    internal class GdbRelationshipClass : IRelationshipClass, IDataset
    {
        private readonly GdbWorkspace _ws;

        public GdbRelationshipClass(GdbWorkspace ws, string name) { _ws = ws; Name = name; }

        public string Name { get; }
        /// <summary>
        /// FullName is null in this stub, whereas an ArcObjects relationship class, like any
        /// dataset, gives its name object here.
        /// </summary>
        public IName FullName => null;
        public IWorkspace Workspace => _ws;
        public bool CanDelete() => true;
        public void Delete() => _ws.Try(() => _ws.Db.DeleteRelationship(Name));
    }

    internal class GdbIndexes : IIndexes
    {
        private readonly List<IIndex> _indexes;

        public GdbIndexes(List<IIndex> indexes) { _indexes = indexes; }
        public int IndexCount => _indexes.Count;

        public IEnumIndex FindIndexesByFieldName(string Name) => new EnumIndex(_indexes.Where(i => i.Fields.FindField(Name) >= 0).ToList());
    }

    internal class EnumIndex : IEnumIndex
    {
        private readonly List<IIndex> _items;
        private int _next;

        public EnumIndex(List<IIndex> items) { _items = items; }
        public IIndex Next() => _next < _items.Count ? _items[_next++] : null;
    }

    internal class EnumDataset : IEnumDataset
    {
        private readonly List<IDataset> _items;
        private int _next;

        public EnumDataset(List<IDataset> items) { _items = items; }
        public IDataset Next() => _next < _items.Count ? _items[_next++] : null;
        public void Reset() => _next = 0;
    }

    internal class EnumDatasetName : IEnumDatasetName
    {
        private readonly List<IDatasetName> _items;
        private int _next;

        public EnumDatasetName(List<IDatasetName> items) { _items = items; }
        public IDatasetName Next() => _next < _items.Count ? _items[_next++] : null;
        public void Reset() => _next = 0;
    }

    #endregion
}
