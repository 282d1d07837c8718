/*
 * Counts report steps by id. AddStep registers an id and raises the total, EndEvent removes a
 * finished id without lowering the total, and RemoveStep removes an id and lowers the total. After
 * each of these, OnStepChange reports the number of pending ids and the total. StartEvent only
 * sets CurrentStep and raises OnStartEvent for registered ids. Example: three AddStep calls
 * followed by one EndEvent report (2, 3).
 */
namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;

    /// <summary>
    /// Реализация механизма уведомления о шагах обработки.
    /// </summary>
    public class RGOStepNotifier : IStepNotifier, INotifyPropertyChanged
    {
        private int mTotalSteps;
        private string mCurrentStep;

        /// <summary>
        /// Pending step ids. The list allows duplicates and Remove drops only the first match, so
        /// an id added twice needs two ends.
        /// </summary>
        private List<Guid> mPendingSteps = new List<Guid>();

        public RGOStepNotifier()
        {
            this.mTotalSteps = 0;
        }

        /// <summary>
        /// Общее количество шагов обработки.
        /// </summary>
        public int TotalSteps
        {
            get { return this.mTotalSteps; }
            // Private, so the total moves only through AddStep, RemoveStep and Reset; StepsLeft is
            // notified as well so both counters refresh together.
            private set
            {
                this.mTotalSteps = value;
                this.OnPropertyChanged();
                this.OnPropertyChanged("StepsLeft");
            }
        }

        /// <summary>
        /// Текущий шаг обаботки.
        /// </summary>
        public string CurrentStep
        {
            get
            {
                return this.mCurrentStep;
            }
            set
            {
                if (this.mCurrentStep != value)
                {
                    this.mCurrentStep = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Количество шагов, которые осталось выплнить.
        /// </summary>
        public int StepsLeft
        {
            get { return this.mPendingSteps.Count; }
        }

        /// <summary>
        /// Событие изменения степа обработки.
        /// Аргументы: количество оставшихся шагов, общее количество шагов обработки.
        /// </summary>
        public event Action<int, int> OnStepChange;

        #region Event implementation INotifyPropertyChanged

        /// <summary>
        /// NOTIFY реализация событий изменения.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Событие начала выполнения этапа.
        /// The event of start of execution of a stage
        /// </summary>
        public event Action<string> OnStartEvent;

        /// <summary>
        /// Вызов обработчика start-события
        /// </summary>
        /// <param name="notification">Нотификация--описание старта.</param>
        private void RiseOnStartEvent(string notification)
        {
            if (this.OnStartEvent == null)
            {
                return;
            }

            this.OnStartEvent(notification);
        }

        /// <summary>   Event queue for all listeners interested in OnEndEvent events. </summary>
        public event Action<string> OnEndEvent;

        private void RiseOnEndEvent(string notification)
        {
            if (this.OnEndEvent != null)
            {
                this.OnEndEvent(notification);
            }
        }

        #region NOTIFY PROPS

        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        #endregion

        private void RiseChange()
        {
            // Arguments go out in the order steps left, then total, as described on the event.
            if (this.OnStepChange != null)
            {
                this.OnStepChange(this.StepsLeft, this.TotalSteps);
            }
        }

        #endregion

        /// <summary>
        /// Добавление шага обработки.
        /// </summary>
        /// <param name="stepId">Уникальный идентификатор шага.</param>
        public void AddStep(Guid stepId)
        {
            this.mPendingSteps.Add(stepId);
            // Incrementing through the setter raises PropertyChanged for TotalSteps and StepsLeft
            // before OnStepChange fires.
            this.TotalSteps++;
            this.RiseChange();
        }

        /// <summary>
        /// Конец шага обработки.
        /// </summary>
        /// <param name="stepId">Уникальный идентификатор шага.</param>
        /// <param name="notification">Нотификация события окончания.</param>
        public void EndEvent(Guid stepId, string notification)
        {
            try
            {
                // Removing an id that is not pending changes nothing, yet the change and end
                // events are still raised.
                this.mPendingSteps.Remove(stepId);
                this.OnPropertyChanged("StepsLeft");
                this.RiseChange();
                this.RiseOnEndEvent(notification);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Удаление шага обработки.
        /// </summary>
        /// <param name="stepId">Уникальный идентификатор шага.</param>
        public void RemoveStep(Guid stepId)
        {
            try
            {
                this.mPendingSteps.Remove(stepId);
                // The total is decremented whether or not the id was found in the list.
                this.TotalSteps--;
                this.RiseChange();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Старт шага обработки.
        /// </summary>
        /// <param name="stepId">Уникальный идентификатор шага.</param>
        /// <param name="notification">Нотификация события старта.</param>
        public void StartEvent(Guid stepId, string notification)
        {
            // Ids never passed to AddStep are ignored, so a start notice needs a prior AddStep for
            // the same id.
            if (this.mPendingSteps.IndexOf(stepId) == -1)
            {
                return;
            }

            this.CurrentStep = notification;
            this.RiseOnStartEvent(notification);
        }

        /// <summary>   Сбрасывает все счётчики. </summary>
        public void Reset()
        {
            // The pending list is replaced by a new one. Reset raises PropertyChanged for the
            // counters and the step text, but it raises no OnStepChange.
            this.mPendingSteps = new List<Guid>();
            this.TotalSteps = 0;
            this.CurrentStep = "";
        }
    }
}
