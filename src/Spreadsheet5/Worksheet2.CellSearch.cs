/*
 * Finds cells in a worksheet by formula text, displayed text or number, converts web table-cell
 * formatting into a CellStyle, and moves, inserts or removes ranges of cells. Cells sit in
 * cellStore as row runs (EventList), each holding cells by index, and every search walks runs and
 * cells in index order. A search resumes after previousCell by locating it with TryFindEntry. The
 * range searches stop at the first run past the area, so they rely on runs being in ascending row
 * order. Each range edit clears the calculation cache, shifts cells in cellStore, then calls
 * RaiseRangeChanged so merged regions, links, charts, page breaks, listeners, sparklines, outline
 * and validation follow the shift.
 */
using System;
using System.ComponentModel;
using acx;
using ajs;
using App.Ranges2;
using App.Sequencing;
using App.Spreadsheet;
using atb;
using bty;
using CellRuns;
using Codes3;
using Config2;
using Errors2;
using Evaluation2;
using Formatting3;
using Geometry3;
using i;
using k;
using Ranges2;
using rv;
using SearchSupport;
using Serialization2;
using SheetSearch;
using Spreadsheet3;
using Spreadsheet9;

namespace Spreadsheet5
{
	public partial class Worksheet2
	{
		/// <summary>
		/// Builds a new CellStyle bound to this sheet's page setup from the cell's font, colors,
		/// border, alignment and wrap flag. Font name, bold, italic, strikeout and color are copied
		/// every time; the other settings are written only when the source sets them, so unset
		/// values keep the CellStyle defaults.
		/// </summary>
		private CellStyle ConvertCellStyle(System.Web.UI.WebControls.TableCell tableCell)
		{
			CellStyle style = new CellStyle(GetPageSetup());
			style.Properties().SetName(tableCell.Font.Name);
			style.Properties().SetBold(tableCell.Font.Bold);
			style.Properties().SetItalic(tableCell.Font.Italic);
			style.Properties().SetStrikeout(tableCell.Font.Strikeout);
			// Only a single underline can come out of this; a false Underline leaves the style's
			// underline as it is.
			if (tableCell.Font.Underline)
			{
				style.Properties().SetUnderline(UnderlineStyle.Single);
			}
			// An empty size unit is skipped so the default size stays; the 10.0 fallback only
			// applies to unit types the converter does not handle.
			if (!tableCell.Font.Size.Unit.IsEmpty)
			{
				style.Properties().SetSize(ConvertUnitToPoints(tableCell.Font.Size.Unit, 10.0));
			}
			style.Properties().SetColor(tableCell.ForeColor);
			// The solid fill pattern is set together with the background color so the color shows
			// as a solid fill; an empty BackColor leaves the fill unchanged.
			if (!tableCell.BackColor.IsEmpty)
			{
				style.SetFillPattern(BorderStyle2.Solid);
				style.SetBackgroundColor(tableCell.BackColor);
			}
			// Border styles not listed below, such as NotSet or None, leave the borders untouched.
			switch (tableCell.BorderStyle)
			{
			case System.Web.UI.WebControls.BorderStyle.Double:
				style.Borders().SetStyle(BorderLineStyle.Double, tableCell.BorderColor);
				break;
			case System.Web.UI.WebControls.BorderStyle.Dotted:
				style.Borders().SetStyle(BorderLineStyle.Dotted, tableCell.BorderColor);
				break;
			case System.Web.UI.WebControls.BorderStyle.Dashed:
				style.Borders().SetStyle(BorderLineStyle.Dashed, tableCell.BorderColor);
				break;
			case System.Web.UI.WebControls.BorderStyle.Solid:
			{
				// A solid border's weight comes from its width in points, with 1.0 as the
				// fallback: under 0.5 gives Hair, over 2.0 gives Thick, anything else Thin. For
				// example, at a screen DPI of 96, 1px is 0.75pt (Thin) and 3px is 2.25pt (Thick).
				double num = ConvertUnitToPoints(tableCell.BorderWidth, 1.0);
				BorderLineStyle lineStyle = BorderLineStyle.Thin;
				if (num < 0.5)
				{
					lineStyle = BorderLineStyle.Hair;
				}
				else if (num > 2.0)
				{
					lineStyle = BorderLineStyle.Thick;
				}
				style.Borders().SetStyle(lineStyle, tableCell.BorderColor);
				break;
			}
			}
			// NotSet and any unlisted alignment leave the horizontal alignment at its default.
			switch (tableCell.HorizontalAlign)
			{
			case System.Web.UI.WebControls.HorizontalAlign.Left:
				style.SetHorizontalAlignment(LineStyle.Left);
				break;
			case System.Web.UI.WebControls.HorizontalAlign.Center:
				style.SetHorizontalAlignment(LineStyle.Center);
				break;
			case System.Web.UI.WebControls.HorizontalAlign.Right:
				style.SetHorizontalAlignment(LineStyle.Right);
				break;
			case System.Web.UI.WebControls.HorizontalAlign.Justify:
				style.SetHorizontalAlignment(LineStyle.Justify);
				break;
			}
			// Middle maps to the Center line style; NotSet leaves the vertical alignment
			// unchanged.
			switch (tableCell.VerticalAlign)
			{
			case System.Web.UI.WebControls.VerticalAlign.Top:
				style.SetTextAlignment(LineStyle.Top);
				break;
			case System.Web.UI.WebControls.VerticalAlign.Middle:
				style.SetTextAlignment(LineStyle.Center);
				break;
			case System.Web.UI.WebControls.VerticalAlign.Bottom:
				style.SetTextAlignment(LineStyle.Bottom);
				break;
			}
			if (tableCell.Wrap)
			{
				style.SetWrapText(tableCell.Wrap);
			}
			return style;
		}

