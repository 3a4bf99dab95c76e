using System;
using System.Windows.Forms;
using RALRARIX.WSDP.API;

namespace RALRARIX.ISKNLib
{
	// Polozka protokolu umoznujici vyhodnocovani vysledku operace.
	public class ResultProtocolItem : ProtocolItem
	{
		// Pocet uspesne operaci
		public int SuccessCount;

		// Pocet operaci, ktere selhaly
		public int FailCount;

		// Pocet chybejicich
		public int MissingCount;

		// Pocet vlozeni
		public int InsertCount;

		// Pocet aktualizaci
		public int UpdateCount;

		// Pocet smazani
		public int DeleteCount;

		// Pocet duplicit
		public int DuplicateCount;

		// Pocet preskocenych
		public int SkippedCount;


		// Konstruktor
		internal ResultProtocolItem(string sText, int iLevel, Protocol aProtocol, ProtocolItem aParent) 
			: base(sText, iLevel, aProtocol, aParent)
		{
			// All counters start at zero, which displays as the no-data icon.
			SuccessCount = FailCount = MissingCount = 0;
			InsertCount = UpdateCount = DeleteCount = SkippedCount = DuplicateCount = 0;
		}

		// Konstruktor
		internal ResultProtocolItem(ResultProtocolItem Source, Protocol AProtocol, ProtocolItem AParent) : 
			base(Source, AProtocol, AParent)
		{
			// The base constructor already called the overridden Assign, which copied these
			// values; they are copied again here from the typed source.
			SuccessCount = Source.SuccessCount;
			FailCount = Source.FailCount;
			MissingCount = Source.MissingCount;
			InsertCount = Source.InsertCount;
			UpdateCount = Source.UpdateCount;
			DeleteCount = Source.DeleteCount;
			SkippedCount = Source.SkippedCount;
			DuplicateCount = Source.DuplicateCount;
		}

		// Metoda pro vytvoreni nove polozky protokolu. Je volana pro vytvoreni podpolozek a vlastni polozky
		// protokolu v jeho konstruktoru. Pokud je nutne implemtovat novy typ polozky
		// protokolu, je prislusne potomkem ktereho protokolu vytvorena.
		// Parametry:
		//		sText - textova hodnota nove polozky protokolu
		//		iLevel - uroven nove vytvorene polozky protokol
		//		AProtocol - protokol, ve kterem je nova polozka umistena
		//		AParent - rodicovska polozka nove vytvorene polozky protokol
		// Navratova hodnota:
		//		Novy objekt polozky protokolu
		protected override ProtocolItem CreateNewItem(string sText, int iLevel, Protocol AProtocol, ProtocolItem AParent)
		{
			return new ResultProtocolItem(sText, iLevel, AProtocol, AParent);
		}

		// Metoda pro vytvoreni nove polozky protokolu. Je volana pro kopirovani podpolozek pri
		// prirazeni z jine polozky v metode Assign(). Pokud je nutne implemtovat novy typ polozky
		// protokolu, je prislusne potomkem ktereho protokolu vytvorena.
		// Parametry:
		//		Source - zdrojova nova polozka protokolu
		//		AProtocol - protokol, ve kterem je nova polozka umistena
		//		AParent - rodicovska polozka nove vytvorene polozky protokol
		// Navratova hodnota:
		//		Novy objekt polozky protokolu
		protected override ProtocolItem CreateNewItem(ProtocolItem Source, Protocol AProtocol, ProtocolItem AParent)
		{
			// The cast throws InvalidCastException if a child of the source is not a
			// ResultProtocolItem.
			return new ResultProtocolItem((ResultProtocolItem)Source, AProtocol, AParent);
		}

		// Metoda pro nastaveni odpovidajiciho obrazku stromu protokolu v zavislosti na typu polozky protokolu.
		// Parametry:
		//	Node - uzel stromu protokolu
		protected override void SetTreeItemIcons(TreeNode Node)
		{
			// Nastaveni obrazku pro uzel potomky uzlu korenoveho uzlu
			if ((_Parent != null) && (_Parent.Parent == null))
			{
				// The cast assumes the owning protocol is a ResultProtocol.
				ResultProtocol p = (ResultProtocol)_Protocol;
				// Insert, update, delete, duplicate and skipped counts do not affect the icon.
				// Example: Success 2, Fail 1 gives WithErrors; Success 0, Missing 1 gives Fail.
				if (FailCount + SuccessCount + MissingCount == 0)
					Node.ImageIndex = Node.SelectedImageIndex = p.NoDataImageIndex;
				else if (FailCount + MissingCount == 0)
					Node.ImageIndex = Node.SelectedImageIndex = p.SuccessImageIndex;
				else if (SuccessCount == 0)
					Node.ImageIndex = Node.SelectedImageIndex = p.FailImageIndex;
				else Node.ImageIndex = Node.SelectedImageIndex = p.WithErrorsImageIndex;
			}
		}

		// Metoda pro nacteni odkazu na jednu podpolozku protokolu.
		// Parametrty:
		//	Index - index podpolozky protokolu
		// Navratova hodnota:
		//	Polozka protokolu jako objekt ProtocolItem
		public ResultProtocolItem ResultChild(int Index)
		{
			return (ResultProtocolItem)_Children[Index];
		}

		// Metoda pro prirazeni jiny objekt polozky protokolu.
		// Parametry:
		//	Source - zdrojova polozka protokolu
		public override void Assign(ProtocolItem Source)
		{
			// Natceni zdrojoveho objektu
			ResultProtocolItem p = Source as ResultProtocolItem;
			// A non-result source is rejected before any field is changed.
			if (p == null)
				throw new EProtocol("Zadaná neplatná položka protokolu.", _Protocol);
		
			SuccessCount = p.SuccessCount;
			FailCount = p.FailCount;
			MissingCount = p.MissingCount;

			InsertCount = p.InsertCount;
			UpdateCount = p.UpdateCount;
			DeleteCount = p.DeleteCount;
			SkippedCount = p.SkippedCount;
			DuplicateCount = p.DuplicateCount;

			base.Assign(Source);
		}
	}
}
