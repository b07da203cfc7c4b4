/*
 * Holds a list of entries with start and end offsets as longs; the setters store any value as
 * given, so nothing here keeps start at or before end or keeps entries non-null.
 */
using System.Collections;

namespace App.Timeline
{
    class TimelineSpan
    {
        private ArrayList entries;

        private long startOffset;

        private long endOffset;

        internal ArrayList GetEntries()
        {
            return entries;
        }

        internal void SetEntries(ArrayList value)
        {
            entries = value;
        }

        internal long GetStartOffset()
        {
            return startOffset;
        }

        internal void SetStartOffset(long value)
        {
            startOffset = value;
        }

        internal long GetEndOffset()
        {
            return endOffset;
        }

        internal void SetEndOffset(long value)
        {
            endOffset = value;
        }
    }
}
