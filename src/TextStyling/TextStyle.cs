/*
 * Holds text settings: a ushort of flag bits, an AccentKind face, a scale, a charset and four
 * margins stored as integer thousandths. Bold, italic and underline are single bits in flags, and
 * they are always read and changed through GetFlags and SetFlags. The public alias getters return
 * the same stored face and margins under other names, so changing one margin changes every alias
 * that returns it.
 */
using System.Runtime.InteropServices;
using cre;

namespace TextStyling
{
    [ComVisible(true)]
    public class TextStyle
    {
        private ushort flags;

        private AccentKind fontFace;

        private double scale;

        private int leftMargin;

        private int rightMargin;

        private int bottomMargin;

        private int topMargin;

        /// <summary>
        /// Has no accessors; it is read and written directly, set to 19 by the constructor and
        /// carried over by CopyFrom.
        /// </summary>
        internal ushort charset;

        internal ushort GetFlags()
        {
            return flags;
        }

        internal void SetFlags(ushort value)
        {
            flags = value;
        }

        public AccentKind GetFontFace()
        {
            return fontFace;
        }

        public void SetFontFace(AccentKind value)
        {
            fontFace = value;
        }

        public double GetScale()
        {
            return scale;
        }

        public void SetScale(double value)
        {
            scale = value;
        }

        public double GetLeftMargin()
        {
            return leftMargin / 1000.0;
        }

        public void SetLeftMargin(double value)
        {
            // Rounds to thousandths: SetLeftMargin(1.2345) gives 1234.5 + 0.5 = 1235.0, stores
            // 1235, and GetLeftMargin then returns 1.235.
            leftMargin = (int)(value * 1000.0 + 0.5);
        }

        public double GetRightMargin()
        {
            return rightMargin / 1000.0;
        }

        public void SetRightMargin(double value)
        {
            rightMargin = (int)(value * 1000.0 + 0.5);
        }

        public double GetTopMargin()
        {
            return topMargin / 1000.0;
        }

        public void SetTopMargin(double value)
        {
            topMargin = (int)(value * 1000.0 + 0.5);
        }

        public double GetBottomMargin()
        {
            return bottomMargin / 1000.0;
        }

        public void SetBottomMargin(double value)
        {
            bottomMargin = (int)(value * 1000.0 + 0.5);
        }

        // The image exporter reads the texture settings by these names: the accent and the four
        // stored values in the order they are declared.
        public AccentKind GetAccent()
        {
            return GetFontFace();
        }

        public double GetHue()
        {
            return GetLeftMargin();
        }

        public double GetSaturation()
        {
            return GetRightMargin();
        }

        public double GetLightnessShift()
        {
            return GetTopMargin();
        }

        public double GetTintShift()
        {
            return GetBottomMargin();
        }

        // The chart image exporter reads the same settings as a stretch: the kind, the four
        // insets and, as its option, the flag at bit 1024 (the first of the three flags the layout
        // writer puts out).
        public AccentKind GetKind()
        {
            return GetFontFace();
        }

        public double GetLeft()
        {
            return GetLeftMargin();
        }

        public double GetTop()
        {
            return GetTopMargin();
        }

        public double GetRight()
        {
            return GetRightMargin();
        }

        public double GetBottom()
        {
            return GetBottomMargin();
        }

        public bool GetOption()
        {
            return IsItalic();
        }

        // The element renderer passes the four insets on as picture levels, in the order left,
        // top, right (GetSaturation), bottom.
        public double GetBrightness()
        {
            return GetLeftMargin();
        }

        public double GetContrast()
        {
            return GetTopMargin();
        }

        public double GetTint()
        {
            return GetBottomMargin();
        }

        internal bool IsBold()
        {
            // Bold is bit 2048, italic is 1024 and underline is 512, so the three bits never
            // overlap.
            return (GetFlags() & 2048) != 0;
        }

        internal void SetBold(bool value)
        {
            if (value)
            {
                SetFlags((ushort)(GetFlags() | 2048));
            }
            else
            {
                // -2049 has every bit set except 2048. ANDing it with the flags widened to int and
                // casting back clears only that bit, so 3584 & -2049 = 1536.
                SetFlags((ushort)(GetFlags() & -2049));
            }
        }

        internal bool IsItalic()
        {
            return (GetFlags() & 1024) != 0;
        }

        internal void SetItalic(bool value)
        {
            if (value)
            {
                SetFlags((ushort)(GetFlags() | 1024));
            }
            else
            {
                SetFlags((ushort)(GetFlags() & -1025));
            }
        }

        internal bool IsUnderline()
        {
            return (GetFlags() & 512) != 0;
        }

        internal void SetUnderline(bool value)
        {
            if (value)
            {
                SetFlags((ushort)(GetFlags() | 512));
            }
            else
            {
                SetFlags((ushort)(GetFlags() & -513));
            }
        }

        internal void CopyFrom(TextStyle lineFormat)
        {
            flags = lineFormat.flags;
            fontFace = lineFormat.fontFace;
            scale = lineFormat.scale;
            // Copies the stored integers, so margins carry over exactly, without a second
            // rounding.
            charset = lineFormat.charset;
            leftMargin = lineFormat.leftMargin;
            rightMargin = lineFormat.rightMargin;
            topMargin = lineFormat.topMargin;
            bottomMargin = lineFormat.bottomMargin;
        }

        public TextStyle()
            : base()
        {
            // 3584 is 2048 + 1024 + 512, so a new style reports IsBold, IsItalic, IsUnderline and
            // GetOption as true.
            flags = 3584;
            scale = 1.0;
            charset = 19;
        }
    }
}
