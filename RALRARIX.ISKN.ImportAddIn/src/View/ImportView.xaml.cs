/*
 * Code-behind for a WPF user control; the constructor only creates the elements described in its
 * XAML file.
 */
using RALRARIX.ISKN.ImportAddIn.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// Interaction logic for ImportView.xaml
    /// </summary>
    public partial class ImportView : UserControl
    {
        public ImportView()
        {
            InitializeComponent();
        }
    }
}
