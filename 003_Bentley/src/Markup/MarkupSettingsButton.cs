/*
 * Defines a toolbar button for markup settings that shows only its image; Initialize names it,
 * enables it and picks the image-only display style.
 */
using System.Drawing;
using System.Windows.Forms;


namespace Bentley.Markup
    {

    /// <summary>
    /// Summary description for MarkupSettingsButton.
    /// </summary>
    internal class MarkupSettingsButton : ToolStripButton
        {
        #region PrivateMethods

        private void Initialize ()
            {
            this.Name = "markupSettingsButton";
            this.Enabled = true;
            this.DisplayStyle = ToolStripItemDisplayStyle.Image;
            }

        #endregion

        }

    }
