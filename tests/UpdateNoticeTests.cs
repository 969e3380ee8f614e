using System.Windows.Forms;
using Cyvovo.Core;
using Xunit;

public class UpdateNoticeTests
{
    static UpdatesForm Show(bool allowedToInstall)
    {
        ApplicationUpdateController.IsAllowedToInstall = allowedToInstall;
        ApplicationUpdateController.LatestDescription = "7.3";
        ApplicationUpdateController.CurrentDescription = "7.1";
        var form = new UpdatesForm();
        form.Show();
        return form;
    }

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
}
