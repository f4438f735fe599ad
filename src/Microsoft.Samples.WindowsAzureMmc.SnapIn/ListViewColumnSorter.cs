/*
 * An IComparer for sorting ListView items. It compares the text of one sub-item column, parses
 * that text according to SortColumnType, and negates the result for descending order. The caller
 * sets SortColumn, SortColumnType and Order before sorting.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Compares the list view items on one column, as text, number or date
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        public enum Types
        {
            String,
            Int,
            Date
        }

        public int SortColumn { get; set; }

        public SortOrder Order { get; set; }

        public Types SortColumnType { get; set; }

        public int Compare(object x, object y)
        {
            // With no order, every pair compares as equal.
            if (Order == SortOrder.None)
            {
                return 0;
            }
            string first = ((ListViewItem)x).SubItems[SortColumn].Text;
            string second = ((ListViewItem)y).SubItems[SortColumn].Text;
            int result;
            switch (SortColumnType)
            {
                case Types.Int:
                    long firstNumber, secondNumber;
                    // Text that does not parse leaves 0, so an empty or non-numeric cell sorts as
                    // zero: "" compares below "5" and equal to "0".
                    long.TryParse(first, out firstNumber);
                    long.TryParse(second, out secondNumber);
                    result = firstNumber.CompareTo(secondNumber);
                    break;
                case Types.Date:
                    DateTime firstDate, secondDate;
                    // Text that does not parse leaves DateTime.MinValue, which sorts first in
                    // ascending order.
                    DateTime.TryParse(first, CultureInfo.CurrentCulture, DateTimeStyles.None, out firstDate);
                    DateTime.TryParse(second, CultureInfo.CurrentCulture, DateTimeStyles.None, out secondDate);
                    result = firstDate.CompareTo(secondDate);
                    break;
                default:
                    // Text columns compare by the current culture and ignore case, so "abc" and
                    // "ABC" compare as equal.
                    result = String.Compare(first, second, StringComparison.CurrentCultureIgnoreCase);
                    break;
            }
            return Order == SortOrder.Descending ? -result : result;
        }
    }
}
