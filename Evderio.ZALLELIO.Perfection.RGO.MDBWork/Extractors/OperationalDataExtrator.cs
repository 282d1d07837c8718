/*
 * Builds one report row per organization of a region from an Access file. For a given year it
 * counts each organization's operational forms and inventory forms and collects notes from its
 * latest inventory forms. GetData fetches the organizations, the year's forms, the distinct form
 * names and all notes over one shared connection, with each extractor opening and closing it in
 * turn. It then queries, in parallel, one table per form name through separate InventoryExtractor
 * connections to find which form ids have OpCod 10, and it splits each organization's forms by
 * that set. Every return goes through HandleAndReturnResult, so start and end events stay paired.
 */
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;
using Evderio.ZALLELIO.Perfection.RGO.MDBWork.Entities;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Extractors
{
    public class OperationalDataExtrator : IStepNotificator, IDisposable
    {
        /// <summary>
        /// Created by GetData and used one after another by the organization, form, form-name and
        /// note extractors; the parallel step uses connections of its own.
        /// </summary>
        private OdbcConnection mConnection;
        private IStepNotifier mStepNotifier;
        private ILogKeeper mLogKeeper;
        /// <summary>
        /// Random per-instance id that ties the start, end, add-step and remove-step notifications
        /// to this extractor.
        /// </summary>
        private Guid mId;
        private string mConnectionStringTemplate;

        #region Constructors

        public OperationalDataExtrator(IStepNotifier stepNotifier = null, ILogKeeper logKeeper = null)
        {
            mLogKeeper = logKeeper;
            mId = Guid.NewGuid();
            mStepNotifier = stepNotifier;
            mConnectionStringTemplate = @"Driver={{Microsoft Access Driver (*.mdb, *.accdb)}};Dbq={path}";
        }

        #endregion

        #region Public Methods

        public List<OrganizationReport> GetData(string path, int region, int year)
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.StartEvent(mId, "Получение данных форм оперативной отчетности");
            }
            // A missing file gives an empty list, and the end event still fires.
            if (!File.Exists(path))
            {
                return HandleAndReturnResult(new List<OrganizationReport>());
            }

            try
            {
                mConnection = new OdbcConnection(@"Driver={Microsoft Access Driver (*.mdb, *.accdb)};Dbq=" + path);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                if (mLogKeeper != null)
                    mLogKeeper.Add(e);
                return HandleAndReturnResult(new List<OrganizationReport>());
            }

            var result = new List<OrganizationReport>();
            var orgExtractor = new OrgExtractor(mLogKeeper);
            var orgs = orgExtractor.GetOrganizations(mConnection, region, true, year);
            // A null list of organizations means the query failed; the method returns an empty
            // list rather than partial rows.
            if (orgs == null)
            {
                return HandleAndReturnResult(new List<OrganizationReport>());
            }
            // Clears deregistration dates that fall in a later year than the requested one; for
            // example, a 2021 date with year 2020 becomes null, so the row carries no
            // deregistration date.
            foreach (var org in orgs)
            {
                if (org.DeregistrationDate != null && org.DeregistrationDate.Value.Year > year)
                    org.DeregistrationDate = null;
            }

            var opFormExtractor = new OperationalFormExtractor(mLogKeeper);
            var opForms = opFormExtractor.GetForms(mConnection, year);
            if (opForms == null)
            {
                return HandleAndReturnResult(new List<OrganizationReport>());
            }
            // Groups the forms by organization id; each value is that organization's group of
            // forms, which the loop below walks.
            var opFormsDict = opForms.GroupBy(x => x.OrgId).ToDictionary(x => x.Key);

            var opFormsNamesExtractor = new OperationalFormsNamesExtractor(mLogKeeper);
            var formsNames = opFormsNamesExtractor.GetForms(mConnection, year);
            // Without form names there are no tables to search for OpCod 10 rows, so the method
            // returns an empty list.
            if (formsNames == null || formsNames.Count == 0)
            {
                return HandleAndReturnResult(new List<OrganizationReport>());
            }
            var notesExtractor = new NotesExtractor(mLogKeeper);
            var notesExtractorResult = notesExtractor.GetNotes(mConnection, year);
            // One slot per form name, so each parallel iteration writes only its own index and no
            // lock is needed; a slot stays null when that table's query fails.
            var inventarisationsArray = new HashSet<int>[formsNames.Count];
            Parallel.For(0, formsNames.Count, x =>
            {
                // Each iteration creates its own connection to the same file instead of sharing
                // mConnection across threads; the using block calls InventoryExtractor.Dispose,
                // which releases that connection.
                using (var extractor = new InventoryExtractor(new OdbcConnection(@"Driver={Microsoft Access Driver (*.mdb, *.accdb)};Dbq=" + path), mLogKeeper))
                {
                    inventarisationsArray[x] = extractor.GetData(formsNames[x]);
                }
            });
            ISet<int> inventarisations = new HashSet<int>();
            // Null slots are skipped, so a failed table only removes its own ids from the union.
            foreach (var set in inventarisationsArray.Where(x => x != null))
            {
                inventarisations.UnionWith(set);
            }

                foreach (var org in orgs)
                {
                    var report = new OrganizationReport
                                  {
                                      Key = org.RegistrationNumber + ";" + org.OKPO,
                                      Name = org.Name,
                                      OKPO = org.OKPO,
                                      RegistrationNumber = org.RegistrationNumber,
                                      DeregistrationDate = org.DeregistrationDate
                                  };

                    // An organization with no forms in the year keeps the default counts and has
                    // no Documents.
                    if (opFormsDict.ContainsKey(org.Id))
                    {
                        int opFormCount = 0;
                        int inventCount = 0;
                        var validForm = new Dictionary<string, DateTime>();
                        var resultFormNoteLines = new Dictionary<string, string>();
                        foreach (var formData in opFormsDict[org.Id])
                        {
                            // A form counts as operational unless its id was found among the OpCod
                            // 10 rows, in which case it counts as an inventory form.
                            if (!inventarisations.Contains(formData.Id))
                            {
                                opFormCount++;
                            }
                            else
                            {
                                inventCount++;
                                // The first inventory form of a type seeds that type's date at
                                // 2000-01-01, so only forms ending after that date can supply a
                                // note.
                                if (!validForm.ContainsKey(formData.FormType))
                                    validForm.Add(formData.FormType, new DateTime(2000, 1, 1));
                                // For each form type, the kept note comes from the latest-ending
                                // form that has a note. A later form without a note does not move
                                // the date; for example, forms ending 2020-03-31 with note "x" and
                                // 2020-06-30 with no note keep "x".
                                if (formData.PeriodEnd > validForm[formData.FormType])
                                {
                                    if (notesExtractorResult.ContainsKey(formData.Id))
                                    {
                                        if (resultFormNoteLines.ContainsKey(formData.FormType))
                                            resultFormNoteLines[formData.FormType] = notesExtractorResult[formData.Id];
                                        else
                                            resultFormNoteLines.Add(formData.FormType, notesExtractorResult[formData.Id]);
                                        validForm[formData.FormType] = formData.PeriodEnd;
                                    }
                                }
                            }
                        }
                        if (opFormCount != 0 || inventCount != 0)
                        {
                            report.OperationalFormCount = opFormCount;
                            report.InventarisationCount = inventCount;
                        }
                        if (resultFormNoteLines.Count != 0)
                        {
                            // Identical notes from different form types appear once, and the
                            // distinct notes are joined with a semicolon and CRLF.
                            report.Documents = string.Join(";\r\n", resultFormNoteLines.Values.Distinct());
                        }
                    }
                    result.Add(report);
                }

                return HandleAndReturnResult(result);
        }

        /// <summary>
        /// Sends the end event when a notifier exists and returns the list unchanged; GetData calls
        /// it on every return path.
        /// </summary>
        private List<OrganizationReport> HandleAndReturnResult(List<OrganizationReport> result)
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.EndEvent(mId, "Получение данных форм оперативной отчетности завершено");
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Moves the connection out of the field before disposing it and ignores any exception, so
        /// Dispose does not throw even when GetData never created a connection.
        /// </summary>
        public void Dispose()
        {
            var tCon = mConnection;
            mConnection = null;
            try
            {
                tCon.Dispose();
            }
            catch (Exception)
            {
                ;
            }
        }


        /// <summary>
        /// Registers this instance's step under mId; it does nothing without a notifier.
        /// </summary>
        public void StepInit()
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.AddStep(mId);
            }
        }

        /// <summary>
        /// Removes the step that StepInit registered under the same id.
        /// </summary>
        public void StepDrop()
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.RemoveStep(mId);
            }
        }
    }
}
