/*-----------------------------------------------------------------------------
    Header Files
-----------------------------------------------------------------------------*/
using System;
using System.Drawing;
using System.Windows.Forms;

using Bentley.UI.Controls.WinForms;

using Bentley.DgnPlatformNET;
using Bentley.GeometryNET;

namespace Bentley.Markup
{
    /// <summary>
    /// Tool strip combo box that picks which markups are shown. It has two or three entries,
    /// Active, Related and All, and the Active entry exists only when editing is allowed. The
    /// positions therefore shift: index 0 is Active when editing is allowed and Related otherwise.
    /// Instances are built only through Create.
    /// </summary>
    public class FilterMarkupsComboBoxControl : IconToolStripComboBox
    {
#region PrivateData
        private IFilterMarkupsController    m_controller;
        /// <summary>
        /// Holds the text of the selected entry and is refreshed on every selection change.
        /// </summary>
        private string                      m_currentMarkupFilter;
#endregion // PrivateData

#region Constructor
        /// <summary>
        /// Constructor that takes the FilterMarkupsController instance.
        /// </summary>
        /// <param name="controller">The FilterMarkupsController instance.</param>
        private FilterMarkupsComboBoxControl (IFilterMarkupsController controller)
        {
            // The controller is not null-checked, and it is used right away below.
            m_controller = controller;

            // Batches the item adds so the list redraws once, at EndUpdate.
            this.BeginUpdate();
            this.Items.Clear();

            Image iconToUse = null;
            // Without editing rights only Related and All are added, so selecting index 0 later
            // picks Related.
            if (m_controller.IsMarkupEditingAllowedOnActive())
            {
                 iconToUse = m_controller.GetIconBitmapByName (MarkupManagerIconBitmapNames.MarkupDialog, new Size (16, 16));
                 this.Items.Add (new IconComboItem (m_controller.GetLocalizedString (MarkupManagerLocalizableStrings.LABEL_FilterActiveMarkups), 0, iconToUse, null));
            }

            iconToUse = m_controller.GetIconBitmapByName (MarkupManagerIconBitmapNames.DesignModel, new Size (16, 16));
            this.Items.Add (new IconComboItem (m_controller.GetLocalizedString (MarkupManagerLocalizableStrings.LABEL_FilterRelatedMarkups), 0, iconToUse, null));

            iconToUse = m_controller.GetIconBitmapByName (MarkupManagerIconBitmapNames.GlobalDisplay, new Size (16, 16));
            this.Items.Add (new IconComboItem (m_controller.GetLocalizedString (MarkupManagerLocalizableStrings.LABEL_FilterAllMarkups), 0, iconToUse, null));

            // Initialize attaches filterComboBox_SelectedIndexChanged, so setting SelectedIndex
            // below already runs it and calls OnSelectedFilterChanged.
            Initialize();

            this.EndUpdate();
            this.SelectedIndex = 0; // NOTE - This will initialize the MarkupManagerController.MarkupSet property.
            m_currentMarkupFilter = GetSelectedMarkupFilter();

            this.SelectedIndexChanged += new System.EventHandler(filterComboBox_SelectedIndexChanged);
        }

        /// <summary>
        /// Creates the filter picker for the controller; the host adds it to the tool strip.
        /// </summary>
        /// <param name="controller">The FilterMarkupsController instance.</param>
        public static FilterMarkupsComboBoxControl Create (IFilterMarkupsController controller)
        {
            return new FilterMarkupsComboBoxControl (controller);
        }
#endregion // Constructor

        private void Initialize()
        {
            this.Name = "filterComboBox";
            this.Enabled = true;
            this.Visible = true;
            this.AutoSize = false;
            // Three matches the largest number of entries the constructor can add, so the
            // drop-down never needs to scroll.
            this.MaxDropDownItems = 3;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CurrentItem = null;
            // DropDownList stops typed text, so the selection is always one of the listed filters.
            this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

            this.Margin = new System.Windows.Forms.Padding (3, 0, 3, 0);
            this.Padding = new System.Windows.Forms.Padding (0, 0, 4, 0);

            this.SelectedIndexChanged += new System.EventHandler (this.filterComboBox_SelectedIndexChanged);
        }

#region PublicMethods and Properties
        /// <summary>
        /// Get the currently selected Markup filter.
        /// </summary>
        /// <returns>The name of the selected Markup filter.</returns>
        public string GetSelectedMarkupFilter ()
        {
            // Returns the selected item's ToString. It needs a selection, because with
            // SelectedIndex -1 the indexer throws.
            return this.Items[this.SelectedIndex].ToString();
        }

#region EventHandlers

        /// <summary>
        /// Handles when the filter combo box selection changes.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void filterComboBox_SelectedIndexChanged (object sender, System.EventArgs e)
        {
            // The stored filter text is updated before the controller is told about the change.
            m_currentMarkupFilter = GetSelectedMarkupFilter();
            m_controller.OnSelectedFilterChanged();
        }
#endregion // EventHandlers
#endregion // PublicMethods
    }
}
