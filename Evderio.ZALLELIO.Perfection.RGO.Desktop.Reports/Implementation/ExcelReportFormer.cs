/*
 * Builds the Excel form of the report from a workbook template kept beside the running assembly.
 * FormReport opens the template and passes its two named sheets to the header filler and the body
 * filler. It then turns the filled package into a byte array, writes that to savePath and can open
 * the result. The optional step notifier brackets the work with start and end events keyed by this
 * instance's Guid, and StepInit and StepDrop add or remove a step under that same id. A missing
 * template or a failed write is logged and ends the event instead of throwing.
 */
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Interface;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Implementation
{
    public class ExcelReportFormer : IStepNotificator, IReportFormer
    {
        /// <summary>
        /// Created once per instance and passed to StartEvent, EndEvent, AddStep and RemoveStep, so
        /// the notifier can tie this former's events to the step it registered.
        /// </summary>
        private Guid mId;
        private IStepNotifier mStepNotifier;
        private ILogKeeper mLogKeeper;

        private const string cTemplateName = "Шаблон ГО РИАЦ.xlsx";
        private const string cTitleSheetName = "3.0";
        private const string cDataSheetName = "3.1";

        /// <summary>
        /// Both dependencies may be null; every use sits behind a null check, so the former also
        /// runs with no notifier and no logger.
        /// </summary>
        public ExcelReportFormer(IStepNotifier stepNotifier = null, ILogKeeper logKeeper = null)
        {
            mId = Guid.NewGuid();
            mStepNotifier = stepNotifier;
            mLogKeeper = logKeeper;
        }

        public void FormReport(Form3_0Dto form3_0, Form3_1Dto form3_1, string savePath, bool show)
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.StartEvent(mId, "Заполнение отчета в Excel");
            }
            // The template is looked up in the directory of the executing assembly, under the
            // fixed file name in cTemplateName.
            string executePath = Assembly.GetExecutingAssembly().Location;
            var appPath = Path.GetDirectoryName(executePath);
            var templatePath = Path.Combine(appPath, cTemplateName);
            if (!File.Exists(templatePath))
            {
                // Without a template nothing is written: the missing path is logged, and the end
                // event still fires so the event started above is closed.
                Log(new FileNotFoundException(null, templatePath));
                TheEnd();
                return;
            }
            byte[] reportContent;
            // The package is disposed once its bytes are taken, so the template file is released
            // before the output file is written.
            using (var template = GetTemplate(templatePath))
            {
                reportContent = FillReport(form3_0, form3_1, template);
            }
            try
            {
                File.WriteAllBytes(savePath, reportContent);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                Log(ex);
                TheEnd();
                return;
            }
            if (show)
            {
                // Hands the saved file to the shell, which opens it in the application associated
                // with its extension.
                Process.Start(savePath);
            }
            TheEnd();
        }

        private void TheEnd()
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.EndEvent(mId, "Заполнение отчета в Excel завершено");
            }
        }
        
        private void Log(Exception ex)
        {
            if (mLogKeeper != null)
            {
                mLogKeeper.Add(ex);
            }
        }

        private byte[] FillReport(Form3_0Dto form3_0, Form3_1Dto form3_1, ExcelPackage reportTemplate)
        {
            // Sheets are matched by trimmed, lower-cased name, so stray spaces around the
            // template's sheet names do not matter.
            var headSheet = reportTemplate.Workbook.Worksheets.Where(x => x.Name.Trim().ToLower() == cTitleSheetName).FirstOrDefault();
            FillHead(headSheet, form3_0);
            var bodySheet = reportTemplate.Workbook.Worksheets.Where(x => x.Name.Trim().ToLower() == cDataSheetName).FirstOrDefault();
            FillBody(bodySheet, form3_1);
            byte[] buffer;
            using (var stream = new MemoryStream())
            {
                // SaveAs writes to the memory stream only and leaves its position at the end, so
                // the stream is rewound before it is copied into a buffer sized to its full
                // length.
                reportTemplate.SaveAs(stream);
                stream.Seek(0, SeekOrigin.Begin);
                buffer = new byte[stream.Length];
                stream.Read(buffer, 0, buffer.Length);
            }
            return buffer;
        }

        private void FillBody(ExcelWorksheet bodySheet, Form3_1Dto form3_1)
        {
            var filler = new RGOExcelBodyFiller(mLogKeeper);
            filler.Fill(bodySheet, form3_1.OrganizationReports);
        }

        private void FillHead(ExcelWorksheet headSheet, Form3_0Dto form3_0)
        {
            var filler = new RGORIACExcelReportHeaderFiller(mLogKeeper);
            filler.FillSheet(headSheet, form3_0);
        }

        private ExcelPackage GetTemplate(string path)
        {
            return new ExcelPackage(new FileInfo(path), false);
        }
        
        public void StepInit()
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.AddStep(mId);
            }
        }
        
        public void StepDrop()
        {
            if (mStepNotifier != null)
            {
                mStepNotifier.RemoveStep(mId);
            }
        }
    }
}
