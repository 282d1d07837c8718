/*
 * Lists the distinct form names in the FORMP table over the caller's connection, which GetForms
 * opens and closes itself. OperationalDataExtrator uses each name as the name of a table in which
 * to look for inventory rows. A name that is not a string, such as a null, is logged and skipped,
 * and a failed query gives null.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.Linq;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.MDBWork.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Extractors
{
    public class OperationalFormsNamesExtractor
    {
        #region Fields

        private const string cTableName = "FORMP";

        private ILogKeeper mLogKeeper;

        #endregion

        #region Constructors

        public OperationalFormsNamesExtractor(ILogKeeper logKeeper = null)
        {
            mLogKeeper = logKeeper;
        }

        #endregion

        #region Public Methods

        public List<string> GetForms(OdbcConnection connection, int year)
        {
            // DISTINCT makes each name appear once, so each table is queried only once later.
            var sqlString = @"SELECT DISTINCT FORM_NAME from FORMP";
            try
            {
                var cmd = new OdbcCommand(sqlString, connection);
                connection.Open();
                var dataReader = cmd.ExecuteReader();
                var result = new List<string>();
                while (dataReader.Read())
                {
                    try
                    {
                        // A DBNull name fails the cast and is logged and skipped, so the list
                        // holds only real strings.
                        var operativeFormName = (string) dataReader["FORM_NAME"];
                        result.Add(operativeFormName);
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
                // OperationalDataExtrator treats null and an empty list alike and returns no rows.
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
