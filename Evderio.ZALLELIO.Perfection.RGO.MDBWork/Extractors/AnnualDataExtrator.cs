/*
 * Builds one report row per organization of a region from an Access database file, and attaches to
 * each row how many annual forms that organization filed for a given year. GetData creates an ODBC
 * connection to the file. It hands that connection first to OrgExtractor and then to
 * AnnualFormExtractor, counts the forms per organization id and copies the counts into the rows.
 * Every exit from GetData passes through HandleAndReturnResult, so a step notifier, when one is
 * given, receives an end event for each start event. StepInit and StepDrop add and remove this
 * instance's step, and Dispose releases the connection GetData created.
 */
using Evderio.ZALLELIO.Perfection.RGO.MDBWork.Entities;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;

namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Extractors
{
    public class AnnualDataExtrator : IStepNotificator, IDisposable
    {
        /// <summary>
        /// Set by each GetData call and released only by Dispose; the same connection is passed to
        /// both extractors one after the other.
        /// </summary>
        private OdbcConnection mConnection;
        private IStepNotifier mStepNotifier;
        private string mConnectionStringTemplate;
        private ILogKeeper mLogKeeper;

        /// <summary>
        /// Random id created once per instance; it ties the StartEvent, EndEvent, AddStep and
        /// RemoveStep calls on the notifier to this extractor.
        /// </summary>
        private Guid mId;
        #region Constructors

        public AnnualDataExtrator(IStepNotifier stepNotifier = null, ILogKeeper logKeeper = null)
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
                mStepNotifier.StartEvent(mId, "Получение данных годовых форм");
            }
            // A missing file is not treated as an error: the caller gets an empty list, and the
            // end event still fires.
            if (!File.Exists(path))
            {
                return HandleAndReturnResult(new List<OrganizationReport>());
            }

            try
            {
                // Creating the connection does not open it; each extractor opens and closes it
                // around its own query.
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
            var orgs = orgExtractor.GetOrganizations(mConnection, region, false, year);
            // A null from either extractor means its query failed and was logged; in both cases
            // the caller gets an empty list rather than partial data.
            if (orgs == null)
            {
                return HandleAndReturnResult(new List<OrganizationReport>());
            }
            var annualFormExtractor = new AnnualFormExtractor(mLogKeeper);
            var annualForms = annualFormExtractor.GetAnnualForms(mConnection, year);
            if (annualForms == null)
            {
                return HandleAndReturnResult(new List<OrganizationReport>());
            }
            // Maps organization id to form count; for example, forms with IDP 5, 5 and 7 give {5:
            // 2, 7: 1}.
            var annualFormsGroup = annualForms.GroupBy(x => x.OrgId).ToDictionary(x => x.Key, x => x.Count());
            foreach (var org in orgs)
            {
                // Key joins the registration number and OKPO with a semicolon; for example, "123"
                // and "456" give "123;456".
                var report = new OrganizationReport
                            {
                                Key = org.RegistrationNumber + ";" + org.OKPO,
                                Name = org.Name,
                                OKPO = org.OKPO,
                                RegistrationNumber = org.RegistrationNumber,
                                DeregistrationDate = org.DeregistrationDate
                            };
                // An organization with no forms in the year keeps the default AnnualFormCount of
                // OrganizationReport.
                if (annualFormsGroup.ContainsKey(org.Id))
                {
                    report.AnnualFormCount = annualFormsGroup[org.Id];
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
                mStepNotifier.EndEvent(mId, "Получение данных годовых форм завершено");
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
        /// Registers this instance's step with the notifier under mId; it does nothing without a
        /// notifier.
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
