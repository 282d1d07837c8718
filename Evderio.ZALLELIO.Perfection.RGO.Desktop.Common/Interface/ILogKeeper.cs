using System;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface
{
    /// <summary>
    /// Ведение лога формирования отчета
    /// </summary>
    public interface ILogKeeper
    {
        string Log { get; }

        event Action<string> OnLog;

        void Add(Exception ex);

        void Reset();
    }
}
