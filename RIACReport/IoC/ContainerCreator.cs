/*
 * Builds the Unity container for the desktop program. The SQLite context factory is bound to the
 * given connection string, and the data workers, source extractor, report former, processor and
 * view model are registered as plain types, so each Resolve makes new instances with constructor
 * arguments filled from these registrations. Only the log keeper and step notifier are kept as one
 * instance per container.
 */
using Microsoft.Practices.Unity;
using Evderio.ZALLELIO.Perfection.RGO.DataContext.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.DataContext.SQLite;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Model;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Model.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Interface;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.MDBWork.Extractors;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.IoC
{
    /// <summary>
    /// Создание контейнера зависимостей программы.
    /// </summary>
    public static class ContainerCreator
    {
        public static IUnityContainer CreateContainer(string connectString)
        {
            var lContainer = new UnityContainer();
            // InjectionConstructor makes Unity call the factory constructor taking one string and
            // pass connectString, so every worker resolved here reaches this one database.
            lContainer.RegisterType<IContextFactory, SQLiteContextFactory>(new InjectionConstructor(connectString));
            lContainer.RegisterType<ISessionWorker, SessionWorker>();
            lContainer.RegisterType<ISubjectsWorker, SubjectsWorker>();
            lContainer.RegisterType<IOUIVRIACEntityWorker, OUIVRIACEntityWorker>();
            // Один лог и один нотификатор шагов на контейнер: процессор слушает те же, в которые пишут экстракторы и формировщики
            lContainer.RegisterType<ILogKeeper, RGOLogKeeper>(new ContainerControlledLifetimeManager());
            lContainer.RegisterType<IStepNotifier, RGOStepNotifier>(new ContainerControlledLifetimeManager());
            lContainer.RegisterType<IRGOSourceDataExtractor, RGOMDBDataExtractor>();
            lContainer.RegisterType<IMultipleReportFormer, ReportFormer>();
            lContainer.RegisterType<IRGOReportProcessor, RGOReportProcessor>();
            lContainer.RegisterType<IReportGenerationViewModel, ReportGenerationViewModel>();
            // Each call returns a new container: two containers made from one string share the
            // database file but not the log keeper or notifier.
            return lContainer;
        }
    }
}
