/*
 * Toolbar button that switches the markup manager into review mode through the controller given to
 * its constructor. Initialization rejects a null controller, enables the button only when a markup
 * model is active and shows it only when opening markups is allowed. It then loads its 24 by 24
 * icon and localized resources. A click calls SwitchToReviewMode, and EnableReviewModeButton lets
 * outside code set the enabled state directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bentley.Markup;


namespace Bentley.Markup
    {

    /// <summary>
    /// Summary description for ReviewModeButton.
    /// </summary>
    public class ReviewModeButton : ToolStripButton
        {
        private IMarkupManagerController m_controller;

        public ReviewModeButton (IMarkupManagerController controller)
            {
            if (controller == null)
                {
                throw new ArgumentNullException ("controller");
                }
            m_controller = controller;
            Initialize();
            }

        private void Initialize ()
            {
            //
            // Initialize the settings of this object.
            //
            this.Name = "reviewModeButton";
            // Enabled and Visible come from two separate controller checks, so the button can be
            // shown yet disabled.
            this.Enabled = m_controller.IsMarkupModelActive();
            this.Visible = m_controller.IsMarkupOpeningAllowed();
            this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.ForeColor = System.Drawing.SystemColors.WindowText;

            Image iconBitMap = m_controller.GetIconBitmapByName (MarkupManagerIconBitmapNames.ReviewMode, new Size (24,24));

            ComponentResourceManager resources = new ComponentResourceManager (typeof (MarkupManagerCoreControl));
            // Runs before the icon is set, so an icon from the controller overrides any image the
            // resources supply; a null icon keeps the resource values.
            resources.ApplyResources (this, "reviewModeButton");

            //
            // Initialize the Image
            //
            if (iconBitMap != null)
                {
                this.Image = iconBitMap;
                }
            else
                {
                //
                // If no bitmap exists, go with plain transparent.
                //
                this.ImageTransparentColor = System.Drawing.Color.Black;
                }

            this.Click += new System.EventHandler(this.reviewModeButton_Click);
            }


        #region PublicMethods

        private void HandleMarkupModeChanged (object sender, EventArgs e)
            {
            this.Enabled = m_controller.IsMarkupModelActive();
            }


        /// <summary>
        /// Overrides the state taken from IsMarkupModelActive until something sets Enabled again.
        /// </summary>
        public void EnableReviewModeButton (bool enable)
            {
            this.Enabled = enable;
            }

        #endregion


        #region PrivateMethods


        #region EventHandlers

        void reviewModeButton_Click(object sender, System.EventArgs e)
            {
            m_controller.SwitchToReviewMode();
            }

        #endregion

        #endregion

        }

    }
