using System.Collections;

namespace agg
{
	/// <summary>
	/// The pivot tables (Designer.ProjectDocument) of one sheet, in the order they were added.
	/// It moves them when rows or cells of the sheet are inserted or deleted, and answers the
	/// GETPIVOTDATA lookups of formulas on the sheet.
	/// </summary>
	public class ChangeList : CollectionBase
	{
		/// <summary>The sheet the tables are on.</summary>
		internal Spreadsheet3.Sheet opd;

		internal ChangeList(Spreadsheet3.Sheet sheet)
		{
			this.opd = sheet;
		}

		internal Spreadsheet3.Sheet ActiveSheet
		{
			get { return this.opd; }
		}

		// The painter reaches the sheet under these names as well.
		internal Spreadsheet3.Sheet Owner
		{
			get { return this.opd; }
		}

		internal Spreadsheet3.Sheet Book
		{
			get { return this.opd; }
		}

		internal Spreadsheet3.Sheet Workbook
		{
			get { return this.opd; }
		}

		internal Designer.ProjectDocument GetItem(int index)
		{
			return (Designer.ProjectDocument)this.InnerList[index];
		}

		internal Designer.ProjectDocument GetAt(int index)
		{
			return GetItem(index);
		}

		internal void Register(Designer.ProjectDocument document)
		{
			this.InnerList.Add(document);
		}

		internal void Add(Designer.ProjectDocument document)
		{
			this.Register(document);
		}

		/// <summary>The cell areas of all tables (Geometry3.Extent values).</summary>
		internal ArrayList GetAreas()
		{
			ArrayList areas = new ArrayList();
			for (int i = 0; i < this.Count; i++)
				areas.Add(GetItem(i).Bounds());
			return areas;
		}

		/// <summary>
		/// Moves the tables for count rows inserted (count &gt; 0) or deleted at row; a table whose
		/// rows are all deleted is removed.
		/// </summary>
		internal void ShiftRows(int row, int count)
		{
			for (int i = this.Count - 1; i >= 0; i--)
			{
				if (GetItem(i).ShiftColumns(row, count))
					this.InnerList.RemoveAt(i);
			}
		}

		/// <summary>
		/// Moves the tables for cells of range shifted by count in the given direction; a table
		/// whose cells are all deleted is removed.
		/// </summary>
		internal void OnRangeShifted(Geometry3.Extent range, int count, acx.BoundsSource shift)
		{
			for (int i = this.Count - 1; i >= 0; i--)
			{
				if (GetItem(i).MoveRange(range, count, shift))
					this.InnerList.RemoveAt(i);
			}
		}

		/// <summary>Replaces the tables with copies of the tables of source.</summary>
		internal void CopyFrom(ChangeList source)
		{
			this.InnerList.Clear();
			for (int i = 0; i < source.Count; i++)
			{
				Designer.ProjectDocument copy = new Designer.ProjectDocument(this);
				copy.CopyFrom(source.GetItem(i));
				this.InnerList.Add(copy);
			}
		}

		/// <summary>
		/// The first table whose bounds hold the cell (row, column); null when there is none.
		/// </summary>
		internal Designer.ProjectDocument FindTableAt(int row, int column)
		{
			for (int i = 0; i < this.Count; i++)
			{
				Geometry3.Extent bounds = GetItem(i).Bounds();
				if (row >= bounds.RowStart && row <= bounds.RowEnd && column >= bounds.ColumnStart && column <= bounds.ColumnEnd)
				{
					return GetItem(i);
				}
			}
			return null;
		}

		/// <summary>
		/// A GETPIVOTDATA lookup on the table that holds the cell (row, column): the first data
		/// cell whose row and column labels hold every item named in arguments (given as field,
		/// item pairs), or the bottom-right (grand total) cell when no item is named. #REF! when
		/// no table holds the cell or no data cell matches.
		/// </summary>
		internal object Invoke(int row, int column, string dataField, object[] arguments)
		{
			Designer.ProjectDocument document = null;
			for (int i = 0; i < this.Count; i++)
			{
				Geometry3.Extent bounds = GetItem(i).Bounds();
				if (row >= bounds.RowStart && row <= bounds.RowEnd && column >= bounds.ColumnStart && column <= bounds.ColumnEnd)
				{
					document = GetItem(i);
					break;
				}
			}
			if (document == null)
				return bcm.ErrorValue.Ref;
			Spreadsheet5.Worksheet2 cells = this.opd.SheetData();
			Geometry3.Extent area = document.Bounds();
			ArrayList items = new ArrayList();
			for (int i = 1; i < arguments.Length; i += 2)
			{
				if (arguments[i] != null)
					items.Add(arguments[i].ToString());
			}
			if (items.Count == 0)
				return ValueAt(cells, area.RowEnd, area.ColumnEnd);
			for (int r = document.BaseIndex; r <= area.RowEnd; r++)
			{
				for (int c = document.DataStartY; c <= area.ColumnEnd; c++)
				{
					bool matches = true;
					foreach (string item in items)
					{
						if (!LabelsHold(cells, r, area.ColumnStart, document.DataStartY - 1, true, item) && !LabelsHold(cells, c, document.DataStartX, document.BaseIndex - 1, false, item))
						{
							matches = false;
							break;
						}
					}
					if (matches)
						return ValueAt(cells, r, c);
				}
			}
			return bcm.ErrorValue.Ref;
		}

		private static object ValueAt(Spreadsheet5.Worksheet2 cells, int row, int column)
		{
			Evaluation2.Cell cell = cells.FindCell(row, column);
			return cell == null ? null : cell.GetTypedValue();
		}

		/// <summary>
		/// True when one of the label cells of line (a row when inRow is set, else a column),
		/// from first to last across, shows text equal to item (ignoring case).
		/// </summary>
		private static bool LabelsHold(Spreadsheet5.Worksheet2 cells, int line, int first, int last, bool inRow, string item)
		{
			for (int i = first; i <= last; i++)
			{
				Evaluation2.Cell cell = inRow ? cells.FindCell(line, i) : cells.FindCell(i, line);
				if (cell != null && string.Compare(cell.GetFormattedText(), item, true) == 0)
					return true;
			}
			return false;
		}
	}
}
