using Evderio.ZALLELIO.Perfection.RGO.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Model.Interfaces
{
    /// <summary>
    /// Работник доступа к профилям регионов (данные ОУИВ, РИАЦ и подписанта).
    /// </summary>
    public interface IOUIVRIACEntityWorker
    {
        RGORegionProfile GetProfile(int region);

        void SaveProfile(RGORegionProfile profile);

        bool IsValidAsForm30(int region);
    }
}
