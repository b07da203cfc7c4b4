/*
 * Copies rows from a DataCursor into a worksheet starting at a given cell, under the control of
 * ExportOptions, and also picks a number-format section for a value. WriteSheet first calls
 * PrepareColumnIndexes to fix the column count and the source-column map in the options. When
 * WriteHeader is true it builds fresh runs from a template row; otherwise it merges into runs
 * already stored at the target rows. Either way it hands the collected runs to the cell store.
 * Each data cell passes through IsBlankValue and WriteCell, which share a per-call cache of style
 * checks, while SectionFormatter separately chooses a ';'-separated format section by condition or
 * by sign.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using bmb;

namespace Export4
{
	internal class SheetExporter
	{
		/// <summary>
		/// Normalizes options so ColumnIndexes has exactly ColumnLimit entries, each mapping output
		/// column i to a cursor column, and returns false when there is nothing to write. It
		/// changes the options object it is given, so a reused ExportOptions keeps the trimmed
		/// values.
		/// </summary>
		public static bool PrepareColumnIndexes(bmb.DataCursor cursor, int column, ExportModels.ExportOptions options)
		{
			string[] columns = cursor.Columns;
			if (columns == null)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidData, Config2.FeatureFlags.GetString(236708));
			}
			if (columns.Length == 0)
			{
				return false;
			}
			// Priority for the count: the length of an explicit ColumnIndexes wins, then a
			// non-negative ColumnLimit, then every cursor column.
			int count = options.ColumnLimit;
			if (options.ColumnIndexes != null)
			{
				count = options.ColumnIndexes.Length;
			}
			else if (count < 0)
			{
				count = columns.Length;
			}
			if (count == 0)
			{
				return false;
			}
			// Example: column 16380 with count 10 gives 16390 > 0x3fff, so count becomes 0x3fff -
			// 16380 + 1 = 4, covering columns 16380 to 16383.
			if (column + count > 0x3fff)
			{
				count = 0x3fff - column + 1;
			}
			options.ColumnLimit = count;
			// Without an explicit map, output columns map one-to-one onto the first count cursor
			// columns; an explicit map longer than count is cut to its first count entries.
			if (options.ColumnIndexes == null)
			{
				options.ColumnIndexes = new int[count];
				for (int i = 0; i < count; i++)
				{
					options.ColumnIndexes[i] = i;
				}
			}
			else if (count < options.ColumnIndexes.Length)
			{
				int[] array = new int[count];
				for (int i = 0; i < count; i++)
				{
					array[i] = options.ColumnIndexes[i];
				}
				options.ColumnIndexes = array;
			}
			return true;
		}

		/// <summary>
		/// Returns the number of sheet rows written, including an appended header row, and returns
		/// 0 without writing cells when PrepareColumnIndexes reports no columns.
		/// </summary>
		internal static int WriteSheet(bmb.DataCursor cursor, Spreadsheet5.Worksheet2 sheet, int row, int column, ExportModels.ExportOptions options)
		{
			sheet.CellStore().ResetCursor();
			sheet.GetPageSetup().GetCache().Clear();
			App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(row, column);
			// A null options gets the defaults, which write and append a header row.
			if (options == null)
			{
				options = new ExportModels.ExportOptions();
			}
			if (!PrepareColumnIndexes(cursor, column, options))
			{
				return 0;
			}
			int[] columnIndexes = options.ColumnIndexes;
			int rowLimit = options.RowLimit;
			// A negative RowLimit means take cursor.Count. If that is also negative, the else
			// branch below caps rows at those left up to 0xfffff and passes 0x40 instead of a row
			// count to the run collection.
			if (rowLimit < 0)
			{
				rowLimit = cursor.Count;
			}
			bool writeHeader = options.WriteHeader;
			CellRuns.RunCollection runs;
			if (rowLimit > -1)
			{
				// The header takes one row and the loops count it in written, so the limit grows
				// by one to still allow RowLimit data rows. Example: RowLimit 10 at row 5 gives
				// rowLimit 11, covering rows 5 to 15.
				if (options.AppendHeaderRow)
				{
					rowLimit++;
				}
				if (row + rowLimit > 0xfffff)
				{
					rowLimit = 0xfffff - row + 1;
				}
				runs = new CellRuns.RunCollection(sheet, sheet.DefaultRowHeight, rowLimit);
			}
			else
			{
				rowLimit = 0xfffff - row + 1;
				runs = new CellRuns.RunCollection(sheet, sheet.DefaultRowHeight, 0x40);
			}
			App.Sequencing.EventList current = null;
			int written = 0;
			object columnValue = null;
			Hashtable dateFormatCache = new Hashtable();
			object value = null;
			bool isBlank = false;
			int columnCount = options.ColumnLimit;
			// Insert path: the run already stored at row, if any, serves as a template. Its cells
			// are sorted into those left of the target columns, those right of them, and
			// per-column styles for cells inside, so that every new row repeats them.
			if (writeHeader)
			{
				current = sheet.CellStore().FindOrInsertRun(row, true, false);
				int[][] before = null;
				int[][] after = null;
				int extraCount = 0;
				Hashtable styles = new Hashtable();
				int lastColumn = column + columnCount - 1;
				if (current != null)
				{
					ArrayList beforeList = new ArrayList();
					ArrayList afterList = new ArrayList();
					for (int i = 0; i < current.EventCount(); i++)
					{
						Evaluation2.Cell existing = current.GetEventAt(i);
						if (existing.GetColumn() < column)
						{
							beforeList.Add(new int[2]
							{
								existing.GetColumn(),
								existing.styleIndex
							});
						}
						else if (existing.GetColumn() > lastColumn)
						{
							afterList.Add(new int[2]
							{
								existing.GetColumn(),
								existing.styleIndex
							});
						}
						else
						{
							styles[existing.GetColumn()] = existing.styleIndex;
						}
					}
					if (beforeList.Count > 0)
					{
						before = new int[beforeList.Count][];
						for (int i = 0; i < beforeList.Count; i++)
						{
							before[i] = (int[])beforeList[i];
						}
						extraCount += beforeList.Count;
					}
					if (afterList.Count > 0)
					{
						after = new int[afterList.Count][];
						for (int i = 0; i < afterList.Count; i++)
						{
							after[i] = (int[])afterList[i];
						}
						extraCount += afterList.Count;
					}
				}
				App.Sequencing.EventList templateRow = current;
				int currentRow = row;
				written = 0;
				Evaluation2.Cell cell;
				if (options.AppendHeaderRow)
				{
					// Each new run is sized for the exported columns plus the template's outside
					// cells, which are added as left cells, then exported columns, then right
					// cells.
					current = runs.AddRunAtEnd(row, columnCount + extraCount);
					if (templateRow != null)
					{
						current.CopyFrom(templateRow);
					}
					if (before != null)
					{
						for (int i = 0; i < before.Length; i++)
						{
							cell = current.AddNewEvent(before[i][0]);
							cell.styleIndex = before[i][1];
						}
					}
					string[] columns = cursor.Columns;
					for (int i = 0; i < columnIndexes.Length; i++)
					{
						cell = current.FindOrInsertEvent(column + i, false, false);
						object style = styles[column + i];
						if (style != null)
						{
							cell.styleIndex = (int)style;
						}
						cell.SetText(columns[columnIndexes[i]]);
					}
					if (after != null)
					{
						for (int i = 0; i < after.Length; i++)
						{
							cell = current.AddNewEvent(after[i][0]);
							cell.styleIndex = after[i][1];
						}
					}
					written++;
					currentRow++;
				}
				// Because written includes the header, the loop stops once the header and data
				// rows together reach rowLimit.
				while (cursor.MoveNext())
				{
					if (rowLimit != -1)
					{
						if (written >= rowLimit)
						{
							break;
						}
					}
					else if (currentRow > 0xfffff)
					{
						break;
					}
					written++;
					current = runs.AddRunAtEnd(currentRow, columnCount + extraCount);
					if (templateRow != null)
					{
						current.CopyFrom(templateRow);
					}
					if (before != null)
					{
						for (int i = 0; i < before.Length; i++)
						{
							cell = current.AddNewEvent(before[i][0]);
							cell.styleIndex = before[i][1];
						}
					}
					for (int i = 0; i < columnCount; i++)
					{
						value = cursor[columnIndexes[i]];
						isBlank = IsBlankValue(value);
						object style = styles[column + i];
						columnValue = options.GetColumnValue(i);
						// A blank value still gets a cell when the template gave that column a
						// style or a column value is configured; otherwise the column stays empty
						// in the new row.
						if (!isBlank || style != null || columnValue != null)
						{
							cell = current.AddNewEvent(column + i);
							if (style != null)
							{
								cell.styleIndex = (int)style;
							}
							WriteCell(cell, value, isBlank, columnValue, options, i, dateFormatCache);
						}
					}
					if (after != null)
					{
						for (int i = 0; i < after.Length; i++)
						{
							cell = current.AddNewEvent(after[i][0]);
							cell.styleIndex = after[i][1];
						}
					}
					currentRow++;
				}
				// Nothing reaches the sheet when no run was built. Otherwise the insert call gets
				// the start row and the run count, and then ReplaceRuns receives the new runs with
				// -1, -1 and 0 in place of an existing run range and cell count.
				if (runs.Count > 0)
				{
					Layout2.LayoutFlags flags = new Layout2.LayoutFlags();
					flags.isEnabled = false;
					flags.isVisible = false;
					sheet.InsertColumnsCore(row, runs.Count, flags);
					sheet.CellStore().ReplaceRuns(-1, -1, 0, runs);
				}
			}
			else
			{
				// Overwrite path: runs already stored at the target rows are reused rather than
				// inserted, and existingCellCount totals their cells for ReplaceRuns.
				int existingCellCount = 0;
				// The header is written straight into the store at row, so data starts one row
				// lower and written starts at 1, matching the earlier increment of rowLimit.
				if (options.AppendHeaderRow)
				{
					string[] columns = cursor.Columns;
					current = sheet.CellStore().FindOrInsertRun(row, false, false);
					for (int i = 0; i < columnIndexes.Length; i++)
					{
						Evaluation2.Cell headerCell = current.FindOrInsertEvent(column + i, false, true);
						headerCell.SetText(columns[columnIndexes[i]]);
					}
					row++;
					written = 1;
				}
				int currentRow = row;
				int runIndex;
				// runIndex points at the stored run for currentRow when TryFindRun finds one. The
				// loop advances it only when a stored run matches the current row, so the stored
				// runs from firstRunIndex to runIndex - 1 are exactly those reused.
				sheet.CellStore().TryFindRun(currentRow, out runIndex);
				int firstRunIndex = runIndex;
				bool isNewRow = false;
				while (cursor.MoveNext())
				{
					if (rowLimit != -1)
					{
						if (written >= rowLimit)
						{
							break;
						}
					}
					else if (currentRow > 0xfffff)
					{
						break;
					}
					written++;
					isNewRow = false;
					if (runIndex != -1 && runIndex < sheet.CellStore().Count)
					{
						current = sheet.CellStore().RunAt(runIndex);
						// Example: with stored runs for rows 10 and 12, writing rows 10 to 12
						// reuses the first run for row 10 and moves runIndex on. Row 11 then gets
						// a new run because the next stored run is for row 12, and row 12 reuses
						// that run.
						if (current.trackIndex == currentRow)
						{
							existingCellCount += current.EventCount();
							runIndex++;
							current = runs.AddRun(current);
						}
						else
						{
							current = runs.AddRunAtEnd(currentRow, columnCount);
							isNewRow = true;
						}
					}
					else
					{
						current = runs.AddRunAtEnd(currentRow, columnCount);
						isNewRow = true;
					}
					// New rows skip blank values that have no column value. Reused rows look up
					// each cell, passing the blank-and-no-column-value flag to FindOrInsertEvent,
					// and WriteCell ignores a null cell.
					if (isNewRow)
					{
						for (int i = 0; i < columnCount; i++)
						{
							value = cursor[columnIndexes[i]];
							isBlank = IsBlankValue(value);
							columnValue = options.GetColumnValue(i);
							if (!isBlank || columnValue != null)
							{
								Evaluation2.Cell cell = current.AddNewEvent(column + i);
								WriteCell(cell, value, isBlank, columnValue, options, i, dateFormatCache);
							}
						}
					}
					else
					{
						for (int i = 0; i < columnCount; i++)
						{
							value = cursor[columnIndexes[i]];
							isBlank = IsBlankValue(value);
							columnValue = options.GetColumnValue(i);
							Evaluation2.Cell cell = current.FindOrInsertEvent(column + i, isBlank && columnValue == null, false);
							WriteCell(cell, value, isBlank, columnValue, options, i, dateFormatCache);
						}
					}
					currentRow++;
				}
				if (runs.Count > 0)
				{
					// Replaces the stored range firstRunIndex to runIndex - 1 (empty when nothing
					// was reused) with the collected runs, passing the cell total of the reused
					// runs.
					sheet.CellStore().ReplaceRuns(firstRunIndex, runIndex - 1, existingCellCount, runs);
				}
			}
			return written;
		}

		/// <summary>
		/// Only null and DBNull count as blank; empty strings, zero and any other object are
		/// written as values.
		/// </summary>
		internal static bool IsBlankValue(object value)
		{
			if (value == null)
			{
				return true;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Empty:
			case TypeCode.DBNull:
				return true;
			case TypeCode.Object:
				return false;
			default:
				return false;
			}
		}

		/// <summary>
		/// Sets the value, then applies at most one number format. A non-empty ColumnStyles entry
		/// for this output index comes first; otherwise, for date-time values only, DefaultStyle is
		/// used, and failing that format index 14 when the cell's current style has no number
		/// format. A null cell is ignored.
		/// </summary>
		internal static void WriteCell(Evaluation2.Cell cell, object value, bool isBlank, object columnValue, ExportModels.ExportOptions options, int index, Hashtable dateFormatCache)
		{
			if (cell != null)
			{
				// A blank source value takes the configured column value, which may itself be
				// null.
				if (isBlank)
				{
					cell.SetValue(columnValue);
				}
				else if (options.IsTextMode)
				{
					// In text mode, strings go through SetFormulaValue with true, while values of
					// other types are set as ordinary values.
					if (value is string)
					{
						cell.SetFormulaValue((string)value, true);
					}
					else
					{
						cell.SetValue(value);
					}
				}
				else
				{
					cell.SetValue(value);
				}
				if (options.ColumnStyles != null && index < options.ColumnStyles.Length && options.ColumnStyles[index] != null && options.ColumnStyles[index] != "")
				{
					Formatting3.CellStyle columnStyle = cell.CloneStyle();
					columnStyle.SetNumberFormat(options.ColumnStyles[index]);
					cell.SetStyleIndex(columnStyle);
					return;
				}
				if (!Formatting5.FormatUtil.IsDateTimeValue(value))
				{
					return;
				}
				Formatting3.CellStyle dateStyle;
				if (options.DefaultStyle != null && options.DefaultStyle != "")
				{
					dateStyle = cell.CloneStyle();
					dateStyle.SetNumberFormat(options.DefaultStyle);
					cell.SetStyleIndex(dateStyle);
					return;
				}
				// The per-call cache is keyed by style index and records whether that style
				// already carries a number format, so each style is inspected once per WriteSheet
				// call. Example: 1000 date cells sharing style 3 look up style 3 once.
				int styleIndex = cell.ComputeStyleIndex();
				bool hasFormat = false;
				object cached = dateFormatCache[styleIndex];
				if (cached != null)
				{
					hasFormat = (bool)cached;
				}
				else
				{
					Formatting3.CellStyle existingStyle = null;
					Runtime2.Workbook2 workbook = cell.GetSheet().GetPageSetup();
					// An index outside 0 to Count falls back to the style at 15.
					existingStyle = ((styleIndex >= 0 && styleIndex <= workbook.GetStyles().Count) ? workbook.GetStyles().GetStyleAt(styleIndex) : workbook.GetStyles().GetStyleAt(15));
					hasFormat = existingStyle.NumberFormatIndex() != 0 || (existingStyle.NumberFormat() != null && existingStyle.NumberFormat() != "");
					dateFormatCache[styleIndex] = hasFormat;
				}
				if (!hasFormat)
				{
					dateStyle = cell.CloneStyle();
					dateStyle.SetNumberFormatIndex(14);
					cell.SetStyleIndex(dateStyle);
				}
			}
		}
	}
}
namespace ExportModels
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ExportOptions
	{
		private bool isTextMode;

		private bool writeHeader;

		private bool appendHeaderRow;

		private string defaultStyle;

		private string[] columnStyles;

		private int rowLimit;

		private int columnLimit;

		private int[] columnIndexes;

		private object[] columnValues;

		/// <summary>
		/// Defaults write and append a header row, and use -1 limits, meaning cursor.Count rows and
		/// all cursor columns; every other setting stays null or false.
		/// </summary>
		public ExportOptions()
		{
			writeHeader = true;
			appendHeaderRow = true;
			rowLimit = -1;
			columnLimit = -1;
		}

		public bool IsTextMode
		{
			get { return isTextMode; }
			set { isTextMode = value; }
		}

		public bool WriteHeader
		{
			get { return writeHeader; }
			set { writeHeader = value; }
		}

		public bool AppendHeaderRow
		{
			get { return appendHeaderRow; }
			set { appendHeaderRow = value; }
		}

		public string DefaultStyle
		{
			get { return defaultStyle; }
			set { defaultStyle = value; }
		}

		public string[] ColumnStyles
		{
			get { return columnStyles; }
			set { columnStyles = value; }
		}

		public int RowLimit
		{
			get { return rowLimit; }
			set { rowLimit = value; }
		}

		public int ColumnLimit
		{
			get { return columnLimit; }
			set { columnLimit = value; }
		}

		public int[] ColumnIndexes
		{
			get { return columnIndexes; }
			set { columnIndexes = value; }
		}

		public object[] ColumnValues
		{
			get { return columnValues; }
			set { columnValues = value; }
		}

		/// <summary>
		/// Returns null when ColumnValues is unset or the index is past its end, so a blank cell in
		/// that column gets a null value.
		/// </summary>
		internal object GetColumnValue(int index)
		{
			if (columnValues != null && index < columnValues.Length)
			{
				return columnValues[index];
			}
			return null;
		}
	}
}
namespace Formatting9
{
	internal class SectionFormatter
	{
		/// <summary>
		/// Both patterns are built once in the static constructor from strings loaded by id.
		/// conditionPattern tests the whole format, and sectionPattern splits a single section into
		/// three groups.
		/// </summary>
		internal static Regex conditionPattern;

		internal static Regex sectionPattern;

		static SectionFormatter()
		{
			conditionPattern = new Regex(Config2.FeatureFlags.GetString(236806));
			sectionPattern = new Regex(Config2.FeatureFlags.GetString(236836));
		}

		/// <summary>
		/// Picks the ';'-separated section of format that applies to value and may replace value,
		/// through the ref parameter, with its absolute value when a negative section or a negative
		/// threshold is chosen.
		/// </summary>
		public static string SelectSection(ref double value, string format)
		{
			string[] sections = format.Split(';');
			if (sections.Length == 1)
			{
				return format;
			}
			// Conditional form: sections are tried in order, and the first section that
			// sectionPattern cannot parse ends the search and is returned as is, with an empty
			// section mapped to a fixed string.
			if (conditionPattern.IsMatch(format))
			{
				for (int i = 0; i < sections.Length; i++)
				{
					Match match = sectionPattern.Match(sections[i]);
					if (!match.Success)
					{
						if (sections[i].Equals(""))
						{
							return Config2.FeatureFlags.GetString(236798);
						}
						return sections[i];
					}
					// Group 2 holds the condition with one enclosing character on each side, which
					// Substring strips, and groups 1 and 3 joined give the section text without
					// it. The condition splits into an operator and a number or date threshold;
					// any other operand skips the section.
					string condition = match.Groups[2].Value;
					string result = match.Groups[1].Value + match.Groups[3].Value;
					object[] parts = Criteria2.CriteriaEvaluator.SplitOperatorPrefix(condition.Substring(1, condition.Length - 2));
					double threshold = 0.0;
					if (parts[1] is double)
					{
						threshold = (double)parts[1];
					}
					else
					{
						if (!(parts[1] is DateTime))
						{
							continue;
						}
						threshold = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)parts[1], false);
					}
					if (Criteria2.CriteriaEvaluator.CompareDoublesByOperator(value, threshold, (string)parts[0]))
					{
						// When the matched threshold is negative, value is replaced by its
						// absolute value.
						if (threshold < 0.0)
						{
							value = Math.Abs(value);
						}
						return result;
					}
				}
			}
			// Sign rules apply when no condition decided the section: positive uses the first
			// section, negative uses the second and drops the sign, and zero uses the third, or
			// the first if there are only two. Example: "0.00;(0.00)" with -3 returns "(0.00)" and
			// sets value to 3.
			if (value > 0.0)
			{
				return sections[0];
			}
			if (value < 0.0)
			{
				value = Math.Abs(value);
				return sections[1];
			}
			if (sections.Length < 3)
			{
				return sections[0];
			}
			return sections[2];
		}
	}
}
