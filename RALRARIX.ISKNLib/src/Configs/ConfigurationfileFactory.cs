/*
 * Loads typed settings from JSON files. A type is first mapped to a default file name, and the
 * file is looked up in a folder, which by default is the one holding the executing assembly. The
 * file is read whole, deserialized with Json.NET into the requested Configurationfile subclass,
 * and stamped with the file name and folder it came from. The parameterless overload calls the
 * name overload, which calls the name-and-path overload, so every load ends in the same read and
 * stamp steps.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace RALRARIX.ISKNLib.Configs
{
    public static class ConfigurationfileFactory
    {
        /// <summary>
        /// Folder of the loaded assembly file, used whenever no folder is passed.
        /// </summary>
        public static readonly string DefaultConfigPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// Default file name per configuration type; only types listed here can be loaded with the
        /// parameterless GetConfiguration.
        /// </summary>
        public static readonly Dictionary<Type, string> TypesAndNames = new Dictionary<Type, string>()
        {
            {typeof(VfkDeanonyConfig), "vfkDeanonym.json"}
        };



        public static T GetConfiguration<T>() where T : Configurationfile
        {
            string configName;
            // For an unmapped type, TryGetValue leaves configName null, which the next check turns
            // into KeyNotFoundException.
            TypesAndNames.TryGetValue(typeof(T), out configName);



            if (configName == null)
                throw new KeyNotFoundException(string.Format("Inserted datatype {0} does not have default name!", typeof(T).ToString()));


            var config = GetConfiguration<T>(configName);

            return config;

        }

        public static T GetConfiguration<T>(string cfgName) where T : Configurationfile
        {
            return GetConfiguration<T>(cfgName, DefaultConfigPath);

        }
        public static T GetConfiguration<T>(string cfgName, string cfgPath) where T:Configurationfile
        {
            // For example, name vfkDeanonym.json and folder cfg give cfg\vfkDeanonym.json on
            // Windows.
            string path = Path.Combine(cfgPath, cfgName);
            

            // A missing file fails here with FileNotFoundException rather than later inside
            // StreamReader.
            if (!File.Exists(path))
                throw new FileNotFoundException(string.Format("Could not found config file on {0}.", path));

            

            string fileContent;
            using (var reader = new StreamReader(path))
            {

                fileContent = reader.ReadToEnd();
                

            }

            T result = JsonConvert.DeserializeObject<T>(fileContent);

            // Name and Path have internal setters, so only this assembly records where a loaded
            // configuration came from.
            result.Name = cfgName;
            result.Path = cfgPath;

            return result;
        }
    }

    public abstract class Configurationfile
    {
        public string Name { get; internal set; }
        public string Path { get; internal set; }
        protected Configurationfile() { }
    }

  


    public class VfkDeanonyConfig : Configurationfile
    {
        public readonly string DEFAULT_KEY = "default";

        public VfkDeanonyConfig() { }

        /// <summary>
        /// Name of the field used, when looking for ID in tables, when collection information about processed items.
        /// 
        /// By default it is set to ID, but for some databases it may be different.
        /// </summary>
        [DefaultValue("ID"), JsonProperty("tableMainIdFieldName", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string TablesMainIdFieldName
        {
            get; set;
        }


        /// <summary>
        /// Number of threads which are used for CTIOs on destination database.
        /// 
        /// By default it is set to 2 threads.
        /// </summary>
        [DefaultValue(2), JsonProperty("ctiOsThreadsNum", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public int CtiOsThreadsNum
        {
            // When ctiOsThreadsNum is absent from the JSON, DefaultValue with IgnoreAndPopulate
            // makes Json.NET fill in 2; when serializing, a value equal to 2 is left out.
            get; set;
        }

        /// <summary>
        /// Name of the tables which contains main Captions.
        /// </summary>
        [JsonProperty("mainCaptions")]
        public string[] MainCaptions
        {
            get; set;
        }

        /// <summary>
        /// The outer key is a version string or the key default; each value maps names to string
        /// arrays and is read through GetPseudoCaptionAndNames.
        /// </summary>
        [JsonProperty("pseudoCaptionsAndNames")]
        public Dictionary<string, Dictionary<string, string[]>> PseudoCaptionsAndNames
        {
            get; set;
        }

        public Dictionary<string, string[]> GetPseudoCaptionAndNames(string vfkVersion)
        {
            
            Dictionary<string, string[]> matches;
            // An exact version match wins; the default entry is only the fallback, and a version
            // with neither entry throws.
            if(PseudoCaptionsAndNames.TryGetValue(vfkVersion, out matches))
            {
                return matches;
            }

            if (PseudoCaptionsAndNames.TryGetValue(DEFAULT_KEY, out matches))
                return matches;

            throw new KeyNotFoundException(string.Format("Could not found version {0} nor {1} in Pseudocaption setting!", vfkVersion, DEFAULT_KEY));

        }

        /// <summary>
        /// Name of table collecting anonym informaiton about owner.
        /// </summary>
        [DefaultValue("OSOBDATA"), JsonProperty("hosobdataCaption", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string HOsobDataCaption
        {
            get; set;
        }

    }
}
