/*
 * Reads the organizations of one region through ODBC, with one query for the operational data set
 * and another for the annual one. GetOrganizations builds the query and binds its positional
 * parameters. It then opens the connection it is given, maps each row to an OrganizationDB and
 * closes the connection again. A row that fails to map is logged and skipped; any other failure is
 * logged and makes the method return null.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;

using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;
using Evderio.ZALLELIO.Perfection.RGO.MDBWork.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.MDBWork.Extractors
{
    public class OrgExtractor
    {
        private const string cTableName = "SprORG";

        /// <summary>
        /// Optional; when null, Log does nothing and failures only go to Trace.
        /// </summary>
        private ILogKeeper mLogKeeper;

        public OrgExtractor(ILogKeeper logKeeper = null)
        {
            mLogKeeper = logKeeper;
        }

        /// <summary>
        /// The connection is opened and closed here, so the caller hands it over closed. Returns
        /// null instead of throwing when the query fails, so callers must check for null.
        /// </summary>
        public List<OrganizationDB> GetOrganizations(OdbcConnection connection, int regionCode, bool isOperationReport,
            int year)
        {
            try
            {
                string commandText;
                // Both queries keep an organization if it is deregistered, or if it has a form for
                // the year, or if it has a non-empty KOD_ORG and no deregistration date. The
                // operational query matches forms whose F_BEG to F_END span covers the year; the
                // annual one matches fYEAR at or after it. GROUP BY collapses the duplicate rows
                // the LEFT JOIN makes for organizations with several forms.
                if (isOperationReport)
                {
                    commandText =
                        "SELECT SprORG.ID, SprORG.KOD_ORG, SprORG.OKPO,  SprORG.INN,  SprORG.NAME_FULL,  SprORG.NAME_SHORT,  SprORG.DT_SU FROM SprORG LEFT JOIN FORMP ON FORMP.IDP = SprOrg.ID WHERE SprORG.KOD_SRF = ? AND       (SprORG.DT_SU IS NOT NULL OR       (YEAR(FORMP.F_BEG) <=? AND YEAR(FORMP.F_END) >=?) OR       ((SprORG.KOD_ORG IS NOT NULL AND SprORG.KOD_ORG <> ?) AND SprORG.DT_SU IS NULL)) GROUP BY SprORG.ID, SprORG.KOD_ORG, SprORG.OKPO, SprORG.INN, SprORG.NAME_FULL, SprORG.NAME_SHORT, SprORG.DT_SU ORDER BY SprORG.KOD_ORG, SprORG.OKPO";
                }
                else
                {
                    commandText =
                        "SELECT SprORG.ID, SprORG.KOD_ORG, SprORG.OKPO,  SprORG.INN,  SprORG.NAME_FULL,  SprORG.NAME_SHORT,  SprORG.DT_SU FROM SprORG LEFT JOIN Forms ON Forms.IDP = SprOrg.ID WHERE SprORG.KOD_SRF = ? AND       (SprORG.DT_SU IS NOT NULL OR       (fYEAR >= ?) OR       ((SprORG.KOD_ORG IS NOT NULL AND SprORG.KOD_ORG <> ?) AND SprORG.DT_SU IS NULL)) GROUP BY SprORG.ID, SprORG.KOD_ORG, SprORG.OKPO, SprORG.INN, SprORG.NAME_FULL, SprORG.NAME_SHORT, SprORG.DT_SU ORDER BY SprORG.KOD_ORG, SprORG.OKPO";
                }

                OdbcCommand command = new OdbcCommand(commandText, connection);
                // ODBC binds '?' placeholders by position, so parameters must be added in query
                // order. The operational query takes region, year, year, empty string; the annual
                // query takes only one year.
                OdbcParameter param = command.Parameters.Add("@InputParm", OdbcType.NVarChar);
                param.Value = regionCode.ToString();
                command.Parameters.AddWithValue("YearBegin", year);
                // Only the operational query has the second year placeholder (the YEAR(F_END)
                // check).
                if (isOperationReport)
                    command.Parameters.AddWithValue("YearEnd", year);
                command.Parameters.AddWithValue("emptyString", string.Empty);

                connection.Open();
                OdbcDataReader reader = command.ExecuteReader();

                List<OrganizationDB> organizations = new List<OrganizationDB>();
                while (reader.Read())
                {
                    // Per-row guard: a row whose columns don't convert (for example a DT_SU that
                    // isn't a DateTime) is logged and left out, and reading continues.
                    try
                    {
                        var org = new OrganizationDB()
                        {
                            Id = (int) reader["ID"],
                            RegistrationNumber = reader["KOD_ORG"].ToString(),
                            INN = reader["INN"].ToString(),
                            OKPO = reader["OKPO"].ToString(),
                            Name = ""
                        };
                        if(!(reader["DT_SU"] is DBNull))
                        {
                            org.DeregistrationDate = (DateTime)reader["DT_SU"];
                        }
                        if (!(reader["NAME_FULL"] is DBNull))
                        {
                            org.Name = reader["NAME_FULL"].ToString();
                        }
                        // With NAME_FULL "Alpha" and NAME_SHORT "AL" the name becomes "Alpha
                        // (AL)". With NAME_FULL missing it becomes " (AL)".
                        if (!(reader["NAME_SHORT"] is DBNull))
                        {
                            org.Name += " (" + reader["NAME_SHORT"].ToString() + ")";
                        }
                        // Removes the suffix left by an empty short name: "Alpha" plus "" gives
                        // "Alpha ()", which becomes "Alpha".
                        org.Name = org.Name.Replace(" ()", "");
                        organizations.Add(org);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex);
                        Log(ex);
                    }
                }

                connection.Close();
                return organizations;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                Log(ex);
                connection.Close();
                return null;
            }
        }

        /// <summary>
        /// Forwards the exception to the log keeper when one was supplied.
        /// </summary>
        private void Log(Exception exception)
        {
            if (mLogKeeper != null)
            {
                mLogKeeper.Add(exception);
            }
        }
    }
}
