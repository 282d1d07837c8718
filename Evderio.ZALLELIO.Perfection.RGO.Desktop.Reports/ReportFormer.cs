/*
 * Routes one report request to the Word former, the Excel former or both. documentType is a bit
 * mask: bit 1 selects Word and bit 2 selects Excel, so 3 forms both, Word first. Each selected bit
 * needs an entry under the same key in savePaths. Step registration is driven by the keys of
 * savePaths rather than by documentType.
 */
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Interface;
using System.Collections.Generic;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Implementation;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports
{
    public class ReportFormer : IMultipleReportFormer
    {
        private readonly Dictionary<int, IReportFormer> mFormers;

        public ReportFormer(IStepNotifier stepNotifier, ILogKeeper logKeeper)
        {
            // Both formers share the same notifier and log keeper, and the keys 1 and 2 match the
            // bits tested in FormReport and the keys expected in savePaths.
            mFormers = new Dictionary<int, IReportFormer>()
            {
                { 1, new WordReportFormer(stepNotifier, logKeeper)},
                { 2, new ExcelReportFormer(stepNotifier, logKeeper)},
            };
        }

        public void FormReport(Form3_0Dto form3_0, Form3_1Dto form3_1, Dictionary<int, string> savePaths, bool show, int documentType)
        {
            if ((documentType & 1) == 1)
            {
                mFormers[1].FormReport(form3_0, form3_1, savePaths[1], show);
            }
            if ((documentType & 2) == 2)
            {
                mFormers[2].FormReport(form3_0, form3_1, savePaths[2], show);
            }
        }

        public void StepDrop(Dictionary<int, string> savePaths)
        {
            foreach (var key in savePaths.Keys)
            {
                // Keys with no former, or formers that do not implement IStepNotificator, are
                // skipped.
                if (mFormers.ContainsKey(key) && mFormers[key] is IStepNotificator)
                {
                    (mFormers[key] as IStepNotificator).StepDrop();
                }
            }
        }

        public void StepInit(Dictionary<int, string> savePaths)
        {
            foreach (var key in savePaths.Keys)
            {
                if (mFormers.ContainsKey(key) && mFormers[key] is IStepNotificator)
                {
                    (mFormers[key] as IStepNotificator).StepInit();
                }
            }
        }
    }
}
