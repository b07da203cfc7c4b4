/*
 * Finds the next worksheet cell whose content matches a search value under a FindOptions instance.
 * FindMatch stores the value, the start cell and derived search data (text, cached regex, wildcard
 * flag, numeric form) in fields. It then picks one of three scans: column order over the sheet's
 * used area clipped to the range, or row order through the cell store, with or without a range.
 * Each scan skips the start cell and continues after it, or before it when searching backward,
 * testing cells with IsMatch, which routes to MatchText or MatchValue. The scans read the fields
 * FindMatch sets, so FindMatch must be the entry point.
 */
using System;
using System.Text.RegularExpressions;
using Spreadsheet5;
using App.Sequencing;
using Evaluation2;
using Excel.Comments.Collections;
using Geometry3;
using SearchSupport;
using App.Spreadsheet3;
using Excel.Comments.Model;
using Cells4;
using xz;
using pa;
using i;
namespace SheetSearch {
	internal class SheetFinder { // 查找帮助类
		Worksheet2 sheet;
		FindOptions options;
		object searchValue;
		/// <summary>
		/// Set by FindMatch from the value's type, and numericValue then holds the number or, for a
		/// date, its serial value.
		/// </summary>
		bool isNumber;
		bool isDate;
		double numericValue;
		string searchText;
		/// <summary>
		/// Kept between calls and rebuilt only when the pattern text changes.
		/// </summary>
		Regex regex;
		bool hasWildcards;
		Cell startCell;

		internal SheetFinder(Worksheet2 worksheet, FindOptions findOptions) {
			sheet = worksheet;
			options = findOptions;
		}

		internal Cell FindMatch(Object value, Cell start) {
			isNumber = false;
			isDate = false;
			searchValue = value;
			startCell = start;
			// 判断是否是正则表达式
			if (options.UseRegex) {
				var pattern = value.ToString();
				if (regex == null || !pattern.Equals(searchText)) {
					searchText = pattern;
					// 根据检索配置建立新的正则对象
					regex = new Regex(searchText, options.CaseSensitive ? RegexOptions.Compiled : RegexOptions.Compiled | RegexOptions.IgnoreCase);
				}
			} else {
				// 检查检索文本中是否包含通配符
				searchText = value.ToString();
				hasWildcards = searchText.IndexOfAny(new char[] { '?', '*' }) != -1;
				// This pairs with MatchText, which uppercases cell text in the same
				// case-insensitive mode.
				if (!options.CaseSensitive && value != null)
					searchText = searchText.ToUpper();
			}
			// Double and Int32 values enable numeric comparison, and DateTime becomes a serial
			// number using the workbook's 1904-date setting. Decimal or any other type leaves both
			// flags false, so only text matching applies.
			switch (Type.GetTypeCode(value.GetType())) {
				case TypeCode.Double:
					isNumber = true;
					numericValue = (double)value;
					break;
				case TypeCode.DateTime:
					isDate = true;
					numericValue = SpreadsheetUtils.DateToDouble((DateTime)value, sheet.GetPageSetup().GetWorkbook().GetSettings().Is1904DateSystem());
					break;
				case TypeCode.Int32:
					isNumber = true;
					numericValue = (int)value;
					break;
				case TypeCode.Decimal:
					break;
			}
			// Before any scan runs, ResolveCell is called with the row and column of every item in
			// the sheet's drawings.
			if (options.LookIn == LookInMode.Comments) {
				var notes = sheet.Sheet().Drawings();
				for (var index = 0; index < notes.Count; index++) {
					var note = notes.Item(index);
					sheet.ResolveCell(note.Row(), note.Column(), false);
				}
			}
			// 按列检索
			if (!options.SearchInOrder) {
				// The area is the sheet's used bounds intersected with the range. Used columns
				// 2..10 with range columns 5..8 give 5..8, while range columns 12..15 put start 12
				// past end 10 and return null without scanning.
				Extent extent = new Extent();
				extent.ColumnStart = sheet.GetMinColumnIndex();
				extent.ColumnEnd = sheet.GetLastColumnIndexOrDefault(0);
				extent.RowStart = sheet.GetFirstUsedRow();
				extent.RowEnd = sheet.GetLastRowIndexBefore(0);
				if (options.HasRangeInternal) {
					Extent range = options.GetSearchRange();
					if (extent.ColumnStart < range.ColumnStart) extent.ColumnStart = range.ColumnStart;
					if (extent.ColumnEnd > range.ColumnEnd) extent.ColumnEnd = range.ColumnEnd;
					if (extent.ColumnStart > extent.ColumnEnd) return null;
					if (extent.RowStart < range.RowStart) extent.RowStart = range.RowStart;
					if (extent.RowEnd > range.RowEnd) extent.RowEnd = range.RowEnd;
					if (extent.RowStart > extent.RowEnd) return null;
				}
				return FindInColumns(extent);
			} else {
				// 按行检索
				if (options.HasRangeInternal) return FindInRowsWithin(options.GetSearchRange());
				return FindInRows();
			}
		}

