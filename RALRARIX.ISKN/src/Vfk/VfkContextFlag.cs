/*
 * String codes for context flag values: historize, preserve and make current.
 */
namespace RALRARIX.ISKN.Vfk
{
    public class VfkContextFlag
    {
        public const string HISTORIZE = "1";
        public const string PRESERVE = "2";
        public const string MAKE_CURRENT = "3";
    }
}
