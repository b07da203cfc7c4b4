/*
 * Turns a cell's style and value into numeric flags and short label strings, mostly by examining
 * its number format. When the style carries a custom format string, that string is parsed
 * directly; when the string is null or empty, a switch over the style's built-in format index or
 * ID decides instead. FormatExpression scans a format's first section character by character and
 * builds a classification code from the features it finds. It hands collected date and time
 * letters to MapKeyToText and bracket codes to IsKnownCode. Those two lookups use dictionaries
 * kept in static fields of LookupCache2.LookupCache2, created on first use and reused by every
 * later call.
 */
namespace Annotations
{
	using bcm;
	using Config2;
	using rv;
	using Evaluation2;
	using Formatting3;
	using Cells4;
	using System;
	using System.Collections.Generic;
	using System.Text;

	internal class CodeFormatter
	{
		/// <summary>
		/// Produces a grid of booleans shaped like the input. A cell is true only when it holds an
		/// ErrorValue that IsAcceptedFlag accepts; it is false for null values, non-error values
		/// and every cell of a null row.
		/// </summary>
		internal static object[][] ConvertRowFlags(object[][] rows)
		{
			object[][] array = new object[rows.Length][];
			// The first row fixes the width of every output row, so rows must be non-empty with a
			// non-null first row, and each input row is read for exactly this many columns.
			int columnCount = rows[0].Length;
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = new object[columnCount];
				if (rows[i] == null)
				{
					for (int j = 0; j < columnCount; j++)
					{
						array[i][j] = false;
					}
					continue;
				}
				for (int k = 0; k < columnCount; k++)
				{
					if (rows[i][k] != null && rows[i][k] is ErrorValue)
					{
						array[i][k] = IsAcceptedFlag((ErrorValue)rows[i][k]);
					}
					else
					{
						array[i][k] = false;
					}
				}
			}
			return array;
		}

