/*
 * Backs the import add-in's settings view. It keeps the parameter set loaded from a JSON config
 * and the list of VFK templates, and it works out which template matches a chosen file
 * geodatabase. The constructor loads templates from the bundled Templates folder and from the
 * per-user folder, preselecting the one with the highest model version. It then loads the config,
 * preferring the per-user copy over the one beside the assembly, and subscribes to
 * import-parameter changes. Commands for picking a scratch folder and for exporting, saving and
 * importing settings set IsBusy while they run, which disables the open-folder, export and save
 * commands. Async methods read the geodatabase version on the ArcGIS worker thread through
 * QueuedTask.
 */
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.ImportAddIn;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.MVVM;
using RALRARIX.Pro.Components.Security;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using RALRARIX.ISKN.Properties;
using System.Text.RegularExpressions;
using MessageBox = ArcGIS.Desktop.Framework.Dialogs.MessageBox;

namespace RALRARIX.ISKN.ImportAddIn.ViewModels
{
    /// <summary>
    /// Properties raise PropertyChanged by literal name, so renaming a property needs the matching
    /// string changed too.
    /// </summary>
    public class SettingsViewModel : ObservableObject
    {
        #region Private fields

        /// <summary>
        /// Command fields stay null until their property is first read; each getter then creates
        /// its command once and returns the same instance afterwards.
        /// </summary>
        private DelegateCommand _openFolderCommand;
        private DelegateCommand _exportSettingsCommand;
        private DelegateCommand _saveSettingsCommand;
        private DelegateCommand _importSettingsCommand;
        #endregion

        #region Private properties

        /// <summary>
        /// While true, the Can*Execute checks return false, which prevents a second dialog opening
        /// over one already shown.
        /// </summary>
        private bool _isBusy = false;
        private bool _isVectorizeExpanderEnabled = false;
        private bool _doVectorize = false;
        private bool _isDeanonymizeExpanderEnabled = false;
        private bool _doDeanonymize = false;
        private string _gdbPath;
        private bool _gdbPathExists;
        private string _importWarningMessage = string.Empty;
        private bool _showWarningMessage = false;
        private ISKNParameters _config;
        /// <summary>
        /// Set by LoadTemplates, SetUsedTemplate or the view; ImportParams_PropertyChanged reads
        /// its Name, so it must be non-null before import parameters change.
        /// </summary>
        private VfkDocument _selectedTemplate;
        #endregion

        #region Commands
        public DelegateCommand OpenFolderCommand
        {
            get
            {
                return _openFolderCommand ?? (_openFolderCommand = new DelegateCommand(
                    param => OnOpenFolderExecute(param),
                    param => CanOpenFolderExecute()));
            }
        }
        public DelegateCommand ExportSettingsCommand
        {
            get
            {
                return _exportSettingsCommand ?? (_exportSettingsCommand = new DelegateCommand(
                    param => OnExportSettingsExecute(param),
                    param => CanExportSettingsExecute()));
            }
        }
        public DelegateCommand SaveSettingsCommand
        {
            get
            {
                return _saveSettingsCommand ?? (_saveSettingsCommand = new DelegateCommand(
                    param => OnSaveSettingsExecute(param),
                    param => CanSaveSettingsExecute()));
            }
        }
        public DelegateCommand ImportSettingsCommand
        {
            get
            {
                return _importSettingsCommand ?? (_importSettingsCommand = new DelegateCommand(
                    param => OnImportSettingsExecute(param),
                    param => CanImportSettingsExecute()));
            }
        } 
        #endregion

        #region GUI properties
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                // Raising CanExecuteChanged makes bound buttons re-query the Can*Execute methods
                // and grey out while busy.
                OnPropertyChanged("IsBusy");

