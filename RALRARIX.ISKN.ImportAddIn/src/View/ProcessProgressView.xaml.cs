using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// Interaction logic for ProcessProgressView.xaml
    /// </summary>
    public partial class ProcessProgressView : UserControl
    {
        public ProcessProgressView()
        {
            // Builds the progress display from XAML. No code-behind logic is attached.
            InitializeComponent();

        }
    }
}
