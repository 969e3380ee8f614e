/*
 * Shows a two-pane WinForms control: markups in the upper list view and, in a lower pane that
 * starts collapsed, the comments of the selected markup. All data and actions go through an
 * IMarkupManagerController. The constructor subscribes to controller events. Most of these rebuild
 * the list through UpdateMarkupList, which clears the rows, adds one row per EC instance and then
 * reloads the comments, using m_lastSelectedMarkupId to restore the previous selection. Each row's
 * Tag holds "name;markup file;master file", and every reader of a row's file name depends on that
 * layout. Selection changes in the list are held back by a 40 ms timer before they are reported to
 * the controller. In-place edits start in markupListView_SubItemClicked, which saves the old cell
 * value in m_existingValue, and are written back in markupListView_SubItemEndEditing through the
 * controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Bentley.ECObjects.Instance;
using Bentley.UI.Drawing;
using Bentley.ECObjects.Schema;
using Bentley.GeometryNET;
using Bentley.UI.Controls.WinForms.ListViewEx;

namespace Bentley.Markup
    {
    /// <summary>
    /// Column positions are never hard-coded: every method looks up a column's index by its
    /// ColumnId key when it needs it, because the user can reorder and hide columns at any time.
    /// Per-row data lives on MarkupListViewItem.MarkupInstance and in the Tag string.
    /// </summary>
    public class MarkupManagerCoreControl : UserControl
        {
        /// <summary>
        /// Shared by all instances of the control and created lazily on the first call to
        /// GetLocalizedStringFromResourceManager.
        /// </summary>
        private static System.Resources.ResourceManager s_stringResourceManager;

        /// <summary>
        /// Console Markup Manager Form Constructor
        /// </summary>
        /// <param name="controller"></param>      
        public MarkupManagerCoreControl(IMarkupManagerController controller)
            {
            // The controller is needed from the first moment, because InitializeComponent asks it
            // for icons and menu visibility. A null controller is therefore rejected before
            // anything is built.
            if (null == controller)
                throw new ArgumentNullException("controller");

            // Must be assigned before InitializeComponent, which calls
            // m_controller.GetIconBitmapByName, IsMarkupOpeningAllowed and
            // IsMarkupEditingAllowedOnActive.
            m_controller = controller;

            InitializeComponent();

            // An empty string means "nothing remembered". UpdateCommentList calls
            // m_lastSelectedCommentId.Equals(""), and AddMarkupToList compares row tags against
            // m_lastSelectedMarkupId, so these fields must never stay null.
            m_lastSelectedMarkupId = "";        // Initialize this here
            m_lastSelectedCommentId = "";
            m_selectOpenMarkup = false;
            m_suppressSelectOpenMarkup = false;
            m_isSplitterMovedByUser = false;    // Initialize this here
            m_isSplitterInitialized = false;     // Initialize this here
            // markupListView_SubItemClicked does nothing while this is false. Each committed edit
            // sets it to false, and ClearMarkupList sets it back to true when the list is rebuilt.
            // This stops a second edit from starting on rows that are about to be replaced.
            m_allowInplaceEdit = true;
            m_lastSelectedMarkups = new StringCollection();

            // Runs after InitializeComponent because it sizes its per-column sort-type arrays from
            // the columns of both list views. It also runs again whenever the columns change.
            InitializeListViewSortManager();

            // These column controls must exist before PopulateListViewHdrContextMenu runs. That
            // method returns with an empty menu when the matching control is still null.
            this.m_showHideMarkupColumnsControl = new CustomColumnsControl(m_controller, this.markupListView);
            this.m_showHideCommentColumnsControl = new CustomColumnsControl(m_controller, this.commentListView);
            // The header menus are filled once here, and again each time they open (see the
            // Opening handlers), so their check marks follow later column changes.
            PopulateListViewHdrContextMenu(markupListViewHdrContextMenuStrip, ColumnListType.Markup);
            PopulateListViewHdrContextMenu(commentListViewHdrContextMenuStrip, ColumnListType.Comment);

            // hookup to controller events
            m_controller.MarkupCreatedEvent += new MarkupEventHandler(this.HandleMarkupCreatedEvent);
            m_controller.MarkupUpdatedEvent += new MarkupEventHandler(this.HandleMarkupUpdatedEvent);
            m_controller.DeleteMarkupsEvent += new EventHandler(this.HandleDeleteMarkupsEvent);
            m_controller.MarkupsDeletedEvent += new MultipleMarkupsEventHandler(this.HandleMarkupsDeletedEvent);
            m_controller.MarkupOpenedEvent += new MarkupEventHandler(this.HandleMarkupOpenedEvent);
            m_controller.MarkupClosedEvent += new MarkupEventHandler(this.HandleMarkupClosedEvent);
            m_controller.MarkupSelectionChangedEvent += new MultipleMarkupsEventHandler(this.HandleMarkupSelectionChangedEvent);
            // A list change clears the selection, telling the controller about it, before
            // rebuilding. Without this, rows that no longer exist could stay selected.
            m_controller.MarkupListChangedEvent += new System.EventHandler(this.HandleMarkupListChangedEvent);

            // The add-comment event exists only when the controller also implements
            // IMarkupCommentFormController. Without it, newCommentButton_Click falls back to
            // typing a comment straight into the comment list.
            IMarkupCommentFormController commentController = m_controller as IMarkupCommentFormController;
            if (null != commentController)
                commentController.AddMarkupCommentEvent += new AddMarkupCommentEventHandler(this.HandleAddNewMarkupCommentEvent);

            // update controls
            UpdateMarkupList();
            // Passing null makes UpdateMarkupControls ask the controller whether a markup model is
            // active, instead of using a forced value. This sets the first enabled state of the
            // buttons and menu items from the restored selection.
            UpdateMarkupControls(null);
            }



        /// <summary>
        /// Besides the designer components, this releases the list views' context menus and both
        /// column controls. It also removes and disposes the debounce timer when disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
            {
            if (disposing && (null != components))
                {
                components.Dispose();
                }

            base.Dispose(disposing);

            // markupListViewContextMenuStrip is created without the components container, so
            // components.Dispose does not reach it. The menus the list views hold are disposed
            // explicitly here instead.
            if (markupListView.ContextMenuStrip != null)
                markupListView.ContextMenuStrip.Dispose();

            if (commentListView.ContextMenuStrip != null)
                commentListView.ContextMenuStrip.Dispose();


            // Dispose of this control's members
            if (null != m_showHideMarkupColumnsControl)
                m_showHideMarkupColumnsControl.Dispose();

            if (null != m_showHideCommentColumnsControl)
                m_showHideCommentColumnsControl.Dispose();


            // The timer is created lazily on the first selection change, so it can still be null
            // if the user never changed the selection.
            if (disposing && (null != m_selectionChangeDelayTimer))
                {
                m_selectionChangeDelayTimer.Tick -= SelectionChangeDelayTimerTick;
                m_selectionChangeDelayTimer.Dispose();
                }
            }


        #region Method that handle controller events

        /// <summary>
        /// The whole list is rebuilt, then the new markup's row is selected with events on. The
        /// controller is notified, and comments and buttons follow the new row. The row is found by
        /// file and name, ignoring case.
        /// </summary>
        private void HandleMarkupCreatedEvent(object sender, string fileName, string markupName)
            {
            UpdateMarkupList();

            ListViewItem listViewItem = GetListViewItemForMarkup(fileName, markupName);
            if (null != listViewItem)
                {
                this.SelectMarkup(listViewItem.Tag.ToString(), true);
                }
            }


        /// <summary>
        /// Rebuilds the list and then selects the updated markup's row. A markup renamed by the
        /// update is looked up under the name passed in the event. If no row matches, the selection
        /// left by the rebuild stays.
        /// </summary>
        private void HandleMarkupUpdatedEvent(object sender, string fileName, string markupName)
            {
            UpdateMarkupList();

            ListViewItem listViewItem = GetListViewItemForMarkup(fileName, markupName);
            if (null != listViewItem)
                {
                this.SelectMarkup(listViewItem.Tag.ToString(), true);
                }
            }


        /// <summary>
        /// The selection is cleared before rebuilding, so nothing acts on rows that are about to
        /// disappear. The controller is told that the selection is now empty.
        /// </summary>
        private void HandleMarkupsDeletedEvent(object sender, IList<string> fileNames, IList<string> markupNames)
            {
            // Select no markup
            SelectMarkup(string.Empty, true);

            UpdateMarkupList();
            }


        /// <summary>
        /// Opening does not rebuild the list. It only selects the matching row, with events, and
        /// leaves the selection unchanged when no row matches.
        /// </summary>
        private void HandleMarkupOpenedEvent(object sender, string fileName, string markupName)
            {
            // Update UI to indicate that the Markup.dgn model is active,
            // by implicitly selecting the corresponding ListViewItem
            ListViewItem listViewItem = GetListViewItemForMarkup(fileName, markupName);
            if (null != listViewItem)
                {
                SelectMarkup(listViewItem.Tag.ToString(), true);
                }
            }


        /// <summary>
        /// Passing false computes the buttons as if no markup model were active, without asking the
        /// controller. The selection is then cleared without notifying the controller.
        /// </summary>
        private void HandleMarkupClosedEvent(object sender, string fileName, string markupName)
            {
            // Update UI to indicate that the Markup.dgn model is no longer active
            UpdateMarkupControls(false);

            // Select no markup
            SelectMarkup(string.Empty, false);
            }
        #endregion


        #region Private Methods
        // Method to update markup list
        private void UpdateMarkupList()
            {
            // ClearMarkupList ends any open edit and saves the single selected row's tag before
            // removing the rows. AddMarkupToList then reselects the row whose new tag equals that
            // saved tag. Each row gets m_controller.MasterFileName as the third field of its tag.
            ClearMarkupList();

            // Enumerate and populate markup list
            foreach (ECInstance markupDataInstance in m_controller.GetMarkupInstances())
                AddMarkupToList(m_controller.MasterFileName, markupDataInstance);


            // Update comment list
            UpdateCommentList();
            }


        /// <summary>
        /// Responds to selection changes reported by the controller, including ones this control
        /// sent through NotifyMarkupSelectionChanged. Comments are reloaded for the single selected
        /// markup (or cleared), button states are recomputed, and the selected rows are scrolled
        /// into view. The list's own selection is not changed here.
        /// </summary>
        private void HandleMarkupSelectionChangedEvent(object sender, IList<string> selectedMarkupFileNames, IList<string> selectedMarkupNames)
            {
            // Update comment list
            UpdateCommentList();

            // Update markup controls
            UpdateMarkupControls(null);

            // Ensure selected list view items are visible
            EnsureSelectedListViewItemsAreVisible();
            }


        /// <summary>
        /// Same order as HandleMarkupsDeletedEvent: first an empty selection with notification,
        /// then a full rebuild from the controller's current instances.
        /// </summary>
        private void HandleMarkupListChangedEvent(object sender, EventArgs args)
            {
            // Select no markup
            SelectMarkup(string.Empty, true);

            UpdateMarkupList();
            }


        /// <summary>
        /// The controller can ask this control to delete whatever is currently selected in the
        /// markup list, for example from a command outside the control.
        /// </summary>
        private void HandleDeleteMarkupsEvent(object sender, EventArgs e)
            {
            this.DeleteSelectedMarkups();
            }
        #endregion


        #region Handlers for "Delete", "Review", "Close" buttons
        /// <summary>
        /// Builds two lists in step from the selected rows: entry i of fileNames belongs with entry
        /// i of markupNames. Both go to the controller in one call. An empty selection returns
        /// before the wait cursor is shown.
        /// </summary>
        private void DeleteSelectedMarkups()
            {
            if (0 == markupListView.SelectedItems.Count)
                return;

            // Let the user know that something is happening
            Utilities.BeginWaitCursor();

            List<string> fileNames = new List<string>();
            List<string> markupNames = new List<string>();
            foreach (ListViewItem i in markupListView.SelectedItems)
                {
                string fileName;
                GetFileNameFromTag(out fileName, i.Tag.ToString());
                fileNames.Add(fileName);
                // The markup name is read from the first column's text, which AddMarkupToList sets
                // to the markup's name. The file comes from the middle field of the tag.
                markupNames.Add(i.SubItems[0].Text); 
                }

            // Delete the markups
            m_controller.DeleteMarkups(fileNames,markupNames);

            // Reset cursor
            Utilities.EndWaitCursor();
            }


        /// <summary>
        /// Uses only the first selected row, even when several are selected, and returns early when
        /// nothing is selected.
        /// </summary>
        private void SwitchToReviewMode()
            {
            if (0 == markupListView.SelectedItems.Count)
                return;

            // Let the user know that something is happening
            Utilities.BeginWaitCursor();

            ListViewItem listItem = markupListView.SelectedItems[0];
            string fileName;
            GetFileNameFromTag(out fileName, listItem.Tag.ToString());
            m_controller.SwitchToReviewMode(fileName, listItem.SubItems[0].Text);

            // Reset cursor
            Utilities.EndWaitCursor();
            }
        #endregion


        #region Utility methods

        /// <summary>
        /// Scans the rows in order and returns the first match, or null. The cheap name comparison
        /// on the first column runs first, and the tag is parsed only for rows whose name matches.
        /// Both comparisons ignore case using the current culture, so "NOTE" in "A.DGN" finds a row
        /// showing "Note" with file "a.dgn".
        /// </summary>
        private ListViewItem GetListViewItemForMarkup(string fileName, string markupName)
            {
            foreach (ListViewItem listViewItem in markupListView.Items)
                {
                if (listViewItem.SubItems[0].Text.Equals(markupName, StringComparison.CurrentCultureIgnoreCase))
                    {
                    string itemFileName;
                    GetFileNameFromTag(out itemFileName, listViewItem.Tag.ToString());
                    if (itemFileName.Equals(fileName, StringComparison.CurrentCultureIgnoreCase))
                        return listViewItem;
                    }
                }
            return null;
            }


        /// <summary>
        /// Gets a localized string for the specified control.
        /// It will first try with the controller. And if it's still not found,
        /// it will go back to the Console's string resource file.
        /// </summary>
        private string GetLocalizedString(MarkupManagerLocalizableStrings key)
            {
            // A controller string wins whenever it is non-empty. A null or empty result falls back
            // to this assembly's resources.
            string localizedString = m_controller.GetLocalizedString(key);
            if (!String.IsNullOrEmpty(localizedString))
                return localizedString;

            // The enum member's name is the resource key, so resource entries must be named
            // exactly like the MarkupManagerLocalizableStrings members.
            return GetLocalizedStringFromResourceManager(key.ToString());
            }


        /// <summary>
        /// Loads the "MarkupControlLocalizableStrings" resources from the executing assembly on
        /// first use. A missing key does not throw or return null. It returns a marked placeholder,
        /// so a missing "STR_Error" shows up on screen as "XX-STR_Error-XX".
        /// </summary>
        public static string GetLocalizedStringFromResourceManager(string key)
            {
            if (null == s_stringResourceManager)
                s_stringResourceManager = new ResourceManager("MarkupControlLocalizableStrings", System.Reflection.Assembly.GetExecutingAssembly());

            string localizedString = s_stringResourceManager.GetString(key);
            if (localizedString == null)
                return string.Format("XX-{0}-XX", key);
            else
                return localizedString;
            }

        #endregion

        public void OnUndocked(Control newParent)
            {
            }


        /// <summary>
        /// Determines the default splitter distance based on the current form settings.
        /// </summary>
        internal int DefaultSplitterDistance
            {
            // Integer arithmetic truncates: a height of 301 gives 602 / 3 = 200, and a height of
            // 300 also gives 200.
            get 
                { 
                // The top panel takes two thirds of the container height
                return (splitContainer.Height * 2)/3; 
                }
            }


        /// <summary>
        /// The Markup Controller class
        /// </summary>
        internal IMarkupManagerController Controller
            {
            get { return m_controller; }
            }


        /// <summary>
        /// Positions splitContainer by hand instead of calling base.OnLayout. The default layout
        /// pass and the Layout event therefore do not run for this control. The right edge uses
        /// ClientRectangle.Width, which equals Right because a client rectangle starts at 0.
        /// Example: a 400×300 client with top padding 5 and bottom padding 10 gives bounds from
        /// (0,5) to (400,290), a height of 285.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs args)
            {
            // Fill the client area, honoring the top and bottom padding
            Rectangle clientRect = this.ClientRectangle;
            splitContainer.Bounds = Rectangle.FromLTRB(clientRect.Left,
                                                       clientRect.Top + this.Padding.Top,
                                                       clientRect.Width,
                                                       clientRect.Bottom - this.Padding.Bottom);
            }


        protected override void OnVisibleChanged(EventArgs e)
            {
            base.OnVisibleChanged(e);

            // Each time the control becomes visible, the row for the active markup model is
            // selected without notifying the controller. Focus then moves to the list so keyboard
            // and context-menu actions apply to it.
            if (this.Visible)
                {
                SelectOpenMarkup();
                markupListView.Focus();
                }
            }
            

        /// <summary>
        /// Builds the child controls. The markup and comment list views live in the two split
        /// panels, the comment panel starts collapsed, and the toolbar holds the show-comments and
        /// new-comment buttons. Every in-place editor (text boxes, combos, date picker) is created
        /// hidden and parented to a split panel, and ListViewCustomColumns.StartEditing later
        /// places one over the clicked cell. Icons come from the controller; when it returns no
        /// image, the item has no image and only a black transparent colour is set. Visibility of
        /// the properties item depends on whether the controller implements
        /// IMarkupEditFormController.
        /// </summary>
        private void InitializeComponent()
            {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MarkupManagerCoreControl));
            this.splitContainer        = new System.Windows.Forms.SplitContainer();
            this.markupsToolStrip       = new Bentley.UI.Controls.WinForms.ToolBoxToolStrip();
            this.markupListView         = new ListViewCustomColumns(this, ColumnListType.Markup);
            this.markupNameTextBox = new System.Windows.Forms.TextBox();
            this.markupDescTextBox = new System.Windows.Forms.TextBox();
            this.markupStatusComboBox = new System.Windows.Forms.ComboBox();
            this.markupPriorityComboBox = new System.Windows.Forms.ComboBox();
            this.markupAssignedToTextBox = new System.Windows.Forms.TextBox();
            this.markupDueDatePicker = new System.Windows.Forms.DateTimePicker();
            this.markupReviewedByTextBox = new System.Windows.Forms.TextBox();
            this.markupApprovedByTextBox = new System.Windows.Forms.TextBox();
            this.markupFileNameTextBox = new System.Windows.Forms.TextBox();
            this.markupUser1ComboBox = new System.Windows.Forms.ComboBox();
            this.markupUser1TextBox = new System.Windows.Forms.TextBox();
            this.markupUser2ComboBox = new System.Windows.Forms.ComboBox();
            this.markupUser2TextBox = new System.Windows.Forms.TextBox();
            this.markupUser3ComboBox = new System.Windows.Forms.ComboBox();
            this.markupUser3TextBox = new System.Windows.Forms.TextBox();
            this.markupUser4ComboBox = new System.Windows.Forms.ComboBox();
            this.markupUser4TextBox = new System.Windows.Forms.TextBox();
            this.markupListViewHdrContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.markupListViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            this.markupOpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markupViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markupRenameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markupPropertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newCommentButton = new System.Windows.Forms.ToolStripButton();
            this.showCommentsButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.commentTextBox = new System.Windows.Forms.TextBox();
            this.reviewerTextBox = new System.Windows.Forms.TextBox();
            this.commentColumnHdr = new System.Windows.Forms.ColumnHeader();
            this.reviewerColumnHdr = new System.Windows.Forms.ColumnHeader();
            this.commentDateColumnHdr = new System.Windows.Forms.ColumnHeader();
            this.commentListView = new ListViewCustomColumns(this, ColumnListType.Comment);
            this.commentListViewHdrContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.markupsToolStrip.SuspendLayout();
            this.markupListView.SuspendLayout();
            this.commentListView.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.AutoSize = true;
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer.Panel2Collapsed = true;
            this.splitContainer.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.splitContainer_SplitterMoving);
            this.splitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer_SplitterMoved);
            this.splitContainer.SizeChanged += new EventHandler(splitContainer_SizeChanged);
            // 
            // markupsToolStrip
            // 
            this.markupsToolStrip.Name = "markupsToolStrip";
            this.markupsToolStrip.GripMargin = new System.Windows.Forms.Padding(3);
            this.markupsToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.markupsToolStrip.Dock = System.Windows.Forms.DockStyle.Top;
            this.markupsToolStrip.TabStop = true;
            this.markupsToolStrip.TabIndex = 1;
            this.markupsToolStrip.ImageScalingSize = new Size(23, 23);
            this.markupsToolStrip.Renderer = BentleyToolStripProfessionalRenderer.SharedInstance;
            this.markupsToolStrip.Items.AddRange(new ToolStripItem[] {
            this.showCommentsButton,
            this.newCommentButton});
            resources.ApplyResources(this.markupsToolStrip, "markupsToolStrip");

            // 
            // newCommentButton
            // 
            this.newCommentButton.Name = "newCommentButton";
            this.newCommentButton.Enabled = false;
            this.newCommentButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Image image = m_controller.GetIconBitmapByName(MarkupManagerIconBitmapNames.CreateMarkupComment, new Size(24, 24));
            this.newCommentButton.Click += new System.EventHandler(this.newCommentButton_Click);
            resources.ApplyResources(this.newCommentButton, "newCommentButton");
            if (null != image)
                {
                this.newCommentButton.Image = image;
                }
            else
                {
                newCommentButton.ImageTransparentColor = Color.Black;
                }

            // 
            // showCommentsButton
            // 
            this.showCommentsButton.Name = "showCommentsButton";
            this.showCommentsButton.Enabled = true;
            this.showCommentsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            image = m_controller.GetIconBitmapByName(MarkupManagerIconBitmapNames.PanelHorizontal, new Size(24, 24));
            this.showCommentsButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.showCommentsButton.Click += new System.EventHandler(this.showCommentsButton_Click);
            resources.ApplyResources(this.showCommentsButton, "showCommentsButton");
            if (null != image)
                {
                this.showCommentsButton.Image = image;
                }
            else                                    
                {
                showCommentsButton.ImageTransparentColor = Color.Black;
                }


            // 
            // markupListView
            // 
            this.markupListView.Name = "markupListView";
            this.markupListView.AllowColumnReorder = true;
            resources.ApplyResources(this.markupListView, "markupListView");
            this.markupListView.UseCompatibleStateImageBehavior = true;
            this.markupListView.View = View.Details;
            this.markupListView.AutoSize = true;
            this.markupListView.Dock = DockStyle.Fill;
            this.markupListView.TabStop = true;
            this.markupListView.HideSelection = false;
            this.markupListView.TabIndex = 2;
            this.markupListView.OwnerDraw = true;
            this.markupListView.CheckBoxes = false;
            this.markupListView.SetContextMenu(markupListViewContextMenuStrip);
            this.markupListView.SetHeaderContextMenu(markupListViewHdrContextMenuStrip);
            this.markupListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.markupListView.FullRowSelect = true;
            this.markupListView.SelectedIndexChanged += new System.EventHandler(this.markupListView_SelectedIndexChanged);
            this.markupListView.Click += new System.EventHandler(this.markupListView_Click);
            this.markupListView.DoubleClick += new System.EventHandler(this.markupListView_DoubleClick);
            this.markupListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.markupListView_KeyDown);
            this.markupListView.ColumnRightClick += new Bentley.UI.Controls.WinForms.ListViewEx.ListViewExRightClickEventHandler(this.markupListView.listView_ColumnRightClick);
            this.markupListView.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.markupListView.listView_ColumnReordered);
            this.markupListView.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.markupOrCommentListView_ColumnReordered);
            this.markupListView.EditMode = ListViewEditMode.DelayedClick;
            this.markupListView.SubItemClicked += new SubItemEventHandler(this.markupListView_SubItemClicked);
            this.markupListView.SubItemEndEditing += new SubItemEndEditingEventHandler(this.markupListView_SubItemEndEditing);


            //
            // markupNameTextBox
            //
            this.markupNameTextBox.Hide();
            this.markupNameTextBox.Parent = this.splitContainer.Panel1;
            this.markupNameTextBox.MaxLength = 511;

            //
            // markupDescTextBox
            //
            this.markupDescTextBox.Hide();
            this.markupDescTextBox.Parent = this.splitContainer.Panel1;
            this.markupDescTextBox.MaxLength = 511;

            //
            // markupStatusComboBox
            //
            this.markupStatusComboBox.Hide();
            this.markupStatusComboBox.Parent = this.splitContainer.Panel1;
            this.markupStatusComboBox.AllowDrop = true;
            this.markupStatusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.markupStatusComboBox.DropDownClosed += new System.EventHandler(comboBox_DropDownClosed);
            this.markupStatusComboBox.FormattingEnabled = true;

            //
            // markupPriorityComboBox
            //
            this.markupPriorityComboBox.Hide();
            this.markupPriorityComboBox.Parent = this.splitContainer.Panel1;
            this.markupPriorityComboBox.AllowDrop = true;
            this.markupPriorityComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.markupPriorityComboBox.DropDownClosed += new System.EventHandler(comboBox_DropDownClosed);
            this.markupPriorityComboBox.FormattingEnabled = true;

            //
            // markupUser1ComboBox
            //
            this.markupUser1ComboBox.Hide();
            this.markupUser1ComboBox.Parent = this.splitContainer.Panel1;
            this.markupUser1ComboBox.AllowDrop = true;
            this.markupUser1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.markupUser1ComboBox.DropDownClosed += new System.EventHandler(comboBox_DropDownClosed);
            this.markupUser1ComboBox.FormattingEnabled = true;

            //
            // markupUser1TextBox
            //
            this.markupUser1TextBox.Hide();
            this.markupUser1TextBox.Parent = this.splitContainer.Panel1;

            //
            // markupUser2ComboBox
            //
            this.markupUser2ComboBox.Hide();
            this.markupUser2ComboBox.Parent = this.splitContainer.Panel1;
            this.markupUser2ComboBox.AllowDrop = true;
            this.markupUser2ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.markupUser2ComboBox.DropDownClosed += new System.EventHandler(comboBox_DropDownClosed);
            this.markupUser2ComboBox.FormattingEnabled = true;

            //
            // markupUser2TextBox
            //
            this.markupUser2TextBox.Hide();
            this.markupUser2TextBox.Parent = this.splitContainer.Panel1;


            //
            // markupUser3ComboBox
            //
            this.markupUser3ComboBox.Hide();
            this.markupUser3ComboBox.Parent = this.splitContainer.Panel1;
            this.markupUser3ComboBox.AllowDrop = true;
            this.markupUser3ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.markupUser3ComboBox.DropDownClosed += new System.EventHandler(comboBox_DropDownClosed);
            this.markupUser3ComboBox.FormattingEnabled = true;

            //
            // markupUser3TextBox
            //
            this.markupUser3TextBox.Hide();
            this.markupUser3TextBox.Parent = this.splitContainer.Panel1;

            //
            // markupUser4ComboBox
            //
            this.markupUser4ComboBox.Hide();
            this.markupUser4ComboBox.Parent = this.splitContainer.Panel1;
            this.markupUser4ComboBox.AllowDrop = true;
            this.markupUser4ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.markupUser4ComboBox.DropDownClosed += new System.EventHandler(comboBox_DropDownClosed);
            this.markupUser4ComboBox.FormattingEnabled = true;

            //
            // markupUser4TextBox
            //
            this.markupUser4TextBox.Hide();
            this.markupUser4TextBox.Parent = this.splitContainer.Panel1;

            //
            // markupAssignedToTextBox
            //
            this.markupAssignedToTextBox.Hide();
            this.markupAssignedToTextBox.Parent = this.splitContainer.Panel1;

            //
            // markupDueDatePicker
            //
            this.markupDueDatePicker.Hide();
            this.markupDueDatePicker.Parent = this.splitContainer.Panel1;
            this.markupDueDatePicker.Format = DateTimePickerFormat.Short;
            this.markupDueDatePicker.ShowCheckBox = true;

            //
            // markupReviewedByTextBox
            //
            this.markupReviewedByTextBox.Hide();
            this.markupReviewedByTextBox.Parent = this.splitContainer.Panel1;

            //
            // markupApprovedByTextBox
            //
            this.markupApprovedByTextBox.Hide();
            this.markupApprovedByTextBox.Parent = this.splitContainer.Panel1;

            //
            // markupFileNameTextBox
            //
            this.markupFileNameTextBox.ReadOnly = true;
            this.markupFileNameTextBox.Hide();
            this.markupFileNameTextBox.Parent = this.splitContainer.Panel1;


            // 
            // markupListViewContextMenuStrip
            // 
            this.markupListViewContextMenuStrip.Items.AddRange(new ToolStripMenuItem[] {
            this.markupViewMenuItem,
            this.markupOpenMenuItem,
            this.markupRenameMenuItem,
            this.markupPropertiesMenuItem});
            this.markupListViewContextMenuStrip.Renderer = Bentley.UI.Drawing.BentleyToolStripProfessionalRenderer.SharedInstance;
            resources.ApplyResources(this.markupListViewContextMenuStrip, "markupListViewContextMenuStrip");
            // 
            // markupOpenMenuItem
            // 
            this.markupOpenMenuItem.Enabled = false;
            this.markupOpenMenuItem.Visible = m_controller.IsMarkupOpeningAllowed();
            this.markupOpenMenuItem.Click += new EventHandler(markupOpenMenuItem_Click);
            this.markupOpenMenuItem.Visible = true;
            resources.ApplyResources(this.markupOpenMenuItem, "markupOpenMenuItem");
            image = m_controller.GetIconBitmapByName(MarkupManagerIconBitmapNames.MarkupDialog, new Size(24, 24));
            if (null != image)
                {
                this.markupOpenMenuItem.Image = image;
                }
            else
                {
                markupOpenMenuItem.ImageTransparentColor = Color.Black;
                }


            // 
            // markupViewMenuItem
            // 
            this.markupViewMenuItem.Enabled = false;
            this.markupViewMenuItem.Visible = true;
            this.markupViewMenuItem.Click += new EventHandler(markupViewMenuItem_Click);
            resources.ApplyResources(this.markupViewMenuItem, "markupViewMenuItem");
            image = m_controller.GetIconBitmapByName(MarkupManagerIconBitmapNames.MarkupPlacemark, new Size(24, 24));
            if (null != image)
                {
                this.markupViewMenuItem.Image = image;
                }
            else
                {
                markupViewMenuItem.ImageTransparentColor = Color.Black;
                }


            // 
            // markupRenameMenuItem 
            // 
            this.markupRenameMenuItem.Enabled = true;
            this.markupRenameMenuItem.Visible = m_controller.IsMarkupEditingAllowedOnActive();
            this.markupRenameMenuItem.Click += new EventHandler(markupRenameMenuItem_Click);
            resources.ApplyResources(this.markupRenameMenuItem, "markupRenameMenuItem");

            // 
            // markupPropertiesMenuItem 
            // 
            IMarkupEditFormController editController = m_controller as IMarkupEditFormController;
            this.markupPropertiesMenuItem.Enabled = false;
            if (null == editController)
                {
                this.markupPropertiesMenuItem.Visible = false;
                }
            else
                {
                this.markupPropertiesMenuItem.Visible = true;
                this.markupPropertiesMenuItem.Click += new EventHandler(markupPropertiesMenuItem_Click);
                resources.ApplyResources(this.markupPropertiesMenuItem, "markupPropertiesMenuItem");
                image = m_controller.GetIconBitmapByName(MarkupManagerIconBitmapNames.Properties, new Size(24, 24));
                if (null != image)
                    {
                    this.markupPropertiesMenuItem.Image = image;
                    }
                else
                    {
                    markupViewMenuItem.ImageTransparentColor = Color.Black;
                    }
                }

            // 
            // markupListViewHdrContextMenuStrip
            // 
            this.markupListViewHdrContextMenuStrip.Name = "markupListViewHdrContextMenuStrip";
            this.markupListViewHdrContextMenuStrip.ShowCheckMargin = true;
            this.markupListViewHdrContextMenuStrip.ShowImageMargin = false;
            resources.ApplyResources(this.markupListViewHdrContextMenuStrip, "markupListViewHdrContextMenuStrip");
            this.markupListViewHdrContextMenuStrip.Opening += new CancelEventHandler(this.markupListViewHdrContextMenuStrip_Opening);

            // 
            // commentTextBox
            // 
            this.commentTextBox.Hide();
            this.commentTextBox.Parent = this.splitContainer.Panel2;

            // 
            // reviewerTextBox
            // 
            this.reviewerTextBox.Hide();
            this.reviewerTextBox.Parent = this.splitContainer.Panel2;
            
            // 
            // commentColumnHdr
            // 
            resources.ApplyResources(commentColumnHdr, "commentColumnHdr");
            resources.ApplyResources(reviewerColumnHdr, "reviewerColumnHdr");
            resources.ApplyResources(commentDateColumnHdr, "commentDateColumnHdr");

            // 
            // commentListView
            // 
            this.commentListView.AllowColumnReorder = true;
            resources.ApplyResources(this.commentListView, "commentListView");
            this.commentListView.Name = "commentListView";
            this.commentListView.UseCompatibleStateImageBehavior = true;
            this.commentListView.View = View.Details;
            this.commentListView.AutoSize = true;
            this.commentListView.Dock = DockStyle.Fill;
            this.commentListView.TabStop = true;
            this.commentListView.TabIndex = 4;
            this.commentListView.FullRowSelect = true;
            this.commentListView.HideSelection = false;
            this.commentListView.SetHeaderContextMenu(commentListViewHdrContextMenuStrip);
            this.commentListView.SelectedIndexChanged += new System.EventHandler(this.commentListView_SelectedIndexChanged);
            this.commentListView.DoubleClick += new System.EventHandler(this.commentListView_DoubleClick);
            this.commentListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.commentListView_KeyDown);
            this.commentListView.ColumnRightClick += new Bentley.UI.Controls.WinForms.ListViewEx.ListViewExRightClickEventHandler(this.commentListView.listView_ColumnRightClick);
            this.commentListView.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.commentListView.listView_ColumnReordered);
            this.commentListView.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.markupOrCommentListView_ColumnReordered);
            this.commentListView.SubItemEndEditing += new SubItemEndEditingEventHandler(this.commentListView_SubItemEndEditing);


            // 
            // commentListViewHdrContextMenuStrip
            // 
            this.commentListViewHdrContextMenuStrip.Name = "commentListViewHdrContextMenuStrip";
            this.commentListViewHdrContextMenuStrip.ShowCheckMargin = true;
            this.commentListViewHdrContextMenuStrip.ShowImageMargin = false;
            resources.ApplyResources(this.commentListViewHdrContextMenuStrip, "commentListViewHdrContextMenuStrip");
            this.commentListViewHdrContextMenuStrip.Opening += new CancelEventHandler(this.commentListViewHdrContextMenuStrip_Opening);

            // 
            // MarkupManagerForm
            // 
            this.Name = "MarkupManagerForm";
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.Resize += new System.EventHandler(this.markupManagerForm_Resize);


            resources.ApplyResources(this, "$this");
            this.splitContainer.Panel1.Controls.Add(this.markupListView);
            this.splitContainer.Panel1.Controls.Add(this.markupsToolStrip);
            this.splitContainer.Panel2.Controls.Add(this.commentListView);

            this.Controls.Add(this.splitContainer);
            this.markupsToolStrip.ResumeLayout(false);
            this.markupListView.ResumeLayout(false);
            this.commentListView.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

            }

        /// <summary>
        /// Appends the item at the end of the markup toolbar. When addSeparatorBefore is set, a
        /// separator is appended first.
        /// </summary>
        public 
        void AddButtonToToolStrip(ToolStripItem item,
                                     bool addSeparatorBefore,
                                     bool addSeparatorAfter)
            {
            if (addSeparatorBefore)
                {
                ToolStripSeparator separator = new ToolStripSeparator();
                markupsToolStrip.Items.Add(separator);
                }

            markupsToolStrip.Items.Add(item);
            }


        public
        void AddButtonToToolStripAtIndex(ToolStripItem item,
                                         int index,
                                         bool addSeparatorBefore,
                                         bool addSeparatorAfter)
            {
            // An index past the end is clamped to Count, so with 3 items an index of 10 becomes 3
            // and the item is appended. A negative index is not clamped, and
            // ToolStripItemCollection.Insert rejects it with an exception.
            int itemIndex = index;
            if (index > markupsToolStrip.Items.Count)
                itemIndex = markupsToolStrip.Items.Count;

            if (addSeparatorBefore)
                {
                ToolStripSeparator separator = new ToolStripSeparator();
                markupsToolStrip.Items.Insert(itemIndex, separator);
                }

            markupsToolStrip.Items.Insert(itemIndex, item);

            if (addSeparatorAfter)
                {
                ToolStripSeparator separator = new ToolStripSeparator();
                markupsToolStrip.Items.Insert(itemIndex+1, separator);
                }
            }


        /// <summary>
        /// Appends to the context menu of the markup rows, after the view, open, rename and
        /// properties items built in InitializeComponent.
        /// </summary>
        public
        void AddItemToContextMenu(  ToolStripMenuItem menuItem)
            {
            markupListViewContextMenuStrip.Items.Add(menuItem);
            }


        public
        void AddItemToContextMenuAtIndex( ToolStripMenuItem menuItem, 
                                          int index)
            {
            // Same clamping as AddButtonToToolStripAtIndex: with the 4 built-in items, an index of
            // 9 becomes 4 and the item goes last. A negative index is passed through and rejected
            // by Insert.
            int intemIndex = index;
            if (index > markupListViewContextMenuStrip.Items.Count)
                intemIndex = markupListViewContextMenuStrip.Items.Count;

            markupListViewContextMenuStrip.Items.Insert(intemIndex,menuItem);
            }
 


        #region Event handlers

        private void markupManagerForm_Resize(object sender, EventArgs e)
            {
            // ResizeSplitter returns at once until m_isSplitterInitialized has been set by
            // InitializeSplitter.
            this.ResizeSplitter();
            }

        void markupManagerForm_Closing( object sender, FormClosingEventArgs e)
            {
            // The close is never cancelled here. FormIsClosing is raised only when someone has
            // subscribed to it, with empty EventArgs and this control as the sender.
            e.Cancel = false;

            if (null != FormIsClosing)
                FormIsClosing(this, new EventArgs());
            }

        #region Handlers for list view header context menus

        private void markupListViewHdrContextMenuStrip_Opening(object sender, CancelEventArgs e)
            {
            // The menu is rebuilt on every opening so each check mark matches the column's current
            // CustomShow flag, even after changes made in the column form.
            PopulateListViewHdrContextMenu((ContextMenuStrip)sender, ColumnListType.Markup);
            }


        /// <summary>
        /// Clears the menu, then adds one check-on-click item per custom column, with text
        /// CustomName and checked state CustomShow. After a separator come "Show All" and, only
        /// when the controller implements ICustomColumnsController, "More". When the column control
        /// or its list is null, the menu is left empty. The click handlers look columns up by item
        /// text, so column names must be unique to toggle the right one.
        /// </summary>
        private void PopulateListViewHdrContextMenu(ContextMenuStrip hdrContextMenuStrip, ColumnListType colListType)
            {
            ToolStripMenuItem  col;
            ToolStripMenuItem  more;
            hdrContextMenuStrip.Items.Clear();

            List<CustomColumnInfo> customColsList = null;
            if (ColumnListType.Markup == colListType)
                {
                if (null != m_showHideMarkupColumnsControl)
                    customColsList = m_showHideMarkupColumnsControl.GetCustomColList();
                }

            else if (ColumnListType.Comment == colListType)
                {
                if (null != m_showHideCommentColumnsControl)
                    customColsList = m_showHideCommentColumnsControl.GetCustomColList();
                }

            if (null == customColsList)
                return;

            

            foreach (CustomColumnInfo customColInfo in customColsList)
                {
                col = new ToolStripMenuItem();
                col.Text = customColInfo.CustomName;
                col.CheckOnClick = true;
                col.Checked = customColInfo.CustomShow;

                if (ColumnListType.Markup == colListType)
                    col.Click += new EventHandler(this.markupListViewHdrContextMenuItem_Click);
                else                   
                    col.Click += new EventHandler(this.commentListViewHdrContextMenuItem_Click);

                // The column shown at display position 0 cannot be toggled here, which keeps the
                // first visible column from being hidden through this menu.
                if (customColInfo.CustomDisplayIndex == 0)
                    col.Enabled = false;

                hdrContextMenuStrip.Items.Add(col);
                }


            ToolStripSeparator sep = new ToolStripSeparator();
            hdrContextMenuStrip.Items.Add(sep);

            // Show All
            ToolStripMenuItem showAll = new ToolStripMenuItem();
            showAll.Text = GetLocalizedString(MarkupManagerLocalizableStrings.LABEL_HeaderContextMenuItemShowAll);

            if (ColumnListType.Markup == colListType)
                showAll.Click += new EventHandler(this.markupListViewHdrContextMenuItemShowAll_Click);
            else              
                showAll.Click += new EventHandler(this.commentListViewHdrContextMenuItemShowAll_Click);
            hdrContextMenuStrip.Items.Add(showAll);


            // "More" opens the controller's column-selection form, so it is offered only when the
            // controller can show one.
            if (m_controller is ICustomColumnsController)
                {
                // More - to bring up Select Columns dialog
                more = new ToolStripMenuItem();
                more.Text = GetLocalizedString(MarkupManagerLocalizableStrings.LABEL_HeaderContextMenuItemMore);

                if (ColumnListType.Markup == colListType)
                    more.Click += new EventHandler(this.markupListViewHdrContextMenuItemList_Click);
                else                   
                    more.Click += new EventHandler(this.commentListViewHdrContextMenuItemList_Click);
                hdrContextMenuStrip.Items.Add(more);
                }
            }


        /// <summary>
        /// CheckOnClick toggles Checked before Click is raised, so menuItem.Checked is already the
        /// new state. The column is found by the item's text and then the list view is refreshed.
        /// </summary>
        private void markupListViewHdrContextMenuItem_Click(object sender, EventArgs e)
            {
            ToolStripMenuItem menuItem = (ToolStripMenuItem) sender;

            CustomColumnInfo customCol = null;
            if (null != m_showHideMarkupColumnsControl)
                {
                m_showHideMarkupColumnsControl.GetCustomColItem(ref customCol, menuItem.Text);
                customCol.CustomShow = menuItem.Checked;
                m_showHideMarkupColumnsControl.UpdateListView();
                }
            }


        /// <summary>
        /// Every custom column is marked visible and the list view is refreshed once, after the
        /// loop rather than per column.
        /// </summary>
        private void markupListViewHdrContextMenuItemShowAll_Click(object sender, EventArgs e)
            {
            if (null == m_showHideMarkupColumnsControl)
                return;


            List<CustomColumnInfo> customCols = m_showHideMarkupColumnsControl.GetCustomColList();
            if (null == customCols)
                return;


            foreach (CustomColumnInfo customCol in customCols)
                customCol.CustomShow = true;            

            m_showHideMarkupColumnsControl.UpdateListView();
            }


        /// <summary>
        /// The list's current ViewAll mode is copied to the column control before the form is
        /// shown. The sort managers are rebuilt afterwards because their sort-type arrays are sized
        /// and indexed by the current columns.
        /// </summary>
        private void markupListViewHdrContextMenuItemList_Click(object sender, EventArgs e)
            {

            if (null == m_showHideMarkupColumnsControl)
                return;

            ICustomColumnsController columnsController = m_controller as ICustomColumnsController;
            if (null == columnsController)
                return;

            m_showHideMarkupColumnsControl.ViewAllMode = this.markupListView.ViewAll;
            columnsController.ShowCustomColumnsForm(m_showHideMarkupColumnsControl);
            InitializeListViewSortManager();
            }


        /// <summary>
        /// Comment-list counterpart of markupListViewHdrContextMenuStrip_Opening.
        /// </summary>
        private void commentListViewHdrContextMenuStrip_Opening(object sender, CancelEventArgs e)
            {
            PopulateListViewHdrContextMenu((ContextMenuStrip)sender, ColumnListType.Comment);
            }


        /// <summary>
        /// Comment-list counterpart of markupListViewHdrContextMenuItem_Click: the item's text
        /// selects the column, and its already-toggled Checked state becomes CustomShow.
        /// </summary>
        private void commentListViewHdrContextMenuItem_Click(object sender, EventArgs e)
            {
            ToolStripMenuItem menuItem = (ToolStripMenuItem) sender;

            CustomColumnInfo customCol = null;
            if (null != m_showHideCommentColumnsControl)
                {
                m_showHideCommentColumnsControl.GetCustomColItem(ref customCol, menuItem.Text);
                customCol.CustomShow = menuItem.Checked;
                m_showHideCommentColumnsControl.UpdateListView();
                }

            }


        /// <summary>
        /// Makes every comment column visible and refreshes the comment list view once.
        /// </summary>
        private void commentListViewHdrContextMenuItemShowAll_Click(object sender, EventArgs e)
            {
            if (null == m_showHideCommentColumnsControl)
                return;


            List<CustomColumnInfo> customCols = m_showHideCommentColumnsControl.GetCustomColList();

            if (null == customCols)
                return;


            foreach (CustomColumnInfo customCol in customCols)
                customCol.CustomShow = true;            

            m_showHideCommentColumnsControl.UpdateListView();
            }


        /// <summary>
        /// Comment-list counterpart of markupListViewHdrContextMenuItemList_Click, which also
        /// rebuilds both sort managers afterwards.
        /// </summary>
        private void commentListViewHdrContextMenuItemList_Click(object sender, EventArgs e)
            {

            if (null == m_showHideCommentColumnsControl)
                return;

            ICustomColumnsController columnsController = m_controller as ICustomColumnsController;
            if (null == columnsController)
                return;

            m_showHideCommentColumnsControl.ViewAllMode = this.commentListView.ViewAll;
            columnsController.ShowCustomColumnsForm(m_showHideCommentColumnsControl);

            InitializeListViewSortManager();
           }
        #endregion

        #region Handlers that extract information from a ListViewItem tag

        // The tag is "<markup name>;<markup file name>;<master file name>"
        internal static void GetFileNameFromTag(out string fileName, string tag)
            {
            // Works from the end of the tag. Example: "Note;a.dgn;m.dgn" loses everything from its
            // last ';' to give "Note;a.dgn", and the text after that string's last ';' is "a.dgn".
            // A ';' inside the markup name does not disturb the result, but one inside either file
            // name does. A tag with no ';' makes Substring throw.
            string tagWithoutLast = tag.Substring(0, tag.LastIndexOf(';'));
            fileName = tagWithoutLast.Substring(tagWithoutLast.LastIndexOf(';') + 1);
            }


        private void GetFirstSelectedMarkup(out string fileName, out string markupName)
            {
            // Precondition: at least one row is selected, otherwise SelectedItems[0] throws.
            // Callers check the count themselves or run from menu items that UpdateMarkupControls
            // enables only with exactly one selection.
            ListViewItem selectedListViewItem = markupListView.SelectedItems[0];
            markupName = selectedListViewItem.SubItems[0].Text;
            string currentTag = selectedListViewItem.Tag.ToString();
            GetFileNameFromTag(out fileName, currentTag);
            }


        /// <summary>
        /// Always hands back fresh lists, even when nothing is selected, so the results can go
        /// straight to NotifyMarkupSelectionChanged. The two lists match by index, and the return
        /// value is the number of selected rows.
        /// </summary>
        private int GetSelectedMarkups(out IList<String> selectedMarkupFileNames, out IList<String> selectedMarkupNames)
            {
            selectedMarkupFileNames = new List<String>();
            selectedMarkupNames = new List<String>();

            if (0 == markupListView.SelectedItems.Count)
                return 0;

            foreach (ListViewItem listItem in markupListView.SelectedItems)
                {
                string markupName = listItem.SubItems[0].Text;
                string currentTag = listItem.Tag.ToString();
                string fileName;
                GetFileNameFromTag(out fileName, currentTag);

                selectedMarkupFileNames.Add(fileName);
                selectedMarkupNames.Add(markupName);              
                }

            return markupListView.SelectedItems.Count;
            } 
        #endregion

        #region Markup View, Open and Review Handlers

        /// <summary>
        /// Reached from the view menu item, which is enabled only with exactly one row selected,
        /// and from a double-click on a single row when opening is not allowed.
        /// </summary>
        private void ApplyMarkupSavedView()
            {
            // Let the user know that something is happening
            Utilities.BeginWaitCursor();

            // Get the selected ListViewItem
            string markupName;
            string fileName;
            GetFirstSelectedMarkup(out fileName, out markupName);

            m_controller.ApplyMarkupSavedView(fileName, markupName);

            // Reset cursor
            Utilities.EndWaitCursor();
            }


        /// <summary>
        /// A successful open sets m_selectOpenMarkup (unless a properties dialog has set the
        /// one-time suppression). The next rebuild in AddMarkupToList then selects the row of the
        /// model that is now active.
        /// </summary>
        private void OpenSelectedMarkup()
            {
            // Let the user know that something is happening
            Utilities.BeginWaitCursor();

            // Get the selected ListViewItem
            string markupName;
            string fileName;
            GetFirstSelectedMarkup(out fileName, out markupName);

            if (m_controller.OpenMarkup(fileName, markupName))
                SelectOpenMarkup(true);      // Ensures correct ListViewItem is selected when screen is refreshed

            // Reset cursor
            Utilities.EndWaitCursor();
            }


        private void ShowMarkupPreview(bool show)
            {
            if (show)
                {
                // Get the selected ListViewItem
                string markupName;
                string fileName;
                GetFirstSelectedMarkup(out fileName, out markupName);

                string str = string.Format("\"{0}\" \"{1}\"", markupName, fileName);

                Utilities.BeginWaitCursor();

                // Reset cursor
                Utilities.EndWaitCursor();
                }

            }
        #endregion

        #region Handlers for controls in markup list

        /// <summary>
        /// SelectedIndexChanged can fire several times for one user action, for example once for
        /// the deselected row and once for the newly selected one. Each event restarts a 40 ms
        /// countdown, so the controller hears once, 40 ms after the last change.
        /// </summary>
        private void markupListView_SelectedIndexChanged(object sender, EventArgs e)
            {
            if (null == m_selectionChangeDelayTimer)
                {
                m_selectionChangeDelayTimer = new System.Windows.Forms.Timer();
                m_selectionChangeDelayTimer.Tick += new EventHandler(SelectionChangeDelayTimerTick);
                m_selectionChangeDelayTimer.Interval = 40;
                }

            // Reschedule timer
            m_selectionChangeDelayTimer.Enabled = false;
            // Turning Enabled off and back on restarts the WinForms timer from zero instead of
            // letting an earlier countdown finish.
            m_selectionChangeDelayTimer.Enabled = true;
            }


        /// <summary>
        /// The timer is stopped first so each burst produces exactly one tick. The selection is
        /// read at tick time, so the controller sees the final state of the burst.
        /// </summary>
        private void SelectionChangeDelayTimerTick(object sender, EventArgs e)
            {
            // Stop the timer
            m_selectionChangeDelayTimer.Enabled = false;

            // Notify that selection for the list has changed
            IList<String> selectedMarkupNames;
            IList<String> selectedMarkupFileNames;
            GetSelectedMarkups(out selectedMarkupFileNames, out selectedMarkupNames);
            m_controller.NotifyMarkupSelectionChanged(selectedMarkupFileNames, selectedMarkupNames);
            }


        /// <summary>
        /// For a single selection, Up and Down are handled here instead of by the list: the
        /// selection is cleared, the old row is redrawn, the neighbouring row is selected and
        /// scrolled into view. With several rows selected the default handling stays. Ctrl+A
        /// selects every row, and Delete removes the selected markups without confirmation. A key
        /// already suppressed by another handler is ignored.
        /// </summary>
        private void markupListView_KeyDown(object sender, KeyEventArgs e)
            {
            if (e.SuppressKeyPress == true)
                return;

            if (e.KeyCode == Keys.Down)
                {
                if ((0 < markupListView.Items.Count) && (markupListView.SelectedItems.Count == 1))
                    {
                    int index = markupListView.SelectedIndices[0];
                    if (index < (markupListView.Items.Count - 1))
                        {
                        markupListView.SelectedItems.Clear();
                        // The list is owner-drawn, so the row that lost its selection is redrawn
                        // at once and does not keep a stale highlight.
                        markupListView.RedrawItems(index, index, false);

                        markupListView.SelectedIndices.Add(index + 1);
                        markupListView.EnsureVisible(index + 1);
                        }
                    // The key is suppressed even at the first or last row, where the selection
                    // does not move, so the list's own navigation never runs for a single
                    // selection.
                    e.SuppressKeyPress = true;
                    }
                }
            else if (e.KeyCode == Keys.Up)
                {
                if ((0 < markupListView.Items.Count) && (markupListView.SelectedItems.Count == 1))
                    {
                    int index = markupListView.SelectedIndices[0];
                    if (index > 0)
                        {
                        markupListView.SelectedItems.Clear();
                        markupListView.RedrawItems(index, index, false);
                        markupListView.SelectedIndices.Add(index - 1);
                        markupListView.EnsureVisible(index - 1);
                        }
                    e.SuppressKeyPress = true;
                    }
                }
            else if (e.KeyCode == Keys.A && e.Control)
                {
                // Select all
                foreach (ListViewItem listItem in markupListView.Items)
                    {
                    // Each Selected assignment raises SelectedIndexChanged. The debounce timer
                    // turns the whole loop into one notification to the controller.
                    listItem.Selected = true;
                    }

                e.SuppressKeyPress = true;
                }
            else if (e.KeyCode == Keys.Delete)
                {
                if (0 < markupListView.SelectedItems.Count)
                    this.DeleteSelectedMarkups();

                e.SuppressKeyPress = true;
                }
            }
        #endregion

        #region Handlers for controls in comment list

        private void commentListView_SelectedIndexChanged(object sender, EventArgs e)
            {
            int selections = commentListView.SelectedItems.Count;
            }


        /// <summary>
        /// After a column is dragged to a new place, both sort managers are rebuilt, keeping each
        /// list's current sort column and order.
        /// </summary>
        private void markupOrCommentListView_ColumnReordered(object sender, ColumnReorderedEventArgs e)
            {
            InitializeListViewSortManager();
            }


        private void commentListView_KeyDown(object sender, KeyEventArgs e)
            {
            // Delete is swallowed before the navigation code, so comments can never be removed
            // with the keyboard. The rest mirrors markupListView_KeyDown without its Delete
            // branch.
            if (e.KeyCode == Keys.Delete)
                {
                e.SuppressKeyPress = true;
                return;  // Don't allow the delete key to delete comments
                }

            if (e.KeyCode == Keys.Down)
                {
                if ((0 < commentListView.Items.Count) && (commentListView.SelectedItems.Count == 1))
                    {
                    int index = commentListView.SelectedIndices[0];
                    if (index < (commentListView.Items.Count - 1))
                        {
                        commentListView.SelectedItems.Clear();
                        commentListView.RedrawItems(index, index, false);

                        commentListView.SelectedIndices.Add(index + 1);
                        commentListView.EnsureVisible(index + 1);
                        }
                    e.SuppressKeyPress = true;
                    }
                }
            else if (e.KeyCode == Keys.Up)
                {
                if ((0 < commentListView.Items.Count) && (commentListView.SelectedItems.Count == 1))
                    {
                    int index = commentListView.SelectedIndices[0];
                    if (index > 0)
                        {
                        commentListView.SelectedItems.Clear();
                        commentListView.RedrawItems(index, index, false);
                        commentListView.SelectedIndices.Add(index - 1);
                        commentListView.EnsureVisible(index - 1);
                        }
                    e.SuppressKeyPress = true;
                    }
                }
            else if (e.KeyCode == Keys.A && e.Control)
                {
                // Select all
                foreach (ListViewItem listItem in commentListView.Items)
                    {
                    listItem.Selected = true;
                    }

                e.SuppressKeyPress = true;
                }
            }

        // Handler for single click on markup list view

        private void markupListView_Click(object sender, EventArgs e)
            {
            int selections = markupListView.SelectedItems.Count;
            }


        // Handler for double click on markup list view

        private void markupListView_DoubleClick(object sender, EventArgs e)
            {
            // Acts only on exactly one selected row. Opening the markup takes priority when the
            // controller allows it. Otherwise the saved view is applied when display on the active
            // model is allowed, and if neither is allowed the double-click does nothing.
            if (markupListView.SelectedItems.Count != 1)
                return;

            if ( m_controller.IsMarkupOpeningAllowed() )                     
                { 
                // Open the markup
                OpenSelectedMarkup();
                return;
                }
            // View is configurable via method
            else if( m_controller.IsDisplayMarkupAllowedOnActive() )
                ApplyMarkupSavedView();
            }
        #endregion
      
        // Handlers for markup context menu items

        private void markupRenameMenuItem_Click(object sender, EventArgs e)
            {
            // Assumes a selected row; UpdateMarkupControls enables this item only with exactly one
            // selection. The old name is stored in m_existingValue, so
            // markupListView_SubItemEndEditing can tell whether the name changed. Editing is
            // always on column 0, the name.
            ListViewItem listItem = markupListView.SelectedItems[0];

            string fileName;
            string currentTag = listItem.Tag.ToString();
            GetFileNameFromTag(out fileName, currentTag);
            if (!m_controller.IsMarkupEditable(fileName,listItem.SubItems[0].Text))
                return;

            // Start editing the name
            m_existingValue = listItem.SubItems[0].Text;
            markupListView.StartEditing(markupNameTextBox, listItem, 0);
            }


        private void markupListView_SubItemClicked(object sender, SubItemEventArgs e)
            {
            // Blocked between a committed edit and the next list rebuild, so a click cannot open
            // an editor on a row that is about to be replaced.
            if (!m_allowInplaceEdit) return;

            switch (ColumnAtIndex(e.SubItem, markupListView))
                {
                case ColumnId.Display:
                        {
                        // When the controller does not allow attaching markups to the active
                        // model, a localized message is shown and the Display cell is left
                        // unchanged.
                        if (!m_controller.IsMarkupAttachmentAllowedOnActive())
                            {
                            String message = GetLocalizedStringFromResourceManager("MSG_MarkupDisplayNotSupported");
                            m_controller.ShowInfoMessage(message,null,false);
                            return;
                            }

                        // Let the user know that something is happening
                        Utilities.BeginWaitCursor();

                        // Icon 1 means attached and 0 means not attached, and the icon follows the
                        // outcome. Attached and detach succeeds → 0. Attached and detach fails →
                        // stays 1. Not attached and attach succeeds → 1. Not attached and attach
                        // fails → stays 0.
                        int imageIndex = 0;
                        string markupName = e.Item.SubItems[0].Text;
                        string tag = e.Item.Tag.ToString();
                        string fileName;
                        GetFileNameFromTag(out fileName, tag);

                        // if attached detach; else attach
                        if (m_controller.IsMarkupAttached(fileName, markupName))
                            {
                            if (!m_controller.DetachMarkup(fileName, markupName))
                            imageIndex = 1;
                            }
                        else
                            {
                            if (m_controller.AttachMarkup(fileName, markupName))
                                {
                                imageIndex = 1;
                                }
                            }

                        // Found by key because the Display column can be anywhere. The column's
                        // index in Columns is also its index in the row's SubItems.
                        int columnIndex = markupListView.Columns.IndexOfKey(ColumnId.Display.ToString());
                        (e.Item.SubItems[columnIndex] as ListViewEditSubItem).SetImageIndex(imageIndex);
                        this.markupListView.Invalidate(); // force redraw

                        // Reset cursor
                        Utilities.EndWaitCursor();
                        }
                    break;

                                
                // Every cell that can be edited in place goes through this group. The inner switch
                // below picks an editor per column, and cases without one (such as Template) open
                // nothing.
                case ColumnId.Name:
                case ColumnId.Description:
                case ColumnId.Status:
                case ColumnId.Priority:
                case ColumnId.AssignedTo:
                case ColumnId.DueDate:
                case ColumnId.ReviewedBy:
                case ColumnId.ApprovedBy:
                case ColumnId.FileName:
                case ColumnId.Template:
                case ColumnId.User1:
                case ColumnId.User2:
                case ColumnId.User3:
                case ColumnId.User4:
                    {
                    string markupName;
                    string fileName;

                    // Get the name of the markup file
                    string tag = e.Item.Tag.ToString();
                    GetFileNameFromTag(out fileName, tag);

                    markupName = e.Item.SubItems[0].Text;


                    // The file name is always shown; for other columns check that the markup may be edited
                    if (ColumnId.FileName != ColumnAtIndex(e.SubItem, markupListView))
                        {
                        // Clicks on columns other than Description always go through the two
                        // checks below. A Description click goes through them only when editing is
                        // allowed on both the active model and this file. Otherwise the checks are
                        // skipped, and the Description case below tests the same condition before
                        // opening its editor.
                        if ((ColumnId.Description != ColumnAtIndex(e.SubItem, markupListView)) ||
                            (m_controller.IsMarkupEditingAllowedOnActive() && m_controller.IsMarkupEditingAllowedOnFile(fileName)))
                            {
                            // A single selected row in a file where editing is not allowed blocks
                            // editing for the clicked row too, even if that row is itself
                            // editable.
                            if (AreAnySelectedMarkupsInReadOnlyFile())
                                return;

                            if (!m_controller.IsMarkupEditable(fileName,markupName))
                                return;
                            }
                        }

                    // Saved before any editor opens. markupListView_SubItemEndEditing compares the
                    // edited text with it and writes nothing when they are equal.
                    m_existingValue = e.Item.SubItems[e.SubItem].Text;

                    switch (ColumnAtIndex(e.SubItem, markupListView))
                        {
                        case ColumnId.Name:
                            {
                            // Renaming needs permission on both the active model and the markup's
                            // own file. Without it the click opens nothing.
                            if (m_controller.IsMarkupEditingAllowedOnActive() && m_controller.IsMarkupEditingAllowedOnFile(fileName))
                                markupListView.StartEditing(markupNameTextBox, e.Item, e.SubItem);
                            }
                            break;
                        case ColumnId.Description:
                            {
                            if (m_controller.IsMarkupEditingAllowedOnActive() && m_controller.IsMarkupEditingAllowedOnFile(fileName))
                                markupListView.StartEditing(markupDescTextBox, e.Item, e.SubItem);
                            break;
                            }

                        case ColumnId.Status:
                            {
                            // Fills the combo from the configuration's values for Status. If the
                            // cell's current value is not among them, it is appended, so the
                            // existing value can still be chosen.
                            PopulateMarkupConfigPropertyCombo(this.markupStatusComboBox, MarkupECClassHelper.Property_Status, m_existingValue);
                            markupListView.StartEditing(markupStatusComboBox, e.Item, e.SubItem);
                            break;
                            }
                        case ColumnId.AssignedTo:
                            {
                            markupListView.StartEditing(markupAssignedToTextBox, e.Item, e.SubItem);
                            break;
                            }

                        case ColumnId.DueDate:
                            {
                            // The picker's check box shows whether the markup has a due date: an
                            // empty cell starts unchecked. Leaving it unchecked saves
                            // DateTime.MinValue when the edit ends.
                            markupDueDatePicker.Checked = !String.IsNullOrEmpty(m_existingValue);
                            markupListView.StartEditing(markupDueDatePicker, e.Item, e.SubItem);
                            break;
                            }

                        case ColumnId.ReviewedBy:
                            {
                            markupListView.StartEditing(markupReviewedByTextBox, e.Item, e.SubItem);
                            break;
                            }

                        case ColumnId.ApprovedBy:
                            {
                            markupListView.StartEditing(markupApprovedByTextBox, e.Item, e.SubItem);
                            break;
                            }

                        case ColumnId.FileName:
                            {
                            // The cell's text is changed only while the read-only box is shown.
                            // When editing ends, markupListView_SubItemEndEditing writes
                            // m_existingValue back into the cell.
                            string displayName = tag.Substring(tag.LastIndexOf(';') + 1);
                            fileName = fileName.Substring(fileName.LastIndexOf('\\') + 1);
                            e.Item.SubItems[e.SubItem].Text = displayName + fileName;
                            markupListView.StartEditing(markupFileNameTextBox, e.Item, e.SubItem);
                            break;
                            }

                        case ColumnId.Priority:
                            {
                            PopulateMarkupConfigPropertyCombo(this.markupPriorityComboBox, MarkupECClassHelper.Property_Priority, m_existingValue);
                            markupListView.StartEditing(markupPriorityComboBox, e.Item, e.SubItem);
                            break;
                            }

                        case ColumnId.User1:
                            {
                            Control editor;
                            // User columns offer a combo box only when the configuration lists
                            // values for the property. When it lists none,
                            // PopulateMarkupConfigPropertyCombo returns 0 and a free-text box is
                            // used. For example, User1 with no configured values gets
                            // markupUser1TextBox.
                            if (0 >= this.PopulateMarkupConfigPropertyCombo(this.markupUser1ComboBox, MarkupECClassHelper.Property_Ext_User1, m_existingValue))
                                editor = markupUser1TextBox;
                            else
                                editor = markupUser1ComboBox;
                            markupListView.StartEditing(editor, e.Item, e.SubItem);
                            break;
                            }

                        case ColumnId.User2:
                            {
                            Control editor;
                            if (0 >= this.PopulateMarkupConfigPropertyCombo(this.markupUser2ComboBox, MarkupECClassHelper.Property_Ext_User2, m_existingValue))
                                editor = markupUser2TextBox;
                            else
                                editor = markupUser2ComboBox;
                            markupListView.StartEditing(editor, e.Item, e.SubItem);
                            break;
                            }


                        case ColumnId.User3:
                            {
                            Control editor;
                            if (0 >= this.PopulateMarkupConfigPropertyCombo(this.markupUser3ComboBox, MarkupECClassHelper.Property_Ext_User3, m_existingValue))
                                editor = markupUser3TextBox;
                            else
                                editor = markupUser3ComboBox;
                            markupListView.StartEditing(editor, e.Item, e.SubItem);
                            break;
                            }
                        case ColumnId.User4:
                            {
                            Control editor;
                            if (0 >= this.PopulateMarkupConfigPropertyCombo(this.markupUser4ComboBox, MarkupECClassHelper.Property_Ext_User4, m_existingValue))
                                editor = markupUser4TextBox;
                            else
                                editor = markupUser4ComboBox;
                            markupListView.StartEditing(editor, e.Item, e.SubItem);
                            break;
                            }
                        }
                    }
                    break;

                default:
                    break;
                }
            }

        private void comboBox_DropDownClosed(object sender, EventArgs e)
            {
            // A combo edit ends as soon as its drop-down closes, rather than waiting for focus to
            // leave the cell.
            markupListView.EndEditing(true);
            }

        /// <summary>
        /// Reverse lookup: each ColumnId is tried in enum order against the column key with the
        /// same name, and the first whose index matches wins. Columns must be keyed by ColumnId
        /// names. An index with no keyed column gives ColumnId.None, which the switch statements
        /// treat as "do nothing".
        /// </summary>
        private ColumnId ColumnAtIndex(int index, ListViewCustomColumns listView)
            {           
            foreach (ColumnId Id in Enum.GetValues(typeof(ColumnId)))
                {
                if (index == listView.Columns.IndexOfKey(Id.ToString()))
                    {
                    return Id;
                    }
                }
                return ColumnId.None;
            }

        // Handler for "clicked off" or "Enter" type event

        private void markupListView_SubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
            {
            // Focus goes back to the list first, even for a cancelled edit, so keyboard navigation
            // continues from the row.
            markupListView.Focus();

            if (e.Cancel)
                return;

            // Unchanged text returns before any controller call, except for Template, whose case
            // below makes its own case-insensitive comparison.
            ColumnId columnId = ColumnAtIndex(e.SubItem, markupListView);

            // Nothing to do if the value did not change
            if (ColumnId.Template != columnId && m_existingValue.Equals(e.DisplayText))
                return;

            string markupName = e.Item.Text;
            string currentTag = e.Item.Tag.ToString();
            string fileName;
            GetFileNameFromTag(out fileName, currentTag);
            // Every row added by AddMarkupToList is a MarkupListViewItem, so this cast holds. The
            // property setters below change this instance in place before it is passed to
            // UpdateData.
            IECInstance markupInstance = ((MarkupListViewItem)e.Item).MarkupInstance;

            switch (columnId)
                {
                case ColumnId.Name:
                    {
                    // Trimmed before comparing, so changing "Note" to " Note " counts as no change
                    // and renames nothing.
                    e.DisplayText = e.DisplayText.Trim();

                    string str = e.DisplayText;
                    if (m_existingValue.Equals(str))
                        return;

                    // Checked in order: first that the name is valid, then that it is unique
                    // within the markup's file. Either failure cancels the edit and shows a
                    // localized error.
                    if (!m_controller.IsValidMarkupName(str))
                        {
                        e.Cancel = true;
                        MessageBox.Show(GetLocalizedStringFromResourceManager("ERR_MarkupNotValid"),
                                        GetLocalizedStringFromResourceManager("STR_Error"),
                                        MessageBoxButtons.OK);
                        return;
                        }

                    if (!m_controller.IsUniqueMarkupName(fileName, str))
                        {
                        e.Cancel = true;
                        MessageBox.Show(GetLocalizedStringFromResourceManager("ERR_MarkupNotUnique"),
                                        GetLocalizedStringFromResourceManager("STR_Error"),
                                        MessageBoxButtons.OK);
                        return;
                        }

                    m_allowInplaceEdit = false;
                    m_lastSelectedMarkups.Clear();
                    // The selection to restore is computed with the new name. With tag
                    // "Old;a.dgn;m.dgn" and new name "New", "Old" is 3 characters long, so the
                    // result is "New" + ";a.dgn;m.dgn". m_isRenameInProcess stops ClearMarkupList
                    // from overwriting this with the old tag if the list is rebuilt during
                    // RenameMarkup.
                    m_lastSelectedMarkupId = str + currentTag.Substring(markupName.Length);

                    m_isRenameInProcess = true;
                    m_controller.RenameMarkup(fileName, m_existingValue, str);
                    m_isRenameInProcess = false;
                    }
                    // A rename returns here and never reaches UpdateData; RenameMarkup is the only
                    // controller call it makes.
                    return;

                case ColumnId.FileName:
                    {
                    // The file name is read only; restore the displayed value
                    e.Item.SubItems[e.SubItem].Text = m_existingValue;
                    e.DisplayText = m_existingValue;
                    }
                    return;

                case ColumnId.Description:
                    MarkupDataInstanceHelper.SetStringECValue(markupInstance, MarkupECClassHelper.Property_Description, e.DisplayText);
                    break;

                case ColumnId.Status:
                    MarkupDataInstanceHelper.SetStringECValue(markupInstance, MarkupECClassHelper.Property_Status, e.DisplayText);
                    break;

                case ColumnId.AssignedTo:
                    MarkupDataInstanceHelper.SetStringECValue(markupInstance, MarkupECClassHelper.Property_AssignedTo, e.DisplayText);
                    break;

                case ColumnId.DueDate:
                    // A checked picker's text is parsed with the current culture. Unchecked stores
                    // DateTime.MinValue, which is how an absent due date is saved.
                    if (markupDueDatePicker.Checked)
                        MarkupDataInstanceHelper.SetDateECValue(markupInstance, MarkupECClassHelper.Property_Ext_DueDate, DateTime.Parse(e.DisplayText));
                    else
                        MarkupDataInstanceHelper.SetDateECValue(markupInstance, MarkupECClassHelper.Property_Ext_DueDate,DateTime.MinValue);
                    break;

                case ColumnId.ReviewedBy:
                    MarkupDataInstanceHelper.SetStringECValue(markupInstance, MarkupECClassHelper.Property_Ext_ReviewedBy, e.DisplayText);
                    break;

                case ColumnId.ApprovedBy:
                    MarkupDataInstanceHelper.SetStringECValue(markupInstance, MarkupECClassHelper.Property_ApprovedBy, e.DisplayText);
                    break;

                case ColumnId.Priority:
                    MarkupDataInstanceHelper.SetStringECValue(markupInstance, MarkupECClassHelper.Property_Priority, e.DisplayText);
                    break;

                case ColumnId.Template:
                    {
                    // check for changes
                    if (String.Equals(m_existingValue, e.DisplayText, System.StringComparison.CurrentCultureIgnoreCase))
                        {
                        e.Cancel = true;
                        return;
                        }

                    MarkupDataInstanceHelper.SetStringECValue(markupInstance, MarkupECClassHelper.Property_Ext_Template, e.DisplayText);
                    }
                    break;

                case ColumnId.User1:
                    MarkupDataInstanceHelper.SetStringECValue(markupInstance, MarkupECClassHelper.Property_Ext_User1, e.DisplayText);
                    break;

                case ColumnId.User2:
                    MarkupDataInstanceHelper.SetStringECValue(markupInstance, MarkupECClassHelper.Property_Ext_User2, e.DisplayText);
                    break;

                case ColumnId.User3:
                    MarkupDataInstanceHelper.SetStringECValue(markupInstance, MarkupECClassHelper.Property_Ext_User3, e.DisplayText);
                    break;

                case ColumnId.User4:
                    MarkupDataInstanceHelper.SetStringECValue(markupInstance, MarkupECClassHelper.Property_Ext_User4, e.DisplayText);
                    break;
                }

            // In-place editing stays disabled until the next rebuild, which ClearMarkupList starts
            // by re-enabling it. The changed instance goes to the controller under the markup's
            // unchanged file and name.
            m_allowInplaceEdit = false;
            m_controller.UpdateData(fileName, markupName, markupInstance);
            }


        private void commentListView_SubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
            {
            // A cancelled edit reloads the comment list, which drops the "TempID" placeholder row
            // that newCommentButton_Click added. In-place editing is turned off only during the
            // reload.
            if (e.Cancel)
                {
                m_allowInplaceEdit = false;
                UpdateCommentList();
                m_allowInplaceEdit = true;
                return;
                }

            switch (ColumnAtIndex(e.SubItem, commentListView))
                {
                case ColumnId.Comment:
                    {
                    e.DisplayText = e.DisplayText.Trim();

                    string comment = e.DisplayText;
                    // A comment that is blank after trimming is not added. The list is still
                    // reloaded below, which discards the placeholder.
                    if (comment.Length > 0)
                        {
                        // Clearing the selection and the remembered comment id makes
                        // UpdateCommentList select the last comment in the reloaded list.
                        m_lastSelectedCommentId = "";
                        for (int i = 0; i < commentListView.Items.Count; i++)
                            {
                            commentListView.Items[i].Selected = false;
                            }

                        string fileName; 
                        string markupName;
                        // The comment goes to the first selected markup. newCommentButton_Click
                        // starts this edit only when exactly one markup is selected.
                        GetFirstSelectedMarkup(out fileName, out markupName);
                        // When adding fails, the edit is cancelled and a localized error is shown.
                        // The method returns before the reload at the end.
                        if (!m_controller.AddNewComment(fileName, markupName, comment, this))
                            {
                            e.Cancel = true;
                            m_controller.ShowErrorMessage( GetLocalizedStringFromResourceManager("ERR_CommentNotAdded"), null, true);
                            return;
                            }
                        }
                    }
                    break;
                }

            UpdateCommentList();
            }


        private void commentListView_DoubleClick(object sender, EventArgs e)
            {

            if (commentListView.SelectedItems.Count != 1)
                return;

            IMarkupCommentFormController commentController = m_controller as IMarkupCommentFormController;
            if (null == commentController)
                return;

            int reviewerIndex = commentListView.Columns.IndexOfKey(ColumnId.Reviewer.ToString());
            int dateIndex = commentListView.Columns.IndexOfKey(ColumnId.CommentDate.ToString());

            string fileName; string markupName;
            GetFirstSelectedMarkup(out fileName, out markupName);
            string currentTag = commentListView.SelectedItems[0].Tag.ToString();
            string comment = commentListView.SelectedItems[0].SubItems[reviewerIndex].Text;
            string dateString = commentListView.SelectedItems[0].SubItems[dateIndex].Text;

            // Need to get the comment
            ECInstanceList commentInstanceList = m_controller.GetCommentInstances(fileName, markupName);
            if (null != commentInstanceList)
                {
                foreach (IECInstance ci in commentInstanceList)
                    {
                    if (currentTag.Equals(ci.InstanceId))
                        {
                        comment = ci["Comment"].NativeValue.ToString();
                        break;
                        }
                    }
                }              
            
            }
        #endregion


        private void markupPropertiesMenuItem_Click(object sender, EventArgs e)
            {
            // Without an edit-form controller there is nothing to show; InitializeComponent also
            // hides this item in that case.
            IMarkupEditFormController editController = m_controller as IMarkupEditFormController;
            if (null == editController)
                return;

            // Avoid unnecessary selection changes
            m_suppressSelectOpenMarkup = true;

            string name; string fileName;
            GetFirstSelectedMarkup(out fileName, out name);

            // The form opens read-only when any selected markup lies in a file where editing is
            // not allowed, or when the controller says this markup cannot be edited.
            bool readOnly = false;
            if (AreAnySelectedMarkupsInReadOnlyFile())
                readOnly = true;

            if (!m_controller.IsMarkupEditable(fileName,name))
                readOnly = true;

            MarkupEditControl props = new MarkupEditControl(fileName, name, m_controller.IsMarkupEditingAllowedOnActive(), readOnly, editController);
            editController.ShowMarkupEditForm(props);
            }


        private void markupOpenMenuItem_Click(object sender, EventArgs e)
            {
            OpenSelectedMarkup();
            }


        private void markupViewMenuItem_Click(object sender, EventArgs e)
            {
            ApplyMarkupSavedView();
            }


        private void markupReportButton_Click(object sender, EventArgs e)
            {
            }


        private void refreshMarkupsButton_Click(object sender, EventArgs e)
            {
            }


        private void HandleAddNewMarkupCommentEvent(object sender, string comment, string fileName, string markupName)
            {
            // An empty comment is ignored. The comment list is reloaded for the markup currently
            // selected in this control, not for the fileName and markupName in the event. Clearing
            // the remembered id makes the reload select the last comment.
            if (comment.Length > 0)
                {
                m_lastSelectedCommentId = "";
                for (int i = 0; i < commentListView.Items.Count; i++)
                    {
                    commentListView.Items[i].Selected = false;
                    }

                m_controller.AddNewComment(fileName, markupName, comment, sender);

                UpdateCommentList();

                // Ensure selected list view items are visible
                EnsureSelectedListViewItemsAreVisible();
                }
            }


        private void newCommentButton_Click(object sender, EventArgs e)
            {
            // Works only with exactly one markup selected, and first ends any comment edit that is
            // still open.
            if (markupListView.SelectedItems.Count != 1)
                return;

            commentListView.EndEditing(true);

            m_lastSelectedCommentId = "";
            for (int i = 0; i < commentListView.Items.Count; i++)
                {
                commentListView.Items[i].Selected = false;
                }


            // Create new comment and add it to the list view item
            string markupName; string fileName;
            GetFirstSelectedMarkup(out fileName, out markupName);

            if (!m_controller.IsMarkupEditable(fileName, markupName))
            {
                return;
            }
            

            // Look to see if the controller provides an element comment API
            IMarkupCommentFormController commentController = m_controller as IMarkupCommentFormController;
            // When the controller has its own comment form, that form handles the new comment and
            // the in-list placeholder below is not created.
            if (null != commentController)
                {
                commentController.ShowCommentForm(new NewCommentControl(markupName), fileName, markupName);
                return;
                }

            // Otherwise, use a comment list view item
            // Turn on comments visibility if not already visible
            splitContainer.Panel2Collapsed = false;

            // DateTime.Now already has Local kind, and ToLocalTime leaves a Local value unchanged.
            // The placeholder therefore shows the local date and long time, under the current
            // Windows user name.
            DateTime date = DateTime.Now;                     // today's date
            date = date.ToLocalTime();
            ListViewItem listItem = this.AddCommentToList("TempID", "", System.Environment.UserName, date.ToShortDateString() + " " + date.ToLongTimeString());
            listItem.Selected = true;
            listItem.EnsureVisible();

            // Comment edits do not compare against m_existingValue, so it is cleared rather than
            // holding a value from an earlier markup edit.
            m_existingValue = null;

            // The placeholder carries the tag "TempID" until commentListView_SubItemEndEditing
            // adds the real comment and reloads the list, or discards the placeholder on cancel.
            commentListView.StartEditing(commentTextBox, listItem, 0);
            }


        #region Methods that handle "showCommentsButton" operations

        // Method to save splitter position
        private void splitContainer_SplitterMoving(object sender, SplitterCancelEventArgs e)
            {
            // Set while the user drags the splitter and cleared again in
            // splitContainer_SplitterMoved.
            this.m_isSplitterMovedByUser = true;
            }


        // Method to save splitter position
        private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
            {
            if (this.m_isSplitterMovedByUser)
                {
                this.m_isSplitterMovedByUser = false;
                }

            }


        private void showCommentsButton_Click(object sender, EventArgs e)
            {
            // Toggles the comment pane. The comment list itself is kept up to date whether the
            // pane is shown or collapsed.
            splitContainer.Panel2Collapsed = !splitContainer.Panel2Collapsed;
            }
        #endregion

        private void attachMarkupsButton_Click(object sender, EventArgs e)
            {
            // The Display column is looked up once. Each selected markup that is not yet attached
            // is then attached and given the attached icon. The list is redrawn once after the
            // loop.
            ListView.ColumnHeaderCollection columns = markupListView.Columns;
            int columnIndex = columns.IndexOfKey(ColumnId.Display.ToString());

            // Let the user know that something is happening
            Utilities.BeginWaitCursor();

            // Attach selected items to the active model
            foreach (ListViewItem listItem in markupListView.SelectedItems)
                {

                // Get the file name for the Markup file
                string markupName = listItem.SubItems[0].Text;
                string tag = listItem.Tag.ToString();
                string fileName;
                GetFileNameFromTag(out fileName, tag);

                if (!m_controller.IsMarkupAttached(fileName, markupName))
                    {
                    m_controller.AttachMarkup(fileName, markupName);
                    (listItem.SubItems[columnIndex] as ListViewEditSubItem).SetImageIndex(1);

                    }
                }

            this.markupListView.Invalidate(); // force redraw


            // Reset cursor
            Utilities.EndWaitCursor();
            }


        private void detachMarkupsButton_Click(object sender, EventArgs e)
            {
            // Mirror of attachMarkupsButton_Click: each selected markup that is currently attached
            // is detached and given icon 0.
            ListView.ColumnHeaderCollection columns = markupListView.Columns;
            int columnIndex = columns.IndexOfKey(ColumnId.Display.ToString());

            // Let the user know that something is happening
            Utilities.BeginWaitCursor();

            // Detach selected items to the active model
            foreach (ListViewItem listItem in markupListView.SelectedItems)
                {

                // Get the file name for the Markup file
                string markupName = listItem.SubItems[0].Text;
                string tag = listItem.Tag.ToString();
                string fileName;
                GetFileNameFromTag(out fileName, tag);

                if (m_controller.IsMarkupAttached(fileName, markupName))
                    {
                    m_controller.DetachMarkup(fileName, markupName);
                    (listItem.SubItems[columnIndex] as ListViewEditSubItem).SetImageIndex(0);

                    }
                }

            markupListView.Invalidate(); // force redraw

            // Reset cursor
            Utilities.EndWaitCursor();
            }


        // Private method to clear control's list view
        private void ClearMarkupList()
            {
            // Complete any outstanding edit action
            markupListView.EndEditing(true);

            // Re-enables in-place editing, because every rebuild starts from fresh rows.
            m_allowInplaceEdit = true;
            // Only a single selection is remembered. With zero or several selected rows the
            // remembered id is cleared, so a multi-selection is not restored after a rebuild.
            // During a rename the id already holds the new tag and is kept.
            if (markupListView.SelectedItems.Count == 1)
                {
                // Remember last selection only if we are getting rid of its Tag
                if (!m_isRenameInProcess)
                    m_lastSelectedMarkupId = markupListView.SelectedItems[0].Tag.ToString();
                }
            else
                {
                m_lastSelectedMarkupId = "";
                }

            if (commentListView.SelectedItems.Count == 1)
                {
                // The selected comment is remembered the same way, and AddCommentToList reselects
                // the comment whose id matches.
                m_lastSelectedCommentId = commentListView.SelectedItems[0].Tag.ToString();
                }
            else
                {
                m_lastSelectedCommentId = "";
                }


            markupListView.Items.Clear();
            }


        // Private method to update comment list
        private void UpdateCommentList()
            {
            commentListView.Items.Clear();

            // Comments are shown only when exactly one markup is selected. With none or several
            // selected the list stays empty.
            if (markupListView.SelectedItems.Count != 1)
                return;

            string fileName;
            string markupName;
            GetFirstSelectedMarkup(out fileName, out markupName);

            // Attempt to get the comments
            ECInstanceList commentInstanceList = m_controller.GetCommentInstances(fileName, markupName);
            if (null != commentInstanceList)
                {
                foreach (IECInstance commentInstance in commentInstanceList)
                    {
                    // Each comment's Date value is converted to local time before display and
                    // given as "short date long time". The instance id becomes the row's tag,
                    // which AddCommentToList uses to restore the previous selection.
                    DateTime date = (DateTime)commentInstance["Date"].NativeValue;
                    AddCommentToList(commentInstance.InstanceId,
                                     commentInstance["Comment"].NativeValue.ToString(),
                                     commentInstance["Reviewer"].NativeValue.ToString(),
                                     date.ToLocalTime().ToShortDateString() + " " + date.ToLocalTime().ToLongTimeString());
                    }

                // Ensure that last comment is the selected one by default
                if (commentListView.Items.Count > 0)
                    {
                    // If no comment was remembered, the last one is selected and remembered. If a
                    // remembered id no longer exists, no comment is selected.
                    if (m_lastSelectedCommentId.Equals(""))
                        {
                        int lastIndex = commentListView.Items.Count - 1;
                        commentListView.Items[lastIndex].Selected = true;
                        m_lastSelectedCommentId = commentListView.Items[lastIndex].Tag.ToString();
                        }
                    }
                }
            }


        /// <summary>
        /// Tries the sortable "s" pattern with invariant culture first, then a current-culture
        /// parse of other formats. An unparsable value throws ECObjectsException.CantConvert, and
        /// so does an empty one. A null value fails on value.Length before either check.
        /// </summary>
        public static
        void StringToDateTime(out DateTime dateTime, string value)
            {
            if (0 < value.Length)
                {
                // try "s" format (for instance 2010-09-27T14:42:13.0000000)
                if (DateTime.TryParseExact(value, "s",
                                           System.Globalization.DateTimeFormatInfo.InvariantInfo,
                                           System.Globalization.DateTimeStyles.None, out dateTime))
                    return;

                //try other strs with common format (for instance "04-May-2010", "04-May-2010 14:42:50", "May 4 2010 12:44PM", "Wed, 05 May 2010 21:02:11 EST")
                if (DateTime.TryParse(value, out dateTime))
                    return;

                throw new ECObjects.ECObjectsException.CantConvert("String", "DateTime");
                }
            else
                { throw new ECObjects.ECObjectsException.CantConvert("Empty String", "DateTime"); }
            }


        // Private method to convert time strings to DateTime strings used by UI
        private string FormatDateTime(string dateTimeStr, bool addTime, bool convertToLocal)
            {
            // An empty string gives an empty cell. A null string does not match string.Empty here
            // and goes on to StringToDateTime.
            if ( dateTimeStr == string.Empty)
               return string.Empty;

            DateTime dt;
            StringToDateTime(out dt, dateTimeStr);

            // Created-on is shown in local time with the clock time, while the due date is shown
            // date-only and unconverted. For example, "2010-09-27T14:42:13" formats as the short
            // date plus " " plus the long time when addTime is true.
            if (convertToLocal)
                dt = dt.ToLocalTime(); 

            // Format DateTime object to display form
            string displayStr = dt.ToShortDateString();
            if (addTime)
                displayStr += " " + dt.ToLongTimeString();
            return displayStr;
            }


        // Private method to add list view item (markup)
        private void AddMarkupToList(string strPath, IECInstance markupDataInstance)
            {

            // A null instance adds no row.
            if (null == markupDataInstance)
                return;

            // item_strs holds one string per column after the first. Column k's text goes to
            // item_strs[k - 1], because column 0 is the row's own Text, which is the markup name.
            List<string> item_strs = new List<string>();

            string strName = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_Name);

            // One text per column after the first one
            for (int j = 0; j < markupListView.Columns.Count - 1; j++)
                item_strs.Add(String.Empty);

            int descriptionIndex;
            ColumnId columnId;

            ListView.ColumnHeaderCollection columns = markupListView.Columns;
            // Precondition: every one of these columns exists in markupListView. A missing column
            // gives -1 here and an index of -2 when item_strs is filled below.
            columnId = ColumnId.Description; descriptionIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.ReviewModel; int reviewModelIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.Creator; int createdByIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.CreateDate; int createdOnIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.Status; int statusIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.Priority; int priorityIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.AssignedTo; int assignedToIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.ReviewedBy; int reviewedByIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.ApprovedBy; int approvedByIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.FileName; int fileNameIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.Template; int templateNameIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.DueDate; int dueDateIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.PlacemarkLocation; int placemarkLocationIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.User1; int User1Index = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.User2; int User2Index = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.User3; int User3Index = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.User4; int User4Index = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.Display; int attachedIndex = columns.IndexOfKey(columnId.ToString());


            // Pass to properties dialog
            string strDesc = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_Description);
            string reviewModel = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_ReviewedModel);
            string markupFilePath = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_New_FileName);
            string status = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_Status);
            string priority = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_Priority);
            string createdBy = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_CreatedBy);
            string assignedTo = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_AssignedTo);
            string reviewedBy = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_Ext_ReviewedBy);
            string approvedBy = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_ApprovedBy);
            string templateName = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_Ext_Template);
            string createdOn = FormatDateTime(MarkupDataInstanceHelper.GetStringForDateECValue(markupDataInstance, MarkupECClassHelper.Property_CreatedOn), true, true);
            string dueDate = FormatDateTime(MarkupDataInstanceHelper.GetStringForDateECValue(markupDataInstance, MarkupECClassHelper.Property_Ext_DueDate), false, false);
            DPoint3d placemarkLocation = MarkupDataInstanceHelper.GetDPoint3dECValue(markupDataInstance, MarkupECClassHelper.Property_Ext_PlacemarkLocation);
            // The placemark point is turned into display text by the controller, which receives
            // the markup file and name as well as the point.
            string localePlacemarkLocation = m_controller.GetStringForPoint(placemarkLocation, markupFilePath, strName);
            string strUser1 = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_Ext_User1);
            string strUser2 = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_Ext_User2);
            string strUser3 = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_Ext_User3);
            string strUser4 = MarkupDataInstanceHelper.GetStringECValue(markupDataInstance, MarkupECClassHelper.Property_Ext_User4);

            // Check if listview item already exists
            foreach (ListViewItem listItem in markupListView.Items)
                {
                // Takes the tag's first field as the key and its second field as the file. A row
                // is treated as the same markup when its file matches markupFilePath ignoring case
                // and its text equals strName exactly.
                string currentTag = listItem.Tag.ToString();
                string currentMarkupKey = currentTag.Substring(0, currentTag.IndexOf(';'));
                string fileName = currentTag.Substring(currentTag.IndexOf(';') + 1);
                fileName = fileName.Substring(0, fileName.IndexOf(';'));

                if (fileName.Equals(markupFilePath, StringComparison.CurrentCultureIgnoreCase)
                    && listItem.Text.Equals(strName))
                    {
                    // Example: the row "Note" with tag "Note;a.dgn;m.dgn" and an incoming "Note"
                    // from "A.DGN" has a matching key, so no duplicate is added. A row whose key
                    // differs only in some other way is removed and replaced by the new row.
                    if (currentMarkupKey.Equals(strName, StringComparison.CurrentCultureIgnoreCase))
                        {
                        // Same markup already listed
                        return;
                        }
                    else
                        {
                        // Same name, same file, so remove from list
                        markupListView.Items.Remove(listItem);
                        break;
                        }
                    }
                }

            // Each value goes to its column's position minus one. With Description at column 1,
            // for example, strDesc lands in item_strs[0].
            item_strs[descriptionIndex - 1] = strDesc;
            item_strs[reviewModelIndex - 1] = reviewModel;
            item_strs[createdByIndex - 1] = createdBy;
            item_strs[createdOnIndex - 1] = createdOn;
            item_strs[statusIndex - 1] = status;
            item_strs[priorityIndex - 1] = priority;
            item_strs[assignedToIndex - 1] = assignedTo;
            item_strs[dueDateIndex - 1] = dueDate;
            item_strs[reviewedByIndex - 1] = reviewedBy;
            item_strs[approvedByIndex - 1] = approvedBy;
            // Only the part after the last backslash is shown, so "C:\x\a.dgn" shows "a.dgn". A
            // path without a backslash gives LastIndexOf -1, plus 1 is 0, so the whole string is
            // shown.
            item_strs[fileNameIndex - 1] = markupFilePath.Substring(markupFilePath.LastIndexOf('\\') + 1);
            item_strs[templateNameIndex - 1] = templateName;
            item_strs[placemarkLocationIndex - 1] = localePlacemarkLocation;
            item_strs[User1Index - 1] = strUser1;
            item_strs[User2Index - 1] = strUser2;
            item_strs[User3Index - 1] = strUser3;
            item_strs[User4Index - 1] = strUser4;

            // Otherwise, its a new listview item to add to the list

            bool isMarkupModelActive = m_controller.IsMarkupModelActive();

            MarkupListViewItem markupListViewItem = new MarkupListViewItem();
            markupListViewItem.UseItemStyleForSubItems = true;
            // This is where the "name;markup file;master file" tag is built. GetFileNameFromTag,
            // ChangeMarkupsFile, the duplicate check above and the selection restore all parse
            // this layout.
            markupListViewItem.Tag = strName + ";" + markupFilePath + ";" + strPath;
            markupListViewItem.Text = strName;
            markupListViewItem.MarkupInstance = markupDataInstance;

            int imageIndex = 0;
            int numColumns = markupListView.Columns.Count;
            for (int i = 0; i < numColumns - 1; i++)
                {
                // The attached icon is set only while no markup model is active. It is applied
                // after the item is added, through the added item's Display cell.
                if ((i == attachedIndex - 1) && !isMarkupModelActive && m_controller.IsMarkupAttached(markupFilePath, strName))
                    imageIndex = 1;


                // Every cell is a ListViewEditSubItem, so any column can host an in-place editor,
                // and the Display cell can hold an icon.
                ListViewEditSubItem subItem = new ListViewEditSubItem(markupListViewItem,item_strs[i]);
                markupListViewItem.SubItems.Add(subItem);

                }

            ListViewItem addedItem = markupListView.Items.Add(markupListViewItem);
            if ( imageIndex == 1 )
                (addedItem.SubItems[attachedIndex] as ListViewEditSubItem).SetImageIndex(imageIndex);

            // After a successful open, the row of the active markup model is selected and
            // remembered. Otherwise the row whose tag equals the remembered tag exactly is
            // selected and focused.
            if (m_selectOpenMarkup && isMarkupModelActive)
                {
                if (m_controller.IsMarkupModelActive(markupFilePath, strName))
                    {
                    m_lastSelectedMarkupId = markupListViewItem.Tag.ToString();
                    addedItem.Selected = true;
                    markupListView.FocusedItem = addedItem;
                    }
                }
            else if (markupListViewItem.Tag.ToString().Equals(m_lastSelectedMarkupId))
                {
                addedItem.Selected = true;
                markupListView.FocusedItem = addedItem;
                }

            // Makes sure that focus is on listview so that list view context menu operations will apply
            markupListView.Focus();
            }


        // Method to convert list of markups in markup list view as a string collection for purpose of computing discrepancy
        private StringCollection GetMarkupList()
            {
            // Produces one "file,name" entry per row, for example "a.dgn,Note", with the file
            // taken from the tag and the name from the first column.
            StringCollection markups = new StringCollection();

            foreach (ListViewItem listItem in markupListView.Items)
                {
                string fileName;
                string markupName = listItem.SubItems[0].Text;
                GetFileNameFromTag(out fileName, listItem.Tag.ToString());

                markups.Add(fileName + "," + markupName);
                }

            return markups;
            }




        // Method that makes sure that selected items are visible in the list
        private void EnsureSelectedListViewItemsAreVisible()
            {
            // Make sure that selected markup item is visible
            if (0 < markupListView.Items.Count)
                {
                // The markup list is scrolled only for a single selection. For comments, a single
                // selection is scrolled into view; with none selected, the last comment is
                // selected, scrolled to and remembered; with several selected nothing happens.
                if (1 == markupListView.SelectedItems.Count)
                    {
                    int index = markupListView.SelectedIndices[0];
                    markupListView.EnsureVisible(index);
                    }
                }

            // Make sure that last comment in the list is visible
            if (0 < commentListView.Items.Count)
                {
                if (1 == commentListView.SelectedItems.Count)
                    {
                    int index = commentListView.SelectedIndices[0];
                    commentListView.EnsureVisible(index);
                    }
                else if (0 == commentListView.SelectedItems.Count)
                    {
                    // Move to and select last (presumably latest) comment
                    int index = commentListView.Items.Count - 1;
                    commentListView.Items[index].Selected = true;
                    commentListView.EnsureVisible(index);
                    m_lastSelectedCommentId = commentListView.Items[index].Tag.ToString();
                    }
                }
            }


        // Method to add list view item (markup comment)
        private ListViewItem AddCommentToList(string strCommentId, string strComment, string strReviewer, string strDate)
            {

            ListViewItem listItem = new ListViewItem();

            // Line breaks become spaces and tabs become two spaces so each comment fits on one
            // row. A bare "\n" without "\r" is left as is.
            string displayText = strComment;
            displayText = displayText.Replace("\r\n", " ");               // Change returns to spaces
            displayText = displayText.Replace("\t", "  ");                // Change tab to double space

            ListView.ColumnHeaderCollection columns = commentListView.Columns;
            ColumnId columnId;
            columnId = ColumnId.Reviewer; int reviewerIndex = columns.IndexOfKey(columnId.ToString());
            columnId = ColumnId.CommentDate; int dateIndex = columns.IndexOfKey(columnId.ToString());


            listItem.Text = displayText;
            // The two sub-items are added in column order. If Reviewer is column 2 and CommentDate
            // is column 1, the sub-items are [date, reviewer]. When both columns are missing, both
            // indexes are -1, and reviewer is added before date.
            if (reviewerIndex > dateIndex)
                {
                listItem.SubItems.Add(strDate);
                listItem.SubItems.Add(strReviewer);
                }
            else
                {
                listItem.SubItems.Add(strReviewer);
                listItem.SubItems.Add(strDate);
                }


            listItem.Tag = strCommentId;

            ListViewItem addedItem = commentListView.Items.Add(listItem);
            // Reselects the comment that was selected before the rebuild, matched exactly by
            // instance id.
            if (strCommentId.Equals(m_lastSelectedCommentId))
                addedItem.Selected = true;

            return addedItem;
            }


        #region Private methods that handle markup selections

        // Method to implicitly select the open markup model's corresponding ListViewItem
        private void SelectOpenMarkup(bool flag)
            {
            // The properties dialog's one-time suppression is used up here: it is cleared, and
            // m_selectOpenMarkup keeps its current value.
            if (flag && m_suppressSelectOpenMarkup)
                {
                m_suppressSelectOpenMarkup = false;
                return;
                }

            m_selectOpenMarkup = flag;
            }


        // Method to select control's list item based on the corresponding open markup model
        private void SelectOpenMarkup()
            {
            // Selects the active model's row without notifying the controller. With no active
            // model the selection is cleared. With an active model whose row is not listed, the
            // selection is left unchanged.
            if (m_controller.IsMarkupModelActive())
                {
                string openMarkup; string fileName;
                m_controller.GetActiveModel(out fileName, out openMarkup);

                ListViewItem activeMarkup = GetListViewItemForMarkup(fileName, openMarkup);
                if (null != activeMarkup)
                    SelectMarkup(activeMarkup.Tag.ToString(), false);
                }
            else
                SelectMarkup(string.Empty, false);
            }


        // Method to select a listview item (double click)
        private bool SelectMarkup(string markupTag, bool fireEvents)
            {

            // Deselect everything
            ListView.SelectedListViewItemCollection selectedItems = markupListView.SelectedItems;
            // Clears the selection, then returns early when there is no master file or the tag is
            // empty. The early path notifies the controller of an empty selection only when
            // fireEvents is set. Otherwise the first row whose tag matches, ignoring case, is
            // selected and focused, and the controller may be notified with the resulting
            // selection. Once the list's handle exists, these selection changes also raise
            // SelectedIndexChanged, which restarts the debounce timer.
            markupListView.SelectedItems.Clear();

            // Nothing else to do if there is no master file
            if (string.IsNullOrEmpty(m_controller.MasterFileName))
                return selectedItems.Count > 0;

            // If tag is null or empty, nothing else to do
            if (string.IsNullOrEmpty(markupTag))
                {
                if (fireEvents && (selectedItems.Count > 0))
                    m_controller.NotifyMarkupSelectionChanged(new List<String>(), new List<String>());
                return selectedItems.Count > 0;
                }

            // Find the markup corresponding to the supplied tag
            foreach (ListViewItem listItem in markupListView.Items)
                {
                string currentTag = listItem.Tag.ToString();
                if (markupTag.Equals(currentTag, StringComparison.CurrentCultureIgnoreCase))
                    {
                    listItem.Selected = true;
                    markupListView.FocusedItem = listItem;
                    break;
                    }
                }

            // Notify that selection for the list has changed
            // Only fire event when needed
            if ((fireEvents && (1 != selectedItems.Count)) || !selectedItems[0].Tag.ToString().Equals(markupTag))
                {
                IList<string> selectedMarkupNames;
                IList<String> selectedMarkupFileNames;
                GetSelectedMarkups(out selectedMarkupFileNames, out selectedMarkupNames);
                m_controller.NotifyMarkupSelectionChanged(selectedMarkupFileNames, selectedMarkupNames);
                return true;
                }
            else
                return false;
            }


        // Method to select listview items
        private void SelectMarkup(IList<string> selectedMarkupFileNames, IList<string> selectedMarkupNames)
            {
            // Deselect everything
            ListView.SelectedListViewItemCollection selectedItems = markupListView.SelectedItems;
            // Names and file names are paired by index up to the shorter list. Pairs with no
            // matching row are skipped.
            markupListView.SelectedItems.Clear();

            // Check validity of markup selection
            if (selectedMarkupFileNames == null ||
                selectedMarkupNames == null ||
                selectedMarkupFileNames.Count == 0 ||
                selectedMarkupNames.Count == 0)
                {
                if (selectedItems.Count > 0)
                    m_controller.NotifyMarkupSelectionChanged(new List<String>(), new List<String>());
                return;
                }

            bool changedFlg = false;
            for (int i = 0; i < selectedMarkupFileNames.Count && i < selectedMarkupNames.Count; ++i)
                {
                ListViewItem markupItem = GetListViewItemForMarkup(selectedMarkupFileNames[i], selectedMarkupNames[i]);
                if (null != markupItem)
                    changedFlg |= SelectMarkup(markupItem.Tag.ToString(), false);
                }

            selectedMarkupFileNames = null;
            selectedMarkupNames = null;
            int newCount = GetSelectedMarkups(out selectedMarkupFileNames, out selectedMarkupNames);

            // Only fire event when needed
            if (selectedItems.Count != newCount || changedFlg)
                m_controller.NotifyMarkupSelectionChanged(selectedMarkupFileNames, selectedMarkupNames);
            }
        #endregion


        #region Private methods that handle console markup manager button displays

        // Method to update button bar, markup context menu, and markup properties button
        private void UpdateMarkupControls(bool? isMarkupActiveOverride)
            {
            // Let the user know that something is happening
            Utilities.BeginWaitCursor();

            // Update attachment imagery
            ListView.ColumnHeaderCollection columns = markupListView.Columns;
            // The Display icons are refreshed from the controller's attachment state for every
            // row. This is skipped when the Display column is hidden and IndexOfKey returns -1.
            int columnIndex = columns.IndexOfKey(ColumnId.Display.ToString());
            if (columnIndex > -1)
                {
                foreach (ListViewItem listItem in markupListView.Items)
                    {
                    string tag = listItem.Tag.ToString();
                    string fileName;
                    GetFileNameFromTag(out fileName, tag);
                    string markupName = listItem.SubItems[0].Text;
                    int imageIndex;
                    if (m_controller.IsMarkupAttached(fileName, markupName))
                        imageIndex = 1;
                    else
                        imageIndex = 0;

                    (listItem.SubItems[columnIndex] as ListViewEditSubItem).SetImageIndex(imageIndex);
                    this.markupListView.Invalidate(); // force redraw
                    }
                }

            // Disable/enable comment and markup controls
            bool editingAllowedOnActive = m_controller.IsMarkupEditingAllowedOnActive();
            bool readOnly = AreAnySelectedMarkupsInReadOnlyFile();

            int selectionsCount = markupListView.SelectedItems.Count;

            bool isMarkupModelActive;
            // The close handler passes false here, because the markup is being closed; null asks
            // the controller.
            if (isMarkupActiveOverride != null)
                isMarkupModelActive = (bool)isMarkupActiveOverride;
            else
                isMarkupModelActive = m_controller.IsMarkupModelActive();
                

            // True only when exactly one markup is selected and it is the active markup model
            bool selectedMarkupIsActive = false;
            if (isMarkupModelActive && (1 == selectionsCount))
                {
                string fileName; string markupName;
                GetFirstSelectedMarkup(out fileName, out markupName);
                selectedMarkupIsActive = m_controller.IsMarkupModelActive(fileName, markupName);              
                }

            // New comment needs editing permission on the active model, at least one selection and
            // no read-only selected file. Open needs exactly one selection that is not already the
            // active model. View and Properties need exactly one selection. Rename is shown only
            // when editing is allowed on the active model, and is enabled with one selection in a
            // file that allows editing.
            newCommentButton.Enabled = editingAllowedOnActive && (selectionsCount > 0) && !readOnly;
            markupOpenMenuItem.Enabled = (1 == selectionsCount) && (!selectedMarkupIsActive);
            markupViewMenuItem.Enabled = (1 == selectionsCount);
            markupPropertiesMenuItem.Enabled = (1 == selectionsCount);
            markupRenameMenuItem.Visible = false;
            markupRenameMenuItem.Enabled = false;
            if (editingAllowedOnActive)
                {
                markupRenameMenuItem.Visible = true;
                markupRenameMenuItem.Enabled = ((1 == selectionsCount) && !readOnly && AreSelectedMarkupsInActiveFile());
                }

            Utilities.EndWaitCursor();
            }

        #endregion


        #region Miscellaneous private methods

        // Private method to get the selected markup filter string
        private string GetSelectedMarkupFilter()
            {
            return "";
            }

        // Private method to check if selected markups are in the active master file
        private bool AreSelectedMarkupsInActiveFile()
            {
            // Returns true unconditionally, so the Rename item's enabled state depends only on the
            // selection count and the read-only check.
            return true;
            }


        // Private method to check if selected markups contains a read-only markup model (within comment context menu)
        private bool AreAnySelectedMarkupsInReadOnlyFile()
            {
            // Returns true at the first selected row whose file does not allow editing. With no
            // selection it returns false.
            for (int i = 0 ; i < markupListView.SelectedItems.Count ; i++)
                {
                string tag = markupListView.SelectedItems[i].Tag.ToString();
                string fileName;
                GetFileNameFromTag(out fileName, tag);

                if (!m_controller.IsMarkupEditingAllowedOnFile(fileName))
                    return true;
                }

            return false;
            }
        #endregion


        #region Private Methods for splitter manipulation

        // Private method to initialize "splitter" distance
        private void InitializeSplitter()
            {
            // Sets the flag that lets ResizeSplitter act, then applies the splitter distance at
            // once.
            this.m_isSplitterInitialized = true;
            this.ResizeSplitter();
            }

        // Private method to resize "splitter" distance
        private void ResizeSplitter()
            {
            if (!this.m_isSplitterInitialized)
                return;

            // Sets the splitter distance to the container's full height, making the upper markup
            // panel as tall as the container allows.
            this.splitContainer.SplitterDistance = splitContainer.Height;
            }
        #endregion


        #region Private method to reset ListViewSortManager

        private void InitializeListViewSortManager()
            {
            // Every column sorts as text by default. CreateDate and DueDate sort as dates, and
            // Display sorts by its icon. The bounds checks skip columns that are absent (index
            // -1).
            int markupListSize = markupListView.Columns.Count;
            Type[] colDataTypes = new Type[ markupListSize ];
            for (int i = 0; i < markupListSize; ++i)
                colDataTypes[i] = typeof(ListViewTextSort);

            ListView.ColumnHeaderCollection columns = markupListView.Columns;
            int colIndex;
            ColumnId columnId;
            columnId = ColumnId.CreateDate; int createDateIndex = columns.IndexOfKey(columnId.ToString());
            if ((createDateIndex > -1) && (createDateIndex < markupListSize))
                colDataTypes[createDateIndex] = typeof(ListViewDateSort);

            columnId = ColumnId.DueDate; colIndex = columns.IndexOfKey(columnId.ToString());
            if ((colIndex > -1) && (colIndex < markupListSize))
                colDataTypes[colIndex] = typeof(ListViewDateSort);

            columnId = ColumnId.Display; colIndex = columns.IndexOfKey(columnId.ToString());
            if ((colIndex > -1) && (colIndex < markupListSize))
                colDataTypes[colIndex] = typeof(ListViewImageSort); 

            // Keep the current sorting; sort by creation date by default
            int sortColumn = createDateIndex;
            if (markupListViewSortMgr != null)
                {
                sortColumn = markupListViewSortMgr.Column;
                }

            SortOrder sortOrder = SortOrder.Ascending;
            if ( markupListViewSortMgr != null)
                {
                sortOrder = markupListViewSortMgr.SortOrder;
                }

            markupListViewSortMgr = new ListViewSortManager(markupListView, colDataTypes, sortColumn, sortOrder);

            int commentListSize = commentListView.Columns.Count;
            Type[] colDataTypes2 = new Type[commentListSize];
            for (int i = 0; i < commentListSize; ++i)
                colDataTypes2[i] = typeof(ListViewTextSort);

            columns = commentListView.Columns;
            columnId = ColumnId.CommentDate; colIndex = columns.IndexOfKey(columnId.ToString());
            if ((colIndex > -1) && (colIndex < commentListSize))
                colDataTypes2[colIndex] = typeof(ListViewDateSort);

            // The comment list follows the same rule: on the first build it defaults to the
            // CommentDate column, ascending; afterwards it keeps the previous column and order.
            sortColumn = colIndex;
            if (commentListViewSortMgr != null)
                {
                sortColumn = commentListViewSortMgr.Column;
                }

       
            sortOrder = SortOrder.Ascending;
            if (commentListViewSortMgr != null)
                {
                sortOrder = commentListViewSortMgr.SortOrder;
                }


            commentListViewSortMgr = new ListViewSortManager(commentListView, colDataTypes2, sortColumn, sortOrder);
            }

        #endregion


        int PopulateMarkupConfigPropertyCombo(ComboBox comboBox, string name, string currentValue)
            {
            // The configuration supplies the allowed values for each markup property.
            IMarkupConfiguration markupConfig = m_controller.MarkupConfiguration;
            if (null == markupConfig)
                {
                new ApplicationException("The controller must provide an IMarkupConfiguration instance");
                }

            string[] values = markupConfig.GetValuesForProperty(name );
            // With no configured values the combo is left unchanged and 0 is returned, which the
            // User columns treat as "use a text box".
            if (null == values || 0 == values.Length)
                return 0;

            comboBox.Items.Clear();
            comboBox.Items.AddRange(values);
            // FindStringExact ignores case, so "open" is not appended when "Open" is listed.
            // Example: values {"Open","Closed"} and current value "Deferred" give three items, and
            // 3 is returned.
            if (!string.IsNullOrEmpty(currentValue) && 0 > comboBox.FindStringExact(currentValue))
                comboBox.Items.Add(currentValue);

                 // An editable drop-down is used when the configuration does not limit the
                 // property to its listed values, so free text is accepted.
                 comboBox.DropDownStyle = markupConfig.IsPropertyValueConstrainedToValueList( name) ? ComboBoxStyle.DropDownList: ComboBoxStyle.DropDown;
            return comboBox.Items.Count;
            }


        /// <summary>
        /// Updates the file name of the markups in the list that belong to the given file.
        /// </summary>
        public void ChangeMarkupsFile(string oldFileName, string newFileName)
            {

            // Rewrites only the tag, for rows whose file field equals oldFileName exactly,
            // including case. Both the file and master fields become newFileName, so
            // "Note;old.dgn;m.dgn" becomes "Note;new.dgn;new.dgn". The visible file-name cell is
            // unchanged until the list is rebuilt.
            foreach (ListViewItem listItem in this.markupListView.Items)
                {
                        {
                    string tag = listItem.Tag.ToString();
                    string key = tag.Substring(0, tag.IndexOf(';'));
                    string fileName = tag.Substring(tag.IndexOf(';') + 1);
                    fileName = fileName.Substring(0, fileName.IndexOf(';'));
                    if (fileName.Equals(oldFileName))
                        listItem.Tag = key + ';' + newFileName + ';' + newFileName;
                    }
                }
            }

        /// <summary>
        /// Delegate when the form is closed
        /// </summary>
        public EventHandler FormIsClosing;

        private void splitContainer_SizeChanged(Object sender, EventArgs args)
            {
            // Requests a layout pass, so OnLayout resets the split container's bounds to the
            // padded client area.
            this.PerformLayout();
            }


        #region Fields (General)
        /// <summary>
        /// The rows of markupListView are MarkupListViewItem instances. The columns of both lists
        /// are managed by the ListViewCustomColumns views themselves.
        /// </summary>
        ListViewCustomColumns markupListView;
        ListViewCustomColumns commentListView;

        /// <summary>
        /// Hold the per-column visibility and names that the header menus show and change.
        /// </summary>
        CustomColumnsControl m_showHideMarkupColumnsControl;
        CustomColumnsControl m_showHideCommentColumnsControl;

        System.Windows.Forms.Timer m_selectionChangeDelayTimer;     // Delays selection change broadcast for a short period
                                                                    // to avoid excessive notification when user moves selection
                                                                    // in full volume mode.

        #endregion

        #region Components for Windows Form
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.ToolStrip       markupsToolStrip;

        private System.Windows.Forms.ToolStripButton   showCommentsButton;

        private System.Windows.Forms.ToolStripButton newCommentButton;
        private System.ComponentModel.IContainer      components;

        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ColumnHeader commentColumnHdr;
        private System.Windows.Forms.ColumnHeader reviewerColumnHdr;
        private System.Windows.Forms.ColumnHeader commentDateColumnHdr;
        private System.Windows.Forms.ContextMenuStrip markupListViewHdrContextMenuStrip;
        private System.Windows.Forms.ContextMenuStrip markupListViewContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem markupOpenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markupViewMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markupRenameMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markupPropertiesMenuItem;
        private System.Windows.Forms.ContextMenuStrip commentListViewHdrContextMenuStrip;
        private System.Windows.Forms.TextBox commentTextBox;
        private System.Windows.Forms.TextBox reviewerTextBox;
        private System.Windows.Forms.TextBox      markupNameTextBox;
        private System.Windows.Forms.TextBox      markupDescTextBox;
        private System.Windows.Forms.ComboBox     markupStatusComboBox;
        private System.Windows.Forms.TextBox      markupAssignedToTextBox;
        private System.Windows.Forms.DateTimePicker markupDueDatePicker;
        private System.Windows.Forms.TextBox      markupReviewedByTextBox;
        private System.Windows.Forms.TextBox       markupApprovedByTextBox;
        private System.Windows.Forms.TextBox       markupFileNameTextBox;

        private System.Windows.Forms.ComboBox markupPriorityComboBox;
        private System.Windows.Forms.ComboBox      markupUser1ComboBox;
        private System.Windows.Forms.TextBox       markupUser1TextBox;
        private System.Windows.Forms.ComboBox      markupUser2ComboBox;
        private System.Windows.Forms.TextBox       markupUser2TextBox;
        private System.Windows.Forms.ComboBox      markupUser3ComboBox;
        private System.Windows.Forms.TextBox       markupUser3TextBox;
        private System.Windows.Forms.ComboBox      markupUser4ComboBox;
        private System.Windows.Forms.TextBox       markupUser4TextBox;

        #endregion

        #region Other local variables

        private ListViewSortManager    markupListViewSortMgr;                            // Tool used to sort the markup list view
        private ListViewSortManager    commentListViewSortMgr;                           // Tool used to sort the comment list view
        #endregion

        #region Variables passed via constructor
        IMarkupManagerController m_controller;  // Interface reference to controller of this form
        string m_existingValue;                 // Value of item before any changes
        string m_lastSelectedMarkupId;          // Data associated with last selected markup ListViewItem; needed to ensure consistency when list is redrawn
        string m_lastSelectedCommentId;         // Data associated with last selected comment ListViewItem; needed to ensure consistency when list is redrawn
        StringCollection m_lastSelectedMarkups;
        /// <summary>
        /// Set by a successful open. While set and a markup model is active, AddMarkupToList
        /// selects the active model's row during rebuilds.
        /// </summary>
        bool m_selectOpenMarkup;
        /// <summary>
        /// One-time flag set when the properties form opens; the next SelectOpenMarkup(true) call
        /// clears it.
        /// </summary>
        bool m_suppressSelectOpenMarkup;

        bool m_isSplitterMovedByUser;
        bool m_isSplitterInitialized;
        /// <summary>
        /// False from a committed edit until the next ClearMarkupList; while false, clicks on cells
        /// open no editor.
        /// </summary>
        bool m_allowInplaceEdit;
        /// <summary>
        /// True only during the controller's RenameMarkup call, so ClearMarkupList keeps the
        /// renamed markup's precomputed tag as the selection to restore.
        /// </summary>
        bool m_isRenameInProcess;

        #endregion
        }
    }
