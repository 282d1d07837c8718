/*
 * Reads the forms in the FORMP table whose period overlaps a given year, with their id,
 * organization id, form name and period end. GetForms opens and closes the caller's connection
 * itself. Rows that fail to convert are logged and skipped, and a failed query gives null.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.MDBWork.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Extractors
{
    public class OperationalFormExtractor
    {
        #region Fields

        private const string cTableName = "FORMP";

        private ILogKeeper mLogKeeper;

        #endregion

        #region Constructors

        public OperationalFormExtractor(ILogKeeper logKeeper = null)
        {
            mLogKeeper = logKeeper;
        }

        #endregion

        #region Public Methods

        public List<OperativeForm> GetForms(OdbcConnection connection, int year)
        {
            // A form is selected when its period starts in or before the year and ends in or after
            // it; for example, for 2020 a form running from 2019-10-01 to 2020-02-28 qualifies,
            // but one ending 2019-12-31 does not.
            var sqlString = @"SELECT ID, IDP, FORM_NAME, F_END FROM FORMP where YEAR(F_BEG) <=? and YEAR(F_END) >=?";
            try
            {
                var cmd = new OdbcCommand(sqlString, connection);
                // ODBC binds parameters by position, so the two parameters fill the two ? in order
                // even though they share a name.
                var par = cmd.Parameters.Add("@InputParm", OdbcType.Int);
                par.Value = year;
                var par2 = cmd.Parameters.Add("@InputParm", OdbcType.Int);
                par2.Value = year;
                connection.Open();
                var dataReader = cmd.ExecuteReader();
                var result = new List<OperativeForm>();
                while (dataReader.Read())
                {
                    try
                    {
                        // If any column fails to convert, the whole row goes to the catch below
                        // and is skipped.
                        var operativeForm = new OperativeForm
                                            {
                                                Id = (int) dataReader["ID"],
                                                OrgId = (int) dataReader["IDP"],
                                                FormType = dataReader["FORM_NAME"].ToString(),
                                                PeriodEnd = (DateTime?) dataReader["F_END"] ?? new DateTime(2001, 1, 1)
                                            };
                        result.Add(operativeForm);
                    }
                    catch (Exception exception)
                    {
                        Trace.WriteLine(exception);
                        Log(exception);
                    }
                }
                connection.Close();
                return result;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception);
                Log(exception);
                connection.Close();
                // Null, as opposed to an empty list, tells OperationalDataExtrator that the query
                // failed.
                return null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Passes the exception to the log keeper only when one was supplied.
        /// </summary>
        private void Log(Exception exception)
        {
            if (mLogKeeper != null)
                mLogKeeper.Add(exception);
        }

        #endregion
    }
}
