// Stands for ESRI's ESRI.ArcGIS.Catalog: the GxDialog object filters and the catalog objects they look at.
namespace ESRI.ArcGIS.Catalog
{
    /// <summary>
    /// Only the choose-and-dismiss value is declared here; ArcObjects' enumeration also has
    /// esriDCRDefault and esriDCRShowChildren.
    /// </summary>
    public enum esriDoubleClickResult { esriDCRChooseAndDismiss }

    public interface IGxObject
    {
        string FullName { get; }
    }

    public interface IGxFolder : IGxObject { }

    public interface IGxDatabase : IGxObject
    {
        bool IsRemoteDatabase { get; }
    }

    public interface GxDatabaseServerFolder : IGxObject { }

    public interface IGxObjectFilter
    {
        bool CanChooseObject(IGxObject @object, ref esriDoubleClickResult result);
        bool CanDisplayObject(IGxObject @object);
        bool CanSaveObject(IGxObject Location, string newObjectName, ref bool objectAlreadyExists);
        string Description { get; }
        string Name { get; }
    }

    /// <summary>Shows folders and file geodatabases (.gdb) and lets a file geodatabase be chosen.</summary>
    public abstract class GxFilterFileGeodatabasesClass : IGxObjectFilter
    {
        public virtual bool CanChooseObject(IGxObject @object, ref esriDoubleClickResult result)
        {
            result = esriDoubleClickResult.esriDCRChooseAndDismiss;
            return IsFileGdb(@object);
        }

        public virtual bool CanDisplayObject(IGxObject @object) => @object is IGxFolder || IsFileGdb(@object);

        /// <summary>
        /// Abstract here, unlike ArcObjects' creatable filter class.
        /// </summary>
        public abstract bool CanSaveObject(IGxObject Location, string newObjectName, ref bool objectAlreadyExists);

        public abstract string Description { get; }
        public virtual string Name => "File Geodatabases";

        private static bool IsFileGdb(IGxObject o) =>
            o is IGxDatabase && o.FullName != null && o.FullName.EndsWith(".gdb", System.StringComparison.OrdinalIgnoreCase);
    }
}
