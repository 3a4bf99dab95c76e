using RALRARIX.Pro.Components;
using RALRARIX.Pro.Components.View;
using RALRARIX.Pro.Components.ViewModels;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Controls;
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    public partial class MainSettingsView : UserControl
    {
        /// <summary>
        /// Settings view. The dock pane shows its settings tab only while this view is current.
        /// </summary>
        public MainSettingsView()
        {
            InitializeComponent();
        }
    }
}
