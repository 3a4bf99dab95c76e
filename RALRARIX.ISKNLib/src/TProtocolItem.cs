using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geometry;
using System.IO;
using System.Data.OleDb;
using System.Collections;


namespace RALRARIX.ISKNLib
{
	/// <summary>
	/// Položka protokolu, může obsahovat další - podřízené položky.
	/// </summary>
	/// <remarks>
	/// Dědění není vhodné z důvodu jiného uspořádání metod.
	/// </remarks>
	public class TProtocolItem
	{
		protected string _Text;                      
		protected ArrayList _Children;
		protected int _Level;
		/// <summary>
		/// Parametr, který určuje, zda chceme před položkou a za všemi následujícími řádky
		/// zapisovat čáru.
		/// </summary>
		/// <remarks>
		/// Nastavení tohoto parametru u hlavní položky protokolu nemá žádný účinek.
		/// </remarks>
		public bool WriteLines;
		/// <summary>
		/// Parametr definuje, zda chceme položku zapsat do externího souboru a zda se má
		/// zobrazit v seznamu položek protokolu.
		/// </summary>
		public bool ToExport;
		protected TProtocol _Protocol;
		protected TProtocolItem _Parent;

		/// <summary>
		/// Level 0 marks the root; AddLine gives each child its parent's level plus one, which
		/// ToStream uses as the tab count.
		/// </summary>
		internal TProtocolItem (string sText, int iLevel, TProtocol AProtocol, TProtocolItem AParent)
		{
			_Text = sText;
			_Children = new ArrayList();
			_Level = iLevel;
			_Protocol = AProtocol;
			_Parent = AParent;
			WriteLines = false;
			ToExport = true;
		}

		/// <summary>
		/// Children must exist before Assign runs, because Assign clears and refills them; Assign
		/// also sets text, level and flags.
		/// </summary>
		internal TProtocolItem (TProtocolItem Source, TProtocol AProtocol, TProtocolItem AParent)
		{
			_Children = new ArrayList();
			_Protocol = AProtocol;
			_Parent = AParent;
			Assign(Source);
		}

		/// <summary>
		/// Tato metoda je volána v metodě AddLine, kdy vytváří podřízený objekt, a slouží primárně
		/// pro eventuální vytvoření podtřídy objektu, jehož podobjekty jsou rovněž podtřídami.
		/// </summary>
		/// <param name="sText">Parametr pro objekt TProtocolItem.</param>
		/// <param name="iLevel">Parametr pro objekt TProtocolItem.</param>
		/// <param name="AProtocol">Parametr pro objekt TProtocolItem.</param>
		/// <param name="AParent">Parametr pro objekt TProtocolItem.</param>
		/// <returns>Nový objekt typu <see cref="TProtocolItem">TProtocolItem</see>.</returns>
		protected virtual TProtocolItem CreateNewItem (string sText, int iLevel, TProtocol AProtocol, TProtocolItem AParent)
		{
			return new TProtocolItem(sText, iLevel, AProtocol, AParent);
		}

		/// <summary>
		/// Tato metoda je volána v metodách Assign a AssignItems a slouží primárně
		/// pro eventuální vytvoření podtřídy objektu, jehož podobjekty jsou rovněž podtřídami.
		/// </summary>
		/// <param name="Source">Parametr pro objekt TProtocolItem - zdroj - jiný objekt typu TProtocolItem.</param>
		/// <param name="AProtocol">Parametr pro objekt TProtocolItem.</param>
		/// <param name="AParent">Parametr pro objekt TProtocolItem.</param>
		/// <returns>Nový objekt typu <see cref="TProtocolItem">TProtocolItem</see>.</returns>
		protected virtual TProtocolItem CreateNewItem (TProtocolItem Source, TProtocol AProtocol, TProtocolItem AParent)
		{
			return new TProtocolItem(Source, AProtocol, AParent);
		}

		/// <summary>
		/// Metoda je volána v metodě <see cref="AddNode">AddNode</see> a v případě potřeby je nutno ji přepsat u podtříd.
		/// Pro aktuální položku se mají nastavit ikony, které reprezentují novou položku v objektu <see cref="TreeNode">TreeNode</see>.
		/// </summary>
		/// <param name="Node">Odkaz na vytvářenou položku v objektu <see cref="TreeNode">TreeNode</see>.</param>
		protected virtual void SetTreeItemIcons (TreeNode Node)
		{
		}

		/// <summary>
		/// Podřízená položka.
		/// </summary>
		/// <param name="Index">Pořadové číslo podřízené položky.</param>
		/// <returns>Podřízená položka příslušná indexovému parametru.</returns>
		public TProtocolItem Child (int Index)
		{
			return (TProtocolItem) _Children[Index];
		}

