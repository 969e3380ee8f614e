using System.Configuration;
using System.Drawing;

namespace CivilDifferencingNavigator.Properties
{
    /// <summary>The user's settings: the names of the preference files and the audit trail window's bounds.</summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings s_default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return s_default; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("CivilDifferencingNavigatorApplicationSettings.xml")]
        public string ApplicationSettingsPrefs
        {
            get { return (string)this["ApplicationSettingsPrefs"]; }
            set { this["ApplicationSettingsPrefs"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("CivilDifferencingNavigatorWindowManager.xml")]
        public string CivilDifferencingNavigatorWindowManagerPrefs
        {
            get { return (string)this["CivilDifferencingNavigatorWindowManagerPrefs"]; }
            set { this["CivilDifferencingNavigatorWindowManagerPrefs"] = value; }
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
