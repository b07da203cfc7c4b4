/*
 * Comparer that treats every pair of objects as equal by returning 0.
 */
namespace Spreadsheet.Comparers {
    internal class NullComparer : System.Collections.IComparer {
        public int Compare(object left, object right) {
            return 0;
        }
    }
}
