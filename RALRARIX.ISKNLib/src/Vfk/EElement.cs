using System;
using System.IO;

namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// vyjimka prvku dokumentu VFK; k doplnujicimu popisu pripoji nazev prvku
	/// </summary>
	public class EElement : EISKNError
	{
		protected VfkElement _Element;
		protected uint _LineNum;

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AElement">prvek, ktery vyvolal vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		public EElement(string Message, VfkElement AElement, uint iSentenceNum, uint iFileLineNum)
			: base(Message)
		{
			Init(AElement, iSentenceNum, iFileLineNum);
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AElement">prvek, ktery vyvolal vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public EElement(string Message, VfkElement AElement, uint iSentenceNum, uint iFileLineNum, Exception InnerException)
			: base(Message, InnerException)
		{
			Init(AElement, iSentenceNum, iFileLineNum);
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="AElement">prvek, ktery vyvolal vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		public EElement(string Message, string AMoreDescrition, VfkElement AElement, uint iSentenceNum, uint iFileLineNum)
			: base(Message, AMoreDescrition)
		{
			Init(AElement, iSentenceNum, iFileLineNum);
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="AElement">prvek, ktery vyvolal vyjimku</param>
		/// <param name="iSentenceNum">poradove cislo vety v datovem souboru</param>
		/// <param name="iFileLineNum">poradove cislo radku v datovem souboru</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public EElement(string Message, string AMoreDescrition, VfkElement AElement, uint iSentenceNum, uint iFileLineNum, Exception InnerException)
			: base(Message, AMoreDescrition, InnerException)
		{
			Init(AElement, iSentenceNum, iFileLineNum);
		}

		private void Init(VfkElement AElement, uint iSentenceNum, uint iFileLineNum)
		{
			_Element = AElement;
			_LineNum = iFileLineNum;
			// vlozeni informace o prvku (jako ETable pripojuje nazev tabulky)
			StringWriter AMess = new StringWriter();
			AMess.WriteLine("Název elementu : '" + AElement.Caption + "'");
			_MoreDescription += AMess.ToString();
		}

		/// <summary>
		/// Zapise vyjimku do protokolu a doplni cislo radku a pozici prvku v souboru.
		/// </summary>
		public override void GenerateProtocol(ProtocolItem Item)
		{
			base.GenerateProtocol(Item);
			Item.AddLine("Číslo řádku : " + _LineNum);
			ErrorProtocolItem ErrorItem = Item as ErrorProtocolItem;
			if (ErrorItem != null)
			{
				ErrorItem.LineNum = _LineNum;
				ErrorItem.FilePos = _Element.FilePosition;
			}
		}
	}
}
