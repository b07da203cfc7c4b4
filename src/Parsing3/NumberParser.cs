/*
 * Parses a typed number into a double and builds a display format text from how it was written.
 * Parse strips a leading '(', '-', spaces and one currency symbol, and trailing ')', spaces and a
 * currency or percent symbol. It then reads digits, three-digit groups, a decimal part and an
 * exponent, writing '0' and '#' placeholders into a reused StringBuilder. The value, the text and
 * the captured symbols land in a reused ParseResult, which GetResult and GetOutputText expose
 * until the next Parse.
 */
using System;
using System.Text;
using System.Globalization;
using ase;
using Cells4;
using Config2;
using Formatting10;
using Options6;
using Results;
using Symbols;

namespace Parsing3
{
	internal class NumberParser : cbb.ParserBase
	{
		/// <summary>
		/// Every Parse call reuses and first clears this builder; ParseExponent empties it to tell
		/// Parse the exponent was rejected.
		/// </summary>
		private StringBuilder builder;

		private ParseResult result;

		private readonly CultureInfo culture;

		private readonly FormatSettings2 settings;

		private readonly ParserOptions options;

		private readonly SymbolMatcher matcher;

		internal NumberParser(CultureInfo o, FormatSettings2 numberFormat, ParserOptions numberFormatParseInfo)
		{
			builder = new StringBuilder(50);
			result = new ParseResult();
			culture = o;
			settings = numberFormat;
			options = numberFormatParseInfo;
			matcher = numberFormatParseInfo.GetMatcher();
			// With no matcher in the options, symbols come from the culture passed here together
			// with the given settings.
			if (matcher == null)
			{
				matcher = new CultureSymbolMatcher(o, numberFormat);
			}
		}

