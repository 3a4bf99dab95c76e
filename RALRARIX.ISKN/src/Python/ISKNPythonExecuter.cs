/*
 * Builds arcpy Python scripts as text that create or remove attribute indexes, delete tables and
 * create relationship classes in a geodatabase. It also turns the running script's printed lines
 * into progress reports. Each item is wrapped in try/except, prints a status message, then prints
 * "1" on success or an error message on failure. Index scripts go on after a failure, while the
 * table delete and relationship scripts re-raise and stop. GetDeleteRCIndexesScript extends a
 * script it is given instead of writing its own header.
 */
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Actions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace RALRARIX.ISKN.Python {
    public class ISKNPythonExecuter : PythonExecuter {
        /// <summary>
        /// When null, all Python output is ignored.
        /// </summary>
        private IProgress<ActionProgress> statusProgress;
        private readonly string lineSeparator = Environment.NewLine;

        public ISKNPythonExecuter(IProgress<ActionProgress> statusProgress) {
            this.statusProgress = statusProgress;
        }

        private string GetScriptHeader(string gdbPath) {
            var script = "# -*- coding: utf-8 -*-" + lineSeparator; // fix python encoding error
            script += "import arcpy" + lineSeparator;
            // The raw string keeps backslashes in Windows paths. Setting the workspace lets later
            // calls name tables without a path.
            script += string.Format("arcpy.env.workspace = r\"{0}\"", gdbPath) + lineSeparator;
            
            return script;
        }

        /// <summary>
        /// Creates one index per table over that table's listed fields. The index is named table +
        /// "_PK_IDX", so table PAR gives PAR_PK_IDX.
        /// </summary>
        public string GetCreateIndexesScript(Dictionary<string, List<string>> tableFieldsPairs, string gdbPath) {
            var script = GetScriptHeader(gdbPath);
            foreach (var item in tableFieldsPairs.Keys) {
                script += "try:" + lineSeparator;
                script += string.Format("  print(\"{0}\")", string.Format(Properties.Resources.STATUS_CREATE_INDEX, item)) + lineSeparator;
                // Fields ID and TEL_ID are written as "ID, TEL_ID", and split(", ") turns them
                // back into ['ID', 'TEL_ID'].
                script += string.Format("  fields = \"{0}\".split(\", \")", string.Join(", ", tableFieldsPairs[item].ToArray())) + lineSeparator;
                script += string.Format("  arcpy.AddIndex_management(\"{0}\", fields, \"{1}\")", item, string.Format("{0}_{1}", item, "PK_IDX")) + lineSeparator;
                // ReportFromPython parses this line as progress value 1, one for each finished
                // item.
                script += string.Format("  print(\"{0}\")", "1") + lineSeparator; // status text
                script += "except Exception:" + lineSeparator;
                script += string.Format("    print(\"{0}\")", string.Format(Properties.Resources.ERR_CREATE_INDEX, item)) + lineSeparator;
            }
            return script;
        }

        /// <summary>
        /// Removes one named index per table. The message arguments are given as index first, then
        /// table.
        /// </summary>
        public string GetDeleteCustomIndexesScript(Dictionary<string, string> tableIndexPairs, string gdbPath) {
            var script = GetScriptHeader(gdbPath);

            foreach (var item in tableIndexPairs.Keys) {
                script += "try:" + lineSeparator;
                script += string.Format("  print(\"{0}\")", string.Format(Properties.Resources.MSG_DELETING_ATT_INDEX, tableIndexPairs[item], item)) + lineSeparator;
                script += string.Format("  arcpy.management.RemoveIndex(\"{0}\", \"{1}\")", item, tableIndexPairs[item]) + lineSeparator;
                script += string.Format("  print(\"{0}\")", "1") + lineSeparator; // status text
                script += "except Exception:" + lineSeparator;
                script += string.Format("    print(\"{0}\")", string.Format(Properties.Resources.ERR_DELETING_ATT_INDEX, tableIndexPairs[item], item)) + lineSeparator;
            }
            return script;
        }

        /// <summary>
        /// Adds no header and appends after a blank separator. The incoming script must already
        /// import arcpy and set the workspace, as GetDeleteCustomIndexesScript output does. Every
        /// index listed for a table gets its own try block.
        /// </summary>
        public string GetDeleteRCIndexesScript(Dictionary<string, List<string>> tableIndexesPairs, string script) {
            script += lineSeparator;
            
            foreach (var item in tableIndexesPairs.Keys) {
                foreach (var index in tableIndexesPairs[item]) {
                    script += "try:" + lineSeparator;
                    script += string.Format("  print(\"{0}\")", string.Format(Properties.Resources.MSG_DELETING_ATT_INDEX, index, item)) + lineSeparator;
                    script += string.Format("  arcpy.management.RemoveIndex(\"{0}\", \"{1}\")", item, index) + lineSeparator;
                    script += string.Format("  print(\"{0}\")", "1") + lineSeparator; // status text
                    script += "except Exception:" + lineSeparator;
                    script += string.Format("  print(\"{0}\")", string.Format(Properties.Resources.ERR_DELETING_ATT_INDEX, index, item)) + lineSeparator;
                }
            }
            return script;
        }

        /// <summary>
        /// Deletes each sentence's table by its name. Because the except branch re-raises, the
        /// first failure ends the script and later tables are left.
        /// </summary>
        public string GetDeleteRCScript(List<VfkSentence> sentences, string gdbPath) {
            var script = GetScriptHeader(gdbPath);
            foreach (var item in sentences) {
                script += "try:" + lineSeparator;
                script += string.Format("  print(\"{0}\")", string.Format(Properties.Resources.STATUS_DELETING, item.Name)) + lineSeparator; // status text
                script += string.Format("  arcpy.Delete_management(\"{0}\")", item.Name) + lineSeparator;
                script += string.Format("  print(\"{0}\")", "1") + lineSeparator; // status text
                script += "except Exception:" + lineSeparator;
                script += string.Format("    print(\"{0}\")", string.Format(Properties.Resources.ERR_DELETE_TABLE, item.Name)) + lineSeparator;
                script += string.Format("    raise") + lineSeparator;
            }
            return script;
        }

        public string GetCreateRCScript(List<VfkSentence> sentences, string gdbPath) {
            var script = GetScriptHeader(gdbPath);
            foreach (var item in sentences) {
                // Every item must be a VfkRelationshipBlockSentence; for other types s is null and
                // reading its fields throws.
                var s = item as VfkRelationshipBlockSentence;
                script += "try:" + lineSeparator;
                script += string.Format("  print(\"{0}\")", string.Format(Properties.Resources.STATUS_CREATING, item.Name)) + lineSeparator; // status text
                // Arguments in order: origin table, destination table, class name, SIMPLE type,
                // and the table names again as forward and backward labels. Then come message
                // direction NONE, cardinality ONE_TO_MANY, attributed NONE, then the source id
                // field as origin primary key and the destination id field as origin foreign key.
                script += string.Format("  arcpy.management.CreateRelationshipClass(\"{0}\", \"{1}\", \"{2}\", \"{3}\", \"{0}\", \"{1}\", \"{4}\", \"{5}\", \"{6}\", \"{7}\", \"{8}\")",
                        s.SourceTableName, s.DestTableName, s.Name, "SIMPLE", "NONE", "ONE_TO_MANY", "NONE", s.SourceIdField, s.DestIdField)
                    + lineSeparator;
                script += string.Format("  print(\"{0}\")", "1") + lineSeparator; // status text
                script += "except Exception:" + lineSeparator;
                script += string.Format("    print(\"{0}\")", string.Format(Properties.Resources.ERR_CREATE_RELATIONSHIP_CLASS, item.Name)) + lineSeparator;
                script += string.Format("    raise") + lineSeparator;
            }
            return script;
        }

        /// <summary>
        /// Each output line that parses as an integer, such as the "1" printed after a successful
        /// item, becomes a progress value. Any other non-empty line, such as status or error text,
        /// becomes a protocol item.
        /// </summary>
        protected override void ReportFromPython(object sender, DataReceivedEventArgs e) {
            if (!string.IsNullOrEmpty(e.Data) && statusProgress != null) {
                if (int.TryParse(e.Data, out int progressResult))
                    statusProgress.Report(new ActionProgress(value: progressResult));
                else
                    statusProgress.Report(new ActionProgress(protocolItem: new Pro.Components.Protocols.ProtocolItem(e.Data)));
            }
        }
    }
}
