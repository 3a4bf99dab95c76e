/*
 * Drives the add-in's main panel. Its commands check, format, unformat, clear, import VFK data
 * into, vectorize and deanonymize a file geodatabase, and switch between the main settings,
 * import, vectorize and deanonymize pages. Most operations follow one pattern: set IsBusy, queue
 * ISKN actions on Process.Actions, await Process.ProcessActions, and often rerun
 * PerformInputChecks to refresh the state flags. Those flags (DoesGDBExist, DoesContainISKNDM,
 * DoesContainISKNElements) and IsBusy decide which commands can execute. Changes to the
 * geodatabase path and to the VFK document list in Settings reach this class through event
 * handlers, which must be attached again whenever Settings is replaced.
 */
using RALRARIX.Pro.Components.MVVM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Framework.Dialogs;
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.ImportAddIn.Actions;
using RALRARIX.ISKN.Vfk;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.IO;
using System.Text.RegularExpressions;
using ArcGIS.Desktop.Core;
using MessageBox = ArcGIS.Desktop.Framework.Dialogs.MessageBox;

namespace RALRARIX.ISKN.ImportAddIn.ViewModels
{
    /// <summary>
    /// Holds the panel's page selection, the busy state and the geodatabase state flags, and builds
    /// the ISKN action sequences for each user operation.
    /// </summary>
    public class MainViewModel : ObservableObject
    {
        /// <summary>
        /// Each command field is filled on first access of its property, so the view and
        /// RaiseCanExecuteChanged always work with the same command instance.
        /// </summary>
        private DelegateCommand _createDMCommand;
        private DelegateCommand _deleteDMCommand;
        private DelegateCommand _deleteDataCommand;
        private DelegateCommand _vectorizeCommand;
        private DelegateCommand _importCommand;
        private DelegateCommand _deanonymizeCommand;
        private DelegateCommand _showImportPageCommand;
        private DelegateCommand _showVectorizePageCommand;
        private DelegateCommand _showDeanonymizePageCommand;
        private DelegateCommand _showMainPageCommand;

        private DelegateCommand _resetSettingsCommand;

        /// <summary>
        /// Page currently shown by the view, switched by the Show*Page commands and reset to
        /// MainSettingsView after long operations.
        /// </summary>
        private ViewType _currentView;

        /// <summary>
        /// Shared lock for the UI: while true, every command's can-execute check returns false.
        /// </summary>
        private bool _isBusy = false;

        /// <summary>
        /// True when the last input check found a geodatabase without the ISKN data model;
        /// OnCreateDMExecute then skips its confirmation dialog.
        /// </summary>
        private bool _isDMUncomplete = false;
        private bool _doesContainISKNDM;

        private SettingsViewModel _settings;


        /// <summary>
        /// The execute lambda awaits the handler, so the command stays busy only as far as the
        /// handler itself sets IsBusy; enablement comes from CanCreateDMExecute.
        /// </summary>
        public DelegateCommand CreateDMCommand
        {
            get
            {
                return _createDMCommand ?? (_createDMCommand = new DelegateCommand(
                    async parameter => await OnCreateDMExecute(parameter),
                    parameter => CanCreateDMExecute()
                ));
            }
        }

        public DelegateCommand DeleteDMCommand
        {
            get
            {
                return _deleteDMCommand ?? (_deleteDMCommand = new DelegateCommand(
                        async parameter => await OnDeleteDMExecute(parameter),
                        parameter => CanDeleteDMExecute()
                    ));
            }
        }
        public DelegateCommand DeleteDataCommand
        {
            get
            {
                return _deleteDataCommand ?? (_deleteDataCommand = new DelegateCommand(
                        async parameter => await OnDeleteDataExecute(parameter),
                        parameter => CanDeleteDataExecute()
                    ));
            }
        }

        public DelegateCommand VectorizeCommand
        {
            get
            {
                return _vectorizeCommand ?? (_vectorizeCommand = new DelegateCommand(
                        async parameter => await OnVectorizeExecute(parameter),
                        parameter => CanVectorizExecute()
                    ));
            }
        }


        public DelegateCommand ImportCommand
        {
            get
            {
                return _importCommand ?? (_importCommand = new DelegateCommand(
                        async parameter => await OnImportExecute(parameter),
                        parameter => CanImportExecute()
                    ));
            }
        }

