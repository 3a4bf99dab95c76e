// Stands for the ArcGIS Pro SDK 2.x geodatabase API (ArcGIS.Core.Data) that the ISKN add-in uses:
// a file geodatabase opened by path, tables and feature classes, definitions, rows, cursors,
// query filters, QueryDef joins, sorting and edits, all over the stand-in geodatabase Stubs.Gdb.
// Where clauses, joins and postfix clauses are handed to SQLite (Stubs.Gdb translates the host's
// `timestamp '…'` literals).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ArcGIS.Core.Geometry;
using Microsoft.Data.Sqlite;
using Stubs.Gdb;

namespace ArcGIS.Core.Data
{
    /// <summary>
    /// Imitates the geodatabase reading and editing API over a SQLite store. Geodatabase opens
    /// datasets and definitions, Table and RowCursor read rows through generated SQL, and RowBuffer
    /// and Row convert each value set into them to the field's type. InsertCursor, Row.Store and
    /// Row.Delete write straight to the store. Where clauses, joins and postfix clauses reach
    /// SQLite as written.
    /// </summary>
    public enum FieldType { SmallInteger, Integer, Single, Double, String, Date, OID, Geometry, Blob, Raster, GUID, GlobalID, XML }

    public sealed class FileGeodatabaseConnectionPath
    {
        public FileGeodatabaseConnectionPath(Uri path) { Path = path; }
        public Uri Path { get; }
    }

    public sealed class Geodatabase : IDisposable
    {
        internal readonly GdbDatabase Db;
        internal readonly string FilePath;
        internal bool InEdit;

        public Geodatabase(FileGeodatabaseConnectionPath connectionPath)
        {
            var uri = connectionPath.Path;
            FilePath = uri.IsAbsoluteUri && uri.IsFile ? uri.LocalPath : uri.OriginalString;
            Db = GdbDatabase.Open(FilePath);
        }

        public Uri GetPath() => new Uri(FilePath);
        public void Dispose() => Db.Dispose();

        public T OpenDataset<T>(string name) where T : Dataset
        {
            var ds = Db.GetDataset(name) ?? throw new InvalidOperationException("The dataset " + name + " does not exist in " + FilePath + ".");
            Table table = ds.Kind == "FeatureClass" ? new FeatureClass(this, ds) : new Table(this, ds);
            return table as T ?? throw new InvalidOperationException(name + " is a " + ds.Kind + ", not a " + typeof(T).Name + ".");
        }

        public T GetDefinition<T>(string name) where T : Definition
        {
            Definition d;
            if (typeof(T) == typeof(RelationshipClassDefinition))
                d = new RelationshipClassDefinition(Db.GetRelationship(name) ?? throw new InvalidOperationException("The relationship class " + name + " does not exist."));
            else
            {
                var ds = Db.GetDataset(name) ?? throw new InvalidOperationException("The dataset " + name + " does not exist in " + FilePath + ".");
                d = TableDefinition.Of(Db, ds);
            }
            return d as T ?? throw new InvalidOperationException(name + " has no " + typeof(T).Name + ".");
        }

        public IReadOnlyList<T> GetDefinitions<T>() where T : Definition
        {
            if (typeof(T) == typeof(RelationshipClassDefinition))
                return Db.RelationshipNames().Select(n => (T)(Definition)new RelationshipClassDefinition(Db.GetRelationship(n))).ToList();
            var kind = typeof(T) == typeof(FeatureClassDefinition) ? "FeatureClass" : typeof(T) == typeof(TableDefinition) ? "Table" : null;
            if (kind == null) throw new NotSupportedException(typeof(T).Name);
            // Fields are read only when a definition is asked for them.
            return Db.DatasetNames(kind).Select(n => (T)(Definition)TableDefinition.Of(Db, n, kind, () => Db.GetDataset(n))).ToList();
        }

        /// <summary>
        /// Only coded-value domains are returned and range domains are left out, unlike ArcGIS Pro,
        /// which returns every domain of the geodatabase.
        /// </summary>
        public IReadOnlyList<Domain> GetDomains() =>
            Db.DomainNames().Select(Db.GetDomain).Where(d => d.DomainType == "CodedValue").Select(d => (Domain)new CodedValueDomain(d)).ToList();

