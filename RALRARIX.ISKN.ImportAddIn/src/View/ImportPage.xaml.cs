/*
 * WPF page with no logic of its own; its constructor only builds the XAML content.
 */
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// ImportPage
    /// </summary>
    public partial class ImportPage : Page
    {
        public ImportPage()
        {
            InitializeComponent();
        }
    }
}
