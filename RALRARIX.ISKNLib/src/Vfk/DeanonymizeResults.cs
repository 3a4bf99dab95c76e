/*
 * Pairs a result value with a CtiOsItemError, so a caller receives one object carrying both. The
 * abstract base holds the error, and the two subclasses add either an IEditableElement or a string
 * array. All properties are set only through the constructors.
 */
using RALRARIX.WSDP.API;

namespace RALRARIX.ISKNLib.Vfk
{
    public abstract class DeanonymizeResults
    {
        public CtiOsItemError ItemError { get; private set; }

        public DeanonymizeResults(CtiOsItemError itemError)
        {
            ItemError = itemError;
        }
    }

    public class EditableElementResult : DeanonymizeResults
    {
        public IEditableElement Element { get; private set; }

        public EditableElementResult(IEditableElement element, CtiOsItemError itemError):base(itemError)
        {
            Element = element;
        }
    }

    public class StringArrayResult : DeanonymizeResults
    {
        public string[] Values { get; private set; }

        public StringArrayResult(string[] values, CtiOsItemError itemError)
            : base(itemError)
        {
            Values = values;
        }
    }
}
