using System;
using System.Drawing;

namespace chh
{
	/// <summary>
	/// One laid-out line of text: its entries, its position, width and height, and the spacing
	/// between its entries when they are distributed. Also the column padding used when fitting
	/// widths to text.
	/// </summary>
	internal class LayoutLine
	{
		/// <summary>The entries (Layout9.EntryItem) on this line, in order.</summary>
		internal System.Collections.ArrayList Entries = new System.Collections.ArrayList();

		/// <summary>Vertical position of the line.</summary>
		internal float Top;

		/// <summary>Width of the line.</summary>
		internal float Width;

		/// <summary>Height of the line.</summary>
		internal float Height;

		/// <summary>Horizontal offset of the line.</summary>
		internal float Left;

		/// <summary>Spacing between the entries when the line is distributed.</summary>
		internal float Spacing;

		/// <summary>
		/// A quarter of the cell padding in pixels for the font: callers add four of these plus one
		/// pixel, which gives the usual 2 * ceil(digit width / 4) + 1 of a column (5 pixels for a
		/// 7-pixel digit).
		/// </summary>
		internal static int GetPaddingQuarter(string fontName, int fontSize, FontStyle fontStyle)
		{
			FontMetrics.TextMetrics2 metrics = Fonts2.FontManager.GetFont(fontName, fontStyle, false);
			double digitWidth = metrics == null ? 7.0 : metrics.GetGlyphAdvance('0', fontSize);
			int quarter = (int)Math.Ceiling(digitWidth / 4.0) / 2;
			return Math.Max(1, quarter);
		}
	}
}
