/*
 * Abstracts an Entity Framework context: typed entity sets, saving changes, and disposal.
 */
using System;
using System.Data.Entity;

namespace Evderio.ZALLELIO.Perfection.RGO.DataContext.Interfaces
{
    public interface IContext:IDisposable
    {
        DbSet<T> Set<T>() where T : class;

        int SaveChanges();
    }
}
