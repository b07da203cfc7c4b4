/*
 * Reads and writes the byte-encoded reference tokens stored in formula and name records. A buffer
 * either carries a two-byte length prefix, which callers signal with offset -1 so parsing starts
 * at byte 2 and the prefix gives the token size, or is raw and comes with an explicit offset. Each
 * token begins with a code byte. The groups 58/90/122 (one cell) and 59/91/123 (an area) carry a
 * two-byte sheet index that GetSheetNames resolves into book and sheet names. ParseRefToken fills
 * a RefToken and follows name tokens through ParseNamedRef, which blocks cycles per thread;
 * BuildRefToken and BuildFormulaToken produce buffers in the same prefixed layout.
 */
using System;
using System.Collections.Generic;
using Geometry3;
using Workbook.Tokens;

namespace Workbook.Ptg
{
	internal class FormulaTokenCodec
	{
		/// <summary>
		/// Checks only the first token. It must be from the cell group with a total length of 7
		/// (code, two-byte sheet index, four bytes of cell) or from the area group with a length of
		/// 11. Without a prefix the whole array length is compared, so any trailing bytes make it
		/// false.
		/// </summary>
		internal static bool IsSingleRefToken(byte[] rawValidationData, int offset)
		{
			if (rawValidationData == null) return false;
			int length = rawValidationData.Length;
			if (offset == -1)
			{
				length = BitConverter.ToUInt16(rawValidationData, 0);
				offset = 2;
			}
			switch (rawValidationData[offset])
			{
				case 58:
				case 90:
				case 122:
					return length == 3 + 4;

				case 59:
				case 91:
				case 123:
					return length == 3 + 8;
			}
			return false;
		}

		/// <summary>
		/// Returns [sheet index, first row, first column, last row, last column], or null for other
		/// codes or sizes. With convert, rows and columns go through OffsetCalculator with the
		/// starting indexes and the flags byte that follows each cell (offset+6 for a cell;
		/// offset+8 and offset+10 for an area). Without convert, the stored values are returned
		/// unchanged.
		/// </summary>
		internal static int[] ParseArea(Runtime2.Workbook2 ap, byte[] rawValidationData, int offset, bool convert, int startingColIndex, int startingRowIndex)
		{
			// The buffer needs more than the two prefix bytes to hold any token.
			if (rawValidationData == null || rawValidationData.Length <= 2) return null;

			int length = rawValidationData.Length;
			if (offset == -1)
			{
				length = BitConverter.ToUInt16(rawValidationData, 0);
				offset = 2;
			}

			switch (rawValidationData[offset])
			{
				case 58:
				case 90:
				case 122:
					{
						if (length != 3 + 4) break;
						int[] rangeBounds = new int[5];
						rangeBounds[0] = BitConverter.ToUInt16(rawValidationData, offset + 1);
						if (convert)
						{
							rangeBounds[1] = axa.OffsetCalculator.ReadRow(rawValidationData, offset + 3, startingColIndex, rawValidationData[offset + 6]);
							rangeBounds[2] = axa.OffsetCalculator.ReadColumn(rawValidationData, offset + 5, startingRowIndex, rawValidationData[offset + 6]);
						}
						else
						{
							rangeBounds[1] = BitConverter.ToUInt16(rawValidationData, offset + 3);
							rangeBounds[2] = rawValidationData[offset + 5];
						}
						// A single cell is returned as a one-cell area, so callers can treat both
						// groups alike.
						rangeBounds[3] = rangeBounds[1];
						rangeBounds[4] = rangeBounds[2];
						return rangeBounds;
					}
				case 59:
				case 91:
				case 123:
					{
						if (length == 3 + 8)
						{
							int[] rangeBounds = new int[5];
							rangeBounds[0] = BitConverter.ToUInt16(rawValidationData, offset + 1);
							if (convert)
							{
								rangeBounds[1] = axa.OffsetCalculator.ReadRow(rawValidationData, offset + 3, startingColIndex, rawValidationData[offset + 8]);
								rangeBounds[2] = axa.OffsetCalculator.ReadColumn(rawValidationData, offset + 7, startingRowIndex, rawValidationData[offset + 8]);
								rangeBounds[3] = axa.OffsetCalculator.ReadRow(rawValidationData, offset + 5, startingColIndex, rawValidationData[offset + 10]);
								rangeBounds[4] = axa.OffsetCalculator.ReadColumn(rawValidationData, offset + 9, startingRowIndex, rawValidationData[offset + 10]);
							}
							else
							{
								rangeBounds[1] = BitConverter.ToUInt16(rawValidationData, offset + 3);
								rangeBounds[3] = BitConverter.ToUInt16(rawValidationData, offset + 5);
								rangeBounds[2] = rawValidationData[offset + 7];
								rangeBounds[4] = rawValidationData[offset + 9];
							}
							return rangeBounds;
						}
						break;
					}
			}
			return null;
		}

