/*
 * Reads, rewrites and queries byte-coded formula token streams, and encodes or decodes single
 * constant values in the same layout. Each scanning method walks the stream one token at a time
 * and switches on the code byte to learn that token's size and field offsets, stopping at the
 * first code it does not list. Passing start == -1 means the buffer starts with a two-byte length
 * prefix, so tokens begin at offset 2 and end at 2 plus that length. The rewriting methods change
 * the caller's array in place: they shift, clamp or remap fields, or move a token to a same-size
 * counterpart code that later scans only skip (36→42, 37→43, 44→42, 45→43, 58→60, 59→61).
 * Coordinate rules are shared through IsRowRelative, IsColumnRelative, the ShiftCoordinate helpers
 * and SubtractRangeLeft/SubtractRangeRight, and most entry points first consult FeatureFlags.atbg
 * with their own number.
 */
using System;
using System.Collections;
using System.Text;
using App.Collections;
using App.Records2;
using App.Sequencing;
using App.Spreadsheet3;
using Config2;
using Conversion;
using Drawing2;
using Evaluation2;
using Geometry3;
using id;
using Links2;
using Owners;
using Ranges2;
using Spreadsheet.Formulas;
using Spreadsheet3;
using Spreadsheet5;
using Timelines;
using Workbook.Formulas;

namespace FormulaTokens
{
	/// <summary>
	/// Holds no fields. Every member is static and works only on the arrays, maps and workbook
	/// objects passed in, so concurrent calls conflict only when they share those arguments.
	/// </summary>
	internal class FormulaTokenUtils
	{
		/// <summary>
		/// Builds a length-prefixed one-token stream. Int16, Int32, Double and DateTime give 11
		/// bytes: a prefix of 9, code 31 and the value as an eight-byte double. A string gives code
		/// 23, a one-byte character count, flag 1 and UTF-16 text. Any other type code, such as
		/// Boolean or Int64, matches no case and returns null. A null value throws at GetType. The
		/// output is the layout that DeserializeValue(data, -1) reads back.
		/// </summary>
		internal static byte[] SerializeValue(object value)
		{
			// When this flag check reports true, no bytes are built and the caller gets null, the
			// same result as for an unsupported type.
			if (FeatureFlags.atbg(20180))
			{
				return null;
			}
			byte[] result = null;
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Int16:
					// result[0] = 9 with result[1] left at 0 forms the little-endian prefix 9.
					// That is one code byte plus eight double bytes, which is exactly the length
					// DeserializeValue requires for code 31.
					result = new byte[11];
					result[0] = 9;
					result[2] = 31;
					// The Int16 is widened to a double before encoding. Reading it back always
					// yields a double, so 5 stored from a short returns as 5.0, not as a short or
					// an int.
					Array.Copy(BitConverter.GetBytes((double)(short)value), 0, result, 3, 8);
					break;
				case TypeCode.Int32:
					result = new byte[11];
					result[0] = 9;
					result[2] = 31;
					// An Int32 is encoded as a double in the same way, so a round trip through
					// DeserializeValue changes its type to double. Values of this range are
					// represented exactly.
					Array.Copy(BitConverter.GetBytes((double)(int)value), 0, result, 3, 8);
					break;
				case TypeCode.Double:
					result = new byte[11];
					result[0] = 9;
					result[2] = 31;
					Array.Copy(BitConverter.GetBytes((double)value), 0, result, 3, 8);
					break;
				case TypeCode.DateTime:
					result = new byte[11];
					result[0] = 9;
					result[2] = 31;
					// A DateTime is turned into a number by SpreadsheetUtils.DateToDouble with
					// false and stored like any other double. Reading it back returns that double,
					// not a DateTime.
					Array.Copy(BitConverter.GetBytes(SpreadsheetUtils.DateToDouble((DateTime)value, false)), 0, result, 3, 8);
					break;
				case TypeCode.String:
					{
						string text = (string)value;
						// The size is prefix (2) + code + count + flag + two bytes per character.
						// For "abc" that is 5 + 6 = 11 bytes.
						result = new byte[5 + text.Length * 2];
						// The prefix counts the bytes after itself. For "abc" it is 11 - 2 = 9:
						// three header bytes plus six text bytes, which is the count * 2 + 3 check
						// in DeserializeValue.
						Array.Copy(BitConverter.GetBytes((ushort)(result.Length - 2)), 0, result, 0, 2);
						result[2] = 23;
						// The character count is stored in one byte, so the (byte) cast keeps only
						// the low eight bits of a longer length while the array still holds every
						// character.
						result[3] = (byte)text.Length;
						// Flag 1 tells readers that two bytes per character follow. A flag of 0
						// would mean one byte per character.
						result[4] = 1;
						Array.Copy(Encoding.Unicode.GetBytes(text), 0, result, 5, text.Length * 2);
						break;
					}
			}
			return result;
		}

		/// <summary>
		/// Decodes one constant token at offset and returns a string, error text, int or double. It
		/// returns null when the code is unknown or the size check fails. With offset -1 the prefix
		/// supplies the length and the token starts at byte 2. Otherwise the length is the whole
		/// array length, so the checks pass only when data holds nothing but this token.
		/// </summary>
		internal static object DeserializeValue(byte[] data, int offset)
		{
			if (FeatureFlags.atbg(20184))
			{
				return null;
			}
			int length = data.Length;
			// Offset -1 selects the prefixed form that SerializeValue writes. The prefix replaces
			// data.Length as the expected token size.
			if (offset == -1)
			{
				length = BitConverter.ToUInt16(data, 0);
				offset = 2;
			}
			// A zero prefix means an empty stream. Returning null here also avoids reading a code
			// byte that is not part of the stream.
			if (length == 0)
			{
				return null;
			}
			// Each case compares length against the token's full size, code byte included. Code 31
			// needs 1 + 8 = 9 and code 30 needs 1 + 2 = 3.
			switch (data[offset])
			{
				case 23:
					{
						int count = data[offset + 1];
						// Flag byte 0 means one byte per character, read as ASCII. Any other flag
						// means UTF-16 with two bytes per character, so "abc" needs length 3 * 2 +
						// 3 = 9.
						if (data[offset + 2] == 0)
						{
							if (count + 3 == length)
							{
								return Encoding.ASCII.GetString(data, offset + 3, count);
							}
						}
						else if (count * 2 + 3 == length)
						{
							return Encoding.Unicode.GetString(data, offset + 3, count * 2);
						}
						break;
					}
				case 28:
					if (length == 2)
					{
						// Code 28 carries a one-byte payload that EnumConverter.ByteErrorText
						// turns into the returned text.
						return EnumConverter.ByteErrorText(data[offset + 1]);
					}
					break;
				case 30:
					if (length == 3)
					{
						// Code 30 carries an unsigned 16-bit value that is widened to int, so
						// results range from 0 to 65535.
						return (int)BitConverter.ToUInt16(data, offset + 1);
					}
					break;
				case 31:
					if (length == 9)
					{
						// Code 31 carries an eight-byte double. Every numeric or date value
						// written by SerializeValue comes back through this branch as a double.
						return BitConverter.ToDouble(data, offset + 1);
					}
					break;
			}
			return null;
		}

		/// <summary>
		/// Applies the same code and size rules as DeserializeValue but builds no value. It returns
		/// true only when the token at offset has code 23, 28, 30 or 31 and its size equals length.
		/// When excludeStrings is true, code 23 is rejected before its fields are read.
		/// </summary>
		internal static bool MatchesValueType(byte[] data, int offset, bool excludeStrings)
		{
			if (FeatureFlags.atbg(20188))
			{
				return false;
			}
			int length = data.Length;
			if (offset == -1)
			{
				length = BitConverter.ToUInt16(data, 0);
				offset = 2;
			}
			switch (data[offset])
			{
				case 23:
					{
						if (excludeStrings)
						{
							return false;
						}
						int count = data[offset + 1];
						if (data[offset + 2] == 0)
						{
							return count + 3 == length;
						}
						// The string size rule matches DeserializeValue: count + 3 for one-byte
						// text and count * 2 + 3 for two-byte text.
						return count * 2 + 3 == length;
					}
				case 28:
					return length == 2;
				case 30:
					return length == 3;
				case 31:
					return length == 9;
				default:
					return false;
			}
		}

