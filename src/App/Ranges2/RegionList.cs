/*
 * Keeps a list of rectangular cell blocks, each an Extent with inclusive row and column bounds,
 * and rewrites the list as the sheet changes. Lookups scan the list in order and stop at the first
 * block that holds the cell. InsertRegion and MergeRegion clear overlapping blocks, fold the first
 * non-blank value of the covered cells into the top-left cell, blank the other cells, then append
 * the new block. The shift, delete, insert, copy and offset methods move stored blocks when rows
 * or columns move and drop blocks that vanish. Loops that remove entries while walking forward
 * step the index back, so no entry is skipped.
 */
using System;
using System.Collections;
using System.Text;

namespace App.Ranges2
{
	/// <summary>
	/// Entries are boxed Extent values, and every reader casts them back, so nothing else may be
	/// stored in the inner list.
	/// </summary>
	internal class RegionList : CollectionBase
	{
		public Geometry3.Extent GetRegion(int index)
		{
			// Unboxing gives a copy, so changing the returned value leaves the list alone until it
			// is written back with SetRegion.
			return (Geometry3.Extent)InnerList[index];
		}

		internal void AddRegion(Geometry3.Extent region)
		{
			InnerList.Add(region);
		}

		internal void SetRegion(int index, Geometry3.Extent region)
		{
			InnerList[index] = region;
		}

		// The sheet, range and reader code reach the list under these names as well.

		internal void SubtractCells(int index, int count)
		{
			if (InnerList.Count != 0)
			{
				for (int i = 0; i < InnerList.Count; i++)
				{
					Geometry3.Extent region = (Geometry3.Extent)InnerList[i];
					bool removed = false;
					// ShiftRows returns the moved block and sets removed when the block no longer
					// exists. A removed entry is deleted and i steps back so the entry that slid
					// into slot i is still read.
					region = SheetRanges.RangeOperations.ShiftRows(region, index, count, ref removed);
					if (removed)
					{
						InnerList.RemoveAt(i);
						i--;
					}
					else
					{
						InnerList[i] = region;
					}
				}
			}
		}

		internal void SubtractSpans(int index, int count)
		{
			if (InnerList.Count != 0)
			{
				for (int i = 0; i < InnerList.Count; i++)
				{
					Geometry3.Extent region = (Geometry3.Extent)InnerList[i];
					bool removed = false;
					// Same walk as SubtractCells, but ShiftColumns moves blocks along columns.
					region = SheetRanges.RangeOperations.ShiftColumns(region, index, count, ref removed);
					if (removed)
					{
						InnerList.RemoveAt(i);
						i--;
					}
					else
					{
						InnerList[i] = region;
					}
				}
			}
		}

