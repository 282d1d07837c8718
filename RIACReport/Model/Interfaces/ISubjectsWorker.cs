using System.Collections.Generic;
using Evderio.ZALLELIO.Perfection.RGO.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Model.Interfaces
{
    /// <summary>
    /// Работник доступа к справочнику субъектов РФ.
    /// </summary>
    public interface ISubjectsWorker
    {
        IEnumerable<SubjectRF> GetAllSubjects();
    }
}
