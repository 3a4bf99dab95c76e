/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout on construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// Interaction logic for TabSettingsView.xaml
    /// </summary>
    public partial class TabSettingsView : UserControl
    {
        public TabSettingsView()
        {
            InitializeComponent();
        }
    }
}
