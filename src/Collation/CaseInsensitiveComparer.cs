/*
 * Orders strings while ignoring case, through one shared instance built by the static constructor.
 * Characters are compared pairwise: ASCII by folding a–z onto A–Z, anything else through the
 * invariant-culture helpers in Casing, with the length difference breaking ties.
 */
using System.Collections;

namespace Collation
{
    internal class CaseInsensitiveComparer : IComparer
    {
        public static readonly IComparer Instance;

        private CaseInsensitiveComparer()
        {
        }

        public int Compare(object x, object y)
        {
            // The same reference, including two nulls, counts as equal; otherwise null sorts
            // before any string.
            if (x == y) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            string left = (string)x;
            string right = (string)y;
            int leftLength = left.Length;
            int rightLength = right.Length;
            int leftIndex = 0;
            int rightIndex = 0;
            while (leftIndex < leftLength)
            {
                if (rightIndex >= rightLength)
                {
                    break;
                }
                int leftChar = left[leftIndex];
                int rightChar = right[rightIndex];
                // The OR of the two codes exceeds 127 only when at least one character lies
                // outside ASCII.
                if ((leftChar | rightChar) > 127)
                {
                    if (leftChar != rightChar)
                    {
                        // A match after upper-casing counts as equal; otherwise the upper-cased
                        // forms are lower-cased and compared again.
                        leftChar = Casing.CaseConverter.ToUpperInvariantChar((char)leftChar);
                        rightChar = Casing.CaseConverter.ToUpperInvariantChar((char)rightChar);
                        if (leftChar != rightChar)
                        {
                            leftChar = Casing.CaseConverter.ToLowerInvariantChar((char)leftChar);
                            rightChar = Casing.CaseConverter.ToLowerInvariantChar((char)rightChar);
                            if (leftChar != rightChar) return leftChar - rightChar;
                        }
                    }
                }
                else
                {
                    // XOR with 32 maps a–z onto A–Z, e.g. 'b' (98) becomes 66 ('B').
                    if (leftChar >= 97 && leftChar <= 122) leftChar ^= 32;
                    if (rightChar >= 97 && rightChar <= 122) rightChar ^= 32;
                    if (leftChar != rightChar)
                    {
                        return leftChar - rightChar;
                    }
                }
                leftIndex++;
                rightIndex++;
            }
            // Strings that agree up to the shorter length: "abc" vs "ABCD" gives 3 - 4 = -1.
            return leftLength - rightLength;
        }

        static CaseInsensitiveComparer()
        {
            Instance = new CaseInsensitiveComparer();
        }
    }
}
