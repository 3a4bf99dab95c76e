// Stands for the ArcGIS Pro SDK 2.x schema API (ArcGIS.Core.Data.DDL) that the ISKN add-in uses:
// descriptions of tables, feature classes, fields and coded-value domains, and the SchemaBuilder
// that creates or deletes them in the stand-in geodatabase (Stubs.Gdb) in one transaction.
using System;
using System.Collections.Generic;
using System.Linq;
using ArcGIS.Core.Geometry;
using Stubs.Gdb;

namespace ArcGIS.Core.Data.DDL
{
    /// <summary>
    /// Describes tables, feature classes, fields and coded-value domains. SchemaBuilder queues
    /// their creation or deletion as actions, and Build replays those actions on the SQLite-backed
    /// geodatabase inside a transaction, rolling back and returning false when any action throws.
    /// Unlike ArcGIS Pro, whose MergePolicy and SplitPolicy offer further policies, these enums
    /// hold only DefaultValue.
    /// </summary>
    public enum MergePolicy { DefaultValue }

    public enum SplitPolicy { DefaultValue }

    public class FieldDescription
    {
        public FieldDescription(string name, FieldType fieldType) { Name = name; FieldType = fieldType; }

        public string Name { get; set; }
        public FieldType FieldType { get; set; }
        public string AliasName { get; set; }
        public bool IsNullable { get; set; } = true;
        public int Length { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }
        internal string DomainName;

        /// <summary>A field of the domain's type that takes its values from the domain.</summary>
        public static FieldDescription CreateDomainField(string name, CodedValueDomainDescription domainDescription) =>
            new FieldDescription(name, domainDescription.FieldType) { DomainName = domainDescription.Name };

        internal GdbField ToGdb() => new GdbField(Name, Gdb(FieldType), Length)
        { AliasName = AliasName, IsNullable = IsNullable, Precision = Precision, Scale = Scale, DomainName = DomainName };

        internal static GdbFieldType Gdb(FieldType t) => (GdbFieldType)Enum.Parse(typeof(GdbFieldType), t.ToString());
    }

    public class TableDescription
    {
        public TableDescription(string name, IEnumerable<FieldDescription> fieldDescriptions) { Name = name; FieldDescriptions = fieldDescriptions.ToList(); }

        public TableDescription(TableDefinition tableDefinition)
            : this(tableDefinition.GetName(), tableDefinition.Ds.Fields.Select(f => new FieldDescription(f.Name, (FieldType)Enum.Parse(typeof(FieldType), f.Type.ToString()))
            { AliasName = f.AliasName, IsNullable = f.IsNullable, Length = f.Length, Precision = f.Precision, Scale = f.Scale, DomainName = f.DomainName }))
        { AliasName = tableDefinition.Ds.AliasName; }

        public string Name { get; set; }
        public string AliasName { get; set; }
        public IReadOnlyList<FieldDescription> FieldDescriptions { get; }
    }

    public sealed class FeatureClassDescription : TableDescription
    {
        public FeatureClassDescription(string name, IEnumerable<FieldDescription> fieldDescriptions, ShapeDescription shapeDescription)
            : base(name, fieldDescriptions) { ShapeDescription = shapeDescription; }

        public ShapeDescription ShapeDescription { get; }
    }

    public sealed class ShapeDescription
    {
        public ShapeDescription(GeometryType geometryType, SpatialReference spatialReference) { GeometryType = geometryType; SpatialReference = spatialReference; }
        public GeometryType GeometryType { get; }
        public SpatialReference SpatialReference { get; }
    }

    public sealed class CodedValueDomainDescription
    {
        /// <summary>Every code must be a value of the domain's field type.</summary>
        public CodedValueDomainDescription(string name, FieldType fieldType, SortedList<object, string> codedValuePairs)
        {
            foreach (var code in codedValuePairs.Keys)
                if (!Fits(code, fieldType))
                    throw new ArgumentException("The code '" + code + "' (" + code?.GetType().Name + ") of the domain " + name + " is not a " + fieldType + " value.");
            Name = name; FieldType = fieldType; CodedValuePairs = codedValuePairs;
        }

        public CodedValueDomainDescription(CodedValueDomain codedValueDomain)
            : this(codedValueDomain.Source.Name, (FieldType)Enum.Parse(typeof(FieldType), codedValueDomain.Source.FieldType.ToString()),
                   new SortedList<object, string>(codedValueDomain.Source.Codes.ToDictionary(c => c.Code, c => c.Name)))
        { }

        public string Name { get; set; }
        public FieldType FieldType { get; }
        public SortedList<object, string> CodedValuePairs { get; }
        public MergePolicy MergePolicy { get; set; }
        public SplitPolicy SplitPolicy { get; set; }

        static bool Fits(object code, FieldType t)
        {
            switch (t)
            {
                case FieldType.SmallInteger: case FieldType.Integer: return code is short || code is int || code is long;
                case FieldType.Single: case FieldType.Double: return code is float || code is double;
                case FieldType.Date: return code is DateTime;
                case FieldType.String: return code is string;
                default: return false;
            }
        }
    }

    /// <summary>Collects creations and deletions; Build runs them in order and keeps all or none.</summary>
    public sealed class SchemaBuilder
    {
        readonly Geodatabase _gdb;
        readonly List<Action<GdbDatabase>> _operations = new List<Action<GdbDatabase>>();

        public SchemaBuilder(Geodatabase geodatabase) { _gdb = geodatabase; }

        public void Create(TableDescription description) => _operations.Add(db =>
        {
            var fc = description as FeatureClassDescription;
            db.CreateDataset(new GdbDataset
            {
                Name = description.Name, AliasName = description.AliasName, Kind = fc == null ? "Table" : "FeatureClass",
                GeometryType = fc?.ShapeDescription.GeometryType.ToString(), Wkid = fc?.ShapeDescription.SpatialReference?.Wkid ?? 0,
                Fields = description.FieldDescriptions.Select(f => f.ToGdb()).ToList()
            });
        });

        public void Create(CodedValueDomainDescription description) => _operations.Add(db =>
        {
            if (db.GetDomain(description.Name) != null) throw new GdbException("The domain " + description.Name + " already exists.");
            db.CreateDomain(new GdbDomain
            {
                Name = description.Name, FieldType = FieldDescription.Gdb(description.FieldType),
                Codes = description.CodedValuePairs.Select(p => new GdbCodedValue(p.Key, p.Value)).ToList()
            });
        });

        public void Delete(TableDescription description) => _operations.Add(db => db.DeleteDataset(description.Name));

        public void Delete(CodedValueDomainDescription description) => _operations.Add(db =>
        {
            if (db.GetDomain(description.Name) == null) throw new GdbException("The domain " + description.Name + " does not exist.");
            db.DeleteDomain(description.Name);
        });

        public bool Build()
        {
            var tx = _gdb.InEdit ? null : _gdb.Db.BeginTransaction();
            try
            {
                foreach (var op in _operations) op(_gdb.Db);
                tx?.Commit();
                return true;
            }
            catch (Exception)
            {
                if (tx?.Connection != null) tx.Rollback();
                return false;
            }
            finally
            {
                _operations.Clear();
                tx?.Dispose();
            }
        }
    }
}
