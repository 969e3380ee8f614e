using System.Drawing;
using System.Windows.Forms;

namespace CivilDifferencingNavigator
{
    /// <summary>A list of per-instance errors with a Close button: the form of both commit error logs.</summary>
    public abstract class ErrorListForm : Form
    {
        private readonly ListBox m_errors = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };

        protected ErrorListForm(string title)
        {
            Text = StringLocalizer.Instance.GetLocalizedString(title);
            ClientSize = new Size(560, 300);
            Button close = new Button { Text = StringLocalizer.Instance.GetLocalizedString("Close"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(m_errors);
            Controls.Add(close);
            AcceptButton = close;
            CancelButton = close;
        }

        protected void Add(string error)
        {
            m_errors.Items.Add(error);
        }

        public int ErrorCount()
        {
            return m_errors.Items.Count;
        }
    }
}
