/*
 * Turns one encoded formula operand into a value. The first byte of the node's data selects how
 * the remaining bytes are read. Each branch returns a constant, an error value, one cell's value,
 * a range read, or an array with one entry per sheet. References into this workbook go through
 * EvaluateReferenceFunction for single cells and ReadRange for rectangles, while references whose
 * sheet entry belongs to another book go to RangeEvaluator. Named items are found by a 1-based
 * index in GetNamedItems(); when a name has no location, its text is resolved with
 * ResolveSharedFormula and evaluated again through EvaluateOperand.
 */
using System;
using System.Text;

using Config2;

namespace Formulas3
{
	internal partial class FormulaEvaluator
	{
		/// <summary>
		/// Returns a boxed value, or null for unhandled leading bytes and for arrays with no
		/// children. Bad references come back as bcm.ErrorValue members rather than exceptions,
		/// except in the rethrows of the named-item branches. Branches that read the context cell's
		/// sheet, row or column use contextCell without a null check, so those token kinds need a
		/// cell.
		/// </summary>
		private object ResolveValue(App.Charting.Expressions.FormulaNode tokenArray, Evaluation2.Cell contextCell)
		{
			switch (tokenArray.GetData()[0])
			{
				case 0x3a:
				case 0x5a:
				case 0x7a:
					{
						// Bytes 1-2 index the external-sheet table; an index at or past its Count
						// yields #REF! before GetAt is called.
						Int32 restreamExternSheetIndex = BitConverter.ToUInt16(tokenArray.GetData(), 1);
						if (restreamExternSheetIndex >= Context.Worksheets().ExternalSheets().Count)
							// consider as #REF!
							return bcm.ErrorValue.Reference;
						px.SheetRange pExternSheet = Context.Worksheets().ExternalSheets().GetAt(restreamExternSheetIndex);
						// aehh is compared with GetBookIndex() to decide whether the reference
						// leaves this workbook. aehi is the sheet index used locally, and aehi to
						// aehj is the sheet span used for the per-sheet array below.
						int iRefTabIndex = pExternSheet.aehh;
						int iExternNameIndex = pExternSheet.aehi;

						// Bytes 3-4 give the row and byte 5 the column of the referenced cell.
						Int32 iExcelTabIndex = BitConverter.ToUInt16(tokenArray.GetData(), 3);
						Int32 iExcelNameIndex = tokenArray.GetData()[5];
						// A foreign book's cell is fetched by RangeEvaluator.GetCellValue from the
						// book, sheet, row and column.
						if (iRefTabIndex != Context.Worksheets().GetBookIndex())
							return Spreadsheet.Formulas.RangeEvaluator.GetCellValue(Context.Worksheets(), iRefTabIndex, iExternNameIndex, iExcelTabIndex, iExcelNameIndex);
						if (iExternNameIndex != -1 && iExternNameIndex < Context.Worksheets().Count)
						{
							// Only when the span covers more than one sheet and the parent node's
							// name matches does this return a one-row array. For aehi 2 and aehj 4
							// it holds three entries: index 0 for sheet 2 through index 2 for
							// sheet 4. Otherwise only sheet aehi is read.
							if (pExternSheet.aehi != pExternSheet.aehj && 
								tokenArray.GetParent() != null && 
								tokenArray.GetParent().GetName() == FeatureFlags.atbh(318978))
							{
								object[][] result = new object[1][];
								result[0] = new object[pExternSheet.aehj - pExternSheet.aehi + 1];
								// cross-references detected!
								for (int i = pExternSheet.aehi; i <= pExternSheet.aehj; i++)
									result[0][i - pExternSheet.aehi] =
										EvaluateReferenceFunction(tokenArray, Context.Worksheets().GetSheet(i), contextCell,
										iExcelTabIndex, iExcelNameIndex);
								return result;
							}

							return EvaluateReferenceFunction(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex),
								contextCell, iExcelTabIndex, iExcelNameIndex);
						}
						else
							return bcm.ErrorValue.Reference;
					}

