/*
 * Collects the distinct IDF values of rows with OpCod 10 from one named table of an Access file.
 * The constructor builds a private ODBC connection to the file without opening it. GetData opens
 * that connection for its single query and closes it again, and Dispose releases it. A bad row is
 * logged and skipped, and a failed query is logged and gives null.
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
    public class InventarizationExtractor : IDisposable
    {
        #region Fields

        /// <summary>
        /// Name of the table to query; when it is null, GetData returns an empty set without
        /// touching the database.
        /// </summary>
        private string mTableName;

        private ILogKeeper mLogKeeper;

        private OdbcConnection mConnection;
        #endregion

        #region Constructors

        public InventarizationExtractor(string path, string formName, ILogKeeper logKeeper = null)
        {
            mLogKeeper = logKeeper;
            mTableName = formName;
            var connectionStr = @"Driver={Microsoft Access Driver (*.mdb, *.accdb)};Dbq=" + path;
            mConnection = new OdbcConnection(connectionStr);
        }

        #endregion


        public void Dispose()
        {
            OdbcConnection tmpCon = null;
            // The lock makes taking and clearing the field one step, so if two threads call
            // Dispose, only one of them receives the connection and disposes it.
            lock (this)
            {
                if (mConnection != null)
                {
                    tmpCon = mConnection;
                    mConnection = null;
                }
            }
            if (tmpCon != null)
            {
            // Exceptions from disposal go to Trace only, not to the log keeper.
            try
            {
                tmpCon.Dispose();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            }
        }

        #region Public Methods

        public HashSet<int> GetData()
        {
            if (mTableName == null)
            {
                return new HashSet<int>();
            }
            else
            {
                var result = new HashSet<int>();
                // The name is wrapped in brackets with each ] doubled, so a name such as A]B
                // becomes [A]]B] and stays one identifier.
                var sqlString = String.Format(@"select distinct IDF from [{0}] Where OpCod = 10", mTableName.Replace("]", "]]"));
                try
                {
                    var cmd = new OdbcCommand(sqlString, mConnection);
                    mConnection.Open();
                    var dataReader = cmd.ExecuteReader();
                    while (dataReader.Read())
                    {
                        try
                        {
                            // An IDF that is not an int is logged and skipped; the set also
                            // absorbs any repeated value.
                            result.Add((int)dataReader["IDF"]);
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
                    mConnection.Close();
                    // Null tells the caller the query failed, while an empty set means the table
                    // had no rows with OpCod 10.
                    return null;
                }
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
