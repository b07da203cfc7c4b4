/*
 * Formats a number by producing digits with a ScientificFormat and then reshaping them to a parsed
 * pattern. ParsePattern must run first: it normalizes the pattern, lets the subclass's
 * AppendSegment feed tokens through ParseToken into a TextRunBuffer, and keeps per-segment
 * results: literal composite parts with digit offsets, direction flags and digit mark positions.
 * FormatValue then calls ApplyPattern, which splits the digits into segments with
 * InsertSeparators, pads them with zeros or placeholder marks, splices the literal parts in, and
 * finally turns the marks into flags of the MaskBuffer. segmentStarts is replaced while
 * formatting, so calls on one instance share it.
 */
using System;
using System.Text;
using Buffering2;
using ColorMarkup;
using Formatting.Composite;
using Formatting.Scientific;
using ahw;
using fe;
using Formatting4;
using Masking;
using Options5;

namespace Engines
{
    internal abstract class NumericPatternFormatter : FormatterBase
    {
        internal NumericPatternFormatter(ColorTagParser parser, string pattern) : base(parser, pattern)
        {
        }
        /// <summary>
        /// Receives the digits with starts holding only the first and last boundaries and skips[0]
        /// set. Its returned array is used from then on, and the inner entries of starts and skips
        /// are read afterwards as segment boundaries, so an implementation has to fill them.
        /// </summary>
        protected abstract char[] InsertSeparators(char[] chars, int[] starts, int[] skips);
        protected abstract void AppendSegment(char[] pattern, int start, int end, TextRunBuffer runs);
        protected char DecimalSeparator()
        {
            return decimalSeparator;
        }
        /// <summary>
        /// The number is first written into buffer by the ScientificFormat built in ParsePattern.
        /// Its characters are then reshaped, and the result replaces the buffer content.
        /// </summary>
        internal override void FormatValue(PlaceholderOptions options, double value, MaskBuffer buffer)
        {
            scientificFormat.FormatNumber(options, value, buffer);
            ApplyPattern(buffer.Chars(), options, buffer);
        }
        internal void ApplyPattern(char[] chars, PlaceholderOptions options, MaskBuffer buffer)
        {
            // Segment i spans segmentStarts[i] + segmentSkips[i] up to segmentStarts[i + 1]. A
            // leading minus sign is skipped in the first segment, so it is never treated as a
            // digit.
            segmentStarts[0] = 0;
            if (chars.Length > 0 && chars[0] == '-')
            {
                segmentSkips[0] = 1;
            }
            else
            {
                segmentSkips[0] = 0;
            }
            segmentStarts[segmentStarts.Length - 1] = chars.Length;
            segmentSkips[segmentStarts.Length - 1] = 0;
            chars = InsertSeparators(chars, segmentStarts, segmentSkips);
            char placeholder = '\0';
            int markCount = 0;
            int[] marks = null;
            // marks collects the output positions of the placeholder characters written for
            // negative mark positions.
            if (optionalDigitCount > 0)
            {
                marks = new int[optionalDigitCount];
            }
            char[] output = null;
            int written = 0;
            int read = 0;
            int start;
            int end;
            int length;
            // First pass, run only when the pattern has digit marks. It pads each segment that has
            // fewer digits than its marks ask for, building the widened text in output and the
            // shifted boundaries in newStarts. output stays null when no segment needs padding,
            // and chars is then left as it is.
            if (optionalDigitCount + requiredDigitCount > 0)
            {
                int[] newStarts = null;
                for (int i = 0; i < markPositions.Length; i++)
                {
                    // A negative entry p stands for position -p - 1 and produces a placeholder. A
                    // non-negative entry produces a '0'.
                    int[] positions = markPositions[i];
                    if (positions == null)
                    {
                        continue;
                    }
                    start = segmentStarts[i] + segmentSkips[i];
                    end = segmentStarts[i + 1];
                    length = end - start;
                    // Flagged segments are padded on the left. positions is scanned from its end
                    // for the last entry whose position is at least the segment's digit count, and
                    // entries 0 to last are the missing digits. Example: positions {2,1,0} and
                    // digits "5" give last = 1, so two zeros are written and the segment becomes
                    // "005".
                    if (segmentFlags[i])
                    {
                        int last = positions.Length - 1;
                        for (; last > -1; last--)
                        {
                            int position = positions[last];
                            if (position < 0)
                            {
                                position = -position - 1;
                            }
                            if (position >= length)
                            {
                                break;
                            }
                        }
                        // Every mark falls inside the existing digits, so this segment needs no
                        // padding.
                        if (last < 0)
                        {
                            continue;
                        }
                        if (output == null)
                        {
                            // Worst-case room: every mark padded, plus one group separator per
                            // three marks and one more. Example: 7 marks give 7 + 1 + 2 = 10 extra
                            // characters.
                            int extra = qha.UseGrouping() ? (optionalDigitCount + requiredDigitCount + 1 + (optionalDigitCount + requiredDigitCount - 1) / 3) : (optionalDigitCount + requiredDigitCount);
                            output = new char[chars.Length + extra];
                            Array.Copy(chars, 0, output, 0, start);
                            written = start;
                            newStarts = new int[segmentStarts.Length];
                            Array.Copy(segmentStarts, 0, newStarts, 0, segmentStarts.Length);
                        }
                        else
                        {
                            // Copies the untouched text between the previous padded segment and
                            // this one.
                            Array.Copy(chars, read, output, written, start - read);
                            written += start - read;
                        }
                        read = start;
                        int groupCount = 0;
                        int leadingDigits = 0;
                        // Counts up to three digits before the first group separator in the
                        // segment. With three or more, the existing digits already start a group,
                        // so one separator is reserved right after the padding and leadingDigits
                        // is reset. Otherwise the existing digits join the leftmost group of the
                        // padding.
                        if (qha.UseGrouping())
                        {
                            int position = read + leadingDigits;
                            bool grouped = false;
                            while (position < end)
                            {
                                if (chars[position] == groupSeparator)
                                {
                                    break;
                                }
                                if (chars[position] >= '0' && chars[position] <= '9')
                                {
                                    leadingDigits++;
                                    if (leadingDigits > 2)
                                    {
                                        grouped = true;
                                        break;
                                    }
                                }
                                position++;
                            }
                            if (grouped)
                            {
                                groupCount = 1;
                                leadingDigits = 0;
                            }
                            // Example: digits "12" with marks {4,3,2,1,0} give last = 2 and
                            // leadingDigits = 2, so groupCount = (2 + 2) / 3 = 1.
                            groupCount += (last + leadingDigits) / 3;
                        }
                        // Later boundaries move right by the pad digits plus the separators that
                        // will be added.
                        for (int k = i + 1; k < segmentStarts.Length; k++)
                        {
                            newStarts[k] += last + 1 + groupCount;
                        }
                        for (int k = 0; k <= last; k++)
                        {
                            if (positions[k] < 0)
                            {
                                output[written] = placeholder;
                                marks[markCount] = written;
                                markCount++;
                            }
                            else
                            {
                                output[written] = '0';
                            }
                            written++;
                            // A separator follows pad k when the digits to its right complete a
                            // group of three. Continuing the example, it comes after k = 1, so
                            // "12" becomes "00,012". When the pad digit is a placeholder, the
                            // separator slot also becomes a placeholder mark.
                            if (qha.UseGrouping() && groupCount > 0 && (last - k + leadingDigits) % 3 == 0)
                            {
                                if (positions[k] < 0)
                                {
                                    output[written] = placeholder;
                                    marks[markCount] = written;
                                    markCount++;
                                }
                                else
                                {
                                    output[written] = groupSeparator;
                                }
                                written++;
                                groupCount--;
                            }
                        }
                        // The segment's existing digits follow the padding.
                        Array.Copy(chars, read, output, written, length);
                        read = end;
                        written += length;
                    }
                    else
                    {
                        // Unflagged segments are padded on the right. index stops at the first
                        // mark position not covered by the digits, and the entries from there to
                        // the end are appended. Example: marks {0,1,2} and digits "5" give index
                        // 1, so "5" becomes "500".
                        int index = 0;
                        for (; index < positions.Length; index++)
                        {
                            int position = positions[index];
                            if (position < 0)
                            {
                                position = -position - 1;
                            }
                            if (position >= length)
                            {
                                break;
                            }
                        }
                        if (index >= positions.Length)
                        {
                            continue;
                        }
                        if (output == null)
                        {
                            // No separators are added on this side, so one character per mark is
                            // enough. The copy runs to end because the padding follows the
                            // segment.
                            output = new char[chars.Length + optionalDigitCount + requiredDigitCount];
                            Array.Copy(chars, 0, output, 0, end);
                            written = end;
                            newStarts = new int[segmentStarts.Length];
                            Array.Copy(segmentStarts, 0, newStarts, 0, segmentStarts.Length);
                        }
                        else
                        {
                            length = end - read;
                            Array.Copy(chars, read, output, written, length);
                            written += length;
                        }
                        read = end;
                        // index is turned into the pad count to shift later boundaries, then
                        // turned back into the first padded entry.
                        index = positions.Length - index;
                        for (int k = i + 1; k < segmentStarts.Length; k++)
                        {
                            newStarts[k] += index;
                        }
                        index = positions.Length - index;
                        for (; index < positions.Length; index++)
                        {
                            if (positions[index] < 0)
                            {
                                output[written] = placeholder;
                                marks[markCount] = written;
                                markCount++;
                            }
                            else
                            {
                                output[written] = '0';
                            }
                            written++;
                        }
                    }
                }
                // Copies the tail after the last padded segment and trims the text to its used
                // length. The new boundaries replace segmentStarts.
                if (output != null)
                {
                    Array.Copy(chars, read, output, written, chars.Length - read);
                    written += chars.Length - read;
                    chars = new char[written];
                    Array.Copy(output, 0, chars, 0, written);
                    segmentStarts = newStarts;
                }
            }
            // Sorted so the later passes can walk marks from left to right.
            if (markCount > 0)
            {
                Array.Sort<int>(marks, 0, markCount);
            }
            // Second pass: splices the literal composite parts of each segment between its digits,
            // growing the text by extraLength. When the pattern produced flags, they are installed
            // in buffer and each one gets its final position through SetShift.
            if (extraLength > 0 || markIndexes != null)
            {
                output = new char[chars.Length + extraLength];
                if (markIndexes != null)
                {
                    buffer.SetFlags(markIndexes);
                }
                int flagIndex = 0;
                written = 0;
                read = 0;
                for (int i = 0; i < segments.Length; i++)
                {
                    if (segments[i] == null)
                    {
                        continue;
                    }
                    // Text before the segment's digit range is copied unchanged.
                    start = segmentStarts[i] + segmentSkips[i];
                    end = segmentStarts[i + 1];
                    length = start - read;
                    if (length > 0)
                    {
                        Array.Copy(chars, read, output, written, length);
                        read = start;
                        written += length;
                    }
                    // Flagged segments are filled from their right end. written jumps past the
                    // segment's final width, and each part, last first, is preceded by up to its
                    // offset of digits counted from the right and then placed in front of them.
                    if (segmentFlags[i])
                    {
                        if (segmentCounts != null)
                        {
                            // This segment's flags are filled downward from the last one it owns,
                            // segmentCounts[i] - 1, to match the right-to-left walk.
                            flagIndex = segmentCounts[i] - 1;
                        }
                        written += segmentLengths[i] + end - start;
                        read = end;
                        for (int k = segments[i].Length - 1; k > -1; k--)
                        {
                            // Math.Min keeps the copy within the digits still left in the segment.
                            length = Math.Min(read - start, segmentOffsets[i][k]);
                            if (length > 0)
                            {
                                written -= length;
                                read -= length;
                                Array.Copy(chars, read, output, written, length);
                            }
                            MaskBuffer part = segments[i][k].Format(options, TypeCode.Double, 0.0);
                            char[] partChars = part.Chars();
                            if (partChars != null)
                            {
                                written -= partChars.Length;
                                Array.Copy(partChars, 0, output, written, partChars.Length);
                                // Marks at or after read move right by the length of the inserted
                                // part.
                                if (markCount > 0)
                                {
                                    int m = 0;
                                    while (m < markCount && marks[m] < read)
                                    {
                                        m++;
                                    }
                                    for (; m < markCount; m++)
                                    {
                                        marks[m] += partChars.Length;
                                    }
                                }
                            }
                            // Each flag of the part gets the part's output position plus its own
                            // shift.
                            length = part.FlagCount();
                            if (length > 0)
                            {
                                for (int f = length - 1; f > -1; f--)
                                {
                                    buffer.SetShift(flagIndex, written + part.GetShift(f));
                                    flagIndex--;
                                }
                            }
                        }
                        // Copies the digits to the left of the first part, then sets written and
                        // read past the segment for the next one.
                        length = read - start;
                        if (length > 0)
                        {
                            written -= length;
                            read -= length;
                            Array.Copy(chars, read, output, written, length);
                        }
                        written += segmentLengths[i] + end - start;
                        read = end;
                        if (segmentCounts != null)
                        {
                            // The next segment's flags continue after this segment's range.
                            flagIndex = segmentCounts[i];
                        }
                    }
                    else
                    {
                        // Unflagged segments are filled left to right: up to the part's offset of
                        // digits, then the part's flags and characters.
                        for (int k = 0; k < segments[i].Length; k++)
                        {
                            length = Math.Min(end - read, segmentOffsets[i][k]);
                            if (length > 0)
                            {
                                Array.Copy(chars, read, output, written, length);
                                written += length;
                                read += length;
                            }
                            MaskBuffer part = segments[i][k].Format(options, TypeCode.Double, 0.0);
                            length = part.FlagCount();
                            if (length > 0)
                            {
                                for (int f = 0; f < length; f++)
                                {
                                    buffer.SetShift(flagIndex, written + part.GetShift(f));
                                    flagIndex++;
                                }
                            }
                            char[] partChars = part.Chars();
                            if (partChars != null)
                            {
                                Array.Copy(partChars, 0, output, written, partChars.Length);
                                written += partChars.Length;
                                if (markCount > 0)
                                {
                                    int m = 0;
                                    while (m < markCount && marks[m] < read)
                                    {
                                        m++;
                                    }
                                    for (; m < markCount; m++)
                                    {
                                        marks[m] += partChars.Length;
                                    }
                                }
                            }
                        }
                    }
                }
                // Copies the remaining text after the last segment.
                length = chars.Length - read;
                Array.Copy(chars, read, output, written, length);
                chars = output;
            }
            // Third pass: removes each placeholder character and records it as a non-special flag
            // with options.SecondaryPlaceholder(). The flag's shift is the position the
            // placeholder had, less the placeholders removed before it. Example: a text of 0, two
            // placeholders and 12, with marks {1,2}, becomes "012" with two flags at shift 1 each.
            if (markCount > 0)
            {
                output = new char[chars.Length - markCount];
                if (markIndexes != null)
                {
                    // Pattern flags and new mark flags are merged by position into newFlags.
                    // newFlags is installed first, so GetShift and SetShift act on it.
                    int[] newFlags = new int[markCount + markIndexes.Length];
                    buffer.SetFlags(newFlags);
                    int flagIndex = 0;
                    int oldIndex = 0;
                    read = 0;
                    written = 0;
                    int markIndex = 0;
                    while (markIndex < markCount)
                    {
                        while (oldIndex < markIndexes.Length)
                        {
                            // The old flag is copied in before the test so GetShift can read its
                            // shift through the buffer. When the test breaks, the mark's flag
                            // overwrites this slot.
                            newFlags[flagIndex] = markIndexes[oldIndex];
                            int shift = buffer.GetShift(flagIndex);
                            if (shift > marks[markIndex])
                            {
                                break;
                            }
                            // Moves the pattern flag left by the placeholders already removed
                            // before it.
                            buffer.SetShift(flagIndex, shift - markIndex);
                            flagIndex++;
                            oldIndex++;
                        }
                        length = marks[markIndex] - read;
                        Array.Copy(chars, read, output, written, length);
                        written += length;
                        // Skips the placeholder itself.
                        read += length + 1;
                        newFlags[flagIndex] = MaskBuffer.MakeFlag(false, marks[markIndex] - markIndex, options.SecondaryPlaceholder());
                        flagIndex++;
                        markIndex++;
                    }
                    for (; oldIndex < markIndexes.Length; oldIndex++)
                    {
                        newFlags[flagIndex] = markIndexes[oldIndex];
                        // Flags past the last mark lose all markCount removed characters.
                        buffer.SetShift(flagIndex, buffer.GetShift(flagIndex) - markCount);
                        flagIndex++;
                    }
                    length = chars.Length - read;
                    Array.Copy(chars, read, output, written, length);
                }
                else
                {
                    // With no pattern flags, each mark simply becomes one flag.
                    int[] newFlags = new int[markCount];
                    buffer.SetFlags(newFlags);
                    read = 0;
                    written = 0;
                    for (int i = 0; i < markCount; i++)
                    {
                        length = marks[i] - read;
                        Array.Copy(chars, read, output, written, length);
                        written += length;
                        read += length + 1;
                        newFlags[i] = MaskBuffer.MakeFlag(false, marks[i] - i, options.SecondaryPlaceholder());
                    }
                    length = chars.Length - read;
                    Array.Copy(chars, read, output, written, length);
                }
                chars = output;
            }
            // The reshaped characters become the buffer's number content.
            buffer.SetCharsContent(FormatKind.Number, chars);
        }
        protected override void ParsePattern(char[] pattern, int start, int end)
        {
            // Both separators must be set here, before ParseToken and ApplyPattern read them.
            ConfigureSymbols(this.formatHost.Palette);
            StringBuilder stringBuilder = new StringBuilder(end - start);
            NormalizePattern(pattern, start, end, stringBuilder);
            // From here on, pattern, start and end refer to the text rewritten by NormalizePattern, not the
            // caller's array.
            pattern = stringBuilder.ToString().ToCharArray();
            // The first builder is emptied and passed to the run buffer together with a second
            // one.
            stringBuilder.Length = 0;
            start = 0;
            end = pattern.Length;
            StringBuilder stringBuilder2 = new StringBuilder(end - start);
            TextRunBuffer runs = new TextRunBuffer(this.formatHost, stringBuilder, stringBuilder2);
            AppendSegment(pattern, start, end, runs);
            // When runs has no segments, none of the per-segment arrays below are assigned.
            segments = runs.Segments();
            if (segments != null)
            {
                segmentOffsets = runs.Offsets();
                segmentLengths = runs.Lengths();
                extraLength = runs.TotalLength();
                segmentFlags = runs.Flags();
                markIndexes = runs.MarkIndexes();
                segmentCounts = runs.SegmentCounts();
                markPositions = runs.MarkPositions();
                // Offsets arrive as positions and are turned into gaps. For flagged segments each
                // entry becomes its distance to the next, so {4,3,1} becomes {1,2,1}. For the
                // others each entry after the first becomes its distance from the previous, so
                // {1,3,4} becomes {1,2,1}.
                for (int i = 0; i < segmentOffsets.Length; i++)
                {
                    int[] array = segmentOffsets[i];
                    if (array == null)
                    {
                        continue;
                    }
                    if (segmentFlags[i])
                    {
                        for (int j = 1; j < array.Length; j++)
                        {
                            array[j - 1] -= array[j];
                        }
                    }
                    else
                    {
                        for (int j = array.Length - 1; j > 0; j--)
                        {
                            array[j] -= array[j - 1];
                        }
                    }
                }
                if (markPositions != null)
                {
                    // Negative and non-negative mark positions are counted separately.
                    // ApplyPattern sizes its marks array and its padding room from these two
                    // counts.
                    optionalDigitCount = 0;
                    requiredDigitCount = 0;
                    for (int l = 0; l < markPositions.Length; l++)
                    {
                        if (markPositions[l] != null)
                        {
                            foreach (int position in markPositions[l])
                            {
                                if (position < 0)
                                {
                                    optionalDigitCount++;
                                }
                                else
                                {
                                    requiredDigitCount++;
                                }
                            }
                        }
                    }
                }
                // There is one boundary more than there are segments, so segment i spans entries i
                // and i + 1.
                segmentStarts = new int[segments.Length + 1];
                segmentSkips = new int[segmentStarts.Length];
            }
            // The scientific formatter is built from the second builder's text.
            scientificFormat = new ScientificFormat(this.formatHost, stringBuilder2.ToString());
        }
        /// <summary>
        /// Handles one pattern character and returns the index where parsing continues: index + 1
        /// for the single characters it consumes, or the result of ReadSegment or ParseColorTag.
        /// Characters are split by code. Those above '0' go to the first switch, and '0' itself and
        /// lower codes such as '#', ',' and '.' go to the second.
        /// </summary>
        protected int ParseToken(char[] pattern, int index, int end, TextRunBuffer runs)
        {
            char c = pattern[index];
            if (c > '0')
            {
                switch (c)
                {
                    case '[':
                        return this.formatHost.ParseColorTag(pattern, index, end, runs.InputBuffer(), false);
                    // '?' here and '0' below both record a mark and reach the output text as '#'.
                    // They differ only in the argument given to MarkPosition.
                    case '?':
                        runs.MarkPosition(false);
                        runs.FlushSegment();
                        runs.OutputBuffer().Append('#');
                        return index + 1;
                    default:
                        return this.ReadSegment(pattern, index, end, runs.InputBuffer());
                }
            }
            switch (c)
            {
                case '#':
                    runs.FlushSegment();
                    runs.OutputBuffer().Append(pattern[index]);
                    break;
                case '0':
                    runs.MarkPosition(true);
                    runs.FlushSegment();
                    runs.OutputBuffer().Append('#');
                    break;
                // Until the first '.' has been recorded, a comma goes to the output text. After
                // that it goes to the input buffer as a literal comma.
                case ',':
                    if (qha.StartIndex() < 0)
                    {
                        runs.OutputBuffer().Append(',');
                        break;
                    }
                    runs.InputBuffer().Append(',');
                    break;
                // Only the first '.' commits the current block and records its output position
                // through qha.SetStartIndex. Any later '.' becomes the locale decimal separator in
                // the input buffer.
                case '.':
                    if (qha.StartIndex() < 0)
                    {
                        runs.CommitBlock(true, runs.OutputBuffer().Length);
                        qha.SetStartIndex(runs.OutputBuffer().Length);
                        runs.OutputBuffer().Append('.');
                        break;
                    }
                    runs.InputBuffer().Append(this.decimalSeparator);
                    break;
                default:
                    return this.ReadSegment(pattern, index, end, runs.InputBuffer());
            }
            return index + 1;
        }
        protected void ConfigureSymbols(LocaleFormatter symbols)
        {
            // The decimal separator comes from LocaleData().Quote() and the group separator from
            // LocaleData().Escape().
            this.decimalSeparator = symbols.LocaleData().Quote();
            this.groupSeparator = symbols.LocaleData().Escape();
        }
        char decimalSeparator;
        char groupSeparator;
        private ScientificFormat scientificFormat;
        /// <summary>
        /// Literal parts per segment. A null entry means that segment has none and is skipped.
        /// </summary>
        private CompositeFormat[][] segments;
        private int[][] segmentOffsets;
        private bool[] segmentFlags;
        private int[] segmentLengths;
        private int[] segmentCounts;
        private int[] markIndexes;
        /// <summary>
        /// Digit mark positions per segment. A negative entry p encodes position -p - 1.
        /// </summary>
        private int[][] markPositions;
        private int extraLength;
        private int optionalDigitCount;
        private int requiredDigitCount;
        private int[] segmentStarts;
        private int[] segmentSkips;
    }
}
