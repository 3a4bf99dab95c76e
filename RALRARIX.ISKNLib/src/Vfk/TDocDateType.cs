/*
 * Maps a VFK column type whose identifier starts with D onto a geodatabase date field, and turns
 * raw cell text into a value by stripping quotes and mapping empty cells to null.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace RALRARIX.ISKNLib.Vfk
{
    /// <summary>
    /// Třída pro práci s VFK sloupci s typem DATE.
    /// </summary>
    public class TDocDateType : VfkFieldType
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="Identificator">Identifikátor typu</param>
        /// <param name="AReader">Odkaz na objekt VFK reader</param>
        public TDocDateType(string Identificator, VfkReader AReader) : base(Identificator, AReader)
        {
        }

        public override object FormatValue(string Value)
        {
            // Trim removes every leading and trailing double quote, so "01.02.2010" in quotes
            // becomes 01.02.2010.
            string result = Value.Trim( new char[] { '"' } );

            if (result.Length <= 0)
            {
                // A cell that is empty, or holds only quotes, yields null rather than an empty
                // string.
                return null;
            }
            else
            {
                // The text is returned as a string and is not parsed into a date here.
                return result;
            }
        }

        protected override void Read(string identificator, VfkReader reader)
        {
            if (identificator == null || identificator.Length == 0)
            {
                throw new EISKNError("Chybí identifikátor typu sloupce.");
            }
            if (identificator[0] != 'D')
            {
                throw new EISKNError("Neplatný typ sloupce.");
            }
            // Only the first character is checked, so anything after D is ignored and no length
            // applies.
            _Length = 0;
            _esriType = esriFieldType.esriFieldTypeDate;
        }
    }
}
