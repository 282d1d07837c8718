using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SQLite;
using Evderio.ZALLELIO.Perfection.RGO.DataContext.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Entities;
namespace Evderio.ZALLELIO.Perfection.RGO.DataContext.SQLite
{
    public class SQLiteContext : BaseContext, IContext
    {
        public SQLiteContext(string mConnectionString) : base(new SQLiteConnection() { ConnectionString = mConnectionString }, true)
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            try
            {
                RGODbContextInitializer RDbContextInitializer = new RGODbContextInitializer(modelBuilder);
                Database.SetInitializer(RDbContextInitializer);
                modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();
                modelBuilder.Entity<SubjectRF>();
                modelBuilder.Entity<Session>();
                modelBuilder.Entity<RGORegionProfile>();

                base.OnModelCreating(modelBuilder);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
    }




}
