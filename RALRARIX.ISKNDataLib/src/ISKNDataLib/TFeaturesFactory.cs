using System;
using System.Collections;
using ESRI.ArcGIS.Geodatabase;

using RALRARIX.ISKNLib;
using RALRARIX.ISKNLib.Geodatabase;

namespace RALRARIX.ISKNDataLib
{
    /// <summary>
    /// TFeaturesFactory vytvori ze vstupnich dat v ISKN databazi vystupni entity.
    /// </summary>
    
    public class TFeaturesFactory : IDisposable
    {
        /// <summary>
        /// Kolekce jednotlivych faktories pro vytvoreni prvku.
        /// </summary>
        
        protected ArrayList _Factories;
        
        /// <summary>
        /// Kolekce factories, ktere se budou pouzivat pri procesu vytvareni.
        /// </summary>
        
        protected ArrayList _WorkingFactories;

        /// <summary>
        /// Index prave se vytvarejici factory.
        /// </summary>
        
        protected int _CurrentFactory;

        /// <summary>
        /// Tabulka pozemku.
        /// </summary>
        
        protected BaseTable _PAR;
        
        /// <summary>
        /// Tabulka budov.
        /// </summary>
        
        protected BaseTable _BUD;
        
        /// <summary>
        /// Tabulka geodetickych pozemku.
        /// </summary>
        
        protected BaseTable _PARG;
        
        /// <summary>
        /// Tabulka geodetickych budov.
        /// </summary>
        
        protected BaseTable _BUDG;
        
        /// <summary>
        /// Tabulka souradnic bodu vuci definicnim cislum a bodum vektorovych linii.
        /// </summary>
        
        protected PointTable _SOBR;
        
        /// <summary>
        /// Tabulka souradnic prelomovych bodu HP.
        /// </summary>
        
        protected PointTable _SBP;
        
        /// <summary>
        /// Tabulka souradnic bodu obrazce parcel.
        /// </summary>
        
        protected PointTable _SBM;
        
        /// <summary>
        /// Tabulka souradnic bodu obrazce budov OBBP.
        /// </summary>
        
        protected PointTable _OBBP;
        
        /// <summary>
        /// Tabulka souradnic bodu obrazce budov OBPEJ.
        /// </summary>
        
        protected PointTable _OBPEJ;
        
        /// <summary>
        /// Tabulka souradnic polohopisnych bodu SPOL.
        /// </summary>
        
        protected PointTable _SPOL;
        
        /// <summary>
        /// Tabulka souradnic polohopisnych bodu SPOM.
        /// </summary>
        
        protected PointTable _SPOM;
        
        /// <summary>
        /// Tabulka souradnic bodu obrazce budov OBDEBO.
        /// </summary>
        
        protected PointTable _OBDEBO;
        
        /// <summary>
        /// Tabulka souradnic prelomovych bodu HP geodetickych parcel.
        /// </summary>
        
        protected PointTable _SBPG;
        
        /// <summary>
        /// Tabulka souradnic bodu obrazce geodetickych parcel.
        /// </summary>
        
        protected PointTable _SBMG;
        
        /// <summary>
        /// Tabulka souradnic bodu obrazce geodetickych budov OBPEJ.
        /// </summary>
        
        protected PointTable _OBPEJG;
        
        /// <summary>
        /// Tabulka souradnic bodu obrazce geodetickych budov OBDEBO.
        /// </summary>
        
        protected PointTable _OBDEBOG;
        
        /// <summary>
        /// Tabulka usecek prelomovych bodu.
        /// </summary>
        
        protected PointLineTable _HP;
        
        /// <summary>
        /// Tabulka hranic parcel HM.
        /// </summary>
        
        protected PointLineTable _OP;
        
        /// <summary>
        /// Tabulka obrysu budov OB.
        /// </summary>
        
        protected PointLineTable _OB;
        
        /// <summary>
        /// Tabulka dalsich prvku polohopisu DPM.
        /// </summary>
        
        protected PointLineTable _DPM;
        
        /// <summary>
        /// Tabulka bodu prebytecne podrobnosti HBPEJ.
        /// </summary>
        
        protected PointLineTable _HBPEJ;
        
        /// <summary>
        /// Tabulka zachytu z podkladoveho mapoveho dila ZVB.
        /// </summary>
        
        protected PointLineTable _ZVB;
        
        /// <summary>
        /// Tabulka polohopisnych linii POM.
        /// </summary>
        
        protected PointLineTable _POM;
        
        /// <summary>
        /// Tabulka geodetickych usecek prelomovych bodu HPG.
        /// </summary>
        
        protected PointLineTable _HPG;
        
