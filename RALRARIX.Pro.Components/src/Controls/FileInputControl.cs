/*
 * Provides a templated input control that keeps a bindable list of file paths. The user adds paths
 * through the ArcGIS Pro open-item dialog and removes them through a command, and the control
 * reports whether the list is entered and valid. Assigning the Files property runs
 * OnFilesChangedCallBack, which subscribes to the new collection so that each later add, insert,
 * remove or clear goes through Files_CollectionChanged. Both paths call Refresh, which re-raises
 * the internal state notifications and both commands' CanExecuteChanged, and both recompute
 * IsValid from CheckIfIsValid. The open and delete commands edit the Files collection in place, so
 * their changes reach validation only through that subscription.
 */
using RALRARIX.Pro.Components.MVVM;
using RALRARIX.Pro.Components.Properties;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using MessageBox = ArcGIS.Desktop.Framework.Dialogs.MessageBox;

namespace RALRARIX.Pro.Components.Controls
{
       public class FileInputControl : BaseInputControl
       {
              //Private variables
              private DelegateCommand _deleteFileCommand;
              private DelegateCommand _openFileCommand;

              #region Properties

              /// <summary>
              /// Built on first access and cached in the field, so Refresh raises CanExecuteChanged
              /// on the same instance that callers received. The command parameter is passed on to
              /// OnOpenFileExecute as the path of the row it was run from, if any.
              /// </summary>
              public DelegateCommand OpenFileCommand => _openFileCommand ?? (_openFileCommand = new DelegateCommand(
                   parameter =>
                   {
                        OnOpenFileExecute(parameter);
                   },
                   parameter => CanOpenFileExecute()));

              /// <summary>
              /// Also cached on first access. Its CanExecute ignores the parameter and only checks
              /// that Files holds at least one path.
              /// </summary>
              public DelegateCommand DeleteFileCommand => _deleteFileCommand ?? (_deleteFileCommand = new DelegateCommand(
                   parameter =>
                   {
                        OnDeleteFileExecute(parameter);
                   },
                   parameter => CanDeleteFileExecute(parameter)));

              /// <summary>
              /// The control reads and changes this collection in place rather than replacing it. A
              /// null value leaves the control neither entered nor valid.
              /// </summary>
              public ObservableCollection<string> Files
              {
                     get { return (ObservableCollection<string>)GetValue(FilesProperty); }
                     set { SetValue(FilesProperty, value); }
              }

              /// <summary>
              /// Passed unchanged as the extension filter of the browse dialog.
              /// </summary>
              public string FileFilter
              {
                     get { return (string)GetValue(FileFilterProperty); }
                     set { SetValue(FileFilterProperty, value); }
              }

              /// <summary>
              /// Shown as the name of the dialog's file filter.
              /// </summary>
              public string FileFilterName
              {
                     get { return (string)GetValue(FileFilterNameProperty); }
                     set { SetValue(FileFilterNameProperty, value); }
              }

              public string Label
              {
                     get { return (string)GetValue(LabelProperty); }
                     set { SetValue(LabelProperty, value); }
              }

              /// <summary>
              /// When true, the dialog allows several items and the results are merged into Files.
              /// When false, a pick replaces the whole list with one path.
              /// </summary>
              public bool IsMultiSelect
              {
                     get { return (bool)GetValue(IsMultiSelectProperty); }
                     set { SetValue(IsMultiSelectProperty, value); }
              }

              #endregion

              public FileInputControl() : base()
              {
                     DefaultStyleKey = typeof(FileInputControl);
              }

              /// <summary>
              /// Null and empty both count as not entered. Any single path, whether it exists or
              /// not, counts as entered.
              /// </summary>
              protected override bool CheckIfEntered()
              {
                     if (Files != null && Files.Count > 0)
                     {
                            return true;
                     }

                     return false;
              }

              protected override bool CheckIfIsValid()
              {
                     if (Files != null && Files.Count > 0)
                     {
                            // Every path must name an existing file, so a folder path or a missing
                            // file makes the whole list invalid. For example, [a.csv existing,
                            // b.csv missing] gives false.
                            return Files.All(x => System.IO.File.Exists(x));
                     }

                     return false;
              }

              /// <summary>
              /// Subscribes to the newly assigned collection so later adds and removes refresh the
              /// state. Validity and the refresh also follow a null value, so bindings see the
              /// cleared list.
              /// </summary>
              private static void OnFilesChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
              {
                     var target = sender as FileInputControl;
                     if (target != null)
                     {
                            if (target.Files != null)
                            {
                                   // Only the newly assigned collection is subscribed here, so its
                                   // Add, Insert, Remove and Clear calls come back through
                                   // Files_CollectionChanged.
                                   target.Files.CollectionChanged += target.Files_CollectionChanged;   
                            }

                            target.IsValid = target.CheckIfIsValid();
                            target.Refresh();
                     }
              }

              /// <summary>
              /// Handler for the subscribed collection. It keeps the delete command's enabled state
              /// and the validity in step with every edit, including edits made by the open and
              /// delete commands.
              /// </summary>
              public void Files_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
              {
                     Refresh();
                     IsValid = CheckIfIsValid();
              }

              private void Refresh()
              {
                     OnPropertyChanged("IsEnteredInternal");
                     OnPropertyChanged("IsValidInternal");
                     // The delete command's availability depends on Files.Count, so it must be
                     // re-queried after each change. Otherwise a delete button could stay enabled
                     // on an empty list, or stay disabled after the first add.
                     DeleteFileCommand.RaiseCanExecuteChanged();
                     OpenFileCommand.RaiseCanExecuteChanged();
              }

