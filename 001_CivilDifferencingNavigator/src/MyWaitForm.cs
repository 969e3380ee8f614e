using System.Drawing;
using System.Windows.Forms;

namespace CivilDifferencingNavigator
{
    /// <summary>A small window telling the user to wait while a long step runs; one at a time.</summary>
    public static class MyWaitForm
    {
        private static Form s_form;

        public static void ShowForm(string title, string text)
        {
            CloseForm();
            s_form = new Form
            {
                Text = title,
                ClientSize = new Size(320, 60),
                FormBorderStyle = FormBorderStyle.FixedDialog,
                ControlBox = false,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.CenterScreen,
            };
            s_form.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            s_form.Show();
            s_form.Refresh();
        }

        public static void CloseForm()
        {
            if (null != s_form)
            {
                s_form.Close();
                s_form.Dispose();
                s_form = null;
            }
        }
    }
}
