/*
 * Code-behind for a WPF user control; its constructor does nothing beyond building the controls
 * declared in the XAML markup.
 */
using RALRARIX.ISKN.ImportAddIn.ViewModels;
using ArcGIS.Core.Data;
using System.Windows;
using System.Windows.Controls;

namespace RALRARIX.ISKN.ImportAddIn.View
{
    /// <summary>
    /// Interaction logic for DeanonymizeView.xaml
    /// </summary>
    public partial class DeanonymizeView : UserControl
    {
        public DeanonymizeView()
        {
            InitializeComponent();
        }
    }
}
