/*
 * Inspects and rewrites formula token streams stored in byte arrays, using static methods that
 * share one walking scheme. A walker reads the code byte at pos, handles the codes it cares about,
 * and steps past each token by its fixed or embedded size. It stops at end or at the first code
 * its switch lacks. A start of -1 means the array opens with an Int32 length, so tokens run from 4
 * to 4 plus that length. Some walkers only read or collect, while others rewrite indexes or
 * coordinates in place. PrependSheetPrefix returns a grown copy, and the TryShift and Split
 * helpers compute new coordinates.
 */
using System;
using System.Collections;
using System.Text;

namespace Formulas2
{
	/// <summary>
	/// Holds no fields, so every method works only on the arrays and objects passed to it. Each
	/// walker carries its own copy of the code-to-size table. When a code's size changes, every
	/// switch must be changed alike, or later tokens are read from the wrong offsets. In these
	/// switches, codes that differ by 32 or 64, such as 36, 68 and 100, are listed together and
	/// given the same size.
	/// </summary>
	internal class FormulaTokens3
	{
		/// <summary>
		/// Builds a header-form stream holding one value token. Int16, Int32, Double and DateTime
		/// values become a 17-byte array with a 31 token and an 8-byte double. A string becomes 11
		/// bytes plus two per character, with a 23 token. Any other type yields null, and a null
		/// value throws at GetType. The Int32 header counts only the token bytes, and four zero
		/// bytes follow the token in both shapes, so DecodeValue(result, -1) reads the value back.
		/// </summary>
		internal static byte[] EncodeValue(object value)
		{
			// Stays null for types the switch does not list, such as Boolean, Int64 or Decimal,
			// and callers get null back.
			byte[] data = null;
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Int16:
					// Byte layout for numbers: 0..3 header, 4 token code, 5..12 the double, 13..16
					// left zero.
					data = new byte[17];
					// Only the low byte of the Int32 length is set. 9 counts the token byte plus
					// the 8-byte double, which is exactly the size DecodeValue and IsValueToken
					// require for a 31 token.
					data[0] = 9;
					data[4] = 31;
					// The short is widened to double, so decoding returns a double, never a short:
					// 7 comes back as 7.0. The Int32 and Double cases below store their values the
					// same way.
					Array.Copy(BitConverter.GetBytes((double)(short)value), 0, data, 5, 8);
					break;
				case TypeCode.Int32:
					data = new byte[17];
					data[0] = 9;
					data[4] = 31;
					Array.Copy(BitConverter.GetBytes((double)(int)value), 0, data, 5, 8);
					break;
				case TypeCode.Double:
					data = new byte[17];
					data[0] = 9;
					data[4] = 31;
					Array.Copy(BitConverter.GetBytes((double)value), 0, data, 5, 8);
					break;
				case TypeCode.DateTime:
					data = new byte[17];
					data[0] = 9;
					data[4] = 31;
					// Dates are stored as the double that DateToDouble returns for them, with
					// false as its second argument. Decoding therefore yields that number rather
					// than a DateTime.
					Array.Copy(BitConverter.GetBytes(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)value, false)), 0, data, 5, 8);
					break;
				case TypeCode.String:
				{
					string text = (string)value;
					// The size is the 4-byte header, the token, a 2-byte count, two bytes per
					// character and four trailing zero bytes. For "ab" that is 4 + 1 + 2 + 4 + 4 =
					// 15 bytes.
					data = new byte[7 + (2 * text.Length) + 4];
					// The header counts token, count and characters, 3 + 2n. For "ab" that gives
					// 7, the exact length DecodeValue checks for a 23 token.
					Array.Copy(BitConverter.GetBytes(3 + (2 * text.Length)), 0, data, 0, 4);
					data[4] = 23;
					// The character count sits at 5..6 so that DecodeValue can take 2 × count
					// bytes of UTF-16 text starting at index 7.
					Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, 5, 2);
					Array.Copy(Encoding.Unicode.GetBytes(text), 0, data, 7, text.Length * 2);
					break;
				}
			}
			return data;
		}

		/// <summary>
		/// Returns the value of a buffer that holds exactly one value token, or null. With pos -1
		/// the length is the Int32 header and the token sits at 4. With any other pos the length is
		/// the whole array length, so the size checks pass only when the array is exactly one
		/// token. A 23 token gives a string, 28 the text ByteErrorText returns for its byte, 30 a
		/// UInt16 widened to int, and 31 a double.
		/// </summary>
		internal static object DecodeValue(byte[] data, int pos)
		{
			int length = data.Length;
			if (pos == -1)
			{
				length = BitConverter.ToInt32(data, 0);
				pos = 4;
			}
			// A zero header means an empty stream, so null is returned before any token byte is
			// read.
			if (length == 0)
				return null;
			byte token = data[pos];
			switch (token)
			{
				case 23:
				{
					int len = BitConverter.ToUInt16(data, pos + 1);
					// The length must equal token, count and characters exactly; three characters
					// need 9. A stream holding the string followed by more tokens yields null.
					if (len * 2 + 3 == length)
						return Encoding.Unicode.GetString(data, pos + 3, 2 * len);
					return null;
				}
				case 28:
					// A 28 token is two bytes: the code and the single byte handed to
					// ByteErrorText.
					if (length == 2)
						return Conversion.EnumConverter.ByteErrorText(data[pos + 1]);
					return null;
				case 30:
					// A 30 token is three bytes: the code plus a UInt16, returned boxed as int.
					if (length == 3)
						return (int)BitConverter.ToUInt16(data, pos + 1);
					return null;
				case 31:
					// A 31 token is nine bytes: the code plus a double, the shape EncodeValue
					// writes for all numbers and dates.
					if (length == 9)
						return BitConverter.ToDouble(data, pos + 1);
					return null;
				default:
					return null;
			}
		}

		/// <summary>
		/// Answers whether the buffer is exactly one value token of code 28, 30, 31 or 23, using
		/// the size rules of DecodeValue without building the value. rejectStrings makes a 23 token
		/// false. Unlike DecodeValue it has no zero-length guard and reads the token byte anyway.
		/// For length 0 every size test then fails, so the result is false.
		/// </summary>
		internal static bool IsValueToken(byte[] data, int pos, bool rejectStrings)
		{
			int length = data.Length;
			if (pos == -1)
			{
				length = BitConverter.ToInt32(data, 0);
				pos = 4;
			}
			byte token = data[pos];
			switch (token)
			{
				case 28:
					return length == 2;
				case 30:
					return length == 3;
				case 31:
					return length == 9;
				case 23:
				{
					if (rejectStrings)
						return false;
					int len = BitConverter.ToUInt16(data, pos + 1);
					return len * 2 + 3 == length;
				}
				default:
					return false;
			}
		}

		/// <summary>
		/// Walks a stream, and for each 3D cell token (58 family) or 3D area token (59 family)
		/// copies the current values of the referenced cells from targetBook into target. The copy
		/// goes through GetOrCreateRow(sheetIndex).SetValueAt. With isExternal false, the sheet
		/// comes from sourceBook's ExternalSheets and must belong to bookIndex. With isExternal
		/// true, sheet index, rows and columns are read from a narrower layout. Nothing in data is
		/// changed.
		/// </summary>
		internal static void UpdateSheetReferences(byte[] data, int start, int end, Runtime2.Workbook2 sourceBook, Runtime2.Workbook2 targetBook, int bookIndex, Links2.LinkTarget target, bool isExternal)
		{
			// refIndex and bookRef hold the current token's reference index and its book; they are
			// only read within the token that set them.
			int refIndex = 0;
			int bookRef = 0;
			int pos = start;
			// A start of -1 switches to the header form: tokens begin at 4, and end is recomputed
			// from the Int32 header, ignoring the end passed in.
			if (pos == -1)
			{
				pos = 4;
				end = 4 + BitConverter.ToInt32(data, 0);
			}
			int firstRow = 0;
			int firstColumn = 0;
			int lastRow = 0;
			int lastColumn = 0;
			int sheetIndex = 0;
			Spreadsheet5.Worksheet2 worksheet = null;
			Evaluation2.Cell cell = null;
			// Any code not in the switch returns at once, leaving the remaining tokens unvisited.
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						// A 23 token spans the code, a UInt16 count and two bytes per character,
						// so 5 characters advance 13 bytes.
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += (ushort)(len * 2 + 3);
						break;
					}
					// A 24 token's size depends on its next byte: 25 gives 14 bytes, 29 gives 6,
					// and anything else gives 1.
					case 24:
						if (data[pos + 1] == 25)
							pos += 14;
						else if (data[pos + 1] == 29)
							pos += 6;
						else
							pos++;
						break;
					// With sub-code 4 the size is the UInt16 at pos+2 plus 5, so a stored 10
					// advances 15. Otherwise the token is 4 bytes.
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 37: case 69: case 101:
						pos += 13;
						break;
					case 38: case 39: case 40: case 70: case 71: case 72: case 102: case 103: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						if (isExternal)
						{
							// External layout: the sheet index is taken as is from pos+1, the row
							// as a UInt16 at pos+5 and the column as one byte at pos+7. No
							// ExternalSheets lookup is made.
							int sheetRef = BitConverter.ToUInt16(data, pos + 1);
							firstRow = BitConverter.ToUInt16(data, pos + 5);
							firstColumn = data[pos + 7];
							sheetIndex = sheetRef;
						}
						else
						{
							// Internal layout: the UInt16 at pos+1 is a reference index.
							// GetSheetAt gives its book, and tokens for other books are stepped
							// over without copying.
							refIndex = BitConverter.ToUInt16(data, pos + 1);
							bookRef = sourceBook.ExternalSheets().GetSheetAt(refIndex);
							if (bookRef != bookIndex)
							{
								pos += 9;
								break;
							}
							sheetIndex = sourceBook.ExternalSheets().GetFirstAt(refIndex);
							// Sheet indexes outside targetBook are skipped, so GetSheet is only given
							// positions the book has.
							if (sheetIndex < 0 || sheetIndex >= targetBook.Count)
							{
								pos += 9;
								break;
							}
							// The row is an Int32 at pos+3 and the column a 14-bit value at pos+7,
							// the layout the other methods here use for 58 tokens.
							firstRow = BitConverter.ToInt32(data, pos + 3);
							firstColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
						}
						// A missing cell records nothing. GetOrCreateRow is called only when a
						// cell exists, so references to empty cells add no rows to target.
						worksheet = targetBook.GetSheet(sheetIndex).SheetData();
						cell = worksheet.FindCell(firstRow, firstColumn);
						if (cell != null)
						{
							Timelines.RowSet rows = target.GetOrCreateRow(sheetIndex);
							rows.SetValueAt(firstRow, firstColumn, cell.GetValueForFormat());
						}
						pos += 9;
						break;
					case 59: case 91: case 123:
						if (isExternal)
						{
							int sheetRef = BitConverter.ToUInt16(data, pos + 1);
							firstRow = BitConverter.ToUInt16(data, pos + 5);
							// External areas read rows as UInt16 at pos+5 and pos+7, and columns
							// as single bytes at pos+9 and pos+11.
							lastRow = BitConverter.ToUInt16(data, pos + 7);
							firstColumn = data[pos + 9];
							lastColumn = data[pos + 11];
							sheetIndex = sheetRef;
						}
						else
						{
							refIndex = BitConverter.ToUInt16(data, pos + 1);
							bookRef = sourceBook.ExternalSheets().GetSheetAt(refIndex);
							if (bookRef != bookIndex)
							{
								pos += 15;
								break;
							}
							sheetIndex = sourceBook.ExternalSheets().GetFirstAt(refIndex);
							if (sheetIndex < 0 || sheetIndex >= targetBook.Count)
							{
								pos += 15;
								break;
							}
							// Internal area layout: rows as Int32 at pos+3 and pos+7, columns as
							// 14-bit values at pos+11 and pos+13.
							firstRow = BitConverter.ToInt32(data, pos + 3);
							lastRow = BitConverter.ToInt32(data, pos + 7);
							firstColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
						}
						worksheet = targetBook.GetSheet(sheetIndex).SheetData();
						// Both bounds are inclusive, so rows 2..3 with columns 1..2 visit up to
						// four cells. A row that FindRow does not return is skipped whole, and
						// each column is looked up in the row with TryFindEvent.
						for (int row = firstRow; row <= lastRow; row++)
						{
							App.Sequencing.EventList rowCells = worksheet.FindRow(row);
							if (rowCells != null)
							{
								for (int column = firstColumn; column <= lastColumn; column++)
								{
									cell = rowCells.TryFindEvent(column);
									if (cell != null)
									{
										Timelines.RowSet rows = target.GetOrCreateRow(sheetIndex);
										rows.SetValueAt(row, column, cell.GetValueForFormat());
									}
								}
							}
						}
						// External area tokens advance 13 bytes and internal ones 15, matching the
						// two layouts read above. 61 family tokens below are stepped the same way.
						if (isExternal)
						{
							pos += 13;
							break;
						}
						pos += 15;
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						if (isExternal)
							pos += 13;
						else
							pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Counts the 24 tokens whose next byte is 25, walking the stream like the other methods.
		/// PrependSheetPrefix uses the count as the number of extra bytes it needs, since each such
		/// 14-byte token is rewritten as 15. A code missing from this switch, such as 2, stops the
		/// walk and returns the count so far.
		/// </summary>
		internal static int CountArrayElements(byte[] data, int start, int end)
		{
			int count = 0;
			int pos = start;
			if (pos == -1)
			{
				pos = 4;
				end = 4 + BitConverter.ToInt32(data, 0);
			}
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += (ushort)(len * 2 + 3);
						break;
					}
					case 24:
						if (data[pos + 1] == 25)
						{
							// Only the 24/25 form is counted; 24/29 tokens and bare 24 bytes keep
							// their size when copied.
							count++;
							pos += 14;
						}
						else if (data[pos + 1] == 29)
							pos += 6;
						else
							pos++;
						break;
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 37: case 69: case 101:
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						pos += 9;
						break;
					case 59: case 91: case 123:
						pos += 15;
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return count;
				}
			}
			return count;
		}

		/// <summary>
		/// Returns a copy of the stream in which each 24/25 token becomes a 15-byte area token
		/// bound to sheet. The key found by FindById supplies the rows and the item index supplies
		/// the column. All other tokens are copied unchanged. With start -1 the header is raised by
		/// the number of rewritten tokens, and bytes after the stream move up by the same amount.
		/// </summary>
		internal static byte[] PrependSheetPrefix(byte[] data, int start, int end, Spreadsheet3.Sheet sheet)
		{
			int count = CountArrayElements(data, start, end);
			// With nothing to rewrite, the same array instance is returned, not a copy, so callers
			// must not assume they received a new array.
			if (count == 0)
				return data;
			int pos = start;
			// Each rewrite grows one token by one byte, so two 24/25 tokens in a 30-byte array
			// give a 32-byte result.
			byte[] result = new byte[data.Length + count];
			int outPos = 0;
			if (pos == -1)
			{
				pos = 4;
				int oldLength = BitConverter.ToInt32(data, 0);
				end = 4 + oldLength;
				outPos = 4;
				int newLength = oldLength + count;
				Array.Copy(BitConverter.GetBytes(newLength), 0, result, 0, 4);
				// Bytes after the stream move up by count. With oldLength 20, count 1 and a
				// 30-byte array, bytes 24..29 are copied to 25..30.
				if (end <= data.Length)
					Array.Copy(data, end, result, newLength + outPos, data.Length - end);
			}
			// The reference index from FindOrAddSingle, for the book's index and the sheet's
			// index, is fetched once before the loop. It fills bytes 1..2 of every rewritten
			// token.
			int sheetRef = sheet.Book().ExternalSheets().FindOrAddSingle(sheet.Book().GetBookIndex(), sheet.SheetIndex());
			byte[] prefix = new byte[3];
			prefix[0] = 91;
			Array.Copy(BitConverter.GetBytes((ushort)sheetRef), 0, prefix, 1, 2);
			while (pos < end)
			{
				switch (data[pos])
				{
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						result[outPos++] = data[pos++];
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						Array.Copy(data, pos, result, outPos, len * 2 + 3);
						outPos += len * 2 + 3;
						pos += len * 2 + 3;
						break;
					}
					case 24:
					{
						if (data[pos + 1] != 25)
						{
							if (data[pos + 1] == 29)
							{
								Array.Copy(data, pos, result, outPos, 6);
								outPos += 6;
								pos += 6;
							}
							else
							{
								result[outPos++] = data[pos++];
							}
							break;
						}
						// 24/25 layout read here: flags at pos+5, an Int32 id at pos+6 passed to
						// FindById, and a UInt16 item index at pos+10.
						int rowIndex = BitConverter.ToInt32(data, pos + 6);
						int itemIndex = BitConverter.ToUInt16(data, pos + 10);
						Owners.ActionKey key = sheet.EnsureOutline().FindById(rowIndex);
						if (key != null && itemIndex < key.GetItems().Count)
						{
							Array.Copy(prefix, 0, result, outPos, 3);
							// The code byte copied from prefix is always overwritten by one of
							// three codes, picked by flag bits 8 and 4. Only the prefix's
							// reference bytes survive.
							if ((data[pos + 5] & 8) != 0)
								result[outPos] = 123;
							else if ((data[pos + 5] & 4) != 0)
								result[outPos] = 91;
							else
								result[outPos] = 59;
							// Both column ends get the same column, the item index added to FirstColumn().
							// Example: FirstColumn() 3 and item 2 give column 5 at both ends.
							int column = key.FirstColumn() + itemIndex;
							int firstRow = key.FirstRow();
							// The first row moves down by one when GetHeaderRowCount() is positive, and
							// the last row moves up by one when method_19() is true.
							if (key.GetHeaderRowCount() > 0)
								firstRow++;
							int lastRow = key.LastRow();
							if (key.IsTotalsRowShown())
								lastRow--;
							// Rows go to +3 and +7 and the column to +11 and +13, the layout the
							// 59 family has in every other method here.
							Debugging.DebugHelpers.WriteInt32Offset(result, outPos + 3, firstRow, 0, true, false);
							Debugging.DebugHelpers.WriteInt32Offset(result, outPos + 7, lastRow, 0, true, false);
							Debugging.DebugHelpers.WriteCompactOffset(result, outPos + 11, column, 0, true, false);
							Debugging.DebugHelpers.WriteCompactOffset(result, outPos + 13, column, 0, true, false);
						}
						else
							result[outPos] = 61;
						// When the key or item is missing, only the code 61 is written. The other
						// 14 bytes of the slot stay zero, since result is a fresh array. Either
						// way 15 bytes are emitted for 14 consumed, which is where the extra count
						// bytes go.
						outPos += 15;
						pos += 14;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
						{
							ushort len = BitConverter.ToUInt16(data, pos + 2);
							Array.Copy(data, pos, result, outPos, len + 5);
							outPos += len + 5;
							pos += len + 5;
							break;
						}
						Array.Copy(data, pos, result, outPos, 4);
						outPos += 4;
						pos += 4;
						break;
					case 28: case 29:
						Array.Copy(data, pos, result, outPos, 2);
						outPos += 2;
						pos += 2;
						break;
					case 31:
						Array.Copy(data, pos, result, outPos, 9);
						outPos += 9;
						pos += 9;
						break;
					case 32: case 64: case 96:
						Array.Copy(data, pos, result, outPos, 15);
						outPos += 15;
						pos += 15;
						break;
					case 34: case 66: case 98:
						Array.Copy(data, pos, result, outPos, 4);
						outPos += 4;
						pos += 4;
						break;
					case 35: case 67: case 99:
						Array.Copy(data, pos, result, outPos, 5);
						outPos += 5;
						pos += 5;
						break;
					case 30: case 33: case 41: case 65: case 73: case 97: case 105:
						Array.Copy(data, pos, result, outPos, 3);
						outPos += 3;
						pos += 3;
						break;
					case 1: case 36: case 42: case 44: case 68: case 74: case 76: case 100: case 106: case 108:
						Array.Copy(data, pos, result, outPos, 7);
						outPos += 7;
						pos += 7;
						break;
					case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
						Array.Copy(data, pos, result, outPos, 13);
						outPos += 13;
						pos += 13;
						break;
					case 40: case 57: case 72: case 89: case 104: case 121:
						Array.Copy(data, pos, result, outPos, 7);
						outPos += 7;
						pos += 7;
						break;
					case 58: case 60: case 90: case 92: case 122: case 124:
						Array.Copy(data, pos, result, outPos, 9);
						outPos += 9;
						pos += 9;
						break;
					case 59: case 61: case 91: case 93: case 123: case 125:
						Array.Copy(data, pos, result, outPos, 15);
						outPos += 15;
						pos += 15;
						break;
					// A 26 or 27 code is copied and the rewrite ends there. Later tokens are not
					// copied and their slots stay zero, while any tail moved earlier stays in
					// place.
					case 26: case 27:
						result[outPos++] = data[pos++];
						return result;
					// An unknown code returns the result as built so far.
					default:
						return result;
				}
			}
			return result;
		}

		/// <summary>
		/// Removes dependent from the dependents of each cell the stream names directly: 36 family
		/// cells on the dependent's own sheet, and 58 family cells on a sheet of its book. Name
		/// tokens recurse into the name's raw data: the 35 family always, the 57 family only for
		/// the same book. Area tokens are stepped over, so cells inside referenced ranges are not
		/// touched, and a 24 code ends the walk.
		/// </summary>
		internal static void MarkDependentCells(byte[] data, int start, int end, Evaluation2.Cell dependent)
		{
			int pos = start;
			if (pos == -1)
			{
				pos = 4;
				end = 4 + BitConverter.ToInt32(data, 0);
			}
			int index = 0;
			Evaluation2.Cell found = null;
			Spreadsheet5.Worksheet2 worksheet = dependent.GetSheet();
			// The workbook comes from worksheet.GetPageSetup() and supplies the names and
			// ExternalSheets used by the lookups below.
			Runtime2.Workbook2 book = worksheet.GetPageSetup();
			int row, column;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						// Name indexes are stored 1-based: a stored 1 selects item 0, and a stored
						// 0 gives -1, which the bounds check rejects.
						index = BitConverter.ToUInt16(data, pos + 1) - 1;
						if (index < book.GetNamedItems().Count && index >= 0)
						{
							App.Records2.PokemonRecord record = book.GetNamedItems().GetAt(index);
							// The name's data is walked in header form with the same dependent, so
							// nested names are followed to any depth.
							if (record.GetRawData() != null)
								MarkDependentCells(record.GetRawData(), -1, -1, dependent);
						}
						pos += 5;
						break;
					case 36: case 68: case 100:
						row = BitConverter.ToInt32(data, pos + 1);
						column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
						// Only existing cells can hold dependents, so a missing cell is passed
						// over.
						found = worksheet.FindCell(row, column);
						if (found != null)
							found.RemoveDependent(dependent);
						pos += 7;
						break;
					case 37: case 69: case 101:
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						index = BitConverter.ToUInt16(data, pos + 1);
						// The UInt16 at pos+1 is a reference index and the 1-based name index is
						// at pos+3. Only references to this book are followed.
						if (book.ExternalSheets().GetSheetAt(index) == book.GetBookIndex())
						{
							index = BitConverter.ToUInt16(data, pos + 3) - 1;
							if (index < book.GetNamedItems().Count && index >= 0)
							{
								App.Records2.PokemonRecord record = book.GetNamedItems().GetAt(index);
								if (record.GetRawData() != null)
									MarkDependentCells(record.GetRawData(), -1, -1, dependent);
							}
						}
						pos += 7;
						break;
					case 58: case 90: case 122:
						index = BitConverter.ToUInt16(data, pos + 1);
						// The reference index becomes a sheet index through GetFirstAt, which must
						// lie in 0..Count-1 before GetSheet is called.
						index = book.ExternalSheets().GetFirstAt(index);
						if (index >= 0 && index < book.Count)
						{
							row = BitConverter.ToInt32(data, pos + 3);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
							found = book.GetSheet(index).SheetData().FindCell(row, column);
							if (found != null)
								found.RemoveDependent(dependent);
						}
						pos += 9;
						break;
					case 59: case 91: case 123:
						pos += 15;
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Adds rowOffset and columnOffset to coordinates in the stream. Code 1 tokens shift in
		/// full, while 36, 37, 58 and 59 family tokens shift only the parts whose relative bit is
		/// set: 128 for rows, 64 for columns. Most results are clamped to rows 0..1048575 and
		/// columns 0..16383. A 36 token pushed below 0 is marked instead, and 59 family areas
		/// moving back are held at minRow and minColumn.
		/// </summary>
		internal static void OffsetRelativeReferences(int anchorRow, int rowOffset, int minRow, int anchorColumn, int columnOffset, int minColumn, byte[] data, int start, int end)
		{
			int pos = start;
			if (pos == -1)
			{
				pos = 4;
				end = 4 + BitConverter.ToInt32(data, 0);
			}
			byte flags = 0;
			int row, column;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1:
						// Code 1 ignores flags: its row and column both move and are clamped,
						// never marked.
						if (rowOffset != 0)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							row += rowOffset;
							if (row < 0)
								row = 0;
							else if (row > 1048575)
								row = 1048575;
							Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, true, false);
						}
						if (columnOffset != 0)
						{
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
							column += columnOffset;
							if (column < 0)
								column = 0;
							else if (column > 16383)
								column = 16383;
							Debugging.DebugHelpers.WriteShortOffset(data, pos + 5, column, 0, true, false);
						}
						pos += 7;
						break;
					case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						// Only the top two bits of pos+6 are kept as flags; the column is read
						// from pos+5 through ReadUInt14Value, which covers the rest of that byte.
						flags = (byte)(data[pos + 6] & 192);
						if (rowOffset != 0 && IsRowRelative(flags))
						{
							row = BitConverter.ToInt32(data, pos + 1);
							row += rowOffset;
							if (row > 1048575)
								row = 1048575;
							else
							{
								// A row pushed below 0 turns the code into its +6 partner, 36 into
								// 42, a 7-byte code the walkers skip, and leaves the column alone.
								// Row 2 with offset -3 is marked this way.
								if (row < 0)
								{
									data[pos] = (byte)(data[pos] + 6);
									pos += 7;
									break;
								}
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
							}
						}
						if (columnOffset != 0 && IsColumnRelative(flags))
						{
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5) + columnOffset;
							// A column below 0 marks the token the same way, even when the row has
							// already been written.
							if (column < 0)
							{
								data[pos] = (byte)(data[pos] + 6);
								pos += 7;
								break;
							}
							if (column > 16383)
								column = 16383;
							Debugging.DebugHelpers.WriteCompactOffset(data, pos + 5, column, 0, false, false);
						}
						// The flag bits saved earlier are ORed back into pos+6 after the writes,
						// because that byte is shared with the column.
						data[pos + 6] |= flags;
						pos += 7;
						break;
					case 37: case 69: case 101:
						// Area ends keep their own flags, the first end at pos+10 and the last at
						// pos+12, and are clamped rather than marked.
						if (rowOffset != 0)
						{
							flags = data[pos + 10];
							if (IsRowRelative(flags))
							{
								row = BitConverter.ToInt32(data, pos + 1);
								row += rowOffset;
								if (row > 1048575)
									row = 1048575;
								else if (row < 0)
									row = 0;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
							}
							flags = data[pos + 12];
							if (IsRowRelative(flags))
							{
								row = BitConverter.ToInt32(data, pos + 5);
								row += rowOffset;
								if (row > 1048575)
									row = 1048575;
								else if (row < 0)
									row = 0;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 5, row, 0, false, false);
							}
						}
						if (columnOffset != 0)
						{
							flags = (byte)(data[pos + 10] & 192);
							if (IsColumnRelative(flags))
							{
								column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 9) + columnOffset;
								if (column < 0)
									column = 0;
								else if (column > 16383)
									column = 16383;
								Debugging.DebugHelpers.WriteCompactOffset(data, pos + 9, column, 0, false, false);
								data[pos + 10] |= flags;
							}
							flags = (byte)(data[pos + 12] & 192);
							if (IsColumnRelative(flags))
							{
								column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11) + columnOffset;
								if (column < 0)
									column = 0;
								else if (column > 16383)
									column = 16383;
								Debugging.DebugHelpers.WriteCompactOffset(data, pos + 11, column, 0, false, false);
								data[pos + 12] |= flags;
							}
						}
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 42: case 44: case 74: case 76: case 106: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						// 58 tokens keep their flags at pos+8. The reference index at pos+1 is
						// left as it is.
						if (rowOffset != 0)
						{
							flags = (byte)(data[pos + 8] & 192);
							if (IsRowRelative(flags))
							{
								row = BitConverter.ToInt32(data, pos + 3);
								row += rowOffset;
								if (row > 1048575)
									row = 1048575;
								else if (row < 0)
									row = 0;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, row, 0, false, false);
							}
						}
						if (columnOffset != 0)
						{
							flags = (byte)(data[pos + 8] & 192);
							if (IsColumnRelative(flags))
							{
								column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
								column += columnOffset;
								if (column > 16383)
									column = 16383;
								else if (column < 0)
									column = 0;
								Debugging.DebugHelpers.WriteCompactOffset(data, pos + 7, column, 0, false, false);
								data[pos + 8] |= flags;
							}
						}
						pos += 9;
						break;
					case 59: case 91: case 123:
						if (rowOffset != 0)
						{
							flags = (byte)(data[pos + 12] & 192);
							if (IsRowRelative(flags))
							{
								// For 59 areas, a negative rowOffset also holds each end at
								// minRow: row 5 with offset -3 and minRow 4 becomes 4. A result
								// below 0 still becomes 0, because that test comes first.
								row = BitConverter.ToInt32(data, pos + 3);
								row += rowOffset;
								if (row > 1048575)
									row = 1048575;
								else if (row < 0)
									row = 0;
								else if (row < minRow && rowOffset < 0)
									row = minRow;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, row, 0, false, false);
							}
							flags = (byte)(data[pos + 14] & 192);
							if (IsRowRelative(flags))
							{
								row = BitConverter.ToInt32(data, pos + 7);
								row += rowOffset;
								if (row > 1048575)
									row = 1048575;
								else if (row < 0)
									row = 0;
								else if (row < minRow && rowOffset < 0)
									row = minRow;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 7, row, 0, false, false);
							}
						}
						if (columnOffset != 0)
						{
							flags = (byte)(data[pos + 12] & 192);
							if (IsColumnRelative(flags))
							{
								column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
								column += columnOffset;
								if (column > 16383)
									column = 16383;
								else if (column < 0)
									column = 0;
								// The minColumn floor is a separate test after the clamp, so a
								// column clamped to 0 is then raised to minColumn when
								// columnOffset is negative.
								if (column < minColumn && columnOffset < 0)
									column = minColumn;
								Debugging.DebugHelpers.WriteCompactOffset(data, pos + 11, column, 0, false, false);
								data[pos + 12] |= flags;
							}
							flags = (byte)(data[pos + 14] & 192);
							if (IsColumnRelative(flags))
							{
								column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
								column += columnOffset;
								if (column > 16383)
									column = 16383;
								else if (column < 0)
									column = 0;
								if (column < minColumn && columnOffset < 0)
									column = minColumn;
								Debugging.DebugHelpers.WriteCompactOffset(data, pos + 13, column, 0, false, false);
								data[pos + 14] |= flags;
							}
						}
						pos += 15;
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Rewrites the UInt16 reference index at pos+1 of 57, 58 and 59 family tokens through map;
		/// 60 and 61 family tokens keep theirs. An index absent from map keeps its value when
		/// keepUnmapped is true and becomes fallbackIndex otherwise. Keys must be boxed ints, since
		/// Hashtable matches keys by Equals and a boxed int never equals another numeric type.
		/// Values must also be boxed ints for the cast.
		/// </summary>
		internal static void RemapNameIndices(Hashtable map, bool keepUnmapped, int fallbackIndex, int pos, int end, byte[] data)
		{
			if (pos == -1)
			{
				pos = 4;
				end = 4 + BitConverter.ToInt32(data, 0);
			}
			int index = 0;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 37: case 69: case 101:
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						index = BitConverter.ToUInt16(data, pos + 1);
						// With map {3 → 7}, keepUnmapped false and fallbackIndex 0, index 3
						// becomes 7 and index 5 becomes 0.
						if (map[index] == null)
						{
							if (!keepUnmapped)
							{
								index = fallbackIndex;
								Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
							}
						}
						else
						{
							index = (int)map[index];
							Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
						}
						pos += 7;
						break;
					case 58: case 90: case 122:
						index = BitConverter.ToUInt16(data, pos + 1);
						if (map[index] == null)
						{
							if (!keepUnmapped)
							{
								index = fallbackIndex;
								Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
							}
						}
						else
						{
							index = (int)map[index];
							Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
						}
						pos += 9;
						break;
					case 59: case 91: case 123:
						index = BitConverter.ToUInt16(data, pos + 1);
						if (map[index] == null)
						{
							if (!keepUnmapped)
							{
								index = fallbackIndex;
								Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
							}
						}
						else
						{
							index = (int)map[index];
							Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
						}
						pos += 15;
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Rebinds a stream from sourceSheet's book to targetSheet's book: name tokens through
		/// nameMap and reference tokens through sheetMap. Unmapped entries are resolved only when
		/// the books differ. Returns false on an unknown code or an unresolvable name or 57
		/// reference, and true once end is reached. Edits happen in place as tokens are met, so
		/// after a false result earlier tokens may already be rewritten, and name records copied
		/// into targetBook stay added.
		/// </summary>
		internal static bool RebindFormulaTokens(Hashtable sheetMap, Hashtable nameMap, Spreadsheet3.Sheet sourceSheet, Spreadsheet3.Sheet targetSheet, Hashtable bookMap, int fallbackIndex, int pos, int end, byte[] data)
		{
			Runtime2.Workbook2 sourceBook = sourceSheet.Book();
			Runtime2.Workbook2 targetBook = targetSheet.Book();
			// Within one book only existing map entries are applied; copying names and resolving
			// references happen only across books.
			bool otherBook = !ReferenceEquals(sourceBook, targetBook);
			if (pos == -1)
			{
				pos = 4;
				end = 4 + BitConverter.ToInt32(data, 0);
			}
			int index = 0;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
					{
						// nameIndex is zero-based. newIndex keeps the stored 1-based value unless
						// a mapping or a copy replaces it.
						int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
						int newIndex = nameIndex + 1;
						if (nameMap[nameIndex] != null)
						{
							newIndex = (int)nameMap[nameIndex] + 1;
						}
						else if (otherBook)
						{
							App.Records2.PokemonRecord record = sourceBook.GetNamedItems().GetAt(nameIndex);
							// A source name whose GetPosition() is not -1 stops the whole rebind
							// with false.
							if (record.GetPosition() != -1)
								return false;
							int sheetIndex = targetSheet.SheetIndex();
							// When FindIndex finds no name with this species name in targetBook, the
							// copy is added with sheet index -1 instead of the target sheet's
							// index.
							if (targetBook.GetNamedItems().FindIndex(record.GetSpeciesName(), -1, false) == -1)
								sheetIndex = -1;
							// AddOrFindItem returns the index of the target name, new or already
							// there, and CopyStateFrom then copies the source record's state into
							// it.
							int added = targetBook.GetNamedItems().AddOrFindItem(sheetIndex, record.GetSpeciesNameRaw());
							App.Records2.PokemonRecord copy = targetBook.GetNamedItems().GetAt(added);
							copy.CopyStateFrom(record);
							// Recording the pair sends later tokens for the same name down the
							// nameMap branch, so they reuse this copy instead of adding another.
							nameMap.Add(nameIndex, added);
							newIndex = added + 1;
						}
						// The index is written back 1-based: target item 4 is stored as 5.
						Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, data, pos + 1, 2);
						pos += 5;
						break;
					}
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 37: case 69: case 101:
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						index = BitConverter.ToUInt16(data, pos + 1);
						if (sheetMap[index] == null)
						{
							if (otherBook)
							{
								int bookRef = sourceBook.ExternalSheets().GetSheetAt(index);
								// A name token whose reference gives GetSheetAt equal to the source
								// book's method_36() fails the rebind. Otherwise
								// ResolveSheetReference is tried, and -1 from it also fails.
								if (sourceBook.GetBookIndex() == bookRef)
									return false;
								index = Spreadsheet.Formulas.RangeEvaluator.ResolveSheetReference(index, sourceBook, targetBook, sheetMap, bookMap);
								if (index == -1)
									return false;
								Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
							}
						}
						else
						{
							index = (int)sheetMap[index];
							Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
						}
						pos += 7;
						break;
					// For the 58, 60, 59 and 61 families, an unresolved reference falls back to
					// fallbackIndex instead of failing, unlike name tokens.
					case 58: case 60: case 90: case 92: case 122: case 124:
						index = BitConverter.ToUInt16(data, pos + 1);
						if (sheetMap[index] == null)
						{
							if (otherBook)
							{
								index = Spreadsheet.Formulas.RangeEvaluator.ResolveSheetReference(index, sourceBook, targetBook, sheetMap, bookMap);
								if (index == -1)
									index = fallbackIndex;
								Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
							}
						}
						else
						{
							index = (int)sheetMap[index];
							Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
						}
						pos += 9;
						break;
					case 59: case 61: case 91: case 93: case 123: case 125:
						index = BitConverter.ToUInt16(data, pos + 1);
						if (sheetMap[index] == null)
						{
							if (otherBook)
							{
								index = Spreadsheet.Formulas.RangeEvaluator.ResolveSheetReference(index, sourceBook, targetBook, sheetMap, bookMap);
								if (index == -1)
									index = fallbackIndex;
								Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
							}
						}
						else
						{
							index = (int)sheetMap[index];
							Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
						}
						pos += 15;
						break;
					// Codes not listed here, 24 among them, fail the whole rebind.
					default:
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Moves row coordinates at or after firstRow by offset, as needed after inserting or
		/// deleting rows. TryShiftCoordinate and TryShiftRange decide when a reference vanishes,
		/// and such tokens get a related code (+6, +2 or -2) instead of new rows. Areas spanning
		/// rows 0..1048575 are left alone. enabled gates the code 1, 36, 37, 44 and 45 tokens, but
		/// 58 and 59 tokens pointing at sheet are shifted even when enabled is false.
		/// </summary>
		internal static void OffsetTokenCoordinates(Spreadsheet3.Sheet sheet, bool enabled, int firstRow, int offset, int formulaRow, int targetRow, int pos, int end, byte[] data)
		{
			if (pos == -1)
			{
				pos = 4;
				end = 4 + BitConverter.ToInt32(data, 0);
			}
			int row, lastRow, sheetRef;
			bool rowRelative, lastRowRelative;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							// Code 1 rows at or after firstRow move by offset with only an upper
							// cap, so they are never marked.
							if (row >= firstRow)
							{
								row += offset;
								if (row > 1048575)
									row = 1048575;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
							}
						}
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							// With firstRow 10 and offset -3, row 15 becomes 12, row 11 falls to 8
							// below firstRow and the token is marked (36 becomes 42), and row 5 is
							// untouched.
							if (TryShiftCoordinate(firstRow, offset, ref row, 1048575))
								data[pos] = (byte)(data[pos] + 6);
							else
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
						}
						pos += 7;
						break;
					case 37: case 69: case 101:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							lastRow = BitConverter.ToInt32(data, pos + 5);
							// A whole-column area spanning rows 0..1048575 keeps its rows.
							if (row == 0 && lastRow == 1048575)
							{
								pos += 13;
								break;
							}
							// With firstRow 10 and offset -5, rows 8..12 become 8..9 and the area
							// stays. Rows 10..12 become the empty 10..9, so 37 becomes 43.
							if (TryShiftRange(firstRow, offset, ref row, ref lastRow, 1048575))
								data[pos] = (byte)(data[pos] + 6);
							else
							{
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 5, lastRow, 0, false, false);
							}
						}
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						if (enabled)
						{
							rowRelative = IsRowRelative(data[pos + 6]);
							// A 44 row is resolved against formulaRow using its flag, then
							// shifted. It is written back relative to targetRow when the row bit
							// is set, and absolute otherwise. A removed 44 becomes 42.
							row = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 1, formulaRow, data[pos + 6]);
							if (TryShiftCoordinate(firstRow, offset, ref row, 1048575))
								data[pos] = (byte)(data[pos] - 2);
							else
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, targetRow, !rowRelative, true);
						}
						pos += 7;
						break;
					case 45: case 77: case 109:
						if (enabled)
						{
							rowRelative = IsRowRelative(data[pos + 10]);
							lastRowRelative = IsRowRelative(data[pos + 12]);
							row = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 1, formulaRow, data[pos + 10]);
							lastRow = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 5, formulaRow, data[pos + 12]);
							if (TryShiftRange(firstRow, offset, ref row, ref lastRow, 1048575))
								data[pos] = (byte)(data[pos] - 2);
							else
							{
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, targetRow, !rowRelative, true);
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 5, lastRow, targetRow, !lastRowRelative, true);
							}
						}
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						// Only 58 tokens whose GetFirstAt equals this sheet's index are shifted. A
						// removed one becomes 60, which the walkers skip as 9 bytes.
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 9;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							if (TryShiftCoordinate(firstRow, offset, ref row, 1048575))
								data[pos] = (byte)(data[pos] + 2);
							else
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, row, 0, false, false);
							pos += 9;
						}
						break;
					case 59: case 91: case 123:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 15;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							lastRow = BitConverter.ToInt32(data, pos + 7);
							if (row == 0 && lastRow == 1048575)
								pos += 15;
							else
							{
								if (TryShiftRange(firstRow, offset, ref row, ref lastRow, 1048575))
									data[pos] = (byte)(data[pos] + 2);
								else
								{
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, row, 0, false, false);
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 7, lastRow, 0, false, false);
								}
								pos += 15;
							}
						}
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Row shift like OffsetTokenCoordinates, with three differences. 36 and 58 tokens shift
		/// only when their row-relative bit is set. 37 and 59 areas move only their relative ends
		/// through TryShiftRangeWithFlags, with no whole-column exemption. 44 and 45 tokens are
		/// resolved and rewritten against firstRow. data is taken by ref but never reassigned, so
		/// the caller's array is the one edited.
		/// </summary>
		internal static void OffsetTokenCoordinatesRef(Spreadsheet3.Sheet sheet, bool enabled, int firstRow, int offset, int formulaRow, int targetRow, int pos, int end, ref byte[] data)
		{
			if (pos == -1)
			{
				pos = 4;
				end = 4 + BitConverter.ToInt32(data, 0);
			}
			int row, lastRow, sheetRef;
			bool rowRelative, lastRowRelative;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							if (row >= firstRow)
							{
								row += offset;
								if (row > 1048575)
									row = 1048575;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
							}
						}
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						if (enabled && IsRowRelative(data[pos + 6]))
						{
							row = BitConverter.ToInt32(data, pos + 1);
							if (TryShiftCoordinate(firstRow, offset, ref row, 1048575))
								data[pos] = (byte)(data[pos] + 6);
							else
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
						}
						pos += 7;
						break;
					case 37: case 69: case 101:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							lastRow = BitConverter.ToInt32(data, pos + 5);
							// An area whose ends are both absolute stays as is. With only the last
							// end relative, firstRow 10, offset -5 and rows 8..12, the last end
							// becomes 9 and the area shrinks to 8..9.
							if (TryShiftRangeWithFlags(firstRow, offset, ref row, data[pos + 10], ref lastRow, data[pos + 12], 1048575))
								data[pos] = (byte)(data[pos] + 6);
							else
							{
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 5, lastRow, 0, false, false);
							}
						}
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						if (enabled)
						{
							rowRelative = IsRowRelative(data[pos + 6]);
							// The base here is firstRow, both when reading the stored row and when
							// writing it back.
							row = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 1, firstRow, data[pos + 6]);
							if (TryShiftCoordinate(firstRow, offset, ref row, 1048575))
								data[pos] = (byte)(data[pos] - 2);
							else
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, firstRow, !rowRelative, true);
						}
						pos += 7;
						break;
					case 45: case 77: case 109:
						if (enabled)
						{
							rowRelative = IsRowRelative(data[pos + 10]);
							lastRowRelative = IsRowRelative(data[pos + 12]);
							row = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 1, firstRow, data[pos + 10]);
							lastRow = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 5, firstRow, data[pos + 12]);
							if (TryShiftRange(firstRow, offset, ref row, ref lastRow, 1048575))
								data[pos] = (byte)(data[pos] - 2);
							else
							{
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, firstRow, !rowRelative, true);
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 5, lastRow, firstRow, !lastRowRelative, true);
							}
						}
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						// A 58 token moves only when it points at this sheet and has the row bit
						// set in pos+8.
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) == sheet.SheetIndex() && IsRowRelative(data[pos + 8]))
						{
							row = BitConverter.ToInt32(data, pos + 3);
							if (TryShiftCoordinate(firstRow, offset, ref row, 1048575))
								data[pos] = (byte)(data[pos] + 2);
							else
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, row, 0, false, false);
							pos += 9;
						}
						else
							pos += 9;
						break;
					case 59: case 91: case 123:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 15;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							lastRow = BitConverter.ToInt32(data, pos + 7);
							if (TryShiftRangeWithFlags(firstRow, offset, ref row, data[pos + 12], ref lastRow, data[pos + 14], 1048575))
								data[pos] = (byte)(data[pos] + 2);
							else
							{
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, row, 0, false, false);
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 7, lastRow, 0, false, false);
							}
							pos += 15;
						}
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Column counterpart of OffsetTokenCoordinates. Columns at or after firstColumn move by
		/// offset, with the same marking of removed references. Ranges spanning columns 0..16383
		/// are left alone. It also adjusts 24/25 tokens, whose columns are stored as item indexes
		/// counted from key.FirstColumn() of the row's key.
		/// </summary>
		internal static void OffsetColumnReferences(Spreadsheet3.Sheet sheet, bool enabled, int firstColumn, int offset, int formulaColumn, int targetColumn, int pos, int end, byte[] data)
		{
			if (pos == -1)
			{
				pos = 4;
				end = 4 + BitConverter.ToInt32(data, 0);
			}
			int lastColumn = 0;
			int column, sheetRef;
			bool columnRelative, lastColumnRelative;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						if (enabled)
						{
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
							if (column >= firstColumn)
							{
								column += offset;
								if (column > 1048575)
									column = 1048575;
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 5, column, 0, false, false);
							}
						}
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 24:
						if (data[pos + 1] == 29)
						{
							pos += 6;
							break;
						}
						if (data[pos + 1] == 25)
						{
							// 24/25 layout: reference index at pos+2, flags at pos+5, an Int32 id
							// at pos+6, and UInt16 item indexes at pos+10 and pos+12.
							int refIndex = BitConverter.ToUInt16(data, pos + 2);
							int rowIndex = BitConverter.ToInt32(data, pos + 6);
							int bookRef = sheet.Book().ExternalSheets().GetSheetAt(refIndex);
							int sheetIndex = sheet.Book().ExternalSheets().GetFirstAt(refIndex);
							// Tokens whose reference points at another book are stepped over
							// unchanged.
							if (bookRef != sheet.Book().GetBookIndex())
							{
								pos += 14;
								break;
							}
							if (sheetIndex >= 0 && sheetIndex <= sheet.Book().Count)
							{
								Owners.ActionKey key = sheet.Book().GetSheet(sheetIndex).EnsureOutline().FindById(rowIndex);
								// Tokens with flag bits 48 already set are left alone. Those are
								// the bits set below when a token is removed, so a removed token
								// is not shifted again.
								if (key != null && (data[pos + 5] & 48) == 0)
								{
									int first = BitConverter.ToUInt16(data, pos + 10);
									int last = BitConverter.ToUInt16(data, pos + 12);
									// A first item beyond the key's items leaves the token
									// unchanged, and a last item beyond them is taken to be the
									// first.
									if (first >= key.GetItems().Count)
									{
										pos += 14;
										break;
									}
									if (last >= key.GetItems().Count)
										last = first;
									first += key.FirstColumn();
									last += key.FirstColumn();
									// The item indexes become absolute columns for the shift and
									// are made relative to FirstColumn() again before being stored.
									// Example: FirstColumn() 4, items 1..2, firstColumn 5 and offset 2
									// turn columns 5..6 into 7..8, stored as items 3..4.
									if (TryShiftRange(firstColumn, offset, ref first, ref last, 16383))
									{
										// On removal the flags get bits 48 and the id bytes
										// pos+6..pos+9 become 255, while the item indexes are left
										// as they were.
										data[pos + 5] |= 48;
										data[pos + 6] = 255;
										data[pos + 7] = 255;
										data[pos + 8] = 255;
										data[pos + 9] = 255;
									}
									else
									{
										first -= key.FirstColumn();
										last -= key.FirstColumn();
										Array.Copy(BitConverter.GetBytes(first), 0, data, pos + 10, 2);
										Array.Copy(BitConverter.GetBytes(last), 0, data, pos + 12, 2);
									}
								}
							}
							pos += 14;
							break;
						}
						pos++;
						break;
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						if (enabled)
						{
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
							if (TryShiftCoordinate(firstColumn, offset, ref column, 16383))
								data[pos] = (byte)(data[pos] + 6);
							else
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 5, column, 0, false, false);
						}
						pos += 7;
						break;
					case 37: case 69: case 101:
						if (enabled)
						{
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 9);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							// A whole-row area spanning columns 0..16383 keeps its columns.
							if (column == 0 && lastColumn == 16383)
							{
								pos += 13;
								break;
							}
							if (TryShiftRange(firstColumn, offset, ref column, ref lastColumn, 16383))
								data[pos] = (byte)(data[pos] + 6);
							else
							{
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 9, column, firstColumn, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, lastColumn, firstColumn, false, false);
							}
						}
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						if (enabled)
						{
							columnRelative = IsColumnRelative(data[pos + 6]);
							// A 44 column is read against formulaColumn and written back against
							// targetColumn when the column bit is set. A removed 44 becomes 42.
							column = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 5, formulaColumn, data[pos + 6]);
							if (TryShiftCoordinate(firstColumn, offset, ref column, 16383))
								data[pos] = (byte)(data[pos] - 2);
							else
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 5, column, targetColumn, !columnRelative, true);
						}
						pos += 7;
						break;
					case 45: case 77: case 109:
						if (enabled)
						{
							columnRelative = IsColumnRelative(data[pos + 10]);
							lastColumnRelative = IsColumnRelative(data[pos + 12]);
							column = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 9, formulaColumn, data[pos + 10]);
							lastColumn = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 11, formulaColumn, data[pos + 12]);
							if (TryShiftRange(firstColumn, offset, ref column, ref lastColumn, 16383))
								data[pos] = (byte)(data[pos] - 2);
							else
							{
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 9, column, targetColumn, !columnRelative, true);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, lastColumn, targetColumn, !lastColumnRelative, true);
							}
						}
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						// Only 3D tokens pointing at this sheet are shifted. A removed 58 becomes
						// 60, and a removed 59 becomes 61.
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 9;
						else
						{
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
							if (TryShiftCoordinate(firstColumn, offset, ref column, 16383))
								data[pos] = (byte)(data[pos] + 2);
							else
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 7, column, 0, false, false);
							pos += 9;
						}
						break;
					case 59: case 91: case 123:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 15;
						else
						{
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
							if (column == 0 && lastColumn == 16383)
								pos += 15;
							else
							{
								if (TryShiftRange(firstColumn, offset, ref column, ref lastColumn, 16383))
									data[pos] = (byte)(data[pos] + 2);
								else
								{
									Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, column, 0, false, false);
									Debugging.DebugHelpers.WriteShortOffset(data, pos + 13, lastColumn, 0, false, false);
								}
								pos += 15;
							}
						}
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Adds a NamedRange to collection, through AddUnique, for each cell or area the stream
		/// refers to. Each entry is labelled with bookName and sheetName, or with the sheet a 3D
		/// reference resolves to. Local name tokens recurse into the name's data. 57 family tokens
		/// recurse into the linked book's name entry, with isExternal true and the link's decoded
		/// path as book name. The return value is false on every path, so results arrive only
		/// through collection.
		/// </summary>
		internal static bool CollectReferences(byte[] data, int start, int end, int formulaRow, int formulaColumn, Runtime2.Workbook2 book, Spreadsheet5.Worksheet2 worksheet, App.Collections.RuleCollection collection, bool isExternal, string bookName, string sheetName)
		{
			int pos = start;
			if (pos == -1)
			{
				pos = 4;
				// A header-form array of four bytes or fewer has no tokens, so false is returned
				// at once.
				if (data.Length <= 4)
					return false;
				end = BitConverter.ToInt32(data, 0) + pos;
			}
			int refIndex = 0;
			int sheetIndex = -1;
			int bookRef = -1;
			int row = 0;
			int column = 0;
			int lastRow = 0;
			int lastColumn = 0;
			Workbook.Formulas.NamedRange range = null;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1:
					{
						row = BitConverter.ToInt32(data, pos + 1);
						column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
						// When the cell at a code 1 position has formula info, scanning moves to
						// that cell's data and returns from there. Tokens after the code 1 token
						// in the current stream are not read.
						Evaluation2.Cell cell = worksheet.FindCell(row, column);
						if (cell != null && cell.GetFormulaInfo() != null)
						{
							Drawing2.SurfaceBuffer info = cell.GetFormulaInfo();
							data = info.GetData();
							return CollectReferences(data, -1, -1, formulaRow, formulaColumn, book, worksheet, collection, isExternal, bookName, sheetName);
						}
						pos += 7;
						break;
					}
					case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 24:
						if (data[pos + 1] == 25)
							pos += 14;
						else if (data[pos + 1] == 29)
							pos += 6;
						else
							pos++;
						break;
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						// Local names are followed only during a local scan; inside an external
						// scan the 5 bytes are skipped.
						if (!isExternal)
						{
							// The stored name index is 1-based, and GetAt receives the zero-based
							// value.
							int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
							App.Records2.PokemonRecord record = book.GetNamedItems().GetAt(nameIndex);
							byte[] raw = record.GetRawData();
							if (raw != null)
								CollectReferences(raw, -1, -1, formulaRow, formulaColumn, book, worksheet, collection, isExternal, bookName, sheetName);
						}
						pos += 5;
						break;
					case 36: case 68: case 100:
						row = BitConverter.ToInt32(data, pos + 1);
						column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
						range = new Workbook.Formulas.NamedRange(isExternal, bookName, sheetName, row, column);
						collection.AddUnique(range);
						pos += 7;
						break;
					case 37: case 69: case 101:
						row = BitConverter.ToInt32(data, pos + 1);
						lastRow = BitConverter.ToInt32(data, pos + 5);
						column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 9);
						lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
						range = new Workbook.Formulas.NamedRange(isExternal, bookName, sheetName, row, column, lastRow, lastColumn);
						collection.AddUnique(range);
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						// 44 and 45 forms are resolved against formulaRow and formulaColumn, so
						// the same token yields different cells for different formula positions.
						row = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 1, formulaRow, data[pos + 6]);
						column = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 5, formulaColumn, data[pos + 6]);
						range = new Workbook.Formulas.NamedRange(isExternal, bookName, sheetName, row, column);
						collection.AddUnique(range);
						pos += 7;
						break;
					case 45: case 77: case 109:
						row = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 1, formulaRow, data[pos + 10]);
						lastRow = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 5, formulaRow, data[pos + 12]);
						column = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 9, formulaColumn, data[pos + 10]);
						lastColumn = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 11, formulaColumn, data[pos + 12]);
						range = new Workbook.Formulas.NamedRange(isExternal, bookName, sheetName, row, column, lastRow, lastColumn);
						collection.AddUnique(range);
						pos += 13;
						break;
					case 57: case 89: case 121:
					{
						if (isExternal)
						{
							pos += 7;
							break;
						}
						// In a local scan, a 57 token picks a link by the book of its reference
						// index and a name entry by the 1-based index at pos+3. That entry's data
						// is then scanned as external.
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						bookRef = book.ExternalSheets().GetSheetAt(refIndex);
						sheetIndex = book.ExternalSheets().GetFirstAt(refIndex);
						int nameIndex = BitConverter.ToUInt16(data, pos + 3) - 1;
						Links2.LinkTarget link = book.ExternalLinks().GetLink(bookRef);
						id.NameEntry entry = (id.NameEntry)link.Items[nameIndex];
						CollectReferences(entry.GetData(), -1, -1, formulaRow, formulaColumn, book, worksheet, collection, true, link.GetDecodedPath(), sheetName);
						pos += 7;
						break;
					}
					case 58: case 90: case 122:
					{
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						bookRef = book.ExternalSheets().GetSheetAt(refIndex);
						sheetIndex = book.ExternalSheets().GetFirstAt(refIndex);
						row = BitConverter.ToInt32(data, pos + 3);
						column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
						// Same-book references record the sheet's own name. Anything else goes
						// through the external link's Names array, and a sheet index outside that
						// array records nothing.
						if (!isExternal && bookRef == book.GetBookIndex())
						{
							if (sheetIndex >= 0 && sheetIndex <= book.Count)
							{
								string localName = book.GetSheet(sheetIndex).Name();
								range = new Workbook.Formulas.NamedRange(false, bookName, localName, row, column);
								collection.AddUnique(range);
							}
							pos += 9;
							break;
						}
						Links2.LinkTarget link = book.ExternalLinks().GetLink(bookRef);
						string[] names = link.Names;
						if (names != null && sheetIndex >= 0 && sheetIndex < names.Length)
						{
							range = new Workbook.Formulas.NamedRange(true, link.GetDecodedPath(), names[sheetIndex], row, column);
							collection.AddUnique(range);
						}
						pos += 9;
						break;
					}
					case 59: case 91: case 123:
					{
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						bookRef = book.ExternalSheets().GetSheetAt(refIndex);
						sheetIndex = book.ExternalSheets().GetFirstAt(refIndex);
						row = BitConverter.ToInt32(data, pos + 3);
						lastRow = BitConverter.ToInt32(data, pos + 7);
						column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
						lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
						if (!isExternal && bookRef == book.GetBookIndex())
						{
							if (sheetIndex >= 0 && sheetIndex <= book.Count)
							{
								string localName = book.GetSheet(sheetIndex).Name();
								range = new Workbook.Formulas.NamedRange(false, bookName, localName, row, column, lastRow, lastColumn);
								collection.AddUnique(range);
							}
							pos += 15;
							break;
						}
						Links2.LinkTarget link = book.ExternalLinks().GetLink(bookRef);
						string[] names = book.ExternalLinks().GetLink(bookRef).Names;
						if (names != null && sheetIndex >= 0 && sheetIndex < names.Length)
						{
							range = new Workbook.Formulas.NamedRange(true, link.GetDecodedPath(), names[sheetIndex], row, column, lastRow, lastColumn);
							collection.AddUnique(range);
						}
						pos += 15;
						break;
					}
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Answers whether the stream refers to the cell at row and column. Single and area tokens
		/// on the worksheet count only when includeRanges is true, while 44 and 45 forms always
		/// count after being resolved against formulaRow and formulaColumn. 58 and 59 tokens count
		/// when their raw reference index equals sheetRef. A name token counts when names holds an
		/// entry for its zero-based index.
		/// </summary>
		internal static bool ReferencesCell(int formulaRow, int formulaColumn, byte[] data, int start, int end, int row, int column, int sheetRef, Spreadsheet5.Worksheet2 worksheet, bool includeRanges, Hashtable names)
		{
			worksheet.GetPageSetup();
			int pos = start;
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			int refIndex = 0;
			int firstRow = 0;
			int firstColumn = 0;
			int lastRow = 0;
			int lastColumn = 0;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1:
					{
						firstRow = BitConverter.ToInt32(data, pos + 1);
						firstColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
						// When a cell exists at a code 1 position, the search switches to that
						// cell's formula data and returns its answer.
						Evaluation2.Cell cell = worksheet.FindCell(firstRow, firstColumn);
						if (cell != null)
						{
							Drawing2.SurfaceBuffer info = cell.GetFormulaInfo();
							data = info.GetData();
							return ReferencesCell(formulaRow, formulaColumn, data, -1, -1, row, column, sheetRef, worksheet, includeRanges, names);
						}
						pos += 7;
						break;
					}
					case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 24:
						if (data[pos + 1] == 25)
							pos += 14;
						else if (data[pos + 1] == 29)
							pos += 6;
						else
							pos++;
						break;
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
					{
						int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
						if (names[nameIndex] != null)
							return true;
						pos += 5;
						break;
					}
					case 36: case 68: case 100:
						if (!includeRanges)
						{
							pos += 7;
							break;
						}
						firstRow = BitConverter.ToInt32(data, pos + 1);
						firstColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
						if (firstRow != row || firstColumn != column)
						{
							pos += 7;
							break;
						}
						return true;
					case 37: case 69: case 101:
						if (includeRanges)
						{
							firstRow = BitConverter.ToInt32(data, pos + 1);
							lastRow = BitConverter.ToInt32(data, pos + 5);
							firstColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 9);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							// Bounds are inclusive: rows 2..5 with columns 1..3 contain (4, 2) and
							// (5, 3) but not (6, 3).
							if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
								return true;
						}
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						firstRow = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 1, formulaRow, data[pos + 6]);
						firstColumn = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 5, formulaColumn, data[pos + 6]);
						if (firstRow == row && firstColumn == column)
							return true;
						pos += 7;
						break;
					case 45: case 77: case 109:
						firstRow = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 1, formulaRow, data[pos + 10]);
						lastRow = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 5, formulaRow, data[pos + 12]);
						firstColumn = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 9, formulaColumn, data[pos + 10]);
						lastColumn = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 11, formulaColumn, data[pos + 12]);
						if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
							return true;
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						// sheetRef is compared with the stored reference index itself, without
						// resolving it through ExternalSheets.
						if (refIndex == sheetRef)
						{
							firstRow = BitConverter.ToInt32(data, pos + 3);
							firstColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
							if (firstRow == row && firstColumn == column)
								return true;
						}
						pos += 9;
						break;
					case 59: case 91: case 123:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (refIndex == sheetRef)
						{
							firstRow = BitConverter.ToInt32(data, pos + 3);
							lastRow = BitConverter.ToInt32(data, pos + 7);
							firstColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
							if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
								return true;
						}
						pos += 15;
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// True as soon as a 57 to 61 family token has a reference whose GetSheetAt value differs from the
		/// book's method_36(). Other tokens are not examined, and an unknown code ends the scan
		/// with false.
		/// </summary>
		internal static bool ReferencesOtherSheet(byte[] data, int start, int end, Runtime2.Workbook2 book)
		{
			int pos = start;
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			int refIndex = 0;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 37: case 69: case 101:
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					// The reference index sits at pos+1 in all five families; only their sizes
					// differ: 7, 9, 15, 9 and 15 bytes.
					case 57: case 89: case 121:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (book.ExternalSheets().GetSheetAt(refIndex) != book.GetBookIndex())
							return true;
						pos += 7;
						break;
					case 58: case 90: case 122:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (book.ExternalSheets().GetSheetAt(refIndex) != book.GetBookIndex())
							return true;
						pos += 9;
						break;
					case 59: case 91: case 123:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (book.ExternalSheets().GetSheetAt(refIndex) != book.GetBookIndex())
							return true;
						pos += 15;
						break;
					case 60: case 92: case 124:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (book.ExternalSheets().GetSheetAt(refIndex) != book.GetBookIndex())
							return true;
						pos += 9;
						break;
					case 61: case 93: case 125:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (book.ExternalSheets().GetSheetAt(refIndex) != book.GetBookIndex())
							return true;
						pos += 15;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true at the first token whose reference index is a key of sheets, or whose name
		/// index maps to true in names. Reference indexes are checked on 24/25 tokens and on the 57
		/// to 61 families. A name that maps to false, or has no entry, does not count. Keys must be
		/// boxed ints to match.
		/// </summary>
		internal static bool ReferencesDefinedName(byte[] data, int start, int end, Runtime2.Workbook2 book, Hashtable sheets, Hashtable names)
		{
			int pos = start;
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			int refIndex = 0;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 24:
						if (data[pos + 1] == 25)
						{
							// 24/25 tokens carry their reference index at pos+2, one byte later
							// than the 57 to 61 families.
							refIndex = BitConverter.ToUInt16(data, pos + 2);
							if (sheets[refIndex] != null)
								return true;
							pos += 14;
						}
						else if (data[pos + 1] == 29)
							pos += 6;
						else
							pos++;
						break;
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
					{
						int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
						// The stored value must be a boxed bool for the cast. The null test comes
						// first, so names without an entry do not throw.
						if (names[nameIndex] != null && (bool)names[nameIndex])
							return true;
						pos += 5;
						break;
					}
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 37: case 69: case 101:
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (sheets[refIndex] != null)
							return true;
						pos += 7;
						break;
					case 58: case 90: case 122:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (sheets[refIndex] != null)
							return true;
						pos += 9;
						break;
					case 59: case 91: case 123:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (sheets[refIndex] != null)
							return true;
						pos += 15;
						break;
					case 60: case 92: case 124:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (sheets[refIndex] != null)
							return true;
						pos += 9;
						break;
					case 61: case 93: case 125:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (sheets[refIndex] != null)
							return true;
						pos += 15;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true when a 35 family token, or a 57 family token through its index at pos+3,
		/// names the zero-based index nameIndex. Stored indexes are 1-based, so nameIndex 2 matches
		/// a stored 3. Other references are only stepped over, and a 24 code ends the scan with
		/// false.
		/// </summary>
		internal static bool ReferencesSheetIndex(byte[] data, int pos, int end, int nameIndex)
		{
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						if (BitConverter.ToUInt16(data, pos + 1) - 1 == nameIndex)
							return true;
						pos += 5;
						break;
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 44: case 76: case 108:
						pos += 7;
						break;
					case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						if (BitConverter.ToUInt16(data, pos + 3) - 1 == nameIndex)
							return true;
						pos += 7;
						break;
					case 58: case 60: case 90: case 92: case 122: case 124:
						pos += 9;
						break;
					case 59: case 61: case 91: case 93: case 123: case 125:
						pos += 15;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets used[i] for every zero-based name index i carried by a 35 family token, or by a 57
		/// family token through its index at pos+3, whatever book the 57 token refers to. Stored
		/// indexes must lie in 1..used.Length; a stored 0 gives -1, and indexing used then throws.
		/// </summary>
		internal static void MarkUsedSheets(byte[] data, int pos, int end, bool[] used)
		{
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						used[BitConverter.ToUInt16(data, pos + 1) - 1] = true;
						pos += 5;
						break;
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 44: case 74: case 76: case 106: case 108:
						pos += 7;
						break;
					case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						used[BitConverter.ToUInt16(data, pos + 3) - 1] = true;
						pos += 7;
						break;
					case 58: case 60: case 90: case 92: case 122: case 124:
						pos += 9;
						break;
					case 59: case 61: case 91: case 93: case 123: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Flags names as referenced. For each 35 or 57 family name index already present in names
		/// with a non-null value, that value becomes true. Indexes without an entry are not added,
		/// so the caller chooses which names are tracked by seeding the list. Lookups use boxed int
		/// keys, so the list must be keyed by int for its comparer to work.
		/// </summary>
		internal static void MarkReferencedNames(byte[] data, int pos, int end, SortedList names)
		{
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			int nameIndex;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
						// Assigning through the indexer replaces the value of an existing key, so
						// the list's count does not change.
						if (names[nameIndex] != null)
							names[nameIndex] = true;
						pos += 5;
						break;
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 44: case 74: case 76: case 106: case 108:
						pos += 7;
						break;
					case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						nameIndex = BitConverter.ToUInt16(data, pos + 3) - 1;
						if (names[nameIndex] != null)
							names[nameIndex] = true;
						pos += 7;
						break;
					case 58: case 60: case 90: case 92: case 122: case 124:
						pos += 9;
						break;
					case 59: case 61: case 91: case 93: case 123: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Builds a Range2 for each plain cell and area on worksheet, and for each 3D cell and area
		/// whose reference FindSingleCellIndex resolves to a sheet; -1 skips the token. Relative forms and names
		/// are not included. Sizes are end minus start plus one, so rows 2..5 and columns 1..3 give
		/// a 4 by 3 range.
		/// </summary>
		internal static ArrayList GetReferencedRanges(byte[] data, int pos, int end, Runtime2.Workbook2 book, Spreadsheet5.Worksheet2 worksheet)
		{
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			// A fresh list is returned even when no reference is found. An unknown code returns
			// the ranges gathered so far.
			ArrayList ranges = new ArrayList();
			Ranges2.Range2 range = null;
			int row, column, lastRow, lastColumn, refIndex, sheetIndex;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						row = BitConverter.ToInt32(data, pos + 1);
						column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
						range = new Ranges2.Range2(row, column, 1, 1, worksheet);
						ranges.Add(range);
						pos += 7;
						break;
					case 37: case 69: case 101:
						row = BitConverter.ToInt32(data, pos + 1);
						lastRow = BitConverter.ToInt32(data, pos + 5);
						column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 9);
						lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
						range = new Ranges2.Range2(row, column, lastRow - row + 1, lastColumn - column + 1, worksheet);
						ranges.Add(range);
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						// FindSingleCellIndex turns the reference index into a sheet index of
						// book. The range is then built on that sheet's data, not on worksheet.
						sheetIndex = book.ExternalSheets().FindSingleCellIndex(book, refIndex);
						if (sheetIndex != -1)
						{
							row = BitConverter.ToInt32(data, pos + 3);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
							range = new Ranges2.Range2(row, column, 1, 1, book.GetSheet(sheetIndex).SheetData());
							ranges.Add(range);
						}
						pos += 9;
						break;
					case 59: case 91: case 123:
						refIndex = BitConverter.ToUInt16(data, pos + 1);
						sheetIndex = book.ExternalSheets().FindSingleCellIndex(book, refIndex);
						if (sheetIndex != -1)
						{
							row = BitConverter.ToInt32(data, pos + 3);
							lastRow = BitConverter.ToInt32(data, pos + 7);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
							range = new Ranges2.Range2(row, column, lastRow - row + 1, lastColumn - column + 1, book.GetSheet(sheetIndex).SheetData());
							ranges.Add(range);
						}
						pos += 15;
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return ranges;
				}
			}
			return ranges;
		}

		/// <summary>
		/// Renumbers name indexes through map, which takes zero-based old indexes to new ones. 35
		/// family tokens are always renumbered, and 57 family tokens only when their reference
		/// points at this book. A null or empty map returns at once. A mapping to the same index or
		/// to a negative one leaves the token alone. With map {2 → 5}, a stored 3 becomes 6.
		/// </summary>
		internal static void RenumberSheetIndexes(byte[] data, int pos, int end, Hashtable map, Runtime2.Workbook2 book)
		{
			if (map == null || map.Count == 0)
				return;
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			int oldIndex, newIndex;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						oldIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
						if (map[oldIndex] != null)
						{
							newIndex = (int)map[oldIndex];
							if (newIndex != oldIndex && newIndex >= 0)
								Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, pos + 1, 2);
						}
						pos += 5;
						break;
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 44: case 74: case 76: case 106: case 108:
						pos += 7;
						break;
					case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
					{
						oldIndex = BitConverter.ToUInt16(data, pos + 3) - 1;
						int refIndex = BitConverter.ToUInt16(data, pos + 1);
						// The name index of a 57 token is at pos+3 and is written back there; the
						// reference index at pos+1 only decides whether the mapping applies.
						if (map[oldIndex] != null && book.ExternalSheets().GetSheetAt(refIndex) == book.GetBookIndex())
						{
							newIndex = (int)map[oldIndex];
							if (newIndex != oldIndex && newIndex >= 0)
								Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, pos + 3, 2);
						}
						pos += 7;
						break;
					}
					case 58: case 60: case 90: case 92: case 122: case 124:
						pos += 9;
						break;
					case 59: case 61: case 91: case 93: case 123: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Turns 44 and 45 family tokens into their 36 and 37 counterparts by clearing bit 8 of the
		/// code: 44 &amp; 247 = 36, and 109 &amp; 247 = 101. Each relative row or column is
		/// rewritten as the coordinate it resolves to from formulaRow and formulaColumn. Absolute
		/// parts stay as stored, and other tokens are stepped over.
		/// </summary>
		internal static void ResolveRelativeReferences(byte[] data, int pos, int end, int formulaRow, int formulaColumn)
		{
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToUInt16(data, 0) + 4;
			}
			byte flags;
			int row, column;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 37: case 43: case 69: case 75: case 101: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						data[pos] &= 247;
						// Both axes of a 44 token share one flag byte at pos+6.
						flags = data[pos + 6];
						if (IsRowRelative(flags))
						{
							row = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 1, formulaRow, flags);
							Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, formulaRow, false, false);
						}
						if (IsColumnRelative(flags))
						{
							column = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 5, formulaColumn, flags);
							Debugging.DebugHelpers.WriteShortOffset(data, pos + 5, column, formulaColumn, false, false);
						}
						pos += 7;
						break;
					case 45: case 77: case 109:
						data[pos] &= 247;
						// A 45 token has one flag byte per end: pos+10 governs the first row and
						// column, and pos+12 the last.
						flags = data[pos + 10];
						if (IsRowRelative(flags))
						{
							row = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 1, formulaRow, flags);
							Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, formulaRow, false, false);
						}
						if (IsColumnRelative(flags))
						{
							column = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 9, formulaColumn, flags);
							Debugging.DebugHelpers.WriteShortOffset(data, pos + 9, column, formulaColumn, false, false);
						}
						flags = data[pos + 12];
						if (IsRowRelative(flags))
						{
							row = Debugging.DebugHelpers.ReadRelativeOffset32(data, pos + 5, formulaRow, flags);
							Debugging.DebugHelpers.WriteInt32Offset(data, pos + 5, row, formulaRow, false, false);
						}
						if (IsColumnRelative(flags))
						{
							column = Debugging.DebugHelpers.ReadCompactOffset(data, pos + 11, formulaColumn, flags);
							Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, column, formulaColumn, false, false);
						}
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 60: case 90: case 92: case 122: case 124:
						pos += 9;
						break;
					case 59: case 61: case 91: case 93: case 123: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Shifts by offset the rows of references that lie in the column band of area and at or
		/// after area.RowStart, as when rows are inserted inside that band. Cells move when their
		/// column is inside the band. Areas move only when both their columns lie inside it, and
		/// each row end is tested separately. Only area last rows are capped at 1048575. Code 1 and
		/// same-sheet 58 and 59 tokens move even when enabled is false.
		/// </summary>
		internal static void ShiftRangeRows(Geometry3.Extent area, int offset, Spreadsheet3.Sheet sheet, bool enabled, byte[] data, int pos, int end)
		{
			if (offset == 0)
				return;
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			int sheetRef = 0;
			int row, column, lastColumn;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1:
						row = BitConverter.ToInt32(data, pos + 1);
						column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
						if (row >= area.RowStart && column >= area.ColumnStart && column <= area.ColumnEnd)
						{
							row += offset;
							Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
						}
						pos += 7;
						break;
					case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
							if (row >= area.RowStart && column >= area.ColumnStart && column <= area.ColumnEnd)
							{
								row += offset;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
							}
						}
						pos += 7;
						break;
					case 37: case 69: case 101:
						if (enabled)
						{
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 9);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							// With band columns 2..6, RowStart 10 and offset 3, an area with rows
							// 5..20 in columns 3..4 becomes 5..23, while an area in columns 1..4
							// stays.
							if (area.ColumnStart <= column && area.ColumnEnd >= lastColumn)
							{
								row = BitConverter.ToInt32(data, pos + 1);
								if (row >= area.RowStart)
								{
									row += offset;
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
								}
								row = BitConverter.ToInt32(data, pos + 5);
								if (row >= area.RowStart)
								{
									row += offset;
									if (row > 1048575)
										row = 1048575;
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 5, row, 0, false, false);
								}
							}
						}
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 42: case 44: case 74: case 76: case 106: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 9;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
							if (row >= area.RowStart && column >= area.ColumnStart && column <= area.ColumnEnd)
							{
								row += offset;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, row, 0, false, false);
							}
							pos += 9;
						}
						break;
					case 59: case 91: case 123:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 15;
						else
						{
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
							if (area.ColumnStart <= column && area.ColumnEnd >= lastColumn)
							{
								row = BitConverter.ToInt32(data, pos + 3);
								if (row >= area.RowStart)
								{
									row += offset;
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, row, 0, false, false);
								}
								row = BitConverter.ToInt32(data, pos + 7);
								if (row >= area.RowStart)
								{
									row += offset;
									if (row > 1048575)
										row = 1048575;
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 7, row, 0, false, false);
								}
							}
							pos += 15;
						}
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Updates references after area's rows are removed within its column band, where count is
		/// the number of rows taken out. Cells below RowEnd move up by count. Cells inside
		/// RowStart..RowEnd are marked: 36 becomes 42, and 58 becomes 60. Areas go through
		/// SplitRowRange, which trims, moves or marks them. A count of 0 returns at once.
		/// </summary>
		internal static void ShrinkRangeRows(Geometry3.Extent area, int count, Spreadsheet3.Sheet sheet, bool enabled, byte[] data, int pos, int end)
		{
			if (count == 0)
				return;
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			int sheetRef = 0;
			int row, column, lastRow, lastColumn;
			bool changed, removed;
			Geometry3.Extent result;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
							// With band rows 4..6 and count 3, a cell at row 9 moves to 6, a cell
							// at row 5 is marked, and a cell at row 2 stays.
							if (column >= area.ColumnStart && column <= area.ColumnEnd)
							{
								if (row > area.RowEnd)
								{
									row -= count;
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
								}
								else if (row >= area.RowStart)
									data[pos] = (byte)(data[pos] + 6);
							}
						}
						pos += 7;
						break;
					case 37: case 69: case 101:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 9);
							lastRow = BitConverter.ToInt32(data, pos + 5);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							result = SplitRowRange(area, count, row, column, lastRow, lastColumn, out changed, out removed);
							if (removed)
								data[pos] = (byte)(data[pos] + 6);
							else if (changed)
							{
								// Rows are written only where they changed, but both columns are
								// always rewritten, since SplitRowRange may have trimmed them.
								if (result.RowStart != row)
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, result.RowStart, 0, false, false);
								if (result.RowEnd != lastRow)
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 5, result.RowEnd, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 9, result.ColumnStart, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, result.ColumnEnd, 0, false, false);
							}
						}
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 42: case 44: case 74: case 76: case 106: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 9;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
							if (column >= area.ColumnStart && column <= area.ColumnEnd)
							{
								if (row > area.RowEnd)
								{
									row -= count;
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, row, 0, false, false);
								}
								else if (row >= area.RowStart)
									data[pos] = (byte)(data[pos] + 2);
							}
							pos += 9;
						}
						break;
					case 59: case 91: case 123:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 15;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							lastRow = BitConverter.ToInt32(data, pos + 7);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
							result = SplitRowRange(area, count, row, column, lastRow, lastColumn, out changed, out removed);
							if (removed)
								data[pos] = (byte)(data[pos] + 2);
							else if (changed)
							{
								if (result.RowStart != row)
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, result.RowStart, 0, false, false);
								if (result.RowEnd != lastRow)
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 7, result.RowEnd, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, result.ColumnStart, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 13, result.ColumnEnd, 0, false, false);
							}
							pos += 15;
						}
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Column counterpart of ShiftRangeRows: references in area's row band with a column at or
		/// after area.ColumnStart move by offset. For 37 areas only the first row is tested against
		/// the band, while 59 areas need both rows inside it. Each column end of an area moves
		/// separately and is capped at 16383, while single cells are not capped. Same-sheet 58 and
		/// 59 tokens move even when enabled is false.
		/// </summary>
		internal static void ShiftRangeColumns(Geometry3.Extent area, int offset, Spreadsheet3.Sheet sheet, bool enabled, byte[] data, int pos, int end, int reservedRow, int reservedLastRow, int reservedColumn, int reservedLastColumn)
		{
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			int sheetRef = 0;
			int row, column, lastRow;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
							if (row >= area.RowStart && row <= area.RowEnd && column >= area.ColumnStart)
							{
								column += offset;
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 5, column, 0, false, false);
							}
						}
						pos += 7;
						break;
					case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
							if (row >= area.RowStart && row <= area.RowEnd && column >= area.ColumnStart)
							{
								column += offset;
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 5, column, 0, false, false);
							}
						}
						pos += 7;
						break;
					case 37: case 69: case 101:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							lastRow = BitConverter.ToInt32(data, pos + 5);
							if (area.RowStart <= row && area.RowEnd >= row)
							{
								column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 9);
								if (column >= area.ColumnStart)
								{
									column += offset;
									if (column > 16383)
										column = 16383;
									Debugging.DebugHelpers.WriteShortOffset(data, pos + 9, column, 0, false, false);
								}
								column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
								if (column >= area.ColumnStart)
								{
									column += offset;
									if (column > 16383)
										column = 16383;
									Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, column, 0, false, false);
								}
							}
						}
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 42: case 44: case 74: case 76: case 106: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 9;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
							if (row >= area.RowStart && row <= area.RowEnd && column >= area.ColumnStart)
							{
								column += offset;
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 7, column, 0, false, false);
							}
							pos += 9;
						}
						break;
					case 59: case 91: case 123:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 15;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							lastRow = BitConverter.ToInt32(data, pos + 7);
							if (area.RowStart <= row && area.RowEnd >= lastRow)
							{
								column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
								if (column >= area.ColumnStart)
								{
									column += offset;
									if (column > 16383)
										column = 16383;
									Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, column, 0, false, false);
								}
								column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
								if (column >= area.ColumnStart)
								{
									column += offset;
									if (column > 16383)
										column = 16383;
									Debugging.DebugHelpers.WriteShortOffset(data, pos + 13, column, 0, false, false);
								}
							}
							pos += 15;
						}
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Computes how an area (firstRow..lastRow, firstColumn..lastColumn) changes when count
		/// rows, area.RowStart..area.RowEnd, are removed across area's column band. changed with a
		/// result means new bounds, removed means the area vanished, and neither means it stays. A
		/// band that cuts through the area's columns changes it only when the removed rows cover
		/// all its rows. The columns inside the band are then dropped.
		/// </summary>
		internal static Geometry3.Extent SplitRowRange(Geometry3.Extent area, int count, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
		{
			Geometry3.Extent result = default(Geometry3.Extent);
			changed = false;
			removed = false;
			// When the band lies entirely right of the area, nothing changes.
			if (area.ColumnStart > lastColumn)
				return result;
			// The band starts inside the area's columns. For example, area rows 3..5 and columns
			// 1..6, with band columns 4..9 removing rows 2..7, leaves columns 1..3.
			if (area.ColumnStart > firstColumn)
			{
				if (area.RowStart > firstRow || area.RowEnd < lastRow)
					return result;
				changed = true;
				result.RowStart = firstRow;
				result.RowEnd = lastRow;
				result.ColumnStart = firstColumn;
				result.ColumnEnd = area.ColumnStart - 1;
				return result;
			}
			if (area.ColumnEnd < firstColumn)
				return result;
			if (area.ColumnEnd < lastColumn)
			{
				if (area.RowStart > firstRow || area.RowEnd < lastRow)
					return result;
				changed = true;
				result.RowStart = firstRow;
				result.RowEnd = lastRow;
				result.ColumnStart = area.ColumnEnd + 1;
				result.ColumnEnd = lastColumn;
				return result;
			}
			// From here the band covers all the area's columns. When the removed rows lie entirely
			// above, the whole area moves up: removing rows 2..3 (count 2) turns 10..12 into
			// 8..10.
			if (area.RowEnd < firstRow)
			{
				changed = true;
				result.RowStart = firstRow - count;
				result.RowEnd = lastRow - count;
				result.ColumnStart = firstColumn;
				result.ColumnEnd = lastColumn;
				return result;
			}
			// When the removal ends inside the area, the first row becomes RowEnd + 1 - count.
			// Removing rows 3..6 (count 4) from area 5..10 gives 3..6.
			if (area.RowEnd < lastRow)
			{
				changed = true;
				if (area.RowStart <= firstRow)
					result.RowStart = area.RowEnd + 1 - count;
				else
					result.RowStart = firstRow;
				result.RowEnd = lastRow - count;
				result.ColumnStart = firstColumn;
				result.ColumnEnd = lastColumn;
				return result;
			}
			// A removal covering every row of the area removes the area.
			if (area.RowStart <= firstRow)
			{
				removed = true;
				return result;
			}
			// A removal starting inside the area and running past its end trims the tail: removing
			// rows 8..12 from 5..10 gives 5..7.
			if (area.RowStart <= lastRow)
			{
				changed = true;
				result.RowStart = firstRow;
				result.RowEnd = area.RowStart - 1;
				result.ColumnStart = firstColumn;
				result.ColumnEnd = lastColumn;
				return result;
			}
			// A removal wholly below the area leaves it unchanged.
			return result;
		}

		/// <summary>
		/// Mirror of SplitRowRange for removing count columns, area.ColumnStart..area.ColumnEnd,
		/// across area's row band. A band that cuts through the area's rows trims them only when it
		/// also covers all of the area's columns.
		/// </summary>
		internal static Geometry3.Extent SplitColumnRange(Geometry3.Extent area, int count, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
		{
			Geometry3.Extent result = default(Geometry3.Extent);
			changed = false;
			removed = false;
			if (area.RowStart > lastRow)
				return result;
			if (area.RowStart > firstRow)
			{
				if (area.RowEnd < lastRow || area.ColumnStart > firstColumn || area.ColumnEnd < lastColumn)
					return result;
				changed = true;
				result.RowStart = firstRow;
				result.RowEnd = area.RowStart - 1;
				result.ColumnStart = firstColumn;
				result.ColumnEnd = lastColumn;
				return result;
			}
			if (area.RowEnd < firstRow)
				return result;
			if (area.RowEnd < lastRow)
			{
				if (area.ColumnStart > firstColumn || area.ColumnEnd < lastColumn)
					return result;
				changed = true;
				result.RowStart = area.RowEnd + 1;
				result.RowEnd = lastRow;
				result.ColumnStart = firstColumn;
				result.ColumnEnd = lastColumn;
				return result;
			}
			// Removing columns 2..4 (count 3) moves an area in columns 6..9 to 3..6.
			if (area.ColumnEnd < firstColumn)
			{
				changed = true;
				result.RowStart = firstRow;
				result.RowEnd = lastRow;
				result.ColumnStart = firstColumn - count;
				result.ColumnEnd = lastColumn - count;
				return result;
			}
			// Removing columns 3..6 (count 4) from an area in columns 5..10 gives 3..6.
			if (area.ColumnEnd < lastColumn)
			{
				changed = true;
				result.RowStart = firstRow;
				result.RowEnd = lastRow;
				if (area.ColumnStart <= firstColumn)
					result.ColumnStart = area.ColumnEnd + 1 - count;
				else
					result.ColumnStart = firstColumn;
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

		/// <summary>
		/// Column counterpart of ShrinkRangeRows. Within area's row band, cells right of ColumnEnd
		/// move left by count, and cells inside ColumnStart..ColumnEnd are marked. Areas go through
		/// SplitColumnRange. Same-sheet 58 and 59 tokens are handled even when enabled is false.
		/// </summary>
		internal static void ShrinkRangeColumns(Geometry3.Extent area, int count, Spreadsheet3.Sheet sheet, bool enabled, byte[] data, int pos, int end)
		{
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			int sheetRef = 0;
			int row, column, lastRow, lastColumn;
			bool changed, removed;
			Geometry3.Extent result;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
							if (row >= area.RowStart && row <= area.RowEnd)
							{
								if (column > area.ColumnEnd)
								{
									column -= count;
									Debugging.DebugHelpers.WriteShortOffset(data, pos + 5, column, 0, false, false);
								}
								else if (column >= area.ColumnStart)
									data[pos] = (byte)(data[pos] + 6);
							}
						}
						pos += 7;
						break;
					case 37: case 69: case 101:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 9);
							lastRow = BitConverter.ToInt32(data, pos + 5);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							result = SplitColumnRange(area, count, row, column, lastRow, lastColumn, out changed, out removed);
							if (removed)
								data[pos] = (byte)(data[pos] + 6);
							else if (changed)
							{
								if (row != result.RowStart)
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, result.RowStart, 0, false, false);
								if (lastRow != result.RowEnd)
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 5, result.RowEnd, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 9, result.ColumnStart, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, result.ColumnEnd, 0, false, false);
							}
						}
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 42: case 44: case 74: case 76: case 106: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 9;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
							if (row >= area.RowStart && row <= area.RowEnd && column >= area.ColumnStart)
							{
								if (column > area.ColumnEnd)
								{
									column -= count;
									Debugging.DebugHelpers.WriteShortOffset(data, pos + 7, column, 0, false, false);
								}
								else if (column >= area.ColumnStart)
									data[pos] = (byte)(data[pos] + 2);
							}
							pos += 9;
						}
						break;
					case 59: case 91: case 123:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 15;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							lastRow = BitConverter.ToInt32(data, pos + 7);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
							result = SplitColumnRange(area, count, row, column, lastRow, lastColumn, out changed, out removed);
							if (removed)
								data[pos] = (byte)(data[pos] + 2);
							else if (changed)
							{
								if (row != result.RowStart)
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, result.RowStart, 0, false, false);
								if (lastRow != result.RowEnd)
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 7, result.RowEnd, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, result.ColumnStart, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 13, result.ColumnEnd, 0, false, false);
							}
							pos += 15;
						}
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Updates references after the block area is moved so that its top-left cell lands at
		/// targetRow, targetColumn. References wholly inside the source block move by the same
		/// amounts. References wholly inside the destination block but not the source are marked as
		/// removed. References straddling either block stay. Same-sheet 58 and 59 tokens are
		/// handled even when enabled is false.
		/// </summary>
		internal static void MoveRangeTokens(Geometry3.Extent area, int targetRow, int targetColumn, Spreadsheet3.Sheet sheet, bool enabled, byte[] data, int pos, int end)
		{
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			int sheetRef = 0;
			// The destination bounds keep the block's size: area rows 2..4 moved to targetRow 10
			// end at row 12.
			int targetRowEnd = targetRow + area.RowEnd - area.RowStart;
			int targetColumnEnd = targetColumn + area.ColumnEnd - area.ColumnStart;
			int row, column, lastRow, lastColumn;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 5);
							// With area rows 2..4 and columns 1..2 moved to (10, 5), a cell at (3,
							// 2) becomes (11, 6), and a cell at (11, 5) is marked, 36 becoming 42.
							if (row >= area.RowStart && row <= area.RowEnd && column >= area.ColumnStart && column <= area.ColumnEnd)
							{
								row = targetRow + row - area.RowStart;
								column = targetColumn + column - area.ColumnStart;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 5, column, 0, false, false);
							}
							else if (row >= targetRow && row <= targetRowEnd && column >= targetColumn && column <= targetColumnEnd)
								data[pos] = (byte)(data[pos] + 6);
						}
						pos += 7;
						break;
					case 37: case 69: case 101:
						if (enabled)
						{
							row = BitConverter.ToInt32(data, pos + 1);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 9);
							lastRow = BitConverter.ToInt32(data, pos + 5);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							if (row >= area.RowStart && lastRow <= area.RowEnd && column >= area.ColumnStart && lastColumn <= area.ColumnEnd)
							{
								row = targetRow + row - area.RowStart;
								column = targetColumn + column - area.ColumnStart;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 1, row, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 9, column, 0, false, false);
								lastRow = targetRow + lastRow - area.RowStart;
								lastColumn = targetColumn + lastColumn - area.ColumnStart;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 5, lastRow, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, lastColumn, 0, false, false);
							}
							else if (row >= targetRow && lastRow <= targetRowEnd && column >= targetColumn && lastColumn <= targetColumnEnd)
								data[pos] = (byte)(data[pos] + 6);
						}
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 42: case 44: case 74: case 76: case 106: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 9;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 7);
							if (row >= area.RowStart && row <= area.RowEnd && column >= area.ColumnStart && column <= area.ColumnEnd)
							{
								row = targetRow + row - area.RowStart;
								column = targetColumn + column - area.ColumnStart;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, row, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 7, column, 0, false, false);
							}
							else if (row >= targetRow && row <= targetRowEnd && column >= targetColumn && column <= targetColumnEnd)
								data[pos] = (byte)(data[pos] + 2);
							pos += 9;
						}
						break;
					case 59: case 91: case 123:
						sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 15;
						else
						{
							row = BitConverter.ToInt32(data, pos + 3);
							column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
							lastRow = BitConverter.ToInt32(data, pos + 7);
							lastColumn = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
							if (row >= area.RowStart && lastRow <= area.RowEnd && column >= area.ColumnStart && lastColumn <= area.ColumnEnd)
							{
								row = targetRow + row - area.RowStart;
								column = targetColumn + column - area.ColumnStart;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 3, row, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, column, 0, false, false);
								lastRow = targetRow + lastRow - area.RowStart;
								lastColumn = targetColumn + lastColumn - area.ColumnStart;
								Debugging.DebugHelpers.WriteInt32Offset(data, pos + 7, lastRow, 0, false, false);
								Debugging.DebugHelpers.WriteShortOffset(data, pos + 13, lastColumn, 0, false, false);
							}
							else if (row >= targetRow && lastRow <= targetRowEnd && column >= targetColumn && lastColumn <= targetColumnEnd)
								data[pos] = (byte)(data[pos] + 2);
							pos += 15;
						}
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Returns true at the first 44 or 45 family token. It returns false otherwise, including
		/// at the first code missing from the switch, such as 24. All other tokens, name tokens
		/// included, are only stepped over.
		/// </summary>
		internal static bool HasNameReference(byte[] data, int pos, int end)
		{
			if (pos == -1)
			{
				pos = 4;
				end = BitConverter.ToInt32(data, 0) + 4;
			}
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 37: case 43: case 69: case 75: case 101: case 107:
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						pos += 9;
						break;
					case 59: case 91: case 123:
						pos += 15;
						break;
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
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
		/// Moves only the last row (byRow true) or the last column (byRow false) of area tokens
		/// whose last row equals matchRow, or whose last column equals matchColumn. 37 areas need
		/// enabled, while same-sheet 59 areas are handled regardless. No cap is applied. With
		/// matchRow 9 and offset 2, rows 3..9 become 3..11, and rows 3..10 are left alone.
		/// </summary>
		internal static void ShiftSheetTokens(Spreadsheet3.Sheet sheet, bool enabled, int matchRow, int matchColumn, bool byRow, int offset, int pos, int end, byte[] data)
		{
			if (pos == -1)
			{
				pos = 4;
				end = 4 + BitConverter.ToInt32(data, 0);
			}
			int row, column;
			while (pos < end)
			{
				switch (data[pos])
				{
					case 1: case 2:
						pos += 7;
						break;
					case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
					case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
						pos++;
						break;
					case 23:
					{
						int len = BitConverter.ToUInt16(data, pos + 1);
						pos += len * 2 + 3;
						break;
					}
					case 25:
						if (data[pos + 1] == 4)
							pos += BitConverter.ToUInt16(data, pos + 2) + 5;
						else
							pos += 4;
						break;
					case 28: case 29:
						pos += 2;
						break;
					case 31:
						pos += 9;
						break;
					case 32: case 64: case 96:
						pos += 15;
						break;
					case 30: case 33: case 65: case 97:
						pos += 3;
						break;
					case 34: case 66: case 98:
						pos += 4;
						break;
					case 35: case 67: case 99:
						pos += 5;
						break;
					case 36: case 68: case 100:
						pos += 7;
						break;
					case 37: case 69: case 101:
						if (enabled)
						{
							if (byRow)
							{
								row = BitConverter.ToInt32(data, pos + 5);
								if (row == matchRow)
								{
									row += offset;
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 5, row, 0, false, false);
								}
							}
							else
							{
								column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 11);
								if (column == matchColumn)
								{
									column += offset;
									Debugging.DebugHelpers.WriteShortOffset(data, pos + 11, column, 0, false, false);
								}
							}
						}
						pos += 13;
						break;
					case 40: case 72: case 104:
						pos += 7;
						break;
					case 41: case 73: case 105:
						pos += 3;
						break;
					case 42: case 74: case 106:
						pos += 7;
						break;
					case 43: case 75: case 107:
						pos += 13;
						break;
					case 44: case 76: case 108:
						pos += 7;
						break;
					case 45: case 77: case 109:
						pos += 13;
						break;
					case 57: case 89: case 121:
						pos += 7;
						break;
					case 58: case 90: case 122:
						pos += 9;
						break;
					case 59: case 91: case 123:
					{
						int sheetRef = BitConverter.ToUInt16(data, pos + 1);
						if (sheet.Book().ExternalSheets().GetFirstAt(sheetRef) != sheet.SheetIndex())
							pos += 15;
						else
						{
							if (byRow)
							{
								row = BitConverter.ToInt32(data, pos + 7);
								if (row == matchRow)
								{
									row += offset;
									Debugging.DebugHelpers.WriteInt32Offset(data, pos + 7, row, 0, false, false);
								}
							}
							else
							{
								column = Debugging.DebugHelpers.ReadUInt14Value(data, pos + 13);
								if (column == matchColumn)
								{
									column += offset;
									Debugging.DebugHelpers.WriteShortOffset(data, pos + 13, column, 0, false, false);
								}
							}
							pos += 15;
						}
						break;
					}
					case 60: case 92: case 124:
						pos += 9;
						break;
					case 61: case 93: case 125:
						pos += 15;
						break;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// The row part is relative when bit 128 of the flag byte is set. Callers pass either the
		/// masked value or the raw byte, which give the same answer.
		/// </summary>
		internal static bool IsRowRelative(byte flags) => (flags & 128) != 0;

		/// <summary>
		/// The column part is relative when bit 64 of the flag byte is set.
		/// </summary>
		internal static bool IsColumnRelative(byte flags) => (flags & 64) != 0;

		/// <summary>
		/// Shifts value by offset when it is at or after from, and caps results above max. It
		/// returns true when the shifted value falls below from; every caller here then marks the
		/// token instead of writing the value. With from 10 and offset -3, 15 becomes 12 (false),
		/// 11 becomes 8 (true), and 5 is untouched (false).
		/// </summary>
		internal static bool TryShiftCoordinate(int from, int offset, ref int value, int max)
		{
			if (value >= from)
			{
				value = value + offset;
				if (value < from)
					return true;
				else if (value > max)
					value = max;
			}
			return false;
		}

		/// <summary>
		/// Shifts both ends of a range independently and returns true when the range ends up empty.
		/// A first end pushed below from is raised to from, and a last end to from - 1, so a range
		/// lying wholly in the removed part becomes empty. With from 10 and offset -5, 8..12
		/// becomes 8..9 (false), and 10..12 becomes 10..9 (true).
		/// </summary>
		internal static bool TryShiftRange(int from, int offset, ref int first, ref int last, int max)
		{
			if (first >= from)
			{
				first = first + offset;
				if (first < from)
					first = from;
				else if (first > max)
					first = max;
			}
			if (last >= from)
			{
				last = last + offset;
				if (last < from)
					last = from - 1;
				else if (last > max)
					last = max;
			}
			return last < first;
		}

		/// <summary>
		/// Same as TryShiftRange, except that an end moves only when bit 128 of its own flag byte
		/// is set. An end without that bit stays put even when it is at or after from.
		/// </summary>
		internal static bool TryShiftRangeWithFlags(int from, int offset, ref int first, byte firstFlags, ref int last, byte lastFlags, int max)
		{
			if (IsRowRelative(firstFlags) && first >= from)
			{
				first = first + offset;
				if (first < from)
					first = from;
				else if (first > max)
					first = max;
			}
			if (IsRowRelative(lastFlags) && last >= from)
			{
				last = last + offset;
				if (last < from)
					last = from - 1;
				else if (last > max)
					last = max;
			}
			return last < first;
		}
	}
}
