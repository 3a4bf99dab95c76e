/*
 * Three-valued enumeration; Default is the zero value, so an unset field of this type holds
 * Default.
 */
namespace RALRARIX.ISKNLib
{
    public enum ISKNAppConfiguration
    {
        Default,
        GP,
        Free
    }
}
