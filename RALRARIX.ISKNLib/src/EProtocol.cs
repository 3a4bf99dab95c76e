namespace RALRARIX.ISKNLib
{
	/// <summary>
	/// vyjimka protokolu (prilis mnoho polozek, neplatny protokol nebo polozka)
	/// </summary>
	public class EProtocol : EISKNError
	{
		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AProtocol">protokol, ve kterem doslo k vyjimce</param>
		public EProtocol(string Message, Protocol AProtocol)
			: base(Message, "Protokol : '" + AProtocol.Caption + "'")
		{
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AProtocol">protokol, ve kterem doslo k vyjimce</param>
		public EProtocol(string Message, TProtocol AProtocol)
			: base(Message, "Protokol : '" + AProtocol.Caption + "'")
		{
		}
	}
}
