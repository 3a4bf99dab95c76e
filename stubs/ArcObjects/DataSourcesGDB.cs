// Stands for ESRI's ESRI.ArcGIS.DataSourcesGDB workspace factories: a personal geodatabase (.mdb file), a
// file geodatabase (.gdb folder) and a server (ArcSDE) connection, all kept as stubs/Gdb geodatabases; a
// connection's DATABASE property names the geodatabase.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    public class AccessWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspaceName Create(string path, string Name, IPropertySet ConnectionProperties, int hWnd) =>
            WorkspaceName.Create(path, Name, ".mdb");

        public IWorkspace OpenFromFile(string fileName, int hWnd) => (IWorkspace)new WorkspaceName(fileName).Open();

        public IWorkspace Open(IPropertySet ConnectionProperties, int hWnd) =>
            WorkspaceName.Open(ConnectionProperties, esriWorkspaceType.esriLocalDatabaseWorkspace);
    }

    public class FileGDBWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspaceName Create(string path, string Name, IPropertySet ConnectionProperties, int hWnd) =>
            WorkspaceName.Create(path, Name, ".gdb");

        public IWorkspace OpenFromFile(string fileName, int hWnd) => (IWorkspace)new WorkspaceName(fileName).Open();

        public IWorkspace Open(IPropertySet ConnectionProperties, int hWnd) =>
            WorkspaceName.Open(ConnectionProperties, esriWorkspaceType.esriLocalDatabaseWorkspace);
    }

    /// <summary>A connection to a geodatabase on a database server (a remote workspace).</summary>
    public class SdeWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspaceName Create(string path, string Name, IPropertySet ConnectionProperties, int hWnd) =>
            throw new System.Runtime.InteropServices.COMException("A server geodatabase is not created through a connection file here.");

        public IWorkspace OpenFromFile(string fileName, int hWnd) =>
            throw new System.Runtime.InteropServices.COMException("A server geodatabase is not opened through a connection file here.");

        public IWorkspace Open(IPropertySet ConnectionProperties, int hWnd) =>
            WorkspaceName.Open(ConnectionProperties, esriWorkspaceType.esriRemoteDatabaseWorkspace);
    }
}
