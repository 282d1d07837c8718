/*
 * Declares a contract exposing only a read-only integer region code.
 */
namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel.Interfaces
{
    public interface IReportGenerationViewModel
    {
        int RegionCode { get; }
    }
}
