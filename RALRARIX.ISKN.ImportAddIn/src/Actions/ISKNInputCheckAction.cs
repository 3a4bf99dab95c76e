/*
 * Checks whether the target database exists, whether it holds every table, feature class and
 * relationship class the VFK template declares, and whether any ISKN data table has rows. The
 * results are left in three public flags for the caller. StartInternalAsync loads the template and
 * then runs PerformChecks on the QueuedTask thread. ISKNDMExists never returns false: missing
 * datasets raise an ISKNException listing them, which leaves DoesContainISKNDM false and skips the
 * data check. Every check replaces the cancellation token source when it ends.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Licensing;
using ArcGIS.Core.Threading.Tasks;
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
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RALRARIX.ISKN.ImportAddIn.Actions
{
    public class ISKNInputCheckAction : ISKNAction
    {
        #region Vlastnosti

        /// <summary>
        /// Must be set before the action starts; it is loaded and then read by both checks.
        /// </summary>
        public VfkDocument Template;


        /// <summary>
        /// All three flags start false in the constructor and stay false when an earlier step fails
        /// or is skipped.
        /// </summary>
        public bool DoesGDBExist;

        public bool DoesContainISKNDM;

        public bool DoesContainISKNElements;
        #endregion

        #region Kontruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="workspacePath">Cesta k databazi</param>
        /// <param name="config">Konfigurace ISKN</param>
        public ISKNInputCheckAction(string workspacePath, ISKNParameters config) : base(workspacePath, config)
        {
            DoesGDBExist = false;
            DoesContainISKNDM = false;
            DoesContainISKNElements = false;

            this.Title = Resources.TITLE_ACTION_CHECK;
            this.Protocol.ActionTitle = this.Title;
        }

        #endregion


        #region Metody akce

        /// <summary>
        /// Provede vytvoření formátu
        /// </summary>
        /// <returns>Vlákno akce</returns>
        protected override async Task StartInternalAsync()
        {
            // Same split as the format action: template loading errors are reported separately
            // from check errors, and both are rethrown after reporting.
            await QueuedTask.Run(() =>
            {
                try
                {
                    Report(Resources.STATUS_LOADING_TEMPLATE); //Načítám šablonu
                    //Načtení šablony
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
                    PerformChecks();
                    Report(Resources.STATUS_CHECKING_DONE);
                }
                catch (OperationCanceledException)
                {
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
                    Report(Resources.ERR_INPUT_CHECKS, ProtocolItemSeverity.Error, e);
                    throw;
                }
                finally
                {
                    //znovunastavit periodou žádost o přerušení
                    this.Token = new CancellationTokenSource();
                }
            });
        }


        /// <summary>
        /// Provede pozadované kontroly
        /// </summary>
        private void PerformChecks()
        {
            //Kontroluji, zda existuje geodatabáze na disku
            Report(Resources.STATUS_PERFORMING_CHECKS); //Provádím kontroly 

            // The path counts as present when it exists either as a directory or as a file.
            if (!Directory.Exists(this.WorkspacePath!) && !File.Exists(this.WorkspacePath!))
            {
                Report(Resources.STATUS_CHECK_GDB_NOT_EXIST); //Databáze neexistuje (prázdný adresář, nebo neodpovídá typu databáze).
                this.DoesGDBExist = false;
            }
            else
            {
                this.DoesGDBExist = true;
                //Otevření workspace
                using (var iskn_workspace = new ISKNWorkspace(this.WorkspacePath!, string.Empty))
                {
                    Report(Resources.STATUS_CHECK_GDB); //Kontroluji database...   

                    // This call returns true or throws, so the flag is only ever set to true; a
                    // failure leaves it false and ends PerformChecks.
                    this.DoesContainISKNDM = this.ISKNDMExists(iskn_workspace);
                    if (DoesContainISKNDM)
                    {
                        //nejprve musí existovat DM ISKN, protože negavi to nema zadny cil hledat a je to zbytecne pomale
                        this.DoesContainISKNElements = this.ISKNElementsExists(iskn_workspace);
                    }
                }
            }
        }

        /// <summary>
        /// Kontrola DM ISKN
        /// </summary>
        /// <param name="workspace">Datový workspace</param>
        /// <returns></returns>
        private bool ISKNDMExists(ISKNWorkspace workspace)
        {
            try
            {
                var ct = this.Token.Token;

                Report(Resources.STATUS_PERFORMING_CHECKS_DMEXIST); //Prováím kontrolu zda DM ISKN existuje

                List<string> missingTables = new List<string>();

                // The maximum is the full sentence count, because every sentence, including D
                // rows, advances the bar by 1 below.
                Report(new ActionProgress(maxValue: Template!.SentenceCount));

                //kontrola kompletnosti tabulek a tříd objektů
                foreach (VfkSentence sentence in Template!)
                {
                    ct.ThrowIfCancellationRequested();

                    // D data rows are not announced one by one, only the datasets are.
                    if (sentence.VfkBlockType != 'D')
                        Report(string.Format(Resources.STATUS_CHECKING_TABLE, sentence.Name));

                    switch (sentence.VfkBlockType)
                    {
                        case 'B':
                            if (!workspace.TableExists(sentence.Name))
                                missingTables.Add(string.Format("{0}", sentence.Name));
                            break;
                            
                        case 'C':
                            if (!workspace.TableExists(sentence.Name))
                                missingTables.Add(string.Format("{0}", sentence.Name));
                            break;

                        case 'F':
                            if (!workspace.FeatureClassExists(sentence.Name))
                                missingTables.Add(string.Format("{0}", sentence.Name));
                            break;

                        // Relationship classes are required only under Standard or Advanced
                        // licences, the same levels at which the format action creates them.
                        case 'R':
                            // ve verzi Basic nemusí vztahové třídy existovat
                            if (ArcGIS.Core.Licensing.LicenseInformation.Level == LicenseLevels.Advanced || ArcGIS.Core.Licensing.LicenseInformation.Level == LicenseLevels.Standard)
                            {
                                if (!workspace.RelationshipClassExists(sentence.Name))
                                    missingTables.Add(string.Format("{0}", sentence.Name));
                            }
                            //je to vztah
                            break;
                        case 'D':
                            break;
                        // 'E' and any other type need no dataset check; only the progress step
                        // applies.
                        case 'E':
                            //je to zakončení
                            break;
                    }

                    Report(new ActionProgress(value: 1));
                }

                Report(Resources.STATUS_CHECKING_DM_DONE);


                // All missing names are collected first and reported in one exception, for example
                // "A, B" inserted into ERR_TABLES_MISSING.
                if (missingTables.Count > 0)
                {
                    string agregedTables = string.Join(", ", missingTables.ToArray());
                    agregedTables = string.Format(Resources.ERR_TABLES_MISSING, agregedTables);
                    throw new ISKNException(agregedTables);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation and ISKNException pass through unchanged; any other exception is
                // wrapped as ERR_DMEXISTS.
                throw;
            }
            catch (ISKNException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new ISKNException(Resources.ERR_DMEXISTS, e);
            }
            finally
            {
                this.Token = new CancellationTokenSource();
            }

            return true;
        }

        /// <summary>
        /// Kontrola dat ISKN
        /// </summary>
        /// <param name="workspace">Datový workspace</param>
        /// <returns></returns>
        private bool ISKNElementsExists(ISKNWorkspace workspace)
        {
            try
            {
                var ct = this.Token.Token;

                Report(Resources.STATUS_PERFORMING_CHECKING_ELEM);   //Provádím kontrolu dat ISKN

                // pokud šablona není pro GP, vyřadí se tabulky obsahující v názvu 'G'
                var ISKNTables = VectorizationConfiguration.Tables.Select(x => x.Name).ToList();
               
                // Unless the template Name contains "_GP", every table name with an uppercase G is
                // dropped, case-sensitively. Indexes are removed from the highest down so that no
                // removal shifts the ones still pending. For [X, G1, Y, G2], indexes [1, 3] are
                // removed as 3 then 1, leaving [X, Y].
                if(!Template!.Name.Contains("_GP")){
                    List<int> indexesOfDKN = new List<int>();
                    for (int i = 0; i < ISKNTables.Count; i++)
                    {
                        if (ISKNTables[i].Contains("G"))
                            indexesOfDKN.Add(i);
                    }

                    for (int i = indexesOfDKN.Count - 1; i >= 0; i--)
                    {
                        ISKNTables.RemoveAt(indexesOfDKN[i]);
                    }
                }

                // Starts the second progress phase, with one step per table to examine.
                Report(new ActionProgress(value: 0));
                Report(new ActionProgress(maxValue: ISKNTables.Count));

                bool containsData = false;
                foreach (string tableName in ISKNTables)
                {
                    ct.ThrowIfCancellationRequested();
                    Report(string.Format(Resources.STATUS_CHECKING_ELEM_IN_TABLE, tableName));
                    // The scan stops at the first table with rows, since one non-empty table is
                    // enough to answer the check.
                    using (Table table = workspace.OpenTable(tableName))
                    {
                        if (table.GetCount() > 0)
                        {
                            containsData = true;
                            break;
                        }
                    }
                    Report(new ActionProgress(value: 1));
                }
                // After an early break, the remaining difference between ProgressMaxValue and
                // ProgressValue is reported in one step, so the bar still ends at its maximum.
                if (ProgressMaxValue - ProgressValue != 0)
                    Report(new ActionProgress(value: ProgressMaxValue - ProgressValue));

                // reportovani vysledku kontroly
                if (containsData)
                {
                    Report(Resources.STATUS_CHECKING_ELEM_DONE);
                    return true;
                }
                else
                {
                    // No rows in any examined table is only a warning; the method returns false
                    // and the action does not fail.
                    Report(Resources.STATUS_CHECKING_ELEM_NOT_FOUND, ProtocolItemSeverity.Warning); //Databáze neobsahuje data ISKN
                    Report(Resources.STATUS_CHECKING_ELEM_DONE);
                    return false;
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (ISKNException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Any exception that is not cancellation or an ISKNException is wrapped as
                // ERR_CHECKING_ELEM.
                throw new ISKNException(Resources.ERR_CHECKING_ELEM, e);
            }
            finally
            {
                this.Token = new CancellationTokenSource();
            }
        }

        #endregion
    }
}
