using ESRI.ArcGIS.Geodatabase;
using RALRARIX.ISKNLib.Geodatabase;

namespace RALRARIX.ISKNLib.Vfk
{
    /// <summary>
    /// Checks a data block's columns against the geodatabase table named by the block's caption, so
    /// the table must already exist in the workspace.
    /// </summary>
    public class GdbVfkValidator : IVfkValidator
    {
        private IWorkspace gdb;
        private bool onlyErrors;

        /// <summary>
        /// tröda pro kontrolu elementu proti databázovému schéma do kterého se importují data
        /// </summary>
        /// <param name="gdb"></param>
        public GdbVfkValidator(IWorkspace gdb)
        {
            this.gdb = gdb;
            // Defaults to true, matching the other constructor's documented meaning.
            this.onlyErrors = true;
        }

        /// <summary>
        /// tröda pro kontrolu elementu proti databázovému schéma do kterého se importují data
        /// </summary>
        /// <param name="gdb"></param>
        /// <param name="onlyErrors">kontrolovat jen pokud jsou nejaké chyby(nemělo by cenu testovat pokud už máme chyby)</param>
        public GdbVfkValidator(IWorkspace gdb, bool onlyErrors)
        {
            this.gdb = gdb;
            this.onlyErrors = onlyErrors;
        }


        public IWorkspace Gdb
        {
            get
            {
                return gdb;
            }
            set
            {
                gdb = value;
            }
        }

        /// <summary>
        /// Kontrolovat jen pokud jsou nejaké chyby(nemělo by cenu testovat pokud už máme chyby).
        /// </summary>
        public bool OnlyErrors
        {
            get
            {
                return onlyErrors;
            }
            set
            {
                onlyErrors = value;
            }
        }

        /// <summary>
        /// Compares only the column count first, then lets each field check itself against the
        /// table; a count mismatch throws before any field is checked.
        /// </summary>
        public virtual void ValidateFields(VfkDataBlockElement dataBlock)
        {
            BaseTable classFeature;

            classFeature = new BaseTable(dataBlock.Caption);
            classFeature.Open(this.gdb);

            ValidateFieldsCount(classFeature.Table,dataBlock);

            for (int i = 0; i < dataBlock.Fields.Length; i++)
            {
                dataBlock.Fields[i].Check(classFeature.Table, OnlyErrors);
            }
        }

        /// <summary>
        /// procedura nekontroluje jestli jsou sloypce ve stejné posloupnosti pouze kontroluje počet sloupců.
        /// </summary>
        public virtual void ValidateFieldsCount(IClass gdbClass, VfkDataBlockElement dataBlock)
        {
            int autoFieldsCount;

            autoFieldsCount = dataBlock.GetAutoFieldsCount();
            // The table holds automatic columns (at least the OID) that the exchange block lacks,
            // so they are subtracted. Example: a table with 6 columns and 1 auto column must match
            // a block with 5 fields.
            if (gdbClass.Fields.FieldCount - autoFieldsCount != dataBlock.Fields.Length)
            {
                //Chyba
                System.IO.StringWriter sw = new System.IO.StringWriter();
                sw.WriteLine("Počet polí v dokumentu ISKN : " + dataBlock.Fields.Length);
                sw.WriteLine("Počet polí v geodatabázi : " + (gdbClass.Fields.FieldCount - autoFieldsCount));
                // The detail text carries both counts so the report shows which side differs.
                throw new EDataBlock("Nesouhlasí počet sloupců tabulky.",sw.ToString(), dataBlock, dataBlock.SentenceNumber, dataBlock.LineNumber);
            }
        }
    }
}
