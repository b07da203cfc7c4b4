/*
 * Carries out structural edits on the worksheet's cell store and keeps the sheet's dependent
 * structures aligned with each edit. RemoveRows and InsertColumnsCore validate a row index and
 * shift row references, while InsertRows validates a column index and shifts column references, so
 * a maintainer should follow the calls rather than the method names. Each structural method first
 * changes cellStore and then passes the same index and signed count to names, tables, links,
 * merged regions, chart objects, grouping, page breaks, selection, outline, data connections,
 * validation and external links. The *WithReferences variants then invalidate the calculation
 * chain and adjust formulas and windows on every other sheet. The remaining methods clear contents
 * or styles, find the first, last or used cells, and import DataView, DataGrid and GridView data
 * cell by cell, optionally inserting space first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Spreadsheet5
{
	public partial class Worksheet2 : System.Collections.IEnumerable
	{
		/// <summary>
		/// Decides whether a block may be written. It returns false if the outline rejects the
		/// block, or if the block cuts across an array formula's shared range or a validation
		/// item's bounds. It returns true otherwise.
		/// </summary>
		public bool IsWriteAllowed(int firstRow, int firstColumn, int totalRows, int totalColumns)
		{
			// The extent is inclusive at both ends, so firstRow 2 with totalRows 3 covers 2..4,
			// and the same applies to columns.
			Geometry3.Extent area = default(Geometry3.Extent);
			area.RowStart = firstRow;
			area.RowEnd = firstRow + totalRows - 1;
			area.ColumnStart = firstColumn;
			area.ColumnEnd = firstColumn + totalColumns - 1;
			// The outline is only consulted when it holds entries. It receives the raw start and
			// count values, not the extent built above.
			if (sheet.EnsureOutline().Count != 0 && !sheet.EnsureOutline().AllowsEdit(firstRow, firstColumn, totalRows, totalColumns))
			{
				return false;
			}
			for (int i = 0; i < cellStore.Count; i++)
			{
				App.Sequencing.EventList row = cellStore.RunAt(i);
				for (int j = 0; j < row.EventCount(); j++)
				{
					Evaluation2.Cell cell = row.GetEventAt(j);
					// Only formula cells that belong to an array formula can block the write.
					// Every other cell is skipped.
					if (cell.GetKind() != atb.CellType.Formula || !cell.IsArrayFormulaCell())
					{
						continue;
					}
					Geometry3.Extent arrayArea = cell.GetSharedRange();
					// The block is rejected unless IsContainedOrDisjoint accepts it against the
					// array's range. A block that writes only part of an array formula therefore
					// returns false.
					if (!SheetRanges.RangeOperations.IsContainedOrDisjoint(area, arrayArea))
					{
						return false;
					}
				}
			}
			if (sheet.validation != null)
			{
				for (int k = 0; k < sheet.validation.Count; k++)
				{
					Designer.ProjectDocument item = sheet.validation.GetAt(k);
					Geometry3.Extent bounds = item.OffsetBounds();
					// Validation items are checked the same way, using their OffsetBounds.
					if (!SheetRanges.RangeOperations.IsContainedOrDisjoint(area, bounds))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Removes count positions starting at index and returns true once every dependent
		/// structure has been shifted by -count.
		/// </summary>
		public bool RemoveRows(int index, int count)
		{
			// A zero or negative count returns false before the edit guard runs, so nothing
			// changes.
			if (count <= 0)
			{
				return false;
			}
			GetPageSetup().GetGuard().EnsureEditable();
			App.Spreadsheet.WorkbookUtilities.ValidateRowIndex(index);
			// The removal is clipped so it never runs past position 1048575. For example, index
			// 1048570 with count 10 becomes count 6.
			if (index + count > 1048576)
			{
				int available = 1048576 - index;
				count = available;
			}
			// The store is shifted first, and each dependent below then receives the same index
			// and a negative count so its references follow the removed block.
			cellStore.RemoveRangeAndShift(index, count);
			GetPageSetup().GetNames().ShiftRowReferences(sheet.Position(), index, -count);
			if (sheet.LinksOrNull() != null)
			{
				// Links are touched only when LinksOrNull reports that they exist, so this path
				// does not create a link collection.
				sheet.EnsureLinks().ShiftRows(index, -count, sheet, true);
			}
			if (sheet.tables != null)
			{
				sheet.tables.ShiftRows(index, -count);
			}
			mergedRegions.SubtractCells(index, -count);
			foreach (Ranges2.Range2 chartObject in ChartObjects)
			{
				chartObject.ShiftOnInsert(index, -count);
			}
			if (sheet.GroupingCount() != 0)
			{
				sheet.EnsureGrouping().ShiftRows(index, -count);
			}
			Sparklines.DeleteRows(index, -count);
			sheet.PageBreaksList().ShiftRows(index, -count);
			if (sheet.charts != null)
			{
				sheet.EnsureCharts().ShiftRows(index, -count);
			}
			if (sheet.Bit3Set())
			{
				sheet.EnsureSelection().ShiftRows(index, -count);
			}
			sheet.ActiveRows().ShiftRows(index, -count);
			if (sheet.HorizontalPageBreaks().Count != 0)
			{
				sheet.HorizontalPageBreaks().ShiftRows(index, -count);
			}
			if (sheet.EnsureOutline().Count != 0)
			{
				sheet.EnsureOutline().ShiftRows(index, -count);
			}
			if (sheet.EnsureDataConnections().Count != 0)
			{
				sheet.EnsureDataConnections().ShiftRows(this, index, -count, true);
			}
			if (sheet.validation != null && sheet.validation.Count != 0)
			{
				sheet.validation.ShiftRows(index, -count);
			}
			if (GetPageSetup().GetExternalLinks() != null && GetPageSetup().GetExternalLinks().Count != 0)
			{
				GetPageSetup().GetExternalLinks().ShiftRows(index, -count, sheet);
			}
			return true;
		}

		/// <summary>
		/// Removes a single position. The index is validated here and again inside RemoveRows.
		/// </summary>
		public void RemoveRow2(int index)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateRowIndex(index);
			RemoveRows(index, 1);
		}

		/// <summary>
		/// Removes positions and, when updateReference is set, rewrites references held by every
		/// other sheet.
		/// </summary>
		public void RemoveRowsWithReferences(int index, int count, bool updateReference)
		{
			// The result of RemoveRows is not checked, so the cross-sheet pass below still runs
			// when count is zero or negative.
			RemoveRows(index, count);
			if (updateReference)
			{
				// The calculation chain is invalidated before other sheets' formulas change, so
				// they are recalculated against the new layout.
				GetPageSetup().GetCalculationChain().Invalidate(GetPageSetup().GetActiveSheetIndex(), sheet.Position());
				for (int sheetIndex = 0; sheetIndex < GetPageSetup().Count; sheetIndex++)
				{
					// The sheet being edited is skipped because RemoveRows has already shifted its
					// own structures.
					if (sheetIndex == sheet.Position())
					{
						continue;
					}
					Spreadsheet3.Sheet otherSheet = GetPageSetup().GetSheet(sheetIndex);
					Worksheet2 otherCells = otherSheet.SheetData();
					for (int i = 0; i < otherCells.cellStore.Count; i++)
					{
						App.Sequencing.EventList row = otherCells.cellStore.RunAt(i);
						for (int j = 0; j < row.EventCount(); j++)
						{
							Evaluation2.Cell cell = row.GetEventAt(j);
							if (cell.IsFormula())
							{
								// Formula cells on other sheets move their row references by
								// -count relative to this sheet. Unlike the insert paths, this
								// path does not call UpdateSharedFormula first.
								cell.AdjustRows(index, -count, sheet, false);
							}
						}
					}
					if (otherSheet.Windows().Count > 0)
					{
						// Windows on other sheets that refer to this sheet are shifted as well,
						// but only when the sheet has windows.
						otherSheet.Windows().ShiftRows(index, -count, sheet, false);
					}
				}
			}
		}

		/// <summary>
		/// Drops column entries past LastColumnIndex and removes every empty row from
		/// LastColumnIndex down to 0. When Count() is 0 the store and columns are cleared
		/// first.
		/// </summary>
		public void TrimUndoHistory()
		{
			GetPageSetup().GetGuard().EnsureEditable();
			// After this clearing Columns.Count is 0, so the column-trimming block below is
			// skipped and the empty-position scan still runs.
			if (Count() == 0)
			{
				cellStore.ClearAll();
				Columns.Clear();
			}
			if (Columns.Count > 0 && LastColumnIndex < Columns.GetColumn(Columns.Count - 1).GetIndex())
			{
				// The backward scan stops at the first column at or below LastColumnIndex, so
				// only a trailing block is dropped; this relies on Columns being ordered by index.
				for (int i = Columns.Count - 1; i >= 0; i--)
				{
					if (Columns.GetColumn(i).GetIndex() <= LastColumnIndex)
					{
						break;
					}
					Columns.RemoveAt(i);
				}
			}
			for (int index = LastColumnIndex; index >= 0; index--)
			{
				if (IsRowEmpty(index))
				{
					RemoveRow(index);
				}
			}
		}

		/// <summary>
		/// Despite its name, this looks up position index in every run of cellStore. It returns
		/// false as soon as any run holds a non-blank cell there, and true when no run does,
		/// including when the store is empty.
		/// </summary>
		public bool IsRowEmpty(int index)
		{
			GetPageSetup().GetGuard().EnsureEditable();
			Evaluation2.Cell cell = null;
			for (int i = 0; i < cellStore.Count; i++)
			{
				App.Sequencing.EventList row = cellStore.RunAt(i);
				cell = row.TryFindEvent(index);
				if (cell != null && !cell.IsBlank())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Packs the runs that are not AllPlayable together by deleting the gaps between them, then
		/// deletes the positions before the lowest such run. If no runs exist at all, the store and
		/// columns are cleared.
		/// </summary>
		public void TrimEmptyRows()
		{
			GetPageSetup().GetGuard().EnsureEditable();
			if (Count() == 0)
			{
				cellStore.ClearAll();
				Columns.Clear();
			}
			int lastUsed = -1;
			// The runs are walked from last to first. Each RemoveRows call only affects positions
			// above the current run, which have already been visited.
			for (int i = cellStore.Count - 1; i >= 0; i--)
			{
				App.Sequencing.EventList row = cellStore.RunAt(i);
				if (!row.AllPlayable())
				{
					if (lastUsed == -1)
					{
						lastUsed = row.trackIndex;
					}
					else if (lastUsed != row.trackIndex)
					{
						// Gaps between consecutive kept runs are removed. Kept runs at 9, 5 and 2
						// remove 6..8, then 3..4, and the final step removes 0..1, so the three
						// runs end at 0, 1 and 2.
						if (lastUsed - row.trackIndex > 1)
						{
							RemoveRows(row.trackIndex + 1, lastUsed - row.trackIndex - 1);
						}
						lastUsed = row.trackIndex;
					}
				}
				else if (lastUsed == -1)
				{
					// If the highest run is AllPlayable, lastUsed starts one past it, so the final
					// RemoveRows clears everything up to and including that run.
					lastUsed = row.trackIndex + 1;
				}
			}
			// lastUsed now holds the lowest kept position. If it is 0, RemoveRows receives a zero
			// count and changes nothing.
			if (lastUsed >= 0)
			{
				RemoveRows(0, lastUsed);
				return;
			}
			cellStore.ClearAll();
			Columns.Clear();
		}

		/// <summary>
		/// Inserts count empty positions at index along the axis checked by ValidateColumnIndex,
		/// then shifts column-based structures and copies styles into the new positions.
		/// </summary>
		public void InsertRows(int index, int count)
		{
			GetPageSetup().GetGuard().EnsureEditable();
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(index);
			cellStore.InsertSpace(index, count);
			// LastColumnIndex moves with the insertion when it lies at or after index, capped
			// at 16383. For example, 10 with 3 inserted at 4 becomes 13.
			if (index <= LastColumnIndex)
			{
				LastColumnIndex += (short)count;
				if (LastColumnIndex > 16383)
				{
					LastColumnIndex = 16383;
				}
			}
			// Column format entries move in step with the store so that later Columns lookups by
			// index stay aligned.
			Columns.InsertColumns(index, count);
			if (sheet.LinksOrNull() != null)
			{
				sheet.EnsureLinks().ShiftColumns(index, count, sheet, true);
			}
			sheet.PageBreaksList().ShiftColumns(index, count);
			if (sheet.charts != null)
			{
				sheet.charts.ShiftColumns(index, count);
			}
			Sparklines.DeleteColumns(index, count);
			mergedRegions.SubtractSpans(index, count);
			// This runs after InsertSpace, so position index-1 is still the untouched neighbour
			// whose cell styles are copied into the inserted positions.
			CopyRowStyles(index, count);
			foreach (Ranges2.Range2 chartObject in ChartObjects)
			{
				chartObject.Translate(index, count);
			}
			// Names are shifted with ShiftColumnReferences and a positive count, which is the
			// mirror of the row shift used in RemoveRows.
			GetPageSetup().GetNames().ShiftColumnReferences(sheet.Position(), index, count);
			if (sheet.tables != null)
			{
				sheet.tables.ShiftColumns(index, count);
			}
			if (sheet.Bit3Set())
			{
				sheet.EnsureSelection().ShiftColumns(index, count);
			}
			sheet.ActiveRows().ShiftColumns(index, count);
			if (sheet.GroupingCount() != 0)
			{
				sheet.EnsureGrouping().ShiftColumns(index, count);
			}
			if (sheet.EnsureDataConnections().Count != 0)
			{
				sheet.EnsureDataConnections().ShiftColumns(this, index, count, true);
			}
			if (sheet.EnsureOutline().Count != 0)
			{
				sheet.EnsureOutline().ShiftColumns(index, count);
			}
		}

		/// <summary>
		/// Calls InsertRows and, when updateReference is set, invalidates the calculation chain and
		/// moves the column references held in other sheets' formulas and windows.
		/// </summary>
		public void InsertRowsWithReferences(int index, int count, bool updateReference)
		{
			GetPageSetup().GetGuard().EnsureEditable();
			InsertRows(index, count);
			if (updateReference)
			{
				GetPageSetup().GetCalculationChain().Invalidate(GetPageSetup().GetActiveSheetIndex(), sheet.Position());
				for (int sheetIndex = 0; sheetIndex < GetPageSetup().Count; sheetIndex++)
				{
					if (sheetIndex != sheet.Position())
					{
						Spreadsheet3.Sheet otherSheet = GetPageSetup().GetSheet(sheetIndex);
						Worksheet2 otherCells = otherSheet.SheetData();
						for (int i = 0; i < otherCells.CellStore().Count; i++)
						{
							App.Sequencing.EventList row = otherCells.CellStore().RunAt(i);
							for (int j = 0; j < row.EventCount(); j++)
							{
								Evaluation2.Cell cell = row.GetEventAt(j);
								if (cell.IsFormula())
								{
									// A shared formula is refreshed with UpdateSharedFormula
									// before its columns are adjusted, so the adjustment applies
									// to up-to-date formula data.
									if (cell.HasSharedFormula())
									{
										cell.UpdateSharedFormula();
									}
									cell.AdjustColumns(index, count, sheet, false);
								}
							}
						}
						if (otherSheet.Windows().Count > 0)
						{
							otherSheet.Windows().ShiftColumns(index, count, sheet, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Inserts a single position by calling InsertRowsWithReferences with count 1.
		/// </summary>
		public void InsertRowWithReferences(int index, bool updateReference)
		{
			InsertRowsWithReferences(index, 1, updateReference);
		}

		public void InsertRow(int index)
		{
			InsertRows(index, 1);
		}

		/// <summary>
		/// Calls InsertColumns and, when updateReference is set, adjusts row references in other
		/// sheets' formulas and windows. The edit guard runs inside InsertColumnsCore.
		/// </summary>
		public void InsertColumnsWithReferences(int index, int count, bool updateReference)
		{
			InsertColumns(index, count);
			if (updateReference)
			{
				GetPageSetup().GetCalculationChain().Invalidate(GetPageSetup().GetActiveSheetIndex(), sheet.Position());
				for (int sheetIndex = 0; sheetIndex < GetPageSetup().Count; sheetIndex++)
				{
					if (sheetIndex == sheet.Position())
					{
						continue;
					}
					Spreadsheet3.Sheet otherSheet = GetPageSetup().GetSheet(sheetIndex);
					Worksheet2 otherCells = otherSheet.SheetData();
					for (int i = 0; i < otherCells.CellStore().Count; i++)
					{
						App.Sequencing.EventList row = otherCells.CellStore().RunAt(i);
						for (int j = 0; j < row.EventCount(); j++)
						{
							Evaluation2.Cell cell = row.GetEventAt(j);
							if (cell.IsFormula())
							{
								if (cell.HasSharedFormula())
								{
									cell.UpdateSharedFormula();
								}
								cell.AdjustRows(index, count, sheet, false);
							}
						}
					}
					if (otherSheet.Windows().Count != 0)
					{
						otherSheet.Windows().ShiftRows(index, count, sheet, false);
					}
				}
			}
		}

		/// <summary>
		/// Passes null flags, which InsertColumnsCore replaces with a new LayoutFlags.
		/// </summary>
		public void InsertColumns(int index, int count)
		{
			InsertColumnsCore(index, count, null);
		}

		/// <summary>
		/// Inserts count positions at index along the row axis and shifts every row-based dependent
		/// by +count. The flags value is passed on to cellStore.InsertRange.
		/// </summary>
		internal void InsertColumnsCore(int index, int count, Layout2.LayoutFlags flags)
		{
			if (flags == null)
			{
				flags = new Layout2.LayoutFlags();
			}
			GetPageSetup().GetGuard().EnsureEditable();
			App.Spreadsheet.WorkbookUtilities.ValidateRowIndex(index);
			// The insertion is clipped at 1048575. For example, index 1048570 with count 10
			// becomes count 6. If clipping leaves a count of 0, the method returns before anything
			// is touched.
			if (index + count > 1048575)
			{
				int available = 1048575 - index + 1;
				count = available;
			}
			if (count == 0)
			{
				return;
			}
			cellStore.InsertRange(index, count, flags);
			GetPageSetup().GetNames().ShiftRowReferences(sheet.Position(), index, count);
			if (sheet.tables != null)
			{
				sheet.tables.ShiftRows(index, count);
			}
			if (sheet.LinksOrNull() != null && sheet.LinksOrNull().Count != 0)
			{
				sheet.EnsureLinks().ShiftRows(index, count, sheet, true);
			}
			Sparklines.DeleteRows(index, count);
			mergedRegions.SubtractCells(index, count);
			foreach (Ranges2.Range2 chartObject in ChartObjects)
			{
				chartObject.ShiftOnInsert(index, count);
			}
			if (sheet.GroupingCount() != 0)
			{
				sheet.EnsureGrouping().ShiftRows(index, count);
			}
			sheet.PageBreaksList().ShiftRows(index, count);
			// Unlike RemoveRows, charts are reached through EnsureCharts here without first
			// checking sheet.charts.
			sheet.EnsureCharts().ShiftRows(index, count);
			if (sheet.Bit3Set())
			{
				sheet.EnsureSelection().ShiftRows(index, count);
			}
			sheet.ActiveRows().ShiftRows(index, count);
			if (sheet.HorizontalPageBreaks().Count != 0)
			{
				sheet.HorizontalPageBreaks().ShiftRows(index, count);
			}
			if (sheet.EnsureOutline().Count != 0)
			{
				sheet.EnsureOutline().ShiftRows(index, count);
			}
			if (sheet.EnsureDataConnections().Count != 0)
			{
				sheet.EnsureDataConnections().ShiftRows(this, index, count, true);
			}
			if (sheet.validation != null && sheet.validation.Count != 0)
			{
				sheet.validation.ShiftRows(index, count);
			}
			if (GetPageSetup().GetExternalLinks() != null && GetPageSetup().GetExternalLinks().Count != 0)
			{
				GetPageSetup().GetExternalLinks().ShiftRows(index, count, sheet);
			}
		}

		public void InsertColumn(int index)
		{
			InsertColumns(index, 1);
		}

		/// <summary>
		/// Copies stored style indexes from position index-1 into the count inserted positions of
		/// each run. It returns early when index is 0 or when no run has a cell at index-1.
		/// </summary>
		private void CopyRowStyles(int index, int count)
		{
			if (index <= 0)
			{
				return;
			}
			System.Collections.Hashtable sourceCells = new System.Collections.Hashtable();
			for (int i = 0; i < CellStore().Count; i++)
			{
				App.Sequencing.EventList row = CellStore().RunAt(i);
				Evaluation2.Cell cell = row.TryFindEvent(index - 1);
				if (cell != null)
				{
					// The table is keyed by the cell's row. Hashtable.Add throws if the same row
					// is added twice.
					sourceCells.Add(cell.GetRow(), cell);
				}
			}
			if (sourceCells.Count == 0)
			{
				return;
			}
			// For example, with index 3 and count 2, each captured style from position 2 is
			// written to positions 3 and 4, and GetCell creates those cells where they do not
			// exist.
			for (int offset = 0; offset < count; offset++)
			{
				foreach (int rowIndex in sourceCells.Keys)
				{
					Evaluation2.Cell source = (Evaluation2.Cell)sourceCells[rowIndex];
					GetCell(rowIndex, index + offset, false).SetStoredStyleIndex(source.GetStoredStyleIndex());
				}
			}
		}

		/// <summary>
		/// Builds a map from row to style for rows start..end using position index-1, then writes
		/// that map into each of the count positions from index onward.
		/// </summary>
		private void CopyColumnStyles(int index, int count, int start, int end)
		{
			if (index <= 0)
			{
				return;
			}
			System.Collections.Hashtable styles = new System.Collections.Hashtable();
			// A Columns entry at index-1 with a style provides a fallback style for rows that have
			// no cell there.
			int columnPosition = Columns.FindIndex(index - 1);
			int defaultStyle = -1;
			if (columnPosition != -1)
			{
				buu.CellFormatBuilder column = Columns.GetColumn(columnPosition);
				if (column.HasStyle())
				{
					defaultStyle = column.GetStyleIndex();
				}
			}
			for (int i = 0; i < CellStore().Count; i++)
			{
				App.Sequencing.EventList row = CellStore().RunAt(i);
				// The scan ends at the first run past end, which relies on runs being ordered by
				// trackIndex.
				if (row.trackIndex >= start)
				{
					if (row.trackIndex > end)
					{
						break;
					}
					Evaluation2.Cell cell = row.TryFindEvent(index - 1);
					if (cell != null)
					{
						styles.Add(cell.GetRow(), cell.ComputeStyleIndex());
					}
				}
			}
			if (defaultStyle != -1)
			{
				// With a fallback style, every row in start..end that is not yet in the map
				// receives it, so all of those rows get styled.
				for (int rowIndex = start; rowIndex <= end; rowIndex++)
				{
					if (styles[rowIndex] == null)
					{
						styles.Add(rowIndex, defaultStyle);
					}
				}
			}
			else
			{
				// Without a fallback, rows in start..end that are missing from the map get style
				// index 15, but only when an inserted position has a styled Columns entry and the
				// row's run has no reference.
				for (int offset = 0; offset < count; offset++)
				{
					columnPosition = Columns.FindIndex(index + offset);
					if (columnPosition == -1)
					{
						continue;
					}
					buu.CellFormatBuilder column = Columns.GetColumn(columnPosition);
					if (!column.HasStyle())
					{
						continue;
					}
					for (int rowIndex = start; rowIndex <= end; rowIndex++)
					{
						if (styles[rowIndex] == null)
						{
							App.Sequencing.EventList row = CellStore().FindOrInsertRun(rowIndex, true, false);
							if (row != null && !row.HasReference())
							{
								styles.Add(rowIndex, 15);
							}
						}
					}
				}
			}
			// If the map is empty, no cells are created.
			if (styles.Count == 0)
			{
				return;
			}
			for (int offset = 0; offset < count; offset++)
			{
				foreach (int rowIndex in styles.Keys)
				{
					GetCell(rowIndex, index + offset, false).SetStoredStyleIndex((int)styles[rowIndex]);
				}
			}
		}

		/// <summary>
		/// Copies styles from the run at index-1 into the runs at index..index+count-1, limited to
		/// columns start..end.
		/// </summary>
		private void CopyCellStyles(int index, int count, int start, int end)
		{
			if (index <= 0)
			{
				return;
			}
			// Source cells are placed by column offset, so for start 4, a cell in column 6 goes
			// into slot 2. Empty slots stay null.
			Evaluation2.Cell[] sourceCells = new Evaluation2.Cell[end - start + 1];
			App.Sequencing.EventList sourceRow = CellStore().FindOrInsertRun(index - 1, true, false);
			bool sourceHasReference = false;
			if (sourceRow != null)
			{
				sourceHasReference = sourceRow.HasReference();
				for (int i = 0; i < sourceRow.EventCount(); i++)
				{
					Evaluation2.Cell cell = sourceRow.GetEventAt(i);
					if (cell.GetColumn() >= start && cell.GetColumn() <= end)
					{
						sourceCells[cell.GetColumn() - start] = cell;
					}
				}
			}
			for (int offset = 0; offset < count; offset++)
			{
				App.Sequencing.EventList targetRow = null;
				bool targetHasReference = false;
				targetRow = CellStore().FindOrInsertRun(index + offset, true, false);
				if (targetRow != null)
				{
					targetHasReference = targetRow.HasReference();
				}
				for (int j = 0; j < sourceCells.Length; j++)
				{
					int column = start + j;
					Evaluation2.Cell source = sourceCells[j];
					Evaluation2.Cell target = null;
					// For a column with no source cell, a target cell is created only if the
					// source or target run has a reference. It then takes the source run's Channel
					// value if the source run has a reference, and 15 otherwise.
					if (source == null)
					{
						if (!sourceHasReference && !targetHasReference)
						{
							continue;
						}
						target = GetCell(index + offset, column, false);
						if (sourceHasReference)
						{
							// sourceHasReference can only be true when sourceRow was found, so
							// Channel is never called on a null run.
							target.SetStoredStyleIndex(sourceRow.Channel());
						}
						else
						{
							target.SetStoredStyleIndex(15);
						}
					}
					else if (source.GetStoredStyleIndex() != -1 && source.GetStoredStyleIndex() != 15)
					{
						// A source style is copied directly unless it is -1 or 15. Those two
						// values fall through to the same reference-based fallback used for empty
						// slots.
						target = GetCell(index + offset, column, false);
						target.SetStoredStyleIndex(source.GetStoredStyleIndex());
					}
					else if (sourceHasReference || targetHasReference)
					{
						target = GetCell(index + offset, column, false);
						if (sourceHasReference)
						{
							target.SetStoredStyleIndex(sourceRow.Channel());
						}
						else
						{
							target.SetStoredStyleIndex(15);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the ChartObjects collection itself, not a copy built here.
		/// </summary>
		public global::Workbook.Collections.RecordCollection GetChangeListeners()
		{
			return ChartObjects;
		}

		/// <summary>
		/// Unpacks the extent into the inclusive first and last bounds expected by
		/// ClearContentsInRange.
		/// </summary>
		public void ClearContents(Geometry3.Extent range)
		{
			ClearContentsInRange(range.RowStart, range.ColumnStart, range.RowEnd, range.ColumnEnd);
		}

		/// <summary>
		/// Validates the inclusive range and hands the clearing to CellStore().ClearRange.
		/// </summary>
		public void ClearContentsInRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			GetPageSetup().GetGuard().EnsureEditable();
			App.Spreadsheet.WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, lastRow, lastColumn);
			CellStore().ClearRange(firstRow, firstColumn, lastRow, lastColumn);
		}

		public void ClearCells(Geometry3.Extent range)
		{
			ClearCellsInRange(range.RowStart, range.ColumnStart, range.RowEnd, range.ColumnEnd);
		}

		/// <summary>
		/// Sets the text of cells in the range to null, then removes outline entries and
		/// PageBreakSource links that lie entirely inside the range. Entries that only partly
		/// overlap are kept.
		/// </summary>
		public void ClearCellsInRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			GetPageSetup().GetGuard().EnsureEditable();
			App.Spreadsheet.WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, lastRow, lastColumn);
			int startIndex = -1;
			// The loop starts from the run index returned by TryFindRun and depends on the
			// trackIndex checks below to skip runs outside firstRow..lastRow.
			CellStore().TryFindRun(firstRow, out startIndex);
			int rowIndex;
			App.Sequencing.EventList row;
			int cellIndex;
			Evaluation2.Cell cell;
			for (rowIndex = startIndex; rowIndex < CellStore().Count; rowIndex++)
			{
				row = CellStore().RunAt(rowIndex);
				if (row.trackIndex > lastRow)
				{
					break;
				}
				if (row.trackIndex < firstRow)
				{
					continue;
				}
				cellIndex = 0;
				while (cellIndex < row.EventCount())
				{
					cell = row.GetEventAt(cellIndex);
					if (cell.GetColumn() >= firstColumn && cell.GetColumn() <= lastColumn)
					{
						// Only the cell's text is set to null. The cell itself stays in the run.
						cell.SetText(null);
					}
					cellIndex++;
				}
			}
			cdj.ConditionList conditions = sheet.EnsureOutline();
			if (conditions.Count != 0)
			{
				for (int i = 0; i < conditions.Count; i++)
				{
					Owners.ActionKey key = conditions.GetAt(i);
					if (key.GetFirstRow() >= firstRow && key.GetLastRow() <= lastRow && key.GetFirstColumn() >= firstColumn && key.GetLastColumn() <= lastColumn)
					{
						// Decrementing i after RemoveAt makes the next pass re-read the slot that
						// the following entry has just moved into.
						conditions.RemoveAt(i--);
					}
				}
			}
			if (sheet.PageBreakSource() != null)
			{
				for (int i = 0; i < sheet.PageBreakSource().Count; i++)
				{
					Links.HyperlinkModel link = sheet.PageBreakSource().GetRangeAt(i);
					if (link.Target.RowStart >= firstRow && link.Target.ColumnStart >= firstColumn && link.Target.RowEnd <= lastRow && link.Target.ColumnEnd <= lastColumn)
					{
						// The same decrement is used here, so consecutive matching links are all
						// removed.
						sheet.PageBreakSource().RemoveEntry(i--);
					}
				}
			}
		}

		public void ResetStyles(Geometry3.Extent range)
		{
			ResetStylesInRange(range.RowStart, range.ColumnStart, range.RowEnd, range.ColumnEnd);
		}

		/// <summary>
		/// Sets style index 15 on every position in the range that has a cell, belongs to a run
		/// with a reference, or lies in a column whose format has a style other than 15 or -1.
		/// </summary>
		public void ResetStylesInRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			GetPageSetup().GetGuard().EnsureEditable();
			App.Spreadsheet.WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, lastRow, lastColumn);
			// A result of -1 means no run falls inside firstRow..lastRow, so the method returns
			// before resetting the cursor.
			int index = cellStore.FindFirstRunInRange(firstRow, lastRow);
			if (index == -1)
			{
				return;
			}
			cellStore.ResetCursor();
			while (index < cellStore.Count)
			{
				App.Sequencing.EventList row = cellStore.RunAt(index);
				if (row.trackIndex > lastRow)
				{
					return;
				}
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					Evaluation2.Cell cell = row.TryFindEvent(column);
					if (cell != null)
					{
						cell.SetStoredStyleIndex(15);
					}
					else if (row.HasReference())
					{
						// When the run has a reference, FindEvent is used instead of TryFindEvent,
						// so a missing cell receives the reset style.
						row.FindEvent(column).SetStoredStyleIndex(15);
					}
					else
					{
						// When the run has no reference, a cell is added only where the Columns
						// entry carries a style other than 15 or -1. Other empty positions are
						// left alone.
						int columnPosition = Columns.FindIndex(column);
						if (columnPosition != -1)
						{
							buu.CellFormatBuilder format = Columns.GetColumn(columnPosition);
							if (format.GetStyleIndex() != 15 && format.GetStyleIndex() != -1)
							{
								row.FindEvent(column).SetStoredStyleIndex(15);
							}
						}
					}
				}
				index++;
			}
		}

		public Evaluation2.Cell GetLastCell()
		{
			return FindLastCell();
		}

		/// <summary>
		/// Scans runs and their cells from last to first and returns the first cell whose kind is
		/// not Blank. It returns null when every cell is blank or the store is empty.
		/// </summary>
		public Evaluation2.Cell FindLastCell()
		{
			for (int i = cellStore.Count - 1; i >= 0; i--)
			{
				App.Sequencing.EventList row = cellStore.RunAt(i);
				for (int j = row.EventCount() - 1; j >= 0; j--)
				{
					Evaluation2.Cell cell = row.GetEventAt(j);
					if (cell.GetKind() != atb.CellType.Blank)
					{
						return cell;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Extends the last cell's position by shape regions and link objects; GetLastColumnIndex
		/// supplies the starting column bound. A last position of row 4, column 2 calls
		/// CreateRange(0, 0, 5, 3). While either bound is negative, the result is CreateRange(0, 0,
		/// 1, 1).
		/// </summary>
		public Ranges2.Range2 GetUsedRange()
		{
			int lastRow = GetLastRowIndex();
			int lastColumn = GetLastColumnIndex();
			// Merged regions and link objects can only raise the bounds taken from the last row
			// and column indexes. They never lower them.
			for (int i = 0; i < mergedRegions.Count; i++)
			{
				Geometry3.Extent region = mergedRegions.GetRegion(i);
				if (region.RowEnd > lastRow)
				{
					lastRow = region.RowEnd;
				}
				if (region.ColumnEnd > lastColumn)
				{
					lastColumn = region.ColumnEnd;
				}
			}
			for (int i = 0; i < sheet.EnsureLinks().Count; i++)
			{
				bwf.DrawingObject shape = sheet.EnsureLinks().GetAt(i);
				int shapeRow = shape.GetLastRow();
				int shapeColumn = shape.GetLastColumn();
				if (shapeRow > lastRow)
				{
					lastRow = shapeRow;
				}
				if (shapeColumn > lastColumn)
				{
					lastColumn = shapeColumn;
				}
			}
			if (lastRow >= 0 && lastColumn >= 0)
			{
				return CreateRange(0, 0, lastRow + 1, lastColumn + 1);
			}
			return CreateRange(0, 0, 1, 1);
		}

		/// <summary>
		/// This property is hidden from editors and property browsers, is marked obsolete, and
		/// returns the same result as FindFirstCell.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete("Use Cells.FirstCell property instead."), Browsable(false)]
		public Evaluation2.Cell LegacyFirstCell
		{
			get
			{
				return FindFirstCell();
			}
		}

		/// <summary>
		/// Scans forward and returns the first cell whose kind is not Blank, or null when there is
		/// none.
		/// </summary>
		public Evaluation2.Cell FindFirstCell()
		{
			for (int i = 0; i < cellStore.Count; i++)
			{
				App.Sequencing.EventList row = cellStore.RunAt(i);
				for (int j = 0; j < row.EventCount(); j++)
				{
					Evaluation2.Cell cell = row.GetEventAt(j);
					if (cell.GetKind() != atb.CellType.Blank)
					{
						return cell;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Imports without column names, with limits of 65535 rows and 255 columns, and with
		/// insertion enabled.
		/// </summary>
		public int ImportDataView(DataView dataView, int firstRow, int firstColumn)
		{
			return ImportDataViewWithFormats(dataView, firstRow, firstColumn, 65535, 255);
		}

		/// <summary>
		/// Passes 1048575 rows and 255 columns as limits. ImportDataViewFull always passes
		/// importColumnNames as false, so no header row is written.
		/// </summary>
		public int ImportDataViewWithHeaders(DataView dataView, int firstRow, int firstColumn, bool insertRows)
		{
			return ImportDataViewFull(dataView, firstRow, firstColumn, 1048575, 255, insertRows);
		}

		public int ImportDataViewWithFormats(DataView dataView, int firstRow, int firstColumn, int totalRows, int totalColumns)
		{
			return ImportDataViewFull(dataView, firstRow, firstColumn, totalRows, totalColumns, true);
		}

		public int ImportDataViewFull(DataView dataView, int firstRow, int firstColumn, int totalRows, int totalColumns, bool insertRows)
		{
			return ImportDataViewCore(dataView, false, firstRow, firstColumn, totalRows, totalColumns, insertRows);
		}

		public int ImportDataViewCore(DataView dataView, bool importColumnNames, int firstRow, int firstColumn, int totalRows, int totalColumns, bool insertRows)
		{
			return ImportDataViewDetailed(dataView, importColumnNames, firstRow, firstColumn, totalRows, totalColumns, insertRows, null);
		}

		/// <summary>
		/// Writes an optional header row and then up to totalRows by totalColumns values from the
		/// view. It returns the number of sheet rows written, including the header.
		/// </summary>
		public int ImportDataViewDetailed(DataView dataView, bool importColumnNames, int firstRow, int firstColumn, int totalRows, int totalColumns, bool insertRows, string numberFormat)
		{
			GetPageSetup().GetGuard().EnsureEditable();
			App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(firstRow, firstColumn);
			if (dataView.Table.Columns.Count == 0 || totalColumns == 0)
			{
				return 0;
			}
			// Limits are clamped to the data first. For example, a view of 10 rows with totalRows
			// 100 gives 10, and a header makes it 11.
			if (dataView.Count < totalRows)
			{
				totalRows = dataView.Count;
			}
			if (importColumnNames)
			{
				totalRows++;
			}
			if (dataView.Table.Columns.Count < totalColumns)
			{
				totalColumns = dataView.Table.Columns.Count;
			}
			// The sheet cap follows: when firstRow is 1048570 and totalRows is 10, totalRows
			// becomes 6. Columns are capped in the same way at 16383.
			if (firstRow + totalRows > 1048575)
			{
				int availableRows = 1048575 - firstRow + 1;
				totalRows = availableRows;
			}
			if (firstColumn + totalColumns > 16383)
			{
				int availableColumns = 16383 - firstColumn + 1;
				totalColumns = availableColumns;
			}
			if (insertRows && firstRow < 1048575)
			{
				// This inserts totalRows positions after firstRow. The values of firstRow are then
				// copied into the last inserted row, firstRow+totalRows, which the imported block
				// does not overwrite.
				InsertColumns(firstRow + 1, totalRows);
				App.Sequencing.EventList sourceRow = CellStore().FindOrInsertRun(firstRow, true, false);
				int targetRow = firstRow + totalRows;
				if (sourceRow != null)
				{
					for (int i = 0; i < sourceRow.EventCount(); i++)
					{
						Evaluation2.Cell cell = sourceRow.GetEventAt(i);
						GetCell(targetRow, cell.GetColumn(), false).SetValue(cell.GetValueForFormat());
					}
				}
			}
			// The header takes the first row, so the data starts one row lower and the row count
			// is reduced to the data rows. The count is restored before the method returns.
			if (importColumnNames)
			{
				WriteColumnHeaders(dataView.Table, firstRow, firstColumn, totalColumns);
				firstRow++;
				totalRows--;
			}
			for (int i = 0; i < totalRows; i++)
			{
				// Data always comes from view columns 0..totalColumns-1, whatever firstColumn is.
				System.Data.DataRowView rowView = dataView[i];
				for (int j = 0; j < totalColumns; j++)
				{
					Evaluation2.Cell cell = GetCell(firstRow + i, firstColumn + j, false);
					cell.SetValue(rowView[j]);
					// When a number format is given, each cell gets a cloned style carrying that
					// format, so the cell's existing style object is not modified.
					if (numberFormat != null && numberFormat != "")
					{
						Formatting3.CellStyle style = cell.CloneStyle();
						style.SetNumberFormat(numberFormat);
						cell.SetStyleIndex(style);
					}
				}
			}
			if (importColumnNames)
			{
				totalRows++;
			}
			return totalRows;
		}

		/// <summary>
		/// Imports every row and column of the view.
		/// </summary>
		public int ImportDataViewAll(DataView dataView, bool importColumnNames, int firstRow, int firstColumn, bool insertRows)
		{
			return ImportDataViewCore(dataView, importColumnNames, firstRow, firstColumn, dataView.Count, dataView.Table.Columns.Count, insertRows);
		}

		/// <summary>
		/// Writes each grid item's cell text from firstRow and firstColumn onward and returns the
		/// number of items imported. The row count is capped so the block ends at or before
		/// 1048575.
		/// </summary>
		public int ImportDataGrid(System.Web.UI.WebControls.DataGrid dataGrid, int firstRow, int firstColumn, bool insertRows)
		{
			GetPageSetup().GetGuard().EnsureEditable();
			App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(firstRow, firstColumn);
			int rowCount = dataGrid.Items.Count;
			if (firstRow + rowCount > 1048576)
			{
				int availableRows = 1048575 - firstRow + 1;
				rowCount = availableRows;
			}
			if (insertRows)
			{
				// This works like the DataView path, except the copied values go to each cell's
				// own row plus rowCount.
				InsertColumns(firstRow + 1, rowCount);
				App.Sequencing.EventList sourceRow = CellStore().FindOrInsertRun(firstRow, true, false);
				if (sourceRow != null)
				{
					for (int i = 0; i < sourceRow.EventCount(); i++)
					{
						Evaluation2.Cell cell = sourceRow.GetEventAt(i);
						int targetRow = cell.GetRow() + rowCount;
						GetCell(targetRow, cell.GetColumn(), false).SetValue(cell.GetValueForFormat());
					}
				}
			}
			for (int i = 0; i < rowCount; i++)
			{
				System.Web.UI.WebControls.DataGridItem item = dataGrid.Items[i];
				for (int j = 0; j < item.Cells.Count; j++)
				{
					string text = item.Cells[j].Text;
					// Empty or null text leaves the target cell untouched. Text equal to the
					// configured string 15910 clears the cell by setting null text.
					if (text != null && text != "")
					{
						if (text == Config2.FeatureFlags.GetString(15910))
						{
							GetCell(firstRow + i, firstColumn + j, false).SetText(null);
						}
						else
						{
							GetCell(firstRow + i, firstColumn + j, false).SetText(text);
						}
					}
				}
			}
			return rowCount;
		}

		/// <summary>
		/// Writes the GridView's cell text, optionally with one shared style built from the grid,
		/// starting at firstRow. It returns 0 without changes when the grid has no rows.
		/// </summary>
		public int ImportGridView(System.Web.UI.WebControls.GridView gridView, int firstRow, int firstColumn, bool insertRows, bool isHtmlString, bool applyStyle)
		{
			GetPageSetup().GetGuard().EnsureEditable();
			if (gridView.Rows.Count == 0)
			{
				return 0;
			}
			int rowCount = gridView.Rows.Count;
			if (insertRows)
			{
				// Unlike the DataGrid paths, space is inserted at firstRow itself and no existing
				// values are copied.
				InsertColumns(firstRow, rowCount);
			}
			int row = firstRow;
			int column = firstColumn;
			Formatting3.CellStyle style = null;
			int dpi = GetPageSetup().GetDpi();
			// When applyStyle is false, style stays null and every cell receives that null through
			// SetStyleIndex.
			if (applyStyle)
			{
				style = GridStyling.GridStyler.BuildGridStyle(this, gridView, dpi);
			}
			GridStyling.GridStyler.ConvertToPoints(0d, gridView.Height, dpi);
			GridStyling.GridStyler.ConvertToPoints(0d, gridView.Width, dpi);
			for (int i = 0; i < rowCount; i++, row++)
			{
				System.Web.UI.WebControls.GridViewRow gridRow = gridView.Rows[i];
				System.Web.UI.WebControls.TableCellCollection tableCells = gridRow.Cells;
				column = firstColumn;
				if (!gridRow.Visible)
				{
					// A hidden grid row marks the sheet row's run as disabled.
					CellStore().FindOrInsertRun(row, false, true).SetDisabled(true);
				}
				for (int j = 0; j < tableCells.Count; j++, column++)
				{
					System.Web.UI.WebControls.TableCell tableCell = tableCells[j];
					// A cell landing inside a region from GetMergedRegions moves to the first column
					// after it; only the first matching region counts.
					for (int k = 0; k < GetMergedRegions().Count; k++)
					{
						Geometry3.Extent region = GetMergedRegions().GetRegion(k);
						if (region.RowStart <= row && region.RowEnd >= row && region.ColumnStart <= column && region.ColumnEnd >= column)
						{
							column = region.ColumnEnd + 1;
							break;
						}
					}
					Evaluation2.Cell cell = GetCell(row, column, false);
					cell.SetFormulaValue(tableCells[j].Text, isHtmlString);
					cell.SetStyleIndex(style);
					// A cell spanning columns moves the column forward by its span. A cell with
					// ColumnSpan 3 written at column 2 puts the next cell at column 5. A row-only
					// span calls ApplyStyle without moving the column.
					if (tableCell.ColumnSpan > 1)
					{
						ApplyStyle(row, column, tableCell.RowSpan, tableCell.ColumnSpan);
						column += tableCell.ColumnSpan - 1;
					}
					else if (tableCell.RowSpan > 1)
					{
						ApplyStyle(row, column, tableCell.RowSpan, tableCell.ColumnSpan);
					}
				}
			}
			return rowCount;
		}

		/// <summary>
		/// Imports every item and every declared column of the grid, without styles.
		/// </summary>
		public int ImportDataGridWithColumns(System.Web.UI.WebControls.DataGrid dataGrid, int firstRow, int firstColumn, bool insertRows)
		{
			return ImportDataGridPart(dataGrid, firstRow, firstColumn, dataGrid.Items.Count, dataGrid.Columns.Count, insertRows);
		}

		/// <summary>
		/// Tries DateTime.Parse with the current culture and stores a date. Any parse exception
		/// falls back to storing the original text.
		/// </summary>
		private void SetCellValueParsed(string text, Evaluation2.Cell cell)
		{
			try
			{
				DateTime date = DateTime.Parse(text);
				cell.SetDateValue(date);
			}
			catch
			{
				cell.SetText(text);
			}
		}

		public int ImportDataGridPart(System.Web.UI.WebControls.DataGrid dataGrid, int firstRow, int firstColumn, int totalRows, int totalColumns, bool insertRows)
		{
			return ImportDataGridCore(dataGrid, firstRow, firstColumn, totalRows, totalColumns, insertRows, false);
		}

		/// <summary>
		/// Imports DataGrid items with per-cell styles and converts each non-empty text to a
		/// number, a date or plain text. It returns the number of rows imported.
		/// </summary>
		public int ImportDataGridCore(System.Web.UI.WebControls.DataGrid dataGrid, int firstRow, int firstColumn, int totalRows, int totalColumns, bool insertRows, bool importStyle)
		{
			GetPageSetup().GetGuard().EnsureEditable();
			App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(firstRow, firstColumn);
			// The caps ensure the block ends by row 1048575 and column 16383. For example,
			// firstColumn 16380 with 10 columns becomes 4. The result is then limited to the
			// number of items.
			if (firstRow + totalRows > 1048576)
			{
				int availableRows = 1048575 - firstRow + 1;
				totalRows = availableRows;
			}
			if (firstColumn + totalColumns > 16384)
			{
				int availableColumns = 16383 - firstColumn + 1;
				totalColumns = availableColumns;
			}
			if (dataGrid.Items.Count < totalRows)
			{
				totalRows = dataGrid.Items.Count;
			}
			if (insertRows)
			{
				InsertColumns(firstRow + 1, totalRows);
				App.Sequencing.EventList sourceRow = CellStore().FindOrInsertRun(firstRow, true, false);
				if (sourceRow != null)
				{
					for (int i = 0; i < sourceRow.EventCount(); i++)
					{
						Evaluation2.Cell source = sourceRow.GetEventAt(i);
						int targetRow = source.GetRow() + totalRows;
						GetCell(targetRow, source.GetColumn(), false).SetValue(source.GetValueForFormat());
					}
				}
			}
			for (int i = 0; i < totalRows; i++)
			{
				System.Web.UI.WebControls.DataGridItem item = dataGrid.Items[i];
				Evaluation2.Cell cell = null;
				for (int j = 0; j < item.Cells.Count && j < totalColumns; j++)
				{
					System.Web.UI.WebControls.TableCell tableCell = item.Cells[j];
					string text = tableCell.Text;
					// Each cell's style is converted before the text is checked, and it is applied
					// only to cells that are written.
					Formatting3.CellStyle style = ConvertCellStyle(tableCell);
					if (text != null && text != "")
					{
						cell = GetCell(firstRow + i, firstColumn + j, false);
						// Text matching the configured string 15926 clears the cell but still
						// applies the converted style.
						if (text == Config2.FeatureFlags.GetString(15926))
						{
							cell.SetText(null);
							cell.SetStyleIndex(style);
						}
						else
						{
							cell.SetStyleIndex(style);
							if (App.Spreadsheet.WorkbookUtilities.IsLocalizedNumber(text))
							{
								try
								{
									// Dots are replaced by the culture's decimal separator before
									// parsing. With a comma separator, "1.5" becomes "1,5" and is
									// stored as 1.5. A failed parse stores the text.
									double number = double.Parse(text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
									cell.SetDoubleValue(number);
								}
								catch
								{
									cell.SetText(text);
								}
							}
							else if (text[0] >= '0' && text[0] <= '9')
							{
								// Text that starts with a digit is tried as a date first, and
								// stored as text if that fails.
								SetCellValueParsed(text, cell);
							}
							else if (text.Length > 3)
							{
								// Only texts longer than three characters reach this point, so
								// Substring(0, 3) is in bounds. The uppercased first three
								// characters are used as the lookup key.
								string prefix = text.Substring(0, 3).ToUpper();
								if (prefix != null)
								{
									// The twelve-entry prefix table is built once and stored in
									// LookupCache2.DatePrefixes, where later calls reuse it.
									if (LookupCache2.LookupCache2.DatePrefixes == null)
									{
										Dictionary<string, int> prefixes = new Dictionary<string, int>(12);
										prefixes.Add(Config2.FeatureFlags.GetString(15942), 0);
										prefixes.Add(Config2.FeatureFlags.GetString(15952), 1);
										prefixes.Add(Config2.FeatureFlags.GetString(15962), 2);
										prefixes.Add(Config2.FeatureFlags.GetString(15972), 3);
										prefixes.Add(Config2.FeatureFlags.GetString(15982), 4);
										prefixes.Add(Config2.FeatureFlags.GetString(15992), 5);
										prefixes.Add(Config2.FeatureFlags.GetString(16002), 6);
										prefixes.Add(Config2.FeatureFlags.GetString(16012), 7);
										prefixes.Add(Config2.FeatureFlags.GetString(16022), 8);
										prefixes.Add(Config2.FeatureFlags.GetString(16032), 9);
										prefixes.Add(Config2.FeatureFlags.GetString(16042), 10);
										prefixes.Add(Config2.FeatureFlags.GetString(16052), 11);
										LookupCache2.LookupCache2.DatePrefixes = prefixes;
									}
									int prefixIndex;
									if (LookupCache2.LookupCache2.DatePrefixes.TryGetValue(prefix, out prefixIndex))
									{
										switch (prefixIndex)
										{
										case 0:
										case 1:
										case 2:
										case 3:
										case 4:
										case 5:
										case 6:
										case 7:
										case 8:
										case 9:
										case 10:
										case 11:
											// Every value in the table is one of 0..11, so any
											// prefix hit attempts a date parse. The continue skips
											// the SetText fallback below for this cell.
											SetCellValueParsed(text, cell);
											continue;
										}
									}
								}
								// Texts whose prefix is not in the table are stored as plain text.
								cell.SetText(text);
							}
							else
							{
								cell.SetText(text);
							}
						}
					}
				}
			}
			// Returns the clamped row count, even for items whose cells were all empty.
			return totalRows;
		}
	}
}
