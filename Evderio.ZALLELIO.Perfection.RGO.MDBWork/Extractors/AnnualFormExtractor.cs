/*
 * Reads the id and owning organization id of each row in the Forms table whose fYEAR equals a
 * given year, over a connection the caller supplies. GetAnnualForms opens and closes that
 * connection itself, so the caller must pass it closed. A row that fails to convert is logged and
 * skipped, and a failure of the query as a whole is logged and reported as null.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.MDBWork.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Extractors
{
    public class AnnualFormExtractor
    {
        #region Fields

        private const string cTableName = "Forms";

        private ILogKeeper mLogKeeper;

        #endregion

        #region Constructors

        public AnnualFormExtractor(ILogKeeper logKeeper = null)
        {
            mLogKeeper = logKeeper;
        }

        #endregion

        #region Public Methods

        public List<AnnualForm> GetAnnualForms(OdbcConnection connection, int year)
        {
            // The ? is a positional ODBC placeholder; the one parameter added below fills it, so
            // that parameter's name plays no part in binding.
            var sqlString = @"SELECT ID, IDP FROM Forms where fYEAR = ?";
            try
            {
                var cmd = new OdbcCommand(sqlString, connection);
                var par = cmd.Parameters.Add("@InputParm", OdbcType.Int);
                par.Value = year;
                // If the connection is already open, Open throws, and the outer handler turns that
                // into a null result.
                connection.Open();
                var dataReader = cmd.ExecuteReader();
                var result = new List<AnnualForm>();
                while (dataReader.Read())
                {
                    try
                    {
                        // A column that is not an int, such as a DBNull, makes the cast throw, so
                        // only that row is skipped.
                        var annualForm = new AnnualForm
                                         {
                                             Id = (int) dataReader["ID"],
                                             OrgId = (int) dataReader["IDP"]
                                         };
                        result.Add(annualForm);
                    }
                    catch (Exception exception)
                    {
                        Trace.WriteLine(exception);
                        Log(exception);
                    }
                }
                // Closing here lets the next extractor open the same connection.
                connection.Close();
                return result;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception);
                Log(exception);
                connection.Close();
                // Null, as opposed to an empty list, tells the caller that the query failed rather
                // than finding no forms.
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
