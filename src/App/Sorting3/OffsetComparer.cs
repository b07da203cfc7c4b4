/*
 * Orders RangeLimit objects by BaseValue, and by UpperValue when the bases match.
 */
using Limits;

namespace App.Sorting3 {
    internal class OffsetComparer : System.Collections.IComparer {
        public int Compare(object x, object y) {
            RangeLimit first = (RangeLimit)x;
            RangeLimit second = (RangeLimit)y;
            if (first.BaseValue() > second.BaseValue())
                return 1;
            // Equal bases with equal upper values return -1, never 0; e.g. (2,5) against (2,3)
            // gives 1.
            if (first.BaseValue() == second.BaseValue()) {
                if (first.UpperValue() > second.UpperValue())
                    return 1;
                return -1;
            }
            return -1;
        }
    }
}
