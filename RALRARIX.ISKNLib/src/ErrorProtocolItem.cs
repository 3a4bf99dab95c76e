using System.Windows.Forms;

namespace RALRARIX.ISKNLib
{
	/// <summary>
	/// polozka protokolu o chybe
	/// </summary>
	public class ErrorProtocolItem : ProtocolItem
	{
		/// <summary>
		/// priznak, ze jde o varovani
		/// </summary>
		public bool Warning;

		/// <summary>
		/// pozice v datovem souboru
		/// </summary>
		public long FilePos;

		/// <summary>
		/// cislo radku v datovem souboru
		/// </summary>
		public uint LineNum;

		/// <summary>
		/// konstruktor interni
		/// </summary>
		/// <param name="sText">titulek polozky</param>
		/// <param name="iLevel">hladina zanoreni</param>
		/// <param name="AProtocol">rodicovsky protokol</param>
		/// <param name="AParent">rodicovska polozka</param>
		internal ErrorProtocolItem(string sText, int iLevel, Protocol AProtocol, ProtocolItem AParent)
						: base(sText, iLevel, AProtocol, AParent)
		{
			// A new item is an error by default, and 0 for position and line is the starting value
			// before any file location is set.
			Warning = false;
			FilePos = 0;
			LineNum = 0;
		}

		/// <summary>
		/// konstruktor interni
		/// </summary>
		/// <param name="Source">zdrojova polozka</param>
		/// <param name="AProtocol">cilovy rodicovsky protokol</param>
		/// <param name="AParent">rodicovska polozka</param>
		internal ErrorProtocolItem(ErrorProtocolItem Source, Protocol AProtocol, ProtocolItem AParent)
						: base(Source, AProtocol, AParent)
		{
			// The copy keeps the warning flag and the file location of its source, so a copied
			// protocol still points at the same place in the data file.
			Warning = Source.Warning;
			FilePos = Source.FilePos;
			LineNum = Source.LineNum;
		}

		/// <summary>
		/// vytvoreni nove polozky
		/// </summary>
		/// <param name="sText">titulek polozky</param>
		/// <param name="iLevel">hladina zanoreni</param>
		/// <param name="AProtocol">rodicovsky protokol</param>
		/// <param name="AParent">rodicovska polozka</param>
		/// <returns>nova polozka</returns>
		protected override ProtocolItem CreateNewItem(string sText, int iLevel, Protocol AProtocol, ProtocolItem AParent)
		{
			return new ErrorProtocolItem(sText, iLevel, AProtocol, AParent);
		}

		/// <summary>
		/// vytvareni nove polozky
		/// </summary>
		/// <param name="Source">zdrojova polozka</param>
		/// <param name="AProtocol">cilovy rodicovsky protokol</param>
		/// <param name="AParent">rodicovska polozka</param>
		/// <returns>nova polozka</returns>
		protected override ProtocolItem CreateNewItem(ProtocolItem Source, Protocol AProtocol, ProtocolItem AParent)
		{
			// The source must be an error item; any other item type makes the cast throw an
			// invalid cast error.
			return new ErrorProtocolItem((ErrorProtocolItem)Source, AProtocol, AParent);
		}

		/// <summary>
		/// nastaveni ikony polozky
		/// </summary>
		/// <param name="Node">uzel, u ktereho se nastavuji ikony</param>
		protected override void SetTreeItemIcons(TreeNode Node)
		{
			// Only items directly under the root get an error or warning icon; the root and deeper
			// detail items keep their default icons.
			if ((_Parent != null) && (_Parent.Parent == null))
			{
				// The cast assumes the owning protocol is an error protocol; an item inside any
				// other protocol type throws here.
				ErrorProtocol AProtocol = (ErrorProtocol)_Protocol;
				Node.ImageIndex = Warning ? AProtocol.WarningImageIndex : AProtocol.ErrorImageIndex;
				Node.SelectedImageIndex = Warning ? AProtocol.WarningImageIndex : AProtocol.ErrorImageIndex;
			}
		}

		/// <summary>
		/// pristup k podrizene polozce
		/// </summary>
		/// <param name="Index">index podrizene polozky</param>
		/// <returns>podrizena polozka</returns>
		public ErrorProtocolItem ErrorChild(int Index)
		{
			// The index is not checked, so an out-of-range value throws from the child list, and a
			// non-error child makes the cast fail.
			return (ErrorProtocolItem)_Children[Index];
		}

		/// <summary>
		/// priradi informace ze zadane polozky
		/// </summary>
		/// <param name="Source">zdrojova polozka</param>
		public override void Assign(ProtocolItem Source)
		{
			// Only error items can be assigned; any other item type, or null, raises an
			// invalid-item error.
			ErrorProtocolItem VSource = Source as ErrorProtocolItem;
			if (VSource == null)
				throw (new EProtocol("Zadaná neplatná položka protokolu.", _Protocol));
			// Only the warning flag is copied here; file position and line number keep their
			// current values.
			Warning = VSource.Warning;
			base.Assign(Source);
		}
	}
}
