/*
 * WPF user control code-behind; its constructor only loads the layout declared in XAML.
 */
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// Interaction logic for ProcessProtocolView.xaml
    /// </summary>
    public partial class ProcessProtocolView : UserControl
    {
        public ProcessProtocolView()
        {
            InitializeComponent();
        }


    }
}
