using System.Collections;
using Geometry4;

namespace cgd {
	/// <summary>
	/// Everything the page layout works out for one cell before it is drawn: its position and how
	/// many rows and columns it spans, the cell and its style, the effective alignment, the text
	/// runs and their width, merge and link information, and the borders it keeps.
	/// </summary>
	internal class LayoutContext {
		private readonly int row;

		private readonly int column;

		private int rowSpan = 1;

		private int columnSpan = 1;

		private Evaluation2.Cell cell;

		private Formatting3.CellStyle style;

		private bool showZero;

		private float indent;

		private bool spreadRight;

		private bool isText;

		private aya.EntryItem fillItem;

		/// <summary>
		/// 1 for rich text, -1 (the default) for a plain value.
		/// </summary>
		private int richText = -1;

		private bool covered;

		private rv.LineStyle horizontalAlignment;

		private Cells4.CellKind valueKind;

		private string suffix;

		private bool merged;

		private Region2 mergeRegion;

		private Links.HyperlinkModel hyperlink;

		private string anchorName;

		private ArrayList runs;

		/// <summary>
		/// Width of the text runs in pixels.
		/// </summary>
		private int contentWidth;

		/// <summary>
		/// Borders the cell keeps on its left and right; neighbours that take in its overflowing
		/// text clear them.
		/// </summary>
		private global::Borders.BorderEdge leftBorder;

		private global::Borders.BorderEdge rightBorder;

		/// <summary>
		/// Custom renderers of the cell, by key.
		/// </summary>
		internal Hashtable Renderers;

		/// <summary>
		/// The two diagonal borders.
		/// </summary>
		internal global::Borders.BorderEdge DiagonalUpBorder;

		internal global::Borders.BorderEdge DiagonalDownBorder;

		/// <summary>
		/// The text of the cell.
		/// </summary>
		internal string Text;

		/// <summary>
		/// Direction the column span grows in: negative when overflowing text spreads to the left.
		/// </summary>
		internal int SpanDirection;

		internal LayoutContext(int row, int column) {
			this.row = row;
			this.column = column;
		}

		internal bool GetShowZero() => showZero;

		internal void SetShowZero(bool value) {
			showZero = value;
		}

		/// <summary>
		/// Indent of the text in points.
		/// </summary>
		internal float GetIndent() => indent;

		internal void SetIndent(float value) {
			indent = value;
		}

		/// <summary>
		/// Text may run on into the empty cells to the right.
		/// </summary>
		internal bool GetSpreadRight() => spreadRight;

		internal void SetSpreadRight(bool value) {
			spreadRight = value;
		}

		internal void SetIsText(bool value) {
			isText = value;
		}

		internal Formatting3.CellStyle GetStyle() => style;

		internal void SetStyle(Formatting3.CellStyle value) {
			style = value;
		}

		/// <summary>
		/// The run that fills the rest of the cell, put before or after the text.
		/// </summary>
		internal aya.EntryItem GetFillItem() => fillItem;

		internal void SetFillItem(aya.EntryItem value) {
			fillItem = value;
		}

		internal int GetRichText() => richText;

		internal void SetRichText(int value) {
			richText = value;
		}

		/// <summary>
		/// Covered by a merge whose first cell is drawn instead.
		/// </summary>
		internal bool IsCovered() => covered;

		internal void SetCovered(bool value) {
			covered = value;
		}

		internal rv.LineStyle GetHorizontalAlignment() => horizontalAlignment;

		internal void SetHorizontalAlignment(rv.LineStyle value) {
			horizontalAlignment = value;
		}

		/// <summary>
		/// Vertical alignment, from the style.
		/// </summary>
		internal rv.LineStyle GetVerticalAlignment() => style != null ? style.TextAlignment() : default(rv.LineStyle);

		internal void SetCell(Evaluation2.Cell value) {
			cell = value;
		}

		internal Evaluation2.Cell GetCell() => cell;

		internal Cells4.CellKind GetValueKind() => valueKind;

		internal void SetValueKind(Cells4.CellKind value) {
			valueKind = value;
		}

		/// <summary>
		/// Text written after the value.
		/// </summary>
		internal string GetSuffix() => suffix;

		internal void SetSuffix(string value) {
			suffix = value;
		}

		internal int GetRow() => row;

		internal int GetColumn() => column;

		internal int GetRowSpan() => rowSpan;

		internal void SetRowSpan(int value) {
			rowSpan = value;
		}

		internal int GetColumnSpan() => columnSpan;

		internal void SetColumnSpan(int value) {
			columnSpan = value;
		}

		internal void SetMerged(bool value) {
			merged = value;
		}

		internal bool IsMerged() => merged;

		internal Region2 GetMergeRegion() => mergeRegion;

		internal void SetMergeRegion(Region2 value) {
			mergeRegion = value;
		}

		internal void SetHyperlink(Links.HyperlinkModel value) {
			hyperlink = value;
		}

		internal Links.HyperlinkModel GetHyperlink() => hyperlink;

		/// <summary>
		/// Name other pages link to this cell by.
		/// </summary>
		internal string GetAnchorName() => anchorName;

		internal void SetAnchorName(string value) {
			anchorName = value;
		}

		internal bool IsText() => isText;

		internal ArrayList GetRuns() => runs;

		internal void SetRuns(ArrayList value) {
			runs = value;
		}

		internal int GetContentWidth() => contentWidth;

		internal void SetContentWidth(int value) {
			contentWidth = value;
		}

		internal void SetLeftBorder(global::Borders.BorderEdge value) {
			leftBorder = value;
		}

		internal void SetRightBorder(global::Borders.BorderEdge value) {
			rightBorder = value;
		}

		/// <summary>
		/// The last row of the span that is still on the page.
		/// </summary>
		internal int GetLastRowOnPage(Spreadsheet3.Sheet sheet, int firstRow, int lastPageRow, int rowCount) {
			int last = firstRow + rowCount - 1;
			return last > lastPageRow ? lastPageRow : last;
		}

		/// <summary>
		/// Height in points of the span's rows that are on the page.
		/// </summary>
		internal double GetHeightOnPage(Spreadsheet3.Sheet sheet, int firstRow, int lastPageRow, int rowCount) {
			double height = 0d;
			int last = GetLastRowOnPage(sheet, firstRow, lastPageRow, rowCount);
			for (int i = firstRow; i <= last; i++) {
				height += sheet.SheetData().GetRowHeight(i);
			}
			return height;
		}

		/// <summary>
		/// Width in pixels the text needs.
		/// </summary>
		internal float GetTextWidth(Spreadsheet5.Worksheet2 worksheet) => contentWidth;

		/// <summary>
		/// Width in pixels of the columns the cell spans, leftwards when SpanDirection is negative.
		/// </summary>
		internal int GetSpanWidth(Spreadsheet5.Worksheet2 worksheet) {
			int first = SpanDirection < 0 ? column - (columnSpan - 1) : column;
			if (first < 0)
				first = 0;
			int width = 0;
			for (int i = first; i < first + columnSpan; i++) {
				width += worksheet.GetColumnInnerWidthPixels(i);
			}
			return width;
		}
	}
}
