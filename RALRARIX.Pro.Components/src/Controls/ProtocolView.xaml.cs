/*
 * Exposes a bound collection of protocols and a separate selection collection, with two commands
 * that write either all protocols or only the selected ones to a text file the user picks. Each
 * command's enabled state is kept current by listening to CollectionChanged on its collection. The
 * selection is hooked in the constructor, and the bound collection is hooked whenever the
 * Protocols property is assigned. Both save handlers show an ArcGIS Pro save dialog filtered to
 * text files, optionally opened at a folder passed as the command parameter, then call Save with
 * the chosen path on each protocol. Any exception is shown in a message box rather than passed on.
 */
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.MVVM;
using RALRARIX.Pro.Components.Properties;
using RALRARIX.Pro.Components.Protocols;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace RALRARIX.Pro.Components.Controls
{
    /// <summary>
    /// Control that presents protocols and offers commands to save them as text files.
    /// </summary>
    public class ProtocolView : Control
    {

        #region Commands

        /// <summary>
        /// Created on first access and cached, so later calls return the same instance and
        /// RaiseCanExecuteChanged reaches the bindings that hold it.
        /// </summary>
        private DelegateCommand _saveCommand;
        public DelegateCommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new DelegateCommand(parameter =>
                {
                    OnSaveExecute(parameter);
                }, parameter =>
                {
                    return CanSaveExecute();
                }));
            }
        }

        /// <summary>
        /// Cached like SaveCommand; enabled only while SelectedProtocols holds at least one item.
        /// </summary>
        private DelegateCommand _saveSelectedCommand;
        public DelegateCommand SaveSelectedCommand
        {
            get
            {
                return _saveSelectedCommand ?? (_saveSelectedCommand = new DelegateCommand(parameter => 
                {
                    OnSaveSelectedExecute(parameter);
                }, parameter => { return CanSaveSelectedExecute(); }));
            }
        }
        #endregion

        #region Dependency Properties

        /// <summary>
        /// Assigning Protocols runs OnProtocolsChangedCallBack, which subscribes to the new
        /// collection; ProtocolFolderPath is registered without a callback.
        /// </summary>
        public static readonly DependencyProperty ProtocolsProperty = DependencyProperty.Register("Protocols", typeof(ObservableCollection<Protocol>), typeof(ProtocolView), new PropertyMetadata(OnProtocolsChangedCallBack));
        public static readonly DependencyProperty ProtocolFolderPathProperty = DependencyProperty.Register("ProtocolFolderPath", typeof(string), typeof(ProtocolView));
        #endregion

        #region Properties
        public string ProtocolFolderPath
        {
            get { return (string)GetValue(ProtocolFolderPathProperty); }
            set { SetValue(ProtocolFolderPathProperty, value); }
        }

        public ObservableCollection<Protocol> Protocols
        {
            get { return (ObservableCollection<Protocol>)GetValue(ProtocolsProperty); }
            set { SetValue(ProtocolsProperty, value); }
        }

        /// <summary>
        /// Set once in the constructor and never replaced, so it is never null; callers change its
        /// items rather than the collection itself.
        /// </summary>
        public ObservableCollection<Protocol> SelectedProtocols { get; private set; }
        
        #endregion
        /// <summary>
        /// Creates a new instance of the ProtocolView class.
        /// </summary>
        public ProtocolView()
        {
            DefaultStyleKey = typeof(ProtocolView);
            SelectedProtocols = new ObservableCollection<Protocol>();
            // Keeps SaveSelectedCommand's enabled state in step with items being added to or
            // removed from the selection.
            SelectedProtocols.CollectionChanged += SelectedProtocols_CollectionChanged;
        }

        private static void OnProtocolsChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // A sender that is not a ProtocolView is ignored.
            var protocolView = sender as ProtocolView;
            if (protocolView != null)
            {
                protocolView.SetProtocolCollectionChanged();
            }
        }

        private void SetProtocolCollectionChanged()
        {
            // Only a non-null collection is subscribed, and the command is re-evaluated right away
            // so it reflects items already in the new collection.
            if (Protocols != null)
            {
                Protocols.CollectionChanged += Protocols_CollectionChanged;
                SaveCommand.RaiseCanExecuteChanged();
            }
        }
        private void Protocols_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SaveCommand.RaiseCanExecuteChanged();
        }

        private void SelectedProtocols_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SaveSelectedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns true only for a non-null, non-empty collection; for example, an empty collection
        /// gives false and a collection of two protocols gives true.
        /// </summary>
        private bool CanSaveExecute()
        {
            if (Protocols != null && Protocols.Count > 0)
            {
                return true;
            }
            return false;
        }
        private void OnSaveExecute(object parameter)
        {
            try
            {
                var initialPath = string.Empty;
                if (parameter != null)
                {
                    // A non-string parameter throws InvalidCastException here, which the catch
                    // below turns into a message box.
                    initialPath = (string)parameter;
                }

                var dlg = new SaveItemDialog();
                dlg.Title = Properties.Resources.UI_BUTTON_LBL_SAVE;
                dlg.AlwaysUseInitialLocation = true;
                // The folder is used only if it names an existing directory; otherwise the dialog
                // opens at its own default location.
                if (!string.IsNullOrEmpty(initialPath) && Directory.Exists(initialPath))
                {
                    dlg.InitialLocation = initialPath;
                }
                // Limits browsing to files with the .txt extension, with a display name taken from
                // resources.
                var browseFilter = new BrowseProjectFilter("esri_browseDialogFilters_browseFiles");
                browseFilter.FileExtension = "*.txt";
                browseFilter.BrowsingFilesMode = true;
                browseFilter.Name = Properties.Resources.LBL_FILTER_TXT_NAME;
                dlg.BrowseFilter = browseFilter;

                var result = dlg.ShowDialog();
                // ShowDialog returns a nullable bool, so a false or null result (cancel or close)
                // saves nothing.
                if (result == true)
                {
                    var filename = dlg.FilePath;
                    // Every protocol is saved to the same chosen path in collection order; if one
                    // Save throws, the remaining protocols are not saved.
                    foreach (var protocol in Protocols)
                    {
                        protocol.Save(filename);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and not rethrown, so the command never fails out to
                // the caller.
                ArcGIS.Desktop.Framework.Dialogs.MessageBox.Show(ex.Message, Properties.Resources.LBL_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private bool CanSaveSelectedExecute()
        {
            // Enabled only while the selection is non-empty.
            if (SelectedProtocols.Count == 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Follows the same steps as OnSaveExecute, except that only the protocols in
        /// SelectedProtocols are written.
        /// </summary>
        private void OnSaveSelectedExecute(object parameter)
        {
            try
            {
                var initialPath = string.Empty;
                if (parameter != null)
                {
                    initialPath = (string)parameter;
                }

                var dlg = new SaveItemDialog();
                dlg.Title = Properties.Resources.UI_BUTTON_LBL_SAVE;
                dlg.AlwaysUseInitialLocation = true;
                if (!string.IsNullOrEmpty(initialPath) && Directory.Exists(initialPath))
                {
                    dlg.InitialLocation = initialPath;
                }
                var browseFilter = new BrowseProjectFilter("esri_browseDialogFilters_browseFiles");
                browseFilter.FileExtension = "*.txt";
                browseFilter.BrowsingFilesMode = true;
                browseFilter.Name = Properties.Resources.LBL_FILTER_TXT_NAME;
                dlg.BrowseFilter = browseFilter;

                var result = dlg.ShowDialog();
                if (result == true)
                {
                    var filename = dlg.FilePath;
                    foreach (var protocol in SelectedProtocols)
                    {
                        protocol.Save(filename);
                    }
                }
            }
            catch (Exception ex)
            {
                ArcGIS.Desktop.Framework.Dialogs.MessageBox.Show(ex.Message, Properties.Resources.LBL_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
