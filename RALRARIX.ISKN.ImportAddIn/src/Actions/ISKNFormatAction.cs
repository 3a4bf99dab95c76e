/*
 * Formats a geodatabase to match a VFK template. It loads the template, then creates the code-list
 * tables and the coded-value domains from the 'C' blocks and their 'D' rows, fills empty code-list
 * tables with those rows, creates the 'B' tables and 'F' feature classes, builds attribute indexes
 * (plus relationship classes above the Basic licence), and finally writes one metadata row.
 * FormatGDB carries the whole sequence and runs either on the QueuedTask thread or on a background
 * task. Progress runs in two phases: first the count of C and D sentences, then the count of B and
 * F sentences. The cancellation token source is replaced after every run.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Licensing;
using ArcGIS.Core.Threading.Tasks;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using RALRARIX.ISKN.Actions;
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Geodatabase;
using RALRARIX.ISKN.Geodatabase.Tables;
using RALRARIX.ISKN.Parameters;
using RALRARIX.ISKN.Properties;
using RALRARIX.ISKN.Vectorization;
using RALRARIX.ISKN.Vfk;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.Geodatabase;
using RALRARIX.Pro.Components.Protocols;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RALRARIX.ISKN.ImportAddIn.Actions
{
    public class ISKNFormatAction : ISKNAction
    {
        #region Vlastnosti

        /// <summary>
        /// Must be assigned before the action starts: FormatGDB dereferences it with the
        /// null-forgiving operator, so a null template throws NullReferenceException, which is
        /// reported as ERR_LOAD_TEMPLATE and rethrown.
        /// </summary>
        public VfkDocument Template;

        #endregion

        #region Kontruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="workspacePath">Cesta k databazi</param>
        /// <param name="config">Konfigurace ISKN</param>
        public ISKNFormatAction(string workspacePath, ISKNParameters config) : base(workspacePath, config)
        {
            // The title is copied into the protocol so that its entries carry the action name.
            this.Title = Resources.TITLE_ACTION_FORMATING;
            this.Protocol.ActionTitle = this.Title;
        }

        #endregion

        #region Metody akce
        /// <summary>
        /// Same work as StartInternalAsync, but run through BackgroundTask with no progressor
        /// instead of on the QueuedTask thread.
        /// </summary>
        protected override async Task StartInternalBackgroundAsync()
        {
            await BackgroundTask.Run(() => FormatGDB(), BackgroundProgressor.None);
        }

        /// <summary>
        /// Provede vytvoření formátu
        /// </summary>
        /// <returns>Vlákno akce</returns>
        protected override async Task StartInternalAsync()
        {
            await QueuedTask.Run(() => FormatGDB());
        }


        /// <summary>
        /// The order matters: domains and code-list tables are built and filled before the B/F
        /// datasets, indexes and relationship classes; the metadata row comes last. A failure at
        /// any step stops the rest, and the exception is rethrown after it is reported.
        /// </summary>
        private void FormatGDB()
        {
            // Loading has its own try, so a template failure is reported as ERR_LOAD_TEMPLATE (or
            // as the ISKNException's own message) and never reaches the formatting handlers below.
            try
            {
                //načtení šablony
                Report(Resources.STATUS_LOADING_TEMPLATE);
                Template!.Load();
            }
            catch (ISKNException eISKN)
            {
                Report(eISKN.Message, ProtocolItemSeverity.Error, eISKN.InnerException);
                throw;
            }
            catch (Exception e)
            {
                Report(Resources.ERR_LOAD_TEMPLATE, ProtocolItemSeverity.Error, e);
                throw;
            }

            try
            {


                // Taken after the template has loaded; InsertMetadata writes this value into the
                // metadata row.
                this.StartTime = DateTime.Now;
                //vlastní formátován
                Report(Resources.STATUS_FORMATING);
                //otevřit workspace
                using (var iskn_workspace = new ISKNWorkspace(this.WorkspacePath, string.Empty))
                {
                    // The token is read once; each loop checks it, so cancelling surfaces as
                    // OperationCanceledException and is caught below.
                    var ct = this.Token.Token;
                    ct.ThrowIfCancellationRequested();

                    //počet tabulek a feature classes pro statistiku
                    int counterOfTables = 0;
                    int counterOfFeatureclasses = 0;

                    // This counting pass sizes both progress phases. For example, 3 C blocks with
                    // 40 D rows give counterOfTables = 43. Each C advances the bar by 1 in the
                    // domain loop and each D advances it by 1 inside InsertDataSentences, so the
                    // first phase ends at exactly 43.
                    foreach (VfkSentence sentence in this.Template!)
                    {
                        if (sentence.VfkBlockType == 'C' || sentence.VfkBlockType == 'D')
                            counterOfTables++;
                        else if (sentence.VfkBlockType == 'B' || sentence.VfkBlockType == 'F')
                            counterOfFeatureclasses++;
                    }

                    Report(new ActionProgress(maxValue: counterOfTables));

                    //============= Blok pro vytvareni domén

                    Report(Resources.MSG_CREATING_DOMAINS);
                    // Maps each C block whose domain does not exist yet to its code→description
                    // pairs. Domains are created only after the whole template has been read, so
                    // each one gets its complete value set.
                    var domainsAndDomainValues = new Dictionary<VfkBlockSentence, Dictionary<object, string>>();
                    var existingDomains = iskn_workspace.Database.GetDomains();
                    // Holds the most recent C block that needs a domain; the D rows after it
                    // belong to it. It is set to null when that domain already exists, so its rows
                    // are skipped here.
                    VfkBlockSentence lastBlock = null;

                    foreach (VfkSentence sentence in Template)
                    {
                        ct.ThrowIfCancellationRequested();

                        // The code-list table is created whenever it is missing, even if the
                        // matching domain already exists.
                        if (sentence.VfkBlockType == 'C')
                        {
                            //vytvoření tabulky pro doménu, pokud neexisutje
                            if (!iskn_workspace.TableExists(sentence.Name))
                            {
                                Report(string.Format(Resources.STATUS_CREATING, sentence.Name));
                                iskn_workspace.CreateTable(sentence as VfkBlockSentence);
                            }

                            // Domain names are matched exactly and case-sensitively against the
                            // domains read once before the loop.
                            if (existingDomains.FirstOrDefault(x => x.GetName().Equals(sentence.Name)) != null)
                            {
                                lastBlock = null;
                            }
                            else
                            {
                                //vytvoření domény, pokud neexistuje
                                lastBlock = sentence as VfkBlockSentence;
                                // The ContainsKey guard stops Dictionary.Add from throwing if the
                                // same block instance turns up twice.
                                if (!domainsAndDomainValues.ContainsKey(lastBlock!))
                                    domainsAndDomainValues.Add(lastBlock!, new Dictionary<object, string>());
                            }
                            Report(new ActionProgress(value: 1));
                            continue;
                        }

                        if (sentence.VfkBlockType == 'D')
                        {
                            // D rows that come before any C block, or after a C whose domain
                            // exists, are ignored here. Values[0] is the code and Values[1] the
                            // description; a duplicate code makes Dictionary.Add throw
                            // ArgumentException, which ends as ERR_FORMATING.
                            if (lastBlock != null)
                            {
                                if (domainsAndDomainValues.ContainsKey(lastBlock))
                                    domainsAndDomainValues[lastBlock!].Add(((VfkDataSentence)sentence).Values[0], ((VfkDataSentence)sentence).Values[1]);
                            }
                        }
                    }

                    // One domain is created per collected block, using the values gathered above.
                    foreach (VfkBlockSentence value in domainsAndDomainValues.Keys)
                    {
                        ct.ThrowIfCancellationRequested();
                        iskn_workspace.CreateDomain(value, domainsAndDomainValues[value]);
                    }


                    //============ vložit data do tabulek 
                    InsertDataSentences(iskn_workspace, ct);


                    // Switches progress to the second phase, with the number of B and F sentences
                    // as its maximum.
                    Report(new ActionProgress(value: 0));
                    Report(new ActionProgress(maxValue: counterOfFeatureclasses));


                    //============ vytvoření tabulek a tříd objektů

                    Report(Resources.MSG_CREATING_TABLES_AND_FC);

                    foreach (VfkSentence sentence in Template!)
                    {
                        ct.ThrowIfCancellationRequested();


                        // Existing B tables and F feature classes are left as they are; only
                        // missing ones are created, and their structure is never compared.
                        if (sentence.VfkBlockType == 'B')
                        {
                            //vytvoření tabulky, pokud neexistuje
                            if (!iskn_workspace.TableExists(sentence.Name))
                            {
                                Report(string.Format(Resources.STATUS_CREATING, sentence.Name));
                                iskn_workspace.CreateTable(sentence as VfkBlockSentence);
                            }
                            Report(new ActionProgress(value: 1));
                        }
                        else if (sentence.VfkBlockType == 'F')
                        {
                            if (!iskn_workspace.FeatureClassExists(sentence.Name))
                            {
                                Report(string.Format(Resources.STATUS_CREATING, sentence.Name));
                                iskn_workspace.CreateFeatureClass(sentence as VfkFeatureBlockSentence);
                            }
                            Report(new ActionProgress(value: 1));
                        }
                    }

                    // Resetovat počet pro tisk indexů
                    Report(new ActionProgress(value: 0));

                    // Under a Basic licence only attribute indexes are built; the same licence
                    // test is passed on as the flag that enables relationship classes.
                    if (ArcGIS.Core.Licensing.LicenseInformation.Level == LicenseLevels.Basic)
                        Report(Resources.MSG_CREATING_ATT_INDEXES);
                    else
                        Report(Resources.MSG_CREATING_ATT_INDEXES_AND_RC);

                    // Progress<T> calls ReportInfo on the synchronization context captured here,
                    // or on the thread pool when there is none.
                    var progress = new Progress<ActionProgress>(ReportInfo);
                    iskn_workspace.CreateAttributeIndexesAndRelationshipClasses(Template, progress, ArcGIS.Core.Licensing.LicenseInformation.Level != LicenseLevels.Basic);


                    //============ vložit data do metadat
                    InsertMetadata(iskn_workspace);
                    Report(Resources.STATUS_FORMATING_DONE);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is logged as an error and rethrown, so the caller still sees the
                // action as cancelled.
                Report(Resources.MSG_CANCEL, ProtocolItemSeverity.Error);
                throw;
            }
            catch (ISKNException eISKN)
            {
                Report(eISKN.Message, ProtocolItemSeverity.Error, eISKN.InnerException);
                throw;
            }
            catch (Exception e)
            {
                Report(Resources.ERR_FORMATING, ProtocolItemSeverity.Error, e);
                throw;
            }
            finally
            {
                // Runs on success and on failure alike, so a cancel request from this run cannot
                // cancel the next one.
                this.Token = new CancellationTokenSource();
            }
        }


        /// <summary>
        /// Zprostředkovatelská metoda pro zprávu
        /// </summary>
        /// <param name="value"></param>
        private void ReportInfo(ActionProgress value)
        {
            // Adapter with the Action<ActionProgress> signature that Progress<T> needs; it
            // forwards straight to the base reporting.
            base.Report(value);
        }


        /// <summary>
        /// Vloží do tabulky METADATA informace o nástroji
        /// </summary>
        /// <param name="workspace">Workspace</param>
        private void InsertMetadata(ISKNWorkspace workspace)
        {
            // The metadata row is inserted inside one ApplyEdits call on the metadata table.
            workspace.Database.ApplyEdits(() =>
            {
                using (Table table = workspace.Database.OpenDataset<Table>(ISKNWorkspaceMetadata.Name))
                using (InsertCursor insertCour = table.CreateInsertCursor())
                using (RowBuffer rowBuffer = table.CreateRowBuffer())
                {
                    Report(Resources.STATUS_INSERTING_METADATA);

                    // The flag is set only when the template display name contains "_GP", compared
                    // case-sensitively.
                    bool containsGpPrefix = false;
                    if (Template!.DisplayName.Contains("_GP"))
                        containsGpPrefix = true;

                    // Builds a single data sentence from the template header, the create-model
                    // action title and the StartTime recorded in FormatGDB.
                    VfkDataSentence dataSentence = ISKNWorkspaceMetadata.CreateDataSentence(
                        Template.Header,
                        ISKNWorkspaceMetadata.ActionTitleCreateDM,
                        this.StartTime,
                        false,
                        containsGpPrefix
                    );
                    InsertData(insertCour, rowBuffer, dataSentence);

                    // Writes the buffered insert before the using blocks dispose the cursor.
                    insertCour.Flush();
                }
            }
            , false);
        }

        /// <summary>
        /// Vloží data do textových tabulek po zjištění načtených dat z výměnného formátu
        /// </summary>
        /// <param name="workspace">Workspace</param>
        private void InsertDataSentences(ISKNWorkspace workspace, CancellationToken ct)
        {
            // Declared outside the edit lambda so that the finally block can dispose the last
            // cursor and buffer even when the edit throws.
            InsertCursor? cursor = null;
            RowBuffer? rowBuffer = null;
            string currentCursorName = string.Empty;
            try
            {
                workspace.Database.ApplyEdits(() =>
                {
                    foreach (VfkSentence sentence in this.Template!)
                    {

                        // Only D rows are inserted; each row's Name is its target table.
                        // Consecutive rows for the same table reuse one cursor, and a change of
                        // name flushes the previous cursor before a new one is opened.
                        if (sentence.VfkBlockType == 'D')
                        {
                            ct.ThrowIfCancellationRequested();


                            // Pokud kurzor neexistuje nebo se jedná o jiný číselník - vytvoření nového kurzoru a row bufferu
                            if (cursor == null || currentCursorName != sentence.Name)
                            {

                                currentCursorName = sentence.Name;
                                //zatím neuvolnovat
                                if (cursor != null)
                                    cursor.Flush();

                                // A table that already has rows counts as filled: the cursor is
                                // set to null and all its rows are skipped. Because the cursor
                                // stays null, each later row of that table reopens it and repeats
                                // the count check.
                                using (Table table = workspace.Database.OpenDataset<Table>(sentence.Name))
                                {
                                    //pokud je tabulka prázdná, tak to znamená, že jsme inicializovali kurzory správně ..
                                    if (table.GetCount() == 0)
                                    {
                                        cursor = table.CreateInsertCursor();
                                        rowBuffer = table.CreateRowBuffer();

                                        Report(string.Format(Resources.STATUS_INSERTING_TO_DOMAIN, currentCursorName));
                                    }
                                    else
                                    {
                                        cursor = null;
                                        rowBuffer = null;
                                    }
                                }
                            }

                            //pokud není prázdný .. tak vkládat, pokud je přeskakovat
                            if (cursor != null)
                                InsertData(cursor!, rowBuffer!, sentence as VfkDataSentence);

                            // Advances for every D row, inserted or skipped, so the first phase
                            // still matches counterOfTables.
                            Report(new ActionProgress(value: 1));
                        }
                    }

                    //zatím neuvolnovat
                    if (cursor != null)
                        cursor.Flush();
                }
                , false);
            }
            finally
            {
                //Uvolnění kurzoru
                if (cursor != null)
                    cursor.Dispose();
                // Disposes only the last cursor and buffer created.
                if (rowBuffer != null)
                    rowBuffer.Dispose();
            }
        }

        /// <summary>
        /// Fills the row buffer by position: Values[i] goes into the i-th editable field, so the
        /// column order of the data sentence must match the table's field order. More values than
        /// editable fields make ElementAt throw; fields of an unhandled type are left unset. Any
        /// failure is wrapped with the sentence name and line number.
        /// </summary>
        private void InsertData(InsertCursor cursor, RowBuffer rowBuffer, VfkDataSentence dataSentence)
        {
            try
            {
                // Non-editable fields, such as the ObjectID, are dropped, so value indexes refer
                // to editable fields only.
                var fieldsFromRow = rowBuffer.GetFields().Where(x => x.IsEditable).ToList();
                for (int i = 0; i < dataSentence.Values.Count; i++)
                {
                    string fieldName = fieldsFromRow.ElementAt(i).Name;
                    //hodnota v datové větě je nastavena na prázdnou hodnotu
                    if (dataSentence.Values[i] == null)
                        rowBuffer[fieldName] = null;
                    else
                    {
                        switch (fieldsFromRow.ElementAt(i).FieldType)
                        {
                            case FieldType.String:
                                rowBuffer[fieldName] = dataSentence.Values[i];
                                break;
                            case FieldType.Date:
                                // Dates are parsed with the Czech culture, which expects
                                // day.month.year order.
                                rowBuffer[fieldName] = DateTime.Parse(dataSentence.Values[i], CultureInfo.GetCultureInfo("cs-CZ"));
                                break;
                            case FieldType.Integer:
                                // Integers are parsed with the current culture; doubles use the
                                // invariant culture, so "12.5" parses with a dot as the decimal
                                // separator.
                                rowBuffer[fieldName] = Int64.Parse(dataSentence.Values[i]);
                                break;
                            case FieldType.Double:
                                rowBuffer[fieldName] = Double.Parse(dataSentence.Values[i], NumberFormatInfo.InvariantInfo);
                                break;
                            default:
                                break;
                        }
                    }

                }

                // Inserts through the cursor; the same buffer is then reused for the next row.
                cursor.Insert(rowBuffer);
            }
            catch (Exception innerE)
            {
                // Wrapped so the protocol can point to the failing block name and its line in the
                // exchange file.
                throw new ISKNException(Resources.ERR_INSERT_FAILED, innerE, dataSentence.Name, dataSentence.LineNumber);
            }
        }

        #endregion
    }
}
