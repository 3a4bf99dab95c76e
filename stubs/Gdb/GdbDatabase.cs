// Stands for an ESRI geodatabase on disk: a file geodatabase (folder X.gdb holding gdb.sqlite) or a
// personal geodatabase (X.mdb, the SQLite file itself); layout in stubs/README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Stubs.Gdb
{
    public sealed class GdbDatabase : IDisposable
    {
        const string SideTables = @"
CREATE TABLE GDB_Items(Name TEXT PRIMARY KEY COLLATE NOCASE, Kind TEXT, GeometryType TEXT, Wkid INTEGER, AliasName TEXT, HasZ INTEGER, HasM INTEGER);
CREATE TABLE GDB_Fields(TableName TEXT COLLATE NOCASE, Position INTEGER, Name TEXT, AliasName TEXT, Type TEXT, Length INTEGER, Precision INTEGER, Scale INTEGER, Nullable INTEGER, DomainName TEXT, DefaultValue TEXT);
CREATE TABLE GDB_Domains(Name TEXT PRIMARY KEY COLLATE NOCASE, Description TEXT, FieldType TEXT, DomainType TEXT);
CREATE TABLE GDB_DomainCodes(DomainName TEXT COLLATE NOCASE, Position INTEGER, Code TEXT, CodeType TEXT, Name TEXT);
CREATE TABLE GDB_Relationships(Name TEXT PRIMARY KEY COLLATE NOCASE, Origin TEXT, Destination TEXT, OriginPrimaryKey TEXT, OriginForeignKey TEXT, DestinationPrimaryKey TEXT, DestinationForeignKey TEXT, Cardinality TEXT, ForwardLabel TEXT, BackwardLabel TEXT, IsComposite INTEGER, IsAttributed INTEGER);";
        const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        SqliteTransaction _tx;
        readonly Dictionary<string, SqliteCommand> _inserts = new Dictionary<string, SqliteCommand>();

        static GdbDatabase()
        {
#if NET
            // Debian's runtime package has only libsqlite3.so.0 (libsqlite3.so comes with -dev); Mono maps it in /etc/mono/config.
            try
            {
                System.Runtime.InteropServices.NativeLibrary.SetDllImportResolver(typeof(SQLitePCL.SQLite3Provider_sqlite3).Assembly, (name, asm, path) =>
                {
                    if (name != "sqlite3") return IntPtr.Zero;
                    foreach (var n in new[] { "sqlite3", "libsqlite3.so.0", "libsqlite3.0.dylib" })
                        if (System.Runtime.InteropServices.NativeLibrary.TryLoad(n, asm, path, out var h)) return h;
                    return IntPtr.Zero;
                });
            }
            catch (InvalidOperationException) { }
#endif
            SQLitePCL.Batteries_V2.Init();
        }

        GdbDatabase(string path)
        {
            Path = path;
            Connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = SqliteFile(path), Pooling = false }.ToString());
            Connection.Open();
        }

        public string Path { get; }
        public SqliteConnection Connection { get; }
        public void Dispose() { foreach (var c in _inserts.Values) c.Dispose(); _inserts.Clear(); Connection.Dispose(); }

        public static string SqliteFile(string path)
        {
            path = path.TrimEnd('/', '\\');
            return path.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase) || Directory.Exists(path) ? System.IO.Path.Combine(path, "gdb.sqlite") : path;
        }

        public static bool Exists(string path) => !string.IsNullOrEmpty(path) && File.Exists(SqliteFile(path));

        public static GdbDatabase Create(string path)
        {
            if (Exists(path) || Directory.Exists(path) && Directory.EnumerateFileSystemEntries(path).Any())
                throw new GdbException("Geodatabase already exists: " + path);
            var file = SqliteFile(path);
            var dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            var db = new GdbDatabase(path);
            db.Execute(SideTables);
            return db;
        }

        public static GdbDatabase Open(string path)
        {
            if (!Exists(path)) throw new FileNotFoundException("Geodatabase not found: " + path, path);
            var db = new GdbDatabase(path);
            try
            {
                if (Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name='GDB_Items'")) == 0)
                    throw new GdbException("Not a geodatabase: " + path);
            }
            catch (Exception e) { db.Dispose(); throw e as GdbException ?? new GdbException("Not a geodatabase: " + path, e); }
            return db;
        }

        public static void Delete(string path)
        {
            SqliteConnection.ClearAllPools();
            path = path.TrimEnd('/', '\\');
            if (Directory.Exists(path)) Directory.Delete(path, true);
            else if (File.Exists(path)) File.Delete(path);
            else throw new FileNotFoundException("Geodatabase not found: " + path, path);
        }

        // ---- datasets
        public IList<string> DatasetNames(string kind = null) =>
            Strings(kind == null ? "SELECT Name FROM GDB_Items ORDER BY Name COLLATE NOCASE"
                                 : "SELECT Name FROM GDB_Items WHERE Kind=$p0 COLLATE NOCASE ORDER BY Name COLLATE NOCASE", kind);

        // db.Exists(name) binds here (C# drops static candidates for an instance receiver); inside this class call this.Exists.
        public bool Exists(string datasetName, string kind = null) =>
            Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GDB_Items WHERE Name=$p0 AND ($p1 IS NULL OR Kind=$p1 COLLATE NOCASE)", datasetName, kind)) > 0;

        public GdbDataset GetDataset(string name)
        {
            GdbDataset ds = null;
            using (var r = Query("SELECT Name, Kind, GeometryType, Wkid, AliasName FROM GDB_Items WHERE Name=$p0", name))
                if (r.Read())
                    ds = new GdbDataset { Name = r.GetString(0), Kind = Str(r, 1), GeometryType = Str(r, 2), Wkid = r.IsDBNull(3) ? 0 : r.GetInt32(3), AliasName = Str(r, 4) };
            if (ds == null) return null;
            using (var r = Query("SELECT Name, AliasName, Type, Length, Precision, Scale, Nullable, DomainName, DefaultValue FROM GDB_Fields WHERE TableName=$p0 ORDER BY Position", name))
                while (r.Read())
                {
                    var f = new GdbField { Name = r.GetString(0), AliasName = Str(r, 1), Type = (GdbFieldType)Enum.Parse(typeof(GdbFieldType), r.GetString(2)),
                                           Length = Int(r, 3), Precision = Int(r, 4), Scale = Int(r, 5), IsNullable = r.IsDBNull(6) || r.GetInt64(6) != 0, DomainName = Str(r, 7) };
                    f.DefaultValue = r.IsDBNull(8) ? null : FromDb(r.GetString(8), f.Type);
                    ds.Fields.Add(f);
                }
            return ds;
        }

        public void CreateDataset(GdbDataset ds)
        {
            if (this.Exists(ds.Name)) throw new GdbException("Dataset already exists: " + ds.Name);
            var fields = new List<GdbField>(ds.Fields);
            if (!fields.Any(f => f.Type == GdbFieldType.OID)) fields.Insert(0, new GdbField("OBJECTID", GdbFieldType.OID) { IsNullable = false });
            if (ds.Kind == "FeatureClass" && !fields.Any(f => f.Type == GdbFieldType.Geometry)) fields.Add(new GdbField("Shape", GdbFieldType.Geometry));
            using (var tx = OwnTransaction())
            {
                Execute("CREATE TABLE " + Q(ds.Name) + " (" + string.Join(", ", fields.Select(ColumnSql)) + ")");
                Execute("INSERT INTO GDB_Items VALUES ($p0,$p1,$p2,$p3,$p4,0,0)", ds.Name, ds.Kind ?? "Table", ds.GeometryType, ds.Wkid, ds.AliasName);
                for (int i = 0; i < fields.Count; i++) InsertFieldRow(ds.Name, i, fields[i]);
                tx?.Commit();
            }
        }

        public void DeleteDataset(string name)
        {
            if (!this.Exists(name)) throw new GdbException("Dataset does not exist: " + name);
            using (var tx = OwnTransaction())
            {
                Execute("DROP TABLE IF EXISTS " + Q(name));
                Execute("DELETE FROM GDB_Items WHERE Name=$p0", name);
                Execute("DELETE FROM GDB_Fields WHERE TableName=$p0", name);
                Execute("DELETE FROM GDB_Relationships WHERE Origin=$p0 COLLATE NOCASE OR Destination=$p0 COLLATE NOCASE", name);
                tx?.Commit();
            }
        }

        public void AddField(string dataset, GdbField f)
        {
            if (!this.Exists(dataset)) throw new GdbException("Dataset does not exist: " + dataset);
            using (var tx = OwnTransaction())
            {
                Execute("ALTER TABLE " + Q(dataset) + " ADD COLUMN " + ColumnSql(f));
                InsertFieldRow(dataset, Convert.ToInt32(Scalar("SELECT IFNULL(MAX(Position)+1,0) FROM GDB_Fields WHERE TableName=$p0", dataset)), f);
                tx?.Commit();
            }
        }

        // ---- indexes
        public IList<GdbIndex> GetIndexes(string dataset)
        {
            var list = new List<GdbIndex>();
            using (var r = Query("SELECT name, \"unique\" FROM pragma_index_list($p0) WHERE origin='c'", dataset))
                while (r.Read()) list.Add(new GdbIndex { Name = r.GetString(0), Table = dataset, IsUnique = r.GetInt64(1) != 0 });
            foreach (var ix in list) ix.Fields.AddRange(Strings("SELECT name FROM pragma_index_info($p0) ORDER BY seqno", ix.Name));
            return list;
        }

        public void CreateIndex(GdbIndex index)
        {
            if (Convert.ToInt64(Scalar("SELECT COUNT(*) FROM sqlite_master WHERE type='index' AND name=$p0 COLLATE NOCASE", index.Name)) > 0)
                throw new GdbException("Index already exists: " + index.Name);
            if (!this.Exists(index.Table)) throw new GdbException("Dataset does not exist: " + index.Table);
            try { Execute("CREATE " + (index.IsUnique ? "UNIQUE " : "") + "INDEX " + Q(index.Name) + " ON " + Q(index.Table) + " (" + string.Join(", ", index.Fields.Select(Q)) + ")"); }
            catch (SqliteException e) { throw new GdbException("Cannot create index " + index.Name + ": " + e.Message, e); }
        }

        public void DeleteIndex(string dataset, string indexName)
        {
            if (Convert.ToInt64(Scalar("SELECT COUNT(*) FROM sqlite_master WHERE type='index' AND name=$p0 COLLATE NOCASE AND tbl_name=$p1 COLLATE NOCASE", indexName, dataset)) == 0)
                throw new GdbException("Index " + indexName + " does not exist on " + dataset);
            Execute("DROP INDEX " + Q(indexName));
        }

        // ---- domains
        public IList<string> DomainNames() => Strings("SELECT Name FROM GDB_Domains ORDER BY Name COLLATE NOCASE");

        public GdbDomain GetDomain(string name)
        {
            GdbDomain d = null;
            using (var r = Query("SELECT Name, FieldType, DomainType FROM GDB_Domains WHERE Name=$p0", name))
                if (r.Read()) d = new GdbDomain { Name = r.GetString(0), FieldType = (GdbFieldType)Enum.Parse(typeof(GdbFieldType), r.GetString(1)), DomainType = Str(r, 2) };
            if (d == null) return null;
            using (var r = Query("SELECT Code, CodeType, Name FROM GDB_DomainCodes WHERE DomainName=$p0 ORDER BY Position", name))
                while (r.Read()) d.Codes.Add(new GdbCodedValue(CodeFromText(Str(r, 0), Str(r, 1)), Str(r, 2)));
            return d;
        }

        public void CreateDomain(GdbDomain d)
        {
            using (var tx = OwnTransaction())
            {
                DeleteDomain(d.Name);
                Execute("INSERT INTO GDB_Domains VALUES ($p0,NULL,$p1,$p2)", d.Name, d.FieldType.ToString(), d.DomainType ?? "CodedValue");
                for (int i = 0; i < d.Codes.Count; i++)
                {
                    var c = d.Codes[i].Code;
                    Execute("INSERT INTO GDB_DomainCodes VALUES ($p0,$p1,$p2,$p3,$p4)", d.Name, i, CodeToText(c), c?.GetType().Name, d.Codes[i].Name);
                }
                tx?.Commit();
            }
        }

        public void DeleteDomain(string name)
        {
            Execute("DELETE FROM GDB_Domains WHERE Name=$p0", name);
            Execute("DELETE FROM GDB_DomainCodes WHERE DomainName=$p0", name);
        }

        // ---- relationship classes
        public IList<string> RelationshipNames() => Strings("SELECT Name FROM GDB_Relationships ORDER BY Name COLLATE NOCASE");

        public GdbRelationship GetRelationship(string name)
        {
            using (var r = Query("SELECT * FROM GDB_Relationships WHERE Name=$p0", name))
                return !r.Read() ? null : new GdbRelationship
                {
                    Name = Str(r, 0), Origin = Str(r, 1), Destination = Str(r, 2), OriginPrimaryKey = Str(r, 3), OriginForeignKey = Str(r, 4),
                    DestinationPrimaryKey = Str(r, 5), DestinationForeignKey = Str(r, 6), Cardinality = Str(r, 7), ForwardLabel = Str(r, 8),
                    BackwardLabel = Str(r, 9), IsComposite = Int(r, 10) != 0, IsAttributed = Int(r, 11) != 0
                };
        }

        public void CreateRelationship(GdbRelationship x)
        {
            if (RelationshipNames().Contains(x.Name, StringComparer.OrdinalIgnoreCase)) throw new GdbException("Relationship class already exists: " + x.Name);
            Execute("INSERT INTO GDB_Relationships VALUES ($p0,$p1,$p2,$p3,$p4,$p5,$p6,$p7,$p8,$p9,$p10,$p11)", x.Name, x.Origin, x.Destination, x.OriginPrimaryKey,
                    x.OriginForeignKey, x.DestinationPrimaryKey, x.DestinationForeignKey, x.Cardinality, x.ForwardLabel, x.BackwardLabel, x.IsComposite, x.IsAttributed);
        }

        public void DeleteRelationship(string name) => Execute("DELETE FROM GDB_Relationships WHERE Name=$p0", name);

        // ---- rows
        public long Insert(string dataset, IDictionary<string, object> values)
        {
            var keys = values.Keys.ToList();
            var sql = keys.Count == 0 ? "INSERT INTO " + Q(dataset) + " DEFAULT VALUES"
                : "INSERT INTO " + Q(dataset) + " (" + string.Join(", ", keys.Select(Q)) + ") VALUES (" + string.Join(", ", keys.Select((k, i) => "$p" + i)) + ")";
            if (!_inserts.TryGetValue(sql, out var c))
            {
                _inserts[sql] = c = Connection.CreateCommand();
                c.CommandText = sql;
                for (int i = 0; i < keys.Count; i++) c.Parameters.Add(new SqliteParameter("p" + i, null));
            }
            c.Transaction = _tx != null && _tx.Connection != null ? _tx : null;
            for (int i = 0; i < keys.Count; i++) c.Parameters[i].Value = ToDb(values[keys[i]]);
            c.ExecuteNonQuery();
            return Convert.ToInt64(Scalar("SELECT last_insert_rowid()"));
        }

        public void Update(string dataset, long oid, IDictionary<string, object> values)
        {
            if (values.Count == 0) return;
            var keys = values.Keys.ToList();
            var args = keys.Select(k => values[k]).ToList();
            args.Add(oid);
            Execute("UPDATE " + Q(dataset) + " SET " + string.Join(", ", keys.Select((k, i) => Q(k) + "=$p" + i)) + " WHERE rowid=$p" + keys.Count, args.ToArray());
        }

        public void Delete(string dataset, long oid) => Execute("DELETE FROM " + Q(dataset) + " WHERE rowid=$p0", oid);

        public int DeleteWhere(string dataset, string where) => Execute("DELETE FROM " + Q(dataset) + Where(where));

        public long Count(string dataset, string where = null) => Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + Q(dataset) + Where(where)));

        public SqliteDataReader Select(string dataset, string subFields = "*", string where = null, string postfixClause = null) =>
            Query("SELECT " + (string.IsNullOrWhiteSpace(subFields) ? "*" : subFields) + " FROM " + Q(dataset) + Where(where) +
                  (string.IsNullOrWhiteSpace(postfixClause) ? "" : " " + postfixClause));

        public SqliteDataReader Query(string sql, params object[] args) => Command(sql, args).ExecuteReader();

        public int Execute(string sql, params object[] args)
        {
            using (var c = Command(sql, args)) return c.ExecuteNonQuery();
        }

        public object Scalar(string sql, params object[] args)
        {
            using (var c = Command(sql, args)) return c.ExecuteScalar();
        }

        public static string Translate(string hostSql) =>
            hostSql == null ? null : Regex.Replace(hostSql, @"\b(timestamp|date)\s*'", "'", RegexOptions.IgnoreCase);

        public SqliteTransaction BeginTransaction() => _tx = Connection.BeginTransaction();

        // ---- values
        public static object ToDb(object value)
        {
            switch (value)
            {
                case null: case DBNull _: return DBNull.Value;
                case DateTime d: return d.ToString(DateFormat, Inv);
                case bool b: return b ? 1 : 0;
                case GdbShape s: return (object)s.ToJson() ?? DBNull.Value;
                case Guid g: return g.ToString("B").ToUpperInvariant();
                case float f: return (double)f;
                case decimal m: return (double)m;
                case char ch: return ch.ToString();
                case Enum e: return Convert.ToInt64(e);
                default: return value;
            }
        }

        public static object FromDb(object value, GdbFieldType type)
        {
            if (value == null || value is DBNull) return value;
            switch (type)
            {
                case GdbFieldType.SmallInteger: return Convert.ToInt16(value, Inv);
                case GdbFieldType.Integer: return Convert.ToInt32(value, Inv);
                case GdbFieldType.OID: return Convert.ToInt64(value, Inv);
                case GdbFieldType.Single: return Convert.ToSingle(value, Inv);
                case GdbFieldType.Double: return Convert.ToDouble(value, Inv);
                case GdbFieldType.Date:
                    return value is string s ? DateTime.ParseExact(s.Trim(), new[] { DateFormat, "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF" }, Inv, DateTimeStyles.None) : value;
                case GdbFieldType.String: case GdbFieldType.GUID: case GdbFieldType.GlobalID: case GdbFieldType.XML: case GdbFieldType.Geometry:
                    return value is string ? value : Convert.ToString(value, Inv);
                default: return value;
            }
        }

        // ---- helpers
        SqliteCommand Command(string sql, object[] args)
        {
            var c = Connection.CreateCommand();
            c.CommandText = Translate(sql);
            if (_tx != null && _tx.Connection != null) c.Transaction = _tx;
            for (int i = 0; args != null && i < args.Length; i++) c.Parameters.AddWithValue("p" + i, ToDb(args[i]));
            return c;
        }

        SqliteTransaction OwnTransaction() => _tx != null && _tx.Connection != null ? null : BeginTransaction();

        List<string> Strings(string sql, params object[] args)
        {
            var list = new List<string>();
            using (var r = Query(sql, args)) while (r.Read()) list.Add(r.GetString(0));
            return list;
        }

        void InsertFieldRow(string table, int pos, GdbField f) =>
            Execute("INSERT INTO GDB_Fields VALUES ($p0,$p1,$p2,$p3,$p4,$p5,$p6,$p7,$p8,$p9,$p10)", table, pos, f.Name, f.AliasName, f.Type.ToString(),
                    f.Length, f.Precision, f.Scale, f.IsNullable, f.DomainName, f.DefaultValue == null || f.DefaultValue is DBNull ? null : Convert.ToString(ToDb(f.DefaultValue), Inv));

        static string ColumnSql(GdbField f)
        {
            string type;
            switch (f.Type)
            {
                case GdbFieldType.OID: return Q(f.Name) + " INTEGER PRIMARY KEY";
                case GdbFieldType.SmallInteger: case GdbFieldType.Integer: type = "INTEGER"; break;
                case GdbFieldType.Single: case GdbFieldType.Double: type = "REAL"; break;
                case GdbFieldType.Blob: case GdbFieldType.Raster: type = "BLOB"; break;
                default: type = "TEXT"; break;
            }
            var sql = Q(f.Name) + " " + type;
            // SQLite takes no parameters in DDL: the default is written as a literal (strings quoted, ' doubled).
            var def = f.DefaultValue == null || f.DefaultValue is DBNull ? null : ToDb(f.DefaultValue);
            if (def is string s) sql += " DEFAULT '" + s.Replace("'", "''") + "'";
            else if (def != null) sql += " DEFAULT " + Convert.ToString(def, Inv);
            return sql;
        }

        static string CodeToText(object c) => c == null ? null : Convert.ToString(ToDb(c), Inv);

        static object CodeFromText(string text, string type)
        {
            if (text == null) return null;
            switch (type)
            {
                case "Int16": return short.Parse(text, Inv);
                case "Int32": return int.Parse(text, Inv);
                case "Int64": return long.Parse(text, Inv);
                case "Single": return float.Parse(text, Inv);
                case "Double": return double.Parse(text, Inv);
                case "DateTime": return FromDb(text, GdbFieldType.Date);
                default: return text;
            }
        }

        static string Where(string where) => string.IsNullOrWhiteSpace(where) ? "" : " WHERE " + where;
        public static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
        static string Str(SqliteDataReader r, int i) => r.IsDBNull(i) ? null : Convert.ToString(r.GetValue(i), Inv);
        static int Int(SqliteDataReader r, int i) => r.IsDBNull(i) ? 0 : Convert.ToInt32(r.GetValue(i), Inv);
    }
}