        /// <summary>
        /// Tabulka geodetickych hranic parcel OPG.
        /// </summary>
        
        protected PointLineTable _OPG;
        
        /// <summary>
        /// Tabulka geodetickych obrysu budov OBG.
        /// </summary>
        
        protected PointLineTable _OBG;
        
        /// <summary>
        /// Tabulka geodetickych dalsich prvku polohopisu DPMG.
        /// </summary>
        
        protected PointLineTable _DPMG;
        
        /// <summary>
        /// Tabulka geodetickych bodu prebytecne podrobnosti HBPEJG.
        /// </summary>
        
        protected PointLineTable _HBPEJG;
        
        /// <summary>
        /// Tabulka geodetickych zachytu z podkladoveho mapoveho dila ZVBG.
        /// </summary>
        
        protected PointLineTable _ZVBG;
        
        /// <summary>
        /// Tabulka bodovych prvku hranic parcel.
        /// </summary>
        
        protected FeatureTable _F_OP_P;
        
        /// <summary>
        /// Tabulka bodovych prvku obrysu budov.
        /// </summary>
        
        protected FeatureTable _F_OB_P;
        
        /// <summary>
        /// Tabulka dalsich polohopisnych prvku.
        /// </summary>
        
        protected FeatureTable _F_DPM_P;
        
        /// <summary>
        /// Tabulka bodovych prvku obrazce budov OBBP.
        /// </summary>
        
        protected FeatureTable _F_OBBP;
        
        /// <summary>
        /// Tabulka bodovych prvku obrazce budov OBPEJ.
        /// </summary>
        
        protected FeatureTable _F_OBPEJ;
        
        /// <summary>
        /// Tabulka bodovych prvku charakteru sitaveho pokryti SPOL.
        /// </summary>
        
        protected FeatureTable _F_SPOL;

        /// <summary>
        /// Tabulka bodovych prvku obrazce budov OBDEBO.
        /// </summary>
        
        protected FeatureTable _F_OBDEBO;
        
        /// <summary>
        /// Tabulka bodovych prvku geodetickych hranic parcel.
        /// </summary>
        
        protected FeatureTable _F_OPG_P;
        
        /// <summary>
        /// Tabulka bodovych prvku geodetickych obrysu budov.
        /// </summary>
        
        protected FeatureTable _F_OBG_P;
        
        /// <summary>
        /// Tabulka bodovych prvku geodetickych obrazce budov OBPEJ.
        /// </summary>
        
        protected FeatureTable _F_OBPEJG;
        
        /// <summary>
        /// Tabulka bodovych prvku geodetickych obrazce budov OBDEBO.
        /// </summary>
        
        protected FeatureTable _F_OBDEBOG;
        
        /// <summary>
        /// Tabulka bodovych prvku geodetickych dalsich prvku polohopisu.
        /// </summary>
        
        protected FeatureTable _F_DPMG_P;

        /// <summary>
        /// Tabulka liniovych prvku usecek prelomovych bodu.
        /// </summary>
        
        protected FeatureTable _F_HP;
        
        /// <summary>
        /// Tabulka liniovych prvku hranic parcel.
        /// </summary>
        
        protected FeatureTable _F_OP_L;
        
        /// <summary>
        /// Tabulka linoveych prvku obrysu budov.
        /// </summary>
        
        protected FeatureTable _F_OB_L;
        
        /// <summary>
        /// Tabulka dalsich liniovych prvku polohopisu.
        /// </summary>
        
        protected FeatureTable _F_DPM_L;
        
        /// <summary>
        /// Tabulka liniovych prvku bodu prebytecne podrobnosti.
        /// </summary>
        
        protected FeatureTable _F_HBPEJ;
        
        /// <summary>
        /// Tabulka liniovych prvku zachytu navazujiciho mapoveho dila.
        /// </summary>
        
        protected FeatureTable _F_ZVB;
        
        /// <summary>
        /// Tabulka liniovych prvku polohopisnych linii.
        /// </summary>
        
        protected FeatureTable _F_POM;

        /// <summary>
        /// Tabulka liniovych prvku geodetickych usecek prelomovych bodu.
        /// </summary>
        
        protected FeatureTable _F_HPG;
        
        /// <summary>
        /// Tabulka liniovych prvku geodetickych hranic parcel.
        /// </summary>
        
        protected FeatureTable _F_OPG_L;
        
        /// <summary>
        /// Tabulka liniovych prvku geodetickych obrysu budov.
        /// </summary>
        
        protected FeatureTable _F_OBG_L;
        
        /// <summary>
        /// Tabulka liniovych prvku dalsich prvku polohopisu.
        /// </summary>
        
        protected FeatureTable _F_DPMG_L;
        