		/// <summary>
		/// Copies the current values of cells that 58- and 59-family tokens reference from
		/// targetBook into target, through GetOrCreateRow(sheetIndex).SetValueAt. Every other token
		/// is only skipped by size. extendedLayout selects wider tokens (9 and 13 bytes) that store
		/// a sheet index directly. The normal layout (7 and 11 bytes) stores a reference index that
		/// is resolved through sourceBook.ExternalSheets() and kept only when it belongs to
		/// bookIndex and lies within targetBook.
		/// </summary>
		internal static void ApplyTokenStyles(byte[] tokens, int start, int end, Runtime2.Workbook2 sourceBook, Runtime2.Workbook2 targetBook, int bookIndex, LinkTarget target, bool extendedLayout)
		{
			if (FeatureFlags.atbg(20192))
			{
				return;
			}
			// Start -1 reads the two-byte prefix. end becomes 2 + length, so a prefix of 20 scans
			// bytes 2 through 21.
			int pos = start;
			if (pos == -1)
			{
				pos = 2;
				end = 2 + BitConverter.ToUInt16(tokens, 0);
			}
			// These locals persist across loop iterations, but each case that uses them assigns
			// them first, so no value carries over from one token to the next.
			int row = 0;
			int column = 0;
			int lastRow = 0;
			int lastColumn = 0;
			int sheetIndex = 0;
			Worksheet2 worksheet = null;
			Cell cell = null;
			while (pos < end)
			{
				switch (tokens[pos])
				{
					// Codes 1 and 2 are five bytes long and carry nothing this method copies.
					case 1: case 2:
						pos += 5;
						break;
					// Codes 3 to 22 are single bytes with no payload, so they advance the position
					// by one.
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
						// The string size depends on the flag at pos + 2. Flag 0 gives count + 3.
						// Otherwise it is count * 2 + 3, so a three-character two-byte string
						// spans 9 bytes.
						pos += tokens[pos + 2] == 0 ? tokens[pos + 1] + 3 : tokens[pos + 1] * 2 + 3;
						break;
					// The size of code 24 depends on the byte after it: 25 gives a 14-byte token
					// (the kind CountArrayTokens counts), 29 gives 6 bytes, and anything else
					// gives a lone byte.
					case 24:
						if (tokens[pos + 1] == 25)
						{
							pos += 14;
						}
						else if (tokens[pos + 1] == 29)
						{
							pos += 6;
						}
						else
						{
							pos++;
						}
						break;
					case 25:
						// For code 25, when the next byte is 4, a two-byte length at pos + 2 plus
						// five header bytes follow, so a stored 10 gives 15. Otherwise the token
						// is 4 bytes.
						pos += tokens[pos + 1] == 4 ? BitConverter.ToUInt16(tokens, pos + 2) + 5 : 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					// From here the cases follow code families that differ by 32 and 64, such as
					// 32/64/96. The members of a family share size and field offsets in each scan
					// in this class.
					case 32: case 64: case 96:
						pos += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
					case 36: case 68: case 100:
					case 42: case 74: case 106:
					case 44: case 76: case 108:
						pos += 5;
						break;
					case 37: case 69: case 101:
					case 43: case 75: case 107:
					case 45: case 77: case 109:
						pos += 9;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						// Extended layout: the sheet index is read directly at +1, the row at +5
						// and the column at +7. No book or range check is made before GetSheet is
						// called.
						if (extendedLayout)
						{
							sheetIndex = BitConverter.ToUInt16(tokens, pos + 1);
							row = BitConverter.ToUInt16(tokens, pos + 5);
							column = tokens[pos + 7];
						}
						else
						{
							// Normal layout: the two bytes at +1 are a reference index. A
							// reference that GetSheetAt maps to a book other than bookIndex is
							// skipped with the full 7-byte advance, so its cell is not copied.
							int refIndex = BitConverter.ToUInt16(tokens, pos + 1);
							if (sourceBook.ExternalSheets().GetSheetAt(refIndex) != bookIndex)
							{
								pos += 7;
								break;
							}
							// GetFirstAt turns the reference index into a sheet index. Negative
							// results and results past targetBook.Count are skipped, so GetSheet
							// is never called with them.
							sheetIndex = sourceBook.ExternalSheets().GetFirstAt(refIndex);
							if (sheetIndex < 0 || sheetIndex >= targetBook.Count)
							{
								pos += 7;
								break;
							}
							row = BitConverter.ToUInt16(tokens, pos + 3);
							column = tokens[pos + 5];
						}
						// Only cells that FindCell returns are copied. An empty cell writes
						// nothing, so target rows hold entries only for populated cells.
						worksheet = targetBook.GetSheet(sheetIndex).SheetData();
						cell = worksheet.FindCell(row, column);
						if (cell != null)
						{
							RowSet rowSet = target.GetOrCreateRow(sheetIndex);
							rowSet.SetValueAt(row, column, cell.GetValueForFormat());
						}
						// The advance must match the layout just read: 9 bytes for the extended
						// token and 7 for the normal one. Otherwise the scan would land inside the
						// next token.
						pos += extendedLayout ? 9 : 7;
						break;
					case 59: case 91: case 123:
						// Extended area layout: sheet at +1, first row at +5, last row at +7,
						// first column at +9 and last column at +11. The normal layout packs the
						// same fields at +3, +5, +7 and +9.
						if (extendedLayout)
						{
							sheetIndex = BitConverter.ToUInt16(tokens, pos + 1);
							row = BitConverter.ToUInt16(tokens, pos + 5);
							lastRow = BitConverter.ToUInt16(tokens, pos + 7);
							column = tokens[pos + 9];
							lastColumn = tokens[pos + 11];
						}
						else
						{
							int refIndex = BitConverter.ToUInt16(tokens, pos + 1);
							if (sourceBook.ExternalSheets().GetSheetAt(refIndex) != bookIndex)
							{
								pos += 11;
								break;
							}
							sheetIndex = sourceBook.ExternalSheets().GetFirstAt(refIndex);
							if (sheetIndex < 0 || sheetIndex >= targetBook.Count)
							{
								pos += 11;
								break;
							}
							row = BitConverter.ToUInt16(tokens, pos + 3);
							lastRow = BitConverter.ToUInt16(tokens, pos + 5);
							column = tokens[pos + 7];
							lastColumn = tokens[pos + 9];
						}
						worksheet = targetBook.GetSheet(sheetIndex).SheetData();
						// Walks every row of the inclusive range. A row that FindRow does not
						// return is skipped whole. Rows 2..3 with columns 0..1 lead to at most
						// four cell lookups.
						for (int currentRow = row; currentRow <= lastRow; currentRow++)
						{
							EventList cells = worksheet.FindRow(currentRow);
							if (cells != null)
							{
								for (int currentColumn = column; currentColumn <= lastColumn; currentColumn++)
								{
									cell = cells.TryFindEvent(currentColumn);
									if (cell != null)
									{
										// GetOrCreateRow is asked again for each found cell. It is
										// always asked for the same sheetIndex within one token.
										RowSet rowSet = target.GetOrCreateRow(sheetIndex);
										rowSet.SetValueAt(currentRow, currentColumn, cell.GetValueForFormat());
									}
								}
							}
						}
						pos += extendedLayout ? 13 : 11;
						break;
					// The 60 and 61 families have the same sizes as 58 and 59 under each layout,
					// but their fields are not read here.
					case 60: case 92: case 124:
						pos += extendedLayout ? 9 : 7;
						break;
					case 61: case 93: case 125:
						pos += extendedLayout ? 13 : 11;
						break;
					// An unknown code ends the scan without error, and any tokens after it are
					// left unread.
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Counts the 14-byte tokens (code 24 followed by 25). RebaseFormulaTokens uses this count
		/// to size its output. The scan stops at the first unlisted code, which includes code 2,
		/// and returns the count reached so far.
		/// </summary>
		internal static int CountArrayTokens(byte[] tokens, int start, int end)
		{
			if (FeatureFlags.atbg(20196))
			{
				return 0;
			}
			int count = 0;
			int pos = start;
			if (pos == -1)
			{
				pos = 2;
				end = 2 + BitConverter.ToUInt16(tokens, 0);
			}
			while (pos < end)
			{
				switch (tokens[pos])
				{
					case 1:
						pos += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
						pos += tokens[pos + 2] == 0 ? tokens[pos + 1] + 3 : tokens[pos + 1] * 2 + 3;
						break;
					case 24:
						if (tokens[pos + 1] == 25)
						{
							// Each token counted here later shrinks from 14 to 11 bytes in
							// RebaseFormulaTokens, which is why that method subtracts three bytes
							// per count.
							count++;
							pos += 14;
						}
						else if (tokens[pos + 1] == 29)
						{
							pos += 6;
						}
						else
						{
							pos++;
						}
						break;
					case 25:
						pos += tokens[pos + 1] == 4 ? BitConverter.ToUInt16(tokens, pos + 2) + 5 : 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
					case 36: case 68: case 100:
					case 42: case 74: case 106:
					case 44: case 76: case 108:
						pos += 5;
						break;
					case 37: case 69: case 101:
					case 43: case 75: case 107:
					case 45: case 77: case 109:
						pos += 9;
						break;
					// In this scan the 58 and 60 families always take 7 bytes and the 59 and 61
					// families take 11. There is no extended layout.
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 58: case 90: case 122:
					case 60: case 92: case 124:
						pos += 7;
						break;
					case 59: case 91: case 123:
					case 61: case 93: case 125:
						pos += 11;
						break;
					default:
						return count;
				}
			}
			return count;
		}

		/// <summary>
		/// Returns a new array in which each 14-byte code-24/25 token becomes an 11-byte area token
		/// on this sheet. Its bounds come from the object that sheet.EnsureOutline().FindById
		/// returns, and all other tokens are copied as they are. When there is nothing to replace,
		/// the input array itself is returned, so writing to the result then writes to the input.
		/// </summary>
		internal static byte[] RebaseFormulaTokens(byte[] tokens, int start, int end, Sheet sheet)
		{
			if (FeatureFlags.atbg(20200))
			{
				return null;
			}
			// The count must be taken before allocating, because the output is exactly 3 bytes per
			// replaced token shorter than the input.
			int arrayCount = CountArrayTokens(tokens, start, end);
			if (arrayCount == 0)
			{
				return tokens;
			}
			int pos = start;
			// Example: a 30-byte input holding two such tokens gives a 24-byte output.
			byte[] result = new byte[tokens.Length - arrayCount * 3];
			int outPos = 0;
			// In the prefixed form the new prefix is the old length minus 3 per token. Any bytes
			// stored after the stream are copied at once to their new position, value + 2,
			// provided the stream fits inside the array.
			if (pos == -1)
			{
				pos = 2;
				int length = BitConverter.ToUInt16(tokens, 0);
				end = 2 + length;
				outPos = 2;
				// With a prefix of 20 and one replaced token, the new prefix is 17 and the
				// trailing bytes start at index 19 instead of 22.
				short value = (short)(length - arrayCount * 3);
				Array.Copy(BitConverter.GetBytes(value), 0, result, 0, 2);
				if (end <= tokens.Length)
				{
					Array.Copy(tokens, end, result, value + 2, tokens.Length - end);
				}
			}
			// Every replacement token gets the reference index that
			// ExternalSheets().FindOrAddSingle returns for this sheet's book index and sheet
			// index.
			int externSheet = sheet.Book().ExternalSheets().FindOrAddSingle(sheet.Book().GetBookIndex(), sheet.SheetIndex());
			// This three-byte template (code 91 plus the two-byte reference index) is copied to
			// the start of each valid replacement before the code byte is adjusted.
			byte[] referenceHeader = new byte[3];
			referenceHeader[0] = 91;
			Array.Copy(BitConverter.GetBytes((ushort)externSheet), 0, referenceHeader, 1, 2);
			if (start == -1)
			{
				outPos = 2;
			}
			while (pos < end)
			{
				int size;
				switch (tokens[pos])
				{
					// Single-byte tokens are copied one to one. continue skips the shared copy
					// step at the bottom of the loop.
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						result[outPos++] = tokens[pos++];
						continue;
					case 23:
						size = tokens[pos + 2] == 0 ? tokens[pos + 1] + 3 : tokens[pos + 1] * 2 + 3;
						break;
					case 24:
						if (tokens[pos + 1] == 25)
						{
							// The 14-byte token holds a flag byte at +5, an Int32 id at +6 that
							// selects the object, and a UInt16 offset at +10 that picks a column
							// inside it.
							int tableId = BitConverter.ToInt32(tokens, pos + 6);
							int rowOffset = BitConverter.ToUInt16(tokens, pos + 10);
							ActionKey table = sheet.EnsureOutline().FindById(tableId);
							// The token is valid only when the id is found and the offset is below
							// GetItems().Count. Otherwise the replacement becomes code 61 and its
							// other ten bytes stay zero, because the output array starts zeroed.
							if (table != null && rowOffset < table.GetItems().Count)
							{
								Array.Copy(referenceHeader, 0, result, outPos, 3);
								// Flag bit 8 selects 123, bit 4 selects 91 and neither selects 59.
								// Bit 8 is tested first, so it wins when both bits are set.
								if ((tokens[pos + 5] & 8) != 0)
								{
									result[outPos] = 123;
								}
								else if ((tokens[pos + 5] & 4) != 0)
								{
									result[outPos] = 91;
								}
								else
								{
									result[outPos] = 59;
								}
								// The column is FirstColumn plus the offset. The rows leave out
								// the header and totals rows. Example: FirstRow 4 with a header
								// row and LastRow 10 with totals shown give rows 5..9, and
								// FirstColumn 2 with offset 1 gives column 3.
								int column = table.FirstColumn() + rowOffset;
								int firstRow = table.FirstRow();
								if (table.GetHeaderRowCount() > 0)
								{
									firstRow++;
								}
								int lastRow = table.LastRow();
								if (table.IsTotalsRowShown())
								{
									lastRow--;
								}
								Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, result, outPos + 3, 2);
								Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, result, outPos + 5, 2);
								// The same column is written as first (+7) and last (+9) column.
								// The flag bytes at +8 and +10 stay zero from the fresh array.
								result[outPos + 7] = (byte)column;
								result[outPos + 9] = (byte)column;
							}
							else
							{
								result[outPos] = 61;
							}
							// The output moves by 11 while the input moves by 14. That difference
							// of 3 is what the allocation size accounts for.
							outPos += 11;
							pos += 14;
							continue;
						}
						if (tokens[pos + 1] == 29)
						{
							// The six-byte 24/29 token goes through the shared copy at the bottom
							// of the loop without change.
							size = 6;
							break;
						}
						result[outPos++] = tokens[pos++];
						continue;
					case 25:
						size = tokens[pos + 1] == 4 ? BitConverter.ToUInt16(tokens, pos + 2) + 5 : 4;
						break;
					case 28: case 29:
						size = 2;
						break;
					case 32: case 64: case 96:
						size = 8;
						break;
					case 34: case 66: case 98:
						size = 4;
						break;
					case 30: case 33: case 41: case 65: case 73: case 97: case 105:
						size = 3;
						break;
					case 1: case 35: case 36: case 42: case 44: case 67: case 68:
					case 74: case 76: case 99: case 100: case 106: case 108:
						size = 5;
						break;
					case 31: case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
						size = 9;
						break;
					case 40: case 57: case 58: case 60: case 72: case 89: case 90: case 92: case 104: case 121: case 122: case 124:
						size = 7;
						break;
					case 59: case 61: case 91: case 93: case 123: case 125:
						size = 11;
						break;
					// Code 26 or 27 is copied and the output is returned at once. The rest of the
					// input is not copied, so the remaining output bytes stay zero.
					case 26: case 27:
						result[outPos++] = tokens[pos++];
						return result;
					// An unknown code also returns early, leaving the unprocessed part of the
					// output zeroed.
					default:
						return result;
				}
				// Shared step for every token that is copied without change: it copies size bytes
				// and advances both positions together.
				Array.Copy(tokens, pos, result, outPos, size);
				outPos += size;
				pos += size;
			}
			return result;
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(20204) reports true. It detaches cell as a dependent
		/// from each cell the formula references as a single cell: 36-family tokens on cell's own
		/// sheet and 58-family tokens on the sheet GetFirstAt resolves. Name tokens are followed by
		/// recursing into each name's own token data. Area tokens are only skipped, so cells inside
		/// ranges keep their dependent.
		/// </summary>
		internal static void VisitReferencedNames(byte[] tokens, int start, int end, Cell cell)
		{
			if (!FeatureFlags.atbg(20204))
			{
				return;
			}
			int pos = start;
			if (pos == -1)
			{
				pos = 2;
				end = 2 + BitConverter.ToUInt16(tokens, 0);
			}
			int index = 0;
			Cell referenced = null;
			// The workbook comes from cell's sheet through GetPageSetup. Names, sheets and
			// reference indexes are all resolved against that workbook.
			Worksheet2 worksheet = cell.GetSheet();
			Runtime2.Workbook2 book = worksheet.GetPageSetup();
			while (pos < end)
			{
				switch (tokens[pos])
				{
					case 1:
						pos += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
						pos += tokens[pos + 2] == 0 ? tokens[pos + 1] + 3 : tokens[pos + 1] * 2 + 3;
						break;
					case 25:
						pos += tokens[pos + 1] == 4 ? BitConverter.ToUInt16(tokens, pos + 2) + 5 : 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						// Name indexes are stored 1-based. A stored 0 becomes -1 and fails the >=
						// 0 test, and an index at or past the name count is ignored.
						index = BitConverter.ToUInt16(tokens, pos + 1) - 1;
						if (index < book.GetNamedItems().Count && index >= 0)
						{
							PokemonRecord name = book.GetNamedItems().GetAt(index);
							if (name.GetRawData() != null)
							{
								// Recursing with -1 makes the name's own data be read through its
								// length prefix. Cells it references are detached from the same
								// cell.
								VisitReferencedNames(name.GetRawData(), -1, -1, cell);
							}
						}
						pos += 5;
						break;
					case 36: case 68: case 100:
						{
							int row = BitConverter.ToUInt16(tokens, pos + 1);
							int column = tokens[pos + 3];
							// A 36-family token is resolved against cell's own sheet, with the row
							// at +1 and the column at +3.
							referenced = worksheet.FindCell(row, column);
							if (referenced != null)
							{
								referenced.RemoveDependent(cell);
							}
							pos += 5;
							break;
						}
					case 37: case 69: case 101:
					case 43: case 75: case 107:
					case 45: case 77: case 109:
						pos += 9;
						break;
					case 40: case 72: case 104:
					case 60: case 92: case 124:
						pos += 7;
						break;
					case 42: case 74: case 106:
					case 44: case 76: case 108:
						pos += 5;
						break;
					case 57: case 89: case 121:
						// A 57-family token is followed only when its reference index at +1 maps
						// to this book. The 1-based name index sits at +3.
						index = BitConverter.ToUInt16(tokens, pos + 1);
						if (book.ExternalSheets().GetSheetAt(index) == book.GetBookIndex())
						{
							index = BitConverter.ToUInt16(tokens, pos + 3) - 1;
							if (index < book.GetNamedItems().Count && index >= 0)
							{
								PokemonRecord name = book.GetNamedItems().GetAt(index);
								if (name.GetRawData() != null)
								{
									VisitReferencedNames(name.GetRawData(), -1, -1, cell);
								}
							}
						}
						pos += 7;
						break;
					case 58: case 90: case 122:
						index = BitConverter.ToUInt16(tokens, pos + 1);
						// GetFirstAt maps the reference index to a sheet index. Negative results
						// and results past book.Count are skipped before GetSheet is called.
						index = book.ExternalSheets().GetFirstAt(index);
						if (index >= 0 && index < book.Count)
						{
							int row = BitConverter.ToUInt16(tokens, pos + 3);
							int column = tokens[pos + 5];
							referenced = book.GetSheet(index).SheetData().FindCell(row, column);
							if (referenced != null)
							{
								referenced.RemoveDependent(cell);
							}
						}
						pos += 7;
						break;
					case 59: case 91: case 123:
					case 61: case 93: case 125:
						pos += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Runs only when the flag reports true. It adds rowDelta and columnDelta to coordinates in
		/// place. Code 1 is shifted and clamped as is. In the 36, 37, 58 and 59 families only
		/// fields marked relative in their flag byte move. Some results below zero turn the token
		/// into its skipped counterpart instead of clamping. Other results clamp to 0..65535 for
		/// rows and 0..255 for columns, and minRow and minColumn set floors for some 59-family
		/// ends.
		/// </summary>
		internal static void ShiftTokenReferences(int baseRow, int rowDelta, int minRow, int baseColumn, int columnDelta, int minColumn, byte[] tokens, int start, int end)
		{
			if (!FeatureFlags.atbg(20208))
			{
				return;
			}
			int pos = start;
			if (pos == -1)
			{
				pos = 2;
				end = 2 + BitConverter.ToUInt16(tokens, 0);
			}
			while (pos < end)
			{
				switch (tokens[pos])
				{
					// Code 1 keeps its row at +1 and its column at +3. Both are clamped rather
					// than invalidated, so row 3 with delta -5 becomes 0.
					case 1:
						{
							if (rowDelta != 0)
							{
								int row = BitConverter.ToUInt16(tokens, pos + 1) + rowDelta;
								if (row < 0)
								{
									row = 0;
								}
								else if (row > 65535)
								{
									row = 65535;
								}
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, pos + 1, 2);
							}
							if (columnDelta != 0)
							{
								int column = tokens[pos + 3] + columnDelta;
								if (column < 0)
								{
									column = 0;
								}
								else if (column > 255)
								{
									column = 255;
								}
								tokens[pos + 3] = (byte)column;
							}
							pos += 5;
							break;
						}
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
						pos += tokens[pos + 2] == 0 ? tokens[pos + 1] + 3 : tokens[pos + 1] * 2 + 3;
						break;
					case 25:
						pos += tokens[pos + 1] == 4 ? BitConverter.ToUInt16(tokens, pos + 2) + 5 : 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
					case 42: case 74: case 106:
					case 44: case 76: case 108:
						pos += 5;
						break;
					case 36: case 68: case 100:
						{
							// The flag byte at +4 marks relative fields: 128 for the row and 64
							// for the column. Fields without the flag stay where they are.
							byte flags = tokens[pos + 4];
							if (rowDelta != 0 && (flags & 128) != 0)
							{
								int row = BitConverter.ToUInt16(tokens, pos + 1) + rowDelta;
								// A row past 65535 is not written, so the stored row stays as it
								// was. Only a row below zero invalidates the token.
								if (row <= 65535)
								{
									if (row < 0)
									{
										// Adding 6 turns 36 into 42, a code of the same size that
										// later scans only skip. This break leaves the switch, not
										// the loop, so the column is not processed. Example: row 2
										// with delta -5.
										tokens[pos] += 6;
										pos += 5;
										break;
									}
									Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, pos + 1, 2);
								}
							}
							if (columnDelta != 0 && (flags & 64) != 0)
							{
								int column = tokens[pos + 3] + columnDelta;
								if (column < 0)
								{
									tokens[pos] += 6;
									pos += 5;
									break;
								}
								// Unlike the row, a column past 255 is clamped to 255 instead of
								// being left as it was.
								if (column > 255)
								{
									column = 255;
								}
								tokens[pos + 3] = (byte)column;
							}
							pos += 5;
							break;
						}
					// In the 37 family the flag byte at +6 belongs to the first row and column,
					// and the one at +8 to the last row and column. Both rows clamp to 0..65535
					// rather than invalidating.
					case 37: case 69: case 101:
						{
							if (rowDelta != 0)
							{
								if ((tokens[pos + 6] & 128) != 0)
								{
									int row = BitConverter.ToUInt16(tokens, pos + 1) + rowDelta;
									if (row > 65535)
									{
										row = 65535;
									}
									else if (row < 0)
									{
										row = 0;
									}
									Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, pos + 1, 2);
								}
								if ((tokens[pos + 8] & 128) != 0)
								{
									int row = BitConverter.ToUInt16(tokens, pos + 3) + rowDelta;
									if (row > 65535)
									{
										row = 65535;
									}
									else if (row < 0)
									{
										row = 0;
									}
									Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, pos + 3, 2);
								}
							}
							if (columnDelta != 0)
							{
								if ((tokens[pos + 6] & 64) != 0)
								{
									int column = tokens[pos + 5] + columnDelta;
									// A first column below zero turns 37 into 43 even though the
									// rows may already have been rewritten. A last column below
									// zero clamps to 0 instead.
									if (column < 0)
									{
										tokens[pos] += 6;
										pos += 9;
										break;
									}
									if (column > 255)
									{
										column = 255;
									}
									tokens[pos + 5] = (byte)column;
								}
								if ((tokens[pos + 8] & 64) != 0)
								{
									int column = tokens[pos + 7] + columnDelta;
									if (column < 0)
									{
										column = 0;
									}
									else if (column > 255)
									{
										column = 255;
									}
									tokens[pos + 7] = (byte)column;
								}
							}
							pos += 9;
							break;
						}
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 60: case 92: case 124:
						pos += 7;
						break;
					case 43: case 75: case 107:
					case 45: case 77: case 109:
						pos += 9;
						break;
					case 58: case 90: case 122:
						{
							// The 58 family has one flag byte at +6 for its row (at +3) and column
							// (at +5). The row clamps, but a column below zero turns 58 into 60.
							if (rowDelta != 0 && IsRowRelative(tokens[pos + 6]))
							{
								int row = BitConverter.ToUInt16(tokens, pos + 3) + rowDelta;
								if (row > 65535)
								{
									row = 65535;
								}
								else if (row < 0)
								{
									row = 0;
								}
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, pos + 3, 2);
							}
							if (columnDelta != 0 && IsColumnRelative(tokens[pos + 6]))
							{
								int column = tokens[pos + 5] + columnDelta;
								if (column < 0)
								{
									tokens[pos] += 2;
									pos += 7;
									break;
								}
								if (column > 255)
								{
									column = 255;
								}
								tokens[pos + 5] = (byte)column;
							}
							pos += 7;
							break;
						}
					case 59: case 91: case 123:
						{
							if (rowDelta != 0)
							{
								if (IsRowRelative(tokens[pos + 8]))
								{
									int row = BitConverter.ToUInt16(tokens, pos + 3) + rowDelta;
									if (row > 65535)
									{
										row = 65535;
									}
									else if (row < 0)
									{
										row = 0;
									}
									else if (row < minRow && rowDelta < 0)
									{
										row = minRow;
									}
									Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, pos + 3, 2);
								}
								if (IsRowRelative(tokens[pos + 10]))
								{
									int row = BitConverter.ToUInt16(tokens, pos + 5);
									// A last row of 65535 is never moved in either direction.
									// Other last rows are shifted, capped at 65535 and, when
									// shrinking, raised to minRow.
									if (row != 65535)
									{
										row += rowDelta;
										if (row > 65535)
										{
											row = 65535;
										}
										if (row < minRow && rowDelta < 0)
										{
											row = minRow;
										}
										Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, pos + 5, 2);
									}
								}
							}
							if (columnDelta != 0)
							{
								if (IsColumnRelative(tokens[pos + 8]))
								{
									int column = tokens[pos + 7] + columnDelta;
									// A first column below zero turns 59 into 61 and stops
									// processing this token. Its rows may already have been
									// rewritten.
									if (column < 0)
									{
										tokens[pos] += 2;
										pos += 11;
										break;
									}
									if (column > 255)
									{
										column = 255;
									}
									tokens[pos + 7] = (byte)column;
								}
								if (IsColumnRelative(tokens[pos + 10]))
								{
									int column = tokens[pos + 9] + columnDelta;
									if (column > 255)
									{
										column = 255;
									}
									// The last column is clamped at 255 and then raised to
									// minColumn whatever the sign of columnDelta.
									if (column < minColumn)
									{
										column = minColumn;
									}
									tokens[pos + 9] = (byte)column;
								}
							}
							pos += 11;
							break;
						}
					case 61: case 93: case 125:
						pos += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Rewrites reference indexes and name indexes in place so that tokens from sourceSheet's
		/// workbook resolve in targetSheet's workbook. referenceMap and nameMap supply old-to-new
		/// indexes. When the books differ, missing entries are resolved: references through
		/// RangeEvaluator.ResolveSheetReference and names by adding or finding them in the target.
		/// Returns true only when the whole stream was scanned. On false, tokens before the
		/// stopping point are already rewritten.
		/// </summary>
		internal static bool RemapTokenReferences(Hashtable referenceMap, Hashtable nameMap, Sheet sourceSheet, Sheet targetSheet, Hashtable bookMap, int defaultReference, int start, int end, byte[] tokens)
		{
			if (FeatureFlags.atbg(20212))
			{
				return false;
			}
			Runtime2.Workbook2 sourceBook = sourceSheet.Book();
			Runtime2.Workbook2 targetBook = targetSheet.Book();
			// Reference identity decides whether the workbooks differ. Within one workbook, tokens
			// missing from the maps are left unchanged.
			bool crossBook = !ReferenceEquals(sourceBook, targetBook);
			if (start == -1)
			{
				start = 2;
				end = 2 + BitConverter.ToUInt16(tokens, 0);
			}
			int index = 0;
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1: case 2:
						start += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
						{
							int nameIndex = BitConverter.ToUInt16(tokens, start + 1) - 1;
							int newIndex = nameIndex + 1;
							// The Hashtable key is a boxed int, so maps must be filled with int
							// keys for these lookups to hit.
							if (nameMap[nameIndex] != null)
							{
								newIndex = (int)nameMap[nameIndex] + 1;
							}
							else if (crossBook)
							{
								PokemonRecord name = sourceBook.GetNamedItems().GetAt(nameIndex);
								// A name whose GetPosition is not -1 is not copied into another
								// workbook, and the whole remap returns false.
								if (name.GetPosition() != -1)
								{
									return false;
								}
								// The scope stays the target sheet's index only when
								// FindIndex(..., -1, false) finds the name in the target.
								// Otherwise -1 is passed to AddOrFindItem.
								int scope = targetSheet.SheetIndex();
								if (targetBook.GetNamedItems().FindIndex(name.GetSpeciesName(), -1, false) == -1)
								{
									scope = -1;
								}
								// AddOrFindItem returns a 0-based index. The name's state is
								// copied into that entry and recorded in nameMap, so later tokens
								// for the same name reuse it. The token stores index + 1.
								int added = targetBook.GetNamedItems().AddOrFindItem(scope, name.GetSpeciesNameRaw());
								PokemonRecord copy = targetBook.GetNamedItems().GetAt(added);
								copy.CopyStateFrom(name);
								nameMap.Add(nameIndex, added);
								newIndex = added + 1;
							}
							Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, tokens, start + 1, 2);
							start += 5;
							break;
						}
					case 36: case 68: case 100:
					case 42: case 74: case 106:
					case 44: case 76: case 108:
						start += 5;
						break;
					case 37: case 69: case 101:
					case 43: case 75: case 107:
					case 45: case 77: case 109:
						start += 9;
						break;
					case 40: case 72: case 104:
						start += 7;
						break;
					case 57: case 89: case 121:
						index = BitConverter.ToUInt16(tokens, start + 1);
						// For a 57-family token a mapped reference index is used directly. An
						// unmapped one in the same workbook is kept.
						if (referenceMap[index] == null)
						{
							if (crossBook)
							{
								int bookIndex = sourceBook.ExternalSheets().GetSheetAt(index);
								// Across workbooks, an external-name token whose reference points
								// back at the source workbook itself cannot be carried over, so
								// the method returns false.
								if (sourceBook.GetBookIndex() == bookIndex)
								{
									return false;
								}
								index = RangeEvaluator.ResolveSheetReference(index, sourceBook, targetBook, referenceMap, bookMap);
								if (index == -1)
								{
									return false;
								}
								Array.Copy(BitConverter.GetBytes((ushort)index), 0, tokens, start + 1, 2);
							}
						}
						else
						{
							index = (int)referenceMap[index];
							Array.Copy(BitConverter.GetBytes((ushort)index), 0, tokens, start + 1, 2);
						}
						start += 7;
						break;
					case 58: case 60: case 90: case 92: case 122: case 124:
						index = BitConverter.ToUInt16(tokens, start + 1);
						if (referenceMap[index] == null)
						{
							if (crossBook)
							{
								index = RangeEvaluator.ResolveSheetReference(index, sourceBook, targetBook, referenceMap, bookMap);
								if (index == -1)
								{
									// For the 58/60 and 59/61 families an unresolvable reference
									// falls back to defaultReference instead of failing the remap.
									index = defaultReference;
								}
								Array.Copy(BitConverter.GetBytes((ushort)index), 0, tokens, start + 1, 2);
							}
						}
						else
						{
							index = (int)referenceMap[index];
							Array.Copy(BitConverter.GetBytes((ushort)index), 0, tokens, start + 1, 2);
						}
						start += 7;
						break;
					case 59: case 61: case 91: case 93: case 123: case 125:
						index = BitConverter.ToUInt16(tokens, start + 1);
						if (referenceMap[index] == null)
						{
							if (crossBook)
							{
								index = RangeEvaluator.ResolveSheetReference(index, sourceBook, targetBook, referenceMap, bookMap);
								if (index == -1)
								{
									index = defaultReference;
								}
								Array.Copy(BitConverter.GetBytes((ushort)index), 0, tokens, start + 1, 2);
							}
						}
						else
						{
							index = (int)referenceMap[index];
							Array.Copy(BitConverter.GetBytes((ushort)index), 0, tokens, start + 1, 2);
						}
						start += 11;
						break;
					default:
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Runs only when the flag reports true. Despite its name, it remaps the reference index at
		/// +1 of the 58/60 and 59/61 families through map. Name tokens and the 57 family are left
		/// alone. An unmapped index becomes fallback unless keepUnmapped is true, in which case it
		/// is left unchanged.
		/// </summary>
		internal static void RemapTokenNames(Hashtable map, bool keepUnmapped, int fallback, int start, int end, byte[] tokens)
		{
			if (!FeatureFlags.atbg(20216))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = 2 + BitConverter.ToUInt16(tokens, 0);
			}
			int index = 0;
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1:
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 36: case 68: case 100:
					case 42: case 74: case 106:
					case 44: case 76: case 108:
						start += 5;
						break;
					case 37: case 69: case 101:
					case 43: case 75: case 107:
					case 45: case 77: case 109:
						start += 9;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
						start += 7;
						break;
					case 58: case 90: case 122:
					case 60: case 92: case 124:
						// Example: with map {3→7}, index 3 becomes 7. Index 4 with keepUnmapped
						// false and fallback 0 becomes 0.
						index = BitConverter.ToUInt16(tokens, start + 1);
						if (map[index] == null)
						{
							if (!keepUnmapped)
							{
								index = fallback;
								Array.Copy(BitConverter.GetBytes((ushort)index), 0, tokens, start + 1, 2);
							}
						}
						else
						{
							index = (int)map[index];
							Array.Copy(BitConverter.GetBytes((ushort)index), 0, tokens, start + 1, 2);
						}
						start += 7;
						break;
					case 59: case 91: case 123:
					case 61: case 93: case 125:
						index = BitConverter.ToUInt16(tokens, start + 1);
						if (map[index] == null)
						{
							if (!keepUnmapped)
							{
								index = fallback;
								Array.Copy(BitConverter.GetBytes((ushort)index), 0, tokens, start + 1, 2);
							}
						}
						else
						{
							index = (int)map[index];
							Array.Copy(BitConverter.GetBytes((ushort)index), 0, tokens, start + 1, 2);
						}
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Runs only when the flag reports true. It moves row numbers at or after firstRow by
		/// delta. Tokens whose rows fall below firstRow after the shift are invalidated. The 1, 36,
		/// 37, 44 and 45 families change only when shiftRows is true. The 58 and 59 families change
		/// only when their reference resolves to sheet, whatever shiftRows is. Whole-column ranges
		/// (rows 0..65535) are left alone.
		/// </summary>
		internal static void OffsetTokenRows(Sheet sheet, bool shiftRows, int firstRow, int delta, int originRow, int targetRow, int start, int end, byte[] tokens)
		{
			if (!FeatureFlags.atbg(20220))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = 2 + BitConverter.ToUInt16(tokens, 0);
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1:
						if (shiftRows)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							// Code 1 moves only when its row is at or after firstRow, and it is
							// capped at 65535.
							if (row >= firstRow)
							{
								row += delta;
								if (row > 65535)
								{
									row = 65535;
								}
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
							}
						}
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 4) + 4 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 42: case 74: case 106:
						start += 5;
						break;
					case 36: case 68: case 100:
						if (shiftRows)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							// ShiftCoordinateClamped returns true when the row was at or after
							// firstRow and the shift moved it below firstRow. The token is then
							// turned from 36 into 42.
							if (ShiftCoordinateClamped(firstRow, delta, ref row, 65535))
							{
								tokens[start] += 6;
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
							}
						}
						start += 5;
						break;
					case 37: case 69: case 101:
						if (shiftRows)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int lastRow = BitConverter.ToUInt16(tokens, start + 3);
							// Rows 0..65535 span every row, so such a range is skipped and stays
							// whole.
							if (row == 0 && lastRow == 65535)
							{
								start += 9;
								break;
							}
							// ShiftCoordinatePair returns true when the last row ends up before
							// the first. The area is then invalidated (37→43) instead of written.
							if (ShiftCoordinatePair(firstRow, delta, ref row, ref lastRow, 65535))
							{
								tokens[start] += 6;
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
								Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, start + 3, 2);
							}
						}
						start += 9;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 43: case 75: case 107:
						start += 9;
						break;
					case 44: case 76: case 108:
						if (shiftRows)
						{
							bool relative = IsRowRelative(tokens[start + 4]);
							// A relative row is stored as a signed 16-bit offset from originRow.
							// Stored -2 with originRow 10 gives absolute row 8 before shifting.
							int row = relative ? BitConverter.ToInt16(tokens, start + 1) + originRow : BitConverter.ToUInt16(tokens, start + 1);
							if (ShiftCoordinateClamped(firstRow, delta, ref row, 65535))
							{
								// Subtracting 2 turns 44 into 42, the skipped five-byte code, when
								// the resolved row moved below firstRow.
								tokens[start] -= 2;
							}
							else if (relative)
							{
								// A relative row is stored again relative to targetRow. Absolute
								// row 12 with targetRow 15 is stored as -3.
								Array.Copy(BitConverter.GetBytes((short)(row - targetRow)), 0, tokens, start + 1, 2);
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
							}
						}
						start += 5;
						break;
					case 45: case 77: case 109:
						if (shiftRows)
						{
							bool firstRelative = IsRowRelative(tokens[start + 6]);
							bool lastRelative = IsRowRelative(tokens[start + 8]);
							int row = firstRelative ? BitConverter.ToInt16(tokens, start + 1) + originRow : BitConverter.ToUInt16(tokens, start + 1);
							int lastRow = lastRelative ? BitConverter.ToInt16(tokens, start + 3) + originRow : BitConverter.ToUInt16(tokens, start + 3);
							// Each end is resolved as relative or absolute on its own flag. The
							// pair is then shifted together, so a collapse of either end
							// invalidates the token (45→43).
							if (ShiftCoordinatePair(firstRow, delta, ref row, ref lastRow, 65535))
							{
								tokens[start] -= 2;
							}
							else
							{
								if (firstRelative)
								{
									Array.Copy(BitConverter.GetBytes((short)(row - targetRow)), 0, tokens, start + 1, 2);
								}
								else
								{
									Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
								}
								if (lastRelative)
								{
									Array.Copy(BitConverter.GetBytes((short)(lastRow - targetRow)), 0, tokens, start + 3, 2);
								}
								else
								{
									Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, start + 3, 2);
								}
							}
						}
						start += 9;
						break;
					case 58: case 90: case 122:
						// The 58 family changes only when GetFirstAt for its reference index
						// equals this sheet's index. Other sheets' references are skipped.
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 7;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							if (ShiftCoordinateClamped(firstRow, delta, ref row, 65535))
							{
								// Adding 2 turns 58 into 60, the skipped seven-byte code.
								tokens[start] += 2;
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 3, 2);
							}
							start += 7;
						}
						break;
					case 59: case 91: case 123:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 11;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							int lastRow = BitConverter.ToUInt16(tokens, start + 5);
							// A reference to this sheet spanning rows 0..65535 is skipped, as with
							// the 37 family.
							if (row == 0 && lastRow == 65535)
							{
								start += 11;
							}
							else
							{
								if (ShiftCoordinatePair(firstRow, delta, ref row, ref lastRow, 65535))
								{
									tokens[start] += 2;
								}
								else
								{
									Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 3, 2);
									Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, start + 5, 2);
								}
								start += 11;
							}
						}
						break;
					case 61: case 93: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Works like OffsetTokenRows with these differences. The 36 and 58 families move only when
		/// their row is marked relative. The 37 and 59 families go through
		/// ShiftMixedCoordinatePair, which checks each end's flag. Whole-column ranges are not
		/// exempted. Runs only when the flag reports true.
		/// </summary>
		internal static void OffsetTokenRowRanges(Sheet sheet, bool shiftRows, int firstRow, int delta, int originRow, int targetRow, int start, int end, ref byte[] tokens)
		{
			if (!FeatureFlags.atbg(20224))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = 2 + BitConverter.ToUInt16(tokens, 0);
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1:
						if (shiftRows)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							if (row >= firstRow)
							{
								row += delta;
								if (row > 65535)
								{
									row = 65535;
								}
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
							}
						}
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 42: case 74: case 106:
						start += 5;
						break;
					case 36: case 68: case 100:
						// Absolute rows stay fixed here, so only row-relative single cells at or
						// after firstRow move.
						if (shiftRows && IsRowRelative(tokens[start + 4]))
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							if (ShiftCoordinateClamped(firstRow, delta, ref row, 65535))
							{
								tokens[start] += 6;
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
							}
						}
						start += 5;
						break;
					case 37: case 69: case 101:
						if (shiftRows)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int lastRow = BitConverter.ToUInt16(tokens, start + 3);
							// The flags at +6 and +8 decide per end whether the row may move. A
							// pair that ends with last before first invalidates the token (37→43).
							if (ShiftMixedCoordinatePair(firstRow, delta, ref row, tokens[start + 6], ref lastRow, tokens[start + 8], 65535))
							{
								tokens[start] += 6;
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
								Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, start + 3, 2);
							}
						}
						start += 9;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 43: case 75: case 107:
						start += 9;
						break;
					case 44: case 76: case 108:
						if (shiftRows)
						{
							bool relative = IsRowRelative(tokens[start + 4]);
							int row = relative ? BitConverter.ToInt16(tokens, start + 1) + originRow : BitConverter.ToUInt16(tokens, start + 1);
							if (ShiftCoordinateClamped(firstRow, delta, ref row, 65535))
							{
								tokens[start] -= 2;
							}
							else if (relative)
							{
								Array.Copy(BitConverter.GetBytes((short)(row - targetRow)), 0, tokens, start + 1, 2);
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
							}
						}
						start += 5;
						break;
					case 45: case 77: case 109:
						if (shiftRows)
						{
							bool firstRelative = IsRowRelative(tokens[start + 6]);
							bool lastRelative = IsRowRelative(tokens[start + 8]);
							int row = firstRelative ? BitConverter.ToInt16(tokens, start + 1) + originRow : BitConverter.ToUInt16(tokens, start + 1);
							int lastRow = lastRelative ? BitConverter.ToInt16(tokens, start + 3) + originRow : BitConverter.ToUInt16(tokens, start + 3);
							if (ShiftCoordinatePair(firstRow, delta, ref row, ref lastRow, 65535))
							{
								tokens[start] -= 2;
							}
							else
							{
								if (firstRelative)
								{
									Array.Copy(BitConverter.GetBytes((short)(row - targetRow)), 0, tokens, start + 1, 2);
								}
								else
								{
									Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
								}
								if (lastRelative)
								{
									Array.Copy(BitConverter.GetBytes((short)(lastRow - targetRow)), 0, tokens, start + 3, 2);
								}
								else
								{
									Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, start + 3, 2);
								}
							}
						}
						start += 9;
						break;
					case 58: case 90: case 122:
						// A 58-family token moves only when it refers to this sheet and its flag
						// at +6 marks the row relative.
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) == sheet.SheetIndex() && IsRowRelative(tokens[start + 6]))
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							if (ShiftCoordinateClamped(firstRow, delta, ref row, 65535))
							{
								tokens[start] += 2;
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 3, 2);
							}
						}
						start += 7;
						break;
					case 59: case 91: case 123:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 11;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							int lastRow = BitConverter.ToUInt16(tokens, start + 5);
							// The 59 family passes its two flag bytes, at +8 and +10, so each end
							// moves only if relative.
							if (ShiftMixedCoordinatePair(firstRow, delta, ref row, tokens[start + 8], ref lastRow, tokens[start + 10], 65535))
							{
								tokens[start] += 2;
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 3, 2);
								Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, start + 5, 2);
							}
							start += 11;
						}
						break;
					case 61: case 93: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Column counterpart of OffsetTokenRows, with 255 as the maximum. Tokens whose columns
		/// move below firstColumn are invalidated, and whole-row ranges (columns 0..255) are left
		/// alone. A relative column in the 44 and 45 families is a single byte holding a signed
		/// offset from originColumn, rewritten relative to targetColumn. Runs only when the flag
		/// reports true.
		/// </summary>
		internal static void OffsetTokenColumns(Sheet sheet, bool shiftColumns, int firstColumn, int delta, int originColumn, int targetColumn, int start, int end, byte[] tokens)
		{
			if (!FeatureFlags.atbg(20228))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = 2 + BitConverter.ToUInt16(tokens, 0);
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1:
						if (shiftColumns)
						{
							int column = tokens[start + 3];
							// Code 1 moves only when its column is at or after firstColumn, and it
							// is capped at 255.
							if (column >= firstColumn)
							{
								column += delta;
								if (column > 255)
								{
									column = 255;
								}
								tokens[start + 3] = (byte)column;
							}
						}
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 4) + 4 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 42: case 74: case 106:
						start += 5;
						break;
					case 36: case 68: case 100:
						if (shiftColumns)
						{
							int column = tokens[start + 3];
							if (ShiftCoordinateClamped(firstColumn, delta, ref column, 255))
							{
								tokens[start] += 6;
							}
							else
							{
								tokens[start + 3] = (byte)column;
							}
						}
						start += 5;
						break;
					case 37: case 69: case 101:
						if (shiftColumns)
						{
							int column = tokens[start + 5];
							int lastColumn = tokens[start + 7];
							// Columns 0..255 span every column, so such a range is skipped.
							if (column == 0 && lastColumn == 255)
							{
								start += 9;
								break;
							}
							if (ShiftCoordinatePair(firstColumn, delta, ref column, ref lastColumn, 255))
							{
								tokens[start] += 6;
							}
							else
							{
								tokens[start + 5] = (byte)column;
								tokens[start + 7] = (byte)lastColumn;
							}
						}
						start += 9;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 43: case 75: case 107:
						start += 9;
						break;
					case 44: case 76: case 108:
						if (shiftColumns)
						{
							bool relative = IsColumnRelative(tokens[start + 4]);
							int column = tokens[start + 3];
							if (relative)
							{
								// Decoding: stored values below 127 are forward offsets, and 127
								// and above mean value - 256. Stored 254 with originColumn 10
								// gives 254 - 256 + 10 = 8.
								if (column < 127)
								{
									column += originColumn;
								}
								else
								{
									column = column - 255 - 1 + originColumn;
								}
							}
							if (ShiftCoordinateClamped(firstColumn, delta, ref column, 255))
							{
								tokens[start] -= 2;
							}
							else if (relative)
							{
								// Encoding back: a column past targetColumn stores the difference.
								// Otherwise it stores 256 - targetColumn + column, so column 8
								// with target 10 gives 254, and a column equal to target gives
								// 256, which the byte cast stores as 0.
								if (column > targetColumn)
								{
									tokens[start + 3] = (byte)(column - targetColumn);
								}
								else
								{
									tokens[start + 3] = (byte)(255 - targetColumn + column + 1);
								}
							}
							else
							{
								tokens[start + 3] = (byte)column;
							}
						}
						start += 5;
						break;
					case 45: case 77: case 109:
						if (shiftColumns)
						{
							bool firstRelative = IsColumnRelative(tokens[start + 6]);
							bool lastRelative = IsColumnRelative(tokens[start + 8]);
							int column = tokens[start + 5];
							if (firstRelative)
							{
								if (column < 127)
								{
									column += originColumn;
								}
								else
								{
									column = column - 255 - 1 + originColumn;
								}
							}
							int lastColumn = tokens[start + 7];
							if (lastRelative)
							{
								if (lastColumn < 127)
								{
									lastColumn += originColumn;
								}
								else
								{
									lastColumn = lastColumn - 255 - 1 + originColumn;
								}
							}
							// Both ends are resolved first and shifted as a pair. A collapse turns
							// 45 into 43 and leaves the stored offsets untouched.
							if (ShiftCoordinatePair(firstColumn, delta, ref column, ref lastColumn, 255))
							{
								tokens[start] -= 2;
							}
							else
							{
								if (firstRelative)
								{
									if (column > targetColumn)
									{
										tokens[start + 5] = (byte)(column - targetColumn);
									}
									else
									{
										tokens[start + 5] = (byte)(255 - targetColumn + column + 1);
									}
								}
								else
								{
									tokens[start + 5] = (byte)column;
								}
								if (lastRelative)
								{
									if (lastColumn > targetColumn)
									{
										tokens[start + 7] = (byte)(lastColumn - targetColumn);
									}
									else
									{
										tokens[start + 7] = (byte)(255 - targetColumn + lastColumn + 1);
									}
								}
								else
								{
									tokens[start + 7] = (byte)lastColumn;
								}
							}
						}
						start += 9;
						break;
					case 58: case 90: case 122:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 7;
						}
						else
						{
							int column = tokens[start + 5];
							// A reference to this sheet whose column moves below firstColumn turns
							// 58 into 60.
							if (ShiftCoordinateClamped(firstColumn, delta, ref column, 255))
							{
								tokens[start] += 2;
							}
							else
							{
								tokens[start + 5] = (byte)column;
							}
							start += 7;
						}
						break;
					case 59: case 91: case 123:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 11;
						}
						else
						{
							int column = tokens[start + 7];
							int lastColumn = tokens[start + 9];
							if (column == 0 && lastColumn == 255)
							{
								start += 11;
							}
							else
							{
								if (ShiftCoordinatePair(firstColumn, delta, ref column, ref lastColumn, 255))
								{
									tokens[start] += 2;
								}
								else
								{
									tokens[start + 7] = (byte)column;
									tokens[start + 9] = (byte)lastColumn;
								}
								start += 11;
							}
						}
						break;
					case 61: case 93: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Adds a NamedRange to references, through AddUnique, for each cell or area the stream
		/// points at, following names and cell formulas recursively. bookName, sheetName and
		/// external label plain references. Sheet-qualified references are labeled with the sheet
		/// or link names they resolve to. Every return yields false, so the outcome is only what
		/// was added to references.
		/// </summary>
		internal static bool CollectNamedReferences(byte[] tokens, int start, int end, int baseRow, int baseColumn, Runtime2.Workbook2 book, Worksheet2 worksheet, RuleCollection references, bool external, string bookName, string sheetName)
		{
			if (FeatureFlags.atbg(20232))
			{
				return false;
			}
			int pos = start;
			if (pos == -1)
			{
				pos = 2;
				// Same prefix rule as the other scans: end is the two-byte length plus 2.
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			int refIndex = 0;
			int sheetIndex = -1;
			int bookIndex = -1;
			int row = 0;
			int column = 0;
			int lastRow = 0;
			int lastColumn = 0;
			NamedRange range = null;
			while (pos < end)
			{
				switch (tokens[pos])
				{
					case 1:
						{
							row = BitConverter.ToUInt16(tokens, pos + 1);
							column = tokens[pos + 3];
							// A code 1 token hands the scan over to the formula of the cell it
							// names. The recursive result is returned at once, so tokens after it
							// in this stream are not examined.
							Cell cell = worksheet.FindCell(row, column);
							if (cell != null && cell.GetFormulaInfo() != null)
							{
								SurfaceBuffer formula = cell.GetFormulaInfo();
								tokens = formula.GetData();
								return CollectNamedReferences(tokens, -1, -1, baseRow, baseColumn, book, worksheet, references, external, bookName, sheetName);
							}
							pos += 5;
							break;
						}
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
						pos += tokens[pos + 2] == 0 ? tokens[pos + 1] + 3 : tokens[pos + 1] * 2 + 3;
						break;
					case 24:
						if (tokens[pos + 1] == 25)
						{
							pos += 14;
						}
						else if (tokens[pos + 1] == 29)
						{
							pos += 6;
						}
						else
						{
							pos++;
						}
						break;
					case 25:
						pos += tokens[pos + 1] == 4 ? BitConverter.ToUInt16(tokens, pos + 2) + 5 : 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						// Names are followed only while not inside external data. The 1-based
						// index must land inside the name list, and names without raw data are
						// skipped.
						if (!external)
						{
							int nameIndex = BitConverter.ToUInt16(tokens, pos + 1) - 1;
							if (nameIndex >= 0 && nameIndex < book.GetNamedItems().Count)
							{
								PokemonRecord name = book.GetNamedItems().GetAt(nameIndex);
								byte[] formula = name.GetRawData();
								if (formula != null)
								{
									CollectNamedReferences(formula, -1, -1, baseRow, baseColumn, book, worksheet, references, external, bookName, sheetName);
								}
							}
						}
						pos += 5;
						break;
					case 36: case 68: case 100:
						row = BitConverter.ToUInt16(tokens, pos + 1);
						column = tokens[pos + 3];
						// A 36-family token becomes a single-cell NamedRange tagged with the
						// caller's external flag, bookName and sheetName.
						range = new NamedRange(external, bookName, sheetName, row, column);
						references.AddUnique(range);
						pos += 5;
						break;
					case 37: case 69: case 101:
						row = BitConverter.ToUInt16(tokens, pos + 1);
						lastRow = BitConverter.ToUInt16(tokens, pos + 3);
						column = tokens[pos + 5];
						lastColumn = tokens[pos + 7];
						// A 37-family token becomes an area with rows from +1 and +3 and columns
						// from +5 and +7.
						range = new NamedRange(external, bookName, sheetName, row, column, lastRow, lastColumn);
						references.AddUnique(range);
						pos += 9;
						break;
					case 40: case 72: case 104:
					case 60: case 92: case 124:
						pos += 7;
						break;
					case 42: case 74: case 106:
						pos += 5;
						break;
					case 43: case 75: case 107:
						pos += 9;
						break;
					case 44: case 76: case 108:
						{
							ushort rowValue = BitConverter.ToUInt16(tokens, pos + 1);
							byte columnValue = tokens[pos + 3];
							// Bit 128 marks a relative row, which is added to baseRow and wrapped
							// to 16 bits. Base 10 with stored 65535 gives (ushort)65545 = 9, one
							// row above the base.
							if ((tokens[pos + 4] & 128) == 0)
							{
								row = rowValue;
							}
							else
							{
								row = (ushort)(baseRow + rowValue);
							}
							if ((tokens[pos + 4] & 64) == 0)
							{
								column = columnValue;
							}
							else
							{
								// Bit 64 marks a relative column, which wraps at 8 bits. Base 3
								// with stored 255 gives (byte)258 = 2.
								column = (byte)(baseColumn + columnValue);
							}
							range = new NamedRange(external, bookName, sheetName, row, column);
							references.AddUnique(range);
							pos += 5;
							break;
						}
					case 45: case 77: case 109:
						{
							ushort rowValue = BitConverter.ToUInt16(tokens, pos + 1);
							ushort lastRowValue = BitConverter.ToUInt16(tokens, pos + 3);
							byte columnValue = tokens[pos + 5];
							byte lastColumnValue = tokens[pos + 7];
							if ((tokens[pos + 6] & 128) == 0)
							{
								row = rowValue;
							}
							else
							{
								row = (ushort)(baseRow + rowValue);
							}
							if ((tokens[pos + 6] & 64) == 0)
							{
								column = columnValue;
							}
							else
							{
								column = (byte)(baseColumn + columnValue);
							}
							if ((tokens[pos + 8] & 128) == 0)
							{
								lastRow = lastRowValue;
							}
							else
							{
								lastRow = (ushort)(baseRow + lastRowValue);
							}
							if ((tokens[pos + 8] & 64) == 0)
							{
								lastColumn = lastColumnValue;
							}
							else
							{
								lastColumn = (byte)(baseColumn + lastColumnValue);
							}
							range = new NamedRange(external, bookName, sheetName, row, column, lastRow, lastColumn);
							references.AddUnique(range);
							pos += 9;
							break;
						}
					case 57: case 89: case 121:
						{
							// Inside external data a further external-name token is skipped, so
							// the recursion follows at most one workbook hop.
							if (external)
							{
								pos += 7;
								break;
							}
							refIndex = BitConverter.ToUInt16(tokens, pos + 1);
							bookIndex = book.ExternalSheets().GetSheetAt(refIndex);
							sheetIndex = book.ExternalSheets().GetFirstAt(refIndex);
							int nameIndex = BitConverter.ToUInt16(tokens, pos + 3) - 1;
							LinkTarget link = book.ExternalLinks().GetLink(bookIndex);
							// The name entry is taken from the link's Items at the 1-based index
							// minus one. Its data is scanned with external set and the link's
							// decoded path as the book name.
							NameEntry entry = (NameEntry)link.Items[nameIndex];
							CollectNamedReferences(entry.GetData(), -1, -1, baseRow, baseColumn, book, worksheet, references, true, link.GetDecodedPath(), sheetName);
							pos += 7;
							break;
						}
					case 58: case 90: case 122:
						{
							refIndex = BitConverter.ToUInt16(tokens, pos + 1);
							bookIndex = book.ExternalSheets().GetSheetAt(refIndex);
							sheetIndex = book.ExternalSheets().GetFirstAt(refIndex);
							row = BitConverter.ToUInt16(tokens, pos + 3);
							column = tokens[pos + 5];
							// A reference into this workbook (while not external) takes its sheet
							// name from the workbook. Any other is looked up in the link's Names
							// array and recorded as external.
							if (!external && bookIndex == book.GetBookIndex())
							{
								if (sheetIndex >= 0 && sheetIndex <= book.Count)
								{
									string name = book.GetSheet(sheetIndex).Name();
									range = new NamedRange(false, bookName, name, row, column);
									references.AddUnique(range);
								}
								pos += 7;
								break;
							}
							LinkTarget link = book.ExternalLinks().GetLink(bookIndex);
							string[] names = link.Names;
							if (names != null && sheetIndex >= 0 && sheetIndex < names.Length)
							{
								range = new NamedRange(true, link.GetDecodedPath(), names[sheetIndex], row, column);
								references.AddUnique(range);
							}
							pos += 7;
							break;
						}
					case 59: case 91: case 123:
						{
							refIndex = BitConverter.ToUInt16(tokens, pos + 1);
							bookIndex = book.ExternalSheets().GetSheetAt(refIndex);
							sheetIndex = book.ExternalSheets().GetFirstAt(refIndex);
							row = BitConverter.ToUInt16(tokens, pos + 3);
							lastRow = BitConverter.ToUInt16(tokens, pos + 5);
							column = tokens[pos + 7];
							lastColumn = tokens[pos + 9];
							if (!external && bookIndex == book.GetBookIndex())
							{
								if (sheetIndex >= 0 && sheetIndex <= book.Count)
								{
									string name = book.GetSheet(sheetIndex).Name();
									range = new NamedRange(false, bookName, name, row, column, lastRow, lastColumn);
									references.AddUnique(range);
								}
								pos += 11;
								break;
							}
							LinkTarget link = book.ExternalLinks().GetLink(bookIndex);
							string[] names = book.ExternalLinks().GetLink(bookIndex).Names;
							if (names != null && sheetIndex >= 0 && sheetIndex < names.Length)
							{
								range = new NamedRange(true, link.GetDecodedPath(), names[sheetIndex], row, column, lastRow, lastColumn);
								references.AddUnique(range);
							}
							pos += 11;
							break;
						}
					case 61: case 93: case 125:
						pos += 11;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true when the stream points at the cell (row, column): a single cell equal to
		/// it, or an area that holds it with inclusive bounds. Plain cell and area tokens count
		/// only when sameSheet is true. The 58 and 59 families count when their reference index
		/// equals sheetReference. Any name whose index is a key in names counts as a hit. When the
		/// flag check reports true, it returns true without scanning.
		/// </summary>
		internal static bool ContainsReferenceTo(int baseRow, int baseColumn, byte[] tokens, int start, int end, int row, int column, int sheetReference, Worksheet2 worksheet, bool sameSheet, Hashtable names)
		{
			if (FeatureFlags.atbg(20236))
			{
				return true;
			}
			worksheet.GetPageSetup();
			int pos = start;
			if (pos == -1)
			{
				pos = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			int firstRow = 0;
			int firstColumn = 0;
			int lastRow = 0;
			int lastColumn = 0;
			while (pos < end)
			{
				switch (tokens[pos])
				{
					case 1:
						{
							firstRow = BitConverter.ToUInt16(tokens, pos + 1);
							firstColumn = tokens[pos + 3];
							Cell cell = worksheet.FindCell(firstRow, firstColumn);
							if (cell != null)
							{
								SurfaceBuffer formula = cell.GetFormulaInfo();
								tokens = formula.GetData();
								// A code 1 token forwards the question to the formula of the cell
								// it names and returns that answer. Later tokens here are not
								// checked.
								return ContainsReferenceTo(baseRow, baseColumn, tokens, -1, -1, row, column, sheetReference, worksheet, sameSheet, names);
							}
							pos += 5;
							break;
						}
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
						pos += tokens[pos + 2] == 0 ? tokens[pos + 1] + 3 : tokens[pos + 1] * 2 + 3;
						break;
					case 24:
						if (tokens[pos + 1] == 25)
						{
							pos += 14;
						}
						else if (tokens[pos + 1] == 29)
						{
							pos += 6;
						}
						else
						{
							pos++;
						}
						break;
					case 25:
						pos += tokens[pos + 1] == 4 ? BitConverter.ToUInt16(tokens, pos + 2) + 5 : 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						{
							int nameIndex = BitConverter.ToUInt16(tokens, pos + 1) - 1;
							// names is keyed by the 0-based index. The presence of a key alone
							// makes the formula count as referencing the cell.
							if (names[nameIndex] != null)
							{
								return true;
							}
							pos += 5;
							break;
						}
					case 36: case 68: case 100:
						if (sameSheet)
						{
							firstRow = BitConverter.ToUInt16(tokens, pos + 1);
							firstColumn = tokens[pos + 3];
							if (firstRow == row && firstColumn == column)
							{
								return true;
							}
						}
						pos += 5;
						break;
					case 37: case 69: case 101:
						if (sameSheet)
						{
							firstRow = BitConverter.ToUInt16(tokens, pos + 1);
							lastRow = BitConverter.ToUInt16(tokens, pos + 3);
							firstColumn = tokens[pos + 5];
							lastColumn = tokens[pos + 7];
							// Bounds are inclusive: an area over rows 2..5 and columns 1..3
							// contains (4, 2) and (5, 3) but not (6, 2).
							if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
							{
								return true;
							}
						}
						pos += 9;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 60: case 92: case 124:
						pos += 7;
						break;
					case 42: case 74: case 106:
						pos += 5;
						break;
					case 43: case 75: case 107:
						pos += 9;
						break;
					case 44: case 76: case 108:
						if (sameSheet)
						{
							// For the 44 family, the stored row and column are resolved against
							// baseRow and baseColumn using the flag byte at +4 before comparison.
							firstRow = axa.OffsetCalculator.ReadRow(tokens, pos + 1, baseRow, tokens[pos + 4]);
							firstColumn = axa.OffsetCalculator.ReadColumn(tokens, pos + 3, baseColumn, tokens[pos + 4]);
							if (firstRow == row && firstColumn == column)
							{
								return true;
							}
						}
						pos += 5;
						break;
					case 45: case 77: case 109:
						if (sameSheet)
						{
							firstRow = axa.OffsetCalculator.ReadRow(tokens, pos + 1, baseRow, tokens[pos + 6]);
							lastRow = axa.OffsetCalculator.ReadRow(tokens, pos + 3, baseRow, tokens[pos + 8]);
							firstColumn = axa.OffsetCalculator.ReadColumn(tokens, pos + 5, baseColumn, tokens[pos + 6]);
							lastColumn = axa.OffsetCalculator.ReadColumn(tokens, pos + 7, baseColumn, tokens[pos + 8]);
							if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
							{
								return true;
							}
						}
						pos += 9;
						break;
					case 58: case 90: case 122:
						// The reference index is compared as a number with sheetReference, without
						// resolving either to a sheet.
						if (BitConverter.ToUInt16(tokens, pos + 1) == sheetReference)
						{
							firstRow = BitConverter.ToUInt16(tokens, pos + 3);
							firstColumn = tokens[pos + 5];
							if (firstRow == row && firstColumn == column)
							{
								return true;
							}
						}
						pos += 7;
						break;
					case 59: case 91: case 123:
						if (BitConverter.ToUInt16(tokens, pos + 1) == sheetReference)
						{
							firstRow = BitConverter.ToUInt16(tokens, pos + 3);
							lastRow = BitConverter.ToUInt16(tokens, pos + 5);
							firstColumn = tokens[pos + 7];
							lastColumn = tokens[pos + 9];
							if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
							{
								return true;
							}
						}
						pos += 11;
						break;
					case 61: case 93: case 125:
						pos += 11;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true as soon as a sheet-qualified token (57, 58, 60 families at 7 bytes, 59 and
		/// 61 at 11) has a reference index that GetSheetAt maps to a book other than this one.
		/// Plain cell, area and name tokens are never external here.
		/// </summary>
		internal static bool HasExternalReference(byte[] tokens, int start, int end, Runtime2.Workbook2 book)
		{
			if (FeatureFlags.atbg(20240))
			{
				return false;
			}
			int pos = start;
			if (pos == -1)
			{
				pos = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (pos < end)
			{
				switch (tokens[pos])
				{
					case 1:
						pos += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
						pos += tokens[pos + 2] == 0 ? tokens[pos + 1] + 3 : tokens[pos + 1] * 2 + 3;
						break;
					case 25:
						pos += tokens[pos + 1] == 4 ? BitConverter.ToUInt16(tokens, pos + 2) + 5 : 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
					case 36: case 68: case 100:
					case 42: case 74: case 106:
					case 44: case 76: case 108:
						pos += 5;
						break;
					case 37: case 69: case 101:
					case 43: case 75: case 107:
					case 45: case 77: case 109:
						pos += 9;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 57: case 89: case 121:
					case 58: case 90: case 122:
					case 60: case 92: case 124:
						// GetSheetAt gives the book index behind the reference. Anything other
						// than this workbook's own index counts as external.
						if (book.ExternalSheets().GetSheetAt(BitConverter.ToUInt16(tokens, pos + 1)) != book.GetBookIndex())
						{
							return true;
						}
						pos += 7;
						break;
					case 59: case 91: case 123:
					case 61: case 93: case 125:
						if (book.ExternalSheets().GetSheetAt(BitConverter.ToUInt16(tokens, pos + 1)) != book.GetBookIndex())
						{
							return true;
						}
						pos += 11;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true when any name token's 0-based index maps to true in names, or when any
		/// sheet-qualified token's reference index is a key in references. Otherwise it scans to
		/// the end or the first unlisted code and returns false.
		/// </summary>
		internal static bool HasInvalidReference(byte[] tokens, int start, int end, Runtime2.Workbook2 book, Hashtable references, Hashtable names)
		{
			if (FeatureFlags.atbg(20244))
			{
				return false;
			}
			int pos = start;
			if (pos == -1)
			{
				pos = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (pos < end)
			{
				switch (tokens[pos])
				{
					case 1:
						pos += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
						pos += tokens[pos + 2] == 0 ? tokens[pos + 1] + 3 : tokens[pos + 1] * 2 + 3;
						break;
					case 25:
						pos += tokens[pos + 1] == 4 ? BitConverter.ToUInt16(tokens, pos + 2) + 5 : 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						{
							int nameIndex = BitConverter.ToUInt16(tokens, pos + 1) - 1;
							// A present name entry must be a bool, because the cast throws
							// InvalidCastException for any other value. A false value does not
							// count.
							if (names[nameIndex] != null && (bool)names[nameIndex])
							{
								return true;
							}
							pos += 5;
							break;
						}
					case 36: case 68: case 100:
					case 42: case 74: case 106:
					case 44: case 76: case 108:
						pos += 5;
						break;
					case 37: case 69: case 101:
					case 43: case 75: case 107:
					case 45: case 77: case 109:
						pos += 9;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 57: case 89: case 121:
					case 58: case 90: case 122:
					case 60: case 92: case 124:
						// The (int) cast makes the key a boxed int. A boxed ushort would not equal
						// int keys stored in the Hashtable.
						if (references[(int)BitConverter.ToUInt16(tokens, pos + 1)] != null)
						{
							return true;
						}
						pos += 7;
						break;
					case 59: case 91: case 123:
					case 61: case 93: case 125:
						if (references[(int)BitConverter.ToUInt16(tokens, pos + 1)] != null)
						{
							return true;
						}
						pos += 11;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Despite its name, it compares name indexes: true when a 35-family token at +1 or a
		/// 57-family token at +3 stores nameIndex + 1. Codes outside the listed cases, including
		/// code 1, end the scan with false.
		/// </summary>
		internal static bool ReferencesSheetIndex(byte[] tokens, int start, int end, int nameIndex)
		{
			if (FeatureFlags.atbg(20248))
			{
				return false;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
						if (BitConverter.ToUInt16(tokens, start + 1) - 1 == nameIndex)
						{
							return true;
						}
						start += 5;
						break;
					case 36: case 68: case 100:
					case 42: case 44: case 74: case 76: case 106: case 108:
						start += 5;
						break;
					case 40: case 72: case 104:
					case 58: case 60: case 90: case 92: case 122: case 124:
						start += 7;
						break;
					case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
						start += 9;
						break;
					case 57: case 89: case 121:
						if (BitConverter.ToUInt16(tokens, start + 3) - 1 == nameIndex)
						{
							return true;
						}
						start += 7;
						break;
					case 59: case 61: case 91: case 93: case 123: case 125:
						start += 11;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs only when the flag reports true. It sets used[i] for every 0-based name index i
		/// found in a 35-family or 57-family token. A stored 3 marks used[2]. Indexes outside the
		/// array are ignored, and entries are never cleared.
		/// </summary>
		internal static void MarkReferencedRows(byte[] tokens, int start, int end, bool[] used)
		{
			if (!FeatureFlags.atbg(20252))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
						{
							int index = BitConverter.ToUInt16(tokens, start + 1) - 1;
							if (index >= 0 && index < used.Length)
							{
								used[index] = true;
							}
							start += 5;
							break;
						}
					case 36: case 68: case 100:
					case 42: case 44: case 74: case 76: case 106: case 108:
						start += 5;
						break;
					case 40: case 72: case 104:
					case 58: case 60: case 90: case 92: case 122: case 124:
						start += 7;
						break;
					case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
						start += 9;
						break;
					case 57: case 89: case 121:
						{
							int index = BitConverter.ToUInt16(tokens, start + 3) - 1;
							if (index >= 0 && index < used.Length)
							{
								used[index] = true;
							}
							start += 7;
							break;
						}
					case 59: case 61: case 91: case 93: case 123: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Runs only when the flag reports true. It sets entries[i] to true for each referenced
		/// 0-based name index i that is already a key. Missing keys are ignored, because the
		/// SortedList indexer returns null for them, so the list never grows.
		/// </summary>
		internal static void MarkReferencedEntries(byte[] tokens, int start, int end, SortedList entries)
		{
			if (!FeatureFlags.atbg(20256))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
						{
							int index = BitConverter.ToUInt16(tokens, start + 1) - 1;
							if (entries[index] != null)
							{
								entries[index] = true;
							}
							start += 5;
							break;
						}
					case 36: case 68: case 100:
					case 42: case 44: case 74: case 76: case 106: case 108:
						start += 5;
						break;
					case 40: case 72: case 104:
					case 58: case 60: case 90: case 92: case 122: case 124:
						start += 7;
						break;
					case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
						start += 9;
						break;
					case 57: case 89: case 121:
						{
							int index = BitConverter.ToUInt16(tokens, start + 3) - 1;
							if (entries[index] != null)
							{
								entries[index] = true;
							}
							start += 7;
							break;
						}
					case 59: case 61: case 91: case 93: case 123: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Returns a list of Range2 objects, one for each plain cell or area token on worksheet and
		/// each 58 or 59 token whose sheet FindSingleCellIndex resolves within the workbook.
		/// Relative tokens, names and external names add nothing. Returns null when the flag check
		/// reports true, and the list built so far at the first unlisted code.
		/// </summary>
		internal static ArrayList ExtractReferenceRanges(byte[] tokens, int start, int end, Runtime2.Workbook2 book, Worksheet2 worksheet)
		{
			if (FeatureFlags.atbg(20260))
			{
				return null;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			ArrayList ranges = new ArrayList();
			Range2 range = null;
			while (start < end)
			{
				switch (tokens[start])
				{
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 42: case 74: case 106:
					case 44: case 76: case 108:
						start += 5;
						break;
					case 36: case 68: case 100:
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int column = tokens[start + 3];
							// A single cell becomes a 1-by-1 range at its row and column.
							range = new Range2(row, column, 1, 1, worksheet);
							ranges.Add(range);
							start += 5;
							break;
						}
					case 37: case 69: case 101:
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int lastRow = BitConverter.ToUInt16(tokens, start + 3);
							int column = tokens[start + 5];
							int lastColumn = tokens[start + 7];
							// The height and width are derived from the inclusive bounds: rows
							// 2..5 and columns 1..3 give Range2(2, 1, 4, 3).
							range = new Range2(row, column, lastRow - row + 1, lastColumn - column + 1, worksheet);
							ranges.Add(range);
							start += 9;
							break;
						}
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 43: case 75: case 107:
					case 45: case 77: case 109:
						start += 9;
						break;
					case 58: case 90: case 122:
						{
							int sheetReference = BitConverter.ToUInt16(tokens, start + 1);
							// FindSingleCellIndex turns the reference into a sheet index.
							// Out-of-range results add nothing instead of failing.
							int sheetIndex = book.ExternalSheets().FindSingleCellIndex(book, sheetReference);
							if (sheetIndex >= 0 && sheetIndex < book.Count)
							{
								int row = BitConverter.ToUInt16(tokens, start + 3);
								int column = tokens[start + 5];
								range = new Range2(row, column, 1, 1, book.GetSheet(sheetIndex).SheetData());
								ranges.Add(range);
							}
							start += 7;
							break;
						}
					case 59: case 91: case 123:
						{
							int sheetReference = BitConverter.ToUInt16(tokens, start + 1);
							int sheetIndex = book.ExternalSheets().FindSingleCellIndex(book, sheetReference);
							if (sheetIndex >= 0 && sheetIndex < book.Count)
							{
								int row = BitConverter.ToUInt16(tokens, start + 3);
								int lastRow = BitConverter.ToUInt16(tokens, start + 5);
								int column = tokens[start + 7];
								int lastColumn = tokens[start + 9];
								range = new Range2(row, column, lastRow - row + 1, lastColumn - column + 1, book.GetSheet(sheetIndex).SheetData());
								ranges.Add(range);
							}
							start += 11;
							break;
						}
					case 61: case 93: case 125:
						start += 11;
						break;
					default:
						return ranges;
				}
			}
			return ranges;
		}

		/// <summary>
		/// Rewrites name indexes through map (0-based old to 0-based new), storing new + 1. An
		/// empty or null map returns before any scanning. The 57 family is rewritten only when its
		/// reference belongs to this workbook.
		/// </summary>
		internal static void RenumberSharedIndices(byte[] tokens, int start, int end, Hashtable map, Runtime2.Workbook2 book)
		{
			if (FeatureFlags.atbg(20264))
			{
				return;
			}
			if (map == null || map.Count == 0)
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1: case 2:
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
						{
							int index = BitConverter.ToUInt16(tokens, start + 1) - 1;
							if (map[index] != null)
							{
								int newIndex = (int)map[index];
								// A mapped value equal to the old index, or negative, leaves the
								// token as it is.
								if (newIndex != index && newIndex >= 0)
								{
									Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, tokens, start + 1, 2);
								}
							}
							start += 5;
							break;
						}
					case 36: case 68: case 100:
					case 42: case 44: case 74: case 76: case 106: case 108:
						start += 5;
						break;
					case 40: case 72: case 104:
					case 58: case 60: case 90: case 92: case 122: case 124:
						start += 7;
						break;
					case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
						start += 9;
						break;
					case 57: case 89: case 121:
						{
							int index = BitConverter.ToUInt16(tokens, start + 3) - 1;
							int reference = BitConverter.ToUInt16(tokens, start + 1);
							// Both the map entry and the book check must pass, so external names
							// with a colliding index stay unchanged.
							if (map[index] != null && book.ExternalSheets().GetSheetAt(reference) == book.GetBookIndex())
							{
								int newIndex = (int)map[index];
								if (newIndex != index && newIndex >= 0)
								{
									Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, tokens, start + 3, 2);
								}
							}
							start += 7;
							break;
						}
					case 59: case 61: case 91: case 93: case 123: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Runs only when the flag reports true. Name indexes in the 35 and 57 families are
		/// remapped through nameMap, with no book check for 57. Reference indexes in the 58/60 and
		/// 59/61 families are remapped through referenceMap.
		/// </summary>
		internal static void RenumberIndexedReferences(byte[] tokens, int start, int end, Hashtable referenceMap, Hashtable nameMap)
		{
			if (!FeatureFlags.atbg(20268))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1: case 2:
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
						{
							int index = BitConverter.ToUInt16(tokens, start + 1) - 1;
							if (nameMap[index] != null)
							{
								int newIndex = (int)nameMap[index];
								if (newIndex != index && newIndex >= 0)
								{
									Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, tokens, start + 1, 2);
								}
							}
							start += 5;
							break;
						}
					case 36: case 68: case 100:
					case 42: case 44: case 74: case 76: case 106: case 108:
						start += 5;
						break;
					case 40: case 72: case 104:
						start += 7;
						break;
					case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
						start += 9;
						break;
					case 57: case 89: case 121:
						{
							int index = BitConverter.ToUInt16(tokens, start + 3) - 1;
							if (nameMap[index] != null)
							{
								int newIndex = (int)nameMap[index];
								if (newIndex != index && newIndex >= 0)
								{
									Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, tokens, start + 3, 2);
								}
							}
							start += 7;
							break;
						}
					case 58: case 60: case 90: case 92: case 122: case 124:
						{
							int reference = BitConverter.ToUInt16(tokens, start + 1);
							if (referenceMap[reference] != null)
							{
								reference = (int)referenceMap[reference];
							}
							else
							{
								// An unmapped reference index is reset to 0. Unlike
								// RemapTokenNames, there is no option to keep it.
								reference = 0;
							}
							Array.Copy(BitConverter.GetBytes((ushort)reference), 0, tokens, start + 1, 2);
							start += 7;
							break;
						}
					case 59: case 61: case 91: case 93: case 123: case 125:
						{
							int reference = BitConverter.ToUInt16(tokens, start + 1);
							if (referenceMap[reference] != null)
							{
								reference = (int)referenceMap[reference];
							}
							else
							{
								reference = 0;
							}
							Array.Copy(BitConverter.GetBytes((ushort)reference), 0, tokens, start + 1, 2);
							start += 11;
							break;
						}
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Turns 44-family tokens into the 36 family and 45-family tokens into the 37 family. It
		/// clears bit 8 of the code and adds rowOffset and columnOffset to each field whose flag
		/// marks it relative, wrapping past the top. The flag bytes themselves are kept. Codes
		/// outside the listed cases, including 1 and 2, end the scan.
		/// </summary>
		internal static void ClearTokenFlags(byte[] tokens, int start, int end, int rowOffset, int columnOffset)
		{
			if (FeatureFlags.atbg(20272))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 36: case 68: case 100:
					case 42: case 74: case 106:
						start += 5;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 58: case 60: case 90: case 92: case 122: case 124:
						start += 7;
						break;
					case 37: case 43: case 69: case 75: case 101: case 107:
						start += 9;
						break;
					case 44: case 76: case 108:
						// Clearing bit 8 gives 44 → 36, 76 → 68 and 108 → 100. The token keeps its
						// five-byte size.
						tokens[start] &= 247;
						if ((tokens[start + 4] & 128) != 0)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1) + rowOffset;
							if (row > 65535)
							{
								// The row wraps at 65536, so a stored 65535 (one row back) with
								// rowOffset 10 gives 65545 - 65536 = 9.
								row -= 65536;
							}
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
						}
						if ((tokens[start + 4] & 64) != 0)
						{
							int column = tokens[start + 3] + columnOffset;
							if (column > 255)
							{
								// The column wraps at 256, so stored 255 with columnOffset 3 gives
								// 258 - 256 = 2.
								column -= 256;
							}
							tokens[start + 3] = (byte)column;
						}
						start += 5;
						break;
					case 45: case 77: case 109:
						tokens[start] &= 247;
						if ((tokens[start + 6] & 128) != 0)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1) + rowOffset;
							if (row > 65535)
							{
								row -= 65536;
							}
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
						}
						if ((tokens[start + 6] & 64) != 0)
						{
							int column = tokens[start + 5] + columnOffset;
							if (column > 255)
							{
								column -= 256;
							}
							tokens[start + 5] = (byte)column;
						}
						if ((tokens[start + 8] & 128) != 0)
						{
							int row = BitConverter.ToUInt16(tokens, start + 3) + rowOffset;
							if (row > 65535)
							{
								row -= 65536;
							}
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 3, 2);
						}
						if ((tokens[start + 8] & 64) != 0)
						{
							int column = tokens[start + 7] + columnOffset;
							if (column > 255)
							{
								column -= 256;
							}
							tokens[start + 7] = (byte)column;
						}
						start += 9;
						break;
					case 59: case 61: case 91: case 93: case 123: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Runs only when the flag reports true and delta is not zero. It moves rows at or after
		/// area.RowStart by delta for references inside area's column span. Code 1 and the 58/59
		/// families (this sheet only) are handled whatever includeRanges is. The 36, 37 and 43
		/// families are handled only when it is true.
		/// </summary>
		internal static void ShiftRangeCoordinates(Extent area, int delta, Sheet sheet, bool includeRanges, byte[] tokens, int start, int end)
		{
			if (!FeatureFlags.atbg(20276))
			{
				return;
			}
			if (delta == 0)
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1:
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int column = tokens[start + 3];
							if (row >= area.RowStart && column >= area.ColumnStart && column <= area.ColumnEnd)
							{
								row += delta;
								// BitConverter.GetBytes on an int yields four bytes, of which the
								// first two are copied. A start row has no upper clamp, while a
								// range's last row is capped at 65535.
								Array.Copy(BitConverter.GetBytes(row), 0, tokens, start + 1, 2);
							}
							start += 5;
							break;
						}
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 42: case 44: case 74: case 76: case 106: case 108:
						start += 5;
						break;
					case 36: case 68: case 100:
						if (includeRanges)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int column = tokens[start + 3];
							if (row >= area.RowStart && column >= area.ColumnStart && column <= area.ColumnEnd)
							{
								row += delta;
								Array.Copy(BitConverter.GetBytes(row), 0, tokens, start + 1, 2);
							}
						}
						start += 5;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 37: case 43: case 69: case 75: case 101: case 107:
						if (includeRanges)
						{
							int column = tokens[start + 5];
							int lastColumn = tokens[start + 7];
							// A range moves only when area's columns cover all of its columns.
							// Partial overlap leaves it unchanged. With area from row 5 over
							// columns 0..3 and delta 2, rows 3..7 over columns 1..2 become 3..9.
							if (area.ColumnStart <= column && area.ColumnEnd >= lastColumn)
							{
								int row = BitConverter.ToUInt16(tokens, start + 1);
								if (row >= area.RowStart)
								{
									row += delta;
									Array.Copy(BitConverter.GetBytes(row), 0, tokens, start + 1, 2);
								}
								row = BitConverter.ToUInt16(tokens, start + 3);
								if (row >= area.RowStart)
								{
									row += delta;
									if (row > 65535)
									{
										row = 65535;
									}
									Array.Copy(BitConverter.GetBytes(row), 0, tokens, start + 3, 2);
								}
							}
						}
						start += 9;
						break;
					case 45: case 77: case 109:
						start += 9;
						break;
					case 58: case 90: case 122:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 7;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							int column = tokens[start + 5];
							if (row >= area.RowStart && column >= area.ColumnStart && column <= area.ColumnEnd)
							{
								row += delta;
								Array.Copy(BitConverter.GetBytes(row), 0, tokens, start + 3, 2);
							}
							start += 7;
						}
						break;
					case 59: case 91: case 123:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 11;
						}
						else
						{
							int column = tokens[start + 7];
							int lastColumn = tokens[start + 9];
							if (area.ColumnStart <= column && area.ColumnEnd >= lastColumn)
							{
								int row = BitConverter.ToUInt16(tokens, start + 3);
								if (row >= area.RowStart)
								{
									row += delta;
									Array.Copy(BitConverter.GetBytes(row), 0, tokens, start + 3, 2);
								}
								row = BitConverter.ToUInt16(tokens, start + 5);
								if (row >= area.RowStart)
								{
									row += delta;
									if (row > 65535)
									{
										row = 65535;
									}
									Array.Copy(BitConverter.GetBytes(row), 0, tokens, start + 5, 2);
								}
							}
							start += 11;
						}
						break;
					case 61: case 93: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Runs only when the flag check reports false and count is not zero. Within area's column
		/// span, single cells after area.RowEnd move up by count, and cells inside area are
		/// invalidated. Ranges go through SubtractRangeLeft. Code 1 is only skipped, and the 58/59
		/// families are handled for this sheet whatever includeRanges is.
		/// </summary>
		internal static void TrimRangeCoordinates(Extent area, int count, Sheet sheet, bool includeRanges, byte[] tokens, int start, int end)
		{
			if (FeatureFlags.atbg(20280))
			{
				return;
			}
			if (count == 0)
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1:
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 42: case 44: case 74: case 76: case 106: case 108:
						start += 5;
						break;
					case 36: case 68: case 100:
						if (includeRanges)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int column = tokens[start + 3];
							if (column >= area.ColumnStart && column <= area.ColumnEnd)
							{
								// With area rows 5..7 and count 3, row 9 becomes 6, row 6 is
								// invalidated (36→42) and row 4 stays.
								if (row > area.RowEnd)
								{
									row -= count;
									Array.Copy(BitConverter.GetBytes(row), 0, tokens, start + 1, 2);
								}
								else if (row >= area.RowStart)
								{
									tokens[start] += 6;
								}
							}
						}
						start += 5;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 37: case 43: case 69: case 75: case 101: case 107:
						if (includeRanges)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int column = tokens[start + 5];
							int lastRow = BitConverter.ToUInt16(tokens, start + 3);
							int lastColumn = tokens[start + 7];
							bool changed;
							bool removed;
							// The returned bounds are used only when changed is set. The row bytes
							// are written only if they differ, while the column bytes are
							// rewritten from the result every time.
							Extent result = SubtractRangeLeft(area, count, row, column, lastRow, lastColumn, out changed, out removed);
							if (removed)
							{
								tokens[start] += 6;
							}
							else if (changed)
							{
								if (result.RowStart != row)
								{
									Array.Copy(BitConverter.GetBytes((ushort)result.RowStart), 0, tokens, start + 1, 2);
								}
								if (result.RowEnd != lastRow)
								{
									Array.Copy(BitConverter.GetBytes((ushort)result.RowEnd), 0, tokens, start + 3, 2);
								}
								tokens[start + 5] = (byte)result.ColumnStart;
								tokens[start + 7] = (byte)result.ColumnEnd;
							}
						}
						start += 9;
						break;
					case 45: case 77: case 109:
						start += 9;
						break;
					case 58: case 90: case 122:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 7;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							int column = tokens[start + 5];
							if (column >= area.ColumnStart && column <= area.ColumnEnd)
							{
								if (row > area.RowEnd)
								{
									row -= count;
									Array.Copy(BitConverter.GetBytes(row), 0, tokens, start + 3, 2);
								}
								else if (row >= area.RowStart)
								{
									tokens[start] += 2;
								}
							}
							start += 7;
						}
						break;
					case 59: case 91: case 123:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 11;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							int column = tokens[start + 7];
							int lastRow = BitConverter.ToUInt16(tokens, start + 5);
							int lastColumn = tokens[start + 9];
							bool changed;
							bool removed;
							Extent result = SubtractRangeLeft(area, count, row, column, lastRow, lastColumn, out changed, out removed);
							if (removed)
							{
								tokens[start] += 2;
							}
							else if (changed)
							{
								if (result.RowStart != row)
								{
									Array.Copy(BitConverter.GetBytes((ushort)result.RowStart), 0, tokens, start + 3, 2);
								}
								if (result.RowEnd != lastRow)
								{
									Array.Copy(BitConverter.GetBytes((ushort)result.RowEnd), 0, tokens, start + 5, 2);
								}
								tokens[start + 7] = (byte)result.ColumnStart;
								tokens[start + 9] = (byte)result.ColumnEnd;
							}
							start += 11;
						}
						break;
					case 61: case 93: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Runs only when the flag reports true. For references whose rows lie in area and whose
		/// column is at or after area.ColumnStart, it moves columns by delta. Single cells, code 1
		/// included and gated by includeRanges, are cast to a byte without a clamp, so 250 + 10
		/// becomes 4. Ranges need their rows fully inside area, and each column is capped at 255.
		/// </summary>
		internal static void ClampRangeCoordinates(Extent area, int delta, Sheet sheet, bool includeRanges, byte[] tokens, int start, int end, int unused1, int unused2, int unused3)
		{
			if (!FeatureFlags.atbg(20284))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1:
					case 36: case 68: case 100:
						if (includeRanges)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int column = tokens[start + 3];
							if (row >= area.RowStart && row <= area.RowEnd && column >= area.ColumnStart)
							{
								column += delta;
								tokens[start + 3] = (byte)column;
							}
						}
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 42: case 44: case 74: case 76: case 106: case 108:
						start += 5;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 37: case 43: case 69: case 75: case 101: case 107:
						if (includeRanges)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int lastRow = BitConverter.ToUInt16(tokens, start + 3);
							// An area is adjusted only when area's rows cover all of its rows.
							// Each end column at or after ColumnStart moves separately.
							if (area.RowStart <= row && area.RowEnd >= lastRow)
							{
								int column = tokens[start + 5];
								if (column >= area.ColumnStart)
								{
									column += delta;
									if (column > 255)
									{
										column = 255;
									}
									tokens[start + 5] = (byte)column;
								}
								column = tokens[start + 7];
								if (column >= area.ColumnStart)
								{
									column += delta;
									if (column > 255)
									{
										column = 255;
									}
									tokens[start + 7] = (byte)column;
								}
							}
						}
						start += 9;
						break;
					case 45: case 77: case 109:
						start += 9;
						break;
					case 58: case 90: case 122:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 7;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							int column = tokens[start + 5];
							if (row >= area.RowStart && row <= area.RowEnd && column >= area.ColumnStart)
							{
								column += delta;
								tokens[start + 5] = (byte)column;
							}
							start += 7;
						}
						break;
					case 59: case 91: case 123:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 11;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							int lastRow = BitConverter.ToUInt16(tokens, start + 5);
							if (area.RowStart <= row && area.RowEnd >= lastRow)
							{
								int column = tokens[start + 7];
								if (column >= area.ColumnStart)
								{
									column += delta;
									if (column > 255)
									{
										column = 255;
									}
									tokens[start + 7] = (byte)column;
								}
								column = tokens[start + 9];
								if (column >= area.ColumnStart)
								{
									column += delta;
									if (column > 255)
									{
										column = 255;
									}
									tokens[start + 9] = (byte)column;
								}
							}
							start += 11;
						}
						break;
					case 61: case 93: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Computes new bounds for a range when count rows covered by area are removed. It returns
		/// the unchanged default with changed false, removed true, or the new bounds with changed
		/// true. When the flag check reports true, every call skips straight to shifting both rows
		/// up by count.
		/// </summary>
		internal static Extent SubtractRangeLeft(Extent area, int count, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
		{
			Extent result = default(Extent);
			changed = false;
			removed = false;
			if (!FeatureFlags.atbg(20288))
			{
				// The area lies wholly right of the range, so nothing changes.
				if (area.ColumnStart > lastColumn)
				{
					return result;
				}
				// The area starts inside the range's columns. Only if it reaches the last column
				// and covers all rows does the range keep its left part: columns 1..5 with area
				// 3..9 become 1..2.
				if (area.ColumnStart > firstColumn)
				{
					if (area.ColumnEnd < lastColumn || area.RowStart > firstRow || area.RowEnd < lastRow)
					{
						return result;
					}
					changed = true;
					result.RowStart = firstRow;
					result.RowEnd = lastRow;
					result.ColumnStart = firstColumn;
					result.ColumnEnd = area.ColumnStart - 1;
					return result;
				}
				// The area lies wholly left of the range, so nothing changes.
				if (area.ColumnEnd < firstColumn)
				{
					return result;
				}
				// The area covers the range's left columns and all its rows, so the columns after
				// area.ColumnEnd are kept: columns 1..5 with area 0..2 become 3..5.
				if (area.ColumnEnd < lastColumn)
				{
					if (area.RowStart > firstRow || area.RowEnd < lastRow)
					{
						return result;
					}
					changed = true;
					result.RowStart = firstRow;
					result.RowEnd = lastRow;
					result.ColumnStart = area.ColumnEnd + 1;
					result.ColumnEnd = lastColumn;
					return result;
				}
				// From here the area's columns cover the range's columns, and the area reaches at
				// least the range's first row.
				if (area.RowEnd >= firstRow)
				{
					// The area ends inside the range. The end moves up by count and the start
					// becomes area.RowStart if that is earlier: rows 2..9 with area 3..4 and count
					// 2 become 2..7.
					if (area.RowEnd < lastRow)
					{
						changed = true;
						if (area.RowStart <= firstRow)
						{
							result.RowStart = area.RowStart;
						}
						else
						{
							result.RowStart = firstRow;
						}
						result.RowEnd = lastRow - count;
						result.ColumnStart = firstColumn;
						result.ColumnEnd = lastColumn;
						return result;
					}
					// The area covers every row of the range, so the caller is told to invalidate
					// the token.
					if (area.RowStart <= firstRow)
					{
						removed = true;
						return result;
					}
					// The area starts inside the range and runs past its end, so only the rows
					// above it remain: rows 2..9 with area 6..12 become 2..5.
					if (area.RowStart <= lastRow)
					{
						changed = true;
						result.RowStart = firstRow;
						result.RowEnd = area.RowStart - 1;
						result.ColumnStart = firstColumn;
						result.ColumnEnd = lastColumn;
						return result;
					}
					return result;
				}
			}
			// Reached when the area ends above the range's first row (or the flag is set). Both
			// rows move up by count: rows 6..9 with area 3..4 and count 2 become 4..7.
			changed = true;
			result.RowStart = firstRow - count;
			result.RowEnd = lastRow - count;
			result.ColumnStart = firstColumn;
			result.ColumnEnd = lastColumn;
			return result;
		}

		/// <summary>
		/// Same case analysis as SubtractRangeLeft with rows and columns exchanged. Removing count
		/// columns covered by area trims, removes or shifts the range's columns to the left. When
		/// the flag check reports true, both columns always shift by count.
		/// </summary>
		internal static Extent SubtractRangeRight(Extent area, int count, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
		{
			Extent result = default(Extent);
			changed = false;
			removed = false;
			if (!FeatureFlags.atbg(20292))
			{
				if (area.RowStart > lastRow)
				{
					return result;
				}
				// The area starts inside the range's rows. If it covers the rest of the rows and
				// all columns, the range keeps the rows above it: rows 1..5 with area rows 3..9
				// become 1..2.
				if (area.RowStart > firstRow)
				{
					if (area.RowEnd < lastRow || area.ColumnStart > firstColumn || area.ColumnEnd < lastColumn)
					{
						return result;
					}
					changed = true;
					result.RowStart = firstRow;
					result.RowEnd = area.RowStart - 1;
					result.ColumnStart = firstColumn;
					result.ColumnEnd = lastColumn;
					return result;
				}
				if (area.RowEnd < firstRow)
				{
					return result;
				}
				// The area covers the top rows and all columns, so rows after area.RowEnd remain:
				// rows 1..5 with area rows 0..2 become 3..5.
				if (area.RowEnd < lastRow)
				{
					if (area.ColumnStart > firstColumn || area.ColumnEnd < lastColumn)
					{
						return result;
					}
					changed = true;
					result.RowStart = area.RowEnd + 1;
					result.RowEnd = lastRow;
					result.ColumnStart = firstColumn;
					result.ColumnEnd = lastColumn;
					return result;
				}
				if (area.ColumnEnd >= firstColumn)
				{
					// The area ends inside the range's columns. The last column moves left by
					// count and the first becomes area.ColumnStart if earlier: columns 2..9 with
					// area 3..4 and count 2 become 2..7.
					if (area.ColumnEnd < lastColumn)
					{
						changed = true;
						result.RowStart = firstRow;
						result.RowEnd = lastRow;
						if (area.ColumnStart <= firstColumn)
						{
							result.ColumnStart = area.ColumnStart;
						}
						else
						{
							result.ColumnStart = firstColumn;
						}
						result.ColumnEnd = lastColumn - count;
						return result;
					}
					if (area.ColumnStart <= firstColumn)
					{
						removed = true;
						return result;
					}
					if (area.ColumnStart <= lastColumn)
					{
						changed = true;
						result.RowStart = firstRow;
						result.RowEnd = lastRow;
						result.ColumnStart = firstColumn;
						result.ColumnEnd = area.ColumnStart - 1;
						return result;
					}
					return result;
				}
			}
			// The area lies left of the range (or the flag is set), so both columns move left by
			// count: columns 6..9 with area 3..4 and count 2 become 4..7.
			changed = true;
			result.RowStart = firstRow;
			result.RowEnd = lastRow;
			result.ColumnStart = firstColumn - count;
			result.ColumnEnd = lastColumn - count;
			return result;
		}

		/// <summary>
		/// Runs only when the flag reports true. Column counterpart of TrimRangeCoordinates for
		/// rows in area: cells after area.ColumnEnd move left by count, cells inside area are
		/// invalidated, and ranges go through SubtractRangeRight. The 58/59 families are handled
		/// for this sheet whatever includeRanges is.
		/// </summary>
		internal static void AdjustRangesOnDelete(Extent area, int count, Sheet sheet, bool includeRanges, byte[] tokens, int start, int end)
		{
			if (!FeatureFlags.atbg(20296))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1:
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 42: case 44: case 74: case 76: case 106: case 108:
						start += 5;
						break;
					case 36: case 68: case 100:
						if (includeRanges)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int column = tokens[start + 3];
							if (row >= area.RowStart && row <= area.RowEnd)
							{
								// With area columns 3..4 and count 2, a cell in the area's rows at
								// column 6 becomes 4, column 3 is invalidated (36→42) and column 1
								// stays.
								if (column > area.ColumnEnd)
								{
									column -= count;
									tokens[start + 3] = (byte)column;
								}
								else if (column >= area.ColumnStart)
								{
									tokens[start] += 6;
								}
							}
						}
						start += 5;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 37: case 43: case 69: case 75: case 101: case 107:
						if (includeRanges)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int column = tokens[start + 5];
							int lastRow = BitConverter.ToUInt16(tokens, start + 3);
							int lastColumn = tokens[start + 7];
							bool changed;
							bool removed;
							Extent result = SubtractRangeRight(area, count, row, column, lastRow, lastColumn, out changed, out removed);
							if (removed)
							{
								tokens[start] += 6;
							}
							else if (changed)
							{
								if (row != result.RowStart)
								{
									Array.Copy(BitConverter.GetBytes((ushort)result.RowStart), 0, tokens, start + 1, 2);
								}
								if (lastRow != result.RowEnd)
								{
									Array.Copy(BitConverter.GetBytes((ushort)result.RowEnd), 0, tokens, start + 3, 2);
								}
								tokens[start + 5] = (byte)result.ColumnStart;
								tokens[start + 7] = (byte)result.ColumnEnd;
							}
						}
						start += 9;
						break;
					case 45: case 77: case 109:
						start += 9;
						break;
					case 58: case 90: case 122:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 7;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							int column = tokens[start + 5];
							// The extra column >= ColumnStart test makes columns left of the area
							// fall out before the inner checks.
							if (row >= area.RowStart && row <= area.RowEnd && column >= area.ColumnStart)
							{
								if (column > area.ColumnEnd)
								{
									column -= count;
									tokens[start + 5] = (byte)column;
								}
								else if (column >= area.ColumnStart)
								{
									tokens[start] += 2;
								}
							}
							start += 7;
						}
						break;
					case 59: case 91: case 123:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 11;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							int column = tokens[start + 7];
							int lastRow = BitConverter.ToUInt16(tokens, start + 5);
							int lastColumn = tokens[start + 9];
							bool changed;
							bool removed;
							Extent result = SubtractRangeRight(area, count, row, column, lastRow, lastColumn, out changed, out removed);
							if (removed)
							{
								tokens[start] += 2;
							}
							else if (changed)
							{
								if (row != result.RowStart)
								{
									Array.Copy(BitConverter.GetBytes((ushort)result.RowStart), 0, tokens, start + 3, 2);
								}
								if (lastRow != result.RowEnd)
								{
									Array.Copy(BitConverter.GetBytes((ushort)result.RowEnd), 0, tokens, start + 5, 2);
								}
								tokens[start + 7] = (byte)result.ColumnStart;
								tokens[start + 9] = (byte)result.ColumnEnd;
							}
							start += 11;
						}
						break;
					case 61: case 93: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Runs only when the flag check reports false. References wholly inside source are moved
		/// to the same relative place at (targetRow, targetColumn). References wholly inside the
		/// destination block but not in source are invalidated. All others, partial overlaps
		/// included, stay unchanged. The 58/59 families are handled for this sheet whatever
		/// includeRanges is.
		/// </summary>
		internal static void MoveRangeTokens(Extent source, int targetRow, int targetColumn, Sheet sheet, bool includeRanges, byte[] tokens, int start, int end)
		{
			if (FeatureFlags.atbg(20300))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			// The destination's last row and column keep source's size: source rows 2..4 moved to
			// row 10 end at row 12.
			int lastTargetRow = targetRow + source.RowEnd - source.RowStart;
			int lastTargetColumn = targetColumn + source.ColumnEnd - source.ColumnStart;
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1: case 2:
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 42: case 44: case 74: case 76: case 106: case 108:
						start += 5;
						break;
					case 36: case 68: case 100:
						if (includeRanges)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int column = tokens[start + 3];
							if (row >= source.RowStart && row <= source.RowEnd && column >= source.ColumnStart && column <= source.ColumnEnd)
							{
								// Each coordinate keeps its offset from source's corner: row 3 in
								// source rows 2..4 moved to row 10 becomes 11, and column 1 with
								// source column 1 moved to column 3 becomes 3.
								row = targetRow + row - source.RowStart;
								column = targetColumn + column - source.ColumnStart;
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
								tokens[start + 3] = (byte)column;
							}
							else if (row >= targetRow && row <= lastTargetRow && column >= targetColumn && column <= lastTargetColumn)
							{
								tokens[start] += 6;
							}
						}
						start += 5;
						break;
					case 37: case 69: case 101:
						if (includeRanges)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							int column = tokens[start + 5];
							int lastRow = BitConverter.ToUInt16(tokens, start + 3);
							int lastColumn = tokens[start + 7];
							// Only areas wholly inside source are moved. One that overlaps source
							// and the destination only in part is left unchanged.
							if (row >= source.RowStart && lastRow <= source.RowEnd && column >= source.ColumnStart && lastColumn <= source.ColumnEnd)
							{
								row = targetRow + row - source.RowStart;
								column = targetColumn + column - source.ColumnStart;
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 1, 2);
								tokens[start + 5] = (byte)column;
								lastRow = targetRow + lastRow - source.RowStart;
								lastColumn = targetColumn + lastColumn - source.ColumnStart;
								Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, start + 3, 2);
								tokens[start + 7] = (byte)lastColumn;
							}
							else if (row >= targetRow && lastRow <= lastTargetRow && column >= targetColumn && lastColumn <= lastTargetColumn)
							{
								tokens[start] += 6;
							}
						}
						start += 9;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 43: case 75: case 107:
					case 45: case 77: case 109:
						start += 9;
						break;
					case 58: case 90: case 122:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 7;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							int column = tokens[start + 5];
							if (row >= source.RowStart && row <= source.RowEnd && column >= source.ColumnStart && column <= source.ColumnEnd)
							{
								row = targetRow + row - source.RowStart;
								column = targetColumn + column - source.ColumnStart;
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 3, 2);
								tokens[start + 5] = (byte)column;
							}
							else if (row >= targetRow && row <= lastTargetRow && column >= targetColumn && column <= lastTargetColumn)
							{
								tokens[start] += 2;
							}
							start += 7;
						}
						break;
					case 59: case 91: case 123:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 11;
						}
						else
						{
							int row = BitConverter.ToUInt16(tokens, start + 3);
							int column = tokens[start + 7];
							int lastRow = BitConverter.ToUInt16(tokens, start + 5);
							int lastColumn = tokens[start + 9];
							if (row >= source.RowStart && lastRow <= source.RowEnd && column >= source.ColumnStart && lastColumn <= source.ColumnEnd)
							{
								row = targetRow + row - source.RowStart;
								column = targetColumn + column - source.ColumnStart;
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 3, 2);
								tokens[start + 7] = (byte)column;
								lastRow = targetRow + lastRow - source.RowStart;
								lastColumn = targetColumn + lastColumn - source.ColumnStart;
								Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, start + 5, 2);
								tokens[start + 9] = (byte)lastColumn;
							}
							else if (row >= targetRow && lastRow <= lastTargetRow && column >= targetColumn && lastColumn <= lastTargetColumn)
							{
								tokens[start] += 2;
							}
							start += 11;
						}
						break;
					case 61: case 93: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Returns true when a 44-family token with a row-relative flag stores a non-zero row that,
		/// plus rowOffset, falls inside area's rows. Column fields and 45-family tokens are not
		/// checked. With rowOffset 5, stored 3 gives 8, which lies in area rows 6..10.
		/// </summary>
		internal static bool ReferencesRange(byte[] tokens, int start, int end, int rowOffset, int columnOffset, Extent area)
		{
			if (FeatureFlags.atbg(20304))
			{
				return false;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1: case 2:
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 4) + 4 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 36: case 68: case 100:
					case 42: case 74: case 106:
						start += 5;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 58: case 90: case 122:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 37: case 43: case 69: case 75: case 101: case 107:
					case 45: case 77: case 109:
						start += 9;
						break;
					case 44: case 76: case 108:
						if ((tokens[start + 4] & 128) != 0)
						{
							int row = BitConverter.ToUInt16(tokens, start + 1);
							// A stored row of 0 is ignored, as is any sum reaching 65535 or more.
							if (row != 0 && row + rowOffset < 65535)
							{
								int shifted = row + rowOffset;
								if (shifted >= area.RowStart && shifted <= area.RowEnd)
								{
									return true;
								}
							}
						}
						start += 5;
						break;
					case 59: case 91: case 123:
					case 61: case 93: case 125:
						start += 11;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true as soon as a 44- or 45-family token appears before the stream ends or hits
		/// an unlisted code. These are the tokens ClearTokenFlags converts.
		/// </summary>
		internal static bool ContainsSpecialToken(byte[] tokens, int start, int end)
		{
			if (FeatureFlags.atbg(20308))
			{
				return false;
			}
			if (start == -1)
			{
				start = 2;
				end = BitConverter.ToUInt16(tokens, 0) + 2;
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1: case 2:
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 4) + 4 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 36: case 68: case 100:
					case 42: case 74: case 106:
						start += 5;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 58: case 90: case 122:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 37: case 43: case 69: case 75: case 101: case 107:
						start += 9;
						break;
					case 59: case 91: case 123:
					case 61: case 93: case 125:
						start += 11;
						break;
					case 44: case 45: case 76: case 77: case 108: case 109:
						return true;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs only when the flag reports true. It moves the end of ranges whose last row equals
		/// matchRow (rows true) or whose last column equals matchColumn (rows false) by delta, and
		/// never touches the first row or column. Rows 2..5 with matchRow 5 and delta 3 become
		/// 2..8.
		/// </summary>
		internal static void OffsetSheetIndices(Sheet sheet, bool enabled, int matchRow, int matchColumn, bool rows, int delta, int start, int end, byte[] tokens)
		{
			if (!FeatureFlags.atbg(20312))
			{
				return;
			}
			if (start == -1)
			{
				start = 2;
				end = 2 + BitConverter.ToUInt16(tokens, 0);
			}
			while (start < end)
			{
				switch (tokens[start])
				{
					case 1:
						start += 5;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						start++;
						break;
					case 23:
						start += tokens[start + 2] == 0 ? tokens[start + 1] + 3 : tokens[start + 1] * 2 + 3;
						break;
					case 25:
						start += tokens[start + 1] == 4 ? BitConverter.ToUInt16(tokens, start + 2) + 5 : 4;
						break;
					case 28: case 29:
						start += 2;
						break;
					case 31:
						start += 9;
						break;
					case 32: case 64: case 96:
						start += 8;
						break;
					case 30: case 33: case 65: case 97:
					case 41: case 73: case 105:
						start += 3;
						break;
					case 34: case 66: case 98:
						start += 4;
						break;
					case 35: case 67: case 99:
					case 36: case 68: case 100:
					case 42: case 74: case 106:
					case 44: case 76: case 108:
						start += 5;
						break;
					case 37: case 69: case 101:
						// The 37 family is adjusted only when enabled is true. The 59 family below
						// is adjusted whenever its reference resolves to this sheet, whatever
						// enabled is.
						if (enabled)
						{
							if (rows)
							{
								int row = BitConverter.ToUInt16(tokens, start + 3);
								if (row == matchRow)
								{
									row += delta;
									Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 3, 2);
								}
							}
							else
							{
								int column = tokens[start + 7];
								if (column == matchColumn)
								{
									column += delta;
									// The byte cast keeps the low eight bits, so a column moved
									// past 255 wraps.
									tokens[start + 7] = (byte)column;
								}
							}
						}
						start += 9;
						break;
					case 40: case 72: case 104:
					case 57: case 89: case 121:
					case 58: case 90: case 122:
					case 60: case 92: case 124:
						start += 7;
						break;
					case 43: case 75: case 107:
					case 45: case 77: case 109:
						start += 9;
						break;
					case 59: case 91: case 123:
						if (sheet.Book().ExternalSheets().GetFirstAt(BitConverter.ToUInt16(tokens, start + 1)) != sheet.SheetIndex())
						{
							start += 11;
						}
						else
						{
							if (rows)
							{
								int row = BitConverter.ToUInt16(tokens, start + 5);
								if (row == matchRow)
								{
									row += delta;
									Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, start + 5, 2);
								}
							}
							else
							{
								int column = tokens[start + 9];
								if (column == matchColumn)
								{
									column += delta;
									tokens[start + 9] = (byte)column;
								}
							}
							start += 11;
						}
						break;
					case 61: case 93: case 125:
						start += 11;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Bit 128 of a flag byte marks the row as relative. The readers here test it on the byte
		/// after a cell's column or after each end of an area.
		/// </summary>
		internal static bool IsRowRelative(byte flags)
		{
			return (flags & 128) != 0;
		}

		/// <summary>
		/// Bit 64 of the same flag byte marks the column as relative.
		/// </summary>
		internal static bool IsColumnRelative(byte flags)
		{
			return (flags & 64) != 0;
		}

		/// <summary>
		/// Shifts value by delta only when it is at or after threshold. It returns true when the
		/// shift lands it before threshold, meaning the caller should invalidate, and otherwise
		/// caps it at maximum. With threshold 5 and delta -3: 6 gives 3 (true), 9 gives 6 (false),
		/// and 4 is left alone.
		/// </summary>
		internal static bool ShiftCoordinateClamped(int threshold, int delta, ref int value, int maximum)
		{
			if (value >= threshold)
			{
				value = value + delta;
				if (value < threshold)
				{
					return true;
				}
				if (value > maximum)
				{
					value = maximum;
				}
			}
			return false;
		}

		/// <summary>
		/// Shifts a first/last pair and returns true when last ends up before first. A first at or
		/// after threshold moves and is then held between threshold and maximum. A last before
		/// threshold is left alone. When the flag check reports true, last is shifted without that
		/// threshold test.
		/// </summary>
		internal static bool ShiftCoordinatePair(int threshold, int delta, ref int first, ref int last, int maximum)
		{
			if (!FeatureFlags.atbg(20316))
			{
				if (first >= threshold)
				{
					first = first + delta;
					if (first < threshold)
					{
						first = threshold;
					}
					else if (first > maximum)
					{
						first = maximum;
					}
				}
				if (last < threshold)
				{
					return last < first;
				}
			}
			// A last that falls before threshold is set to threshold - 1. With threshold 5 and
			// delta -3, the pair 6..7 becomes first 5 (clamped from 3) and last 4, and 4 < 5
			// reports a collapse.
			last = last + delta;
			if (last < threshold)
			{
				last = threshold - 1;
			}
			else if (last > maximum)
			{
				last = maximum;
			}
			return last < first;
		}

		/// <summary>
		/// Like ShiftCoordinatePair, but an end moves only when its flag byte marks the row
		/// relative. A fixed last ends the check at once with last &lt; first. When the flag check
		/// reports true, the flags are ignored and only last is shifted if it is at or after
		/// threshold.
		/// </summary>
		internal static bool ShiftMixedCoordinatePair(int threshold, int delta, ref int first, byte firstFlags, ref int last, byte lastFlags, int maximum)
		{
			if (!FeatureFlags.atbg(20320))
			{
				if (IsRowRelative(firstFlags) && first >= threshold)
				{
					first = first + delta;
					if (first < threshold)
					{
						first = threshold;
					}
					else if (first > maximum)
					{
						first = maximum;
					}
				}
				if (!IsRowRelative(lastFlags))
				{
					return last < first;
				}
			}
			// last is shifted only when it is at or after threshold. Otherwise it keeps its value,
			// so a range wholly before the edit is left unchanged.
			if (last >= threshold)
			{
				last = last + delta;
				if (last < threshold)
				{
					last = threshold - 1;
				}
				else if (last > maximum)
				{
					last = maximum;
				}
			}
			return last < first;
		}
	}
}