                OpenFolderCommand.RaiseCanExecuteChanged();
                ExportSettingsCommand.RaiseCanExecuteChanged();
                SaveSettingsCommand.RaiseCanExecuteChanged();
            }
        }
        public bool IsVectorizeExpanderEnabled
        {
            get
            {
                return _isVectorizeExpanderEnabled;
            }
            set
            {
                OnPropertyChanged("IsVectorizeExpanderEnabled");
            }
        }
        public bool DoVectorize
        {
            get
            {
                return _doVectorize;
            }
            set
            {
                _doVectorize = value;
                OnPropertyChanged("DoVectorize");

                // The expander's enabled state is derived from the checkbox: checking
                // vectorization enables it, unchecking disables it.
                _isVectorizeExpanderEnabled = _doVectorize ? true : false;
                OnPropertyChanged("IsVectorizeExpanderEnabled");
            }
        }
        public bool IsDeanonymizeExpanderEnabled
        {
            get
            {
                return _isDeanonymizeExpanderEnabled;
            }
            set
            {
                OnPropertyChanged("IsDeanonymizeExpanderEnabled");
            }
        }
        public bool DoDeanonymize
        {
            get
            {
                return _doDeanonymize;
            }
            set
            {
                _doDeanonymize = value;
                OnPropertyChanged("DoDeanonymize");

                // The deanonymize expander follows the checkbox in the same way as the vectorize
                // one.
                _isDeanonymizeExpanderEnabled = _doDeanonymize ? true : false;
                OnPropertyChanged("IsDeanonymizeExpanderEnabled");
            }
        }
        public string GdbPath {
            get
            {
                return _gdbPath;
            }
            set
            {
                _gdbPath = value;
                OnPropertyChanged("GdbPath");
            }
        }
        public bool GdbPathExists {
            get
            {
                return _gdbPathExists;
            }
            set
            {
                _gdbPathExists = value;
                OnPropertyChanged("GdbPathExists");
            }
        }
        public string ImportWarningMessage {
            get { return _importWarningMessage; }
            set {
                _importWarningMessage = value;
                OnPropertyChanged("ImportWarningMessage");
                // Changing the message also shows or hides the warning: a null or empty string
                // hides it, any other text shows it.
                if (String.IsNullOrEmpty(ImportWarningMessage))
                    ShowWarningMessage = false;
                else
                    ShowWarningMessage = true;
            }
        }
        public bool ShowWarningMessage {
            get { return _showWarningMessage; }
            set {
                _showWarningMessage = value;
                OnPropertyChanged("ShowWarningMessage");
            }
        }
        public ISKNParameters Config
        {
            get
            {
                return _config;
            }
            set
            {
                _config = value;
                OnPropertyChanged("Config");
            }
        }
        /// <summary>
        /// Holds every template found by LoadTemplates, bundled ones first and then those from the
        /// per-user folder; SetUsedTemplate picks from this list by DisplayName.
        /// </summary>
        public ObservableCollection<VfkDocument> Templates { get; set; } // Archivo definicia, pripadne dalsi
        public VfkDocument SelectedTemplate
        {
            get
            {
                return _selectedTemplate;
            }
            set
            {
                _selectedTemplate = value;
                OnPropertyChanged("SelectedTemplate");
            }
        }
        /// <summary>
        /// Holds file paths; IsDocumentVersionIdentical wraps each in a VfkDocument to read its
        /// first line.
        /// </summary>
        public ObservableCollection<string> VfkDocuments { get; set; } // Importovane soubory
        public bool IsknFullLicense {
            get
            {
                return false;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Templates must be loaded before the config, and the config before the handler is
        /// attached, because the handler reads both Config and SelectedTemplate.
        /// </summary>
        public SettingsViewModel()
        {
            GdbPath = string.Empty;
            Templates = new ObservableCollection<VfkDocument>();
            VfkDocuments = new ObservableCollection<string>();
            LoadTemplates();

            var pathToConfig = GetConfigPath();
            Config = ParametersLoader.LoadConfigFromFile(pathToConfig);            
            // Importing another config replaces Config, so OnImportSettingsExecute attaches this
            // handler again to the new ImportParams.
            Config.ImportParams.PropertyChanged += ImportParams_PropertyChanged;
        }

        /// <summary>
        /// Reacts only to ImportAll. It gathers, for each table not marked for import, the feature
        /// classes that can then not be vectorized, and lists them in the warning. Names containing
        /// 'G' are skipped when the selected template's name lacks "_GP". A name returned for
        /// several tables appears once: if two excluded tables both report the same class, the
        /// warning names it once. An empty result clears the message.
        /// </summary>
        private void ImportParams_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ImportAll")
            {
                List<string> unableVectFcNames = new List<string>();
                foreach (TableImportParameters tableImportParameters in Config.ImportParams.TablesForImport)
                {
                    if (!tableImportParameters.DoImport)
                    {
                        var unableToVectorizeFc = Vectorization.VectorizationConfiguration.GetUnableToVectorizeFc(tableImportParameters.Name);
                        foreach (string vector in unableToVectorizeFc)
                        {
                            if (!SelectedTemplate.Name.Contains("_GP") && vector.Contains('G'))
                            {
                                //Do nothing -> geometry type G is unavaible in this template
                            }
                            else if (!unableVectFcNames.Contains(vector))
                                unableVectFcNames.Add(vector);
                        }
                    }
                }

                if (unableVectFcNames.Count != 0)
                    ImportWarningMessage = string.Format(Resources.UI_LBL_IMPORT_TABLES_WARNING, String.Join(", ", unableVectFcNames));
                else
                    ImportWarningMessage = string.Empty;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Reads the data model version from the geodatabase, then the version number (digits, dot,
        /// digits) from the first line of each document. It returns true only once every document
        /// has matched, and false when any differs or the list is empty. For 3 documents where all
        /// match, counter reaches 3 at the third one and true is returned.
        /// </summary>
        public async Task<bool> IsDocumentVersionIdentical() // Function returns true if version of all imported documents are the same as version in FGDB. 
        {
            try
            {
                // Workspace access runs on the ArcGIS worker thread; only the version string comes
                // back here.
                var version = await QueuedTask.Run(() =>
                {
                    using (ISKNWorkspace workspace = new ISKNWorkspace(GdbPath, string.Empty))
                    {
                        return workspace.GetDMVersion();
                    }
                });

                int counter = 0;
                foreach (var doc in VfkDocuments.Select(x => new VfkDocument(x)))
                {
                    using (StreamReader reader = new StreamReader(doc.FilePath)) //Load file, exceptions from inside method
                    {
                        string line = reader.ReadLine();
                        string documentVersion = Regex.Match(line, @"\d+[.]\d+").Value; // read version
                        if (documentVersion == version)
                            counter++; // count identical versions
                    }

                    // The check sits inside the loop, so it can succeed only at the last document,
                    // and only when none failed before it.
                    if (counter == VfkDocuments.Count()) // if count is same as loaded documents -> return true
                        return true;
                }
            }
            catch (ISKNException)
            {
                // ISKNException passes through unchanged so its message reaches the user; any
                // other exception is wrapped with the version-check message and kept as inner
                // exception.
                throw;
            }
            catch(Exception e)
            {
                throw new Exception(Resources.ERR_VFK_VERSION_CHECK, e);
            }

            return false;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Prefers the per-user Config.json in the same folder CreatePathForCustomConfig builds,
        /// which is where Save settings writes. Otherwise it falls back to the Config.json shipped
        /// beside the add-in assembly.
        /// </summary>
        private string GetConfigPath() // Vrati cestu config file | v AppData s kontrolou na existenci | DLL
        {
            string pathLocalApp = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            pathLocalApp = Path.Combine(Path.Combine(pathLocalApp, "RALRARIX PRAHA"), "ISKN Import");
            pathLocalApp = System.IO.Path.Combine(pathLocalApp, "Config.json");
            if (File.Exists(pathLocalApp))
                return pathLocalApp;
            else
            {
                var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return System.IO.Path.Combine(location, "Config.json");
            }
        }        
        /// <summary>
        /// Creates the two nested folders one level at a time if they are missing, and returns the
        /// inner folder, where OnSaveSettingsExecute writes Config.json.
        /// </summary>
        public string CreatePathForCustomConfig() // Return (creates, if not exist) path to folder where should be saved custom Config
        {
            string pathLocalApp = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            pathLocalApp = Path.Combine(pathLocalApp, "RALRARIX PRAHA");
            if (!Directory.Exists(Path.Combine(pathLocalApp)))
                Directory.CreateDirectory(pathLocalApp);

            pathLocalApp = Path.Combine(pathLocalApp, "ISKN Import");
            if (!Directory.Exists(Path.Combine(pathLocalApp)))
                Directory.CreateDirectory(pathLocalApp);

            return pathLocalApp;
        }

        /// <summary>
        /// Loads every file matching the VFK filter from the bundled Templates folder and then from
        /// the per-user folder. Each file's version is parsed from its name with the invariant
        /// culture, and the first template whose name contains the highest version becomes
        /// SelectedTemplate. If none matches, SelectedTemplate stays unset.
        /// </summary>
        private void LoadTemplates()
        {
            var pathRunFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            pathRunFolder = Path.Combine(pathRunFolder, "Templates");

            // vyhledani definic vfk PLATNEHO KIUKN (fungujici od releasu doporuceneho pro SW a DM)
            var vfkTemplates = Directory.GetFiles(pathRunFolder, Resources.LBL_FILTER_VFK);
            decimal valueVersionModel;
            decimal maxNumberModel = decimal.MinValue;
            for (int i = 0; i < vfkTemplates.Length; i++)
            {
                VfkDocument doc = new VfkDocument(vfkTemplates[i]);
                Templates.Add(doc);
                // The version is taken as digits, a dot and digits from the template name and
                // parsed with the invariant culture, so the dot is always the decimal separator.
                valueVersionModel = decimal.Parse(Regex.Match(doc.Name, @"\d+[.]\d+").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                if(maxNumberModel < valueVersionModel) // naplneni informace o predchozi verzi kiukn modelu //Load information about versions of ISKN models
                {
                    maxNumberModel = valueVersionModel;
                }
            }

            // vyhledani definic vfk VSECH KIUKN v AppData 
            pathRunFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            pathRunFolder = Path.Combine(Path.Combine(pathRunFolder, "RALRARIX PRAHA"), "ISKN Import");
            if (Directory.Exists(pathRunFolder))
            {
                vfkTemplates = Directory.GetFiles(pathRunFolder, Resources.LBL_FILTER_VFK);
                for (int i = 0; i < vfkTemplates.Length; i++)
                {
                    VfkDocument doc = new VfkDocument(vfkTemplates[i]);
                    Templates.Add(doc);
                    valueVersionModel = decimal.Parse(Regex.Match(doc.Name, @"\d+[.]\d+").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    if (maxNumberModel < valueVersionModel) // naplneni informace o predchozi verzi kiukn modelu
                        maxNumberModel = valueVersionModel;
                }
            }

            for (int i = 0; i < Templates.Count; i++)
            {
                // decimal.ToString uses the current culture and may give "6,1"; replacing the
                // comma turns it back into "6.1" so it matches the template name. The first match
                // in list order wins.
                if (Templates.ElementAt(i).Name.Contains(maxNumberModel.ToString().Replace(",",".")))
                {
                    SelectedTemplate = Templates.ElementAt(i);
                    break;
                }
            }
        }
        /// <summary>
        /// Returns false without changing the selection when the geodatabase has no metadata table.
        /// Otherwise it reads the model version and whether GP data is present, asks
        /// ParametersLoader for the matching template, and selects the item in Templates with the
        /// same DisplayName. ElementAt(0) throws when no loaded template has that name; any
        /// exception clears GdbPath before it is rethrown.
        /// </summary>
        public async Task<bool> SetUsedTemplate()
        {
            try
            {
                return await QueuedTask.Run(() =>
                {
                    string version = string.Empty;
                    bool gp = false;
                    using (ISKNWorkspace workspace = new ISKNWorkspace(GdbPath, string.Empty))
                    {
                        if (!workspace.TableExists(ISKNWorkspaceMetadata.Name))
                            return false;

                        version = workspace.GetDMVersion();
                        gp = workspace.ContainsGP();
                    }

                    var pathRunFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    pathRunFolder = Path.Combine(pathRunFolder, "Templates");
                    // A template is looked up in the bundled Templates folder, but the selected
                    // object comes from Templates so that the view's list and the selection refer
                    // to the same instance.
                    SelectedTemplate = Templates.Where(x => x.DisplayName == ParametersLoader.GetAndLoadVfkTemplate(pathRunFolder, version, gp).DisplayName).ElementAt(0);

                    return true;
                });
            }
            catch (Exception)
            {
                GdbPath = string.Empty;
                throw;
            }
        }
        #endregion

        #region Load FC and Tables from database
        /// <summary>
        /// Rebuilds the table and feature-class parameter lists from the template matching the
        /// geodatabase's version and GP flag. The handlers are set up only after both lists are
        /// replaced. An ISKNException passes through; other errors are wrapped with the
        /// table-loading message.
        /// </summary>
        public async Task LoadFcAndTablesFromDM()
        {
            try
            {
                var template = await QueuedTask.Run(() =>
                {
                    string version = string.Empty;
                    bool gp = false;
                    using (ISKNWorkspace workspace = new ISKNWorkspace(GdbPath, string.Empty))
                    {
                        version = workspace.GetDMVersion();
                        gp = workspace.ContainsGP();
                    }

                    var pathRunFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    pathRunFolder = Path.Combine(pathRunFolder, "Templates");
                    return ParametersLoader.GetAndLoadVfkTemplate(pathRunFolder, version, gp);
                });

                // Both lists are built against the current parameter objects, so Config must
                // already be loaded.
                Config.ImportParams.TablesForImport = ParametersLoader.LoadTableParameters(Config.ImportParams, template);
                Config.VectorizeParams.FcForVectorization = ParametersLoader.LoadFeatureClassParameters(Config.VectorizeParams, template);

                Config.ImportParams.SetTableHandler();
                Config.VectorizeParams.SetFcHandler();
            }
            catch (ISKNException)
            {
                throw;
            }
            catch(Exception e)
            {
                throw new Exception(Resources.ERR_LOAD_TABLES, e);
            }
        }
        #endregion

        #region Actions
        private void OnOpenFolderExecute(object parameter)
        {
            IsBusy = true;
            try
            {
                var dialog = new OpenItemDialog
                {
                    Title = Resources.UI_LBL_OPEN_SCRATCH_FOLDER,
                    AlwaysUseInitialLocation = true,
                    MultiSelect = false,
                    Filter = ItemFilters.folders
                };

                var result = dialog.ShowDialog();
                if (result == true)
                {
                    // MultiSelect is off, so the first item is the only selected folder.
                    var selectedFolder = dialog.Items;

                    Config.ImportParams.ScratchFolder = selectedFolder.ElementAt(0).Path;
                }
            }
            finally
            {
                // Cleared in finally so the commands become available again even if the dialog
                // throws.
                IsBusy = false;
            }
        }
        private bool CanOpenFolderExecute()
        {
            if (IsBusy)
            {
                return false;
            }
            return true;
        }

        private bool CanExportSettingsExecute()
        {
            if (IsBusy)
                return false;
            return true;
        }
        private void OnExportSettingsExecute(object parameter)
        {
            try
            {
                IsBusy = true;
                var dialog = new SaveItemDialog
                {
                    Title = Resources.UI_LBL_SETTINGS_EXPORT,
                    AlwaysUseInitialLocation = true,
                    DefaultExt = ".json"
                };

                var result = dialog.ShowDialog();
                if (result == true)
                {
                    // The value TryEncrypt returns is written back into Config before export, so
                    // the exported JSON carries that value and Config keeps it afterwards.
                    Config.DeanonymizeParams.WSDPPassword = Pro.Components.Security.StringSecurity.TryEncrypt(Config.DeanonymizeParams.WSDPPassword, Constants.ENCRYPTION_KEY);
                    ParametersLoader.ExportConfigToFile(dialog.FilePath, Config);
                }    
            }
            catch (Exception ex)
            {
                // The inner exception's message is appended so the user sees both the wrapper text
                // and its cause.
                string message = ex.Message;
                if (ex.InnerException != null)
                    message += Environment.NewLine + ex.InnerException.Message;
     
                MessageBox.Show(message, Resources.LBL_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private bool CanSaveSettingsExecute()
        {
            if (IsBusy)
                return false;
            return true;
        }
        private void OnSaveSettingsExecute(object parameter)
        {
            try
            {
                IsBusy = true;
                var path = CreatePathForCustomConfig();
                var fullPath = Path.Combine(path, "Config.json");
                // Any earlier per-user config is deleted before the export writes a new one at the
                // path GetConfigPath checks first.
                if (File.Exists(fullPath))
                    File.Delete(fullPath);

                // As with export, the password field in Config is replaced by the result of
                // TryEncrypt before the file is written.
                Config.DeanonymizeParams.WSDPPassword = StringSecurity.TryEncrypt(Config.DeanonymizeParams.WSDPPassword, Constants.ENCRYPTION_KEY);
                ParametersLoader.ExportConfigToFile(fullPath, Config);
                MessageBox.Show(Resources.MSG_SAVE_SETTINGS_DONE, Resources.CAPTION_SAVE_SETTINGS, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                if (ex.InnerException != null)
                    message += Environment.NewLine + ex.InnerException.Message;

                MessageBox.Show(message, Resources.LBL_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private bool CanImportSettingsExecute()
        {
            if (IsBusy)
                return false;
            return true;
        }
        private void OnImportSettingsExecute(object parameter)
        {
            try
            {
                IsBusy = true;
                var dialog = new OpenItemDialog
                {
                    Title = Resources.LBL_IMPORT_SETTINGS,
                    AlwaysUseInitialLocation = true,
                    MultiSelect = false,
                };

                // The browse filter limits the dialog to .json files and labels them with the
                // localized configuration-file name.
                BrowseProjectFilter filter = new BrowseProjectFilter("esri_browseDialogFilters_browseFiles")
                {
                    FileExtension = string.Format("*{0}", ".json"),
                    BrowsingFilesMode = true,
                    Name = string.Format("{0} (*{1})", Resources.LBL_CONFIGURATION_FILE, ".json")
                };
                dialog.BrowseFilter = filter;

                var result = dialog.ShowDialog();
                if (result == true)
                {
                    var filePath = dialog.Items.ElementAt(0).Path;
                    // The loaded config replaces the current one, and the import-parameter handler
                    // is attached to its ImportParams, as the constructor does for the first
                    // config.
                    Config = ParametersLoader.LoadConfigFromFile(filePath);
                    Config.ImportParams.PropertyChanged += ImportParams_PropertyChanged;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                if (ex.InnerException != null)
                    message += Environment.NewLine + ex.InnerException.Message;

                MessageBox.Show(message, Resources.LBL_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion      
    }
}
