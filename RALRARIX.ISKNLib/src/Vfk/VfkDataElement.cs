/*
 * Holds one VFK data row as raw strings aligned with its parent block's fields, and converts them
 * on demand through each field's VfkFieldType. A row reaches a database either through
 * SetRowValues into an IRowBuffer or as SQL text from GenerateSQLInsertQuery. On SQL Server, both
 * paths replace dates before 1753 with 01.01.9999. Rows can also be written back out as XML or VFK
 * text. Typed accessors read the data-state, change-context and creation-date columns when the
 * block defines them.
 */
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace RALRARIX.ISKNLib.Vfk
{
    public class VfkDataElement : VfkElement
    {
        public VfkDataElement(VfkReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Null when the parent is not a data block, for example a header element. The accessors
        /// and the SQL and row methods use it directly, so they require a data-block parent.
        /// </summary>
        public VfkDataBlockElement DataBlock
        {
            get
            {
                return Parent as VfkDataBlockElement;
            }
        }

        public int DataState
        {
            get
            {
                // A block without the STAV_DAT field gives 0.
                if (DataBlock.DataStateField != null)
                {
                    string VLF = Values[DataBlock.DataStateField.Index];
                    int iVLF;
                    if (!string.IsNullOrEmpty(VLF) && Int32.TryParse(VLF, out iVLF))
                    {
                        // Only -1, 0, 1, 2 and 3 are accepted. An empty value, non-numeric text or
                        // any other number such as 4 throws ArgumentOutOfRangeException named
                        // after the field.
                        if (iVLF == -1 || iVLF == 0 || iVLF == 1 || iVLF == 2 || iVLF == 3)
                            return iVLF;
                    }
                    throw new ArgumentOutOfRangeException(DataBlock.DataStateField.Name);
                }
                else
                    return 0;
            }
        }

        public int ChangesContext
        {
            get
            {
                // Accepts only 1, 2 or 3 and throws for anything else, including an empty value. A
                // block without this column is treated as 3.
                if (DataBlock.ChangesContextField != null)
                {
                    string KK = Values[DataBlock.ChangesContextField.Index];
                    int iValue;
                    if (!string.IsNullOrEmpty(KK) && Int32.TryParse(KK, out iValue))
                    {
                        if (iValue == 1 || iValue == 2 || iValue == 3)
                            return iValue;
                    }
                    throw new ArgumentOutOfRangeException(DataBlock.ChangesContextField.Name);
                }
                else
                    return 3;
            }
        }

        public DateTime CreationDate
        {
            get
            {
                if (DataBlock.CreationDateField != null)
                {
                    string DV = Values[DataBlock.CreationDateField.Index];
                    if (!string.IsNullOrEmpty(DV))
                    {
                        // The value is parsed through the field's own type, so the cast needs that
                        // type to return a DateTime. A missing column or an empty value gives
                        // DateTime.MinValue.
                        return (DateTime)DataBlock.CreationDateField.Type.FormatValue(DV);
                    }
                }
                return DateTime.MinValue;
            }
        }

        public override void Validate(IVfkValidator validator)
        {
            // A row may sit only under a data block or a header. Any other parent is reported with
            // the sentence's position in the file.
            if (!(Parent is VfkDataBlockElement || Parent is VfkHeaderElement))
                throw new EDocument("Neznámý nebo nesprávně umístěný element.", SentenceNumber, LineNumber, FilePosition, Sentence);
        }

        public void SetRowValues(IRowBuffer Row, esriConnectionDBMS dbType, bool correctDates)
        {
            // Writes every field of the block, including fields whose index lies past the end of
            // Values; SetRowValue stores DBNull for those.
            int Count = DataBlock.Fields.Length;
            for (int i = 0; i < Count; i++)
                SetRowValue(Row, DataBlock.Fields[i], dbType, correctDates);
        }

        /// <summary>
        /// Generuje acis-SQL-kod potrebny pro vlození radku datoweho elementu do tabulky zvolene DBMS
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="regID">Nazev sekvence tvorici id radku. Jen pro oracle</param>
        /// <returns></returns>
        public string GenerateSQLInsertQuery(esriConnectionDBMS dbType, int regID)
        {
            // The table name goes in unquoted once TableIdentifier has checked it. Column names
            // are quoted: Oracle uses double quotes with embedded quotes doubled, other DBMSs use
            // brackets with ] doubled. Example for a non-Oracle block T with text A = O'Neil and
            // numeric B = 1.5: INSERT INTO T([A],[B]) VALUES('O''Neil',1.5);
            string query = "INSERT INTO " + TableIdentifier(DataBlock.Caption) + "(";
            //generovani jmena sloupecku
            if (dbType == esriConnectionDBMS.esriDBMS_Oracle)
                query += "OBJECTID,";
            for (int i = 0; i < DataBlock.Fields.Length; i++)
            {
                if (dbType == esriConnectionDBMS.esriDBMS_Oracle)
                {
                    //pisu uzvuzovky v pripade pouziti sekvence pro vlozeni id
                    query += "\"" + DataBlock.Fields[i].Name.Replace("\"", "\"\"") + "\"";
                }
                else
                { 
                    query += "[" + DataBlock.Fields[i].Name.Replace("]", "]]") + "]";
                }
                if (i < DataBlock.Fields.Length - 1)
                    query += ",";
            }
            query += ") VALUES("; //dale vkladane hodnoty
            // On Oracle the first value fills OBJECTID from sequence R plus regID, e.g. R7.NEXTVAL
            // for regID 7, matching the OBJECTID column added first above.
            if (dbType == esriConnectionDBMS.esriDBMS_Oracle)
                query += "R" + regID + ".NEXTVAL,";
            for (int i = 0; i < DataBlock.Fields.Length; i++) 
            {
                VfkField vfkField = DataBlock.Fields[i];
                // Fields whose index lies beyond the row's values, and values that format to null,
                // are written as NULL.
                if (vfkField.Index < Values.Length)
                {
                    object value = vfkField.Type.FormatValue(Values[vfkField.Index]);
                    if (value != null)
                    {
                        if (vfkField.Type is DocDateType) //datum se enkratkuje
                        {
                            // The DateTime is inserted as its ToString text, which Oracle reads
                            // with the fixed day.month.year mask, so that text has to fit the
                            // mask.
                            if (dbType == esriConnectionDBMS.esriDBMS_Oracle)
                                query += "to_date('" + value.ToString() + "', 'dd.mm.yyyy hh24:mi:ss')";
                            else if (dbType == esriConnectionDBMS.esriDBMS_SQLServer)
                            {
                                try
                                {
                                    // SQL Server datetime cannot hold years before 1753. Such
                                    // dates, and values that fail to convert, are replaced by
                                    // 01.01.9999 00:00:00.
                                    if (Convert.ToDateTime(value).Year < 1753)
                                    {
                                        value = "01.01.9999 00:00:00";
                                    }
                                }
                                catch
                                {
                                    value = "01.01.9999 00:00:00";
                                }
                                query += "'" + value.ToString() + "'";
                            }
                            else
                                query += "'" + value.ToString() + "'";
                        }
                        else if (vfkField.Type is DocTextType) //text je uzavren do uvozovek
                            query += "'" + value.ToString().Replace("'", "''") + "'";
                        else if (vfkField.Type is VfkNumericType) //ciselny vstup nema uvozovky ale musi byt zaoblen teckou
                            query += value.ToString().Replace(",", ".");
                        else //ciselny vstup nema uvozovky
                            query += value.ToString();
                    }
                    else
                        query += "NULL";
                }
                else
                    query += "NULL";
                if (i < DataBlock.Fields.Length - 1)
                    query += ",";
            }
            query += ");";
            return query;
        }

        private static string TableIdentifier(string name)
        {
            // Only letters, digits and the characters _ $ # . are allowed, because the name is
            // placed in the SQL unquoted. An empty name, or any other character such as a space,
            // raises EISKNError with the found text.
            if (string.IsNullOrEmpty(name) || !name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#' || c == '.'))
            {
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                stringWriter.WriteLine("Nalezený výraz : '" + name + "'");
                throw new EISKNError("Neplatný název tabulky.", stringWriter.ToString());
            }
            return name;
        }

        public override void ExportToXml(XmlWriter writer, string indent)
        {
            writer.WriteWhitespace(indent);
            writer.WriteStartElement(ElementMark + Caption);
            // Attributes are paired with block fields by position i. A null formatted value is
            // written as the text null. A row without a data block gets an element with no
            // attributes.
            for (int i = 0; i < Values.Length; i++)
            {
                if (DataBlock != null)
                {
                    VfkField field = DataBlock.Fields[i];
                    object value = field.Type.FormatValue(Values[i]);
                    writer.WriteAttributeString(null, field.Name, null, value != null ? value.ToString(): "null");
                }
            }
            writer.WriteEndElement();
        }

        public override string ExportToVfk(bool isNewExporting = false)
        {
            StringBuilder res = new StringBuilder();

            res.Append('&');
            res.Append(ElementMark);
            res.Append(Caption);
            // New exporting needs a parent that implements IEditableDataBlockElement, and takes
            // its NewFields instead of the block's current fields.
            if (isNewExporting && DataBlock != null && DataBlock as IEditableDataBlockElement == null)
                throw new EElement("Rodičovský element není editovatelný!", this, SentenceNumber, LineNumber);

            if (DataBlock != null)
            {
                res.Append(';');
                VfkField[] fields = isNewExporting ?  (DataBlock as IEditableDataBlockElement).NewFields() : DataBlock.Fields;
                res.Append(GetVfkValues(fields, isNewExporting));
            }
            else
            {
                res.Append(';');
                // Without a block the raw strings are joined as they are, with no formatting
                // through field types.
                string[] values = isNewExporting ? NewValues() : Values;
                res.Append(String.Join(";", values));
            }
            return res.ToString();
        }

        protected void SetRowValue(IRowBuffer Row, VfkField Field, esriConnectionDBMS dbType, bool correctDates)
        {
            object value = null;
            try
            {
                if (Field.Index < Values.Length)
                {
                    value = Field.Type.FormatValue(Values[Field.Index]);
                    if (value != null)
                    {
                        // On SQL Server every year below 1753 becomes 01.01.9999, and this also
                        // catches every year below 100. So the correctDates fix only takes effect
                        // for other DBMSs, where e.g. year 0015 plus 2000 years becomes 2015.
                        if (Field.Type is DocDateType && value != null)
                        {
                            DateTime dt = (DateTime)value;
                            if (dbType == esriConnectionDBMS.esriDBMS_SQLServer && dt.Year < 1753)
                            {
                                value = Convert.ToDateTime("01.01.9999 00:00:00");
                            }
                            else if (dt.Year < 100 && correctDates)
                            {
                                value = dt.AddYears(2000);
                            }
                        }
                        // Writes to the geodatabase column position GDBIndex, which is kept apart
                        // from the VFK value position Index.
                        Row.set_Value(Field.GDBIndex, value);
                    }
                    else
                        Row.set_Value(Field.GDBIndex, DBNull.Value);
                }
                else
                    Row.set_Value(Field.GDBIndex, DBNull.Value);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // Each catch wraps the failure into EDataElement, with the value, the field name
                // and the esri type, plus the sentence and line position.
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                // A null value here means storing DBNull failed. It is explained as a non-nullable
                // field when the geodatabase schema says so.
                if (value == null)
                {
                    if (!Row.Fields.get_Field(Field.GDBIndex).IsNullable)
                        stringWriter.WriteLine("Původní chybová zpráva : Pole nesmí obsahovat prázdnou hodnotu");
                    stringWriter.WriteLine("Hodnota dat : ''");
                }
                else
                {
                    stringWriter.WriteLine("Původní chybová zpráva : " + ex.Message);
                    stringWriter.WriteLine("Hodnota dat : '" + value.ToString() + "'");
                }
                stringWriter.WriteLine("Název pole : " + Field.Name);
                stringWriter.WriteLine("Typ pole : " + Field.Type.esriType.ToString());
                throw new EDataElement(string.Format("Neplatná hodnota dat řádku."), stringWriter.ToString(), this, SentenceNumber, LineNumber);
            }
            catch (FormatException)
            {
                // FormatException comes from parsing the raw text, so the raw value is reported
                // rather than a formatted one.
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                string val = "";
                if (Field.Index < Values.Length)
                {
                    val = Values[Field.Index].ToString();
                }
                stringWriter.WriteLine("Hodnota dat : '" + val + "'");
                stringWriter.WriteLine("Název pole : " + Field.Name);
                stringWriter.WriteLine("Typ pole : " + Field.Type.esriType.ToString());
                throw new EDataElement("Neplatná hodnota dat řádku.", stringWriter.ToString(), this, SentenceNumber, LineNumber);
            }
            catch (OverflowException ex)
            {
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                stringWriter.WriteLine("Původní chybová zpráva : " + ex.Message);
                // Reports the converted value if there is one, otherwise the raw text, or an empty
                // string when the field lies past the row's values.
                string val = value != null ? value.ToString() : (Field.Index < Values.Length ? Values[Field.Index] : "");
                stringWriter.WriteLine("Hodnota dat : '" + val + "'");
                stringWriter.WriteLine("Název pole : " + Field.Name);
                stringWriter.WriteLine("Typ pole : " + Field.Type.esriType.ToString());
                throw new EDataElement(string.Format("Neplatná hodnota dat řádku."), stringWriter.ToString(), this, SentenceNumber, LineNumber);
            }
        }
    }
}
