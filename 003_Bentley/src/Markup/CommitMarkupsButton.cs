using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Bentley.Markup
{
    public class CommitMarkupsButton : ToolStripButton
    {
        private ICommitMarkupsController m_controller;

        /// <summary>
        /// Create a new GUI button
        /// </summary>
        /// <param name="controller">ICommitMarkupsController that's firing this event</param>
        public CommitMarkupsButton(ICommitMarkupsController controller)
        {
            if (controller == null)
                throw new ArgumentNullException("controller");

            m_controller = controller;
            InitializeControl();
        }

        private void InitializeControl()
        {
            this.Name = "markupCommitButton";

            // Visibility is set once at construction; it does not follow later changes in commit
            // mode.
            this.Visible = m_controller.IsMarkupCommitMode();
            // Enabled only while uncommitted markups exist; EnableMarkupCommitButton turns it back
            // on when new ones appear.
            this.Enabled = m_controller.AreAnyUncommittedMarkups();

            this.DisplayStyle = ToolStripItemDisplayStyle.Image;
            Image image = m_controller.GetIconBitmapByName(MarkupManagerIconBitmapNames.LocalChanges, new Size(24, 24));

            ComponentResourceManager resources = new ComponentResourceManager(typeof(MarkupManagerCoreControl));
            // Applied after DisplayStyle and before the image, so resource values for this name
            // can override the earlier settings while a loaded icon still takes priority.
            resources.ApplyResources(this, "markupCommitButton");

            if (image != null)
            {
                this.Image = image;
            }
            else
            {
                this.ImageTransparentColor = System.Drawing.Color.Black;
            }

            this.Click += new System.EventHandler(markupCommitButton_Click);
        }

        private void markupCommitButton_Click(object sender, EventArgs e)
        {
            m_controller.CommitUpdatedMarkups();
            // Checked again after committing, because some markups may remain uncommitted.
            this.Enabled = m_controller.AreAnyUncommittedMarkups();
        }

        /// <summary>
        /// Very specific API in that it is named only to enable the button, so less flexible than
        /// other delegate classes in the GUI helpers.
        /// </summary>
        public void EnableMarkupCommitButton()
        {
            this.Enabled = true;
        }
    }
}
