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
		/// Reads the OS/2 table at the reader's position into the fields, in their order: version,
		/// average width, weight and width class, embedding type, the sub- and superscript sizes
		/// and offsets, strikeout size and position, family class, PANOSE (10 bytes), the four
		/// Unicode range words, vendor id (4 bytes), selection bits, first and last character,
		/// typographic ascender, descender and line gap, Windows ascent and descent; from version 1
		/// the two code page words, from version 2 x-height, cap height, default and break
		/// character and context length.
		/// </summary>
		internal FontHeader(cmd.ByteReader reader)
		{
			unitsPerEm = reader.ReadUInt16();
			designHeight = reader.ReadInt16();
			fileVersion = reader.ReadUInt16();
			ascent = reader.ReadUInt16();
			descent = reader.ReadUInt16();
			internalLeading = reader.ReadInt16();
			externalLeading = reader.ReadInt16();
			underlineThickness = reader.ReadInt16();
			underlinePosition = reader.ReadInt16();
			strikeoutThickness = reader.ReadInt16();
			strikeoutPosition = reader.ReadInt16();
			italicAngle = reader.ReadInt16();
			leftItalicCorrection = reader.ReadInt16();
			originItalicCorrection = reader.ReadInt16();
			boundsItalicCorrection = reader.ReadInt16();
			bearingItalicCorrection = reader.ReadInt16();
			tableData = reader.ReadByteArray(10);
			classification = reader.ReadUInt32();
			italicAngleDegrees = reader.ReadUInt32();
			codePages = reader.ReadUInt32();
			unicodeRanges = reader.ReadUInt32();
			styleName = reader.ReadByteArray(4);
			macStyle = reader.ReadUInt16();
			simulationFlags = reader.ReadUInt16();
			cornerTolerance = reader.ReadUInt16();
			realItalicAngle = reader.ReadInt16();
			realUnderlinePosition = reader.ReadInt16();
			realUnderlineThickness = reader.ReadInt16();
			minLeftSideBearing = reader.ReadUInt16();
			minRightSideBearing = reader.ReadUInt16();
			if (unitsPerEm >= 1)
			{
				maxAdvance = reader.ReadUInt32();
				maxExtent = reader.ReadUInt32();
			}
			if (unitsPerEm >= 2)
			{
				globalItalicCorrection = reader.ReadInt16();
				maxHeight = reader.ReadInt16();
				maxAscent = reader.ReadUInt16();
				maxDepth = reader.ReadUInt16();
				maxOriginHeight = reader.ReadUInt16();
			}
		}

		/// <summary>Weight class.</summary>
		internal ushort aqce => fileVersion;

		/// <summary>Embedding type bits.</summary>
		internal ushort aqcg => descent;

		/// <summary>Subscript height.</summary>
		internal short aqci => externalLeading;

		/// <summary>Subscript vertical offset.</summary>
		internal short aqck => underlinePosition;

		/// <summary>Superscript height.</summary>
		internal short aqcm => strikeoutPosition;

		/// <summary>Superscript vertical offset.</summary>
		internal short aqco => leftItalicCorrection;

		/// <summary>Strikeout size.</summary>
		internal short aqcp => originItalicCorrection;

		/// <summary>Strikeout position.</summary>
		internal short aqcq => boundsItalicCorrection;

		/// <summary>Cap height (version 2 and later; 0 before).</summary>
		internal short aqdj => maxHeight;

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
