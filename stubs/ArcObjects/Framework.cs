// Stands for ESRI's ESRI.ArcGIS.Framework: the dockable window contract a host window implements.
namespace ESRI.ArcGIS.Framework
{
    public interface IDockableWindowDef
    {
        string Caption { get; }
        int ChildHWND { get; }
        string Name { get; }
        object UserData { get; }
        void OnCreate(object hook);
        void OnDestroy();
    }
}
