namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface
{
    /// <summary>
    /// Участник обработки, регистрирующий свои шаги
    /// </summary>
    public interface IStepNotificator
    {
        void StepInit();

        void StepDrop();
    }
}