              private bool CanOpenFileExecute()
              {
                     return true;
              }

              private void OnOpenFileExecute(object parameter)
              {
                     try
                     {
                            //Configure open file dialog box
                            OpenItemDialog dlg = new OpenItemDialog
                            {
                                   Title = Properties.Resources.LBL_OPEN_FILE,
                                   AlwaysUseInitialLocation = true
                            };
                            if (IsMultiSelect)
                            {
                                   dlg.MultiSelect = true;
                            }
                            else
                            {
                                   dlg.MultiSelect = false;
                            }
                           
                            // FileFilter and FileFilterName are assigned as they stand, so the
                            // dialog shows whatever extension and name were bound to the control.
                            BrowseProjectFilter bf = new BrowseProjectFilter("esri_browseDialogFilters_browseFiles")
                            {
                                   FileExtension = FileFilter,
                                   BrowsingFilesMode = true,
                                   Name = FileFilterName
                            };

                            dlg.BrowseFilter = bf;

                            // Show open file dialog box
                            var result = dlg.ShowDialog();

                            // Process open file dialog box results
                            if (result == true)
                            {
                                   if (IsMultiSelect)
                                   {
                                          // The parameter is the path of the row the command was
                                          // run from, or null when it was run without a row. A
                                          // path that is not in Files gives -1, and the picked
                                          // items are then appended instead.
                                          var pathIndex = Files.IndexOf((string)parameter);

                                          //If row was selected insert items after selection
                                          if (pathIndex != -1)
                                          {
                                                 // If the selected row's path is among the picked
                                                 // items, it is kept and insertion starts just after
                                                 // it. Otherwise that row is removed and the picked
                                                 // items take its place.
                                                 if (dlg.Items.Select(x => x.Path).ToList().Contains(Files.ElementAt(pathIndex)))
                                                 {
                                                        pathIndex++;
                                                 }
                                                 else
                                                 {
                                                        Files.RemoveAt(pathIndex);
                                                 }

                                                 //Get files paths from dialog and add any files that are not in the collection
                                                 foreach (Item item in dlg.Items)
                                                 {
                                                        if (!Files.Contains(item.Path))
                                                        {
                                                               // Each item is inserted at the same index, so the
                                                               // picked items end up in reverse order. Example:
                                                               // Files [a, b, c], row b, picked [x, y]. b is
                                                               // removed, giving [a, c]; x goes to index 1, giving
                                                               // [a, x, c]; then y goes to index 1, giving [a, y,
                                                               // x, c].
                                                               Files.Insert(pathIndex, item.Path);
                                                        }
                                                 }
                                          }
                                          else
                                          {
                                                 //Get files paths from dialog and add any files that are not in the collection
                                                 foreach (Item item in dlg.Items)
                                                 {
                                                        // Paths already in the list are skipped, so picking
                                                        // the same file again never duplicates it.
                                                        if (!Files.Contains(item.Path))
                                                        {
                                                               Files.Add(item.Path);
                                                        }
                                                 }
                                          }

                                   }
                                   else //Single file selection
                                   {
                                          // Single selection replaces the list. Clear and Add each
                                          // raise CollectionChanged, so validity is recomputed
                                          // twice, the first time on an empty list.
                                          Files.Clear();
                                          Files.Add(dlg.Items.ElementAt(0).Path);
                                   }
                            }
                     }
                     catch(Exception ex)
                     {
                            // Any failure while showing the dialog or updating the list is not
                            // rethrown. It is reported as the outer message plus one level of
                            // inner message.
                            string message = ex.Message;
                            if (ex.InnerException != null)
                            {
                                   message += Environment.NewLine + ex.InnerException.Message;
                            }

                            MessageBox.Show(message, Properties.Resources.LBL_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                     }
              }

              private bool CanDeleteFileExecute(object parameter)
              {
                     if (Files != null && Files.Count > 0)
                     {
                            return true;
                     }

                     return false;
              }

              private void OnDeleteFileExecute(object parameter)
              {
                     if (parameter != null)
                     {
                            // Remove deletes only the first matching path and does nothing when
                            // the path is absent. A null parameter is ignored altogether.
                            Files.Remove((string)parameter);
                     }
              }

              /// <summary>
              /// The change callback is where the collection subscription and the first validity
              /// check happen. It therefore runs whenever a new collection is set, including
              /// through a binding.
              /// </summary>
              public static readonly DependencyProperty FilesProperty =
                  DependencyProperty.Register("Files",
                  typeof(ObservableCollection<string>),
                  typeof(FileInputControl), new PropertyMetadata(OnFilesChangedCallBack));

              public static readonly DependencyProperty FileFilterProperty =
                  DependencyProperty.Register("FileFilter",
                  typeof(string),
                  typeof(FileInputControl));

              public static readonly DependencyProperty FileFilterNameProperty =
                  DependencyProperty.Register("FileFilterName",
                  typeof(string),
                  typeof(FileInputControl));

              public static readonly DependencyProperty LabelProperty =
                  DependencyProperty.Register("Label",
                  typeof(string),
                  typeof(FileInputControl));

              public static readonly DependencyProperty IsMultiSelectProperty =
                  DependencyProperty.Register("IsMultiSelect",
                  typeof(bool),
                  typeof(FileInputControl));
       }
}
