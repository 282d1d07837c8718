/*
 * An Entity Framework DbContext over a supplied connection; its explicit IContext.Set<T> simply
 * returns DbContext.Set<T>.
 */
using System.Data.Common;
using System.Data.Entity;
using Evderio.ZALLELIO.Perfection.RGO.DataContext.Interfaces;

namespace Evderio.ZALLELIO.Perfection.RGO.DataContext
{
    public class BaseContext:DbContext,IContext
    {
        /// <summary>
        /// With contextOwnsConnection true, disposing the context also disposes the connection.
        /// </summary>
        public BaseContext(DbConnection dbConnection,bool contextOwnsConnection): base(dbConnection,contextOwnsConnection)
        {
            
        }

        #region IContext

        DbSet<T> IContext.Set<T>()
        {
            return Set<T>();
        }

        #endregion
    }
}
