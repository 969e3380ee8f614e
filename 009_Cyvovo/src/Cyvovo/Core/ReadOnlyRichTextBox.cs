using System.Windows.Forms;

namespace Cyvovo.Core
{
    /// <summary>
    /// A rich text box whose text the user can read and select but not change.
    /// </summary>
    public class ReadOnlyRichTextBox : RichTextBox
    {
        public ReadOnlyRichTextBox()
        {
            ReadOnly = true;
        }
    }
}
