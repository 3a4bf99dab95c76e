/*
 * Shows what a map identify or a typed search finds and lets the user zoom to it, select it, open
 * an HTML report, or open a web page for it and its related objects. Identify and Search both end
 * in ShowNemInfo. ShowNemInfo stores the result in _NemInfo and fills the three tab pages.
 * ClearNemInfo empties the same controls and disables the result buttons when nothing is found.
 * The result buttons and list menus read _NemInfo, or an entry of _NemInfo.Tel.Objects or
 * Neighbours at the list box's selected index, and pass it to ZoomTo, SelectInMap, ShowInfoInHTML
 * or ShowWebInfo; exceptions go to TToolBar.ShowError. The constructor creates _Identification
 * before FillKUList and SetKN_URL, which read its table and settings; an empty KN_URL_BASE keeps
 * the web actions disabled.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

using RALRARIX.RALRARIXSystem;
using RALRARIX.ISKNLib;
using RALRARIX.ISKNLib.Geodatabase;
using System.Xml;
using Path = System.IO.Path;
using Point = System.Drawing.Point;

namespace RALRARIX.ISKNView
{
	public class TIdentifyForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Message of the ApplicationException that ZoomTo throws when it gets no objects or when
		/// none of them yields an extent; the handlers show it through TToolBar.ShowError.
		/// </summary>
		public const string EXC_NO_FEATURE_TO_ZOOM =
			"Není žádný prvek, na který se má zaostřit.";
		/// <summary>
		/// Thrown by SelectInMap when the list is empty or when no feature ended up selected in the
		/// focus map.
		/// </summary>
		public const string EXC_NO_FEATURE_TO_SELECT =
			"Není žádný prvek, který má být vybrán v mapě.";
		/// <summary>
		/// Shown by FillNeighboursListBox in an information box, not thrown, when the Neighbours
		/// list is empty.
		/// </summary>
		public const string WARN_NO_NEIGHBOURS_FOUND =
			"Nebyly nalezeny žádné sousedící parcely (žádné odpovídající záznamy v tabulce HP).";

		/// <summary>
		/// Win32 SetWindowLong index that sets a window's owner; the constructor uses it to make
		/// the application window own this form.
		/// </summary>
		public const int GWL_HWNDPARENT = -8;

        private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.TabControl tabControl;
		internal System.Windows.Forms.TabPage ParTabPage;
		internal System.Windows.Forms.Button ParSelectButton;
		internal System.Windows.Forms.TabPage LVTabPage;
		internal System.Windows.Forms.Label LVNumberCapLabel;
		internal System.Windows.Forms.Label LVNumberLabel;
		internal System.Windows.Forms.Button LVXMLButton;
		internal System.Windows.Forms.Button LVSelectButton;
		internal System.Windows.Forms.TabPage NeighboursTabPage;
		internal System.Windows.Forms.Button NeghboursSearchButton;
		internal System.Windows.Forms.Label KUCaptionLabel;
		internal System.Windows.Forms.Label ParCaptionLabel;
		internal System.Windows.Forms.MainMenu mainMenu;
		internal System.Windows.Forms.MenuItem SettingsMenuItem;
		internal System.Windows.Forms.Button ParZoomButton;
		internal System.Windows.Forms.Button LVZoomButton;
		private System.Windows.Forms.GroupBox OwnersGroupBox;
		private System.Windows.Forms.ListBox OwnersListBox;
		private System.Windows.Forms.GroupBox ObjectsGroupBox;
		internal System.Windows.Forms.ListBox ObjectsListBox;
		private System.Windows.Forms.ContextMenu ObjectsMenu;
		private System.Windows.Forms.MenuItem ObjectsXMLMenuItem;
		private System.Windows.Forms.MenuItem ObjectsZoomMenuItem;
		private System.Windows.Forms.MenuItem ObjectsSelectMenuItem;
		private System.Windows.Forms.Button ParXMLButton;
		private System.Windows.Forms.Button ParWebButton;
		private System.Windows.Forms.TextBox ParNumberTextBox;
		private System.Windows.Forms.TextBox KUTextBox;
		public System.Windows.Forms.ToolBarButton SearchButton;
		private System.Windows.Forms.GroupBox NeighboursGroupBox;
		internal System.Windows.Forms.ListBox NeighboursListBox;
		private System.Windows.Forms.ContextMenu SearchMenu;
		private System.Windows.Forms.ContextMenu NeighboursMenu;
		private System.Windows.Forms.MenuItem NeighboursZoomMenuItem;
		private System.Windows.Forms.MenuItem NeighboursSelectMenuItem;
		private System.Windows.Forms.MenuItem NeighboursXMLMenuItem;
        private System.Windows.Forms.ToolBar SearchToolBar;
		private System.Windows.Forms.MenuItem SearchParMenuItem;
		private System.Windows.Forms.MenuItem SearchBudMenuItem;
		internal System.Windows.Forms.Button NeighZoomButton;
		internal System.Windows.Forms.Button NeighSelectButton;
        internal System.Windows.Forms.MenuItem HelpMenuItem;
        private System.Windows.Forms.MenuItem HelpDocMenuItem;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem HelpAboutMenuItem;
        private System.Windows.Forms.MenuItem ObjectsKNMenuItem;
        private System.Windows.Forms.MenuItem NeighboursKNMenuItem;

		/// <summary>
		/// Supplies the application and its window handle; exposed read-only through the Tool
		/// property.
		/// </summary>
		protected TIdentifyTool _Tool;
		/// <summary>
		/// Provides hit-testing, tables, layers, workspace and settings; in the shown code it is
		/// assigned only in the constructor.
		/// </summary>
		protected TIdentification _Identification;
		/// <summary>
		/// The object being shown, or null after ClearNemInfo. ClearNemInfo disables the Par and LV
		/// buttons while it is null, and the neighbour handlers test it with an as-cast before use.
		/// </summary>
		protected TNemObjectInfo _NemInfo;

        /// <summary>
        /// Pieces of the web URL read by SetKN_URL. A URL is KN_URL_BASE, then KN_URL_PAR or
        /// KN_URL_BUD, then the object ID: base "B", part "P" and ID 42 give "BP42". An empty
        /// KN_URL_BASE marks the web view as unavailable.
        /// </summary>
        protected string KN_URL_BASE;
        protected string KN_URL_PAR;
        protected string KN_URL_BUD;

        /// <summary>
        /// Order matters. InitializeComponent creates the controls that ClearNemInfo writes to,
        /// reading Handle creates the window that SetWindowLong re-owns, and _Identification must
        /// exist before FillKUList and SetKN_URL read its table and settings.
        /// </summary>
        public TIdentifyForm(TIdentifyTool ATool)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            //
            // initialization of some data members
            //
            _Tool = ATool;
			//
			// Sets this form's owner as the current ArcMap window.
			//
			TWin32API.SetWindowLong((int) this.Handle, TIdentifyForm.GWL_HWNDPARENT, _Tool.Application.hWnd);
            // Starts in the empty state; this only touches controls, so it can run before
            // _Identification is created.
            ClearNemInfo();
			//
			// create an identification object
			//
			_Identification = new TIdentification(_Tool.Application);
            //
            // Autocomplete - Cadastral district list
            //
            this.FillKUList();
            //
            // Read settings for KN viewing
            //
            this.SetKN_URL();
		}

        /// <summary>
        /// Loads the NAZEV values of the table at KUTableIndex into KUTextBox's autocomplete
        /// source, which suggests and appends them as the user types. It does nothing when the
        /// table wrapper or its ITable is null.
        /// </summary>
        public void FillKUList()
        {
            if (_Identification.Table(TIdentification.KUTableIndex) != null)
            {
                ITable KUs = _Identification.Table(TIdentification.KUTableIndex).Table;

                if (KUs != null)
                {
                    ICursor pCursor;
                    IRow pRow;
                    string KUName;
                    //
                    // Query the Cadastral areas
                    //
                    pCursor = KUs.Search(null, true);
                    // The second Search argument asks for a recycling cursor, so each row is used
                    // only before the next NextRow call.
                    pRow = pCursor.NextRow();
                    KUName = "";
                    while (pRow != null)
                    {
                        // A value that cannot be read or converted is passed over by the empty
                        // catch; KUName then keeps the previous row's value, which the Contains
                        // test keeps from being added twice.
                        try
                        {
                            KUName = Convert.ToString(pRow.get_Value(
                                pRow.Fields.FindField("NAZEV")));
                        }
                        catch (Exception exc)
                        {

                        }

                        // Convert.ToString turns a DBNull value into an empty string, so null
                        // names are skipped along with duplicates and each distinct name is listed
                        // once.
                        if (KUName != "" 
                            && !KUTextBox.AutoCompleteCustomSource.Contains(KUName) )
                        {
                            KUTextBox.AutoCompleteCustomSource.Add(KUName);
                        }
                    
                        pRow = pCursor.NextRow();
                    }
                }
            }
        }

		/// <summary>
		/// Disposes the designer container, which holds mainMenu through its constructor argument;
		/// the base Form disposes the child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// 		
		/// 	Required method for Designer support - do not modify 
		/// 	the contents of this method with the code editor.
		/// 
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.KUCaptionLabel = new System.Windows.Forms.Label();
            this.ParCaptionLabel = new System.Windows.Forms.Label();
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.SettingsMenuItem = new System.Windows.Forms.MenuItem();
            this.HelpMenuItem = new System.Windows.Forms.MenuItem();
            this.HelpDocMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.HelpAboutMenuItem = new System.Windows.Forms.MenuItem();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.ParTabPage = new System.Windows.Forms.TabPage();
            this.ParWebButton = new System.Windows.Forms.Button();
            this.OwnersGroupBox = new System.Windows.Forms.GroupBox();
            this.OwnersListBox = new System.Windows.Forms.ListBox();
            this.ParZoomButton = new System.Windows.Forms.Button();
            this.ParSelectButton = new System.Windows.Forms.Button();
            this.ParXMLButton = new System.Windows.Forms.Button();
            this.LVTabPage = new System.Windows.Forms.TabPage();
            this.ObjectsGroupBox = new System.Windows.Forms.GroupBox();
            this.ObjectsListBox = new System.Windows.Forms.ListBox();
            this.ObjectsMenu = new System.Windows.Forms.ContextMenu();
            this.ObjectsZoomMenuItem = new System.Windows.Forms.MenuItem();
            this.ObjectsSelectMenuItem = new System.Windows.Forms.MenuItem();
            this.ObjectsXMLMenuItem = new System.Windows.Forms.MenuItem();
            this.ObjectsKNMenuItem = new System.Windows.Forms.MenuItem();
            this.LVZoomButton = new System.Windows.Forms.Button();
            this.LVNumberCapLabel = new System.Windows.Forms.Label();
            this.LVNumberLabel = new System.Windows.Forms.Label();
            this.LVXMLButton = new System.Windows.Forms.Button();
            this.LVSelectButton = new System.Windows.Forms.Button();
            this.NeighboursTabPage = new System.Windows.Forms.TabPage();
            this.NeighboursGroupBox = new System.Windows.Forms.GroupBox();
            this.NeighboursListBox = new System.Windows.Forms.ListBox();
            this.NeighboursMenu = new System.Windows.Forms.ContextMenu();
            this.NeighboursZoomMenuItem = new System.Windows.Forms.MenuItem();
            this.NeighboursSelectMenuItem = new System.Windows.Forms.MenuItem();
            this.NeighboursXMLMenuItem = new System.Windows.Forms.MenuItem();
            this.NeighboursKNMenuItem = new System.Windows.Forms.MenuItem();
            this.NeghboursSearchButton = new System.Windows.Forms.Button();
            this.NeighSelectButton = new System.Windows.Forms.Button();
            this.NeighZoomButton = new System.Windows.Forms.Button();
            this.ParNumberTextBox = new System.Windows.Forms.TextBox();
            this.KUTextBox = new System.Windows.Forms.TextBox();
            this.SearchToolBar = new System.Windows.Forms.ToolBar();
            this.SearchButton = new System.Windows.Forms.ToolBarButton();
            this.SearchMenu = new System.Windows.Forms.ContextMenu();
            this.SearchParMenuItem = new System.Windows.Forms.MenuItem();
            this.SearchBudMenuItem = new System.Windows.Forms.MenuItem();
            this.tabControl.SuspendLayout();
            this.ParTabPage.SuspendLayout();
            this.OwnersGroupBox.SuspendLayout();
            this.LVTabPage.SuspendLayout();
            this.ObjectsGroupBox.SuspendLayout();
            this.NeighboursTabPage.SuspendLayout();
            this.NeighboursGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // KUCaptionLabel
            // 
            this.KUCaptionLabel.Location = new System.Drawing.Point(13, 38);
            this.KUCaptionLabel.Name = "KUCaptionLabel";
            this.KUCaptionLabel.Size = new System.Drawing.Size(60, 19);
            this.KUCaptionLabel.TabIndex = 51;
            this.KUCaptionLabel.Text = "KÚ:";
            this.KUCaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ParCaptionLabel
            // 
            this.ParCaptionLabel.Location = new System.Drawing.Point(13, 10);
            this.ParCaptionLabel.Name = "ParCaptionLabel";
            this.ParCaptionLabel.Size = new System.Drawing.Size(60, 19);
            this.ParCaptionLabel.TabIndex = 49;
            this.ParCaptionLabel.Text = "Bud./Par.:";
            this.ParCaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.SettingsMenuItem,
            this.HelpMenuItem});
            // 
            // SettingsMenuItem
            // 
            this.SettingsMenuItem.Index = 0;
            this.SettingsMenuItem.Text = "Nastavení";
            this.SettingsMenuItem.Click += new System.EventHandler(this.SettingsMenuItem_Click);
            // 
            // HelpMenuItem
            // 
            this.HelpMenuItem.Index = 1;
            this.HelpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.HelpDocMenuItem,
            this.menuItem1,
            this.HelpAboutMenuItem});
            this.HelpMenuItem.Text = "Nápověda";
            // 
            // HelpDocMenuItem
            // 
            this.HelpDocMenuItem.Index = 0;
            this.HelpDocMenuItem.Text = "&Dokumentace";
            this.HelpDocMenuItem.Click += new System.EventHandler(this.HelpDocMenuItem_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 1;
            this.menuItem1.Text = "-";
            // 
            // HelpAboutMenuItem
            // 
            this.HelpAboutMenuItem.Index = 2;
            this.HelpAboutMenuItem.Text = "O &aplikaci...";
            this.HelpAboutMenuItem.Click += new System.EventHandler(this.HelpAboutMenuItem_Click);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tabControl.Controls.Add(this.ParTabPage);
            this.tabControl.Controls.Add(this.LVTabPage);
            this.tabControl.Controls.Add(this.NeighboursTabPage);
            this.tabControl.Location = new System.Drawing.Point(10, 70);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(272, 326);
            this.tabControl.TabIndex = 48;
            // 
            // ParTabPage
            // 
            this.ParTabPage.Controls.Add(this.ParWebButton);
            this.ParTabPage.Controls.Add(this.OwnersGroupBox);
            this.ParTabPage.Controls.Add(this.ParZoomButton);
            this.ParTabPage.Controls.Add(this.ParSelectButton);
            this.ParTabPage.Controls.Add(this.ParXMLButton);
            this.ParTabPage.Location = new System.Drawing.Point(4, 22);
            this.ParTabPage.Name = "ParTabPage";
            this.ParTabPage.Size = new System.Drawing.Size(264, 300);
            this.ParTabPage.TabIndex = 0;
            this.ParTabPage.Text = "Parcela/Budova";
            // 
            // ParWebButton
            // 
            this.ParWebButton.Location = new System.Drawing.Point(76, 257);
            this.ParWebButton.Name = "ParWebButton";
            this.ParWebButton.Size = new System.Drawing.Size(112, 23);
            this.ParWebButton.TabIndex = 52;
            this.ParWebButton.Tag = "";
            this.ParWebButton.Text = "Nahlížení do KN";
            this.ParWebButton.UseVisualStyleBackColor = true;
            this.ParWebButton.Click += new System.EventHandler(this.ParWebButton_Click);
            // 
            // OwnersGroupBox
            // 
            this.OwnersGroupBox.Controls.Add(this.OwnersListBox);
            this.OwnersGroupBox.Location = new System.Drawing.Point(8, 12);
            this.OwnersGroupBox.Name = "OwnersGroupBox";
            this.OwnersGroupBox.Size = new System.Drawing.Size(248, 140);
            this.OwnersGroupBox.TabIndex = 37;
            this.OwnersGroupBox.TabStop = false;
            this.OwnersGroupBox.Text = "Vlastníci";
            // 
            // OwnersListBox
            // 
            this.OwnersListBox.HorizontalScrollbar = true;
            this.OwnersListBox.Location = new System.Drawing.Point(8, 24);
            this.OwnersListBox.Name = "OwnersListBox";
            this.OwnersListBox.Size = new System.Drawing.Size(232, 108);
            this.OwnersListBox.TabIndex = 38;
            // 
            // ParZoomButton
            // 
            this.ParZoomButton.Location = new System.Drawing.Point(76, 172);
            this.ParZoomButton.Name = "ParZoomButton";
            this.ParZoomButton.Size = new System.Drawing.Size(112, 23);
            this.ParZoomButton.TabIndex = 3;
            this.ParZoomButton.Text = "Zaostři";
            this.ParZoomButton.Click += new System.EventHandler(this.ParZoomButton_Click);
            // 
            // ParSelectButton
            // 
            this.ParSelectButton.Location = new System.Drawing.Point(76, 201);
            this.ParSelectButton.Name = "ParSelectButton";
            this.ParSelectButton.Size = new System.Drawing.Size(112, 22);
            this.ParSelectButton.TabIndex = 4;
            this.ParSelectButton.Text = "Vyber v mapě";
            this.ParSelectButton.Click += new System.EventHandler(this.ParSelectButton_Click);
            // 
            // ParXMLButton
            // 
            this.ParXMLButton.Location = new System.Drawing.Point(76, 229);
            this.ParXMLButton.Name = "ParXMLButton";
            this.ParXMLButton.Size = new System.Drawing.Size(112, 22);
            this.ParXMLButton.TabIndex = 5;
            this.ParXMLButton.Text = "Zobraz informace";
            this.ParXMLButton.Click += new System.EventHandler(this.ParXMLButton_Click);
            // 
            // LVTabPage
            // 
            this.LVTabPage.Controls.Add(this.ObjectsGroupBox);
            this.LVTabPage.Controls.Add(this.LVZoomButton);
            this.LVTabPage.Controls.Add(this.LVNumberCapLabel);
            this.LVTabPage.Controls.Add(this.LVNumberLabel);
            this.LVTabPage.Controls.Add(this.LVXMLButton);
            this.LVTabPage.Controls.Add(this.LVSelectButton);
            this.LVTabPage.Location = new System.Drawing.Point(4, 22);
            this.LVTabPage.Name = "LVTabPage";
            this.LVTabPage.Size = new System.Drawing.Size(264, 300);
            this.LVTabPage.TabIndex = 1;
            this.LVTabPage.Text = "List vlastnictví";
            this.LVTabPage.Visible = false;
            // 
            // ObjectsGroupBox
            // 
            this.ObjectsGroupBox.Controls.Add(this.ObjectsListBox);
            this.ObjectsGroupBox.Location = new System.Drawing.Point(8, 40);
            this.ObjectsGroupBox.Name = "ObjectsGroupBox";
            this.ObjectsGroupBox.Size = new System.Drawing.Size(248, 164);
            this.ObjectsGroupBox.TabIndex = 41;
            this.ObjectsGroupBox.TabStop = false;
            this.ObjectsGroupBox.Text = "Objekty na listu vlastnictví";
            // 
            // ObjectsListBox
            // 
            this.ObjectsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ObjectsListBox.ContextMenu = this.ObjectsMenu;
            this.ObjectsListBox.HorizontalScrollbar = true;
            this.ObjectsListBox.Location = new System.Drawing.Point(8, 20);
            this.ObjectsListBox.Name = "ObjectsListBox";
            this.ObjectsListBox.Size = new System.Drawing.Size(232, 134);
            this.ObjectsListBox.TabIndex = 38;
            this.ObjectsListBox.DoubleClick += new System.EventHandler(this.ObjectsListBox_DoubleClick);
            this.ObjectsListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ObjectsListBox_MouseDown);
            // 
            // ObjectsMenu
            // 
            this.ObjectsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.ObjectsZoomMenuItem,
            this.ObjectsSelectMenuItem,
            this.ObjectsXMLMenuItem,
            this.ObjectsKNMenuItem});
            this.ObjectsMenu.Popup += new System.EventHandler(this.ObjectsMenu_Popup);
            // 
            // ObjectsZoomMenuItem
            // 
            this.ObjectsZoomMenuItem.DefaultItem = true;
            this.ObjectsZoomMenuItem.Index = 0;
            this.ObjectsZoomMenuItem.Text = "Zaostři";
            this.ObjectsZoomMenuItem.Click += new System.EventHandler(this.ObjectsZoomMenuItem_Click);
            // 
            // ObjectsSelectMenuItem
            // 
            this.ObjectsSelectMenuItem.Index = 1;
            this.ObjectsSelectMenuItem.Text = "Vyber v mapě";
            this.ObjectsSelectMenuItem.Click += new System.EventHandler(this.ObjectsSelectMenuItem_Click);
            // 
            // ObjectsXMLMenuItem
            // 
            this.ObjectsXMLMenuItem.Index = 2;
            this.ObjectsXMLMenuItem.Text = "Zobraz informace";
            this.ObjectsXMLMenuItem.Click += new System.EventHandler(this.ObjectsXMLMenuItem_Click);
            // 
            // ObjectsKNMenuItem
            // 
            this.ObjectsKNMenuItem.Index = 3;
            this.ObjectsKNMenuItem.Text = "Nahlížení do KN";
            this.ObjectsKNMenuItem.Click += new System.EventHandler(this.ObjectsKNMenuItem_Click);
            // 
            // LVZoomButton
            // 
            this.LVZoomButton.Location = new System.Drawing.Point(76, 212);
            this.LVZoomButton.Name = "LVZoomButton";
            this.LVZoomButton.Size = new System.Drawing.Size(113, 23);
            this.LVZoomButton.TabIndex = 0;
            this.LVZoomButton.Text = "Zaostři";
            this.LVZoomButton.Click += new System.EventHandler(this.LVZoomButton_Click);
            // 
            // LVNumberCapLabel
            // 
            this.LVNumberCapLabel.Location = new System.Drawing.Point(8, 12);
            this.LVNumberCapLabel.Name = "LVNumberCapLabel";
            this.LVNumberCapLabel.Size = new System.Drawing.Size(79, 19);
            this.LVNumberCapLabel.TabIndex = 32;
            this.LVNumberCapLabel.Text = "List vlastnictví:";
            this.LVNumberCapLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LVNumberLabel
            // 
            this.LVNumberLabel.Location = new System.Drawing.Point(92, 12);
            this.LVNumberLabel.Name = "LVNumberLabel";
            this.LVNumberLabel.Size = new System.Drawing.Size(110, 19);
            this.LVNumberLabel.TabIndex = 31;
            this.LVNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LVXMLButton
            // 
            this.LVXMLButton.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.LVXMLButton.Location = new System.Drawing.Point(76, 268);
            this.LVXMLButton.Name = "LVXMLButton";
            this.LVXMLButton.Size = new System.Drawing.Size(113, 22);
            this.LVXMLButton.TabIndex = 2;
            this.LVXMLButton.Text = "Zobraz informace";
            this.LVXMLButton.Click += new System.EventHandler(this.LVXMLButton_Click);
            // 
            // LVSelectButton
            // 
            this.LVSelectButton.Location = new System.Drawing.Point(76, 240);
            this.LVSelectButton.Name = "LVSelectButton";
            this.LVSelectButton.Size = new System.Drawing.Size(113, 23);
            this.LVSelectButton.TabIndex = 1;
            this.LVSelectButton.Text = "Vyber v mapě";
            this.LVSelectButton.Click += new System.EventHandler(this.LVSelectButton_Click);
            // 
            // NeighboursTabPage
            // 
            this.NeighboursTabPage.Controls.Add(this.NeighboursGroupBox);
            this.NeighboursTabPage.Controls.Add(this.NeghboursSearchButton);
            this.NeighboursTabPage.Controls.Add(this.NeighSelectButton);
            this.NeighboursTabPage.Controls.Add(this.NeighZoomButton);
            this.NeighboursTabPage.Location = new System.Drawing.Point(4, 22);
            this.NeighboursTabPage.Name = "NeighboursTabPage";
            this.NeighboursTabPage.Size = new System.Drawing.Size(264, 300);
            this.NeighboursTabPage.TabIndex = 2;
            this.NeighboursTabPage.Text = "Sousedé";
            this.NeighboursTabPage.Visible = false;
            // 
            // NeighboursGroupBox
            // 
            this.NeighboursGroupBox.Controls.Add(this.NeighboursListBox);
            this.NeighboursGroupBox.Location = new System.Drawing.Point(8, 56);
            this.NeighboursGroupBox.Name = "NeighboursGroupBox";
            this.NeighboursGroupBox.Size = new System.Drawing.Size(248, 172);
            this.NeighboursGroupBox.TabIndex = 39;
            this.NeighboursGroupBox.TabStop = false;
            this.NeighboursGroupBox.Text = "Sousední parcely";
            // 
            // NeighboursListBox
            // 
            this.NeighboursListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NeighboursListBox.ContextMenu = this.NeighboursMenu;
            this.NeighboursListBox.HorizontalScrollbar = true;
            this.NeighboursListBox.Location = new System.Drawing.Point(7, 28);
            this.NeighboursListBox.Name = "NeighboursListBox";
            this.NeighboursListBox.Size = new System.Drawing.Size(231, 134);
            this.NeighboursListBox.TabIndex = 39;
            this.NeighboursListBox.DoubleClick += new System.EventHandler(this.NeighboursListBox_DoubleClick);
            this.NeighboursListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.NeighboursListBox_MouseDown);
            // 
            // NeighboursMenu
            // 
            this.NeighboursMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.NeighboursZoomMenuItem,
            this.NeighboursSelectMenuItem,
            this.NeighboursXMLMenuItem,
            this.NeighboursKNMenuItem});
            this.NeighboursMenu.Popup += new System.EventHandler(this.NeighboursMenu_Popup);
            // 
            // NeighboursZoomMenuItem
            // 
            this.NeighboursZoomMenuItem.DefaultItem = true;
            this.NeighboursZoomMenuItem.Index = 0;
            this.NeighboursZoomMenuItem.Text = "Zaostři";
            this.NeighboursZoomMenuItem.Click += new System.EventHandler(this.NeighboursZoomMenuItem_Click);
            // 
            // NeighboursSelectMenuItem
            // 
            this.NeighboursSelectMenuItem.Index = 1;
            this.NeighboursSelectMenuItem.Text = "Vyber v mapě";
            this.NeighboursSelectMenuItem.Click += new System.EventHandler(this.NeighboursSelectMenuItem_Click);
            // 
            // NeighboursXMLMenuItem
            // 
            this.NeighboursXMLMenuItem.Index = 2;
            this.NeighboursXMLMenuItem.Text = "Zobraz informace";
            this.NeighboursXMLMenuItem.Click += new System.EventHandler(this.NeighboursXMLMenuItem_Click);
            // 
            // NeighboursKNMenuItem
            // 
            this.NeighboursKNMenuItem.Index = 3;
            this.NeighboursKNMenuItem.Text = "Nahlížení do KN";
            this.NeighboursKNMenuItem.Click += new System.EventHandler(this.NeighboursKNMenuItem_Click);
            // 
            // NeghboursSearchButton
            // 
            this.NeghboursSearchButton.Location = new System.Drawing.Point(76, 20);
            this.NeghboursSearchButton.Name = "NeghboursSearchButton";
            this.NeghboursSearchButton.Size = new System.Drawing.Size(112, 22);
            this.NeghboursSearchButton.TabIndex = 0;
            this.NeghboursSearchButton.Text = "Vyhledej";
            this.NeghboursSearchButton.Click += new System.EventHandler(this.NeghboursSearchButton_Click);
            // 
            // NeighSelectButton
            // 
            this.NeighSelectButton.Location = new System.Drawing.Point(76, 264);
            this.NeighSelectButton.Name = "NeighSelectButton";
            this.NeighSelectButton.Size = new System.Drawing.Size(112, 23);
            this.NeighSelectButton.TabIndex = 2;
            this.NeighSelectButton.Text = "Vyber v mapě";
            this.NeighSelectButton.Click += new System.EventHandler(this.NeighSelectButton_Click);
            // 
            // NeighZoomButton
            // 
            this.NeighZoomButton.Location = new System.Drawing.Point(76, 236);
            this.NeighZoomButton.Name = "NeighZoomButton";
            this.NeighZoomButton.Size = new System.Drawing.Size(112, 23);
            this.NeighZoomButton.TabIndex = 1;
            this.NeighZoomButton.Text = "Zaostři";
            this.NeighZoomButton.Click += new System.EventHandler(this.NeighZoomButton_Click);
            // 
            // ParNumberTextBox
            // 
            this.ParNumberTextBox.Location = new System.Drawing.Point(77, 10);
            this.ParNumberTextBox.Name = "ParNumberTextBox";
            this.ParNumberTextBox.Size = new System.Drawing.Size(83, 20);
            this.ParNumberTextBox.TabIndex = 0;
            this.ParNumberTextBox.TextChanged += new System.EventHandler(this.ParNumberTextBox_TextChanged);
            // 
            // KUTextBox
            // 
            this.KUTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.KUTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.KUTextBox.Location = new System.Drawing.Point(77, 38);
            this.KUTextBox.Name = "KUTextBox";
            this.KUTextBox.Size = new System.Drawing.Size(170, 20);
            this.KUTextBox.TabIndex = 1;
            this.KUTextBox.TextChanged += new System.EventHandler(this.ParNumberTextBox_TextChanged);
            // 
            // SearchToolBar
            // 
            this.SearchToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.SearchButton});
            this.SearchToolBar.ButtonSize = new System.Drawing.Size(55, 15);
            this.SearchToolBar.Divider = false;
            this.SearchToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.SearchToolBar.DropDownArrows = true;
            this.SearchToolBar.Location = new System.Drawing.Point(174, 4);
            this.SearchToolBar.Margin = new System.Windows.Forms.Padding(0);
            this.SearchToolBar.Name = "SearchToolBar";
            this.SearchToolBar.ShowToolTips = true;
            this.SearchToolBar.Size = new System.Drawing.Size(75, 34);
            this.SearchToolBar.TabIndex = 2;
            this.SearchToolBar.TabStop = true;
            this.SearchToolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.SearchToolBar.Wrappable = false;
            this.SearchToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.SearchToolBar_ButtonClick);
            // 
            // SearchButton
            // 
            this.SearchButton.DropDownMenu = this.SearchMenu;
            this.SearchButton.Name = "SearchButton";
            this.SearchButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            this.SearchButton.Text = "Najdi";
            // 
            // SearchMenu
            // 
            this.SearchMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.SearchParMenuItem,
            this.SearchBudMenuItem});
            // 
            // SearchParMenuItem
            // 
            this.SearchParMenuItem.Index = 0;
            this.SearchParMenuItem.Text = "Parcelu";
            this.SearchParMenuItem.Click += new System.EventHandler(this.SearchMenuItem_Click);
            // 
            // SearchBudMenuItem
            // 
            this.SearchBudMenuItem.Index = 1;
            this.SearchBudMenuItem.Text = "Budovu";
            this.SearchBudMenuItem.Click += new System.EventHandler(this.SearchMenuItem_Click);
            // 
            // TIdentifyForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(289, 403);
            this.Controls.Add(this.KUTextBox);
            this.Controls.Add(this.ParNumberTextBox);
            this.Controls.Add(this.ParCaptionLabel);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.KUCaptionLabel);
            this.Controls.Add(this.SearchToolBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "TIdentifyForm";
            this.ShowInTaskbar = false;
            this.Text = "ISKN View - Identifikace";
            this.Load += new System.EventHandler(this.TIdentifyForm_Load);
            this.tabControl.ResumeLayout(false);
            this.ParTabPage.ResumeLayout(false);
            this.OwnersGroupBox.ResumeLayout(false);
            this.LVTabPage.ResumeLayout(false);
            this.ObjectsGroupBox.ResumeLayout(false);
            this.NeighboursTabPage.ResumeLayout(false);
            this.NeighboursGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
		// ********************
		// PROTECTED DATA FILLING METHODS
		// ********************
		protected void FillObjectsListBox(ArrayList Objects)
		{
			//
			// Clean up the brand new ObjectsListBox
			//
			this.ObjectsListBox.Items.Clear();
			//
			// Fill the ObjectsListBox.
			//
			for (int i = 0; i < Objects.Count; i++)
			{
				// Adds one line per entry as number and type, so Number 15 with Type X gives "15
				// (X)". List positions equal Tel.Objects indices, and the ObjectsMenu handlers
				// index Tel.Objects with SelectedIndex.
				TNemObjectInfo ObjectInfo = Objects[i] as TNemObjectInfo;
				this.ObjectsListBox.Items.Add(
					ObjectInfo.Number + " (" + ObjectInfo.Type + ")");
			}
		}

		protected void FillSubjectsListBox(ArrayList Subjects)
		{
			//
			// Clean up the brand new OwnersListBox
			//
			this.OwnersListBox.Items.Clear();
			//
			// Fill the OwnersListBox.
			//
			for (int i = 0; i < Subjects.Count; i++)
			{
				// Entries that are not TOpSubObjectInfo are skipped; the owner list is only
				// displayed, so its positions need not match Subjects.
				TOpSubObjectInfo Subject = Subjects[i] as TOpSubObjectInfo;
				if (Subject != null)
				{
					this.OwnersListBox.Items.Add(Subject.Name);
				}
			}
		}

		protected void FillNeighboursListBox(ArrayList Objects)
		{
			//
			// Clean up the brand new NeighboursListBox.
			//
			this.NeighboursListBox.Items.Clear();
			//
			// Objects is an ArrayList of parcels 
			//
			if (Objects.Count == 0)
			{
				// An empty result is reported here, and the list stays empty, which disables the
				// two neighbour buttons below.
				System.Windows.Forms.MessageBox.Show(WARN_NO_NEIGHBOURS_FOUND, 
					"Upozornění", System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Information);
			}
			else
			{
				//
				// Fill the NeighboursListBox.
				//
				for (int i = 0; i < Objects.Count; i++)
				{
					// The neighbour menu handlers index Neighbours with the list position, so
					// positions line up only while every entry is a TParObjectInfo and none is
					// skipped here.
					TParObjectInfo ParInfo = Objects[i] as TParObjectInfo;
					if (ParInfo != null)
					{
						this.NeighboursListBox.Items.Add(ParInfo.Number);
					}
				}
			}
			//
			// Control the availability of additional functions. 
			//
			this.NeighZoomButton.Enabled = this.NeighSelectButton.Enabled 
				= this.NeighboursListBox.Items.Count > 0;
		}

		/// <summary>
		/// Returns the first item of pMenu whose DefaultItem is set, or null; the loop condition
		/// stops as soon as one is found. The double-click handlers use it to run the zoom item.
		/// </summary>
		protected MenuItem GetDefaultItem(Menu pMenu)
		{
            int i;
			MenuItem pItem = null;
			for (i = 0; i < pMenu.MenuItems.Count && pItem == null; i++)
			{
				if (pMenu.MenuItems[i].DefaultItem)
				{
					pItem = pMenu.MenuItems[i];
				}
			}
			return pItem;
		}

		/// <summary>
		/// Displays an ObjectInfo object in the form dialog window.
		/// </summary>
		/// <param name="Info"></param>
		public void ShowNemInfo(TNemObjectInfo Info)
		{
			//
			// Assign ObjectInfo reference.
			//
			this._NemInfo = Info;
			//
			// Set ObjectInfo object details.
			// Common items.
			//
			TTelObjectInfo TelInfo = Info.Tel;
			//
			// Edit data of the common object group box
			//
			this.ParCaptionLabel.Text = Info.Type +" : ";
			// The caption and the first tab take the object's Type text, so one page serves both
			// object kinds.
			this.ParTabPage.Text = Info.Type;
			// Writing the two text boxes fires ParNumberTextBox_TextChanged, which enables
			// SearchButton; the SearchButton assignment below disables it again, so it must stay
			// after these lines.
			this.ParNumberTextBox.Text = Info.GetValueString(Info.Number, true);
			this.KUTextBox.Text = Info.GetValueString(Info.KU.Name, true);
			//
			this.LVNumberLabel.Text = Info.GetValueString(TelInfo.LVNumber, true);
			//
			// Fill ObjectsListBox.
			//
			this.FillObjectsListBox(TelInfo.Objects);
			//
			// Fill OwnersListBox.
			//
			this.FillSubjectsListBox(TelInfo.Subjects);
			//
			// Clean up the brand new NeighboursListBox.
			//
			this.NeighboursListBox.Items.Clear();
			//
			// Control the availability of additional functions. 
			//
			this.SearchButton.Enabled = false;
            // The HTML report needs only the object itself, so it is available for any shown
            // result.
            this.ParXMLButton.Enabled = true;

            // Zoom and select need a map feature, so only an IIdentFeatureInfo with a non-null
            // Feature enables them; any other object leaves both disabled.
            this.ParZoomButton.Enabled = this.ParSelectButton.Enabled = (Info is IIdentFeatureInfo &&
                ((IIdentFeatureInfo)Info).Feature != null);

            // The LV page actions work on the whole Tel.Objects list, so they are enabled only
            // when at least one object was listed.
            this.LVXMLButton.Enabled = this.LVZoomButton.Enabled = this.LVSelectButton.Enabled
					= (this.ObjectsListBox.Items.Count > 0);
			//
			this.NeighZoomButton.Enabled = this.NeighSelectButton.Enabled = false;

            
            // Nothing here disables the web button; when KN_URL_BASE is empty it keeps the
            // disabled state that ClearNemInfo set.
            if (this.KN_URL_BASE != "")
            {
                this.ParWebButton.Enabled = true;
            }

            // Neighbour search is offered only for TParObjectInfo, the type whose Neighbours list
            // the neighbour handlers read.
            if (!(Info is TParObjectInfo))
            {
                this.NeghboursSearchButton.Enabled = false;
            }
            else
            {
                this.NeghboursSearchButton.Enabled = true;
            }
        }

		/// <summary>
		/// Returns the form to its empty state: _NemInfo null, texts and lists cleared, result
		/// buttons disabled. Identify and Search call it when nothing is found.
		/// </summary>
		public void ClearNemInfo()
		{
			//
			// Clean up the brand new _NemInfo
			//
			this._NemInfo = null;
			//
			// Clean up the all data in the tabPages
			//
			this.ParCaptionLabel.Text = "Prvek : ";
			this.ParTabPage.Text = "Prvek";
			// Clearing the boxes fires TextChanged, which enables SearchButton, so a new search is
			// possible right after a failed one.
			this.ParNumberTextBox.Text = "";
			this.KUTextBox.Text = "";
			this.LVNumberLabel.Text = "";
			this.ObjectsListBox.Items.Clear();
			this.OwnersListBox.Items.Clear();
			this.NeighboursListBox.Items.Clear();
		
			//
			// Control the availability of additional functions. 
			//
			this.ParXMLButton.Enabled = false;
            this.ParZoomButton.Enabled = false;
            this.ParWebButton.Enabled = false;
			this.ParSelectButton.Enabled = false;
			//
			this.LVXMLButton.Enabled = false;
			this.LVZoomButton.Enabled = false;
			this.LVSelectButton.Enabled = false;
			//
			
			this.NeighZoomButton.Enabled = this.NeighSelectButton.Enabled = false;
		}

        /// <summary>
        /// Reads the URL parts from the XML file named in the settings. The first child of the root
        /// must be a URL element with Base, Par and Bud attributes. Any failure shows a message and
        /// leaves KN_URL_BASE empty, which disables the web actions in ShowNemInfo and the list
        /// menus.
        /// </summary>
        public void SetKN_URL()
        {
            //
            XmlDocument XMLKN_URL = new XmlDocument();
            // With no resolver, the loader does not fetch external resources such as a referenced
            // DTD.
            XMLKN_URL.XmlResolver = null;

            try
            {
                XMLKN_URL.Load(_Identification.Settings.KN_URLFilename);
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(
                    "Nelze otevřít konfigurační soubor \n" +
                    _Identification.Settings.KN_URLFilename +
                    ".\nFunkce nahlížení do KN nebude dostupná.",
                    "Upozornění");

                // Only the base is reset here; KN_URL_BASE is the only value the availability
                // checks test.
                this.KN_URL_BASE = "";
                return;
            }
            //
            try
            {
                // Only the very first child node is checked, so a leading XML comment node fails
                // the test. For an empty root, ChildNodes[0] returns null, and the resulting
                // exception lands in the catch below.
                XmlElement ElKN_URL_Def = null;
                //
                if (XMLKN_URL.DocumentElement.ChildNodes[0].Name == "URL")
                {
                    ElKN_URL_Def = (XmlElement)XMLKN_URL.DocumentElement.ChildNodes[0];
                }
                else
                {
                    // Each problem is raised as an exception carrying the file name, so the single
                    // catch below reports it with the same closing note.
                    StringWriter exp = new StringWriter();
                    exp.WriteLine("V konfiguračním souboru : '" +
                        _Identification.Settings.KN_URLFilename + "'");
                    exp.WriteLine("nebyl nalezen element 'URL'.");
                    throw new System.Exception(exp.ToString());
                }

                //Get the BASE node
                //
                if (ElKN_URL_Def.Attributes.GetNamedItem("Base") == null)
                {
                    StringWriter exp = new StringWriter();
                    exp.WriteLine("V konfiguračním souboru : '" +
                        _Identification.Settings.KN_URLFilename + "'");
                    exp.WriteLine("nebyl nalezen atribut 'Base'.");
                    throw new System.Exception(exp.ToString());
                }
                // Base is stored before Par and Bud are checked; a later failure clears it again
                // in the catch.
                this.KN_URL_BASE = ElKN_URL_Def.Attributes.GetNamedItem("Base").Value;

                //Get the PAR node
                //
                if (ElKN_URL_Def.Attributes.GetNamedItem("Par") == null)
                {
                    StringWriter exp = new StringWriter();
                    exp.WriteLine("V konfiguračním souboru : '" +
                        _Identification.Settings.KN_URLFilename + "'");
                    exp.WriteLine("nebyl nalezen atribut 'Par'.");
                    throw new System.Exception(exp.ToString());
                }
                this.KN_URL_PAR = ElKN_URL_Def.Attributes.GetNamedItem("Par").Value;

                //Get the BUD node
                //
                if (ElKN_URL_Def.Attributes.GetNamedItem("Bud") == null)
                {
                    StringWriter exp = new StringWriter();
                    exp.WriteLine("V konfiguračním souboru : '" +
                        _Identification.Settings.KN_URLFilename + "'");
                    exp.WriteLine("nebyl nalezen element 'Bud'.");
                    throw new System.Exception(exp.ToString());
                }
                this.KN_URL_BUD = ElKN_URL_Def.Attributes.GetNamedItem("Bud").Value;

            }
            catch (Exception exc)
            {
                // All three parts are cleared, so no partly read set remains in use.
                System.Windows.Forms.MessageBox.Show(exc.Message.ToString() +
                    "\nFunkce nahlížení do KN nebude dostupná.",
                    "Upozornění");

                this.KN_URL_BASE = "";
                this.KN_URL_PAR = "";
                this.KN_URL_BUD = "";
                return;
            }
        }

		/// <summary>
		/// Passes X, Y and Flash to _Identification.Identify. With no hit the form is cleared. A
		/// hit without a Row opens only the web page. Any other hit fills the form.
		/// </summary>
		public void Identify(int X, int Y, bool Flash)
		{
			//
			// Change cursor icon.
			//
			IMouseCursor pCursor = new MouseCursorClass();
			pCursor.SetCursor(2);
			//
			// Call identification method.
			//
			TNemObjectInfo Info = (TNemObjectInfo)_Identification.Identify(X, Y, Flash);

            if (Info == null)
            {
				this.ClearNemInfo();
				
				return;
			}

            // For a result with no Row, the form keeps its current contents and only ShowWebInfo
            // runs.
            if ( (Info != null) && (Info.Row == null) )
            {
                //
                //Show web info.
                //
                this.ShowWebInfo(Info);
                //
            }
            else
            {
                this.ShowNemInfo(Info);
            }
		}

		/// <summary>
		/// Builds one envelope that covers every object with a feature, enlarges it by 20% and sets
		/// it as the focus map's extent. Entries that are not IIdentFeatureInfo, or that have no
		/// feature, are ignored; if none remain, it throws EXC_NO_FEATURE_TO_ZOOM.
		/// </summary>
		public void ZoomTo(ArrayList Objects)
		{
			//
			// Is Objects assigned?
			//
			if ((Objects == null) || (Objects.Count == 0))
			{
				// A null or empty list fails before the cursor changes or any envelope is built.
				throw new System.ApplicationException(EXC_NO_FEATURE_TO_ZOOM);
			}

			//
			// Change cursor icon.
			//
			IMouseCursor pCursor = new MouseCursorClass();
			pCursor.SetCursor(2);

            //
            // Create the targeted extent of the active view.
            //
            IEnvelope pEnvelope = new EnvelopeClass();
            IIdentFeatureInfo ObjInfo;
            IEnvelope pFeatureEnvelope;

            //
            // Go across the array of search results.
            //
            for (int i = 0; i < Objects.Count; i++)
            {
                ObjInfo = Objects[i] as IIdentFeatureInfo;
                if (ObjInfo != null && ObjInfo.Feature != null)
                {
                    //
                    // Check if found feature is a symbol point - we cannot
                    // zoom to such object by its extent.
                    //
                    if ((ObjInfo.Feature.Class as IFeatureClass).ShapeType ==
                            esriGeometryType.esriGeometryPoint)
                    {
                        //
                        // Create another envelope and put it points
                        // that are 25 meters far from found symbol point.
                        //
                        pFeatureEnvelope = new EnvelopeClass();

                        // A point has no area to zoom to, so a 50 by 50 map-unit square is built
                        // around it; a point at (1000, 2000) gives (975, 1975) to (1025, 2025).
                        IPoint pPointFeature = (ObjInfo.Feature.Shape) as IPoint;
                        pFeatureEnvelope.PutCoords(
                            pPointFeature.X - 25, pPointFeature.Y - 25,
                            pPointFeature.X + 25, pPointFeature.Y + 25);
                        //
                        //
                        pEnvelope.Union(pFeatureEnvelope);
                    }
                    else
                    {
                        pEnvelope.Union(ObjInfo.Feature.Extent);
                    }
                }
            }
            //
            // Is targeted extent assigned and not empty?
            //
            if (pEnvelope.IsEmpty)
            {
                // Reached when every entry was skipped, for example a list holding only a null
                // _NemInfo.
                throw new System.ApplicationException(EXC_NO_FEATURE_TO_ZOOM);
            }
            // With the ratio flag true, each side is scaled by 1.2 about the centre, so a 100 by
            // 50 envelope becomes 120 by 60.
            pEnvelope.Expand(1.2, 1.2, true);

            //
            // Change extent.
            //
            IActiveView pActiveView = (IActiveView)_Identification.MxDocument.FocusMap;
            pActiveView.Extent = pEnvelope;
			pActiveView.Refresh();
		}

		/// <summary>
		/// Replaces the focus map's selection with the features of the given objects, then redraws
		/// only the selection phase. Throws EXC_NO_FEATURE_TO_SELECT for an empty list or when
		/// nothing got selected.
		/// </summary>
		public void SelectInMap(ArrayList Objects)
		{
			//
			// Is Objects assigned?
			//
			if ((Objects == null) || (Objects.Count == 0))
			{
				throw new System.ApplicationException(EXC_NO_FEATURE_TO_SELECT);
			}
			//
			// Change cursor icon.
			//
			IMouseCursor pCursor = new MouseCursorClass();
			pCursor.SetCursor(2);
			//
			IIdentFeatureInfo ObjInfo;
			//
			IMap pMap = _Identification.MxDocument.FocusMap;
			IActiveView pActiveView = (IActiveView)pMap;
			//
			// Clean up the active map.
			//
			pMap.ClearSelection();

			//
			// Select search results.
			//
			for (int i = 0; i < Objects.Count; i++)
			{
				ObjInfo = Objects[i] as IIdentFeatureInfo;
				// Entries that are not IIdentFeatureInfo are skipped; the others are selected in
				// the layer of their LayerDef.
				if (ObjInfo != null)
				{
					pMap.SelectFeature((ILayer)ObjInfo.LayerDef.Layer, ObjInfo.Feature);
				}
			}
			//
			// Is some feature selected?
			//
			if (pMap.SelectionCount == 0)
			{
				// Checked after the loop because skipped entries can leave nothing selected even
				// when the list was not empty.
				throw new System.ApplicationException(EXC_NO_FEATURE_TO_SELECT);
			}
			//
			// Redraw the selection.
			//
			pActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, null, pActiveView.Extent);
		}

		/// <summary>
		/// Turns Info's generated XML into HTML in a fixed file in the temp folder and opens it
		/// with the program the shell associates with .html. Each call overwrites the same file.
		/// </summary>
		public void ShowInfoInHTML(TObjectInfo Info)
		{
			//
			// Change cursor icon.
			//
			IMouseCursor pCursor = new MouseCursorClass();
			pCursor.SetCursor(2);
			//
			// Generate the temporary XML-file.
			//
			XmlDocument XmlDoc = Info.GenerateXml();
			//
			// Generate the temporary HTML-file.
			//
			string Filename = Path.GetTempPath() + "\\ISKN_info_out.html";
			// FileMode.Create truncates an existing file. The finally closes the stream before
			// Process.Start, so the viewer reads a complete file even after a failed transform.
			FileStream Stream = new FileStream(Filename, FileMode.Create, FileAccess.Write);
			//
			try
			{
				//
				// Transform the XML-file to HTML.
				//
				Info.TransformXmlToHtml(XmlDoc, Stream);
			}
			finally
			{
				if (Stream != null)
				{
					Stream.Close();
				}
			}
			//
			// Display HTML in the Explorer.
			//
			System.Diagnostics.Process.Start(Filename);
		}

        /// <summary>
        /// Method opens URL in internet browser and displays web information
        /// about real estate property with identifiers given by passed parameter object.
        /// </summary>
        /// <param name="NemInfo"></param>
        public void ShowWebInfo(TNemObjectInfo NemInfo)
        {
            // Builds the URL from KN_URL_BASE, KN_URL_PAR or KN_URL_BUD, and the ID, then opens it
            // with Process.Start. The ID is the object's ID when set. Otherwise it is the PAR_ID
            // or BUD_ID field of the row that GetStepTableRow returns for a multi-layer
            // definition, or of the feature itself.
            string url = "";
            //
            if (NemInfo is TParObjectInfo)
            {
                //
                // Parcel ID
                //
                string parID = "";
                // Without an ID, the branches below cast NemInfo to TParFeatureInfo; a non-feature
                // object raises InvalidCastException, which the calling handler's catch shows.
                if (((TParObjectInfo)NemInfo).ID != null)
                {
                    parID = ((TParObjectInfo)NemInfo).ID.ToString();
                }
                else
                    if (((TParFeatureInfo)NemInfo).LayerDef is TIdentificationMultiLayerDef)
                    {
                        //Get the parcel ID through IRow interface
                        //of stepTable. Available only from the TOL parcel layers
                        //through TIdentificationMultiLayerDef class.
                        TParFeatureInfo ParInfo = NemInfo as TParFeatureInfo;
                        // The ID is read from the row that the multi-layer definition returns for
                        // this feature, not from the feature's own fields.
                        IRow stepRowInfo = ((TIdentificationMultiLayerDef)ParInfo.LayerDef).GetStepTableRow(ParInfo.Feature);
                        //
                        parID = stepRowInfo.get_Value(stepRowInfo.Fields.FindField("PAR_ID")).ToString();
                    }
                    else
                    {
                        //Get the parcel ID through IFeature interface.
                        //Parcel layers with PAR_ID attribute in feature table.
                        IFeature pFeature = ((TParFeatureInfo)NemInfo).Feature;
                        parID = pFeature.get_Value(pFeature.Fields.FindField("PAR_ID")).ToString();
                    }
                //
                url = KN_URL_BASE + KN_URL_PAR + parID;
            }
            else if (NemInfo is TBudObjectInfo)
            {
                //
                // Building ID
                //
                string budID = "";
                // Same three sources as the TParObjectInfo branch, with BUD_ID and KN_URL_BUD.
                if (((TBudObjectInfo)NemInfo).ID != null)
                {
                    budID = ((TBudObjectInfo)NemInfo).ID.ToString();
                }
                else
                    if (((TBudFeatureInfo)NemInfo).LayerDef is TIdentificationMultiLayerDef)
                {
                    //Get the building ID through IRow interface
                    //of stepTable. Available only from the TOL building layers
                    //through TIdentificationMultiLayerDef class.
                    TBudFeatureInfo BudInfo = NemInfo as TBudFeatureInfo;
                    IRow stepRowInfo = ((TIdentificationMultiLayerDef)BudInfo.LayerDef).GetStepTableRow(BudInfo.Feature);
                    //
                    budID = stepRowInfo.get_Value(stepRowInfo.Fields.FindField("BUD_ID")).ToString();
                }
                else
                {
                    //Collect the building ID through IFeature interface.
                    //Building layers with BUD_ID attribute in feature table.
                    IFeature pFeature = ((TBudFeatureInfo)NemInfo).Feature;
                    budID = pFeature.get_Value(pFeature.Fields.FindField("BUD_ID")).ToString();
                }
                //
                url = KN_URL_BASE + KN_URL_BUD + budID;
            }
            System.Diagnostics.Process.Start(url);
        }

        /// <summary>
        /// Fills the empty NemInfo built by SearchMenuItem_Click through Find, using the typed
        /// number and the name in KUTextBox. If Row is still null afterwards, the form is cleared;
        /// otherwise the result is shown.
        /// </summary>
        public void Search(TNemObjectInfo NemInfo)
		{
			//
			// Change cursor icon.
			//
			IMouseCursor pCursor = new MouseCursorClass();
			pCursor.SetCursor(2);
			//
			// Reinitialize the workspace of the identification object if required.
			//
			if (_Identification.Workspace == null)
			{
				// FindMapWorkspace is asked only when no workspace is set, so a workspace chosen
				// in the settings dialog is kept.
				_Identification.Workspace = _Identification.FindMapWorkspace();
			}
			//
			// Find an object in the cadastral map.
			//
			NemInfo.Find(ParNumberTextBox.Text, KUTextBox.Text);
			if (NemInfo.Row == null)
			{
				this.ClearNemInfo();
				return;
			}
			//
			// Display the search result in the form.
			//
			this.ShowNemInfo(NemInfo);
		}
		// ********************
		// EVENT HANDLERS
		// ********************
		private void TIdentifyForm_Load(object sender, System.EventArgs e)
		{
			//
			// Show the first tab page by default.
			//
			this.tabControl.SelectedIndex = 0;
		}

		/// <summary>
		/// The dialog starts from the current workspace, and its choice is written back only on OK;
		/// any other result leaves _Identification unchanged.
		/// </summary>
		private void SettingsMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				//
				// Create the settings dialog.
				//
				TSettingsForm SetForm = new TSettingsForm(_Identification);
				//
				SetForm.Workspace = this._Identification.Workspace;
				//
				// Show the settings dialog.
				//
				if (SetForm.ShowDialog(this) == DialogResult.OK)
				{
					// 
					// Update changes in the identification object.
					//
					this._Identification.Workspace = SetForm.Workspace;
				}
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

        #region Help main menu code
		/// <summary>
		/// Displays help user documentation file, if exists. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HelpDocMenuItem_Click(object sender, System.EventArgs e)
		{
			// Opens dokumentace.doc from the running assembly's folder with its associated
			// program; a missing file or handler ends in the catch.
			try
			{
				//
				// Try to display the user help document file.
				//
				string AssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				string Filename = AssemblyPath + @"\dokumentace.doc"; 
				//
				System.Diagnostics.Process.Start(Filename);
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

		private void HelpAboutMenuItem_Click(object sender, System.EventArgs e)
		{
			TAboutForm AboutForm = new TAboutForm();
			//
			AboutForm.ShowDialog();
		}
        #endregion

        #region IdentifyTool button event handling method
		private void ParZoomButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// ZoomTo and SelectInMap take lists, so the current object is wrapped in a
				// one-item list. A null _NemInfo is skipped inside ZoomTo, which then reports
				// EXC_NO_FEATURE_TO_ZOOM.
				ArrayList Objects = new ArrayList();
				//
				Objects.Add(this._NemInfo);
				//
				this.ZoomTo(Objects);
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

		private void ParSelectButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Same one-item wrapping as the zoom button; the current selection is replaced by
				// this object alone.
				ArrayList Objects = new ArrayList();
				//
				Objects.Add(this._NemInfo);
				//
				this.SelectInMap(Objects);
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

		private void ParXMLButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.ShowInfoInHTML(this._NemInfo);
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

        private void ParWebButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.ShowWebInfo(this._NemInfo);
            }
            catch (Exception exc)
            {
                TToolBar.ShowError(exc);
            }
        }
		#endregion
		#region LVs button event handling method
		private void LVZoomButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Zooms to all objects listed on the LV page together; entries without features
				// are skipped inside ZoomTo.
				this.ZoomTo(this._NemInfo.Tel.Objects);
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

		private void LVSelectButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.SelectInMap(this._NemInfo.Tel.Objects);
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

		private void LVXMLButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Reports on the Tel object itself rather than on one of its listed objects.
				this.ShowInfoInHTML(this._NemInfo.Tel);
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}
		#endregion
		#region ObjectsListBox event handling methods
		/// <summary>
		/// Sets item states each time the menu opens. With no selection every item is disabled.
		/// Otherwise zoom and select need a feature, the report item is available, and the web item
		/// follows KN_URL_BASE. The double-click handler also calls it directly.
		/// </summary>
		private void ObjectsMenu_Popup(object sender, System.EventArgs e)
		{
			int i;
			//
			if ((this.ObjectsListBox.Items.Count == 0) || (this.ObjectsListBox.SelectedIndex == -1))
			{
				for (i = 0; i < this.ObjectsMenu.MenuItems.Count; i++)
				{
					this.ObjectsMenu.MenuItems[i].Enabled = false;
				}
				return;
			}
			//
			IIdentFeatureInfo ObjInfo = 
				this._NemInfo.Tel.Objects[this.ObjectsListBox.SelectedIndex] as IIdentFeatureInfo;
			//
			this.ObjectsZoomMenuItem.Enabled = this.ObjectsSelectMenuItem.Enabled 
				= (ObjInfo != null) && (ObjInfo.Feature != null);
			this.ObjectsXMLMenuItem.Enabled = true;

            if (this.KN_URL_BASE != "")
            {
                this.ObjectsKNMenuItem.Enabled = true;
            }
            else
            {
                this.ObjectsKNMenuItem.Enabled = false;
            }
		}

		private void ObjectsZoomMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// SelectedIndex indexes Tel.Objects directly, which works because
				// FillObjectsListBox writes one line per object in the same order.
				ArrayList Objects = new ArrayList();
				//
				Objects.Add(this._NemInfo.Tel.Objects[
					this.ObjectsListBox.SelectedIndex]);
				//
				this.ZoomTo(Objects);
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

		private void ObjectsSelectMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				ArrayList Objects = new ArrayList();
				//
				Objects.Add(this._NemInfo.Tel.Objects[
					this.ObjectsListBox.SelectedIndex]);
				//
				this.SelectInMap(Objects);
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

		private void ObjectsXMLMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.ShowInfoInHTML(this._NemInfo.Tel.Object(
					this.ObjectsListBox.SelectedIndex));
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}
        private void ObjectsKNMenuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The entry is cast to TNemObjectInfo; an entry of another type raises
                // InvalidCastException, which the catch shows.
                this.ShowWebInfo((TNemObjectInfo)this._NemInfo.Tel.Object(
                    this.ObjectsListBox.SelectedIndex));
            }
            catch (Exception exc)
            {
                TToolBar.ShowError(exc);
            }
        }

		private void ObjectsListBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//
			// Make an item under the mouse pointer selected when RightButton clicked.
			//
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// IndexFromPoint returns ListBox.NoMatches (-1) below the last item, which clears
				// the selection, so the popup then disables every item.
				this.ObjectsListBox.SelectedIndex = 
					this.ObjectsListBox.IndexFromPoint(e.X, e.Y);
			}
		}

		private void ObjectsListBox_DoubleClick(object sender, System.EventArgs e)
		{
			//
			// Invoke default menu item
			//
			MenuItem pItem = this.GetDefaultItem(this.ObjectsMenu);
			// Popup runs before the Enabled test so the test reflects the current selection; Popup
			// changes only Enabled, so pItem stays the same item.
			this.ObjectsMenu_Popup(this.ObjectsMenu, new System.EventArgs());
			if (pItem != null && pItem.Enabled)
			{
				pItem.PerformClick();
			}  
		}
		#endregion
		#region SearchToolBar and tools object event handling methods
		/// <summary>
		/// Shared by both text boxes: any edit re-enables SearchButton, which ShowNemInfo disables
		/// after showing a result.
		/// </summary>
		private void ParNumberTextBox_TextChanged(object sender, System.EventArgs e)
		{
			//
			// The find button is active.
			//
			this.SearchButton.Enabled = true;
		}

		private void SearchToolBar_ButtonClick(object sender, 
			System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// A click on the button face opens the same SearchMenu just below the button, at a y
			// of button height plus 1, so both parts of the button lead to the search items.
			this.SearchMenu.Show(this.SearchToolBar,new Point(0, 
				this.SearchToolBar.ButtonSize.Height + 1));
		}

		/// <summary>
		/// Both search items share this handler and are told apart by sender. Each builds an empty
		/// TParFeatureInfo or TBudFeatureInfo and passes it to Search. Its layer definition is the
		/// dedicated Par or Bud layer when that feature class name exists, else the multi-layer
		/// definition at DeboLayerIndex switched by SetSource.
		/// </summary>
		private void SearchMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (sender == this.SearchParMenuItem)
				{
					//
					// Search parcel.
					//
					if (_Identification.LayerExists(
						((TBaseTable)_Identification.Layer(TIdentification.ParLayerIndex).FClass).Name))
					{
						this.Search(new TParFeatureInfo(_Identification, (IRow)null,
							_Identification.Layer(TIdentification.ParLayerIndex)));
					}

                        //FID-5201
                    // Parcely bez SOBR
                    // starý typ - 'hledej parcelu'
                    else
                    {
                        ((_Identification.Layer(TIdentification.DeboLayerIndex) as TIdentificationMultiLayerDef)).SetSource(0);
                        // SetSource(0) runs before Search, so the multi-layer definition is
                        // already switched when Find runs; the building branch below uses 1.
                        this.Search(new TParFeatureInfo(_Identification, (IRow)null,
                            _Identification.Layer(TIdentification.DeboLayerIndex)));
                    }                        
                        //FID-5201-konec
				}
				else
				{
					//
					// Search building.
					//
					if (_Identification.LayerExists(
						((TBaseTable)_Identification.Layer(TIdentification.BudLayerIndex).FClass).Name))
					{
						// Building search with the dedicated layer; the else branch switches the
						// shared multi-layer definition to source 1 instead.
						this.Search(new TBudFeatureInfo(_Identification, (IRow)null,
							_Identification.Layer(TIdentification.BudLayerIndex)));
					}
					else
					{
						//
						// Search in multi building layer.
						//
						(_Identification.Layer(TIdentification.DeboLayerIndex) as 
							TIdentificationMultiLayerDef).SetSource(1);
						//
						this.Search(new TBudFeatureInfo(_Identification, (IRow)null,
							_Identification.Layer(TIdentification.DeboLayerIndex)));
					}                    
				}
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}
		#endregion
		#region NeighboursListBox event handling methods
		/// <summary>
		/// Runs the default zoom item for the double-clicked neighbour, like
		/// ObjectsListBox_DoubleClick.
		/// </summary>
		private void NeighboursListBox_DoubleClick(object sender, System.EventArgs e)
		{
			//
			// Invoke default menu item
			//
			MenuItem pItem = this.GetDefaultItem(this.NeighboursMenu);
			// Popup runs first so pItem.Enabled reflects the current selection and whether the
			// neighbour has a feature.
			this.NeighboursMenu_Popup(this.NeighboursMenu, new System.EventArgs());
			if (pItem != null && pItem.Enabled)
			{
				pItem.PerformClick();
			}  
		}

		private void NeighboursListBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//
			// Make an item under the mouse pointer selected when RightButton clicked.
			//
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// A click below the last item gives -1 and clears the selection, so the popup
				// disables every item.
				this.NeighboursListBox.SelectedIndex = 
					this.NeighboursListBox.IndexFromPoint(e.X, e.Y);
			}
		}
        #region Neighbours button event handling methods
		/// <summary>
		/// Fills the list from the current object's Neighbours; when _NemInfo is not a
		/// TParObjectInfo nothing changes.
		/// </summary>
		private void NeghboursSearchButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				//
				// Change cursor icon.
				//
				IMouseCursor pCursor = new MouseCursorClass();
				pCursor.SetCursor(2);
				//
				// Clean up the NeighboursListBox and collect data.
				//
				TParObjectInfo ParInfo = this._NemInfo as TParObjectInfo;
				if (ParInfo != null)
				{
					this.FillNeighboursListBox(ParInfo.Neighbours);
				}
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

		/// <summary>
		/// The direct cast below is reached only with list items present. Items exist only after
		/// NeghboursSearchButton_Click filled them from a TParObjectInfo, and ShowNemInfo and
		/// ClearNemInfo empty the list whenever _NemInfo changes.
		/// </summary>
		private void NeighboursMenu_Popup(object sender, System.EventArgs e)
		{
			int i;
			//
			if ((this.NeighboursListBox.Items.Count == 0) || (this.NeighboursListBox.SelectedIndex == -1))
			{
				for (i = 0; i < this.NeighboursMenu.MenuItems.Count; i++)
				{
					this.NeighboursMenu.MenuItems[i].Enabled = false;
				}
				return;
			}
			//
			IIdentFeatureInfo ObjInfo = 
				((TParObjectInfo)this._NemInfo).Neighbours[this.
				NeighboursListBox.SelectedIndex] as IIdentFeatureInfo;
			//
			this.NeighboursZoomMenuItem.Enabled = this.NeighboursSelectMenuItem.Enabled 
				= (ObjInfo != null) && (ObjInfo.Feature != null);
			this.NeighboursXMLMenuItem.Enabled = true;

            if (this.KN_URL_BASE != "")
            {
                this.NeighboursKNMenuItem.Enabled = true;
            }
            else
            {
                this.NeighboursKNMenuItem.Enabled = false;
            }
		}

		private void NeighboursZoomMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The as-cast and null test leave the handler doing nothing when the current
				// object is not a TParObjectInfo.
				TParObjectInfo ParInfo = this._NemInfo as TParObjectInfo;
				if (ParInfo != null)
				{
					ArrayList Objects = new ArrayList();
					//
					Objects.Add(ParInfo.Neighbours[
						this.NeighboursListBox.SelectedIndex]);
					//
					this.ZoomTo(Objects);
				}
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

		private void NeighboursSelectMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				TParObjectInfo ParInfo = this._NemInfo as TParObjectInfo;
				if (ParInfo != null)
				{
					ArrayList Objects = new ArrayList();
					//
					Objects.Add(ParInfo.Neighbours[
						this.NeighboursListBox.SelectedIndex]);
					//
					this.SelectInMap(Objects);
				}
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

		private void NeighboursXMLMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				TParObjectInfo ParInfo = this._NemInfo as TParObjectInfo;
				// Neighbour(i) is passed to ShowInfoInHTML with the list position as index,
				// matching the order FillNeighboursListBox used.
				if (ParInfo != null)
				{
					this.ShowInfoInHTML(ParInfo.Neighbour(
						this.NeighboursListBox.SelectedIndex));
				}
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

        /// <summary>
        /// Method shows the information about real estate property
        /// from website of Czech Cadastre.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NeighboursKNMenuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                TParObjectInfo ParInfo = this._NemInfo as TParObjectInfo;
                // The web page is built by ShowWebInfo from the neighbour's ID or PAR_ID value.
                if (ParInfo != null)
                {
                    this.ShowWebInfo(ParInfo.Neighbour(
                        this.NeighboursListBox.SelectedIndex));
                }
            }
            catch (Exception exc)
            {
                TToolBar.ShowError(exc);
            }
        }

		private void NeighZoomButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				TParObjectInfo ParInfo = this._NemInfo as TParObjectInfo;
				if (ParInfo != null)
				{
					// Zooms to all neighbours at once; neighbours without features are skipped
					// inside ZoomTo.
					this.ZoomTo(ParInfo.Neighbours);
				}
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}
		}

		private void NeighSelectButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				TParObjectInfo ParInfo = this._NemInfo as TParObjectInfo;
				if (ParInfo != null)
				{
					// Replaces the map selection with every neighbour that has a feature.
					this.SelectInMap(ParInfo.Neighbours);
				}
			}
			catch (Exception exc)
			{
				TToolBar.ShowError(exc);
			}

		}	
	#endregion		// Neighbours button event handling methods
	#endregion		// NeighboursListBox event handling methods

		/// <summary>
		/// Read-only access to the tool passed to the constructor; Identification exposes the
		/// object that the constructor created.
		/// </summary>
		public TIdentifyTool Tool
		{
			get
			{
				return _Tool;
			}
		}

		public TIdentification Identification
		{
			get
			{
				return _Identification;
			}
		}
    }
}