		/// <summary>
		/// Returns null when the string is rejected, otherwise the boxed double; after a rejection
		/// the result can still hold a symbol captured earlier in this call.
		/// </summary>
		public object Parse(string pattern)
		{
			builder.Length = 0;
			result.Reset();
			if (pattern == null || pattern == "")
			{
				return null;
			}
			char[] chars = pattern.ToCharArray();
			int i = 0;
			int end = chars.Length;
			bool sign = false;
			bool parens = false;
			int length;
			while (i < end)
			{
				char c = chars[i];
				// '(' is accepted once, only before any '-', and only if the options allow it; it
				// is copied into the format, while '-' is not.
				if (c == '(')
				{
					if (parens || sign || !options.AllowsParentheses())
					{
						return null;
					}
					parens = true;
					builder.Append('(');
					i++;
					continue;
				}
				if (c == ' ')
				{
					builder.Append(' ');
					i++;
					continue;
				}
				if (c == '-')
				{
					if (parens || sign)
					{
						return null;
					}
					sign = true;
					i++;
					continue;
				}
				if (result.GetIntegerPart() != null)
				{
					break;
				}
				length = matcher.MatchCurrencySymbol(chars, i, false);
				if (length <= 0)
				{
					break;
				}
				// Only one leading currency symbol is taken; one that reaches the end leaves no
				// digits and rejects the string. Its text goes into the result's integer part
				// slot.
				if (i + length >= chars.Length)
				{
					return null;
				}
				result.SetIntegerPart(new string(chars, i, length));
				builder.Append(chars, i, length);
				i += length;
			}
			bool closed = false;
			int percentEnd = -1;
			// Scans back over ')' and spaces and takes at most one trailing '€' or percent symbol,
			// and neither when a leading currency was found.
			while (end > i)
			{
				char c = chars[end - 1];
				if (c == ')')
				{
					if (!parens || closed)
					{
						return null;
					}
					closed = true;
					end--;
					continue;
				}
				if (c == ' ')
				{
					end--;
					continue;
				}
				if (percentEnd > -1 || result.GetIntegerPart() != null)
				{
					break;
				}
				length = matcher.MatchCurrencySymbol(chars, end - 1, true);
				if (length > 0)
				{
					end -= length;
					if (end <= i)
					{
						return null;
					}
					result.SetIntegerPart(new string(chars, end, length));
					continue;
				}
				length = matcher.MatchPercentSymbol(chars, end - 1, true);
				if (length <= 0)
				{
					break;
				}
				// percentEnd keeps the index just past the percent symbol, whose text goes into
				// the fraction part slot.
				percentEnd = end;
				end -= length;
				if (end <= i)
				{
					return null;
				}
				result.SetFractionPart(new string(chars, end, length));
			}
			if (i >= end)
			{
				return null;
			}
			int prefixLength = builder.Length;
			// Leading zeros become '0' placeholders: for "007" the builder holds "00" here, and
			// the digit loop adds a third for the 7.
			bool leadingZero = chars[i] == '0';
			if (leadingZero)
			{
				i++;
				if (i < end)
				{
					builder.Append('0');
					while (chars[i] == '0')
					{
						builder.Append('0');
						i++;
						if (i == end)
						{
							break;
						}
					}
				}
			}
			double number = 0.0;
			bool hasExponent = false;
			if (i < end)
			{
				int groupStart = -1;
				while (true)
				{
					char current = chars[i];
					if (current >= '0' && current <= '9')
					{
						number = number * 10.0 + (current - '0');
						if (leadingZero && groupStart < 0)
						{
							builder.Append('0');
						}
						i++;
						if (i >= end)
						{
							break;
						}
						continue;
					}
					// The character MatchPositiveSign accepts acts as the decimal point; an open
					// group must be complete first, and '.' is written only when placeholders
					// already follow the prefix.
					length = matcher.MatchPositiveSign(chars, i);
					if (length > 0)
					{
						if (groupStart > -1)
						{
							if (i - groupStart != 4)
							{
								return null;
							}
							groupStart = -1;
						}
						i += length;
						if (builder.Length > prefixLength)
						{
							builder.Append('.');
						}
						else if (prefixLength > 0 || end < chars.Length || i == end || (!leadingZero && number < 0.1))
						{
							builder.Append(FeatureFlags.atbh(154716));
						}
						break;
					}
					if (!leadingZero && number < 0.1)
					{
						return null;
					}
					// The character MatchNegativeSign accepts is the group separator; the first
					// one writes ',' (after a '#' when there is no leading zero) plus a fixed
					// string chosen by leadingZero.
					length = matcher.MatchNegativeSign(chars, i);
					if (length > 0)
					{
						if (groupStart < 0)
						{
							if (!leadingZero && (builder.Length < 1 || builder[builder.Length - 1] != '#'))
							{
								builder.Append('#');
							}
							builder.Append(',');
							if (leadingZero)
							{
								builder.Append(FeatureFlags.atbh(154684));
							}
							else
							{
								builder.Append(FeatureFlags.atbh(154694));
							}
						}
						else
						{
							if (i - groupStart != 4)
							{
								return null;
							}
							if (leadingZero)
							{
								builder.Append(FeatureFlags.atbh(154704));
							}
						}
						groupStart = i;
						i += length;
						if (i >= end)
						{
							break;
						}
						continue;
					}
					if (groupStart > -1)
					{
						if (i - groupStart != 4)
						{
							return null;
						}
						groupStart = -1;
					}
					if (current != 'E' && current != 'e')
					{
						return null;
					}
					if (builder.Length == prefixLength)
					{
						builder.Append(FeatureFlags.atbh(154724));
					}
					number = ParseExponent(chars, i, end, number);
					if (builder.Length == 0)
					{
						return null;
					}
					hasExponent = true;
					i = end;
					break;
				}
				// groupStart is the separator's index, so a gap of 4 means three digits: with ','
				// as separator "1,234" gives 5 - 1 and passes, while "1,23" gives 3 and is
				// rejected.
				if (groupStart > -1 && i - groupStart != 4)
				{
					return null;
				}
				if (i < end)
				{
					int fractionStart = i;
					double fraction = 0.0;
					while (i < end && chars[i] >= '0' && chars[i] <= '9')
					{
						fraction = fraction * 10.0 + (chars[i] - '0');
						i++;
					}
					if (i < end)
					{
						if (!leadingZero && number < 0.1 && fractionStart == i)
						{
							return null;
						}
						if (chars[i] != 'E' && chars[i] != 'e')
						{
							return null;
						}
						if (builder.Length == prefixLength)
						{
							builder.Append(FeatureFlags.atbh(154730));
						}
						char digitChar = (chars[i - 1] == '0') ? '0' : '#';
						for (int count = i - fractionStart; count > 0; count--)
						{
							builder.Append(digitChar);
						}
						number += fraction / Math.Pow(10.0, i - fractionStart);
						number = ParseExponent(chars, i, end, number);
						if (builder.Length == 0)
						{
							return null;
						}
						hasExponent = true;
						i = end;
					}
					else
					{
						number += fraction / Math.Pow(10.0, i - fractionStart);
						// Fraction placeholders are '0' when the last fraction digit is 0,
						// otherwise '#', one per digit; "1.50" gives 1.5 with two '0's, while
						// plain "1.5" writes nothing and leaves no format text.
						if (builder.Length > 0 || chars[i - 1] == '0')
						{
							if (builder.Length == prefixLength)
							{
								builder.Append(FeatureFlags.atbh(154738));
							}
							char fillChar = (chars[i - 1] == '0') ? '0' : '#';
							for (int count = i - fractionStart; count > 0; count--)
							{
								builder.Append(fillChar);
							}
						}
					}
				}
				else if (!leadingZero && !hasExponent && number < 0.1)
				{
					return null;
				}
			}
			// Copies the stripped suffix back after the digits, so "50%" yields value 0.5 and text
			// "0%"; with an exponent the percent symbol itself is left out while the text around
			// it is kept.
			if (end < chars.Length)
			{
				if (builder.Length == prefixLength)
				{
					builder.Append('0');
				}
				i = end;
				end = chars.Length;
				if (percentEnd > -1)
				{
					number /= 100.0;
					if (hasExponent)
					{
						end = percentEnd - result.GetFractionPart().Length;
					}
				}
				while (i < end)
				{
					builder.Append(chars[i]);
					i++;
				}
				if (end < chars.Length && percentEnd < chars.Length)
				{
					i = percentEnd;
					end = chars.Length;
					while (i < end)
					{
						builder.Append(chars[i]);
						i++;
					}
				}
			}
			if (builder.Length > 0)
			{
				if (builder.Length == prefixLength)
				{
					builder.Append('0');
				}
				result.SetText(builder.ToString());
				// With parentheses, the final text is the pattern minus two fixed substrings, then
				// a fixed string, then the unmodified pattern.
				if (parens)
				{
					builder.Replace(FeatureFlags.atbh(154746), "");
					builder.Replace(FeatureFlags.atbh(154752), "");
					builder.Append(FeatureFlags.atbh(154758));
					builder.Append(result.GetText());
					result.SetText(builder.ToString());
				}
			}
			// Either a '-' or an opening parenthesis makes the value negative.
			if (sign || parens)
			{
				number = 0.0 - number;
			}
			result.SetValue(CellKind.Number, number);
			return number;
		}

