/*
 * Sorts a rectangular block of worksheet cells by one or more key levels: it reorders rows by key
 * columns or, when SortByRows is set, reorders columns by key rows. Callers fill sortLevels
 * (through AddSortKey or the Key1–Key3 properties) and set the flags, then call ExecuteSort,
 * SortRectangle or PerformSort; PerformSort needs activeSheet, which comes from a Range2 source or
 * from ExecuteSort. Each level splits cells into number, text, false, true and blank buckets,
 * orders the buckets, and recursively orders ties by the next level, giving a permutation of row
 * or column indices. Row sorting copies the block into a scratch RunCollection and writes it back
 * in the new order, passing formula bytes the row offset. Column sorting moves columns in place,
 * one cycle at a time.
 */
using System;
using System.Collections;
using App.Sequencing;
using App.Sorting2;
using CellRuns;
using Evaluation2;
using Geometry3;
using Links;
using Operands;
using Serialization2;
using Spreadsheet2;
using Spreadsheet5;
namespace Spreadsheet.Sorting
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SortOperation
	{
		#region Field
		/// <summary>
		/// Set by SetSource, either to the source itself or, for a Range2 source, to the workbook
		/// returned by its worksheet's BookName().
		/// </summary>
		internal Metadata7.Workbook2 worksheet = null;
		private object source = null;
		/// <summary>
		/// Sheet whose cells are sorted; PerformSort and its helpers dereference it without a null
		/// check.
		/// </summary>
		private Worksheet2 activeSheet = null;
		private Extent sortRange;
		/// <summary>
		/// Ordered Operand entries, one per key level, with level 0 as the primary key. Index is
		/// the key column, or the key row when sortByRows is set, and OperandType is the direction.
		/// </summary>
		private ArrayList sortLevels = null;
		internal string label;
		/// <summary>
		/// When true, the first row of the range (or its first column when sorting by rows) stays
		/// in place and is not sorted.
		/// </summary>
		private bool hasHeader = false;
		/// <summary>
		/// When true, the columns of the range are reordered, keyed by row values, instead of the
		/// rows.
		/// </summary>
		private bool sortByRows = false;
		private bool ignoreCase = false;
		#endregion

		#region Constructor
		internal SortOperation(object source)
		{
			this.sortLevels = new ArrayList();
			this.SetSource(source);
		}
		#endregion

		#region Method
		internal ArrayList GetSortLevels()
		{
			return this.sortLevels;
		}
		/// <summary>
		/// A Range2 source is re-evaluated on every call, so its current address takes precedence
		/// over the stored sortRange.
		/// </summary>
		internal Extent GetRange()
		{
			if (this.source == null)
				return this.sortRange;

			if (this.source as Range2 != null)
				return ((Range2)this.source).ComputeNextAddress();

			return this.sortRange;
		}
		/// <summary>
		/// Discards every key level, so keys must be added after the range is set.
		/// </summary>
		internal void SetRange(Extent val)
		{
			this.sortRange = val;
			this.sortLevels.Clear();
		}
		internal object GetSource()
		{
			return this.source;
		}
		/// <summary>
		/// A Workbook2 source sets only worksheet, and a Range2 source also sets activeSheet to its
		/// worksheet's active sheet. Any other object is only stored, and earlier values of both
		/// fields are left as they were.
		/// </summary>
		internal void SetSource(object source)
		{
			this.source = source;
			if (source as Metadata7.Workbook2 != null)
			{
				this.worksheet = (Metadata7.Workbook2)source;
				return;
			}

			Range2 range = source as Range2;
			if (range != null)
			{
				this.activeSheet = range.GetWorksheet().GetActiveSheet();
				this.worksheet = range.GetWorksheet().BookName();
				return;
			}
			return;
		}
		/// <summary>
		/// Clears the keys and the case and header flags; sortByRows, sortRange and source keep
		/// their values.
		/// </summary>
		public void Reset()
		{
			this.ignoreCase = false;
			this.hasHeader = false;
			this.sortLevels = new ArrayList();
		}
		public bool HasHeader
		{
			get
			{
				return this.hasHeader;
			}
			set
			{
				this.hasHeader = value;
			}
		}
		/// <summary>
		/// Appends a level after the existing ones, so the order of calls sets key priority.
		/// </summary>
		public void AddSortKey(int index, cnl.OperandType valueType)
		{
			var id = new Operand(this);
			id.Index = index;
			id.OperandType = valueType;
			this.sortLevels.Add(id);
		}
		internal void AddSortKeyEntry(Operand info)
		{
			this.sortLevels.Add(info);
		}
		/// <summary>
		/// Reads or writes level 0; the getter returns -1 when no level exists, and PerformSort
		/// drops such negative keys.
		/// </summary>
		public int Key1Column
		{
			get
			{
				if (this.sortLevels.Count > 0)
				{
					return ((Operand)this.sortLevels[0]).Index;
				}
				return -1;
			}
			set
			{
				Operand id;
				if (this.sortLevels.Count > 0)
				{
					id = (Operand)this.sortLevels[0];
					id.Index = value;
					return;
				}

				var id2 = new Operand(this);
				id2.Index = value;
				this.sortLevels.Add(id2);
			}
		}
		/// <summary>
		/// Returns 0 when no level exists.
		/// </summary>
		public cnl.OperandType Key1Order
		{
			get
			{
				if (this.sortLevels.Count > 0)
				{
					return ((Operand)this.sortLevels[0]).OperandType;
				}
				return 0;
			}
			set
			{
				Operand id;
				if (this.sortLevels.Count > 0)
				{
					id = (Operand)this.sortLevels[0];
					id.OperandType = value;
					return;
				}

				var id2 = new Operand(this);
				id2.OperandType = value;
				this.sortLevels.Add(id2);
			}
		}
		/// <summary>
		/// When fewer than two levels exist, the setter appends a level at the end of the list, so
		/// the new level is level 1 only if exactly one level already exists.
		/// </summary>
		public int Key2Column
		{
			get
			{
				if (this.sortLevels.Count > 1)
				{
					return ((Operand)this.sortLevels[1]).Index;
				}
				return -1;
			}
			set
			{
				Operand id;
				if (this.sortLevels.Count > 1)
				{
					id = (Operand)this.sortLevels[1];
					id.Index = value;
					return;
				}

				var id2 = new Operand(this);
				id2.Index = value;
				this.sortLevels.Add(id2);
			}
		}
		public cnl.OperandType Key2Order
		{
			get
			{
				if (this.sortLevels.Count > 1)
				{
					return ((Operand)this.sortLevels[1]).OperandType;
				}
				return 0;
			}
			set
			{
				Operand id;
				if (this.sortLevels.Count > 1)
				{
					id = (Operand)this.sortLevels[1];
					id.OperandType = value;
					return;
				}

				var id2 = new Operand(this);
				id2.OperandType = value;
				this.sortLevels.Add(id2);
			}
		}
		/// <summary>
		/// When fewer than three levels exist, the setter appends a level at the end of the list
		/// rather than at position 2.
		/// </summary>
		public int Key3Column
		{
			get
			{
				if (this.sortLevels.Count > 2)
				{
					return ((Operand)this.sortLevels[2]).Index;
				}
				return -1;
			}
			set
			{
				Operand id;
				if (this.sortLevels.Count > 2)
				{
					id = (Operand)this.sortLevels[2];
					id.Index = value;
					return;
				}

				var id2 = new Operand(this);
				id2.Index = value;
				this.sortLevels.Add(id2);
			}
		}
		public cnl.OperandType Key3Order
		{
			get
			{
				if (this.sortLevels.Count > 2)
				{
					return ((Operand)this.sortLevels[2]).OperandType;
				}
				return 0;
			}
			set
			{
				Operand id;
				if (this.sortLevels.Count > 2)
				{
					id = (Operand)this.sortLevels[2];
					id.OperandType = value;
					return;
				}

				var id2 = new Operand(this);
				id2.OperandType = value;
				this.sortLevels.Add(id2);
			}
		}
		public bool SortByRows
		{
			get
			{
				return this.sortByRows;
			}
			set
			{
				this.sortByRows = value;
			}
		}
		public bool IgnoreCase
		{
			get
			{
				return this.ignoreCase;
			}
			set
			{
				this.ignoreCase = value;
			}
		}
		/// <summary>
		/// Both bounds are inclusive. The range is stored in sortRange, but a Range2 source
		/// replaces it inside PerformSort.
		/// </summary>
		public void SortRectangle(Worksheet2 spread, int fromRow, int fromColumn, int toRow, int toColumn)
		{
			var range = new Extent();
			range.RowStart = fromRow;
			range.ColumnStart = fromColumn;
			range.RowEnd = toRow;
			range.ColumnEnd = toColumn;
			this.ExecuteSort(spread, range);
		}
		/// <summary>
		/// activeSheet comes from the argument and is set back to null afterwards, which also
		/// clears a sheet that SetSource took from a Range2 source.
		/// </summary>
		public void ExecuteSort(Worksheet2 spread, Extent range)
		{
			this.activeSheet = spread;
			this.sortRange = range;
			this.PerformSort();
			this.activeSheet = null;
		}
		public void PerformSort()
		{
			// A Range2 source overrides the stored range with its current address.
			if (this.source as Range2 != null)
			{
				Range2 ka = (Range2)this.source;
				this.sortRange = ka.ComputeNextAddress();
			}

			// The workbook is marked modified before any early return, so it is flagged even when
			// no valid key remains.
			this.activeSheet.GetPageSetup().GetWorkbook().MarkModified();

			// Drops levels whose key index is negative; the i-- re-checks the item that shifted
			// into the removed slot.
			for (int i = 0; i < this.sortLevels.Count; i++)
			{
				Operand id = (Operand)this.sortLevels[i];
				if (id.Index < 0)
					this.sortLevels.RemoveAt(i--);
			}
			if (this.sortLevels.Count == 0)
			{
				return;
			}

			// sortByRows reorders columns, and the row path below does not run.
			if (this.sortByRows)
			{
				this.SortColumns();
				return;
			}

			this.activeSheet.CellStore().ClearPendingFlags();

			ArrayList rowOrder = new ArrayList();
			// num is the first data row; with a header, the range's first row stays where it is.
			int num = this.hasHeader ? (this.sortRange.RowStart + 1) : (this.sortRange.RowStart);
			int num2 = -1;///groupsheet行分组起始行
			int num3 = -1;///groupsheet行分组结束位置
			// num4 is the first row after the leading group that is not grouped; it stands in for
			// the whole group in rowOrder, so the group moves with it.
			int num4 = -1;
			// Builds the list of rows to sort. An outline group (non-zero LayerIndex) starting at
			// the first or second data row is skipped, and only the row after it is added.
			// Example: data rows 2–10 with rows 3–5 grouped give num2=3, num3=5, num4=6 and
			// rowOrder=[2,6,7,8,9,10].
			for (int i = num; i <= this.sortRange.RowEnd; i++)
			{
				EventList sheet = this.activeSheet.CellStore().FindOrInsertRun(i, true, false);
				if (sheet != null && sheet.LayerIndex() != 0)
				if (sheet.trackIndex == num || sheet.trackIndex == num + 1)
				{
					num2 = num3 = sheet.trackIndex;
					i++;
					while (i <= this.sortRange.RowEnd)
					{
						sheet = this.activeSheet.CellStore().FindOrInsertRun(i, true, false);
						if (sheet == null || sheet.LayerIndex() == 0)
						{
							num4 = i;
							break;
						}
						num3 = i;
						i++;
					}
					// A group that runs to the last row has no following row to anchor it, so
					// grouping is dropped and every data row from num to RowEnd is sorted on its
					// own.
					if (num3 == this.sortRange.RowEnd)
					{
						num2 = num3 = -1;
						rowOrder.Clear();
						i = num;
						while (i < this.sortRange.RowEnd)
						{
							rowOrder.Add(i);
							i++;
						}
					}
				}
				rowOrder.Add(i);
			}
			// Sorts rowOrder in place; afterwards it lists source rows in the order they are
			// written, starting at row num.
			this.SortLevel(0, this.Key1Column, this.Key1Order, rowOrder);

			// num5 is the next destination row.
			int num5 = num;
			RunCollection sheet2 = this.activeSheet.CellStore();
			sheet2.ResetCursor();

			// Snapshot of the targets of the PageBreakSource entries. WriteSortedRow records moved
			// single-row targets here by index, and the loop at the end writes every entry back
			// with SetTarget.
			Spreadsheet9.RangeCollection cells = this.activeSheet.Sheet().PageBreakSource();
			Extent[] range = new Extent[cells.Count];
			for (int k = 0; k < range.Length; k++)
			{
				range[k] = cells.GetRangeAt(k).Target;
			}
			// Scratch store holding a copy of each existing row run in the range, so source cells
			// stay readable while the live rows are rewritten.
			RunCollection clone = new RunCollection(this.activeSheet, this.activeSheet.DefaultRowHeightTwips(), this.sortRange.RowEnd - this.sortRange.RowStart + 1);
			EventList sheet3 = null;
			// Each run is copied, then its cells inside the column span are appended to the copy
			// and cut from the live run. The cut covers one contiguous index range, and the loop
			// stops at the first cell past ColumnEnd.
			for (int j = num; j <= this.sortRange.RowEnd; j++)
			{
				EventList sheet4 = this.activeSheet.CellStore().FindOrInsertRun(j, true, false);
				if (sheet4 != null)
				{
					sheet3 = clone.AddRunAtEnd(j, this.sortRange.ColumnEnd - this.sortRange.ColumnStart + 1);
					sheet3.CopyFrom(sheet4);
                    if (sheet4.trackIndex >= num2 && sheet4.trackIndex <= num3) //判断如果当前行在groupsheet区域内
						sheet4.SetLayerIndex(0);///清除行分组信息

					int num6 = -1;
					int num7 = -1;
					for (int k = 0; k < sheet4.EventCount(); k++)
                    {
						Cell cell = sheet4.GetEventAt(k);
						if (cell.GetColumn() >= this.sortRange.ColumnStart)
						{
							if (cell.GetColumn() > this.sortRange.ColumnEnd)
							{
								break;
							}
							if (num6 == -1)
							{
								num6 = k;
							}
							num7 = k;
							sheet3.AppendEvent(cell);
						}
					}
					if (num6 != -1)
						sheet4.RemoveEventRange(num6, num7 - num6 + 1);
				}
			}

			// Writes rows in sorted order to consecutive destination rows. When the anchor row
			// num4 comes up, the group rows num2–num3 are written first with their layer index
			// restored, which keeps the group just above its anchor.
			for (int i = 0; i < rowOrder.Count; i++)
			{
				int num9 = (int)rowOrder[i];
				if (num9 == num4)
				{
                    for (int k = num2; k <= num3; k++) //计算groupsheet group
                    {
                        sheet3 = clone.FindOrInsertRun(k, true, false);
                        this.WriteSortedRow(sheet3, num5, this.sortRange.ColumnStart, this.sortRange.ColumnEnd, true, range);
                        num5++;
                    }
				}
                sheet3 = clone.FindOrInsertRun(num9, true, false);
                this.WriteSortedRow(sheet3, num5, this.sortRange.ColumnStart, this.sortRange.ColumnEnd, false, range);
                num5++;
            }

            for (int l = 0; l < range.Length; l++)
			{
				cells.GetRangeAt(l).SetTarget(range[l]);
			}
		}
		/// <summary>
		/// rowDestination is the scratch copy of a source row, and rowIndex is the live row it is
		/// written to.
		/// </summary>
		private void WriteSortedRow(EventList rowDestination, int rowIndex, int fromColumn, int toColumn, bool groupsheet, Extent[] ranges)
		{
			if (rowDestination == null)
			{
				return;
			}
			Spreadsheet9.RangeCollection cells = this.activeSheet.Sheet().PageBreakSource();
			for (int i = 0; i < cells.Count; i++)
			{
				HyperlinkModel workingRange = cells.GetRangeAt(i);
				Extent range = workingRange.Target;
				// Only ranges confined to the source row and lying inside the sorted column span
				// move with the row.
				if (range.RowEnd == range.RowStart && range.RowStart == rowDestination.TrackIndex() && range.ColumnStart >= fromColumn && range.ColumnEnd <= toColumn)
				{
					range.RowStart = range.RowEnd = rowIndex;
					ranges[i] = range;
				}
			}
			EventList sheet = null;
			// Group rows get their layer index restored even when they are empty, before the early
			// return below.
			if (groupsheet)
			{
				sheet = this.activeSheet.CellStore().FindOrInsertRun(rowIndex, false, true);
				sheet.SetLayerIndex(rowDestination.LayerIndex());
			}
			// An empty source row with no reference writes nothing, so the span of the destination
			// row, already cut earlier, stays empty.
			if (!rowDestination.HasReference() && rowDestination.EventCount() == 0)
			{
				return;
			}
			if (sheet == null)
			{
				sheet = this.activeSheet.CellStore().FindOrInsertRun(rowIndex, false, true);
			}
			// With HasReference set, every column of the span gets a destination cell, and a
			// column without a source cell takes the row's Channel() value as its style index.
			if (rowDestination.HasReference())
			{
				for (int i = fromColumn; i <= toColumn; i++)
				{
					Cell cell2 = sheet.FindEvent(i);
					Cell cell = rowDestination.TryFindEvent(i);
					if (cell == null)
						cell2.SetStoredStyleIndex(rowDestination.Channel());
					else
						this.CopyCellAdjustingRows(cell, cell2);
				}
				return;
			}
            else
                for (int i = fromColumn; i <= toColumn; i++)
                {
                    Cell cell3 = rowDestination.TryFindEvent(i);
                    if (cell3 != null)
                    {
                        Cell cell4 = sheet.FindEvent(i);
                        this.CopyCellAdjustingRows(cell3, cell4);
                    }
                }
		}
		/// <summary>
		/// Linear search used by the cycle walk in SortColumns; returns -1 when the value is
		/// absent.
		/// </summary>
		private int IndexOfValue(ArrayList values, int value)
		{
			for (int i = 0; i < values.Count; i++)
			{
				if ((int)values[i] == value)
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Formula cells get the source bytes, and the destination's bytes are then passed to
		/// PayloadCodec.WriteRangeRef with the row offset; a cell moved from row 10 to row 4 gives
		/// -6. Other cells copy the value from GetValueForFormat.
		/// </summary>
		private void CopyCellAdjustingRows(Cell cell, Cell dstCell2)
		{
			dstCell2.SetStoredStyleIndex(cell.GetStoredStyleIndex());
			if (cell.IsFormula())
			{
				dstCell2.SetText(null);
				dstCell2.SetFormulaBytes(cell.GetFormulaBytes());
				if (cell.GetRow() != dstCell2.GetRow())
				{
					byte[] data = dstCell2.GetFormulaBytes();
					PayloadCodec.WriteRangeRef(this.activeSheet.Sheet(), true, 0, dstCell2.GetRow() - cell.GetRow(), 0, 0, -1, -1, data);
				}
			}
			else
			{
				dstCell2.SetValue(cell.GetValueForFormat());
			}
		}
		/// <summary>
		/// Returns -1 when there are no levels.
		/// </summary>
		private int GetLastLevelIndex()
		{
			return this.sortLevels.Count - 1;
		}
		/// <summary>
		/// Buckets each row by the cell at (row, column). Missing and Blank cells go to blanks, and
		/// booleans go to trueValues or falseValues. Number and DateTime cells go into numberGroups
		/// by their double value, and all other cells go into textGroups by formatted text,
		/// upper-cased under IgnoreCase. Rows with equal keys share one list in input order, so
		/// ties keep their previous relative order.
		/// </summary>
		internal void CollectGroups(int column, cnl.OperandType valueType, ArrayList rows, SortedList textGroups, SortedList numberGroups, ArrayList blanks, ArrayList trueValues, ArrayList falseValues)
		{
			Cell cell = null;
			ArrayList group = null;
			foreach (int i in rows)
			{
				cell = this.activeSheet.FindCell(i, column);
				if (cell == null)
				{
					blanks.Add(i);
				}
				else
				{
					string key;

					switch (cell.GetValueKind())
					{
						case Cells4.CellKind.Boolean:
							{
								if (cell.GetBoolValue())
								{
									trueValues.Add(i);
									continue;
								}
								falseValues.Add(i);
								continue;
							}
						case Cells4.CellKind.Number:
						case Cells4.CellKind.DateTime:
							{
								double number = cell.GetDoubleValue();
								if (numberGroups[number] == null)
								{
									group = new ArrayList();
									group.Add(i);
									numberGroups[number] = group;
								}
								else
								{
									group = (ArrayList)numberGroups[number];
									group.Add(i);
								}
								continue;
							}
						case Cells4.CellKind.Blank:
							{
								blanks.Add(i);
								continue;
							}
                        default:
                            {
                                key = cell.GetFormattedText();
                                if (this.IgnoreCase)
                                {
                                    key = key.ToUpper();
                                }
                                if (textGroups[key] == null)
                                {
                                    group = new ArrayList();
                                    group.Add(i);
                                    textGroups[key] = group;
                                    continue;
                                }
                                group = (ArrayList)textGroups[key];
                                group.Add(i);
                                continue;
                            }
                    }
				}
			}
		}
		internal int GetKeyColumn(int index)
		{
			return ((Operand)this.sortLevels[index]).Index;
		}
		internal cnl.OperandType GetKeyOrder(int index)
		{
			return ((Operand)this.sortLevels[index]).OperandType;
		}
		/// <summary>
		/// Reorders rows in place by the given level, whose key column is rowIndex. Ascending gives
		/// numbers, text, false, true, then blanks; any other order gives true, false, text,
		/// numbers, then blanks. Example, ascending: rows 5=3, 6="b", 7=TRUE, 8 empty, 9=1 and
		/// 10=FALSE give [9,5,6,10,7,8].
		/// </summary>
		internal void SortLevel(int index, int rowIndex, cnl.OperandType valueType, ArrayList rows)
		{
			// The comparer takes the direction; its second argument is false for the text list and
			// true for the number list.
			var list = new SortedList(new OrderedComparer((valueType == cnl.OperandType.Ascending), false));
			var list2 = new SortedList(new OrderedComparer((valueType == cnl.OperandType.Ascending), true));
			var arraylist = new ArrayList();
			var arraylist2 = new ArrayList();
			var arraylist3 = new ArrayList();
			this.CollectGroups(rowIndex, valueType, rows, list, list2, arraylist3, arraylist, arraylist2);
			bool flag = false;
			cnl.OperandType vT = 0;
			// Moves to the next level if there is one; rowIndex -1 tells AppendGroups to append
			// tied rows without sorting them further.
			if (index < this.GetLastLevelIndex())
			{
				index++;
				rowIndex = this.GetKeyColumn(index);
				vT = this.GetKeyOrder(index);
				flag = true;
			}
			else
			{
				rowIndex = -1;
			}
			// rows is rebuilt from the buckets, which CollectGroups has already filled.
			rows.Clear();
			if (valueType == cnl.OperandType.Ascending)
			{
				this.AppendGroups(list2, index, rowIndex, vT, rows);
				this.AppendGroups(list, index, rowIndex, vT, rows);
				// The false and true lists are ties as well, so they are ordered by the next
				// level.
				if (flag)
				{
					this.SortLevel(index, rowIndex, vT, arraylist2);
					this.SortLevel(index, rowIndex, vT, arraylist);
				}
				rows.AddRange(arraylist2);
				rows.AddRange(arraylist);
			}
			else
			{
				if (flag)
				{
					this.SortLevel(index, rowIndex, vT, arraylist2);
					this.SortLevel(index, rowIndex, vT, arraylist);
				}
				rows.AddRange(arraylist);
				rows.AddRange(arraylist2);
				this.AppendGroups(list, index, rowIndex, vT, rows);
				this.AppendGroups(list2, index, rowIndex, vT, rows);
			}
			if (flag)
			{
				// Blank rows are also ordered by the next level, and they always come last.
				this.SortLevel(index, rowIndex, vT, arraylist3);
			}
			rows.AddRange(arraylist3);
		}
		/// <summary>
		/// Appends groups in the SortedList's key order. A group of two or more tied rows is first
		/// reordered in place by the next level.
		/// </summary>
		private void AppendGroups(SortedList groups, int index, int rowIndex, cnl.OperandType valueType, ArrayList arrayList)
		{
			if (rowIndex == -1)
			{
				foreach (ArrayList list in groups.Values)
				{
					arrayList.AddRange(list);
				}
				return;
			}
			foreach (ArrayList list in groups.Values)
			{
				if (list.Count == 1)
				{
					arrayList.Add(list[0]);
				}
				else
				{
					this.SortLevel(index, rowIndex, valueType, list);
					arrayList.AddRange(list);
				}
			}
		}
		/// <summary>
		/// Sorts column numbers by the key rows, then applies the permutation in place. indexs[j]
		/// names the source column for destination startColumn + j, and finished entries become -1.
		/// Example: start 1 and indexs [3,1,2] move column 3's cells to column 1, column 1's to
		/// column 2 and column 2's to column 3.
		/// </summary>
		private void SortColumns()
		{
			this.activeSheet.CellStore().ResetCursor();
			ArrayList indexs = new ArrayList();
			int startColumn = this.hasHeader ? (this.sortRange.ColumnStart + 1) : (this.sortRange.ColumnStart);
			for (int i = startColumn; i <= this.sortRange.ColumnEnd; i++)
			{
				indexs.Add(i);
			}
			this.SortLevelByColumn(0, this.Key1Column, this.Key1Order, indexs);

			for (int i = startColumn, j = 0, num = 0; j < indexs.Count; j++)
			{
				int num2 = (int)indexs[j];
				if (num2 == -1) continue;
				if (num2 == startColumn + j)
				{
					indexs[j] = -1;
					continue;
				}
				i = startColumn + j;
				ArrayList list = new ArrayList();
				num = i;
				int item = j;
				// Every row of the range is moved, including the first; hasHeader only skips the
				// first column here.
				for (int n = this.sortRange.RowStart; n <= this.sortRange.RowEnd; n++)
				{
					Cell cell = this.activeSheet.FindCell(n, num2);
					if (cell != null)
					{
						list.Add(cell);
						this.activeSheet.CellStore().RemoveEntry(n, num2);
					}
				}
				// Drops the carried cells into column num and picks up what was there, then moves
				// on to the position that needs column num. The walk ends when no pending entry
				// uses num, which happens once it returns to the emptied starting column.
				while (item != -1)
				{
					list = this.MoveCellsToColumn(num, list, this.sortRange.RowStart, this.sortRange.RowEnd);
					indexs[item] = -1;
					item = this.IndexOfValue(indexs, num);
					num = startColumn + item;
				}
			}
		}
		/// <summary>
		/// Applies the ordering rules of SortLevel to column numbers, keyed by the cell in row
		/// rowIndex of each column.
		/// </summary>
		internal void SortLevelByColumn(int index, int rowIndex, cnl.OperandType valueType, ArrayList columns)
		{
			var textGroups = new SortedList(new OrderedComparer((valueType == cnl.OperandType.Ascending), false));
			var numberGroups = new SortedList(new OrderedComparer((valueType == cnl.OperandType.Ascending), true));
			var trueColumns = new ArrayList();
			var falseColumns = new ArrayList();
			var blankColumns = new ArrayList();
			this.CollectGroupsByColumn(rowIndex, valueType, columns, textGroups, numberGroups, blankColumns, trueColumns, falseColumns);
			bool hasNextLevel = false;
			cnl.OperandType nextOrder = 0;
			if (index < this.GetLastLevelIndex())
			{
				index++;
				rowIndex = this.GetKeyColumn(index);
				nextOrder = this.GetKeyOrder(index);
				hasNextLevel = true;
			}
			else
			{
				rowIndex = -1;
			}
			columns.Clear();
			if (valueType == cnl.OperandType.Ascending)
			{
				this.AppendColumnGroups(numberGroups, index, rowIndex, nextOrder, columns);
				this.AppendColumnGroups(textGroups, index, rowIndex, nextOrder, columns);
				if (hasNextLevel)
				{
					this.SortLevelByColumn(index, rowIndex, nextOrder, falseColumns);
					this.SortLevelByColumn(index, rowIndex, nextOrder, trueColumns);
				}
				columns.AddRange(falseColumns);
				columns.AddRange(trueColumns);
			}
			else
			{
				if (hasNextLevel)
				{
					this.SortLevelByColumn(index, rowIndex, nextOrder, falseColumns);
					this.SortLevelByColumn(index, rowIndex, nextOrder, trueColumns);
				}
				columns.AddRange(trueColumns);
				columns.AddRange(falseColumns);
				this.AppendColumnGroups(textGroups, index, rowIndex, nextOrder, columns);
				this.AppendColumnGroups(numberGroups, index, rowIndex, nextOrder, columns);
			}
			if (hasNextLevel)
			{
				this.SortLevelByColumn(index, rowIndex, nextOrder, blankColumns);
			}
			columns.AddRange(blankColumns);
		}
		/// <summary>
		/// Works like AppendGroups, but ties are reordered with SortLevelByColumn.
		/// </summary>
		private void AppendColumnGroups(SortedList groups, int index, int rowIndex, cnl.OperandType valueType, ArrayList arrayList)
		{
			if (rowIndex == -1)
			{
				foreach (ArrayList list in groups.Values)
				{
					arrayList.AddRange(list);
				}
				return;
			}
			foreach (ArrayList list in groups.Values)
			{
				if (list.Count == 1)
				{
					arrayList.Add(list[0]);
				}
				else
				{
					this.SortLevelByColumn(index, rowIndex, valueType, list);
					arrayList.AddRange(list);
				}
			}
		}
		/// <summary>
		/// Uses the same bucketing as CollectGroups, with the key row fixed and the column varying.
		/// </summary>
		internal void CollectGroupsByColumn(int row, cnl.OperandType valueType, ArrayList columns, SortedList textGroups, SortedList numberGroups, ArrayList blanks, ArrayList trueValues, ArrayList falseValues)
		{
			Cell cell = null;
			ArrayList group = null;
			foreach (int i in columns)
			{
				cell = this.activeSheet.FindCell(row, i);
				if (cell == null)
				{
					blanks.Add(i);
				}
				else
				{
					string key;

					switch (cell.GetValueKind())
					{
						case Cells4.CellKind.Boolean:
							{
								if (cell.GetBoolValue())
								{
									trueValues.Add(i);
									continue;
								}
								falseValues.Add(i);
								continue;
							}
						case Cells4.CellKind.Number:
						case Cells4.CellKind.DateTime:
							{
								double number = cell.GetDoubleValue();
								if (numberGroups[number] == null)
								{
									group = new ArrayList();
									group.Add(i);
									numberGroups[number] = group;
								}
								else
								{
									group = (ArrayList)numberGroups[number];
									group.Add(i);
								}
								continue;
							}
						case Cells4.CellKind.Blank:
							{
								blanks.Add(i);
								continue;
							}
						default:
							{
								key = cell.GetFormattedText();
								if (this.IgnoreCase)
								{
									key = key.ToUpper();
								}
								if (textGroups[key] == null)
								{
									group = new ArrayList();
									group.Add(i);
									textGroups[key] = group;
									continue;
								}
								group = (ArrayList)textGroups[key];
								group.Add(i);
								continue;
							}
					}
				}
			}
		}
		/// <summary>
		/// Cuts the cells now in column over the row span and returns them as the next cargo for
		/// the cycle in SortColumns. It then writes each carried cell into the same row of column.
		/// </summary>
		private ArrayList MoveCellsToColumn(int column, ArrayList cells, int fromRow, int toRow)
		{
			var arrayList = new ArrayList();
			for (int i = fromRow; i <= toRow; i++)
			{
				Cell cell = this.activeSheet.FindCell(i, column);
				if (cell != null)
				{
					arrayList.Add(cell);
					this.activeSheet.CellStore().RemoveEntry(i, column);
				}
			}

            foreach (Cell sourceCell in cells)
				this.CopyCellAdjustingColumns(sourceCell, this.activeSheet.ResolveCell(sourceCell.GetRow(), column, false));

			return arrayList;
		}
		/// <summary>
		/// Works like CopyCellAdjustingRows but passes the column offset to
		/// PayloadCodec.WriteRangeB; a cell moved from column 3 to column 1 gives -2.
		/// </summary>
		private void CopyCellAdjustingColumns(Cell cell, Cell dstCell2)
		{
			dstCell2.SetStoredStyleIndex(cell.GetStoredStyleIndex());
			if (cell.IsFormula())
			{
				dstCell2.SetText(null);
				dstCell2.SetFormulaBytes(cell.GetFormulaBytes());
				if (cell.GetColumn() != dstCell2.GetColumn())
				{
					byte[] data = dstCell2.GetFormulaBytes();
					PayloadCodec.WriteRangeB(this.activeSheet.Sheet(), true, 0, dstCell2.GetColumn() - cell.GetColumn(), 0, 0, -1, -1, data);
				}
			}
			else
			{
				dstCell2.SetValue(cell.GetValueForFormat());
			}
		}
		#endregion
	}
}