        /// <summary>
        /// Runs the edits in one transaction: all of them are kept, or none if the action throws.
        /// </summary>
        public void ApplyEdits(Action editOperation, bool isUndoable = false)
        {
            // isUndoable is ignored here, so no edit goes on an undo stack as it can in ArcGIS
            // Pro; a nested call just runs inside the outer transaction.
            if (InEdit) { editOperation(); return; }
            var tx = Db.BeginTransaction();
            InEdit = true;
            try
            {
                editOperation();
                tx.Commit();
            }
            catch
            {
                if (tx.Connection != null) tx.Rollback();
                throw;
            }
            finally
            {
                InEdit = false;
                tx.Dispose();
            }
        }

        /// <summary>
        /// SELECT SubFields FROM Tables [WHERE WhereClause] [PostfixClause]. Result fields are named as
        /// written in SubFields; `*` and `T.*` give every field of the table(s) as `T.FIELD`.
        /// </summary>
        public RowCursor Evaluate(QueryDef queryDef, bool useRecyclingCursor = true)
        {
            var tables = Regex.Matches(queryDef.Tables ?? "", @"(?:^|,|\bJOIN\b)\s*([A-Za-z_][\w.]*)", RegexOptions.IgnoreCase)
                              .Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            var datasets = tables.Select(t => (Name: t, Ds: Db.GetDataset(t))).Where(t => t.Ds != null).ToList();
            var select = new List<string>();
            var fields = new List<Field>();
            void AddAll(string t, GdbDataset ds)
            {
                foreach (var f in ds.Fields)
                {
                    select.Add(t + "." + GdbDatabase.Q(f.Name));
                    fields.Add(new Field(t + "." + f.Name, f, ds));
                }
            }
            var subFields = string.IsNullOrWhiteSpace(queryDef.SubFields) ? "*" : queryDef.SubFields;
            foreach (var item in subFields.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                int dot = item.LastIndexOf('.');
                string t = dot > 0 ? item.Substring(0, dot) : null, name = dot > 0 ? item.Substring(dot + 1) : item;
                if (item == "*") { foreach (var d in datasets) AddAll(d.Name, d.Ds); continue; }
                var owner = datasets.FirstOrDefault(d => t == null ? d.Ds.FindField(name) != null : string.Equals(d.Name, t, StringComparison.OrdinalIgnoreCase));
                if (name == "*")
                {
                    if (owner.Ds == null) throw new InvalidOperationException("The table " + t + " is not in the query's tables: " + queryDef.Tables);
                    AddAll(t, owner.Ds);
                    continue;
                }
                select.Add(item);
                var gf = owner.Ds?.FindField(name);
                fields.Add(gf == null ? new Field(item, FieldType.String, false) : new Field(item, gf, owner.Ds));
            }
            var sql = "SELECT " + string.Join(", ", select) + " FROM " + queryDef.Tables
                      + (string.IsNullOrWhiteSpace(queryDef.WhereClause) ? "" : " WHERE " + queryDef.WhereClause)
                      + (string.IsNullOrWhiteSpace(queryDef.PostfixClause) ? "" : " " + queryDef.PostfixClause);
            return new RowCursor(Db.Query(sql), new Columns(fields.ToArray(), null), null);
        }
    }

    public abstract class Dataset : IDisposable
    {
        public abstract string GetName();
        /// <summary>
        /// Dispose does nothing here, whereas in ArcGIS Pro it releases the dataset's underlying
        /// resources.
        /// </summary>
        public void Dispose() { }
    }

    public class Table : Dataset
    {
        internal readonly Geodatabase Gdb;
        internal readonly GdbDataset Ds;
        internal readonly Columns Columns;

        internal Table(Geodatabase gdb, GdbDataset ds)
        {
            Gdb = gdb; Ds = ds;
            Columns = new Columns(ds.Fields.Select(f => new Field(f.Name, f, ds)).ToArray(), ds.Name);
        }

