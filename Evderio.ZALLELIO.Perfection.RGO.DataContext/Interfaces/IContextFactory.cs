/*
 * Supplies IContext instances, so callers obtain a context without constructing one.
 */
using System.Data.Common;


namespace Evderio.ZALLELIO.Perfection.RGO.DataContext.Interfaces
{
    public interface IContextFactory
    {
        IContext GetContext();
    }
}
