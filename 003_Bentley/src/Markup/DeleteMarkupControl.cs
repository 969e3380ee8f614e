/*-----------------------------------------------------------------------------
    Header Files
-----------------------------------------------------------------------------*/
using System;
using System.Windows.Forms;

using Bentley.UI.Controls.WinForms;
using System.Collections.Generic;

namespace Bentley.Markup
{
    /// <summary>
    /// Toolbar button that asks the controller to delete the selected markups. It is enabled only
    /// when both selection lists are non-empty and markup editing is allowed on the active model.
    /// Its visibility follows that same permission on each selection change.
    /// </summary>
    public class DeleteMarkupButton : ToolStripButton
    {
        private IMarkupManagerController    m_controller;

        /// <param name="controller">The MarkupManagerController instance.</param>
        public DeleteMarkupButton (IMarkupManagerController controller)
        {
            if (null == controller)
                throw new ArgumentNullException ("controller");

            m_controller = controller;

            Initialize();
        }

        private void Initialize()
        {
            this.Name = "deleteMarkupButton";
            // The button starts disabled and stays so until the first selection change event
            // arrives.
            this.Enabled = false;
            this.Visible = m_controller.IsMarkupEditingAllowedOnActive();
            this.DisplayStyle = ToolStripItemDisplayStyle.Image;

            // A 24x24 icon from the controller overrides any image set by the resources below;
            // without one, only the transparent color is set.
            System.Drawing.Image deleteImage = m_controller.GetIconBitmapByName (MarkupManagerIconBitmapNames.Delete, new System.Drawing.Size (24, 24));
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (MarkupManagerCoreControl));
            // The resources come from MarkupManagerCoreControl's resource set, under the
            // "deleteMarkupButton" key.
            resources.ApplyResources (this, "deleteMarkupButton");

            if (null != deleteImage)
                this.Image = deleteImage;
            else
                this.ImageTransparentColor = System.Drawing.Color.Black;

            this.Click += new EventHandler (deleteMarkupButton_Click);
            // Enabled and Visible are driven entirely by the controller's selection change event
            // after this point.
            m_controller.MarkupSelectionChangedEvent += new MultipleMarkupsEventHandler (this.HandleMarkupSelectionChangedEvent);
        }

        /// <summary>
        /// deleteMarkupButton Click event handler.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void deleteMarkupButton_Click (object sender, System.EventArgs e) { m_controller.DeleteSelectedMarkups (); }

#region EventHandlers

        /// <summary>
        /// Handles a change in Markup selection to the enable/disable the Delete button.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="selectedMarkupFileNames">A list of the selected markup file names.</param>
                  /// <param name="selectedMarkupNames">A list of the selected markup names.</param>
        private void HandleMarkupSelectionChangedEvent (object sender, IList<string> selectedMarkupFileNames, IList<string> selectedMarkupNames)
        {

            this.Visible = m_controller.IsMarkupEditingAllowedOnActive();
            // Both a markup file and a markup name must be selected, and editing must be allowed;
            // otherwise the button is disabled.
            if ((selectedMarkupFileNames.Count > 0) && (selectedMarkupNames.Count > 0) && m_controller.IsMarkupEditingAllowedOnActive())
                this.Enabled = true;
            else
                this.Enabled = false;
        }
#endregion //EventHandlers
    }

    /// <summary>
    /// Menu item version of DeleteMarkupButton, with the same enable and visibility rules. It sets
    /// no Name or DisplayStyle, and in its handler it updates Enabled before Visible.
    /// </summary>
    public class MarkupDeleteMenuItem : ToolStripMenuItem
    {
        private IMarkupManagerController    m_controller;

        /// <param name="controller">The MarkupManagerController instance.</param>
        public MarkupDeleteMenuItem (IMarkupManagerController controller)
        {
            if (null == controller)
                throw new ArgumentNullException ("controller");

            m_controller = controller;

            Initialize();
        }

        private void Initialize()
        {
            this.Enabled = false;
            this.Visible = m_controller.IsMarkupEditingAllowedOnActive();

            System.Drawing.Image deleteImage = m_controller.GetIconBitmapByName (MarkupManagerIconBitmapNames.Delete, new System.Drawing.Size (24, 24));
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (MarkupManagerCoreControl));
            // The text and other settings come from the "markupDeleteMenuItem" key in
            // MarkupManagerCoreControl's resources.
            resources.ApplyResources (this, "markupDeleteMenuItem");

            if (null != deleteImage)
                this.Image = deleteImage;
            else
                this.ImageTransparentColor = System.Drawing.Color.Black;

            this.Click += new EventHandler (this.deleteMarkupButton_Click);
            m_controller.MarkupSelectionChangedEvent += new MultipleMarkupsEventHandler (this.HandleMarkupSelectionChangedEvent);
        }

#region EventHandlers
                  /// <summary>
                  /// Handles a change in Markup selection to the enable/disable the Delete button.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="selectedMarkupFileNames">A list of the selected markup file names.</param>
                  /// <param name="selectedMarkupNames">A list of the selected markup names.</param>
        private void HandleMarkupSelectionChangedEvent (object sender, IList<string> selectedMarkupFileNames, IList<string> selectedMarkupNames)
        {
            // The item is enabled only when both selection lists are non-empty and editing is
            // allowed on the active model.
            if ((selectedMarkupFileNames.Count > 0) && (selectedMarkupNames.Count > 0) && m_controller.IsMarkupEditingAllowedOnActive())
                this.Enabled = true;
            else
                this.Enabled = false;

            this.Visible = m_controller.IsMarkupEditingAllowedOnActive();
        }
        /// <summary>
        /// The delete acts on whatever the controller holds as selected, not on the lists passed to
        /// the selection handler.
        /// </summary>
        private void deleteMarkupButton_Click (object sender, System.EventArgs e) { m_controller.DeleteSelectedMarkups (); }
#endregion //EventHandlers
    }
}
