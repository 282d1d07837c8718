/*
 * Contract for tracking processing steps by id: participants add, remove, start and end steps,
 * while listeners get step counts and start texts through events.
 */
using System;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface
{
    /// <summary>
    /// Уведомление о шагах обработки
    /// </summary>
    public interface IStepNotifier
    {
        event Action<int, int> OnStepChange;

        event Action<string> OnStartEvent;

        void AddStep(Guid stepId);

        void RemoveStep(Guid stepId);

        void StartEvent(Guid stepId, string notification);

        void EndEvent(Guid stepId, string notification);

        void Reset();
    }
}
