using System.Configuration;

namespace KwlInbetriebnahme.Properties
{
    /// <summary>
    /// User settings of the program.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Notes that a new commissioning record starts with.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NotizenIBS
        {
            get { return (string)this["NotizenIBS"]; }
            set { this["NotizenIBS"] = value; }
        }
    }
}
