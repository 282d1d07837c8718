/*
 * Builds two throwaway SQLite source files from SQL scripts and runs the container's source-data
 * extractor over them for region 77 and year 2019. The test checks three things: rows from both
 * sources merge into one row per registration number and OKPO, each source reports one started
 * step, and missing sources, missing organisations and deregistration dates show up in the result
 * as asserted.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.IoC;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel;
using Microsoft.Practices.Unity;
using Xunit;

namespace RIACReport.Tests
{
    public class ExtractionTests
    {
        // A source file made from its SQL text under Data/ (read through the stand-in Access driver).
        private static string MakeSource(string sqlName)
        {
            // A fresh Guid per call gives every source its own file, so the two sources and
            // repeated runs never share data.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mdb");
            using (var connection = new SQLiteConnection("Data Source=" + path))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                // The script is looked up under the build output folder, so the Data scripts must
                // be copied there with the tests.
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", sqlName));
                command.ExecuteNonQuery();
            }
            // Both the command and the connection are disposed before the path is returned, so the
            // file is closed when the extractor opens it.
            return path;
        }

        [Fact]
        public void ExtractData_MergesTheRegionsOrganisationsOfBothSources()
        {
            var operational = MakeSource("operational.sql");
            var annual = MakeSource("annual.sql");
            var container = ContainerCreator.CreateContainer("Data Source=parameters.db");
            var extractor = container.Resolve<IRGOSourceDataExtractor>();
            // The cast reaches the concrete notifier, because the start event and the step
            // counters are asserted on it.
            var notifier = (RGOStepNotifier)container.Resolve<IStepNotifier>();
            var started = new List<string>();
            // Both sources are read at once, on two threads.
            notifier.OnStartEvent += x => { lock (started) started.Add(x); };

            ((IStepNotificator)extractor).StepInit();
            // StepInit comes first so that the extraction's steps are counted from zero; the
            // asserts then expect two steps in total, none left.
            var rows = extractor.ExtractData(operational, annual, 77, 2019);

            Assert.Equal("", container.Resolve<ILogKeeper>().Log);
            Assert.Equal(2, started.Count);
            Assert.Equal(2, notifier.TotalSteps);
            Assert.Equal(0, notifier.StepsLeft);
            // Keys join registration number and OKPO with a semicolon, and the rows come back in
            // ascending key order.
            Assert.Equal(new[] { "0001;11111111", "0002;22222222", "0003;33333333", "0004;44444444" }, rows.Select(x => x.Key));

            var both = rows[0];
            Assert.Equal("ООО Альфа (Альфа)", both.Name);
            // The array order is inventarisation, operational-form and annual-form count.
            Assert.Equal(new int?[] { 3, 1, 2 }, new[] { both.InventarisationCount, both.OperationalFormCount, both.AnnualFormCount });
            Assert.Equal("Лицензия 2 от 01.04.2019;\r\nРешение 5 от 10.01.2019", both.Documents);
            Assert.Null(both.DeregistrationDate);

            var deregistered = rows[1];
            Assert.Equal("ООО Бета", deregistered.Name);
            Assert.Equal(new DateTime(2019, 6, 30), deregistered.DeregistrationDate);
            // The annual-only run below has no 0002 row, so this null annual count belongs to an
            // organisation that the annual source lacks.
            Assert.Equal(new int?[] { 0, 1, null }, new[] { deregistered.InventarisationCount, deregistered.OperationalFormCount, deregistered.AnnualFormCount });

            // Deregistered after the year: the date is dropped.
            Assert.Null(rows[2].DeregistrationDate);
            Assert.Null(rows[2].OperationalFormCount);
            Assert.Equal(new int?[] { null, 1 }, new[] { rows[3].OperationalFormCount, rows[3].AnnualFormCount });

            // The ".none" suffix names a file that does not exist. Extraction still returns the
            // annual rows instead of failing.
            var annualOnly = extractor.ExtractData(operational + ".none", annual, 77, 2019);
            Assert.Equal(new[] { "0001;11111111", "0004;44444444" }, annualOnly.Select(x => x.Key));
            Assert.Null(annualOnly[0].OperationalFormCount);
            Assert.Equal(2, annualOnly[0].AnnualFormCount);
        }
    }
}
