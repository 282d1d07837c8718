/*
 * Contract for forming one report from two form DTOs into several save paths keyed by integer.
 */
namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Interface
{
    using System.Collections.Generic;
    using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;

    public interface IMultipleReportFormer
    {
        /// <summary>
        /// Takes the same path dictionary that StepInit and StepDrop receive, plus a display flag
        /// and an integer document type.
        /// </summary>
        void FormReport(Form3_0Dto form3_0, Form3_1Dto form3_1, Dictionary<int, string> savePaths, bool show, int documentType);
        void StepInit(Dictionary<int, string> savePaths);
        void StepDrop(Dictionary<int, string> savePaths);
    }
}