        /// <summary>
        /// Tabulka liniovych prvku geodetickych bodu prebytecne podrobnosti.
        /// </summary>
        
        protected FeatureTable _F_HBPEJG;
        
        /// <summary>
        /// Tabulka liniovych prvku geodetickych zachytu.
        /// </summary>
        
        protected FeatureTable _F_ZVBG;

        /// <summary>
        /// Tabulka polygonovych prvku OP.
        /// </summary>
        
        protected FeatureTable _F_OP_POLY;
        
        /// <summary>
        /// Tabulka polygonovych prvku obrysu budov.
        /// </summary>
        
        protected FeatureTable _F_OB_POLY;
        
        /// <summary>
        /// Tabulka polygonovych prvku geodetickych hranic parcel.
        /// </summary>
        
        protected FeatureTable _F_OPG_POLY;
        
        /// <summary>
        /// Tabulka polygonovych prvku geodetickych obrysu budov.
        /// </summary>
        
        protected FeatureTable _F_OBG_POLY;

        /// <summary>
        /// Relace mezi tabulkami HP a F_HP.
        /// </summary>
        
        protected TableRelationship _R_HP_F;
        
        /// <summary>
        /// Relace mezi tabulkami OB a F_OB_L.
        /// </summary>
        
        protected TableRelationship _R_OB_LF;
        
        /// <summary>
        /// Relace mezi tabulkami HPG a F_HPG.
        /// </summary>
        
        protected TableRelationship _R_HPG_F;
        
        /// <summary>
        /// Relace mezi tabulkami OBG a F_OBG_L.
        /// </summary>
        
        protected TableRelationship _R_OBG_LF;

        /// <summary>
        /// Relace mezi tabulkami BUD a OB na atributu BUD_ID.
        /// </summary>
        
        protected TableRelationship _R_BUD_OB;

        /// <summary>
        /// Relace mezi tabulkami PAR a HP na atributech PAR_ID_1 a PAR_ID_2.
        /// </summary>
        
        protected TableRelationship _R_PAR_HP;

        /// <summary>
        /// Relace mezi tabulkami BUDG a OBG na atributu BUD_ID.
        /// </summary>
        
        protected TableRelationship _R_BUDG_OBG;

        /// <summary>
        /// Relace mezi tabulkami PARG a HPG na atributech PAR_ID_1 a PAR_ID_2.
        /// </summary>
        
        protected TableRelationship _R_PARG_HPG;

        /// <summary>
        /// Odkaz na prepocetni metodu vnejsiho tvurce prvku.
        /// </summary>
        
        protected TCallback _OuterCallback;
        
        /// <summary>
        /// Odkaz na prepocetni metodu prvku v tride.
        /// </summary>
        
        protected TFeatureFactory.TCallback _InnerCallback;

        /// <summary>
        /// Reteze pro zobrazeni prubehu vytvareni prvku.
        /// </summary>
        
        public static String CreatingWorkingPGDBString = "Vytvářím pracovní databázi...";

        public static String CopyingTablesString       = "Kopíruji tabulky do pracovní databáze...";
        
        #region OnError event

        /// <summary>
        /// Udalost vyvolana v pripade chyby pri behu.
        /// </summary>
        
        public event EventHandler OnError;

        /// <summary>
        /// Metoda vyvolana po vyvolani chyby pri behu.
        /// </summary>

        protected void raise_OnError( object value0, System.EventArgs value1 )
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot leave a null to be invoked.
            System.EventHandler e = this.OnError;
            if( e != null )
            {
                e( value0, value1 );
            }
        }

        #endregion

        #region OnQuery event

        /// <summary>
        /// Udalost vyvolana v pripade ukazatele prubehu vytvareni prvku.
        /// </summary>

        public event TFeatureFactory.TOnQueryHandler OnQuery;

        /// <summary>
        /// Metoda vyvolana v pripade ukazatele prubehu vytvareni prvku.
        /// </summary>

        protected void raise_OnQuery( object value0, string value1 )
        {
            TFeatureFactory.TOnQueryHandler e = this.OnQuery;
            if( e != null )
            {
                e( value0, value1 );
            }
        }

        #endregion

        #region OnFeaturesCreate event

        /// <summary>
        /// Udalost vyvolana v pripade dokonceni vytvareni prvku.
        /// </summary>
        
        public event EventHandler OnFeaturesCreate;
        
        /// <summary>
        /// Metoda vyvolana v pripade dokonceni vytvareni prvku.
        /// </summary>

        protected void raise_OnFeaturesCreate( object value0, System.EventArgs value1 )
        {
            EventHandler e = OnFeaturesCreate;

            if( e != null )
            {
                e( value0, value1 );
            }
        }

