/*
 * Names two object kinds, each mapped to a report object-list type.
 */
namespace RALRARIX.WSDP.API.Vlastnici
{
	public enum TypObjektuKn
	{
		PAR,
		STA
	}
}
