/*
 * Contract for an element holding pending new values, set singly by index or together against a
 * data model, plus a replacement parent.
 */
namespace RALRARIX.ISKNLib.Vfk
{
    public interface IEditableElement
    {
        void SetNewValue(int index, string value);
        void SetNewValues(string[] dataModel, string[] values);

        string[] NewValues();

        bool HasNewValues { get; }

        VfkElement NewParent { get; set; }


    }
}
