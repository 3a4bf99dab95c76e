using System;

using System.Runtime.InteropServices;

using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;

using RALRARIX.ISKNLib;

namespace RALRARIX.ISKNView
{
	/// <summary>
	/// Nástroj pro identifikaci parcel a budov
	/// </summary>
  [ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [ComVisible(true)]
  [Guid("5E44EE8B-AAF2-4ed4-8545-4C8E33AC1C80")]
  public sealed class TIdentifyTool : BaseTool
  {    
    #region Implementation

    #region Constructor

        public TIdentifyTool()
        {
          base.m_caption = "Identifikace";
          base.m_name = "ISKNView_IdentifyTool";

          // The status bar message and the tooltip share one text.
          base.m_message = base.m_toolTip = "Grafická identifikace parcely nebo budovy.";
          base.m_category = TToolBar.ApplicationCaption;
          base.m_enabled = true;

          // The form is created lazily on the first click or mouse press, in ShowForm.
          _Form = null;
        }
    #endregion

    #region Component Category Registration

    [ComRegisterFunction()]
    [ComVisible(false)]
    static void RegisterFunction(String regKey)
    {
      //
      // Required for ArcGIS Component Category Registrar support
      //
      MxCommands.Register(regKey);
    }

    [ComUnregisterFunction()]
    [ComVisible(false)]
    static void UnregisterFunction(String regKey)
    {
      //
      // Required for ArcGIS Component Category Registrar support
      //
      MxCommands.Unregister(regKey);
    }
    #endregion
    #endregion

    #region Public Members

        #region Override members
        public override void OnCreate(object hook)
        {
          _Application = (IApplication)hook;
          _Document = _Application.Document;
          _Map = ((IMxDocument)_Document).FocusMap;

          _SystemMouseCursor = new SystemMouseCursorClass();
          _SystemMouseCursor.Load(esriSystemMouseCursor.esriSystemMouseCursorIdentify);

          //nástroj sleduje přidání a odebrání vrstev mapy
          ((IActiveViewEvents_Event)_Map).ItemAdded += new IActiveViewEvents_ItemAddedEventHandler(OnLayerCountChanged);
          ((IActiveViewEvents_Event)_Map).ItemDeleted += new IActiveViewEvents_ItemDeletedEventHandler(OnLayerCountChanged);
          OnLayerCountChanged(null);
        }

        public override int Cursor
        {
          get
          {
            return _SystemMouseCursor.Cursor;
          }
        }

        public override void OnClick()
        {
          try {
            // Errors are shown in a message box here rather than passed on to ArcMap.
            ShowForm();
          }
          catch(Exception e)
          {
            TToolBar.ShowError(e);
          }

        }

        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
          //zpracováváme pouze stisknutí levého tlačítka myši
          if(Button != 1) return;

          try 
          {
            ShowForm();
            // X and Y are the screen coordinates from the mouse event; ShowForm must run first
            // because Form is null until it has.
            Form.Identify(X, Y, true);
          }
          catch (Exception e)
          {
            TToolBar.ShowError(e);
          }
        }
        #endregion

        public void ShowForm()
        {
          //změníme kurzor
          IMouseCursor cursor = new MouseCursor();
          // Sets the mouse cursor before the window is shown.
          cursor.SetCursor(2);

          //okno se vytvoří poprvé nebo po zavření znovu
          if(_Form == null || _Form.IsDisposed)
          {
            //vytvoříme okno
            _Form = new TIdentifyForm(this);
          }                                         

          // Show keeps the window modeless, so the map stays usable and a later click reuses the
          // same open window.
          _Form.Show();
          _Form.Focus();
        }


        #region ISKNTool Members

        /// <summary>
        /// OBAL is the application object for ArcMap.
        /// </summary>
        /// <remarks>Implemented as get only property because it
        /// is preferred to be passed here with OnCreate call.
        /// </remarks>
        public IApplication Application
        {
          get { return _Application; }
        }

        /// <summary>
        /// OBAL convenience cast to an IMxApplication.
        /// </summary>
        /// <remarks>Provided as convenience cast to Application.
        /// Not necessarily needed.
        /// </remarks>
        public IMxApplication MxApplication
        {
          get { return _Application as IMxApplication; }
        }
        #endregion

        /// <summary>
        /// Okno identifikace
        /// </summary>
        public TIdentifyForm Form
        {
          get { return _Form; }
        }
    #endregion

    #region Private Members

        #region Event handling
        private void OnLayerCountChanged(System.Object o)
        {
          //zapneme nebo vypneme příkaz podle toho zda je nějaká prvková vrstva nebo ne
          IEnumLayer FeatureLayers = TIdentification.GetFeatureLayers(((IMxDocument)_Application.Document));
          // The tool is enabled only when the helper returns a layer enumeration; a null result
          // disables it.
          m_enabled = !(FeatureLayers == null);
        }
        #endregion

        private ISystemMouseCursor _SystemMouseCursor;

        //interface 
        private IApplication _Application;
        private IDocument _Document;
        private IMap _Map;

        //okno identifikace
        private TIdentifyForm _Form;
    #endregion
  }
}
