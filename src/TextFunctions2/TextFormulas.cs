/*
 * Implements text helpers for a formula engine in which any character above 0x7F counts as two
 * bytes and every other character counts as one. CharByteWidth and ByteLength define that measure.
 * MidBytes does the byte slicing that LeftBytes, RightBytes, LeftChar, RightChar and ReplaceBytes
 * build on, putting a space in place of any half of a two-byte character that a range edge cuts.
 * MatchPosition and LookupOverArray locate one string in another, either with String.IndexOf or
 * with the prefix-table searches FindWildcardFrom and FindExactFrom, which report byte positions.
 * SqueezeSpaces trims and collapses runs of spaces, and invalid arguments yield the shared error
 * value rather than a string or number.
 */
using System;
using System.Text;

namespace TextFunctions2
{
    internal class TextFormulas
    {
        /// <summary>
        /// Drops leading and trailing spaces and collapses each interior run to a single space;
        /// only the ' ' character counts, not tabs. For "  a  b " the first run starts at 0, so 'a'
        /// is appended with no space before it. The run before 'b' yields " b", and the final run
        /// reaches the end, so the result is "a b".
        /// </summary>
        internal static string SqueezeSpaces(string text)
        {
            StringBuilder result = new StringBuilder(text.Length);
            char[] chars = text.ToCharArray();
            int index = 0;
            while (index < chars.Length)
            {
                if (chars[index] != ' ')
                {
                    result.Append(chars[index]);
                }
                else
                {
                    int runStart = index;
                    index++;
                    while (index < chars.Length && chars[index] == ' ')
                    {
                        index++;
                    }
                    // A run that reaches the end adds nothing, which removes trailing spaces.
                    // Otherwise the character ending the run is appended here, and the outer
                    // index++ steps past it.
                    if (index < chars.Length)
                    {
                        // A runStart of 0 means the run was leading, so no space is kept.
                        if (runStart != 0) result.Append(' ');
                        result.Append(chars[index]);
                    }
                }
                index++;
            }
            return result.ToString();
        }

        internal static int CharByteWidth(char value)
        {
            // 'é' (0xE9) counts as 2 and 'a' as 1, so ByteLength of "aé" is 3.
            if (value > '\x7F') return 2;
            return 1;
        }

        internal static int ByteLength(string text)
        {
            char[] chars = text.ToCharArray();
            int length = 0;
            for (int index = 0; index < chars.Length; index++) length += CharByteWidth(chars[index]);
            return length;
        }

        /// <summary>
        /// Returns count bytes starting at the 1-based byte start. A two-byte character cut by
        /// either edge becomes one space. For "aéb" with start 3 and count 2, 'é' covers bytes 2-3,
        /// so its second half becomes a space and 'b' follows, giving " b". If nothing lies at
        /// start, including when the text is empty, the result is the error value.
        /// </summary>
        internal static object MidBytes(string text, int start, int count)
        {
            if (start < 1 || count < 0)
            {
                return bcm.ErrorValue.Value;
            }
            var result = new StringBuilder(count);
            char[] chars = text.ToCharArray();
            int bytePos = 0;
            // From here start is a zero-based byte offset, and bytePos holds the end offset of the
            // current character.
            start--;
            for (int index = 0; index < chars.Length; index++)
            {
                int width = CharByteWidth(chars[index]);
                bytePos = bytePos + width;
                // A character that ends at or before the offset lies wholly before the range.
                if (bytePos <= start)
                {
                    continue;
                }
                // A zero count at the first reachable character gives an empty string, not the
                // error value.
                if (count == 0) return result.ToString();
                if (width == 2)
                {
                    // The offset falls on the second byte of this character, so only that half is
                    // taken, as a space.
                    if (bytePos - start == 1)
                    {
                        result.Append(' ');
                        count = count - 1;
                    }
                    else
                    {
                        // Only the first half of this character fits in a one-byte range.
                        if (count == 1)
                        {
                            result.Append(' ');
                            return result.ToString();
                        }
                        result.Append(chars[index]);
                        count = count - 2;
                    }
                }
                else
                {
                    result.Append(chars[index]);
                    count = count - 1;
                }
                if (count <= 0)
                {
                    return result.ToString();
                }
                // The remaining characters are taken here, and index is left at the end, so the
                // outer loop exits after this one. A negative count means a two-byte character
                // straddles the end of the range, and it becomes a space.
                for (index++; index < chars.Length; index++)
                {
                    width = CharByteWidth(chars[index]);
                    count = count - width;
                    if (count == 0)
                    {
                        result.Append(chars[index]);
                        return result.ToString();
                    }
                    if (count < 0)
                    {
                        result.Append(' ');
                        return result.ToString();
                    }
                    result.Append(chars[index]);
                }
            }
            if (result.Length == 0) return bcm.ErrorValue.Value;
            return result.ToString();
        }

