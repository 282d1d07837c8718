/*
 * Checks that the SQLite context factory creates its database, including a missing folder, on
 * first use and seeds it with the 85 subjects ordered by code. A session and a region profile
 * saved through one context must be read back unchanged by a second context from the same factory.
 * A third factory with a slightly different connection string stands for a new program start; it
 * must keep both the stored rows and the seed.
 */
using System;
using System.IO;
using System.Linq;
using Evderio.ZALLELIO.Perfection.RGO.DataContext.SQLite;
using Evderio.ZALLELIO.Perfection.RGO.Entities;
using Xunit;

namespace RIACReport.Tests
{
    public class ParametersDatabaseTests
    {
        [Fact]
        public void GetContext_MakesSeededDatabaseInNewFolder_AndKeepsWhatIsSaved()
        {
            // The folder sits two levels below the temp path and does not exist yet, so GetContext
            // has to create it.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "TalnebexRGO");
            var connectString = $"Data Source={Path.Combine(folder, "parameters.db")}";
            var factory = new SQLiteContextFactory(connectString);

            using (var context = factory.GetContext())
            {
                var subjects = context.Set<SubjectRF>().OrderBy(x => x.Code).ToList();
                Assert.Equal(85, subjects.Count);
                // Codes 1 to 79 plus six higher codes give the 85 subjects; ordering by code puts
                // code 1 first and 92 last.
                Assert.Equal(Enumerable.Range(1, 79).Concat(new[] { 83, 86, 87, 89, 91, 92 }), subjects.Select(x => x.Code));
                Assert.Equal("Республика Адыгея", subjects[0].Name);
                // Index 84 is the last of the 85 ordered subjects, code 92.
                Assert.Equal("г. Севастополь", subjects[84].Name);

                context.Set<Session>().Add(new Session { SubjectCode = 77, Period = 2019, DocumentType = 3, OperationalSource = "op.mdb", AnnualSource = "an.mdb" });
                context.Set<RGORegionProfile>().Add(new RGORegionProfile { RegionCode = 77, OUIVName = "ОУИВ", RIACEmail = "riac@mail.ru" });
                // SaveChanges runs before the context is disposed, so the second context can read
                // the rows back.
                context.SaveChanges();
            }
            Assert.True(File.Exists(Path.Combine(folder, "parameters.db")));

            using (var context = factory.GetContext())
            {
                var session = context.Set<Session>().Single();
                // The test never sets the Id; the database assigns a positive one on save.
                Assert.True(session.Id > 0);
                Assert.Equal(77, session.SubjectCode);
                Assert.Equal(2019, session.Period);
                Assert.Equal(3, session.DocumentType);
                Assert.Equal("op.mdb", session.OperationalSource);
                Assert.Equal("an.mdb", session.AnnualSource);
                var profile = context.Set<RGORegionProfile>().Single();
                Assert.Equal("ОУИВ", profile.OUIVName);
                Assert.Equal("riac@mail.ru", profile.RIACEmail);
                Assert.Equal(85, context.Set<SubjectRF>().Count());
            }

            // A connection string new to this process starts the initializer again, as a new start of
            // the program does: the unchanged model keeps what is stored.
            using (var context = new SQLiteContextFactory(connectString + ";").GetContext())
            {
                // Reading the session again shows that the repeated initialization kept the stored
                // row and did not reseed the subjects twice.
                Assert.Equal(2019, context.Set<Session>().Single().Period);
                Assert.Equal(85, context.Set<SubjectRF>().Count());
            }
        }
    }
}