		/// <summary>
		/// Returns [book, sheet]. The book stays null when the entry points at this workbook;
		/// otherwise it is the link's expanded name. An out-of-range local sheet index yields the
		/// "!#REF!" marker that ParseRefToken checks for.
		/// </summary>
		internal static string[] GetSheetNames(Runtime2.Workbook2 ap, int ixti, out int sheetInternedIndex)
		{
			sheetInternedIndex = ap.ExternalSheets().GetSheetAt(ixti);
			int sheetExternedIndex = ap.ExternalSheets().GetFirstAt(ixti);
			string[] file_sheet = new string[2];
			if (sheetInternedIndex == ap.GetBookIndex())
			{
				if (sheetExternedIndex >= 0 && sheetExternedIndex < ap.Count)
				{
					file_sheet[1] = ap.GetSheet(sheetExternedIndex).Name();
				}
				else
				{
					file_sheet[1] = "!#REF!";
				}
			}
			else
			{
				Links2.LinkTarget theBook = ap.ExternalLinks().GetLink(sheetInternedIndex);
				file_sheet[0] = theBook.ExpandMacros(ap.GetWorkbook());
				if (theBook.Names != null && sheetExternedIndex >= 0 && sheetExternedIndex < theBook.Names.Length)
				{
					file_sheet[1] = theBook.Names[sheetExternedIndex];
				}
				else
				{
					file_sheet[1] = Config2.FeatureFlags.atbh(520398);
				}
			}
			return file_sheet;
		}

		/// <summary>
		/// There is one set per thread, so parses on other threads do not see each other's names
		/// and no lock is needed.
		/// </summary>
		[ThreadStatic]
		private static HashSet<int> namesInProgress;

		// Parses a name's data, returning false when that name is already being resolved.
		private static bool ParseNamedRef(Runtime2.Workbook2 ap, RefToken token, int nameIndex, byte[] nameData)
		{
			if (namesInProgress == null) namesInProgress = new HashSet<int>();
			// Add fails when nameIndex is already on this thread's stack, so a name whose data
			// refers back to itself returns false instead of recursing without end. The finally
			// block removes the index even when parsing throws.
			if (!namesInProgress.Add(nameIndex)) return false;
			try
			{
				return ParseRefToken(ap, token, nameData, -1);
			}
			finally
			{
				namesInProgress.Remove(nameIndex);
			}
		}

