using System.Collections.Generic;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface
{
    /// <summary>
    /// Получение данных организаций региона из источников
    /// </summary>
    public interface IRGOSourceDataExtractor
    {
        List<OrganizationReport> ExtractData(string operativeMDBPath, string annualMDBPath, int region, int year);
    }
}
