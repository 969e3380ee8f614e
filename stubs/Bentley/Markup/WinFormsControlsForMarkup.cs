// Stand-in for the outside WinForms control library (Bentley.UI.Controls.WinForms) and its drawing
// helpers (Bentley.UI.Drawing): the tool strip, icon combo box, toolbar renderer and the list view
// with in-place editing of sub-items, with the members the markup manager (003 src/Markup) calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Bentley.UI.Drawing
{
    /// <summary>Tool strip renderer shared by every tool strip and menu of the host.</summary>
    public class BentleyToolStripProfessionalRenderer : ToolStripProfessionalRenderer
    {
        static BentleyToolStripProfessionalRenderer s_sharedInstance;

        public static BentleyToolStripProfessionalRenderer SharedInstance
        {
            get
            {
                if (null == s_sharedInstance)
                    s_sharedInstance = new BentleyToolStripProfessionalRenderer();
                return s_sharedInstance;
            }
        }
    }
}

namespace Bentley.UI.Controls.WinForms
{
    /// <summary>Tool strip for tool boxes: a plain tool strip.</summary>
    public class ToolBoxToolStrip : ToolStrip
    {
    }

    /// <summary>Combo box entry with a text, an image index, an icon and a caller's object.</summary>
    public class IconComboItem
    {
        public IconComboItem(string text, int imageIndex, Image image, object tag)
        {
            Text = text;
            ImageIndex = imageIndex;
            Image = image;
            Tag = tag;
        }

        public string Text { get; set; }
        public int ImageIndex { get; set; }
        public Image Image { get; set; }
        public object Tag { get; set; }

        public override string ToString() { return Text; }
    }

    /// <summary>Tool strip combo box whose entries are IconComboItems.</summary>
    public class IconToolStripComboBox : ToolStripComboBox
    {
        /// <summary>The item taken as current; null for none.</summary>
        public IconComboItem CurrentItem { get; set; }
    }
}

namespace Bentley.UI.Controls.WinForms.ListViewEx
{
    /// <summary>When a click on a sub-item asks for it to be edited.</summary>
    public enum ListViewEditMode
    {
        None,
        /// <summary>A click on an item that was already the only selected one.</summary>
        DelayedClick,
    }

    public class RightClickEventArgs : EventArgs
    {
    }

    public delegate void ListViewExRightClickEventHandler(object sender, RightClickEventArgs e);

    public class SubItemEventArgs : EventArgs
    {
        public SubItemEventArgs(ListViewItem item, int subItem)
        {
            Item = item;
            SubItem = subItem;
        }
        public ListViewItem Item { get; private set; }
        public int SubItem { get; private set; }
    }

    public delegate void SubItemEventHandler(object sender, SubItemEventArgs e);

    public class SubItemEndEditingEventArgs : SubItemEventArgs
    {
        public SubItemEndEditingEventArgs(ListViewItem item, int subItem, string displayText, bool cancel)
            : base(item, subItem)
        {
            DisplayText = displayText;
            Cancel = cancel;
        }
        /// <summary>The text the sub-item takes unless the edit is cancelled.</summary>
        public string DisplayText { get; set; }
        public bool Cancel { get; set; }
    }

    public delegate void SubItemEndEditingEventHandler(object sender, SubItemEndEditingEventArgs e);

    /// <summary>Sub-item that may show an image from the list's small image list, or a mark when
    /// the list has none.</summary>
    public class ListViewEditSubItem : ListViewItem.ListViewSubItem
    {
        public ListViewEditSubItem(ListViewItem owner, string text) : base(owner, text)
        {
        }

        public int ImageIndex { get; private set; }

        public void SetImageIndex(int imageIndex)
        {
            ImageIndex = imageIndex;
        }
    }

    /// <summary>List view whose sub-items are edited in place by a caller's control laid over the
    /// cell.</summary>
    public class ListViewEdit : ListView
    {
        Control m_editor;
        ListViewItem m_editItem;
        int m_editSubItem;
        bool m_clickedItemWasOnlySelection;

        public event ListViewExRightClickEventHandler ColumnRightClick;
        public event SubItemEventHandler SubItemClicked;
        public event SubItemEndEditingEventHandler SubItemEndEditing;

        public ListViewEditMode EditMode { get; set; }

        /// <summary>Lays the editor over the sub-item's cell, fills it with the cell's text and
        /// focuses it. Enter or leaving the editor ends the edit with the changes; Escape ends it
        /// without.</summary>
        public void StartEditing(Control editor, ListViewItem item, int subItem)
        {
            EndEditing(true);
            if (null == editor || null == item || subItem < 0 || subItem >= item.SubItems.Count)
                return;

            Rectangle cell = GetSubItemBounds(item, subItem);
            if (editor.Parent != null && editor.Parent != this)
                cell = editor.Parent.RectangleToClient(RectangleToScreen(cell));
            editor.Bounds = cell;

            string text = item.SubItems[subItem].Text;
            DateTimePicker picker = editor as DateTimePicker;
            if (null != picker)
            {
                DateTime date;
                if (DateTime.TryParse(text, out date))
                    picker.Value = date;
            }
            else
                editor.Text = text;

            m_editor = editor;
            m_editItem = item;
            m_editSubItem = subItem;
            editor.KeyPress += Editor_KeyPress;
            editor.Leave += Editor_Leave;
            editor.Show();
            editor.BringToFront();
            editor.Focus();
        }

