/*
 * WPF user control code-behind with no logic beyond loading its XAML-declared layout.
 */
using RALRARIX.Pro.Components;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    public partial class MainSettingsView : UserControl
    {
        public MainSettingsView()
        {
            InitializeComponent();
        }
    }
}
