using Evderio.ZALLELIO.Perfection.RGO.DataContext.Interfaces;

namespace Evderio.ZALLELIO.Perfection.RGO.DataContext.SQLite
{
    public class SQLiteContextFactory : IContextFactory
    {
        public string mConnectionString;
        public SQLiteContextFactory(string connectioString)
        {
            mConnectionString = connectioString;
        }
        public IContext GetContext()
        {
            return new SQLiteContext(mConnectionString);
        }
    }
}
