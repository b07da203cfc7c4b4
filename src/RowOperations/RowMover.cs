/*
 * Inserts a total row for each group of rows in a worksheet range, where a group is a run of equal
 * text in a key column. MoveCells stores the range and options in fields, picks the label column,
 * makes the target columns absolute and clears stored break entries. When replacing, it also
 * strips earlier total rows and outline levels, then hands off to a top-down or bottom-up pass.
 * Both passes move the shared currentRow cursor and insert a row wherever the key text changes.
 * Each new row gets one formula per target column, built from configured text, the column letter
 * and the group's row bounds, plus a bold label. The group is then outlined, and a break entry is
 * added when requested.
 */
using System;
using System.Text;
namespace RowOperations
{
	internal class RowMover
	{
		private Geometry3.Extent range;

		private Values2.Alignment sortOption;

		/// <summary>
		/// Offsets from the range's first column until MoveCells adds ColumnStart to each one in
		/// place, which also changes the caller's array.
		/// </summary>
		private int[] columns;

		private bool replaceExisting;

		private bool insertBreaks;

		private bool summaryBelow;

		private bool groupRows;

		/// <summary>
		/// Row cursor shared by MoveCells and both passes. The passes step it forward, back or past
		/// inserted rows.
		/// </summary>
		private int currentRow;

		private int keyColumn;

		private Spreadsheet5.Worksheet2 worksheet;

		private CellRuns.RunCollection runs;

		/// <summary>
		/// Column that receives each total row's label. It is the key column, or the nearest
		/// non-target column to its left when the key column is itself a target.
		/// </summary>
		private int labelColumn;

		/// <summary>
		/// Column letters kept parallel to columns and used to build every formula.
		/// </summary>
		private string[] columnLetters;

		private string labelSuffix;

		private string grandTotalLabel;

		/// <summary>
		/// Both labels start from configured text and are replaced on each MoveCells call. Row
		/// grouping is on by default, and nothing in this class sets it to false.
		/// </summary>
		internal RowMover(Spreadsheet5.Worksheet2 worksheet)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.labelSuffix = Config2.FeatureFlags.atbh(538484);
			this.grandTotalLabel = Config2.FeatureFlags.atbh(538498);
			this.worksheet = worksheet;
			this.runs = worksheet.CellStore();
			this.groupRows = true;
		}