		/// <summary>
		/// Visits only stored cells, walking the cell store's row runs and each run's cells by
		/// position. With a start cell, LocateEntry turns its row and column into a run index and a
		/// position in that run, and scanning resumes one position after it (forward) or before it
		/// (backward).
		/// </summary>
		Cell FindInRows() {
			int rowIndex, cellIndex;
			EventList list;
			Cell cell;
			if (options.SearchForward) {
				if (startCell == null) {
					rowIndex = 0;
					for (; rowIndex < sheet.CellStore().Count; rowIndex++) {
						list = sheet.CellStore().RunAt(rowIndex);
						for (cellIndex = 0; cellIndex < list.EventCount(); cellIndex++) {
							cell = list.GetEventAt(cellIndex);
							if (IsMatch(cell)) return cell;
						}
					}
					return null;
				} else {
					int startRow = -1, startColumn = -1;
					sheet.CellStore().LocateEntry(startCell.GetRow(), startCell.GetColumn(), out startRow, out startColumn);
					for (rowIndex = startRow; rowIndex < sheet.CellStore().Count; rowIndex++) {
						list = sheet.CellStore().RunAt(rowIndex);
						for (cellIndex = (rowIndex == startRow ? startColumn + 1 : 0); cellIndex < list.EventCount(); cellIndex++) {
							cell = list.GetEventAt(cellIndex);
							if (IsMatch(cell)) return cell;
						}
					}
					return null;
				}
			} else {
				if (startCell == null) {
					for (rowIndex = sheet.CellStore().Count - 1; rowIndex >= 0; rowIndex--) {
						list = sheet.CellStore().RunAt(rowIndex);
						for (cellIndex = list.EventCount() - 1; cellIndex >= 0; cellIndex--) {
							cell = list.GetEventAt(cellIndex);
							if (IsMatch(cell)) return cell;
						}
					}
					return null;
				} else {
					int row = -1, col = -1;
					sheet.CellStore().LocateEntry(startCell.GetRow(), startCell.GetColumn(), out row, out col);
					for (rowIndex = row; rowIndex >= 0; rowIndex--) {
						list = sheet.CellStore().RunAt(rowIndex);
						for (cellIndex = rowIndex == row ? col - 1 : list.EventCount() - 1; cellIndex >= 0; cellIndex--) {
							cell = list.GetEventAt(cellIndex);
							if (IsMatch(cell)) return cell;
						}
					}
					return null;
				}
			}
		}

