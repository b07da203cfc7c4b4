using System;

namespace bjd
{
	/// <summary>
	/// Encodes and resolves a reference to a column of a table (a list object), written as the
	/// table name followed by the column name in brackets. The 14-byte token is 0x18 0x19, the
	/// extern sheet index of the table's sheet (2 bytes), an unused byte, the class flags (8 array,
	/// 4 value, 0 reference, as Formulas.FormulaTokenUtils reads them), the table id (4 bytes) and
	/// the column's position in the table (2 bytes), then 2 unused bytes. The referenced area is
	/// the column's data rows: without the header row and the totals row.
	/// </summary>
	internal static class ArrayFormulaReader
	{
		/// <summary>
		/// The token of a table column reference. A table name that is empty means the table the
		/// formula's cell lies in. error is set when the table or the column does not exist; the
		/// token then names no table and resolves to nothing.
		/// </summary>
		internal static byte[] EncodeTableColumnReference(Runtime2.Workbook2 workbook, int sheetIndex, int baseRow, int baseColumn, string text, cet.BorderStyle2 operandClass, out bool error)
		{
			byte[] token = new byte[14];
			token[0] = 0x18;
			token[1] = 0x19;
			switch (operandClass)
			{
				case cet.BorderStyle2.Array:
					token[5] = 8;
					break;
				case cet.BorderStyle2.Value:
					token[5] = 4;
					break;
			}
			Array.Copy(BitConverter.GetBytes(-1), 0, token, 6, 4);
			error = true;
			int open = text.IndexOf('[');
			if (open == -1)
			{
				return token;
			}
			string tableName = text.Substring(0, open).Trim();
			string columnName = text.Substring(open + 1, text.LastIndexOf(']') - open - 1).Trim('[', ']', ' ');
			int tableSheet = -1;
			Owners.ActionKey table = null;
			if (tableName.Length == 0)
			{
				if (sheetIndex >= 0 && sheetIndex < workbook.Count)
				{
					table = FindTableAt(workbook.GetSheet(sheetIndex).EnsureOutline(), baseRow, baseColumn);
					tableSheet = sheetIndex;
				}
			}
			else
			{
				for (int index = 0; index < workbook.Count && table == null; index++)
				{
					table = workbook.GetSheet(index).EnsureOutline().FindKey(tableName);
					tableSheet = index;
				}
			}
			if (table == null)
			{
				return token;
			}
			int column = table.GetItems().IndexOfName(columnName);
			if (column == -1)
			{
				return token;
			}
			int externSheet = workbook.ExternalSheets().FindOrAddSingle(workbook.GetBookIndex(), tableSheet);
			Array.Copy(BitConverter.GetBytes((ushort)externSheet), 0, token, 2, 2);
			Array.Copy(BitConverter.GetBytes(table.GetId()), 0, token, 6, 4);
			Array.Copy(BitConverter.GetBytes((ushort)column), 0, token, 10, 2);
			error = false;
			return token;
		}

		private static Owners.ActionKey FindTableAt(cdj.ConditionList tables, int row, int column)
		{
			for (int index = 0; index < tables.Count; index++)
			{
				Owners.ActionKey table = tables.GetAt(index);
				if (row >= table.FirstRow() && row <= table.LastRow() && column >= table.FirstColumn() && column <= table.LastColumn())
				{
					return table;
				}
			}
			return null;
		}

		/// <summary>
		/// Resolves the token at offset to {extern sheet index, first row, column, last row,
		/// column}, or null when its table or column no longer exists.
		/// </summary>
		internal static int[] ResolveTableColumnReference(Runtime2.Workbook2 workbook, byte[] data, int offset, int baseRow, int baseColumn)
		{
			int tableId = BitConverter.ToInt32(data, offset + 6);
			int position = BitConverter.ToUInt16(data, offset + 10);
			for (int index = 0; index < workbook.Count; index++)
			{
				Owners.ActionKey table = workbook.GetSheet(index).EnsureOutline().FindById(tableId);
				if (table == null)
				{
					continue;
				}
				if (position >= table.GetItems().Count)
				{
					return null;
				}
				int column = table.FirstColumn() + position;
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
				int externSheet = workbook.ExternalSheets().FindOrAddSingle(workbook.GetBookIndex(), index);
				return new int[] { externSheet, firstRow, column, lastRow, column };
			}
			return null;
		}
	}
}
