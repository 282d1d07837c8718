/*
 * Contract for forming a report from the same two form DTOs into a single save path.
 */
namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Interface
{
    using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;

    public interface IReportFormer
    {
        void FormReport(Form3_0Dto form3_0, Form3_1Dto form3_1, string savePath, bool show);
    }
}
