// Stands for the ArcGIS Pro host (SDK 2.x) around an add-in: the licence level, the main CIM thread
// (QueuedTask) and background tasks, the framework that finds modules and dock panes registered in
// an add-in's Config.daml, the plugin base classes, and the catalog dialogs and message box. No
// window is shown here: dialogs report that nothing was picked, a message box is written to the
// error output and answers with its first button.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;

namespace ArcGIS.Core.Licensing
{
    public enum LicenseLevels { Basic, Standard, Advanced }

    public static class LicenseInformation
    {
        /// <summary>The stand-in runs with a Basic licence.</summary>
        public static LicenseLevels Level => LicenseLevels.Basic;
    }
}

namespace ArcGIS.Core.Threading.Tasks
{
    public sealed class BackgroundProgressor
    {
        BackgroundProgressor() { }
        public static BackgroundProgressor None { get; } = new BackgroundProgressor();
    }

    public static class BackgroundTask
    {
        /// <summary>Runs the action on a thread-pool thread.</summary>
        public static Task Run(Action action, BackgroundProgressor progressor, TaskContinuationOptions continuationOptions = TaskContinuationOptions.None) =>
            Task.Run(action);
    }
}

namespace ArcGIS.Desktop.Framework.Threading.Tasks
{
    public class CancelableProgressor { }

    /// <summary>
    /// The main CIM thread: one thread that runs the queued work items one after another. Work
    /// queued from that thread itself runs at once.
    /// </summary>
    public static class QueuedTask
    {
        static readonly Mct Scheduler = new Mct();

        public static Task Run(Action action) => Run(action, TaskCreationOptions.None);

        public static Task Run(Action action, TaskCreationOptions creationOptions) =>
            Run(() => { action(); return true; }, creationOptions);

        public static Task<T> Run<T>(Func<T> function) => Run(function, TaskCreationOptions.None);

        public static Task<T> Run<T>(Func<T> function, TaskCreationOptions creationOptions)
        {
            if (Thread.CurrentThread == Scheduler.Thread)
            {
                try { return Task.FromResult(function()); }
                catch (Exception e) { return Task.FromException<T>(e); }
            }
            // The work item does not see the main thread's scheduler as its current one: a task it
            // awaits while blocking the thread (GetAwaiter().GetResult()) completes elsewhere.
            return Task.Factory.StartNew(function, CancellationToken.None, (creationOptions & ~TaskCreationOptions.LongRunning) | TaskCreationOptions.HideScheduler, Scheduler);
        }

        public static Task Run(Func<Task> function) => Run<Task>(function).Unwrap();

        sealed class Mct : TaskScheduler
        {
            readonly BlockingCollection<Task> _queue = new BlockingCollection<Task>();
            internal readonly Thread Thread;

            internal Mct()
            {
                Thread = new Thread(() => { foreach (var t in _queue.GetConsumingEnumerable()) TryExecuteTask(t); }) { IsBackground = true, Name = "QueuedTask" };
                Thread.Start();
            }

            public override int MaximumConcurrencyLevel => 1;
            protected override void QueueTask(Task task) => _queue.Add(task);
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => Thread.CurrentThread == Thread && TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() => _queue.ToArray();
        }
    }
}

namespace ArcGIS.Desktop.Framework
{
    using ArcGIS.Desktop.Framework.Contracts;

    /// <summary>
    /// Modules and dock panes are those declared in the Config.daml beside a loaded add-in assembly
    /// (the file's defaultAssembly names the assembly); each is created once, when first asked for.
    /// </summary>
    public static class FrameworkApplication
    {
        static readonly Dictionary<string, object> Created = new Dictionary<string, object>();

        public static DockPaneManager DockPaneManager { get; } = new DockPaneManager();

        public static Module FindModule(string id) => (Module)Find("insertModule", id);

