/*
 * Orders ListView rows by the text of one column, ignoring case, and flips the result for
 * descending order.
 */
using System.Collections;
using System.Windows.Forms;

namespace Welneza
{
    /// <summary>
    /// 列表按列排序：比较两项在 SortColumn 列的文字，Order 决定正序或倒序
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        public int SortColumn = 0;
        public SortOrder Order = SortOrder.None;
        private CaseInsensitiveComparer comparer = new CaseInsensitiveComparer();

        public int Compare(object x, object y)
        {
            ListViewItem a = (ListViewItem)x;
            ListViewItem b = (ListViewItem)y;
            // A row with fewer subitems than SortColumn counts as "", so short rows come first in
            // ascending order.
            string textA = SortColumn < a.SubItems.Count ? a.SubItems[SortColumn].Text : "";
            string textB = SortColumn < b.SubItems.Count ? b.SubItems[SortColumn].Text : "";
            int result = comparer.Compare(textA, textB);
            if (Order == SortOrder.Ascending)
                return result;
            if (Order == SortOrder.Descending)
                return -result;
            // With SortOrder.None every pair compares equal, and the ListView's order is left as
            // it is.
            return 0;
        }
    }
}
