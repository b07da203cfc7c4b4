/*
 * Converts formula text between A1 and R1C1 reference styles and renders stored formula bytes as
 * text through Rendering11.TextRenderer. TranslateFormula finds each A1 reference and hands it to
 * AppendA1AsR1C1, and sends the text between references to AppendWithColumnNumbers.
 * ConvertR1C1ToA1 hands each R or C reference to AppendRowColumnReference or
 * AppendColumnReference. Both walkers copy text lazily from copyStart up to each reference and
 * append any tail after lastEnd at the end. Row and column are zero-based positions of the host
 * cell, with -1 meaning unknown, and bad references raise FormulaException.
 */
using System;
using System.Drawing;
using System.Text;

namespace App.Formulas4
{
	internal class FormulaTools
	{
		/// <summary>
		/// Splits text at &amp;L, &amp;C and &amp;R codes, in either case, into slots 0, 1 and 2.
		/// Text before the first code goes to slot 1, slots with no text stay null, and a later
		/// segment for the same slot replaces an earlier one. Example "Page&amp;RTotal": at i=4 the
		/// code selects slot 2, so slot 1 gets "Page", then the tail "Total" fills slot 2 and slot
		/// 0 stays null.
		/// </summary>
		internal static string[] SplitTemplateSegments(string template)
		{
			string[] result = new string[3];
			int section = 1;
			int segmentStart = 0;
			for (int i = 0; i < template.Length; i++)
			{
				if (template[i] != '&' || i + 1 >= template.Length)
				{
					continue;
				}
				int nextSection;
				switch (template[i + 1])
				{
				case 'L':
				case 'l':
					nextSection = 0;
					break;
				case 'C':
				case 'c':
					nextSection = 1;
					break;
				case 'R':
				case 'r':
					nextSection = 2;
					break;
				default:
					// An '&' followed by any other character is not a code and stays in the
					// segment text.
					continue;
				}
				// Empty segments are skipped, so two codes in a row leave the earlier slot as it
				// was rather than setting it to an empty string.
				if (i - segmentStart > 0)
				{
					result[section] = template.Substring(segmentStart, i - segmentStart);
				}
				section = nextSection;
				// The next segment starts after the two-character code.
				segmentStart = i + 2;
			}
			if (segmentStart < template.Length)
			{
				result[section] = template.Substring(segmentStart);
			}
			return result;
		}

		/// <summary>
		/// Writes '#' followed by R, G and B, each passed through FormatIntPadded; the alpha
		/// channel is not written.
		/// </summary>
		public static string ToHexString(Color color)
		{
			StringBuilder stringBuilder = new StringBuilder(8);
			stringBuilder.Append('#');
			stringBuilder.Append(global::Formatting2.InvariantFormat.FormatIntPadded(color.R));
			stringBuilder.Append(global::Formatting2.InvariantFormat.FormatIntPadded(color.G));
			stringBuilder.Append(global::Formatting2.InvariantFormat.FormatIntPadded(color.B));
			return stringBuilder.ToString();
		}

		public static string GetStringFor(Evaluation2.Cell cell)
		{
			// A new TextRenderer is built for the cell's workbook on each call.
			Rendering11.TextRenderer renderer = new Rendering11.TextRenderer(cell.GetSheet().GetWorkbook());
			return renderer.Render(cell);
		}

