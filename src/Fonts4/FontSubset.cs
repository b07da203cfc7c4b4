/*
 * Builds a font object covering character codes 0 to 256. MarkGlyphs records which codes are used
 * and the lowest and highest one, and GetWidthArray turns that range into a width list. Accept
 * writes the font dictionary, then the width object and the font file object the dictionary
 * references. ShouldEmbed returns false, and the name is a base name plus a style suffix.
 */
using System.Drawing;
using System.Text;

using adq;
using aqw;
using Config2;
using Glyphs;
using TextRecords;
using App.Pdf.FontBases;
using App.Pdf.FontFiles;

namespace Fonts4
{
	internal class FontSubset : FontBase
	{
		/// <summary>
		/// One flag per character code, indexed by the code itself; 257 slots cover codes 0 through
		/// 256.
		/// </summary>
		private bool[] usedChars;

		/// <summary>
		/// Starts at code 256 while lastChar starts at 0, so before any MarkGlyphs the range is
		/// empty and the width list has no entries.
		/// </summary>
		private char firstChar;

		private char lastChar;

		private FontFileObject fontFile;

		private TextCommand widths;

		internal FontSubset(IDocumentContext documentContext, string fontName, FontStyle fontStyle)
			: base(documentContext, fontName, fontStyle, false)
		{
			usedChars = new bool[257];
			firstChar = 'Ā';
			fontFile = new FontFileObject(documentContext, this);
		}

		internal void MarkGlyphs(string chars)
		{
			// Duplicates set the same flag again; an empty string changes nothing.
			for (int i = 0; i < chars.Length; i++)
			{
				char c = chars[i];
				usedChars[c] = true;
				if (c < firstChar)
				{
					firstChar = c;
				}
				if (c > lastChar)
				{
					lastChar = c;
				}
			}
		}

		public override void Accept(ContentWriter writer)
		{
			// Order matters: WriteFontDictionary creates the widths object, which the next line
			// writes.
			WriteFontDictionary(writer);
			widths.WriteContent(writer);
			fontFile.WriteObject(writer);
		}

		private void WriteFontDictionary(ContentWriter writer)
		{
			if (FeatureFlags.atbg(22836))
			{
				writer.BeginObject(this);
				writer.BeginDictionary();
				writer.WriteNameValue(FeatureFlags.atbh(570596), FeatureFlags.atbh(570610));
				writer.WriteNameValue(FeatureFlags.atbh(570624), FeatureFlags.atbh(570644));
				writer.WriteNameValue(FeatureFlags.atbh(570666), string.Format(FeatureFlags.atbh(570688), fullName));
				writer.WriteNameInteger(FeatureFlags.atbh(570700), firstChar);
				writer.WriteNameInteger(FeatureFlags.atbh(570724), lastChar);
				// The width object is built here, from the same firstChar and lastChar just
				// written, so its entries match the dictionary's range; the dictionary holds only
				// references to it and the font file.
				widths = new TextCommand(aeid, GetWidthArray());
				writer.WriteNameValue(FeatureFlags.atbh(570746), widths.GetIndirectReference());
				writer.WriteNameValue(FeatureFlags.atbh(570764), fontFile.GetIndirectReference());
				writer.WriteNameValue(FeatureFlags.atbh(570798), FeatureFlags.atbh(570820));
				writer.EndDictionary();
				writer.EndObject();
			}
		}

		protected override void BuildFontName()
		{
			StringBuilder stringBuilder = new StringBuilder(GetBaseName());
			// Bold together with italic is tested first, so a bold italic style gets one combined
			// suffix rather than the bold one.
			if ((fontStyle & (FontStyle.Bold | FontStyle.Italic)) == (FontStyle.Bold | FontStyle.Italic))
			{
				stringBuilder.Append(FeatureFlags.atbh(570856));
			}
			else if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
			{
				stringBuilder.Append(FeatureFlags.atbh(570882));
			}
			else if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
			{
				stringBuilder.Append(FeatureFlags.atbh(570896));
			}
			fullName = stringBuilder.ToString();
		}

		internal override string GetWidthArray()
		{
			StringBuilder stringBuilder = null;
			if (!FeatureFlags.atbg(22840))
			{
				stringBuilder = new StringBuilder();
				stringBuilder.Append(FeatureFlags.atbh(570914));
				// Every code from firstChar to lastChar gets an entry, with a fixed placeholder
				// for unused codes so positions stay aligned. Marking 'A' and 'C' gives A's width,
				// the placeholder for B and C's width, separated but with nothing after the last.
				for (char c = firstChar; c <= lastChar; c++)
				{
					if (usedChars[c])
					{
						// The glyph's advance is scaled by the base class's ScaleToEm.
						CharacterGlyph glyph = fontData.GlyphMap().GetEntryOrDefault(c);
						stringBuilder.Append(ScaleToEm(glyph.Advance()));
					}
					else
					{
						stringBuilder.Append(FeatureFlags.atbh(570920));
					}
					if (c < lastChar)
					{
						stringBuilder.Append(FeatureFlags.atbh(570926));
					}
				}
			}
			stringBuilder.Append(FeatureFlags.atbh(570932));
			return stringBuilder.ToString();
		}

		private string GetBaseName()
		{
			// Caption wins when non-null; otherwise the description is used with one substring
			// replaced.
			return fontData.Caption() ?? fontData.Description().Replace(FeatureFlags.atbh(570938), FeatureFlags.atbh(570944));
		}

		internal override bool ShouldEmbed()
		{
			return false;
		}
	}
}