		internal bool Contains(int row, int column)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				Geometry3.Extent region = (Geometry3.Extent)InnerList[i];
				// Bounds are inclusive on every side: a block over rows 2–4 and columns 1–3 holds
				// (4,3) but not (5,3).
				if (region.RowStart <= row && region.RowEnd >= row && region.ColumnStart <= column && region.ColumnEnd >= column)
				{
					return true;
				}
			}
			return false;
		}

		public global::Ranges2.Range2 GetRangeAt(Spreadsheet5.Worksheet2 sheet, int row, int column)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				Geometry3.Extent region = (Geometry3.Extent)InnerList[i];
				if (region.RowStart <= row && region.RowEnd >= row && region.ColumnStart <= column && region.ColumnEnd >= column)
				{
					// Sizes are end minus start plus one, so rows 2–4 give a height of 3. Null is
					// returned when no block holds the cell.
					return sheet.CreateRange(region.RowStart, region.ColumnStart, region.RowEnd - region.RowStart + 1, region.ColumnEnd - region.ColumnStart + 1);
				}
			}
			return null;
		}

		public void RemoveRegion(int row, int column, int rowCount, int columnCount)
		{
			// A zero count in either direction falls through to the ArgumentException at the end.
			if (rowCount != 0 && columnCount != 0)
			{
				App.Spreadsheet.WorkbookUtilities.ValidateCellRange(row, column, row + rowCount - 1, column + columnCount - 1);
				// For a single cell, the first block containing it is removed, whatever the size
				// of that block.
				if (rowCount == 1 && columnCount == 1)
				{
					for (int i = 0; i < InnerList.Count; i++)
					{
						Geometry3.Extent region = (Geometry3.Extent)InnerList[i];
						if (region.RowStart <= row && region.RowEnd >= row && region.ColumnStart <= column && region.ColumnEnd >= column)
						{
							InnerList.RemoveAt(i);
							return;
						}
					}
					return;
				}
				// For a larger area, only a block with exactly these bounds is removed. If none
				// matches, the list is left unchanged and no error is raised.
				for (int j = 0; j < InnerList.Count; j++)
				{
					Geometry3.Extent candidate = (Geometry3.Extent)InnerList[j];
					if (candidate.RowStart == row && candidate.RowEnd == row + rowCount - 1 && candidate.ColumnStart == column && candidate.ColumnEnd == column + columnCount - 1)
					{
						InnerList.RemoveAt(j);
						return;
					}
				}
				return;
			}
			throw new ArgumentException(Config2.FeatureFlags.atbh(220334));
		}

		public void InsertRegion(Spreadsheet5.Worksheet2 sheet, int row, int column, int rowCount, int columnCount)
		{
			if (rowCount != 0 && columnCount != 0)
			{
				App.Spreadsheet.WorkbookUtilities.ValidateCellRange(row, column, row + rowCount - 1, column + columnCount - 1);
				// Ends are inclusive: row 3 with rowCount 2 covers rows 3–4.
				Geometry3.Extent region = default(Geometry3.Extent);
				region.RowStart = row;
				region.ColumnStart = column;
				region.RowEnd = row + rowCount - 1;
				region.ColumnEnd = column + columnCount - 1;
				for (int i = 0; i < InnerList.Count; i++)
				{
					Geometry3.Extent existing = (Geometry3.Extent)InnerList[i];
					object intersection = SheetRanges.RangeOperations.Intersect(region, existing);
					if (intersection != null)
					{
						Geometry3.Extent overlap = (Geometry3.Extent)intersection;
						// If the overlap differs from the existing block, that block sticks out
						// past the new one. This is a partial overlap, and it throws InvalidMerge
						// with both blocks' addresses in the message. A block lying wholly inside
						// the new one is dropped instead, with i stepped back.
						if (overlap.RowStart != existing.RowStart || overlap.ColumnStart != existing.ColumnStart || overlap.RowEnd != existing.RowEnd || overlap.ColumnEnd != existing.ColumnEnd)
						{
							StringBuilder message = new StringBuilder();
							message.Append(Config2.FeatureFlags.atbh(220422));
							message.Append(App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(region.RowStart, region.ColumnStart));
							message.Append(':');
							message.Append(App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(region.RowEnd, region.ColumnEnd));
							message.Append(Config2.FeatureFlags.atbh(220456));
							message.Append(App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(existing.RowStart, existing.ColumnStart));
							message.Append(':');
							message.Append(App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(existing.RowEnd, existing.ColumnEnd));
							message.Append(Config2.FeatureFlags.atbh(220542));
							throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidMerge, message.ToString());
						}
						InnerList.RemoveAt(i--);
					}
				}
				bool valueTaken = false;
				// The top-left cell is resolved before the scan, so values can be copied into it
				// from any cell found later.
				Evaluation2.Cell target = sheet.ResolveCell(row, column, false);
				for (int r = row; r < row + rowCount; r++)
				{
					// Rows for which the store returns no run are skipped.
					App.Sequencing.EventList cells = sheet.CellStore().FindOrInsertRun(r, true, false);
					if (cells == null)
					{
						continue;
					}
					for (int c = column; c < column + columnCount; c++)
					{
						Evaluation2.Cell cell = cells.TryFindEvent(c);
						if (cell == null || cell.GetKind() == atb.CellType.Blank)
						{
							continue;
						}
						// The first non-blank cell in row-major order gives its value and style to
						// the top-left cell. When that cell is the top-left cell itself, nothing
						// is copied. Kinds other than Integer, Double and Text copy only the
						// style.
						if (!valueTaken)
						{
							if (cell != target)
							{
								switch (cell.GetKind())
								{
								case atb.CellType.Integer:
									target.SetIntValue(cell.GetIntValue());
									break;
								case atb.CellType.Double:
									target.SetDoubleValue(cell.GetDoubleValue());
									break;
								case atb.CellType.Text:
									if (cell.IsRichText())
									{
										target.CloneRichText(cell, null);
									}
									else
									{
										target.SetText(cell.GetFormattedText());
									}
									break;
								}
								target.SetStoredStyleIndex(cell.ComputeStyleIndex());
							}
							valueTaken = true;
						}
						// Every non-blank cell except the top-left one is cleared, so only the
						// top-left cell keeps a value.
						if (r != row || c != column)
						{
							cell.SetText(null);
						}
					}
				}
				// The block is added only after every overlapping block has been removed or has
				// caused an exception.
				InnerList.Add(region);
				return;
			}
			throw new ArgumentException(Config2.FeatureFlags.atbh(220598));
		}

		public void MergeRegion(Spreadsheet5.Worksheet2 sheet, int row, int column, int rowCount, int columnCount, bool checkOverlap, bool extendOverlap)
		{
			if (rowCount != 0 && columnCount != 0)
			{
				App.Spreadsheet.WorkbookUtilities.ValidateCellRange(row, column, row + rowCount - 1, column + columnCount - 1);
				Geometry3.Extent region = default(Geometry3.Extent);
				region.RowStart = row;
				region.ColumnStart = column;
				region.RowEnd = row + rowCount - 1;
				region.ColumnEnd = column + columnCount - 1;
				// With checkOverlap false, the block is added without looking at existing ones, so
				// overlapping blocks can coexist.
				if (checkOverlap)
				{
					for (int i = 0; i < InnerList.Count; i++)
					{
						Geometry3.Extent existing = (Geometry3.Extent)InnerList[i];
						object intersection = SheetRanges.RangeOperations.Intersect(region, existing);
						if (intersection == null)
						{
							continue;
						}
						Geometry3.Extent overlap = (Geometry3.Extent)intersection;
						// A block wholly inside the new one is simply dropped.
						if (overlap.RowStart == existing.RowStart && overlap.ColumnStart == existing.ColumnStart && overlap.RowEnd == existing.RowEnd && overlap.ColumnEnd == existing.ColumnEnd)
						{
							InnerList.RemoveAt(i--);
							continue;
						}
						if (!extendOverlap)
						{
							StringBuilder message = new StringBuilder();
							message.Append(Config2.FeatureFlags.atbh(220686));
							message.Append(App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(region.RowStart, region.ColumnStart));
							message.Append(':');
							message.Append(App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(region.RowEnd, region.ColumnEnd));
							message.Append(Config2.FeatureFlags.atbh(220720));
							message.Append(App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(existing.RowStart, existing.ColumnStart));
							message.Append(':');
							message.Append(App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(existing.RowEnd, existing.ColumnEnd));
							message.Append(Config2.FeatureFlags.atbh(220806));
							throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidMerge, message.ToString());
						}
						// The block grows to the bounding box of both blocks. For example, new
						// rows 2–4 and columns 1–2 with an existing block over rows 3–6 and
						// columns 2–5 gives rows 2–6 and columns 1–5.
						if (region.RowStart > existing.RowStart)
						{
							region.RowStart = existing.RowStart;
						}
						if (region.ColumnStart > existing.ColumnStart)
						{
							region.ColumnStart = existing.ColumnStart;
						}
						if (region.ColumnEnd < existing.ColumnEnd)
						{
							region.ColumnEnd = existing.ColumnEnd;
						}
						if (region.RowEnd < existing.RowEnd)
						{
							region.RowEnd = existing.RowEnd;
						}
						InnerList.RemoveAt(i);
						// The grown block may now reach blocks already passed, so scan again.
						i = -1;
					}
				}
				bool valueTaken = false;
				// This cell scan walks the original row, column and counts, not the grown bounds
				// that are appended below.
				for (int r = row; r < row + rowCount; r++)
				{
					App.Sequencing.EventList cells = sheet.CellStore().FindOrInsertRun(r, true, false);
					if (cells == null)
					{
						continue;
					}
					for (int c = column; c < column + columnCount; c++)
					{
						Evaluation2.Cell cell = cells.TryFindEvent(c);
						if (cell == null || cell.GetKind() == atb.CellType.Blank)
						{
							continue;
						}
						if (!valueTaken)
						{
							if (r != row || c != column)
							{
								// The top-left cell is only resolved when the first non-blank cell
								// lies elsewhere.
								Evaluation2.Cell target = sheet.ResolveCell(row, column, false);
								switch (cell.GetKind())
								{
								case atb.CellType.Integer:
									target.SetIntValue(cell.GetIntValue());
									break;
								case atb.CellType.Double:
									target.SetDoubleValue(cell.GetDoubleValue());
									break;
								case atb.CellType.Text:
									if (cell.IsRichText())
									{
										target.CloneRichText(cell, null);
									}
									else
									{
										target.SetText(cell.GetFormattedText());
									}
									break;
								}
								target.SetStoredStyleIndex(cell.ComputeStyleIndex());
							}
							valueTaken = true;
						}
						if (r != row || c != column)
						{
							cell.SetText(null);
						}
					}
				}
				InnerList.Add(region);
				return;
			}
			throw new ArgumentException(Config2.FeatureFlags.atbh(220862));
		}

		internal ArrayList ToArrayList()
		{
			ArrayList result = new ArrayList();
			// The result is a separate list, so adding to it or removing from it leaves this list
			// unchanged.
			result.AddRange(InnerList);
			return result;
		}

		internal void ClampToLimits()
		{
			// The list is walked backwards so that RemoveAt does not shift entries that have not
			// been visited yet.
			for (int i = InnerList.Count - 1; i >= 0; i--)
			{
				Geometry3.Extent region = (Geometry3.Extent)InnerList[i];
				// Blocks that start past row 65535 or column 255 are removed, and the rest have
				// their ends cut to those limits. For example, rows 65530–70000 and columns
				// 250–300 become rows 65530–65535 and columns 250–255.
				if (region.RowStart <= 65535 && region.ColumnStart <= 255)
				{
					if (region.RowEnd > 65535)
					{
						region.RowEnd = 65535;
						if (region.ColumnEnd > 255)
						{
							region.ColumnEnd = 255;
						}
						InnerList[i] = region;
						continue;
					}
					if (region.ColumnEnd > 255)
					{
						region.ColumnEnd = 255;
						InnerList[i] = region;
					}
				}
				else
				{
					InnerList.RemoveAt(i);
				}
			}
		}

		internal void DeleteRows(Geometry3.Extent area, int count)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				Geometry3.Extent region = (Geometry3.Extent)InnerList[i];
				// A block to the right of the area and within its row span moves left by count
				// columns. A block wholly inside the area is removed, and all others stay put. For
				// example, with area rows 1–10, columns 2–4 and count 3, a block over rows 2–3 and
				// columns 6–7 moves to columns 3–4.
				if (region.ColumnStart > area.ColumnEnd)
				{
					if (region.RowStart >= area.RowStart && region.RowEnd <= area.RowEnd)
					{
						region.ColumnStart -= count;
						region.ColumnEnd -= count;
						InnerList[i] = region;
					}
				}
				else if (region.RowStart >= area.RowStart && region.RowEnd <= area.RowEnd && region.ColumnStart >= area.ColumnStart && region.ColumnEnd <= area.ColumnEnd)
				{
					InnerList.RemoveAt(i);
					i--;
				}
			}
		}

		internal void DeleteColumns(Geometry3.Extent area, int count)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				Geometry3.Extent region = (Geometry3.Extent)InnerList[i];
				// A block below the area and within its column span moves up by count rows. A
				// block wholly inside the area is removed.
				if (region.RowStart > area.RowEnd)
				{
					if (region.ColumnStart >= area.ColumnStart && region.ColumnEnd <= area.ColumnEnd)
					{
						region.RowStart -= count;
						region.RowEnd -= count;
						InnerList[i] = region;
					}
				}
				else if (region.RowStart >= area.RowStart && region.RowEnd <= area.RowEnd && region.ColumnStart >= area.ColumnStart && region.ColumnEnd <= area.ColumnEnd)
				{
					InnerList.RemoveAt(i);
					i--;
				}
			}
		}

		internal void InsertRows(Geometry3.Extent area, int count)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				Geometry3.Extent region = (Geometry3.Extent)InnerList[i];
				// A block starting at or after the area's last column and within its row span
				// moves right by count. For example, with area columns 2–4 and count 2, a block at
				// columns 4–5 moves to columns 6–7.
				if (area.ColumnEnd <= region.ColumnStart && region.RowStart >= area.RowStart && region.RowEnd <= area.RowEnd)
				{
					region.ColumnStart += count;
					region.ColumnEnd += count;
					InnerList[i] = region;
				}
			}
		}

		internal void InsertColumns(Geometry3.Extent area, int count)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				Geometry3.Extent region = (Geometry3.Extent)InnerList[i];
				// A block starting at or below the area's last row and within its column span
				// moves down by count rows.
				if (area.RowEnd <= region.RowStart && region.ColumnStart >= area.ColumnStart && region.ColumnEnd <= area.ColumnEnd)
				{
					region.RowStart += count;
					region.RowEnd += count;
					InnerList[i] = region;
				}
			}
		}

		internal void AppendRegionsFrom(RegionList source, int sourceColumn, int targetColumn, int columnCount)
		{
			for (int i = 0; i < source.Count; i++)
			{
				Geometry3.Extent region = source.GetRegion(i);
				// Only blocks wholly inside the source columns are copied. Each is shifted so that
				// sourceColumn lands on targetColumn, and rows are kept. For example, with
				// sourceColumn 2, targetColumn 10 and columnCount 3, columns 3–4 become 11–12.
				if (region.ColumnStart >= sourceColumn && region.ColumnEnd <= sourceColumn + columnCount - 1)
				{
					Geometry3.Extent copy = default(Geometry3.Extent);
					copy.RowStart = region.RowStart;
					copy.RowEnd = region.RowEnd;
					copy.ColumnStart = targetColumn + region.ColumnStart - sourceColumn;
					copy.ColumnEnd = copy.ColumnStart + region.ColumnEnd - region.ColumnStart;
					InnerList.Add(copy);
				}
			}
		}

		internal void CloneRegions(RegionList source)
		{
			for (int i = 0; i < source.Count; i++)
			{
				Geometry3.Extent region = source.GetRegion(i);
				// Each entry is duplicated through Extent.Copy before it is added.
				Geometry3.Extent copy = Geometry3.Extent.Copy(region);
				InnerList.Add(copy);
			}
		}

		internal void MoveRegions(RegionList source, int sourceRow, int targetRow, int rowCount)
		{
			int count = source.Count;
			Geometry3.Extent lastAdded = default(Geometry3.Extent);
			for (int i = 0; i < count; i++)
			{
				Geometry3.Extent region = source.GetRegion(i);
				// This test fails while lastAdded still has all bounds at zero. After that, a
				// source block within lastAdded's row span is removed from this list, namely the
				// first entry that equals it.
				if (lastAdded.RowStart > 0 || lastAdded.RowEnd > 0 || lastAdded.ColumnStart > 0 || lastAdded.ColumnEnd > 0)
				{
					if (region.RowStart >= lastAdded.RowStart && region.RowEnd <= lastAdded.RowEnd)
					{
						InnerList.Remove(region);
					}
				}
				// A block wholly inside the source rows is added here, moved to keep its offset
				// from targetRow, with columns unchanged. For example, with sourceRow 5 and
				// targetRow 20, rows 6–7 become rows 21–22.
				if (region.RowStart >= sourceRow && region.RowEnd < sourceRow + rowCount)
				{
					Geometry3.Extent moved = default(Geometry3.Extent);
					int offset = region.RowStart - sourceRow;
					int height = region.RowEnd - region.RowStart;
					moved.RowStart = targetRow + offset;
					moved.RowEnd = moved.RowStart + height;
					moved.ColumnStart = region.ColumnStart;
					moved.ColumnEnd = region.ColumnEnd;
					InnerList.Add(moved);
					lastAdded = moved;
				}
			}
		}

		internal void OffsetRegions(Geometry3.Extent source, int rowCount, int columnCount, int targetRow, int targetColumn)
		{
			for (int i = 0; i < Count; i++)
			{
				Geometry3.Extent region = GetRegion(i);
				// A block wholly inside the source area moves by the target start minus the source
				// start. For example, a source starting at (1,1) and a target at (11,3) move rows
				// 2–3 and columns 1–2 to rows 12–13 and columns 3–4.
				if (source.RowStart <= region.RowStart && source.RowEnd >= region.RowEnd && source.ColumnStart <= region.ColumnStart && source.ColumnEnd >= region.ColumnEnd)
				{
					region.RowStart = region.RowStart + (targetRow - source.RowStart);
					region.RowEnd = region.RowEnd + (targetRow - source.RowStart);
					region.ColumnStart = region.ColumnStart + (targetColumn - source.ColumnStart);
					region.ColumnEnd = region.ColumnEnd + (targetColumn - source.ColumnStart);
					InnerList[i] = region;
				}
				else if (targetRow <= region.RowStart && targetRow + rowCount - 1 >= region.RowEnd && targetColumn <= region.ColumnStart && targetColumn + columnCount - 1 >= region.ColumnEnd)
				{
					InnerList.RemoveAt(i--);
				}
			}
		}
	}
}