        internal static object Find(string element, string id)
        {
            lock (Created)
            {
                if (Created.TryGetValue(element + "/" + id, out var made)) return made;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location)))
                {
                    var daml = Path.Combine(Path.GetDirectoryName(asm.Location), "Config.daml");
                    if (!File.Exists(daml)) continue;
                    var root = XDocument.Load(daml).Root;
                    if (!string.Equals((string)root.Attribute("defaultAssembly"), Path.GetFileName(asm.Location), StringComparison.OrdinalIgnoreCase)) continue;
                    var el = root.Descendants().FirstOrDefault(e => e.Name.LocalName == element && (string)e.Attribute("id") == id);
                    if (el == null) continue;
                    string cls = (string)el.Attribute("className"), ns = (string)root.Attribute("defaultNamespace");
                    var type = asm.GetType(cls) ?? asm.GetType(ns + "." + cls) ?? throw new TypeLoadException(cls + " (" + daml + ")");
                    return Created[element + "/" + id] = Activator.CreateInstance(type, nonPublic: true);
                }
                return null;
            }
        }
    }

    public sealed class DockPaneManager
    {
        internal DockPaneManager() { }
        public DockPane Find(string damlID) => (DockPane)FrameworkApplication.Find("dockPane", damlID);
    }
}

namespace ArcGIS.Desktop.Framework.Contracts
{
    public abstract class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged([CallerMemberName] string name = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        protected bool SetProperty<T>(ref T backingField, T value, Expression<Func<T>> propertyExpression)
        {
            if (EqualityComparer<T>.Default.Equals(backingField, value)) return false;
            backingField = value;
            NotifyPropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
            return true;
        }
    }

    public abstract class Module
    {
        protected virtual bool CanUnload() => true;
    }

    public abstract class Button
    {
        protected virtual void OnClick() { }
    }

    public abstract class DockPane : PropertyChangedBase
    {
        protected DockPane() { }

        /// <summary>Shows the pane; without windows there is nothing to show.</summary>
        public void Activate() { }
    }
}

namespace ArcGIS.Desktop.Framework.Controls
{
    /// <summary>A tab header of a dock pane.</summary>
    public class TabControl
    {
        public string Text { get; set; }
    }
}

namespace ArcGIS.Desktop.Framework.Dialogs
{
    public static class MessageBox
    {
        /// <summary>No window here: the message goes to the error output and the first button answers.</summary>
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Console.Error.WriteLine("[" + caption + "] " + messageText);
            return button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel ? MessageBoxResult.Yes : MessageBoxResult.OK;
        }
    }
}

namespace ArcGIS.Desktop.Core
{
    public class Item
    {
        internal Item(string path) { Path = path; }
        public string Path { get; }
    }

    public class BrowseProjectFilter
    {
        public BrowseProjectFilter(string id) { }
        public string FileExtension { get; set; }
        public bool BrowsingFilesMode { get; set; }
        public string Name { get; set; }
    }
}

namespace ArcGIS.Desktop.Catalog
{
    using ArcGIS.Desktop.Core;

    public static class ItemFilters
    {
        public const string folders = "esri_browseDialogFilters_folders";
        public const string geodatabases = "esri_browseDialogFilters_geodatabases";
    }

    /// <summary>No window here: ShowDialog reports that nothing was picked.</summary>
    public class OpenItemDialog
    {
        public string Title { get; set; }
        public bool AlwaysUseInitialLocation { get; set; }
        public bool MultiSelect { get; set; }
        public string Filter { get; set; }
        public BrowseProjectFilter BrowseFilter { get; set; }
        public IEnumerable<Item> Items { get; private set; } = new List<Item>();
        public bool? ShowDialog() => false;
    }

    /// <summary>No window here: ShowDialog reports that nothing was picked.</summary>
    public class SaveItemDialog
    {
        public string Title { get; set; }
        public bool AlwaysUseInitialLocation { get; set; }
        public string InitialLocation { get; set; }
        public string DefaultExt { get; set; }
        public BrowseProjectFilter BrowseFilter { get; set; }
        public string FilePath { get; private set; }
        public bool? ShowDialog() => false;
    }
}
