using System.Drawing;
using System.Windows.Forms;


namespace Bentley.Markup
    {
    /// <summary>
    /// Summary description for RefreshMarkupsButton.
    /// </summary>
    internal class RefreshMarkupsButton : ToolStripButton
        {

        #region PrivateMethods

        private void Initialize ()
            {
            
            //
            // Initialize the settings of this object.
            //
            this.Name = "refreshMarkupsButton";
            // Starts disabled, and nothing in this class enables it.
            this.Enabled = false;
            this.DisplayStyle = ToolStripItemDisplayStyle.Image;
            }

        #endregion

        }

    }
