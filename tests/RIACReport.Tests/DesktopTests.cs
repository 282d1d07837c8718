/*
 * End-to-end tests that build the real container, each on a new SQLite file in a temporary folder.
 * They drive the report view model and the region directory view model as the page would, check
 * the validation texts their indexers return, and start new view models on the same connection
 * string to show that settings and profiles persist. Background report runs are awaited by
 * spinning on AvailableForEdit for up to a minute. The last test only checks that the help file
 * lies beside the binaries and starts with the PDF signature.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.IoC;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Model.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Properties;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel.Interfaces;
using Microsoft.Practices.Unity;
using Xunit;

namespace RIACReport.Tests
{
    public class DesktopTests
    {
        private const string cRequired = "Поле обязательное для заполнения";

        // As ReportGenerationPage does, with a new folder in place of the local application data.
        private static string NewConnectString()
        {
            // A new GUID folder for each call gives every database its own file, so tests never
            // share stored settings or profiles.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "TalnebexRGO", "parameters.db");
            // Only the file name in the default "Data Source=parameters.db" is swapped for the
            // full path; the rest of the setting is kept.
            return Settings.Default.ConnectString.Replace("parameters.db", path);
        }

        private static ReportGenerationViewModel Start(string connectString)
        {
            // Each call resolves through a new container, so the view model gets its own log
            // keeper and notifier, much like a fresh program start.
            return (ReportGenerationViewModel)ContainerCreator.CreateContainer(connectString).Resolve<IReportGenerationViewModel>();
        }

        [Fact]
        public void StartAndSettings_ChecksEachValue_AndKeepsThemForTheNextStart()
        {
            var connectString = NewConnectString();
            var source = Path.GetTempFileName();
            var model = Start(connectString);

            // 85 is the number of subjects the new database is expected to hold, and the period
            // starts at the current year from a new session.
            Assert.Equal(85, model.Subjects.Count);
            Assert.Equal(DateTime.Now.Year, model.Period.Year);
            // The indexer returns the validation text for a property name; an empty string means
            // the value is valid.
            Assert.Equal("no subject selected", model["SubjectCode"]);
            Assert.Equal("file not found in the specified path", model["OperationalSource"]);
            Assert.Equal("file not found in the specified path", model["AnnualSource"]);

            // A report started before a subject is chosen fails in the background, and says so
            // (on a database of its own, which the end of that run still writes to).
            var failing = Start(NewConnectString());
            failing.WordReport = false;
            failing.ExcelReport = false;
            failing.CreateReportCommand.Execute(null);
            // SpinUntil returns false after 60000 ms, so the assert fails if the run never gives
            // editing back.
            Assert.True(SpinWait.SpinUntil(() => failing.AvailableForEdit, 60000));
            Assert.Equal("Ошибка", failing.StepName);
            Assert.True(failing.LogAvailable);

            model.SubjectCode = 76;
            // Year 2000 is rejected; IncrementYearCommand moves the date to 2001, which the next
            // start reads back as 1 January 2001.
            model.Period = new DateTime(2000, 5, 5);
            Assert.Equal("date is incorrect", model["Period"]);
            model.IncrementYearCommand.Execute(null);
            model.WordReport = true;
            model.ExcelReport = true;
            model.OperationalSource = source;
            // Only the operational path names a real file; AnnualSource still validates here and
            // reports a missing file again once the operational path is cleared, so one existing
            // source is enough for both.
            model.AnnualSource = source + ".none";
            Assert.Equal("", model["SubjectCode"] + model["Period"] + model["OperationalSource"] + model["AnnualSource"]);
            // The region has no profile yet.
            Assert.False(model.IsAllowedToSave);

            // A second start on the same connection string must read back every value set above,
            // with no explicit save call.
            var again = Start(connectString);
            Assert.Equal(76, again.SubjectCode);
            // The region code is expected to be one above the chosen subject code: 76 gives 77.
            Assert.Equal(77, again.RegionCode);
            Assert.Equal(new DateTime(2001, 1, 1), again.Period);
            Assert.True(again.WordReport && again.ExcelReport);
            Assert.Equal(source, again.OperationalSource);
            Assert.Equal(source + ".none", again.AnnualSource);
            Assert.True(again.AvailableOperativeToClear);

            again.ClearOperationalSource.Execute(null);
            Assert.Equal("file not found in the specified path", again["AnnualSource"]);
            again.WordReport = false;
            again.ExcelReport = false;
            // Clearing the path and unticking both documents are already stored, as each new start
            // shows.
            Assert.Equal("", Start(connectString).OperationalSource);
            Assert.False(Start(connectString).WordReport || Start(connectString).ExcelReport);
        }

        [Fact]
        public void RegionDirectory_SavesTheProfile_WhichAllowsTheReport()
        {
            var connectString = NewConnectString();
            var container = ContainerCreator.CreateContainer(connectString);
            var worker = container.Resolve<IOUIVRIACEntityWorker>();
            // The directory view model is built directly for region 77 over the container's
            // worker, so it uses the same database.
            var directory = new OUIVRIAC(worker, 77);
            // A region with no profile starts with empty fields, so each required one reports
            // cRequired.
            Assert.Equal(cRequired, directory["OUIVName"]);

            directory.OUIVName = "Управление";
            directory.OUIVOUSUCName = "ОУСУЦ";
            directory.OUIVActualAddress = "Москва";
            directory.OUIVHeadPosition = "Начальник";
            directory.OUIVHeadFullname = "Иванов И.И.";
            directory.RIACName = "Центр";
            directory.RIACActualAddress = "Москва, 2";
            directory.RIACHeadPosition = "Директор";
            directory.RIACHeadFullname = "Петров П.П.";
            directory.RIACEmail = "riac@mail.ru";
            directory.SignatoryPosition = "Министр";
            directory.SignatoryFullname = "Сидоров С.С.";
            // The edits are valid and unsaved, so saving is allowed, while the worker still finds
            // no stored profile to validate.
            Assert.False(directory.IsNotAllowedToSave);
            Assert.False(worker.IsValidAsForm30(77));
            directory.SaveCommand.Execute(null);
            // After saving, the fields match the stored profile, so saving is disabled again and
            // the stored profile now passes.
            Assert.True(directory.IsNotAllowedToSave);
            Assert.True(worker.IsValidAsForm30(77));

            // A new view model loads the stored profile, so it starts with nothing to save.
            var again = new OUIVRIAC(worker, 77);
            Assert.True(again.IsNotAllowedToSave);
            Assert.Equal("Управление", again.OUIVName);
            Assert.Equal("Петров П.П.", again.RIACHeadFullname);
            Assert.Equal("riac@mail.ru", again.RIACEmail);
            Assert.Equal("Министр Сидоров С.С.", again.SignatoryPosition + " " + again.SignatoryFullname);
            Assert.Equal("", again["OUIVName"] + again["RIACEmail"]);

            // Resolved from the same container, the report model uses the single step notifier
            // that the handler below subscribes to.
            var model = (ReportGenerationViewModel)container.Resolve<IReportGenerationViewModel>();
            model.SubjectCode = 76;
            model.Period = new DateTime(2019, 1, 1);
            model.ExcelReport = true;
            model.AnnualSource = Path.GetTempFileName();
            // Subject 76 maps to region 77, whose stored profile is now valid, so the report may
            // start.
            Assert.True(model.IsAllowedToSave);

            // Two reports in one run. With no document ticked the processor asks for no file;
            // with no source file found the log stays empty.
            model.ExcelReport = false;
            model.AnnualSource += ".none";
            var passed = new List<int>();
            // Each change records total minus left, the number of finished steps; the lock guards
            // the list because reports run in the background.
            container.Resolve<IStepNotifier>().OnStepChange += (left, total) => { lock (passed) passed.Add(total - left); };
            for (int i = 0; i < 2; i++)
            {
                var first = passed.Count;
                model.CreateReportCommand.Execute(null);
                Assert.True(SpinWait.SpinUntil(() => model.AvailableForEdit, 60000));
                // The first value of this run being 0 shows that no finished steps carry over from
                // the previous run.
                Assert.Equal(0, passed[first]);
                Assert.Equal("Отчет построен", model.StepName);
            }

            again.OUIVName = "";
            Assert.Equal(cRequired, again["OUIVName"]);
            // Values over a field's length limit give the field error text instead of cRequired.
            again.RIACEmail = new string('a', 101);
            Assert.Equal("Ошибка заполнения поля", again["RIACEmail"]);
            directory.SignatoryPosition = new string('a', 201);
            Assert.Equal("Ошибка заполнения поля", directory["SignatoryPosition"]);
            // Edits that differ from the stored profile enable saving even though some of them are
            // invalid.
            Assert.False(again.IsNotAllowedToSave);

            // ClearCommand empties only the fields of the active tab: tab 1 clears the RIAC fields
            // and keeps the OUIV ones, and tab 0 then clears the OUIV ones.
            again.ActiveTabIndex = 1;
            again.ClearCommand.Execute(null);
            Assert.Equal(cRequired, again["RIACName"]);
            Assert.Equal("", again.RIACEmail);
            Assert.Equal("Иванов И.И.", again.OUIVHeadFullname);
            again.ActiveTabIndex = 0;
            again.ClearCommand.Execute(null);
            Assert.Equal("", again.OUIVHeadFullname);

            // A stored profile with an empty required field is no form 3.0.
            again.SaveCommand.Execute(null);
            // The save went through despite empty required fields, and the stored profile now
            // fails the form 3.0 check, which also blocks the report on a new start.
            Assert.False(worker.IsValidAsForm30(77));
            Assert.False(Start(connectString).IsAllowedToSave);
        }

        [Fact]
        public void Help_ThePdfThatBothHelpCommandsOpen_LiesBesideTheProgram()
        {
            // Both commands hand this path to the shell (Mono here runs no viewer for it).
            var help = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RGOHelp.pdf");
            // Every PDF file begins with "%PDF", so the first four characters show that the file
            // is a PDF.
            Assert.Equal("%PDF", File.ReadAllText(help).Substring(0, 4));
        }
    }
}