		/// <summary>
		/// Same walk as FindInRows, limited by each run's sheet row (trackIndex) and each cell's
		/// column. The early breaks rely on runs being ordered by row and cells by column: a
		/// forward scan over rows 5..9 skips runs before row 5 and stops at the first run past row
		/// 9.
		/// </summary>
		Cell FindInRowsWithin(Extent range) {
			int rowIndex, cellIndex;
			EventList list;
			Cell cell;
			if (options.SearchForward) {
				if (startCell == null) {
					for (rowIndex = 0; rowIndex < sheet.CellStore().Count; rowIndex++) {
						list = sheet.CellStore().RunAt(rowIndex);
						if (list.trackIndex < range.RowStart)
							continue;
						if (list.trackIndex > range.RowEnd)
							break;
						for (cellIndex = 0; cellIndex < list.EventCount(); cellIndex++) {
							cell = list.GetEventAt(cellIndex);
							if (cell.GetColumn() < range.ColumnStart)
								continue;
							if (cell.GetColumn() > range.ColumnEnd)
								break;
							if (IsMatch(cell)) return cell;
						}
					}
					return null;
				} else {
					int row = -1, col = -1;
					sheet.CellStore().LocateEntry(startCell.GetRow(), startCell.GetColumn(), out row, out col);
					for (rowIndex = row; rowIndex < sheet.CellStore().Count; rowIndex++) {
						list = sheet.CellStore().RunAt(rowIndex);
						if (list.trackIndex < range.RowStart)
							continue;
						if (list.trackIndex > range.RowEnd)
							break;
						for (cellIndex = rowIndex == row ? col + 1 : 0; cellIndex < list.EventCount(); cellIndex++) {
							cell = list.GetEventAt(cellIndex);
							if (cell.GetColumn() < range.ColumnStart)
								continue;
							if (cell.GetColumn() > range.ColumnEnd)
								break;
							if (IsMatch(cell)) return cell;
						}
					}
					return null;
				}
			} else {
				if (startCell == null) {
					for (rowIndex = sheet.CellStore().Count - 1; rowIndex >= 0; rowIndex--) {
						list = sheet.CellStore().RunAt(rowIndex);
						// Backward the roles flip: runs above RowEnd are skipped and the first run
						// below RowStart ends the scan.
						if (list.trackIndex > range.RowEnd)
							continue;
						if (list.trackIndex < range.RowStart)
							break;
						for (cellIndex = list.EventCount() - 1; cellIndex >= 0; cellIndex--) {
							cell = list.GetEventAt(cellIndex);
							if (cell.GetColumn() > range.ColumnEnd)
								continue;
							if (cell.GetColumn() < range.ColumnStart)
								break;
							if (IsMatch(cell)) return cell;
						}
					}
					return null;
				} else {
					int row = -1, col = -1;
					sheet.CellStore().LocateEntry(startCell.GetRow(), startCell.GetColumn(), out row, out col);
					for (rowIndex = row; rowIndex >= 0; rowIndex--) {
						list = sheet.CellStore().RunAt(rowIndex);
						if (list.trackIndex > range.RowEnd)
							continue;
						if (list.trackIndex < range.RowStart)
							break;
						for (cellIndex = rowIndex == row ? col - 1 : list.EventCount() - 1; cellIndex >= 0; cellIndex--) {
							cell = list.GetEventAt(cellIndex);
							if (cell.GetColumn() > range.ColumnEnd)
								continue;
							if (cell.GetColumn() < range.ColumnStart)
								break;
							if (IsMatch(cell)) return cell;
						}
					}
					return null;
				}
			}
		}

