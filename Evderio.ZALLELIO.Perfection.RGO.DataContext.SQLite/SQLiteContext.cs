/*
 * Wraps a SQLite connection built from a connection string in an Entity Framework context. When
 * the model is built, it registers RGODbContextInitializer and declares the SubjectRF, Session and
 * RGORegionProfile entities with singular table names.
 */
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
        /// <summary>
        /// Passing true makes the context own the connection, so disposing the context also
        /// disposes the SQLiteConnection.
        /// </summary>
        public SQLiteContext(string connectionString) : base(new SQLiteConnection() { ConnectionString = connectionString }, true)
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            try
            {
                // The initializer is registered here because it needs this very model builder.
                // Entity Framework caches the built model, so this normally runs only once per
                // context type.
                Database.SetInitializer(new RGODbContextInitializer(modelBuilder));
                // Without this, Entity Framework's pluralizing convention would give each entity a
                // pluralized table name instead of its class name.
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
