/*
 * Holds the geometry creation settings and the per-feature-class choices, keeping VectorizeAll in
 * step with them as ImportParameters does for tables. Setting VectorizeAll pushes the value to
 * each entry. Each entry's DoVectorize change recomputes VectorizeAll once SetFcHandler has
 * subscribed. VectorizeAll, Extent and VectorizeRequiredFc exist only at runtime and are not
 * saved. Extent describes a rectangle whose bounds are nullable.
 */
using RALRARIX.Pro.Components.MVVM;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;

namespace RALRARIX.ISKN.Parameters
{
    public class VectorizeParameters : ObservableObject
    {
        private bool _doClosePolygon;
        private bool _skipError;
        private int _maxErrorCount;
        private bool _truncateBefore;
        private  List<FeatureClassVectorizeParameters> _fcForVectorization;

        /// <summary>
        /// This value is saved as AutomaticallyClosePolygons; the property name is used only for
        /// PropertyChanged.
        /// </summary>
        [DefaultValue(false)]
        [JsonProperty("AutomaticallyClosePolygons")]
        public bool DoClosePolygon 
        { 
            get { return _doClosePolygon; }
            set 
            {
                _doClosePolygon = value;
                OnPropertyChanged("DoClosePolygon");
            } 
        }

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
        [JsonProperty("TruncateBefore")]
        public bool TruncateBefore 
        { 
            get { return _truncateBefore; }
            set 
            {
                _truncateBefore = value;
                OnPropertyChanged("TruncateBefore");
            } 
        }

        [JsonIgnore]
        public bool VectorizeAll 
        {
            get { 
                return _vectorizeAll; 
            }
            set
            {
                // Entries are overwritten only when the flag actually changes. That lets
                // SetVectorizeAllParam refresh the flag, by setting _vectorizeAll first, without
                // touching any entry.
                if (_vectorizeAll != value)
                {
                    foreach (FeatureClassVectorizeParameters param in FcForVectorization)
                        param.DoVectorize = value;
                }
                // With handlers attached, each entry change above has already recomputed
                // _vectorizeAll mid-loop, and this line settles it to the requested value.
                _vectorizeAll = value;
                OnPropertyChanged("VectorizeAll");
            }
        }

        /// <summary>
        /// The list is saved under the key FcForGeometryCreation, not under the property name.
        /// </summary>
        [JsonProperty("FcForGeometryCreation")]
        public List<FeatureClassVectorizeParameters> FcForVectorization 
        { 
            get
            {
                return _fcForVectorization;
            }
            set
            {
                _fcForVectorization = value;
                OnPropertyChanged("FcForVectorization");
            }
        }

        /// <summary>
        /// Not saved to JSON, even though Extent's members carry JsonProperty, and it starts out
        /// null.
        /// </summary>
        [JsonIgnore]
        public Extent Extent 
        { 
            get {
                return _extent; 
            }
            set
            {
                _extent = value;
                OnPropertyChanged("Extent");
            }
        }

        [JsonIgnore]
        public bool VectorizeRequiredFc 
        { 
            get {
                return _vectorizeRequiredFc;
            }
            set
            {
                _vectorizeRequiredFc = value;
                OnPropertyChanged("VectorizeRequiredFc");
            }
        }

        private bool _vectorizeAll=true;
        private Extent _extent = null;
        private bool _vectorizeRequiredFc=false;

        /// <summary>
        /// Entries with a null or empty Name are dropped and a null list becomes empty, so
        /// FcForVectorization is not null after construction. VectorizeAll starts true until
        /// SetVectorizeAllParam runs.
        /// </summary>
        [JsonConstructor]
        public VectorizeParameters(List<FeatureClassVectorizeParameters> fcForVectorization)
        { 
            
            if (fcForVectorization == null)
            {
                this.FcForVectorization = new List<FeatureClassVectorizeParameters>();
            }
            else
            
                this.FcForVectorization = fcForVectorization.Where(t => !string.IsNullOrEmpty(t.Name)).ToList();
        }



        /// <summary>
        /// Each call adds another subscription to every current entry, and entries added later are
        /// not watched.
        /// </summary>
        public void SetFcHandler() 
        {
            foreach (FeatureClassVectorizeParameters param in FcForVectorization)
            {
                param.PropertyChanged += Fc_PropertyChanged;
            }
            //forse table changed
            if (FcForVectorization.Count>0)
                FcForVectorization.ElementAt(0).DoVectorize = FcForVectorization.ElementAt(0).DoVectorize;
        }

        private void Fc_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DoVectorize") SetVectorizeAllParam();
        }

        /// <summary>
        /// Returns the first entry whose Name equals name exactly, or null.
        /// LoadFeatureClassParameters uses the null case to decide which template blocks to append.
        /// </summary>
        public FeatureClassVectorizeParameters GetFeatureClassParametersByName(string name)
        {
            foreach (FeatureClassVectorizeParameters param in FcForVectorization)
            {
                if (param.Name == name)
                {
                    return param;
                }
            }
            return null;
        }

        /// <summary>
        /// True only for a non-empty list whose entries all have DoVectorize. For example, entries
        /// [true, false] give false, and an empty list gives false as well. Writing _vectorizeAll
        /// first keeps the setter from overwriting the entries.
        /// </summary>
        public void SetVectorizeAllParam()
        {
            if (FcForVectorization.Count == 0)
            {
                _vectorizeAll = false;
                VectorizeAll = false;
                return;
            }
            foreach (FeatureClassVectorizeParameters param in FcForVectorization)
            {
                if (!param.DoVectorize)
                {
                    _vectorizeAll = false;
                    VectorizeAll = false;
                    return;
                }
            }
            _vectorizeAll = true;
            VectorizeAll = true;
        }
    }
    /// <summary>
    /// A rectangle given by its maximum and minimum X and Y. The parameterless constructor leaves
    /// all four bounds null.
    /// </summary>
    public class Extent
    {

        [JsonProperty("MaxX")]
        public double? MaxX;
        [JsonProperty("MaxY")]
        public double? MaxY;
        [JsonProperty("MinX")]
        public double? MinX;
        [JsonProperty("MinY")]
        public double? MinY;

        public Extent() { }

        /// <summary>
        /// Arguments come maximums first (maxX, maxY) and then minimums. Passing them in
        /// min-then-max order swaps the bounds without any error.
        /// </summary>
        public Extent(double maxX, double maxY, double minX, double minY)
        {
            MaxX = maxX;
            MaxY = maxY;
            MinX = minX;
            MinY = minY;
        }
    }
}