        public override string GetName() => Ds.Name;
        public TableDefinition GetDefinition() => TableDefinition.Of(Gdb.Db, Ds);
        public Uri GetPath() => new Uri(System.IO.Path.Combine(Gdb.FilePath, Ds.Name));

        /// <summary>
        /// useRecyclingCursor is ignored here and in Evaluate. Each MoveNext builds a new Row,
        /// whereas a recycling cursor in ArcGIS Pro reuses one Row object.
        /// </summary>
        public RowCursor Search(QueryFilter queryFilter = null, bool useRecyclingCursor = true) =>
            Select(queryFilter?.WhereClause, queryFilter?.PostfixClause);

        /// <summary>
        /// SortDescription here carries only a field, so every sort is ascending. In ArcGIS Pro a
        /// sort description also sets the sort order and case sensitivity.
        /// </summary>
        public RowCursor Sort(TableSortDescription tableSortDescription) =>
            Select(null, "ORDER BY " + string.Join(", ", tableSortDescription.SortDescriptions.Select(s => GdbDatabase.Q(s.Field.Name))));

        public int GetCount(QueryFilter queryFilter = null) => (int)Gdb.Db.Count(Ds.Name, queryFilter?.WhereClause);

        public void DeleteRows(QueryFilter queryFilter) => Gdb.Db.DeleteWhere(Ds.Name, queryFilter?.WhereClause);

        public RowBuffer CreateRowBuffer() => new RowBuffer(Columns, Ds.Fields.Select(f => f.DefaultValue).ToArray());

        public InsertCursor CreateInsertCursor() => new InsertCursor(this);

        RowCursor Select(string where, string postfix) =>
            new RowCursor(Gdb.Db.Select(Ds.Name, string.Join(", ", Ds.Fields.Select(f => GdbDatabase.Q(f.Name))), where, postfix), Columns, this);

