/*
 * WPF page whose constructor does nothing beyond loading its XAML-declared layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// VectorizePage
    /// </summary>
    public partial class VectorizePage : Page
    {
        public VectorizePage()
        {
            InitializeComponent();
        }
    }
}
