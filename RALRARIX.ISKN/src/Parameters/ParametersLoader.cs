/*
 * Static helpers that move settings between the JSON config file and ISKNParameters, and merge the
 * saved table and feature class choices with a VFK template. LoadConfigFromFile reads and
 * validates the file, and GetAndLoadVfkTemplate picks and loads a template file.
 * LoadTableParameters and LoadFeatureClassParameters then align the saved lists with that
 * template's blocks. WriteNewPasswords edits the raw JSON tree instead of going through the typed
 * objects.
 */
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Vfk;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RALRARIX.ISKN.Parameters
{
    public static class ParametersLoader
    {
        /// <summary>
        /// A password is replaced only when its new value is non-empty; null or empty leaves the
        /// stored one as it is. Only the keys MailSettings/Password and
        /// DeanonymizeParameters/WSDPPassword are touched, and every other key in the file is kept.
        /// </summary>
        public static void WriteNewPasswords(string configPath, string newMailPassword, string newWsdpPassword)
        {
            string json = File.ReadAllText(configPath);
            JObject root = JsonConvert.DeserializeObject(json) as JObject;

            if (!string.IsNullOrEmpty(newMailPassword))    root["MailSettings"]["Password"] = newMailPassword;
            if (!string.IsNullOrEmpty(newWsdpPassword))  root["DeanonymizeParameters"]["WSDPPassword"] = newWsdpPassword;

            // The whole tree is re-serialized with indentation, so the file's original formatting
            // is not kept.
            string output = JsonConvert.SerializeObject(root, Formatting.Indented);

            File.WriteAllText(configPath, output);
        }
        /// <summary>
        /// Writes every property that is not JsonIgnore'd, including WSDPPassword, and overwrites
        /// any existing file at the path.
        /// </summary>
        public static void ExportConfigToFile(string filePath, ISKNParameters config)
        {
            File.WriteAllText(filePath, Newtonsoft.Json.JsonConvert.SerializeObject(config, Newtonsoft.Json.Formatting.Indented));
        }

        public static ISKNParameters LoadConfigFromFile(string filePath)
        {
            ISKNParameters configParameters = null;
            try
            {
                string configContent;
                using (StreamReader sr = new StreamReader(filePath))
                {
                    configContent = sr.ReadToEnd();
                }
                // Populate fills members missing from the file with their DefaultValue attributes.
                // For example, an absent MaxErrorCount becomes 0 and absent strings become empty
                // rather than null.
                configParameters = JsonConvert.DeserializeObject<ISKNParameters>(configContent, new JsonSerializerSettings() { DefaultValueHandling = DefaultValueHandling.Populate });
                if (configParameters.ImportParams == null) throw new ISKNException(Properties.Resources.ERR_IMPORT_PARAMS_NOT_FOUND);
                if (configParameters.VectorizeParams == null) throw new ISKNException(Properties.Resources.ERR_VECTORIZATION_PARAMS_NOT_FOUND);

                // These calls recompute ImportAll and VectorizeAll from the loaded lists, because
                // those flags are not stored and would otherwise keep their initial value of true.
                configParameters.ImportParams.SetImportAllParam();
                configParameters.VectorizeParams.SetVectorizeAllParam();
            }
            catch (Exception e)
            {
                // Every failure is wrapped in one ISKNException naming the path, with the cause
                // kept as the inner exception. This covers the missing-section ISKNExceptions
                // above and the NullReferenceException raised when the file deserializes to null.
                throw new ISKNException(string.Format(Properties.Resources.CONSOLE_ERR_DESERIALIZATION, filePath), e);
            }
            return configParameters;
        }

        /// <summary>
        /// Merges the saved per-table choices with the template's 'B' blocks, keeping the saved
        /// order first and appending tables that are new. Example: saved [A on, X on] with template
        /// blocks A and C gives [A on with A's template fields, C off]. X is dropped because the
        /// template lacks it.
        /// </summary>
        public static List<TableImportParameters> LoadTableParameters(ImportParameters parameters, VfkDocument template)
        {
            List<TableImportParameters> result = new List<TableImportParameters>(parameters.TablesForImport);
            List<string> allTemplateNames = new List<string>();
            foreach (VfkSentence sentence in template)
            {
                if (sentence.VfkBlockType == 'B')
                {
                    allTemplateNames.Add(sentence.Name);
                    TableImportParameters param = parameters.GetTableParametersByName(sentence.Name);
                    if (param != null)
                    {
                        // The saved instance is swapped for a new one carrying the template's
                        // Fields and the saved DoImport. PropertyChanged handlers attached to the
                        // old instance do not carry over to the new one.
                        int idx = result.IndexOf(param);
                        result[idx] = new TableImportParameters(param.Name, param.DoImport, ((VfkBlockSentence)sentence).Fields);
                    }
                    else 
                    { 
                        // The workspace metadata block is never added as a new table. A saved
                        // entry with that name is still kept, because its name is in
                        // allTemplateNames.
                        if (sentence.Name != ISKNWorkspaceMetadata.Name) result.Add(new TableImportParameters(sentence.Name, false, ((VfkBlockSentence)sentence).Fields));
                    }
                }
            }

            // Drops saved entries whose name matches no 'B' block in the template.
            List<TableImportParameters> filteredItems = result.Where(x => allTemplateNames.Contains(x.Name)).ToList();
            return filteredItems;
        }

        /// <summary>
        /// Works like LoadTableParameters but for 'F' blocks. Saved entries are kept as the same
        /// instances, with no fields to refresh. Missing entries are appended with DoVectorize
        /// false, and no block name is excluded.
        /// </summary>
        public static List<FeatureClassVectorizeParameters> LoadFeatureClassParameters(VectorizeParameters parameters, VfkDocument template)
        {
            List<FeatureClassVectorizeParameters> result = new List<FeatureClassVectorizeParameters>(parameters.FcForVectorization);
            List<string> allTemplateNames = new List<string>();
            foreach (VfkSentence sentence in template) 
            {
                if (sentence.VfkBlockType == 'F')
                {
                    allTemplateNames.Add(sentence.Name);
                    FeatureClassVectorizeParameters param = parameters.GetFeatureClassParametersByName(sentence.Name);
                    if (param == null) result.Add(new FeatureClassVectorizeParameters(sentence.Name, false));
                }     
            }

            List<FeatureClassVectorizeParameters> filteredItems = result.Where(x => allTemplateNames.Contains(x.Name)).ToList();
            return filteredItems;
        }

        /// <summary>
        /// Takes, in the order Directory.GetFiles returns them, the first file matching the
        /// resource filter whose full path contains vfkVersion. When gp is set the path must also
        /// contain "_GP"; otherwise it must not. The match is a substring test over the whole path,
        /// so text in a directory name also counts.
        /// </summary>
        public static  VfkDocument GetAndLoadVfkTemplate(string templateDir,  string vfkVersion, bool gp)
        {
            try
            {
                string[] files = System.IO.Directory.GetFiles(templateDir, Properties.Resources.LBL_FILTER_VFK);
                VfkDocument vfkTemplate = null;
                for (int i=0;i<files.Length;i++)
                { 
                    if (files[i].Contains(vfkVersion))
                    {
                        if (gp)
                        {
                            if (files[i].Contains("_GP"))
                            {
                                vfkTemplate = new VfkDocument(files[i]);
                                break;
                            }
                        }
                        else
                        {
                            if (!files[i].Contains("_GP"))
                            {
                                vfkTemplate = new VfkDocument(files[i]);
                                break;
                            }
                        }
                    }
                }
                // If no file matched, vfkTemplate is still null at this point, and the resulting
                // exception is wrapped with ERR_LOAD_TEMPLATE by the general catch.
                vfkTemplate.Load();
                return vfkTemplate;
            }
            catch (ISKNException)
            {
                // ISKNExceptions pass through unchanged so their own message survives; only other
                // exceptions get the generic template-load message.
                throw;
            }
            catch (Exception e)
            {
                throw new Exception(Properties.Resources.ERR_LOAD_TEMPLATE, e);
            }
        }
    }
}