		/// <summary>
		/// Fills token from the first token in the buffer and returns whether it resolved. Name
		/// tokens are followed into the named item's own data, so a name defined as another name
		/// resolves through the chain.
		/// </summary>
		internal static bool ParseRefToken(Runtime2.Workbook2 ap, RefToken token, byte[] rawValidationData, int offset)
		{
			if (rawValidationData != null && rawValidationData.Length > 2)
			{
				int length = rawValidationData.Length;
				if (offset == -1)
				{
					length = BitConverter.ToUInt16(rawValidationData, 0);
					offset = 2;
				}
				int sheetExternalIndex = 0;
				String[] scope = null;
				int sheetInternalIndex;
				switch (rawValidationData[offset])
				{
					case 35:
					case 67:
					case 99:
						{
							if (length != 3 + 2) break;
							// Name indexes are stored 1-based, so a stored index of 1 reads named
							// item 0.
							App.Records2.PokemonRecord record = ap.GetNamedItems().GetAt(BitConverter.ToUInt16(rawValidationData, offset + 1) - 1);
							return ParseNamedRef(ap, token, BitConverter.ToUInt16(rawValidationData, offset + 1) - 1, record.GetRawData());
						}
					case 57:
					case 89:
					case 121:
						{
							if (length != 3 + 4) break;
							sheetExternalIndex = BitConverter.ToUInt16(rawValidationData, offset + 1);
							// Sheet names are copied into token before the checks below, so they
							// are set even when the call returns false.
							scope = GetSheetNames(ap, sheetExternalIndex, out sheetInternalIndex);
							token.SheetName = scope[0]; token.SheetRef = scope[1];
							if (scope[1] == "!#REF!") return false;
							int index = BitConverter.ToUInt16(rawValidationData, offset + 3) - 1;
							// Only names of this workbook are followed; an entry pointing at
							// another book returns false.
							if (sheetInternalIndex != ap.GetBookIndex())
							{
								return false;
							}
							App.Records2.PokemonRecord name = ap.GetNamedItems().GetAt(index);
							return ParseNamedRef(ap, token, index, name.GetRawData());
						}
					case 58:
					case 90:
					case 122:
						{
							if (length != 3 + 4) break;
							sheetExternalIndex = BitConverter.ToUInt16(rawValidationData, offset + 1);
							scope = GetSheetNames(ap, sheetExternalIndex, out sheetInternalIndex);
							token.SheetName = scope[0]; token.SheetRef = scope[1];
							token.FirstRow = BitConverter.ToUInt16(rawValidationData, offset + 3);
							token.FirstCol = rawValidationData[offset + 5];
							token.LastRow = token.FirstRow;
							token.LastCol = token.FirstCol;
							// Flag bit 128 set marks an absolute row and bit 64 set marks an
							// absolute column, so a flags byte of 0 leaves both relative. A cell
							// reference sets the same flags for both ends.
							token.RowRelative = token.RowRelativeEnd = (rawValidationData[offset + 6] & 128) == 0;
							token.ColRelative = token.ColRelativeEnd = (rawValidationData[offset + 6] & 64) == 0;
							return scope[1] == Config2.FeatureFlags.atbh(520426);
						}
					case 59:
					case 91:
					case 123:
						{
							if (length == 3 + 8)
							{
								sheetExternalIndex = BitConverter.ToUInt16(rawValidationData, offset + 1);
								scope = GetSheetNames(ap, sheetExternalIndex, out sheetInternalIndex);
								token.SheetName = scope[0]; token.SheetRef = scope[1];
								token.FirstRow = BitConverter.ToUInt16(rawValidationData, offset + 3);
								token.LastRow = BitConverter.ToUInt16(rawValidationData, offset + 5);
								token.FirstCol = rawValidationData[offset + 7];
								token.LastCol = rawValidationData[offset + 9];
								// An area keeps separate flag bytes for its first corner
								// (offset+8) and its last corner (offset+10).
								token.RowRelative = (rawValidationData[offset + 8] & 128) == 0;
								token.ColRelative = (rawValidationData[offset + 8] & 64) == 0;
								token.RowRelativeEnd = (rawValidationData[offset + 10] & 128) == 0;
								token.ColRelativeEnd = (rawValidationData[offset + 10] & 64) == 0;
								return scope[1] == Config2.FeatureFlags.atbh(520440);
							}
							break;
						}
				}
			}
			return false;
		}

		/// <summary>
		/// Reads bounds only, and expects offset to point at the code byte itself; there is no
		/// handling for -1. Codes 36/68/100 and 37/69/101 have no sheet index, so their fields
		/// start at offset+1. The sheet-qualified groups skip the two index bytes and start at
		/// offset+3. Unknown codes return a default Extent with parsed false.
		/// </summary>
		internal static Extent ParseRangeToken(Runtime2.Workbook2 ap, byte[] rawValidationData, int offset, int startingColIndex, int startingRowIndex, out bool parsed)
		{
			Extent bounds = default(Extent);
			switch (rawValidationData[offset])
			{
				case 36:
				case 68:
				case 100:
					bounds.RowStart = bounds.RowEnd = BitConverter.ToUInt16(rawValidationData, offset + 1);
					bounds.ColumnStart = bounds.ColumnEnd = rawValidationData[offset + 3];
					parsed = true;
					break;
				case 37:
				case 69:
				case 101:
					bounds.RowStart = BitConverter.ToUInt16(rawValidationData, offset + 1);
					bounds.RowEnd = BitConverter.ToUInt16(rawValidationData, offset + 3);
					bounds.ColumnStart = rawValidationData[offset + 5];
					bounds.ColumnEnd = rawValidationData[offset + 7];
					parsed = true;
					break;
				case 58:
				case 90:
				case 122:
					bounds.RowStart = bounds.RowEnd = BitConverter.ToUInt16(rawValidationData, offset + 3);
					bounds.ColumnStart = bounds.ColumnEnd = rawValidationData[offset + 5];
					parsed = true;
					break;
				case 59:
				case 91:
				case 123:
					bounds.RowStart = BitConverter.ToUInt16(rawValidationData, offset + 3);
					bounds.RowEnd = BitConverter.ToUInt16(rawValidationData, offset + 5);
					bounds.ColumnStart = rawValidationData[offset + 7];
					bounds.ColumnEnd = rawValidationData[offset + 9];
					parsed = true;
					break;
				default:
					parsed = false;
					break;
			}
			return bounds;
		}

