/*
 * Backs an ArcGIS Pro dock pane by creating a MainViewModel, holding a bindable list of tab
 * headers and tracking the selected tab index. The constructor builds three headers. A handler on
 * the main model's PropertyChanged then adds or removes the third header as CurrentView enters or
 * leaves the settings view. Show looks the pane up by its ID and activates it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using RALRARIX.ISKN.ImportAddIn.ViewModels;

namespace RALRARIX.ISKN.ImportAddIn
{
    internal class ISKNImportDockpaneViewModel : ArcGIS.Desktop.Framework.Contracts.DockPane
    {
        /// <summary>
        /// Must equal the ID under which this pane is registered, or Show finds nothing and returns
        /// without any effect.
        /// </summary>
        private const string _dockPaneID = "RALRARIX_ISKN_ImportAddIn_ISKNImportDockpane";

        public MainViewModel MainViewModel { get; set; }

        private ObservableCollection<ArcGIS.Desktop.Framework.Controls.TabControl> _primaryMenuList =
            new ObservableCollection<ArcGIS.Desktop.Framework.Controls.TabControl>();

        private int _selectedPanelHeaderIndex = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="ISKNImportDockpaneViewModel"/> class.
        /// </summary>
        protected ISKNImportDockpaneViewModel()
        {
            // init main model
            MainViewModel = new MainViewModel();
            // Subscribing here lets later CurrentView notifications reshape the tab list; the
            // three headers below are added whatever the starting view is.
            MainViewModel.PropertyChanged += _mainViewModel_PropertyChanged;

            // init tabs
            PrimaryMenuList.Add(new ArcGIS.Desktop.Framework.Controls.TabControl { Text = Properties.Resources.UI_LBL_ACTIONS_TAB });
            PrimaryMenuList.Add(new ArcGIS.Desktop.Framework.Controls.TabControl { Text = Properties.Resources.UI_LBL_PROTOCOL_TAB });
            // The settings header starts present, so the list begins with three entries, which is
            // the count the handler needs before it removes one.
            PrimaryMenuList.Add(new ArcGIS.Desktop.Framework.Controls.TabControl { Text = Properties.Resources.UI_LBL_SETTINGS_TAB });
        }

        private void _mainViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentView":
                    // Example: switching to MainSettingsView with two headers appends a settings
                    // header (count 3). Switching away with three headers removes it again,
                    // leaving two.
                    if (ViewType.MainSettingsView.Equals(MainViewModel.CurrentView))
                    {
                        if (PrimaryMenuList.Count <= 2)
                            PrimaryMenuList.Add(new ArcGIS.Desktop.Framework.Controls.TabControl { Text = Properties.Resources.UI_LBL_SETTINGS_TAB });
                    }
                    else
                    {
                        // Removal happens only at exactly three headers; the header is found by
                        // its resource text, and First throws if no header has that text.
                        if (PrimaryMenuList.Count == 3)
                            PrimaryMenuList.Remove(PrimaryMenuList.Where(t => t.Text == Properties.Resources.UI_LBL_SETTINGS_TAB).First());
                    }
                    break;
            }
        }

        /// <summary>
        /// Show the DockPane.
        /// </summary>
        internal static void Show()
        {
            var pane = ArcGIS.Desktop.Framework.FrameworkApplication.DockPaneManager.Find(_dockPaneID);
            if (pane == null)
                return;

            pane.Activate();
        }

        /// <summary>
        /// Tab Headers
        /// </summary>
        public ObservableCollection<ArcGIS.Desktop.Framework.Controls.TabControl> PrimaryMenuList
        {
            get
            {
                return _primaryMenuList;
            }
        }

        /// <summary>
        /// Selected Tab Index
        /// </summary>
        public int SelectedPanelHeaderIndex
        {
            get
            {
                return _selectedPanelHeaderIndex;
            }
            set
            {
                // Stores the new index and notifies bindings through the base class's change
                // notification.
                SetProperty(ref _selectedPanelHeaderIndex, value, () => SelectedPanelHeaderIndex);
            }
        }
    }
}
