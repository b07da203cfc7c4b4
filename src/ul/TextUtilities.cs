/*
 * Checks spreadsheet cell-reference text and encodes it into byte tokens. TryParseColumn turns
 * letters into a zero-based column. TryParseCellReference scans one reference into a row, a column
 * and absolute flags, and IsSingleCellAddress and IsCellReference test text with the same scan.
 * EncodeReferenceToken splits an optional sheet prefix and a range separator off the text, then
 * builds a cell, area or name token, resolving sheets and names through the workbook.
 * EncodeUnionTokens runs that encoder over each comma-separated part and joins the results under a
 * header that carries their byte length.
 */
using System;
using System.Text.RegularExpressions;

namespace ul
{
	/// <summary>
	/// Holds only static helpers and keeps no state between calls.
	/// </summary>
	class TextUtilities
	{
		/// <summary>
		/// Tests whether the bytes from offset to the end of data form exactly one string token: a
		/// 0x17 marker, a length byte, a flag byte, then the characters.
		/// </summary>
		internal static bool IsStringToken (byte[] data, int offset)
		{
			// An offset of -1 stands for the default position 2.
			if (offset == -1)
				offset = 2;
			if (data[offset] != 0x17)
				return false;
			int length = data[offset + 1];
			// When the flag byte is zero, each character takes one byte, otherwise two. For
			// example, length 4 with flag 0 needs exactly 7 bytes from offset, and with any other
			// flag it needs 11.
			if (data[offset + 2] == 0x00)
				return length + 3 == data.Length - offset;
			return length * 2 + 3 == data.Length - offset;
		}

		/// <summary>
		/// Reads up to three letters as a base-26 column number where A is 1, then shifts it to
		/// zero-based. For example, "AB" gives 1*26+2 = 28, so column 27. Callers pass text that is
		/// already uppercased.
		/// </summary>
		static bool TryParseColumn (string letters, out int column)
		{
			int index;
			column = 0;
			if (letters == null || letters.Length > 3) {
				return false;
			}
			for (index = 0; index < letters.Length; index++) {
				if (char.IsLetter (letters [index])) {
					column = column * 26 + letters [index] - 'A' + 1;
				} else
					return false;
			}
			// An empty letter string leaves column at 0, which still passes the range check below.
			if (column > 0)
				column = column - 1;
			// Accepts zero-based columns 0 to 0x3FFF only, so four-letter text has already been
			// turned away by the length check.
			if (column <= 0x3FFF && column >= 0)
				return true;
			return false;
		}

		/// <summary>
		/// True for the address of one cell, such as "B7" or "$B$7": a column and a row.
		/// </summary>
		internal static bool IsSingleCellAddress (string text)
		{
			int row;
			int column;
			bool rowAbsolute = false;
			bool columnAbsolute = false;
			bool noColumn = false;
			bool noRow = false;
			// An empty string parses successfully but sets both flags, so it yields false here.
			return TryParseCellReference (text, out row, out column, ref rowAbsolute, ref columnAbsolute, ref noColumn, ref noRow) && !noColumn && !noRow;
		}

		/// <summary>
		/// Scans text as one letter block followed by one digit block, each optionally preceded by
		/// '$'. For example, "$B$7" gives column 1 and row 6, both absolute. "B" sets noRow, "7"
		/// sets noColumn, and "7B" fails. On a false return, noColumn and noRow keep whatever
		/// values the caller passed in.
		/// </summary>
		internal static bool TryParseCellReference (string text, out int row, out int column, ref bool rowAbsolute, ref bool columnAbsolute, ref bool noColumn, ref bool noRow)
		{
			row = -1;
			column = -1;
			rowAbsolute = false;
			columnAbsolute = false;
			if (text == null)
				return false;
			text = text.ToUpper ();
			char[] chars = text.ToCharArray ();
			int position = 0;
			int start = 0;
			for (position = 0; position < chars.Length; position++) {
				if (char.IsLetter (chars [position])) {
					if (column == -1) {
						start = position;
						if (position != 0 && chars[position - 1] == '$')
							columnAbsolute = true;
						// The inner loop leaves position on the first non-letter. The step back
						// below lets the for loop's increment land on that same character.
						while (position < chars.Length) {
							if (!char.IsLetter (chars [position]))
								break;
							else
								position++;
						}
						if (TryParseColumn (text.Substring (start, position - start), out column)) {
							if (position == chars.Length)
								break;
							position--;
						} else {
							return false;
						}
					} else {
						return false;
					}
				} else if (char.IsDigit (chars [position])) {
					if (row == -1) {
						start = position;
						if (position != 0 && chars[position - 1] == '$')
							rowAbsolute = true;
						while (position < chars.Length) {
							if (!char.IsDigit (chars [position]))
								break;
							else
								position++;
						}
						// Rows are stored zero-based. Digits must run to the end of the text, so
						// nothing may follow the row.
						row = int.Parse (text.Substring (start, position - start)) - 1;
						if (row > 0xFFFFF) {
							return false;
						}
						if (position == chars.Length) {
							break;
						} else {
							return false;
						}
					} else {
						return false;
					}
				} else if (chars [position] == '$') {
					// A trailing '$' and a doubled "$$" are both rejected.
					if (position == chars.Length - 1)
						return false;
					if (position != 0 && chars[position - 1] == '$')
						return false;
				} else {
					return false;
				}
			}
			if (row == -1)
				noRow = true;
			else
				noRow = false;
			if (column == -1)
				noColumn = true;
			else
				noColumn = false;
			return true;
		}

