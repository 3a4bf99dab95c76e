/*
 * Handles VFK numeric columns. Read decodes an identifier like N10.2 into precision and scale and
 * picks an esri type by size. FormatValue parses values into doubles with the reader's number
 * format, and SetFieldType adds precision and scale to the created field. The Check overrides
 * extend type checking to precision and scale. Against a geodatabase field they accept any
 * integral type for scale 0, and Single or Double otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;

namespace RALRARIX.ISKNLib.Vfk
{
    public class VfkNumericType: VfkFieldType
    {
         public VfkNumericType(string Identificator, VfkReader AReader):base(Identificator, AReader)
        {
        }

         /// <summary>
         /// Total digit count, the integer part of the identifier's number.
         /// </summary>
         protected int _Precision;

         /// <summary>
         /// Digits after the decimal point; a scale of 0 makes the column integral.
         /// </summary>
         protected int _Scale;

         /// <summary>
         /// The reader's number format, used both to decode the identifier and to parse every
         /// value.
         /// </summary>
         protected NumberFormatInfo numberFormat;

         protected override void Read(string identificator, VfkReader reader)
         {
             numberFormat = reader.NumberFormat;
             if (identificator == null || identificator.Length == 0)
                 throw new EISKNError("Chybí identifikátor typu sloupce.");
             if (identificator[0] != 'N' || identificator.Length < 2)
                 throw new EISKNError("Neplatný typ sloupce.");
             try
             {
                 // Example with a dot as the reader's decimal separator: S = 10.2, D = 10.2,
                 // precision 10, R ≈ 0.2, Cntr = 4 − 2 − 1 = 1, scale = round(0.2 × 10) = 2. For
                 // N12, IndexOf gives -1 and Cntr = 3, but R = 0, so scale stays 0.
                 string S = identificator.Remove(0, 1);
                 double D = Double.Parse(S, reader.NumberFormat);
                 _Precision = (int)D;
                 double R = D - _Precision;
                 int Cntr = S.Length - S.IndexOf(numberFormat.NumberDecimalSeparator) - 1;
                 // Rounding is needed because 10.2 − 10 is not exactly 0.2 in floating point, and
                 // truncating would give 1.
                 _Scale = (int)Math.Round(R * Math.Pow(10, Cntr));
                 // N5.2 gives Single, N10.2 gives Double, N4 gives SmallInteger, N9 gives Integer
                 // and N12 gives Double.
                 if (_Scale > 0)
                 {
                     _esriType = GetFloatingType(_Precision, _Scale);
                 }
                 else
                 {
                     _esriType = GetIntegralType(_Precision);
                 }
                 // Numeric columns carry no length; their size is held in precision and scale.
                 _Length = 0;
             }
             catch (FormatException)
             {
                 throw new EISKNError("Neplatný typ sloupce.");
             }
         }

         protected static esriFieldType GetFloatingType(int iPrecision, int iScale)
         {
             if (iPrecision > 7)
                 return esriFieldType.esriFieldTypeDouble;
             else
                 return esriFieldType.esriFieldTypeSingle;
         }

         protected static esriFieldType GetIntegralType(int iPrecision)
         {
             if (iPrecision > 9)
                 return esriFieldType.esriFieldTypeDouble;
             else
                 if (iPrecision > 4)
                     return esriFieldType.esriFieldTypeInteger;
                 else
                     return esriFieldType.esriFieldTypeSmallInteger;
         }

         /// <summary>
         /// Nominal digit counts of the floating types: 7 for Single, 15 for Double, 0 for anything
         /// else.
         /// </summary>
         protected static int GetFloatingSize(esriFieldType Type)
         {
             switch (Type)
             {
                 case esriFieldType.esriFieldTypeSingle:
                     return 7;//7
                 case esriFieldType.esriFieldTypeDouble:
                     return 15;//15
             }
             return 0;
         }

         /// <summary>
         /// Digit capacity for each esri type, matching GetIntegralType's thresholds: 4 for
         /// SmallInteger, 9 for Integer, 15 for Double, and 0 otherwise, including Single.
         /// Check(IField) compares these values to rank storage sizes.
         /// </summary>
         protected static int GetIntegralSize(esriFieldType Type)
         {
             switch (Type)
             {
                 case esriFieldType.esriFieldTypeDouble:
                     return 15;
                 case esriFieldType.esriFieldTypeInteger:
                     return 9;
                 case esriFieldType.esriFieldTypeSmallInteger:
                     return 4;
                 default:
                     return 0;
             }
         }

         /// <summary>
         /// Checks only the type family, so an N9 column can still pass against a SmallInteger or
         /// Double field. Check then compares the size.
         /// </summary>
         protected void CheckIntegral(IField Field, bool OnlyErrors)
         {
             if (Field.Type != esriFieldType.esriFieldTypeInteger
                 && Field.Type != esriFieldType.esriFieldTypeSmallInteger
                 && Field.Type != esriFieldType.esriFieldTypeDouble)
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Typ pole v dokumentu ISKN : " + _esriType.ToString());
                 stringWriter.WriteLine("Typ pole v databázi : " + Field.Type.ToString());
                 throw new EISKNError("Nesouhlasí typ sloupce.", stringWriter.ToString());
             }
         }

         /// <summary>
         /// A floating column accepts either floating type, whichever one Read chose.
         /// </summary>
         protected void CheckFloating(IField Field, bool OnlyErrors)
         {
             if (Field.Type != esriFieldType.esriFieldTypeDouble
                 && Field.Type != esriFieldType.esriFieldTypeSingle)
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Typ pole v dokumentu ISKN : " + _esriType.ToString());
                 stringWriter.WriteLine("Typ pole v databázi : " + Field.Type.ToString());
                 throw new EISKNError("Nesouhlasí typ sloupce.", stringWriter.ToString());
             }
         }

         public override void SetFieldType(IFieldEdit pField)
         {
             base.SetFieldType(pField);
             pField.Precision = _Precision;
             pField.Scale = _Scale;
         }

         /// <summary>
         /// Empty text gives null. Anything else goes through double.Parse, and SetRowValue turns
         /// its FormatException or OverflowException into a row data error.
         /// </summary>
         public override object FormatValue(string Value)
         {
             if (Value.Length == 0)
                 return null;
             return double.Parse(Value, numberFormat);
         }

         /// <summary>
         /// The base check rejects a different esri type and compares lengths. Differences in
         /// precision, then scale, follow as warnings, and the first one found is thrown.
         /// </summary>
         public override void Check(VfkFieldType Source, bool OnlyErrors)
         {
             base.Check(Source, OnlyErrors);
             VfkNumericType source = (VfkNumericType)Source;
             if (OnlyErrors)
                 return;
             if (_Precision < source.Precision)
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Přesnost pole v dokumentu ISKN : " + _Precision.ToString());
                 stringWriter.WriteLine("Přesnost pole v šabloně : " + source.Precision.ToString());
                 throw new EISKNError("Přesnost nebo měřítko sloupce je menší než v šabloně.", stringWriter.ToString()) { Warning = true };
             }
             if (_Precision > source.Precision)
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Přesnost pole v dokumentu ISKN : " + _Precision.ToString());
                 stringWriter.WriteLine("Přesnost pole v šabloně : " + source.Precision.ToString());
                 throw new EISKNError("Přesnost nebo měřítko sloupce je větší než v šabloně.", stringWriter.ToString()) { Warning = true };
             }
             if (_Scale < source.Scale)
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Měřítko pole v dokumentu ISKN : " + _Scale.ToString());
                 stringWriter.WriteLine("Měřítko pole v šabloně : " + source.Scale.ToString());
                 throw new EISKNError("Přesnost nebo měřítko sloupce je menší než v šabloně.", stringWriter.ToString()) { Warning = true };
             }
             if (_Scale > source.Scale)
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Měřítko pole v dokumentu ISKN : " + _Scale.ToString());
                 stringWriter.WriteLine("Měřítko pole v šabloně : " + source.Scale.ToString());
                 throw new EISKNError("Přesnost nebo měřítko sloupce je větší než v šabloně.", stringWriter.ToString()) { Warning = true };
             }
         }

         /// <summary>
         /// Unlike the template overload, this does not call the base check. The family check comes
         /// first; then, unless OnlyErrors is set, the size class from GetIntegralSize, then
         /// precision and scale, each mismatch thrown as a warning. For example, Integer against
         /// SmallInteger compares 9 with 4.
         /// </summary>
         public override void Check(IField Field, bool OnlyErrors)
         {
             if (_Scale == 0)
             {
                 CheckIntegral(Field, OnlyErrors);
             }
             else
             {
                 CheckFloating(Field, OnlyErrors);
             }
             if (OnlyErrors)
                 return;
             if (GetIntegralSize(esriType) < GetIntegralSize(Field.Type))
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Typ pole v dokumentu ISKN : " + _esriType.ToString());
                 stringWriter.WriteLine("Typ pole v databázi : " + Field.Type.ToString());
                 throw new EISKNError("Velikost typu sloupce je větší než v geodatabázi.", stringWriter.ToString()) { Warning = true };
             }
             if (GetIntegralSize(esriType) > GetIntegralSize(Field.Type))
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Typ pole v dokumentu ISKN : " + _esriType.ToString());
                 stringWriter.WriteLine("Typ pole v databázi : " + Field.Type.ToString());
                 throw new EISKNError("Velikost typu sloupce je větší než v geodatabázi.", stringWriter.ToString()) { Warning = true };
             }
             if (_Precision < Field.Precision)
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Přesnost pole v dokumentu ISKN : " + _Precision.ToString());
                 stringWriter.WriteLine("Přesnost pole v geodatabázi : " + Field.Precision.ToString());
                 throw new EISKNError("Přesnost nebo měřítko sloupce je menší než v geodatabázi.", stringWriter.ToString()) { Warning = true };
             }
             if (_Precision > Field.Precision)
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Přesnost pole v dokumentu ISKN : " + _Precision.ToString());
                 stringWriter.WriteLine("Přesnost pole v geodatabázi : " + Field.Precision.ToString());
                 throw new EISKNError("Přesnost nebo měřítko sloupce je větší než v geodatabázi.", stringWriter.ToString()) { Warning = true };
             }
             if (_Scale < Field.Scale)
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Měřítko pole v dokumentu ISKN : " + _Scale.ToString());
                 stringWriter.WriteLine("Měřítko pole v geodatabázi : " + Field.Scale.ToString());
                 throw new EISKNError("Přesnost nebo měřítko sloupce je menší než v geodatabázi.", stringWriter.ToString()) { Warning = true };
             }
             if (_Scale > Field.Scale)
             {
                 System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                 stringWriter.WriteLine("Měřítko pole v dokumentu ISKN : " + _Scale.ToString());
                 stringWriter.WriteLine("Měřítko pole v geodatabázi : " + Field.Scale.ToString());
                 throw new EISKNError("Přesnost nebo měřítko sloupce je větší než v geodatabázi.", stringWriter.ToString()) { Warning = true };
             }
         }

         public int Precision
         {
             get
             {
                 return _Precision;
             }
         }

         public int Scale
         {
             get
             {
                 return _Scale;
             }
         }

         /// <summary>
         /// Adds Precision and Scale after the base Type and Length attributes.
         /// </summary>
         public override void WriteToXml(XmlWriter writer)
         {
             base.WriteToXml(writer);
             writer.WriteAttributeString(null, "Precision", null, Precision.ToString());
             writer.WriteAttributeString(null, "Scale", null, Scale.ToString());
         }
    }
}