        internal static object LeftBytes(string text, int count)
        {
            return MidBytes(text, 1, count);
        }

        /// <summary>
        /// A leading two-byte character gives a space, because only its first byte fits.
        /// </summary>
        internal static object LeftChar(string text)
        {
            return LeftBytes(text, 1);
        }

        /// <summary>
        /// Starts MidBytes at byte length - count + 1, and a count larger than the byte length
        /// returns the whole text. RightChar on "aé" starts at byte 3, the second half of 'é', and
        /// so returns a space.
        /// </summary>
        internal static object RightBytes(string text, int count)
        {
            int length = ByteLength(text);
            if (length - count < 0) return MidBytes(text, 1, length);
            return MidBytes(text, length - count + 1, count);
        }

        internal static object RightChar(string text)
        {
            return RightBytes(text, 1);
        }

        /// <summary>
        /// Runs MatchPosition on each cell of a jagged array and returns the results in the same
        /// shape. The column count comes from rows[0], which must be non-null, and null rows stay
        /// null. Empty cells give 1, as an empty search text does in MatchPosition, and error cells
        /// pass through unchanged. Other cells are matched by their uppercased text, while within
        /// is passed as given.
        /// </summary>
        internal static object LookupOverArray(object[][] rows, string within, object start, bool wildcard, apt.CalcContext context)
        {
            object[][] result = new object[rows.Length][];
            int columns = rows[0].Length;
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                object[] row = rows[rowIndex];
                if (row == null)
                {
                    continue;
                }
                result[rowIndex] = new object[row.Length];
                for (int column = 0; column < columns; column++)
                {
                    object cell = row[column];
                    if (cell == null)
                    {
                        result[rowIndex][column] = 1;
                    }
                    else if (cell is bcm.ErrorValue)
                    {
                        result[rowIndex][column] = cell;
                    }
                    else
                    {
                        result[rowIndex][column] = MatchPosition(cell.ToString().ToUpper(), within, start, wildcard, context);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a 1-based position as a double. Without wildcards, String.IndexOf gives a
        /// character position. The wildcard path returns a byte position from FindWildcardFrom, so
        /// the two differ once a two-byte character comes before the match.
        /// </summary>
        internal static object MatchPosition(string find, string within, object start, bool wildcard, apt.CalcContext context)
        {
            int position;
            // An empty search text returns 1 before within is checked, and as a boxed int rather
            // than a double.
            if (find == "") return 1;
            if (within == "") return bcm.ErrorValue.Value;
            if (start == null)
            {
                if (wildcard) return App.Formulas3.FormulaHelpers.ConvertToDouble(FindWildcard(find, within), false);
                position = within.IndexOf(find);
                if (position == -1) return bcm.ErrorValue.Value;
                position = position + 1;
                return (double)position;
            }
            // The start argument is converted using the context's 1904 date setting, and an error
            // from that conversion is returned as is.
            start = App.Formulas3.FormulaHelpers.ConvertToDouble(start, context.Is1904DateSystem());
            if (start is bcm.ErrorValue)
            {
                return start;
            }
            // The cast truncates, so a start of 2.9 searches from character index 1.
            int startIndex = (int)Conversions2.ValueConverter.ToDouble(start) - 1;
            if (wildcard) return FindWildcardFrom(find, within, startIndex + 1);
            // A start below 1 or past the last character gives the error value without calling
            // IndexOf.
            if (startIndex >= 0 && startIndex < within.Length)
            {
                int found = within.IndexOf(find, startIndex);
                if (found == -1) return bcm.ErrorValue.Value;
                found = found + 1;
                return (double)found;
            }
            return bcm.ErrorValue.Value;
        }

        internal static object FindWildcard(string pattern, string text)
        {
            return FindWildcardFrom(pattern, text, 1);
        }

        /// <summary>
        /// Searches without regard to case, with '?' in the pattern matching any one character, and
        /// uses a failure table so the text is scanned once from start. It returns the 1-based byte
        /// position of the first match. The error value comes back if the pattern cannot fit after
        /// start, if start is below 1, or if nothing matches, and an empty pattern returns start.
        /// </summary>
        internal static object FindWildcardFrom(string pattern, string text, int start)
        {
            string upperPattern = pattern.ToUpper();
            string upperText = text.ToUpper();
            int textLength = upperText.Length;
            int patternLength = upperPattern.Length;
            if (start - 1 + patternLength > textLength) return bcm.ErrorValue.Value;
            if (start <= 0) return bcm.ErrorValue.Value;
            if (patternLength == 0) return (double)start;
            // failure[k] is the pattern index where matching resumes after a mismatch at k, and -1
            // means restart past the current text character. For "ABAB" the table is -1, 0, 0, 1.
            int[] failure = new int[patternLength];
            // Decremented so the loop fills entries 1 through length-1, then restored below.
            patternLength = patternLength - 1;
            int i = 0;
            int j = -1;
            failure[0] = -1;
            while (i < patternLength)
            {
                if (j != -1 && upperPattern[j] != '?' && upperPattern[i] != upperPattern[j])
                {
                    j = failure[j];
                }
                else
                {
                    i = i + 1;
                    j = j + 1;
                    failure[i] = j;
                }
            }
            patternLength = patternLength + 1;
            int textIndex = start - 1;
            int patternIndex = 0;
            while (textIndex < textLength)
            {
                if (patternIndex >= patternLength)
                {
                    break;
                }
                // A '?' at the pattern index matches any text character. A patternIndex of -1
                // skips the comparison, so both indices advance and the pattern restarts at 0.
                if (patternIndex != -1 && upperPattern[patternIndex] != '?' && upperText[textIndex] != upperPattern[patternIndex])
                {
                    patternIndex = failure[patternIndex];
                    continue;
                }
                textIndex = textIndex + 1;
                patternIndex = patternIndex + 1;
            }
            int matchStart = 0;
            if (patternIndex >= patternLength)
            {
                // textIndex is one past the match, so this is its 1-based character position, and
                // the characters before it are then measured in bytes. For "éab" and "A?" the
                // match starts at character 2, and 'é' makes the byte position 3.
                matchStart = textIndex - patternLength + 1;
                int bytePosition = ByteLength(text.Substring(0, matchStart - 1)) + 1;
                return (double)bytePosition;
            }
            return bcm.ErrorValue.Value;
        }

        internal static object FindExact(string find, string within)
        {
            return FindExactFrom(find, within, 1);
        }

        /// <summary>
        /// Uses the same failure-table search as FindWildcardFrom, but it is case-sensitive and has
        /// no wildcard. It also rejects a start beyond the last character, so an empty within
        /// always gives the error value. The result is a 1-based byte position.
        /// </summary>
        internal static object FindExactFrom(string find, string within, int start)
        {
            int withinLength = within.Length;
            int findLength = find.Length;
            if (start - 1 + findLength > withinLength) return bcm.ErrorValue.Value;
            if (start <= 0 || start > withinLength)
            {
                return bcm.ErrorValue.Value;
            }
            if (findLength == 0) return (double)start;
            int[] failure = new int[findLength];
            findLength--;
            int i = 0;
            int j = -1;
            failure[0] = -1;
            while (i < findLength)
            {
                if (j != -1 && find[i] != find[j])
                {
                    j = failure[j];
                }
                else
                {
                    i = i + 1;
                    j = j + 1;
                    failure[i] = j;
                }
            }
            findLength = findLength + 1;
            int withinIndex = start - 1;
            int findIndex = 0;
            while (withinIndex < withinLength)
            {
                if (findIndex >= findLength)
                {
                    break;
                }
                if (findIndex != -1 && within[withinIndex] != find[findIndex])
                {
                    findIndex = failure[findIndex];
                    continue;
                }
                withinIndex = withinIndex + 1;
                findIndex = findIndex + 1;
            }
            int matchStart = 0;
            if (findIndex >= findLength)
            {
                matchStart = withinIndex - findLength + 1;
                int bytePosition = ByteLength(within.Substring(0, matchStart - 1)) + 1;
                return (double)bytePosition;
            }
            return bcm.ErrorValue.Value;
        }

        /// <summary>
        /// MidBytes acts as validation: a start below 1, a negative count or no byte at start gives
        /// the error value, and nothing is replaced. A count of 0 at a valid start inserts the
        /// replacement, so ("abc", 2, 0, "x") gives "axbc".
        /// </summary>
        internal static object ReplaceBytes(string text, int start, int count, string replacement)
        {
            object part = MidBytes(text, start, count);
            if (!part.Equals((object)bcm.ErrorValue.Value))
            {
                string oldText = (string)part;
                // Only the characters overlapping the requested byte range are replaced.
                return ReplaceByteRange(text, start, count, replacement);
            }
            return bcm.ErrorValue.Value;
        }

        /// <summary>
        /// Keeps characters that end at or before zero-based byte start-1 and characters that begin
        /// at or after start-1+count, and drops whole any character that overlaps the range. For
        /// "aéb" with start 3 and count 1, only the second byte of 'é' is in range, yet 'é' is
        /// removed, giving "a" + replacement + "b".
        /// </summary>
        private static string ReplaceByteRange(string text, int start, int count, string replacement)
        {
            StringBuilder prefix = new StringBuilder();
            StringBuilder suffix = new StringBuilder();
            int bytePos = 0;
            foreach (char value in text)
            {
                int begin = bytePos;
                bytePos += CharByteWidth(value);
                if (bytePos <= start - 1) prefix.Append(value);
                else if (begin >= start - 1 + count) suffix.Append(value);
            }
            return prefix.ToString() + replacement + suffix.ToString();
        }
    }
}
