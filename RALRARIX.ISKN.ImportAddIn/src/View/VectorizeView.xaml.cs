/*
 * Code-behind for a WPF user control; construction only creates the elements declared in the
 * matching XAML.
 */
using RALRARIX.ISKN.ImportAddIn.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// Interaction logic for VectorizeView.xaml
    /// </summary>
    public partial class VectorizeView : UserControl
    {
        public VectorizeView()
        {
            InitializeComponent();
        }
    }
}