		/// <summary>
		/// Přidá další řádek - podřízenou položku protokolu.
		/// </summary>
		/// <param name="Text">Nový řádek.</param>
		/// <returns>Přidaný řádek.</returns>
		public virtual TProtocolItem AddLine (string Text)
		{
			// Goes through the virtual factory so subclass trees keep their own item type at every
			// depth.
			TProtocolItem newLine = CreateNewItem(Text, _Level + 1, _Protocol, this);
			_Children.Add(newLine);
			return newLine;
		}

		/// <summary>
		/// Zkopíruje celý protokol - parametry objektu, podřízené položky, atd. Může způsobit
		/// vyvolání výjimečné situace, nemají-li třídy protokolu a jeho polželek stejný typ.
		/// </summary>
		/// <param name="Source">Zdrojový protokol.</param>
		public virtual void Assign (TProtocolItem Source)
		{
			_Text = Source.Text;
			_Level = Source.Level;
			WriteLines = Source.WriteLines;
			ToExport = Source.ToExport;
			_Children.Clear();
			for(int i = 0; i < Source.Children.Count; i++)
			{
				// Children are deep copies re-parented to this item and bound to this item's
				// protocol, not the source's.
				_Children.Add(CreateNewItem(Source.Child(i), _Protocol, this));
			}
		}

		/// <summary>
		/// Zkopíruje podřízené položky protokolu. Může způsobit 
		/// vyvolání výjimečné situace, nemají-li třídy protokolu a jeho polželek stejný typ.
		/// </summary>
		/// <param name="Source">Zdrojový protokol.</param>
		public virtual void AssignItems (TProtocolItem Source)
		{
			// Unlike Assign, level, WriteLines and ToExport keep their current values; only text
			// and children are replaced.
			_Text = Source.Text;
			_Children.Clear();
			for(int i = 0; i < Source.Children.Count; i++)
			{
				_Children.Add(CreateNewItem(Source.Child(i), _Protocol, this));
			}
		}

		/// <summary>
		/// Zapíše položku protokolu s odsazením do předaného objektu. Podřízené
		/// položky jsou exportovány - volána metoda ToStream.
		/// </summary>
		/// <param name="Stream">Textový objekt.</param>
		public void ToStream (TextWriter Stream)
		{
			// A non-exported item hides its whole subtree, children included, from both text
			// output and the tree view.
			if (ToExport)
			{
				// Level 2 gives two tabs, so nesting in the text output follows the tree depth.
				string ind = new string('\t', _Level);
				if(WriteLines)
				{
					Stream.WriteLine(ind + "------------------------------------------------------------");
				}
				Stream.WriteLine(ind + _Text);
				for (int i = 0; i < _Children.Count; i ++)
				{
					Child(i).ToStream(Stream);
				}
			}
		}

		/// <summary>
		/// Nastaví všem podřízeným položkám parametr WriteLines.
		/// </summary>
		public void SetWriteLinesToChildren (bool AWriteLines)
		{
			for (int i = 0; i < _Children.Count; i ++)
			{
				Child(i).WriteLines = AWriteLines;
			}
		}

		/// <summary>
		/// Zapíše položku protokolu do předaného seznamu položek - včetně jejích podřízených položek.
		/// </summary>
		/// <param name="Nodes">Seznam - objekt TreeView.</param>
		public virtual TreeNode AddNode (TreeNodeCollection Nodes)
		{
			if (ToExport)
			{
				TreeNode item = new TreeNode(_Text);
				SetTreeItemIcons(item);
				Nodes.Add(item);
				for (int i = 0; i < _Children.Count; i++)
				{
					Child(i).AddNode(item.Nodes);
				}
				return item;
			}
			// Null is returned when the item is hidden, and nothing is added to the collection.
			return null;
		}

		/// <summary>
		/// Text položky protokolu.
		/// </summary>
		public string Text
		{
			get
			{
				return _Text;
			}
			set
			{
				_Text = value;
			}
		}

		/// <summary>
		/// Všechny podřízené položky.
		/// </summary>
		public ArrayList Children
		{
			get
			{
				return _Children;
			}
		}

		/// <summary>
		/// Hloubková úroveň položky - kvalifikátor vnoření.
		/// </summary>
		public int Level
		{
			get
			{
				return _Level;
			}
		}

		/// <summary>
		/// Odkaz na protokol, ve kterém položka existuje.
		/// </summary>
		public TProtocol Protocol
		{
			get
			{
				return _Protocol;
			}
		}

		/// <summary>
		/// Položka je nadřízená a aktuální položka je jí přímo podřízena - je
		/// vlastníkem aktuální položky. Je-li <see langword="null"/>, pak se jedná
		/// o hlavičku.
		/// </summary>
		public TProtocolItem Parent
		{
            get
            {
                return _Parent;
            }
        }
	}
}
