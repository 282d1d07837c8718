/*
 * Binds the report-settings window to a persisted Session. The region, year, source database paths
 * and Word/Excel flags are read from mCurrentSession and written straight back into it. The
 * session worker loads that object once in the constructor and saves it again after every property
 * notification. Each notification also re-runs Check, which recomputes IsAllowedToSave from those
 * settings, unless the property is one of the progress or save-flag names. Commands open file
 * dialogs, help and the template, and start the report processor. The processor's events then
 * drive the log flag, the step counters and the step name, and its end event re-enables editing.
 */
namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Entities;
    using Model.Interfaces;
    using Interfaces;

    /// <summary>
    /// Представляет модель представления настройки данных для формирования отчета.
    /// </summary>
    public class ReportGenerationViewModel : IReportGenerationViewModel, INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Property names whose notifications skip Check. The progress values change often during
        /// generation and have no effect on readiness. IsAllowedToSave is set by Check itself, so
        /// excluding it keeps Check from being re-entered through its own notification.
        /// </summary>
        private readonly HashSet<string> mCheckExcludedParams = new HashSet<string>
            {
                "IsAllowedToSave", "StepName", "StepsPassed", "StepsTotal", "LogAvailable", "IsProgressBarActive"
            };

        // Текущая сессия (состояние настроек формирования отчета)
        private Session mCurrentSession;

        // Работник, реализующий доступ к файлу сессии
        private ISessionWorker mSessionWorker;

        // Работник для доступа к сущностям региона из БД МАБД АСУОР (Сценка)
        private IOUIVRIACEntityWorker mOUIVRIACEntityWorker;

        // Работник для доступа к сущностям из словаря регионов из АРМ ВРАИК
        private ISubjectsWorker mSubjectsWorker;

        // Процессор для формирования отчета
        private IRGOReportProcessor mReportProcessor;

        // Имя шаблона форвирования отчета на случай его отсутствия
        private const string cTemplateName = "Шаблон ГО РИАЦ.xlsx";

        // Имя файла справки
        private const string cHelpFileName = "RGOHelp.pdf";

        // Признак включения в отчет документа MS Word
        private const int cDocTypeWordReport = 1;

        // Признак включения в отчет документа MS Excel
        private const int cDocTypeExcelReport = 2;

        // Сообщения об ошибках проверки данных
        private const string INVALID_SUBJECT_CODE = "no subject selected";
        private const string INVALID_PERIOD = "date is incorrect";
        /// <summary>
        /// The operational and annual messages share one text, and the indexer shows it on both
        /// path fields when neither file exists.
        /// </summary>
        private const string INVALID_OPERATIONAL_FILE = "file not found in the specified path";
        private const string INVALID_ANNUAL_FILE = "file not found in the specified path";

        // Команда вызова справки
        private RelayCommand mCallHelpCommand;

        /// <summary>
        /// Команда инкрементирования значения года.
        /// </summary>
        private RelayCommand mIncrementYearCommand;

        /// <summary>
        /// Команда декрементирования значения года.
        /// </summary>
        private RelayCommand mDecrementYearCommand;

        /// <summary>
        /// Команда вызова диалогового окна для выбора файла источника данных оперативной отчетности.
        /// </summary>
        private RelayCommand mSelectOperationalSource;

        /// <summary>
        /// Команда вызова диалогового окна для выбора файла источника данных годовой отчетности.
        /// </summary>
        private RelayCommand mSelectAnnualSource;

        /// <summary>
        /// Команда загрузки шаблона для формирования отчета.
        /// </summary>
        private RelayCommand mDownloadTemplateCommand;

        /// <summary>
        /// Команда создания отчета.
        /// </summary>
        private RelayCommand mCreateReportCommand;

        /// <summary>
        /// Команда сохранения сессии (состояния текущих настроек данных для формирования отчета).
        /// </summary>
        private RelayCommand mSaveCommand;

        /// <summary>
        /// Команда сохранения файла лога.
        /// </summary>
        private RelayCommand mSaveLog;

        /// <summary>
        /// Команда очистки путя фаила источника данных для формирования оперативной отчетности.
        /// </summary>
        private RelayCommand mClearOperationalSource;

        /// <summary>
        /// Команда очистки путя фаила источника данных для формирования отчетности по форме №2.
        /// </summary>
        private RelayCommand mClearAnnualSource;

        /// <summary>
        /// Коллекция субьектов.
        /// </summary>
        private ObservableCollection<SubjectRF> mSubjects;

        /// <summary>
        /// Флаг, указывающий есть ли в наличии лог
        /// </summary>
        private bool mLogAvailable = false;

        /// <summary>
        /// Number of finished steps, derived in OnStepChange as total minus steps left and never
        /// below zero.
        /// </summary>
        private int mStepsPassed = 0;

        /// <summary>
        /// Step count reported by the processor; any nonzero value makes IsProgressBarActive true.
        /// </summary>
        private int mStepsTotal = 0;

        /// <summary>
        /// Text of the step in progress, taken from the processor's step notification.
        /// </summary>
        private string mStepName = "";

        /// <summary>
        /// False while a report is being generated, from CreateReportCommand until the processor's
        /// end event; Check refuses readiness while it is false.
        /// </summary>
        private bool mAvailableForEdit = true;

        /// <summary>
        /// Readiness flag that only Check writes.
        /// </summary>
        private bool mIsAllowedToSave = false;

        /// <summary>
        /// The workers are assigned first because the Subjects assignment at the end raises a
        /// notification, and that notification runs Check and saves the session through them.
        /// Subscribing to the processor's events is what feeds log, progress and end-of-processing
        /// state back into this view model.
        /// </summary>
        public ReportGenerationViewModel(
                    ISessionWorker sessionWorker,
                    IOUIVRIACEntityWorker ouivriacWorker,
                    ISubjectsWorker subjectsWorker,
                    IRGOReportProcessor reportProcessor)
        {
            mOUIVRIACEntityWorker = ouivriacWorker;
            mSessionWorker = sessionWorker;
            mSubjectsWorker = subjectsWorker;
            mReportProcessor = reportProcessor;

            if (mSessionWorker != null)
            {
                mCurrentSession = mSessionWorker.GetSession();
            }

            if (mReportProcessor != null)
            {
                mReportProcessor.OnLog                += Onlog;
                mReportProcessor.OnStepChange         += OnStepChange;
                mReportProcessor.StepNotification     += OnStepNotification;
                mReportProcessor.ProcessingEnd        += OnProcessingEnd;
            }

            // Filling the list through the property runs the first readiness check, so
            // IsAllowedToSave reflects the loaded session from the start.
            Subjects = new ObservableCollection<SubjectRF>(mSubjectsWorker.GetAllSubjects());
        }

        /// <summary>
        /// Обработка уведомления о текущем шаге при формировании отчета.
        /// </summary>
        /// <param name="notification">Описание выполняемого шага процесса формирования отчета.</param>
        private void OnStepNotification(string notification)
        {
            StepName = notification;
        }

        /// <summary>
        /// Обработка изменения шага при формировании отчета.
        /// </summary>
        /// <param name="stepsLeft">Количество оставшихсся шагов.</param>
        /// <param name="totalSteps">Общее количество шагов формирования отчета.</param>
        private void OnStepChange(int stepsLeft, int totalSteps)
        {
            // A negative total is shown as 0. Example: totalSteps 5 and stepsLeft 2 give 3 passed;
            // if stepsLeft exceeds the total, the passed count is clamped to 0 as well.
            StepsTotal  = totalSteps >= 0 ? totalSteps : 0;
            int passed  = StepsTotal - stepsLeft;
            StepsPassed = passed >= 0 ? passed : 0;
        }

        /// <summary>
        /// Наличие лога.
        /// </summary>
        /// <param name="log">Наличие лога.</param>
        private void Onlog(string log)
        {
            // Any nonempty log text marks the log as available for saving, while empty or null
            // text clears the flag.
            LogAvailable = !string.IsNullOrEmpty(log);
        }

        /// <summary>
        /// Обработка уведомления об окончании формирования отчета.
        /// </summary>
        private void OnProcessingEnd()
        {
            // AvailableForEdit is not in the excluded list, so re-enabling editing also re-runs
            // Check and can make the settings ready again.
            AvailableForEdit = true;
        }

        #region Реализация свойств модели представления.

        /// <summary>
        /// Флаг, указывающий есть ли в наличии лог
        /// </summary>
        public bool LogAvailable
        {
            get
            {
                return mLogAvailable;
            }
            set
            {
                if (mLogAvailable != value)
                {
                    mLogAvailable = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsProgressBarActive
        {
            get
            {
                // Computed from StepsTotal alone, so the StepsTotal setter raises this name
                // explicitly; the bar counts as active whenever any steps have been announced.
                return StepsTotal != 0;
            }
        }

        
        public int StepsPassed
        {
            get
            {
                return mStepsPassed;
            }
            set
            {
                // Notifies only on a real change, which limits notifications during frequent
                // progress updates, along with the session save each notification triggers.
                if (mStepsPassed != value)
                {
                    mStepsPassed = value;
                    OnPropertyChanged();
                }
            }
        }

        
        public int StepsTotal
        {
            get
            {
                return mStepsTotal;
            }
            set
            {
                if (mStepsTotal != value)
                {
                    mStepsTotal = value;
                    OnPropertyChanged();
                    OnPropertyChanged("IsProgressBarActive");
                }
            }
        }

        
        public string StepName
        {
            get
            {
                return mStepName;
            }
            set
            {
                if (mStepName != value)
                {
                    mStepName = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Команда вызова справки.
        /// </summary>
        public RelayCommand CallHelpCommand
        {
            get
            {
                // Created lazily on first read and cached, so every later read returns the same
                // command instance.
                return mCallHelpCommand ?? (mCallHelpCommand = new RelayCommand(
                    obj =>
                    {
                        // The help PDF is expected next to the executable. Process.Start opens it
                        // with the program associated with its extension, and any failure, such as
                        // a missing file, is only written to the trace.
                        string fileName = Path.Combine(
                            AppDomain.CurrentDomain.BaseDirectory,
                            cHelpFileName);
                        try
                        {
                            Process.Start(fileName);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(ex);
                        }
                    }));
            }
        }
        
        /// <summary>
        /// Команда инкрементирования значения года.
        /// </summary>
        public RelayCommand IncrementYearCommand
        {
            get
            {
                return mIncrementYearCommand ?? (mIncrementYearCommand = new RelayCommand(
                    obj =>
                    {
                        // Period holds only a year as January 1, so this moves the report one year
                        // on, e.g. from 2001 to 2002. The setter then stores the year, revalidates
                        // and saves.
                        Period = Period.AddYears(1);
                    }));
            }
        }

        /// <summary>
        /// Команда декрементирования значения года.
        /// </summary>
        public RelayCommand DecrementYearCommand
        {
            get
            {
                return mDecrementYearCommand ?? (mDecrementYearCommand = new RelayCommand(
                    obj =>
                    {
                        // Going below 2001 is not prevented here, but it then fails the period
                        // check: saving becomes disallowed and the Period field shows
                        // INVALID_PERIOD.
                        Period = Period.AddYears(-1);
                    }));
            }
        }

        /// <summary>
        /// Команда вызова диалогового окна для выбора файла источника данных оперативной отчетности.
        /// </summary>
        public RelayCommand SelectOperationalSource
        {
            get
            {
                return mSelectOperationalSource ?? (mSelectOperationalSource = new RelayCommand(
                    obj =>
                    {
                        OpenFileDialog opFileDialog = new OpenFileDialog();
                        opFileDialog.Title  = "Выберите файл оперативной отчётности";
                        // Only .mdb Access files are offered; cancelling the dialog leaves the
                        // current path unchanged.
                        opFileDialog.Filter = "Microsoft Access Database (*.mdb)|*.mdb";
                        if (opFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            // Assigning through the property rather than the session field
                            // refreshes validation of both source fields and the clear-button
                            // state.
                            OperationalSource = opFileDialog.FileName;
                        }
                    }));
            }
        }

        /// <summary>
        /// Команда вызова диалогового окна для выбора файла источника данных годовой отчетности.
        /// </summary>
        public RelayCommand SelectAnnualSource
        {
            get
            {
                return mSelectAnnualSource ?? (mSelectAnnualSource = new RelayCommand(
                    obj =>
                    {
                        OpenFileDialog opFileDialog = new OpenFileDialog();
                        opFileDialog.Title  = "Выберите файл годовой отчётности";
                        opFileDialog.Filter = "Microsoft Access Database (*.mdb)|*.mdb";
                        if (opFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            AnnualSource = opFileDialog.FileName;
                        }
                    }));
            }
        }

        /// <summary>
        /// Загрузка шаблона для формирования отчета.
        /// </summary>
        public RelayCommand DownloadTemplateCommand
        {
            get
            {
                return mDownloadTemplateCommand ?? (mDownloadTemplateCommand = new RelayCommand(
                    obj =>
                    {
                        string fileName = Path.Combine(
                            AppDomain.CurrentDomain.BaseDirectory,
                            cTemplateName);
                        // The template path is quoted so that spaces in the install folder do not
                        // split the argument passed to the program named excel; if that program
                        // cannot be started, the exception only goes to the trace.
                        string args = "/n \"" + fileName + "\"";

                        try
                        {
                            Process.Start("excel", args);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(ex);
                        }
                    }));
            }
        }

        public RelayCommand CreateReportCommand
        {
            get
            {
                return mCreateReportCommand ?? (mCreateReportCommand = new RelayCommand(
                    obj =>
                    {
                        // Without a report processor nothing happens, and editing stays enabled.
                        if (mReportProcessor != null)
                        {
                            // Editing is disabled before the processor starts, so the settings
                            // cannot change during the run; OnProcessingEnd turns it back on.
                            // Setting the flag also runs Check, which clears IsAllowedToSave while
                            // generation runs.
                            AvailableForEdit = false;

                            // The region profile and the matching SubjectRF are both looked up by
                            // the session's subject code; FirstOrDefault passes null when that
                            // code is not in Subjects.
                            RGORegionProfile regProfile = mOUIVRIACEntityWorker.GetProfile(mCurrentSession.SubjectCode);

                            mReportProcessor.CreateReport(
                                mCurrentSession,
                                Subjects.FirstOrDefault(x => x.Code == mCurrentSession.SubjectCode),
                                regProfile);
                        }
                    }));
            }
        }

        /// <summary>
        /// Команда вызова сохранения сессии (состояния текущих настроек данных для формирования отчета).
        /// </summary>
        public RelayCommand SaveCommand
        {
            get
            {
                return mSaveCommand ?? (mSaveCommand = new RelayCommand(
                    obj =>
                    {
                        // Explicit save of the same session object that every property change
                        // already saves.
                        if (mSessionWorker != null)
                        {
                            mSessionWorker.SaveSession(mCurrentSession);
                        }
                    }));
            }
        }

        /// <summary>
        /// Команда сохранения файла лога.
        /// </summary>
        public RelayCommand SaveLog
        {
            get
            {
                return mSaveLog ?? (mSaveLog = new RelayCommand(
                    obj =>
                    {
                        SaveFileDialog saveDialog = new SaveFileDialog();
                        saveDialog.Title  = "Выберите файл для сохранения лога";
                        saveDialog.Filter = "Text file (*.txt)|*.txt";

                        // Failures from the dialog or from writing the file are caught and shown
                        // in a message. The text written is whatever the processor's GetLog
                        // returns at that moment.
                        try
                        {
                            if (saveDialog.ShowDialog() == DialogResult.OK)
                            {
                                File.WriteAllText(saveDialog.FileName, mReportProcessor.GetLog());
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "Лог не сохранен", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }));
            }
        }

        /// <summary>
        /// Команда очистки путя фаила источника данных для формирования оперативной отчетности.
        /// </summary>
        public RelayCommand ClearOperationalSource
        {
            get
            {
                return mClearOperationalSource ?? (mClearOperationalSource = new RelayCommand(
                    obj =>
                    {
                        // An empty path fails File.Exists, so after clearing one source the
                        // settings stay valid only if the other source file exists.
                        OperationalSource = "";
                    }));
            }
        }

        /// <summary>
        /// Команда очистки путя фаила источника данных для формирования отчетности по форме №2.
        /// </summary>
        public RelayCommand ClearAnnualSource
        {
            get
            {
                return mClearAnnualSource ?? (mClearAnnualSource = new RelayCommand(
                    obj =>
                    {
                        AnnualSource = "";
                    }));
            }
        }

        /// <summary>
        /// Доступно очистку источника оперативных данных.
        /// </summary>
        public bool AvailableOperativeToClear
        {
            get
            {
                // Both clear buttons are enabled only when there is a path to clear and no report
                // is running.
                return !string.IsNullOrEmpty(OperationalSource) && AvailableForEdit;
            }
        }

        /// <summary>
        /// Доступно очистку источника годовых данных.
        /// </summary>
        public bool AvailableAnnualToClear
        {
            get
            {
                return !string.IsNullOrEmpty(AnnualSource) && AvailableForEdit;
            }
        }

        /// <summary>
        /// Флаг, указывающий возможность ввода данных.
        /// </summary>
        public bool AvailableForEdit
        {
            get
            {
                return mAvailableForEdit;
            }
            set
            {
                // Unlike the progress setters, this one notifies even when the value is unchanged,
                // so each assignment re-runs Check and saves the session.
                mAvailableForEdit = value;
                OnPropertyChanged();
                OnPropertyChanged("AvailableOperativeToClear");
                OnPropertyChanged("AvailableAnnualToClear");
            }
        }

        /// <summary>
        /// Коллекция регионов РФ.
        /// </summary>
        public ObservableCollection<SubjectRF> Subjects
        {
            get
            {
                return mSubjects;
            }
            set
            {
                // Replacing the collection notifies, which revalidates the stored subject code
                // against the new list.
                mSubjects = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Код региона.
        /// </summary>
        public int SubjectCode
        {
            get
            {
                // Exposes the selection as a list index, not a region code: the session's code is
                // mapped to the position of the matching subject, giving -1 when none matches
                // because IndexOf gets null. Example: if Subjects holds codes 10, 20 and 30 and
                // the session has 20, the value is 1.
                return Subjects.IndexOf(Subjects.Where(x => x.Code == mCurrentSession.SubjectCode).FirstOrDefault());
            }

            set
            {
                // The incoming value is an index into Subjects and must be within its range. The
                // code stored is that subject's Code, so setting 2 in the example above stores 30.
                mCurrentSession.SubjectCode = Subjects[value].Code;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Период, за который готовится отчет.
        /// </summary>
        public DateTime Period
        {
            get
            {
                // The session keeps only a year number, shown as January 1 of that year; the
                // DateTime constructor needs the year to be between 1 and 9999.
                return new DateTime(mCurrentSession.Period, 1, 1);
            }

            set
            {
                // Only the year of the chosen date is kept; month and day are dropped.
                mCurrentSession.Period = value.Year;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Включать в отчет содежимое для печати (отчет в формате MS Word).
        /// </summary>
        public bool WordReport
        {
            get
            {
                // DocumentType is a bit set in which value 1 is Word and 2 is Excel. So 3 means
                // both, and 0 means neither, which Check rejects.
                return (mCurrentSession.DocumentType & cDocTypeWordReport) == cDocTypeWordReport;
            }

            set
            {
                // XOR toggles the Word bit only when the requested state differs, so setting the
                // current value leaves DocumentType alone. Example: DocumentType 3 with WordReport
                // set to false becomes 3 ^ 1 = 2, Excel only.
                if (value != (((mCurrentSession.DocumentType & cDocTypeWordReport) == cDocTypeWordReport)))
                {
                    mCurrentSession.DocumentType ^= cDocTypeWordReport;
                }

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Включать в отчет содежимое в формате MS Excel (выходная форма №2).
        /// </summary>
        public bool ExcelReport
        {
            get
            {
                return (mCurrentSession.DocumentType & cDocTypeExcelReport) == cDocTypeExcelReport;
            }

            set
            {
                // Same toggle for the Excel bit, e.g. DocumentType 1 with ExcelReport set to true
                // becomes 1 ^ 2 = 3.
                if (value != (((mCurrentSession.DocumentType & cDocTypeExcelReport) == cDocTypeExcelReport)))
                {
                    mCurrentSession.DocumentType ^= cDocTypeExcelReport;
                }

                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Путь к файлу оперативной отчетности.
        /// </summary>
        public string OperationalSource
        {
            get
            {
                return mCurrentSession.OperationalSource;
            }

            set
            {
                mCurrentSession.OperationalSource = value;
                OnPropertyChanged();
                // The annual field is notified too because each source's error depends on both
                // paths. One existing file is enough, so choosing a valid operational file must
                // also clear the annual field's error.
                OnPropertyChanged("AnnualSource");
                OnPropertyChanged("AvailableOperativeToClear");
            }
        }

        /// <summary>
        /// Путь к файлу годовой отчетности.
        /// </summary>
        public string AnnualSource
        {
            get
            {
                return mCurrentSession.AnnualSource;
            }

            set
            {
                mCurrentSession.AnnualSource = value;
                OnPropertyChanged();
                // Mirror of the OperationalSource setter, refreshing the operational field's
                // error, which also depends on this path.
                OnPropertyChanged("OperationalSource");
                OnPropertyChanged("AvailableAnnualToClear");
            }
        }
        
        /// <summary>
        /// Флаг, указывающий в состоянии ли модель представления к созвнаию отчета.
        /// </summary>
        public bool IsAllowedToSave
        {
            get
            {
                return mIsAllowedToSave;
            }
            set
            {
                // Always notifies; Check compares before writing to avoid repeats, and since this
                // name is excluded, the notification does not run Check again.
                mIsAllowedToSave = value;
                OnPropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// Метод проверки того, что модель представления находится в состоянии позволяющем начать формировать отчет.
        /// </summary>
        private void Check()
        {
            // Ready only when all of these hold: no report is running, the subject code exists in
            // Subjects, the year is 2001 to 9999, at least one source file exists, at least one
            // document bit is set, and IsValidAsForm30 accepts the region. The || chain
            // short-circuits, so that worker call is made only after every cheaper check has
            // passed.
            if (!AvailableForEdit || Subjects.Where(x => x.Code == mCurrentSession.SubjectCode).FirstOrDefault() == null ||
                                     mCurrentSession.Period < 2001 || mCurrentSession.Period > 9999 ||
                                (!File.Exists(mCurrentSession.OperationalSource) && !File.Exists(mCurrentSession.AnnualSource)) || 
                                mCurrentSession.DocumentType == 0 ||
                                !mOUIVRIACEntityWorker.IsValidAsForm30(mCurrentSession.SubjectCode))
            {
                // В не позволяющем сформировать состоянии установить в состояние, что отчет сформировать нельзя
                if (IsAllowedToSave)
                    IsAllowedToSave = false;
            }
            else
            {
                // В позволяющем сформировать состоянии установить в состояние, что отчет сформировать можно
                if (!IsAllowedToSave)
                    IsAllowedToSave = true;
            }
        }

        #region Реализация интерфейса IDataErrorInfo

        /// <summary>
        /// Сообщение об ошибке.
        /// </summary>
        public string Error { get { return string.Empty; } }

        /// <summary>
        /// The raw region code from the session, unlike SubjectCode, which is a list index; 0 when
        /// there is no session.
        /// </summary>
        public int RegionCode
        {
            get
            {
                return mCurrentSession != null ? mCurrentSession.SubjectCode : 0;
            }
        }
        /// <summary>
        /// Представляет индексатор, который возвращает сообщение об ошибке для указанного свойства.
        /// </summary>
        /// <param name="columnName">Имя свойства, для которого запрашивается сообщение об ошибке.</param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // An empty string means valid. Property names not handled below, including the
                // document-type flags, never get an error here.
                string error = string.Empty;

                switch (columnName)
                {
                    // This key validates the stored region code, not the index that the
                    // SubjectCode property returns.
                    case "SubjectCode":
                        // В случае отсутствия в справочнике выбранного код субьекта выдавать ошибку
                        if (Subjects.Where(x => x.Code == mCurrentSession.SubjectCode).FirstOrDefault() == null)
                            error = INVALID_SUBJECT_CODE;

                        break;
                    case "Period":
                        // В случае некорректного выбранного периода выдавать ошибку
                        if (mCurrentSession.Period < 2001 || mCurrentSession.Period > 9999)
                            error = INVALID_PERIOD;

                        break;
                    // Both source fields share one rule, so either shows an error only when
                    // neither file exists on disk.
                    case "OperationalSource":
                        // В случае отсутствия файла по заданному пути выдавать ошибку
                        if (!File.Exists(mCurrentSession.OperationalSource) && !File.Exists(mCurrentSession.AnnualSource))
                            error = INVALID_OPERATIONAL_FILE;

                        break;
                    case "AnnualSource":
                        // В случае отсутствия файла по заданному пути выдавать ошибку
                        if (!File.Exists(mCurrentSession.AnnualSource) && !File.Exists(mCurrentSession.OperationalSource))
                            error = INVALID_ANNUAL_FILE;

                        break;
                }

                return error;
            }
        }

        #endregion
       
        
        #region Реализация интерфейса INotifyPropertyChanged

        /// <summary>
        /// Событие изменения свойства.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Вызывает событие PropertyChanged, используя имя вызывающего свойства 
        /// (возможность избежать хардкодинга).
        /// </summary>
        /// <param name="prop">Имя свойства.</param>
        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            // Every property except the excluded names re-runs Check first, so readiness is
            // recomputed before bindings read the new value. Check may raise IsAllowedToSave,
            // which re-enters this method once without checking again.
            if (!mCheckExcludedParams.Contains(prop))
                Check();
            
            // Listeners are notified after Check, and then the whole session is saved, so every
            // change, progress updates included, is written out at once.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));

            // Если указан сервис сохранения сессии, сохранить сессию
            if (mSessionWorker != null)
                mSessionWorker.SaveSession(mCurrentSession);
        }

        #endregion
    }
}
