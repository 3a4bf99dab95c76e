/*
 * Serves as the base for VFK column types. CreateDocType picks the numeric, text or date subclass
 * from the first letter of an identifier such as N10.2, T30 or D. The constructor at once calls
 * that subclass's Read, which sets the esri type and length. These two values then drive field
 * creation in SetFieldType, the Check comparisons against a template type or an existing
 * geodatabase field, and XML output. FormatValue turns one raw VFK string into the value stored
 * for the column.
 */
using ESRI.ArcGIS.Geodatabase;
using System.Xml;

namespace RALRARIX.ISKNLib.Vfk
{
    public abstract class VfkFieldType
    {
        /// <summary>
        /// Read runs from this constructor, before any subclass constructor body, so subclasses set
        /// their state inside Read rather than in their constructors.
        /// </summary>
        public VfkFieldType(string identificator, VfkReader AReader)
        {
            Read(identificator, AReader);
        }

        public static VfkFieldType CreateDocType(VfkReader AReader, string Identificator)
        {
            if (Identificator == null || Identificator.Length == 0)
                throw new EISKNError("Chybí identifikátor typu sloupce.");
            // Only the first character decides the type; the chosen subclass's Read checks the
            // rest.
            char chType = Identificator[0];
            switch (chType)
            {
                case 'N':
                    return new VfkNumericType(Identificator, AReader);
                case 'T':
                    return new DocTextType(Identificator, AReader);
                case 'D':
                    return new DocDateType(Identificator, AReader);
                // Any other letter, e.g. in X5, is rejected with the identifier in the details.
                default:
                    System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                    stringWriter.WriteLine("Nalezený výraz : '" + Identificator + "'");
                    throw new EISKNError("Neplatný typ sloupce.", stringWriter.ToString());
            }
        }

        public abstract object FormatValue(string Value);

        protected abstract void Read(string identificator, VfkReader reader);

        public virtual void SetFieldType(IFieldEdit pField)
        {
            pField.Type = _esriType;
            pField.Length = _Length;
        }

        /// <summary>
        /// A type mismatch is a hard error. Length differences are thrown as warnings (Warning =
        /// true) and are skipped entirely when OnlyErrors is set. Each check throws, so only the
        /// first difference found is reported.
        /// </summary>
        public virtual void Check(VfkFieldType Source, bool OnlyErrors)
        {
            if (_esriType != Source.esriType)
            {
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                stringWriter.WriteLine("Typ pole v dokumentu ISKN : " + _esriType.ToString());
                stringWriter.WriteLine("Typ pole v šabloně : " + Source.esriType.ToString());
                throw new EISKNError("Nesouhlasí typ sloupce.", stringWriter.ToString());
            }
            if (OnlyErrors)
                return;
            if (_Length < Source.Length)
            {
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                stringWriter.WriteLine("Velikost pole v dokumentu ISKN : " + _Length.ToString());
                stringWriter.WriteLine("Velikost pole v šabloně : " + Source.Length.ToString());
                throw new EISKNError("Velikost sloupce je menší než v šabloně.", stringWriter.ToString()) { Warning = true };
            }
            if (_Length > Source.Length)
            {
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                stringWriter.WriteLine("Velikost pole v dokumentu ISKN : " + _Length.ToString());
                stringWriter.WriteLine("Velikost pole v šabloně : " + Source.Length.ToString());
                throw new EISKNError("Velikost sloupce je větší než v šabloně.", stringWriter.ToString()) { Warning = true };
            }
        }

        /// <summary>
        /// Runs the same order of checks as the template overload, but against a field that already
        /// exists in the geodatabase.
        /// </summary>
        public virtual void Check(IField Field, bool OnlyErrors)
        {
            if (_esriType != Field.Type)
            {
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                stringWriter.WriteLine("Typ pole v dokumentu ISKN : " + _esriType.ToString());
                stringWriter.WriteLine("Typ pole v geodatabázi : " + Field.Type.ToString());
                throw new EISKNError("Nesouhlasí typ sloupce.", stringWriter.ToString());
            }
            if (OnlyErrors)
                return;
            if (_Length < Field.Length)
            {
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                stringWriter.WriteLine("Přesnost pole v dokumentu ISKN : " + _Length.ToString());
                stringWriter.WriteLine("Přesnost pole v geodatabázi : " + Field.Length.ToString());
                throw new EISKNError("Velikost sloupce je menší než v geodatabázi.", stringWriter.ToString()) { Warning = true };
            }
            if (_Length > Field.Length)
            {
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                stringWriter.WriteLine("Přesnost pole v dokumentu ISKN : " + _Length.ToString());
                stringWriter.WriteLine("Přesnost pole v geodatabázi : " + Field.Length.ToString());
                throw new EISKNError("Velikost sloupce je větší než v geodatabázi.", stringWriter.ToString()) { Warning = true };
            }
        }

        public virtual void WriteToXml(XmlWriter writer)
        {
            writer.WriteAttributeString(null, "Type", "", esriType.ToString());
            writer.WriteAttributeString(null, "Length", "", Length.ToString());
        }

        /// <summary>
        /// Set by Read in each subclass, and read through esriType by SetFieldType, Check and
        /// WriteToXml.
        /// </summary>
        protected esriFieldType _esriType;

        public esriFieldType esriType
        {
            get
            {
                return _esriType;
            }
        }

        /// <summary>
        /// Zero for dates and numbers; for text it is the length taken from the identifier.
        /// </summary>
        protected int _Length;

        public int Length
        {
            get
            {
                return _Length;
            }
        }
    }
}
