/*
 * Holds parse state for one item: row and column indices that start at -1, two scale factors, lock
 * and hidden flags, a style name, and two lists that start empty.
 */
using System.Collections;

namespace App.Model
{
    internal class ParseContext
    {
        public int RowIndex;
        public int ColumnIndex;
        public double ScaleX;
        public double ScaleY;
        public bool IsLocked;
        public bool IsHidden;
        public string StyleName;
        public ArrayList Ranges;
        public ArrayList RangeNames;

        public ParseContext()
        {
            RowIndex = -1;
            ColumnIndex = -1;
            Ranges = new ArrayList();
            RangeNames = new ArrayList();
        }
    }
}