		internal ParseResult GetResult()
		{
			return result;
		}

		/// <summary>
		/// Reads the exponent after the 'E' at i and returns mant scaled by it. A missing digit, a
		/// non-digit or an oversized exponent clears builder and returns mant unscaled. A first
		/// exponent digit of 0 writes one '0' per digit; otherwise a fixed string is written after
		/// the loop.
		/// </summary>
		private double ParseExponent(char[] pattern, int i, int length, double mant)
		{
			char c;
			builder.Append(FeatureFlags.atbh(154764));
			i++;
			if (i == length)
			{
				builder.Length = 0;
				return mant;
			}
			bool isZero = mant == 0.0;
			bool negExp = false;
			switch (pattern[i])
			{
			case '-':
			case '+':
				negExp = pattern[i] == '-';
				i++;
				if (i == length)
				{
					builder.Length = 0;
					return mant;
				}
				break;
			}
			bool zeroRepeated = pattern[i] == '0';
			int expValue = 0;
			int stopExp = -1;
			int ls = 0;
			while (i < length)
			{
				c = pattern[i];
				if (c < '0' || c > '9')
				{
					builder.Length = 0;
					return mant;
				}
				if (zeroRepeated)
				{
					builder.Append('0');
				}
				expValue = expValue * 10 + (int)(c - '0');
				// The limit is fixed at the first digit from ls, the mantissa's decimal order: for
				// mant 5, ls is 0, so 5E308 exceeds 307 and is refused.
				if (stopExp < 0)
				{
					if (isZero)
					{
						stopExp = (negExp ? 307 : 309);
					}
					else
					{
						ls = (int)Math.Floor(Math.Log10(mant));
						stopExp = (negExp ? 309 + ls : 307 - ls);
					}
				}
				if (expValue > stopExp)
				{
					builder.Length = 0;
					return mant;
				}
				i++;
			}
			if (!zeroRepeated)
			{
				builder.Append(FeatureFlags.atbh(154772));
			}
			if (isZero)
			{
				return mant;
			}
			// Dividing by 10^ls first keeps the power of ten representable: 0.05E309 becomes 5 ×
			// 10^307, whereas 10^309 alone overflows.
			if (negExp)
			{
				if (expValue > 309)
				{
					return mant / Math.Pow(10.0, ls) * Math.Pow(10.0, ls - expValue);
				}
			}
			else if (expValue > 307)
			{
				return mant / Math.Pow(10.0, ls) * Math.Pow(10.0, ls + expValue);
			}
			return mant * Math.Pow(10.0, (!negExp) ? expValue : (-expValue));
		}

		public string GetOutputText()
		{
			return result.GetText();
		}

		// The cell loaders call the parse and its format through ParserBase.
		internal override object ParseValue(string text)
		{
			return Parse(text);
		}

		internal override string GetDisplayFormat()
		{
			return GetOutputText();
		}
	}
}