        #endregion

        /// <summary>
        /// Defaultni konstruktor.
        /// </summary>
        
        public TFeaturesFactory()
        {
            _Factories      = new ArrayList();
            _OuterCallback  = null;
            _InnerCallback  = null;
            
            // Polygons close by default. Execute passes this value on to each polygon factory.
            AutoClosePolygons = true;
            CreateFactories();

            // Kopie kolekce s factories.
            
            _WorkingFactories = ( ArrayList ) _Factories.Clone();
        }

        /// <summary>
        /// Vyvola udalost OnError s timto objektem jako odesilatelem.
        /// </summary>

        protected void DoOnError( System.EventArgs e )
        {
            EventHandler Handler = OnError;

            if( Handler != null )
            {
                Handler( this, e );
            }
        }

        /// <summary>
        /// Vyvola udalost OnQuery s timto objektem jako odesilatelem.
        /// </summary>

        protected void DoOnQuery( string Text )
        {
            TFeatureFactory.TOnQueryHandler Handler = OnQuery;

            if( Handler != null )
            {
                Handler( this, Text );
            }
        }

        /// <summary>
        /// Vyvola udalost OnFeaturesCreate s timto objektem jako odesilatelem.
        /// </summary>

        protected void DoOnFeaturesCreate( System.EventArgs e )
        {
            EventHandler Handler = OnFeaturesCreate;

            if( Handler != null )
            {
                Handler( this, e );
            }
        }

        /// <summary>
        /// Preposle chybu z factory dale jako udalost OnError.
        /// </summary>

        protected void Factory_OnError( object sender, System.EventArgs e )
        {
            EventHandler Handler = OnError;

            if( Handler != null )
            {
                Handler( this, e );
            }
        }

        /// <summary>
        /// Preposle informaci o prubehu z factory dale jako udalost OnQuery.
        /// </summary>

        protected void Factory_OnQuery( object sender, string Text )
        {
            TFeatureFactory.TOnQueryHandler Handler = OnQuery;

            if( Handler != null )
            {
                Handler( this, Text );
            }
        }

        /// <summary>
        /// Preposle dokonceni vytvareni prvku z factory dale jako udalost OnFeaturesCreate.
        /// </summary>

        protected void Factory_OnFeaturesCreate( object sender, System.EventArgs e )
        {
            EventHandler Handler = OnFeaturesCreate;

            if( Handler != null )
            {
                Handler( this, e );
            }
        }

        /// <summary>
        /// Vytvori vsechny potrebne factories pro vytvareni prvku.
        /// </summary>
        
        protected void CreateFactories()
        {
            // Zakladni tabulky.
            
            CreateBaseTables();
            
            // Zdrojove tabulky. Vytvoreni vsech potrebnych Vertexu.
            
            CreateSourceTables();
            
            // Prvkove tabulky.
            
            CreateFeatureTables();
            
            // Vztahy mezi tabulkami.
            
            CreateRelationships();
            
            // Nejdrive vycistim kolekci
            
            _Factories.Clear();

            // A pridam potrebne factories.

            CreatePointFactories();
            CreateLineFactories();
            CreatePolygonFactories();
        }

        /// <summary>
        /// Vytvori zakladni tabulky.
        /// </summary>
        
        protected void CreateBaseTables()
        {
            _PAR = new BaseTable( "PAR", "ID" );
            _BUD = new BaseTable( "BUD", "ID" );
        }

        /// <summary>
        /// Vytvori zdrojove tabulky.
        /// </summary>
        
