using Collections5;
using Config2;
using FontMetrics;
using Glyphs;
using System;
using System.IO;

/// <summary>
/// Records which characters of a font a document uses and gives each distinct glyph a dense index
/// in order of first use. Both maps are then handed to FontManager.EmbedSubset to write the font.
/// </summary>
internal class GlyphMap
{
	private readonly SortedIntMap charToIndex;

	private readonly SortedIntMap glyphToIndex;

	private readonly TextMetrics2 font;

	public GlyphMap(TextMetrics2 font, bool mapAll)
	{
		this.charToIndex = new SortedIntMap();
		this.glyphToIndex = new SortedIntMap();
		this.font = font;
		if (!font.IsReady() && !mapAll)
		{
			this.GetGlyphIndex('\uffff');
			return;
		}
		this.MapAllCharacters();
	}

	public int GetGlyphIndex(char c)
	{
		object cached = null;
		if (!FeatureFlags.atbg(13892))
		{
			cached = this.charToIndex.GetValue(c);
			if (cached != null)
			{
				return (int)cached;
			}
			CharacterGlyph glyph = this.font.GlyphMap().GetEntryOrDefault(c);
			// Zero-advance glyphs return -1 and are not cached, so they are looked up again on
			// each call.
			if (glyph.Advance() == 0)
			{
				return -1;
			}
			cached = this.glyphToIndex.GetValue(glyph.GlyphId());
			if (cached == null)
			{
				// Indexes run 0, 1, 2 by first use. If 'A' and 'B' hit new glyphs, they get 0 and
				// 1, and a later character sharing A's glyph reuses 0.
				int index = this.glyphToIndex.Count();
				this.glyphToIndex.Add(glyph.GlyphId(), index);
				this.charToIndex.Add(c, index);
				return index;
			}
		}
		int num = (int)cached;
		this.charToIndex.Add(c, num);
		return num;
	}

	public void Write(Stream stream, bool writeHeader, bool safeMode)
	{
		Fonts2.FontManager fontManager = new Fonts2.FontManager(false);
		try
		{
			fontManager.EmbedSubset(this.font, this.charToIndex, this.glyphToIndex, stream, writeHeader, safeMode);
		}
		catch (Exception)
		{
			// If the first attempt throws, it retries once with safeMode forced to true, and a
			// second failure propagates.
			fontManager.EmbedSubset(this.font, this.charToIndex, this.glyphToIndex, stream, writeHeader, true);
		}
	}

	public TextMetrics2 Font() =>
		this.font;

	private void MapAllCharacters()
	{
		if (FeatureFlags.atbg(13896))
		{
			int num = this.font.Theme().agfo / 2;
			for (int i = 0; i < num; i++)
			{
				int num2 = this.font.Theme().agft[i];
				int num3 = this.font.Theme().agfs[i];
				for (int j = num2; j <= num3; j++)
				{
					char c = (char)j;
					CharacterGlyph glyph = this.font.GlyphMap().GetEntryOrDefault(c);
					this.charToIndex.Add(c, glyph.GlyphId());
				}
			}
		}
	}
}
