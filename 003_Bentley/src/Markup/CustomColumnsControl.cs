/*-----------------------------------------------------------------------------
    Header Files
-----------------------------------------------------------------------------*/
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Bentley.Markup
{
    /// <summary>
    /// Lets the user choose which columns of a host ListView are shown and in what order.
    /// m_lstCustomColumn mirrors the host's column headers, and m_listViewColumn shows one
    /// checkable row per entry. The move buttons and check boxes edit those entries in place. The
    /// controller's OK event writes them back to the host headers through UpdateListView, while
    /// Cancel only empties the picker.
    /// </summary>
    public class CustomColumnsControl : System.Windows.Forms.UserControl
    {
    #region private data
        IMarkupManagerController m_controller;
        /// <summary>
        /// One entry per host column header, matched to its header by CustomName, which holds the
        /// header Text. It is created on the first PopulateCustomColInfoList call and refreshed in
        /// place on later calls.
        /// </summary>
        List <CustomColumnInfo> m_lstCustomColumn;
        ListView        m_listView;
        /// <summary>
        /// When true, the row for the column at display index 0 is listed even if that column is
        /// hidden; set it through ViewAllMode before Load.
        /// </summary>
        bool            m_listView_ViewAllMode;
        /// <summary>
        /// Set while this control adds or reinserts rows itself, so m_listViewColumn_ItemChecked
        /// does not flip CustomShow for a check event it caused.
        /// </summary>
        bool            m_ignoreNotifications;
    #endregion

    #region designer data
        private System.ComponentModel.IContainer components;
        private Button      m_btnMoveUp;
        private Button      m_btnMoveDown;
        private ListView    m_listViewColumn;
        private Label       m_labelShowHideColumns;
    #endregion

        /// <summary>
        /// listView must be non-null, because its columns are read right away by
        /// PopulateCustomColInfoList; only controller is checked.
        /// </summary>
        public CustomColumnsControl(IMarkupManagerController controller, ListView listView)
        {
            if (null == controller)
                throw new ArgumentNullException("controller");

            m_controller = controller;
            InitializeComponent();
            m_listViewColumn.View = View.Details;
            m_listViewColumn.CheckBoxes = true;

            m_listView = listView;
            PopulateCustomColInfoList();
            m_listView_ViewAllMode = false;
            // The initial size becomes the minimum, so the control can grow but never shrink below
            // its starting size.
            MinimumSize = Size;
            m_ignoreNotifications = false;
            // OK and Cancel are hooked only if the controller also implements
            // ICustomColumnsController; otherwise nothing in this control copies the edits back to
            // the host list view.
            ICustomColumnsController customColumnController = m_controller as ICustomColumnsController;
            if (null != customColumnController)
            {
                customColumnController.CustomColumnsFormOKButtonClickedEvent += new EventHandler(HandleOKButtonClickedEvent);
                customColumnController.CustomColumnsFormCancelButtonClickedEvent += new EventHandler (HandleCancelButtonClickedEvent);
            }
        }

        /// <summary>
        /// Looks an entry up by CustomName. If the list was never built, item is left as passed in;
        /// if no entry matches, List.Find returns null and item becomes null.
        /// </summary>
        internal void GetCustomColItem (ref CustomColumnInfo item, string name)
        {
            if (null != m_lstCustomColumn)
                item = m_lstCustomColumn.Find(delegate (CustomColumnInfo c) { return (c.CustomName.Equals(name)); });
        }

        /// <summary>
        /// Refreshes the entries from the host headers, then sorts them by display index, and
        /// returns the field itself rather than a copy.
        /// </summary>
        internal List <CustomColumnInfo> GetCustomColList()
        {
            PopulateCustomColInfoList();
            m_lstCustomColumn.Sort(delegate (CustomColumnInfo c1, CustomColumnInfo c2) { return c1.CustomDisplayIndex.CompareTo(c2.CustomDisplayIndex); });
            return m_lstCustomColumn;
        }

        /// <summary>
        /// For each display position i in 0..count-1, finds the entry holding that position, then
        /// the header whose Text equals its name, and applies the position and width. For example,
        /// an entry "Date" with CustomDisplayIndex 1 and CustomShow false gives header "Date"
        /// DisplayIndex 1 and Width 0. Entries whose display index is count or higher are never
        /// applied.
        /// </summary>
        public void UpdateListView()
        {
            CustomColumnInfo colInfo;
            ColumnHeader     header;
            int              count = m_listView.Columns.Count;
            for (int i = 0; i < count; ++i)
            {
                colInfo = m_lstCustomColumn.Find (delegate (CustomColumnInfo c) { return (c.CustomDisplayIndex == i); });
                if (colInfo != null)
                {
                    for (int j = 0; j < count; ++j)
                    {
                        header = m_listView.Columns[j];
                        if (header.Text.Equals(colInfo.CustomName))
                        {
                            header.DisplayIndex = colInfo.CustomDisplayIndex;
                            if (colInfo.CustomShow)
                                header.Width = (colInfo.CustomWidth <= 0) ? ((ColumnInfo)(header.Tag)).Width : colInfo.CustomWidth;
                            else
                                header.Width = 0;
                            break;
                        }
                    }
                }
            }
            // Repaints the host view after its header widths and order change.
            m_listView.Invalidate();
        }

        /// <summary>
        /// The first call builds one entry per host header. Later calls only update entries whose
        /// name matches a header; no entries are added or removed then.
        /// </summary>
        private void PopulateCustomColInfoList()
        {
            if (null == m_lstCustomColumn)
            {
                m_lstCustomColumn = new List <CustomColumnInfo>();
                foreach (ColumnHeader header in m_listView.Columns)
                {
                    // The row text is the header text, so each picker row displays its column's
                    // name.
                    CustomColumnInfo colInfo = new CustomColumnInfo (header.Text);
                    colInfo.CustomName = header.Text;
                    colInfo.CustomWidth = header.Width;
                    colInfo.CustomDisplayIndex = header.DisplayIndex;
                    colInfo.CustomIndex = header.Index;
                    // A positive width means the column is shown, and its row starts checked.
                    if (0 < colInfo.CustomWidth)
                        { colInfo.CustomShow = colInfo.Checked = true; }
                    else
                        { colInfo.CustomShow = colInfo.Checked = false; }

                    m_lstCustomColumn.Add(colInfo);
                }
            }
            else
            {
                foreach (ColumnHeader header in m_listView.Columns)
                {
                    CustomColumnInfo colInfo = m_lstCustomColumn.Find (delegate (CustomColumnInfo c) { return (c.CustomName.Equals(header.Text)); });
                    if (colInfo != null)
                    {
                        colInfo.CustomName = header.Text;
                        colInfo.CustomDisplayIndex = header.DisplayIndex;
                        colInfo.CustomIndex = header.Index;
                        // When the header is hidden, CustomWidth keeps its last positive value, so
                        // showing the column again restores its previous width.
                        if (0 < header.Width)
                            { colInfo.CustomWidth = header.Width; colInfo.CustomShow = colInfo.Checked = true; }
                        else
                            { colInfo.CustomShow = colInfo.Checked = false; }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on Load. It empties the picker, refreshes the entries from the host, builds a
        /// single localized header, and adds the entries as rows in display order.
        /// </summary>
        private void PopulateCheckedListBox()
        {
            if (0 < m_listViewColumn.Columns.Count)
                m_listViewColumn.Columns.RemoveAt (0);

            // We need to remove previous items and columns when requery all time.
            m_listViewColumn.Items.Clear();
            m_listViewColumn.Columns.Clear();
            m_listViewColumn.Clear();

            foreach (CustomColumnInfo info in m_lstCustomColumn)
                m_listViewColumn.Items.Remove(info);

            // requery all the predefined columns, in case some addins add new columns.
            PopulateCustomColInfoList();

            ColumnHeader customColumnHeader = new ColumnHeader();
            string theText = m_controller.GetLocalizedString (MarkupManagerLocalizableStrings.LABEL_ShowHideColumns);
            // Falls back to the resource manager when the controller returns null or an empty
            // label.
            if (string.IsNullOrEmpty (theText))
                {
                MarkupManagerLocalizableStrings localizedEnum = MarkupManagerLocalizableStrings.LABEL_ShowHideColumns;
                theText = MarkupManagerCoreControl.GetLocalizedStringFromResourceManager (localizedEnum.ToString());
                }

            customColumnHeader.Text = theText;
            customColumnHeader.TextAlign = HorizontalAlignment.Left;
            // This starting width is replaced below by -1, which WinForms treats as sizing the
            // column to its longest item.
            customColumnHeader.Width = 187;
            customColumnHeader.AutoResize (ColumnHeaderAutoResizeStyle.None);

            m_listViewColumn.Columns.Add (customColumnHeader);

            // Sorting by display index makes the rows appear in the host's current column order.
            m_lstCustomColumn.Sort (delegate (CustomColumnInfo c1, CustomColumnInfo c2) { return c1.CustomDisplayIndex.CompareTo(c2.CustomDisplayIndex); });
            foreach (CustomColumnInfo c in m_lstCustomColumn)
            {
                // The first display column is locked: it is left out when hidden unless
                // ViewAllMode is set, and otherwise shown grayed. Together with the check and move
                // rules below, it cannot be hidden or moved.
                if (0 == c.CustomDisplayIndex)
                {
                    if (!c.CustomShow && !m_listView_ViewAllMode)
                    continue;

                    c.ForeColor = SystemColors.GrayText;
                }
                // Adding a checked row raises ItemChecked, and the flag keeps that event from
                // toggling CustomShow.
                m_ignoreNotifications = true;   // Add the items to the list view, but make sure the event handler doesn't trigger.
                m_listViewColumn.Items.Add(c);
                m_ignoreNotifications = false;
            }

            m_listViewColumn.Columns[0].Width = -1;
        }

        #region EventHandlers
        /// <summary>
        /// CustomColumnsForm load event handler.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void CustomColumnsForm_Load (object sender, EventArgs e) { PopulateCheckedListBox(); }

        /// <summary>
        /// CustomColumnsForm shown event handler.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void CustomColumnsForm_Shown (object sender, EventArgs e)
        {
            // Assumes at least one row exists. Both move buttons start disabled because row 0 can
            // move neither way.
            m_listViewColumn.Items[0].Selected = true;
            m_listViewColumn.Items[0].EnsureVisible();
            m_btnMoveUp.Enabled = false;
            m_btnMoveDown.Enabled = false;
        }

        /// <summary>
        /// OKButton click event handler.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleOKButtonClickedEvent (object sender, EventArgs e)
        {
            // The rows were added straight from m_lstCustomColumn, so matching by name normally
            // finds the very object that was edited.
            foreach (CustomColumnInfo item in m_listViewColumn.Items)
            {
                CustomColumnInfo theItem = m_lstCustomColumn.Find (delegate (CustomColumnInfo c) { return (c.CustomName.Equals(item.CustomName)); });
                if (null != theItem)
                {
                    theItem.CustomWidth = item.CustomWidth;
                    theItem.CustomShow = item.CustomShow;
                    theItem.CustomDisplayIndex = item.CustomDisplayIndex;
                }
            }

            // Pushes the edited order, visibility and widths to the host headers.
            UpdateListView();

            // Empties the picker so the next Load rebuilds it from the entries.
            m_listViewColumn.Items.Clear();
            m_listViewColumn.Columns.Clear();
            m_listViewColumn.Clear();
            foreach (CustomColumnInfo info in m_lstCustomColumn)
                m_listViewColumn.Items.Remove(info);
        }

        /// <summary>
        /// CancelButton click event handler.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleCancelButtonClickedEvent (object sender, EventArgs e)
        {
            // Leaves the host view untouched. The next PopulateCustomColInfoList call resets each
            // matched entry's display index and visibility from the host headers.
            m_listViewColumn.Items.Clear();
            m_listViewColumn.Columns.Clear();
            m_listViewColumn.Clear();
            foreach (CustomColumnInfo info in m_lstCustomColumn)
                m_listViewColumn.Items.Remove(info);
        }

        /// <summary>
        /// MoveUpButton click event handler.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void m_btnMoveUp_Click (object sender, EventArgs e)
        {
            // No lower bound check: the code relies on the button being disabled for rows 0 and 1,
            // as set in m_listViewColumn_ItemSelectionChanged. MultiSelect is off, so at most one
            // row is selected.
            int index;
            foreach (CustomColumnInfo item in m_listViewColumn.SelectedItems)
            {
                // Swaps display indexes with the row above. For example, a row at position 3 with
                // display index 3 gets 2, and the row at position 2 gets 3.
                index = item.Index;

                // change the Display Index after action.
                item.CustomDisplayIndex = item.CustomDisplayIndex - 1;

                CustomColumnInfo preItem = (CustomColumnInfo)m_listViewColumn.Items[index-1];
                preItem.CustomDisplayIndex = preItem.CustomDisplayIndex + 1;

                // Removing and reinserting a checked row raises ItemChecked; the flag keeps
                // CustomShow from toggling.
                m_ignoreNotifications = true;
                m_listViewColumn.Items.RemoveAt(index);
                m_listViewColumn.Items.Insert(index-1, item);
                m_ignoreNotifications = false;
                // Reselecting the moved row fires ItemSelectionChanged, which recomputes the move
                // button states for its new position.
                m_listViewColumn.Items[index-1].Selected = true;
                m_listViewColumn.Items[index - 1].EnsureVisible();
            }

            m_listViewColumn.Focus();
        }

        /// <summary>
        /// MoveDownButton click event handler.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void m_btnMoveDown_Click(object sender, EventArgs e)
        {
            CustomColumnInfo nextItem;
            int index;
            foreach (CustomColumnInfo item in m_listViewColumn.SelectedItems)
            {
                index = item.Index;
                // The last row cannot move down, so the method returns without any change.
                if ((m_listViewColumn.Items.Count - 1) == index)
                {
                    m_listViewColumn.Focus();
                    return;
                }

                // change the Display Index after action.
                item.CustomDisplayIndex = item.CustomDisplayIndex + 1;
                // Mirrors the move up swap. A row at display index 2 becomes 3, and the row below
                // it goes from 3 to 2.
                nextItem = (CustomColumnInfo)m_listViewColumn.Items[index+1];
                nextItem.CustomDisplayIndex = nextItem.CustomDisplayIndex - 1;

                m_ignoreNotifications = true;
                m_listViewColumn.Items.RemoveAt (index);
                m_listViewColumn.Items.Insert (index+1, item);
                m_ignoreNotifications = false;
                m_listViewColumn.Items[index + 1].Selected = true;
                m_listViewColumn.Items[index + 1].EnsureVisible();
            }

            m_listViewColumn.Focus();
        }

        /// <summary>
        /// ListViewColumn ItemChecked event handler.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void m_listViewColumn_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            CustomColumnInfo item = (CustomColumnInfo) e.Item;
            if (null == item) return;

            // Re-checking the display-index-0 row undoes any attempt to hide the first column.
            if (0 == item.CustomDisplayIndex)
                item.Checked = true;
            else
            {
                // Selecting the row keeps the move buttons in step with the row the user just
                // touched.
                item.Selected = true;

                // If we are changing a notification from an event handler ignorning the notifications will cause problems.
                if (m_ignoreNotifications)
                    return;

                // The handler toggles CustomShow rather than reading item.Checked, so it depends
                // on ignoring every check event this control raises itself.
                if (item.CustomShow)
                    item.CustomShow = false;
                else
                    item.CustomShow = true;
            }
        }

        /// <summary>
        /// ListViewColumn SelectedIndexChanged event handler.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void m_listViewColumn_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            int index;
            foreach (CustomColumnInfo item in m_listViewColumn.SelectedItems)
            {
                index = item.Index;

                // Rows 0 and 1 cannot move up, and row 0 cannot move down, so the first row keeps
                // its place. With 5 rows, row 1 can only move down and row 4 can only move up.
                if (1 >= index)
                    m_btnMoveUp.Enabled = false;
                else
                    m_btnMoveUp.Enabled = true;

                if ( ((m_listViewColumn.Items.Count - 1) == index) || (1 > index) )
                    m_btnMoveDown.Enabled = false;
                else
                    m_btnMoveDown.Enabled = true;
            }
        }

        #endregion

        #region properties
        /// <summary>
        /// Read only by PopulateCheckedListBox, so a value set after Load takes effect on the next
        /// Load.
        /// </summary>
        public bool ViewAllMode { set { m_listView_ViewAllMode = value; } }
        #endregion

        #region designer
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires Load to PopulateCheckedListBox and connects the move buttons, ItemChecked and
        /// ItemSelectionChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomColumnsControl));
            this.m_btnMoveUp = new System.Windows.Forms.Button();
            this.m_btnMoveDown = new System.Windows.Forms.Button();
            this.m_listViewColumn = new System.Windows.Forms.ListView();
            this.m_labelShowHideColumns = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // m_btnMoveUp
            //
            resources.ApplyResources(this.m_btnMoveUp, "m_btnMoveUp");
            this.m_btnMoveUp.Name = "m_btnMoveUp";
            this.m_btnMoveUp.UseVisualStyleBackColor = true;
            this.m_btnMoveUp.Click += new System.EventHandler(this.m_btnMoveUp_Click);
            //
            // m_btnMoveDown
            //
            resources.ApplyResources(this.m_btnMoveDown, "m_btnMoveDown");
            this.m_btnMoveDown.Name = "m_btnMoveDown";
            this.m_btnMoveDown.UseVisualStyleBackColor = true;
            this.m_btnMoveDown.Click += new System.EventHandler(this.m_btnMoveDown_Click);
            //
            // m_listViewColumn
            //
            this.m_listViewColumn.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            resources.ApplyResources(this.m_listViewColumn, "m_listViewColumn");
            this.m_listViewColumn.AutoArrange = false;
            this.m_listViewColumn.CheckBoxes = true;
            this.m_listViewColumn.FullRowSelect = true;
            this.m_listViewColumn.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_listViewColumn.HideSelection = false;
            this.m_listViewColumn.MultiSelect = false;
            this.m_listViewColumn.Name = "m_listViewColumn";
            this.m_listViewColumn.UseCompatibleStateImageBehavior = false;
            this.m_listViewColumn.View = System.Windows.Forms.View.Details;
            this.m_listViewColumn.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.m_listViewColumn_ItemChecked);
            this.m_listViewColumn.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.m_listViewColumn_ItemSelectionChanged);
            //
            // m_labelShowHideColumns
            //
            resources.ApplyResources(this.m_labelShowHideColumns, "m_labelShowHideColumns");
            this.m_labelShowHideColumns.Name = "m_labelShowHideColumns";
            //
            // CustomColumnsControl
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_labelShowHideColumns);
            this.Controls.Add(this.m_listViewColumn);
            this.Controls.Add(this.m_btnMoveDown);
            this.Controls.Add(this.m_btnMoveUp);
            this.Name = "CustomColumnsForm";
            this.Load += new System.EventHandler(this.CustomColumnsForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }

    /// <summary>
    /// A picker row is also the settings entry, so the same object sits in m_lstCustomColumn and in
    /// m_listViewColumn.Items. CustomName, not Text, is what every lookup matches on.
    /// </summary>
    internal class CustomColumnInfo : ListViewItem
    {
        #region private data
            string  m_name;
            /// <summary>
            /// The width is in header pixels and the display index is the header's DisplayIndex.
            /// </summary>
            int     m_width, m_displayIndex, m_index;
            bool    m_bShow;
        #endregion

        public CustomColumnInfo(string str) : base(str) { }

        #region properties
        public string CustomName { get {return m_name;} set { m_name=value;} }
        public int    CustomWidth { get {return m_width;} set { m_width=value;} }
        public int    CustomDisplayIndex { get {return m_displayIndex;} set { m_displayIndex=value;} }
        public int    CustomIndex { get { return m_index; } set { m_index = value; } }
        public bool   CustomShow { get { return m_bShow; } set { m_bShow = value; } }
        #endregion
    }
}