		/// <summary>
		/// keyOffset and every entry of columns are offsets from extent.ColumnStart. If the feature
		/// check fails, the method returns before any field is set.
		/// </summary>
		internal void MoveCells(Geometry3.Extent extent, int keyOffset, Values2.Alignment sortOption, int[] columns, bool replaceExisting, bool insertBreaks, bool summaryBelow)
		{
			if (!Config2.FeatureFlags.atbg(21096))
			{
				return;
			}
			this.range = extent;
			this.keyColumn = keyOffset;
			this.sortOption = sortOption;
			this.columns = columns;
			this.replaceExisting = replaceExisting;
			this.insertBreaks = insertBreaks;
			this.summaryBelow = summaryBelow;
			this.labelSuffix = Spreadsheet.Labels.EnumDescriptions.DescribeSortOption(sortOption, this.worksheet.GetPageSetup().GetWorkbook().GetSettings());
			this.grandTotalLabel = Config2.FeatureFlags.atbh(538524) + this.labelSuffix;
			// The label goes to the key column unless that column is also a target, because the
			// label and a formula would then be written to the same cell.
			this.labelColumn = extent.ColumnStart + keyOffset;
			bool found = false;
			for (int i = columns.Length - 1; i >= 0; i--)
			{
				if (columns[i] == keyOffset)
				{
					found = true;
				}
			}
			if (found)
			{
				found = false;
				// Scans left from the key offset for the first offset that is not a target.
				// Example: key 2 with targets {1,2} rejects 1, then accepts 0, so the label column
				// is ColumnStart + 0.
				for (int j = keyOffset - 1; j >= 0; j--)
				{
					found = true;
					for (int k = columns.Length - 1; k >= 0; k--)
					{
						if (columns[k] == j)
						{
							found = false;
							break;
						}
					}
					if (found)
					{
						this.labelColumn = extent.ColumnStart + j;
						break;
					}
				}
				// When every offset to the left is a target, InsertRow is called at ColumnStart
				// and both column bounds of extent move right by one. The label then sits in the
				// former first column.
				if (!found)
				{
					this.labelColumn = extent.ColumnStart;
					this.worksheet.InsertRow(extent.ColumnStart);
					extent.ColumnStart++;
					extent.ColumnEnd++;
				}
			}
			// Letters and absolute indexes both add ColumnStart once. Example: ColumnStart 3 and
			// offset 2 give index 5 and that index's letters.
			this.columnLetters = new string[columns.Length];
			for (int l = 0; l < columns.Length; l++)
			{
				this.columnLetters[l] = App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(columns[l] + extent.ColumnStart);
				columns[l] += extent.ColumnStart;
			}
			this.currentRow = extent.RowStart;
			this.currentRow = extent.RowStart;
			// Uses the same row+1 key that the break code passes to AddBreak, so an entry after any row
			// of the range is cleared, including the last.
			while (this.currentRow <= extent.RowEnd)
			{
				int infoIndex = this.worksheet.ColumnInfos().IndexOfColumn(this.currentRow + 1);
				if (infoIndex != -1)
				{
					this.worksheet.ColumnInfos().RemoveAt3(infoIndex);
				}
				this.currentRow++;
			}
			// Set only after any shift above, so the key column follows the range if it moved.
			this.keyColumn = extent.ColumnStart + keyOffset;
			// Replace mode resets every row's outline level in the range to 0. It also deletes
			// each row whose target cells hold a formula starting with the configured marker text.
			if (replaceExisting)
			{
				bool levelsCleared = false;
				for (this.currentRow = extent.RowStart; this.currentRow <= extent.RowEnd; this.currentRow++)
				{
					App.Sequencing.EventList row = this.runs.FindOrInsertRun(this.currentRow, true, false);
					if (row != null)
					{
						if (row.LayerIndex() != 0)
						{
							row.SetLayerIndex(0);
							levelsCleared = true;
						}
						bool hasSubtotal = false;
						for (int m = 0; m < columns.Length; m++)
						{
							Evaluation2.Cell cell = row.TryFindEvent(columns[m]);
							if (cell != null && cell.IsFormula() && cell.GetFormulaText().StartsWith(Config2.FeatureFlags.atbh(538540)))
							{
								hasSubtotal = true;
								break;
							}
						}
						if (hasSubtotal)
						{
							// The post-decrement removes the row and steps the cursor back, so
							// after the loop's increment the row that moved up into this index is
							// checked. Both copies of the range end shrink by one.
							this.worksheet.RemoveRow2(this.currentRow--);
							extent.RowEnd--;
							this.range.RowEnd--;
						}
					}
				}
				// After a reset, the highest level still found among runs in the range is written
				// as the sheet's outline maximum. The scan stops at the first run past RowEnd,
				// treating runs as ordered by trackIndex.
				if (levelsCleared)
				{
					int maxLevel = 0;
					for (int n = 0; n < this.runs.Count; n++)
					{
						App.Sequencing.EventList run = this.runs.RunAt(n);
						if (run.trackIndex >= extent.RowStart)
						{
							if (run.trackIndex > extent.RowEnd)
							{
								break;
							}
							if (run.LayerIndex() > maxLevel)
							{
								maxLevel = run.LayerIndex();
							}
						}
					}
					this.worksheet.SetColumnOutlineMax((byte)maxLevel);
				}
			}
			else
			{
				// Only the local parameter is overwritten here, and the summaryBelow field keeps
				// the caller's value. A first row that already holds a marked formula means totals
				// sit above groups, so the bottom-up pass runs.
				summaryBelow = !this.RowHasSubtotal(extent.RowStart);
			}
			if (summaryBelow)
			{
				this.InsertSubtotalsTopDown();
			}
			else
			{
				this.InsertSubtotalsBottomUp();
			}
		}

