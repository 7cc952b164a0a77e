using System.Configuration;

namespace MagicMove.Properties
{
    /// <summary>
    /// The plug-in's user settings, saved per user.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// True until the first-run screen has been shown.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsFirstRun
        {
            get { return (bool)this[nameof(IsFirstRun)]; }
            set { this[nameof(IsFirstRun)] = value; }
        }
    }
}