        public DelegateCommand DeanonymizeCommand
        {
            get
            {
                return _deanonymizeCommand ?? (_deanonymizeCommand = new DelegateCommand(
                        async parameter => await OnDeanonymizeExecute(parameter),
                        parameter => CanDeanonymizeExecute()
                    ));
            }
        }

        public DelegateCommand ShowImportPageCommand
        {
            get
            {
                return _showImportPageCommand ?? (_showImportPageCommand = new DelegateCommand(
                        async parameter => await OnShowImportPageExecute(parameter),
                        parameter => CanShowImportPageExecute()
                    ));
            }
        }

        public DelegateCommand ShowVectorizePageCommand
        {
            get
            {
                return _showVectorizePageCommand ?? (_showVectorizePageCommand = new DelegateCommand(
                        async parameter => await OnShowVectorizePageExecute(parameter),
                        parameter => CanShowVectorizePageExecute()
                    ));
            }
        }

        public DelegateCommand ShowDeanonymizePageCommand
        {
            get
            {
                return _showDeanonymizePageCommand ?? (_showDeanonymizePageCommand = new DelegateCommand(
                        parameter => OnShowDeanonymizePageExecute(parameter),
                        parameter => CanShowDeanonymizePageExecute()
                    ));
            }
        }

        public DelegateCommand ShowMainPageCommand
        {
            get
            {
                return _showMainPageCommand ?? (_showMainPageCommand = new DelegateCommand(
                        parameter => OnShowMainPageExecute(parameter),
                        parameter => CanShowMainPageExecute()
                    ));
            }
        }

        /// <summary>
        /// Setting this raises PropertyChanged every time, even when the value does not change, so
        /// the view can rebind to the same page.
        /// </summary>
        public ViewType CurrentView
        {
            get { return _currentView; }
            set
            {
                _currentView = value;
                OnPropertyChanged("CurrentView");
            }
        }

        /// <summary>
        /// Setting this also sets IsBusy on Process and Settings and refreshes all command states.
        /// Both objects must therefore exist before IsBusy is first assigned; the constructor
        /// leaves it at its field default for that reason.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");

                // Copies the new value from the backing field through the getter, so Process and
                // Settings always match this view model's state.
                Process.IsBusy = IsBusy;
                Settings.IsBusy = IsBusy;

