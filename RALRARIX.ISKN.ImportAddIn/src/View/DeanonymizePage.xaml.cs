/*
 * WPF page whose constructor does nothing beyond loading its XAML-declared layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// DeanonymizePage
    /// </summary>
    public partial class DeanonymizePage : Page
    {
        public DeanonymizePage()
        {
            InitializeComponent();
        }
    }
}