        /// <summary>Ends the edit in progress, if any: raises SubItemEndEditing and, unless a
        /// handler cancels, gives the sub-item the event's display text.</summary>
        public void EndEditing(bool acceptChanges)
        {
            if (null == m_editor)
                return;

            Control editor = m_editor;
            ListViewItem item = m_editItem;
            int subItem = m_editSubItem;
            m_editor = null;
            m_editItem = null;
            editor.KeyPress -= Editor_KeyPress;
            editor.Leave -= Editor_Leave;

            string text = acceptChanges ? editor.Text : item.SubItems[subItem].Text;
            SubItemEndEditingEventArgs e = new SubItemEndEditingEventArgs(item, subItem, text, !acceptChanges);
            if (null != SubItemEndEditing)
                SubItemEndEditing(this, e);

            if (!e.Cancel && subItem < item.SubItems.Count)
                item.SubItems[subItem].Text = e.DisplayText;
            editor.Hide();
        }

        void Editor_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                e.Handled = true;
                EndEditing(true);
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                e.Handled = true;
                EndEditing(false);
            }
        }

        void Editor_Leave(object sender, EventArgs e)
        {
            EndEditing(true);
        }

        /// <summary>Scrolls the item into view while the list is shown; a hidden or collapsed list
        /// has nothing to scroll.</summary>
        public new void EnsureVisible(int index)
        {
            if (Visible && ClientSize.Height > 0)
                base.EnsureVisible(index);
        }

        /// <summary>The sub-item's cell, from the columns' display order and widths.</summary>
        Rectangle GetSubItemBounds(ListViewItem item, int subItem)
        {
            Rectangle row = item.Bounds;
            int left = row.Left;
            int width = 0;
            foreach (ColumnHeader column in ColumnsInDisplayOrder())
            {
                if (column.Index == subItem)
                {
                    width = column.Width;
                    break;
                }
                left += column.Width;
            }
            return new Rectangle(left, row.Top, width, row.Height);
        }

        ColumnHeader[] ColumnsInDisplayOrder()
        {
            ColumnHeader[] columns = new ColumnHeader[Columns.Count];
            ((System.Collections.ICollection)Columns).CopyTo(columns, 0);
            Array.Sort(columns, (a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
            return columns;
        }

        /// <summary>The column under x in client coordinates, or -1.</summary>
        int ColumnAt(int x)
        {
            int left = Items.Count > 0 ? Items[0].Bounds.Left : 0;
            foreach (ColumnHeader column in ColumnsInDisplayOrder())
            {
                if (x >= left && x < left + column.Width)
                    return column.Index;
                left += column.Width;
            }
            return -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            ListViewItem item = GetItemAt(e.X, e.Y);
            m_clickedItemWasOnlySelection = (null != item) && item.Selected && (1 == SelectedItems.Count);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right)
            {
                if (null == GetItemAt(e.X, e.Y) && e.Y < HeaderBottom())
                {
                    if (null != ColumnRightClick)
                        ColumnRightClick(this, new RightClickEventArgs());
                }
                return;
            }
            if (e.Button != MouseButtons.Left)
                return;
            if (EditMode == ListViewEditMode.DelayedClick && m_clickedItemWasOnlySelection)
                RaiseSubItemClicked(e.Location);
        }

        int HeaderBottom()
        {
            if (View != View.Details || HeaderStyle == ColumnHeaderStyle.None)
                return 0;
            return Items.Count > 0 ? Items[0].Bounds.Top : Font.Height + 8;
        }

        void RaiseSubItemClicked(Point location)
        {
            ListViewItem item = GetItemAt(location.X, location.Y);
            int column = ColumnAt(location.X);
            if (null == item || column < 0 || column >= item.SubItems.Count)
                return;
            if (null != SubItemClicked)
                SubItemClicked(this, new SubItemEventArgs(item, column));
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            if (View != View.Details)
                e.DrawDefault = true;
            base.OnDrawItem(e);
        }

        /// <summary>Draws the cell's text, or for an edit sub-item with an image index above 0 its
        /// image (a filled mark when the list has no small images).</summary>
        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            ListViewEditSubItem editSubItem = e.SubItem as ListViewEditSubItem;
            if (null == editSubItem || editSubItem.ImageIndex <= 0)
            {
                e.DrawDefault = true;
                base.OnDrawSubItem(e);
                return;
            }

            Rectangle r = e.Bounds;
            if (r.Width <= 0)
                return;
            e.DrawBackground();
            int size = Math.Min(r.Height - 4, 12);
            Rectangle mark = new Rectangle(r.Left + (r.Width - size) / 2, r.Top + (r.Height - size) / 2, size, size);
            if (null != SmallImageList && editSubItem.ImageIndex < SmallImageList.Images.Count)
                e.Graphics.DrawImage(SmallImageList.Images[editSubItem.ImageIndex], mark);
            else
                e.Graphics.FillEllipse(SystemBrushes.Highlight, mark);
            base.OnDrawSubItem(e);
        }
    }
}
