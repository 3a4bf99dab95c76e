/*
 * Represents one VFK data block. Read parses its values into one VfkField per column and remembers
 * the ID, state, context and creation-date fields by name. The block can be validated through an
 * IVfkValidator, turned into a geodatabase table, exported with its children through
 * GdbVfkExporter, or written back as XML or VFK text. Edited values are layered over the
 * originals: InitNewFields builds a second field array that NewFields returns in place of Fields.
 */
using System;
using System.Text;
using System.Xml;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace RALRARIX.ISKNLib.Vfk
{
    /// <summary>
    /// Datový blok dokumentu VFK
    /// </summary>
    public class VfkDataBlockElement : VfkBlockElement, IEditableDataBlockElement
    {
        // Elementy datových bloků
        private VfkField[] fields;
        // Specifické pole
        private VfkField _IDField;
        /// <summary>
        /// This field and the next two are set by ReadFields when a column named STAV_DAT,
        /// PRIZNAK_KONTEXTU or DATUM_VZNIKU appears. Each stays null when its column is absent.
        /// </summary>
        private VfkField _DataStateField;
        private VfkField _ChangesContextField;
        private VfkField _CreationDateField;
        //editovatelná session fields
        private VfkField[] newFields;

#region Constructors and destructors

        /// <summary>
        /// Inicializuje instanci a načte data z dokumentu VFK
        /// </summary>
        /// <param name="reader">Reader, který načítá data.</param>
        public VfkDataBlockElement(VfkReader reader) : base(reader)
        { }

#endregion Constructors and destructors

#region Methods

       /// <summary>
       /// The base Read fills Values first. ReadFields sizes the field array from Values, so the
       /// two steps must run in this order.
       /// </summary>
       public override void Read(VfkReader reader)
        {
            base.Read(reader);
            ReadFields(reader);
        }

        public override void Validate(IVfkValidator validator)
        {
            // A data block must be a top-level element. Any parent makes it an error before the
            // validator is called.
            if (Parent != null)
            {
                throw new EDocument("Neznámý nebo nesprávně umístěný element.", this.SentenceNumber, this.LineNumber, this.FilePosition, this.Sentence);
            }
            validator.ValidateFields(this);
        }

        /// <summary>
        /// kolik automatických sloupců se zakládá při exportu dat do geodatabáze
        /// </summary>
        public virtual int GetAutoFieldsCount()
        {
            // Matches the single OID field that CreateFields puts first. GdbVfkValidator subtracts
            // this count, so a block with 5 fields maps to a 6-field table and 6 - 1 = 5 passes. A
            // subclass that adds fields in CreateFields keeps that check consistent only by
            // raising this count too.
            return 1; //OID
        }

        /// <summary>
        /// Vytvoří tabulku na základě obsahu elementu v databází určenou pro import VFK
        /// </summary>
        public override void CreateClass(IFeatureWorkspace Workspace, bool IgnoreExisting, ISpatialReference SpRef,
            string confKeyword, bool indexAsUnique)
        {
            try
            {
                UID classUID;

                classUID = new UID();
                ((IUID)classUID).Value = "esriGeoDatabase.Object";
                // The table is named after the block caption, and its columns come from
                // CreateFields. AddIDFieldIndex then looks for a field called exactly ID. For
                // blocks whose key column is KOD, it returns false and no index is built.
                IClass tableFeature = Workspace.CreateTable(this.Caption,
                    CreateFields(SpRef), classUID, null, confKeyword);

                //POZOR!!! Nelze přidávat index k sloupci OBJECTID
                AddIDFieldIndex(tableFeature, "ID", indexAsUnique);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // Two specific COM error codes are swallowed only when IgnoreExisting is true.
                // Table creation and indexing are then skipped. Any other code, or any error when
                // IgnoreExisting is false, is rethrown.
                if(!IgnoreExisting || (e.ErrorCode != -2147220653 && e.ErrorCode != -2147216061))
                    throw;
            }
        }

        /// <summary>
        /// Each field resolves its own position within the given IFields, so the geodatabase column
        /// order does not need to match the block's.
        /// </summary>
        public void SetGDBFieldsIndexes(IFields pFields)
        {
            for (int i = 0; i < Fields.Length; i++)
            {
                Fields[i].SetGDBIndex(pFields);
            }
        }


        /// <summary>
        /// The exporter is disposed by the using block even if a step throws. Steps run in order:
        /// Init, BeginBlock, the block itself, each child, EndBlock. If LoadChildren never ran,
        /// Children is empty and only the block row data is exported.
        /// </summary>
        public void Export(IWorkspace geodatabase)
        {
            using (GdbVfkExporter exporter = new GdbVfkExporter(geodatabase))
            {
                exporter.Init();
                exporter.BeginBlock(this);
                exporter.Export(this, false, true);
                for (int i = 0; i < this.Children.Length; i++)
                {
                    exporter.Export(this.Children[i], false, true);
                }
                exporter.EndBlock();
            }
        }

        /// <summary>
        /// The base opens the element. Fields are written on a new line, indented two spaces
        /// deeper. The element is not closed here.
        /// </summary>
        public override void ExportToXml(XmlWriter writer, string indent)
        {
            base.ExportToXml(writer, indent);
            writer.WriteWhitespace(Environment.NewLine);
            indent += "  ";
            for (int i = 0; i < Fields.Length; i++)
            {
                Fields[i].WriteToXml(writer, indent);
            }
        }

        /// <summary>
        /// Appends each value after a semicolon to the base header. For values ID and KOD the
        /// result is "&amp;" + ElementMark + Caption + ";ID;KOD". With isNewExporting set,
        /// NewValues() supplies the values instead of Values.
        /// </summary>
        public override string ExportToVfk(bool isNewExporting = false)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ExportToVfk(isNewExporting));
            String[] valuesToExport = isNewExporting ? this.NewValues() : this.Values;
            foreach (String value in valuesToExport)
            {
                sb.Append(';');
                sb.Append(value);
            }
            return sb.ToString();            
        }

        /// <summary>
        /// Compares the first space-separated word of each trimmed value, upper-cased on both
        /// sides. For example, "  id N30" matches firstWord "ID" at that index. The loop runs over
        /// Values.Length and reads the new-values array at the same positions. It returns -1 when
        /// nothing matches.
        /// </summary>
        public int GetFirstWordIndex(string firstWord, bool searchNewValues)
        {
            String[] values = NewValues();
            for (int i = 0; i < this.Values.Length; i++)
            {
                if ((searchNewValues ? values[i] : this.Values[i]).Trim().Split(' ')[0].ToUpper() == firstWord.ToUpper())
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns false without locking when the field is missing. Otherwise it holds an exclusive
        /// schema lock while building a one-field index, and the finally block drops back to a
        /// shared lock even when an error propagates.
        /// </summary>
        public bool AddIDFieldIndex(IClass pClass, string sIDFieldName, bool isUnique)
        {
            int pFieldIDIndex;
            IClass pTableClass;
            IFieldsEdit pFieldsEdit;  //Pole tvorící index
            IField pField;
            bool existsIDFieldIndex;  //Priznak existence ID indexu
            IIndexEdit pIndexEdit;
            ISchemaLock pSchemaLock;
            short shIndexNameIndex;

            existsIDFieldIndex = false;

            // Zjisteni, zdali existuje pole se jmenem sIDFieldName.
            pFieldIDIndex = pClass.FindField(sIDFieldName);

            // Pokud existuje pole se jmenem sIDFieldName.
            if (pFieldIDIndex != -1)
            {
                pTableClass = pClass;

                // Nastaveni zámku editace natrvalo
                pSchemaLock = (ISchemaLock)pTableClass;
                pSchemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
                try
                {
                    // Vytvoreni pole pro novy index
                    pFieldsEdit = new FieldsClass();
                    pField = pTableClass.Fields.get_Field(pFieldIDIndex);
                    pFieldsEdit.AddField(pField);

                    shIndexNameIndex = 0;
                    // Toto by mohlo pri urcitych okolnostech pustit do nekonecna
                    do
                    {          
                        // Nová instance instanci třídy IndexClass pro indexy
                        pIndexEdit = new IndexClass();
                        // Index names are the table name + "_ID_" + a counter. When AddIndex fails
                        // with the one handled COM code, the counter goes up and the next name is
                        // tried, for example T_ID_0 and then T_ID_1. Any other error is rethrown.
                        pIndexEdit.Name = ((IDataset)pTableClass).Name + "_ID_" + shIndexNameIndex;
                        pIndexEdit.IsUnique = isUnique; //Index je unikatni - v sloupci nebudou duplicity
                        pIndexEdit.IsAscending = true;
                        pIndexEdit.Fields = pFieldsEdit;

                        // Vytvoreni indexu nad zvolenymi operacnimi poli
                        try
                        {
                            // Vytvoreni indexu nad zvolenymi operacnimi poli
                            pTableClass.AddIndex((IIndex)pIndexEdit);
                            // Clearing the flag after a successful AddIndex is what ends the
                            // do-while loop.
                            existsIDFieldIndex = false;
                        }
                        catch (System.Runtime.InteropServices.COMException e)
                        {
                            if (e.ErrorCode == -2147216060)
                            {
                                existsIDFieldIndex = true;
                                shIndexNameIndex++;                            
                            }
                            else
                                throw;
                        }
                    }
                    while (existsIDFieldIndex);
                }
                finally
                {
                    // Zruseni zámku editace natrvalo
                    pSchemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// Deletes every index that the enumerator returns for the field, under an exclusive schema
        /// lock that is restored to shared in finally. The true or false result depends only on
        /// whether the class has any index at all.
        /// </summary>
        public  bool RemoveIDFieldIndex(IClass pClass, string sIDFieldName)
        {
            ISchemaLock pSchemaLock;
            IEnumIndex pEnumIndex;

            IIndex pIndex;
            IIndexes pIndexes;

            pIndexes = pClass.Indexes;
            pEnumIndex = pIndexes.FindIndexesByFieldName(sIDFieldName);

            if (pIndexes.IndexCount > 0)
            {
                // Nastaveni zámku editace natrvalo
                pSchemaLock = (ISchemaLock)pClass;
                pSchemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
                try
                {
                    pIndex = pEnumIndex.Next();
                    while (pIndex != null)
                    {
                        // Smazani indexu
                        pClass.DeleteIndex(pIndex);
                        pIndex = pEnumIndex.Next();
                    }
                }
                finally
                {
                    // Zruseni zámku editace natrvalo
                    pSchemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                }
                return true;
            }
            return false;
        }

#endregion Methods

        /// <summary>
        /// The OID field comes first, then one field per VfkField in block order. This is the same
        /// single automatic column that GetAutoFieldsCount reports.
        /// </summary>
        protected virtual IFields CreateFields(ISpatialReference pSpRef)
        {
            IFieldsEdit editFields = new FieldsClass();
            editFields.AddField(VfkField.CreateOIDField());
            for (int i = 0; i < Fields.Length; i++)
            {
                editFields.AddField(Fields[i].CreateField());
            }
            return editFields;
        }

        /// <summary>
        /// Both ID and KOD map to IDField. If a block has several matching columns, the last one
        /// read wins.
        /// </summary>
        private void ReadFields(VfkReader reader)
        {
            fields = new VfkField[Values.Length];
            for (int i = 0; i < (Values.Length); i++)
            {
                VfkField pField = new VfkField(this, i, reader);
                fields[i] = pField;
                if (pField.Name == "ID" || pField.Name == "KOD")
                    _IDField = pField;
                if (pField.Name == "STAV_DAT")
                    _DataStateField = pField;
                if (pField.Name == "PRIZNAK_KONTEXTU")
                    _ChangesContextField = pField;
                if (pField.Name == "DATUM_VZNIKU")
                    _CreationDateField = pField;
            }
        }
        
        #region IEditableDataBlockElement Members

        /// <summary>
        /// Returns at once when the new fields are already built or there are no new values, so
        /// edits made after the first call are not picked up. Each edited index gets a VfkField
        /// parsed by a fresh reader with the given encoding and number format. Every other slot
        /// reuses the original VfkField object, so unedited columns share an instance with Fields.
        /// The result is always true.
        /// </summary>
        public bool InitNewFields(System.Globalization.NumberFormatInfo numberFormat, Encoding encoding)
        {
            if (this.newFields != null || !HasNewValues)
                return true;
            VfkReader vfkReader = new VfkReader(encoding, numberFormat);
            VfkField[] newFields = new VfkField[fields.Length];

            foreach (int valueIndex in newValuesDict.Keys)
            {
                newFields[valueIndex] = new VfkField(this, valueIndex, vfkReader, newValuesDict[valueIndex]);
            }
            // full-up the remaining new fields with the old ones
            if (Array.IndexOf(newFields, null) >= 0)
            {
                for (int i = 0; i < newFields.Length; i++)
                {
                    if (newFields[i] == null)
                        newFields[i] = fields[i];
                }
            }
            this.newFields = newFields;
            return true;
        }

        /// <summary>
        /// Without new values this is the original Fields array. With new values, InitNewFields
        /// must have run first, or the call throws NullReferenceException.
        /// </summary>
        public VfkField[] NewFields()
        {
            if (!HasNewValues)
                return fields;
            if (newFields == null)
                throw new NullReferenceException("New Fields wasn't inicialized! Call InitNewField before!");
            return newFields;
        }

        #endregion

        /// <summary>
        /// Null until Read has run ReadFields.
        /// </summary>
        public VfkField[] Fields
        {
            get
            {
                return fields;
            }
        }
        /// <summary>
        /// Null when the block has neither an ID nor a KOD column.
        /// </summary>
        public VfkField IDField
        {
            get
            {
                return _IDField;
            }
        }
        public VfkField DataStateField
        {
            get
            {
                return _DataStateField;
            }
        }
        public VfkField ChangesContextField
        {
            get
            {
                return _ChangesContextField;
            }
        }
        public VfkField CreationDateField
        {
            get
            {
                return _CreationDateField;
            }
        }
    }
}
