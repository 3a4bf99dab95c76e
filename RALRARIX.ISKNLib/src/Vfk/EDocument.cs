namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// vyjimka struktury dokumentu VFK (veta, ktera neni na svem miste nebo ji nelze precist);
	/// nese cislo radku a pozici v datovem souboru
	/// </summary>
	public class EDocument : EISKNError
	{
		protected uint _LineNum;
		protected long _FilePos;

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		/// <param name="iFilePos">pozice vety v datovem souboru</param>
		/// <param name="sSentence">text vety</param>
		public EDocument(string Message, uint iSentenceNum, uint iFileLineNum, long iFilePos, string sSentence)
			: this(Message, "", iSentenceNum, iFileLineNum, iFilePos, sSentence) { }

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		/// <param name="iFilePos">pozice vety v datovem souboru</param>
		/// <param name="sSentence">text vety</param>
		public EDocument(string Message, string AMoreDescrition, uint iSentenceNum, uint iFileLineNum, long iFilePos, string sSentence)
			: base(Message, AMoreDescrition)
		{
			_LineNum = iFileLineNum;
			_FilePos = iFilePos;
		}

		/// <summary>
		/// Zapise vyjimku do protokolu a doplni cislo radku a pozici v souboru.
		/// </summary>
		public override void GenerateProtocol(ProtocolItem Item)
		{
			base.GenerateProtocol(Item);
			Item.AddLine("Číslo řádku : " + _LineNum);
			ErrorProtocolItem ErrorItem = Item as ErrorProtocolItem;
			if (ErrorItem != null)
			{
				ErrorItem.LineNum = _LineNum;
				ErrorItem.FilePos = _FilePos;
			}
		}
	}
}
