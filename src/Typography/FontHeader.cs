using System.Drawing;

namespace Typography
{
	/// <summary>
	/// Plain field container; nothing here checks ranges.
	/// </summary>
	internal class FontHeader
	{
		internal ushort unitsPerEm;

		internal short designHeight;

		internal ushort fileVersion;

		internal ushort ascent;

		internal ushort descent;

		internal short internalLeading;

		internal short externalLeading;

		internal short underlineThickness;

		internal short underlinePosition;

		internal short strikeoutThickness;

		internal short strikeoutPosition;

		internal short italicAngle;

		internal short leftItalicCorrection;

		internal short originItalicCorrection;

		internal short boundsItalicCorrection;

		internal short bearingItalicCorrection;

		internal byte[] tableData;

		internal uint classification;

		internal uint italicAngleDegrees;

		internal uint codePages;

		internal uint unicodeRanges;

		internal byte[] styleName;

		internal ushort macStyle;

		internal ushort simulationFlags;

		internal ushort cornerTolerance;

		internal short realItalicAngle;

		internal short realUnderlinePosition;

		internal short realUnderlineThickness;

		internal ushort minLeftSideBearing;

		internal ushort minRightSideBearing;

		internal uint maxAdvance;

		internal uint maxExtent;

		internal short globalItalicCorrection;

		internal short maxHeight;

		internal ushort maxAscent;

		internal ushort maxDepth;

		internal ushort maxOriginHeight;

		/// <summary>
		/// Maps macStyle bits as follows: 0x01 to Italic, 0x02 to Underline, 0x10 to Strikeout,
		/// 0x20 to Bold. All other bits are ignored. For example, 0x21 gives Bold | Italic.
		/// </summary>
		internal FontStyle GetFontStyle()
		{
			FontStyle fontStyle = FontStyle.Regular;
			if ((macStyle & 1) != 0)
			{
				fontStyle |= FontStyle.Italic;
			}
			if ((macStyle & 2) != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
			if ((macStyle & 0x10) != 0)
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if ((macStyle & 0x20) != 0)
			{
				fontStyle |= FontStyle.Bold;
			}
			return fontStyle;
		}
	}
}