		/// <summary>
		/// Returns null when the location has no rectangles. Otherwise it returns two slots: slot 0
		/// holds the rendered formula bytes and slot 1 the rendered value bytes. Each slot is left
		/// null when its bytes are missing, and slot 1 is also left null unless the value kind is
		/// DataType.const_0 or const_7. The first two bounds give the row and column passed to the
		/// renderer.
		/// </summary>
		public static string[] GetPageData(App.Spreadsheet2.CellValue value)
		{
			value.EnsureEncoded();
			Rendering11.TextRenderer renderer = new Rendering11.TextRenderer(value.Location.wie.whh.Book());
			int count = value.Location.RectCount();
			if (count == 0)
			{
				return null;
			}
			int[] bounds = value.Location.GetBounds();
			int rowIndex = bounds[0];
			int columnIndex = bounds[1];
			string[] result = new string[2];
			if (value.GetFormulaBytes() != null)
			{
				byte[] formulaBytes = value.GetFormulaBytes();
				result[0] = renderer.RenderBytes(-1, formulaBytes, rowIndex, columnIndex, true);
			}
			if (value.GetValueBytes() != null && (value.GetValueKind() == mt.DataType.const_0 || value.GetValueKind() == mt.DataType.const_7))
			{
				byte[] valueBytes = value.GetValueBytes();
				result[1] = renderer.RenderBytes(-1, valueBytes, rowIndex, columnIndex, true);
			}
			return result;
		}

		/// <summary>
		/// Same two-slot shape as GetPageData, but row and column come from GetSize and an empty
		/// Ranges() list gives null. The renderer gets 0 instead of -1 as its first argument, and
		/// slot 1 has no value-kind filter.
		/// </summary>
		public static string[] GetPairText(Spreadsheet8.CellValue value, global::Spreadsheet3.Sheet sheet)
		{
			int rowIndex = 0;
			int columnIndex = 0;
			value.GetSize(out rowIndex, out columnIndex);
			Rendering11.TextRenderer renderer = new Rendering11.TextRenderer(sheet.Book());
			int count = value.Ranges().Count;
			if (count == 0)
			{
				return null;
			}
			string[] result = new string[2];
			if (value.DisplayBytes() != null)
			{
				byte[] displayBytes = value.DisplayBytes();
				result[0] = renderer.RenderBytes(0, displayBytes, rowIndex, columnIndex, true);
			}
			if (value.ResultBytes() != null)
			{
				byte[] resultBytes = value.ResultBytes();
				result[1] = renderer.RenderBytes(0, resultBytes, rowIndex, columnIndex, true);
			}
			return result;
		}

		/// <summary>
		/// Renders the raw bytes at row 0, column 0, with -1 for both leading arguments, or returns
		/// null when there are none.
		/// </summary>
		public static string ToFormulaString(App.Records2.PokemonRecord record, Runtime2.Workbook2 workbook)
		{
			Rendering11.TextRenderer renderer = new Rendering11.TextRenderer(workbook);
			if (record.GetRawData() != null)
			{
				return renderer.RenderBytesAt(-1, -1, record.GetRawData(), 0, 0, true);
			}
			return null;
		}

