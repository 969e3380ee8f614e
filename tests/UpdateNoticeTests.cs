/*
 * Tests the update notice form and the controller that shows it, through the controller's static
 * version strings and install flag, which the form reads when it is built. The last test counts
 * notices with a WinForms timer that ticks the do-not-remind box and closes any notice that is
 * open.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Cyvovo.Core;
using Xunit;

public class UpdateNoticeTests
{
    static UpdatesForm Show(bool allowedToInstall)
    {
        // These statics persist between tests, so each helper call sets all three before the form
        // reads them.
        ApplicationUpdateController.IsAllowedToInstall = allowedToInstall;
        ApplicationUpdateController.LatestDescription = "7.3";
        ApplicationUpdateController.CurrentDescription = "7.1";
        var form = new UpdatesForm();
        form.Show();
        return form;
    }

    /// <summary>
    /// Searches nested containers too; indexing [0] fails the test if no control has that name.
    /// </summary>
    static Control Find(Form form, string name) => form.Controls.Find(name, true)[0];

    [Fact]
    public void AllowedNoticeShowsBothVersionsAndDownload()
    {
        using (var form = Show(true))
        {
            Assert.Contains("7.3", Find(form, "readOnlyRichTextBox").Text);
            Assert.Contains("7.1", Find(form, "UpdatesText_label2").Text);
            Assert.True(Find(form, "UpdatesText_label3").Visible);
            Assert.NotEqual("", Find(form, "UpdatesText_label3").Text);
            Assert.True(Find(form, "download_Button").Visible);
        }
    }

    [Fact]
    public void NotAllowedHidesDownloadAndInstallHint()
    {
        using (var form = Show(false))
        {
            Assert.False(Find(form, "download_Button").Visible);
            Assert.False(Find(form, "UpdatesText_label3").Visible);
            Assert.True(Find(form, "UpdatesText_label2").Visible);
        }
    }

    [Fact]
    public void DoNotRemindFollowsCheckBoxAndCloseClosesNotice()
    {
        using (var form = Show(true))
        {
            var box = (CheckBox)Find(form, "doNotRemind_CheckBox");
            box.Checked = true;
            Assert.True(form.DoNotShowAgain);
            box.Checked = false;
            Assert.False(form.DoNotShowAgain);
            ((Button)Find(form, "close_Button")).PerformClick();
            Assert.False(form.Visible);
        }
    }

    [Fact]
    public void NoticeClosedWithDoNotRemindIsNotShownAgainForThatVersion()
    {
        // The choice is saved in the user settings, so each run takes a version of its own.
        ApplicationUpdateController.LatestDescription = "7.3." + Guid.NewGuid();
        int shown = 0;
        var timer = new Timer { Interval = 100 };
        timer.Tick += delegate
        {
            // ToList takes a copy first, because closing a form removes it from OpenForms while
            // the loop is still walking it.
            foreach (UpdatesForm form in Application.OpenForms.OfType<UpdatesForm>().ToList())
            {
                shown++;
                ((CheckBox)Find(form, "doNotRemind_CheckBox")).Checked = true;
                ((Button)Find(form, "close_Button")).PerformClick();
            }
        };
        timer.Start();
        ApplicationUpdateController.ShowUpdateNotice();
        ApplicationUpdateController.ShowUpdateNotice();
        // The second call for the same version shows nothing, because the first notice was closed
        // with the box ticked.
        Assert.Equal(1, shown);
        // Appending ".1" makes a version not yet dismissed, so the next call shows a notice again
        // and the count becomes 2.
        ApplicationUpdateController.LatestDescription += ".1";
        ApplicationUpdateController.ShowUpdateNotice();
        timer.Stop();
        Assert.Equal(2, shown);
    }
}