        protected void CreateSourceTables()
        {
            // Nejprve si pripravim v lokalni promenny relace pro vsechny tabulky.
            
            PointTable BodyTabulka = _SOBR = new PointTable( "SOBR", "ID", "SOURADNICE_X", "SOURADNICE_Y", ( string ) null );
            
            // Body prelomovych linii.
            
            TableRelationship HP = new TableRelationship( BodyTabulka, null, "BP_ID" );
            _SBP = new PointTable( "SBP", "ID", HP, "PORADOVE_CISLO_BODU", "PARAMETRY_SPOJENI" );
            
            // Vrcholky obrazce parcel.
            
            _SBM = new PointTable( "SBM", "OBJECTID", "SOURADNICE_X", "SOURADNICE_Y", "PORADOVE_CISLO_BODU", "PARAMETRY_SPOJENI" );
            
            // Body obrazce budov - buduci budov.
            
            _OBBP = new PointTable( "OBBP", "ID", "SOURADNICE_X", "SOURADNICE_Y", HP, null );

            // Body obrazce budov - existujici budov.
            
            _OBPEJ = new PointTable( "OBPEJ", "ID", "SOURADNICE_X", "SOURADNICE_Y", null );
            
            // Charakter sitaveho pokryti - body bodoveho prvku.
            
            _SPOL = new PointTable( "SPOL", "ID", "SOURADNICE_X", "SOURADNICE_Y", null );
            
            // Polohopisne linie.
            
            _SPOM = new PointTable( "SPOM", "OBJECTID", "SOURADNICE_X", "SOURADNICE_Y", "PORADOVE_CISLO_BODU", "PARAMETRY_SPOJENI" );

            // Obrazec budov - slouzici debnim objektum.
            
            _OBDEBO = new PointTable( "OBDEBO", "ID", "SOURADNICE_X", "SOURADNICE_Y", null );

            // Usecka prelomovych bodu.
            
            ArrayList Vertexy = new ArrayList();
            // The same list is passed to each line table below. Its first element is replaced
            // before the next table is built.
            Vertexy.Add( new TableRelationship( null, _SBP, "HP_ID" ) );
            _HP = new LineTable( "HP", "ID", Vertexy );

            // Linie hranic parcel.
            
            Vertexy[ 0 ] = new TableRelationship( null, _SBM, "OP_ID" );
            _OP = new PointLineTable( "OP", "ID", "SOURADNICE_X", "SOURADNICE_Y", Vertexy );

            // Linie obrysu budov.
            
            Vertexy[ 0 ] = new TableRelationship( null, _SBP, "OB_ID" );
            _OB = new PointLineTable( "OB", "ID", "SOURADNICE_X", "SOURADNICE_Y", Vertexy );
            
            // Zachytova linie z podkladoveho mapoveho dila.
            
            Vertexy[ 0 ] = new TableRelationship( null, _SBP, "ZVB_ID" );
            _ZVB = new LineTable( "ZVB", "ID", Vertexy );
            
            // Bod prebytecne podrobnosti.
            
            Vertexy[ 0 ] = new TableRelationship( null, _SBM, "HBPEJ_ID" );
            _HBPEJ = new LineTable( "HBPEJ", "ID", Vertexy );

            // Polohopisne linie.
            
            Vertexy[ 0 ] = new TableRelationship( null, _SPOM, "POM_ID" );
            _POM = new LineTable( "POM", "ID", Vertexy );
            
            // Dalsi prvky polohopisu.
            
            Vertexy[ 0 ] = new TableRelationship( null, _SBP, "DPM_ID" );
            // DPM is the only table given two vertex relations, one to SBP and one to SBM, both on
            // DPM_ID.
            Vertexy.Add( new TableRelationship( null, _SBM, "DPM_ID" ) );
            _DPM = new PointLineTable( "DPM", "ID", "SOURADNICE_X", "SOURADNICE_Y", HP, Vertexy );
        }

        /// <summary>
        /// Vytvori prvkove tabulky.
        /// </summary>
        
        protected void CreateFeatureTables()
        {
            _F_OP_P    = new FeatureTable( "OP_P", "ID" );
            _F_OB_P    = new FeatureTable( "OB_P", "ID" );
            _F_DPM_P   = new FeatureTable( "DPM_P", "ID" );
            _F_OBBP    = new FeatureTable( "OBBP_P", "ID" );
            _F_OBPEJ   = new FeatureTable( "OBPEJ_P", "ID" );
            _F_SPOL    = new FeatureTable( "SPOL_P", "ID" );
            _F_OBDEBO  = new FeatureTable( "OBDEBO_P", "ID" );

            _F_HP      = new FeatureTable( "HP_L", "ID" );
            _F_OP_L    = new FeatureTable( "OP_L", "ID" );
            _F_OB_L    = new FeatureTable( "OB_L", "ID" );
            _F_DPM_L   = new FeatureTable( "DPM_L", "ID" );
            _F_HBPEJ   = new FeatureTable( "HBPEJ_L", "ID" );
            _F_ZVB     = new FeatureTable( "ZVB_L", "ID" );
            _F_POM     = new FeatureTable( "POM_L", "ID" );

            // Polygon tables are keyed by the parcel or building id, not by their own ID column,
            // so each polygon maps to one PAR or BUD row.
            _F_OP_POLY = new FeatureTable( "OP_POLY", "PAR_ID" );
            _F_OB_POLY = new FeatureTable( "OB_POLY", "BUD_ID" );
        }

        /// <summary>
        /// Vytvori relace mezi tabulkami.
        /// </summary>
        
