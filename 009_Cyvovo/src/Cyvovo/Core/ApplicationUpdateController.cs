using System.Diagnostics;
using UpdateService;

namespace Cyvovo.Core
{
    /// <summary>
    /// Holds what the update notice shows and opens the pages it links to. The host sets the
    /// values once it knows of a newer version; nothing here contacts an update server.
    /// </summary>
    public static class ApplicationUpdateController
    {
        /// <summary>
        /// Whether this user may install the update; the notice hides its Download button if not.
        /// </summary>
        public static bool IsAllowedToInstall { get; set; }

        /// <summary>
        /// The latest version, as shown to the user.
        /// </summary>
        public static string LatestDescription { get; set; }

        /// <summary>
        /// The running version, as shown to the user.
        /// </summary>
        public static string CurrentDescription { get; set; }

        /// <summary>
        /// Address of the latest version's release notes; null when there are none.
        /// </summary>
        public static string ReleaseNotesAddress { get; set; }

        /// <summary>
        /// Address of the latest version's download page; null when there is none.
        /// </summary>
        public static string DownloadAddress { get; set; }

        /// <summary>
        /// Shows the update notice, unless the user asked not to be reminded of the latest version.
        /// Closed with that box ticked, the notice keeps the latest version in the user settings.
        /// </summary>
        public static void ShowUpdateNotice()
        {
            UpdateServiceSettings settings = UpdateServiceSettings.Default;
            if (LatestDescription == settings.DoNotRemindForVersion) return;
            using (UpdatesForm form = new UpdatesForm())
            {
                form.ShowDialog();
                if (!form.DoNotShowAgain) return;
                settings.DoNotRemindForVersion = LatestDescription;
                settings.Save();
            }
        }

        public static void ShowReleaseNotes()
        {
            Open(ReleaseNotesAddress);
        }

        public static void ShowDownloadPage()
        {
            Open(DownloadAddress);
        }

        // Hands the address to the system's default program for it (browser, viewer).
        private static void Open(string address)
        {
            if (!string.IsNullOrEmpty(address)) Process.Start(address);
        }
    }
}
