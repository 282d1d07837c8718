/*
 * Registers the SQLite ADO.NET factory and its EF6 provider factory under their invariant names.
 * It also maps the "System.Data.SQLite" name to the EF6 provider services, so Entity Framework can
 * generate SQL for SQLite.
 */
using System.Data.SQLite;

namespace Evderio.ZALLELIO.Perfection.RGO.DataContext.SQLite
{
    public class SQLiteConfiguration :  System.Data.Entity.DbConfiguration
    {
        public SQLiteConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", System.Data.SQLite.SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", System.Data.SQLite.EF6.SQLiteProviderFactory.Instance);
            // The services object comes from the EF6 factory, so the plain provider name resolves
            // to EF6-aware command generation.
            SetProviderServices("System.Data.SQLite", (System.Data.Entity.Core.Common.DbProviderServices)System.Data.SQLite.EF6.SQLiteProviderFactory.Instance.GetService(typeof(System.Data.Entity.Core.Common.DbProviderServices)));
        }
    }
}
