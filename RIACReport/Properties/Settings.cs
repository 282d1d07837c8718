using System.Configuration;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Properties
{
    /// <summary>
    /// Настройки приложения (App.config).
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Строка подключения к базе параметров; "parameters.db" заменяется полным путем к файлу.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("Data Source=parameters.db")]
        public string ConnectString => (string)this["ConnectString"];
    }
}