		/// <summary>
		/// Returns the first non-blank, non-formula column in the range, but only if a formula
		/// starting with the marker follows it; otherwise it returns -1. Example: constants in 4
		/// and 6 and a marked formula in 7 return 4. A marked formula met before any constant
		/// returns -1.
		/// </summary>
		private int FindFirstValueColumn(App.Sequencing.EventList row)
		{
			int firstValueColumn = -1;
			for (int i = this.range.ColumnStart; i <= this.range.ColumnEnd; i++)
			{
				Evaluation2.Cell cell = row.TryFindEvent(i);
				if (cell != null && !cell.IsBlank())
				{
					if (!cell.IsFormula() && firstValueColumn == -1)
					{
						firstValueColumn = i;
					}
					if (cell.IsFormula() && cell.GetFormulaText().StartsWith(Config2.FeatureFlags.atbh(538564)))
					{
						return firstValueColumn;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Checks every column of the range, not just the targets, for a formula starting with the
		/// marker. A missing row counts as no match.
		/// </summary>
		private bool RowHasSubtotal(int rowIndex)
		{
			App.Sequencing.EventList row = this.worksheet.CellStore().FindOrInsertRun(rowIndex, true, false);
			if (row == null)
			{
				return false;
			}
			for (int i = this.range.ColumnStart; i <= this.range.ColumnEnd; i++)
			{
				Evaluation2.Cell cell = row.TryFindEvent(i);
				if (cell != null && cell.IsFormula() && cell.GetFormulaText().StartsWith(Config2.FeatureFlags.atbh(538588)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same test as RowHasSubtotal, applied to a run the caller already holds.
		/// </summary>
		private bool HasSubtotalFormula(App.Sequencing.EventList row)
		{
			for (int i = this.range.ColumnStart; i <= this.range.ColumnEnd; i++)
			{
				Evaluation2.Cell cell = row.TryFindEvent(i);
				if (cell != null && cell.IsFormula() && cell.GetFormulaText().StartsWith(Config2.FeatureFlags.atbh(538612)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Walks downward and keeps a group open while the key text matches without regard to case.
		/// It inserts a total row at the first row whose key differs, so each total lands below its
		/// group. Each insertion grows range.RowEnd, and the cursor is then moved past the new row.
		/// </summary>
		private void InsertSubtotalsTopDown()
		{
			if (!Config2.FeatureFlags.atbg(21100))
			{
				return;
			}
			bool done = false;
			int groupEnd = -1;
			string groupKey = "";
			int groupStart = -1;
			int sortRank = Spreadsheet.Labels.EnumDescriptions.GetSortRank(this.sortOption);
			// A formula is prefix, rank and fragment, then letter, start, ':', letter, end and
			// ')'. The start is groupStart + 1 and the end is the total row's own index. Example:
			// a group at indexes 4 to 8 with its total inserted at 9 writes 5 and 9.
			string formulaPrefix = Config2.FeatureFlags.atbh(538636) + sortRank + Config2.FeatureFlags.atbh(538660);
			Evaluation2.Cell labelCell = null;
			// One bold, wrapping style is added per pass, and its index is reused for every label.
			Formatting3.CellStyle style = new Formatting3.CellStyle(this.worksheet.GetPageSetup());
			style.Properties().SetBold(true);
			style.SetWrapText(true);
			int styleIndex = this.worksheet.GetPageSetup().AddStyle(style);
			int valueColumn = -1;
			for (this.currentRow = this.range.RowStart; this.currentRow <= this.range.RowEnd; this.currentRow++)
			{
				bool atSubtotal = false;
				App.Sequencing.EventList row = this.runs.FindOrInsertRun(this.currentRow, true, false);
				if (row == null)
				{
					continue;
				}
				Evaluation2.Cell keyCell = row.TryFindEvent(this.keyColumn);
				// Rows without a key are skipped in replace mode. Otherwise, if a constant comes
				// before a marked formula, the row is recorded as groupEnd and used as the
				// insertion point. On the range's last row such a row only sets done.
				if (keyCell == null || keyCell.GetValueKind() == Cells4.CellKind.dlk)
				{
					if (this.replaceExisting)
					{
						continue;
					}
					if (this.range.RowEnd == this.currentRow)
					{
						done = true;
					}
					else
					{
						valueColumn = this.FindFirstValueColumn(row);
						if (valueColumn != -1)
						{
							groupEnd = this.currentRow;
							atSubtotal = true;
						}
						if (!atSubtotal)
						{
							continue;
						}
					}
				}
				if (!atSubtotal)
				{
					string text = keyCell.GetFormattedText();
					// The first keyed row opens the group, which starts at RowStart even when
					// blank rows come before it.
					if (groupStart == -1)
					{
						groupKey = text;
						groupStart = ((this.currentRow > this.range.RowStart) ? this.range.RowStart : this.currentRow);
						continue;
					}
					// A differing key ends the group. Outside replace mode, a row already holding
					// a marked formula is skipped and remembered as groupEnd, one past itself. On
					// the last row it instead sets done and falls through to insertion.
					if (string.Compare(text, groupKey, true) != 0 && groupStart + 1 <= this.currentRow)
					{
						if (!this.replaceExisting && this.RowHasSubtotal(this.currentRow))
						{
							if (groupEnd == -1)
							{
								groupEnd = this.currentRow + 1;
							}
							if (this.currentRow != this.range.RowEnd)
							{
								continue;
							}
							done = true;
						}
					}
					else
					{
						groupKey = text;
						continue;
					}
				}
				// InsertColumn at the cursor adds the total line, and RowEnd grows through a ref
				// to the field so the loop bound follows.
				this.worksheet.InsertColumn(this.currentRow);
				ref Geometry3.Extent ptr = ref this.range;
				ptr.RowEnd++;
				for (int i = 0; i < this.columns.Length; i++)
				{
					StringBuilder stringBuilder = new StringBuilder(formulaPrefix);
					stringBuilder.Append(this.columnLetters[i]);
					stringBuilder.Append(groupStart + 1);
					stringBuilder.Append(':');
					stringBuilder.Append(this.columnLetters[i]);
					stringBuilder.Append(this.currentRow);
					stringBuilder.Append(')');
					this.worksheet.ResolveCell(this.currentRow, this.columns[i], false).SetFormulaText(stringBuilder.ToString());
				}
				labelCell = this.worksheet.ResolveCell(this.currentRow, this.labelColumn, false);
				labelCell.SetText(groupKey + Config2.FeatureFlags.atbh(538666) + this.labelSuffix);
				labelCell.SetStoredStyleIndex(styleIndex);
				// The outline runs from groupStart to the row before either the recorded groupEnd
				// or the new total row.
				if (this.groupRows)
				{
					if (groupEnd != -1)
					{
						this.worksheet.GroupRange(groupStart, groupEnd - 1, false);
					}
					else
					{
						this.worksheet.GroupRange(groupStart, this.currentRow - 1, false);
					}
				}
				if (this.insertBreaks && !done)
				{
					this.worksheet.ColumnInfos().AddBreak(this.currentRow + 1, 0);
				}
				groupKey = keyCell.GetFormattedText();
				// With groupEnd set, the cursor skips the following rows that carry marked
				// formulas and opens the next group at the first row without one. Reaching RowEnd
				// sets done; otherwise the cursor steps back so the loop's increment lands on that
				// row.
				if (groupEnd != -1)
				{
					this.currentRow++;
					groupStart = this.currentRow + 1;
					this.currentRow++;
					while (this.currentRow < this.range.RowEnd)
					{
						row = this.worksheet.CellStore().FindOrInsertRun(this.currentRow, true, false);
						if (row == null || !this.HasSubtotalFormula(row))
						{
							groupStart = this.currentRow;
							break;
						}
						this.currentRow++;
					}
					if (this.currentRow == this.range.RowEnd)
					{
						done = true;
					}
					else
					{
						this.currentRow--;
					}
				}
				else
				{
					// The cursor moves onto the shifted key row, which opens the next group, and
					// the loop's increment moves one further.
					this.currentRow++;
					groupStart = this.currentRow;
				}
				groupEnd = -1;
				if (done)
				{
					break;
				}
			}
			// Unless done, a final total row is inserted at the cursor for the last group. Replace
			// mode adds a grand-total row below it, with formulas written from RowStart + 1 to
			// RowEnd + 1.
			if (!done && groupStart != -1)
			{
				this.worksheet.InsertColumns(this.currentRow, 1);
				labelCell = this.worksheet.ResolveCell(this.currentRow, this.labelColumn, false);
				labelCell.SetText(groupKey + Config2.FeatureFlags.atbh(538672) + this.labelSuffix);
				labelCell.SetStoredStyleIndex(styleIndex);
				if (this.groupRows)
				{
					this.worksheet.GroupRange(groupStart, this.currentRow - 1, false);
				}
				for (int j = 0; j < this.columns.Length; j++)
				{
					StringBuilder stringBuilder2 = new StringBuilder(formulaPrefix);
					stringBuilder2.Append(this.columnLetters[j]);
					stringBuilder2.Append(groupStart + 1);
					stringBuilder2.Append(':');
					stringBuilder2.Append(this.columnLetters[j]);
					stringBuilder2.Append(this.currentRow);
					stringBuilder2.Append(')');
					this.worksheet.ResolveCell(this.currentRow, this.columns[j], false).SetFormulaText(stringBuilder2.ToString());
				}
				this.currentRow++;
				if (this.replaceExisting)
				{
					this.worksheet.InsertColumns(this.currentRow, 1);
					labelCell = this.worksheet.ResolveCell(this.currentRow, this.labelColumn, false);
					labelCell.SetText(this.grandTotalLabel);
					labelCell.SetStoredStyleIndex(styleIndex);
					for (int k = 0; k < this.columns.Length; k++)
					{
						StringBuilder stringBuilder3 = new StringBuilder(formulaPrefix);
						stringBuilder3.Append(this.columnLetters[k]);
						stringBuilder3.Append(this.range.RowStart + 1);
						stringBuilder3.Append(':');
						stringBuilder3.Append(this.columnLetters[k]);
						stringBuilder3.Append(this.range.RowEnd + 1);
						stringBuilder3.Append(')');
						this.worksheet.ResolveCell(this.currentRow, this.columns[k], false).SetFormulaText(stringBuilder3.ToString());
					}
				}
			}
			// Unless done, the whole range is outlined. A break entry is always added below the
			// cursor.
			if (this.groupRows && !done)
			{
				this.worksheet.GroupRange(this.range.RowStart, this.currentRow - 1, false);
			}
			this.worksheet.ColumnInfos().AddBreak(this.currentRow + 1, 0);
		}

		/// <summary>
		/// Mirrors the top-down pass but walks from RowEnd up to RowStart and compares keys
		/// case-sensitively with !=. Each total goes directly below the row where the key changes,
		/// so it sits above the group it closes. Rows without a key cell, or with a key of kind
		/// dlk, are skipped.
		/// </summary>
		private void InsertSubtotalsBottomUp()
		{
			if (Config2.FeatureFlags.atbg(21104))
			{
				return;
			}
			bool done = false;
			int groupEnd = -1;
			string groupKey = "";
			int groupStart = -1;
			int sortRank = Spreadsheet.Labels.EnumDescriptions.GetSortRank(this.sortOption);
			string formulaPrefix = Config2.FeatureFlags.atbh(538678) + sortRank + Config2.FeatureFlags.atbh(538702);
			Evaluation2.Cell labelCell = null;
			Formatting3.CellStyle style = new Formatting3.CellStyle(this.worksheet.GetPageSetup());
			style.Properties().SetBold(true);
			style.SetWrapText(true);
			int styleIndex = this.worksheet.GetPageSetup().AddStyle(style);
			for (this.currentRow = this.range.RowEnd; this.currentRow >= this.range.RowStart; this.currentRow--)
			{
				Evaluation2.Cell keyCell = this.worksheet.CellStore().GetOrCreateEntry(this.currentRow, this.keyColumn, true, false, false);
				if (keyCell == null || keyCell.GetValueKind() == Cells4.CellKind.dlk)
				{
					continue;
				}
				string text = keyCell.GetFormattedText();
				if (groupStart == -1)
				{
					groupKey = text;
					// The first keyed row met from the bottom sets groupStart, the group's lowest
					// row, which is RowEnd even when blank rows lie below it.
					groupStart = ((this.currentRow < this.range.RowEnd) ? this.range.RowEnd : this.currentRow);
				}
				else if (text != groupKey)
				{
					// Outside replace mode, a differing row whose target columns already hold a
					// marked formula is an existing total: groupEnd records the first one and the
					// walk goes on. When the summaryBelow field is false at RowStart, the pass
					// sets done and inserts anyway.
					if (!this.replaceExisting)
					{
						App.Sequencing.EventList row = this.worksheet.CellStore().FindOrInsertRun(this.currentRow, true, false);
						bool hasSubtotal = false;
						for (int i = 0; i < this.columns.Length; i++)
						{
							keyCell = row.TryFindEvent(this.columns[i]);
							if (keyCell != null && keyCell.IsFormula() && keyCell.GetFormulaText().StartsWith(Config2.FeatureFlags.atbh(538708)))
							{
								hasSubtotal = true;
								break;
							}
						}
						if (hasSubtotal)
						{
							if (groupEnd == -1)
							{
								groupEnd = this.currentRow;
							}
							if (!this.summaryBelow && this.currentRow == this.range.RowStart)
							{
								done = true;
							}
							else
							{
								continue;
							}
						}
					}
					// groupStart is bumped because the insertion shifts the group down by one.
					// Example: cursor 9 and the group's lowest row 14 give insertRow 10 and
					// groupStart 15, and the formulas are written as 12 to 16.
					int insertRow = this.currentRow + 1;
					groupStart++;
					this.worksheet.InsertColumn(insertRow);
					ref Geometry3.Extent ptr = ref this.range;
					ptr.RowEnd++;
					for (int j = 0; j < this.columns.Length; j++)
					{
						StringBuilder stringBuilder = new StringBuilder(formulaPrefix);
						stringBuilder.Append(this.columnLetters[j]);
						stringBuilder.Append(insertRow + 2);
						stringBuilder.Append(':');
						stringBuilder.Append(this.columnLetters[j]);
						stringBuilder.Append(groupStart + 1);
						stringBuilder.Append(')');
						this.worksheet.ResolveCell(insertRow, this.columns[j], false).SetFormulaText(stringBuilder.ToString());
					}
					labelCell = this.worksheet.ResolveCell(insertRow, this.labelColumn, false);
					labelCell.SetText(groupKey + Config2.FeatureFlags.atbh(538732) + this.labelSuffix);
					labelCell.SetStoredStyleIndex(styleIndex);
					if (this.groupRows)
					{
						if (groupEnd != -1)
						{
							// The outline starts at groupEnd + 2 when an existing total was met,
							// otherwise below the new total, and runs down to groupStart.
							this.worksheet.GroupRange(groupEnd + 2, groupStart, false);
						}
						else
						{
							this.worksheet.GroupRange(insertRow + 1, groupStart, false);
						}
					}
					groupEnd = -1;
					if (this.insertBreaks && !done)
					{
						this.worksheet.ColumnInfos().AddBreak(groupStart + 1, 0);
					}
					// The row just examined opens the next group, with its key as the new
					// comparison text.
					groupKey = text;
					groupStart = this.currentRow;
					if (done)
					{
						break;
					}
				}
			}
			// When the loop ran out, the cursor sat one above RowStart, and this increment returns
			// it there for the last group's total.
			this.currentRow++;
			if (!done)
			{
				groupStart++;
				this.worksheet.InsertColumns(this.currentRow, 1);
				ref Geometry3.Extent ptr2 = ref this.range;
				ptr2.RowEnd++;
				labelCell = this.worksheet.ResolveCell(this.currentRow, this.labelColumn, false);
				labelCell.SetText(groupKey + Config2.FeatureFlags.atbh(538738) + this.labelSuffix);
				labelCell.SetStoredStyleIndex(styleIndex);
				if (this.groupRows)
				{
					this.worksheet.GroupRange(this.currentRow + 1, groupStart, false);
				}
				for (int k = 0; k < this.columns.Length; k++)
				{
					StringBuilder stringBuilder2 = new StringBuilder(formulaPrefix);
					stringBuilder2.Append(this.columnLetters[k]);
					stringBuilder2.Append(this.currentRow + 2);
					stringBuilder2.Append(':');
					stringBuilder2.Append(this.columnLetters[k]);
					stringBuilder2.Append(groupStart + 1);
					stringBuilder2.Append(')');
					this.worksheet.ResolveCell(this.currentRow, this.columns[k], false).SetFormulaText(stringBuilder2.ToString());
				}
				// Inserting again at the same index pushes the last total down. The grand-total
				// formulas are written as RowStart + 2 to RowEnd + 1.
				if (this.replaceExisting)
				{
					this.worksheet.InsertColumns(this.currentRow, 1);
					ref Geometry3.Extent ptr3 = ref this.range;
					ptr3.RowEnd++;
					labelCell = this.worksheet.ResolveCell(this.currentRow, this.labelColumn, false);
					labelCell.SetText(this.grandTotalLabel);
					labelCell.SetStoredStyleIndex(styleIndex);
					for (int l = 0; l < this.columns.Length; l++)
					{
						StringBuilder stringBuilder3 = new StringBuilder(formulaPrefix);
						stringBuilder3.Append(this.columnLetters[l]);
						stringBuilder3.Append(this.range.RowStart + 2);
						stringBuilder3.Append(':');
						stringBuilder3.Append(this.columnLetters[l]);
						stringBuilder3.Append(this.range.RowEnd + 1);
						stringBuilder3.Append(')');
						this.worksheet.ResolveCell(this.currentRow, this.columns[l], false).SetFormulaText(stringBuilder3.ToString());
					}
				}
			}
			// Outlines the range without its first row, and always adds a break entry at
			// groupStart + 1.
			if (this.groupRows)
			{
				this.worksheet.GroupRange(this.range.RowStart + 1, this.range.RowEnd, false);
			}
			this.worksheet.ColumnInfos().AddBreak(groupStart + 1, 0);
		}
	}
}
