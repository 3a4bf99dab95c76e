/*
 * Code-behind for the import dockpane's user control, which only builds its XAML layout.
 */
using RALRARIX.ISKN.Exceptions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace RALRARIX.ISKN.ImportAddIn
{
    /// <summary>
    /// Interaction logic for ISKNImportDockpaneView.xaml
    /// </summary>
    public partial class ISKNImportDockpaneView : UserControl
    {
        public ISKNImportDockpaneView()
        {
            // Creates and wires the elements declared in XAML, so it must run before any of them
            // is used.
            InitializeComponent();
        }
    }
}
