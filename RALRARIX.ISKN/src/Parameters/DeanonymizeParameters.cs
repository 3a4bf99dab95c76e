/*
 * Holds the deanonymization settings as a bindable object. Every setter stores its value and
 * raises PropertyChanged under the property's own name. The JsonProperty names fix how each value
 * is spelled in the config file, and several of them differ from the C# names. CheckDeanonymParams
 * throws on the first of the four connection values that is null or empty.
 */
using RALRARIX.Pro.Components.MVVM;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace RALRARIX.ISKN.Parameters
{
    public class DeanonymizeParameters : ObservableObject
    {
        private bool _skipError;
        private int _maxErrorCount;
        private bool _skipDeanonymRows;
        private string _wsdpName;
        private string _deanonymPurpose;
        private string _wsdpServiceUrl;
        private string _wsdpPassword;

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

        /// <summary>
        /// This value is stored in JSON as SkipAlreadyDeanonymousRows, not under the property name.
        /// Renaming the JsonProperty would stop existing config files from being read into this
        /// property.
        /// </summary>
        [DefaultValue(false)]
        [JsonProperty("SkipAlreadyDeanonymousRows")]
        public bool SkipDeanonymRows 
        { 
            get { return _skipDeanonymRows; }
            set 
            {
                _skipDeanonymRows = value;
                OnPropertyChanged("SkipDeanonymRows");
            } 
        }

        /// <summary>
        /// This value is written as WSDPUserName in the file. When the key is absent, the loader's
        /// Populate setting fills in the empty-string DefaultValue, which CheckDeanonymParams then
        /// rejects.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("WSDPUserName")]
        public string WSDPName 
        { 
            get { return _wsdpName; }
            set 
            {
                _wsdpName = value;
                OnPropertyChanged("WSDPName");
            } 
        }

        [DefaultValue("")]
        [JsonProperty("DeanonymizationPurpose")]
        public string DeanonymPurpose 
        { 
            get { return _deanonymPurpose; }
            set 
            {
                _deanonymPurpose = value;
                OnPropertyChanged("DeanonymPurpose");
            } 
        }


        [DefaultValue("")]
        [JsonProperty("WSDPServiceUrl")]
        public string WSDPServiceUrl 
        { 
            get { return _wsdpServiceUrl; }
            set 
            {
                _wsdpServiceUrl = value;
                OnPropertyChanged("WSDPServiceUrl");
            } 
        }

        /// <summary>
        /// The key WSDPPassword must stay identical to the key that
        /// ParametersLoader.WriteNewPasswords edits directly in the raw JSON tree.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("WSDPPassword")]
        public string WSDPPassword 
        { 
            get { return _wsdpPassword; }
            set 
            {
                _wsdpPassword = value;
                OnPropertyChanged("WSDPPassword");
            } 
        }

        public DeanonymizeParameters(){
        }

        /// <summary>
        /// Checks user name, password, URL and purpose in that fixed order. It throws a plain
        /// Exception carrying the matching resource message for the first one that is null or
        /// empty. An instance loaded from a config missing all four fails on the user name.
        /// </summary>
        public void CheckDeanonymParams()
        {
            if (string.IsNullOrEmpty (WSDPName)) throw new Exception(Properties.Resources.ERR_DEANONYMIZATION_USERNAME_MISSING);
            if (string.IsNullOrEmpty(WSDPPassword)) throw new Exception(Properties.Resources.ERR_DEANONYMIZATION_PASSWORD_MISSING);
            if (string.IsNullOrEmpty(WSDPServiceUrl)) throw new Exception(Properties.Resources.ERR_DEANONYMIZATION_URL_MISSING);
            if (string.IsNullOrEmpty(DeanonymPurpose)) throw new Exception(Properties.Resources.ERR_DEANONYMIZATION_PURPOSE_MISSING);
        }
    }
}
