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
	public class TResultProtocol : TProtocol
	{
		/// <summary>
		/// Počet položek, které byly v pořádku zpracovány.
		/// </summary>
		public int	SuccessCount;

		/// <summary>
		/// Počet položek, které nebyly zpracovány.
		/// </summary>
		public int	FailCount;

		/// <summary>
		/// Počet chybějících položek.
		/// </summary>
		public int	MissingCount;

		/// <summary>
		/// Počet provedených vložení.
		/// </summary>
		public int	InsertCount;

		/// <summary>
		/// Počet provedených aktualizací.
		/// </summary>
		public int	UpdateCount;

		/// <summary>
		/// Počet provedených vymazání.
		/// </summary>
		public int	DeleteCount;

		/// <summary>
		/// Počet duplikátů.
		/// </summary>
		public int	DuplicateCount;

		/// <summary>
		/// Nastavený index ikony pro správně zpracovanou položku.
		/// </summary>
		public int		SuccessImageIndex;

		/// <summary>
		/// Nastavený index ikony pro nezpracovanou položku.
		/// </summary>
		public int		FailImageIndex;

		/// <summary>
		/// Nastavený index ikony pro zpracovanou položku s chybami.
		/// </summary>
		public int		WithErrorsImageIndex;

		/// <summary>
		/// Nastavený index ikony pro nezpracovanou položku, ke které nejsou přiřazena data
		/// (soubor byl prázdný).
		/// </summary>
		public int		NoDataImageIndex;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="ACaption">Název protokolu.</param>
		public TResultProtocol (string ACaption) : base(ACaption)
		{
			// Counters start at zero and icon indices at -1, meaning no icon until set.
			SuccessCount = FailCount = MissingCount = 0;
			InsertCount = UpdateCount = DeleteCount = DuplicateCount = 0;
			SuccessImageIndex = FailImageIndex = WithErrorsImageIndex = NoDataImageIndex = -1;
		}

		protected override TProtocolItem CreateLines (string ACaption)
		{
			return new TResultProtocolItem(ACaption, 0, this, null);
		}

        public override void Clear()
		{
			// Icon indices survive Clear; only the counters are reset.
			SuccessCount = FailCount = MissingCount = 0;
			InsertCount = UpdateCount = DeleteCount = DuplicateCount = 0;
			base.Clear ();
		}

        public override void Assign(TProtocol Source)
        {
            TResultProtocol dataSource = Source as TResultProtocol;
            if (dataSource == null)
            {
                throw new EProtocol("Zadaný neplatný protokol.", this);
            }

            SuccessCount = dataSource.SuccessCount;
            FailCount = dataSource.FailCount;
            MissingCount = dataSource.MissingCount;
            InsertCount = dataSource.InsertCount;
            UpdateCount = dataSource.UpdateCount;
            DeleteCount = dataSource.DeleteCount;
            DuplicateCount = dataSource.DuplicateCount;
            SuccessImageIndex = dataSource.SuccessImageIndex;
            FailImageIndex = dataSource.FailImageIndex;
            WithErrorsImageIndex = dataSource.WithErrorsImageIndex;
            NoDataImageIndex = dataSource.NoDataImageIndex;
            base.Assign(Source);
        }

        public override void AssignItems(TProtocol Source)
        {
            TResultProtocol dataSource = Source as TResultProtocol;
            if (dataSource == null)
            {
                throw new EProtocol("Zadaný neplatný protokol.", this);
            }
            SuccessCount = dataSource.SuccessCount;
            FailCount = dataSource.FailCount;
            MissingCount = dataSource.MissingCount;
            InsertCount = dataSource.InsertCount;
            UpdateCount = dataSource.UpdateCount;
            DeleteCount = dataSource.DeleteCount;
            DuplicateCount = dataSource.DuplicateCount;
            base.AssignItems(Source);
        }
	}


	/// <summary>
	/// Metody a vlastnosti jsou dedukovány z <see cref="TProtocolItem">TProtocolItem</see>. Doporučuje se kvůli přehlednosti
	/// manipulovat s položkou pouze pomocí tohoto objektu.
	/// </summary>
	/// <seealso cref="TProtocolItem">TProtocolItem</seealso>
	public class TResultProtocolItem : TProtocolItem
	{
		/// <summary>
		/// Počet položek, které byly v pořádku zpracovány.
		/// </summary>
		public int	SuccessCount;

		/// <summary>
		/// Počet položek, které nebyly zpracovány.
		/// </summary>
		public int	FailCount;

		/// <summary>
		/// Počet chybějících položek.
		/// </summary>
		public int	MissingCount;

		/// <summary>
		/// Počet provedených vložení.
		/// </summary>
		public int	InsertCount;

		/// <summary>
		/// Počet provedených aktualizací.
		/// </summary>
		public int	UpdateCount;

		/// <summary>
		/// Počet provedených vymazání.
		/// </summary>
		public int	DeleteCount;

		/// <summary>
		/// Počet duplikátů.
		/// </summary>
		public int	DuplicateCount;

		/// <summary>
		/// Počet přeskočených záznamů.
		/// </summary>
		public int	SkippedCount;

		/// <summary>
		/// SkippedCount exists only on items; the protocol itself has no such total.
		/// </summary>
		internal TResultProtocolItem(string sText, int iLevel, TProtocol AProtocol, TProtocolItem AParent) :
			base(sText, iLevel, AProtocol, AParent)
		{
			SuccessCount = FailCount = MissingCount = 0;
			InsertCount = UpdateCount = DeleteCount = SkippedCount = DuplicateCount = 0;
		}

		internal TResultProtocolItem(TResultProtocolItem Source, TProtocol AProtocol, TProtocolItem AParent) :
			base(Source, AProtocol, AParent)
		{
			// The base constructor's Assign already copies these through the override; repeating
			// them leaves the values unchanged.
			SuccessCount = Source.SuccessCount;
			FailCount = Source.FailCount;
			MissingCount = Source.MissingCount;
			InsertCount = Source.InsertCount;
			UpdateCount = Source.UpdateCount;
			DeleteCount = Source.DeleteCount;
			SkippedCount = Source.SkippedCount;
			DuplicateCount = Source.DuplicateCount;
        }

		protected override TProtocolItem CreateNewItem (string sText, int iLevel, TProtocol AProtocol, TProtocolItem AParent)
		{
			return new TResultProtocolItem(sText, iLevel, AProtocol, AParent);
		}
		
		protected override TProtocolItem CreateNewItem (TProtocolItem Source, TProtocol AProtocol, TProtocolItem AParent)
		{
			return new TResultProtocolItem((TResultProtocolItem)Source, AProtocol, AParent);
        }

		/// <summary>
		/// Pro aktuální položku se mají nastavit ikony, které reprezentují novou položku v objektu <see cref="TreeNode">TreeNode</see>.
		/// </summary>
		/// <param name="Node">Odkaz na vytvářenou položku v objektu <see cref="TreeNode">TreeNode</see>.</param>
		protected override void SetTreeItemIcons (TreeNode Node)
		{
			if(_Parent != null && _Parent.Parent == null)
			{
				TResultProtocol AProtocol = (TResultProtocol)_Protocol;
				// The order matters: no counts shows the no-data icon, no failures or missing
				// shows success, no successes shows fail, and anything mixed shows with-errors.
				// For example 5 successes and 1 missing gives with-errors.
				if(FailCount + SuccessCount + MissingCount == 0)  
				{
					Node.ImageIndex = Node.SelectedImageIndex = AProtocol.NoDataImageIndex;
				}
				else if(FailCount + MissingCount == 0)
				{
					Node.ImageIndex = Node.SelectedImageIndex = AProtocol.SuccessImageIndex;
				}
				else if(SuccessCount == 0)
				{
					Node.ImageIndex = Node.SelectedImageIndex = AProtocol.FailImageIndex;
				}
				else
				{
					Node.ImageIndex = Node.SelectedImageIndex = AProtocol.WithErrorsImageIndex;
				}
			}
		}

		/// <summary>
		/// Podřízená položka.
		/// </summary>
		/// <param name="Index">Pořadové číslo podřízené položky.</param>
		/// <returns>Podřízená položka příslušná indexovému parametru.</returns>
		public TResultProtocolItem ResultChild (int Index)
		{
			return (TResultProtocolItem) _Children[Index];
		}

		public override void Assign (TProtocolItem Source)
		{
			TResultProtocolItem ValueSource = Source as TResultProtocolItem;
			if(ValueSource == null)
			{
				throw new EProtocol("Zadaná neplatná položka protokolu.", _Protocol);
			}
			// Counters are copied before base.Assign, which rebuilds the children from the source.
			SuccessCount = ValueSource.SuccessCount;
			FailCount = ValueSource.FailCount;
			MissingCount = ValueSource.MissingCount;
			InsertCount = ValueSource.InsertCount;
			UpdateCount = ValueSource.UpdateCount;
			DeleteCount = ValueSource.DeleteCount;
			SkippedCount = ValueSource.SkippedCount;
			DuplicateCount = ValueSource.DuplicateCount;
			base.Assign(Source);
		}
	}
}
