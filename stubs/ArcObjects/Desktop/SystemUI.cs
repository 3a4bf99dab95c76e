// Stands for ESRI's ESRI.ArcGIS.SystemUI: the contracts of commands, tools and toolbars an ArcMap host calls.
namespace ESRI.ArcGIS.SystemUI
{
    public interface ICommand
    {
        string Caption { get; }
        string Name { get; }
        string Category { get; }
        string Message { get; }
        string Tooltip { get; }
        bool Enabled { get; }
        void OnCreate(object hook);
        void OnClick();
    }

    public interface ITool
    {
        int Cursor { get; }
        void OnMouseDown(int button, int shift, int x, int y);
    }

    public interface IItemDef
    {
        string ID { get; set; }
        bool Group { get; set; }
    }

    public interface IToolBarDef
    {
        string Caption { get; }
        string Name { get; }
        int ItemCount { get; }
        void GetItemInfo(int pos, IItemDef itemDef);
    }

    public interface ISystemMouseCursor
    {
        int Cursor { get; }
    }
}
