using System.Configuration;
using System.Drawing;

namespace CivilDifferencingNavigator.Properties
{
    /// <summary>The settings: the names of the preference files, and the user's audit trail window bounds.</summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings s_default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return s_default; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("CivilDifferencingNavigatorApplicationSettings.xml")]
        public string ApplicationSettingsPrefs
        {
            get { return (string)this["ApplicationSettingsPrefs"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("CivilDifferencingNavigatorWindowManager.xml")]
        public string CivilDifferencingNavigatorWindowManagerPrefs
        {
            get { return (string)this["CivilDifferencingNavigatorWindowManagerPrefs"]; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("780, 530")]
        public Size AuditTrailUISize
        {
            get { return (Size)this["AuditTrailUISize"]; }
            set { this["AuditTrailUISize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("100, 100")]
        public Point AuditTrailUILocation
        {
            get { return (Point)this["AuditTrailUILocation"]; }
            set { this["AuditTrailUILocation"] = value; }
        }
    }
}
