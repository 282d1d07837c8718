/*
 * Holds a connection string and builds a new SQLiteContext from it on every GetContext call,
 * returning it as IContext.
 */
using Evderio.ZALLELIO.Perfection.RGO.DataContext.Interfaces;

namespace Evderio.ZALLELIO.Perfection.RGO.DataContext.SQLite
{
    public class SQLiteContextFactory : IContextFactory
    {
        public string mConnectionString;
        public SQLiteContextFactory(string connectionString)
        {
            mConnectionString = connectionString;
        }
        /// <summary>
        /// Each call returns a separate context with its own connection, which the caller disposes.
        /// </summary>
        public IContext GetContext()
        {
            return new SQLiteContext(mConnectionString);
        }
    }
}
