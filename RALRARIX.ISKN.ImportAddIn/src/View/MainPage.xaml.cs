/*
 * WPF page with no behaviour in code; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// MainPage
    /// </summary>
    public partial class MainPage : Page
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
