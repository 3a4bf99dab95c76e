/*
 * Maps a VFK column type of the form T plus a length, such as T30, onto a string field of that
 * length, and strips at most one pair of enclosing quotes from cell text.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace RALRARIX.ISKNLib.Vfk
{
    /// <summary>
    /// Třída pro práci s VFK sloupci s typem TDOC.
    /// </summary>
    public class TDocTextType : VfkFieldType
    {
        /// <summary>
        /// Copied from the reader in Read; decides whether a quoted empty cell becomes null.
        /// </summary>
        private bool formatEmptyStringToNull;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="Identificator">Identifikátor typu</param>
        /// <param name="AReader">Odkaz na objekt VFK reader</param>
        public TDocTextType(string Identificator, VfkReader AReader)
            : base(Identificator, AReader)
        {
        }

        public override object FormatValue(string Value)
        {
            string result = Value;

            //remove encapsulating quotes
            if (result.StartsWith('"'.ToString()))
            {
                // Only one quote is removed at each end, unlike the date type, so inner or doubled
                // quotes survive.
                result = result.Remove(0, 1);
            }
            if (result.EndsWith('"'.ToString()))
            {
                result = result.Remove(result.Length - 1, 1);
            }

            // Raw empty input is always null; a quoted empty cell ("") becomes an empty string
            // unless formatEmptyStringToNull is set.
            if (Value.Length == 0 || (formatEmptyStringToNull && result.Length == 0))
            {
                return null;
            }
            else
            {
                return result;
            }
        }

        protected override void Read(string identificator, VfkReader reader)
        {
            // Taken before validation, so the flag is stored even when the identifier is rejected.
            this.formatEmptyStringToNull = reader.FormatEmptyStringToNull;

            if (identificator == null || identificator.Length == 0)
            {
                throw new EISKNError("Chybí identifikátor typu sloupce.");
            }
            if (identificator[0] != 'T' || identificator.Length < 2)
            {
                throw new EISKNError("Neplatný typ sloupce.");
            }
            try
            {
                // The digits after T give the length, e.g. T30 gives 30; non-numeric text like Tx
                // becomes EISKNError.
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
