/*
 * Defines a toolbar button that starts disabled and shows both its image and its text. The
 * constructor calls Initialize, which sets the button's name, enabled state, display style and
 * system window-text color.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace Bentley.Markup
{
    /// <summary>
    /// Custom ToolStripButton for Detaching markups
    /// </summary>
    class DetachMarkupsButton : System.Windows.Forms.ToolStripButton
    {
        #region Private - Methods

        private void Initialize()
        {
            this.Name = "detachMarkupsButton";            
            // The button cannot be clicked until some caller sets Enabled to true.
            this.Enabled = false;

            this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;            
            this.ForeColor = SystemColors.WindowText;
        }

        #endregion

        #region Constructor

        public DetachMarkupsButton()
            : base()
        {
            Initialize();
        }

        #endregion

    }
}
