/*
 * Holds the import settings and the per-table import choices, and keeps ImportAll in step with the
 * tables in both directions. Setting ImportAll pushes the value to every table, and a table's
 * DoImport change recomputes ImportAll. The second direction works only after SetTableHandler has
 * subscribed to the tables. ParametersLoader calls SetImportAllParam after loading, so that
 * ImportAll reflects the file.
 */
using RALRARIX.Pro.Components.MVVM;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RALRARIX.ISKN.Parameters
{
    public class ImportParameters : ObservableObject
    {
        private bool _skipError;
        private int _maxErrorCount;
        private bool _dateCorrection;
        private  List<TableImportParameters> _tablesForImport;

        [DefaultValue(false)]
        [JsonProperty("SkipError")]
        public bool SkipError 
        { 
            get { return _skipError; }
            set 
            {
                _skipError = value;
                OnPropertyChanged("SkipError");
            } 
        }

        [DefaultValue(0)]
        [JsonProperty("MaxErrorCount")]
        public int MaxErrorCount 
        { 
            get { return _maxErrorCount; }
            set 
            {
                _maxErrorCount = value;
                OnPropertyChanged("MaxErrorCount");
            } 
        }

        [DefaultValue(false)]
        [JsonProperty("DateCorrection")]
        public bool DateCorrection 
        { 
            get { return _dateCorrection; }
            set 
            {
                _dateCorrection = value;
                OnPropertyChanged("DateCorrection");
            } 
        }
        
        /// <summary>
        /// DoParalelImport, ScratchFolder and ImportAll are not saved to JSON. They start from the
        /// initializers further down as false, empty and true.
        /// </summary>
        [JsonIgnore]
        public bool DoParalelImport 
        {
            get { return _doParalelImport; }
            set
            {
                _doParalelImport = value;
                OnPropertyChanged("DoParalelImport");
            }
        }


        [JsonIgnore]
        public string ScratchFolder 
        {
            get { return _scratchFolder; }
            set
            {
                _scratchFolder = value;
                OnPropertyChanged("ScratchFolder");
            }
        }


        [JsonIgnore]
        public bool ImportAll 
        {
            get { 
                return _importAll; 
            }
            set
            {
                // The value is pushed to the tables only when it changes, so re-assigning the
                // current value just raises PropertyChanged. SetImportAllParam relies on this by
                // updating _importAll first.
                if (_importAll != value)
                {
                    foreach (TableImportParameters param in TablesForImport)
                    {
                        
                        param.DoImport = value;
                    }
                }
                // If the table handlers are attached, each DoImport change above has already
                // recomputed _importAll mid-loop, and this assignment settles it to the requested
                // value. Example: three tables are all false and ImportAll is set to true. After
                // the first two changes the handler still finds a false table, after the third it
                // finds all true, and this line confirms true.
                _importAll = value;
                OnPropertyChanged("ImportAll");
            }
        }

        [JsonProperty("TablesForImport")]
        public List<TableImportParameters> TablesForImport 
        { 
            get
            {
                return _tablesForImport;
            }
            set
            {
                _tablesForImport = value;
                OnPropertyChanged("TablesForImport");
            }
        }

        private bool _doParalelImport=false;
        private string _scratchFolder =string.Empty;
        private bool _importAll=true;

        /// <summary>
        /// Json.NET calls this constructor. Entries with a null or empty Name are dropped and a
        /// missing list becomes empty, so TablesForImport is not null after construction. ImportAll
        /// stays true regardless of the tables until SetImportAllParam runs.
        /// </summary>
        [JsonConstructor]
        public ImportParameters(List<TableImportParameters> tablesForImport)
        {
            if (tablesForImport == null)
            {
                this.TablesForImport = new List<TableImportParameters>();
            } 
            else                
                this.TablesForImport = tablesForImport.Where(t =>!string.IsNullOrEmpty(t.Name)).ToList();
        }

        /// <summary>
        /// Subscribes to every current table's PropertyChanged, and each call adds another
        /// subscription. Tables put into the list afterwards are not watched.
        /// </summary>
        public void SetTableHandler()
        {
            foreach (TableImportParameters param in TablesForImport)
            {
                param.PropertyChanged += Table_PropertyChanged;
            }
            //forse table changed
            if(TablesForImport.Count>0)
                TablesForImport.ElementAt(0).DoImport = TablesForImport.ElementAt(0).DoImport;
        }

        private void Table_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only DoImport changes affect ImportAll; Name changes are ignored.
            if (e.PropertyName == "DoImport") SetImportAllParam();
        }
        /// <summary>
        /// A linear search that returns the first entry with exactly this name, or null. With
        /// duplicate names, the later entries are never returned.
        /// </summary>
        public TableImportParameters GetTableParametersByName(string name)
        {
            foreach (TableImportParameters param in TablesForImport)
            {
                if (param.Name == name)
                {
                     return param;
                } 
            }

            return null;
        }

        /// <summary>
        /// ImportAll becomes true only when the list is non-empty and every table has DoImport set;
        /// an empty list gives false. Writing _importAll before the property makes the setter see
        /// no change, so it raises PropertyChanged without overwriting any table's DoImport.
        /// </summary>
        public void SetImportAllParam()
        {
            if (TablesForImport.Count == 0)
            {
                _importAll = false;
                ImportAll = false;
                return;
            }
            foreach (TableImportParameters param in TablesForImport)
            {
                if (!param.DoImport)
                {
                    _importAll = false;
                    ImportAll = false;
                    return;
                }
            }
            _importAll = true;
            ImportAll = true;
        }
    }
    
}
