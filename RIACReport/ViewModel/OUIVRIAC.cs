/*
 * Binds a form to one region profile that is held twice: a snapshot taken when the profile is
 * loaded or saved, and a working copy that every form property reads and writes. Each property
 * setter updates the working copy and calls OnPropertyChanged, which compares the copy with the
 * snapshot to recompute IsNotAllowedToSave before it notifies the view. The indexer checks fields
 * by name so the view can show errors. The clear command blanks one tab's group of fields through
 * those same setters. The save command passes the working values to the worker, copies them into
 * the snapshot and recomputes the flag, and the help command opens a PDF stored beside the
 * executable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Model.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Services;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel.Interfaces;
using Evderio.ZALLELIO.Perfection.RGO.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel
{
	public class OUIVRIAC : IOUIVRIAC, INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// The indexer returns this message when a field fails its length check.
        /// </summary>
        private const string cMessageFieldError = "Ошибка заполнения поля";
        /// <summary>
        /// The indexer returns this message when a required field is null or empty, and it checks
        /// this before the length check.
        /// </summary>
        private const string cMessageRequiredFieldError = "Поле обязательное для заполнения";
		/// <summary>
		/// Working copy: every form property reads and writes here, and it is what gets saved.
		/// </summary>
		private RGORegionProfile mCurrentOUIVRIACState;
		/// <summary>
		/// Snapshot of the loaded or last saved values; it is compared with the working copy to
		/// decide whether anything has changed.
		/// </summary>
		private RGORegionProfile mBaseOUIVRIACState;
        private const string cHelpFileName = "RGOHelp.pdf";
        /// <summary>
        /// Stays null when the first constructor is used, and then the save command does nothing.
        /// </summary>
        private IOUIVRIACEntityWorker mProfileWorker;
        private RelayCommand mCallHelpCommand;
        private RelayCommand mClearCommand;
        private RelayCommand mSaveCommand;
        /// <summary>
        /// Starts true, so the flag reports no change until some property has gone through
        /// OnPropertyChanged.
        /// </summary>
        private bool mIsNotAllowedToSave = true;
		/// <summary>
		/// Names whose change notification must not recompute the flag. IsNotAllowedToSave's own
		/// setter calls OnPropertyChanged, so without this exclusion setting the flag would
		/// recompute and set it again, recursing without end.
		/// </summary>
		private readonly HashSet<string> mCheckExcludedParams = new HashSet<string> { nameof(IsNotAllowedToSave) };
		/// <summary>
		/// Tab 0 selects the first group of fields and tab 1 the RIAC group for the clear command.
		/// </summary>
		private int mActiveTabIndex = 0;
		/// <summary>
		/// With no worker the save command does nothing, so an instance built this way only edits
		/// and validates. The snapshot stays the caller's own object, while edits go to the DClone
		/// copy.
		/// </summary>
		public OUIVRIAC(RGORegionProfile OUIVRIACState)
		{
			mBaseOUIVRIACState = OUIVRIACState;
			mCurrentOUIVRIACState = OUIVRIACState.DClone();
		}

		/// <summary>
		/// Loads the profile for the region from the worker and makes the working copy from it. If
		/// the worker is null, neither state field is assigned, so a worker is needed before the
		/// form reads any property.
		/// </summary>
		public OUIVRIAC(IOUIVRIACEntityWorker profileWorker, int region)
		{
			mProfileWorker = profileWorker;
			if (mProfileWorker != null)
			{
				mBaseOUIVRIACState = mProfileWorker.GetProfile(region);
				mCurrentOUIVRIACState = mBaseOUIVRIACState.DClone();
			}
		}

		#region --> Commands

        /// <summary>
        /// Created lazily on first access, and the same instance is returned afterwards, so
        /// bindings always share one command object.
        /// </summary>
        public RelayCommand CallHelpCommand => mCallHelpCommand ??
                                               (mCallHelpCommand = new RelayCommand(
                                                   obj =>
                                                   {
                                                       // Built from the application's base directory rather
                                                       // than the current working directory, so the PDF is
                                                       // found wherever the process was started from.
                                                       string lPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cHelpFileName);

                                                       // Passing a document path makes the shell open it
                                                       // with its associated viewer; no exception is
                                                       // handled here, so a failure goes back to whoever
                                                       // invoked the command.
                                                       Process.Start(lPath);
                                                   }));

        public RelayCommand ClearCommand => mClearCommand ??
                                            (mClearCommand = new RelayCommand(
                                                obj =>
                                                {
                                                    // Only indexes 0 and 1 clear anything; any other tab
                                                    // index leaves all fields as they are.
                                                    switch (ActiveTabIndex)
                                                    {
                                                        case 0: ClearOUIV();
                                                            break;
                                                        case 1: ClearRIAC();
                                                            break;
                                                    }
                                                }));

		public RelayCommand SaveCommand => mSaveCommand ??
									(mSaveCommand = new RelayCommand(
										obj =>
										{
											// Saving needs a worker; without one the command does
											// nothing, and the working copy and the flag stay
											// unchanged.
											if (mProfileWorker != null)
											{
												// The snapshot is overwritten only after the save
												// succeeds, so the comparison on the next line is
												// made against the values that were just saved.
												mProfileWorker.SaveProfile(mCurrentOUIVRIACState);
												mCurrentOUIVRIACState.CloneTo(mBaseOUIVRIACState);
												// Recomputed directly, because writing into the
												// snapshot raises no property notification that
												// would otherwise update the flag.
												IsNotAllowedToSave = mCurrentOUIVRIACState.EqualWith(mBaseOUIVRIACState);
											}
										}));

		#endregion
		#region --> Additional properties

		/// <summary>
		/// No case in the indexer handles this property, so it is never reported as invalid; its
		/// setter still recomputes the flag.
		/// </summary>
		public int RegionCode
		{
			get { return mCurrentOUIVRIACState.RegionCode; }
			set
			{
				mCurrentOUIVRIACState.RegionCode = value;
				OnPropertyChanged(nameof(RegionCode));
			}
		}

		/// <summary>
		/// Set both by OnPropertyChanged and by the save command; its own notification is excluded
		/// from recomputation through mCheckExcludedParams.
		/// </summary>
		public bool IsNotAllowedToSave
		{
			get { return mIsNotAllowedToSave; }
			set
			{
				mIsNotAllowedToSave = value;
				OnPropertyChanged(nameof(IsNotAllowedToSave));
			}
		}

        /// <summary>
        /// Decides which group the clear command blanks; it is not in the excluded set, so changing
        /// tabs also recomputes the flag.
        /// </summary>
        public int ActiveTabIndex
        {
            get { return mActiveTabIndex; }
            set
            {
                mActiveTabIndex = value;
                OnPropertyChanged(nameof(ActiveTabIndex));
            }
        }
		#endregion

		#region --> РЕГИОН --> ОИВ

		/// <summary>
		/// Наименование организации
		/// </summary>
		public string OUIVName
		{
			get { return mCurrentOUIVRIACState.OUIVName; }
			set
			{
				// All setters write only to the working copy, and the snapshot changes only on
				// save; this split is what lets OnPropertyChanged detect edits.
				mCurrentOUIVRIACState.OUIVName = value;
				OnPropertyChanged(nameof(OUIVName));
			}
		}

		/// <summary>
		/// Наименование обособленного структурного подразделения учреждения (ОСОП)
		/// </summary>
		public string OUIVOUSUCName
		{
			get { return mCurrentOUIVRIACState.OUIVOUSUCName; }
			set
			{
				mCurrentOUIVRIACState.OUIVOUSUCName = value;
				OnPropertyChanged(nameof(OUIVOUSUCName));
			}
		}

		/// <summary>
		/// Адрес местонахождения
		/// </summary>
		public string OUIVActualAddress
		{
			get { return mCurrentOUIVRIACState.OUIVActualAddress; }
			set
			{
				mCurrentOUIVRIACState.OUIVActualAddress = value;
				OnPropertyChanged(nameof(OUIVActualAddress));
			}
		}

		/// <summary>
		/// Должность руководителя
		/// </summary>
		public string OUIVHeadPosition
		{
			get { return mCurrentOUIVRIACState.OUIVHeadPosition; }
			set
			{
				mCurrentOUIVRIACState.OUIVHeadPosition = value;
				OnPropertyChanged(nameof(OUIVHeadPosition));
			}
		}

		/// <summary>
		/// ФИО руководителя
		/// </summary>
		public string OUIVHeadFullname
		{
			get { return mCurrentOUIVRIACState.OUIVHeadFullname; }
			set
			{
				mCurrentOUIVRIACState.OUIVHeadFullname = value;
				OnPropertyChanged(nameof(OUIVHeadFullname));
			}
		}

		/// <summary>
		/// Должность ответственного лица
		/// </summary>
		public string OUIVExecutorPosition
		{
			get { return mCurrentOUIVRIACState.OUIVExecutorPosition; }
			set
			{
				mCurrentOUIVRIACState.OUIVExecutorPosition = value;
				OnPropertyChanged(nameof(OUIVExecutorPosition));
			}
		}

		/// <summary>
		/// ФИО ответственного лица
		/// </summary>
		public string OUIVExecutorFullname
		{
			get { return mCurrentOUIVRIACState.OUIVExecutorFullname; }
			set
			{
				mCurrentOUIVRIACState.OUIVExecutorFullname = value;
				OnPropertyChanged(nameof(OUIVExecutorFullname));
			}
		}

		/// <summary>
		/// Контактный номер телефона
		/// </summary>
		public string OUIVPhoneNumber
		{
			get { return mCurrentOUIVRIACState.OUIVPhoneNumber; }
			set
			{
				mCurrentOUIVRIACState.OUIVPhoneNumber = value;
				OnPropertyChanged(nameof(OUIVPhoneNumber));
			}
		}

		/// <summary>
		/// Контактный номер факса
		/// </summary>
		public string OUIVFaxNumber
		{
			get { return mCurrentOUIVRIACState.OUIVFaxNumber; }
			set
			{
				mCurrentOUIVRIACState.OUIVFaxNumber = value;
				OnPropertyChanged(nameof(OUIVFaxNumber));
			}
		}

		/// <summary>
		/// Адрес электронной почты 
		/// </summary>
		public string OUIVEmail
		{
			get { return mCurrentOUIVRIACState.OUIVEmail; }
			set
			{
				mCurrentOUIVRIACState.OUIVEmail = value;
				OnPropertyChanged(nameof(OUIVEmail));
			}
		}

		/// <summary>
		/// Должность подписанта
		/// </summary>
		public string SignatoryPosition
		{
			get { return mCurrentOUIVRIACState.SignatoryPosition; }
			set
			{
				mCurrentOUIVRIACState.SignatoryPosition = value;
				OnPropertyChanged(nameof(SignatoryPosition));
			}
		}

		/// <summary>
		/// ФИО подписанта
		/// </summary>
		public string SignatoryFullname
		{
			get { return mCurrentOUIVRIACState.SignatoryFullname; }
			set
			{
				mCurrentOUIVRIACState.SignatoryFullname = value;
				OnPropertyChanged(nameof(SignatoryFullname));
			}
		}

		#endregion
		#region --> РЕГИОН --> РИАЦ

		/// <summary>
		/// Наименование организации
		/// </summary>
		public string RIACName
		{
			get { return mCurrentOUIVRIACState.RIACName; }
			set
			{
				// The name passed here must match the indexer's key for this field, because the
				// view checks the field again under that name when it is notified.
				mCurrentOUIVRIACState.RIACName = value;
				OnPropertyChanged(nameof(RIACName));
			}
		}

		/// <summary>
		/// Сокращенное наименование организации
		/// </summary>
		public string RIACShortName
		{
			get { return mCurrentOUIVRIACState.RIACShortName; }
			set
			{
				mCurrentOUIVRIACState.RIACShortName = value;
				OnPropertyChanged(nameof(RIACShortName));
			}
		}

		/// <summary>
		/// Фактический адрес
		/// </summary>
		public string RIACActualAddress
		{
			get { return mCurrentOUIVRIACState.RIACActualAddress; }
			set
			{
				mCurrentOUIVRIACState.RIACActualAddress = value;
				OnPropertyChanged(nameof(RIACActualAddress));
			}
		}

		/// <summary>
		/// Должность руководителя
		/// </summary>
		public string RIACHeadPosition
		{
			get { return mCurrentOUIVRIACState.RIACHeadPosition; }
			set
			{
				mCurrentOUIVRIACState.RIACHeadPosition = value;
				OnPropertyChanged(nameof(RIACHeadPosition));
			}
		}

		/// <summary>
		/// Руководитель
		/// </summary>
		public string RIACHeadFullname
		{
			get { return mCurrentOUIVRIACState.RIACHeadFullname; }
			set
			{
				mCurrentOUIVRIACState.RIACHeadFullname = value;
				OnPropertyChanged(nameof(RIACHeadFullname));
			}
		}

		/// <summary>
		/// Должность ответственного лица
		/// </summary>
		public string RIACExecutorPosition
		{
			get { return mCurrentOUIVRIACState.RIACExecutorPosition; }
			set
			{
				mCurrentOUIVRIACState.RIACExecutorPosition = value;
				OnPropertyChanged(nameof(RIACExecutorPosition));
			}
		}

		/// <summary>
		/// Ответственный от РИАЦ
		/// </summary>
		public string RIACExecutorFullname
		{
			get { return mCurrentOUIVRIACState.RIACExecutorFullname; }
			set
			{
				mCurrentOUIVRIACState.RIACExecutorFullname = value;
				OnPropertyChanged(nameof(RIACExecutorFullname));
			}
		}

		/// <summary>
		/// Телефон ответственного
		/// </summary>
		public string RIACExecutorPhoneNumber
		{
			get { return mCurrentOUIVRIACState.RIACExecutorPhoneNumber; }
			set
			{
				mCurrentOUIVRIACState.RIACExecutorPhoneNumber = value;
				OnPropertyChanged(nameof(RIACExecutorPhoneNumber));
			}
		}

		/// <summary>
		/// Адрес электронной почты ответственного
		/// </summary>
		public string RIACExecutorEmail
		{
			get { return mCurrentOUIVRIACState.RIACExecutorEmail; }
			set
			{
				mCurrentOUIVRIACState.RIACExecutorEmail = value;
				OnPropertyChanged(nameof(RIACExecutorEmail));
			}
		}

		/// <summary>
		/// Контактный телефон
		/// </summary>
		public string RIACPhoneNumber
		{
			get { return mCurrentOUIVRIACState.RIACPhoneNumber; }
			set
			{
				mCurrentOUIVRIACState.RIACPhoneNumber = value;
				OnPropertyChanged(nameof(RIACPhoneNumber));
			}
		}

		/// <summary>
		/// Контактный факс
		/// </summary>
		public string RIACFaxNumber
		{
			get { return mCurrentOUIVRIACState.RIACFaxNumber; }
			set
			{
				mCurrentOUIVRIACState.RIACFaxNumber = value;
				OnPropertyChanged(nameof(RIACFaxNumber));
			}
		}

		/// <summary>
		/// Адрес электронной почты
		/// </summary>
		public string RIACEmail
		{
			get { return mCurrentOUIVRIACState.RIACEmail; }
			set
			{
				mCurrentOUIVRIACState.RIACEmail = value;
				OnPropertyChanged(nameof(RIACEmail));
			}
		}



		#endregion
        #region --> Clear fields

        /// <summary>
        /// Очищение полей ОИВ
        /// </summary>
        private void ClearOUIV()
        {
            // Fields are set to empty strings, not null, and each one goes through its setter, so
            // every field notifies the view and recomputes the flag. The cleared required fields
            // (name, address, head position and head full name) then get the required-field
            // message from the indexer.
            OUIVName = "";
            OUIVOUSUCName = "";
            OUIVActualAddress = "";
            OUIVHeadPosition = "";
            OUIVHeadFullname = "";
            OUIVExecutorPosition = "";
            OUIVExecutorFullname = "";
            OUIVPhoneNumber = "";
            OUIVFaxNumber = "";
            OUIVEmail = "";
        }

        /// <summary>
        /// Очищение полей РИАЦ
        /// </summary>
        private void ClearRIAC()
        {
            // Clears all twelve RIAC fields through their setters; RIACName, RIACActualAddress,
            // RIACHeadPosition and RIACHeadFullname then fail the required check.
            RIACName = "";
            RIACShortName = "";
            RIACActualAddress = "";
            RIACHeadPosition = "";
            RIACHeadFullname = "";
            RIACExecutorPosition = "";
            RIACExecutorFullname = "";
            RIACExecutorPhoneNumber = "";
            RIACExecutorEmail = "";
            RIACPhoneNumber = "";
            RIACFaxNumber = "";
            RIACEmail = "";
        }

	    #endregion
        #region --> IDataErrorInfo Members

        /// <summary>
        /// Always empty, so nothing is reported for the object as a whole; all errors come from the
        /// per-field indexer.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// columnName is the bound property name. nameof turns each case into a plain member name
        /// such as "OUIVName", which matches this class's property of the same name, and any name
        /// without a case is valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    // These keys only get the length check, which runs on values read straight
                    // from the working copy.
                    case nameof(mCurrentOUIVRIACState.SignatoryPosition):
                        if (!mCurrentOUIVRIACState.SignatoryPosition.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;

                        break;
                    case nameof(mCurrentOUIVRIACState.SignatoryFullname):
                        if (!mCurrentOUIVRIACState.SignatoryFullname.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    // Required field, checked in order: if OUIVName is "", the required message
                    // comes back and the length check is never reached; if it is "abc", the result
                    // depends on StringLengthCheck for this column, and a pass returns an empty
                    // string.
                    case nameof(mCurrentOUIVRIACState.OUIVName):
                        if (string.IsNullOrEmpty(mCurrentOUIVRIACState.OUIVName))
                            return cMessageRequiredFieldError;
                        if (!mCurrentOUIVRIACState.OUIVName.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.OUIVOUSUCName):
                        if (!mCurrentOUIVRIACState.OUIVOUSUCName.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.OUIVActualAddress):
                        if (string.IsNullOrEmpty(mCurrentOUIVRIACState.OUIVActualAddress))
                            return cMessageRequiredFieldError;
                        if (!mCurrentOUIVRIACState.OUIVActualAddress.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.OUIVHeadPosition):
                        if (string.IsNullOrEmpty(mCurrentOUIVRIACState.OUIVHeadPosition))
                            return cMessageRequiredFieldError;
                        if (!mCurrentOUIVRIACState.OUIVHeadPosition.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.OUIVHeadFullname):
                        if (string.IsNullOrEmpty(mCurrentOUIVRIACState.OUIVHeadFullname))
                            return cMessageRequiredFieldError;
                        if (!mCurrentOUIVRIACState.OUIVHeadFullname.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.OUIVExecutorPosition):
                        // Optional field: an empty value is not rejected here, so only the length
                        // check can give an error.
                        if (!mCurrentOUIVRIACState.OUIVExecutorPosition.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.OUIVExecutorFullname):
                        if (!mCurrentOUIVRIACState.OUIVExecutorFullname.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.OUIVPhoneNumber):
                        if (!mCurrentOUIVRIACState.OUIVPhoneNumber.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.OUIVFaxNumber):
                        if (!mCurrentOUIVRIACState.OUIVFaxNumber.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.OUIVEmail):
                        if (!mCurrentOUIVRIACState.OUIVEmail.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    // The RIAC required fields follow the same order as the first group: the empty
                    // test comes first, then the length check.
                    case nameof(mCurrentOUIVRIACState.RIACName):
                        if (string.IsNullOrEmpty(mCurrentOUIVRIACState.RIACName))
                            return cMessageRequiredFieldError;
                        if (!mCurrentOUIVRIACState.RIACName.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.RIACShortName):
                        if (!mCurrentOUIVRIACState.RIACShortName.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.RIACActualAddress):
                        if (string.IsNullOrEmpty(mCurrentOUIVRIACState.RIACActualAddress))
                            return cMessageRequiredFieldError;
                        if (!mCurrentOUIVRIACState.RIACActualAddress.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.RIACHeadPosition):
                        if (string.IsNullOrEmpty(mCurrentOUIVRIACState.RIACHeadPosition))
                            return cMessageRequiredFieldError;
                        if (!mCurrentOUIVRIACState.RIACHeadPosition.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.RIACHeadFullname):
                        if (string.IsNullOrEmpty(mCurrentOUIVRIACState.RIACHeadFullname))
                            return cMessageRequiredFieldError;
                        if (!mCurrentOUIVRIACState.RIACHeadFullname.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.RIACExecutorPosition):
                        if (!mCurrentOUIVRIACState.RIACExecutorPosition.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.RIACExecutorFullname):
                        if (!mCurrentOUIVRIACState.RIACExecutorFullname.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.RIACExecutorPhoneNumber):
                        if (!mCurrentOUIVRIACState.RIACExecutorPhoneNumber.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.RIACExecutorEmail):
                        if (!mCurrentOUIVRIACState.RIACExecutorEmail.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.RIACPhoneNumber):
                        if (!mCurrentOUIVRIACState.RIACPhoneNumber.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.RIACFaxNumber):
                        if (!mCurrentOUIVRIACState.RIACFaxNumber.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                    case nameof(mCurrentOUIVRIACState.RIACEmail):
                        if (!mCurrentOUIVRIACState.RIACEmail.StringLengthCheck(mCurrentOUIVRIACState, columnName))
                            return cMessageFieldError;
                        break;
                }

                // Reached by every field that passes, and by unknown names such as RegionCode or
                // ActiveTabIndex; an empty string means no error.
                return string.Empty;
            }
        }

        #endregion
        #region --> INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters pass the name explicitly; the CallerMemberName default fills in the calling
        /// member's name only when no name is given.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
			// The flag is updated before the notification is raised, so handlers of this event
			// already see the recomputed IsNotAllowedToSave.
			if (!mCheckExcludedParams.Contains(prop))
				IsNotAllowedToSave = mCurrentOUIVRIACState.EqualWith(mBaseOUIVRIACState);
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

	    #endregion
    }
}
