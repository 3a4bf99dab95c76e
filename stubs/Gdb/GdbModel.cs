// Stands for the schema objects of an ESRI geodatabase (fields, datasets, indexes, domains,
// relationship classes) as the stand-ins in stubs/ store them in SQLite (see stubs/README.md).
using System;
using System.Collections.Generic;

namespace Stubs.Gdb
{
    public enum GdbFieldType { SmallInteger, Integer, Single, Double, String, Date, OID, Geometry, Blob, GUID, GlobalID, Raster, XML }

    public class GdbField
    {
        public string Name;
        public string AliasName;
        public GdbFieldType Type;
        public int Length;
        public int Precision;
        public int Scale;
        public bool IsNullable = true;
        public string DomainName;
        public object DefaultValue;

        public GdbField() { }
        public GdbField(string name, GdbFieldType type, int length = 0) { Name = name; Type = type; Length = length; }
    }

    public class GdbDataset
    {
        public string Name;
        public string Kind = "Table";          // Table | FeatureClass
        public string GeometryType;            // Point | Multipoint | Polyline | Polygon | null
        public int Wkid;
        public string AliasName;
        public List<GdbField> Fields = new List<GdbField>();

        public string OidFieldName => Fields.Find(f => f.Type == GdbFieldType.OID)?.Name ?? "OBJECTID";
        public string ShapeFieldName => Kind == "FeatureClass" ? (Fields.Find(f => f.Type == GdbFieldType.Geometry)?.Name ?? "Shape") : null;
        public GdbField FindField(string name) => Fields.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    public class GdbIndex
    {
        public string Name;
        public string Table;
        public List<string> Fields = new List<string>();
        public bool IsUnique;
    }

    public class GdbCodedValue
    {
        public object Code;
        public string Name;
        public GdbCodedValue() { }
        public GdbCodedValue(object code, string name) { Code = code; Name = name; }
    }

    public class GdbDomain
    {
        public string Name;
        public GdbFieldType FieldType;
        /// <summary>
        /// Geodatabase domains may be coded-value or range domains, but this stub holds no minimum
        /// or maximum, so it can describe only coded values.
        /// </summary>
        public string DomainType = "CodedValue";
        public List<GdbCodedValue> Codes = new List<GdbCodedValue>();
    }

    public class GdbRelationship
    {
        public string Name, Origin, Destination, OriginPrimaryKey, OriginForeignKey, DestinationPrimaryKey, DestinationForeignKey;
        public string Cardinality = "OneToMany", ForwardLabel, BackwardLabel;
        public bool IsComposite;
        public bool IsAttributed;
    }

    public class GdbException : Exception
    {
        public GdbException(string message) : base(message) { }
        public GdbException(string message, Exception inner) : base(message, inner) { }
    }
}
