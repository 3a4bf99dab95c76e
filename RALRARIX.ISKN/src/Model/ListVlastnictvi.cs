/*
 * Represents an ownership sheet for WPF binding. The owner collection is registered for
 * cross-thread binding synchronization, and CollectionChanged keeps HasOwners in step with its
 * count, raising property-change notifications.
 */
using RALRARIX.Pro.Components.MVVM;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;

namespace RALRARIX.ISKN.Model
{
    public class ListVlastnictvi : ObservableObject
    {
        #region FIELDS
        private string _cisloLV = String.Empty;
        private bool _hasOwners = false;
        #endregion

        #region PROPERTIES
        public string CisloLV
        {
            get { return _cisloLV; }
            set
            {
                _cisloLV = value;
                OnPropertyChanged("CisloLV");
            }
        }

        public List<Nemovitost> Nemovitosti { get; set; }

        public ObservableCollection<Vlastnik> Vlastnici { get; set; }

        /// <summary>
        /// Created on the UI dispatcher in the constructor. AddVlastnika locks it so that adds from
        /// other threads stay consistent with bound views.
        /// </summary>
        private object _vlastniciLock;

        public bool HasOwners
        {
            get { return _hasOwners; }
            set
            {
                _hasOwners = value;
                OnPropertyChanged("HasOwners");
            }
        }

        #endregion



        #region METHODS
        public ListVlastnictvi(string number)
        {
            CisloLV = number;
            Nemovitosti = new List<Nemovitost>();
            Vlastnici = new ObservableCollection<Vlastnik>();
            Vlastnici.CollectionChanged += Vlastnici_CollectionChanged;
            // Dispatcher.Invoke blocks until the UI thread has registered the lock, so
            // Application.Current and its dispatcher must be available when this runs.
            Application.Current.Dispatcher.Invoke(() => 
            {
                _vlastniciLock = new object(); 
                BindingOperations.EnableCollectionSynchronization(Vlastnici, _vlastniciLock);
            });
        }

        public void AddVlastnika(Vlastnik v)
        {
            // This locks _vlastniciLock, the object passed to
            // EnableCollectionSynchronization.
            lock (_vlastniciLock)
            {
                Vlastnici.Add(v);
            }
        }

        /// <summary>
        /// Runs on every change, so removing the last owner sets HasOwners back to false.
        /// </summary>
        private void Vlastnici_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Vlastnici.Count > 0)
                HasOwners = true;
            else
                HasOwners = false;

        }
        #endregion
    }
}
