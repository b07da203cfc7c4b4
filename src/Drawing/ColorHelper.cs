/*
 * Static helpers that forward to System.Drawing.Color members. They expose a color's emptiness and
 * its red, green and blue bytes, and compare two colors with Color.Equals.
 */
using System.Drawing;

namespace Drawing
{
    class ColorHelper
    {
        internal static bool IsEmpty(Color color)
        {
            return color.IsEmpty;
        }
        internal static byte Red(Color color)
        {
            return color.R;
        }
        internal static byte Green(Color color)
        {
            return color.G;
        }
        internal static byte Blue(Color color)
        {
            return color.B;
        }
        internal static bool AreEqual(Color first, Color second)
        {
            return first.Equals(second);
        }
    }
}
