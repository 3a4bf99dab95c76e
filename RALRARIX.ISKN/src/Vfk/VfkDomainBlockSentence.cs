/*
 * A domain block parsed exactly like any other block; it adds nothing to the base class.
 */
namespace RALRARIX.ISKN.Vfk
{
    public class VfkDomainBlockSentence : VfkBlockSentence
    {
        public VfkDomainBlockSentence(string content, int lineNumber)
            : base(content, lineNumber)
        {

        }
    }
}
