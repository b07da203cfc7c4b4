/*
 * A rectangle on one sheet with an inclusive containment test.
 */
namespace Workbook.Ranges
{
    using Spreadsheet3;

    internal class CellRange
    {
        /// <summary>
        /// Order: top, left, bottom, right.
        /// </summary>
        public int[] bounds;
        public Sheet sheet;

        public CellRange(Sheet sheet, int top, int left, int bottom, int right)
        {
            this.bounds = new int[] { -1, -1, -1, -1 };
            this.bounds[0] = top;
            this.bounds[1] = left;
            this.bounds[2] = bottom;
            this.bounds[3] = right;
            this.sheet = sheet;
        }

        /// <summary>
        /// Takes column before row and requires the identical sheet instance. Top 2, left 1, bottom
        /// 4, right 3 contains column 3, row 4 but not column 4, row 3.
        /// </summary>
        public bool Contains(Sheet sheet, int column, int row)
        {
            if (((ReferenceEquals(this.sheet, sheet) && (row >= this.bounds[0])) && ((row <= this.bounds[2]) && (column >= this.bounds[1]))) && (column <= this.bounds[3]))
            {
                return true;
            }
            return false;
        }
    }
}