		/// <summary>
		/// Rewrites A1 references as R1C1, relative to the host cell at zero-based row and column;
		/// with -1, that part is written as an absolute number. Example "=B3" at row 0, column 0:
		/// "=" is copied, the reference is found at the digit 3 and widened back to B, and
		/// AppendA1AsR1C1 writes R[2]C[1], giving "=R[2]C[1]".
		/// </summary>
		public static string TranslateFormula(string formula, int row, int column)
		{
			// A formula that starts with this encoded prefix and then matches one of the seven
			// prefixes below, checked in order, is replaced whole by a fixed string. Any other
			// formula falls through to the general conversion.
			if (formula.StartsWith(Config2.FeatureFlags.atbh(266680)))
			{
				if (formula.StartsWith(Config2.FeatureFlags.atbh(266688)))
				{
					return Config2.FeatureFlags.atbh(266706);
				}
				if (formula.StartsWith(Config2.FeatureFlags.atbh(266724)))
				{
					return Config2.FeatureFlags.atbh(266744);
				}
				if (formula.StartsWith(Config2.FeatureFlags.atbh(266764)))
				{
					return Config2.FeatureFlags.atbh(266784);
				}
				if (formula.StartsWith(Config2.FeatureFlags.atbh(266804)))
				{
					return Config2.FeatureFlags.atbh(266820);
				}
				if (formula.StartsWith(Config2.FeatureFlags.atbh(266836)))
				{
					return Config2.FeatureFlags.atbh(266854);
				}
				if (formula.StartsWith(Config2.FeatureFlags.atbh(266872)))
				{
					return Config2.FeatureFlags.atbh(266888);
				}
				if (formula.StartsWith(Config2.FeatureFlags.atbh(266904)))
				{
					return Config2.FeatureFlags.atbh(266918);
				}
			}
			StringBuilder stringBuilder = new StringBuilder();
			int copyStart = 0;
			// lastEnd is the last index already emitted. At the end it decides whether a tail
			// still has to be copied.
			int lastEnd = -1;
			for (int i = 0; i < formula.Length; i++)
			{
				char current = formula[i];
				// Double-quoted text is stepped over without advancing copyStart, so it is copied
				// later with the surrounding text. An unclosed quote skips the rest of the
				// formula.
				if (current == '"')
				{
					i++;
					while (i < formula.Length && formula[i] != '"')
					{
						i++;
					}
					continue;
				}
				// A reference is detected at its first digit; the column letters before it are
				// picked up by the backward walk below.
				if (!char.IsDigit(current))
				{
					continue;
				}
				bool isSheetName = false;
				int referenceStart = i;
				// If the digits run to the end of the formula, referenceEnd keeps this last index.
				int referenceEnd = formula.Length - 1;
				for (int k = i + 1; k < formula.Length; k++)
				{
					char next = formula[k];
					if (!char.IsDigit(next))
					{
						if (next == '!')
						{
							isSheetName = true;
						}
						referenceEnd = k - 1;
						break;
					}
				}
				// Digits directly followed by '!' end a sheet name such as Sheet1!. Everything
				// from copyStart through the '!' is copied unchanged, with no '$' column
				// rewriting, and the scan resumes after the '!'.
				if (isSheetName)
				{
					stringBuilder.Append(formula, copyStart, referenceEnd - copyStart + 2);
					copyStart = referenceEnd + 2;
					i = referenceEnd + 1;
					lastEnd = i;
				}
				else
				{
					// Walks back over letters and '$', so for "$B$3" the reference starts at the
					// first '$'.
					for (int k = i - 1; k >= 0; k--)
					{
						if (!char.IsLetter(formula, k) && formula[k] != '$')
						{
							break;
						}
						referenceStart = k;
					}
					// Text between the previous reference and this one gets the '$'-letter column
					// rewriting.
					if (referenceStart != copyStart)
					{
						AppendWithColumnNumbers(stringBuilder, formula, copyStart, referenceStart - 1);
					}
					// An underscore on either side treats the letters and digits as part of a
					// name, so they are copied unchanged.
					if ((referenceStart > 0 && formula[referenceStart - 1] == '_') || (referenceEnd < formula.Length - 1 && formula[referenceEnd + 1] == '_'))
					{
						stringBuilder.Append(formula, referenceStart, referenceEnd - referenceStart + 1);
					}
					else
					{
						AppendA1AsR1C1(stringBuilder, formula, referenceStart, referenceEnd, row, column);
					}
					i = referenceEnd;
					copyStart = referenceEnd + 1;
					lastEnd = referenceEnd;
				}
			}
			// Copies any tail after the last reference. When no reference was converted, lastEnd
			// is -1 and the whole formula goes through AppendWithColumnNumbers.
			if (lastEnd != formula.Length - 1)
			{
				AppendWithColumnNumbers(stringBuilder, formula, lastEnd + 1, formula.Length - 1);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Copies formula[start..end], but outside double quotes turns each '$' followed by letters into "C" and the
		/// one-based column number, so "$AB" becomes "C28". More than three letters throws from
		/// ColumnLettersToIndex.
		/// </summary>
		private static void AppendWithColumnNumbers(StringBuilder builder, string formula, int start, int end)
		{
			for (int i = start; i <= end; i++)
			{
				if (formula[i] == '"')
				{
					int quoteEnd = formula.IndexOf('"', i + 1);
					if (quoteEnd == -1 || quoteEnd > end)
					{
						quoteEnd = end;
					}
					builder.Append(formula, i, quoteEnd - i + 1);
					i = quoteEnd;
					continue;
				}
				if (formula[i] != '$' || i == end || !char.IsLetter(formula[i + 1]))
				{
					builder.Append(formula[i]);
					continue;
				}
				int lettersEnd = end;
				for (int k = i + 2; k <= end; k++)
				{
					if (!char.IsLetter(formula[k]))
					{
						lettersEnd = k - 1;
						break;
					}
				}
				int columnIndex = ColumnLettersToIndex(formula, i + 1, lettersEnd);
				builder.Append('C');
				builder.Append(columnIndex + 1);
				i = lettersEnd;
			}
		}

		/// <summary>
		/// Writes formula[start..end], made of letters with optional '$' marks followed by digits,
		/// as R1C1. A relative row becomes R[rowNumber - row - 1] and a relative column becomes
		/// C[columnIndex - column]. Parts marked with '$', and parts whose host coordinate is -1,
		/// become absolute one-based numbers. Example "$B$3" gives R3C2, and "B3" at row 0, column
		/// 0 gives R[2]C[1].
		/// </summary>
		private static void AppendA1AsR1C1(StringBuilder builder, string formula, int start, int end, int row, int column)
		{
			bool rowIsAbsolute = false;
			bool columnIsAbsolute;
			if (columnIsAbsolute = (formula[start] == '$'))
			{
				start++;
			}
			// A '$' followed directly by digits is a row only, written as R and those digits with
			// no column part.
			if (columnIsAbsolute && char.IsDigit(formula[start]))
			{
				builder.Append('R');
				builder.Append(formula, start, end - start + 1);
				return;
			}
			if (!char.IsLetter(formula[start]))
			{
				AppendWithColumnNumbers(builder, formula, start, end);
				return;
			}
			int lettersEnd = -1;
			int digitsStart = -1;
			// Starts one past the first letter and stops at the first digit, or at a '$', which
			// makes the row absolute and starts the digits after it.
			int k = start + 1;
			while (k <= end)
			{
				char current = formula[k];
				if (!char.IsDigit(current))
				{
					if (current == '$')
					{
						lettersEnd = k - 1;
						rowIsAbsolute = true;
						digitsStart = k + 1;
						break;
					}
				}
				else
				{
					lettersEnd = k - 1;
					digitsStart = k;
					break;
				}
				k++;
			}
			// Falls back to the '$'-letter rewriting in three cases: no digit or '$' was found, a
			// '$' ends the range, or the column has more than three letters. This keeps longer
			// runs away from ColumnLettersToIndex.
			if (lettersEnd == -1 || digitsStart == -1 || digitsStart > end || lettersEnd - start > 2)
			{
				AppendWithColumnNumbers(builder, formula, start, end);
				return;
			}
			builder.Append('R');
			int rowNumber = int.Parse(formula.Substring(digitsStart, end - digitsStart + 1));
			if (!rowIsAbsolute)
			{
				if (row != -1)
				{
					builder.Append('[');
					// Row is zero-based and rowNumber one-based, hence the extra -1: A1 row 3 seen
					// from row 0 is R[2].
					builder.Append(rowNumber - row - 1);
					builder.Append(']');
				}
				else
				{
					builder.Append(rowNumber);
				}
			}
			else
			{
				builder.Append(rowNumber);
			}
			builder.Append('C');
			int columnIndex = ColumnLettersToIndex(formula, start, lettersEnd);
			if (!columnIsAbsolute)
			{
				if (column != -1)
				{
					builder.Append('[');
					// columnIndex is zero-based like column, so the offset needs no adjustment;
					// the absolute forms add 1 instead.
					builder.Append(columnIndex - column);
					builder.Append(']');
				}
				else
				{
					builder.Append(columnIndex + 1);
				}
			}
			else
			{
				builder.Append(columnIndex + 1);
			}
		}

		/// <summary>
		/// Reads one to three ASCII letters, in either case, as a base-26 number where A is 1, then
		/// subtracts 1 to get a zero-based index. "A" gives 0, "Z" gives 25, and "AB" gives
		/// 1*26+2-1 = 27. A null text, an empty or longer range, or any other character throws
		/// ApplicationException with the text appended to an encoded message.
		/// </summary>
		private static int ColumnLettersToIndex(string text, int start, int end)
		{
			if (text == null || start > end || end - start > 2)
			{
				throw new ApplicationException(Config2.FeatureFlags.atbh(266990) + text);
			}
			int index = 0;
			for (int i = start; i <= end; i++)
			{
				char current = text[i];
				if (current >= 'A' && current <= 'Z')
				{
					index = index * 26 + (current - 'A') + 1;
				}
				else if (current >= 'a' && current <= 'z')
				{
					index = index * 26 + (current - 'a') + 1;
				}
				else
				{
					throw new ApplicationException(Config2.FeatureFlags.atbh(266932) + text);
				}
			}
			if (index > 0)
			{
				index--;
			}
			return index;
		}

		/// <summary>
		/// Rewrites R1C1 references as A1 for a host cell at zero-based row and column, with -1
		/// meaning unknown. Single- and double-quoted text is skipped, and a doubled quote counts
		/// as part of the text. Example "=R[2]C[1]" at row 0, column 0: the row is 0 + 2 + 1 = 3
		/// and the column index is 0 + 1, giving "=B3".
		/// </summary>
		public static string ConvertR1C1ToA1(string formula, int row, int column)
		{
			StringBuilder stringBuilder = new StringBuilder();
			int copyStart = 0;
			int lastEnd = -1;
			for (int i = 0; i < formula.Length; i++)
			{
				char current = formula[i];
				switch (current)
				{
				case '\'':
					i++;
					while (i < formula.Length)
					{
						if (formula[i] == '\'')
						{
							if (i + 1 >= formula.Length || formula[i + 1] != '\'')
							{
								break;
							}
							i++;
						}
						i++;
					}
					break;
				case '"':
					i++;
					while (i < formula.Length)
					{
						if (formula[i] == '"')
						{
							if (i + 1 >= formula.Length || formula[i + 1] != '"')
							{
								break;
							}
							i++;
						}
						i++;
					}
					break;
				case 'C':
				case 'c':
					// A C preceded by a letter belongs to a word, not a reference.
					if (i > 0 && char.IsLetter(formula[i - 1]))
					{
						break;
					}
					// Only a C followed by a digit, '[' or ":C" is treated as a column reference.
					// When AppendColumnReference returns false, nothing is emitted and the text
					// stays pending for a later copy.
					if (i + 1 < formula.Length && (char.IsDigit(formula[i + 1]) || formula[i + 1] == '['))
					{
						if (AppendColumnReference(stringBuilder, formula, copyStart, ref i, row, column))
						{
							copyStart = i + 1;
							lastEnd = i;
						}
					}
					else if (i + 2 < formula.Length && formula[i + 1] == ':' && formula[i + 2] == 'C' && AppendColumnReference(stringBuilder, formula, copyStart, ref i, row, column))
					{
						copyStart = i + 1;
						lastEnd = i;
					}
					break;
				case 'R':
				case 'r':
					// An R is skipped after a letter or '_', and before any letter except C, so a
					// word such as ROUND passes through intact.
					if (i > 0)
					{
						if (char.IsLetter(formula[i - 1]))
						{
							break;
						}
						if (formula[i - 1] == '_')
						{
							break;
						}
					}
					if (i + 1 < formula.Length && char.IsLetter(formula[i + 1]) && formula[i + 1] != 'C' && formula[i + 1] != 'c')
					{
						break;
					}
					if (i != copyStart)
					{
						stringBuilder.Append(formula, copyStart, i - copyStart);
					}
					// The reference runs over letters, digits and bracketed text up to the first
					// other character outside brackets; an unclosed '[' throws.
					int referenceEnd = formula.Length - 1;
					bool inBracket = false;
					int k = i + 1;
					while (k < formula.Length)
					{
						char next = formula[k];
						if (next == '[')
						{
							inBracket = true;
						}
						else if (next == ']')
						{
							inBracket = false;
						}
						else if (!inBracket && !char.IsLetterOrDigit(next) && next != '[' && next != ']')
						{
							break;
						}
						k++;
					}
					referenceEnd = k - 1;
					if (inBracket)
					{
						ThrowInvalidReference(formula, row, column);
					}
					// end is passed by ref because a row range such as R2:R4 moves it past the
					// ':'.
					AppendRowColumnReference(stringBuilder, formula, i, ref referenceEnd, row, column);
					i = referenceEnd;
					copyStart = referenceEnd + 1;
					lastEnd = referenceEnd;
					break;
				}
			}
			if (lastEnd != formula.Length - 1)
			{
				stringBuilder.Append(formula, lastEnd + 1, formula.Length - lastEnd - 1);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Handles a column-only reference starting at position: C2, C[1], a bare C, or a range
		/// such as C2:C5. A single column is written as both sides of a range, so "C2" becomes
		/// "$B:$B", and a bracketed offset is added to column and written without '$'. Returns
		/// false and emits nothing when an unbracketed single number is followed by '.'. Otherwise
		/// it copies the pending text, leaves position on the last character consumed and returns
		/// true.
		/// </summary>
		private static bool AppendColumnReference(StringBuilder builder, string formula, int copyStart, ref int position, int row, int column)
		{
			bool inBracket = false;
			bool isRange = false;
			int firstEnd = formula.Length - 1;
			int secondEnd = formula.Length - 1;
			bool hasBracket = false;
			// firstEnd ends the first column and secondEnd the whole reference. Both start at the
			// last index, so a reference that reaches the end of the formula is taken whole.
			for (int k = position + 1; k < formula.Length; k++)
			{
				char current = formula[k];
				if (current == '[')
				{
					inBracket = true;
					hasBracket = true;
				}
				else if (current == ']')
				{
					inBracket = false;
				}
				else if (!inBracket)
				{
					if (current == ':' && k + 1 < formula.Length && (formula[k + 1] == 'C' || formula[k + 1] == 'c'))
					{
						firstEnd = k - 1;
						k++;
						isRange = true;
					}
					else if (!char.IsDigit(current) && current != '[' && current != ']')
					{
						secondEnd = k - 1;
						if (!isRange)
						{
							firstEnd = k - 1;
						}
						break;
					}
				}
			}
			if (!hasBracket && !isRange && firstEnd + 1 < formula.Length && formula[firstEnd + 1] == '.')
			{
				return false;
			}
			if (copyStart != position)
			{
				builder.Append(formula, copyStart, position - copyStart);
			}
			int columnIndex = 0;
			for (int part = 0; part < 2; part++)
			{
				bool isAbsolute = true;
				if (part == 1)
				{
					builder.Append(':');
					if (!isRange)
					{
						// For a single column the second side reuses columnIndex. It gets '$'
						// unless the first side was a bracketed offset with a known host column.
						if (position != firstEnd && (formula[position + 1] != '[' || column == -1))
						{
							builder.Append('$');
						}
						AppendColumnLetters(builder, columnIndex);
						break;
					}
					position = firstEnd + 2;
					firstEnd = secondEnd;
				}
				int start = position;
				if (start != firstEnd && formula[start + 1] == '[')
				{
					isAbsolute = false;
				}
				// Any parse or range failure in either side, including a FormulaException thrown
				// inside, ends as a FormulaException for the whole formula.
				try
				{
					if (!isAbsolute && column != -1)
					{
						// Example C[-1] at column 3: the text between the brackets is "-1", so the
						// index is 3 + -1 = 2. The result must stay within 0 to 16383.
						columnIndex = column + int.Parse(formula.Substring(start + 2, firstEnd - start - 2));
						if (columnIndex > 16383 || columnIndex < 0)
						{
							ThrowInvalidReference(formula, row, column);
						}
						AppendColumnLetters(builder, columnIndex);
					}
					else if (start == firstEnd)
					{
						if (column == -1)
						{
							builder.Append('A');
						}
						else
						{
							AppendColumnLetters(builder, column);
						}
					}
					else
					{
						builder.Append('$');
						if (isAbsolute)
						{
							columnIndex = int.Parse(formula.Substring(start + 1, firstEnd - start)) - 1;
						}
						else
						{
							columnIndex = int.Parse(formula.Substring(start + 2, firstEnd - start - 2)) - 1;
						}
						if (columnIndex > 16383 || columnIndex < 0)
						{
							ThrowInvalidReference(formula, row, column);
						}
						AppendColumnLetters(builder, columnIndex);
					}
				}
				catch (Exception)
				{
					ThrowInvalidReference(formula, row, column);
				}
			}
			position = secondEnd;
			return true;
		}

		/// <summary>
		/// Converts formula[start..end], which begins with R, to A1. With a C inside it writes a
		/// cell: RnCm becomes '$' plus the letters for m, then '$' plus n. R[a]C[b] uses the host
		/// column plus b and the one-based host row plus a. Without a C it writes a whole-row
		/// range: R2 gives $2:$2, and R2:R4 gives $2:$4 with end moved past the second part.
		/// </summary>
		private static void AppendRowColumnReference(StringBuilder builder, string formula, int start, ref int end, int row, int column)
		{
			bool rowIsAbsolute = true;
			bool columnIsAbsolute = true;
			int columnPosition = -1;
			for (int k = start; k <= end; k++)
			{
				if (formula[k] == 'C' || formula[k] == 'c')
				{
					columnPosition = k;
					break;
				}
			}
			int rowPosition = start;
			if (columnPosition == -1)
			{
				// An R followed by ':' starts a row range. The second part is taken to begin right
				// after the ':', and its end is found by scanning digits and bracketed text.
				if (end + 1 != formula.Length && formula[end + 1] == ':')
				{
					for (int part = 0; part < 2; part++)
					{
						if (part == 1)
						{
							builder.Append(':');
							rowPosition = end + 2;
							bool inBracket = false;
							for (int k = rowPosition + 1; k < formula.Length; k++)
							{
								char current = formula[k];
								if (current == '[')
								{
									inBracket = true;
								}
								else if (current == ']')
								{
									inBracket = false;
								}
								else if (!inBracket && !char.IsDigit(current) && current != '[' && current != ']')
								{
									end = k - 1;
									break;
								}
							}
							// If the scan reaches the end of the formula without breaking, end
							// still holds the first part's end, so it is moved to the last index.
							if (rowPosition > end)
							{
								end = formula.Length - 1;
							}
						}
						rowIsAbsolute = true;
						// A '[' or a bare R before ':' makes the row relative, and relative rows
						// are written without '$'.
						if (formula[rowPosition + 1] == '[' || formula[rowPosition + 1] == ':')
						{
							rowIsAbsolute = false;
						}
						if (!rowIsAbsolute && row != -1)
						{
							// Example R[1] at row 0: 0 + 1 + 1 = 2; a bare R gives the host row,
							// row + 1. Rows outside 1 to 1048575 throw.
							int relativeRow = row + 1;
							if (end > rowPosition + 2)
							{
								relativeRow += int.Parse(formula.Substring(rowPosition + 2, end - rowPosition - 2));
							}
							if (relativeRow > 1048575 || relativeRow < 1)
							{
								ThrowInvalidReference(formula, row, column);
							}
							builder.Append(relativeRow);
							continue;
						}
						builder.Append('$');
						int absoluteRow = 0;
						if (end > rowPosition)
						{
							absoluteRow = int.Parse(formula.Substring(rowPosition + 1, end - rowPosition));
						}
						if (absoluteRow > 1048575 || absoluteRow < 1)
						{
							ThrowInvalidReference(formula, row, column);
						}
						builder.Append(absoluteRow);
					}
					return;
				}
				// A single row is written on both sides of ':'. The second side gets '$' when the
				// row is absolute or the host row is unknown.
				if (formula[rowPosition + 1] == '[' || rowPosition == end)
				{
					rowIsAbsolute = false;
				}
				int rowNumber = 0;
				if (!rowIsAbsolute && row != -1)
				{
					rowNumber = row + 1;
					if (end > rowPosition + 2)
					{
						rowNumber += int.Parse(formula.Substring(rowPosition + 2, end - rowPosition - 2));
					}
					if (rowNumber > 1048575 || rowNumber < 1)
					{
						ThrowInvalidReference(formula, row, column);
					}
					builder.Append(rowNumber);
				}
				else
				{
					builder.Append('$');
					if (end > rowPosition)
					{
						rowNumber = int.Parse(formula.Substring(rowPosition + 1, end - rowPosition));
					}
					if (rowNumber > 1048575 || rowNumber < 1)
					{
						ThrowInvalidReference(formula, row, column);
					}
					builder.Append(rowNumber);
				}
				builder.Append(':');
				if (rowIsAbsolute || row == -1)
				{
					builder.Append('$');
				}
				builder.Append(rowNumber);
				return;
			}
			if (formula[rowPosition + 1] == '[')
			{
				rowIsAbsolute = false;
			}
			// A C at the very end has no number and stands for the host column, or A when the
			// column is unknown.
			if (columnPosition != end && formula[columnPosition + 1] == '[')
			{
				columnIsAbsolute = false;
			}
			try
			{
				if (columnIsAbsolute)
				{
					if (columnPosition != end)
					{
						builder.Append('$');
						int absoluteColumn = int.Parse(formula.Substring(columnPosition + 1, end - columnPosition)) - 1;
						if (absoluteColumn > 16383 || absoluteColumn < 0)
						{
							ThrowInvalidReference(formula, row, column);
						}
						AppendColumnLetters(builder, absoluteColumn);
					}
					else if (column == -1)
					{
						builder.Append('A');
					}
					else
					{
						AppendColumnLetters(builder, column);
					}
				}
				else
				{
					int relativeColumn = column + int.Parse(formula.Substring(columnPosition + 2, end - columnPosition - 2));
					if (relativeColumn > 16383 || relativeColumn < 0)
					{
						ThrowInvalidReference(formula, row, column);
					}
					AppendColumnLetters(builder, relativeColumn);
				}
				if (rowIsAbsolute)
				{
					// An R directly followed by C stands for the host row, row + 1, or 1 when the
					// row is unknown.
					if (rowPosition + 1 != columnPosition)
					{
						builder.Append('$');
						int absoluteRow = int.Parse(formula.Substring(rowPosition + 1, columnPosition - rowPosition - 1));
						if (absoluteRow > 1048575 || absoluteRow < 1)
						{
							ThrowInvalidReference(formula, row, column);
						}
						builder.Append(absoluteRow);
					}
					else if (row == -1)
					{
						builder.Append('1');
					}
					else
					{
						builder.Append(row + 1);
					}
				}
				else
				{
					// Parses the text between R[ and ]C. For example, R[-1]C at row 5 gives 5 - 1
					// + 1 = 5.
					int relativeRow = row + int.Parse(formula.Substring(rowPosition + 2, columnPosition - rowPosition - 3)) + 1;
					if (relativeRow > 1048575 || relativeRow < 1)
					{
						ThrowInvalidReference(formula, row, column);
					}
					builder.Append(relativeRow);
				}
			}
			catch (Exception)
			{
				ThrowInvalidReference(formula, row, column);
			}
		}

		private static void AppendColumnLetters(StringBuilder builder, int columnIndex)
		{
			builder.Append(App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(columnIndex));
		}

		private static void ThrowInvalidReference(string formula, int row, int column)
		{
			// The message joins two encoded fragments, the host cell address from
			// FormatCellAddress and the formula, under ErrorCode.InvalidFormula.
			throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidFormula, Config2.FeatureFlags.atbh(267048) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(row, column) + Config2.FeatureFlags.atbh(267100) + formula);
		}

		/// <summary>
		/// Same result as string.IsNullOrEmpty: true for null or for length zero.
		/// </summary>
		public static bool IsNullOrEmpty(string text)
		{
			if (text != null)
			{
				return text.Length == 0;
			}
			return true;
		}
	}
}
