/*
 * Holds the settings the number parser reads: a maximum length (default 2000), whether parentheses
 * are accepted (default true), an optional symbol matcher and a culture.
 */
using System.Globalization;
using ase;

namespace Options6
{
	internal class ParserOptions
	{
		private int maxLength;

		private SymbolMatcher matcher;

		private CultureInfo culture;

		private bool allowsParentheses;

		public ParserOptions()
		{
			maxLength = 2000;
			allowsParentheses = true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetMaxLength()
		{
			return maxLength;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public SymbolMatcher GetMatcher()
		{
			return matcher;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetMatcher(SymbolMatcher value)
		{
			matcher = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public CultureInfo GetCulture()
		{
			// The first read falls back to CultureInfo.CurrentCulture and caches it, so later
			// changes to the current culture are not seen; setting null makes the next read fall
			// back again.
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			return culture;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetCulture(CultureInfo value)
		{
			culture = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool AllowsParentheses()
		{
			return allowsParentheses;
		}
	}
}
