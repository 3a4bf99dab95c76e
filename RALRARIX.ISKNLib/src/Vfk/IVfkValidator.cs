/*
 * Contract for validating the fields of a data block, with a switch for reporting only errors.
 */
namespace RALRARIX.ISKNLib.Vfk
{
    public interface IVfkValidator
    {
        bool OnlyErrors { get; set; }
        void ValidateFields(VfkDataBlockElement dataBlock);

    }
}
