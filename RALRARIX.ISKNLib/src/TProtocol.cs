using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geometry;
using System.IO;
using System.Data.OleDb;


namespace RALRARIX.ISKNLib
{
	/// <summary>
	/// Protokol o záznamu nebo o provedení operací.
	/// </summary>
	/// <remarks>
	/// Dědění není vhodné z důvodu jiného uspořádání metod.
	/// </remarks>
	public class TProtocol
	{
		/// <summary>
		/// Root item holding the caption; every line added to the protocol is one of its children,
		/// so limits and clearing work on that child list.
		/// </summary>
		protected TProtocolItem _Lines;
		/// <summary>
		/// Maximální počet řádek protokolu. Pokud je parametr větší než 0 a pokusí se o zápis
		/// vyšší počet řádek, pak je vyvolána výjimečná situace. Výchozí hodnota = -1.
		/// </summary>
		public int MaxItemsCount;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="Caption">Název protokolu (titulek).</param>
		public TProtocol (string Caption)
		{
			_Lines = CreateLines(Caption);
			MaxItemsCount = -1;
		}

		/// <summary>
		/// Vytvoří hlavní položku protokolu. Možnost přepsání je vhodná pro potomky objektu,
		/// které pracují s jinými objekty, než je <see cref="TProtocolItem">TProtocolItem</see>.
		/// </summary>
		/// <param name="ACaption">Název protokolu.</param>
		/// <returns>Hlavní položka protokolu.</returns>
		protected virtual TProtocolItem CreateLines (string ACaption)
		{
			return new TProtocolItem(ACaption, 0, this, null);
		}

		/// <summary>
		/// Přidá další řádek - podřízenou položku protokolu.
		/// </summary>
		/// <param name="Text">Nový řádek.</param>
		/// <returns>Přidaný řádek.</returns>
		public virtual TProtocolItem AddLine (string Text)
		{
			// The limit counts only top-level lines; nested children added through an item are not
			// counted. With MaxItemsCount 3 the fourth AddLine throws.
			if(MaxItemsCount > 0 && _Lines.Children.Count >= MaxItemsCount)
			{
				throw new EProtocol("Příliš mnoho položek protokolu.", this);
			}
			return _Lines.AddLine(Text);
		}

		/// <summary>
		/// Vymaže protokol - ponechá pouze hlavní položku protokolu - a titulek.
		/// </summary>
		public virtual void Clear ()
		{
			_Lines.Children.Clear();
		}

		/// <summary>
		/// Zkopíruje celý protokol - parametry objektu, podřízené položky, atd. Může způsobit
		/// vyvolání výjimečné situace, nemají-li třídy protokolu a jeho polželek stejný typ.
		/// </summary>
		/// <param name="Source">Zdrojový protokol.</param>
		public virtual void Assign (TProtocol Source)
		{
			MaxItemsCount = Source.MaxItemsCount;
			// Goes through the Lines property, so subclasses can check the source type before
			// anything is copied.
			_Lines.Assign(Source.Lines);
		}

		/// <summary>
		/// Zkopíruje podřízené položky protokolu. Může způsobit 
		/// vyvolání výjimečné situace, nemají-li třídy protokolu a jeho polželek stejný typ.
		/// </summary>
		/// <param name="Source">Zdrojový protokol.</param>
		public virtual void AssignItems (TProtocol Source)
		{
			_Lines.AssignItems( Source.Lines );
		}

		/// <summary>
		/// Zapíše protokol s odsazením do předaného objektu.
		/// </summary>
		/// <param name="Stream">Textový objekt.</param>
		public void ToStream (TextWriter Stream)
		{
			_Lines.ToStream(Stream);
			// The root item never writes a separator before itself, so the closing line is written
			// here when the root's WriteLines is set.
			if (_Lines.WriteLines)
			{
				Stream.WriteLine("------------------------------------------------------------");
			}
		}

		public override string ToString ()
		{
			StringWriter s = new StringWriter ();
			ToStream (s);
			return s.ToString ();
		}

		/// <summary>
		/// Název protokolu.
		/// </summary>
		/// <remarks>
		/// Vlastnost je ve skutečnosti záležitostí hlavní položky protokolu.
		/// </remarks>
		public string Caption
		{
			get
			{
				return _Lines.Text;
			}
			set
			{
				_Lines.Text = value;
			}
		}

		/// <summary>
		/// Hlavní položka protokolu.
		/// </summary>
		public TProtocolItem Lines
		{
			get
			{
				return _Lines;
			}
		}
	}
}
