/*
 * One feature class entry in the vectorization settings. Its name and its create flag are saved to
 * JSON, while the feature ID list lives only in memory. The setters raise PropertyChanged, and
 * VectorizeParameters listens for the DoVectorize event.
 */
using RALRARIX.Pro.Components.MVVM;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace RALRARIX.ISKN.Parameters
{
    public class FeatureClassVectorizeParameters : ObservableObject
    {
        private string _name;
        private bool _doVectorize;

        [DefaultValue("")]
        [JsonProperty ("Name")]
        public string Name 
        { 
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// This value is saved under the key DoCreate. When it raises DoVectorize,
        /// VectorizeParameters recomputes VectorizeAll if its handler is attached.
        /// </summary>
        [DefaultValue(false)]
        [JsonProperty("DoCreate")]
        public bool DoVectorize 
        { 
            get { return _doVectorize;  }
            set
            {
                _doVectorize = value;
                OnPropertyChanged("DoVectorize");
            } 
        }

        /// <summary>
        /// This list is not serialized. It starts empty from the field initializer, so it is
        /// non-null unless a caller assigns null.
        /// </summary>
        [JsonIgnore]
        public List<double> FeatureIDs 
        { 
            get {
                return _featureIDs;   
            }
            set
            {
                _featureIDs = value;
                OnPropertyChanged("FeatureIDs");    
            }
        
        }

        private List<double> _featureIDs=new List<double>();

        public FeatureClassVectorizeParameters(string name, bool doVectorize)
        {
            Name = name;
            DoVectorize = doVectorize;
        }
    }
}
