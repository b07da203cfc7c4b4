/*
 * Recognizes culture-dependent symbols inside a character array for the number and date parsers. A
 * Match method inspects the given index and returns how many characters it matched, with 0 meaning
 * no match. The AM/PM matchers also write a normalized designator pair into a StringBuilder, and
 * the month matcher packs the month number into the high bits of its result. Currency and percent
 * text come from the CultureInfo given to the constructor, and the sign and separator characters
 * come from FormatSettings2. The explicit SymbolMatcher members forward to the public virtual
 * methods, so a subclass overriding one of those also changes what the interface returns.
 */
using System.Globalization;
using ase;
using DateSystem;
using Formatting10;
using System.Text;

namespace Symbols
{
	internal class CultureSymbolMatcher : SymbolMatcher
	{
		private readonly FormatSettings2 settings;

		/// <summary>
		/// Copied once from the culture by ToCharArray, so later changes to that culture are not
		/// seen.
		/// </summary>
		private readonly char[] currencySymbol;

		private readonly char[] percentSymbol;

		/// <summary>
		/// Accepts the exact AmMarkers text, or a lone 'A'/'a' or "AM" in any case followed by the
		/// end or a space, and appends a pair: "am " gives "am/pm" and returns 2, while "A" gives
		/// "A/P" and returns 1.
		/// </summary>
		public virtual int MatchAmPmDesignator(char[] pattern, int i, StringBuilder sbResult)
		{
			if (MatchesAt(pattern, i, DateConstants.AmMarkers))
			{
				sbResult.Append(DateConstants.AmMarkers);
				sbResult.Append('/');
				sbResult.Append(DateConstants.PmMarkers);
				return DateConstants.AmMarkers.Length;
			}
			if (pattern[i] != 'A' && pattern[i] != 'a')
			{
				return 0;
			}
			i++;
			if (i == pattern.Length || pattern[i] == ' ')
			{
				sbResult.Append(pattern[i - 1]);
				sbResult.Append('/');
				sbResult.Append((pattern[i - 1] == 'A') ? 'P' : 'p');
				return 1;
			}
			if (pattern[i] != 'M' && pattern[i] != 'm')
			{
				return 0;
			}
			i++;
			if (i != pattern.Length && pattern[i] != ' ')
			{
				return 0;
			}
			// The case of each letter is copied, so "aM" yields "aM/pM".
			sbResult.Append(pattern, i - 2, 2);
			sbResult.Append('/');
			sbResult.Append((pattern[i - 2] == 'A') ? 'P' : 'p');
			sbResult.Append(pattern[i - 1]);
			return 2;
		}

		/// <summary>
		/// Mirrors the AM matcher for 'P' and "PM", but the pair it writes still starts with the AM
		/// form: "PM" gives "AM/PM" and "p" gives "a/p".
		/// </summary>
		public virtual int MatchPmAmDesignator(char[] pattern, int i, StringBuilder sbResult)
		{
			if (MatchesAt(pattern, i, DateConstants.PmMarkers))
			{
				sbResult.Append(DateConstants.AmMarkers);
				sbResult.Append('/');
				sbResult.Append(DateConstants.PmMarkers);
				return DateConstants.PmMarkers.Length;
			}
			if (pattern[i] != 'P' && pattern[i] != 'p')
			{
				return 0;
			}
			i++;
			if (i == pattern.Length || pattern[i] == ' ')
			{
				sbResult.Append((pattern[i - 1] == 'P') ? 'A' : 'a');
				sbResult.Append('/');
				sbResult.Append(pattern[i - 1]);
				return 1;
			}
			if (pattern[i] != 'M' && pattern[i] != 'm')
			{
				return 0;
			}
			i++;
			if (i != pattern.Length && pattern[i] != ' ')
			{
				return 0;
			}
			sbResult.Append((pattern[i - 2] == 'P') ? 'A' : 'a');
			sbResult.Append(pattern[i - 1]);
			sbResult.Append('/');
			sbResult.Append(pattern, i - 2, 2);
			return 2;
		}

