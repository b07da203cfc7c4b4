/*
 * Stores display settings in compact fields: a scale factor, a level and two indexes kept in
 * bytes, and three on/off options packed as bits 1, 2 and 4 of one byte. A new instance has scale
 * 1.0, both indexes unset and options 3, so bits 1 and 2 start on and bit 4, read by UseGrouping,
 * starts off.
 */
namespace Display
{
    internal class DisplayOptions2
    {
        internal double Scale()
        {
            return scale;
        }
        internal void SetScale(double value)
        {
            scale = value;
        }
        internal int Level()
        {
            return (int)level;
        }
        internal void SetLevel(int value)
        {
            // Only the low eight bits are kept, so Level() returns values 0 to 255 only.
            level = (byte)value;
        }
        /// <summary>
        /// The byte value 255 marks the index as unset and is reported as -1. Every other stored
        /// value, 0 to 254, is returned as is.
        /// </summary>
        internal int StartIndex()
        {
            if (startIndex != 255)
            {
                return (int)startIndex;
            }
            return -1;
        }
        internal void SetStartIndex(int value)
        {
            // In an unchecked context SetStartIndex(-1) stores 255 and so reads back as unset.
            startIndex = (byte)value;
        }

        internal bool UseGrouping()
        {
            return HasOption(4);
        }
        internal void SetUseGrouping(bool value)
        {
            SetOption(4, value);
        }
        internal int EndIndex()
        {
            if (endIndex != 255)
            {
                return (int)endIndex;
            }
            return -1;
        }
        internal void SetEndIndex(int value)
        {
            endIndex = (byte)value;
        }
        internal void SetTrailingZeros(bool value)
        {
            SetOption(1, value);
        }
        internal void SetLeadingSign(bool value)
        {
            SetOption(2, value);
        }
        /// <summary>
        /// True when any bit of the mask is set in options. Callers pass single bits.
        /// </summary>
        private bool HasOption(int option)
        {
            return (int)(options & (byte)option) != 0;
        }
        private void SetOption(int option, bool value)
        {
            if (value)
            {
                options |= (byte)option;
                return;
            }
            // Clears only the given bits and leaves the other options as they were.
            options &= (byte)(~(byte)option);
        }
        public DisplayOptions2()
        {
            scale = 1.0;
            startIndex = byte.MaxValue;
            endIndex = byte.MaxValue;
            options = 3;
        }
        private double scale;
        private byte level;
        private byte startIndex;
        private byte endIndex;
        private byte options;
    }
}
