/*
 * String codes for data states: past, present, future and cancel in future.
 */
namespace RALRARIX.ISKN.Vfk
{
    public class VfkDataState
    {
        public const string PAST = "-1";
        public const string PRESENT = "0";
        public const string FUTURE = "1";
        public const string CANCEL_IN_FUTURE = "3";
    }
}
