// Stands for ESRI's ESRI.ArcGIS.ADF.BaseClasses (the base of an ArcMap tool) and ESRI.ArcGIS.ADF.CATIDs
// (component categories a command or toolbar registers in, kept in the registry under its class key).
using Microsoft.Win32;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    public abstract class BaseTool : ICommand, ITool
    {
        protected string m_caption;
        protected string m_name;
        protected string m_message;
        protected string m_toolTip;
        protected string m_category;
        protected bool m_enabled = true;

        public virtual string Caption => m_caption;
        public virtual string Name => m_name;
        public virtual string Category => m_category;
        public virtual string Message => m_message;
        public virtual string Tooltip => m_toolTip;
        public virtual bool Enabled => m_enabled;

        /// <summary>Called once by the host with the application.</summary>
        public abstract void OnCreate(object hook);
        public virtual void OnClick() { }
        public virtual int Cursor => 0;
        public virtual void OnMouseDown(int Button, int Shift, int X, int Y) { }
    }
}

namespace ESRI.ArcGIS.ADF.CATIDs
{
    /// <summary>Writes or removes "Implemented Categories\{catid}" under a class key such as HKEY_CLASSES_ROOT\CLSID\{guid}.</summary>
    internal static class Category
    {
        private const string Root = "HKEY_CLASSES_ROOT\\";

        private static string Key(string regKey, string catid) =>
            (regKey.StartsWith(Root) ? regKey.Substring(Root.Length) : regKey) + "\\Implemented Categories\\" + catid;

        public static void Register(string regKey, string catid) => Registry.ClassesRoot.CreateSubKey(Key(regKey, catid)).Close();
        public static void Unregister(string regKey, string catid) => Registry.ClassesRoot.DeleteSubKey(Key(regKey, catid), false);
    }

    /// <summary>ArcMap commands.</summary>
    public static class MxCommands
    {
        private const string Catid = "{B56A7C42-83D4-11D2-A2E9-080009B6F22B}";
        public static void Register(string regKey) => Category.Register(regKey, Catid);
        public static void Unregister(string regKey) => Category.Unregister(regKey, Catid);
    }

    /// <summary>ArcMap toolbars and menus.</summary>
    public static class MxCommandBars
    {
        private const string Catid = "{B56A7C4A-83D4-11D2-A2E9-080009B6F22B}";
        public static void Register(string regKey) => Category.Register(regKey, Catid);
        public static void Unregister(string regKey) => Category.Unregister(regKey, Catid);
    }
}