		/// <summary>
		/// Probes every coordinate in the range with FindCell, column by column and top to bottom
		/// (reversed when backward), and skips empty positions.
		/// </summary>
		Cell FindInColumns(Extent range) {
			Cell cell = null;
			if (options.SearchForward) {
				if (startCell != null) { // 已知开始坐标
					int rw = startCell.GetRow(), cl = startCell.GetColumn();
					// Starting at row 4, column 3 in rows 1..10 and columns 1..5, the scan covers
					// column 3 rows 5..10, then columns 4 and 5 rows 1..10. A start column past
					// ColumnEnd leaves nothing to scan.
					if (cl > range.ColumnEnd) return null;
					int column = range.ColumnStart;
					if (cl > range.ColumnStart) column = cl;
					for (; column <= range.ColumnEnd; column++) {
						int row = range.RowStart;
						if (column == cl && rw >= range.RowStart) row = rw + 1;
						for (; row <= range.RowEnd; row++) {
							cell = sheet.FindCell(row, column);
							if (cell != null && IsMatch(cell)) return cell;
						}
					}
				} else {
					for (int column = range.ColumnStart; column <= range.ColumnEnd; column++) {
						for (int row = range.RowStart; row <= range.RowEnd; row++) {
							cell = sheet.FindCell(row, column);
							if (cell != null && IsMatch(cell)) return cell;
						}
					}
				}
				return null;
			} else {
				if (startCell != null) { // 已知开始坐标
					int rw = startCell.GetRow(), cl = startCell.GetColumn();
					// Mirror of the forward case: a start column before the range ends the search,
					// and in the start column scanning resumes one row above the start cell.
					if (cl < range.ColumnStart) return null;
					int column = range.ColumnEnd;
					if (cl < range.ColumnEnd) column = cl;
					for (; column >= range.ColumnStart; column--) {
						int row = range.RowEnd;
						if (column == cl && rw <= range.RowEnd) row = rw - 1;
						for (; row >= range.RowStart; row--) {
							cell = sheet.FindCell(row, column);
							if (cell != null && IsMatch(cell)) return cell;
						}
					}
				} else {
					for (int column = range.ColumnEnd; column >= range.ColumnStart; column--) {
						for (int row = range.RowEnd; row >= range.RowStart; row--) {
							cell = sheet.FindCell(row, column);
							if (cell != null && IsMatch(cell)) return cell;
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Comments compares the text from FindHyperlink. Constants skips formulas.
		/// FormulasAndValues uses formula text for formulas, and Formulas matches formula text
		/// only. Any other mode matches nothing.
		/// </summary>
		bool IsMatch(Cell cell) {
			switch (options.LookIn) {
				case LookInMode.Comments:
					var note = cell.FindHyperlink();
					if (note == null) return false;
					return MatchText(note.Text(), true);
				case LookInMode.Values:
					if (cell.IsBlank()) return false;
					return MatchValue(cell);
				case LookInMode.Constants:
					if (cell.IsFormula()) return false;
					if (!cell.IsBlank()) return MatchValue(cell);
					return false;
				case LookInMode.FormulasAndValues:
					if (cell.IsBlank()) return false;
					if (cell.IsFormula()) return MatchText(cell.GetFormulaText(), false);
					return MatchValue(cell);
				case LookInMode.Formulas:
					if (cell.IsFormula()) return MatchText(cell.GetFormulaText(), false);
					return false;
			}
			return false;
		}

		/// <summary>
		/// When case is ignored, FindMatch has already uppercased searchText outside regex mode, so
		/// only regex mode uppercases it here.
		/// </summary>
		bool MatchText(string text, bool fromValue) {
			if (!options.CaseSensitive) text = text.ToUpper();
			string find = options.UseRegex && !options.CaseSensitive ? searchText.ToUpper() : searchText;
			// Only EntireContent consults the regex or wildcards, while Contains, StartsWith and
			// EndsWith compare the search text literally even with UseRegex on.
			switch (options.MatchMode) {
				case MatchMode.Contains:
					return (text.IndexOf(find) != -1);
				case MatchMode.StartsWith:
					return text.StartsWith(find);
				case MatchMode.EndsWith:
					return text.EndsWith(find);
				case MatchMode.EntireContent:
					if (options.UseRegex) return regex.IsMatch(text);
					if (hasWildcards) return TextComparer.CompareLike(searchText, text, !options.CaseSensitive) == 0;
					return text == searchText;
			}
			return false;
		}

		bool MatchValue(Cell cell) {
			switch (cell.GetValueKind()) {

				case CellKind.Number:
					if (isNumber) {
						// Whole-content numeric matches compare within double.Epsilon. Partial
						// modes match the number's text, so searching 12 with Contains finds a
						// cell holding 312.
						if (options.MatchMode == MatchMode.EntireContent) return Math.Abs(cell.GetDoubleValue() - numericValue) <= double.Epsilon;
						return MatchText(cell.GetDoubleValue().ToString(), true);
					} else {
						return MatchText(cell.GetFormattedText(), true);
					}
				case CellKind.DateTime:
					if (isDate) {
						// A date search compares serial values whatever the MatchMode, and any
						// other search compares the formatted text.
						return Math.Abs(cell.GetDoubleValue() - numericValue) <= double.Epsilon;
					} else {
						return MatchText(cell.GetFormattedText(), true);
					}
				default:
					return MatchText(cell.GetFormattedText(), true);
			}
		}
	}
}
