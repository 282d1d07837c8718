namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel.Interfaces
{
    /// <summary>
    /// Модель представления справочника ОУИВ и РИАЦ региона.
    /// </summary>
    public interface IOUIVRIAC
    {
    }
}
