using System.Text;

namespace ase
{
	/// <summary>
	/// Recognises the symbols and markers of a culture at a position in a char array, for the
	/// number and date parsers (Symbols.CultureSymbolMatcher implements it). Each method returns
	/// the number of characters it matched, or 0.
	/// </summary>
	internal interface SymbolMatcher
	{
		int MatchPositiveSign(char[] pattern, int index);

		int MatchNegativeSign(char[] pattern, int index);

		int MatchPercentSymbol(char[] pattern, int index, bool shouldBeAtEnd);

		int MatchCurrencySymbol(char[] pattern, int index, bool isCurrencyCharOnly);

		int MatchDateSeparator(char[] pattern, int index);

		int MatchTimeSeparator(char[] pattern, int index);

		/// <summary>
		/// A month (or day) name; the length matched.
		/// </summary>
		int MatchMonthName(char[] pattern, int index);

		/// <summary>
		/// The AM designator; the AM/PM pair it stands for is appended to result.
		/// </summary>
		int MatchAmDesignator(char[] pattern, int index, StringBuilder result);

		/// <summary>
		/// The PM designator; the PM/AM pair it stands for is appended to result.
		/// </summary>
		int MatchPmDesignator(char[] pattern, int index, StringBuilder result);

		// The unit markers, as met in a format pattern (Symbol) and after a number (Suffix).

		int MatchYearSymbol(char[] chars, int index);

		int MatchMonthSymbol(char[] chars, int index);

		int MatchDaySymbol(char[] chars, int index);

		int MatchHourSymbol(char[] chars, int index);

		int MatchMinuteSymbol(char[] chars, int index);

		int MatchSecondSymbol(char[] chars, int index);

		int MatchYearSuffix(char[] chars, int index);

		int MatchMonthSuffix(char[] chars, int index);

		int MatchDaySuffix(char[] chars, int index);

		int MatchHourSuffix(char[] chars, int index);

		int MatchMinuteSuffix(char[] chars, int index);

		int MatchSecondSuffix(char[] chars, int index);
	}
}
