using System;
using System.Drawing;

namespace chh
{
	/// <summary>
	/// Column padding used when fitting widths to text.
	/// </summary>
	internal static class LayoutLine
	{
		/// <summary>
		/// A quarter of the cell padding in pixels for the font: callers add four of these plus one
		/// pixel, which gives the usual 2 * ceil(digit width / 4) + 1 of a column (5 pixels for a
		/// 7-pixel digit).
		/// </summary>
		internal static int aglu(string fontName, int fontSize, FontStyle fontStyle)
		{
			FontMetrics.TextMetrics2 metrics = Fonts2.FontManager.GetFont(fontName, fontStyle, false);
			double digitWidth = metrics == null ? 7.0 : metrics.GetGlyphAdvance('0', fontSize);
			int quarter = (int)Math.Ceiling(digitWidth / 4.0) / 2;
			return Math.Max(1, quarter);
		}
	}
}
