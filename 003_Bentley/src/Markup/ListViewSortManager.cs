using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Bentley.UI.Controls.WinForms.ListViewEx;

namespace Bentley.Markup
{
    /// <summary>
    /// Sorts a list view by one column. Each column has a sorter type (ListViewTextSort,
    /// ListViewDateSort or ListViewImageSort); a click on a column header sorts by that column,
    /// and a second click on the same column reverses the order.
    /// </summary>
    public class ListViewSortManager
    {
        ListView m_listView;
        Type[] m_columnSorters;
        int m_column;
        SortOrder m_sortOrder;
        static ConditionalWeakTable<ListView, ListViewSortManager> s_managers = new ConditionalWeakTable<ListView, ListViewSortManager>();

        public ListViewSortManager(ListView listView, Type[] columnSorters, int column, SortOrder sortOrder)
        {
            m_listView = listView;
            m_columnSorters = columnSorters;
            m_column = -1;
            m_sortOrder = sortOrder;
            // A list keeps one manager: the click handler is taken from the manager it replaces.
            ListViewSortManager previous;
            if (s_managers.TryGetValue(listView, out previous))
            {
                listView.ColumnClick -= previous.ListView_ColumnClick;
                s_managers.Remove(listView);
            }
            s_managers.Add(listView, this);
            listView.ColumnClick += ListView_ColumnClick;
            Sort(column, sortOrder);
        }

        /// <summary>The sorted column; -1 while unsorted.</summary>
        public int Column { get { return m_column; } }

        public SortOrder SortOrder { get { return m_sortOrder; } }

        /// <summary>Sorts by the column: ascending for a new column, the other way for the current one.</summary>
        public void Sort(int column)
        {
            SortOrder order = SortOrder.Ascending;
            if (column == m_column && SortOrder.Ascending == m_sortOrder)
                order = SortOrder.Descending;
            Sort(column, order);
        }

        public void Sort(int column, SortOrder sortOrder)
        {
            if (column < 0 || column >= m_columnSorters.Length || SortOrder.None == sortOrder)
                return;
            m_column = column;
            m_sortOrder = sortOrder;
            m_listView.ListViewItemSorter = (IComparer)Activator.CreateInstance(m_columnSorters[column], column, SortOrder.Descending != sortOrder);
            m_listView.Sort();
        }

        void ListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            Sort(e.Column);
        }
    }

    /// <summary>Base of the sorters: compares two list items by the text of one column.</summary>
    public abstract class ListViewSortBase : IComparer
    {
        protected ListViewSortBase(int column, bool ascending)
        {
            Column = column;
            Ascending = ascending;
        }

        public int Column { get; private set; }
        public bool Ascending { get; private set; }

        public int Compare(object x, object y)
        {
            int result = CompareSubItems(SubItem(x), SubItem(y));
            return Ascending ? result : -result;
        }

        protected abstract int CompareSubItems(ListViewItem.ListViewSubItem x, ListViewItem.ListViewSubItem y);

        ListViewItem.ListViewSubItem SubItem(object item)
        {
            ListViewItem listItem = (ListViewItem)item;
            return (Column < listItem.SubItems.Count) ? listItem.SubItems[Column] : null;
        }

        protected static string Text(ListViewItem.ListViewSubItem subItem)
        {
            return (null == subItem) ? string.Empty : subItem.Text;
        }
    }

    /// <summary>Sorts by text, ignoring case, in the current culture.</summary>
    public class ListViewTextSort : ListViewSortBase
    {
        public ListViewTextSort(int column, bool ascending) : base(column, ascending) { }

        protected override int CompareSubItems(ListViewItem.ListViewSubItem x, ListViewItem.ListViewSubItem y)
        {
            return string.Compare(Text(x), Text(y), StringComparison.CurrentCultureIgnoreCase);
        }
    }

    /// <summary>Sorts by the date the text shows; text that is no date comes before every date.</summary>
    public class ListViewDateSort : ListViewSortBase
    {
        public ListViewDateSort(int column, bool ascending) : base(column, ascending) { }

        protected override int CompareSubItems(ListViewItem.ListViewSubItem x, ListViewItem.ListViewSubItem y)
        {
            return ToDate(Text(x)).CompareTo(ToDate(Text(y)));
        }

        static DateTime ToDate(string text)
        {
            DateTime date;
            return DateTime.TryParse(text, out date) ? date : DateTime.MinValue;
        }
    }

    /// <summary>Sorts by the image index the cell shows.</summary>
    public class ListViewImageSort : ListViewSortBase
    {
        public ListViewImageSort(int column, bool ascending) : base(column, ascending) { }

        protected override int CompareSubItems(ListViewItem.ListViewSubItem x, ListViewItem.ListViewSubItem y)
        {
            return ImageIndex(x).CompareTo(ImageIndex(y));
        }

        static int ImageIndex(ListViewItem.ListViewSubItem subItem)
        {
            ListViewEditSubItem editSubItem = subItem as ListViewEditSubItem;
            return (null == editSubItem) ? 0 : editSubItem.ImageIndex;
        }
    }
}
