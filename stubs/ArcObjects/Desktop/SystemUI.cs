// Stands for ESRI's ESRI.ArcGIS.SystemUI: the contracts of commands, tools and toolbars an ArcMap host
// calls, and the system's mouse cursors (WinForms' cursors; the identify cursor is the help cursor).
using System.Windows.Forms;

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

    public enum esriSystemMouseCursor { esriSystemMouseCursorDefault = 0, esriSystemMouseCursorIdentify = 1 }

    public interface ISystemMouseCursor
    {
        /// <summary>The handle of the loaded cursor.</summary>
        int Cursor { get; }
        void Load(esriSystemMouseCursor cursorID);
    }

    public class SystemMouseCursorClass : ISystemMouseCursor
    {
        public int Cursor { get; private set; }

        public void Load(esriSystemMouseCursor cursorID) =>
            Cursor = (int)(cursorID == esriSystemMouseCursor.esriSystemMouseCursorIdentify ? Cursors.Help : Cursors.Default).Handle;
    }
}
