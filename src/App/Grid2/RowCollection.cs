/*
 * Keeps an ordered list of ClipRegion entries for one owning sheet, each entry holding Extent
 * rectangles in Rects and a set of CellValue items, and rewrites them when cells are copied or
 * merged and when rows or columns are inserted, removed or shifted. Copy methods build new entries
 * owned by this collection, while edit methods change Rects lists in place, split an entry into
 * several when its rectangles must move apart, and drop entries left with no rectangles. After
 * rectangles move, each item's encoded formula and value bytes are passed to PayloadCodec with the
 * entry's old and new top-left anchor. Items copied into new entries take successive values of the
 * owner's scrollPosition counter as style indexes, so that counter is state shared by every
 * splitting method.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Spreadsheet3;
using Geometry3;
using Clipping;
using Display2;
using SheetRanges;
using App.Spreadsheet2;
using Serialization2;
using acx;
using aem;
using mt;

namespace App.Grid2
{
	/// <summary>
	/// Collection of regions, each holding a set of cell ranges and the items that apply to them
	/// </summary>
	[DefaultMember("Item"), 
	ComVisible(true)]
	public class RowCollection : CollectionBase
	{
		/// <summary>
		/// The owning sheet; its scrollPosition is read, copied and advanced as the style-index
		/// counter, and its book supplies the layout flag used when shifting.
		/// </summary>
		internal Sheet Owner;

		/// <summary>
		/// Create a new instance
		/// </summary>
		/// <param name="owner">The sheet that owns this collection</param>
		internal RowCollection(Sheet owner)
		{
			Owner = owner;
		}

		/// <summary>
		/// Remove any regions that are wholly covered by the specified area
		/// </summary>
		public void RemoveCovered(int row, int column, int rowEnd, int columnEnd)
		{
			// Count is re-read on each pass because removals shrink the list.
			for (int i = 0; i < Count; i++)
			{
				ClipRegion each = GetEntry(i);
				// When Subtract reports true for the area the entry is removed, and i is stepped
				// back so the entry that slides into its place is still checked.
				if (each.Subtract(row, column, rowEnd, columnEnd))
					InnerList.RemoveAt(i--);
			}
		}

		/// <summary>
		/// Copy the regions of another collection into this one
		/// </summary>
		/// <param name="source">The collection to copy from</param>
		public void CopyFrom(RowCollection source)
		{
			// The counter is taken over from the source sheet before copying; existing entries are
			// kept and the copies are appended after them.
			Owner.scrollPosition = source.Owner.scrollPosition;
			for (int i = 0; i < source.Count; i++)
			{
				ClipRegion val = new ClipRegion(this);
				// A null state is passed, which is the only difference from CopyFromWithTransform.
				val.CopyWithClip(source.GetEntry(i), null);
				InnerList.Add(val);
			}
		}

		/// <summary>
		/// Copy the regions of another collection into this one, applying the given display state
		/// </summary>
		/// <param name="source">The collection to copy from</param>
		/// <param name="state">Display state passed to each copy</param>
		internal void CopyFromWithTransform(RowCollection source, DisplayState state)
		{
			Owner.scrollPosition = source.Owner.scrollPosition;
			for (int i = 0; i < source.Count; i++)
			{
				ClipRegion val = new ClipRegion(this);
				val.CopyWithClip(source.GetEntry(i), state);
				InnerList.Add(val);
			}
		}

		/// <summary>
		/// Copy the parts of the source regions lying inside one area to the same position relative to another area
		/// </summary>
		/// <param name="source">The collection to copy from</param>
		/// <param name="from">The area copied from</param>
		/// <param name="to">The area copied to</param>
		/// <param name="state">Display state</param>
		/// <param name="skip">If true, nothing is copied</param>
		internal void CopyRegion(RowCollection source, Extent from, Extent to, DisplayState state, bool skip)
		{
			if (skip)
				return;
			// Each source rectangle is intersected with the from area, and only the overlapping
			// part is moved, keeping its offset inside the area. Example: from starts at row 10,
			// column 1 and to starts at row 30, column 8; an overlap of rows 12..14, columns 2..3
			// lands at rows 32..34, columns 9..10.
			for (int i = 0; i < source.Count; i++)
			{
				ClipRegion region = source.GetEntry(i);
				// The count is read once, so when source is this collection, rectangles merged
				// into the same list during the loop are not visited again.
				int rectCount = region.Rects.Count;
				for (int j = 0; j < rectCount; j++)
				{
					Extent rect = (Extent)region.Rects[j];
					object overlap = RangeOperations.Intersect(rect, from);
					if (overlap != null)
					{
						rect = (Extent)overlap;
						Extent moved = new Extent();
						moved.RowStart = rect.RowStart - from.RowStart + to.RowStart;
						moved.ColumnStart = rect.ColumnStart - from.ColumnStart + to.ColumnStart;
						moved.RowEnd = rect.RowEnd - rect.RowStart + moved.RowStart;
						moved.ColumnEnd = rect.ColumnEnd - rect.ColumnStart + moved.ColumnStart;
						// Copying within one collection adds the moved rectangle to the same
						// entry; copying from another collection creates a new entry per moved
						// rectangle.
						if (source == this)
							RangeOperations.AddAndMerge(region.Rects, moved);
						else
						{
							ClipRegion copy = new ClipRegion(this);
							copy.CopyWithRect(region, moved);
							InnerList.Add(copy);
						}
					}
				}
			}
		}

		/// <summary>
		/// Get the region at the given position
		/// </summary>
		public ClipRegion GetEntry(int index)
		{
			return (ClipRegion)InnerList[index];
		}

		/// <summary>
		/// Add a new empty region
		/// </summary>
		/// <returns>The index of the new region</returns>
		public int AddEntry()
		{
			InnerList.Add(new ClipRegion(this));
			return Count - 1;
		}

		/// <summary>
		/// Add an existing region
		/// </summary>
		/// <returns>The index of the region</returns>
		internal int AddExistingEntry(ClipRegion region)
		{
			InnerList.Add(region);
			return Count - 1;
		}

		// The readers, writers and sheet code reach this collection under these names as well.
		internal Sheet whh { get { return Owner; } }
		/// <summary>
		/// These members forward their arguments unchanged to the methods named in their bodies.
		/// </summary>
		internal ClipRegion GetAt(int index) { return GetEntry(index); }
		internal ClipRegion GetItem(int index) { return GetEntry(index); }
		internal void CopyRowsFrom(RowCollection source, int start, int target, int count) { ShiftRegion(source, start, target, count); }
		internal void ShiftRows(int start, int count) { DeleteRowRange(start, count); }
		internal void ShiftColumns(int start, int count) { DeleteColumnRange(start, count); }
		internal void OnRangeShifted(Extent range, int count, BoundsSource source, Sheet sheet, bool flag) { ApplyByOperation(range, count, source, sheet, flag); }

		/// <summary>
		/// Extend the first region containing a cell so that it also covers the target cell
		/// </summary>
		internal void MergeCell(int row, int column, int targetRow, int targetColumn)
		{
			// Only the first entry with a rectangle containing (row, column) is changed; if none
			// contains it, nothing happens.
			for (int i = 0; i < Count; i++)
			{
				ClipRegion region = GetEntry(i);
				bool found = false;
				foreach (Extent each in region.Rects)
				{
					if (row >= each.RowStart && row <= each.RowEnd && column >= each.ColumnStart && column <= each.ColumnEnd)
					{
						found = true;
						break;
					}
				}
				if (!found)
					continue;
				// Rectangles are scanned from last to first; the first one that already holds the
				// target, or that can grow by one cell to reach it, ends the call.
				for (int index = region.RectCount() - 1; index >= 0; index--)
				{
					Extent rect = (Extent)region.Rects[index];
					if (targetRow >= rect.RowStart && targetRow <= rect.RowEnd)
					{
						if (targetColumn >= rect.ColumnStart && targetColumn <= rect.ColumnEnd)
							return;
						// A one-row rectangle is widened by one column when the target sits
						// directly left or right of it in the same row.
						if (rect.RowStart == rect.RowEnd)
						{
							if (targetColumn == rect.ColumnStart - 1)
							{
								rect.ColumnStart = rect.ColumnStart - 1;
								region.Rects[index] = rect;
								return;
							}
							if (targetColumn == rect.ColumnEnd + 1)
							{
								rect.ColumnEnd = rect.ColumnEnd + 1;
								region.Rects[index] = rect;
								return;
							}
						}
					}
					// A one-column rectangle in the target's column is lengthened by one row when
					// the target sits directly above or below it.
					if (rect.ColumnStart == rect.ColumnEnd && targetColumn == rect.ColumnStart)
					{
						if (targetRow == rect.RowStart - 1)
						{
							rect.RowStart = rect.RowStart - 1;
							region.Rects[index] = rect;
							return;
						}
						if (targetRow == rect.RowEnd + 1)
						{
							rect.RowEnd = rect.RowEnd + 1;
							region.Rects[index] = rect;
							return;
						}
					}
				}
				// No rectangle could absorb the target, so a one-cell rectangle for it is inserted
				// at the front of the list.
				Extent cell = new Extent();
				cell.RowStart = targetRow;
				cell.ColumnStart = targetColumn;
				cell.RowEnd = targetRow;
				cell.ColumnEnd = targetColumn;
				region.Rects.Insert(0, cell);
				return;
			}
		}

		/// <summary>
		/// Carry the rows of a span over to a target position
		/// </summary>
		/// <param name="source">The collection holding the rows</param>
		/// <param name="start">First row of the span</param>
		/// <param name="target">Target row</param>
		/// <param name="count">Number of rows</param>
		internal void ShiftRegion(RowCollection source, int start, int target, int count)
		{
			// Copying from another collection adds new shifted entries; shifting within this
			// collection grows the existing rectangles instead, with a separate path for a single
			// row.
			if (source != this)
			{
				for (int i = 0; i < source.Count; i++)
				{
					ClipRegion region = source.GetEntry(i);
					CopyShiftedEntry(region, start, target, count);
				}
				return;
			}
			if (count == 1)
			{
				for (int i = 0; i < Count; i++)
				{
					ClipRegion region = GetEntry(i);
					ExtendSingleRow(region.Rects, start, target);
				}
				return;
			}
			for (int i = 0; i < Count; i++)
			{
				ClipRegion region = GetEntry(i);
				ExtendShiftedRows(region.Rects, start, target, count);
			}
		}

		/// <summary>
		/// Each rectangle is clipped to the row span and placed at target plus its offset below
		/// start (0 if it begins above start), keeping the clipped height and its columns. Example:
		/// start 5, rect rows 7..9 clipped to 7..8 and target 20 gives rows 22..23.
		/// </summary>
		private void CopyShiftedEntry(ClipRegion region, int start, int target, int count)
		{
			ArrayList rects = region.Rects;
			ArrayList shifted = new ArrayList();
			for (int i = rects.Count - 1; i >= 0; i--)
			{
				Extent rect = (Extent)rects[i];
				object clipped = RangeOperations.ClipToRowSpan(rect, start, count);
				if (clipped != null)
				{
					Extent span = (Extent)clipped;
					int offset = rect.RowStart - start;
					if (offset < 0)
						offset = 0;
					int newStart = target + offset;
					int height = span.RowEnd - span.RowStart + 1;
					Extent moved = new Extent();
					moved.RowStart = newStart;
					moved.RowEnd = newStart + height - 1;
					moved.ColumnStart = rect.ColumnStart;
					moved.ColumnEnd = rect.ColumnEnd;
					shifted.Add(moved);
				}
			}
			// A new entry is added only when at least one rectangle met the span.
			if (shifted.Count != 0)
			{
				ClipRegion copy = new ClipRegion(this);
				copy.CopyWithRects(region, shifted);
				InnerList.Add(copy);
			}
		}

		/// <summary>
		/// Only the last rectangle, scanning backwards, that meets the row span is changed; the
		/// method returns after it.
		/// </summary>
		private void ExtendShiftedRows(ArrayList rects, int start, int target, int count)
		{
			for (int index = rects.Count - 1; index >= 0; index--)
			{
				Extent rect = (Extent)rects[index];
				object clipped = RangeOperations.ClipToRowSpan(rect, start, count);
				if (clipped == null)
					continue;
				Extent span = (Extent)clipped;
				int spanEnd = span.RowEnd;
				int offset = rect.RowStart - start;
				if (offset < 0)
					offset = 0;
				int newStart = target + offset;
				// The target begins right after the span, so the rectangle is stretched downward.
				// Example: start 5, count 3, a clip of rows 5..7 and target 8 give newStart 8 + 7
				// - 5 = 10, so RowEnd becomes 10.
				if (newStart == spanEnd + 1)
				{
					newStart = newStart + spanEnd - start;
					if (newStart > rect.RowEnd)
					{
						rect.RowEnd = newStart;
						rects[index] = rect;
					}
					return;
				}
				// The span begins within count rows after the target, so the rectangle is
				// stretched upward to begin at the target. Example: start 5, count 3, target 2
				// gives newStart 2, and 5 lies in 3..5.
				if (start >= newStart + 1 && start <= newStart + count)
				{
					if (newStart < rect.RowStart)
					{
						rect.RowStart = newStart;
						rects[index] = rect;
					}
					return;
				}
				// Otherwise a separate rectangle of the clipped height is appended at the target
				// with the same columns.
				int height = spanEnd - span.RowStart + 1;
				Extent added = new Extent();
				added.RowStart = newStart;
				added.RowEnd = newStart + height - 1;
				added.ColumnStart = rect.ColumnStart;
				added.ColumnEnd = rect.ColumnEnd;
				rects.Add(added);
				return;
			}
		}

		/// <summary>
		/// Works on the last rectangle containing sourceRow and returns after handling it.
		/// </summary>
		private void ExtendSingleRow(ArrayList rects, int sourceRow, int targetRow)
		{
			for (int index = rects.Count - 1; index >= 0; index--)
			{
				Extent rect = (Extent)rects[index];
				if (rect.RowStart > sourceRow || rect.RowEnd < sourceRow)
					continue;
				if (rect.RowStart <= targetRow && rect.RowEnd >= targetRow)
					return;
				// The target row lies directly above or below the rectangle, so it grows by one
				// row to take it in.
				if (rect.RowStart == targetRow + 1)
				{
					rect.RowStart = rect.RowStart - 1;
					rects[index] = rect;
					return;
				}
				if (rect.RowEnd == targetRow - 1)
				{
					rect.RowEnd = rect.RowEnd + 1;
					rects[index] = rect;
					return;
				}
				// The other rectangles are then checked: one already holding the target ends the
				// call, and one adjacent to it is grown by a row.
				for (int other = rects.Count - 1; other >= 0; other--)
				{
					if (other == index)
						continue;
					Extent next = (Extent)rects[other];
					if (next.RowStart <= targetRow && next.RowEnd >= targetRow)
						return;
					if (next.RowStart == targetRow + 1)
					{
						next.RowStart = next.RowStart - 1;
						rects[other] = next;
						return;
					}
					if (next.RowEnd == targetRow - 1)
					{
						next.RowEnd = next.RowEnd + 1;
						rects[other] = next;
						return;
					}
				}
				// No rectangle can take the target row, so a one-row rectangle with the source
				// rectangle's columns is appended.
				Extent row = new Extent();
				row.RowStart = targetRow;
				row.RowEnd = targetRow;
				row.ColumnStart = rect.ColumnStart;
				row.ColumnEnd = rect.ColumnEnd;
				rects.Add(row);
				return;
			}
		}

		/// <summary>
		/// Split a region into one region per run, copying its items to each
		/// </summary>
		/// <param name="region">The region to split</param>
		/// <param name="runs">The ranges, the first of which stays in the region</param>
		internal void SplitRuns(ClipRegion region, ArrayList runs)
		{
			// Runs from the last down to index 1 each get a new entry carrying IsComplex and a
			// copy of every item; run 0 is left for the original entry.
			for (int i = runs.Count - 1; i > 0; i--)
			{
				int index = AddEntry();
				ClipRegion entry = GetEntry(index);
				entry.IsComplex = region.IsComplex;
				entry.Rects.Add(runs[i]);
				for (int j = 0; j < region.ItemCount(); j++)
				{
					CellValue value = new CellValue(entry);
					value.CopyFrom(region.GetItem(j), null);
					// Each copied item takes the counter's current value and advances it by one,
					// so copies never share a style index.
					value.SetStyleIndex(Owner.scrollPosition++);
					entry.AddItemRef(value);
				}
			}
			// The original entry ends with run 0 as its only rectangle.
			region.Rects.Clear();
			region.Rects.Add(runs[0]);
		}

		/// <summary>
		/// Move every range but the first of a region into a region of its own
		/// </summary>
		internal void NormalizeEntry(ClipRegion region)
		{
			// Works from the last rectangle down to index 1, so RemoveAt(i) never shifts a
			// rectangle still to be visited; afterwards the entry holds only its first rectangle.
			ArrayList rects = region.Rects;
			for (int i = rects.Count - 1; i > 0; i--)
			{
				int index = AddEntry();
				ClipRegion entry = GetEntry(index);
				entry.IsComplex = region.IsComplex;
				Extent rect = (Extent)rects[i];
				// The new entry gets a field-by-field copy of the rectangle rather than the stored
				// one.
				Extent copy = new Extent();
				copy.RowStart = rect.RowStart;
				copy.ColumnStart = rect.ColumnStart;
				copy.ColumnEnd = rect.ColumnEnd;
				copy.RowEnd = rect.RowEnd;
				entry.Rects.Add(copy);
				for (int j = 0; j < region.ItemCount(); j++)
				{
					CellValue value = new CellValue(entry);
					value.CopyFrom(region.GetItem(j), null);
					value.SetStyleIndex(Owner.scrollPosition++);
					entry.AddItemRef(value);
				}
				rects.RemoveAt(i);
			}
			// Once split off, the original entry's items have their formula and value text set to
			// null.
			for (int j = 0; j < region.ItemCount(); j++)
			{
				region.GetItem(j).FormulaText = null;
				region.GetItem(j).ValueText = null;
			}
		}

		/// <summary>
		/// Shift the regions for an edit of the given kind
		/// </summary>
		internal void ApplyByOperation(Extent range, int count, BoundsSource source, Sheet sheet, bool flag)
		{
			// Any source other than Column or Row leaves the collection unchanged.
			switch (source)
			{
				case BoundsSource.Column:
					ShiftColumnsInRange(range, count, sheet, flag);
					return;
				case BoundsSource.Row:
					ShiftRowsInRange(range, count, sheet, flag);
					return;
			}
		}

		/// <summary>
		/// For each item, the formula bytes and, when the value kind is General or Custom, the
		/// value bytes are passed to PayloadCodec with the old and new anchor, then stored back
		/// through the setters.
		/// </summary>
		private void UpdateItemPayloads(ClipRegion region, Extent range, int count, BoundsSource source, Sheet sheet, bool flag, int oldRow, int oldColumn, int newRow, int newColumn)
		{
			for (int i = 0; i < region.ItemCount(); i++)
			{
				CellValue value = region.GetItem(i);
				if (value.GetFormulaBytes() != null)
				{
					byte[] formula = value.GetFormulaBytes();
					PayloadCodec.DispatchSegmentWrite(range, count, source, sheet, flag, formula, -1, formula.Length, oldRow, oldColumn, newRow, newColumn);
					value.SetFormulaBytes(formula);
				}
				if (value.GetValueKind() == DataType.General || value.GetValueKind() == DataType.Custom)
				{
					if (value.GetValueBytes() != null)
					{
						byte[] data = value.GetValueBytes();
						PayloadCodec.DispatchSegmentWrite(range, count, source, sheet, flag, data, -1, data.Length, oldRow, oldColumn, newRow, newColumn);
						value.SetValueBytes(data);
					}
				}
			}
		}

		private void ShiftColumnsInRange(Extent range, int count, Sheet sheet, bool flag)
		{
			for (int i = 0; i < Count; i++)
			{
				ClipRegion region = GetEntry(i);
				if (region.Rects == null || region.Rects.Count == 0)
					continue;
				// Overlaps is read before the rectangles are replaced, and the bounds below are
				// taken before replacing them too, giving the old anchor.
				region.RefreshAll();
				bool overlaps = region.Overlaps();
				ArrayList inside = new ArrayList();
				ArrayList outside = new ArrayList();
				// The rectangles are sorted into inside and outside lists for this column edit;
				// the layout flag of the owning workbook is passed along.
				RangeOperations.ApplyColumnShiftToList(region.Rects, Owner.Book().GetWorkbook().IsModernLayout(), range, count, inside, outside);
				int[] bounds = region.GetBounds();
				int row = bounds[0];
				int column = bounds[1];
				if (overlaps)
				{
					region.Rects.Clear();
					if (inside.Count != 0)
					{
						region.Rects.AddRange(inside);
						// Rectangles in the inside list keep the old anchor as both old and new
						// position.
						UpdateItemPayloads(region, range, count, BoundsSource.Column, sheet, flag, row, column, row, column);
						if (outside.Count != 0)
						{
							// When both lists are filled, a copy of the entry is inserted at index
							// i to take the outside rectangles, and i is advanced so the loop
							// resumes past the original entry, which now sits at i + 1.
							ClipRegion split = new ClipRegion(this);
							split.CopyFrom(region);
							region = split;
							InnerList.Insert(i, region);
							region.Rects.AddRange(outside);
							bounds = region.GetBounds();
							row = bounds[0];
							column = bounds[1];
							// Outside rectangles are given an old column of count columns left of
							// their current column.
							UpdateItemPayloads(region, range, count, BoundsSource.Column, sheet, flag, row, column - count, row, column);
							i++;
						}
					}
					else if (outside.Count != 0)
					{
						region.Rects.AddRange(outside);
						bounds = region.GetBounds();
						row = bounds[0];
						column = bounds[1];
						UpdateItemPayloads(region, range, count, BoundsSource.Column, sheet, flag, row, column - count, row, column);
					}
				}
				else
				{
					// When Overlaps is false, both lists go back into the same entry and the
					// anchor is left unchanged.
					region.Rects.Clear();
					region.Rects.AddRange(inside);
					region.Rects.AddRange(outside);
					UpdateItemPayloads(region, range, count, BoundsSource.Column, sheet, flag, row, column, row, column);
				}
			}
		}

		private void ShiftRowsInRange(Extent range, int count, Sheet sheet, bool flag)
		{
			for (int i = 0; i < Count; i++)
			{
				ClipRegion region = GetEntry(i);
				if (region.Rects == null || region.Rects.Count == 0)
					continue;
				int rectCount = region.Rects.Count;
				bool changed = false;
				region.RefreshAll();
				// Entries for which NeedsUpdate is false and Overlaps is true are first reduced to
				// one rectangle; any others are split off and appended, so this loop visits them
				// later.
				if (!region.NeedsUpdate() && region.Overlaps())
				{
					if (rectCount > 1)
						NormalizeEntry(region);
					Extent first = (Extent)region.Rects[0];
					// If subtracting the edited range breaks the first rectangle into several
					// pieces, each piece beyond the first gets its own entry.
					ArrayList pieces = RangeOperations.SubtractRange(range, first, out changed);
					if (changed && pieces != null && pieces.Count > 1)
						SplitRuns(region, pieces);
					first = (Extent)region.Rects[0];
					int oldRow = first.RowStart;
					int oldColumn = first.ColumnStart;
					int newRow = oldRow;
					int newColumn = oldColumn;
					// The anchor is recorded before the shift; when the shift changes the
					// rectangle, the list is replaced and the new anchor is read from the bounds.
					pieces = RangeOperations.SplitAndShiftRange(sheet.Book().GetWorkbook().IsModernLayout(), range, count, first, out changed);
					if (changed)
					{
						region.Rects = pieces;
						int[] bounds = region.GetBounds();
						newRow = bounds[0];
						newColumn = bounds[1];
					}
					for (int j = 0; j < region.ItemCount(); j++)
					{
						CellValue value = region.GetItem(j);
						if (value.GetFormulaBytes() != null)
						{
							byte[] formula = value.GetFormulaBytes();
							PayloadCodec.DispatchSegmentWrite(range, count, BoundsSource.Row, sheet, flag, formula, -1, formula.Length, oldRow, oldColumn, newRow, newColumn);
							value.SetFormulaBytes(formula);
						}
						if (value.GetValueKind() == DataType.General || value.GetValueKind() == DataType.Custom)
						{
							if (value.GetValueBytes() != null)
							{
								byte[] data = value.GetValueBytes();
								PayloadCodec.DispatchSegmentWrite(range, count, BoundsSource.Row, sheet, flag, data, -1, data.Length, oldRow, oldColumn, newRow, newColumn);
								value.SetValueBytes(data);
							}
						}
					}
				}
				else
				{
					// Other entries are shifted one rectangle at a time, and no item bytes are
					// rewritten.
					for (int j = 0; j < rectCount; j++)
					{
						Extent rect = (Extent)region.Rects[j];
						ArrayList pieces = RangeOperations.SplitAndShiftRange(sheet.Book().GetWorkbook().IsModernLayout(), range, count, rect, out changed);
						if (changed)
						{
							if (pieces.Count == 1)
								region.Rects[j] = pieces[0];
							else
							{
								// A rectangle that splits is removed and its pieces appended; j
								// and rectCount drop by one, so the appended pieces are not
								// shifted a second time.
								region.Rects.RemoveAt(j--);
								rectCount--;
								region.Rects.AddRange(pieces);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adjust the regions and their items for rows inserted or removed at a position
		/// </summary>
		/// <param name="start">First row affected</param>
		/// <param name="count">Number of rows</param>
		internal void DeleteRowRange(int start, int count)
		{
			for (int i = 0; i < Count; i++)
			{
				ClipRegion region = GetEntry(i);
				if (region.Rects == null || region.Rects.Count == 0)
					continue;
				region.RefreshAll();
				// An entry with several rectangles for which Overlaps is true is split first, so
				// the old row below comes from a single rectangle.
				if (region.Rects.Count > 1 && region.Overlaps())
					NormalizeEntry(region);
				Extent first = (Extent)region.Rects[0];
				int oldRow = first.RowStart;
				for (int j = region.RectCount() - 1; j >= 0; j--)
				{
					Extent rect = (Extent)region.Rects[j];
					bool removed = false;
					// A count > 0 starting just below a rectangle extends it to include the new
					// rows. Example: rows 3..5, start 6, count 2 gives RowEnd 7.
					if (count > 0 && start == rect.RowEnd + 1)
						rect.RowEnd = start + count - 1;
					else
						rect = RangeOperations.ShiftRows(rect, start, count, ref removed);
					if (removed)
						region.Rects.RemoveAt(j);
					else
						region.Rects[j] = rect;
				}
				// An entry with no rectangles left is removed, and i is stepped back so the next
				// entry is still visited.
				if (region.RectCount() == 0)
				{
					RemoveAt(i);
					i--;
				}
				else
				{
					// Item bytes are rewritten with the first row before the change and the new
					// top row from the bounds.
					int[] bounds = region.GetBounds();
					int newRow = bounds[0];
					foreach (CellValue value in region.Items())
					{
						byte[] data = value.GetFormulaBytes();
						if (data != null)
						{
							PayloadCodec.WriteRangeA(Owner, true, start, count, oldRow, newRow, -1, data.Length - 1, data);
							value.SetFormulaBytes(data);
							if (value.GetValueBytes() != null)
							{
								data = value.GetValueBytes();
								PayloadCodec.WriteRangeA(Owner, true, start, count, oldRow, newRow, -1, data.Length - 1, data);
								value.SetValueBytes(data);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adjust the regions and their items for columns inserted or removed at a position
		/// </summary>
		/// <param name="start">First column affected</param>
		/// <param name="count">Number of columns</param>
		internal void DeleteColumnRange(int start, int count)
		{
			for (int i = 0; i < Count; i++)
			{
				ClipRegion region = GetEntry(i);
				if (region.Rects == null || region.Rects.Count == 0)
					continue;
				region.RefreshAll();
				if (region.Rects.Count > 1 && region.Overlaps())
					NormalizeEntry(region);
				Extent first = (Extent)region.Rects[0];
				int oldColumn = first.ColumnStart;
				for (int j = region.RectCount() - 1; j >= 0; j--)
				{
					Extent rect = (Extent)region.Rects[j];
					bool removed = false;
					// A count > 0 starting just right of a rectangle extends it to include the new
					// columns. Example: columns 2..4, start 5, count 3 gives ColumnEnd 7.
					if (count > 0 && start == rect.ColumnEnd + 1)
						rect.ColumnEnd = start + count - 1;
					else
						rect = RangeOperations.ShiftColumns(rect, start, count, ref removed);
					if (removed)
						region.Rects.RemoveAt(j);
					else
						region.Rects[j] = rect;
				}
				if (region.RectCount() == 0)
				{
					RemoveAt(i);
					i--;
				}
				else
				{
					// Formula bytes and value bytes are each rewritten with the old first column
					// and the new left column from the bounds.
					int[] bounds = region.GetBounds();
					int newColumn = bounds[1];
					foreach (CellValue value in region.Items())
					{
						byte[] data = value.GetFormulaBytes();
						if (data != null)
						{
							PayloadCodec.WriteRangeB(Owner, true, start, count, oldColumn, newColumn, -1, data.Length - 1, data);
							value.SetFormulaBytes(data);
						}
						if (value.GetValueBytes() != null)
						{
							data = value.GetValueBytes();
							PayloadCodec.WriteRangeB(Owner, true, start, count, oldColumn, newColumn, -1, data.Length - 1, data);
							value.SetValueBytes(data);
						}
					}
				}
			}
		}

		/// <summary>
		/// Remove regions without ranges or items and items that are missing required data
		/// </summary>
		/// <returns>Always true</returns>
		internal bool Compact()
		{
			// Removals step the index back so no entry or item is skipped, and the result is true
			// whatever is removed.
			for (int i = 0; i < Count; i++)
			{
				ClipRegion region = GetEntry(i);
				if (region.RectCount() == 0)
				{
					RemoveAt(i--);
					continue;
				}
				for (int j = 0; j < region.ItemCount(); j++)
				{
					CellValue value = region.GetItem(j);
					if (value == null)
					{
						region.RemoveItem(j--);
						continue;
					}
					// Between and NotBetween items are encoded, then dropped when they lack
					// formula bytes, or, for Between with a General or Custom value kind, when
					// they lack value bytes. Equal, NotEqual and GreaterThan items are left as
					// they are; every other kind has its formula text rebuilt.
					switch (value.GetRuleKind())
					{
						case ItemKind.Between:
						case ItemKind.NotBetween:
							value.EnsureEncoded();
							if (value.GetFormulaBytes() == null)
								region.RemoveItem(j--);
							else if (value.RuleKind == ItemKind.Between
								&& (value.ValueKind == DataType.General || value.ValueKind == DataType.Custom)
								&& value.GetValueBytes() == null)
								region.RemoveItem(j--);
							break;
						case ItemKind.Equal:
						case ItemKind.NotEqual:
						case ItemKind.GreaterThan:
							break;
						default:
							value.SetFormulaText(value.BuildFormulaString());
							break;
					}
				}
				// An entry whose items were all removed is dropped as well.
				if (region.ItemCount() == 0)
					RemoveAt(i--);
			}
			return true;
		}

		/// <summary>
		/// Check whether any region holds a blocking item
		/// </summary>
		/// <returns>True if any region reports one</returns>
		internal bool HasPendingChanges()
		{
			if (Count == 0)
				return false;
			// The search stops at the first entry whose HasBlockingItem(true) is true, and the
			// enumerator is disposed in finally if it is disposable, on either exit.
			IEnumerator myEnumerator = GetEnumerator();
			try
			{
				while (myEnumerator.MoveNext())
				{
					ClipRegion each = (ClipRegion)myEnumerator.Current;
					if (each.HasBlockingItem(true))
						return true;
				}
			}
			finally
			{
				IDisposable disposable = myEnumerator as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
			return false;
		}
	}
}
