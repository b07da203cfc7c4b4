/*
 * Orders boxed values as doubles or as strings, ascending or descending, as fixed at construction,
 * through the non-generic IComparer.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace App.Sorting2
{
    class OrderedComparer : IComparer
    {
        bool ascending;
        bool isNumeric;

        internal OrderedComparer(bool sort, bool isNumber)
        {
            ascending = sort;
            isNumeric = isNumber;
        }

        /// <summary>
        /// Descending order swaps the operands rather than negating the result; an argument that is
        /// not a boxed double in numeric mode, or not a string otherwise, throws
        /// InvalidCastException.
        /// </summary>
        public int Compare(Object x, Object y)
        {
            if (isNumeric) {
                if (!ascending)
                    return ((double)y).CompareTo((double)x);
                else
                    return ((double)x).CompareTo((double)y);
            } else {
                if (!ascending)
                    return ((string)y).CompareTo((string)x);
                else {
                    return ((string)x).CompareTo((string)y);
                }
            }
        }
    }
}