		/// <summary>
		/// Seven of the enumeration's members return true; any other value returns false.
		/// </summary>
		internal static bool IsAcceptedFlag(ErrorValue value)
		{
			switch (value)
			{
			case ErrorValue.Code0:
			case ErrorValue.Code2:
			case ErrorValue.Code3:
			case ErrorValue.Code4:
			case ErrorValue.Code5:
			case ErrorValue.Code6:
			case ErrorValue.Code8:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Returns 1.0 when the cell's number format contains both parentheses, otherwise 0.0; a
		/// null cell gives 0.0.
		/// </summary>
		internal static double GetWeight(Cell cell)
		{
			if (cell == null)
			{
				return 0.0;
			}
			CellStyle style = cell.CloneStyle();
			string text;
			if (style.GetNumberFormatRaw() != null && style.GetNumberFormatRaw() != "")
			{
				text = style.GetNumberFormatRaw();
				// Only the first ';'-separated section is examined, and everything up to its last
				// ']' is dropped so bracketed codes cannot supply the parentheses. For example
				// "[Blue]#,##0_);(#,##0)" leaves "#,##0_)", which has ')' but no '(' and so yields
				// 0.0. The order of '(' and ')' is not checked.
				string[] sections = text.Split(new char[]
				{
					';'
				});
				text = sections[0];
				int index = text.LastIndexOf(']');
				if (index != -1)
				{
					text = text.Substring(index + 1);
				}
				if (text.IndexOf('(') != -1 && text.IndexOf(')') != -1)
				{
					return 1.0;
				}
			}
			else
			{
				// With no custom format string, the result depends only on whether the built-in
				// format index is one of the twelve listed values.
				switch (style.NumberFormatIndex())
				{
				case 5:
				case 6:
				case 7:
				case 8:
				case 37:
				case 38:
				case 39:
				case 40:
				case 41:
				case 42:
				case 43:
				case 44:
					return 1.0;
				}
			}
			return 0.0;
		}

		/// <summary>
		/// Returns true exactly when code is one of the ten keys in the lazily built dictionary.
		/// Every stored index maps to true, so the switch acts as a membership test. The match is
		/// case-sensitive, which is why callers lowercase the text first, and a null code returns
		/// false.
		/// </summary>
		internal static bool IsKnownCode(string code)
		{
			string key;
			if ((key = code) != null)
			{
				// The dictionary is created on the first call and kept in a shared static field,
				// so later calls reuse it.
				if (LookupCache2.LookupCache2.ipo == null)
				{
					LookupCache2.LookupCache2.ipo = new Dictionary<string, int>(10)
					{
						{
							FeatureFlags.atbh(223286),
							0
						},
						{
							FeatureFlags.atbh(223300),
							1
						},
						{
							FeatureFlags.atbh(223316),
							2
						},
						{
							FeatureFlags.atbh(223326),
							3
						},
						{
							FeatureFlags.atbh(223342),
							4
						},
						{
							FeatureFlags.atbh(223358),
							5
						},
						{
							FeatureFlags.atbh(223372),
							6
						},
						{
							FeatureFlags.atbh(223384),
							7
						},
						{
							FeatureFlags.atbh(223396),
							8
						},
						{
							FeatureFlags.atbh(223412),
							9
						}
					};
				}
				int index;
				if (LookupCache2.LookupCache2.ipo.TryGetValue(key, out index))
				{
					switch (index)
					{
					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns 1.0 when the second ';'-separated section of the custom format begins with a
		/// bracket code that IsKnownCode recognises. For "0;[Red]0" the section is "[Red]0" and the
		/// text looked up is "red". A missing second section, an empty section, a first character
		/// other than '[' or an unclosed bracket each give 0.0.
		/// </summary>
		internal static double GetCodeFlag(Cell cell)
		{
			if (cell == null)
			{
				return 0.0;
			}
			CellStyle style = cell.CloneStyle();
			string text;
			if (style.GetNumberFormatRaw() != null && style.GetNumberFormatRaw() != "")
			{
				text = style.GetNumberFormatRaw();
				string[] sections = text.Split(new char[]
				{
					';'
				});
				if (sections.Length < 2)
				{
					return 0.0;
				}
				text = sections[1];
				if (text == null || text == "")
				{
					return 0.0;
				}
				if (text[0] != '[')
				{
					return 0.0;
				}
				int index = text.IndexOf(']');
				if (index == -1)
				{
					return 0.0;
				}
				// Keeps only the text between the leading '[' and the first ']', excluding both
				// brackets.
				text = text.Substring(1, index - 1);
				if (CodeFormatter.IsKnownCode(text.ToLower()))
				{
					return 1.0;
				}
				return 0.0;
			}
			else
			{
				// Without a custom format string, four built-in indices yield 1.0 and every other
				// index yields 0.0.
				switch (style.NumberFormatIndex())
				{
				case 6:
				case 8:
				case 38:
				case 40:
					return 1.0;
				default:
					return 0.0;
				}
			}
		}

		/// <summary>
		/// A null cell reports 8.0. Otherwise the column's raw width is rounded half up by adding
		/// 0.5 and truncating, so 8.43 becomes 8.93 and then 8, while 8.5 becomes 9.
		/// </summary>
		internal static double GetRoundedValue(Cell cell)
		{
			if (cell == null)
			{
				return 8.0;
			}
			return (double)((int)(cell.GetSheet().GetColumnRawWidth(cell.GetColumn()) + 0.5));
		}

		/// <summary>
		/// Chooses between four labels: one for a null cell, one for blank cells, one for text
		/// cells and one for every other value kind.
		/// </summary>
		internal static string GetKindLabel(Cell cell)
		{
			if (cell == null)
			{
				return FeatureFlags.atbh(223424);
			}
			switch (cell.GetValueKind())
			{
			case CellKind.Blank:
				return FeatureFlags.atbh(223430);
			case CellKind.Text:
				return FeatureFlags.atbh(223442);
			default:
				return FeatureFlags.atbh(223436);
			}
		}

		/// <summary>
		/// Only text cells get a label, chosen by the style's horizontal alignment. Style1 and
		/// Style2 share one label, and Style3, Style5, Style6 and Style7 share another. Any other
		/// alignment gives an empty string, as null and non-text cells do.
		/// </summary>
		internal static string GetTypeLabel(Cell cell)
		{
			if (cell == null)
			{
				return "";
			}
			CellKind kind = cell.GetValueKind();
			if (kind != CellKind.Text)
			{
				return "";
			}
			switch (cell.CloneStyle().HorizontalAlignment())
			{
			case LineStyle.Style1:
			case LineStyle.Style2:
				return FeatureFlags.atbh(223448);
			case LineStyle.Style8:
				return FeatureFlags.atbh(223466);
			case LineStyle.Style4:
				return FeatureFlags.atbh(223454);
			case LineStyle.Style3:
			case LineStyle.Style5:
			case LineStyle.Style6:
			case LineStyle.Style7:
				return FeatureFlags.atbh(223460);
			default:
				return "";
			}
		}

		/// <summary>
		/// Null cells pass through as null instead of being dereferenced.
		/// </summary>
		internal static object GetRawValue(Cell cell)
		{
			if (cell == null)
			{
				return null;
			}
			return cell.GetValueForFormat();
		}

		/// <summary>
		/// Gives 1.0 for a null cell or a cell whose style is locked, and 0.0 only for an existing
		/// unlocked cell.
		/// </summary>
		internal static double GetEnabledFlag(Cell cell)
		{
			if (cell == null || cell.CloneStyle().IsLocked())
			{
				return 1.0;
			}
			return 0.0;
		}

		/// <summary>
		/// Recognises four single-character currency symbols; FormatExpression also calls it for a
		/// single character found inside quotes.
		/// </summary>
		internal static bool IsCurrencySymbol(char symbol)
		{
			switch (symbol)
			{
			case '$':
			case '£':
			case '€':
			case '￥':
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Looks at the first '[' at or after startIndex and the first ']' after it, then tests the
		/// lowercased text between them; a missing bracket of either kind returns false. The search
		/// is not limited to one section, so a bracket later in the string can match.
		/// </summary>
		internal static bool HasKnownBracketCode(string format, int startIndex)
		{
			int openIndex = format.IndexOf('[', startIndex);
			if (openIndex == -1)
			{
				return false;
			}
			int closeIndex = format.IndexOf(']', openIndex);
			if (closeIndex == -1)
			{
				return false;
			}
			string key = format.Substring(openIndex + 1, closeIndex - openIndex - 1);
			return CodeFormatter.IsKnownCode(key.ToLower());
		}

		/// <summary>
		/// Maps a string of collected date and time letters to one of nine group labels; the 24
		/// dictionary keys fall into groups of six, six, four, one, one, two, two, one and one. A
		/// null key or any key not in the dictionary gets the final fallback label.
		/// </summary>
		internal static string MapKeyToText(string key)
		{
			string lookupKey;
			if ((lookupKey = key) != null)
			{
				if (LookupCache2.LookupCache2.ipp == null)
				{
					LookupCache2.LookupCache2.ipp = new Dictionary<string, int>(24)
					{
						{
							FeatureFlags.atbh(223472),
							0
						},
						{
							FeatureFlags.atbh(223484),
							1
						},
						{
							FeatureFlags.atbh(223500),
							2
						},
						{
							FeatureFlags.atbh(223518),
							3
						},
						{
							FeatureFlags.atbh(223546),
							4
						},
						{
							FeatureFlags.atbh(223570),
							5
						},
						{
							FeatureFlags.atbh(223586),
							6
						},
						{
							FeatureFlags.atbh(223602),
							7
						},
						{
							FeatureFlags.atbh(223620),
							8
						},
						{
							FeatureFlags.atbh(223640),
							9
						},
						{
							FeatureFlags.atbh(223652),
							10
						},
						{
							FeatureFlags.atbh(223664),
							11
						},
						{
							FeatureFlags.atbh(223682),
							12
						},
						{
							FeatureFlags.atbh(223694),
							13
						},
						{
							FeatureFlags.atbh(223708),
							14
						},
						{
							FeatureFlags.atbh(223738),
							15
						},
						{
							FeatureFlags.atbh(223766),
							16
						},
						{
							FeatureFlags.atbh(223780),
							17
						},
						{
							FeatureFlags.atbh(223792),
							18
						},
						{
							FeatureFlags.atbh(223812),
							19
						},
						{
							FeatureFlags.atbh(223828),
							20
						},
						{
							FeatureFlags.atbh(223852),
							21
						},
						{
							FeatureFlags.atbh(223874),
							22
						},
						{
							FeatureFlags.atbh(223884),
							23
						}
					};
				}
				int index;
				if (LookupCache2.LookupCache2.ipp.TryGetValue(lookupKey, out index))
				{
					switch (index)
					{
					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
						return FeatureFlags.atbh(223898);
					case 6:
					case 7:
					case 8:
					case 9:
					case 10:
					case 11:
						return FeatureFlags.atbh(223906);
					case 12:
					case 13:
					case 14:
					case 15:
						return FeatureFlags.atbh(223914);
					case 16:
						return FeatureFlags.atbh(223922);
					case 17:
						return FeatureFlags.atbh(223930);
					case 18:
					case 19:
						return FeatureFlags.atbh(223938);
					case 20:
					case 21:
						return FeatureFlags.atbh(223946);
					case 22:
						return FeatureFlags.atbh(223954);
					case 23:
						return FeatureFlags.atbh(223962);
					}
				}
			}
			return FeatureFlags.atbh(223970);
		}

		/// <summary>
		/// Classifies a number format string by scanning it once in lowercase and then choosing a
		/// label from the flags gathered. Only text before the first ';' is analysed. Quoted text,
		/// bracket contents and the character after '*', '_' or an escaping backslash before a
		/// quote are skipped so they cannot set flags. A '/' followed by a digit, '#' or '?'
		/// returns the fraction label at once. Date and time letters, and the am/pm or a/p markers,
		/// are collected into dateBuilder instead.
		/// </summary>
		internal static string FormatExpression(string format)
		{
			format = format.ToLower();
			int length = format.Length;
			int semicolonIndex = format.Length;
			bool hasCurrency = false;
			bool hasPercent = false;
			bool hasThousands = false;
			bool hasExponent = false;
			// -1 means no decimal point has been seen yet. After a '.', each following '#' or '0'
			// adds one, and a later '.' resets the count to zero.
			int decimals = -1;
			bool hasParentheses = false;
			bool hasDigits = false;
			bool hasNegativeColor = false;
			bool isGeneral = false;
			StringBuilder dateBuilder = new StringBuilder();
			for (int index = 0; index < length; index++)
			{
				char c = format[index];
				switch (c)
				{
				case '$':
				case '£':
				case '€':
				case '￥':
					hasCurrency = true;
					break;
				case ';':
					semicolonIndex = index;
					// Setting index to the length ends the scan, so later sections never affect
					// the flags; the only thing taken from them is whether a recognised bracket
					// code follows the ';'.
					hasNegativeColor = CodeFormatter.HasKnownBracketCode(format, index + 1);
					index = format.Length;
					break;
				case '"':
				{
					int quoteStart = index;
					index++;
					while (index < length && format[index] != '"')
					{
						index++;
					}
					// A quoted literal of exactly one character counts as a currency sign when
					// IsCurrencySymbol accepts it, for example a quoted $ whose closing quote sits
					// at quoteStart + 2. The test runs only when the closing quote was found and
					// no currency has been seen yet.
					if (index < length && !hasCurrency && index == quoteStart + 2)
					{
						hasCurrency = CodeFormatter.IsCurrencySymbol(format[quoteStart + 1]);
					}
					break;
				}
				case '%':
					hasPercent = true;
					break;
				case '\'':
				{
					int quoteStart = index;
					index++;
					while (index < length && format[index] != '\'')
					{
						index++;
					}
					if (index < length && !hasCurrency && index == quoteStart + 2)
					{
						hasCurrency = CodeFormatter.IsCurrencySymbol(format[quoteStart + 1]);
					}
					break;
				}
				case '(':
					hasParentheses = true;
					break;
				case '*':
					// Skips the character after '*' so it is not read as a format token.
					index++;
					break;
				case ',':
					hasThousands = true;
					break;
				case '.':
					decimals = 0;
					break;
				case '/':
					if (index + 1 >= format.Length)
					{
						break;
					}
					switch (format[index + 1])
					{
					case '#':
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
					case '?':
						return FeatureFlags.atbh(224038);
					}
					break;
				case '#':
				case '0':
					hasDigits = true;
					if (decimals >= 0)
					{
						decimals++;
					}
					break;
				case '[':
					index++;
					while (index < length && format[index] != ']')
					{
						index++;
					}
					break;
				case '\\':
					if (index + 1 >= format.Length)
					{
						break;
					}
					char next = format[index + 1];
					// An escaped quote is stepped over so it does not open a quoted section; any
					// other escaped character is still scanned normally on the next pass.
					if (next == '"' || next == '\'')
					{
						index++;
					}
					break;
				case '_':
					index++;
					break;
				case 'a':
					// "am/pm" needs all five characters. If only the first four match, nothing is
					// appended and index is not advanced. "a/p" is tried by the else branch only
					// when "am/p" was not found.
					if (index + 4 < format.Length && format[index + 1] == 'm' && format[index + 2] == '/' && format[index + 3] == 'p')
					{
						if (format[index + 4] == 'm')
						{
							dateBuilder.Append(format[index]);
							dateBuilder.Append(format[index + 1]);
							dateBuilder.Append(format[index + 2]);
							dateBuilder.Append(format[index + 3]);
							dateBuilder.Append(format[index + 4]);
							index += 4;
						}
					}
					else if (index + 2 < format.Length && format[index + 1] == '/' && format[index + 2] == 'p')
					{
						dateBuilder.Append(format[index]);
						dateBuilder.Append(format[index + 1]);
						dateBuilder.Append(format[index + 2]);
						index += 2;
					}
					break;
				case 'd':
				case 'h':
				case 'm':
				case 's':
				case 'y':
					dateBuilder.Append(format[index]);
					break;
				// An 'e' followed by a sign or digit marks scientific notation and moves index to
				// the last character, so the loop ends after this pass.
				case 'e':
					if (index + 1 >= format.Length)
					{
						break;
					}
					switch (format[index + 1])
					{
					case '+':
					case '-':
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
						hasExponent = true;
						index = format.Length - 1;
						break;
					}
					break;
				case 'g':
					// Matches the word general only when all seven letters are present, then skips
					// the remaining six so none of them is taken as a date letter.
					if (index + 6 >= format.Length || format[index + 1] != 'e' || format[index + 2] != 'n' || format[index + 3] != 'e' || format[index + 4] != 'r' || format[index + 5] != 'a' || format[index + 6] != 'l')
					{
						break;
					}
					isGeneral = true;
					index += 6;
					break;
				}
			}
			StringBuilder result = new StringBuilder();
			// More than one collected date letter makes the result a date/time label from
			// MapKeyToText; "yyyy-mm-dd" collects "yyyymmdd". A lone letter is not enough, and the
			// numeric rules apply instead.
			if (dateBuilder.Length > 1)
			{
				result.Append(CodeFormatter.MapKeyToText(dateBuilder.ToString()));
			}
			else
			{
				// A format that starts with ';' returns its own label immediately, without the
				// negative-code or parenthesis suffixes.
				if (semicolonIndex == 0)
				{
					return FeatureFlags.atbh(223976);
				}
				if (isGeneral && !hasDigits)
				{
					result.Append(FeatureFlags.atbh(223982));
				}
				// Only one base label is chosen, in the priority percent, exponent, currency,
				// thousands, plain. It is followed by the decimal count, or 0 when there is none,
				// so "#,##0.00" gives the thousands label followed by 2.
				if (hasDigits)
				{
					if (hasPercent)
					{
						result.Append(FeatureFlags.atbh(223988));
					}
					else if (hasExponent)
					{
						result.Append(FeatureFlags.atbh(223994));
					}
					else if (hasCurrency)
					{
						result.Append(FeatureFlags.atbh(224000));
					}
					else if (hasThousands)
					{
						result.Append(FeatureFlags.atbh(224006));
					}
					else
					{
						result.Append(FeatureFlags.atbh(224012));
					}
					if (decimals > 0)
					{
						result.Append(decimals);
					}
					else
					{
						result.Append(0);
					}
				}
			}
			// The suffixes are appended after either the date label or the numeric one, so a date
			// format containing '(' still gets the parenthesis suffix.
			if (hasNegativeColor)
			{
				result.Append(FeatureFlags.atbh(224018));
			}
			if (hasParentheses)
			{
				result.Append(FeatureFlags.atbh(224024));
			}
			// An empty result, such as for "@", which sets no flag, falls back to a default label.
			if (result.Length > 0)
			{
				return result.ToString();
			}
			return FeatureFlags.atbh(224032);
		}

		/// <summary>
		/// Null cells and null styles each get their own label, and a non-empty custom format is
		/// classified by FormatExpression. Otherwise the built-in NumberFormatId selects a fixed
		/// label for IDs 0 to 11 and 14 to 22, and 12, 13 and any other ID take the default label.
		/// </summary>
		internal static string GetDescription(Cell cell)
		{
			if (cell == null)
			{
				return FeatureFlags.atbh(224044);
			}
			CellStyle style = cell.CloneStyle();
			if (style == null)
			{
				return FeatureFlags.atbh(224050);
			}
			string text = style.GetNumberFormatRaw();
			if (text != null && !(text == ""))
			{
				return CodeFormatter.FormatExpression(text);
			}
			switch (style.NumberFormatId())
			{
			case 0:
				return FeatureFlags.atbh(224056);
			case 1:
				return FeatureFlags.atbh(224062);
			case 2:
				return FeatureFlags.atbh(224070);
			case 3:
				return FeatureFlags.atbh(224078);
			case 4:
				return FeatureFlags.atbh(224086);
			case 5:
				return FeatureFlags.atbh(224094);
			case 6:
				return FeatureFlags.atbh(224102);
			case 7:
				return FeatureFlags.atbh(224112);
			case 8:
				return FeatureFlags.atbh(224120);
			case 9:
				return FeatureFlags.atbh(224130);
			case 10:
				return FeatureFlags.atbh(224138);
			case 11:
				return FeatureFlags.atbh(224146);
			default:
				return FeatureFlags.atbh(224154);
			case 14:
				return FeatureFlags.atbh(224160);
			case 15:
				return FeatureFlags.atbh(224168);
			case 16:
				return FeatureFlags.atbh(224176);
			case 17:
				return FeatureFlags.atbh(224184);
			case 18:
				return FeatureFlags.atbh(224192);
			case 19:
				return FeatureFlags.atbh(224200);
			case 20:
				return FeatureFlags.atbh(224208);
			case 21:
				return FeatureFlags.atbh(224216);
			case 22:
				return FeatureFlags.atbh(224224);
			}
		}
	}
}
