using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using RALRARIX.WSDP.API;

namespace RALRARIX.ISKNLib
{
	// Trida ProtocolItem
	public class ProtocolItem
	{
		// Textova hodnota polozky protokolu
		protected string _Text;

		// Seznam podpolozek polozky protokolu
		protected ArrayList _Children;

		// Uroven polozky protokolu
		protected int _Level;

		// Promenna, ktera urcuje, zda polozka bude uz stejna uroven uzavrena linkami
		public bool WriteLines;

		// Rika, zda se ma polozka exportovat
		public bool ToExport;
		
		// Protokol, ve kterem je polozka obsazena
		protected Protocol _Protocol;

		// Nadrazena polozka
		protected ProtocolItem _Parent;

		// Konstruktor
		internal ProtocolItem(string sText, int iLevel, Protocol AProtocol, ProtocolItem AParent)
		{
			// Items are exported by default and print no separator line until WriteLines is set.
			_Text = sText;
			_Children = new ArrayList();
			_Level = iLevel;
			_Protocol = AProtocol;
			_Parent = AParent;
			WriteLines = false;
			ToExport = true;
		}

		// Konstruktor.
		internal ProtocolItem(ProtocolItem Source, Protocol AProtocol, ProtocolItem AParent)
		{
			// The list must exist before Assign, which clears it and refills it from the source.
			_Children = new ArrayList();
			_Protocol = AProtocol;
			_Parent = AParent;
			// Assign runs from the constructor, so a subclass override of Assign executes before
			// the subclass constructor body.
			Assign(Source);
		}

		// Metoda pro vytvoreni nove polozky protokolu. Je volana pro vytvoreni podpolozek a vlastni polozky
		// protokolu v jeho konstruktoru. Pokud je nutne implemtovat novy typ polozky
		// protokolu, je prislusne potomkem ktereho protokolu vytvorena.
		// Parametry:
		//		sText - textova hodnota nove polozky protokolu
		//		iLevel - uroven nove vytvorene polozky protokol
		//		AProtocol - protokol, ve kterem je nova polozka umistena
		//		AParent - rodicovska polozka nove vytvorene polozky protokolu
		// Navratova hodnota:
		//		Novy objekt polozky protokolu
		protected virtual ProtocolItem CreateNewItem(string sText, int iLevel, Protocol AProtocol, ProtocolItem AParent)
		{
			return new ProtocolItem(sText, iLevel, AProtocol, AParent);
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
		protected virtual ProtocolItem CreateNewItem(ProtocolItem Source, Protocol AProtocol, ProtocolItem AParent)
		{
			// Copying goes through this virtual factory so that a subclass copies children as its
			// own item type.
			return new ProtocolItem(Source, AProtocol, AParent);
		}

		// Metoda pro nastaveni odpovidajiciho obrazku stromu protokolu v zavislosti na typu polozky protokolu.
		// Parametry:
		//	Node - uzel stromu protokolu
		protected virtual void SetTreeItemIcons(TreeNode Node)
		{
		}

		// Metoda pro nacteni odkazu na jednu podpolozku protokolu.
		// Parametrty:
		//	Index - index podpolozky protokolu
		// Navratova hodnota:
		//	Polozka protokolu jako objekt ProtocolItem
		public ProtocolItem Child(int Index)
		{
			return (ProtocolItem)_Children[Index];
		}

		// Metoda pro pridani nove polozky protokolu. Tato metoda je virtualni a muze byt tedy
		// predefinovana v potomcich.
		// Parametry:
		//	Text - textova hodnota nove polozky protokolu
		// Navratova hodnota:
		//	Reference na novou polozku protokolu
		public virtual ProtocolItem AddLine(string Text)
		{
			// A child is always one level deeper than its parent; ToStream uses the level as the
			// count of tab indents.
			ProtocolItem Item = CreateNewItem(Text, _Level + 1, _Protocol, this);
			_Children.Add(Item);
			return Item;
		}

		// Metoda pro prirazeni jiny objekt polozky protokolu.
		// Parametry:
		//	Source - zdrojova polozka protokolu
		public virtual void Assign(ProtocolItem Source)
		{
			_Text = Source.Text;
			_Level = Source.Level;
			WriteLines = Source.WriteLines;
			ToExport = Source.ToExport;

			// Vytvoreni podpolozek protokolu
			_Children.Clear();
			// Children are deep-copied recursively and reparented to this item and this item's
			// protocol.
			for (int I = 0; I < Source.Children.Count; I++)
				_Children.Add(CreateNewItem(Source.Child(I), _Protocol, this));
		}

		// Metoda pro prirazeni polozky jen podstromu protokolu. Z podstromu je pouzuto to, co je
		// v neim zobrazeno.
		// Parametry:
		//	Source - zdrojova polozka protokolu
		public virtual void AssignItems(ProtocolItem Source)
		{
			// Nacitaji se pouze ty polozky, ktere jsou slouceny a zobrazeny
			_Text = Source.Text;
			// Unlike Assign, only text and children are taken; Level, WriteLines and ToExport of
			// this item are kept.
			_Children.Clear();
			for (int I = 0; I < Source.Children.Count; I++)
				_Children.Add(CreateNewItem(Source.Child(I), _Protocol, this));
		}

		// Metoda pro tisk do textoveho streamu.
		// Parametry:
		//		Stream - textovy stream
		public void ToStream(TextWriter Stream)
		{
			// An item with ToExport false is skipped together with its entire subtree.
			if (ToExport)
			{
				// Example: an item at level 2 is prefixed with two tab characters.
				string sStr = new string('\t', _Level);

				// Je-li potreba, vytiskne se cara pred stejnou uzovni
				if (WriteLines)
					Stream.WriteLine(sStr + "------------------------------------------------------------");

				// Vytiskne se vlasta polozka
				Stream.WriteLine(sStr + _Text);

				// Vytisknou se podpolozky
				for (int I = 0; I < _Children.Count; I++)
					Child(I).ToStream(Stream);
			}
		}

		// Metoda pro nastaveni hodnoty WritesLines u vsech podpolozek.
		// Parametry:
		//	AWriteLines - hodnota pro nastaveni
		public void SetWriteLinesToChildren(bool AWriteLines)
		{
			// Only direct children are changed; deeper descendants keep their value.
			for (int I = 0; I < _Children.Count; I++)
				Child(I).WriteLines = AWriteLines;
		}

		// Metoda pro pridani uzlu reprezentujiciho podstrum protokolu zacinajici v teto polozce
		// protokolu do stromu protokolu.
		// Parametry:
		//	Nodes - podstrom, ve kterem se ma zadany uzel nachazet
		// Navratova hodnota:
		//	Uzel stromu reprezentujici dany podstrum protokolu
		public virtual TreeNode AddNode(TreeNodeCollection Nodes)
		{
			// A hidden item adds no node and returns null, and its children are not added either.
			if (ToExport)
			{
				// Pridani uzlu
				TreeNode Node = new TreeNode(_Text);
				// Icons are set before the node is attached, so subclasses can choose them from
				// the item's own state.
				SetTreeItemIcons(Node);
				Nodes.Add(Node);
						
				// Pridani podpolozek
				for (int I = 0; I < _Children.Count; I++)
					Child(I).AddNode(Node.Nodes);

				return Node;
			}
			return null;
		}

		// Text polozky protokolu
		public string Text
		{
			get { return _Text; }
			set { _Text = value; }
		}

		// Kolekce podpolozek polozky protokolu
		public ArrayList Children
		{
			get { return _Children; }
		}

		// Uroven polozky v protokolu
		public int Level
		{
			get { return _Level; }
		}

		// Reference na protokol, kteremu polozka pripada.
		public Protocol Protocol
		{
			get { return _Protocol; }
		}

		// Reference na nadrazenou polozku protokolu.
		public ProtocolItem Parent
		{
			get { return _Parent; }
		}
	}