				case 0x3b:
				case 0x5b:
				case 0x7b:
					{
						Int32 restreamExternSheetIndex = BitConverter.ToUInt16(tokenArray.GetData(), 1);
						if (restreamExternSheetIndex >= Context.Worksheets().ExternalSheets().Count)
							// consider as #REF!
							return bcm.ErrorValue.Reference;
						px.SheetRange pExternSheet = Context.Worksheets().ExternalSheets().GetAt(restreamExternSheetIndex);
						int iRefTabIndex = pExternSheet.aehh;
						int iExternNameIndex = pExternSheet.aehi;

						// Layout here: bytes 3-4 are the start row, 5-6 the end row, byte 7 the
						// start column and byte 9 the end column; byte 8 is not read.
						int iExcelStartRow = BitConverter.ToUInt16(tokenArray.GetData(), 1 + 2);
						int iExcelEndRow = BitConverter.ToUInt16(tokenArray.GetData(), 1 + 4);
						int iExcelStartCol = tokenArray.GetData()[1 + 6];
						int iExcelEndCol = tokenArray.GetData()[1 + 8];

						// The other-book call passes start row, start column, end row, end column,
						// while ReadRange takes both rows before both columns, so keep each call's
						// own order when editing.
						if (iRefTabIndex != Context.Worksheets().GetBookIndex())
							return Spreadsheet.Formulas.RangeEvaluator.EvaluateBuiltinFunction(tokenArray, iRefTabIndex, Context.Worksheets(), iExternNameIndex, iExcelStartRow, iExcelStartCol, iExcelEndRow, iExcelEndCol, cache, null);
						if (iExternNameIndex >= 0 && iExternNameIndex < Context.Worksheets().Count)
						{
							// Same multi-sheet spread as the single-cell case, but each entry is a
							// ReadRange result rather than one cell's value.
							if (pExternSheet.aehi != pExternSheet.aehj &&
								tokenArray.GetParent() != null && 
								tokenArray.GetParent().GetName() == FeatureFlags.atbh(318988))
							{
								object[][] result = new object[1][];
								result[0] = new object[pExternSheet.aehj - pExternSheet.aehi + 1];
								// cross-references detected!
								for (int i = pExternSheet.aehi; i <= pExternSheet.aehj; i++)
									result[0][i - pExternSheet.aehi] =
										ReadRange(tokenArray, Context.Worksheets().GetSheet(i), contextCell,
										iExcelStartRow, iExcelEndRow, iExcelStartCol, iExcelEndCol, false);
								return result;
							}

							return ReadRange(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex), contextCell,
								iExcelStartRow, iExcelEndRow, iExcelStartCol, iExcelEndCol, false);
						}
						else
							return bcm.ErrorValue.Reference;
					}

