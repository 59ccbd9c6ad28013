using System.Configuration;

namespace NORBETOR.Mining.RockMechanics.WPF.Properties
{
    /// <summary>
    /// The program's settings: the App Center secret, and the user's answer to the usage-data
    /// prompt, kept across runs.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string AppCenterSecret => (string)this[nameof(AppCenterSecret)];

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool HasAnsweredUsageDataPrompt
        {
            get { return (bool)this[nameof(HasAnsweredUsageDataPrompt)]; }
            set { this[nameof(HasAnsweredUsageDataPrompt)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsUsageDataEnabled
        {
            get { return (bool)this[nameof(IsUsageDataEnabled)]; }
            set { this[nameof(IsUsageDataEnabled)] = value; }
        }
    }
}
