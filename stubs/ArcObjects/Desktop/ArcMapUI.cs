// Stands for ESRI's ESRI.ArcGIS.ArcMapUI: what an ArcMap command sees of the ArcMap application and document.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxApplication
    {
        /// <summary>The display of the map window.</summary>
        IScreenDisplay Display { get; }
    }

    public interface IMxDocument
    {
        IMap FocusMap { get; }
    }
}
