/*
 * Returns the distinct IDF values of rows with OpCod 10 from a table whose name is given on each
 * call, over a connection handed in at construction. The extractor takes ownership of that
 * connection, and Dispose releases it. For that reason OperationalDataExtrator gives each instance
 * it runs in parallel its own new connection.
 */
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.MDBWork.Entities;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.Linq;

namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Extractors
{
    public class InventoryExtractor : IDisposable
    {
        #region Fields

        private OdbcConnection mConnection;

        private ILogKeeper mLogKeeper;

        #endregion

        #region Constructors

        /// <summary>
        /// The connection should arrive closed, since GetData opens it; after Dispose it is no
        /// longer usable by the caller.
        /// </summary>
        public InventoryExtractor(OdbcConnection connection, ILogKeeper logKeeper)
        {
            mLogKeeper = logKeeper;
            mConnection = connection;
        }

        #endregion

        /// <summary>
        /// Clears the field and disposes the connection passed to the constructor; disposal errors
        /// go to Trace only.
        /// </summary>
        public void Dispose()
        {
            var connection = mConnection;
            mConnection = null;
            try
            {
                connection.Dispose();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        #region Internal Methods

        internal HashSet<int> GetData(string tableName)
        {
            // A null table name becomes an empty one, giving [], and each ] in the name is doubled
            // so the name stays inside the brackets.
            var sqlString = String.Format("select distinct IDF from [{0}] where OpCod = 10", (tableName ?? string.Empty).Replace("]", "]]"));
            try
            {
                var cmd = new OdbcCommand(sqlString, mConnection);
                mConnection.Open();
                var dataReader = cmd.ExecuteReader();
                var result = new HashSet<int>();
                while (dataReader.Read())
                {
                    try
                    {
                        // A row whose IDF is not an int, for example DBNull, is logged and
                        // skipped.
                        var val = (int)dataReader["IDF"];
                        result.Add(val);
                    }
                    catch (Exception exception)
                    {
                        Trace.WriteLine(exception);
                        Log(exception);
                    }
                }
                mConnection.Close();
                return result;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception);
                Log(exception);
                // On failure the method returns null without closing the connection here; Dispose
                // releases it.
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