		/// <summary>
		/// Uses the same scan as TryParseCellReference but rejects text that ends in letters. A
		/// bare row such as "7" passes, while a bare column such as "B" does not.
		/// </summary>
		public static bool IsCellReference (string text)
		{
			if (text == null || text == "")
				return false;
			text = text.ToUpper ();
			char[] chars = text.ToCharArray ();
			int start = 0;
			int position;
			int column;
			int row;
			for (column = -1, row = -1, position = 0; position < chars.Length; position++) {
				if (char.IsLetter (chars [position])) {
					if (column == -1) {
						start = position;
						while (position < chars.Length) {
							if (!char.IsLetter (chars [position]))
								break;
							else
								position++;
						}
						if (TryParseColumn (text.Substring (start, position - start), out column)) {
							if (position == chars.Length)
								return false;
							position--;
						} else {
							return false;
						}
					} else {
						return false;
					}
				} else if (char.IsDigit (chars [position])) {
					if (row == -1) {
						start = position;
						while (position < chars.Length) {
							if (!char.IsDigit (chars [position]))
								break;
							else
								position++;
						}
						row = int.Parse (text.Substring (start, position - start)) - 1;
						if (row > 0xFFFFF) {
							return false;
						}
						if (position == chars.Length) {
							break;
						} else {
							return false;
						}
					} else {
						return false;
					}
				} else if (chars [position] == '$') {
					if (position == chars.Length - 1)
						return false;
					if (position != 0 && chars[position - 1] == '$')
						return false;
				} else {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns null with success false as soon as any part fails to encode as a reference or
		/// name.
		/// </summary>
		internal static byte[] EncodeUnionTokens (Runtime2.Workbook2 workbook, int sheetIndex, string text, bool addParentheses, bool allowNames, out bool success)
		{
			success = true;
			string source = text;
			string [] parts = source.Split (new char[] { ',' });
			int index;
			for (index = 0; index < parts.Length; index++) {
				parts [index] = parts [index].Trim ();
			}
			// Only the first part can carry the leading '='.
			if (parts.Length > 0 && parts [0] [0] == '=')
				parts [0] = parts [0].Substring (1);
			// Bytes 1 and 2 are left free for the length, and tokens start at offset 3. Twelve
			// bytes per part covers an 11-byte area token plus its one-byte joiner.
			byte[] buffer = new byte[12 * parts.Length + 3], token;
			buffer [0] = 0x29;
			int offset = 3;
			int part;
			for (part = 0; part < parts.Length; part++) {
				string reference = parts [part];
				token = EncodeReferenceToken (workbook, sheetIndex, reference, true, allowNames, true, out success);
				if (! success) {
					return null;
				}
				Array.Copy (token, 0, buffer, offset, token.Length);
				offset += token.Length;
				// The 0x10 byte is written after every operand except the first. For example,
				// A1,B2,C3 becomes A1 B2 0x10 C3 0x10.
				if (part > 0) {
					buffer[offset] = 0x10;
					offset++;
				}
			}
			if (addParentheses) {
				buffer [offset] = 0x15;
				offset++;
			}
			// The length excludes the 3-byte header and any closing byte. For example, two 7-byte
			// tokens with parentheses give offset 3+7+7+1+1 = 19 and a stored length of 15.
			Array.Copy (BitConverter.GetBytes ((short)(offset - (addParentheses ? 4 : 3))), 0, buffer, 1, 2);
			token = new byte[offset];
			Array.Copy (buffer, 0, token, 0, offset);
			return token;
		}

		/// <summary>
		/// Text that cannot be parsed gives success false for unknown or disallowed names, but an
		/// exception for a bad sheet prefix or a bad range end.
		/// </summary>
		internal static byte[] EncodeReferenceToken (Runtime2.Workbook2 workbook, int sheetIndex, string text, bool use3D, bool allowNames, bool useRawName, out bool success)
		{
			int externSheet = -1, bookIndex = -1, resolvedSheet = -1;
			success = true;
			Match rangeMatch = null;
			if (text [0] == '=')
				text = text.Substring (1);
			Regex sheetPattern = new Regex (Config2.FeatureFlags.atbh (0x7D122));
			Match sheetMatch = sheetPattern.Match (text);
			bool hasSheet = false;
			int row, column;
			bool rowAbsolute = false, columnAbsolute = false, noColumn = false, noRow = false;
			byte[] result;
			if (sheetMatch.Success) {
				hasSheet = true;
				string sheetName = text.Substring (0, sheetMatch.Index).Trim ();
				// Surrounding single quotes are removed from the sheet name, and a name that is
				// empty once unquoted is rejected.
				if (sheetName [0] == '\'' && sheetName [sheetName.Length - 1] == '\'') {
					sheetName = sheetName.Substring (1, sheetName.Length - 2);
					if (sheetName == null || sheetName == "")
						throw new Errors2.FormulaException (Codes3.ErrorCode.InvalidSheetName, Config2.FeatureFlags.atbh (0x7D128));
				}
				// ResolveReference returns the extern-sheet index, book index and sheet index, in
				// that order.
				int[] location = App.Formulas3.FormulaHelpers.ResolveReference (workbook, sheetName);
				externSheet = location [0];
				bookIndex = location [1];
				resolvedSheet = location [2];
				if (externSheet == -1)
					throw new Errors2.FormulaException (Codes3.ErrorCode.InvalidSheetName, Config2.FeatureFlags.atbh (0x7D15A));
				sheetIndex = resolvedSheet;
				// Skips one character past the match start, which is where the reference text
				// begins.
				text = text.Substring (sheetMatch.Index + 1).Trim ();
			} else {
				// Without a sheet prefix, the current book and the given sheetIndex supply the
				// extern-sheet index.
				bookIndex = workbook.GetBookIndex ();
				externSheet = workbook.ExternalSheets ().FindOrAddSingle (workbook.GetBookIndex (), sheetIndex);
			}
			Regex rangePattern = new Regex (Config2.FeatureFlags.atbh (0x7D18C));
			rangeMatch = rangePattern.Match (text);
			if (rangeMatch.Success) {
				if (! hasSheet && ! use3D) {
					// Builds a 9-byte area token: first and last rows at bytes 1-2 and 3-4, first
					// and last columns at bytes 5 and 7.
					result = new byte[9];
					result [0] = 0x25;
					string first = text.Substring (0, rangeMatch.Index).Trim ();
					if (TryParseCellReference (first, out row, out column, ref rowAbsolute, ref columnAbsolute, ref noColumn, ref noRow)) {
						// A missing row or column in the first corner leaves those bytes zero.
						if (! noRow)
							Array.Copy (BitConverter.GetBytes ((short)row), 0, result, 1, 2);
						if (! noColumn)
							result [5] = (byte)column;
						string last = text.Substring (rangeMatch.Index + 1).Trim ();
						if (TryParseCellReference (last, out row, out column, ref rowAbsolute, ref columnAbsolute, ref noColumn, ref noRow)) {
							if (! noRow)
								Array.Copy (BitConverter.GetBytes ((short)row), 0, result, 3, 2);
							else
								Array.Copy (BitConverter.GetBytes ((ushort)0xFFFF), 0, result, 3, 2);
							if (! noColumn)
								result [7] = (byte)column;
							else
								result [7] = 0xFF;
							return result;
						} else {
							throw new Errors2.FormulaException (Codes3.ErrorCode.InvalidReference, Config2.FeatureFlags.atbh (0x7D192));
						}
					} else {
						throw new Errors2.FormulaException (Codes3.ErrorCode.InvalidReference, Config2.FeatureFlags.atbh (0x7D1BC));
					}
				}
				// Builds an 11-byte token with the same fields shifted right by two, after the
				// extern-sheet index at bytes 1-2.
				result = new byte[11];
				result [0] = 0x3B;
				Array.Copy (BitConverter.GetBytes ((short)externSheet), 0, result, 1, 2);
				string start = text.Substring (0, rangeMatch.Index).Trim ();
				if (TryParseCellReference (start, out row, out column, ref rowAbsolute, ref columnAbsolute, ref noColumn, ref noRow)) {
					if (! noRow)
						Array.Copy (BitConverter.GetBytes ((short)row), 0, result, 3, 2);
					if (! noColumn)
						result [7] = (byte)column;
					string end = text.Substring (rangeMatch.Index + 1).Trim ();
					if (TryParseCellReference (end, out row, out column, ref rowAbsolute, ref columnAbsolute, ref noColumn, ref noRow)) {
						if (! noRow)
							Array.Copy (BitConverter.GetBytes ((short)row), 0, result, 5, 2);
						else
							Array.Copy (BitConverter.GetBytes ((ushort)0xFFFF), 0, result, 5, 2);
						if (! noColumn)
							result [9] = (byte)column;
						else
							result [9] = 0xFF;
						return result;
					} else {
						throw new Errors2.FormulaException (Codes3.ErrorCode.InvalidReference, Config2.FeatureFlags.atbh (0x7D1E6));
					}
				} else {
					throw new Errors2.FormulaException (Codes3.ErrorCode.InvalidReference, Config2.FeatureFlags.atbh (0x7D210));
				}
			}
			// A single cell needs both a column and a row. It becomes a 5-byte token, or a 7-byte
			// token with the extern-sheet index when a sheet or 3D form is requested.
			if (TryParseCellReference (text, out row, out column, ref rowAbsolute, ref columnAbsolute, ref noColumn, ref noRow) && ! noColumn && ! noRow) {
				if (! hasSheet && ! use3D) {
					result = new byte[5];
					result [0] = 0x24;
					Array.Copy (BitConverter.GetBytes ((short)row), 0, result, 1, 2);
					result [3] = (byte)column;
				} else {
					result = new byte[7];
					result [0] = 0x3A;
					Array.Copy (BitConverter.GetBytes ((short)externSheet), 0, result, 1, 2);
					Array.Copy (BitConverter.GetBytes ((short)row), 0, result, 3, 2);
					result [5] = (byte)column;
				}
				return result;
			}
			if (! allowNames) {
				success = false;
				return null;
			}
			// Quoted names lose their first and last characters.
			if (text.Length > 0 && text [0] == '\'')
				text = text.Substring (1, text.Length - 2);
			if (bookIndex == workbook.GetBookIndex ()) {
				// With no sheet prefix, the lookup uses -1 instead of the given sheet.
				sheetIndex = hasSheet ? sheetIndex : -1;
				int nameIndex = workbook.GetNamedItems ().FindIndexByName (text, sheetIndex);
				if (nameIndex == -1) {
					success = false;
					return null;
				}
				App.Records2.PokemonRecord nameRecord = workbook.GetNamedItems ().GetAt (nameIndex);
				Ranges2.Range2 nameRange = nameRecord.GetLocationRecord ();
				// A name with no location record counts as not found.
				if (nameRange == null) {
					success = false;
					return null;
				}
				if (hasSheet) {
					result = new byte[7];
					result [0] = 0x39;
					Array.Copy (BitConverter.GetBytes ((short)externSheet), 0, result, 1, 2);
					// Name indexes are written one-based.
					Array.Copy (BitConverter.GetBytes ((short)(nameIndex + 1)), 0, result, 3, 2);
				} else if (useRawName)
					result = nameRecord.ExtractRawBytes ();
				else {
					result = new byte[5];
					result [0] = 0x23;
					Array.Copy (BitConverter.GetBytes ((short)(nameIndex + 1)), 0, result, 1, 2);
				}
			} else {
				// Names in another book are encoded by the formula compiler.
				result = Formulas.FormulaCompiler.EncodeLocalNameRef (workbook, bookIndex, externSheet, sheetIndex, text, vk.NodeKind.Reference, cet.BorderStyle2.None);
			}
			return result;
		}
	}
}
