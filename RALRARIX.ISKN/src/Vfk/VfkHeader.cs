/*
 * Holds the values read from the &H header lines of a VFK file. LoadProperty is called once per
 * header line and splits it on semicolons. It picks the property whose caption appears in the
 * first segment and stores the quote-trimmed value. GetEncoding maps the code page name to an
 * Encoding, which VfkDocument later uses to stream the body.
 */
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace RALRARIX.ISKN.Vfk
{
    public class VfkHeader
    {
        public Encoding Encoding;
        public string Version;
        public DateTime Created;
        public string Origin;
        public string Name;
        public DateTime ValidFrom;
        public DateTime ValidTo;
        public List<string> Groups;
        public bool HasPersonalData;
        public bool HasChanges;

        private Encoding GetEncoding(string docCodePageString)
        {
            // Compares case-insensitively by upper-casing both sides. EE8MSWIN1250 gives code page
            // 1250, WE8ISO8859P2 gives 28592 and UTF-8 gives UTF8; any other name throws.
            if (docCodePageString.ToUpper() == VfkDocumentConstants.ENCODING_Win1250CodePageString.ToUpper()) return Encoding.GetEncoding(1250);
            else if (docCodePageString.ToUpper() == VfkDocumentConstants.ENCODING_ISO8859P2CodePageString.ToUpper()) return Encoding.GetEncoding(28592);
            else if (docCodePageString.ToUpper() == VfkDocumentConstants.ENCODING_UTF_8CodePageString.ToUpper()) return Encoding.UTF8;
            else throw new ISKNException(Resources.ERR_VFK_ENCODING, null, null, -1);
        }

        public void LoadProperty(string line, int lineNumber)
        {
            try
            {
                string[] parts = line.Split(VfkDocumentConstants.SEPARATOR_ATTRIBUTE);

                // Captions are tested with Contains in this fixed order and the first match wins;
                // lines whose caption matches none of them are ignored.
                if (parts[0].Contains(VfkHeaderProperties.CODEPAGECAPTION)) this.Encoding = this.GetEncoding(parts[1].Trim(VfkDocumentConstants.CHAR_TO_TRIM));
                else if (parts[0].Contains(VfkHeaderProperties.DOCVERSIONCAPTION)) this.Version = parts[1].Trim(VfkDocumentConstants.CHAR_TO_TRIM);
                else if (parts[0].Contains(VfkHeaderProperties.CREATEDCAPTION)) this.Created = DateTime.Parse(parts[1].Trim(VfkDocumentConstants.CHAR_TO_TRIM), CultureInfo.GetCultureInfo("cs-CZ"));
                else if (parts[0].Contains(VfkHeaderProperties.ORIGINCAPTION)) this.Origin = parts[1].Trim(VfkDocumentConstants.CHAR_TO_TRIM);
                else if (parts[0].Contains(VfkHeaderProperties.GROUPCAPTION))
                {
                    // Keeps every segment after the caption, so &HSKUPINA;"A";"B" gives A and B.
                    this.Groups = parts.ToList();
                    this.Groups.RemoveAt(0);
                    this.TrimAll(this.Groups, VfkDocumentConstants.CHAR_TO_TRIM);
                }
                else if (parts[0].Contains(VfkHeaderProperties.NAMECAPTION)) this.Name = parts[1].Trim(VfkDocumentConstants.CHAR_TO_TRIM);
                else if (parts[0].Contains(VfkHeaderProperties.VALIDITYCAPTION))
                {
                    // Both dates are parsed with the cs-CZ culture, so the day comes before the
                    // month.
                    this.ValidFrom = DateTime.Parse(parts[1].Trim(VfkDocumentConstants.CHAR_TO_TRIM), CultureInfo.GetCultureInfo("cs-CZ"));
                    this.ValidTo = DateTime.Parse(parts[2].Trim(VfkDocumentConstants.CHAR_TO_TRIM), CultureInfo.GetCultureInfo("cs-CZ"));
                }
                else if (parts[0].Contains(VfkHeaderProperties.PERSONALDATACAPTION)) this.HasPersonalData = int.Parse(parts[1]) == 0 ? false : true;

                else if (parts[0].Contains(VfkHeaderProperties.CHANGESCAPTION)) this.HasChanges = int.Parse(parts[1]) == 0 ? false : true;
            }
            catch (Exception ex)
            {
                // Every failure, including an unknown code page from GetEncoding, is wrapped with
                // the header line number.
                throw new ISKNException(Resources.ERR_VFK_HEADER, ex, null, lineNumber);
            }
        }

        private void TrimAll(List<string> elements, char charToTrim)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                // Replaces each element in place with its quote-trimmed copy.
                elements[i] = elements.ElementAt(i).Trim(charToTrim);
            }
        }

    }
}
