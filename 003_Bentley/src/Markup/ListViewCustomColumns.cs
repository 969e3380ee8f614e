/*
 * A list view that builds its column headers from the ColumnInfoManager picked by its column list
 * type and the parent control's Controller, and switches between two context menus. The
 * constructor stores the parent and list type, subscribes to the parent's FormIsClosing event and
 * then calls Initialize, which fills m_displayedColumnList and adds one header per entry.
 * Right-button presses over items select the item menu, while a right click on a column header
 * selects the header menu. Mouse button messages that land on no item are dropped in WndProc. The
 * most recently constructed instance is reachable through the static GetInstance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bentley.Windows.UI;
using Bentley.UI.Controls.WinForms.ListViewEx;

using DgnDisplayCSUI2;

namespace Bentley.Markup
{
    // List view whose columns are set up from the ColumnInfoManager.

    public class ListViewCustomColumns : ListViewEdit
    {
        /// <summary>
        /// Shared by all instances and overwritten by each constructor, so it refers to the last
        /// list view built; GetInstance returns null until one exists.
        /// </summary>
        private static ListViewCustomColumns s_this;
        private ColumnListType m_colListType;
        private MarkupManagerCoreControl m_parentForm;
        public bool m_viewAll;

        private List<ColumnInfo> m_displayedColumnList;
        private List<int> m_selectedItemIdList;

        private System.Windows.Forms.ContextMenuStrip m_contextMenuStrip;
        private System.Windows.Forms.ContextMenuStrip m_headerContextMenuStrip;

        public ListViewCustomColumns(MarkupManagerCoreControl parentForm, ColumnListType colListType)
        {
            s_this = this;
            m_parentForm = parentForm;
            m_colListType = colListType;
            m_viewAll = false;
                // Both lists must exist before Initialize runs, since CreateDisplayedColumnList
                // appends to m_displayedColumnList.
                m_selectedItemIdList = new List<int>();
            m_displayedColumnList = new List<ColumnInfo>();
            parentForm.FormIsClosing += new EventHandler(FormIsClosingHandler);
            Initialize();
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public void FormIsClosingHandler(object sender, EventArgs e)
        {
        } // FormIsClosingHandler

        public static ListViewCustomColumns GetInstance()
        {
            return s_this;
        } // GetInstance

        public bool ViewAll
        {
            get
            {
                return m_viewAll;
            }
            set
            {
                m_viewAll = value;
            }
        } // ViewAll

        public void SetContextMenu(ContextMenuStrip ctxMenu)
        {
            m_contextMenuStrip = ctxMenu;
            this.ContextMenuStrip = m_contextMenuStrip;
        } // SetContextMenu

        public void SetHeaderContextMenu(ContextMenuStrip ctxMenu)
        {
            m_headerContextMenuStrip = ctxMenu;
            // The header menu becomes the active menu right away; the next right-button press over
            // an item in WndProc switches it back to the item menu.
            this.ContextMenuStrip = m_headerContextMenuStrip;
        } // SetHeaderContextMenu

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick (e);
        } // OnColumnClick

        // This is what determines if a right-click context menu should pop up on the
        // list view, if the list view has been setup for it.


        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            int WM_LBUTTONDOWN = 0x0201;
            int WM_LBUTTONUP = 0x0202;
            int WM_LBUTTONDBLCLK = 0x0203;
            int WM_MBUTTONDOWN = 0x0207;
            int WM_MBUTTONUP = 0x0208;
            int WM_MBUTTONDBLCLK = 0x0209;
            int WM_RBUTTONDOWN = 0x0204;
            int WM_RBUTTONUP = 0x0205;
            int WM_RBUTTONDBLCLK = 0x0206;

            // The item menu is set before the hit test below, so it is set even when the press is
            // then dropped for missing every item.
            if (m.Msg == WM_RBUTTONDOWN)
            {
                this.ContextMenuStrip = m_contextMenuStrip;
            }

            if (m.Msg == WM_MBUTTONDOWN || m.Msg == WM_RBUTTONDOWN ||
                m.Msg == WM_MBUTTONDBLCLK || m.Msg == WM_LBUTTONUP ||
                m.Msg == WM_RBUTTONUP ||    m.Msg == WM_MBUTTONUP ||
                m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDBLCLK ||
                m.Msg == WM_LBUTTONDBLCLK)
            {
                IntPtr lParam = m.LParam;
                // lParam packs the client coordinates as two 16-bit halves: for 0x00C80064, mouseX
                // is 0x64 = 100 and mouseY is 0xC8 = 200.
                int mouseEvents = unchecked((int)lParam.ToInt64());
                int mouseX = mouseEvents & 0xFFFF;
                int mouseY = mouseEvents >> 16;

                // Mouse button messages that are not over an item are not passed on.
                if (this.GetItemAt(mouseX, mouseY) == null)
                {
                    return;
                }
            }
            // Pass all other messages to the base control.
            base.WndProc(ref m);
        } // WndProc

        // generic mouse events:
        public void listView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.ContextMenuStrip = m_contextMenuStrip;
            }
        } // listView_MouseDown
        public void listView_ColumnRightClick(object sender, RightClickEventArgs e)
        {
            this.ContextMenuStrip = m_headerContextMenuStrip;
        }
        public void listView_ColumnReordered(object sender, ColumnReorderedEventArgs e)
        {
            // Any move into or out of display index 0 is cancelled, so the first column stays
            // first. Moving index 0 to 2 is refused, as is moving 3 to 0, while moving 2 to 4 is
            // allowed.
            if (e.OldDisplayIndex == 0 || e.NewDisplayIndex == 0)
            {
                e.Cancel = true;
            }
        } // listView_ColumnReordered

        private void CreateDisplayedColumnList()
        {
            int ii;
            int ColumnPosition=-1;

            // The manager is looked up by list type and the parent's Controller, so list views
            // with the same type and controller read the same column set.
            ColumnInfoManager cim = ColumnInfoManager.GetInstance(m_colListType, m_parentForm.Controller);
            int numColumns = cim.GetTotalColumns();
            int lastEnabledColumn = -1;

            List<int> checkedColumnPositions = new List<int>();
            List<ColumnInfo> extraColumns = new List<ColumnInfo>();
            int j;
            for (ii=0; ii<numColumns; ii++)
            {
                // The list holds the Clone() results, not the manager's own ColumnInfo objects,
                // and those clones become the header Tags in Initialize.
                ColumnInfo col = (ColumnInfo)cim.GetColumnInfo(ii).Clone();
                ColumnPosition = -1;
                if (ColumnPosition == -1)
                {
                    extraColumns.Add(col);
                }
                else
                {
                    if (ColumnPosition < lastEnabledColumn)
                    {
                        int insertPositionIndex = 0;
                        for (j=0;j < checkedColumnPositions.Count; j++)
                        {
                            if (ColumnPosition <= checkedColumnPositions[j])
                            {
                                insertPositionIndex = j;
                                break;
                            }
                        }
                        m_displayedColumnList.Insert(insertPositionIndex, col);
                        checkedColumnPositions.Insert(insertPositionIndex, ColumnPosition);
                    }
                    else
                    {
                        m_displayedColumnList.Add(col);
                        checkedColumnPositions.Add(ColumnPosition);
                        lastEnabledColumn = ColumnPosition;
                    }
                }
            }
            // Columns collected in extraColumns are appended in manager order, after anything
            // already in m_displayedColumnList.
            for (int i=0;i<extraColumns.Count;i++)
            {
                m_displayedColumnList.Add(extraColumns[i]);
            }
            extraColumns.Clear();
            checkedColumnPositions.Clear();
        } // CreateDisplayedColumnList

        public void Initialize()
        {
            CreateDisplayedColumnList();
            System.Windows.Forms.ColumnHeader columnHeader;
            ColumnInfo columnInfo;
            for (int ii = 0; ii < m_displayedColumnList.Count; ++ii)
            {
                columnInfo = m_displayedColumnList[ii];
                int width = columnInfo.Width;
                // Hidden columns get width 0 instead of being skipped. This keeps the index of
                // each header in Columns equal to its index in m_displayedColumnList.
                if (!columnInfo.Displayed)
                {
                    width = 0;
                }
                columnHeader = new System.Windows.Forms.ColumnHeader();
                columnHeader.Width = width;
                // The header Name is the column Id as a string and the Tag carries the whole
                // ColumnInfo, so code handling a header can get back to its column definition.
                columnHeader.Name = columnInfo.Id.ToString();
                columnHeader.Text = columnInfo.Name;
                columnHeader.TextAlign = columnInfo.Alignment;
                columnHeader.Tag = columnInfo;
                this.Columns.Add(columnHeader);
            }
            // The constructor sets m_viewAll to false before calling Initialize, so a fully built
            // list view always starts with ViewAll true.
            this.ViewAll = true;
        } // Initialize
    } // public class ListViewCustomColumns : ListViewEdit
}
