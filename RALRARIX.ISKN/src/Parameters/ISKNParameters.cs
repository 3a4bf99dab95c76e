/*
 * The root object of the JSON config file, tying together mail settings, the protocol folder and
 * the parameter groups for import, geometry creation and deanonymization. ParametersLoader
 * requires ImportParams and VectorizeParams after reading. DeanonymizeParams is not checked there
 * and may be null.
 */
using RALRARIX.Pro.Components.Email;
using RALRARIX.Pro.Components.MVVM;
using Newtonsoft.Json;
using System.ComponentModel;

namespace RALRARIX.ISKN.Parameters
{
    public class ISKNParameters : ObservableObject
    {
        private string _protocolFolderPath;
        
        [DefaultValue(null)]
        [JsonProperty("MailSettings")]
        public MailSettings MailSettings;

        [DefaultValue("")]
        [JsonProperty("ProtocolFolderPath")]
        public string ProtocolFolderPath 
        { 
            get { return _protocolFolderPath; } 
            set 
            {
                _protocolFolderPath = value;
                OnPropertyChanged("ProtocolFolderPath");
            }
        }

        [JsonProperty("ImportParameters")]
        public ImportParameters ImportParams { get; set; }

        /// <summary>
        /// This group is saved under the key GeometryCreationParameters, not under the property
        /// name.
        /// </summary>
        [JsonProperty("GeometryCreationParameters")]
        public VectorizeParameters VectorizeParams { get; set; }

        [JsonProperty("DeanonymizeParameters")]
        public DeanonymizeParameters DeanonymizeParams { get; set; }

        public ISKNParameters(){
        }
    }
}
