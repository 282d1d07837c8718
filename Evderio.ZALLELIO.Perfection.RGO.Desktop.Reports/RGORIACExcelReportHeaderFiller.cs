/*
 * Fills the title sheet of the report workbook from the report's header data. FillSheet walks the
 * sheet's rows and reads the item number in column A. It then writes the matching field of the
 * data object into column C of the same row, so the template decides which row each value lands
 * on. Rows with no number, or with a number that has no case, are left as they are. An exception
 * while writing one row is traced and logged, and the walk goes on with the next row.
 */
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports
{
    public class RGORIACExcelReportHeaderFiller
    {
        private const int cDefaultMaxStringLength = 2000;
        private const char cHeaderColumn = 'A';
        private const char cDataColumn = 'C';
        private const int cDataColumnIndex = 3;
        private const int cRowsStart = 2;
        private ILogKeeper mLogKeeper;
        /// <summary>
        /// Row numbers that are never read or written, whatever column A holds.
        /// </summary>
        private HashSet<int> mSkip = new HashSet<int>() { 1, 8, 19 };

        public RGORIACExcelReportHeaderFiller(ILogKeeper logKeeper)
        {
            mLogKeeper = logKeeper;
        }

        internal void FillSheet(ExcelWorksheet headSheet, Form3_0Dto reportData)
        {
            // Upper bound of the row walk, taken as the end row of the sheet's Cells range.
            int lastRecordNumber = headSheet.Cells.End.Row;
            for (int i = cRowsStart; i <= lastRecordNumber; i++)
            {
                if (mSkip.Contains(i))
                {
                    continue;
                }
                // Column A text is trimmed and lower-cased before matching, so a number such as "
                // 2.3 " still matches the "2.3" case.
                string numberText = headSheet.Cells[$"{cHeaderColumn}{i}"].Value?.ToString()?.Trim()?.ToLower();
                if (numberText == null)
                {
                    continue;
                }
                try
                {
                    // For example, a row whose column A holds "2.3" gets the body address value in
                    // column C of that same row.
                    switch (numberText)
                    {
                        case "1.1":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.Year;
                            break;
                        case "1.2":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.Region;
                            break;
                        case "1.3":
                            // Removes the region name and its trailing space wherever they occur
                            // in the subject name. For example, Region "X" with SubjectRF "X Y"
                            // writes "Y". A null SubjectRF throws here, and that exception is
                            // caught below.
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.SubjectRF.Replace($"{reportData.Region} ", "");
                            break;
                        case "1.4":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.SignatoryPosition;
                            break;
                        case "1.5":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.SignatoryName;
                            break;
                        case "1.6":
                            // Filled with today's date in day.month.year form rather than with a
                            // value from the data object.
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = DateTime.Now.ToRusDateStringFormat();
                            break;
                        case "2.1":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.OUIVFullName;
                            break;
                        case "2.2":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.OUIVOUSUCName;
                            break;
                        case "2.3":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.OUIVAddress;
                            break;
                        case "2.4":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.OUIVHeaderPosition;
                            break;
                        case "2.5":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.OUIVHeaderFullName;
                            break;
                        case "2.6":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.OUIVOperatorPosition;
                            break;
                        case "2.7":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.OUIVOperatorFullName;
                            break;
                        case "2.8":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.OUIVPhone;
                            break;
                        case "2.9":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.OUIVFax;
                            break;
                        case "2.10":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.OUIVEmail;
                            break;
                        case "3.1":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.RIACFullName;
                            break;
                        case "3.2":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.RIACShortName;
                            break;
                        case "3.3":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.RIACAddress;
                            break;
                        case "3.4":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.RIACHeaderPosition;
                            break;
                        case "3.5":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.RIACHeaderFullName;
                            break;
                        case "3.6":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.ExecutorPosition;
                            break;
                        case "3.7":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.ExecutorName;
                            break;
                        case "3.8":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.ExecutorPhone;
                            break;
                        case "3.9":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.ExecutorEmail;
                            break;
                        case "3.10":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.RIACPhone;
                            break;
                        case "3.11":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.RIACFax;
                            break;
                        case "3.12":
                            headSheet.Cells[$"{cDataColumn}{i}"].Value = reportData.RIACEmail;
                            break;
                        default:
                            // Inside the switch this continues the row loop, so an unknown number
                            // leaves the row untouched.
                            continue;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                    Log(ex);
                }
            }
        }

        private void Log(Exception ex)
        {
            if (mLogKeeper != null)
            {
                mLogKeeper.Add(ex);
            }
        }
    }
}