	// Trida Protocol - nadtrida vytvareni a zpracovani protokolu
	public class Protocol
	{
		// Polozky, ktere jsou v protokolu ulozeny
		protected ProtocolItem _Lines;

		// Parametr MaxItemsCount udava maximalni pocet polozek protokolu.
		public int MaxItemsCount;

		// Konstruktor
		public Protocol(string Caption)
		{
			// CreateLines is virtual and is called from the base constructor, so overrides run
			// before the derived constructor body.
			_Lines = CreateLines(Caption);
			// A value of zero or less means the number of top-level items is unlimited.
			MaxItemsCount = -1;
		}

		// Metoda vytvareji novou polozku protokolu. Je volana v konstruktoru protokolu
		// pokud je nutne vytvaret jiny druh polozek protokolu, je nutne v potomkovi
		// predefinovat.
		// Parametry:
		//	ACaption - textove popisek protokolu
		// Navratova hodnota:
		//	Nova polozka protokolu
		protected virtual ProtocolItem CreateLines(string ACaption)
		{
			// The root has level 0 and no parent; top-level lines therefore get level 1.
			return new ProtocolItem(ACaption, 0, this, null);
		}

		// Pridani polozky protokolu
		// Parametry:
		//	Text - textova hodnota pridavane polozky
		// Navratova hodnota
		//	Nove pridana polozka
		public virtual ProtocolItem AddLine(string Text)
		{
			// Kontrola poctu polozek v protokolu
			if ((MaxItemsCount > 0) && (_Lines.Children.Count >= MaxItemsCount))
				throw new EProtocol("Příliš mnoho položek protokolu.", this);

			// Pridani polozky
			return _Lines.AddLine(Text);
		}

		// Metoda pro vyprazdneni protokolu.
		public virtual void Clear()
		{
			// Only the items are removed; the caption and MaxItemsCount stay.
			_Lines.Children.Clear();
		}

		// Metoda pro prirazeni noveho protokolu
		// Parametry:
		//	Source - zdrojovy protokol
		public virtual void Assign(Protocol Source)
		{
			MaxItemsCount = Source.MaxItemsCount;
			// The root item is copied in place, so the Lines reference held by callers stays
			// valid.
			_Lines.Assign(Source.Lines);
		}

		// Metoda pro prirazeni polozek jineho protokolu
		// Parametry:
		//	Source - zdrojovy protokol
		public virtual void AssignItems(Protocol Source)
		{
			// MaxItemsCount is not taken here, unlike Assign.
			_Lines.AssignItems(Source.Lines);
		}
	
		// Metoda pro vytisknuti protokolu na textovy stream
		// Parametry:
		//	Stream - textovy stream pro tisk proptokolu
		public void ToStream(TextWriter Stream)
		{
			// Tisk povotokolu
			_Lines.ToStream(Stream);

			// Tisk dolni linky protokolu
			if (_Lines.WriteLines)
				Stream.WriteLine("------------------------------------------------------------");
		}

		// Funkce vraci textovou reprezetaci celeho protokolu.
		// Navatova honota:
		//	Textova reprezentace celeho protokolu
		public override string ToString()
		{
			// Vytvoreni textoveho streamu
			StringWriter w = new StringWriter();

			// Tisk protokolu
			ToStream(w);
			return w.ToString();
		}

		// Nazev protokolu
		public string Caption
		{
			get { return _Lines.Text; }
			// The caption is stored as the text of the root item, so AssignItems also replaces it.
			set { _Lines.Text = value; }
		}

		// Polozky protokolu.
		public ProtocolItem Lines
		{
			get { return _Lines; }
		}
	}
}
