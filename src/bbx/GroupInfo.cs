using System.Collections;

namespace bbx
{
	/// <summary>
	/// The selection in one pane of a sheet window: the pane number (0 to 3), the active cell,
	/// the index of the area that holds it, and the selected areas (Geometry3.Extent values).
	/// </summary>
	public class GroupInfo
	{
		private int pane;
		private int activeRow;
		private int activeColumn;
		private int activeIndex;
		private ArrayList areas;

		public GroupInfo(int pane)
		{
			this.pane = pane;
			this.areas = new ArrayList();
		}

		internal int PaneKind() { return this.pane; }
		internal byte GetKind() { return (byte)this.pane; }

		internal int ActiveRow() { return this.activeRow; }
		internal void SetActiveRow(int row) { this.activeRow = row; }
		internal int GetFirstValue() { return this.activeRow; }
		internal int GetFirst() { return this.activeRow; }

		internal int ActiveColumn() { return this.activeColumn; }
		internal void SetActiveColumn(int column) { this.activeColumn = column; }
		internal int GetSecondValue() { return this.activeColumn; }
		internal int GetLast() { return this.activeColumn; }

		internal int ActiveAreaIndex() { return this.activeIndex; }
		internal void SetActiveAreaIndex(int index) { this.activeIndex = index; }
		internal void SetActiveIndex(int index) { this.activeIndex = index; }
		internal int GetThirdValue() { return this.activeIndex; }

		internal ArrayList Areas() { return this.areas; }
		internal ArrayList Ranges() { return this.areas; }
		internal ArrayList GetRanges() { return this.areas; }
		internal void SetAreas(ArrayList areas) { this.areas = areas; }

		/// <summary>Moves the active cell; column first, row second.</summary>
		internal void SetActiveCell(int column, int row)
		{
			this.activeColumn = column;
			this.activeRow = row;
		}

		/// <summary>
		/// Selects the single cell at row and column: it becomes the active cell and the only
		/// selected area.
		/// </summary>
		internal void SelectCell(int row, int column)
		{
			this.activeRow = row;
			this.activeColumn = column;
			this.activeIndex = 0;
			Geometry3.Extent cell = new Geometry3.Extent();
			cell.RowStart = cell.RowEnd = row;
			cell.ColumnStart = cell.ColumnEnd = column;
			this.areas = new ArrayList();
			this.areas.Add(cell);
		}

		internal void CopyFrom(GroupInfo source)
		{
			this.pane = source.pane;
			this.activeRow = source.activeRow;
			this.activeColumn = source.activeColumn;
			this.activeIndex = source.activeIndex;
			this.areas = new ArrayList(source.areas);
		}
	}
}
