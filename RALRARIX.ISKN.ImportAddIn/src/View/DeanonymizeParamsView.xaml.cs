/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using ArcGIS.Desktop.Core;
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// Interaction logic for DeanonymizeParamsView.xaml
    /// </summary>
    public partial class DeanonymizeParamsView : UserControl
    {
        public DeanonymizeParamsView()
        {
            InitializeComponent();
        }
    }
}