		/// <summary>
		/// Returns false for a null value or when value would run past the end of pattern;
		/// otherwise it compares the characters ordinally and case-sensitively.
		/// </summary>
		private bool MatchesAt(char[] pattern, int index, char[] value)
		{
			if (value == null)
			{
				return false;
			}
			if (index + value.Length > pattern.Length)
			{
				return false;
			}
			int i = 0;
			while (i < value.Length)
			{
				if (pattern[index + i] != value[i])
				{
					return false;
				}
				i++;
			}
			return true;
		}

		/// <summary>
		/// Matches English month names in any case, either the three-letter abbreviation or the
		/// whole name. The month number 1 to 12 sits in the top four bits and the matched length in
		/// the low bits: "Sep" returns 0x90000003, "September" returns 0x90000009, and "Sept"
		/// matches only as "Sep". From August on the int is negative, so a non-zero result, not a
		/// positive one, marks a match.
		/// </summary>
		public virtual int MatchMonthOrDayName(char[] pattern, int index)
		{
			// Every abbreviation needs three characters, so fewer remaining means no match.
			if (index + 3 > pattern.Length)
			{
				return 0;
			}
			switch (pattern[index])
			{
			case 'A':
			case 'a':
				switch (pattern[index + 1])
				{
				case 'U':
				case 'u':
				{
					if (pattern[index + 2] != 'g' && pattern[index + 2] != 'G')
					{
						return 0;
					}
					// int.MinValue is 0x80000000, which puts month 8 in the top four bits.
					int august = int.MinValue;
					if (index + 5 < pattern.Length && (pattern[index + 3] == 'u' || pattern[index + 3] == 'U') && (pattern[index + 4] == 's' || pattern[index + 4] == 'S') && (pattern[index + 5] == 't' || pattern[index + 5] == 'T'))
					{
						return august | 6;
					}
					return august | 3;
				}
				case 'P':
				case 'p':
				{
					if (pattern[index + 2] != 'r' && pattern[index + 2] != 'R')
					{
						return 0;
					}
					int april = 1073741824;
					if (index + 4 < pattern.Length && (pattern[index + 3] == 'i' || pattern[index + 3] == 'I') && (pattern[index + 4] == 'l' || pattern[index + 4] == 'L'))
					{
						return april | 5;
					}
					return april | 3;
				}
				default:
					return 0;
				}
			case 'D':
			case 'd':
			{
				if ((pattern[index + 1] != 'e' && pattern[index + 1] != 'E') || (pattern[index + 2] != 'c' && pattern[index + 2] != 'C'))
				{
					return 0;
				}
				int december = -1073741824;
				if (index + 7 < pattern.Length && (pattern[index + 3] == 'e' || pattern[index + 3] == 'E') && (pattern[index + 4] == 'm' || pattern[index + 4] == 'M') && (pattern[index + 5] == 'b' || pattern[index + 5] == 'B') && (pattern[index + 6] == 'e' || pattern[index + 6] == 'E') && (pattern[index + 7] == 'r' || pattern[index + 7] == 'R'))
				{
					return december | 8;
				}
				return december | 3;
			}
			case 'F':
			case 'f':
			{
				if ((pattern[index + 1] != 'e' && pattern[index + 1] != 'E') || (pattern[index + 2] != 'b' && pattern[index + 2] != 'B'))
				{
					return 0;
				}
				int february = 536870912;
				if (index + 7 < pattern.Length && (pattern[index + 3] == 'r' || pattern[index + 3] == 'R') && (pattern[index + 4] == 'u' || pattern[index + 4] == 'U') && (pattern[index + 5] == 'a' || pattern[index + 5] == 'A') && (pattern[index + 6] == 'r' || pattern[index + 6] == 'R') && (pattern[index + 7] == 'y' || pattern[index + 7] == 'Y'))
				{
					return february | 8;
				}
				return february | 3;
			}
			case 'J':
			case 'j':
				switch (pattern[index + 1])
				{
				case 'U':
				case 'u':
					switch (pattern[index + 2])
					{
					case 'L':
					case 'l':
					{
						int july = 1879048192;
						if (index + 3 < pattern.Length && (pattern[index + 3] == 'y' || pattern[index + 3] == 'Y'))
						{
							return july | 4;
						}
						return july | 3;
					}
					case 'N':
					case 'n':
					{
						int june = 1610612736;
						if (index + 3 < pattern.Length && (pattern[index + 3] == 'e' || pattern[index + 3] == 'E'))
						{
							return june | 4;
						}
						return june | 3;
					}
					default:
						return 0;
					}
				case 'A':
				case 'a':
				{
					int january = 268435456;
					if (pattern[index + 2] != 'n' && pattern[index + 2] != 'N')
					{
						return 0;
					}
					if (index + 6 < pattern.Length && (pattern[index + 3] == 'u' || pattern[index + 3] == 'U') && (pattern[index + 4] == 'a' || pattern[index + 4] == 'A') && (pattern[index + 5] == 'r' || pattern[index + 5] == 'R') && (pattern[index + 6] == 'y' || pattern[index + 6] == 'Y'))
					{
						return january | 7;
					}
					return january | 3;
				}
				default:
					return 0;
				}
			case 'M':
			case 'm':
				if (pattern[index + 1] != 'a' && pattern[index + 1] != 'A')
				{
					return 0;
				}
				switch (pattern[index + 2])
				{
				case 'Y':
				case 'y':
					// May has only the three-letter form, so it always returns length 3.
					return 1342177280 | 3;
				case 'R':
				case 'r':
				{
					int march = 805306368;
					if (index + 4 < pattern.Length && (pattern[index + 3] == 'c' || pattern[index + 3] == 'C') && (pattern[index + 4] == 'h' || pattern[index + 4] == 'H'))
					{
						return march | 5;
					}
					return march | 3;
				}
				default:
					return 0;
				}
			case 'N':
			case 'n':
			{
				if ((pattern[index + 1] != 'o' && pattern[index + 1] != 'O') || (pattern[index + 2] != 'v' && pattern[index + 2] != 'V'))
				{
					return 0;
				}
				int november = -1342177280;
				if (index + 7 < pattern.Length && (pattern[index + 3] == 'e' || pattern[index + 3] == 'E') && (pattern[index + 4] == 'm' || pattern[index + 4] == 'M') && (pattern[index + 5] == 'b' || pattern[index + 5] == 'B') && (pattern[index + 6] == 'e' || pattern[index + 6] == 'E') && (pattern[index + 7] == 'r' || pattern[index + 7] == 'R'))
				{
					return november | 8;
				}
				return november | 3;
			}
			case 'O':
			case 'o':
			{
				if ((pattern[index + 1] != 'c' && pattern[index + 1] != 'C') || (pattern[index + 2] != 't' && pattern[index + 2] != 'T'))
				{
					return 0;
				}
				int october = -1610612736;
				if (index + 6 < pattern.Length && (pattern[index + 3] == 'o' || pattern[index + 3] == 'O') && (pattern[index + 4] == 'b' || pattern[index + 4] == 'B') && (pattern[index + 5] == 'e' || pattern[index + 5] == 'E') && (pattern[index + 6] == 'r' || pattern[index + 6] == 'R'))
				{
					return october | 7;
				}
				return october | 3;
			}
			case 'S':
			case 's':
			{
				if ((pattern[index + 1] != 'e' && pattern[index + 1] != 'E') || (pattern[index + 2] != 'p' && pattern[index + 2] != 'P'))
				{
					return 0;
				}
				int september = -1879048192;
				if (index + 8 < pattern.Length && (pattern[index + 3] == 't' || pattern[index + 3] == 'T') && (pattern[index + 4] == 'e' || pattern[index + 4] == 'E') && (pattern[index + 5] == 'm' || pattern[index + 5] == 'M') && (pattern[index + 6] == 'b' || pattern[index + 6] == 'B') && (pattern[index + 7] == 'e' || pattern[index + 7] == 'E') && (pattern[index + 8] == 'r' || pattern[index + 8] == 'R'))
				{
					return september | 9;
				}
				return september | 3;
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Matches one character equal to settings.Quote(); NumberParser treats it as the decimal
		/// point.
		/// </summary>
		public virtual int MatchPositiveSign(char[] pattern, int index)
		{
			return (pattern[index] == settings.Quote()) ? 1 : 0;
		}

		/// <summary>
		/// Matches one character equal to settings.Escape(); NumberParser treats it as the
		/// digit-group separator.
		/// </summary>
		public virtual int MatchNegativeSign(char[] pattern, int index)
		{
			return (pattern[index] == settings.Escape()) ? 1 : 0;
		}

		/// <summary>
		/// With shouldBeAtEnd, index names the symbol's last character, so the start moves back by
		/// its length minus one: for a two-character symbol at index 5 the comparison starts at 4.
		/// Otherwise the symbol must fit from index forward. A full match returns the symbol
		/// length.
		/// </summary>
		public virtual int MatchPercentSymbol(char[] pattern, int index, bool shouldBeAtEnd)
		{
			if (shouldBeAtEnd)
			{
				index -= percentSymbol.Length - 1;
				if (index < 0)
				{
					return 0;
				}
			}
			else if (index + percentSymbol.Length > pattern.Length)
			{
				return 0;
			}
			int i = 0;
			while (i < percentSymbol.Length)
			{
				if (pattern[i + index] != percentSymbol[i])
				{
					return 0;
				}
				i++;
			}
			return percentSymbol.Length;
		}

		/// <summary>
		/// With isCurrencyCharOnly, only '€' is accepted; NumberParser uses this form for a
		/// trailing symbol.
		/// </summary>
		public virtual int MatchCurrencySymbol(char[] pattern, int index, bool isCurrencyCharOnly)
		{
			if (isCurrencyCharOnly)
			{
				return (pattern[index] == '€') ? 1 : 0;
			}
			// '$', '€' and the two full-width signs are checked first, so a culture symbol that
			// begins with one of them is matched as length 1 only.
			switch (pattern[index])
			{
			case '$':
			case '€':
			case '\uFFE1':
			case '\uFFE5':
				return 1;
			}
			if (index + currencySymbol.Length > pattern.Length)
			{
				return 0;
			}
			for (int i = 0; i < currencySymbol.Length; i++)
			{
				if (pattern[i + index] != currencySymbol[i])
				{
					return 0;
				}
			}
			return currencySymbol.Length;
		}

		/// <summary>
		/// Skips spaces, requires '-', '/' or settings.Separator(), then skips trailing spaces; the
		/// count covers all of them, so " / 1" at 0 returns 3. Spaces running to the end return 0.
		/// </summary>
		public virtual int MatchDecimalSeparator(char[] pattern, int index)
		{
			int i = index;
			while (pattern[i] == ' ')
			{
				i++;
				if (i >= pattern.Length)
				{
					return 0;
				}
			}
			if (pattern[i] != '-' && pattern[i] != '/' && pattern[i] != settings.Separator())
			{
				return 0;
			}
			i++;
			for (; i < pattern.Length; i++)
			{
				if (pattern[i] != ' ')
				{
					break;
				}
			}
			return i - index;
		}

		/// <summary>
		/// Works like the date-separator match, except the only accepted character is
		/// settings.LineBreak().
		/// </summary>
		public virtual int MatchGroupSeparator(char[] pattern, int index)
		{
			int i = index;
			while (pattern[i] == ' ')
			{
				i++;
				if (i >= pattern.Length)
				{
					return 0;
				}
			}
			if (pattern[i] != settings.LineBreak())
			{
				return 0;
			}
			i++;
			for (; i < pattern.Length; i++)
			{
				if (pattern[i] != ' ')
				{
					break;
				}
			}
			return i - index;
		}

		/// <summary>
		/// The era, quarter, week, century, decade and millennium matchers always return 0 here.
		/// </summary>
		public virtual int MatchEraMarker(char[] chars, int index)
		{
			return 0;
		}

		/// <summary>
		/// The year, month, day, hour, minute and second markers each match one fixed character and
		/// return 1.
		/// </summary>
		public virtual int MatchYearMarker(char[] chars, int index)
		{
			return (chars[index] == '年') ? 1 : 0;
		}

		public virtual int MatchQuarterMarker(char[] chars, int index)
		{
			return 0;
		}

		public virtual int MatchMonthMarker(char[] chars, int index)
		{
			return (chars[index] == '月') ? 1 : 0;
		}

		public virtual int MatchWeekMarker(char[] chars, int index)
		{
			return 0;
		}

		public virtual int MatchDayMarker(char[] chars, int index)
		{
			return (chars[index] == '日') ? 1 : 0;
		}

		public virtual int MatchCenturyMarker(char[] chars, int index)
		{
			return 0;
		}

		public virtual int MatchHourMarker(char[] chars, int index)
		{
			return (chars[index] == '时') ? 1 : 0;
		}

		public virtual int MatchDecadeMarker(char[] chars, int index)
		{
			return 0;
		}

		public virtual int MatchMinuteMarker(char[] chars, int index)
		{
			return (chars[index] == '分') ? 1 : 0;
		}

		public virtual int MatchMillenniumMarker(char[] chars, int index)
		{
			return 0;
		}

		public virtual int MatchSecondMarker(char[] chars, int index)
		{
			return (chars[index] == '秒') ? 1 : 0;
		}

		// The parsers call these through SymbolMatcher; each forwards to the method above that
		// does the matching (the date separator is MatchDecimalSeparator, the time separator
		// MatchGroupSeparator).
		int SymbolMatcher.MatchDateSeparator(char[] pattern, int index)
		{
			return MatchDecimalSeparator(pattern, index);
		}

		int SymbolMatcher.MatchTimeSeparator(char[] pattern, int index)
		{
			return MatchGroupSeparator(pattern, index);
		}

		int SymbolMatcher.MatchMonthName(char[] pattern, int index)
		{
			return MatchMonthOrDayName(pattern, index);
		}

		int SymbolMatcher.MatchAmDesignator(char[] pattern, int index, StringBuilder result)
		{
			return MatchAmPmDesignator(pattern, index, result);
		}

		int SymbolMatcher.MatchPmDesignator(char[] pattern, int index, StringBuilder result)
		{
			return MatchPmAmDesignator(pattern, index, result);
		}

		int SymbolMatcher.MatchYearSymbol(char[] chars, int index)
		{
			return MatchYearMarker(chars, index);
		}

		/// <summary>
		/// Each Symbol and Suffix pair shares one matcher, so a marker is accepted in either
		/// position.
		/// </summary>
		int SymbolMatcher.MatchYearSuffix(char[] chars, int index)
		{
			return MatchYearMarker(chars, index);
		}

		int SymbolMatcher.MatchMonthSymbol(char[] chars, int index)
		{
			return MatchMonthMarker(chars, index);
		}

		int SymbolMatcher.MatchMonthSuffix(char[] chars, int index)
		{
			return MatchMonthMarker(chars, index);
		}

		int SymbolMatcher.MatchDaySymbol(char[] chars, int index)
		{
			return MatchDayMarker(chars, index);
		}

		int SymbolMatcher.MatchDaySuffix(char[] chars, int index)
		{
			return MatchDayMarker(chars, index);
		}

		int SymbolMatcher.MatchHourSymbol(char[] chars, int index)
		{
			return MatchHourMarker(chars, index);
		}

		int SymbolMatcher.MatchHourSuffix(char[] chars, int index)
		{
			return MatchHourMarker(chars, index);
		}

		int SymbolMatcher.MatchMinuteSymbol(char[] chars, int index)
		{
			return MatchMinuteMarker(chars, index);
		}

		int SymbolMatcher.MatchMinuteSuffix(char[] chars, int index)
		{
			return MatchMinuteMarker(chars, index);
		}

		int SymbolMatcher.MatchSecondSymbol(char[] chars, int index)
		{
			return MatchSecondMarker(chars, index);
		}

		int SymbolMatcher.MatchSecondSuffix(char[] chars, int index)
		{
			return MatchSecondMarker(chars, index);
		}

		/// <summary>
		/// Takes the currency and percent text from the given culture's NumberFormat and keeps
		/// dataFormatInfo for the sign and separator characters.
		/// </summary>
		internal CultureSymbolMatcher(CultureInfo result, FormatSettings2 dataFormatInfo)
		{
			settings = dataFormatInfo;
			currencySymbol = result.NumberFormat.CurrencySymbol.ToCharArray();
			percentSymbol = result.NumberFormat.PercentSymbol.ToCharArray();
		}
	}
}
