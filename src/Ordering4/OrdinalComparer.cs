/*
 * Compares strings by raw UTF-16 code unit values through one shared instance; a non-string
 * argument fails the cast.
 */
using System.Collections;

namespace Ordering4
{
    internal class OrdinalComparer : IComparer
    {
        public static readonly IComparer Instance;

        private OrdinalComparer()
        {
        }

        public int Compare(object x, object y) => string.CompareOrdinal((string)x, (string)y);

        static OrdinalComparer()
        {
            Instance = new OrdinalComparer();
        }
    }
}
