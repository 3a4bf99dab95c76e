/*
 * Ribbon button whose click defers to the view model's static Show method.
 */
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;

namespace RALRARIX.ISKN.ImportAddIn
{
    internal class ISKNImportDockpane_ShowButton : Button
    {
        protected override void OnClick()
        {
            ISKNImportDockpaneViewModel.Show();
        }
    }
}