        protected void CreateRelationships()
        {
            _R_HP_F     = new TableRelationship( _HP, _F_HP, "ID" );
            _R_OB_LF    = new TableRelationship( _OB, _F_OB_L, "ID" );

            // A boundary segment lies between two parcels, so HP joins PAR through both PAR_ID_1
            // and PAR_ID_2.
            _R_PAR_HP   = new TableRelationship( _PAR, _HP, "PAR_ID_1", "PAR_ID_2" );
            _R_BUD_OB   = new TableRelationship( _BUD, _OB, "BUD_ID" );
        }

        /// <summary>
        /// Vytvari Factories pro transformaci na bodove prvky.
        /// </summary>
        protected void CreatePointFactories()
        {
            _Factories.Add(new TPointFactory(_OBBP, _F_OBBP));
            _Factories.Add(new TPointFactory(_OBPEJ, _F_OBPEJ));
            _Factories.Add(new TPointFactory(_SPOL, _F_SPOL));
            _Factories.Add(new TPointFactory(_OP, _F_OP_P));
            _Factories.Add(new TPointFactory(_OB, _F_OB_P));
            _Factories.Add(new TPointFactory(_DPM, _F_DPM_P));
            _Factories.Add(new TPointFactory(_OBDEBO, _F_OBDEBO));
        }

        /// <summary>
        /// Vytvari Factories pro transformace na liniove prvky.
        /// </summary>
        protected void CreateLineFactories()
        {
            // Line factories are added after the point factories, and the polygon factories after
            // both. Execute runs them in list order, so the HP_L and OB_L line features exist
            // before the polygons that reach them through _R_HP_F and _R_OB_LF.
            _Factories.Add(new TLineFactory(_HP, _F_HP));
            _Factories.Add(new TLineFactory(_OP, _F_OP_L));
            _Factories.Add(new TLineFactory(_OB, _F_OB_L));
            _Factories.Add(new TLineFactory(_HBPEJ, _F_HBPEJ));
            _Factories.Add(new TLineFactory(_DPM, _F_DPM_L));
            _Factories.Add(new TLineFactory(_ZVB, _F_ZVB));
            _Factories.Add(new TLineFactory(_POM, _F_POM));
        }

        /// <summary>
        /// Vytvari Factories pro transformace na polygonove prvky.
        /// </summary>
        protected void CreatePolygonFactories()
        {
            // A polygon is assembled from its base row, through the boundary lines related to that
            // row, and then to the line features already created for those lines.
            _Factories.Add(new TPolygonFactory(_PAR, _F_OP_POLY, _R_PAR_HP, _R_HP_F));
            _Factories.Add(new TPolygonFactory(_BUD, _F_OB_POLY, _R_BUD_OB, _R_OB_LF));
        }

        /// <summary>
        /// Vrati udanou factory podle jejiho indexu.
        /// </summary>
        
        public TFeatureFactory Factory( int Index )
        {
            return ( TFeatureFactory ) _Factories[ Index ];
        }

        /// <summary>
        /// Vrati udanou pracovni factory podle jejiho indexu.
        /// </summary>
        
        public TFeatureFactory WorkingFactory( int Index )
        {
            // Protoze pracovni kolekce factories je pouze kopie originalnich kolekci.

            return ( TFeatureFactory ) _WorkingFactories[ Index ];
        }

        /// <summary>
        /// Metoda provede vytvoreni prvku z dat v ISKN databazi. Pokud je zdrojem
        /// file geodatabaze, kopiruji se data pred transformaci do pracovni PGDB,
        /// jinak se transformace provadi primo ze zdrojove workspace.
        /// </summary>

