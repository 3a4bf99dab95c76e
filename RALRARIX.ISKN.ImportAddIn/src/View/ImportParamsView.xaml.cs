/*
 * WPF user control code-behind whose constructor only loads the layout declared in the matching
 * XAML.
 */
using ArcGIS.Desktop.Core;
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// Interaction logic for ImportParamsView.xaml
    /// </summary>
    public partial class ImportParamsView : UserControl
    {
        public ImportParamsView()
        {
            InitializeComponent();
        }
    }
}
