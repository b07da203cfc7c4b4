/*
 * Supplies a fixed table of 56 colors addressed by a 1-based index. GetIndexedColor maps indices 1
 * to 56 onto switch cases 8 to 63 and unpacks each stored integer with FromBgr. The constructor
 * calls it once per index and caches the results, so GetColor is only a bounds check and an array
 * read. Both lookups return Color.Empty for any index outside 1 to 56 instead of throwing.
 */
using System.Drawing;

namespace Drawing.Palettes
{
    /// <summary>
    /// Lets callers ask for a color by index through the provider interface; every instance builds
    /// an identical copy of the same table.
    /// </summary>
    internal class IndexedPalette : bra.IPaletteProvider
    {
        /// <summary>
        /// Slot i holds the color for index i + 1; it is filled once in the constructor and never
        /// written again.
        /// </summary>
        private Color[] colors;

        internal IndexedPalette()
        {
            colors = new Color[56];
            // Example: i = 0 stores GetIndexedColor(1), which hits case 8; i = 55 stores
            // GetIndexedColor(56), which hits case 63.
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = GetIndexedColor(i + 1);
            }
        }

        public Color GetColor(int colorIndex)
        {
            // This is the same 1 to 56 range that GetIndexedColor checks, so the subtraction below
            // stays inside the 56-slot array. Zero, negative values and values of 57 or more yield
            // Color.Empty, whose IsEmpty is true, so it can be told apart from every table color
            // built by Color.FromArgb.
            if (colorIndex >= 1 && colorIndex <= 56)
            {
                return colors[colorIndex - 1];
            }
            return Color.Empty;
        }

        internal static Color GetIndexedColor(int colorIndex)
        {
            if (colorIndex >= 1 && colorIndex <= 56)
            {
                // Shifts the 1-based index onto the case labels 8 to 63. Several cases hold the
                // same stored value (cases 18 and 32, for instance), so different indices can give
                // equal colors, and a lookup from color back to index is not unique.
                int paletteIndex = colorIndex + 7;
                switch (paletteIndex)
                {
                    case 8:
                        return FromBgr(0);
                    case 9:
                        return FromBgr(16777215);
                    case 10:
                        return FromBgr(255);
                    case 11:
                        return FromBgr(65280);
                    case 12:
                        return FromBgr(16711680);
                    case 13:
                        return FromBgr(65535);
                    case 14:
                        return FromBgr(16711935);
                    case 15:
                        return FromBgr(16776960);
                    case 16:
                        return FromBgr(128);
                    case 17:
                        return FromBgr(32768);
                    case 18:
                        return FromBgr(8388608);
                    case 19:
                        return FromBgr(32896);
                    case 20:
                        return FromBgr(8388736);
                    case 21:
                        return FromBgr(8421376);
                    case 22:
                        return FromBgr(12632256);
                    case 23:
                        return FromBgr(8421504);
                    case 24:
                        return FromBgr(16751001);
                    case 25:
                        return FromBgr(6697881);
                    case 26:
                        return FromBgr(13434879);
                    case 27:
                        return FromBgr(16777164);
                    case 28:
                        return FromBgr(6684774);
                    case 29:
                        return FromBgr(8421631);
                    case 30:
                        return FromBgr(13395456);
                    case 31:
                        return FromBgr(16764108);
                    case 32:
                        return FromBgr(8388608);
                    case 33:
                        return FromBgr(16711935);
                    case 34:
                        return FromBgr(65535);
                    case 35:
                        return FromBgr(16776960);
                    case 36:
                        return FromBgr(8388736);
                    case 37:
                        return FromBgr(128);
                    case 38:
                        return FromBgr(8421376);
                    case 39:
                        return FromBgr(16711680);
                    case 40:
                        return FromBgr(16763904);
                    case 41:
                        return FromBgr(16777164);
                    case 42:
                        return FromBgr(13434828);
                    case 43:
                        return FromBgr(10092543);
                    case 44:
                        return FromBgr(16764057);
                    case 45:
                        return FromBgr(13408767);
                    case 46:
                        return FromBgr(16751052);
                    case 47:
                        return FromBgr(10079487);
                    case 48:
                        return FromBgr(16737843);
                    case 49:
                        return FromBgr(13421619);
                    case 50:
                        return FromBgr(52377);
                    case 51:
                        return FromBgr(52479);
                    case 52:
                        return FromBgr(39423);
                    case 53:
                        return FromBgr(26367);
                    case 54:
                        return FromBgr(10053222);
                    case 55:
                        return FromBgr(9868950);
                    case 56:
                        return FromBgr(6697728);
                    case 57:
                        return FromBgr(6723891);
                    case 58:
                        return FromBgr(13056);
                    case 59:
                        return FromBgr(13107);
                    case 60:
                        return FromBgr(13209);
                    case 61:
                        return FromBgr(6697881);
                    case 62:
                        return FromBgr(10040115);
                    case 63:
                        return FromBgr(3355443);
                }
            }
            // Reached only for indices outside 1 to 56, because every value in that range has a
            // case.
            return Color.Empty;
        }

        /// <summary>
        /// Unpacks an integer whose lowest byte is red, next byte green and third byte blue; any
        /// bits above the third byte are masked off. The three-argument Color.FromArgb gives an
        /// opaque color, so alpha is always 255.
        /// </summary>
        private static Color FromBgr(int bgrValue)
        {
            int red = bgrValue & 0xFF;
            int green = (bgrValue & 0xFF00) >> 8;
            // Worked example: 0x123456 gives red 0x56, green 0x34 and blue 0x12.
            int blue = (bgrValue & 0xFF0000) >> 16;
            return Color.FromArgb(red, green, blue);
        }
    }
}
