/*
 * Internal contract for data blocks that find a first word and build new fields with a given
 * number format and encoding.
 */
using System.Globalization;
using System.Text;

namespace RALRARIX.ISKNLib.Vfk
{
    interface IEditableDataBlockElement
    {

        int GetFirstWordIndex(string firstWord, bool searchNewValues);

        bool InitNewFields(NumberFormatInfo numberFormat, Encoding encoding);
        VfkField[] NewFields();
    }
}
