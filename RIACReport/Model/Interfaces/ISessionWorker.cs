using Evderio.ZALLELIO.Perfection.RGO.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Model.Interfaces
{
    /// <summary>
    /// Работник доступа к сессии (состоянию настроек формирования отчета).
    /// </summary>
    public interface ISessionWorker
    {
        Session GetSession();

        void SaveSession(Session session);
    }
}
