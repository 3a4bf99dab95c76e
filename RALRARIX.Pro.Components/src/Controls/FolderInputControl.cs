/*
 * Provides a templated input control that holds a single folder path, filled either by binding or
 * through the ArcGIS Pro folder dialog, and judged valid when that folder exists.
 * FolderPathInternal is the read-write entry point: its getter reads the dependency property and
 * its setter goes through FolderPath. Each change, whether made by the setter or by a binding,
 * ends in OnFolderPathChangedCallBack, which recomputes IsValid and raises the internal
 * notifications through CallPropertyChanged.
 */
using RALRARIX.Pro.Components.MVVM;
using RALRARIX.Pro.Components.Properties;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Dialogs;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using MessageBox = ArcGIS.Desktop.Framework.Dialogs.MessageBox;

namespace RALRARIX.Pro.Components.Controls
{
       public class FolderInputControl : BaseInputControl
       {
              //Private variables
              private DelegateCommand _openFolderCommand;
              
              #region Properties

              /// <summary>
              /// Created on first access and cached. The command is always enabled and ignores its
              /// parameter.
              /// </summary>
              public DelegateCommand OpenFolderCommand => _openFolderCommand ?? (_openFolderCommand = new DelegateCommand(
                   parameter =>
                   {
                        OnOpenFolderExecute(parameter);
                   },
                   parameter => CanOpenFolderExecute()));

              /// <summary>
              /// Runs for every value change, including binding updates that write the property
              /// directly and bypass the FolderPath setter. It recomputes IsValid and raises
              /// notifications.
              /// </summary>
              private static void OnFolderPathChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
              {
                     var target = d as FolderInputControl;
                     if (target != null)
                     {
                            target.IsValid = target.CheckIfIsValid();
                            target.CallPropertyChanged();
                     }
              }

              public string FolderPathInternal
              {
                     get { return (string)GetValue(FolderPathProperty); }
                     // Writing through FolderPath means a dialog pick runs the setter's validity
                     // update as well as the change callback.
                     set { FolderPath = value; }
              }

              public string FolderPath
              {
                     get { return FolderPathInternal; }
                     set 
                     { 
                            // SetValue fires OnFolderPathChangedCallBack when the value differs,
                            // so validity and notifications run from both the callback and this
                            // setter. Setting the same value again runs them only once, from this
                            // setter.
                            SetValue(FolderPathProperty, value);
                            IsValid = CheckIfIsValid();
                            CallPropertyChanged();
                     }
              }

              public string Label
              {
                     get { return (string)GetValue(LabelProperty); }
                     set { SetValue(LabelProperty, value); }
              }

              #endregion

              public FolderInputControl() : base()
              {
                     DefaultStyleKey = typeof(FolderInputControl);
              }

              /// <summary>
              /// Raises notifications for the two internal state properties and the path, so
              /// anything bound to them re-reads after every path change.
              /// </summary>
              public void CallPropertyChanged()
              {
                     OnPropertyChanged("IsEnteredInternal");
                     OnPropertyChanged("IsValidInternal");
                     OnPropertyChanged("FolderPathInternal");
              }

              protected override bool CheckIfEntered()
              {
                     // Null and empty count as not entered, while a path of only spaces counts as
                     // entered.
                     return !string.IsNullOrEmpty(FolderPath);
              }

              protected override bool CheckIfIsValid()
              {
                     // Directory.Exists returns false for null, empty, missing or file paths, so
                     // only an existing folder is valid.
                     return Directory.Exists(FolderPath);
              }

              private void OnOpenFolderExecute(object parameter)
              {
                     try
                     {
                            //Configure open folder dialog box
                            OpenItemDialog dlg = new OpenItemDialog
                            {
                                   Title = Properties.Resources.LBL_OPEN_FOLDER,
                                   AlwaysUseInitialLocation = true
                            };
                            dlg.MultiSelect = false;
                            // Restricts the dialog to folders, so the single returned item is a
                            // folder path.
                            dlg.Filter = ItemFilters.folders;
                           
                            // Show open folder dialog box
                            var result = dlg.ShowDialog();

                            // Process open folder dialog box results
                            if (result == true)
                            {
                                   FolderPathInternal = dlg.Items.ElementAt(0).Path;
                            }
                     }
                     catch (Exception ex)
                     {
                            // Errors from the dialog are shown to the user as the outer message
                            // plus one inner message, and are not rethrown.
                            string message = ex.Message;
                            if (ex.InnerException != null)
                            {
                                   message += Environment.NewLine + ex.InnerException.Message;
                            }

                            MessageBox.Show(message, Properties.Resources.LBL_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                     }
              }

              private bool CanOpenFolderExecute()
              {
                     return true;
              }

              public static readonly DependencyProperty LabelProperty =
                  DependencyProperty.Register("Label",
                  typeof(string),
                  typeof(FolderInputControl));

              /// <summary>
              /// The callback is registered here so that binding updates, which skip the CLR
              /// setter, still recompute validity.
              /// </summary>
              public static readonly DependencyProperty FolderPathProperty =
                  DependencyProperty.Register("FolderPath",
                  typeof(string),
                  typeof(FolderInputControl), new PropertyMetadata(OnFolderPathChangedCallBack));
       }
}
