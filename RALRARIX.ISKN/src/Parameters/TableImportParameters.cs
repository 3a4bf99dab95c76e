/*
 * One table entry in the import settings. Name and DoImport are saved to JSON and raise
 * PropertyChanged, and ImportParameters watches for the DoImport event. Fields is set only by the
 * constructor and is never serialized. ParametersLoader.LoadTableParameters builds entries that
 * carry the template's fields.
 */
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.MVVM;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace RALRARIX.ISKN.Parameters
{
    public class TableImportParameters : ObservableObject
    {
        private string _name;
        private bool _doImport;
        [JsonIgnore]
        public readonly List<VfkField> Fields;

        [DefaultValue("")]
        [JsonProperty("Name")]
        public string Name 
        { 
            get { 
                return _name; 
            }
            set 
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        [DefaultValue(false)]
        [JsonProperty("DoImport")]
        public bool DoImport 
        { 
            get { 
                return _doImport; 
            }
            set 
            {
                // The event is raised even when the value is unchanged, and
                // ImportParameters.SetTableHandler relies on that.
                _doImport = value;
                OnPropertyChanged("DoImport");
            }
        }

        public TableImportParameters(string name, bool doImport, List<VfkField> fields)
        {
            Name = name;
            DoImport = doImport;
            Fields = fields;
        }
    }
}
