/*
 * Toolbar button that starts creating a markup through the controller passed to its constructor.
 * The constructor rejects a null controller. It then sets the button's enabled state from the
 * controller's permission, loads its icon and localized resources, and subscribes to clicks and to
 * the controller's permission-change event. A click calls CreateMarkup, and each permission change
 * re-reads IsMarkupCreationAllowed to enable or disable the button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Bentley.Markup
    {

    /// <summary>
    /// Summary description for NewMarkupButton.
    /// </summary>
    public class NewMarkupButton : ToolStripButton
        {
        private ICreateMarkupController m_controller;

        public NewMarkupButton (ICreateMarkupController controller)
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
            this.Name = "newMarkupButton";
            this.Enabled = m_controller.IsMarkupCreationAllowed();
            this.Visible = true;
            this.DisplayStyle = ToolStripItemDisplayStyle.Image;
            
            // A 24 by 24 icon is requested; a null result leaves Image unset and falls to the else
            // branch below.
            Image iconBitMap = m_controller.GetIconBitmapByName (MarkupManagerIconBitmapNames.CreateMarkup, new Size (24,24));

            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager (typeof (MarkupManagerCoreControl));
            // ApplyResources sets this button's properties from the MarkupManagerCoreControl
            // resource entries keyed newMarkupButton. It runs before the icon assignment, so a
            // returned icon replaces any image the resources supply.
            resources.ApplyResources (this, "newMarkupButton");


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

            this.Click += new System.EventHandler(this.newMarkupButton_Click);
            m_controller.MarkupCreationPermissionChanged += new System.EventHandler(HandleMarkupCreationPermissionChanged);
            }



        #region EventHandlers

        void newMarkupButton_Click(object sender, System.EventArgs e)
            {
            m_controller.CreateMarkup();
            }




        public void HandleMarkupCreationPermissionChanged (object sender, EventArgs e)
            {
            this.Enabled = m_controller.IsMarkupCreationAllowed();
            }

        #endregion




        }

    }
