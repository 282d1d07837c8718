/*
 * Reads the note text PRIM for each form id IDF from the NoteF table and returns it as a
 * dictionary keyed by form id. GetNotes opens and closes the caller's connection itself. Rows with
 * a null note, or with values that fail to convert, are dropped, and a failed query yields an
 * empty dictionary rather than null.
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
    public class NotesExtractor
    {
        #region Fields

        private const string cTableName = "NoteF";

        private ILogKeeper mLogKeeper;

        #endregion

        #region Constructors

        public NotesExtractor(ILogKeeper logKeeper = null)
        {
            mLogKeeper = logKeeper;
        }

        #endregion

        #region Public Methods

        public Dictionary<int, string> GetNotes(OdbcConnection connection, int year)
        {
            var sqlString = @"SELECT IDF, PRIM FROM NoteF";
            try
            {
                var cmd = new OdbcCommand(sqlString, connection);
                connection.Open();
                var dataReader = cmd.ExecuteReader();
                var result = new List<KeyValuePair<int, string>>();
                while (dataReader.Read())
                {
                    try
                    {
                        // Null notes are skipped before the casts, so they are not logged as
                        // errors.
                        if(dataReader["PRIM"] is DBNull)
                        {
                            continue;
                        }
                        var note = new KeyValuePair<int, string>((int)dataReader["IDF"], (string)dataReader["PRIM"]);
                        result.Add(note);
                    }
                    catch (Exception exception)
                    {
                        // A conversion failure goes to the log keeper only, not to Trace.
                        Log(exception);
                    }
                }
                connection.Close();
                // When an IDF appears more than once, the note read last wins; for example, rows
                // (7, "a") and then (7, "b") give {7: "b"}.
                var filtered = result.GroupBy(x => x.Key).ToDictionary(x => x.Key, x => x.LastOrDefault().Value);
                return filtered;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception);
                Log(exception);
                connection.Close();
                // An empty dictionary lets callers look up notes without a null check;
                // OperationalDataExtrator calls ContainsKey on the result directly.
                return new Dictionary<int, string>();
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
