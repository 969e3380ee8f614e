using System;
using Cyvovo.Core;

namespace UpdatesExample
{
    // Does the host's part: tells the controller what to show, then opens the update notice.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ApplicationUpdateController.IsAllowedToInstall = true;
            ApplicationUpdateController.LatestDescription = "2.1";
            ApplicationUpdateController.CurrentDescription = "2.0";
            ApplicationUpdateController.ShowUpdateNotice();
        }
    }
}
