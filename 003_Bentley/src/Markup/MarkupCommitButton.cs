/*
 * Declares a toolbar button type that adds no state of its own; its constructor passes straight to
 * the ToolStripButton constructor, so the button keeps the default settings.
 */
using System;
using System.Windows.Forms;
using Bentley.MstnPlatformNET;

namespace Bentley.Markup
{
    class MarkupCommitButton : System.Windows.Forms.ToolStripButton
    {
        #region Private - Methods

        private void Initialize()
        {            
        }
                
        private void markupCommitButton_Click(object sender, System.EventArgs e)
        {
        }

        #endregion

        #region Constructor

        public MarkupCommitButton()
            : base()
        {
        }

        #endregion
    }
}