				case 0x39:
				case 0x59:
				case 0x79:
					{
						Int32 restreamExternSheetIndex = BitConverter.ToUInt16(tokenArray.GetData(), 1);
						// Bytes 3-4 hold a 1-based position in GetNamedItems(), so GetAt is called with the
						// value minus one.
						UInt16 iCppArgumentCount = BitConverter.ToUInt16(tokenArray.GetData(), 3);
						// GetSheetAt gives the book the entry belongs to, and GetFirstAt gives its
						// first sheet index. A foreign book is delegated with the zero-based name
						// index, and a local entry whose first sheet is -1 gives #REF!.
						int iRefTabIndex = Context.Worksheets().ExternalSheets().GetSheetAt(restreamExternSheetIndex);		
						int iExternNameIndex = Context.Worksheets().ExternalSheets().GetFirstAt(restreamExternSheetIndex);
						if (iRefTabIndex != Context.Worksheets().GetBookIndex())
							return Spreadsheet.Formulas.RangeEvaluator.EvaluateFunction(tokenArray, Context.Worksheets(), iRefTabIndex, iExternNameIndex, iCppArgumentCount-1, false, cache);
						else if (iExternNameIndex == -1)
							return bcm.ErrorValue.Reference;

						if (iExternNameIndex >= Context.Worksheets().Count)
							restreamExternSheetIndex = 0;
						
						App.Records2.PokemonRecord _cppArray = Context.Worksheets().GetNamedItems().GetAt(iCppArgumentCount-1);
						int iExcelStartRow = 0, iExcelStartCol = 0, iExcelEndRow = 0, iExcelEndCol = 0; 
						// The location is asked for at row 0, column 0 rather than at the context
						// cell. A non-null result holds the external-sheet index, start row, start
						// column, end row and end column, in that order, and the sheet index is
						// mapped again through GetFirstAt.
						int[] _pa = _cppArray.GetLocationIndices(0, 0, false);
						if (_pa != null)
						{
							restreamExternSheetIndex = _pa[0];
							iExcelStartRow = _pa[1];
							iExcelStartCol = _pa[2];
							iExcelEndRow = _pa[3];
							iExcelEndCol = _pa[4];
							iExternNameIndex = Context.Worksheets().ExternalSheets().GetFirstAt(restreamExternSheetIndex);

							// A one-cell rectangle goes through EvaluateReferenceFunction, so the
							// caller gets a single value rather than a one-element range.
							if (iExcelStartRow == iExcelEndRow && iExcelStartCol == iExcelEndCol)
								// because it is a single-cell reference now
								return EvaluateReferenceFunction(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex), contextCell,
											iExcelStartRow, iExcelStartCol);
							else
								return ReadRange(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex),
									contextCell,
									iExcelStartRow, iExcelEndRow,
									iExcelStartCol, iExcelEndCol, false);
						}
						else if (_cppArray.GetDecodedText() != null && 
							_cppArray.GetDecodedText() != "" &&
							_cppArray.GetDecodedText() != FeatureFlags.atbh(318998))
						{
							// Try to deduce actual value otherwise
							try
							{
								// A name without a location but with usable text is parsed into a
								// node and evaluated with the same context cell. A failure becomes
								// #VALUE! only under a parent with the matching name; otherwise it
								// is rethrown as a FormulaException.
								App.Charting.Expressions.FormulaNode gf = Context.Worksheets().GetFormulaService().ResolveSharedFormula(_cppArray, contextCell);
								return EvaluateOperand(gf, contextCell);
							}
							catch	(Exception e)
							{
								if (tokenArray.GetParent() != null && 
									tokenArray.GetParent().GetName() == FeatureFlags.atbh(319004))
									return bcm.ErrorValue.Value;
								else
									throw (Errors2.FormulaException)e;
							}
						}
						else
							return bcm.ErrorValue.Value;
					}

				case 0x17:				// normal string
					// Bit 0 of byte 2 selects the encoding: clear means ReadCompressedString single-byte text, set
					// means UTF-16LE. Text starts at byte 3, so 11 bytes of data hold 8 bytes of
					// text, which is 4 UTF-16 characters.
					if ((tokenArray.GetData()[2] & 1) == 0)
						return aon.StringEncoder.ReadCompressedString(tokenArray.GetData(), 3, tokenArray.GetData().Length - 3);
					else
						return Encoding.Unicode.GetString(tokenArray.GetData(), 3, tokenArray.GetData().Length - 3);
					
				case 0x18:
					{
						// Byte 1 selects a sub-kind: 0x19 for a table column reference, 0x1d for a
						// measure number, and 0x07 for a column read to the last used row. Any
						// other value, and 0x1d without a calculation source, fall through to
						// #REF!.
						if (tokenArray.GetData()[1] == 0x19)		// special flag
						{
							int _pos = 0;
							byte[] _ua = tokenArray.GetData();
							int _xrow = 0, _xcol = 0;
							if (contextCell != null)
								{_xrow = contextCell.GetRow(); _xcol = contextCell.GetColumn();}
							// Parsing starts at offset 0 of the data; without a context cell, the
							// resolver is given row 0 and column 0. A non-null result holds the
							// external-sheet index, row, column and end row.
							int[] _r = bjd.ArrayFormulaReader.ResolveTableColumnReference(Context.Worksheets(), _ua, _pos, _xrow, _xcol);
							if (_r == null)
								return bcm.ErrorValue.Reference;

							int _refTab = _r[0];
							int _row = _r[1], _col = _r[2], _row1 = _r[3];
							int _iTabIndex = Context.Worksheets().ExternalSheets().GetFirstAt(_refTab);
							// When bit 3 (value 8) of byte 5 is set, the whole column span is read
							// with the final ReadRange flag true. Otherwise, a reference inside a
							// shared range collapses to the context row. The casts keep only the
							// low 16 bits of the rows and the low 8 bits of the column.
							if ((_ua[_pos+5] & 8) != 0)
								return ReadRange(tokenArray, Context.Worksheets().GetSheet(_iTabIndex), contextCell,
											(UInt16)_row, (UInt16)_row1, (byte)_col, (byte)_col, true);
							else if (App.Formulas3.FormulaHelpers.IsCellInSharedRange(tokenArray))
									return EvaluateReferenceFunction(tokenArray, Context.Worksheets().GetSheet(_iTabIndex),
											contextCell,
											(UInt16)contextCell.GetRow(), _col);
							else
								return ReadRange(tokenArray, Context.Worksheets().GetSheet(_iTabIndex), contextCell,
											(UInt16)_row, (UInt16)_row1, (byte)_col, (byte)_col, false);
						}
						else if (tokenArray.GetData()[1] == 0x1d)
						{
							// Bytes 2-5 form a 32-bit integer handed to EvaluateMeasure on the
							// calculation source, which is cast to BorderPainter; the cast throws
							// if the source is another type.
							int _dr = BitConverter.ToInt32(tokenArray.GetData(), 2);
							if (Context.Worksheets().GetCalculationSource() != null)
								return ((Spreadsheet.Borders.BorderPainter)(Context.Worksheets().GetCalculationSource())).EvaluateMeasure(_dr);
						}
						else if (tokenArray.GetData()[1] == 0x07)
						{
							byte[] _da = tokenArray.GetData();
							// Bytes 2-3 plus one are passed as the start row, with GetLastUsedRow() as the
							// end row, and byte 4 gives both columns. For example, 4 in bytes 2-3
							// starts the read at row 5.
							Int32 _col = BitConverter.ToUInt16(_da, 2) + 1;
							int _row = (_da[4] & 0xff);
							return ReadRange(tokenArray, contextCell.GetSheet().Sheet(), contextCell,
										_col, contextCell.GetSheet().GetLastUsedRow(), _row, _row, false);
						}
						return bcm.ErrorValue.Reference;
					}
				
				case 0x1C:		// errvalue fragment
					// Byte 1 is an error code, converted by EnumConverter.ToErrorCode.
					return Conversion.EnumConverter.ToErrorCode(tokenArray.GetData()[1]);
				
				case 0x1D:				// bool value
					// Any nonzero byte 1 counts as true, so 0x01 and 0xFF both give true.
					return (tokenArray.GetData()[1] != 0);
				
				case 0x1e:				// int value
					// Under a parent with the matching name, the literal is replaced by 1.0.
					// Otherwise bytes 1-2 are read as an unsigned 16-bit integer, from 0 to 65535,
					// and returned as a double.
					if (tokenArray.GetParent() != null && 
						(tokenArray.GetParent().GetName() == FeatureFlags.atbh(319022)))
						return (double)1;
					
					return (double)BitConverter.ToUInt16(tokenArray.GetData(), 1);
				
				case 0x1f:				// double value
					// Bytes 1-8 are an IEEE double; as with integers, a matching parent name
					// forces 1.0.
					if (tokenArray.GetParent() != null && (tokenArray.GetParent().GetName() == FeatureFlags.atbh(319036)))
						return (double)1;
					
					return BitConverter.ToDouble(tokenArray.GetData(), 1);
				
				// caller may need clone this object
				case 0x20: case 0x40: case 0x60:				// ArrayE/ArrayR/ArrayV
					// The array's value is held in the first child node; with no children the
					// result is null.
					if (tokenArray.GetChildren() != null && tokenArray.GetChildren().Count > 0)
						return tokenArray.GetChildren()[0];
					else
						return null;
				
				case 0x23: case 0x43: case 0x63:
					{
					// With no named items there is nothing to index, so null is returned before
					// GetAt is reached.
					if (Context.Worksheets().GetNamedItems().Count == 0)
						return null;
					// Bytes 1-2 hold a 1-based position in GetNamedItems().
					UInt16 cppArgumentNumber = BitConverter.ToUInt16(tokenArray.GetData(), 1);
					App.Records2.PokemonRecord cppArray = Context.Worksheets().GetNamedItems().GetAt(cppArgumentNumber-1);
					int iRefTabIndex = 0;
					int iExternNameIndex;
					int jStartRow = 0, jStartCol = 0, jEndRow = 0, jEndCol = 0;
					int[] _pa;
					// Unlike the 0x39 branch, the location is asked for at the context cell. The
					// result has the same five-entry layout: external-sheet index, start row,
					// start column, end row, end column.
					if (contextCell != null)
						_pa = cppArray.GetLocationIndices(contextCell.GetRow(), contextCell.GetColumn(), false);
					else
						_pa = cppArray.GetLocationIndices(0, 
												0, 
												false);		
					if (_pa != null)
					{
					iRefTabIndex = _pa[0];
					jStartRow = _pa[1];
					jStartCol = _pa[2];
					jEndRow = _pa[3];
					jEndCol = _pa[4];
					int _flag = Context.Worksheets().ExternalSheets().GetSheetAt(iRefTabIndex);
					iExternNameIndex = Context.Worksheets().ExternalSheets().GetFirstAt(iRefTabIndex);
					// The first-sheet index must lie between 0 and 0xfffe, or the name gives
					// #REF!. _flag is the entry's book, and it selects between local reading and
					// RangeEvaluator.
					if ((iExternNameIndex >= 0) && (iExternNameIndex < 0xffff))
					{
						if (_flag == Context.Worksheets().GetBookIndex())
						{
							if (jStartRow == jEndRow && jStartCol == jEndCol)
								return EvaluateReferenceFunction(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex),
									contextCell, 
									jStartRow, jStartCol);
							// For leading byte 0x43 outside an array formula, a one-row or
							// one-column range is narrowed to the cell matching the formula's
							// column or row. Example: rows 3 to 3 and columns 1 to 4 with context
							// column 2 give cell (3, 2). Context column 6 is outside, so the whole
							// range is read.
							if (contextCell != null && !(contextCell.IsArrayFormulaCell()) && 
								tokenArray.GetData()[0] == 0x43)
							{
								if (jStartRow == jEndRow)
								{
									if (contextCell.GetColumn() > jEndCol || contextCell.GetColumn() < jStartCol)
									{	}
									else
										return EvaluateReferenceFunction(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex),
										contextCell, 
										jStartRow, contextCell.GetColumn());
								}
								else if (jStartCol == jEndCol)
								{
									// For a one-column range, the context row must lie between the
									// start and end rows; otherwise the full range is read below.
									if (contextCell.GetRow() <= jEndRow && contextCell.GetRow() >= jStartRow)
									{	return
										EvaluateReferenceFunction(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex),
										contextCell, 
										(UInt16)(contextCell.GetRow()), jStartCol);
									}
								}
							}
							return ReadRange(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex), contextCell,
											jStartRow, jEndRow,
											jStartCol, jEndCol, false);
						}
						else
						{
							// For other books, a single cell uses GetCellValue and a rectangle
							// uses EvaluateBuiltinFunction, with the bounds interleaved as start
							// row, start column, end row, end column.
							if (jStartRow == jEndRow && jStartCol == jEndCol)
								return Spreadsheet.Formulas.RangeEvaluator.GetCellValue(Context.Worksheets(),
									_flag, iExternNameIndex, 
									jStartRow, jStartCol);
							return Spreadsheet.Formulas.RangeEvaluator.EvaluateBuiltinFunction(tokenArray,
									_flag, Context.Worksheets(), iExternNameIndex,
										jStartRow, jStartCol,
										jEndRow, jEndCol, cache, null);
						}
					}
					else
						return bcm.ErrorValue.Reference;
					}
				// Reached only when the name has no location. Null text, empty text or the special
				// text goes to EvaluateReference with iRefTabIndex still 0.
				if (cppArray.GetDecodedText() == null || 
						cppArray.GetDecodedText() == "" ||
						cppArray.GetDecodedText() == FeatureFlags.atbh(319050))
					return EvaluateReference(cppArray, tokenArray, contextCell, iRefTabIndex);
				try
				{
					App.Charting.Expressions.FormulaNode gd = Context.Worksheets().GetFormulaService().ResolveSharedFormula(cppArray, contextCell);
					// The resolved formula is evaluated without a context cell, unlike the 0x39
					// branch. A RangeReference result is unpacked and read like a located name;
					// any other result is returned unchanged.
					object _rs = EvaluateOperand(gd, null);
					if (_rs is ask.RangeReference)
					{
						ask.RangeReference _ref = (ask.RangeReference)_rs;
						// ahki is used directly as the sheet index, without GetFirstAt. In ahkk,
						// hyi and hyj are the start and end row and hyk and hyl the start and end
						// column; the 0x24 branch fills the same fields.
						iExternNameIndex = _ref.ahki;
						jStartRow = _ref.ahkk.hyi;
						jStartCol = _ref.ahkk.hyk;
						jEndRow = _ref.ahkk.hyj;
						jEndCol = _ref.ahkk.hyl;
						if (jStartRow == jEndRow && jStartCol == jEndCol)
							return EvaluateReferenceFunction(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex),
								contextCell, 
								jStartRow, jStartCol);
						if (tokenArray.GetData()[0] == 0x43 && 
							contextCell != null && !(contextCell.IsArrayFormulaCell()))
						{
							if (jStartRow == jEndRow)
							{
								if (contextCell.GetColumn() > jEndCol || contextCell.GetColumn() < jStartCol)
								{	}
								else
									return EvaluateReferenceFunction(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex),
									contextCell, 
									jStartRow, contextCell.GetColumn());
							}
							else if (jStartCol == jEndCol)
							{
								if (contextCell.GetRow() <= jEndRow && contextCell.GetRow() >= jStartRow)
								{	return
									EvaluateReferenceFunction(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex),
									contextCell, 
									contextCell.GetRow(), jStartCol);
								}
							}
						}
						
						return ReadRange(tokenArray, Context.Worksheets().GetSheet(iExternNameIndex), contextCell, 
								jStartRow, jEndRow,
										jStartCol, jEndCol, false);
					}
					else
						return	_rs;
				}
				catch (Exception e)
				{
					// Same error policy as the 0x39 branch: #VALUE! only under a parent with the
					// matching name, otherwise a rethrow.
					if ((tokenArray.GetParent() != null) && (tokenArray.GetParent().GetName() == FeatureFlags.atbh(319056)))
						return		bcm.ErrorValue.Value;
					else
						throw (Errors2.FormulaException)e;
				}
					}

				case 0x24: case 0x44: case 0x64:
					{
					// Bytes 1-2 give the row and byte 3 the column, on the context cell's own
					// sheet.
					int iStartRow = BitConverter.ToUInt16(tokenArray.GetData(), 1);
					int iStartCol = tokenArray.GetData()[3];
					if (tokenArray.GetParent() != null)
					{
						string _onameFlag = tokenArray.GetParent().GetName();
						// Under two of the parent names, the cell is returned as a one-cell
						// RangeReference whose ahki is the context sheet's Position(), rather than
						// as a value. Under two other names it is replaced by 1.0.
						if (_onameFlag == FeatureFlags.atbh(319074) ||
							_onameFlag == FeatureFlags.atbh(319090))
						{
							ask.RangeReference _ref = default(ask.RangeReference);
							_ref.ahkk.hyi = iStartRow;
							_ref.ahkk.hyj = iStartRow;
							_ref.ahkk.hyk = iStartCol;
							_ref.ahkk.hyl = iStartCol;
							_ref.ahki = contextCell.GetSheet().Sheet().Position();
							return _ref;
						}
						else if (_onameFlag == FeatureFlags.atbh(319096) ||
							_onameFlag == FeatureFlags.atbh(319108))
							return (double)1;
					}
					return EvaluateReferenceFunction(tokenArray, contextCell.GetSheet().Sheet(),
											contextCell, 
											iStartRow, iStartCol);
					}

				case 0x25: case 0x45: case 0x65:
					{
					// Bytes 1-2 are the start row, 3-4 the end row, byte 5 the start column and
					// byte 7 the end column. Only leading byte 0x65 sets the final ReadRange flag.
					int iStartRow = BitConverter.ToUInt16(tokenArray.GetData(), 1);
					int iEndRow = BitConverter.ToUInt16(tokenArray.GetData(), 3);
					int iStartCol = tokenArray.GetData()[5];
					int iEndCol = tokenArray.GetData()[7];
					return ReadRange(tokenArray, contextCell.GetSheet().Sheet(),
										contextCell, 
										iStartRow, iEndRow,
										iStartCol, iEndCol, tokenArray.GetData()[0] == 0x65);
					}

				case 0x2A: case 0x2B:
				case 0x3C: case 0x3D:
				case 0x4A: case 0x4B:
				case 0x5C: case 0x5D:
				case 0x6A: case 0x6B:
				case 0x7C: case 0x7D:
					// These leading bytes evaluate to #REF! without reading any further bytes.
					return bcm.ErrorValue.Reference;

				case 0x2C:
				case 0x4C:
				case 0x6C:
					{
					// The row comes from offset 1 and the column from offset 3. Both readers also
					// get the context cell's row or column and byte 4, so the position read can
					// change with the cell being evaluated.
					int iStartRow = axa.OffsetCalculator.ReadRow(tokenArray.GetData(), 1,
										contextCell.GetRow(),
										tokenArray.GetData()[4]);
					int iStartCol = axa.OffsetCalculator.ReadColumn(tokenArray.GetData(), 3,
										contextCell.GetColumn(),
										tokenArray.GetData()[4]);
					return EvaluateReferenceFunction(tokenArray, contextCell.GetSheet().Sheet(), 
							contextCell, iStartRow, iStartCol);
					}

				case 0x2D:
				case 0x4D:
				case 0x6D:
					{
					Int32 iStartRow;
					Int32 iStartCol;
					Int32 iStartRow1;
					Int32 iStartCol1;
					// Start row and start column are read with byte 6, and end row and end column
					// with byte 8; the positions come from offsets 1, 3, 5 and 7.
					iStartRow = axa.OffsetCalculator.ReadRow(tokenArray.GetData(), 1,
										contextCell.GetRow(),
										tokenArray.GetData()[6]);
					iStartRow1 = axa.OffsetCalculator.ReadRow(tokenArray.GetData(), 3,
										contextCell.GetRow(),
										tokenArray.GetData()[8]);
					iStartCol = axa.OffsetCalculator.ReadColumn(tokenArray.GetData(), 5,
										contextCell.GetColumn(),
										tokenArray.GetData()[6]);
					iStartCol1 = axa.OffsetCalculator.ReadColumn(tokenArray.GetData(), 7,
										contextCell.GetColumn(),
										tokenArray.GetData()[8]);
					return ReadRange(tokenArray, contextCell.GetSheet().Sheet(), 
							contextCell, iStartRow, iStartRow1,
							iStartCol, iStartCol1, false);
					}

				default:
					// Leading bytes with no branch give null, just as an array with no children
					// does.
					return null;
			}
		}
	}
}
