/*
 * Builds a Word report from a template document that sits next to the executing assembly, writes
 * it to a chosen path and can open it afterwards. FormReport loads the template, and FillReport
 * clones the template body element by element into a new in-memory document. Paragraphs and
 * ordinary tables are passed to ChangeInnerTags with a dictionary built from the Form3_0Dto. The
 * table whose description is "MainData" gets one row per organization from the Form3_1Dto.
 * Progress is reported to an optional step notifier under a per-instance id, and failures go to an
 * optional log keeper.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Interface;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Implementation
{
    public class WordReportFormer : RGOReportBuilderBase, IStepNotificator, IReportFormer
    {
        private const string cTemplateName = "rgoriacreport.docx";
        private readonly IStepNotifier mStepNotifier;
        /// <summary>
        /// Identifies this instance's events and steps to the notifier; a new Guid is created per
        /// instance, so two formers never share an id.
        /// </summary>
        private readonly Guid mId;
        private readonly ILogKeeper mLogKeeper;

        /// <summary>
        /// Both dependencies are optional; every use of them is guarded by a null check, so a
        /// former built with no arguments still forms reports silently.
        /// </summary>
        public WordReportFormer(IStepNotifier stepNotifier = null, ILogKeeper logKeeper = null)
        {
            mLogKeeper = logKeeper;
            mId = Guid.NewGuid();
            mStepNotifier = stepNotifier;
            InitPropsArial12();
        }

        /// <summary>
        /// Exceptions from writing the file are caught and end the event. The missing-template case
        /// does the same. Exceptions from GetTemplate or FillReport are not caught here.
        /// </summary>
        public void FormReport(Form3_0Dto form3_0, Form3_1Dto form3_1, string savePath, bool show)
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.StartEvent(mId, "Заполнение отчета в Word");
            }

            // The template is looked up in the directory of the assembly containing this class,
            // not in the working directory.
            var path = Assembly.GetExecutingAssembly().Location;
            var directory = Path.GetDirectoryName(path);
            var templatePath = Path.Combine(directory, cTemplateName);
            if (!File.Exists(templatePath))
            {
                // A missing template is logged and the event is closed; no file is written and
                // savePath is left untouched.
                Log(new FileNotFoundException(null, templatePath));
                TheEnd();
                return;
            }

            var template = GetTemplate(templatePath);
            var result = FillReport(form3_0, form3_1, template);
            try
            {
                File.WriteAllBytes(savePath, result);
            }
            catch (Exception ex)
            {
                // The exception is written both to Trace and to the log keeper, and the event is
                // closed before returning so that nothing is opened.
                Trace.WriteLine(ex);
                TheEnd();
                Log(ex);
                return;
            }

            if (show)
            {
                try
                {
                    // Opens the saved file with whatever the shell associates with it; failure
                    // here is only traced, not logged, and does not stop the end event.
                    Process.Start(savePath);
                }
                catch (Exception ex2)
                {
                    Trace.WriteLine(ex2);
                }
            }            

            TheEnd();
        }

        private void Log(Exception ex)
        {
            if (mLogKeeper != null)
            {
                mLogKeeper.Add(ex);
            }
        }

        private void TheEnd()
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.EndEvent(mId, "Заполнение отчета в Word завершено");
            }
        }        

        /// <summary>
        /// Returns the finished document as a byte array, so the caller decides where it is stored.
        /// </summary>
        private byte[] FillReport(Form3_0Dto form3_0, Form3_1Dto form3_1, WordprocessingDocument source)
        {
            // Keys of this dictionary are matched by ChangeInnerTags inside paragraphs and
            // non-MainData tables.
            var dict = FormChangeDict(form3_0);

            using (var ms = new MemoryStream())
            {
                var resultDoc = WordprocessingDocument.Create(ms, WordprocessingDocumentType.Document);
                CopyStructureFromSource(resultDoc, source);
                var sourceBody = source.MainDocumentPart.Document.Body;
                var targetBody = resultDoc.MainDocumentPart.Document.Body;

                var elements = sourceBody.Elements();
                foreach (var element in elements)
                {
                    // Every element is deep-cloned so the template document itself is never
                    // modified and can be discarded afterwards.
                    var newElement = element.CloneNode(true);

                    if (newElement is Table)
                    {
                        var description = GetTableDescription(newElement);
                        // Only the MainData table is filled with organization rows. If
                        // FillMainData throws, the table is left out of the output entirely,
                        // because the append sits inside the try.
                        if (string.Equals(description, "MainData"))
                        {
                            try
                            {
                                FillMainData(newElement as Table, form3_1.OrganizationReports);
                                targetBody.Append(newElement);
                            }
                            catch (Exception ex)
                            {
                                Log(ex);
                            }
                        }
                        else
                        {
                            try
                            {
                                // Other tables are appended even when substitution fails, so a
                                // partly substituted table can reach the output.
                                ChangeInnerTags(dict, newElement);
                            }
                            catch (Exception ex)
                            {
                                Log(ex);
                            }

                            targetBody.AppendChild(newElement);
                        }
                    }
                    else if (newElement is Paragraph)
                    {
                        try
                        {
                            ChangeInnerTags(dict, newElement);
                        }
                        catch (Exception ex)
                        {
                            Log(ex);
                        }

                        targetBody.AppendChild(newElement);
                    }
                    else if (newElement is SectionProperties)
                    {
                        // The clone is discarded here; a fresh SectionProperties is built from the
                        // original element by CloneSectionProperties.
                        var newSectionProps = new SectionProperties();
                        CloneSectionProperties(element, newSectionProps);

                        targetBody.AppendChild(newSectionProps);
                    }
                    else
                    {
                        targetBody.AppendChild(newElement);
                    }
                }

                // Closing the package flushes its parts into the memory stream. The stream is
                // rewound before being copied into the array.
                resultDoc.Close();
                ms.Seek(0, SeekOrigin.Begin);
                var result = new byte[ms.Length];
                ms.Read(result, 0, (int)ms.Length);
                return result;
            }
        }

        /// <summary>
        /// Uses the table's last child as the template row. Its cells supply the cell properties
        /// for every generated row, and the template row itself stays in the table with new rows
        /// appended after it.
        /// </summary>
        private void FillMainData(Table table, List<OrganizationReport> organizationsRecords)
        {
            var templateCells = table.LastChild.Elements<TableCell>().ToList();

            // Running number shown in the first column, starting at 1 for the first organization.
            var display = 1;
            foreach (var organizationRecord in organizationsRecords)
            {
                var row = new TableRow();

                // LastChild is re-read on each pass, so from the second organization on it is the
                // previously appended row. That row carries properties cloned from the template,
                // giving the same result.
                var templateRow = table.LastChild;
                var templateRowProperties = templateRow.Elements<TableRowProperties>().FirstOrDefault()?.Clone();
                if (templateRowProperties != null)
                {
                    row.Append(templateRowProperties);
                }

                var orderCell = new TableCell();
                var orderParagraph = new Paragraph
                {
                    ParagraphProperties =
                        (ParagraphProperties) mDefaultParagraphProperties.Clone()
                };
                var orderRun = new Run
                {
                    RunProperties = (RunProperties) mDefaultRunProperties.Clone()
                };
                orderRun.Append(new Text(display.ToString()));
                orderParagraph.Append(orderRun);

                // Column 0 holds the running number, so the template's first cell formats it.
                if (templateCells.Count > 0 && templateCells[0].TableCellProperties != null)
                {
                    orderCell.TableCellProperties = (TableCellProperties) templateCells[0].TableCellProperties.Clone();
                }

                orderCell.Append(orderParagraph);
                row.Append(orderCell);

                var propIndex = 0;
                foreach (var cell in GetCells(organizationRecord))
                {
                    // Incremented before use, so the data values map to template cells 1, 2, 3 and
                    // onward, after the number column. For example, the eight GetCells values go
                    // to indexes 1 through 8.
                    propIndex++;

                    var newCell = new TableCell();
                    var newParagraph = new Paragraph
                    {
                        ParagraphProperties =
                            (ParagraphProperties) mDefaultParagraphProperties.Clone()
                    };
                    var run = new Run
                    {
                        RunProperties = (RunProperties) mDefaultRunProperties.Clone()
                    };
                    run.Append(new Text(cell));
                    newParagraph.Append(run);

                    // Only the count is checked, not the index, so the template row needs one cell
                    // more than GetCells returns.
                    if (templateCells.Count > 0 && templateCells[propIndex].TableCellProperties != null)
                    {
                        newCell.TableCellProperties =
                            (TableCellProperties) templateCells[propIndex].TableCellProperties.Clone();
                    }

                    newCell.Append(newParagraph);
                    row.Append(newCell);
                }

                table.Append(row);
                display++;
            }
        }

        /// <summary>
        /// Produces the eight column values in table order. Missing counts become "-". For example,
        /// a null InventarisationCount yields "-" in the fifth data column. A missing
        /// deregistration date yields an empty string; otherwise the text includes the date
        /// formatted as day.month.four-digit-year.
        /// </summary>
        private IEnumerable<string> GetCells(OrganizationReport orgRecord)
        {
            var result = new List<string>()
            {
                orgRecord.RegistrationNumber,
                orgRecord.OKPO,
                orgRecord.Name,
                orgRecord.Documents,
                orgRecord.InventarisationCount?.ToString() ?? "-",
                orgRecord.OperationalFormCount?.ToString() ?? "-",
                orgRecord.AnnualFormCount?.ToString() ?? "-",
                orgRecord.DeregistrationDate != null
                    ? $"Снята с учета {orgRecord.DeregistrationDate.Value.ToString("dd.MM.yyyy")}"
                    : ""
            };

            return result;
        }

        /// <summary>
        /// The signature fields use the current local date at the moment of the call. For example,
        /// on day 7 of month 3 they become "7", GetMonthName(3) and the four-digit year.
        /// </summary>
        private Dictionary<string, string> FormChangeDict(Form3_0Dto form30)
        {
            var date = DateTime.Now;

            var result = new Dictionary<string, string>
            {
                {"Region", form30.SubjectRF},
                {"YYYY", form30.Year.ToString()},
                {"ouivName", form30.OUIVComplexName},
                {"ouivActualAddress", form30.OUIVAddress},
                {"ouivHead", form30.OUIVHead},
                {"ouivOperator", form30.OUIVOperator},
                {"ouivPhone", form30.OUIVPhone},
                {"ouivFax", form30.OUIVFax},
                {"ouivEmailAddress", form30.OUIVEmail},
                {"riacName", form30.RIACComplexName},
                {"riacActualAddress", form30.RIACAddress},
                {"riacHead", form30.RIACHead},
                {"riacOperator", form30.RIACOperator},
                {"riacPhone", form30.RIACPhone},
                {"riacFax", form30.RIACFax},
                {"riacEmailAddress", form30.RIACEmail},
                {"SignatoryPosition", form30.SignatoryPosition},
                {"SignatoryName", form30.SignatoryName},
                {"OperatorPosition", form30.ExecutorPosition},
                {"OperatorName", form30.ExecutorName},
                {"Phone", form30.ExecutorPhone},
                {"Email", form30.ExecutorEmail},
                {"SignatureDay", date.Day.ToString()},
                {"SignatureMonth", GetMonthName(date.Month)},
                {"SignatureYear", date.Year.ToString()}
            };

            return result;
        }

        /// <summary>
        /// Maps 1 to 12 to the Russian month name in the case used after a day number; any other
        /// value gives an empty string.
        /// </summary>
        private static string GetMonthName(int month)
        {
            switch (month)
            {
                case 1:
                    return "Января";
                case 2:
                    return "Февраля";
                case 3:
                    return "Марта";
                case 4:
                    return "Апреля";
                case 5:
                    return "Мая";
                case 6:
                    return "Июня";
                case 7:
                    return "Июля";
                case 8:
                    return "Августа";
                case 9:
                    return "Сентября";
                case 10:
                    return "Октября";
                case 11:
                    return "Ноября";
                case 12:
                    return "Декабря";
                default:
                    return "";
            }
        }

        #region High-level steps

        /// <summary>
        /// Registers this former's id as a step with the notifier; nothing happens without one.
        /// </summary>
        public void StepInit()
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.AddStep(mId);
            }
        }

        /// <summary>
        /// Removes the step registered by StepInit under the same id.
        /// </summary>
        public void StepDrop()
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.RemoveStep(mId);
            }
        }

        #endregion
    }
}
