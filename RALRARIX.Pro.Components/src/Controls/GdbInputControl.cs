/*
 * Provides a templated input control for one geodatabase path, picked through the ArcGIS Pro
 * dialog restricted to geodatabases or set by binding. It follows the same pattern as the folder
 * control: GdbPathInternal reads the dependency property and writes through GdbPath. Every change
 * ends in OnGdbPathChangedCallBack, which recomputes IsValid and raises the internal
 * notifications. A path is valid only if it exists on disk as a file or a folder and its extension
 * is exactly .gdb or .sde.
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
       public class GdbInputControl : BaseInputControl
       {
              //Private variables
              private DelegateCommand _openGdbCommand;
              
              #region Properties

              /// <summary>
              /// Created on first access and cached. The command is always enabled and ignores its
              /// parameter.
              /// </summary>
              public DelegateCommand OpenGdbCommand => _openGdbCommand ?? (_openGdbCommand = new DelegateCommand(
                   parameter =>
                   {
                        OnOpenGdbExecute(parameter);
                   },
                   parameter => CanOpenGdbExecute()));

              /// <summary>
              /// Runs for every value change, including binding writes that skip the GdbPath
              /// setter. It recomputes IsValid and raises notifications.
              /// </summary>
              private static void OnGdbPathChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
              {
                     var target = d as GdbInputControl;
                     if (target != null)
                     {
                            target.IsValid = target.CheckIfIsValid();
                            target.CallPropertyChanged();
                     }
              }

              public string GdbPathInternal
              {
                     get { return (string)GetValue(GdbPathProperty); }
                     // Routing through GdbPath makes a dialog pick run the setter's validity
                     // update as well as the change callback.
                     set { GdbPath = value; }
              }

              public string GdbPath
              {
                     get { return GdbPathInternal; }
                     set 
                     { 
                            // A changed value also fires OnGdbPathChangedCallBack, so validity and
                            // notifications run twice. An unchanged value runs them only here.
                            SetValue(GdbPathProperty, value);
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

              public GdbInputControl() : base()
              {
                     DefaultStyleKey = typeof(GdbInputControl);
              }

              public void CallPropertyChanged()
              {
                     OnPropertyChanged("IsEnteredInternal");
                     OnPropertyChanged("IsValidInternal");
                     // Raises notifications for the internal state properties and the path, so
                     // bound views re-read after each change.
                     OnPropertyChanged("GdbPathInternal");
              }

              protected override bool CheckIfEntered()
              {
                     // Null and empty count as not entered, even though any other text, valid or
                     // not, counts as entered.
                     return !string.IsNullOrEmpty(GdbPath);
              }

              protected override bool CheckIfIsValid()
              {
                     // Existence is checked first, so FileInfo is only built for an existing path
                     // and never for null or empty. Both files and folders pass, because a file
                     // geodatabase is a folder and a .sde connection is a file.
                     if (File.Exists(GdbPath) || Directory.Exists(GdbPath))
                     {
                            FileInfo fileInfo = new FileInfo(GdbPath);
                            // Extension is taken from the path text and compared case-sensitively.
                            // C:\data\roads.gdb gives .gdb and is valid, C:\data\Roads.GDB gives
                            // .GDB and is not, and a folder named data.zip gives .zip and is not.
                            if (fileInfo.Extension == ".gdb" || fileInfo.Extension == ".sde")
                            {
                                   return true;
                            }
                     }

                     return false;
              }

              private void OnOpenGdbExecute(object parameter)
              {
                     try
                     {
                            //Configure open geodatabase dialog box
                            OpenItemDialog dlg = new OpenItemDialog
                            {
                                   Title = Properties.Resources.LBL_OPEN_GDB,
                                   AlwaysUseInitialLocation = true
                            };
                            dlg.MultiSelect = false;
                            // Limits the dialog to geodatabases, and the first returned item is
                            // taken as the path.
                            dlg.Filter = ItemFilters.geodatabases;
                           
                            // Show open geodatabase dialog box
                            var result = dlg.ShowDialog();

                            // Process open geodatabase dialog box results
                            if (result == true)
                            {
                                   GdbPathInternal = dlg.Items.ElementAt(0).Path;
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

              private bool CanOpenGdbExecute()
              {
                     return true;
              }

              public static readonly DependencyProperty LabelProperty =
                  DependencyProperty.Register("Label",
                  typeof(string),
                  typeof(GdbInputControl));

              /// <summary>
              /// The callback is registered here so that binding writes, which skip the CLR setter,
              /// still recompute validity.
              /// </summary>
              public static readonly DependencyProperty GdbPathProperty =
                  DependencyProperty.Register("GdbPath",
                  typeof(string),
                  typeof(GdbInputControl), new PropertyMetadata(OnGdbPathChangedCallBack));
       }
}