        public bool Execute( IWorkspace pWorkspace, ErrorProtocol errorProtocol, ResultProtocol factoryProtocol )
        {
            ArrayList  TabulkyProKopii;
            WorkingPGDB   PracovniPGDB     = null;
            int        PocetFactories;
            bool       Uspech              = true;
            
            // Pamatuji si celkovy pocet factories.
            
            PocetFactories = _WorkingFactories.Count;
            
            // Pokud se cte z file geodatabaze, po pripojeni k ni vytvorim pracovni databazi a do ni kopiroval
            // tabulky pro cteni.
            
            if( WorkingPGDB.IsFileGeodatabase( pWorkspace ) )
            {
                // Informuji uzivatele o prubehu transformace.

                if( OnQuery != null )
                {
                    // Progress text goes to OnQuery subscribers only. The outer callback is not
                    // informed at this step.
                    OnQuery( this, CreatingWorkingPGDBString );
                }
                
                // Vytvorim pracovni databazi.
                
                PracovniPGDB = new WorkingPGDB();
            }
            
            try
            {
                // Projdu vsechny factories pro vytvoreni vystupnich objektu.
                
                _CurrentFactory = 0;
                while( _CurrentFactory < PocetFactories )
                {
                    try
                    {
                        if( _OuterCallback != null )
                        {
                            // Progress is the share of factories already finished, before this one
                            // starts: with 16 factories, index 3 reports 3 / 16 * 100 = 18.75.
                            _OuterCallback( this,
                                            ( ( double ) _CurrentFactory / ( double ) PocetFactories ) * 100,
                                           "Vytvářím prvky ve třídě \"" +
                                           WorkingFactory( _CurrentFactory ).DestTable.Name + "\"..." );
                        }
                        
                        // Napojim se na udalosti.
                        
                        WorkingFactory( _CurrentFactory ).OnError              += new System.EventHandler( Factory_OnError );
                        // Handlers are attached for one pass only and detached in the finally
                        // block. The same factory objects are reused by every Execute call, so
                        // without the detach a later run would forward each event several times.
                        WorkingFactory( _CurrentFactory ).OnQuery              += new TFeatureFactory.TOnQueryHandler( Factory_OnQuery );
                        WorkingFactory( _CurrentFactory ).OnFeaturesCreate     += new System.EventHandler( Factory_OnFeaturesCreate );

                        // Napojim prepocetni metodu.
                        
                        WorkingFactory( _CurrentFactory ).Callback = _InnerCallback;
                        
                        if( PracovniPGDB != null )
                        {
                            // Informuji uzivatele o prubehu transformace.

                            if( OnQuery != null )
                            {
                                // Reported once per factory, since copying is repeated for each
                                // one.
                                OnQuery( this, CopyingTablesString );
                            }
                            
                            // Pokud mam pracovni databazi, musim zkopirovat jeste obrazce, nad kterymi pracuju.
                            
                            // Nejdrive si vytahnu nazvy tabulek, ktere bych chtel zkopirovat. Nazev tabulky zdroje
                            // je vzdy pritomen.
                            
                            TabulkyProKopii = new ArrayList();
                            // The factory's source table is always copied. The tables added next
                            // depend on the factory kind.
                            TabulkyProKopii.Add( WorkingFactory( _CurrentFactory ).SourceTable.Name );
                            
                            // Pokud je zdroj bodovy prvek, nazev tabulek souradnic taktez kopiruju.
                            
                            TPointFactory PointFactory = WorkingFactory( _CurrentFactory ) as TPointFactory;
                            
                            if( ( PointFactory != null ) && ( PointFactory.SourcePointTable.CoordinatesRel != null ) )
                            {
                                // For a point source whose coordinates sit in another table, that
                                // coordinate table must be copied as well, or the points cannot be
                                // located.
                                TabulkyProKopii.Add( PointFactory.SourcePointTable.CoordinatesRel.Source.Name );
                            }
                            
                            // Pokud je zdroj linie, nazvy jeji vertexy a tabulek jejich souradnic taktez
                            // zkopiruju.
                            
                            TLineFactory LineFactory = WorkingFactory( _CurrentFactory ) as TLineFactory;
                            
                            if( LineFactory != null )
                            {
                                for( int i = 0; i < LineFactory.SourceLineTable.VertexRels.Count; i++ )
                                {
                                    PointTable Vt = LineFactory.SourceLineTable.VertexRel( i ).Dest;
                                    // A vertex table with no coordinate relation holds its own
                                    // coordinates, so only its own name is added.
                                    PointTable Stp = ( Vt.CoordinatesRel == null ) ? null : Vt.CoordinatesRel.Source;

                                    TabulkyProKopii.Add( Vt.Name );
                                    
                                    if( Stp != null )
                                    {
                                        TabulkyProKopii.Add( Stp.Name );
                                    }
                                }                            
                            }
                            
                            // Pokud je zdroj polygon, nazvy jeho linii prvku a tabulek jejich souradnic
                            // taktez zkopiruju.
                            
                            TPolygonFactory PolygonFactory = WorkingFactory( _CurrentFactory ) as TPolygonFactory;
                            
                            if( PolygonFactory != null )
                            {
                                // AutoClose is set before CreateFeatures in both branches, so a
                                // change to AutoClosePolygons between runs takes effect on the
                                // next Execute.
                                PolygonFactory.AutoClose = AutoClosePolygons;
                                
                                // A polygon factory needs both its edge feature class and its edge
                                // table in the working database.
                                TabulkyProKopii.Add( PolygonFactory.EdgesClassName );
                                TabulkyProKopii.Add( PolygonFactory.EdgesTabName );
                            }
                            
                            // Pokud k tomu existuji podminky, udelam v pracovni databazi cistku.
                            
                            PracovniPGDB.Clear( TabulkyProKopii );
                            
                            // A nyni zkopiruju potrebne tabulky.
                            
                            PracovniPGDB.CopyTables( pWorkspace, TabulkyProKopii );
                                
                            // Udelam transformaci.
                            
                            WorkingFactory( _CurrentFactory ).CreateFeatures( pWorkspace, PracovniPGDB.Workspace, errorProtocol, factoryProtocol );
                        }
                        else
                        {
                            // Pokud se nema kopirovat do pracovni databaze, proste si jen nastavim, zda se maji uzavirat linie
                            // pri vytvareni polygonu.
                            
                            TPolygonFactory PolygonFactory = WorkingFactory( _CurrentFactory ) as TPolygonFactory;
                            
                            if( PolygonFactory != null )
                            {
                                PolygonFactory.AutoClose = AutoClosePolygons;
                            }
                            
                            // Nedeje-li se kopirovani tabulek, zvladne se pripojit i zvlast do vstupni a vystupni databaze bez problemu.
                            
                            WorkingFactory( _CurrentFactory ).CreateFeatures( pWorkspace, errorProtocol, factoryProtocol );
                        }
                    }
                    finally
                    {
                        // Odpojim se od udalosti.
                        
                        WorkingFactory( _CurrentFactory ).OnError              -= new System.EventHandler( Factory_OnError );
                        // Removing a newly created delegate works because delegates with the same
                        // target and method compare equal.
                        WorkingFactory( _CurrentFactory ).OnQuery              -= new TFeatureFactory.TOnQueryHandler( Factory_OnQuery );
                        WorkingFactory( _CurrentFactory ).OnFeaturesCreate     -= new System.EventHandler( Factory_OnFeaturesCreate);

                        // Odpojim prepocetni metodu.

                        WorkingFactory( _CurrentFactory ).Callback = null;
                    }

                    // The index moves on only after the finally block has detached handlers from
                    // the factory at the current index.
                    _CurrentFactory++;
                }
            }
            finally
            {
                // Vycistim pracovni databazi a vymazu ji.
                
                if( PracovniPGDB != null )
                {
                    // Running in finally, this removes the working database even when a factory
                    // throws.
                    PracovniPGDB.Clear( null );
                    PracovniPGDB.Delete();
                }
            }

            // Informace na konec.

            if( _OuterCallback != null )
            {
                // Final progress report at 100 percent, using the name of the last working
                // factory's destination table.
                TFeatureFactory MaximumFactory = ( TFeatureFactory ) _WorkingFactories[ PocetFactories - 1 ];
                _OuterCallback( this,100,"Vytvářím prvky ve třídě \"" + MaximumFactory.DestTable.Name + "\"...");
            }

            // Vracim celkovou uspesnost operace.
            
            return Uspech;
        }

