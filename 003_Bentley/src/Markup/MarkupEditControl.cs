using System.Windows.Forms;

namespace Bentley.Markup
{
    /// <summary>
    /// The markup whose properties the host's edit form shows: file, name, whether editing is
    /// allowed on the active file and whether the markup is read-only.
    /// </summary>
    public class MarkupEditControl : UserControl
    {
        public MarkupEditControl(string fileName, string markupName, bool editingAllowedOnActive, bool readOnly, IMarkupEditFormController controller)
        {
            FileName = fileName;
            MarkupName = markupName;
            EditingAllowedOnActive = editingAllowedOnActive;
            ReadOnly = readOnly;
            Controller = controller;
        }

        public string FileName { get; private set; }
        public string MarkupName { get; private set; }
        public bool EditingAllowedOnActive { get; private set; }
        public bool ReadOnly { get; private set; }
        public IMarkupEditFormController Controller { get; private set; }
    }
}
