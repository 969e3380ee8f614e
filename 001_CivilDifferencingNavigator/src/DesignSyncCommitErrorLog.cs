using System.Drawing;
using System.Windows.Forms;

namespace CivilDifferencingNavigator
{
    /// <summary>The per-instance errors of the differencing dialog's preview writes, shown as a list.</summary>
    public class DesignSyncCommitErrorLog : Form
    {
        private readonly ListBox m_errors = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };

        public DesignSyncCommitErrorLog()
        {
            Text = StringLocalizer.Instance.GetLocalizedString("DesignSync Commit Error Log");
            ClientSize = new Size(560, 300);
            Button close = new Button { Text = StringLocalizer.Instance.GetLocalizedString("Close"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(m_errors);
            Controls.Add(close);
            AcceptButton = close;
            CancelButton = close;
        }

        public void AddItem(string error)
        {
            m_errors.Items.Add(error);
        }

        public int ErrorCount()
        {
            return m_errors.Items.Count;
        }
    }
}