		/// <summary>
		/// Formats a cell or area token as text and advances offset past it, by 7 for a cell and 11
		/// for an area. Other codes return null and leave offset unchanged.
		/// </summary>
		internal static string ParseNameToken(byte[] rawValidationData, ref int offset, out bool isRowRange, out bool isColumnRange)
		{
			string text = null;
			isRowRange = false;
			isColumnRange = false;
			switch (rawValidationData[offset])
			{
				case 58:
				case 90:
				case 122:
					{
						ushort row = BitConverter.ToUInt16(rawValidationData, offset + 3);
						byte column = rawValidationData[offset + 5];
						text = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(row, column);
						offset += 7;
						break;
					}
				case 59:
				case 91:
				case 123:
					{
						ushort firstRow = BitConverter.ToUInt16(rawValidationData, offset + 3);
						ushort lastRow = BitConverter.ToUInt16(rawValidationData, offset + 5);
						byte firstColumn = rawValidationData[offset + 7];
						byte lastColumn = rawValidationData[offset + 9];
						// An area spanning columns 0 to 255 is written as a whole-row range with
						// 1-based row numbers, so rows 0 to 2 print as 1 and 3. An area spanning
						// rows 0 to 65535 is written as a whole-column range in letters.
						if (firstColumn == 0 && lastColumn == 255)
						{
							text = Config2.FeatureFlags.atbh(520454) + (firstRow + 1) + Config2.FeatureFlags.atbh(520460) + (lastRow + 1);
							isRowRange = true;
						}
						else if (firstRow == 0 && lastRow == 65535)
						{
							text = Config2.FeatureFlags.atbh(520468) + App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(firstColumn) + Config2.FeatureFlags.atbh(520474) + App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(lastColumn);
							isColumnRange = true;
						}
						else
						{
							string first = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(firstRow, firstColumn);
							string last = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(lastRow, lastColumn);
							text = first + Config2.FeatureFlags.atbh(520482) + last;
						}
						offset += 11;
						break;
					}
			}
			return text;
		}

		/// <summary>
		/// Walks every token in the record's data and collects the text of each cell or area token,
		/// separated by commas. With includeAll, every such token goes to inCellMessage. Otherwise
		/// whole-row ranges go to inCellMessage, whole-column ranges go to inCellError, and all
		/// others are dropped. Each output is null when nothing was collected.
		/// </summary>
		internal static void SplitReferences(App.Records2.PokemonRecord target, bool includeAll, out string inCellMessage, out string inCellError)
		{
			inCellMessage = null;
			inCellError = null;
			byte[] rawTypeMinExpressionBytes = target.GetRawData(); if (rawTypeMinExpressionBytes == null) return;

			System.Text.StringBuilder messageList = new System.Text.StringBuilder();
			System.Text.StringBuilder errorList = new System.Text.StringBuilder();

			// Starts past the two-byte length prefix.
			int pieceOffset = 2;

			bool tempInCellError = false;
			bool tempInCellMessage = false;
			while (pieceOffset < rawTypeMinExpressionBytes.Length)
			{
				// Tokens that carry no text are skipped by their fixed sizes, and any unlisted
				// byte advances by one.
				switch (rawTypeMinExpressionBytes[pieceOffset])
				{
					case 0x29:
						{
							pieceOffset += (2 + 1);
							continue;
						}
					case 0x10:
						{
							pieceOffset++;
							continue;
						}
					case 0x3c:
					case 0x5c:
					case 0x7c:
						{
							pieceOffset += (4 + 3);
							continue;
						}

					case 0x3D:
					case 0x5D:
					case 0x7D:
						{
							pieceOffset += (8 + 3);
							continue;
						}
					// These six codes are 58, 59, 90, 91, 122 and 123, exactly the ones
					// ParseNameToken handles, so pieceOffset always advances and the loop cannot
					// stall.
					case 0x3A:
					case 0x3B:
					case 0x5A:
					case 0x5B:
					case 0x7A:
					case 0x7B:
						{
							// ParseNameToken's isRowRange lands in tempInCellMessage and its
							// isColumnRange in tempInCellError.
							string error = ParseNameToken(rawTypeMinExpressionBytes, ref pieceOffset, out tempInCellMessage, out tempInCellError);
							System.Text.StringBuilder whichList = messageList;

							bool writeError = true;

							if (!includeAll)
							{
								if (tempInCellError)
								{
									whichList = errorList;
								}
								else if (!tempInCellMessage)
								{
									writeError = false;
								}
							}
							if (writeError)
							{
								if (whichList.Length > 0)
								{
									whichList.Append(',');
								}
								whichList.Append(error);
							}
							continue;
						}
				}
				pieceOffset++;
			}
			inCellMessage = messageList.Length == 0 ? null : messageList.ToString();
			inCellError = errorList.Length == 0 ? null : errorList.ToString();
		}

