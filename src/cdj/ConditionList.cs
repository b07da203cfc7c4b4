using System.Collections;

namespace cdj
{
	/// <summary>
	/// The tables (list objects, Owners.ActionKey) of one sheet, in the order they were added.
	/// The list keeps them in place when rows or columns are inserted or deleted.
	/// </summary>
	public class ConditionList : CollectionBase
	{
		private Spreadsheet3.Sheet sheet;

		internal ConditionList(Spreadsheet3.Sheet sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>The sheet the tables are on.</summary>
		internal Spreadsheet3.Sheet GetSheet()
		{
			return this.sheet;
		}

		internal Owners.ActionKey GetAt(int index)
		{
			return (Owners.ActionKey)this.InnerList[index];
		}

		/// <summary>Adds a table at the end of the list and returns its index.</summary>
		internal int Add(Owners.ActionKey table)
		{
			return this.InnerList.Add(table);
		}

		/// <summary>The table with the given id, or null.</summary>
		internal Owners.ActionKey FindById(int id)
		{
			for (int i = 0; i < this.Count; i++)
			{
				Owners.ActionKey key = GetAt(i);
				if (key.GetId() == id)
					return key;
			}
			return null;
		}

		/// <summary>Reads the column names of every table back from its header row.</summary>
		internal void UpdateColumnNames()
		{
			for (int i = 0; i < this.Count; i++)
				GetAt(i).UpdateColumnNames();
		}

		/// <summary>The table called name (ignoring case), or null.</summary>
		internal Owners.ActionKey FindKey(string name)
		{
			for (int i = 0; i < this.Count; i++)
			{
				Owners.ActionKey key = GetAt(i);
				if (key.GetName() != null && string.Compare(key.GetName(), name, true) == 0)
					return key;
			}
			return null;
		}

		private Owners.ActionKey FindAt(int row, int column)
		{
			for (int i = 0; i < this.Count; i++)
			{
				Owners.ActionKey key = GetAt(i);
				if (row >= key.FirstRow() && row <= key.LastRow() && column >= key.FirstColumn() && column <= key.LastColumn())
					return key;
			}
			return null;
		}

		/// <summary>True when the cell is in the header row of a table.</summary>
		internal bool IsHeaderCell(int row, int column)
		{
			Owners.ActionKey key = FindAt(row, column);
			return key != null && key.GetHeaderRowCount() > 0 && row < key.FirstRow() + key.GetHeaderRowCount();
		}

		/// <summary>
		/// The style the table style of the table holding the cell gives it: the header row, the
		/// total row or the whole-table part. Null outside tables or without a table style.
		/// </summary>
		internal Formatting3.CellStyle GetTableStyle(int row, int column)
		{
			Owners.ActionKey key = FindAt(row, column);
			if (key == null || key.GetStyleName() == null)
				return null;
			zp.AttributeList styles = this.sheet.Book().GetOwner();
			int index = styles.IndexOfOrAdd(key.GetStyleName());
			if (index == -1)
				return null;
			jg.BoneId part = jg.BoneId.WholeTable;
			if (key.GetHeaderRowCount() > 0 && row < key.FirstRow() + key.GetHeaderRowCount())
				part = jg.BoneId.HeaderRow;
			else if (key.IsTotalsRowShown() && row == key.LastRow())
				part = jg.BoneId.TotalRow;
			Placements.Placement2 placement = styles.GetGroup(index).GetPlacements().FindPlacement(part);
			if (placement == null)
				return null;
			return placement.ResolveTarget();
		}

		/// <summary>
		/// True when a block of rows by columns at (firstRow, firstColumn) may be changed: it
		/// must either miss every table or hold it whole.
		/// </summary>
		internal bool AllowsEdit(int firstRow, int firstColumn, int rows, int columns)
		{
			int lastRow = firstRow + rows - 1;
			int lastColumn = firstColumn + columns - 1;
			for (int i = 0; i < this.Count; i++)
			{
				Owners.ActionKey key = GetAt(i);
				bool overlaps = firstRow <= key.LastRow() && lastRow >= key.FirstRow() && firstColumn <= key.LastColumn() && lastColumn >= key.FirstColumn();
				bool covers = firstRow <= key.FirstRow() && lastRow >= key.LastRow() && firstColumn <= key.FirstColumn() && lastColumn >= key.LastColumn();
				if (overlaps && !covers)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Moves the tables for count rows inserted (count &gt; 0) or deleted (count &lt; 0) at
		/// row: edges at or below row move by count, and a deletion never moves an edge above row.
		/// </summary>
		internal void ShiftRows(int row, int count)
		{
			for (int i = 0; i < this.Count; i++)
			{
				Owners.ActionKey key = GetAt(i);
				key.SetFirstRow(Shift(key.FirstRow(), row, count));
				key.SetLastRow(Shift(key.LastRow(), row, count));
			}
		}

		/// <summary>The column counterpart of ShiftRows.</summary>
		internal void ShiftColumns(int column, int count)
		{
			for (int i = 0; i < this.Count; i++)
			{
				Owners.ActionKey key = GetAt(i);
				key.SetFirstColumn(Shift(key.FirstColumn(), column, count));
				key.SetLastColumn(Shift(key.LastColumn(), column, count));
			}
		}

		private static int Shift(int value, int position, int count)
		{
			if (value < position)
				return value;
			value += count;
			return value < position ? position : value;
		}

		/// <summary>
		/// Moves the tables for cells of range shifted down, up, right or left by count: only
		/// tables lying within the range's columns (for down and up) or rows (for right and left)
		/// and at or past its start move.
		/// </summary>
		internal void OnRangeShifted(Geometry3.Extent range, int count, acx.BoundsSource shift)
		{
			for (int i = 0; i < this.Count; i++)
			{
				Owners.ActionKey key = GetAt(i);
				switch (shift)
				{
					case acx.BoundsSource.Down:
					case acx.BoundsSource.Up:
						if (key.FirstColumn() >= range.ColumnStart && key.LastColumn() <= range.ColumnEnd && key.FirstRow() >= range.RowStart)
						{
							int rows = shift == acx.BoundsSource.Down ? count : -count;
							key.SetFirstRow(key.FirstRow() + rows);
							key.SetLastRow(key.LastRow() + rows);
						}
						break;
					case acx.BoundsSource.Right:
					case acx.BoundsSource.Left:
						if (key.FirstRow() >= range.RowStart && key.LastRow() <= range.RowEnd && key.FirstColumn() >= range.ColumnStart)
						{
							int columns = shift == acx.BoundsSource.Right ? count : -count;
							key.SetFirstColumn(key.FirstColumn() + columns);
							key.SetLastColumn(key.LastColumn() + columns);
						}
						break;
				}
			}
		}

		/// <summary>Replaces the tables with copies of the tables of source.</summary>
		internal void CopyFrom(ConditionList source)
		{
			this.InnerList.Clear();
			for (int i = 0; i < source.Count; i++)
			{
				Owners.ActionKey copy = new Owners.ActionKey(this);
				copy.CopyFrom(source.GetAt(i));
				this.InnerList.Add(copy);
			}
		}
	}
}
