/*
 * Turns spreadsheet-style number and date format codes into .NET custom format strings and renders
 * values with them. FormatObject dispatches on the value's TypeCode. With a format string, doubles
 * and ints go to FormatNumber, which lets SectionFormatter pick a section and then runs
 * FormatNumberCore; DateTimes go to FormatDate; everything else goes to FormatByTypeCode, which
 * chooses output from a built-in format index. FormatNumberCore calls ConvertToNetFormat to
 * rewrite tokens and classify the format, then routes to date, fraction, scientific or pattern
 * output, and FormatWithPattern applies trailing thousands scaling via ExtractThousandsScale. The
 * only shared state is the lazily created PatternRegex instance.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using anj;
using App.Spreadsheet3;
using fe;
using Formatting2;
using Formatting9;

namespace App.Formatting4
{
	internal class NumberFormatter
	{
		/// <summary>
		/// Table of 33 built-in format codes by position. Each entry built with (char)161 puts that
		/// character before both its positive and its parenthesised negative section. The last
		/// three entries are read from Config2.FeatureFlags.atbh when the class is initialised.
		/// </summary>
		static internal readonly string[] FormatTokens = new string[33]
		{
			"General",
			"0",
			"0.00",
			"#,##0",
			"#,##0.00",
			((char) 161 + "#,##0;(" + (char) 161 + "#,##0)"),
			((char) 161 + "#,##0;[Red](" + (char) 161 + "#,##0)"),
			((char) 161 + "#,##0.00;(" + (char) 161 + "#,##0.00)"),
			((char) 161 + "#,##0.00;[Red](" + (char) 161 + "#,##0.00)"),
			"0%",
			"0.00%",
			"0.00E+00",
			"yyyy/m/d",
			"yyyy'年'm'月'd'日'",
			"m'月'd'日'",
			"d'日'",
			"m'月'",
			"h'時'mm'分'",
			"h'時'mm'分'ss'秒'",
			"上午/下午h'時'mm'分'",
			"上午/下午h'時'mm'分'ss'秒'",
			"yyyy'年'm'月'",
			"m'月'd'日'",
			"h'時'mm'分'",
			"h'時'mm'分'ss'秒'",
			"yyyy'年'm'月'd'日'",
			((char) 161 + "#,##0.00;(" + (char) 161 + "#,##0.00)"),
			((char) 161 + "#,##0.00;[Red](" + (char) 161 + "#,##0.00)"),
			((char) 161 + "#,##0.00;[Blue](" + (char) 161 + "#,##0.00)"),
			((char) 161 + "#,##0.00;[Green](" + (char) 161 + "#,##0.00)"),
			Config2.FeatureFlags.atbh(266102),
			Config2.FeatureFlags.atbh(266108),
			Config2.FeatureFlags.atbh(266114)
		};

		/// <summary>
		/// Alternation binds looser than the anchors, so ^ applies only to the first alternative
		/// and $ only to the last. The middle [mm]:ss alternative can match anywhere in the string.
		/// </summary>
		static internal readonly string DateTokenPattern = "^(\\[hh\\]:mm:ss)|(\\[mm\\]:ss)|(\\[ss\\])$";

		private static Regex patternRegex;
		/// <summary>
		/// Builds the regex on first call and reuses it afterwards. It splits a pattern into
		/// everything up to the first comma, a middle part, and everything from the last comma on:
		/// "x,#0,y" gives "x,", "#0" and ",y".
		/// </summary>
		internal static Regex PatternRegex()
		{
			if (patternRegex == null)
				patternRegex = new Regex("^(.*?,)(.+)(,.*?)$");
			return patternRegex;
		}

		internal NumberFormatter()
		{
		}

		/// <summary>
		/// Quoted runs are removed first, so an elapsed-time token inside literal text does not
		/// count; the match ignores case.
		/// </summary>
		internal static bool IsDateFormat(string format)
		{
			string text = StripQuotedText(format);
			return Regex.IsMatch(text, DateTokenPattern, RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Copies format but drops single- and double-quoted runs together with their quotes. A
		/// backslash and the character after it are both kept, so an escaped quote never opens a
		/// run; `0"kg"` becomes `0`. An unterminated quote drops everything after it.
		/// </summary>
		internal static string StripQuotedText(string format)
		{
			int length = format.Length;
			StringBuilder builder = new StringBuilder(length);
			int pos = 0;
			while (pos < length)
			{
				switch (format[pos])
				{
					case '\'':
						// Skips to the closing quote; the pos++ after the switch then steps past
						// that closing quote.
						pos++;
						while (pos < length)
						{
							if (format[pos] == '\'')
								break;
							pos++;
						}
						break;
					case '"':
						pos++;
						while (pos < length)
						{
							if (format[pos] == '"')
								break;
							pos++;
						}
						break;
					case '\\':
						builder.Append(format[pos]);
						if (pos + 1 < length)
							builder.Append(format[++pos]);
						break;
					default:
						builder.Append(format[pos]);
						break;
				}
				pos++;
			}
			return builder.ToString();
		}

		/// <summary>
		/// Scans from the end and returns {scale, format}. A digit placeholder reached before any
		/// separator returns {1, format} unchanged, as for "#,##0". A run of separators directly
		/// after a # or 0 gives 1000 per separator and is removed: "0.0,," yields {1000000, "0.0"},
		/// and "#,##0," yields {1000, "#,##0"}.
		/// </summary>
		internal static object[] ExtractThousandsScale(string format, char separator)
		{
			int length = format.Length;
			int scale = 1;
			int count = 0;
			// Default result, returned as-is when a digit placeholder is found first.
			object[] result = new object[2] { 1, format };
			int pos = length - 1;
			while (pos >= 0)
			{
				char ch = format[pos];
				switch (ch)
				{
					// Quoted runs are skipped backwards so separators inside literals are not
					// counted.
					case '\'':
						pos--;
						while (pos >= 0)
						{
							if (format[pos] == '\'')
								break;
							pos--;
						}
						break;
					case '"':
						pos--;
						while (pos >= 0)
						{
							if (format[pos] == '"')
								break;
							pos--;
						}
						break;
					case '#':
					case '0':
						return result;
					default:
						if (ch == separator)
						{
							scale = 1000;
							count = 1;
							pos--;
							while (pos >= 0)
							{
								ch = format[pos];
								// A placeholder right before the run confirms scaling. The
								// substring arithmetic cuts out exactly count separators: with pos
								// 2 and count 2 in "0.0,,", it keeps "0.0" plus Substring(5).
								if (ch == '#' || ch == '0')
								{
									result[0] = scale;
									result[1] = format.Substring(0, pos + 1) + format.Substring(pos + count + 1);
									return result;
								}
								// The run is preceded by other text. Scale is reset, and pos++
								// cancels the inner decrement so the outer loop re-examines that
								// character.
								if (ch != separator)
								{
									pos++;
									scale = 1;
									count = 0;
									break;
								}
								scale *= 1000;
								count++;
								pos--;
							}
						}
						break;
				}
				pos--;
			}
			result[0] = scale;
			result[1] = format;
			return result;
		}

		/// <summary>
		/// Returns its argument unchanged; FormatWithPattern routes the pattern through it before
		/// matching.
		/// </summary>
		internal static string PassThrough(string format)
		{
			return format;
		}

		/// <summary>
		/// Opens a single-quoted run, or reopens the one just closed, so adjacent quoted pieces
		/// merge. Toggle, append 'a', toggle gives "'a'"; repeating with 'b' removes the closing
		/// quote first and gives "'ab'".
		/// </summary>
		internal static void ToggleTrailingQuote(StringBuilder sb)
		{
			if (sb.Length > 0 && sb[sb.Length - 1] == '\'')
			{
				sb.Remove(sb.Length - 1, 1);
			}
			else
			{
				sb.Append('\'');
			}
		}

		/// <summary>
		/// Rewrites a spreadsheet format into a .NET custom format and returns {text, FormatKind,
		/// hasLiteral}. kind starts as Literal. Most tokens overwrite it, so the last classifying
		/// token wins; '#' and '0' only upgrade from Literal, so a date or fraction stays
		/// classified. hasLiteral tells FormatNumberCore that the output holds double-quoted text
		/// it must split on.
		/// </summary>
		internal static object[] ConvertToNetFormat(string format, LanguageId language, bool useLocale)
		{
			FormatKind kind = FormatKind.Literal;
			bool hasLiteral = false;
			int length = format.Length;
			StringBuilder builder = new StringBuilder(length);
			StringBuilder localeCode = new StringBuilder(length);
			int pos = 0;
			while (pos < length)
			{
				char ch = format[pos];
				switch (ch)
				{
					// Emits an opening string, then consumes only the run of consecutive quote and
					// backslash characters; each backslash copies the character after it. It
					// closes with '"'. If it stopped before the end, pos-- makes the outer pos++
					// revisit the stopping character, so that character is processed normally.
					case '\'':
						hasLiteral = true;
						builder.Append(Config2.FeatureFlags.atbh(264164));
						pos++;
						while (pos < length)
						{
							if (format[pos] == '\'')
								builder.Append('\'');
							else if (format[pos] == '\\')
							{
								builder.Append(format[pos + 1]);
								pos++;
							}
							else
								break;
							pos++;
						}
						builder.Append('"');
						if (pos < length)
							pos--;
						break;
					// Copies a double-quoted run verbatim, both quotes included; the pos++ after
					// the switch steps past the closing quote.
					case '"':
						hasLiteral = true;
						builder.Append(format[pos]);
						pos++;
						while (pos < length)
						{
							builder.Append(format[pos]);
							if (format[pos] == '"')
								break;
							pos++;
						}
						break;
					case '#':
					case '0':
						// Only a format that is still Literal becomes Number, so "yyyy0" remains
						// Date.
						if (kind == FormatKind.Literal)
							kind = FormatKind.Number;
						builder.Append(ch);
						break;
					// The '*' itself is dropped; the character after it is handled by the next
					// iteration like any other.
					case '*':
						break;
					case '/':
						// A '/' next to '?' on either side, as in "# ?/?", marks a fraction
						// format.
						if ((pos + 1 < length) && format[pos + 1] == '?')
						{
							kind = FormatKind.Fraction;
						}
						else if (pos > 0 && format[pos - 1] == '?')
						{
							kind = FormatKind.Fraction;
						}
						builder.Append(ch);
						break;
					case '@':
						kind = FormatKind.General;
						builder.Append(ch);
						break;
					// German 'T' (day) becomes 'd' and German 'J' (year) becomes 'y'; in other
					// languages both are copied as-is.
					case 'T':
						if (language == LanguageId.German)
						{
							kind = FormatKind.Date;
							builder.Append('d');
						}
						else
						{
							builder.Append('T');
						}
						break;
					case 'J':
						if (language == LanguageId.German)
						{
							kind = FormatKind.Date;
							builder.Append('y');
						}
						else
						{
							builder.Append('J');
						}
						break;
					case 'M':
					case 'm':
					{
						kind = FormatKind.Date;
						int end = pos + 1;
						while (end < length)
						{
							if (format[end] != 'm')
								break;
							end++;
						}
						builder.Append(((pos > 0 && IsTimeChar(format[pos - 1]))
							|| (end < length && IsTimeChar(format[end])) ? 'm' : 'M'), end - pos);
						pos = end;
						continue;
					}
					case 'Y':
					case 'y':
						kind = FormatKind.Date;
						builder.Append('y');
						break;
					case '[':
					{
						// Handles a bracketed section such as "[$X-12]". Text after the first '$'
						// is emitted inside quotes ("'X'"), and text after '-' goes to localeCode
						// ("12"). Anything else inside the brackets, such as a colour name, is
						// dropped. An unclosed bracket consumes the rest of the format.
						bool inCurrency = false,
							inLocale = false, quoted = false;
						pos++;
						while (pos < length)
						{
							if (format[pos] == ']')
								break;
							if (format[pos] == '-')
								inLocale = true;
							else if ((format[pos] == '$') && !inCurrency)
							{
								inLocale = false;
								inCurrency = true;
							}
							else if (inLocale)
								localeCode.Append(format[pos]);
							else if (inCurrency)
							{
								if (!quoted)
								{
									quoted = true;
									ToggleTrailingQuote(builder);
								}
								builder.Append(format[pos]);
							}
							pos++;
						}
						if (quoted)
						{
							ToggleTrailingQuote(builder);
							hasLiteral = true;
						}
						break;
					}
					case '\\':
						if (pos + 1 < length)
						{
							// Before a space, '-', '/' or U+2013 the backslash is dropped, and the
							// next iteration emits that character. Before a quote, both are copied
							// and the quote is skipped so it does not open a literal. Otherwise
							// the backslash is kept. A trailing backslash is dropped.
							switch (format[pos + 1])
							{
								case ' ':
								case '-':
								case '/':
								case '\u2013':
									break;
								case '\'':
									builder.Append(ch);
									builder.Append(format[pos + 1]);
									pos++;
									break;
								default:
									builder.Append(ch);
									break;
							}
						}
						break;
					case '_':
						// '_' always consumes the next character. With useLocale, which
						// FormatNumberCore fills from its scientific flag, that character is
						// emitted inside a quoted run; otherwise both are dropped. A trailing '_'
						// is simply dropped.
						if (pos != length - 1)
						{
							if (useLocale)
							{
								ToggleTrailingQuote(builder);
								builder.Append(format[pos + 1]);
								ToggleTrailingQuote(builder);
							}
							pos++;
						}
						break;
					case 'A':
					case 'a':
						if (length - pos >= 3)
						{
							// Counts every lowercase 'a' from here to the end, not only adjacent
							// ones, including the current character. Three gives "aa" and four or
							// more gives "aaaa", and pos skips count-1 characters.
							int count = 1;
							for (int i = pos + 1; i < length; i++)
								if (format[i] == 'a')
									count++;
							if (count >= 3)
							{
								kind = FormatKind.Date;
								if (count == 3)
									builder.Append("aa");
								else
									builder.Append("aaaa");
								pos += count - 1;
								break;
							}
						}
						// AM/PM becomes "tt", and any 'H' already emitted turns into 'h' so
						// earlier hours use the 12-hour clock. For German this happens only when
						// the format does not start with "AM/PM"; either way the four following
						// characters are skipped.
						if (length > pos + 4 && format[pos + 1] == 'M' && format[pos + 2] == '/' && format[pos + 3] == 'P' && format[pos + 4] == 'M')
						{
							if (language == LanguageId.German)
							{
								kind = FormatKind.Date;
								if (!format.StartsWith("AM/PM"))
								{
									builder.Append("tt");
									builder.Replace('H', 'h');
								}
							}
							else
							{
								builder.Append("tt");
								builder.Replace('H', 'h');
								kind = FormatKind.Date;
							}
							pos += 4;
							break;
						}
						// Italian 'a' (year) maps to 'y'.
						if (language == LanguageId.Italian)
						{
							kind = FormatKind.Date;
							builder.Append('y');
							break;
						}
						builder.Append(ch);
						break;
					case 'D':
					case 'd':
						kind = FormatKind.Date;
						builder.Append('d');
						break;
					case 'E':
					case 'e':
						// An 'E' right after '#', '.' or '0' is the exponent marker; a following
						// '+' is skipped. Elsewhere 'E' is copied as text.
						if (pos > 0 && (format[pos - 1] == '#' || format[pos - 1] == '.' || format[pos - 1] == '0'))
						{
							kind = FormatKind.Scientific;
							builder.Append('E');
							if (pos + 1 < length && format[pos + 1] == '+')
							{
								pos++;
							}
						}
						else
							builder.Append(ch);
						break;
					case 'G':
					case 'g':
						// Italian 'g' (day) maps to 'd'. Otherwise at least six more characters
						// are required, and |0x20 folds ASCII capitals to lower case for the
						// comparison; on a hit the six characters are copied and the format is
						// treated as General.
						if (language == LanguageId.Italian)
						{
							kind = FormatKind.Date;
							builder.Append('d');
							break;
						}
						builder.Append(ch);
						if (pos + 6 < length && ((format[pos + 1] | 0x20) == 'e' || (format[pos + 2] | 0x20) == 'n' || (format[pos + 3] | 0x20) == 'e' || (format[pos + 4] | 0x20) == 'r' || (format[pos + 5] | 0x20) == 'a' || (format[pos + 6] | 0x20) == 'l'))
						{
							kind = FormatKind.General;
							builder.Append(format, pos + 1, 6);
						}
						break;
					case 'H':
					case 'h':
						kind = FormatKind.Date;
						// Only the first h of a run, or an h followed by ':', emits 'H'; other
						// repeats are dropped. "hh" gives "H", and "hh:mm" gives "HH:mm" because
						// the second h precedes ':'.
						if (pos == 0 || format[pos - 1] != 'h' || (pos < length - 1 && format[pos + 1] == ':'))
						{
							builder.Append('H');
						}
						break;
					default:
						builder.Append(ch);
						break;
				}
				pos++;
			}
			// Removes any "E+0" left in the output unless the format is a fraction.
			if (kind != FormatKind.Fraction)
				builder.Replace("E+0", "");
			string text = builder.ToString();
			string locale = localeCode.ToString();
			// German formats whose bracket locale equals one specific code get one substring of
			// the output replaced by another.
			if (language == LanguageId.German && locale == ErrorStrings.Error408)
				text = text.Replace(ErrorStrings.Error424, ErrorStrings.Error471);
			object[] result = new object[3] { text, kind, hasLiteral };
			return result;
		}

		/// <summary>
		/// Date-only variant of ConvertToNetFormat with no kind tracking. It handles the same
		/// quote, month/minute, hour and AM/PM rules, plus Thai 'B' and U+0E14 mappings. Brackets
		/// are copied as plain characters. hasDayName reports whether a run of three or more a's
		/// was turned into a day-name token; FormatDateCore uses it to pick a culture.
		/// </summary>
		internal static string ConvertDateFormat(string format, LanguageId language, out bool hasDayName)
		{
			int length = format.Length;
			StringBuilder builder = new StringBuilder(length);
			hasDayName = false;
			int pos = 0;
			while (pos < length)
			{
				char ch = format[pos];
				switch (ch)
				{
					case '\'':
						builder.Append(ErrorStrings.Error475);
						pos++;
						while (pos < length)
						{
							if (format[pos] == '\'')
								builder.Append('\'');
							else if (format[pos] == '\\')
							{
								builder.Append(format[pos + 1]);
								pos++;
							}
							else
								break;
							pos++;
						}
						builder.Append('"');
						if (pos < length)
							pos--;
						break;
					case '"':
						builder.Append(format[pos]);
						pos++;
						while (pos < length)
						{
							builder.Append(format[pos]);
							if (format[pos] == '"')
								break;
							pos++;
						}
						break;
					case '*':
						break;
					case '\\':
						if (pos + 1 < length)
						{
							// A backslash before a quote, '-' or '/' is dropped, and the next
							// iteration handles that character normally; other escapes keep the
							// backslash.
							switch (format[pos + 1])
							{
								case '\'':
								case '-':
								case '/':
									break;
								default:
									builder.Append(ch);
									break;
							}
						}
						break;
					case '_':
						// '_' and its following character are both dropped, unlike
						// ConvertToNetFormat, which can keep the character.
						if (pos != length - 1)
						{
							pos++;
						}
						break;
					case 'T':
						if (language == LanguageId.German)
							builder.Append('d');
						else
						{
							builder.Append('T');
						}
						break;
					case 'J':
						if (language == LanguageId.German)
							builder.Append('y');
						else
						{
							builder.Append('J');
						}
						break;
					case 'M':
					case 'm':
					{
						int end = pos + 1;
						while (end < length)
						{
							if (format[end] != 'm')
								break;
							end++;
						}
						builder.Append(((pos > 0 && IsTimeChar(format[pos - 1]))
							|| (end < length && IsTimeChar(format[end])) ? 'm' : 'M'), end - pos);
						pos = end;
						continue;
					}
					case 'Y':
					case 'y':
						builder.Append('y');
						break;
					case 'H':
					case 'h':
						// Same rule as ConvertToNetFormat: repeated h letters collapse to one 'H'
						// unless followed by ':'.
						if (pos != 0 && format[pos - 1] == 'h' && !(pos < length - 1 && format[pos + 1] == ':'))
						{
							break;
						}
						builder.Append('H');
						break;
					case 'D':
					case 'd':
						builder.Append('d');
						break;
					case 'A':
					case 'a':
						if (length - pos >= 3)
						{
							int count = 1;
							for (int i = pos + 1; i < length; i++)
								if (format[i] == 'a')
									count++;
							if (count >= 3)
							{
								if (count == 3)
									builder.Append("aa");
								else
									builder.Append("aaaa");
								pos += count - 1;
								// Signals day-name output so Korean formats get a real culture
								// rather than the invariant one.
								hasDayName = true;
								break;
							}
						}
						if (length > pos + 4 && format[pos + 1] == 'M' && format[pos + 2] == '/' && format[pos + 3] == 'P' && format[pos + 4] == 'M')
						{
							if (language == LanguageId.German)
							{
								if (!format.StartsWith("AM/PM"))
								{
									builder.Append("tt");
									builder.Replace('H', 'h');
								}
							}
							else
							{
								builder.Append("tt");
								builder.Replace('H', 'h');
							}
							pos += 4;
							break;
						}
						if (language == LanguageId.Italian)
						{
							builder.Append('y');
							break;
						}
						builder.Append(ch);
						break;
					case 'B':
					// Thai 'B'/'b' and U+0E14 map to year and month tokens; other languages copy
					// them unchanged.
					case 'b':
						if (language == LanguageId.Thai)
							builder.Append('y');
						else
							builder.Append(ch);
						break;
					case 'G':
					case 'g':
						if (language == LanguageId.Italian)
							builder.Append('d');
						else
							builder.Append(ch);
						break;
					case '\u0E14':
						if (language == LanguageId.Thai)
							builder.Append('M');
						else
							builder.Append(ch);
						break;
					default:
						builder.Append(ch);
						break;
				}
				pos++;
			}
			string text = builder.ToString();
			// German output starting with one particular string has another substring replaced.
			if (language == LanguageId.German && text.StartsWith(ErrorStrings.Error494))
				text = text.Replace(ErrorStrings.Error490, ErrorStrings.Error515);
			return text;
		}

		/// <summary>
		/// Only lowercase 's', 'h' and ':' count, so an 'M' run next to "HH" or "SS" stays a month.
		/// </summary>
		internal static bool IsTimeChar(char ch)
		{
			switch (ch)
			{
				case 's':
				case 'h':
				case ':':
					return true;
			}
			return false;
		}

		/// <summary>
		/// Renders value for a built-in format index. Only Double and Int32 fill number; any other
		/// type code leaves it 0 for the plain numeric cases. negated feeds the negative branches
		/// so the sign is carried by surrounding text rather than a minus. Unknown indexes, and
		/// type-specific cases with other type codes, return null. culture is used only by index 49
		/// and the German variants of 15, 16 and 18.
		/// </summary>
		internal static string FormatByTypeCode(int index, string fmt, object value, TypeCode tc, bool bRiqiIsDouble, LanguageId type, CultureInfo culture,
			bool scientific)
		{
			if (culture == null)
				culture = CultureInfo.CurrentCulture;
			double number = 0;
			int intValue = 0;
			switch (tc)
			{
				case TypeCode.Double:
					number = (double)value;
					break;
				case TypeCode.Int32:
					number = (int)value;
					break;
			}
			double negated = -number;
			switch (index)
			{
				case 0:
					switch (tc)
					{
						case TypeCode.Double:
							number = (double)value;
							// A non-empty fmt overrides index 0 and goes through section selection
							// in FormatNumber.
							if (fmt != null && fmt != "")
								return FormatNumber(fmt, number, bRiqiIsDouble, false);
							if (number > 100000000000d)
								return number.ToString();
							// For |number| > 1, digits = floor(log10 of the integer part), plus
							// one for negatives, and decimals = 10 - digits. For 1234.5,
							// log10(1234) is 3.09, so digits 3 and decimals 7, giving seven
							// repetitions of the appended piece.
							if (scientific)
							{
								double absolute = Math.Abs(number);
								if (absolute > 1)
								{
									int digits = (int)Math.Log10((int)absolute);
									if (number < 0)
										digits++;
									int decimals = 10 - digits;
									if (decimals > 0)
									{
										StringBuilder builder = new StringBuilder(10);
										builder.Append(ErrorStrings.Error520);
										for (int i = 0; i < decimals; i++)
											builder.Append(ErrorStrings.Error528);
										return number.ToString(builder.ToString());
									}
								}
							}
							return number.ToString(ErrorStrings.Error534);
						case TypeCode.Int32:
							intValue = (int)value;
							return intValue.ToString();
					}
					return null;
				case 1:
					return number.ToString(ErrorStrings.Error572);
				case 2:
					return number.ToString(ErrorStrings.Error578);
				case 3:
					return number.ToString(ErrorStrings.Error590);
				case 4:
					return number.ToString(ErrorStrings.Error604);
				case 5:
				case 6:
					// Indexes 5 to 8 prefix the current currency symbol. Zero takes the else
					// branch because the test is strictly greater than zero, so it is wrapped like
					// a negative amount.
					if (fmt != null && fmt != "")
						return FormatNumber(fmt, number, bRiqiIsDouble, scientific);
					else if (number > 0)
						return NumberFormatInfo.CurrentInfo.CurrencySymbol + number.ToString(ErrorStrings.Error624);
					else
					{
						return ErrorStrings.Error638 + NumberFormatInfo.CurrentInfo.CurrencySymbol + negated.ToString(ErrorStrings.Error644) +
							ErrorStrings.Error658;
					}
				case 7:
				case 8:
					if (fmt != null && fmt != "")
						return FormatNumber(fmt, number, bRiqiIsDouble, scientific);
					else if (number > 0)
						return NumberFormatInfo.CurrentInfo.CurrencySymbol + number.ToString(ErrorStrings.Error664);
					else
					{
						return ErrorStrings.Error684 + NumberFormatInfo.CurrentInfo.CurrencySymbol + negated.ToString(ErrorStrings.Error690) +
							ErrorStrings.Error710;
					}
				case 9:
					return number.ToString(ErrorStrings.Error716);
				case 10:
					return number.ToString(ErrorStrings.Error724);
				case 11:
					// Doubles and ints both go through FormatDoubleWith, the int widened to
					// double.
					switch (tc)
					{
						case TypeCode.Double:
							number = (double)value;
							return FormatDoubleWith(number, ErrorStrings.Error738, ErrorStrings.Error758);
						case TypeCode.Int32:
							intValue = (int)value;
							return FormatDoubleWith(intValue, ErrorStrings.Error776, ErrorStrings.Error796);
					}
					return null;
				case 12:
				{
					// Doubles get a fraction built by FormatFraction; ints have nothing fractional
					// and use a plain format string.
					switch (tc)
					{
						case TypeCode.Double:
							number = (double)value;
							return FormatFraction(ErrorStrings.Error814, number);
						case TypeCode.Int32:
							intValue = (int)value;
							return intValue.ToString(ErrorStrings.Error828);
					}
					return null;
				}
				case 13:
					switch (tc)
					{
						case TypeCode.Double:
						{
							number = (double)value;
							return FormatFraction(ErrorStrings.Error834, number);
						}
						case TypeCode.Int32:
							intValue = (int)value;
							return intValue.ToString(ErrorStrings.Error852);
					}
					return null;
				case 23:
				case 24:
					// Unlike 5 to 8, zero counts as non-negative here (>= 0).
					if (number >= 0)
						return Config2.FeatureFlags.atbh(264760) + number.ToString(Config2.FeatureFlags.atbh(264766));
					return Config2.FeatureFlags.atbh(264780) + negated.ToString(Config2.FeatureFlags.atbh(264788)) + Config2.FeatureFlags.atbh(264802);
				case 25:
				case 26:
					if (number >= 0)
						return Config2.FeatureFlags.atbh(264808) + number.ToString(Config2.FeatureFlags.atbh(264814));
					return Config2.FeatureFlags.atbh(264834) + negated.ToString(Config2.FeatureFlags.atbh(264842)) + Config2.FeatureFlags.atbh(264862);
				case 37:
				case 38:
					return number.ToString(Config2.FeatureFlags.atbh(264868));
				case 39:
				case 40:
					return number.ToString(Config2.FeatureFlags.atbh(264898));
				case 41:
					// Indexes 41 to 44 split three ways: positive, exactly zero (a fixed string
					// with no number), and negative formatted through negated.
					if (number > 0)
						return number.ToString(Config2.FeatureFlags.atbh(264940));
					if (number == 0)
						return Config2.FeatureFlags.atbh(264954);
					return negated.ToString(Config2.FeatureFlags.atbh(264960));
				case 42:
					if (number > 0)
						return NumberFormatInfo.CurrentInfo.CurrencySymbol + Config2.FeatureFlags.atbh(264978) + number.ToString(Config2.FeatureFlags.atbh(264984));
					if (number == 0)
						return Config2.FeatureFlags.atbh(264998);
					return NumberFormatInfo.CurrentInfo.CurrencySymbol + Config2.FeatureFlags.atbh(265004) + negated.ToString(Config2.FeatureFlags.atbh(265010));
				case 43:
					if (number > 0)
						return number.ToString(Config2.FeatureFlags.atbh(265028));
					if (number == 0)
						return Config2.FeatureFlags.atbh(265048);
					return negated.ToString(Config2.FeatureFlags.atbh(265054));
				case 44:
					if (number > 0)
						return NumberFormatInfo.CurrentInfo.CurrencySymbol + Config2.FeatureFlags.atbh(265078) + number.ToString(Config2.FeatureFlags.atbh(265084));
					if (number == 0)
						return Config2.FeatureFlags.atbh(265104);
					return NumberFormatInfo.CurrentInfo.CurrencySymbol + Config2.FeatureFlags.atbh(265110) + negated.ToString(Config2.FeatureFlags.atbh(265116));
				case 48:
					switch (tc)
					{
						case TypeCode.Double:
							number = (double)value;
							return FormatDoubleWith(number, Config2.FeatureFlags.atbh(265140), Config2.FeatureFlags.atbh(265160));
						case TypeCode.Int32:
							intValue = (int)value;
							return FormatDoubleWith(intValue, Config2.FeatureFlags.atbh(265178), Config2.FeatureFlags.atbh(265198));
					}
					return null;
				case 49:
					switch (tc)
					{
						case TypeCode.Double:
							number = (double)value;
							// Only this numeric case applies the supplied culture.
							return number.ToString(Config2.FeatureFlags.atbh(265216), culture);
						case TypeCode.Int32:
							intValue = (int)value;
							return intValue.ToString();
					}
					return null;
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
				case 33:
				case 34:
				case 35:
				case 36:
				case 45:
				case 46:
				case 47:
				case 50:
				case 51:
				case 52:
				case 53:
				case 54:
				case 55:
				case 56:
				case 57:
				case 58:
				{
					// Double and Int32 serials become dates via DoubleToDate with bRiqiIsDouble
					// passed through; any other boxed value is unboxed as DateTime, which throws
					// InvalidCastException if it is not one.
					DateTime date;
					switch (tc)
					{
						case TypeCode.Double:
							number = (double)value;
							date = SpreadsheetUtils.DoubleToDate(number, bRiqiIsDouble);
							break;
						case TypeCode.Int32:
							intValue = (int)value;
							date = SpreadsheetUtils.DoubleToDate(intValue, bRiqiIsDouble);
							break;
						default:
							date = (DateTime)value;
							break;
					}
					switch (index)
					{
						case 14:
							// Indexes 14 and 22 take their pattern from
							// InvariantFormat.LookupFormatName keyed by the language id, formatted
							// with the current culture.
							return date.ToString(InvariantFormat.LookupFormatName(14, (int)type));
						case 15:
							// German uses the supplied culture for its own pattern; every other
							// language uses a fixed pattern with the invariant culture.
							if (type == LanguageId.German)
								return date.ToString(Config2.FeatureFlags.atbh(265262), culture);
							return date.ToString(Config2.FeatureFlags.atbh(265282), CultureInfo.InvariantCulture);
						case 16:
							if (type == LanguageId.German)
								return date.ToString(Config2.FeatureFlags.atbh(265302), culture);
							return date.ToString(Config2.FeatureFlags.atbh(265316), CultureInfo.InvariantCulture);
						case 17:
							return date.ToString(Config2.FeatureFlags.atbh(265330), CultureInfo.InvariantCulture);
						case 18:
							if (type == LanguageId.German)
								return date.ToString(Config2.FeatureFlags.atbh(265346), culture);
							return date.ToString(Config2.FeatureFlags.atbh(265362), CultureInfo.InvariantCulture);
						case 19:
							return date.ToString(Config2.FeatureFlags.atbh(265380), CultureInfo.InvariantCulture);
						case 20:
							return date.ToString(Config2.FeatureFlags.atbh(265404), CultureInfo.InvariantCulture);
						case 21:
							return date.ToString(Config2.FeatureFlags.atbh(265416), CultureInfo.InvariantCulture);
						case 22:
							return date.ToString(InvariantFormat.LookupFormatName(22, (int)type));
						case 30:
							return date.ToString(ErrorStrings.Error866);
						case 31:
							return date.ToString(ErrorStrings.Error926);
						case 32:
							return date.ToString(ErrorStrings.Error986);
						case 33:
							return date.ToString(ErrorStrings.Error1048);
						case 45:
							return date.ToString(ErrorStrings.Error1104);
						case 46:
							// Elapsed hours come from the serial value: a serial of 1.5 gives
							// (int)(36.0), and 36 is placed before the formatted rest of the time.
							number = SpreadsheetUtils.DateToDouble(date, bRiqiIsDouble);
							return (int)(number * 24) + ErrorStrings.Error1176 + date.ToString(ErrorStrings.Error1182);
						case 47:
							return date.ToString(ErrorStrings.Error1240);
						case 34:
						case 55:
							return date.ToString(ErrorStrings.Error1314);
						case 35:
						case 56:
							return date.ToString(ErrorStrings.Error1390);
						case 27:
						case 36:
						case 50:
						case 52:
						case 57:
							return date.ToString(ErrorStrings.Error1466);
						default:
							// Any other index in this date group, such as 28 or 51, falls back to
							// one shared pattern.
							return date.ToString(ErrorStrings.Error1542);
					}
				}
				default:
					return null;
			}
		}

		/// <summary>
		/// Only the first ';' section is used: "yyyy;@" formats with "yyyy". The split ignores
		/// quotes, so a ';' inside a literal also ends the section.
		/// </summary>
		internal static string FormatDate(string fmt, DateTime value, LanguageId type, bool bRiqiIsDouble)
		{
			string text = fmt;
			char[] separators = new char[1] { ';' };
			string[] sections = text.Split(separators);
			if (sections.Length == 1)
				return FormatDateCore(fmt, value, type, bRiqiIsDouble);
			else
				return FormatDateCore(sections[0], value, type, bRiqiIsDouble);
		}

		/// <summary>
		/// Converts fmt with ConvertDateFormat, then looks for an opening and a closing marker
		/// string. Without the opening marker, the date is formatted with a culture chosen by
		/// language; Korean uses invariant unless day names are present. An opening marker with no
		/// closing marker gives dt.ToString(). Otherwise the marked span is handled, and the rest
		/// is formatted with the current culture. An empty or null fmt returns "".
		/// </summary>
		private static string FormatDateCore(string fmt, DateTime dt, LanguageId language, bool bRiqiIsDouble)
		{
			DateTimeFormatInfo info = null;
			bool hasDayName = false;
			int start = 0;
			if (!((fmt == null) || (fmt == "")))
			{
				fmt = ConvertDateFormat(fmt, language, out hasDayName);
				// One particular converted result bypasses everything and uses a fixed pattern.
				if (fmt == ErrorStrings.Error1610)
				{
					return dt.ToString(ErrorStrings.Error1616);
				}
				start = fmt.IndexOf(ErrorStrings.Error1624);
				if (start == -1)
				{
					info = null;
					switch (language)
					{
						case LanguageId.German:
							info = new CultureInfo(ErrorStrings.Error1630, false).DateTimeFormat;
							break;

						case LanguageId.Italian:
							info = new CultureInfo(ErrorStrings.Error1644, false).DateTimeFormat;
							break;

						case LanguageId.Arabic:
							info = new CultureInfo(ErrorStrings.Error1658, false).DateTimeFormat;
							break;

						case LanguageId.Korean:
							if (!hasDayName)
							{
								info = DateTimeFormatInfo.InvariantInfo;
							}
							else
							{
								info = new CultureInfo(ErrorStrings.Error1672, false).DateTimeFormat;
							}
							break;
						case LanguageId.Thai:
							info = new CultureInfo(ErrorStrings.Error1686, false).DateTimeFormat;
							break;
						default:
							info = DateTimeFormatInfo.InvariantInfo;
							break;
					}
					return dt.ToString(fmt, info);
				}
				int end = fmt.IndexOf(ErrorStrings.Error1700);
				if (end == -1)
				{
					return dt.ToString();
				}
				// A span enclosing exactly one 'h' or 'H' becomes elapsed hours: serial 1.25 gives
				// 30. Text before and after the span is formatted separately with the invariant
				// culture.
				if ((end - start) == 2)
				{
					if ((fmt[start + 1] == 'h') || (fmt[start + 1] == 'H'))
					{
						StringBuilder builder = new StringBuilder();
						if (start != 0)
						{
							builder.Append(dt.ToString(fmt.Substring(0, start), DateTimeFormatInfo.InvariantInfo));
						}
						builder.Append(((int)(SpreadsheetUtils.DateToDouble(dt, bRiqiIsDouble) * 24.0)).ToString(DateTimeFormatInfo.InvariantInfo));
						if (end != (fmt.Length - 1))
						{
							builder.Append(dt.ToString(fmt.Substring(end + 1), DateTimeFormatInfo.InvariantInfo));
						}
						return builder.ToString();
					}
				}
				// Otherwise the markers and their contents are cut out; one specific inner text
				// combined with one specific remainder gets a hand-built result from the first
				// character of one format plus another.
				string inner = fmt.Substring(start + 1, (end - start) - 1);
				fmt = fmt.Remove(start, (end - start) + 1);
				if (inner != null && inner == ErrorStrings.Error1716)
				{
					if (fmt != null && fmt == ErrorStrings.Error1730)
					{
						return (dt.ToString(ErrorStrings.Error1750)[0] + ErrorStrings.Error1760 + dt.ToString(ErrorStrings.Error1766));
					}
				}
				return dt.ToString(fmt, DateTimeFormatInfo.CurrentInfo);

			}
			return "";
		}

		/// <summary>
		/// SelectSection picks the section of fmt that applies to value and may rewrite value
		/// through ref before FormatNumberCore sees it.
		/// </summary>
		internal static string FormatNumber(string fmt, double value, bool bRiqiIsDouble, bool scientific)
		{
			string text = SectionFormatter.SelectSection(ref value, fmt);
			return FormatNumberCore(text, value, bRiqiIsDouble, scientific);
		}

		private static string FormatNumberCore(string fmt, double value, bool bRiqiIsDouble, bool scientific)
		{
			bool hasLiteral = false;
			if (!((fmt == null) || (fmt == "")))
			{
				StringBuilder builder = null;
				int start = 0;
				int pos = 0;
				// Always converts with English token rules. The scientific flag becomes useLocale,
				// which decides whether '_' padding characters are kept.
				object[] converted = ConvertToNetFormat(fmt, LanguageId.English, scientific);
				fmt = (string)converted[0];
				FormatKind kind = (FormatKind)converted[1];
				hasLiteral = (bool)converted[2];
				switch (kind)
				{
					case FormatKind.General:
						return value.ToString();

					case FormatKind.Date:
						return SpreadsheetUtils.DoubleToDate(value, bRiqiIsDouble).ToString(fmt);

					case FormatKind.Fraction:
						return FormatFraction(fmt, value);

					case FormatKind.Scientific:
						return value.ToString(fmt);

					// A format with no digit, date or other classifying token prints only its
					// text. Two strings are removed from it and the value is not used.
					case FormatKind.Literal:
						fmt = fmt.Replace(ErrorStrings.Error1772, null);
						fmt = fmt.Replace(ErrorStrings.Error1778, null);
						return fmt;
				}
				// Without literal text, the whole converted pattern is formatted at once.
				if (!hasLiteral)
				{
					return FormatWithPattern(fmt, value, hasLiteral);
				}
				builder = new StringBuilder();
				start = 0;
				pos = 0;
				while (pos < fmt.Length)
				{

					// Each unquoted run before a quote is formatted with the value, and quoted
					// text is copied without its quotes. For `0.0" kg"` and 2.5 this yields "2.5"
					// then " kg", and start ends at 8, the full length, so no tail remains.
					if (fmt[pos] == '"')
					{
						if (start < pos)
						{
							builder.Append(FormatWithPattern(fmt.Substring(start, pos - start), value, hasLiteral));
						}
						pos++;
						while (pos < fmt.Length)
						{
							if (fmt[pos] == '"')
							{
								start = pos + 1;
								break;
							}
							builder.Append(fmt[pos]);
							pos++;
						}
					}
					pos++;
				}
				if (start < fmt.Length)
				{
					// For a negative value, a tail after the last literal is formatted with -value
					// and '-' is put at the very front of the output.
					if (value < 0.0)
					{
						builder.Insert(0, '-');
						builder.Append(FormatWithPattern(fmt.Substring(start), -value, hasLiteral));
					}
					else
						builder.Append(FormatWithPattern(fmt.Substring(start), value, hasLiteral));
				}
				return builder.ToString();

			}
			return "";
		}

		/// <summary>
		/// Divides value by the scale from ExtractThousandsScale, so "#,##0," on 1234567 formats
		/// 1234.567 with "#,##0" as "1,235". When the pattern matches PatternRegex, only the middle
		/// group goes to ToString, and the parts up to the first comma and from the last comma are
		/// copied verbatim.
		/// </summary>
		internal static string FormatWithPattern(string fmt, double value, bool hasLiteral)
		{
			int scale = 0;
			object[] scaled = null;
			scaled = ExtractThousandsScale(fmt, ',');
			scale = (int)scaled[0];
			if (scale > 1)
			{
				value /= scale;
				fmt = (string)scaled[1];
			}
			fmt = PassThrough(fmt);
			Match match = PatternRegex().Match(fmt);
			if (match.Success)
			{
				return (match.Groups[1].Value + value.ToString(match.Groups[2].Value) + match.Groups[3].Value);
			}
			return value.ToString(fmt);
		}

		/// <summary>
		/// Splits fmt at the first space into a whole-number format and a fraction format. whole =
		/// floor(value), so -0.25 has whole -1 and fraction 0.75. Integers return at once. value is
		/// reduced by whole only when there is a whole format, so "?/?" on 2.75 yields an improper
		/// numerator of 11 over 4.
		/// </summary>
		private static string FormatFraction(string fmt, double value)
		{
			StringBuilder builder = null;
			string[] parts = null;
			int space = fmt.IndexOf(' ');
			string wholeFormat = null;
			double whole = Math.Floor(value);
			double fraction = value - whole;
			if (space != -1)
			{
				wholeFormat = fmt.Substring(0, space);
				fmt = fmt.Substring(space + 1);
			}
			builder = new StringBuilder();
			if (whole == value)
			{
				if (wholeFormat != null)
					return value.ToString(wholeFormat);
				return value.ToString(ErrorStrings.Error1784);
			}
			if (wholeFormat != null)
			{
				builder.Append(whole.ToString(wholeFormat));
				builder.Append(' ');
				value -= whole;
			}
			parts = fmt.Split(new char[] { '/' });
			if (parts.Length == 1)
			{
				return builder.ToString();
			}
			int numerator = 0;
			int denominator = 2;
			if (parts[1].IndexOf('?') != -1)
			{
				// Tries every denominator from 2 up to 10^(digits in the denominator part) - 1 and
				// keeps the first one whose multiple of fraction lies closest to an integer. For
				// 0.75 with "?", denominator 4 gives error 0 and later ties such as 8 do not
				// replace it.
				int limit = (int)Math.Pow(10, parts[1].Length);
				double best = 1, error = best;
				for (int i = 2; i < limit; i++)
				{
					error = (fraction * i);
					error -= (int)error;
					if (error < 0.5)
					{
						if (error < best)
						{
							best = error;
							denominator = i;
						}
					}
					else
					{
						error = 1 - error;
						if (error < best)
						{
							best = error;
							denominator = i;
						}
					}
				}
				// Rounds to the nearest numerator. A zero numerator returns just the whole part,
				// or a fixed string when there is no whole format.
				numerator = (int)(value * denominator + 0.5);
				if (numerator == 0)
				{
					if (wholeFormat != null)
						return builder.ToString();
					return ErrorStrings.Error1790;
				}
				builder.Append(numerator);
				builder.Append(ErrorStrings.Error1796);
				builder.Append(denominator);
			}
			else
			{
				// A literal denominator is parsed as an int. With "# ?/4" and 1.9, the numerator
				// (int)(0.9*4+0.5) is 4, equal to the denominator, so the result rounds up to the
				// whole number 2.
				denominator = int.Parse(parts[1]);
				numerator = (int)(value * denominator + 0.5);
				if (numerator == denominator)
					return (whole + 1).ToString(wholeFormat);
				if (numerator == 0)
					return builder.ToString();
				builder.Append(numerator);
				builder.Append(ErrorStrings.Error1784);
				builder.Append(parts[1]);
			}
			return builder.ToString();

		}

		/// <summary>
		/// value must not be null because GetType is called on it. Without a format, or for types
		/// other than Double, DateTime, Int32 and Decimal, the built-in index decides. Decimal with
		/// a format matches no switch case and also ends in FormatByTypeCode, where number stays 0.
		/// </summary>
		internal static string FormatObject(int index, string fmt, object value, bool bRiqiIsDouble, LanguageId type, CultureInfo culture,
			bool scientific)
		{
			TypeCode tc = Type.GetTypeCode(value.GetType());
			if ((fmt == null) || (fmt == "") || ((tc != TypeCode.Double) && (tc != TypeCode.DateTime) && (tc != TypeCode.Int32) && (tc != TypeCode.Decimal)))
			{
				return FormatByTypeCode(index, fmt, value, tc, bRiqiIsDouble, type, culture, scientific);
			}
			else
			{
				switch (tc)
				{
					case TypeCode.Double:
						return FormatNumber(fmt, (double)value, bRiqiIsDouble, scientific);
					case TypeCode.Int32:
						return FormatNumber(fmt, (int)value, bRiqiIsDouble, scientific);
					case TypeCode.DateTime:
						return FormatDate(fmt, (DateTime)value, type, bRiqiIsDouble);
				}
			}
			return FormatByTypeCode(index, fmt, value, tc, bRiqiIsDouble, type, culture, scientific);
		}

		/// <summary>
		/// Formats with fmt through double.ToString using the current culture; int callers are
		/// widened to double first.
		/// </summary>
		internal static string FormatDoubleWith(double value, string fmt, string alternateFmt)
		{
			return value.ToString(fmt);
		}

	}
}
