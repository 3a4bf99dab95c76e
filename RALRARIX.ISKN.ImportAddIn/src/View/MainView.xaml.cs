/*
 * Code-behind for a WPF user control whose constructor only builds the elements declared in its
 * XAML.
 */
using RALRARIX.ISKN.ImportAddIn.ViewModels;
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }


    }
}
