using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geometry;
using System.Data.OleDb;


namespace RALRARIX.ISKNLib
{
	/// <summary>
	/// Metody a vlastnosti jsou dedukovány z <see cref="TProtocol">TProtocol</see>. Doporučuje se kvůli přehlednosti
	/// manipulovat s protokolem případně jeho položkami pouze pomocí tohoto objektu.
	/// </summary>
	/// <seealso cref="TProtocol">TProtocol</seealso>
	public class TErrorProtocol : TProtocol
	{
		/// <summary>
		/// Počet chyb.
		/// </summary>
		public int		ErrorsCount;
		/// <summary>
		/// Počet upozornění.
		/// </summary>
		public int		WarningsCount;
		/// <summary>
		/// Index ikony, která znázorňuje chybu.
		/// </summary>
		public int		ErrorImageIndex;
		/// <summary>
		/// Index ikony, která znázorňuje varování.
		/// </summary>
		public int		WarningImageIndex;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="ACaption">Název protokolu.</param>
		public TErrorProtocol (string ACaption) : base(ACaption)
		{
			// -1 means no icon is set until the caller assigns image indices.
			ErrorsCount = WarningsCount = 0;
			ErrorImageIndex = WarningImageIndex = -1;
		}

		/// <summary>
		/// Odmaže záznam z protokolu včetně všech podřízených položek. Vlastní protokol pak obsahuje
		/// pouze titulek.
		/// </summary>
		public override void Clear ()
		{
			ErrorsCount = WarningsCount = 0;
			base.Clear();
		}

		protected override TProtocolItem CreateLines (string ACaption)
		{
			return new TErrorProtocolItem(ACaption, 0, this, null);
		}

		public override TProtocolItem AddLine (string Text)
		{
			// This check uses > rather than >=, so one more line gets past it than the limit
			// allows; the base check with >= then throws on that line anyway.
			if(MaxItemsCount > 0 && _Lines.Children.Count > MaxItemsCount)
			{
				throw new EProtocol("Příliš mnoho chyb.", this);
			}
			return base.AddLine(Text);
		}

		/// <summary>
		/// Zkopíruje všechno ze zadaného protokolu. Před zpracováním se kontroluje, zda objekt předaný v parametru 
		/// je objekt typu <see cref="TErrorProtocol">TErrorProtocol</see>. Kopie nastavení je ve své podstatě již v
		/// metodě předka, je však nutno zjistit <i>ikony pro chyby a upozornění</i>, které předek nemůže znát.
		/// </summary>
		/// <param name="Source">Objekt, jehož obsah chceme zkopírovat.</param>
		/// <seealso cref="TProtocol.Assign(TProtocol Source)">TProtocol</seealso>
		public override void Assign(TProtocol Source)
		{
			TErrorProtocol objSource = Source as TErrorProtocol;
			if(objSource == null)
			{
				throw new EProtocol("Zadaný neplatný protokol.", this);
			}

			// Counters and icon indices are copied before the base call, so a rejected source
			// leaves this protocol unchanged.
			ErrorsCount = objSource.ErrorsCount;
			WarningsCount = objSource.WarningsCount;
			ErrorImageIndex = objSource.ErrorImageIndex;
			WarningImageIndex = objSource.WarningImageIndex;
			base.Assign (Source);
		}
		
		/// <summary>
		/// Zkopíruje obsah zadaného protokolu. Před zpracování se kontroluje, zda objekt předaný v parametru 
		/// je objekt typu <see cref="TErrorProtocol">TErrorProtocol</see>.
		/// </summary>
		/// <param name="Source">Objekt, jehož obsah chceme zkopírovat.</param>
		/// <seealso cref="TProtocol.AssignItems(TProtocol Source)">TProtocol</seealso>
		public override void AssignItems (TProtocol Source)
		{
			TErrorProtocol objSource = Source as TErrorProtocol;
			if( objSource == null)
			{
				throw new EProtocol("Zadaný neplatný protokol.", this);
			}
			// Icon indices stay as they are here; only counters and items follow the source.
			ErrorsCount = objSource.ErrorsCount;
			WarningsCount = objSource.WarningsCount;
			base.AssignItems (Source);
		}
	}


