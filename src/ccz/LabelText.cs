namespace ccz
{
	/// <summary>
	/// The text of a record shape's label with its font: name, size in points, palette colour
	/// index, bold, italic, underline and the horizontal scale (1 for none).
	/// </summary>
	internal class LabelText
	{
		private readonly string text;
		private readonly string fontName;
		private readonly int size;
		private readonly int colorIndex;
		private readonly bool bold;
		private readonly bool italic;
		private readonly bool underlined;
		private readonly double scale;

		internal LabelText(string text, string fontName, int size, int colorIndex, bool bold, bool italic, bool underlined, double scale)
		{
			this.text = text;
			this.fontName = fontName;
			this.size = size;
			this.colorIndex = colorIndex;
			this.bold = bold;
			this.italic = italic;
			this.underlined = underlined;
			this.scale = scale;
		}

		internal string GetText()
		{
			return text;
		}

		internal string GetFontName()
		{
			return fontName;
		}

		internal int GetSize()
		{
			return size;
		}

		internal int GetColorIndex()
		{
			return colorIndex;
		}

		internal bool IsBold()
		{
			return bold;
		}

		internal bool IsItalic()
		{
			return italic;
		}

		internal bool IsUnderlined()
		{
			return underlined;
		}

		internal double GetScale()
		{
			return scale;
		}

		/// <summary>
		/// The name of a colour of the default palette (indexes 8 to 63), as
		/// EnumTextMapper.ColorToName gives it; null for any other index.
		/// </summary>
		internal static string ToColorName(int colorIndex)
		{
			int[] palette = App.StyleConversion.Converters4.DefaultPalette;
			int slot = colorIndex - 8;
			if (slot < 0 || slot >= palette.Length)
			{
				return null;
			}
			// Palette entries are stored blue-green-red.
			int bgr = palette[slot];
			int argb = System.Drawing.Color.FromArgb(255, bgr & 0xFF, (bgr >> 8) & 0xFF, (bgr >> 16) & 0xFF).ToArgb();
			return Converters2.EnumTextMapper.ColorToName(argb);
		}
	}
}
