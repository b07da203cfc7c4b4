/*
 * Reports a stored row count, one less when an indented count is asked for and the indented flag
 * is set. The text argument is ignored, and the column-width interface method returns this same
 * count.
 */
namespace Text.Counting
{
    internal class RowCounter : bym.FormatProvider
    {
        private int rowCount;

        private bool indented;

        public int CountRows(string str, bool bIndent)
        {
            if (bIndent && indented)
            {
                return rowCount - 1;
            }
            return rowCount;
        }

        int bym.FormatProvider.GetColumnWidth(string text, bool exclusive)
        {
            return CountRows(text, exclusive);
        }
    }
}
