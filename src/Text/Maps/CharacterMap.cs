/*
 * Hashtable from char to CharacterGlyph plus one default glyph. AddEntry replaces any glyph
 * already stored for that character; a missing key reads as null, so GetEntryOrDefault falls back
 * to the default and throws when that is also unset.
 */
namespace Text.Maps
{
	using Config2;
	using Glyphs;
	using System;
	using System.Collections;

	internal class CharacterMap : Hashtable
	{
		private CharacterGlyph defaultChar_field;

		public CharacterGlyph this[char key]
		{
			get
			{
				return (CharacterGlyph)base[key];
			}
			set
			{
				base[key] = value;
			}
		}

		public void SetDefaultEntry(CharacterGlyph value)
		{
			defaultChar_field = value;
		}

		public void AddEntry(CharacterGlyph charInfo)
		{
			base[charInfo.Character()] = charInfo;
		}

		public CharacterGlyph GetEntryOrDefault(char ch)
		{
			CharacterGlyph glyph = this[ch];
			if (glyph == null)
			{
				glyph = defaultChar_field;
			}
			if (glyph == null)
			{
				throw new InvalidOperationException(FeatureFlags.atbh(297520));
			}
			return glyph;
		}
	}
}
