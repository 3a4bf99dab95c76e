using System;
using System.IO;

namespace RALRARIX.ISKNLib
{
	/// <summary>
	/// zakladni vyjimka ISKN: text chyby, doplnujici popis (radky textu) a priznak varovani;
	/// umi se zapsat do polozky protokolu
	/// </summary>
	public class EISKNError : ApplicationException
	{
		/// <summary>
		/// doplnujici informace k vyjimce (odvozene vyjimky k ni pripojuji dalsi radky)
		/// </summary>
		protected string _MoreDescription = "";

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		public EISKNError(string Message)
			: base(Message)
		{
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public EISKNError(string Message, Exception InnerException)
			: base(Message, InnerException)
		{
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		public EISKNError(string Message, string AMoreDescrition)
			: base(Message)
		{
			_MoreDescription = AMoreDescrition ?? "";
		}

		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="Message">text vyjimky</param>
		/// <param name="AMoreDescrition">doplnujici informace k vyjimce</param>
		/// <param name="InnerException">puvodni vyjimka</param>
		public EISKNError(string Message, string AMoreDescrition, Exception InnerException)
			: base(Message, InnerException)
		{
			_MoreDescription = AMoreDescrition ?? "";
		}

		/// <summary>
		/// doplnujici informace k vyjimce
		/// </summary>
		public string MoreDescription
		{
			get { return _MoreDescription; }
		}

		/// <summary>
		/// priznak, ze jde jen o varovani
		/// </summary>
		public bool Warning { get; set; }

		/// <summary>
		/// Zapise vyjimku do polozky protokolu: text polozky je text vyjimky, kazdy radek
		/// doplnujiciho popisu je jedna podpolozka. Polozka protokolu chyb dostane priznak
		/// varovani a protokol chyb zapocita chybu nebo varovani (jako ErrorProtocol.AddError).
		/// </summary>
		/// <param name="Item">polozka protokolu</param>
		public virtual void GenerateProtocol(ProtocolItem Item)
		{
			Item.Text = Message;
			StringReader Lines = new StringReader(MoreDescription);
			string Line;
			while ((Line = Lines.ReadLine()) != null)
				if (Line.Length > 0)
					Item.AddLine(Line);

			ErrorProtocolItem ErrorItem = Item as ErrorProtocolItem;
			if (ErrorItem != null)
			{
				ErrorItem.Warning = Warning;
				ErrorProtocol AProtocol = ErrorItem.Protocol as ErrorProtocol;
				if (AProtocol != null)
				{
					if (Warning)
						AProtocol.WarningsCount++;
					else AProtocol.ErrorsCount++;
				}
			}
		}
	}
}
