/*
 * Immutable record of a character and three ints; GlyphId returns the fileOffset argument and
 * Advance the bold argument, as the character map fills them.
 */
namespace Glyphs
{
	internal class CharacterGlyph
	{
		private readonly char fromCharCode_field;

		private readonly int fileOffset_field;

		private readonly int bold;

		private readonly int italic;

		public CharacterGlyph(char fromCharCode, int fileOffset, int bold, int italic)
		{
			fromCharCode_field = fromCharCode;
			fileOffset_field = fileOffset;
			this.bold = bold;
			this.italic = italic;
		}

		public char Character()
		{
			return fromCharCode_field;
		}

		public int GlyphId()
		{
			return fileOffset_field;
		}

		public int Advance()
		{
			return bold;
		}
	}
}
