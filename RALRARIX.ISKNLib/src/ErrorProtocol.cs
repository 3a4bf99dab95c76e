using System;
using System.Windows.Forms;

namespace RALRARIX.ISKNLib
{
	// Trida ErrorProtocol
	public class ErrorProtocol : Protocol
	{
		// Pocet chyb v protokolu
		public int ErrorsCount;

		// Pocet varovani v protokolu
		public int WarningsCount;

		// Index obrazku pro chybu
		public int ErrorImageIndex;

		// Index obrazku pro varovani
		public int WarningImageIndex;

		// Konstruktor
		public ErrorProtocol(string ACaption)
			: base(ACaption)
		{
			// Counters start at zero; image indexes start at -1 so no icon is chosen until the
			// caller assigns an index from its image list.
			ErrorsCount = WarningsCount = 0;
			ErrorImageIndex = WarningImageIndex = -1;
		}

		// Metoda vytvareji novou polozku protokolu spodporou pro chyby a varovani.
		protected override ProtocolItem CreateLines(string ACaption)
		{
			// Overrides the base root so the root is an ErrorProtocolItem; AddError relies on
			// AddLine returning that type, since its "as" cast would otherwise yield null.
			return new ErrorProtocolItem(ACaption, 0, this, null);
		}

		// Pridani polozky protokolu
		// Parametry:
		//	Text - textova hodnota pridavane polozky
		// Navratova hodnota
		//	Nove pridana polozka
		public override ProtocolItem AddLine(string Text)
		{
			// Kontrola poctu polozek v protokolu
			if ((MaxItemsCount > 0) && (Lines.Children.Count > MaxItemsCount))
				throw new EProtocol("Příliš mnoho chyb.", this);
			
			// Pridani polozky protokolu
			return base.AddLine(Text);
		}

		// Pridani polozky protokolu s chybou.
		// Parametry:
		//	text - text pridavane polozky
		//	isWarning - je polozka chybou nebo varovanim?
		// Navratova hodnota:
		//	Nove pridana polozka.
		public ErrorProtocolItem AddError(string text, bool isWarning)
		{ 
			// Pridani polozky
			ErrorProtocolItem res = AddLine(text) as ErrorProtocolItem;

			// Nastaveni typu chyby
			res.Warning = isWarning;

			// Upraveni citace chyby
			if (res.Warning)
				WarningsCount++;
			else ErrorsCount++;

			// Only AddError updates the counters; a line added through AddLine directly is counted
			// as neither error nor warning.
			return res;
		}

		// Vyprazdneni protokolu
		public override void Clear()
		{
			ErrorsCount = WarningsCount = 0;
			base.Clear();
		}

		// Prirazeni jineho protokolu.
		// Parametry:
		//	Source - zdrojovy protokol.
		public override void Assign(Protocol Source)
		{
			// Kontrola typu protokolu
			ErrorProtocol p = Source as ErrorProtocol;
			// Only another ErrorProtocol is accepted, because its counters and image indexes are
			// copied before the items.
			if (p == null)
				throw new EProtocol("Zadaný neplatný protokol.", this);

			// Ziskani hodnot
			ErrorsCount = p.ErrorsCount;
			WarningsCount = p.WarningsCount;
			ErrorImageIndex = p.ErrorImageIndex;
			WarningImageIndex = p.WarningImageIndex;
			base.Assign(Source);
		}

		// Prirazeni polozek jineho protokolu.
		// Parametry:
		//	Source - zdrojovy protokol.
		public override void AssignItems(Protocol Source)
		{
			// Kontrola typu protokolu
			ErrorProtocol p = Source as ErrorProtocol;
			// Counters are copied along with the items so they stay consistent with the copied
			// error lines.
			if (p == null)
				throw new EProtocol("Zadaný neplatný protokol.", this);

			// Prevzeti nacitaneho protokolu
			ErrorsCount = p.ErrorsCount;
			WarningsCount = p.WarningsCount;
			base.AssignItems(Source);
		}
	}
}