        /// <summary>
        /// Metoda preda zadost o preruseni do aktualne vytvarejici factory.
        /// </summary>
        
        public void Abort()
        {
            // Forwards the abort only to the factory at the current loop index. The other
            // factories get no request.
            TFeatureFactory Factory = ( TFeatureFactory ) _WorkingFactories[ _CurrentFactory ];
            
            Factory.Abort();
        }

        /// <summary>
        /// Vraci kolekci factories pro vytvareni prvku.
        /// </summary>
        
        public ArrayList Factories
        {
            get
            {
                return _Factories;
            }
        }
        
        /// <summary>
        /// Vraci kolekci pracovnich factories.
        /// </summary>
        
        public ArrayList WorkingFactories
        {
            get
            {
                return _WorkingFactories;
            }
        }
        
        /// <summary>
        /// Vraci ukazatel na callback metodu tohoto objektu.
        /// </summary>
        
        public TCallback OuterCallback
        {
            get
            {
                return _OuterCallback;
            }
            set
            {
                _OuterCallback = value;
            }
        }

        /// <summary>
        /// Vraci ukazatel na callback metodu v factory.
        /// </summary>
        
        public TFeatureFactory.TCallback InnerCallback
        {
            get
            {
                return _InnerCallback;
            }
            set
            {
                _InnerCallback = value;
            }
        }

        /// <summary>
        /// Typ ukazatele do ukazatele funkce pro behove informovani.
        /// </summary>
        
        public delegate void TCallback( object Sender, double CurrStatus, String Text );

        /// <summary>
        /// Disposuje tridu.
        /// </summary>

        protected virtual void Dispose( bool disposing )
        {
        }

        #region IDisposable Members

        /// <summary>
        /// Disposuje tridu.
        /// </summary>

        public void Dispose()
        {
            Dispose( true );
            // No finalizer work is needed after an explicit Dispose.
            System.GC.SuppressFinalize( this );
        }

        #endregion

        /// <summary>
        /// Pokud je nastaveno na TRUE, poly linie se automaticky uzaviraji.
        /// </summary>
        
        public Boolean AutoClosePolygons;
    }
}
