/*
 * Maps VFK text columns, written as 'T' plus a length such as T30, to esri string fields of that
 * length. Values are returned as strings with one surrounding double quote removed at each end.
 * Read copies the reader's FormatEmptyStringToNull setting, which decides whether an empty quoted
 * value becomes null.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace RALRARIX.ISKNLib.Vfk
{
    public class DocTextType: VfkFieldType
    {
        private bool formatEmptyStringToNull;

        public DocTextType(string Identificator, VfkReader AReader):base(Identificator, AReader)
        {
        }

        public override object FormatValue(string Value)
        {
            string val = Value;
            if (val.StartsWith('"'.ToString()))
            {
                val = val.Remove(0, 1);
            }
            if (val.EndsWith('"'.ToString()))
            {
                val = val.Remove(val.Length - 1, 1);
            }

            // A raw empty value is always null. A quoted empty value, where "" strips to an empty
            // string, is null only when the reader's flag is set; otherwise an empty string is
            // returned.
            if (Value.Length == 0 || (formatEmptyStringToNull && val.Length == 0))
                return null;

            return val;
        }


        protected override void Read(string identificator, VfkReader reader)
        {
            formatEmptyStringToNull = reader.FormatEmptyStringToNull;
            if (identificator == null || identificator.Length == 0)
                throw new EISKNError("Chybí identifikátor typu sloupce.");
            if (identificator[0] != 'T' || identificator.Length < 2)
                throw new EISKNError("Neplatný typ sloupce.");
            try
            {
                // The rest of the identifier is the length, so T30 gives 30. A non-numeric tail
                // such as Tx is reported as an invalid column type.
                _Length = int.Parse(identificator.Substring(1, identificator.Length - 1));
                _esriType = esriFieldType.esriFieldTypeString;
            }
            catch (FormatException)
            {
                throw new EISKNError("Neplatný typ sloupce.");
            }
        }
    }
}