	/// <summary>
	/// Metody a vlastnosti jsou dedukovány z <see cref="TProtocolItem">TProtocolItem</see>. Doporučuje se kvůli přehlednosti
	/// manipulovat s položkou pouze pomocí tohoto objektu.
	/// </summary>
	/// <seealso cref="TProtocolItem">TProtocolItem</seealso>
	public class TErrorProtocolItem : TProtocolItem
	{
		/// <summary>
		/// Parametr rozlišující, zda daná položka je chybová nebo upozorňující protokolu.
		/// </summary>
		public bool Warning;
		/// <summary>
		/// Pozice ve zdrojovém souboru.
		/// </summary>
		public long   FilePos;
		/// <summary>
		/// Číslo řádku ve zdrojovém souboru.
		/// </summary>
		public uint LineNum;

		internal TErrorProtocolItem(string sText, int iLevel, TProtocol AProtocol, TProtocolItem AParent) :
			base(sText, iLevel, AProtocol, AParent)
		{
			Warning = false;
			FilePos = 0;
			LineNum = 0;
		}

		/// <summary>
		/// The base constructor runs Assign first, which through the override already copies
		/// Warning; FilePos and LineNum are copied only here.
		/// </summary>
		internal TErrorProtocolItem(TErrorProtocolItem Source, TProtocol AProtocol, TProtocolItem AParent) :
			base(Source, AProtocol, AParent)
		{
			Warning = Source.Warning;
			FilePos = Source.FilePos;
			LineNum = Source.LineNum;
		}

		protected override TProtocolItem CreateNewItem (string sText, int iLevel, TProtocol AProtocol, TProtocolItem AParent)
		{
			return new TErrorProtocolItem(sText, iLevel, AProtocol, AParent);
		}
		
		protected override TProtocolItem CreateNewItem (TProtocolItem Source, TProtocol AProtocol, TProtocolItem AParent)
		{
			// The cast throws InvalidCastException if an error tree holds an item of another type.
			return new TErrorProtocolItem((TErrorProtocolItem)Source, AProtocol, AParent);
		}

		/// <summary>
		/// Pro aktuální položku se mají nastavit ikony, které reprezentují novou položku v objektu <see cref="TreeNode">TreeNode</see>.
		/// </summary>
		/// <param name="Node">Odkaz na vytvářenou položku v objektu <see cref="TreeNode">TreeNode</see>.</param>
		protected override void SetTreeItemIcons (TreeNode Node)
		{
			// Icons go only on direct children of the root; deeper detail lines keep the default
			// image.
			if (_Parent != null && _Parent.Parent == null)
			{
				TErrorProtocol AProtocol = (TErrorProtocol)_Protocol;
				Node.ImageIndex = (Warning ? AProtocol.WarningImageIndex : AProtocol.ErrorImageIndex);
				Node.SelectedImageIndex = (Warning ? AProtocol.WarningImageIndex : AProtocol.ErrorImageIndex);
			}
		}

		/// <summary>
		/// Podřízená položka.
		/// </summary>
		/// <param name="Index">Pořadové číslo podřízené položky.</param>
		/// <returns>Podřízená položka příslušná indexovému parametru.</returns>
		public TErrorProtocolItem ErrorChild (int Index)
		{
			return (TErrorProtocolItem) _Children[Index];
		}

		public override void Assign (TProtocolItem Source)
		{
			TErrorProtocolItem ValueSource = Source as TErrorProtocolItem;
			if(ValueSource == null)
			{
				throw new EProtocol("Zadaná neplatná položka protokolu.", _Protocol);
			}
			Warning = ValueSource.Warning;
			// FilePos and LineNum are not copied here; they come only from the copy constructor.
			base.Assign(Source);
		}
	}
}
