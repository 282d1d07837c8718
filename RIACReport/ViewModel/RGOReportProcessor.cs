/*
 * Produces the annual report for one subject of the federation. It asks the user where to save a
 * Word file, an Excel file or both, then extracts the source data on a BackgroundWorker, builds
 * the form DTOs and passes them to the former. Log and step events from the injected log keeper
 * and step notifier are passed on through this class's own events. The constructor subscribes to
 * them and Dispose unsubscribes. ProcessingEnd is raised on each early return of CreateReport and
 * again when the worker completes.
 */
namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;
    using Evderio.ZALLELIO.Perfection.RGO.Desktop.Dtos;
    using Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports.Interface;
    using Evderio.ZALLELIO.Perfection.RGO.Desktop.Services;
    using Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel.Interfaces;
    using Evderio.ZALLELIO.Perfection.RGO.Entities;

    /// <summary>
    /// Класс процессора Годового отчёта
    /// </summary>
    public class RGOReportProcessor : IRGOReportProcessor, IDisposable
    {
        /// <summary>
        /// Ведение лога
        /// </summary>
        private ILogKeeper mLogKeeper;

        /// <summary>
        /// Оповещение о прогрессе применения формирования 3.1
        /// </summary>
        private IStepNotifier mStepNotifier;

        /// <summary>
        /// Экстрактор
        /// </summary>
        private IRGOSourceDataExtractor mExtractor;

        /// <summary>
        /// Формировщик
        /// </summary>
        private IMultipleReportFormer mFormer;

        /// <summary>
        /// Заголовок окна сохранения файла
        /// </summary>
        private const string cChooseFileTitle = "Выберите файл годового отчёта";

        /// <summary>
        /// Конструктор процессора формирования Годовых отчётов
        /// </summary>
        /// <param name="extractor">Экстрактор</param>
        /// <param name="former">Формировщик</param>
        /// <param name="logKeeper">Ведение лога</param>
        /// <param name="stepNotifier">Оповещение о прогрессе применения формирования 3.1</param>
        public RGOReportProcessor(IRGOSourceDataExtractor extractor, IMultipleReportFormer former, ILogKeeper logKeeper, IStepNotifier stepNotifier)
        {
            mLogKeeper = logKeeper;
            mStepNotifier = stepNotifier;
            mExtractor = extractor;
            mFormer = former;

            // The log keeper and step notifier are optional, so subscribing is skipped when either
            // is null, and Dispose uses the same checks when unsubscribing.
            if (mLogKeeper != null)
            {
                mLogKeeper.OnLog += OnLogInvoke;
            }

            if (mStepNotifier != null)
            {
                // OnStartEvent is wired straight to OnStepNotification, so start messages from the
                // notifier reach StepNotification subscribers the same way as this processor's own
                // status strings.
                mStepNotifier.OnStepChange += OnStepChangeInvoke;
                mStepNotifier.OnStartEvent += OnStepNotification;
            }
        }

        /// <summary>
        /// Метод формирующий Годовой отчёт
        /// </summary>
        /// <param name="session">Сессия</param>
        /// <param name="subjectRF">Субъект РФ</param>
        /// <param name="profile">Профиль</param>
        public void CreateReport(Session session, SubjectRF subjectRF, RGORegionProfile profile)
        {
            // Without a former or an extractor nothing can be produced, but ProcessingEnd is still
            // raised so that listeners see the run end.
            if (mFormer == null || mExtractor == null)
            {
                OnProcessingEnd();
                return;
            }

            // Later the worker judges success by whether mLogKeeper.Log is empty, so the keeper is
            // reset before each run.
            if (mLogKeeper != null)
            {
                mLogKeeper.Reset();
            }

            if (mStepNotifier != null)
            {
                mStepNotifier.Reset();
            }

            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;

            // Maps a document-type bit to the output path chosen for it: key 1 holds the Word path
            // and key 2 the Excel path.
            var paths = new System.Collections.Generic.Dictionary<int, string>();

            // DocumentType is a bit set in which bit 1 requests a .docx and bit 2 a .xlsx. For
            // example, DocumentType 3 shows both dialogs and fills paths with keys 1 and 2.
            // Cancelling either dialog ends the run before any work starts, and a Word path
            // already chosen is discarded.
            if ((session.DocumentType & 1) == 1)
            {
                SaveFileDialog dialog = new SaveFileDialog()
                {
                    Title = cChooseFileTitle,
                    Filter = "Microsoft Word (*.docx)|*.docx"
                };

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    paths.Add(1, dialog.FileName);
                }
                else
                {
                    OnProcessingEnd();
                    return;
                }
            }

            if ((session.DocumentType & 2) == 2)
            {
                SaveFileDialog dialog = new SaveFileDialog()
                {
                    Title = cChooseFileTitle,
                    Filter = "Microsoft Excel (*.xlsx)|*.xlsx"
                };

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    paths.Add(2, dialog.FileName);
                }
                else
                {
                    OnProcessingEnd();
                    return;
                }
            }
            // Step counters are set up on the calling thread before the worker starts. The
            // extractor takes part only if it implements IStepNotificator, while the former always
            // receives the chosen paths.
            if (mExtractor is IStepNotificator)
                (mExtractor as IStepNotificator).StepInit();
            mFormer.StepInit(paths);

            // Runs on a worker thread. The lambda captures session, subjectRF, profile and paths,
            // so they must not change until the run completes.
            worker.DoWork += (x, y) =>
            {
                // Data is extracted for the subject's code and the session period from both the
                // operational and the annual source, then wrapped as the organization reports of
                // form 3.1.
                var list =
                    mExtractor.ExtractData(
                        session.OperationalSource,
                        session.AnnualSource,
                        subjectRF.Code,
                        session.Period);

                var form = new Form3_1Dto
                {
                    OrganizationReports = list
                };

                // Form 3.0 comes from the region profile and is stamped with the period and the
                // subject name before forming.
                var form3_0 = profile.Form30FromTheSubject();
                form3_0.Year = session.Period;
                form3_0.SubjectRF = subjectRF.Name;

                // формирование отчетов
                mFormer.FormReport(
                    form3_0,
                    form,
                    paths, true, session.DocumentType);

                // Any log entry written during extraction or forming reports the run as "Ошибка",
                // even if no exception escaped.
                if (string.IsNullOrEmpty(mLogKeeper.Log))
                    OnStepNotification("Отчет построен");
                else
                    OnStepNotification("Ошибка");
            };
            // Whether DoWork returns normally or throws, completion is routed to OnProcessingEnd,
            // which logs any exception.
            worker.RunWorkerCompleted += OnProcessingEnd;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Обработка события смены шагов
        /// </summary>
        /// <param name="stepsLeft">Осталось шагов</param>
        /// <param name="totalSteps">Всего шагов</param>
        private void OnStepChangeInvoke(int stepsLeft, int totalSteps)
        {
            // Passes on the notifier's progress. When nothing is subscribed, the call does
            // nothing.
            if (OnStepChange != null)
            {
                OnStepChange.Invoke(stepsLeft, totalSteps);
            }
        }

        /// <summary>
        /// Событие смены шагов
        /// </summary>
        public event Action<int, int> OnStepChange;

        /// <summary>
        /// Получает лог
        /// </summary>
        /// <returns>Возвращает лог</returns>
        public string GetLog()
        {
            // Returns null when no log keeper was supplied.
            return mLogKeeper?.Log;
        }

        /// <summary>
        /// Событие комментария
        /// </summary>
        public event Action<string> OnLog;

        /// <summary>
        /// Обрабатывает событие комментария
        /// </summary>
        /// <param name="str">Строка</param>
        private void OnLogInvoke(string str)
        {
            if (OnLog != null)
            {
                OnLog.Invoke(str);
            }
        }

        /// <summary>
        /// Событие уведомления шага
        /// </summary>
        public event Action<string> StepNotification;

        /// <summary>
        /// Метод обработки события уведомления шага
        /// </summary>
        /// <param name="notification">Уведомление</param>
        public void OnStepNotification(string notification)
        {
            if (StepNotification != null)
            {
                StepNotification.Invoke(notification);
            }
        }

        /// <summary>
        /// Событие конца обработки
        /// </summary>
        public event Action ProcessingEnd;

        /// <summary>
        /// Метод обработки события конца обработки
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="args">Аргументы события</param>
        private void OnProcessingEnd(object sender, RunWorkerCompletedEventArgs args)
        {
            // Each run creates a fresh worker, and detaching here removes that worker's reference
            // back to this processor.
            var worker = sender as BackgroundWorker;
            if (worker != null) worker.RunWorkerCompleted -= OnProcessingEnd;
            // args.Error holds an exception thrown in DoWork. It is logged and "Ошибка" is sent
            // before ProcessingEnd fires, so listeners receive the error first.
            if (args.Error != null)
            {
                if (mLogKeeper != null)
                {
                    mLogKeeper.Add(args.Error);
                }
                OnStepNotification("Ошибка");
            }
            OnProcessingEnd();
        }

        /// <summary>
        /// Метод обработки события конца обработки
        /// </summary>
        private void OnProcessingEnd()
        {
            // This parameterless overload is shared by the early exits in CreateReport and by the
            // worker's completion handler.
            if (ProcessingEnd != null)
            {
                ProcessingEnd.Invoke();
            }
        }

        /// <summary>
        /// Реализация интерфейса IDisposable
        /// </summary>
        public void Dispose()
        {
            // Detaches the handlers attached in the constructor, so the injected keeper and
            // notifier stop calling into this processor.
            if (mLogKeeper != null)
            {
                mLogKeeper.OnLog -= OnLogInvoke;
            }

            if (mStepNotifier != null)
            {
                mStepNotifier.OnStepChange -= OnStepChangeInvoke;
                mStepNotifier.OnStartEvent -= OnStepNotification;
            }
        }
    }
}
