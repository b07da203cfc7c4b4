using System.Collections;

namespace cjp {
	/// <summary>
	/// One column position of a row being turned into HTML table cells: the cell there (if any),
	/// its style, and what the merge regions, links, reference ranges and notes say about it.
	/// </summary>
	internal class ColumnSlot {
		internal Evaluation2.Cell Cell;

		internal int Column;

		/// <summary>
		/// Index of the style; -1 while the column's own or the filter's style still applies.
		/// </summary>
		internal int StyleIndex = -1;

		internal Formatting3.CellStyle Style;

		internal bool HasConditionalStyle;

		internal int ColumnSpan = 1;

		internal int RowSpan = 1;

		internal bool IsMergeStart;

		internal bool IsMergeCovered;

		internal Links.HyperlinkModel Hyperlink;

		internal string ReferenceKey;

		/// <summary>
		/// Notes anchored in the slot's columns, or null when there are none.
		/// </summary>
		internal ArrayList Drawings;

		internal ColumnSlot(Evaluation2.Cell cell) {
			Cell = cell;
			Column = cell.GetColumn();
			StyleIndex = cell.ComputeStyleIndex();
			Style = cell.GetStyle();
		}

		internal ColumnSlot(int column) {
			Column = column;
		}
	}
}
