/*
 * Keeps an ordered list of CellValue groups for one sheet, where each group owns a list of Extent
 * areas plus encoded byte payloads tied to them. Removing an area strips it from every group and
 * drops groups that are left with no areas. The copy and move methods clip or intersect source
 * areas and shift them to a destination. When copying within this list they merge the result into
 * the same group; otherwise they paste it into new groups. ApplyEditOperation reshapes every
 * group's areas for one of four shift operations, then rewrites the byte payloads through
 * AdjustGroupBytes so positions follow the areas. pendingIndex, -1 when unset, is carried by
 * copies, short-circuits ContainsActiveCell and is cleared by ResetFromBytes.
 */
namespace Ranges3
{
    using Config2;
    using Display2;
    using Geometry3;
    using Serialization2;
    using SheetRanges;
    using Spreadsheet8;
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComVisible(true), DefaultMember("Item")]
    public class RangeGroupList : CollectionBase
    {
        private Spreadsheet3.Sheet sheet;
        /// <summary>
        /// -1 means no pending index; ContainsActiveCell treats any other value as a hit without
        /// checking areas.
        /// </summary>
        private int pendingIndex = -1;

        [SpecialName]
        internal Spreadsheet3.Sheet Sheet()
        {
            return this.sheet;
        }

        internal RangeGroupList(Spreadsheet3.Sheet sheet)
        {
            this.pendingIndex = -1;
            this.sheet = sheet;
        }

        /// <summary>
        /// Appends without touching areas already held by other groups, and returns the new group's
        /// index.
        /// </summary>
        internal int AddGroup(CellValue group)
        {
            base.InnerList.Add(group);
            return (base.Count - 1);
        }

        /// <summary>
        /// Appends an empty group bound to this list and returns its index.
        /// </summary>
        public int AppendNewGroup()
        {
            CellValue group = new CellValue(this);
            base.InnerList.Add(group);
            return (base.Count - 1);
        }

        /// <summary>
        /// Before the group is appended, each of its areas is passed to RemoveArea, which cuts it
        /// out of the groups already listed and removes any that end up empty.
        /// </summary>
        public int AppendGroupWithAreas(CellValue group)
        {
            for (int i = 0; i < group.Ranges().Count; i++)
            {
                Extent area = (Extent) group.Ranges()[i];
                this.RemoveArea(area);
            }
            base.InnerList.Add(group);
            return (base.Count - 1);
        }

        [SpecialName]
        public CellValue GetItem(int index)
        {
            return (CellValue) base.InnerList[index];
        }

        // The readers, writers and sheet code reach this list under these names as well.
        internal CellValue GetAt(int index) { return this.GetItem(index); }
        internal CellValue Get(int index) { return this.GetItem(index); }
        internal int AddNew() { return this.AppendNewGroup(); }
        /// <summary>
        /// Forwards to CopyShiftedColumns, which clips source areas by rows and moves them to
        /// targetRow; the third int arrives there as lastRow.
        /// </summary>
        internal void CopyRowsFrom(RangeGroupList source, int firstRow, int targetRow, int rowCount, DisplayState state) { this.CopyShiftedColumns(source, firstRow, targetRow, rowCount, state); }
        /// <summary>
        /// Forwards to CopyShiftedRows, which clips source areas by columns and moves them to
        /// targetColumn; the third int arrives there as lastColumn.
        /// </summary>
        internal void CopyColumnsFrom(RangeGroupList source, int firstColumn, int targetColumn, int columnCount, DisplayState state) { this.CopyShiftedRows(source, firstColumn, targetColumn, columnCount, state); }
        /// <summary>
        /// ShiftRows reaches OffsetRows, whose loop calls each group's ShiftColumns; ShiftColumns
        /// below reaches OffsetColumns and each group's ShiftRows.
        /// </summary>
        internal void ShiftRows(int start, int count) { this.OffsetRows(start, count); }
        internal void ShiftColumns(int start, int count) { this.OffsetColumns(start, count); }
        internal void OnRangeShifted(Extent area, int count, acx.BoundsSource operation, Spreadsheet3.Sheet targetSheet, bool option) { this.ApplyEditOperation(area, count, operation, targetSheet, option); }

        /// <summary>
        /// Passes the same row and column to MarkCell on every group.
        /// </summary>
        public void OffsetGroups(int row, int column)
        {
            foreach (CellValue group in this)
            {
                group.MarkCell(row, column);
            }
        }

        public void RemoveArea(Extent area)
        {
            // Strips the area from every group. The index steps back after a removal so the group
            // sliding into slot i is still visited: with groups A, B, C and B emptied at i = 1, i
            // returns to 0 and the loop goes on with C at 1.
            for (int i = 0; i < base.Count; i++)
            {
                CellValue group = this.GetItem(i);
                group.RemoveRange(area);
                if (group.Ranges().Count <= 0)
                {
                    base.RemoveAt(i--);
                }
            }
        }

        internal void RemoveAreaExcept(Extent area, CellValue keep)
        {
            for (int i = 0; i < base.Count; i++)
            {
                CellValue group = this.GetItem(i);
                group.RemoveRange(area);
                // Same as RemoveArea, except that keep stays in the list even when it is left with
                // no areas.
                if (!ReferenceEquals(group, keep) && (group.Ranges().Count <= 0))
                {
                    base.RemoveAt(i--);
                }
            }
        }

        public CellValue AddCellRange(int row, int column)
        {
            // Returns null without searching when FeatureFlags.atbg(6568) is true.
            if (FeatureFlags.atbg(6568))
            {
                return null;
            }
            // None of the groups returned below is added to this list.
            Extent area = new Extent();
            area.RowStart = row;
            area.RowEnd = row;
            area.ColumnStart = column;
            area.ColumnEnd = column;
            // The first range, in list order, that contains the cell decides the result.
            for (int i = 0; i < base.Count; i++)
            {
                CellValue group = this.GetItem(i);
                for (int j = 0; j < group.Ranges().Count; j++)
                {
                    Extent range = (Extent) group.Ranges()[j];
                    if (((row >= range.RowStart) && (row <= range.RowEnd)) && (column >= range.ColumnStart) && (column <= range.ColumnEnd))
                    {
                        // A range that is exactly this single cell returns its existing group. A
                        // larger range yields a fresh group pasted from the containing group but
                        // limited to the one-cell area.
                        if ((range.RowStart == range.RowEnd) && (range.ColumnStart == range.ColumnEnd))
                        {
                            return group;
                        }
                        CellValue copy = new CellValue(this);
                        copy.PasteFrom(group, area, this.Sheet(), null);
                        return copy;
                    }
                }
            }
            // No range covers the cell, so a new group holding just that cell is made.
            CellValue created = new CellValue(this);
            created.Ranges().Add(area);
            return created;
        }

        internal void CopyGroupsFrom(RangeGroupList source, DisplayState state)
        {
            for (int i = 0; i < source.Count; i++)
            {
                // Each source group is cloned into a new group bound to this list; the source's
                // pendingIndex is copied after all groups.
                CellValue original = source.GetItem(i);
                CellValue group = new CellValue(this);
                group.CloneWith(original, state);
                this.AddGroup(group);
            }
            this.pendingIndex = source.pendingIndex;
        }

        /// <summary>
        /// Asks each group for its size; every copy method calls this before reading source groups.
        /// </summary>
        private void RefreshSizes()
        {
            foreach (CellValue group in this)
            {
                int rows;
                int columns;
                group.GetSize(out rows, out columns);
            }
        }

        internal void CopyShiftedColumns(RangeGroupList source, int firstRow, int targetRow, int lastRow, DisplayState state)
        {
            // Runs only when FeatureFlags.atbg(6572) is true; otherwise the call has no effect.
            if (FeatureFlags.atbg(6572))
            {
                this.RefreshSizes();
                for (int i = 0; i < source.Count; i++)
                {
                    CellValue group = source.GetItem(i);
                    // The count is read once, so ranges that AddAndMerge adds to the same group
                    // during the loop lie past the bound and are not copied again.
                    int rangeCount = group.Ranges().Count;

                    for (int j = 0; j < rangeCount; j++)
                    {
                        Extent range = (Extent) group.Ranges()[j];
                        // Keeps only the part of the range inside rows firstRow to lastRow; null
                        // means no overlap, and the range is skipped.
                        object clipped = RangeOperations.ClipToRowSpan(range, firstRow, lastRow);

                        if (clipped != null)
                        {
                            range = (Extent) clipped;
                            // The moved range keeps its columns and height but always starts at
                            // targetRow: a clipped range of rows 5 to 7 with targetRow 20 becomes
                            // rows 20 to 22.
                            Extent moved = new Extent();
                            moved.RowStart = targetRow;
                            moved.ColumnStart = range.ColumnStart;
                            moved.RowEnd = (range.RowEnd - range.RowStart) + moved.RowStart;
                            moved.ColumnEnd = range.ColumnEnd;
                            // Within this list, the moved range is merged into the same group.
                            // From another list, the group is pasted onto the moved range as a new
                            // group appended here.
                            if (ReferenceEquals(source, this))
                            {
                                RangeOperations.AddAndMerge(group.Ranges(), moved);
                            }
                            else
                            {
                                CellValue copy = new CellValue(this);
                                copy.PasteFrom(group, moved, this.sheet, state);
                                base.InnerList.Add(copy);
                            }
                        }
                    }
                }
            }
        }

        internal void CopyShiftedRows(RangeGroupList source, int firstColumn, int targetColumn, int lastColumn, DisplayState state)
        {
            // Runs only when FeatureFlags.atbg(6576) is true.
            if (FeatureFlags.atbg(6576))
            {
                this.RefreshSizes();
                for (int i = 0; i < source.Count; i++)
                {
                    CellValue group = source.GetItem(i);
                    int rangeCount = group.Ranges().Count;

                    for (int j = 0; j < rangeCount; j++)
                    {
                        Extent range = (Extent) group.Ranges()[j];
                        // Column counterpart of CopyShiftedColumns: ranges are clipped to columns
                        // firstColumn to lastColumn and placed at targetColumn with the same
                        // width, so clipped columns 2 to 4 with targetColumn 10 become columns 10
                        // to 12.
                        object clipped = RangeOperations.ClipToColumnSpan(range, firstColumn, lastColumn);
                        if (clipped != null)
                        {
                            range = (Extent) clipped;
                            Extent moved = new Extent();
                            moved.RowStart = range.RowStart;
                            moved.RowEnd = range.RowEnd;
                            moved.ColumnStart = targetColumn;
                            moved.ColumnEnd = (range.ColumnEnd - range.ColumnStart) + targetColumn;

                            if (ReferenceEquals(source, this))
                            {
                                RangeOperations.AddAndMerge(group.Ranges(), moved);
                            }
                            else
                            {
                                CellValue copy = new CellValue(this);
                                copy.PasteFrom(group, moved, this.sheet, state);
                                base.InnerList.Add(copy);
                            }
                        }
                    }
                }
            }
        }

        internal void CopyMovedRange(RangeGroupList source, Extent from, Extent to, DisplayState state, bool skip)
        {
            // Runs only when FeatureFlags.atbg(6580) is true and skip is false.
            if (FeatureFlags.atbg(6580))
            {
                if (!skip)
                {
                    this.RefreshSizes();
                    for (int i = 0; i < source.Count; i++)
                    {
                        CellValue group = source.GetItem(i);
                        int rangeCount = group.Ranges().Count;

                        for (int j = 0; j < rangeCount; j++)
                        {
                            Extent range = (Extent) group.Ranges()[j];
                            // Only the part of each range that overlaps from is moved.
                            object overlap = RangeOperations.Intersect(range, from);
                            if (overlap != null)
                            {
                                range = (Extent) overlap;
                                Extent moved = new Extent();
                                // The overlap keeps its offset inside from when placed relative to
                                // to. With from starting at row 1, column 1 and to at row 11,
                                // column 3, an overlap of rows 2 to 3 and columns 1 to 2 lands on
                                // rows 12 to 13 and columns 3 to 4.
                                moved.RowStart = (range.RowStart - from.RowStart) + to.RowStart;
                                moved.ColumnStart = (range.ColumnStart - from.ColumnStart) + to.ColumnStart;
                                moved.RowEnd = (range.RowEnd - range.RowStart) + moved.RowStart;
                                moved.ColumnEnd = (range.ColumnEnd - range.ColumnStart) + moved.ColumnStart;
                                if (ReferenceEquals(source, this))
                                {
                                    RangeOperations.AddAndMerge(group.Ranges(), moved);
                                }
                                else
                                {
                                    CellValue copy = new CellValue(this);
                                    copy.PasteFrom(group, moved, this.sheet, state);
                                    base.InnerList.Add(copy);
                                }
                            }
                        }
                    }
                }
            }
        }

        internal void ApplyEditOperation(Extent area, int count, acx.BoundsSource operation, Spreadsheet3.Sheet targetSheet, bool option)
        {
            // Runs only when FeatureFlags.atbg(6584) is true.
            if (FeatureFlags.atbg(6584))
            {
                Runtime2.Workbook2 book = this.sheet.Book();
                for (int i = 0; i < base.Count; i++)
                {
                    CellValue group = this.GetItem(i);
                    // Groups without areas are left alone.
                    if ((group.Ranges() != null) && (group.Ranges().Count != 0))
                    {
                        int baseRow;
                        int baseColumn;
                        // The two values GetSize returns serve as the base row and column passed
                        // to AdjustGroupBytes for the kept areas.
                        group.GetSize(out baseRow, out baseColumn);
                        bool isReference = group.IsReference();
                        ArrayList kept = new ArrayList();
                        ArrayList split = new ArrayList();
                        // Each operation picks the RangeOperations helper that sorts the group's
                        // shifted areas into the kept and split lists. For any other operation
                        // value both lists stay empty, and the group's areas end up cleared.
                        switch (operation)
                        {
                            case acx.BoundsSource.dii:
                                RangeOperations.ApplyRowShiftToList(group.Ranges(), book.GetWorkbook().IsModernLayout(), area, count, kept, split);
                                break;

                            case acx.BoundsSource.dij:
                                RangeOperations.ApplyColumnShiftWithSplitToList(group.Ranges(), book.GetWorkbook().IsModernLayout(), area, count, kept, split);
                                break;

                            case acx.BoundsSource.dik:
                                RangeOperations.ApplyColumnShiftToList(group.Ranges(), book.GetWorkbook().IsModernLayout(), area, count, kept, split);
                                break;

                            case acx.BoundsSource.ayt:
                                RangeOperations.ApplyRowShiftWithSplitToList(group.Ranges(), book.GetWorkbook().IsModernLayout(), area, count, kept, split);
                                break;
                        }
                        // A group for which IsReference is true is divided: the kept areas stay
                        // with it and have their bytes adjusted from the original base.
                        if (isReference)
                        {
                            group.Ranges().Clear();
                            if (kept.Count != 0)
                            {
                                group.Ranges().AddRange(kept);
                                this.AdjustGroupBytes(false, group, area, count, operation, targetSheet, option, baseRow, baseColumn);
                            }
                            // Split areas go to a copy of the group when kept areas remain. The
                            // copy is inserted before the original, and i is advanced so the outer
                            // loop resumes after the original without revisiting either. When
                            // nothing was kept, the original group takes the split areas itself.
                            if (split.Count != 0)
                            {
                                if (kept.Count != 0)
                                {
                                    CellValue copy = new CellValue(this);
                                    copy.CopyFrom(group);
                                    group = copy;
                                    base.InnerList.Insert(i, group);
                                    i++;
                                }
                                group.Ranges().AddRange(split);
                                // Split areas take their base from the group's first anchor, and
                                // AdjustGroupBytes is told they are split so it offsets that base
                                // by count.
                                int[] anchor = group.FirstAnchor();
                                baseRow = anchor[0];
                                baseColumn = anchor[1];
                                this.AdjustGroupBytes(true, group, area, count, operation, targetSheet, option, baseRow, baseColumn);
                            }
                        }
                        else
                        {
                            // Other groups keep all their areas, kept then split, and have their
                            // bytes adjusted once from the original base.
                            group.Ranges().Clear();
                            group.Ranges().AddRange(kept);
                            group.Ranges().AddRange(split);
                            this.AdjustGroupBytes(false, group, area, count, operation, targetSheet, option, baseRow, baseColumn);
                        }
                    }
                }
            }
        }

        private void AdjustGroupBytes(bool
            split, CellValue group, Extent area, int count, acx.BoundsSource operation, Spreadsheet3.Sheet targetSheet,
            bool option, int baseRow, int baseColumn)
        {
            // Returns at once when FeatureFlags.atbg(6588) is true.
            if (FeatureFlags.atbg(6588))
            {
                return;
            }
            int row = baseRow;
            int column = baseColumn;
            // Only split areas move the position: dii subtracts count from the row, dij adds it to
            // the column, dik subtracts it from the column and ayt adds it to the row. With
            // baseRow 10 and count 3, dii gives row 7.
            if (split)
            {
                switch (operation)
                {
                    case acx.BoundsSource.dii:
                        row -= count;
                        break;

                    case acx.BoundsSource.dij:
                        column += count;
                        break;

                    case acx.BoundsSource.dik:
                        column -= count;
                        break;

                    case acx.BoundsSource.ayt:
                        row += count;
                        break;
                }
            }
            // Each payload is rewritten across its full length using both the new and the original
            // position, and the same array is stored back on the group.
            byte[] array = group.displayBytes;
            if (array != null)
            {
                PayloadCodec.DispatchSegmentWrite(area, count, operation, targetSheet, option, array, 0, array.Length - 1, row, column, baseRow, baseColumn);
                group.displayBytes = array;
            }
            // resultBytes is rewritten only for the two listed alignment values, and only when it
            // is present.
            if (((group.Alignment() == mt.DataType.y) || (group.Alignment() == mt.DataType.x)) && (group.resultBytes != null))
            {
                array = group.resultBytes;
                PayloadCodec.DispatchSegmentWrite(area, count, operation, targetSheet, option, array, 0, array.Length - 1, row, column, baseRow, baseColumn);
                group.resultBytes = array;
            }
        }

        internal void OffsetColumns(int start, int count)
        {
            // A zero count leaves every group untouched.
            if (count != 0)
            {
                foreach (CellValue group in this)
                {
                    group.ShiftRows(start, count, this.sheet);
                }
            }
        }

        internal void OffsetRows(int start, int count)
        {
            if (count != 0)
            {
                // Passes start and count to each group's ShiftColumns along with this list's
                // sheet.
                foreach (CellValue group in this)
                {
                    group.ShiftColumns(start, count, this.sheet);
                }
            }
        }

        [SpecialName]
        internal int GetPendingIndex()
        {
            return this.pendingIndex;
        }

        [SpecialName]
        internal void SetPendingIndex(int index)
        {
            this.pendingIndex = index;
        }

        [SpecialName]
        internal bool ContainsActiveCell()
        {
            // A pending index counts as a hit before any area is examined, even when the list is
            // empty.
            if (this.pendingIndex != -1)
            {
                return true;
            }
            if (base.Count == 0)
            {
                return false;
            }
            // The sheet's ScenarioNameOrDefault value is parsed as a cell address. That row and
            // column are then tested against the areas of editable groups whose DataType is
            // bph.DataType.ewd.
            string address = this.sheet.ScenarioNameOrDefault();
            int row = 0;
            int column = 0;
            App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(address, out row, out column);
            foreach (CellValue group in this)
            {
                if ((group.DataType() == bph.DataType.ewd) && group.IsEditable())
                {
                    ArrayList list = group.Ranges();
                    if ((list != null) && (list.Count != 0))
                    {
                        foreach (Extent range in list)
                        {
                            // Bounds are inclusive on all four sides, and the first containing
                            // area ends the search.
                            if (((row >= range.RowStart) && (row <= range.RowEnd)) && ((column >= range.ColumnStart) && (column <= range.ColumnEnd)))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        internal void ResetFromBytes(byte[] data)
        {
            // The index is read from the four bytes starting at offset 10, so data must hold at
            // least 14 bytes or BitConverter throws.
            int index = BitConverter.ToInt32(data, 10);
            // A value other than -1 is passed to the sheet's links through vgp and clears
            // pendingIndex; -1 leaves everything as it was.
            if (index != -1)
            {
                this.sheet.EnsureLinks().vgp(index);
                this.pendingIndex = -1;
            }
        }
    }
}
