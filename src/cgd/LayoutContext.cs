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
		internal Hashtable pqy;

		/// <summary>
		/// The two diagonal borders.
		/// </summary>
		internal global::Borders.BorderEdge prb;

		internal global::Borders.BorderEdge prc;

		/// <summary>
		/// The text of the cell.
		/// </summary>
		internal string prt;

		/// <summary>
		/// Direction the column span grows in: negative when overflowing text spreads to the left.
		/// </summary>
		internal int prw;

		internal LayoutContext(int row, int column) {
			this.row = row;
			this.column = column;
		}

		internal bool method_0() => showZero;

		internal void method_1(bool value) {
			showZero = value;
		}

		/// <summary>
		/// Indent of the text in points.
		/// </summary>
		internal float method_2() => indent;

		internal void method_3(float value) {
			indent = value;
		}

		/// <summary>
		/// Text may run on into the empty cells to the right.
		/// </summary>
		internal bool method_4() => spreadRight;

		internal void method_5(bool value) {
			spreadRight = value;
		}

		internal void method_6(bool value) {
			isText = value;
		}

		internal Formatting3.CellStyle method_7() => style;

		internal void method_8(Formatting3.CellStyle value) {
			style = value;
		}

		/// <summary>
		/// The run that fills the rest of the cell, put before or after the text.
		/// </summary>
		internal aya.EntryItem method_9() => fillItem;

		internal void method_10(aya.EntryItem value) {
			fillItem = value;
		}

		internal int method_11() => richText;

		internal void method_12(int value) {
			richText = value;
		}

		/// <summary>
		/// Covered by a merge whose first cell is drawn instead.
		/// </summary>
		internal bool method_13() => covered;

		internal void method_14(bool value) {
			covered = value;
		}

		internal rv.LineStyle method_15() => horizontalAlignment;

		internal void method_16(rv.LineStyle value) {
			horizontalAlignment = value;
		}

		/// <summary>
		/// Vertical alignment, from the style.
		/// </summary>
		internal rv.LineStyle method_17() => style != null ? style.TextAlignment() : default(rv.LineStyle);

		internal void method_18(Evaluation2.Cell value) {
			cell = value;
		}

		internal Evaluation2.Cell prz() => cell;

		internal Cells4.CellKind method_19() => valueKind;

		internal void method_20(Cells4.CellKind value) {
			valueKind = value;
		}

		/// <summary>
		/// Text written after the value.
		/// </summary>
		internal string method_21() => suffix;

		internal void method_22(string value) {
			suffix = value;
		}

		internal int method_23() => row;

		internal int method_24() => column;

		internal int method_25() => rowSpan;

		internal void method_26(int value) {
			rowSpan = value;
		}

		internal int method_27() => columnSpan;

		internal void method_28(int value) {
			columnSpan = value;
		}

		internal void method_29(bool value) {
			merged = value;
		}

		internal bool psa() => merged;

		internal Region2 method_30() => mergeRegion;

		internal void method_31(Region2 value) {
			mergeRegion = value;
		}

		internal void method_32(Links.HyperlinkModel value) {
			hyperlink = value;
		}

		internal Links.HyperlinkModel psb() => hyperlink;

		/// <summary>
		/// Name other pages link to this cell by.
		/// </summary>
		internal string method_33() => anchorName;

		internal void method_34(string value) {
			anchorName = value;
		}

		internal bool method_35() => isText;

		internal ArrayList method_36() => runs;

		internal void method_37(ArrayList value) {
			runs = value;
		}

		internal int method_38() => contentWidth;

		internal void method_39(int value) {
			contentWidth = value;
		}

		internal void prx(global::Borders.BorderEdge value) {
			leftBorder = value;
		}

		internal void pry(global::Borders.BorderEdge value) {
			rightBorder = value;
		}

		/// <summary>
		/// The last row of the span that is still on the page.
		/// </summary>
		internal int psd(Spreadsheet3.Sheet sheet, int firstRow, int lastPageRow, int rowCount) {
			int last = firstRow + rowCount - 1;
			return last > lastPageRow ? lastPageRow : last;
		}

		/// <summary>
		/// Height in points of the span's rows that are on the page.
		/// </summary>
		internal double psc(Spreadsheet3.Sheet sheet, int firstRow, int lastPageRow, int rowCount) {
			double height = 0d;
			int last = psd(sheet, firstRow, lastPageRow, rowCount);
			for (int i = firstRow; i <= last; i++) {
				height += sheet.SheetData().GetRowHeight(i);
			}
			return height;
		}

		/// <summary>
		/// Width in pixels the text needs.
		/// </summary>
		internal float pse(Spreadsheet5.Worksheet2 worksheet) => contentWidth;

		/// <summary>
		/// Width in pixels of the columns the cell spans, leftwards when prw is negative.
		/// </summary>
		internal int psf(Spreadsheet5.Worksheet2 worksheet) {
			int first = prw < 0 ? column - (columnSpan - 1) : column;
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
