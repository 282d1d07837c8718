/*
 * Stand-in for the SQLite.CodeFirst package, which no registry here serves. It holds the one class
 * the project uses: a database initializer that makes the SQLite file and its folder, writes a
 * CREATE TABLE for each entity set of the EF store model, keeps a hash of that schema in a table of
 * its own, and drops, recreates and seeds the tables when the file is new or the hash differs.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SQLite.CodeFirst
{
    public class SqliteDropCreateDatabaseWhenModelChanges<TContext> : IDatabaseInitializer<TContext>
        where TContext : DbContext
    {
        private const string cHashTable = "__SchemaHash";
        private readonly DbModelBuilder mModelBuilder;

        public SqliteDropCreateDatabaseWhenModelChanges(DbModelBuilder modelBuilder)
        {
            mModelBuilder = modelBuilder;
        }

        public void InitializeDatabase(TContext context)
        {
            var connection = context.Database.Connection;
            var builder = new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString };
            var file = Path.GetFullPath((string)builder["Data Source"]);
            var isNew = !File.Exists(file);
            Directory.CreateDirectory(Path.GetDirectoryName(file));

            var entitySets = mModelBuilder.Build(connection).StoreModel.Container.EntitySets.ToList();
            var creates = entitySets.Select(GetCreateTable).ToList();
            var hash = GetHash(string.Join("\n", creates));

            context.Database.ExecuteSqlCommand($"CREATE TABLE IF NOT EXISTS [{cHashTable}] ([Hash] nvarchar NOT NULL)");
            var storedHash = context.Database.SqlQuery<string>($"SELECT [Hash] FROM [{cHashTable}]").FirstOrDefault();
            if (!isNew && storedHash == hash)
            {
                return;
            }

            foreach (var entitySet in entitySets)
            {
                context.Database.ExecuteSqlCommand($"DROP TABLE IF EXISTS [{entitySet.Table}]");
            }
            foreach (var create in creates)
            {
                context.Database.ExecuteSqlCommand(create);
            }
            context.Database.ExecuteSqlCommand($"DELETE FROM [{cHashTable}]");
            context.Database.ExecuteSqlCommand($"INSERT INTO [{cHashTable}] ([Hash]) VALUES (@p0)", hash);

            Seed(context);
            context.SaveChanges();
        }

        protected virtual void Seed(TContext context)
        {
        }

        private static string GetCreateTable(EntitySet entitySet)
        {
            var keys = entitySet.ElementType.KeyProperties;
            var identityKey = keys.Count == 1 && keys[0].IsStoreGeneratedIdentity;
            var columns = new List<string>();
            foreach (var property in entitySet.ElementType.Properties)
            {
                if (identityKey && keys.Contains(property))
                {
                    // SQLite's row id: filled on insert and read back by EF through last_insert_rowid().
                    columns.Add($"[{property.Name}] INTEGER PRIMARY KEY");
                    continue;
                }
                columns.Add($"[{property.Name}] {property.TypeName}{(property.Nullable ? "" : " NOT NULL")}");
            }
            if (!identityKey)
            {
                columns.Add($"PRIMARY KEY ({string.Join(", ", keys.Select(x => $"[{x.Name}]"))})");
            }
            return $"CREATE TABLE [{entitySet.Table}] ({string.Join(", ", columns)})";
        }

        private static string GetHash(string schema)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(schema)));
            }
        }
    }
}
