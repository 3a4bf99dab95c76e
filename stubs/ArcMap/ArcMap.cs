// Stands for ArcMap itself (the application object, its document and the way it creates commands):
// opens a geodatabase as a map of its feature layers, creates the toolbars of the extension
// assemblies and the commands they list by ProgID, calls each command's OnCreate with the
// application, and passes map clicks to the current tool. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace Stubs.ArcMap
{
    public class MxDocument : IDocument, IMxDocument
    {
        public MxDocument(IMap map) { FocusMap = map; }
        public IMap FocusMap { get; }
    }

    public class MxApplication : IApplication, IMxApplication
    {
        private readonly MainForm _window;

        public MxApplication(MxDocument document, MainForm window) { Document = document; _window = window; }
        public IDocument Document { get; }
        public int hWnd => (int)_window.Handle;
        public IScreenDisplay Display => ((IActiveView)((IMxDocument)Document).FocusMap).ScreenDisplay;
    }

    public class ItemDef : IItemDef
    {
        public string ID { get; set; }
        public bool Group { get; set; }
    }

    public class ArcMapHost
    {
        public readonly MapClass Map = new MapClass();
        public readonly MxDocument Document;
        public readonly MxApplication Application;
        public readonly MainForm Window;
        public readonly List<IToolBarDef> ToolBars = new List<IToolBarDef>();
        public readonly List<ICommand> Commands = new List<ICommand>();
        public ITool CurrentTool { get; private set; }

        /// <summary>Extensions loaded when none are given: the ISKN View toolbar.</summary>
        public static readonly string[] DefaultExtensions = { "RALRARIX.ISKNView" };

        public ArcMapHost(string geodatabase, params string[] extensions)
        {
            IWorkspace ws = OpenWorkspace(geodatabase);
            Map.Name = Path.GetFileName(geodatabase.TrimEnd('/', '\\'));
            // points above lines above polygons, as layers are stacked when added to a map
            var classes = new List<IFeatureClass>();
            IEnumDatasetName names = ws.get_DatasetNames(esriDatasetType.esriDTFeatureClass);
            IDatasetName name;
            while ((name = names.Next()) != null) classes.Add(((IFeatureWorkspace)ws).OpenFeatureClass(name.Name));
            foreach (var fc in classes.OrderBy(c => c.ShapeType).ThenBy(c => ((IDataset)c).Name))
                Map.AddLayer(new FeatureLayerClass { FeatureClass = fc, Name = ((IDataset)fc).Name });

            Document = new MxDocument(Map);
            Window = new MainForm(this);
            Application = new MxApplication(Document, Window);
            IEnvelope full = Map.FullExtent;
            full.Expand(1.1, 1.1, true);
            Map.Extent = full;

            foreach (string ext in extensions.Length == 0 ? DefaultExtensions : extensions)
                LoadToolBars(Assembly.Load(ext));
            Window.ShowToolBars();
        }

        /// <summary>A personal geodatabase (.mdb) or a file geodatabase (.gdb folder).</summary>
        public static IWorkspace OpenWorkspace(string path)
        {
            IWorkspaceFactory factory = path.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase)
                ? (IWorkspaceFactory)new AccessWorkspaceFactoryClass() : new FileGDBWorkspaceFactoryClass();
            return factory.OpenFromFile(path, 0);
        }

        /// <summary>Creates every public toolbar of the assembly and the commands it lists (the ProgID is the class's full name).</summary>
        private void LoadToolBars(Assembly assembly)
        {
            foreach (Type t in assembly.GetExportedTypes().Where(t => typeof(IToolBarDef).IsAssignableFrom(t) && !t.IsAbstract))
            {
                var bar = (IToolBarDef)Activator.CreateInstance(t);
                ToolBars.Add(bar);
                for (int i = 0; i < bar.ItemCount; i++)
                {
                    var item = new ItemDef();
                    bar.GetItemInfo(i, item);
                    Type commandType = assembly.GetType(item.ID, true);
                    var command = (ICommand)Activator.CreateInstance(commandType);
                    command.OnCreate(Application);
                    Commands.Add(command);
                }
            }
        }

        /// <summary>
        /// A command button pressed: the command runs its click; a tool becomes the current tool and
        /// the map window shows the tool's cursor.
        /// </summary>
        public void Press(ICommand command)
        {
            command.OnClick();
            if (command is ITool tool)
            {
                CurrentTool = tool;
                Window.MapPanel.Cursor = new System.Windows.Forms.Cursor(new IntPtr(tool.Cursor));
            }
        }

        /// <summary>A mouse button pressed on the map window (device pixels; button 1 left, 2 right, 4 middle).</summary>
        public void MapMouseDown(int button, int shift, int x, int y) => CurrentTool?.OnMouseDown(button, shift, x, y);

        /// <summary>A left click at map coordinates with the first tool of the toolbars, as a user would do it.</summary>
        public void Click(double mapX, double mapY)
        {
            ICommand tool = Commands.First(c => c is ITool);
            if (CurrentTool != tool) Press(tool);
            IPoint p = new PointClass { X = mapX, Y = mapY };
            Map.ScreenDisplay.DisplayTransformation.FromMapPoint(p, out int x, out int y);
            MapMouseDown(1, 0, x, y);
        }
    }
}
