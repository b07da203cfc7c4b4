using System.Collections;

namespace aus {
	/// <summary>
	/// One HTML table cell of a row: the cell it shows, the columns and rows it spans, whether its
	/// text may spill into the empty columns after it, and the borders, link and notes it carries.
	/// </summary>
	internal class CellSegment {
		private readonly App.Reporting.CellTooltipBuilder owner;

		internal Evaluation2.Cell Cell;

		internal int StartColumn;

		internal int ColumnSpan = 1;

		internal int RowSpan = 1;

		internal int StyleIndex = -1;

		internal Formatting3.CellStyle Style;

		internal bool HasConditionalStyle;

		internal bool IsMerged;

		internal Links.HyperlinkModel Hyperlink;

		internal string ReferenceKey;

		internal ArrayList Drawings;

		/// <summary>
		/// The text may run on into the empty columns after the segment.
		/// </summary>
		internal bool CanOverflow;

		/// <summary>
		/// Last column the text reaches; -1 for no limit.
		/// </summary>
		internal int OverflowEnd = -1;

		/// <summary>
		/// Further columns may still be joined to the segment.
		/// </summary>
		internal bool CanMerge = true;

		internal global::Borders.BorderEdge RightBorder;

		internal global::Borders.BorderEdge BottomBorder;

		internal CellSegment(App.Reporting.CellTooltipBuilder owner) {
			this.owner = owner;
		}

		/// <summary>
		/// A segment over several columns gets an explicit width.
		/// </summary>
		internal bool HasFixedWidth() {
			return ColumnSpan > 1;
		}

		/// <summary>
		/// Width of the spanned columns in points.
		/// </summary>
		internal double GetWidth() {
			int pixels = owner.RowSizes().SumSizes(StartColumn, StartColumn + ColumnSpan);
			return pixels * 72d / 96d;
		}

		/// <summary>
		/// Height of the spanned rows in pixels.
		/// </summary>
		internal int GetHeight() {
			Spreadsheet5.Worksheet2 worksheet = owner.RowSizes().GetDocument().SheetData();
			int height = 0;
			for (int row = owner.RowOffset(); row < owner.RowOffset() + RowSpan; row++) {
				height += worksheet.GetRowHeightPixels(row);
			}
			return height;
		}

		internal bool HasLink() {
			return Hyperlink != null || ReferenceKey != null;
		}

		/// <summary>
		/// The style shows numbers in a format other than General (built-in 0) or a text format.
		/// </summary>
		internal bool HasNumericFormat() {
			if (Style == null)
				return false;
			if (Style.NumberFormat() != null)
				return Style.NumberFormat() != "@";
			return Style.NumberFormatIndex() != 0 && Style.NumberFormatIndex() != 49;
		}
	}
}
