/*
 * Fills the Word and Excel report templates through the container's multiple report former and
 * reads both files back. A header DTO is built from a region profile, and two organisations are
 * used: one complete, one without registration number, documents or some counts but with a
 * deregistration date. The test checks that every placeholder tag in the Word document is replaced
 * and both tables hold the expected cells. In each format empty values are marked differently, as
 * the asserts show. It also checks the Excel body filler and the merged-column auto-fit helpers on
 * a bare sheet, and a second run that writes only the Excel file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.IoC;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Extensions;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Services;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel;
using Evderio.ZALLELIO.Perfection.RGO.Entities;
using Microsoft.Practices.Unity;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Xunit;

namespace RIACReport.Tests
{
    public class ReportTests
    {
        private static Form3_0Dto Header()
        {
            // Form30FromTheSubject copies the profile's fields into the header DTO; year and
            // subject name are not part of the profile, so they are set afterwards.
            var header = new RGORegionProfile
            {
                RegionCode = 77, SignatoryPosition = "Министр", SignatoryFullname = "Сидоров С.С.",
                OUIVName = "Управление", OUIVOUSUCName = "ОУСУЦ", OUIVActualAddress = "Москва, 1",
                OUIVHeadPosition = "Начальник", OUIVHeadFullname = "Иванов И.И.", OUIVExecutorPosition = "Инспектор",
                OUIVExecutorFullname = "Орлов О.О.", OUIVPhoneNumber = "111", OUIVFaxNumber = "112", OUIVEmail = "uprav@mail.ru",
                RIACName = "Центр", RIACShortName = "ЦИ", RIACActualAddress = "Москва, 2", RIACHeadPosition = "Директор",
                RIACHeadFullname = "Петров П.П.", RIACExecutorPosition = "Инженер", RIACExecutorFullname = "Козлов К.К.",
                RIACExecutorPhoneNumber = "221", RIACExecutorEmail = "kozlov@mail.ru", RIACPhoneNumber = "222",
                RIACFaxNumber = "223", RIACEmail = "centr@mail.ru"
            }.Form30FromTheSubject();
            header.Year = 2019;
            header.SubjectRF = "г. Москва";
            return header;
        }

        /// <summary>
        /// The second organisation leaves inventarisation and annual counts null and the
        /// registration number empty, so the expected cells show how each format renders missing
        /// values.
        /// </summary>
        private static readonly Form3_1Dto cOrganisations = new Form3_1Dto
        {
            OrganizationReports = new List<OrganizationReport>
            {
                new OrganizationReport { RegistrationNumber = "0001", OKPO = "11111111", Name = "ООО Альфа", Documents = "Лицензия 2",
                                         InventarisationCount = 3, OperationalFormCount = 1, AnnualFormCount = 2 },
                new OrganizationReport { RegistrationNumber = "", OKPO = "22222222", Name = "ООО Бета",
                                         OperationalFormCount = 1, DeregistrationDate = new DateTime(2019, 6, 30) }
            }
        };

        [Fact]
        public void FormReport_FillsBothTemplates()
        {
            var container = ContainerCreator.CreateContainer("Data Source=parameters.db");
            var former = container.Resolve<IMultipleReportFormer>();
            var notifier = (RGOStepNotifier)container.Resolve<IStepNotifier>();
            var started = new List<string>();
            // Handlers are recorded in call order, so the later assert also fixes Word before
            // Excel.
            notifier.OnStartEvent += started.Add;
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // Key 1 is the Word output and key 2 the Excel output.
            var paths = new Dictionary<int, string> { { 1, Path.Combine(folder, "report.docx") }, { 2, Path.Combine(folder, "report.xlsx") } };

            // StepInit gets the same paths as FormReport; the asserts expect two steps, one per
            // document, all finished.
            former.StepInit(paths);
            // With 3 as the last argument, both the Word and the Excel file are written.
            former.FormReport(Header(), cOrganisations, paths, false, 3);

            Assert.Equal("", container.Resolve<ILogKeeper>().Log);
            Assert.Equal(new[] { "Заполнение отчета в Word", "Заполнение отчета в Excel" }, started);
            Assert.Equal(2, notifier.TotalSteps);
            Assert.Equal(0, notifier.StepsLeft);

            using (var document = WordprocessingDocument.Open(paths[1], false))
            {
                var body = document.MainDocumentPart.Document.Body;
                var text = string.Join("\n", body.Elements<Paragraph>().Select(x => x.InnerText));
                // None of these template tags may remain in any paragraph once the fields are
                // filled.
                foreach (var tag in new[] { "Region", "YYYY", "ouiv", "riac", "Signatory", "Signature", "Operator", "Phone", "Email" })
                    Assert.DoesNotContain(tag, text);
                Assert.Contains("Годовой отчет РИАЦ: г. Москва, 2019 год", text);
                Assert.Contains("ОУИВ: Управление (ОУСУЦ)", text);
                Assert.Contains("Руководитель: Начальник Иванов И.И.", text);
                Assert.Contains("Руководитель: Директор Петров П.П.", text);
                Assert.Contains("Ответственный: Инспектор Орлов О.О.", text);
                Assert.Contains("Телефон: 222, факс: 223, e-mail: centr@mail.ru", text);
                Assert.Contains("Министр Сидоров С.С.", text);
                Assert.Contains("Исполнитель: Инженер Козлов К.К., тел. 221, e-mail: kozlov@mail.ru", text);

                var rows = body.Elements<Table>().Single().Elements<TableRow>().Select(r => r.Elements<TableCell>().Select(c => c.InnerText).ToArray()).ToList();
                // One header row plus one row per organisation.
                Assert.Equal(3, rows.Count);
                Assert.Equal(new[] { "1", "0001", "11111111", "ООО Альфа", "Лицензия 2", "3", "1", "2", "" }, rows[1]);
                // In Word an empty registration number stays empty, null counts become "-" and the
                // deregistration date becomes a note in the last column.
                Assert.Equal(new[] { "2", "", "22222222", "ООО Бета", "", "-", "1", "-", "Снята с учета 30.06.2019" }, rows[2]);
            }

            using (var package = new ExcelPackage(new FileInfo(paths[2])))
            {
                // The header sheet holds one value per row in column C, starting with the year in
                // C2.
                var head = package.Workbook.Worksheets["3.0"];
                Assert.Equal(2019, Convert.ToInt32(head.Cells["C2"].Value));
                Assert.Equal(77, Convert.ToInt32(head.Cells["C3"].Value));
                Assert.Equal("г. Москва", head.Cells["C4"].Text);
                Assert.Equal("Сидоров С.С.", head.Cells["C6"].Text);
                Assert.Equal("Управление", head.Cells["C9"].Text);
                Assert.Equal("uprav@mail.ru", head.Cells["C18"].Text);
                Assert.Equal("Козлов К.К.", head.Cells["C26"].Text);
                Assert.Equal("centr@mail.ru", head.Cells["C31"].Text);

                var body = package.Workbook.Worksheets["3.1"];
                // Organisation rows start at row 4 of the body sheet, one row per organisation,
                // across nine columns.
                Assert.Equal(new[] { "1", "0001", "11111111", "ООО Альфа", "Лицензия 2", "3", "1", "2", "" },
                    Enumerable.Range(1, 9).Select(j => body.Cells[4, j].Text));
                // In Excel the empty registration number becomes "-", null counts stay blank and
                // the deregistration note uses different wording from Word.
                Assert.Equal(new[] { "2", "-", "22222222", "ООО Бета", "", "", "1", "", "Снято с регистрации 30.06.2019" },
                    Enumerable.Range(1, 9).Select(j => body.Cells[5, j].Text));
                // The last filled cell keeps the template's thin bottom border.
                Assert.Equal(ExcelBorderStyle.Thin, body.Cells[5, 9].Style.Border.Bottom.Style);

                // A template whose first cell has no border colour of its own.
                var bare = package.Workbook.Worksheets.Add("bare");
                // Only the template row A2:I2 is copied, so the filler must take its styles from
                // that row.
                body.Cells["A2:I2"].Copy(bare.Cells["A2"]);
                // The filler writes from row 4 here as well, so the second organisation lands on
                // row 5.
                new RGOExcelBodyFiller(null).Fill(bare, cOrganisations.OrganizationReports);
                // The border is still thin on the bare sheet, although its template cell has no
                // border colour of its own.
                Assert.Equal(ExcelBorderStyle.Thin, bare.Cells["D5"].Style.Border.Bottom.Style);

                // Merged columns that their text outgrows: the narrower ones share the extra width, a wide one keeps its own.
                bare.Column(11).Width = 2;
                bare.Column(12).Width = 2;
                bare.Column(13).Width = 10;
                // Column 13 is already wide, while columns 11 and 12 are narrow; both columns of
                // O1:P1 start at the same width.
                bare.Column(15).Width = 10;
                bare.Column(16).Width = 10;
                bare.Cells["K1"].Value = "Сведения о лицензии";
                bare.Cells["O1"].Value = "Количество форм оперативных отчетов";
                foreach (var merged in new[] { bare.Cells["K1:M1"], bare.Cells["O1:P1"] })
                {
                    merged.Merge = true;
                    // The needed width is measured before fitting, because the fit changes the
                    // column widths.
                    var needed = merged.MeasureTextWidth();
                    merged.AutoFitColumnWidth();
                    // After fitting, the merged range is as wide as its text, within 0.1.
                    Assert.InRange(merged.GetWidth(), needed - 0.1, needed + 0.1);
                }
                // The wide column of K1:M1 is left at 10; only the narrow ones grew.
                Assert.Equal(10, bare.Column(13).Width);
            }

            var excelOnly = new Dictionary<int, string> { { 2, Path.Combine(folder, "only.xlsx") } };
            // With 2 as the last argument and only key 2 in the dictionary, the second run writes
            // just the Excel file.
            former.FormReport(Header(), cOrganisations, excelOnly, false, 2);
            // Only the Excel document is added to the two of the first report.
            Assert.Equal(new[] { "only.xlsx", "report.docx", "report.xlsx" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(x => x));
        }
    }
}