		/// <summary>
		/// Converts a web Unit to points using 72 points per inch. Example: 25.4mm and 2.54cm both
		/// give 72, and at a screen DPI of 96, 96px gives 72. Pica and Percentage both multiply by
		/// 12, so 50% gives 600. Types not listed, such as Em or Ex, return defaultValue.
		/// </summary>
		private double ConvertUnitToPoints(System.Web.UI.WebControls.Unit unit, double defaultValue)
		{
			switch (unit.Type)
			{
			case System.Web.UI.WebControls.UnitType.Pixel:
				return unit.Value * 72.0 / GetPageSetup().GetScreenDpi();
			case System.Web.UI.WebControls.UnitType.Point:
				return unit.Value;
			case System.Web.UI.WebControls.UnitType.Inch:
				return unit.Value * 72.0;
			case System.Web.UI.WebControls.UnitType.Mm:
				return unit.Value * 72.0 / 25.4;
			case System.Web.UI.WebControls.UnitType.Cm:
				return unit.Value * 72.0 / 2.54;
			case System.Web.UI.WebControls.UnitType.Pica:
			case System.Web.UI.WebControls.UnitType.Percentage:
				return unit.Value * 12.0;
			default:
				return defaultValue;
			}
		}

		/// <summary>
		/// Returns the next formula cell whose formula text equals formula exactly, using
		/// case-sensitive string equality. Cells that are not formulas are skipped even when their
		/// displayed text matches.
		/// </summary>
		public Cell FindCellExact(string formula, Cell previousCell)
		{
			// With no previousCell the scan starts at run 0 and cell index 0 (startColumn + 1).
			// Otherwise TryFindEntry gives previousCell's run and cell index, so the scan begins
			// just after it. For example, a previous cell at run 3, index 2 restarts at run 3,
			// index 3. Only that first run is offset; later runs start at 0.
			int startRow = 0;
			int startColumn = -1;
			if (previousCell != null)
			{
				cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			}
			for (int rowIndex = startRow; rowIndex < cellStore.Count; rowIndex++)
			{
				EventList row = cellStore.RunAt(rowIndex);
				for (int cellIndex = (rowIndex == startRow) ? (startColumn + 1) : 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (cell.IsFormula() && cell.GetFormulaText() == formula)
					{
						return cell;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Case-insensitive substring search over formula text. The needle is upper-cased once and
		/// each formula text is upper-cased before IndexOf, so "sum(" matches "SUM(A1:A3)". Both
		/// calls use the current culture. Formula cells whose text is null are skipped.
		/// </summary>
		public Cell FindCellContainingIgnoreCase(string formula, Cell previousCell)
		{
			formula = formula.ToUpper();
			int startRow = 0;
			int startColumn = -1;
			if (previousCell != null)
			{
				cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			}
			for (int rowIndex = startRow; rowIndex < cellStore.Count; rowIndex++)
			{
				EventList row = cellStore.RunAt(rowIndex);
				for (int cellIndex = (rowIndex == startRow) ? (startColumn + 1) : 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (cell.IsFormula())
					{
						string text = cell.GetFormulaText();
						if ((object)text != null && text.ToUpper().IndexOf(formula) != -1)
						{
							return cell;
						}
					}
				}
			}
			return null;
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		public Cell FindCellWithWildcard(string text, Cell previousCell)
		{
			int startRow = 0;
			int startColumn = -1;
			if (previousCell != null)
			{
				cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			}
			// Whether to pattern-match is decided once: any '?' or '*' in text sends every
			// comparison through CompareLike. Without either character the text must equal the
			// formatted text exactly.
			bool hasWildcard = text.IndexOfAny(new char[] { '?', '*' }) != -1;
			for (int rowIndex = startRow; rowIndex < cellStore.Count; rowIndex++)
			{
				EventList row = cellStore.RunAt(rowIndex);
				for (int cellIndex = (rowIndex == startRow) ? (startColumn + 1) : 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (cell.GetKind() != CellType.String)
					{
						continue;
					}
					string value = cell.GetFormattedText();
					if (hasWildcard)
					{
						// The false flag is the same argument FindCellWithOptions passes as
						// !CaseSensitive, so here it corresponds to a case-sensitive match.
						if (TextComparer.CompareLike(text, value, false) == 0)
						{
							return cell;
						}
					}
					else if (cell.GetFormattedText() == text)
					{
						return cell;
					}
				}
			}
			return null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		public Cell FindCellInRange(string text, Cell previousCell, Extent area)
		{
			int startRow = 0;
			int startColumn = -1;
			if (previousCell != null)
			{
				cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			}
			for (int rowIndex = startRow; rowIndex < cellStore.Count; rowIndex++)
			{
				EventList row = cellStore.RunAt(rowIndex);
				// Because runs ascend by row, the first run past RowEnd ends the search with null.
				// Runs above RowStart are skipped without stopping it.
				if (row.trackIndex > area.RowEnd)
				{
					return null;
				}
				if (row.trackIndex < area.RowStart)
				{
					continue;
				}
				for (int cellIndex = (rowIndex == startRow) ? (startColumn + 1) : 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					// The column bounds are inclusive. In an area of rows 5–10 and columns 2–4, a
					// match at row 7, column 5 is skipped.
					if (cell.GetColumn() >= area.ColumnStart && cell.GetColumn() <= area.ColumnEnd && cell.GetKind() == CellType.String && cell.GetFormattedText() == text)
					{
						return cell;
					}
				}
			}
			return null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		[Browsable(false)]
		public Cell FindPreviousCellInRange(string text, Cell previousCell, Extent area, bool reverse)
		{
			if (!reverse)
			{
				return FindCellInRange(text, previousCell, area);
			}
			if (previousCell == null)
			{
				// With no previousCell the backward scan starts from the last cell of the last
				// run.
				for (int rowIndex = cellStore.Count - 1; rowIndex >= 0; rowIndex--)
				{
					EventList row = cellStore.RunAt(rowIndex);
					if (row.trackIndex < area.RowStart)
					{
						return null;
					}
					if (row.trackIndex <= area.RowEnd)
					{
						for (int cellIndex = row.EventCount() - 1; cellIndex >= 0; cellIndex--)
						{
							Cell cell = row.GetEventAt(cellIndex);
							if (cell.GetColumn() >= area.ColumnStart && cell.GetColumn() <= area.ColumnEnd && cell.GetKind() == CellType.String && cell.GetFormattedText() == text)
							{
								return cell;
							}
						}
					}
				}
				return null;
			}
			int startRow = 0;
			int startColumn = -1;
			cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			for (int rowIndex = startRow; rowIndex >= 0; rowIndex--)
			{
				EventList row = cellStore.RunAt(rowIndex);
				if (row.trackIndex < area.RowStart)
				{
					return null;
				}
				if (row.trackIndex <= area.RowEnd)
				{
					// The scan starts one cell before previousCell so previousCell is excluded. If
					// previousCell is at index 0, the start is -1, the loop does nothing, and the
					// scan moves to the previous run.
					for (int cellIndex = (rowIndex == startRow) ? (startColumn - 1) : (row.EventCount() - 1); cellIndex >= 0; cellIndex--)
					{
						Cell cell = row.GetEventAt(cellIndex);
						if (cell.GetColumn() >= area.ColumnStart && cell.GetColumn() <= area.ColumnEnd && cell.GetKind() == CellType.String && cell.GetFormattedText() == text)
						{
							return cell;
						}
					}
				}
			}
			return null;
		}

		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Cell FindPreviousCellByText(string text, Cell previousCell, bool reverse)
		{
			if (!reverse)
			{
				return FindCellWithWildcard(text, previousCell);
			}
			if (previousCell == null)
			{
				for (int rowIndex = cellStore.Count - 1; rowIndex >= 0; rowIndex--)
				{
					EventList row = cellStore.RunAt(rowIndex);
					for (int cellIndex = row.EventCount() - 1; cellIndex >= 0; cellIndex--)
					{
						Cell cell = row.GetEventAt(cellIndex);
						if (cell.GetKind() == CellType.String && cell.GetFormattedText() == text)
						{
							return cell;
						}
					}
				}
				return null;
			}
			int startRow = 0;
			int startColumn = -1;
			cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			for (int rowIndex = startRow; rowIndex >= 0; rowIndex--)
			{
				EventList row = cellStore.RunAt(rowIndex);
				for (int cellIndex = (rowIndex == startRow) ? (startColumn - 1) : (row.EventCount() - 1); cellIndex >= 0; cellIndex--)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (cell.GetKind() == CellType.String && cell.GetFormattedText() == text)
					{
						return cell;
					}
				}
			}
			return null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		[Browsable(false)]
		public Cell FindCellWithOptions(string text, Cell previousCell, FindOptions options)
		{
			int startRow = 0;
			int startColumn = -1;
			if (!options.CaseSensitive)
			{
				// For case-insensitive searches the needle is upper-cased first; upper-casing does
				// not change '?' or '*', so the wildcard check below still sees them.
				text = text.ToUpper();
			}
			bool hasWildcard = text.IndexOfAny(new char[] { '?', '*' }) != -1;
			if (previousCell != null)
			{
				cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			}
			for (int rowIndex = startRow; rowIndex < cellStore.Count; rowIndex++)
			{
				EventList row = cellStore.RunAt(rowIndex);
				for (int cellIndex = (rowIndex == startRow) ? (startColumn + 1) : 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (cell.GetKind() != CellType.String)
					{
						continue;
					}
					if (hasWildcard)
					{
						// The third argument is true exactly when the search ignores case, so the
						// upper-cased pattern can still match mixed-case text.
						if (TextComparer.CompareLike(text, cell.GetFormattedText(), !options.CaseSensitive) == 0)
						{
							return cell;
						}
					}
					else if (options.CaseSensitive)
					{
						if (cell.GetFormattedText() == text)
						{
							return cell;
						}
					}
					else if (cell.GetFormattedText().ToUpper() == text)
					{
						return cell;
					}
				}
			}
			return null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		public Cell FindCellStartingWith(string text, Cell previousCell)
		{
			int startRow = 0;
			int startColumn = -1;
			if (previousCell != null)
			{
				cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			}
			for (int rowIndex = startRow; rowIndex < cellStore.Count; rowIndex++)
			{
				EventList row = cellStore.RunAt(rowIndex);
				for (int cellIndex = (rowIndex == startRow) ? (startColumn + 1) : 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (cell.GetFormattedText().StartsWith(text))
					{
						return cell;
					}
				}
			}
			return null;
		}

		[Browsable(false)]
		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Cell FindCellEndingWith(string text, Cell previousCell)
		{
			int startRow = 0;
			int startColumn = -1;
			if (previousCell != null)
			{
				cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			}
			for (int rowIndex = startRow; rowIndex < cellStore.Count; rowIndex++)
			{
				EventList row = cellStore.RunAt(rowIndex);
				for (int cellIndex = (rowIndex == startRow) ? (startColumn + 1) : 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (cell.GetFormattedText().EndsWith(text))
					{
						return cell;
					}
				}
			}
			return null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		[Browsable(false)]
		public Cell FindCellByTextDefault(string text, Cell previousCell)
		{
			return FindCellByText(text, previousCell, false);
		}

		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public Cell FindCellByTextInRange(string text, Cell previousCell, bool caseSensitive, Extent area)
		{
			if (!caseSensitive)
			{
				text = text.ToUpper();
			}
			int startRow = 0;
			int startColumn = -1;
			if (previousCell != null)
			{
				cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			}
			for (int rowIndex = startRow; rowIndex < cellStore.Count; rowIndex++)
			{
				EventList row = cellStore.RunAt(rowIndex);
				if (row.trackIndex > area.RowEnd)
				{
					return null;
				}
				if (row.trackIndex < area.RowStart)
				{
					continue;
				}
				for (int cellIndex = (rowIndex == startRow) ? (startColumn + 1) : 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					// Columns outside the inclusive ColumnStart–ColumnEnd bounds are skipped
					// before any text comparison.
					if (cell.GetColumn() < area.ColumnStart || cell.GetColumn() > area.ColumnEnd)
					{
						continue;
					}
					if (caseSensitive)
					{
						if (cell.GetFormattedText().IndexOf(text) != -1)
						{
							return cell;
						}
					}
					else if (cell.GetFormattedText().ToUpper().IndexOf(text) != -1)
					{
						return cell;
					}
				}
			}
			return null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		public Cell FindCellByText(string text, Cell previousCell, bool caseSensitive)
		{
			if (!caseSensitive)
			{
				text = text.ToUpper();
			}
			int startRow = 0;
			int startColumn = -1;
			if (previousCell != null)
			{
				cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			}
			for (int rowIndex = startRow; rowIndex < cellStore.Count; rowIndex++)
			{
				EventList row = cellStore.RunAt(rowIndex);
				for (int cellIndex = (rowIndex == startRow) ? (startColumn + 1) : 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (caseSensitive)
					{
						if (cell.GetFormattedText().IndexOf(text) != -1)
						{
							return cell;
						}
					}
					else if (cell.GetFormattedText().ToUpper().IndexOf(text) != -1)
					{
						return cell;
					}
				}
			}
			return null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		[Browsable(false)]
		public Cell FindCellByNumber(int value, Cell previousCell)
		{
			int startRow = 0;
			int startColumn = -1;
			if (previousCell != null)
			{
				cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			}
			for (int rowIndex = startRow; rowIndex < cellStore.Count; rowIndex++)
			{
				EventList row = cellStore.RunAt(rowIndex);
				for (int cellIndex = (rowIndex == startRow) ? (startColumn + 1) : 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (cell.GetKind() == CellType.Double)
					{
						if (Math.Abs(cell.GetDoubleValue() - value) <= double.Epsilon)
						{
							return cell;
						}
					}
					else if (cell.GetKind() == CellType.Integer && !(Math.Abs(cell.GetIntValue() - value) > double.Epsilon))
					{
						return cell;
					}
				}
			}
			return null;
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use Cells.Find(object,Cell,FindOptions) method instead.")]
		public Cell FindCellByNumeric(double value, Cell previousCell)
		{
			int startRow = 0;
			int startColumn = -1;
			if (previousCell != null)
			{
				cellStore.TryFindEntry(previousCell.GetRow(), previousCell.GetColumn(), out startRow, out startColumn);
			}
			for (int rowIndex = startRow; rowIndex < cellStore.Count; rowIndex++)
			{
				EventList row = cellStore.RunAt(rowIndex);
				for (int cellIndex = (rowIndex == startRow) ? (startColumn + 1) : 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (cell.GetKind() == CellType.Double)
					{
						if (Math.Abs(cell.GetDoubleValue() - value) <= double.Epsilon)
						{
							return cell;
						}
					}
					else if (cell.GetKind() == CellType.Integer && !(Math.Abs(cell.GetIntValue() - value) > double.Epsilon))
					{
						return cell;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Delegates the search to a SheetFinder built for this sheet and options. Any exception
		/// from it is replaced by a FormulaException with ErrorCode.Core, and the original
		/// exception is not attached.
		/// </summary>
		public Cell FindCellByValue(object value, Cell previousCell, FindOptions options)
		{
			try
			{
				SheetFinder finder = new SheetFinder(this, options);
				return finder.FindMatch(value, previousCell);
			}
			catch (Exception)
			{
				throw new FormulaException(ErrorCode.Core, FeatureFlags.GetString(16062));
			}
		}

		/// <summary>
		/// Validates the row, then scans that row's run from its last cell back, returning the
		/// first cell whose kind is not Null. If FindOrInsertRun returns null, the result is null.
		/// </summary>
		public Cell FindLastCellInRow(int row)
		{
			WorkbookUtilities.ValidateRowIndex(row);
			EventList cells = cellStore.FindOrInsertRun(row, true, false);
			if (cells == null)
			{
				return null;
			}
			for (int cellIndex = cells.EventCount() - 1; cellIndex >= 0; cellIndex--)
			{
				Cell cell = cells.GetEventAt(cellIndex);
				if (cell.GetKind() != CellType.Null)
				{
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// Walks runs from the last to the first and returns the first non-Null cell found at
		/// column. The column is not validated here.
		/// </summary>
		public Cell FindLastCellInColumn(short column)
		{
			for (int rowIndex = cellStore.Count - 1; rowIndex >= 0; rowIndex--)
			{
				EventList row = cellStore.RunAt(rowIndex);
				Cell cell = row.TryFindEvent(column);
				if (cell != null && cell.GetKind() != CellType.Null)
				{
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// Walks runs bottom-up, skipping rows past lastRow and stopping at the first row before
		/// firstRow. In each run it takes the rightmost non-Null cell within the columns. A cell
		/// exactly at lastColumn is returned at once, since nothing can lie further right.
		/// Otherwise the cell with the greatest column is kept, and runs visited earlier win ties
		/// because replacement needs a strictly greater column. Example, with columns 0–5: row 9
		/// has column 3, row 4 has column 4, so the result is row 4's cell.
		/// </summary>
		public Cell FindLastCellInArea(int firstRow, int lastRow, short firstColumn, short lastColumn)
		{
			WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, lastRow, lastColumn);
			Cell lastCell = null;
			for (int rowIndex = cellStore.Count - 1; rowIndex >= 0; rowIndex--)
			{
				EventList row = cellStore.RunAt(rowIndex);
				if (row.trackIndex > lastRow)
				{
					continue;
				}
				if (row.trackIndex < firstRow)
				{
					return lastCell;
				}
				for (int cellIndex = row.EventCount() - 1; cellIndex >= 0; cellIndex--)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (cell.GetColumn() < firstColumn || cell.GetColumn() > lastColumn || cell.GetKind() == CellType.Null)
					{
						continue;
					}
					if (cell.GetColumn() == lastColumn)
					{
						return cell;
					}
					if (lastCell == null)
					{
						lastCell = cell;
					}
					else if (lastCell.GetColumn() < cell.GetColumn())
					{
						lastCell = cell;
					}
					// Only the rightmost qualifying cell of each run matters, so the scan moves to
					// the next run after the first hit.
					break;
				}
			}
			return lastCell;
		}

		/// <summary>
		/// Walks runs bottom-up and each run right to left, returning the first non-Null cell
		/// within the bounds it meets. That is the rightmost qualifying cell of the highest-row run
		/// within the area that has one.
		/// </summary>
		public Cell FindFirstCellInArea(int firstRow, int lastRow, int firstColumn, int lastColumn)
		{
			WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, lastRow, lastColumn);
			for (int rowIndex = cellStore.Count - 1; rowIndex >= 0; rowIndex--)
			{
				EventList row = cellStore.RunAt(rowIndex);
				if (row.trackIndex > lastRow)
				{
					continue;
				}
				if (row.trackIndex < firstRow)
				{
					return null;
				}
				for (int cellIndex = row.EventCount() - 1; cellIndex >= 0; cellIndex--)
				{
					Cell cell = row.GetEventAt(cellIndex);
					if (cell.GetColumn() >= firstColumn && cell.GetColumn() <= lastColumn && cell.GetKind() != CellType.Null)
					{
						return cell;
					}
				}
			}
			return null;
		}

		public void FormatRange(Extent range, int destRow, int destColumn)
		{
			GetPageSetup().GetCalculationEngine().ClearCache();
			// Range2 takes a start cell plus row and column counts, worked out as end - start + 1;
			// rows 2–4 give 3 rows.
			Range2 source = new Range2(range.RowStart, range.ColumnStart, range.RowEnd - range.RowStart + 1, range.ColumnEnd - range.ColumnStart + 1, this);
			source.MoveTo(destRow, destColumn);
		}

		/// <summary>
		/// Removes and shifts cells in range through RemoveRangeCells, which throws for Left, Up
		/// and None. When updateOtherSheets is set, it then rewrites the formula bytes of every
		/// formula cell on the other sheets for the same shift.
		/// </summary>
		public void CopyRangeToSheets(Extent range, int count, BoundsSource shiftType, bool updateOtherSheets)
		{
			GetPageSetup().GetCalculationEngine().ClearCache();
			RemoveRangeCells(range, count, shiftType);
			if (!updateOtherSheets)
			{
				return;
			}
			// The formula tracker is reset for this sheet's position before any other sheet's
			// formulas are rewritten.
			GetPageSetup().GetFormulaTracker().Reset(GetPageSetup().GetSettings(), sheet.Position());
			for (int i = 0; i < GetPageSetup().Count; i++)
			{
				// This sheet's own cells were already shifted by RemoveRangeCells.
				if (i == sheet.Position())
				{
					continue;
				}
				Worksheet2 other = GetPageSetup().SheetAt(i).SheetData();
				for (int j = 0; j < other.cellStore.Count; j++)
				{
					EventList row = other.cellStore.RunAt(j);
					for (int k = 0; k < row.EventCount(); k++)
					{
						Cell cell = row.GetEventAt(k);
						if (cell.IsFormula())
						{
							byte[] formula = cell.GetFormulaBytes();
							PayloadCodec.DispatchSegmentWrite(range, count, shiftType, sheet, false, formula, -1, -1, cell.GetRow(), cell.GetColumn(), cell.GetRow(), cell.GetColumn());
							// After the bytes are rewritten in place, the cached parsed tokens are
							// dropped so they no longer reflect the old bytes.
							cell.GetFormulaData().ParsedTokens = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// The shift count is the range width for Right and the height otherwise; for example,
		/// columns 3–5 give 3. RemoveRangeCells rejects Left, Up and None, so only Right and Down
		/// get past it.
		/// </summary>
		public void ClearRangeContents(Extent range, BoundsSource shiftType)
		{
			GetPageSetup().GetCalculationEngine().ClearCache();
			if (shiftType == BoundsSource.Right)
			{
				RemoveRangeCells(range, range.ColumnEnd - range.ColumnStart + 1, shiftType);
				return;
			}
			RemoveRangeCells(range, range.RowEnd - range.RowStart + 1, shiftType);
		}

		public void RemoveRangeCells(Extent range, int count, BoundsSource shiftType)
		{
			GetPageSetup().GetCalculationEngine().ClearCache();
			// Left, Up and None fail with UnsupportedOperation before any cell moves.
			if (shiftType == BoundsSource.Left || shiftType == BoundsSource.Up || shiftType == BoundsSource.None)
			{
				throw new FormulaException(ErrorCode.UnsupportedOperation, FeatureFlags.GetString(16122));
			}
			// Cells are shifted in cellStore first; RaiseRangeChanged then brings the dependent
			// structures in line with the new layout.
			cellStore.ShiftCellsAt(range, count, shiftType, sheet, true);
			RaiseRangeChanged(range, count, shiftType);
		}

		/// <summary>
		/// Updates sheet structures after a shift. Down copies cell styles across the range's
		/// columns and calls InsertColumns on the merged regions. Right copies column styles across
		/// the range's rows and calls InsertRows. Left calls DeleteRows and Up calls DeleteColumns.
		/// None only sends the notices below.
		/// </summary>
		private void RaiseRangeChanged(Extent range, int count, BoundsSource shiftType)
		{
			switch (shiftType)
			{
			case BoundsSource.Down:
				CopyCellStyles(range.RowStart, count, range.ColumnStart, range.ColumnEnd);
				mergedRegions.InsertColumns(range, count);
				break;
			case BoundsSource.Left:
				mergedRegions.DeleteRows(range, count);
				break;
			case BoundsSource.Right:
				CopyColumnStyles(range.ColumnStart, count, range.RowStart, range.RowEnd);
				mergedRegions.InsertRows(range, count);
				break;
			case BoundsSource.Up:
				mergedRegions.DeleteColumns(range, count);
				break;
			}
			// Links and charts are notified only when they already exist, going by these null
			// checks. Page breaks, range listeners, sparklines, outline and validation are
			// notified every time.
			if (sheet.LinksOrNull() != null)
			{
				sheet.EnsureLinks().OnRangeShifted(range, count, shiftType, sheet, true);
			}
			if (sheet.charts != null)
			{
				sheet.EnsureCharts().OnRangeShifted(range, count, shiftType, sheet, true);
			}
			sheet.PageBreaksList().OnRangeShifted(range, count, shiftType, sheet, true);
			GetPageSetup().GetRangeListeners().OnRangeShifted(sheet, range, count, shiftType);
			Sparklines.ShiftByType(range, count, shiftType);
			sheet.EnsureOutline().OnRangeShifted(range, count, shiftType);
			sheet.EnsureValidation().OnRangeShifted(range, count, shiftType);
		}

		/// <summary>
		/// Rejects Right and Down, the opposite of the set RemoveRangeCells accepts, then validates
		/// the bounds and shifts cells in cellStore.
		/// </summary>
		public void InsertRangeCells(int startRow, int startColumn, int endRow, int endColumn, BoundsSource shiftType)
		{
			GetPageSetup().GetCalculationEngine().ClearCache();
			if (shiftType == BoundsSource.Right || shiftType == BoundsSource.Down)
			{
				throw new FormulaException(ErrorCode.UnsupportedOperation, FeatureFlags.GetString(16168));
			}
			WorkbookUtilities.ValidateCellRange(startRow, startColumn, endRow, endColumn);
			Extent area = default(Extent);
			area.RowStart = startRow;
			area.ColumnStart = startColumn;
			area.RowEnd = endRow;
			area.ColumnEnd = endColumn;
			// ApplyShift returns the shift count, which is used for both the notices to other
			// sheets and RaiseRangeChanged.
			int shiftCount = cellStore.ApplyShift(startRow, startColumn, endRow, endColumn, shiftType, sheet, true);
			// With None nothing moves elsewhere, so other sheets are not notified.
			if (shiftType != BoundsSource.None)
			{
				for (int i = 0; i < GetPageSetup().Count; i++)
				{
					Sheet other = GetPageSetup().SheetAt(i);
					// Reference comparison skips this sheet. Every cell on the other sheets, not
					// only formula cells, gets NotifyRangeChange naming this sheet.
					if ((object)sheet == (object)other)
					{
						continue;
					}
					RunCollection runs = other.SheetData().CellStore();
					for (int j = 0; j < runs.Count; j++)
					{
						EventList row = runs.RunAt(j);
						for (int k = 0; k < row.EventCount(); k++)
						{
							Cell cell = row.GetEventAt(k);
							cell.NotifyRangeChange(shiftType, area, shiftCount, sheet, false, 0, 0);
						}
					}
				}
			}
			RaiseRangeChanged(area, shiftCount, shiftType);
		}
	}
}
