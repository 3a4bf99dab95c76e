/*
 * Turns VFK date column values into DateTime. The base constructor calls Read, which accepts only
 * identifiers starting with 'D', sets a zero-length esri date type and keeps the Czech date
 * format. FormatValue then parses quote-trimmed text with that format, and gives null when nothing
 * is left.
 */
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Globalization;

namespace RALRARIX.ISKNLib.Vfk
{
    public class DocDateType: VfkFieldType
    {
        private DateTimeFormatInfo formatInfo;

        public DocDateType(string Identificator, VfkReader AReader)
            : base(Identificator, AReader)
        {
        }

        public override object FormatValue(string Value)
        {
            Value = Value.Trim(new[]{'"'});
            if (Value.Length > 0)
            {
                // Text that is not a valid date makes DateTime.Parse throw FormatException, which
                // SetRowValue reports as a row data error.
                return DateTime.Parse(Value, formatInfo);
            }
            else
                return null;
        }

        protected override void Read(string identificator, VfkReader reader)
        {
            if (identificator == null || identificator.Length == 0)
                throw new EISKNError("Chybí identifikátor typu sloupce.");
            if (identificator[0] != 'D')
                throw new EISKNError("Neplatný typ sloupce.");
            _Length = 0;
            _esriType = esriFieldType.esriFieldTypeDate;
            formatInfo = new System.Globalization.CultureInfo("cs-CZ").DateTimeFormat;
        }
    }
}
