/*
 * Holds one formatted result: its characters, a content kind, a color, a masked marker and an
 * optional array of flags. Each flag is an int that packs a special bit in bit 31, a shift in bits
 * 16 to 30 and a symbol character in the low 16 bits. The shift is the content position before
 * which the symbol is inserted. FormatText rebuilds the displayed string from these, so flags must
 * be in order of nondecreasing shift.
 */
using System;
using System.Drawing;
using fe;

namespace Masking
{
    internal class MaskBuffer
    {
        /// <summary>
        /// Reset leaves content null with kind None, while ClearContent uses a shared empty array
        /// with kind Empty. Chars() returns null after Reset and before any content is set.
        /// </summary>
        internal void Reset()
        {
            contentKind = FormatKind.None;
            content = null;
            flags = null;
            color = System.Drawing.Color.Empty;
            masked = false;
        }
        internal void SetContent(FormatKind kind, string text)
        {
            contentKind = kind;
            content = text.ToCharArray();
        }
        internal void SetCharsContent(FormatKind kind, char[] chars)
        {
            contentKind = kind;
            content = chars;
        }
        internal void ClearContent()
        {
            contentKind = FormatKind.Empty;
            content = EmptyChars;
        }
        internal void SetSingleSymbol(char symbol)
        {
            masked = true;
            ClearContent();
            // For '#' the shared DefaultFlags array is used, so its shift must never be changed
            // through SetShift on such a buffer.
            if (symbol == '#')
            {
                flags = DefaultFlags;
                return;
            }
            flags = new int[]
			{
				MakeFlag(true, 0, symbol)
			};
        }
        public bool IsMasked()
        {
            return masked;
        }
        public FormatKind Mode()
        {
            return contentKind;
        }
        public char[] Chars()
        {
            if (content == null)
            {
                return null;
            }
            return content;
        }
        public string Text()
        {
            if (content == null)
            {
                return "";
            }
            return new string(content);
        }

        /// <summary>
        /// The text, as an object (Text()).
        /// </summary>
        internal object TextAsObject()
        {
            return Text();
        }
        /// <summary>
        /// Walks the flags from last to first, filling the result from its right end. The content
        /// after each shift is copied, then the symbol is put in front of it. Only the last special
        /// flag is written, repeated count times. Earlier special flags, and all of them when count
        /// is below 1, add nothing. Non-special flags add one symbol each, or a space when blank is
        /// true. Example: content "12", one special '#' flag at shift 0 and count 3 give "###12".
        /// With count 0 the result is "12".
        /// </summary>
        public string FormatText(int count, bool blank)
        {
            if (flags == null)
            {
                return Text();
            }
            if (count < 0)
            {
                count = 0;
            }
            int specialCount = 0;
            for (int i = 0; i < flags.Length; i++)
            {
                if (IsSpecial(i))
                {
                    specialCount++;
                }
            }
            // Room for the content plus one character per non-special flag, plus count when a
            // special flag exists.
            char[] array = new char[content.Length + ((specialCount > 0) ? (flags.Length - specialCount + count) : flags.Length)];
            int target = array.Length;
            int source = content.Length;
            bool repeat = false;
            if (count < 1)
            {
                specialCount = 0;
            }
            for (int index = flags.Length - 1; index > -1; index--)
            {
                repeat = false;
                if (IsSpecial(index))
                {
                    if (specialCount < 1)
                    {
                        continue;
                    }
                    specialCount = 0;
                    repeat = true;
                }
                int shift = GetShift(index);
                int length = source - shift;
                if (length > 0)
                {
                    Array.Copy(content, shift, array, target - length, length);
                }
                source = shift;
                target -= length;
                if (repeat)
                {
                    char symbol = GetSymbol(index);
                    for (int j = 0; j < count; j++)
                    {
                        array[--target] = symbol;
                    }
                }
                else
                {
                    array[--target] = blank ? ' ' : GetSymbol(index);
                }
            }
            // Copies the content before the first used shift.
            if (source > 0)
            {
                Array.Copy(content, 0, array, 0, source);
            }
            return new string(array);
        }
        internal void SetColor(Color value)
        {
            color = value;
        }
        public Color Color()
        {
            return color;
        }
        internal void SetFlags(int[] value)
        {
            flags = value;
        }
        internal int[] Flags()
        {
            return flags;
        }
        public int FlagCount()
        {
            if (flags == null)
            {
                return 0;
            }
            return flags.Length;
        }
        public bool IsSpecial(int index)
        {
            // The int is widened to long with its sign, so a negative flag, with bit 31 set, tests
            // true.
            return (flags[index] & 2147483648L) != 0L;
        }
        public int GetShift(int index)
        {
            return (flags[index] & 2147418112) >> 16;
        }
        internal void SetShift(int index, int shift)
        {
            // The mask keeps every bit except 16 to 30, so the special bit and the symbol survive.
            // The field holds shifts from 0 to 32767.
            flags[index] &= -2147418113;
            flags[index] |= shift << 16;
        }
        public char GetSymbol(int index)
        {
            return (char)(flags[index] & 65535);
        }
        internal static int MakeFlag(bool special, int shift, char symbol)
        {
            // Bit 31 is set for special flags. The shift goes to bits 16 and up, and the symbol
            // fills the low 16 bits.
            int num = special ? -2147483648 : 0;
            num |= shift << 16;
            num |= (int)symbol;
            return num;
        }
        public MaskBuffer()
        {
            color = System.Drawing.Color.Empty;
        }
        static MaskBuffer()
        {
            EmptyChars = new char[0];
            DefaultFlags = new int[]
			{
				MakeFlag(true, 0, '#')
			};
        }
        private readonly static char[] EmptyChars;
        private readonly static int[] DefaultFlags;
        private char[] content;
        private int[] flags;
        private FormatKind contentKind;
        private Color color;
        private bool masked;
    }
}