        internal Dictionary<string, object> Values(object[] values)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i < values.Length; i++)
                if (Ds.Fields[i].Type != GdbFieldType.OID)
                    d[Ds.Fields[i].Name] = values[i] is Geometry.Geometry g ? g.ToShape() : values[i];
            return d;
        }
    }

    public sealed class FeatureClass : Table
    {
        internal FeatureClass(Geodatabase gdb, GdbDataset ds) : base(gdb, ds) { }
        public new FeatureClassDefinition GetDefinition() => (FeatureClassDefinition)TableDefinition.Of(Gdb.Db, Ds);
    }

    public abstract class Definition : IDisposable
    {
        public abstract string GetName();
        public void Dispose() { }
    }

    public class TableDefinition : Definition
    {
        readonly GdbDatabase _db;
        readonly string _name;
        readonly Func<GdbDataset> _load;
        GdbDataset _ds;

        internal TableDefinition(GdbDatabase db, string name, Func<GdbDataset> load) { _db = db; _name = name; _load = load; }

        internal static TableDefinition Of(GdbDatabase db, GdbDataset ds) => Of(db, ds.Name, ds.Kind, () => ds);
        internal static TableDefinition Of(GdbDatabase db, string name, string kind, Func<GdbDataset> load) =>
            kind == "FeatureClass" ? new FeatureClassDefinition(db, name, load) : new TableDefinition(db, name, load);

        internal GdbDataset Ds => _ds ?? (_ds = _load());

        public override string GetName() => _name;
        public IReadOnlyList<Field> GetFields() => Ds.Fields.Select(f => new Field(f.Name, f, Ds)).ToList();
        public int FindField(string name) => Ds.Fields.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        public string GetObjectIDField() => Ds.OidFieldName;

        public IReadOnlyList<Index> GetIndexes() =>
            _db.GetIndexes(_name).Select(i => new Index(i.Name, i.Fields.Select(n => Ds.FindField(n)).Where(f => f != null).Select(f => new Field(f.Name, f, Ds)).ToList())).ToList();
    }

    public sealed class FeatureClassDefinition : TableDefinition
    {
        internal FeatureClassDefinition(GdbDatabase db, string name, Func<GdbDataset> load) : base(db, name, load) { }
        public string GetShapeField() => Ds.ShapeFieldName;
    }

    public sealed class RelationshipClassDefinition : Definition
    {
        readonly GdbRelationship _r;
        internal RelationshipClassDefinition(GdbRelationship r) { _r = r; }
        public override string GetName() => _r.Name;
        public string GetOriginClass() => _r.Origin;
        public string GetDestinationClass() => _r.Destination;
        public string GetOriginKeyField() => _r.OriginPrimaryKey;
        public string GetOriginForeignKeyField() => _r.OriginForeignKey;
    }

    public sealed class Index : IDisposable
    {
        readonly string _name;
        readonly IReadOnlyList<Field> _fields;
        internal Index(string name, IReadOnlyList<Field> fields) { _name = name; _fields = fields; }
        public string GetName() => _name;
        public IReadOnlyList<Field> GetFields() => _fields;
        public void Dispose() { }
    }

    public sealed class Field : IDisposable
    {
        internal readonly GdbField Source;
        internal readonly SpatialReference SpatialReference;

        internal Field(string name, GdbField source, GdbDataset ds)
        {
            Name = name; Source = source;
            FieldType = (FieldType)Enum.Parse(typeof(FieldType), source.Type.ToString());
            IsEditable = source.Type != GdbFieldType.OID;
            if (source.Type == GdbFieldType.Geometry) SpatialReference = SpatialReferenceBuilder.CreateSpatialReference(ds.Wkid);
        }

        internal Field(string name, FieldType type, bool editable) { Name = name; FieldType = type; IsEditable = editable; }

        public string Name { get; }
        public FieldType FieldType { get; }
        public bool IsEditable { get; }
        public void Dispose() { }

        internal object FromDb(object value)
        {
            if (value == null || value is DBNull) return null;
            if (Source == null) return value;
            if (FieldType == FieldType.Geometry) return Geometry.Geometry.FromShape(GdbShape.Parse(value as string), SpatialReference);
            return GdbDatabase.FromDb(value, Source.Type);
        }

        /// <summary>A value set into a row or buffer, converted to the field's type.</summary>
        internal object Coerce(object value)
        {
            if (value == null || value is DBNull) return null;
            var inv = CultureInfo.InvariantCulture;
            switch (FieldType)
            {
                case FieldType.SmallInteger: return Convert.ToInt16(value, inv);
                case FieldType.Integer: return Convert.ToInt32(value, inv);
                case FieldType.OID: return Convert.ToInt64(value, inv);
                case FieldType.Single: return Convert.ToSingle(value, inv);
                case FieldType.Double: return Convert.ToDouble(value, inv);
                case FieldType.String: return value as string ?? Convert.ToString(value, inv);
                case FieldType.Date: return value is DateTime ? value : Convert.ToDateTime(value, inv);
                case FieldType.Geometry:
                    return value as Geometry.Geometry ?? throw new ArgumentException("The field " + Name + " takes a geometry, not " + value.GetType().Name + ".");
                default: return value;
            }
        }
    }

    /// <summary>The fields of a row; Table is set for rows of one table, which also answer `TABLE.FIELD`.</summary>
    internal sealed class Columns
    {
        internal readonly Field[] Fields;
        internal readonly string Table;
        internal Columns(Field[] fields, string table) { Fields = fields; Table = table; }

        internal int Find(string name)
        {
            int i = Array.FindIndex(Fields, f => Eq(f.Name, name));
            if (i >= 0 || name == null) return i;
            int dot = name.LastIndexOf('.');
            if (Table != null)
                return dot > 0 && Eq(name.Substring(0, dot), Table) ? Array.FindIndex(Fields, f => Eq(f.Name, name.Substring(dot + 1))) : -1;
            return dot < 0 ? Array.FindIndex(Fields, f => f.Name.EndsWith("." + name, StringComparison.OrdinalIgnoreCase)) : -1;
        }

        internal int Index(string name)
        {
            int i = Find(name);
            return i >= 0 ? i : throw new ArgumentException("There is no field " + name + (Table == null ? "" : " in " + Table) + ".");
        }

        static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public class RowBuffer : IDisposable
    {
        internal readonly Columns Columns;
        internal readonly object[] Values;

        internal RowBuffer(Columns columns, object[] values) { Columns = columns; Values = values; }

        public object this[int index]
        {
            get => Values[index];
            set => Values[index] = Columns.Fields[index].Coerce(value);
        }

        public object this[string fieldName]
        {
            get => this[Columns.Index(fieldName)];
            set => this[Columns.Index(fieldName)] = value;
        }

        public IReadOnlyList<Field> GetFields() => Columns.Fields;
        public int FindField(string fieldName) => Columns.Find(fieldName);
        public void Dispose() { }
    }

    public class Row : RowBuffer
    {
        readonly object[] _original;
        readonly Table _table;

        internal Row(Columns columns, object[] values, Table table) : base(columns, (object[])values.Clone())
        {
            _original = values; _table = table;
        }

        public object GetOriginalValue(int index) => _original[index];

        public long GetObjectID()
        {
            int i = Array.FindIndex(Columns.Fields, f => f.FieldType == FieldType.OID);
            return i < 0 ? -1 : Convert.ToInt64(_original[i]);
        }

        public void Store() => Table().Gdb.Db.Update(_table.Ds.Name, GetObjectID(), Table().Values(Values));

        public void Delete() => Table().Gdb.Db.Delete(_table.Ds.Name, GetObjectID());

        Table Table() => _table ?? throw new InvalidOperationException("A row of a query result cannot be stored or deleted.");
    }

    public sealed class RowCursor : IDisposable
    {
        readonly SqliteDataReader _reader;
        readonly Columns _columns;
        readonly Table _table;

        internal RowCursor(SqliteDataReader reader, Columns columns, Table table) { _reader = reader; _columns = columns; _table = table; }

        public Row Current { get; private set; }

        public bool MoveNext()
        {
            if (_reader.IsClosed || !_reader.Read()) { Current = null; return false; }
            var values = new object[_columns.Fields.Length];
            for (int i = 0; i < values.Length; i++) values[i] = _columns.Fields[i].FromDb(_reader.GetValue(i));
            Current = new Row(_columns, values, _table);
            return true;
        }

        public int FindField(string fieldName) => _columns.Find(fieldName);
        public IReadOnlyList<Field> GetFields() => _columns.Fields;
        public void Dispose() => _reader.Dispose();
    }

    public sealed class InsertCursor : IDisposable
    {
        readonly Table _table;
        internal InsertCursor(Table table) { _table = table; }

        /// <summary>Writes the buffer's values as a new row and returns its object id.</summary>
        public long Insert(RowBuffer rowBuffer) => _table.Gdb.Db.Insert(_table.Ds.Name, _table.Values(rowBuffer.Values));

        /// <summary>
        /// Flush does nothing because Insert writes each row at once; in ArcGIS Pro an insert
        /// cursor can buffer rows until Flush.
        /// </summary>
        public void Flush() { }
        public void Dispose() { }
    }

    public class QueryFilter
    {
        public string WhereClause { get; set; }
        public string PostfixClause { get; set; }
    }

    public sealed class QueryDef
    {
        public string SubFields { get; set; }
        public string Tables { get; set; }
        public string WhereClause { get; set; }
        public string PostfixClause { get; set; }
    }

    public sealed class SortDescription
    {
        public SortDescription(Field field) { Field = field; }
        public Field Field { get; }
    }

    public sealed class TableSortDescription
    {
        public TableSortDescription(IEnumerable<SortDescription> sortDescriptions) { SortDescriptions = sortDescriptions.ToList(); }
        public IReadOnlyList<SortDescription> SortDescriptions { get; }
    }

    public abstract class Domain : IDisposable
    {
        internal readonly GdbDomain Source;
        internal Domain(GdbDomain source) { Source = source; }
        public string GetName() => Source.Name;
        public void Dispose() { }
    }

    public sealed class CodedValueDomain : Domain
    {
        internal CodedValueDomain(GdbDomain source) : base(source) { }
    }
}