		/// <summary>
		/// Writes one token, with its two-byte length prefix, for sheet RangeIndex of this
		/// workbook; it uses a cell token when the bounds cover one cell. Bytes 0-1 hold the length
		/// (7 or 11), byte 2 the code and bytes 3-4 the sheet index, followed by rows of two bytes
		/// each and columns of one byte each. Flag bytes stay 0, so every end reads back as
		/// relative in ParseRefToken.
		/// </summary>
		internal static byte[] BuildRefToken(Runtime2.Workbook2 ap, int RangeIndex, Extent bounds)
		{
			byte[] rawData = null;
			// Finds or creates the external-sheet entry for this book and sheet; its index becomes
			// bytes 3-4.
			int refRawData = ap.ExternalSheets().FindOrAddSingle(ap.GetBookIndex(), RangeIndex);
			if (bounds.RowStart == bounds.RowEnd && bounds.ColumnStart == bounds.ColumnEnd)
			{
				rawData = new byte[4 + 5];
				rawData[0] = 0x07;
				// ':' is byte 58 and ';' below is 59, the cell and area codes that ParseRefToken
				// and IsSingleRefToken recognize.
				rawData[2] = (byte)':';
				Array.Copy(BitConverter.GetBytes((ushort)bounds.RowStart), 0, rawData, 5, 2);
				rawData[7] = (byte)bounds.ColumnStart;
			}
			else
			{
				rawData = new byte[4 + 9];
				rawData[0] = 0x0B;
				rawData[2] = (byte)';';
				// Area layout: first row at byte 5, last row at 7, first column at 9 and last
				// column at 11, with bytes 10 and 12 left as the flags.
				Array.Copy(BitConverter.GetBytes((ushort)bounds.RowStart), 0, rawData, 5, 2);
				Array.Copy(BitConverter.GetBytes((ushort)bounds.RowEnd), 0, rawData, 5 + 2, 2);
				rawData[9] = (byte)bounds.ColumnStart;
				rawData[9 + 2] = (byte)bounds.ColumnEnd;
			}
			Array.Copy(BitConverter.GetBytes((ushort)refRawData), 0, rawData, 3, 2);

			return rawData;
		}

		/// <summary>
		/// Text containing a comma is encoded as a union of references, and any other text as a
		/// single reference. Returns null when encoding fails. Otherwise it returns the bytes with
		/// a two-byte length prefix taken from the first two bytes of BitConverter's int encoding.
		/// </summary>
		internal static byte[] BuildFormulaToken(Runtime2.Workbook2 ap, int RangeIndex, string formula)
		{
			byte[] rawData = null;
			bool parsed = false;
			if (formula.IndexOf(',') != -1)
			{
				rawData = ul.TextUtilities.EncodeUnionTokens(ap, RangeIndex, formula, false, true, out parsed);
			}
			else
			{
				rawData = ul.TextUtilities.EncodeReferenceToken(ap, RangeIndex, formula, true, true, true, out parsed);
			}
			if (!parsed)
			{
				return null;
			}
			if (rawData != null)
			{
				byte[] result = new byte[rawData.Length + 2];
				Array.Copy(BitConverter.GetBytes(rawData.Length), 0, result, 0, 2);
				Array.Copy(rawData, 0, result, 2, rawData.Length);
				return result;
			}
			return rawData;
		}
	}
}
