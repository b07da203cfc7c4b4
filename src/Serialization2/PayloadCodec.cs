/*
 * Sends operations on formula token bytes to either Formulas2.FormulaTokens3 or
 * FormulaTokens.FormulaTokenUtils, with most members choosing by a workbook's IsModernLayout().
 * The workbook is found differently per member: a Workbook2 argument, a sheet's Book(), a cell's
 * sheet and page setup, a worksheet's page setup, the copy sheet's BookName(), or CopyBlock's exec
 * argument. CheckBoolMarker and ReadTypeCode inspect the bytes themselves. DispatchSegmentWrite
 * picks one of four segment writers by the kind of row or column change. All members are static
 * and share no state.
 */
using System;
using System.Collections;

namespace Serialization2
{
	/// <summary>
	/// Each member routes to Formulas2.FormulaTokens3 when the workbook's GetWorkbook().method_24() is
	/// true, and to FormulaTokens.FormulaTokenUtils otherwise. Arguments pass through unchanged. An
	/// operation added here needs a counterpart on both sides.
	/// </summary>
	internal class PayloadCodec
	{
		/// <summary>
		/// DeserializeObject chooses its decoder by the same flag, so a round trip pairs matching
		/// encoder and decoder only while the workbook's flag is unchanged between write and read.
		/// </summary>
		internal static byte[] SerializeObject(Runtime2.Workbook2 setPC, object objToSubRow)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.EncodeValue(objToSubRow);
			}
			return FormulaTokens.FormulaTokenUtils.SerializeValue(objToSubRow);
		}

		internal static object DeserializeObject(Runtime2.Workbook2 setPC, byte[] setSize, int pos)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.DecodeValue(setSize, pos);
			}
			return FormulaTokens.FormulaTokenUtils.DeserializeValue(setSize, pos);
		}

		/// <summary>
		/// Returns the chosen encoder's bool test of the token at pos and passes inplaceModify on
		/// as given. This method itself stores nothing into setSize.
		/// </summary>
		internal static bool WriteFlagAt(Runtime2.Workbook2 setPC, byte[] setSize, int pos, bool inplaceModify)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.IsValueToken(setSize, pos, inplaceModify);
			}
			return FormulaTokens.FormulaTokenUtils.MatchesValueType(setSize, pos, inplaceModify);
		}

		/// <summary>
		/// The layout flag matters only when pos is -1, where it picks the default offset: 4 for
		/// the modern layout and 2 otherwise. The workbook is not consulted for any other pos.
		/// </summary>
		internal static bool CheckBoolMarker(Runtime2.Workbook2 setPC, byte[] setSize, int pos)
		{
			if (pos == -1)
			{
				if (setPC.GetWorkbook().IsModernLayout())
				{
					pos = 4;
				}
				else
				{
					pos = 2;
				}
			}
			// The length test asks for at least pos + 5 bytes, more than the two read. Example: in
			// the classic layout pos -1 becomes 2, and a 7-byte array with setSize[2] == 25 and
			// setSize[3] == 1 gives true. A 6-byte array gives false whatever it holds.
			if (setSize.Length > pos + 4 && setSize[pos] == 25)
			{
				return setSize[pos + 1] == 1;
			}
			return false;
		}

		/// <summary>
		/// setPC is never read, so the result depends only on the bytes. Each of the six listed
		/// lead bytes yields the UInt16 in the next two bytes, read by BitConverter in machine byte
		/// order. Any other lead byte gives -1. Example on a little-endian machine: {90, 0x10,
		/// 0x00} at pos 0 gives 16. setSize[pos] must exist, and for a listed lead byte two more
		/// bytes must follow, or the read throws.
		/// </summary>
		internal static int ReadTypeCode(Runtime2.Workbook2 setPC, byte[] setSize, int pos)
		{
			int num = -1;
			switch (setSize[pos])
			{
			case 58:
			case 90:
			case 122:
				num = BitConverter.ToUInt16(setSize, pos + 1);
				break;
			case 59:
			case 91:
			case 123:
				num = BitConverter.ToUInt16(setSize, pos + 1);
				break;
			}
			return num;
		}

		/// <summary>
		/// The layout comes from exec, not from setPC or paste. So exec decides the encoder even
		/// when the two Workbook2 arguments would answer differently; all other arguments pass on
		/// unchanged.
		/// </summary>
		internal static void CopyBlock(byte[] setSize, int pos, int offset, Runtime2.Workbook2 setPC, Runtime2.Workbook2 paste, int shift, Links2.LinkTarget linkTarget, bool copyRow, Metadata7.Workbook2 exec)
		{
			if (exec.IsModernLayout())
			{
				Formulas2.FormulaTokens3.UpdateSheetReferences(setSize, pos, offset, setPC, paste, shift, linkTarget, copyRow);
				return;
			}
			FormulaTokens.FormulaTokenUtils.ApplyTokenStyles(setSize, pos, offset, setPC, paste, shift, linkTarget, copyRow);
		}

		/// <summary>
		/// The flag is read through setSerial.Book().GetWorkbook(). The array returned is whatever
		/// the chosen encoder returns.
		/// </summary>
		internal static byte[] ReadBytes(byte[] setSize, int pos, int offset, Spreadsheet3.Sheet setSerial)
		{
			if (setSerial.Book().GetWorkbook().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.PrependSheetPrefix(setSize, pos, offset, setSerial);
			}
			return FormulaTokens.FormulaTokenUtils.RebaseFormulaTokens(setSize, pos, offset, setSerial);
		}

		internal static void WriteBlock(byte[] setSize, int pos, int offset, Evaluation2.Cell setSerial)
		{
			if (setSerial.GetSheet().GetPageSetup().GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.MarkDependentCells(setSize, pos, offset, setSerial);
				return;
			}
			FormulaTokens.FormulaTokenUtils.VisitReferencedNames(setSize, pos, offset, setSerial);
		}

		internal static void WriteRecord(Runtime2.Workbook2 setPC, int id, int pos, int minX_pattern, int minY_pattern, int dx_pattern, int dy_pattern, byte[] s, int col, int index)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.OffsetRelativeReferences(id, pos, minX_pattern, minY_pattern, dx_pattern, dy_pattern, s, col, index);
				return;
			}
			FormulaTokens.FormulaTokenUtils.ShiftTokenReferences(id, pos, minX_pattern, minY_pattern, dx_pattern, dy_pattern, s, col, index);
		}

		/// <summary>
		/// The flag is taken from copySerial's BookName(), not from setSerial, so the copy-side
		/// sheet decides which encoder remaps the references. The bool result comes straight from
		/// that encoder.
		/// </summary>
		internal static bool ResolveReferences(Hashtable keyL, Hashtable keyA, Spreadsheet3.Sheet setSerial, Spreadsheet3.Sheet copySerial, Hashtable styleTable, int offset, int rowInsert, int rowDelete, byte[] s)
		{
			if (copySerial.BookName().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.RebindFormulaTokens(keyL, keyA, setSerial, copySerial, styleTable, offset, rowInsert, rowDelete, s);
			}
			return FormulaTokens.FormulaTokenUtils.RemapTokenReferences(keyL, keyA, setSerial, copySerial, styleTable, offset, rowInsert, rowDelete, s);
		}

		internal static void WriteTable(Runtime2.Workbook2 setPC, Hashtable rVal, bool flag, int id, int shift, int sheet_index, byte[] serial)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.RemapNameIndices(rVal, flag, id, shift, sheet_index, serial);
				return;
			}
			FormulaTokens.FormulaTokenUtils.RemapTokenNames(rVal, flag, id, shift, sheet_index, serial);
		}

		/// <summary>
		/// WriteRangeA, WriteRangeRef and WriteRangeB take identical arguments and differ only in
		/// which pair of callees they reach. All three read the flag through p1's Book().
		/// </summary>
		internal static void WriteRangeA(Spreadsheet3.Sheet p1, bool isInsert, int pos_starting_from, int num_row_offset, int pos_target, int num_row, int paste_sheet, int copy_sheet, byte[] setSerial)
		{
			if (p1.Book().GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.OffsetTokenCoordinates(p1, isInsert, pos_starting_from, num_row_offset, pos_target, num_row, paste_sheet, copy_sheet, setSerial);
				return;
			}
			FormulaTokens.FormulaTokenUtils.OffsetTokenRows(p1, isInsert, pos_starting_from, num_row_offset, pos_target, num_row, paste_sheet, copy_sheet, setSerial);
		}

		/// <summary>
		/// Only this variant hands setSerial to its callees by ref; the other eight arguments pass
		/// by value as in WriteRangeA.
		/// </summary>
		internal static void WriteRangeRef(Spreadsheet3.Sheet p1, bool isInsert, int pos_starting_from, int num_row_offset, int pos_target, int num_row, int paste_sheet, int copy_sheet, byte[] setSerial)
		{
			if (p1.Book().GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.OffsetTokenCoordinatesRef(p1, isInsert, pos_starting_from, num_row_offset, pos_target, num_row, paste_sheet, copy_sheet, ref setSerial);
				return;
			}
			FormulaTokens.FormulaTokenUtils.OffsetTokenRowRanges(p1, isInsert, pos_starting_from, num_row_offset, pos_target, num_row, paste_sheet, copy_sheet, ref setSerial);
		}

		internal static void WriteRangeB(Spreadsheet3.Sheet p1, bool isInsert, int pos_starting_from, int num_row_offset, int pos_target, int num_row, int paste_sheet, int copy_sheet, byte[] setSerial)
		{
			if (p1.Book().GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.OffsetColumnReferences(p1, isInsert, pos_starting_from, num_row_offset, pos_target, num_row, paste_sheet, copy_sheet, setSerial);
				return;
			}
			FormulaTokens.FormulaTokenUtils.OffsetTokenColumns(p1, isInsert, pos_starting_from, num_row_offset, pos_target, num_row, paste_sheet, copy_sheet, setSerial);
		}

		/// <summary>
		/// All eleven arguments go to the chosen callee as given, including setPC, which both
		/// selects the encoder and is passed along to it.
		/// </summary>
		internal static bool ReadFieldValue(byte[] data, int pos, int adjust, int multi_sheet, int pos_data, Runtime2.Workbook2 setPC, Spreadsheet5.Worksheet2 setXml, App.Collections.RuleCollection setSStream, bool first, string type_name, string dt_sub_name)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.CollectReferences(data, pos, adjust, multi_sheet, pos_data, setPC, setXml, setSStream, first, type_name, dt_sub_name);
			}
			return FormulaTokens.FormulaTokenUtils.CollectNamedReferences(data, pos, adjust, multi_sheet, pos_data, setPC, setXml, setSStream, first, type_name, dt_sub_name);
		}

		/// <summary>
		/// There is no Workbook2 parameter here; the flag is reached through the worksheet's
		/// GetPageSetup().GetWorkbook().
		/// </summary>
		internal static bool ReadRecordFields(int adjust, int multi_sheet, byte[] pivotCache, int colname_pos, int colname_lenpos, int pos_data, int row_size, int cell_count, Spreadsheet5.Worksheet2 setPct, bool cache_load, Hashtable hash)
		{
			if (setPct.GetPageSetup().GetWorkbook().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.ReferencesCell(adjust, multi_sheet, pivotCache, colname_pos, colname_lenpos, pos_data, row_size, cell_count, setPct, cache_load, hash);
			}
			return FormulaTokens.FormulaTokenUtils.ContainsReferenceTo(adjust, multi_sheet, pivotCache, colname_pos, colname_lenpos, pos_data, row_size, cell_count, setPct, cache_load, hash);
		}

		internal static bool TryReadHeader(byte[] setSize, int pos, int pos_length, Runtime2.Workbook2 setPC)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.ReferencesOtherSheet(setSize, pos, pos_length, setPC);
			}
			return FormulaTokens.FormulaTokenUtils.HasExternalReference(setSize, pos, pos_length, setPC);
		}

		internal static bool ReadHashtable(byte[] setSize, int pos, int pos_length, Runtime2.Workbook2 setPC, Hashtable hash, Hashtable num_count)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.ReferencesDefinedName(setSize, pos, pos_length, setPC, hash, num_count);
			}
			return FormulaTokens.FormulaTokenUtils.HasInvalidReference(setSize, pos, pos_length, setPC, hash, num_count);
		}

		/// <summary>
		/// Both branches call a method named ReferencesSheetIndex with the same four arguments.
		/// setPC only picks the class and is not passed on.
		/// </summary>
		internal static bool ReadBytesInto(byte[] setSize, int pos, int size, int cell_count, Runtime2.Workbook2 setPC)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.ReferencesSheetIndex(setSize, pos, size, cell_count);
			}
			return FormulaTokens.FormulaTokenUtils.ReferencesSheetIndex(setSize, pos, size, cell_count);
		}

		internal static void WriteBoolArray(byte[] setSize, int pos, int pos_length, bool[] flag, Runtime2.Workbook2 setPC)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.MarkUsedSheets(setSize, pos, pos_length, flag);
				return;
			}
			FormulaTokens.FormulaTokenUtils.MarkReferencedRows(setSize, pos, pos_length, flag);
		}

		internal static void WriteSortedList(byte[] setSize, int pos, int pos_length, SortedList col, Runtime2.Workbook2 setPC)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.MarkReferencedNames(setSize, pos, pos_length, col);
				return;
			}
			FormulaTokens.FormulaTokenUtils.MarkReferencedEntries(setSize, pos, pos_length, col);
		}

		internal static ArrayList ReadArrayList(byte[] setSize, int pos, int pos_length, Runtime2.Workbook2 setPC, Spreadsheet5.Worksheet2 setXml)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.GetReferencedRanges(setSize, pos, pos_length, setPC, setXml);
			}
			return FormulaTokens.FormulaTokenUtils.ExtractReferenceRanges(setSize, pos, pos_length, setPC, setXml);
		}

		/// <summary>
		/// setPC picks the encoder and is also handed to it, along with the rVal table.
		/// </summary>
		internal static void WriteHashtable(byte[] setSize, int pos, int pos_length, Hashtable rVal, Runtime2.Workbook2 setPC)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.RenumberSheetIndexes(setSize, pos, pos_length, rVal, setPC);
				return;
			}
			FormulaTokens.FormulaTokenUtils.RenumberSharedIndices(setSize, pos, pos_length, rVal, setPC);
		}

		/// <summary>
		/// setPC only selects the encoder; setRow, setCol and colNum reach the callee untouched.
		/// </summary>
		internal static void WriteInt32Pair(byte[] setSize, int pos, int setRow, int setCol, int colNum, Runtime2.Workbook2 setPC)
		{
			if (setPC.GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.ResolveRelativeReferences(setSize, pos, setRow, setCol, colNum);
				return;
			}
			FormulaTokens.FormulaTokenUtils.ClearTokenFlags(setSize, pos, setRow, setCol, colNum);
		}

		/// <summary>
		/// RowsInserted goes to WriteSegmentA, RowsDeleted to WriteSegmentB, ColumnsInserted to
		/// WriteSegmentC and ColumnsDeleted to WriteSegmentD. Any other BoundsSource value returns
		/// without writing. offset, nspName, id and index are used only on the ColumnsInserted
		/// path, and WriteSegmentE is not reached from here.
		/// </summary>
		internal static void DispatchSegmentWrite(Geometry3.Extent setServer, int colsize, acx.BoundsSource hsh, Spreadsheet3.Sheet setSerial, bool to_rmp, byte[] result, int pos, int pos_size, int offset, int nspName, int id, int index)
		{
			switch (hsh)
			{
			case acx.BoundsSource.RowsInserted:
				WriteSegmentA(setServer, colsize, setSerial, to_rmp, result, pos, pos_size);
				return;
			case acx.BoundsSource.ColumnsDeleted:
				WriteSegmentD(setServer, colsize, setSerial, to_rmp, result, pos, pos_size);
				return;
			case acx.BoundsSource.ColumnsInserted:
				WriteSegmentC(setServer, colsize, setSerial, to_rmp, result, pos, pos_size, offset, nspName, id, index);
				return;
			case acx.BoundsSource.RowsDeleted:
				WriteSegmentB(setServer, colsize, setSerial, to_rmp, result, pos, pos_size);
				return;
			}
		}

		/// <summary>
		/// WriteSegmentA through WriteSegmentE each read the flag through
		/// setSerial.Book().GetWorkbook() and pass their other arguments on in order.
		/// </summary>
		internal static void WriteSegmentA(Geometry3.Extent setServer, int colsize, Spreadsheet3.Sheet setSerial, bool to_rmp, byte[] result, int pos, int pos_size)
		{
			if (setSerial.Book().GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.ShiftRangeRows(setServer, colsize, setSerial, to_rmp, result, pos, pos_size);
				return;
			}
			FormulaTokens.FormulaTokenUtils.ShiftRangeCoordinates(setServer, colsize, setSerial, to_rmp, result, pos, pos_size);
		}

		internal static void WriteSegmentB(Geometry3.Extent setServer, int colsize, Spreadsheet3.Sheet setSerial, bool to_rmp, byte[] result, int pos, int pos_size)
		{
			if (setSerial.Book().GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.ShrinkRangeRows(setServer, colsize, setSerial, to_rmp, result, pos, pos_size);
				return;
			}
			FormulaTokens.FormulaTokenUtils.TrimRangeCoordinates(setServer, colsize, setSerial, to_rmp, result, pos, pos_size);
		}

		/// <summary>
		/// index reaches only the modern-layout callee; the classic branch receives the first ten
		/// arguments and not index.
		/// </summary>
		internal static void WriteSegmentC(Geometry3.Extent setServer, int colsize, Spreadsheet3.Sheet setSerial, bool to_rmp, byte[] result, int pos, int pos_size, int offset, int nspName, int id, int index)
		{
			if (setSerial.Book().GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.ShiftRangeColumns(setServer, colsize, setSerial, to_rmp, result, pos, pos_size, offset, nspName, id, index);
				return;
			}
			FormulaTokens.FormulaTokenUtils.ClampRangeCoordinates(setServer, colsize, setSerial, to_rmp, result, pos, pos_size, offset, nspName, id);
		}

		internal static void WriteSegmentD(Geometry3.Extent setServer, int colsize, Spreadsheet3.Sheet setSerial, bool to_rmp, byte[] result, int pos, int pos_size)
		{
			if (setSerial.Book().GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.ShrinkRangeColumns(setServer, colsize, setSerial, to_rmp, result, pos, pos_size);
				return;
			}
			FormulaTokens.FormulaTokenUtils.AdjustRangesOnDelete(setServer, colsize, setSerial, to_rmp, result, pos, pos_size);
		}

		/// <summary>
		/// Unlike WriteSegmentA to WriteSegmentD, pos comes third, ahead of setSerial, and strCont
		/// is added. Both branches call a method named MoveRangeTokens with the same arguments.
		/// </summary>
		internal static void WriteSegmentE(Geometry3.Extent setServer, int colsize, int pos, Spreadsheet3.Sheet setSerial, bool to_rmp, byte[] result, int pos_size, int strCont)
		{
			if (setSerial.Book().GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.MoveRangeTokens(setServer, colsize, pos, setSerial, to_rmp, result, pos_size, strCont);
				return;
			}
			FormulaTokens.FormulaTokenUtils.MoveRangeTokens(setServer, colsize, pos, setSerial, to_rmp, result, pos_size, strCont);
		}

		/// <summary>
		/// p1 only picks the encoder; data, pos and size go to it unchanged, and its bool answer is
		/// returned as is.
		/// </summary>
		internal static bool ReadSegmentHeader(Runtime2.Workbook2 p1, byte[] data, int pos, int size)
		{
			if (p1.GetWorkbook().IsModernLayout())
			{
				return Formulas2.FormulaTokens3.HasNameReference(data, pos, size);
			}
			return FormulaTokens.FormulaTokenUtils.ContainsSpecialToken(data, pos, size);
		}

		/// <summary>
		/// setSerial both supplies the flag through Book() and is passed to the chosen callee with
		/// the remaining eight arguments.
		/// </summary>
		internal static void WriteFlags(Spreadsheet3.Sheet setSerial, bool isRow, int adjust, int multi_sheet, bool first, int newsize, int delsize, int pos_data, byte[] serial)
		{
			if (setSerial.Book().GetWorkbook().IsModernLayout())
			{
				Formulas2.FormulaTokens3.ShiftSheetTokens(setSerial, isRow, adjust, multi_sheet, first, newsize, delsize, pos_data, serial);
				return;
			}
			FormulaTokens.FormulaTokenUtils.OffsetSheetIndices(setSerial, isRow, adjust, multi_sheet, first, newsize, delsize, pos_data, serial);
		}
	}
}
