/*
 * WPF user control code-behind whose constructor does nothing but load the layout from its XAML.
 */
using ArcGIS.Desktop.Core;
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// Interaction logic for VectorizeParamsView.xaml
    /// </summary>
    public partial class VectorizeParamsView : UserControl
    {
        public VectorizeParamsView()
        {
            InitializeComponent();
        }
    }
}