                // Changes to the state flags made during an operation become visible to the
                // commands here, when the operation's finally block sets IsBusy back to false.
                RaiseCanExecuteChanged();
            }
        }

        public bool IsDMUncomplete
        {
            get { return _isDMUncomplete; }
            set
            {
                _isDMUncomplete = value;
                OnPropertyChanged("IsDMUncomplete");
            }
        }

        public bool DoesContainISKNDM
        {
            get { return _doesContainISKNDM; }
            set
            {
                _doesContainISKNDM = value;
                OnPropertyChanged("DoesContainISKNDM");
            }
        }
        /// <summary>
        /// These two raise no PropertyChanged, so the UI picks up their changes only through the
        /// command refresh in RaiseCanExecuteChanged.
        /// </summary>
        public bool DoesContainISKNElements { get; set; }
        public bool DoesGDBExist { get; set; }

        public ProcessViewModel Process { get; set; }

        public SettingsViewModel Settings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                OnPropertyChanged("Settings");
            }
        }

        public DelegateCommand ResetSettingsCommand
        {
            get
            {
                return _resetSettingsCommand ?? (_resetSettingsCommand = new DelegateCommand(
                        parameter => OnResetSettingsExecute(parameter),
                        parameter => CanResetSettingsExecute()
                    ));
            }
        }

        /// <summary>
        /// Starts with every state flag false and the main settings page, then subscribes to
        /// Settings so that a later geodatabase path check fills the flags.
        /// </summary>
        public MainViewModel()
        {
            try
            {
                DoesContainISKNElements = false;
                DoesGDBExist = false;
                DoesContainISKNDM = false;

                // Settings must be created before Process is used and before its events are
                // subscribed; the subscriptions below are repeated in OnResetSettingsExecute for
                // any replacement instance.
                Settings = new SettingsViewModel();
                Process = new ProcessViewModel();

                CurrentView = ViewType.MainSettingsView;

                Settings.PropertyChanged += this.SettingsChangedHandler;
                Settings.VfkDocuments.CollectionChanged += VfkDocuments_CollectionChanged;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                if (ex.InnerException != null)
                    message += Environment.NewLine + ex.InnerException.Message;

                MessageBox.Show(
                    message,
                    Properties.Resources.LBL_ERROR,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Adding or removing VFK documents changes whether CanShowImportPageExecute can pass, so
        /// only that command is refreshed.
        /// </summary>
        private void VfkDocuments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ShowImportPageCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Async void event handler, so exceptions are caught inside it. Only the GdbPathExists and
        /// IsBusy notifications from Settings are acted on.
        /// </summary>
        private async void SettingsChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "GdbPathExists":
                    if (Settings.GdbPathExists)
                    {
                        try
                        {
                            // SetUsedTemplate decides whether the geodatabase is checked further.
                            // When it returns false, the geodatabase counts as existing but
                            // without model or elements, so only CreateDMCommand can become
                            // available among the geodatabase commands.
                            if (await Settings.SetUsedTemplate())
                                await PerformInputChecks();
                            else
                            {
                                DoesGDBExist = true;
                                DoesContainISKNElements = false;
                                DoesContainISKNDM = false;
                                RaiseCanExecuteChanged();
                            }

                        }
                        catch (Exception ex)
                        {
                            // PerformInputChecks sets IsBusy to true and has no finally block, so
                            // a failure there is undone here.
                            IsBusy = false;
                            string message = ex.Message;
                            if (ex.InnerException != null)
                                message += Environment.NewLine + ex.InnerException.Message;

                            MessageBox.Show(
                                message,
                                Properties.Resources.LBL_ERROR,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error
                            );
                        }

                    }
                    else
                    {
                        // A path that does not exist clears all three flags, which disables every
                        // command that needs a geodatabase.
                        DoesGDBExist = false;
                        DoesContainISKNElements = false;
                        DoesContainISKNDM = false;
                        RaiseCanExecuteChanged();

                    }
                    break;

                // CanResetSettingsExecute also reads Settings.IsBusy, so a busy change reported by
                // Settings must refresh that command.
                case "IsBusy":
                    ResetSettingsCommand.RaiseCanExecuteChanged();
                    break;

            }
        }

        /// <summary>
        /// Every command that depends on IsBusy or the state flags is refreshed. This is called
        /// whenever one of those values changes outside the view's own bindings.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            CreateDMCommand.RaiseCanExecuteChanged();
            DeleteDMCommand.RaiseCanExecuteChanged();
            DeleteDataCommand.RaiseCanExecuteChanged();
            VectorizeCommand.RaiseCanExecuteChanged();
            ImportCommand.RaiseCanExecuteChanged();
            DeanonymizeCommand.RaiseCanExecuteChanged();
            ShowImportPageCommand.RaiseCanExecuteChanged();
            ShowVectorizePageCommand.RaiseCanExecuteChanged();
            ShowDeanonymizePageCommand.RaiseCanExecuteChanged();
            ResetSettingsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Queues an ISKNInputCheckAction built from the selected template's file, runs the queue,
        /// and copies the three results back into the state flags. IsDMUncomplete is derived from
        /// them: for example, DoesGDBExist true and DoesContainISKNDM false gives true, and every
        /// other combination gives false.
        /// </summary>
        private async System.Threading.Tasks.Task PerformInputChecks()
        {
            IsBusy = true;

            var action = new ISKNInputCheckAction(Settings.GdbPath, Settings.Config)
            {
                Template = new VfkDocument(Settings.SelectedTemplate.FilePath)
            };
            Process.Actions.Add(action);
            await Process.ProcessActions();
            DoesGDBExist = action.DoesGDBExist;
            DoesContainISKNDM = action.DoesContainISKNDM;
            DoesContainISKNElements = action.DoesContainISKNElements;
            if (DoesGDBExist && !DoesContainISKNDM)
                IsDMUncomplete = true;
            else
                IsDMUncomplete = false;

            // IsBusy returns to false only on success; callers reset it in their own finally or
            // catch blocks when this throws.
            IsBusy = false;
        }


        /// <summary>
        /// Builds a new scratch geodatabase path from six random characters taken from a
        /// 62-character alphabet, for example "aB3xQ9" gives ScratchFolder combined with
        /// "aB3xQ9.gdb". The full path is added to the caller's list, so the list keeps the order
        /// in which scratch geodatabases were created.
        /// </summary>
        private string GetPath(ref List<string> paths){

            Random random = new Random();
            string rndName = new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", 6).Select(s => s[random.Next(s.Length)]).ToArray());
            while (paths.Contains(rndName))
                rndName = new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", 6).Select(s => s[random.Next(s.Length)]).ToArray());

            rndName = rndName + ".gdb";
            string trgPath = Path.Combine(Settings.Config.ImportParams.ScratchFolder, rndName);
            paths.Add(trgPath);

            return trgPath;
        }

        /// <summary>
        /// Runs the geoprocessing Copy tool and blocks until it finishes. A failed result is turned
        /// into an ISKNException whose message names the input path.
        /// </summary>
        private void Copy(string input, string output)
        {
            var values = Geoprocessing.MakeValueArray(input, output);

            // The outputs are added to the map and project items are refreshed.
            var task = Geoprocessing.ExecuteToolAsync("Copy_management", values, null, null, null, GPExecuteToolFlags.AddOutputsToMap | GPExecuteToolFlags.RefreshProjectItems);
            task.Wait();
            if (task.Result.IsFailed)
                throw new ISKNException(string.Format(Properties.Resources.ERR_COPY_FGDB, input),
                                                          (Exception)task.Exception);

        }

        /// <summary>
        /// The CreateFileGDB tool takes the parent folder and the geodatabase name separately, so
        /// the full path is split here; for example, "C:\tmp\aB3xQ9.gdb" gives "C:\tmp" and
        /// "aB3xQ9.gdb".
        /// </summary>
        private void CreateFGDB(string path)
        {
            var output = Path.GetDirectoryName(path);
            var name = Path.GetFileName(path);

            var values = Geoprocessing.MakeValueArray(output, name);

            var task = Geoprocessing.ExecuteToolAsync("CreateFileGDB_management", values, null, null, null, GPExecuteToolFlags.AddOutputsToMap | GPExecuteToolFlags.RefreshProjectItems);
            task.Wait();
            if (task.Result.IsFailed)
                throw new ISKNException(string.Format(Properties.Resources.ERR_CREATE_FGDB, output),
                                                          (Exception)task.Exception);
        }

        /// <summary>
        /// Prepares parallel import. It creates one scratch geodatabase and formats it once, then
        /// copies that formatted geodatabase for every further VFK document, so each copy already
        /// has the schema. One import action is queued per document, each targeting its own scratch
        /// geodatabase. For example, three documents give one created and two copied geodatabases,
        /// three queued imports, and a returned list whose position i matches VfkDocuments[i].
        /// </summary>
        private async System.Threading.Tasks.Task<List<string>> CreateFGDBAndFormat()
        {
            var fgdbPaths = new List<string>();
            var originalPath = GetPath(ref fgdbPaths);
            CreateFGDB(originalPath);


            // Any actions the caller queued before this call are still in Process.Actions ahead of
            // this format action when ProcessActions is awaited.
            ISKNAction action = new ISKNFormatAction(originalPath, Settings.Config)
            {
                Template = new VfkDocument(Settings.SelectedTemplate.FilePath)
            };
            Process.Actions.Add(action);
            await Process.ProcessActions();

            // The import actions are only queued here, not run; the caller runs them afterwards.
            // ElementAt(0) requires at least one VFK document.
            action = new ISKNImportAction(originalPath, Settings.Config)
            {
                Document = new VfkDocument(Settings.VfkDocuments.ElementAt(0)),
                Template = Settings.SelectedTemplate
            };
            Process.Actions.Add(action);


            // Starts at 1 because document 0 already targets the original scratch geodatabase.
            // Each copy is made after the format has run, so it carries the formatted schema.
            for (int i = 1; i < Settings.VfkDocuments.Count; i++)
            {
                var trgPath = GetPath(ref fgdbPaths);
                Copy(originalPath, trgPath);

                action = new ISKNImportAction(trgPath, Settings.Config)
                {
                    Document = new VfkDocument(Settings.VfkDocuments.ElementAt(i)),
                    Template = Settings.SelectedTemplate
                };
                Process.Actions.Add(action);
            }
          
            return fgdbPaths;
        }

        /// <summary>
        /// Formatting is offered only for an existing geodatabase that does not yet hold the ISKN
        /// data model.
        /// </summary>
        private bool CanCreateDMExecute()
        {
            if (!IsBusy && DoesGDBExist)
            {
                if (!DoesContainISKNDM)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Asks for confirmation unless the last check marked the model as incomplete, then formats
        /// the geodatabase with the selected template and checks it again so the flags match the
        /// new state.
        /// </summary>
        private async System.Threading.Tasks.Task OnCreateDMExecute(object parameter)
        {
            IsBusy = true;

            try
            {
                MessageBoxResult result = MessageBoxResult.Yes;
                if (!IsDMUncomplete)
                    result = MessageBox.Show(
                        string.Format(
                            Properties.Resources.MSG_FORMATING,
                            Regex.Match(Settings.SelectedTemplate.Name, @"\d+[.]\d+").Value),
                        Properties.Resources.CAPTION_FORMATING,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question
                    );


                if (result == MessageBoxResult.Yes)
                {
                    var action = new ISKNFormatAction(Settings.GdbPath, Settings.Config)
                    {
                        Template = new VfkDocument(Settings.SelectedTemplate.FilePath)
                    };
                    Process.Actions.Add(action);
                    await Process.ProcessActions();

                    await PerformInputChecks();
                }
            }
            finally
            {
                IsBusy = false;
            }

        }
        /// <summary>
        /// Removing the model is offered only when the last check found it in an existing
        /// geodatabase.
        /// </summary>
        private bool CanDeleteDMExecute()
        {
            if (!IsBusy && DoesGDBExist)
            {
                if (DoesContainISKNDM)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// After a confirmed unformat, the flags are set directly instead of rerunning
        /// PerformInputChecks. The geodatabase remains, but without the model or data. The finally
        /// block's IsBusy change then refreshes the commands.
        /// </summary>
        private async System.Threading.Tasks.Task OnDeleteDMExecute(object parameter)
        {
            IsBusy = true;

            try
            {
                var result = MessageBox.Show(
                             Properties.Resources.MSG_UNFORMATING,
                             Properties.Resources.CAPTION_UNFORMATING,
                             MessageBoxButton.YesNo,
                             MessageBoxImage.Question
                );

                if (result == MessageBoxResult.Yes)
                {
                    var action = new ISKNUnformatAction(Settings.GdbPath, Settings.Config)
                    {
                        Template = new VfkDocument(Settings.SelectedTemplate.FilePath)
                    };
                    Process.Actions.Add(action);
                    await Process.ProcessActions();

                    DoesGDBExist = true;
                    DoesContainISKNDM = false;
                    DoesContainISKNElements = false;
                }
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// When TruncateBefore is set, the user must confirm with OK that rows will be deleted
        /// before vectorizing; any other answer returns without queuing anything. The flags are
        /// rechecked afterwards because vectorizing changes the geodatabase contents.
        /// </summary>
        private async System.Threading.Tasks.Task OnVectorizeExecute(object parameter)
        {
            IsBusy = true;
            try
            {

                if (Settings.Config.VectorizeParams.TruncateBefore)
                {
                    var result = MessageBox.Show(
                                     Properties.Resources.MSG_VECTORIZATION_DELETE_ROWS,
                                     Properties.Resources.CAPTION_VECTORIZATION,
                                     MessageBoxButton.OKCancel,
                                     MessageBoxImage.Exclamation
                                 );
                    if (result != MessageBoxResult.OK)
                    {
                        IsBusy = false;
                        return;
                    }
                }

                var action = new ISKNVectorizeAction(Settings.GdbPath, Settings.Config);

                Process.Actions.Add(action);

                // The page returns to the main settings view before the run, so the progress shown
                // there stays visible.
                CurrentView = ViewType.MainSettingsView;
                await Process.ProcessActions();

                await PerformInputChecks();
            }
            finally
            {
                IsBusy = false;
            }

        }
        /// <summary>
        /// Only the busy state gates vectorizing; the geodatabase flags are checked by the page
        /// command that leads here.
        /// </summary>
        private bool CanVectorizExecute()
        {
            if (IsBusy)
                return false;
            return true;
        }
        /// <summary>
        /// Queues and runs a single deanonymize action against the current geodatabase. The flags
        /// are not rechecked afterwards.
        /// </summary>
        private async System.Threading.Tasks.Task OnDeanonymizeExecute(object parameter)
        {
            IsBusy = true;
            try
            {
                var action = new ISKNDeanonymizeAction(Settings.GdbPath, Settings.Config)
                {
                    Template = new VfkDocument(Settings.SelectedTemplate.FilePath)
                };

                Process.Actions.Add(action);

                CurrentView = ViewType.MainSettingsView;
                await Process.ProcessActions();
            }
            finally
            {
                IsBusy = false;
            }
        }
        private bool CanDeanonymizeExecute()
        {
            if (IsBusy)
                return false;
            return true;
        }
        /// <summary>
        /// Builds the whole import sequence in order: before-import, then either parallel scratch
        /// imports plus a merge or one serial import per document, then after-import, a duplicity
        /// check and, when requested, vectorization. All failures end in the error dialog of the
        /// outer catch.
        /// </summary>
        private async System.Threading.Tasks.Task OnImportExecute(object parameter)
        {
            IsBusy = true;
            try
            {
                var doDelete = false;
                // doDelete records that vectorization was requested and, if truncation applies,
                // confirmed; it appends a vectorize action at the end of the sequence.
                if (Settings.DoVectorize)
                {

                    if (Settings.Config.VectorizeParams.TruncateBefore)
                    {
                        var result = MessageBox.Show(
                                         Properties.Resources.MSG_VECTORIZATION_DELETE_ROWS,
                                         Properties.Resources.CAPTION_VECTORIZATION,
                                         MessageBoxButton.OKCancel,
                                         MessageBoxImage.Exclamation
                                     );
                        if (result != MessageBoxResult.OK)
                        {
                            IsBusy = false;
                            return;
                        }
                    }
                    doDelete = true;
                }


                // The VFK documents are converted once and the same list is shared by the
                // before-import, serial import and after-import actions.
                var documents = Settings.VfkDocuments.Select(x => new VfkDocument(x)).ToList();
                ISKNAction action = new ISKNBeforeImportAction(Settings.GdbPath, Settings.Config)
                {
                    Template = Settings.SelectedTemplate,
                    VfkDocuments = documents
                };
                Process.Actions.Add(action);

                // In parallel mode the scratch geodatabases are created and filled first, so the
                // view switches to the main page before that work starts. The merge action then
                // receives their paths.
                if (Settings.Config.ImportParams.DoParalelImport)
                {
                    CurrentView = ViewType.MainSettingsView;

                    var fgdbPaths = await CreateFGDBAndFormat();

                    // Runs the scratch import actions queued by CreateFGDBAndFormat before the
                    // merge action that reads their results is queued.
                    await Process.ProcessBackgroundActions();

                    action = new ISKNMergeDataAction(Settings.GdbPath, Settings.Config)
                    {
                        Template = new VfkDocument(Settings.SelectedTemplate.FilePath),
                        FGDBPaths = fgdbPaths
                    };
                    Process.Actions.Add(action);
                    fgdbPaths = null;
                }
                else
                {
                    // Serial mode queues one import per document directly into the target
                    // geodatabase, in the order of the document list.
                    foreach (var document in documents)
                    {
                        action = new ISKNImportAction(Settings.GdbPath, Settings.Config)
                        {
                            Document = document,
                            Template = Settings.SelectedTemplate
                        };
                        Process.Actions.Add(action);
                    }
                }



                action = new ISKNAfterImportAction(Settings.GdbPath, Settings.Config)
                {
                    Template = Settings.SelectedTemplate,
                    VfkDocuments = documents
                };
                Process.Actions.Add(action);

                // The duplicity check uses only the first document; ElementAt(0) throws on an
                // empty list, which ends in the error dialog.
                action = new ISKNDuplicityCheckAction(Settings.GdbPath, Settings.Config)
                {
                    Document = documents.ElementAt(0),
                    Template = new VfkDocument(Settings.SelectedTemplate.FilePath)
                };
                Process.Actions.Add(action);

                if (doDelete)
                {
                    action = new ISKNVectorizeAction(Settings.GdbPath, Settings.Config);

                    Process.Actions.Add(action);
                }

                try
                {
                    await Process.ProcessActions();
                }
                catch (System.Exception)
                {
                    // On failure the remaining queued actions are dropped before rethrowing, so
                    // they cannot run with a later operation; the outer catch reports the error.
                    Process.Actions.Clear();
                    throw;
                }

                CurrentView = ViewType.MainSettingsView;

                await Process.ProcessActions();

                // The flags are refreshed after the import, so page and data commands reflect the
                // newly imported elements.
                await PerformInputChecks();

                action = null;
                documents = null;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                if (ex.InnerException != null)
                    message += Environment.NewLine + ex.InnerException.Message;

                MessageBox.Show(
                    message,
                    Properties.Resources.LBL_ERROR,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Only the busy state gates the import itself; CanShowImportPageExecute checks the
        /// geodatabase and the input files before the import page can be reached.
        /// </summary>
        private bool CanImportExecute()
        {
            if (IsBusy)
                return false;
            return true;
        }
        /// <summary>
        /// Decides how the import page is reached. With an existing model, the VFK and geodatabase
        /// versions must match (result stays None). Without a model, the user may accept automatic
        /// formatting (Yes) or decline (No, nothing further happens). For None or a successful Yes,
        /// the model's feature classes and tables are loaded before the page is shown.
        /// </summary>
        private async System.Threading.Tasks.Task OnShowImportPageExecute(object parameter)
        {
            IsBusy = true;
            try
            {
                var result = MessageBoxResult.None;
                if (DoesContainISKNDM)
                {
                    try
                    {
                        // A version mismatch or a failure in the comparison leaves the current
                        // page unchanged.
                        var isMatched = await Settings.IsDocumentVersionIdentical();
                        if (!isMatched)
                        {
                            MessageBox.Show(
                                Properties.Resources.ERR_MSG_VFK_GDB_VERSIO,
                                Properties.Resources.ERR_CAPTION_VFK_GDB_VERSION,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error
                                );

                            IsBusy = false;
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, 
                            Properties.Resources.LBL_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                        IsBusy = false;
                        return;
                    }
                }
                else
                {
                    result = MessageBox.Show(
                            Properties.Resources.MSG_AUTOMATIC_FORMATING,
                            Properties.Resources.CAPTION_FORMATING,
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question
                        );
                }

                if (result == MessageBoxResult.Yes)
                {
                    var action = new ISKNFormatAction(Settings.GdbPath, Settings.Config)
                    {
                        Template = new VfkDocument(Settings.SelectedTemplate.FilePath)
                    };
                    Process.Actions.Add(action);
                    // StartAction runs only this action and reports success. On false the import
                    // page is not opened.
                    var success = await Process.StartAction(action);
                    if (!success)
                    {
                        IsBusy = false;
                        return;
                    }
                }

                if (result == MessageBoxResult.None || result == MessageBoxResult.Yes)
                {
                    try
                    {
                        await Settings.LoadFcAndTablesFromDM();
                        // The page switches only after the load succeeds, so a failed load leaves
                        // the current page in place.
                        CurrentView = ViewType.ImportView;
                    }
                    catch (Exception ex)
                    {

                        if (ex.InnerException != null)
                            MessageBox.Show(
                                    ex.Message + Environment.NewLine + ex.InnerException.Message,
                                    Properties.Resources.LBL_ERROR,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error
                                );
                        else
                            MessageBox.Show(
                                ex.Message,
                                Properties.Resources.LBL_ERROR,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error
                            );
                    }

                }
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Requires an existing geodatabase, at least one VFK document and every document's file
        /// present on disk. The file checks run each time the command state is queried, including
        /// after every change to the document list.
        /// </summary>
        private bool CanShowImportPageExecute()
        {
            if (!IsBusy && DoesGDBExist)
            {
                if (Settings.VfkDocuments.Count() > 0)
                {
                    var allFilesExist = Settings.VfkDocuments.Select(x => new VfkDocument(x)).All(x => File.Exists(x.FilePath));
                    if (allFilesExist)
                        return true;
                }

            }
            return false;
        }


        /// <summary>
        /// Deanonymizing and vectorizing act on loaded data, so both pages need the check to have
        /// found ISKN elements; the model flag alone is not enough.
        /// </summary>
        private bool CanShowDeanonymizePageExecute()
        {
            if (!IsBusy && DoesContainISKNElements)
                return true;

            return false;
        }
        private void OnShowDeanonymizePageExecute(object parameter)
        {
            CurrentView = ViewType.DeanonymizeView;
        }


        private bool CanShowVectorizePageExecute()
        {
            if (!IsBusy && DoesContainISKNElements)
                return true;

            return false;
        }
        /// <summary>
        /// Loads the feature classes and tables from the model before showing the vectorize page; a
        /// failed load shows the error and keeps the current page.
        /// </summary>
        private async System.Threading.Tasks.Task OnShowVectorizePageExecute(object parameter)
        {
            IsBusy = true;

            try
            {
                await Settings.LoadFcAndTablesFromDM();
                CurrentView = ViewType.VectorizeView;
            }
            catch (Exception ex)
            {

                if (ex.InnerException != null)
                    MessageBox.Show(
                            ex.Message + Environment.NewLine + ex.InnerException.Message,
                            Properties.Resources.LBL_ERROR,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error
                        );
                else
                    MessageBox.Show(
                        ex.Message,
                        Properties.Resources.LBL_ERROR,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error
                    );
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// This command is not refreshed by RaiseCanExecuteChanged, so its enabled state follows
        /// the view's own requery.
        /// </summary>
        private bool CanShowMainPageExecute()
        {
            if (IsBusy)
                return false;
            return true;
        }
        private void OnShowMainPageExecute(object parameter)
        {
            CurrentView = ViewType.MainSettingsView;
        }

        /// <summary>
        /// Deleting data needs an existing geodatabase that holds both the model and data elements.
        /// </summary>
        private bool CanDeleteDataExecute()
        {
            if (!IsBusy && DoesGDBExist)
            {
                if (DoesContainISKNDM)
                {
                    if (DoesContainISKNElements)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// After a confirmed delete, the geodatabase is checked again, which normally clears
        /// DoesContainISKNElements and disables the data-dependent pages.
        /// </summary>
        private async System.Threading.Tasks.Task OnDeleteDataExecute(object parameter)
        {
            IsBusy = true;

            try
            {
                var result = MessageBox.Show(
                             Properties.Resources.MSG_DELETE_DATA,
                             Properties.Resources.CAPTION_DELETE_DATA,
                             MessageBoxButton.YesNo,
                             MessageBoxImage.Question
                );

                if (result == MessageBoxResult.Yes)
                {
                    var action = new ISKNDeleteDataAction(Settings.GdbPath, Settings.Config)
                    {
                        Template = new VfkDocument(Settings.SelectedTemplate.FilePath)
                    };
                    Process.Actions.Add(action);
                    await Process.ProcessActions();

                    await PerformInputChecks();
                }
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Blocked while either this view model or Settings reports busy.
        /// </summary>
        private bool CanResetSettingsExecute()
        {
            if (IsBusy || Settings.IsBusy)
                return false;
            return true;
        }
        /// <summary>
        /// Deletes the saved custom Config.json, clears the state flags and replaces Settings with
        /// a new instance. The handlers are attached to the new instance, because the old
        /// subscriptions point to the replaced object; without them, geodatabase path changes and
        /// document list changes would no longer update this view model.
        /// </summary>
        private void OnResetSettingsExecute(object parameter)
        {
            IsBusy = true;
            try
            {
                var result = MessageBox.Show(
                                    Properties.Resources.MSG_RESET_SETTINGS,
                                    Properties.Resources.CAPTION_RESET_SETTINGS,
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Question
                                );
                if (result == MessageBoxResult.Yes)
                {
                    var path = Path.Combine(Settings.CreatePathForCustomConfig(), "Config.json");
                    if (File.Exists(path))
                        File.Delete(path);

                    DoesContainISKNDM = false;
                    DoesContainISKNElements = false;
                    DoesGDBExist = false;
                    // Assigning Settings while IsBusy is true means the finally block's IsBusy
                    // change marks the new instance as not busy and refreshes the commands.
                    Settings = new SettingsViewModel();
                    CurrentView = ViewType.MainSettingsView;

                    Settings.PropertyChanged += this.SettingsChangedHandler;
                    Settings.VfkDocuments.CollectionChanged += VfkDocuments_CollectionChanged;

                    MessageBox.Show(
                                    Properties.Resources.MSG_RESET_SETTINGS_DONE,
                                    Properties.Resources.CAPTION_RESET_SETTINGS,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Asterisk
                                );
                }


            }
            catch (Exception ex)
            {
                string message = ex.Message;
                if (ex.InnerException != null)
                    message += Environment.NewLine + ex.InnerException.Message;

                MessageBox.Show(
                    message,
                    Properties.Resources.LBL_ERROR,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
            finally
            {
                IsBusy = false;
            }

        }
    }
}
