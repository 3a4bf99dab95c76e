/*
 * Parses one space-separated field definition from a block line, such as TYP N2 P D-TYPY, into a
 * name, an ArcGIS field type, sizes and flags. The first part is the name and the second is the
 * type letter with its size. Up to three more parts can mark the field as required, as a primary
 * key, or as bound to a domain name. Any failure is rethrown as an ISKNException naming the field
 * and its line.
 */
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Properties;
using ArcGIS.Core.Data;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace RALRARIX.ISKN.Vfk
{
    public class VfkField
    {
        public readonly string Name;
        public readonly FieldType DataType;
        /// <summary>
        /// Holds the digits of a numeric size before any decimal point; TextPrecision holds the
        /// size of text fields instead.
        /// </summary>
        public readonly int Precision = 0;
        public readonly int DecimalPrecision = 0;
        public readonly int TextPrecision = 0;

        public readonly bool IsRequired = false;
        public readonly bool IsPrimaryKey = false;
        public readonly string DomainName = null;

        public VfkField(string line, int lineNumber)
        {
            try
            {
                string[] parts = line.Split(VfkDocumentConstants.SEPARATOR_ATTRIBUTE_VALUES);
                for (int i = 0; i < parts.Length; i++)
                {
                    if (i == 0) this.Name = parts[i];
                    else if (i == 1)
                    {
                        char dataType = parts[i].ElementAt(0);
                        switch (dataType)
                        {
                            case VfkDocumentConstants.FIELD_CHAR_NUMERIC:
                                // Drops the N, so N10.2 becomes 10.2, whose first digit run 10
                                // becomes the precision.
                                string helpParam = parts[i].Remove(0, 1);

                                this.Precision = Int32.Parse(Regex.Match(helpParam, @"\d+").Value);

                                // A decimal point makes the field Double, so N10.2 gives Precision
                                // 10 and DecimalPrecision 2. Without one, N9 stays Integer while
                                // N10 and wider become Double.
                                if (Regex.IsMatch(helpParam, @"\d+[.]\d+"))  // cislo
                                {
                                    this.DataType = FieldType.Double;
                                    this.DecimalPrecision = Int32.Parse(helpParam.Split(VfkDocumentConstants.SEPARATOR_DECIMAL).ElementAt(1));
                                }
                                else
                                {
                                    //  5 cislic neni null obsahuje hodnotu 2859799790
                                    if (this.Precision > 9) this.DataType = FieldType.Double;
                                    else this.DataType = FieldType.Integer;
                                }

                                break;

                            case VfkDocumentConstants.FIELD_CHAR_TEXT:
                                // Example: T100 gives TextPrecision 100 and a String field.
                                this.TextPrecision = Int32.Parse(Regex.Match(parts[i], @"\d+").Value);
                                this.DataType = FieldType.String;
                                break;

                            case VfkDocumentConstants.FIELD_CHAR_DATE:
                                // Date fields carry no size; any other type letter leaves DataType
                                // at its default.
                                this.DataType = FieldType.Date;
                                break;
                        }
                    }

                    else if (i == 2)
                    {
                        if (parts[i] == VfkDocumentConstants.MARK_REQUIRED_FIELD.ToString()) this.IsRequired = true;
                        else if (parts[i] == VfkDocumentConstants.MARK_PRIMARY_KEY_FIELD.ToString()) this.IsPrimaryKey = true;
                        else if (parts[i].Contains(VfkDocumentConstants.MARK_DOMAIN_FIELD)) this.DomainName = parts[i].Replace(VfkDocumentConstants.MARK_DOMAIN_FIELD, string.Empty);
                    }
                    else if (i == 3)
                    {
                        if (parts[i] == VfkDocumentConstants.MARK_PRIMARY_KEY_FIELD.ToString()) this.IsPrimaryKey = true;
                        else if (parts[i].Contains(VfkDocumentConstants.MARK_DOMAIN_FIELD)) this.DomainName = parts[i].Replace(VfkDocumentConstants.MARK_DOMAIN_FIELD, string.Empty);
                    }
                    else if (i == 4)
                    {
                        // Position 4 can only supply a domain; parts beyond it are ignored.
                        if (parts[i].Contains(VfkDocumentConstants.MARK_DOMAIN_FIELD)) this.DomainName = parts[i].Replace(VfkDocumentConstants.MARK_DOMAIN_FIELD, string.Empty);
                    }
                }

            }
            catch (Exception ex)
            {
                // Name is set from part 0 first, so the message normally names the field that
                // failed.
                throw new ISKNException(string.Format(Resources.ERR_VFK_FIELD, this.Name), ex, null, lineNumber);
            }
        }
    }
}
