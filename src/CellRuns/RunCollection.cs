/*
 * Stores a worksheet's cells as a list of runs, one EventList per row key (trackIndex), and
 * answers lookups, inserts and row or column edits over them. The binary searches in TryFindRun,
 * FindOrInsertRun and BinarySearchRunIndex rely on the runs staying sorted by trackIndex, and many
 * loops rely on each run's cells being in column order. A cursor made of currentIndex (flat offset
 * over all cells), currentRun and currentOffset lets GetEntryAtOffset step forward or back from
 * the last position instead of rescanning, so every insert or removal must shift or reset it.
 * totalLength counts the cells across all runs and bounds every flat offset. The structural edits
 * reset the cursor, refresh formulas, then renumber runs and ask each cell to adjust its
 * references.
 */
using hn = Codes3;
using bap = Errors2;
namespace CellRuns
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.DefaultMember("Item")]
    public class RunCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Worksheet these runs belong to; it supplies the default row height and visibility for
        /// new runs, the column formats used for styling, and the workbook that is marked modified.
        /// </summary>
        internal Spreadsheet5.Worksheet2 document;
        /// <summary>
        /// Number of cells across all runs, used as the exclusive upper bound for flat offsets. It
        /// is set or adjusted in GetOrCreateEntry, RemoveRunAt, ReplaceRuns, CopyFrom,
        /// RemoveRangeAndShift, CompactRuns and ClearAll.
        /// </summary>
        internal int totalLength;
        /// <summary>
        /// Flat offset of the cursor cell counted over all runs in order, or -1 when there is no
        /// cursor. HasCursor also treats values at or beyond totalLength as no cursor.
        /// </summary>
        internal int currentIndex;
        /// <summary>
        /// Index into InnerList of the run holding the cursor cell. Any run inserted at or before
        /// it must bump this by one, or TryFindRun and GetEntryAtOffset read the wrong run.
        /// </summary>
        internal int currentRun;
        /// <summary>
        /// Position of the cursor cell inside the run at currentRun.
        /// </summary>
        internal int currentOffset;

        internal RunCollection(Spreadsheet5.Worksheet2 worksheet, double width, int capacity) : base(capacity)
        {
            // All three cursor fields start at -1, so HasCursor is false until FindEntryAt or
            // GetEntryAtOffset places the cursor.
            this.currentIndex = -1;
            this.currentRun = -1;
            this.currentOffset = -1;
            this.document = worksheet;
        }

        /// <summary>
        /// Sets the same duration and enabled flag on every run. The double is cast to ushort, so a
        /// fraction is dropped: 12.7 becomes 12.
        /// </summary>
        internal void ApplyToRuns(double duration, bool enabled)
        {
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                run.Duration((ushort)duration);
                run.SetEnabled(enabled);
            }
        }

        public App.Sequencing.EventList RunAt(int index)
        {
            // Plain indexed access with a cast; an index outside 0..Count-1 makes ArrayList throw
            // ArgumentOutOfRangeException.
            return (App.Sequencing.EventList)this.InnerList[index];
        }

        public App.Sequencing.EventList GetOrAddRun(int key)
        {
            // Negative keys are rejected before any search, so no run with a negative key can
            // enter through this method.
            if (key < 0)
            {
                throw new System.ArgumentException();
            }
            int index = -1;
            // When the key is absent, TryFindRun still sets index to the slot that keeps the list
            // sorted, which is where the new run is inserted.
            if (!this.TryFindRun(key, out index))
            {
                App.Sequencing.EventList run = new App.Sequencing.EventList(key, this, (double)this.document.DefaultRowHeightTwipsRounded(), this.document.IsVisible());
                this.InnerList.Insert(index, run);
                // A run inserted at or before the cursor's run pushes that run one slot right.
                // currentIndex is left as it is because no cell is added here.
                if (this.HasCursor() && this.currentRun >= index)
                {
                    this.currentRun++;
                }
                return run;
            }
            return (App.Sequencing.EventList)this.InnerList[index];
        }

        /// <summary>
        /// Appends without searching, so the caller must supply keys larger than every existing
        /// key. CopyFrom does this by walking an already sorted source. totalLength is not changed
        /// here.
        /// </summary>
        internal App.Sequencing.EventList AddRunAtEnd(int key, int capacity)
        {
            App.Sequencing.EventList run = new App.Sequencing.EventList(key, this, (double)this.document.DefaultRowHeightTwipsRounded(), capacity);
            this.InnerList.Add(run);
            return run;
        }

        /// <summary>
        /// Appends an existing run object at the end with no search or count update; the same
        /// ordering rule as AddRunAtEnd applies.
        /// </summary>
        internal App.Sequencing.EventList AddRun(App.Sequencing.EventList run)
        {
            this.InnerList.Add(run);
            return run;
        }

        /// <summary>
        /// Find-only lookup: returns null when no run has the key, never inserts, and never touches
        /// the cursor.
        /// </summary>
        internal App.Sequencing.EventList FindRun(int key)
        {
            return this.FindOrInsertRun(key, true, false);
        }

        internal App.Sequencing.EventList GetRunAt(int index)
        {
            return this.RunAt(index);
        }

        /// <summary>
        /// With findOnly it returns the run or null. Otherwise it returns the existing run or
        /// inserts a new one at the sorted position. adjustCursor decides whether an insertion
        /// before the cursor shifts currentRun.
        /// </summary>
        internal App.Sequencing.EventList FindOrInsertRun(int key, bool findOnly, bool adjustCursor)
        {
            App.Sequencing.EventList run = null;
            // With no runs a new run is simply appended; there is nothing to search and no cursor
            // to shift.
            if (this.Count == 0)
            {
                if (findOnly)
                {
                    return null;
                }
                run = new App.Sequencing.EventList(key, this, (double)this.document.DefaultRowHeightTwipsRounded(), this.document.IsVisible());
                this.InnerList.Add(run);
                return run;
            }
            int low = 0;
            int high = this.Count - 1;
            int middle = 0;
            // The last run is checked first, so a key equal to or above the largest key is handled
            // without a binary search. Appending rows in increasing order therefore costs constant
            // time.
            App.Sequencing.EventList current = (App.Sequencing.EventList)this.InnerList[high];
            if (current.trackIndex == key)
            {
                return current;
            }
            if (current.trackIndex < key)
            {
                if (findOnly)
                {
                    return null;
                }
                run = new App.Sequencing.EventList(key, this, (double)this.document.DefaultRowHeightTwipsRounded(), this.document.IsVisible());
                this.InnerList.Add(run);
                return run;
            }
            // After this loop fails, middle holds the last probed index, which is next to where
            // the key belongs.
            while (low <= high)
            {
                middle = (low + high) / 2;
                current = (App.Sequencing.EventList)this.InnerList[middle];
                if (current.trackIndex == key)
                {
                    return current;
                }
                if (current.trackIndex < key)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
            }
            if (findOnly)
            {
                return null;
            }
            run = new App.Sequencing.EventList(key, this, (double)this.document.DefaultRowHeightTwipsRounded(), this.document.IsVisible());
            // The last probe is either just below or just above the key. Example with keys [2,5,9]
            // and key 4: probes 5 then 2, ends with middle 0 on key 2; 2 < 4 so the run goes in at
            // 1, giving [2,4,5,9]. With key 6 the probes are 5 then 9, middle ends at 2 on 9, and
            // the run goes in at 2.
            if (current.trackIndex < key)
            {
                middle++;
            }
            this.InnerList.Insert(middle, run);
            // Only when the caller asks, a run inserted at or before the cursor's run moves
            // currentRun right by one.
            if (adjustCursor && this.HasCursor() && this.currentRun >= middle)
            {
                this.currentRun++;
            }
            return run;
        }

        /// <summary>
        /// Index of the run with the key, or -1 when the list is empty or the key is absent;
        /// nothing is inserted.
        /// </summary>
        internal int FindRunIndex(int key)
        {
            if (this.Count == 0)
            {
                return -1;
            }
            return this.BinarySearchRunIndex(key, 0, this.Count - 1);
        }

        /// <summary>
        /// Searches only the slots low..high, which the caller must keep inside the list. Both ends
        /// are tested first, so a key below InnerList[low] or above InnerList[high] returns -1
        /// without looping. ApplyShift uses this with narrow windows.
        /// </summary>
        internal int BinarySearchRunIndex(int key, int low, int high)
        {
            if (this.Count == 0)
            {
                return -1;
            }
            App.Sequencing.EventList run = (App.Sequencing.EventList)this.InnerList[low];
            if (run.trackIndex == key)
            {
                return low;
            }
            if (run.trackIndex > key)
            {
                return -1;
            }
            run = (App.Sequencing.EventList)this.InnerList[high];
            if (run.trackIndex == key)
            {
                return high;
            }
            if (run.trackIndex < key)
            {
                return -1;
            }
            while (low <= high)
            {
                int middle = (low + high) / 2;
                run = (App.Sequencing.EventList)this.InnerList[middle];
                if (run.trackIndex == key)
                {
                    return middle;
                }
                if (run.trackIndex < key)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
            }
            return -1;
        }

        internal void ResetCursor()
        {
            // Returns early when there is no cursor; otherwise all three cursor fields go back to
            // -1 together.
            if (this.currentIndex == -1)
            {
                return;
            }
            this.currentIndex = this.currentRun = this.currentOffset = -1;
        }

        /// <summary>
        /// Finds the cell at a flat offset by scanning runs from the start, and leaves the cursor
        /// on it for later GetEntryAtOffset calls.
        /// </summary>
        internal Evaluation2.Cell FindEntryAt(int offset)
        {
            // Returns null when there are no cells or the offset is past the end. Negative offsets
            // are filtered by GetEntryAtOffset before it calls here.
            if (this.totalLength == 0 || offset >= this.totalLength)
            {
                return null;
            }
            // currentIndex is recorded before offset is reduced in the scan below, so it keeps the
            // flat position.
            this.currentIndex = offset;
            // The last offset is found by walking back from the last run past any empty runs,
            // instead of counting through every run from the front.
            if (offset == this.totalLength - 1)
            {
                this.currentRun = this.InnerList.Count - 1;
                while (this.currentRun >= 0)
                {
                    App.Sequencing.EventList last = (App.Sequencing.EventList)this.InnerList[this.currentRun];
                    int lastCount = last.EventCount();
                    if (lastCount != 0)
                    {
                        this.currentOffset = lastCount - 1;
                        return last.GetEventAt(this.currentOffset);
                    }
                    this.currentRun--;
                }
            }
            // Each non-empty run either holds the remaining offset or uses up its count. Example
            // with counts 2, 0, 3 and offset 3: the first run takes 2 (offset becomes 1), the
            // empty run is skipped, and the third run gives currentRun 2, currentOffset 1.
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                App.Sequencing.EventList run = (App.Sequencing.EventList)this.InnerList[i];
                int count = run.EventCount();
                if (count != 0)
                {
                    if (offset < count)
                    {
                        this.currentRun = i;
                        this.currentOffset = offset;
                        return run.GetEventAt(this.currentOffset);
                    }
                    offset -= count;
                }
            }
            return null;
        }

        /// <summary>
        /// A cursor exists only when currentIndex is set and still below totalLength. A shrinking
        /// totalLength therefore hides a cursor that was not reset.
        /// </summary>
        internal bool HasCursor()
        {
            return this.currentIndex != -1 && this.currentIndex < this.totalLength;
        }

        /// <summary>
        /// Removes the cells inside the row and column rectangle, then drops the sheet's outline
        /// conditions that lie wholly inside it.
        /// </summary>
        internal void ClearRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            this.document.Sheet().BookName().MarkModified();
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                App.Sequencing.EventList run = (App.Sequencing.EventList)this.InnerList[i];
                // Runs are sorted by key, so the first run past lastRow ends the scan.
                if (run.trackIndex > lastRow)
                {
                    break;
                }
                if (run.trackIndex >= firstRow)
                {
                    // Clearing a run at or before the cursor's run can move the cells under the
                    // cursor, so the cursor is dropped.
                    if (this.currentRun >= i)
                    {
                        this.ResetCursor();
                    }
                    int first = -1;
                    int last = -1;
                    // Cells are in column order, so the cells inside the column bounds form one
                    // block, first..last. It is removed with a single call, and the scan stops at
                    // the first column past lastColumn.
                    for (int j = 0; j < run.EventCount(); j++)
                    {
                        Evaluation2.Cell cell = run.GetEventAt(j);
                        if (cell.GetColumn() > lastColumn)
                        {
                            break;
                        }
                        if (cell.GetColumn() >= firstColumn)
                        {
                            if (first == -1)
                            {
                                first = j;
                            }
                            last = j;
                        }
                    }
                    if (first != -1)
                    {
                        run.RemoveEventRange(first, last - first + 1);
                    }
                }
            }
            // A condition is removed only when all four of its bounds lie inside the rectangle;
            // conditions that only overlap it stay.
            cdj.ConditionList conditions = this.document.Sheet().EnsureOutline();
            if (conditions.Count == 0)
            {
                return;
            }
            for (int i = 0; i < conditions.Count; i++)
            {
                Owners.ActionKey key = conditions.GetAt(i);
                if (key.FirstRow() >= firstRow && key.LastRow() <= lastRow && key.FirstColumn() >= firstColumn && key.LastColumn() <= lastColumn)
                {
                    // i is stepped back after RemoveAt so the entry that shifted into slot i is
                    // also tested.
                    conditions.RemoveAt(i--);
                }
            }
        }

        public void ClearAll()
        {
            // Marks the workbook modified, then empties the list and sets the count and every
            // cursor field back to their empty values.
            this.document.GetPageSetup().GetWorkbook().MarkModified();
            this.InnerList.Clear();
            this.totalLength = 0;
            this.currentIndex = this.currentRun = this.currentOffset = -1;
        }

        internal void ApplyDefaultStyle(Evaluation2.Cell cell, App.Sequencing.EventList run)
        {
            // A row-level style takes precedence over a column format. A column format entry that
            // fails method_10 leaves the cell's style as it is. With no column entry, GetColumnStyleIndex supplies
            // the style.
            if (run.HasReference())
            {
                // The run's Channel value is stored as the cell's style, and no column format is
                // consulted.
                cell.SetStoredStyleIndex(run.Channel());
                return;
            }
            pk.ColumnCollection columns = this.document.GetCellStore();
            int column = cell.GetColumn();
            int index = columns.IndexOf(column);
            if (index != -1)
            {
                buu.CellFormatBuilder format = columns.GetAt(index);
                if (!format.HasStyle())
                {
                    return;
                }
                cell.SetStoredStyleIndex(format.StyleIndex());
                return;
            }
            // The field is written directly here, while the branches above go through
            // SetStoredStyleIndex.
            cell.styleIndex = columns.GetColumnStyleIndex(cell.GetColumn());
        }

        /// <summary>
        /// Returns the cell at row and column. It returns null only when findOnly is set and the
        /// cell is missing; otherwise a missing cell is created, optionally with its default style.
        /// </summary>
        internal Evaluation2.Cell GetOrCreateEntry(int row, int column, bool findOnly, bool applyStyle, bool adjustCursor)
        {
            Spreadsheet5.Worksheet2 worksheet = this.document;
            Evaluation2.Cell cell = null;
            // First cell of an empty collection: the run is created, and totalLength is set
            // straight to 1. No cursor exists when totalLength is 0, so there is nothing to
            // adjust.
            if (this.totalLength == 0)
            {
                if (findOnly)
                {
                    return null;
                }
                App.Sequencing.EventList first = this.FindOrInsertRun(row, false, false);
                cell = first.AddNewEvent(column);
                if (applyStyle)
                {
                    this.ApplyDefaultStyle(cell, first);
                }
                this.totalLength = 1;
                return cell;
            }
            int index = -1;
            App.Sequencing.EventList run = null;
            // For an existing row, the cell lookup or insert is handed to the run together with
            // this collection and the run index. A cursor adjustment is requested only when the
            // caller wants it and a cursor index is set.
            if (this.TryFindRun(row, out index))
            {
                run = (App.Sequencing.EventList)this.InnerList[index];
                cell = run.FindOrInsertEventIn(this, column, findOnly, applyStyle, adjustCursor && !(this.currentIndex < 0), index);
                return cell;
            }
            if (findOnly)
            {
                return null;
            }
            // The row is missing, so a new run goes into the sorted slot that TryFindRun reported,
            // and it receives one new cell.
            run = new App.Sequencing.EventList(row, this, (double)this.document.DefaultRowHeightTwipsRounded(), worksheet.IsVisible());
            this.InnerList.Insert(index, run);
            cell = run.AddNewEvent(column);
            this.totalLength++;
            if (applyStyle)
            {
                this.ApplyDefaultStyle(cell, run);
            }
            // The new run sits at or before the cursor's run, so the cursor cell moves one run
            // right and one flat position later. Example: a cursor at run 3, flat 10, becomes run
            // 4, flat 11 after a run is inserted at index 2.
            if (adjustCursor && this.HasCursor() && index <= this.currentRun)
            {
                this.currentIndex++;
                this.currentRun++;
            }
            return cell;
        }

        /// <summary>
        /// Removes one cell and repairs the cursor so it keeps pointing at the same cell, or at a
        /// neighbour when the cursor cell itself is removed. Nothing happens when the row or column
        /// is absent.
        /// </summary>
        internal void RemoveEntry(int row, int column)
        {
            int index = -1;
            if (!this.TryFindRun(row, out index))
            {
                return;
            }
            App.Sequencing.EventList run = this.RunAt(index);
            int position = run.FindEventIndex(column);
            if (position != -1)
            {
                run.RemoveEventAt(position);
                // Without a valid cursor the fields are reset to make sure no stale partial state
                // remains.
                if (!this.HasCursor())
                {
                    this.ResetCursor();
                    return;
                }
                // The removed cell lies in an earlier run, so only the flat offset moves back; the
                // run index and the in-run position stay valid.
                if (this.currentRun > index)
                {
                    this.currentIndex--;
                    return;
                }
                if (this.currentRun == index)
                {
                    // The removed cell was before the cursor in the same run, so both the in-run
                    // position and the flat offset move back by one.
                    if (this.currentOffset > position)
                    {
                        this.currentOffset--;
                        this.currentIndex--;
                        return;
                    }
                    // This branch covers removing the cursor cell when it was the run's last cell.
                    // If the run still has cells, the cursor moves to the new last cell.
                    if (this.currentOffset == position && run.EventCount() == position)
                    {
                        if (run.EventCount() != 0)
                        {
                            this.currentOffset--;
                            this.currentIndex--;
                            return;
                        }
                        // The run is now empty, so the cursor moves to the first cell of the next
                        // non-empty run. currentIndex stays the same because that cell now has the
                        // removed cell's flat offset. If there is no such run, the cursor is
                        // reset.
                        index++;
                        while (index < this.Count)
                        {
                            run = this.RunAt(index);
                            if (run.EventCount() != 0)
                            {
                                this.currentRun = index;
                                this.currentOffset = 0;
                                return;
                            }
                            index++;
                        }
                        this.ResetCursor();
                    }
                }
            }
        }

        public void RemoveRunAt(int index)
        {
            // The run is read before removal so its cell count can be subtracted from totalLength
            // afterwards.
            App.Sequencing.EventList run = (App.Sequencing.EventList)this.InnerList[index];
            this.InnerList.RemoveAt(index);
            this.ResetCursor();
            this.totalLength -= run.EventCount();
        }

        /// <summary>
        /// Returns the cell at a flat offset, or null when the offset is outside 0..totalLength-1.
        /// When a cursor exists it walks from the cursor rather than from the start.
        /// </summary>
        internal Evaluation2.Cell GetEntryAtOffset(int offset)
        {
            if (offset < 0 || offset >= this.totalLength)
            {
                return null;
            }
            // Without a cursor, or for offset 0, a scan from the start is used and places the
            // cursor.
            if (!this.HasCursor() || offset == 0)
            {
                return this.FindEntryAt(offset);
            }
            // delta is the signed distance from the cursor to the wanted offset; 0 returns the
            // cursor cell directly.
            int delta = offset - this.currentIndex;
            if (delta == 0)
            {
                return ((App.Sequencing.EventList)this.InnerList[this.currentRun]).GetEventAt(this.currentOffset);
            }
            if (delta < 0)
            {
                this.currentIndex = offset;
                App.Sequencing.EventList previous = (App.Sequencing.EventList)this.InnerList[this.currentRun];
                // The target is still in the cursor's run when moving back by delta keeps the
                // in-run position at or above 0.
                if (this.currentOffset + delta >= 0)
                {
                    this.currentOffset += delta;
                    return previous.GetEventAt(this.currentOffset);
                }
                // The cells before the cursor in its run are counted as already passed. delta
                // stays at or below zero while earlier runs add their counts, and the first run
                // that makes it positive holds the target. Example: counts 3, 1, cursor at run 2
                // offset 1 (flat 5), target flat 1: delta -4 becomes -2, then -1 after run 1, then
                // 2 after run 0, so offset 1 of run 0 is chosen.
                delta += this.currentOffset + 1;
                this.currentRun--;
                while (this.currentRun >= 0)
                {
                    previous = (App.Sequencing.EventList)this.InnerList[this.currentRun];
                    delta += previous.EventCount();
                    if (delta > 0)
                    {
                        this.currentOffset = delta - 1;
                        return previous.GetEventAt(this.currentOffset);
                    }
                    this.currentRun--;
                }
                // Reached only when the runs before the cursor hold too few cells, which means the
                // cursor fields did not match totalLength.
                return null;
            }
            this.currentIndex = offset;
            App.Sequencing.EventList next = (App.Sequencing.EventList)this.InnerList[this.currentRun];
            // remaining is the number of cells after the cursor in its own run; if the target is
            // among them, only the in-run position moves.
            int remaining = next.EventCount() - this.currentOffset - 1;
            if (remaining >= delta)
            {
                this.currentOffset += delta;
                return next.GetEventAt(this.currentOffset);
            }
            // The cells after the cursor are used up, then each later non-empty run either
            // contains the target or reduces delta by its count. Example: counts 3, 1, 3, cursor
            // at flat 1, target flat 5: delta 4, remaining 1, delta 3, run 1 leaves 2, and run 2
            // gives offset 1.
            delta -= remaining;
            this.currentRun++;
            while (this.currentRun < this.InnerList.Count)
            {
                next = (App.Sequencing.EventList)this.InnerList[this.currentRun];
                if (next.EventCount() != 0)
                {
                    if (delta <= next.EventCount())
                    {
                        this.currentOffset = delta - 1;
                        return next.GetEventAt(this.currentOffset);
                    }
                    delta -= next.EventCount();
                }
                this.currentRun++;
            }
            return null;
        }

        /// <summary>
        /// Returns true with both indexes when the cell exists. When the row is missing, runIndex
        /// is the sorted insertion slot from TryFindRun and entryIndex is -1. When the row exists
        /// without the column, runIndex is that run and entryIndex is -1.
        /// </summary>
        internal bool TryFindEntry(int row, int column, out int runIndex, out int entryIndex)
        {
            entryIndex = -1;
            runIndex = -1;
            if (!this.TryFindRun(row, out runIndex))
            {
                return false;
            }
            int index = runIndex;
            entryIndex = ((App.Sequencing.EventList)this.InnerList[index]).FindEventIndex(column);
            return !(entryIndex == -1);
        }

        /// <summary>
        /// Highest run key, or 0 when there are no runs, which cannot be told apart from a single
        /// run with key 0.
        /// </summary>
        internal int LastRunKey()
        {
            if (this.Count == 0)
            {
                return 0;
            }
            return ((App.Sequencing.EventList)this.InnerList[this.InnerList.Count - 1]).trackIndex;
        }

        /// <summary>
        /// Linear scan for the first run whose key lies in first..last, returning -1 once a key
        /// passes last or the list ends.
        /// </summary>
        internal int FindFirstRunInRange(int first, int last)
        {
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                App.Sequencing.EventList run = (App.Sequencing.EventList)this.InnerList[i];
                if (run.trackIndex > last)
                {
                    return -1;
                }
                if (run.trackIndex >= first)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns true with the run's index when the key exists. Otherwise it returns false with
        /// the slot where a run with that key keeps the list sorted: 0 for an empty list, Count for
        /// a key above all keys.
        /// </summary>
        internal bool TryFindRun(int key, out int index)
        {
            if (this.InnerList.Count == 0)
            {
                index = 0;
                return false;
            }
            int middle = 0;
            int low = 0;
            int high = this.InnerList.Count - 1;
            // The last run is tested first, so appends and lookups of the last row skip the
            // search.
            App.Sequencing.EventList run = (App.Sequencing.EventList)this.InnerList[high];
            if (run.trackIndex == key)
            {
                index = high;
                return true;
            }
            if (run.trackIndex < key)
            {
                index = high + 1;
                return false;
            }
            // The cursor's run, when valid, either matches directly or narrows the search to one
            // side of it. Repeated lookups near the cursor then take fewer steps. This relies on
            // currentRun being kept in step with insertions and removals.
            if (this.HasCursor())
            {
                run = (App.Sequencing.EventList)this.InnerList[this.currentRun];
                if (run.trackIndex == key)
                {
                    index = this.currentRun;
                    return true;
                }
                if (run.trackIndex <= key)
                {
                    low = this.currentRun;
                }
                else
                {
                    high = this.currentRun;
                }
            }
            while (low <= high)
            {
                middle = (low + high) / 2;
                int difference = key - ((App.Sequencing.EventList)this.InnerList[middle]).trackIndex;
                if (difference == 0)
                {
                    index = middle;
                    return true;
                }
                if (difference < 0)
                {
                    high = middle - 1;
                }
                else
                {
                    low = middle + 1;
                }
            }
            // The last probe sits next to the key's slot. Example with keys [2,5,9] and key 6:
            // probes 5 then 9 and ends on 9, so index 2; with key 7 and keys [2,5] the last run
            // check returns index 2 first.
            if (key > ((App.Sequencing.EventList)this.InnerList[middle]).trackIndex)
            {
                index = middle + 1;
            }
            else
            {
                index = middle;
            }
            return false;
        }

        /// <summary>
        /// Replaces runs start..end with all runs of source, or with start -1 only inserts them at
        /// the sorted slot of source's first key. totalLength loses removedCount and gains source's
        /// cell counts.
        /// </summary>
        internal void ReplaceRuns(int start, int end, int removedCount, RunCollection source)
        {
            if (start == -1)
            {
                int key = source.RunAt(0).trackIndex;
                int index = 0;
                this.TryFindRun(key, out index);
                start = index;
                // ArrayList.InsertRange adds the same run objects that source holds, so both
                // collections refer to them afterwards. The inserted block must fit between its
                // neighbours' keys to keep the list sorted.
                this.InnerList.InsertRange(start, source.InnerList);
            }
            else
            {
                this.InnerList.RemoveRange(start, end - start + 1);
                this.InnerList.InsertRange(start, source.InnerList);
            }
            this.totalLength -= removedCount;
            for (int i = 0; i < source.Count; i++)
            {
                this.totalLength += source.RunAt(i).EventCount();
            }
        }

        /// <summary>
        /// Inserts count rows at row. A validation pass may throw, rows shifted past the last
        /// allowed row are removed, run keys and cell references are renumbered, and row properties
        /// and styles are optionally copied from the row above.
        /// </summary>
        internal void InsertRange(int row, int count, Layout2.LayoutFlags flags)
        {
            this.ResetCursor();
            // Each array formula is checked once; the table records array anchors already tested.
            System.Collections.Hashtable checkedArrays = new System.Collections.Hashtable();
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                for (int j = 0; j < run.EventCount(); j++)
                {
                    Evaluation2.Cell cell = run.GetEventAt(j);
                    if (cell.HasSharedFormula())
                    {
                        cell.UpdateSharedFormula();
                    }
                    else if (cell.IsArrayFormulaCell())
                    {
                        int anchorRow;
                        int anchorColumn;
                        this.document.GetPageSetup().GetFormulaService().ReadAnchorCell(cell.GetFormulaBytes(), out anchorRow, out anchorColumn);
                        // The anchor column goes into the high 32 bits and the row into the low
                        // bits, so every anchor gets its own key. Example: column 2, row 5 gives 2
                        // << 32 | 5 = 8589934597.
                        long key = (long)anchorColumn << 32 | anchorRow;
                        if (checkedArrays[key] == null)
                        {
                            Evaluation2.Cell anchor = this.document.GetItem(anchorRow, anchorColumn);
                            Geometry3.Extent area = anchor.GetFormulaInfo().GetRegion();
                            // Inserting strictly inside an array's rows would split it, so this
                            // throws. Inserting at the array's first row is allowed because the
                            // whole array shifts down.
                            if (row > area.RowStart && row <= area.RowEnd)
                            {
                                throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(16214));
                            }
                            checkedArrays.Add(key, true);
                        }
                    }
                    // A non-blank cell that would be pushed past row 1048575 makes the insert
                    // fail. Blank cells in such a run are dropped together with their run just
                    // below.
                    if (cell.GetKind() != atb.CellType.Blank && run.trackIndex + count > 1048575)
                    {
                        throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(16290));
                    }
                }
                if (run.trackIndex + count > 1048575)
                {
                    // i is stepped back so the run that moves into the freed slot is still
                    // checked.
                    this.RemoveRunAt(i--);
                }
            }
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                // Runs at or below the insertion row take new keys count higher; their order is
                // unchanged, so the list stays sorted. Every cell's references are then adjusted,
                // including cells in rows above.
                if (run.trackIndex >= row)
                {
                    run.SetTrackIndex(run.trackIndex + count);
                }
                for (int j = 0; j < run.EventCount(); j++)
                {
                    Evaluation2.Cell cell = run.GetEventAt(j);
                    cell.AdjustRows(row, count, this.document.Sheet(), true);
                }
            }
            // With the visible flag, each new row is created and copies the properties of the row
            // directly above. This is skipped when inserting at row 0 or when that row has no run.
            if (flags.isVisible && this.Count != 0 && row > 0)
            {
                App.Sequencing.EventList previous = this.FindOrInsertRun(row - 1, true, false);
                if (previous != null)
                {
                    for (int k = 0; k < count; k++)
                    {
                        App.Sequencing.EventList inserted = this.FindOrInsertRun(row + k, false, false);
                        inserted.CopyFrom(previous);
                    }
                }
            }
            // Style copying runs only when the enabled flag is set.
            if (!flags.isEnabled)
            {
                return;
            }
            this.CopyStylesFromPrevious(row, count);
        }

        /// <summary>
        /// Copies the computed style of each cell in row-1 into the same column of each inserted
        /// row. It does nothing for row 0, a missing row above, or a row above with no cells.
        /// </summary>
        private void CopyStylesFromPrevious(int row, int count)
        {
            if (row <= 0)
            {
                return;
            }
            System.Collections.Hashtable styles = new System.Collections.Hashtable();
            App.Sequencing.EventList run = this.FindOrInsertRun(row - 1, true, false);
            if (run != null)
            {
                for (int i = 0; i < run.EventCount(); i++)
                {
                    Evaluation2.Cell cell = run.GetEventAt(i);
                    styles.Add(cell.GetColumn(), cell.ComputeStyleIndex());
                }
            }
            if (styles.Count == 0)
            {
                return;
            }
            for (int k = 0; k < count; k++)
            {
                run = this.FindOrInsertRun(row + k, false, false);
                // The map goes from column to the ComputeStyleIndex result, so each inserted row
                // gets the style for exactly the columns that had cells above.
                foreach (int column in styles.Keys)
                {
                    run.FindEvent(column).SetStoredStyleIndex((int)styles[column]);
                }
            }
        }

        /// <summary>
        /// Deletes the columns column..column+count-1 from every row and moves later columns left.
        /// Example: column 3, count 2 removes columns 3 and 4, and cells at column 5 and beyond are
        /// adjusted by -2.
        /// </summary>
        internal void DeleteRange(int column, int count)
        {
            this.ResetCursor();
            // Cells with shared formulas are updated before any cell is removed or shifted.
            this.ClearPendingFlags();
            int last = column + count - 1;
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                for (int j = 0; j < run.EventCount(); j++)
                {
                    Evaluation2.Cell cell = run.GetEventAt(j);
                    if (cell.GetColumn() >= column && cell.GetColumn() <= last)
                    {
                        // j is stepped back so the cell that moves into the freed position is also
                        // examined.
                        run.RemoveEventAt(j--);
                    }
                    else
                    {
                        cell.AdjustColumns(column, -count, this.document.Sheet(), true);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes count rows starting at row, renumbers later runs, and adjusts references in
        /// every surviving cell. Example: row 10, count 3 removes runs 10 to 12 and turns key 15
        /// into 12.
        /// </summary>
        internal void RemoveRangeAndShift(int row, int count)
        {
            this.ResetCursor();
            // Formula cells are updated before any reference adjustment below.
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                for (int j = 0; j < run.EventCount(); j++)
                {
                    Evaluation2.Cell cell = run.GetEventAt(j);
                    if (cell.GetKind() == atb.CellType.Formula)
                    {
                        cell.UpdateSharedFormula();
                    }
                }
            }
            int first = -1;
            int last = -1;
            int removed = 0;
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                if (run.trackIndex >= row)
                {
                    // Runs with keys inside the deleted rows are adjacent because the list is
                    // sorted, so first..last marks one block. Their cells are counted for
                    // totalLength and skipped by the reference adjustment.
                    if (run.trackIndex < row + count)
                    {
                        if (first == -1)
                        {
                            first = i;
                        }
                        last = i;
                        removed += this.RunAt(i).EventCount();
                        continue;
                    }
                    run.SetTrackIndex(run.trackIndex - count);
                }
                for (int j = 0; j < run.EventCount(); j++)
                {
                    Evaluation2.Cell cell = run.GetEventAt(j);
                    cell.AdjustRows(row, -count, this.document.Sheet(), true);
                }
            }
            if (first == -1)
            {
                return;
            }
            this.totalLength -= removed;
            // The deleted block is removed once, after the renumbering loop, so the loop's indexes
            // stay valid while it runs.
            this.InnerList.RemoveRange(first, last - first + 1);
        }

        /// <summary>
        /// Calls UpdateSharedFormula on every cell that reports a shared formula, before
        /// ShiftCellsAt and DeleteRange move cells.
        /// </summary>
        internal void ClearPendingFlags()
        {
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                for (int j = 0; j < run.EventCount(); j++)
                {
                    Evaluation2.Cell cell = run.GetEventAt(j);
                    if (cell.HasSharedFormula())
                    {
                        cell.UpdateSharedFormula();
                    }
                }
            }
        }

        /// <summary>
        /// Appends a copy of each source run and of each of its cells, remapped through state.
        /// totalLength is then copied from source, so the count is right only when this collection
        /// started empty.
        /// </summary>
        internal void CopyFrom(RunCollection source, Display2.DisplayState state)
        {
            for (int i = 0; i < source.Count; i++)
            {
                App.Sequencing.EventList sourceRun = source.RunAt(i);
                App.Sequencing.EventList run = this.AddRunAtEnd(sourceRun.trackIndex, sourceRun.GetEvents().Count);
                run.CopyWithRemap(sourceRun, state);
                for (int j = 0; j < sourceRun.EventCount(); j++)
                {
                    Evaluation2.Cell sourceCell = sourceRun.GetEventAt(j);
                    Evaluation2.Cell cell = run.AddNewEvent(sourceCell.GetColumn());
                    cell.CopyForPaste(sourceCell, state);
                }
            }
            this.totalLength = source.totalLength;
        }

        internal void PasteRuns(RunCollection source, int sourceRow, int targetRow, int count)
        {
            // The cursor is reset because runs and cells may be inserted or cleared below.
            this.ResetCursor();
            Spreadsheet5.Worksheet2 sourceSheet = source.document;
            if (source != this)
            {
                // This step runs only between different sheets. For each styled column whose
                // format differs from the target sheet's same column, ResolveCell is called on every
                // copied source row before the copy.
                for (int i = 0; i < sourceSheet.GetCellStore().Count; i++)
                {
                    buu.CellFormatBuilder format = sourceSheet.GetCellStore().GetAt(i);
                    if (format.HasStyle())
                    {
                        buu.CellFormatBuilder targetFormat = this.document.GetCellStore().Find(format.Index());
                        if (!format.HasSameStyle(targetFormat))
                        {
                            for (int k = 0; k < count; k++)
                            {
                                sourceSheet.ResolveCell(sourceRow + k, format.Index(), false);
                            }
                        }
                    }
                }
            }
            // When the target rows overlap the source rows below them, rows are copied from last
            // to first. Example: source 5..7 to target 6..8; copying forward would overwrite row 6
            // with row 5 before row 6 was read.
            if (source == this && sourceRow < targetRow && sourceRow + count > targetRow)
            {
                for (int k = count - 1; k >= 0; k--)
                {
                    int index = source.FindRunIndex(sourceRow + k);
                    if (index != -1)
                    {
                        App.Sequencing.EventList sourceRun = source.RunAt(index);
                        int row = k + targetRow;
                        App.Sequencing.EventList targetRun = this.FindOrInsertRun(row, false, true);
                        targetRun.CopyFrom(sourceRun);
                        for (int j = 0; j < sourceRun.EventCount(); j++)
                        {
                            Evaluation2.Cell sourceCell = sourceRun.GetEventAt(j);
                            Evaluation2.Cell targetCell = targetRun.FindOrInsertEvent(sourceCell.GetColumn(), false, true);
                            targetCell.ShiftRowFrom(sourceCell);
                        }
                    }
                    else
                    {
                        index = this.FindRunIndex(targetRow + k);
                        if (index != -1)
                        {
                            App.Sequencing.EventList stale = this.RunAt(index);
                            stale.SetHasChannel(false);
                            stale.ClearEvents();
                        }
                    }
                }
                return;
            }
            // Without that overlap, rows are copied in increasing order with the same
            // copy-or-clear rule.
            for (int k = 0; k < count; k++)
            {
                int index = source.FindRunIndex(sourceRow + k);
                if (index != -1)
                {
                    App.Sequencing.EventList sourceRun = source.RunAt(index);
                    int row = k + targetRow;
                    App.Sequencing.EventList targetRun = this.FindOrInsertRun(row, false, true);
                    targetRun.CopyFrom(sourceRun);
                    for (int j = 0; j < sourceRun.EventCount(); j++)
                    {
                        Evaluation2.Cell sourceCell = sourceRun.GetEventAt(j);
                        Evaluation2.Cell targetCell = targetRun.FindOrInsertEvent(sourceCell.GetColumn(), false, true);
                        targetCell.ShiftRowFrom(sourceCell);
                    }
                }
                else
                {
                    index = this.FindRunIndex(targetRow + k);
                    if (index != -1)
                    {
                        App.Sequencing.EventList stale = this.RunAt(index);
                        stale.SetHasChannel(false);
                        stale.ClearEvents();
                    }
                }
            }
        }

        /// <summary>
        /// Copies count columns from source starting at sourceColumn into this collection starting
        /// at targetColumn. Existing target cells in that window are removed first. Example:
        /// sourceColumn 2, target 7, count 3 maps column 3 to column 8.
        /// </summary>
        internal void CopyRangeFrom(RunCollection source, int sourceColumn, int targetColumn, int count)
        {
            App.Sequencing.EventList run = null;
            this.ResetCursor();
            // Cells are in column order, so each run's scan stops at the first cell past the
            // target window.
            for (int i = 0; i < this.Count; i++)
            {
                run = this.RunAt(i);
                for (int j = 0; j < run.EventCount(); j++)
                {
                    Evaluation2.Cell cell = (Evaluation2.Cell)run.GetEvents()[j];
                    if (cell.GetColumn() >= targetColumn)
                    {
                        if (cell.GetColumn() >= targetColumn + count)
                        {
                            break;
                        }
                        run.RemoveEventAt(j--);
                    }
                }
            }
            for (int i = 0; i < source.Count; i++)
            {
                run = source.RunAt(i);
                // A source row with a row style fills every column of the window. Existing cells
                // are copied, and missing ones are created with the row's style so the pasted
                // block keeps it.
                if (run.HasReference())
                {
                    for (int k = 0; k < count; k++)
                    {
                        Evaluation2.Cell existing = run.TryFindEvent(sourceColumn + k);
                        if (existing != null)
                        {
                            Evaluation2.Cell target = this.GetOrCreateEntry(existing.GetRow(), targetColumn + k, false, false, true);
                            target.ShiftColumnFrom(existing);
                        }
                        else if (run.HasReference())
                        {
                            Evaluation2.Cell target = this.GetOrCreateEntry(run.trackIndex, targetColumn + k, false, false, true);
                            // Within the same workbook the stored style index is reused; across
                            // workbooks a style reference is created through CreateReference.
                            if (this.document.GetPageSetup() == source.document.GetPageSetup())
                            {
                                target.SetStoredStyleIndex(run.Channel());
                            }
                            else
                            {
                                target.SetStyleIndex(run.CreateReference());
                            }
                        }
                    }
                }
                else
                {
                    // A source row without a row style contributes only the cells it actually
                    // holds inside the window.
                    for (int j = 0; j < run.EventCount(); j++)
                    {
                        Evaluation2.Cell cell = (Evaluation2.Cell)run.GetEvents()[j];
                        if (cell.GetColumn() >= sourceColumn)
                        {
                            if (cell.GetColumn() >= sourceColumn + count)
                            {
                                break;
                            }
                            Evaluation2.Cell target = this.GetOrCreateEntry(cell.GetRow(), targetColumn + cell.GetColumn() - sourceColumn, false, false, true);
                            target.ShiftColumnFrom(cell);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts count columns at column. Cells that would move past column 16383 are checked
        /// first: non-blank ones make the insert throw and blank ones are removed. The reference
        /// adjustment runs in a second pass.
        /// </summary>
        internal void InsertSpace(int column, int count)
        {
            this.ResetCursor();
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                for (int j = 0; j < run.EventCount(); j++)
                {
                    Evaluation2.Cell cell = run.GetEventAt(j);
                    if (cell.IsFormula())
                    {
                        cell.UpdateSharedFormula();
                    }
                    if (cell.GetColumn() + count > 16383)
                    {
                        if (cell.GetKind() != atb.CellType.Blank)
                        {
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(16410));
                        }
                        // j is stepped back so the next cell, now at this position, is also
                        // checked.
                        run.RemoveEventAt(j--);
                    }
                }
            }
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                for (int j = 0; j < run.EventCount(); j++)
                {
                    Evaluation2.Cell cell = run.GetEventAt(j);
                    // Every remaining cell is adjusted, including cells left of the insertion
                    // column whose formulas may point past it.
                    cell.AdjustColumns(column, count, this.document.Sheet(), true);
                }
            }
        }

        /// <summary>
        /// Inserts count cells into range by pushing existing cells Right or Down. Any other
        /// direction throws. The cursor is reset and shared formulas are updated before any move.
        /// </summary>
        internal void ShiftCellsAt(Geometry3.Extent range, int count, acx.BoundsSource direction, Spreadsheet3.Sheet sheet, bool moveOnly)
        {
            this.ClearPendingFlags();
            int index = -1;
            this.ResetCursor();
            pk.ColumnCollection columns = this.document.GetCellStore();
            if (direction != acx.BoundsSource.Down)
            {
                if (direction == acx.BoundsSource.Right)
                {
                    for (int i = 0; i < columns.Count; i++)
                    {
                        buu.CellFormatBuilder format = columns.GetAt(i);
                        if (format.Index() >= range.ColumnStart)
                        {
                            // The column that will shift into this one, Index - count, lies inside
                            // the shifted area. If it has no column format, the range cells of
                            // that column are given style 15 so they do not pick up this column's
                            // format after the shift.
                            if (format.HasStyle() && range.ColumnStart + count <= format.Index())
                            {
                                int sourceColumn = format.Index() - count;
                                // Column formats are sorted with unique columns, so column Index -
                                // count can be at most count indices before i. The search is
                                // limited to that window.
                                index = columns.SearchColumn(sourceColumn, (i - count < 0) ? 0 : (i - count), i - 1);
                                if (index == -1)
                                {
                                    this.FillColumnStyles(range, null, sourceColumn);
                                }
                            }
                            // Cells created here carry this column's style before
                            // InsertColumnsInRange moves them to Index + count. This is done only
                            // when that column's format differs and Index + count does not pass 255.
                            if (format.Index() + count <= 255)
                            {
                                index = columns.SearchColumn(format.Index() + count, i + 1, (i + count >= columns.Count) ? (columns.Count - 1) : (i + count));
                                buu.CellFormatBuilder next = null;
                                if (index != -1)
                                {
                                    next = columns.GetAt(index);
                                }
                                if (!format.HasSameStyle(next))
                                {
                                    this.FillColumnStyles(range, format, format.Index());
                                }
                            }
                        }
                    }
                    // Shared formula regions that span the range's rows and start at or right of
                    // its first column move right by count, before the cells themselves move.
                    for (int i = 0; i < this.Count; i++)
                    {
                        App.Sequencing.EventList run = this.RunAt(i);
                        for (int j = 0; j < run.EventCount(); j++)
                        {
                            Evaluation2.Cell cell = run.GetEventAt(j);
                            if (cell.IsShared())
                            {
                                Geometry3.Extent region = cell.GetFormulaInfo().GetRegion();
                                if (range.RowStart <= region.RowStart && range.RowEnd >= region.RowEnd && range.ColumnStart <= region.ColumnStart)
                                {
                                    region.ColumnStart = region.ColumnStart + count;
                                    region.ColumnEnd = region.ColumnEnd + count;
                                    cell.GetFormulaInfo().SetRegion(region);
                                }
                            }
                        }
                    }
                    // Each cell then adjusts itself and its references for the insertion.
                    for (int i = 0; i < this.Count; i++)
                    {
                        App.Sequencing.EventList run = this.RunAt(i);
                        for (int j = 0; j < run.EventCount(); j++)
                        {
                            Evaluation2.Cell cell = run.GetEventAt(j);
                            cell.InsertColumnsInRange(range, count, sheet, true);
                        }
                    }
                    return;
                }
                throw new bap.FormulaException(hn.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(16530));
            }
            // Row case: rows are visited from the highest key down to 0, so each row is moved to
            // row+count before the row that will land on it is processed. Every row number is
            // looked up, including rows with no run.
            int lastKey = this.LastRunKey();
            for (int row = lastKey; row >= 0; row--)
            {
                App.Sequencing.EventList sourceRun = this.FindOrInsertRun(row, true, false);
                // Rows above the range do not move; only their cells' references are updated.
                if (row < range.RowStart)
                {
                    if (sourceRun != null)
                    {
                        for (int j = 0; j < sourceRun.EventCount(); j++)
                        {
                            Evaluation2.Cell cell = sourceRun.GetEventAt(j);
                            cell.InsertRowsInRange(range, count, sheet, true);
                        }
                    }
                }
                else
                {
                    // Every row from RowStart downward is moved. The target run is created if
                    // needed, with the cursor adjusted.
                    int targetRow = row + count;
                    App.Sequencing.EventList targetRun = this.FindOrInsertRun(targetRow, false, true);
                    if (sourceRun == null)
                    {
                        // An empty source row leaves a row-styled target with the range columns
                        // set to style index 15 and emptied, so the row style does not fill in.
                        if (targetRun != null && targetRun.HasReference())
                        {
                            for (int column = range.ColumnStart; column <= range.ColumnEnd; column++)
                            {
                                Evaluation2.Cell cell = targetRun.FindOrInsertEvent(column, false, true);
                                cell.SetStoredStyleIndex(15);
                                cell.ClearContent();
                            }
                        }
                    }
                    else
                    {
                        int first = -1;
                        int last = -1;
                        // When both rows share the same row reference, the source cells inside the
                        // range are copied to the target columns. They form one block in column
                        // order and are removed from the source together; cells outside the range
                        // only have their references updated.
                        if (sourceRun.SameReference(targetRun))
                        {
                            for (int j = 0; j < sourceRun.EventCount(); j++)
                            {
                                Evaluation2.Cell cell = sourceRun.GetEventAt(j);
                                if (cell.GetColumn() >= range.ColumnStart && cell.GetColumn() <= range.ColumnEnd)
                                {
                                    if (first == -1)
                                    {
                                        first = j;
                                    }
                                    last = j;
                                    cell.InsertRowsInRange(range, count, sheet, true);
                                    Evaluation2.Cell moved = targetRun.FindEvent(cell.GetColumn());
                                    moved.CopyCellFrom(cell);
                                }
                                else
                                {
                                    cell.InsertRowsInRange(range, count, sheet, true);
                                }
                            }
                            if (first != -1)
                            {
                                sourceRun.RemoveEventRange(first, last - first + 1);
                            }
                        }
                        else
                        {
                            // When the row references differ, every column of the range is written
                            // in the target. A missing source cell gives the source row's Channel
                            // value, or 15 when that row has no reference. Afterwards the range
                            // columns are removed from the source run and the remaining cells are
                            // updated.
                            for (int column = range.ColumnStart; column <= range.ColumnEnd; column++)
                            {
                                Evaluation2.Cell cell = sourceRun.TryFindEvent(column);
                                Evaluation2.Cell moved = targetRun.FindEvent(column);
                                if (cell == null)
                                {
                                    moved.SetStoredStyleIndex(sourceRun.HasReference() ? sourceRun.Channel() : 15);
                                }
                                else
                                {
                                    cell.InsertRowsInRange(range, count, sheet, true);
                                    moved.CopyCellFrom(cell);
                                }
                            }
                            sourceRun.RemoveEventsByTick(range.ColumnStart, range.ColumnEnd);
                            for (int j = 0; j < sourceRun.EventCount(); j++)
                            {
                                Evaluation2.Cell cell = sourceRun.GetEventAt(j);
                                cell.InsertRowsInRange(range, count, sheet, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the cells in the rectangle and pulls later cells Left or Up, or only clears them
        /// for None. It returns the shift size: the range's width for Left, its height for Up, 0
        /// otherwise. Other directions only get the formula update.
        /// </summary>
        internal int ApplyShift(int firstRow, int firstColumn, int lastRow, int lastColumn, acx.BoundsSource direction, Spreadsheet3.Sheet sheet, bool moveOnly)
        {
            this.ResetCursor();
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                for (int j = 0; j < run.EventCount(); j++)
                {
                    Evaluation2.Cell cell = run.GetEventAt(j);
                    if (cell.GetKind() == atb.CellType.Formula)
                    {
                        cell.UpdateSharedFormula();
                    }
                }
            }
            int shift = 0;
            Geometry3.Extent range = default(Geometry3.Extent);
            range.RowStart = firstRow;
            range.ColumnStart = firstColumn;
            range.RowEnd = lastRow;
            range.ColumnEnd = lastColumn;
            switch (direction)
            {
                case acx.BoundsSource.Left:
                    {
                        // shift is the number of deleted columns, e.g. columns 3..5 give 3.
                        shift = lastColumn - firstColumn + 1;
                        pk.ColumnCollection columns = this.document.GetCellStore();
                        if (columns.Count > 0)
                        {
                            // Column formats are walked from the highest index down and the walk
                            // stops at the first one left of the range; only formats at or right
                            // of firstColumn matter.
                            for (int i = columns.Count - 1; i >= 0; i--)
                            {
                                buu.CellFormatBuilder format = columns.GetAt(i);
                                if (format.Index() < firstColumn)
                                {
                                    break;
                                }
                                if (format.HasStyle())
                                {
                                    if (format.Index() > lastColumn)
                                    {
                                        // A styled column right of the range will receive cells
                                        // from Index - shift. If that column's format differs or is
                                        // missing, this column's cells in the range first get this
                                        // column's style.
                                        int sourceColumn = format.Index() - shift;
                                        int found = columns.SearchColumn(sourceColumn, 0, i);
                                        if (found != -1)
                                        {
                                            buu.CellFormatBuilder other = columns.GetAt(found);
                                            if (!format.HasSameStyle(other))
                                            {
                                                this.FillColumnStyles(range, format, format.Index());
                                            }
                                        }
                                        else
                                        {
                                            this.FillColumnStyles(range, format, format.Index());
                                        }
                                    }
                                    // Cells from Index + shift will move into this column. If that
                                    // column has no format, they get style 15 first so they do not
                                    // take this column's format. The search window [i, i + shift]
                                    // is capped at the last index.
                                    int limit = (i + shift < columns.Count) ? (i + shift) : (columns.Count - 1);
                                    int targetColumn = format.Index() + shift;
                                    if (targetColumn <= 16383)
                                    {
                                        int targetIndex = columns.SearchColumn(targetColumn, i, limit);
                                        if (targetIndex == -1)
                                        {
                                            this.FillColumnStyles(range, null, targetColumn);
                                        }
                                        else
                                        {
                                            buu.CellFormatBuilder next = columns.GetAt(targetIndex);
                                            if (!next.HasStyle())
                                            {
                                                this.FillColumnStyles(range, null, targetColumn);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // RemoveColumnsInRange returns true for cells to drop. Everything between
                        // the first and last such position in the run is removed in one call.
                        for (int i = 0; i < this.Count; i++)
                        {
                            App.Sequencing.EventList run = this.RunAt(i);
                            int first = -1;
                            int last = -1;
                            for (int j = 0; j < run.EventCount(); j++)
                            {
                                Evaluation2.Cell cell = run.GetEventAt(j);
                                if (cell.RemoveColumnsInRange(range, shift, this.document.Sheet(), true))
                                {
                                    if (first == -1)
                                    {
                                        first = j;
                                    }
                                    last = j;
                                }
                            }
                            if (first != -1)
                            {
                                run.RemoveEventRange(first, last - first + 1);
                            }
                        }
                        break;
                    }
                case acx.BoundsSource.None:
                    {
                        // None only clears the rectangle through the worksheet and returns 0
                        // without shifting anything.
                        this.document.ClearCellsInRange(firstRow, firstColumn, lastRow, lastColumn);
                        return shift;
                    }
                case acx.BoundsSource.Up:
                    {
                        // shift is the number of deleted rows, e.g. rows 10..12 give 3.
                        shift = lastRow - firstRow + 1;
                        // Runs are walked from the highest key down until one is at or above
                        // firstRow. Each row-styled run below the range gets the same style
                        // preparation as the Left case, using row references instead of column
                        // formats.
                        for (int i = this.Count - 1; i >= 0; i--)
                        {
                            App.Sequencing.EventList run = this.RunAt(i);
                            if (run.trackIndex <= firstRow)
                            {
                                break;
                            }
                            if (run.HasReference())
                            {
                                if (run.trackIndex > lastRow)
                                {
                                    // The row that will move into this one is trackIndex - shift.
                                    // If it is missing or has a different row reference, this
                                    // run's row style is written into the range first.
                                    int sourceRow = run.trackIndex - shift;
                                    int found = this.BinarySearchRunIndex(sourceRow, 0, i);
                                    if (found != -1)
                                    {
                                        App.Sequencing.EventList other = this.RunAt(found);
                                        if (!run.SameReference(other))
                                        {
                                            this.FillRowStyles(range, run, run.trackIndex);
                                        }
                                    }
                                    else
                                    {
                                        this.FillRowStyles(range, run, run.trackIndex);
                                    }
                                }
                                // The row that would move onto this run's slot is trackIndex +
                                // shift. Keys are unique and sorted, so it lies at most shift
                                // indexes later. The window is capped at the last run.
                                int limit = (i + shift < this.Count) ? (i + shift) : (this.Count - 1);
                                int targetRow = run.trackIndex + shift;
                                int targetIndex = this.BinarySearchRunIndex(targetRow, i, limit);
                                if (targetIndex == -1)
                                {
                                    // A missing or unstyled row at that position has its range
                                    // cells set to style index 15, so they do not pick up this
                                    // row's style.
                                    this.FillRowStyles(range, null, targetRow);
                                }
                                else
                                {
                                    App.Sequencing.EventList next = this.RunAt(targetIndex);
                                    if (!next.HasReference())
                                    {
                                        this.FillRowStyles(range, null, targetRow);
                                    }
                                }
                            }
                        }
                        for (int i = 0; i < this.Count; i++)
                        {
                            App.Sequencing.EventList run = this.RunAt(i);
                            int countBefore = this.Count;
                            App.Sequencing.EventList target = null;
                            int first = -1;
                            int last = -1;
                            int result = 0;
                            for (int j = 0; j < run.EventCount(); j++)
                            {
                                Evaluation2.Cell cell = run.GetEventAt(j);
                                // A result of 1 moves the cell up by shift rows, copying its
                                // stored style and gzo into the target row; 2 removes the cell;
                                // any other value keeps it.
                                result = cell.RemoveRowsInRange(range, shift, this.document.Sheet(), true);
                                if (result == 1)
                                {
                                    if (first == -1)
                                    {
                                        first = j;
                                    }
                                    last = j;
                                    if (target == null)
                                    {
                                        target = this.FindOrInsertRun(run.trackIndex - shift, false, true);
                                        // The target row has a lower key, so a newly created run
                                        // goes in at or before index i. i is advanced to stay on
                                        // the run being scanned.
                                        if (countBefore != this.Count)
                                        {
                                            i++;
                                        }
                                    }
                                    Evaluation2.Cell moved = target.FindOrInsertEvent(cell.GetColumn(), false, true);
                                    moved.SetStoredStyleIndex(cell.GetStoredStyleIndex());
                                    moved.gzo = cell.gzo;
                                }
                                else
                                {
                                    if (result == 2)
                                    {
                                        if (first == -1)
                                        {
                                            first = j;
                                        }
                                        last = j;
                                    }
                                }
                            }
                            // Cells that moved or were removed lie between first and last and are
                            // deleted from the source run together.
                            if (first != -1)
                            {
                                run.RemoveEventRange(first, last - first + 1);
                            }
                        }
                        break;
                    }
            }
            return shift;
        }

        /// <summary>
        /// Makes sure every column of range exists in row with a style. Cells are created with
        /// their default style applied, and only those still without a stored style (-1) get 15
        /// when source is null, or the source row's Channel when it has a reference.
        /// </summary>
        private void FillRowStyles(Geometry3.Extent range, App.Sequencing.EventList source, int row)
        {
            for (int column = range.ColumnStart; column <= range.ColumnEnd; column++)
            {
                Evaluation2.Cell cell = this.GetOrCreateEntry(row, column, false, true, true);
                if (cell.GetStoredStyleIndex() == -1)
                {
                    if (source == null)
                    {
                        cell.SetStoredStyleIndex(15);
                    }
                    else
                    {
                        if (source.HasReference())
                        {
                            cell.SetStoredStyleIndex(source.Channel());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of FillRowStyles: each row of range gets a cell at column. Unstyled
        /// cells take 15 when format is null, or the format's style when it has one.
        /// </summary>
        private void FillColumnStyles(Geometry3.Extent range, buu.CellFormatBuilder format, int column)
        {
            for (int row = range.RowStart; row <= range.RowEnd; row++)
            {
                Evaluation2.Cell cell = this.GetOrCreateEntry(row, column, false, true, true);
                if (cell.GetStoredStyleIndex() == -1)
                {
                    if (format == null)
                    {
                        cell.SetStoredStyleIndex(15);
                    }
                    else
                    {
                        if (format.HasStyle())
                        {
                            cell.SetStoredStyleIndex(format.StyleIndex());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the stored values of formula cells whose formula header TryReadHeader
        /// accepts. The list parameter is not read.
        /// </summary>
        internal void RefreshStyles(System.Collections.ArrayList list)
        {
            afe.Workbook2 workbook = this.document.GetPageSetup();
            Evaluation2.Cell cell = null;
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                for (int j = 0; j < run.EventCount(); j++)
                {
                    cell = run.GetEventAt(j);
                    if (cell.IsFormula())
                    {
                        if (cell.GetFormulaInfo() != null)
                        {
                            Drawing2.SurfaceBuffer buffer = cell.GetFormulaInfo();
                            byte[] data = buffer.GetData();
                            if (Serialization2.PayloadCodec.TryReadHeader(data, -1, -1, workbook))
                            {
                                Geometry3.Extent region = buffer.GetRegion();
                                // For a locked region, every existing cell in the region gets its
                                // value reset from GetValueForFormat; findOnly keeps missing cells
                                // from being created.
                                if (buffer.IsLocked())
                                {
                                    for (int row = region.RowStart; row <= region.RowEnd; row++)
                                    {
                                        for (int column = region.ColumnStart; column <= region.ColumnEnd; column++)
                                        {
                                            cell = this.GetOrCreateEntry(row, column, true, false, false);
                                            if (cell != null)
                                            {
                                                cell.SetValue(cell.GetValueForFormat());
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The anchor coordinates are saved first because cell is
                                    // overwritten while the region is scanned.
                                    int anchorRow = cell.GetRow();
                                    int anchorColumn = cell.GetColumn();
                                    for (int row = region.RowStart; row <= region.RowEnd; row++)
                                    {
                                        App.Sequencing.EventList rowRun = this.FindOrInsertRun(row, true, false);
                                        if (rowRun != null)
                                        {
                                            for (int column = region.ColumnStart; column <= region.ColumnEnd; column++)
                                            {
                                                cell = rowRun.TryFindEvent(column);
                                                if (cell != null && cell.IsFormula())
                                                {
                                                    data = cell.GetFormulaBytes();
                                                    // Only formula cells whose data has record type 1
                                                    // and names this cell as anchor are refreshed. Cells
                                                    // inside the region that belong to other formulas
                                                    // are left alone.
                                                    if (workbook.GetFormulaService().HasRecordType(1, data))
                                                    {
                                                        int foundRow;
                                                        int foundColumn;
                                                        workbook.GetFormulaService().ReadAnchorCell(data, out foundRow, out foundColumn);
                                                        if (foundRow == anchorRow && foundColumn == anchorColumn)
                                                        {
                                                            cell.SetValue(cell.GetValueForFormat());
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Formula cells without formula info are refreshed individually when
                            // their formula bytes pass the header check.
                            byte[] formula = cell.GetFormulaBytes();
                            if (Serialization2.PayloadCodec.TryReadHeader(formula, -1, -1, workbook))
                            {
                                cell.SetValue(cell.GetValueForFormat());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trims the collection to keys up to 65535 and columns up to 255. Runs with larger keys
        /// are dropped, trailing cells beyond the column limit are removed, and totalLength is
        /// recounted at the end.
        /// </summary>
        internal void CompactRuns()
        {
            App.Sequencing.EventList run = null;
            Evaluation2.Cell cell = null;
            bool found = false;
            bool kept = false;
            this.ResetCursor();
            int removed = 0;
            for (int i = this.Count - 1; i >= 0; i--)
            {
                run = this.RunAt(i);
                // Runs are visited from the highest key down, so the first run at or below 65535
                // marks where the list is cut. Every later run, already emptied, is removed in one
                // RemoveRange. Example: keys [3, 70000, 80000] keep only key 3.
                if (run.trackIndex <= 65535)
                {
                    if (!found)
                    {
                        if (i != this.Count - 1)
                        {
                            this.totalLength -= removed;
                            this.InnerList.RemoveRange(i + 1, this.Count - i - 1);
                        }
                        found = true;
                    }
                    kept = false;
                    int j;
                    // Cells are in column order, so scanning from the end finds the last cell with
                    // column 255 or less; everything after it goes. Example: columns [1,4,300,400]
                    // stop at index 1, and two cells are removed from index 2.
                    for (j = run.EventCount() - 1; j >= 0; j--)
                    {
                        cell = run.GetEventAt(j);
                        if (cell.GetColumn() <= 255)
                        {
                            kept = true;
                            break;
                        }
                    }
                    if (kept && j != run.EventCount() - 1)
                    {
                        removed += run.EventCount() - j - 1;
                        run.RemoveEventRange(j + 1, run.EventCount() - j - 1);
                    }
                    if (!kept)
                    {
                        removed += run.EventCount();
                        run.ClearEvents();
                    }
                }
                else
                {
                    removed += run.EventCount();
                    run.ClearEvents();
                }
            }
            // When no run has a key within the limit, everything is cleared through ClearAll.
            if (!found)
            {
                this.ClearAll();
                return;
            }
            // totalLength is recounted from the runs, so it matches what remains.
            this.totalLength = 0;
            for (int i = 0; i < this.Count; i++)
            {
                this.totalLength += this.RunAt(i).EventCount();
            }
        }

        /// <summary>
        /// Highest row key holding a non-blank cell, or -1; runs holding only blank cells are
        /// skipped.
        /// </summary>
        internal int LastUsedRow()
        {
            for (int i = this.Count - 1; i >= 0; i--)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                System.Collections.ArrayList events = run.GetEvents();
                for (int j = events.Count - 1; j >= 0; j--)
                {
                    Evaluation2.Cell cell = (Evaluation2.Cell)events[j];
                    if (cell.GetKind() != atb.CellType.Blank)
                    {
                        return run.trackIndex;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Lowest row key holding a non-blank cell, or -1. Runs are scanned in increasing key order
        /// and the first with any non-blank cell wins.
        /// </summary>
        internal int FirstUsedRow()
        {
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                System.Collections.ArrayList events = run.GetEvents();
                for (int j = events.Count - 1; j >= 0; j--)
                {
                    Evaluation2.Cell cell = (Evaluation2.Cell)events[j];
                    if (cell.GetKind() != atb.CellType.Blank)
                    {
                        return run.trackIndex;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Highest key of a run that HasEvents reports as non-empty. Unlike LastUsedRow, blank
        /// cells are not checked, and defaultRow is returned when no run qualifies.
        /// </summary>
        internal int LastRowOrDefault(int defaultRow)
        {
            for (int i = this.Count - 1; i >= 0; i--)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                if (run.HasEvents())
                {
                    return run.trackIndex;
                }
            }
            return defaultRow;
        }

        /// <summary>
        /// Highest column of any non-blank cell over all rows, or -1. Each run is scanned from the
        /// right and stops at the first non-blank cell, or at a column below the best so far, since
        /// nothing further left can beat it.
        /// </summary>
        internal int LastEntryIndex()
        {
            int result = -1;
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                System.Collections.ArrayList events = run.GetEvents();
                for (int j = events.Count - 1; j >= 0; j--)
                {
                    Evaluation2.Cell cell = (Evaluation2.Cell)events[j];
                    if (cell.GetColumn() < result)
                    {
                        break;
                    }
                    if (cell.GetKind() != atb.CellType.Blank)
                    {
                        result = cell.GetColumn();
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Lowest column of any non-blank cell, or -1 when none exists. Each run is scanned from
        /// the left and stops at its first non-blank cell, or once columns pass the best so far.
        /// int.MaxValue marks that nothing was found.
        /// </summary>
        internal int LowestUsedIndex()
        {
            int result = 2147483647;
            for (int i = 0; i < this.Count; i++)
            {
                App.Sequencing.EventList run = this.RunAt(i);
                System.Collections.ArrayList events = run.GetEvents();
                for (int j = 0; j < events.Count; j++)
                {
                    Evaluation2.Cell cell = (Evaluation2.Cell)events[j];
                    if (cell.GetKind() != atb.CellType.Blank)
                    {
                        if (cell.GetColumn() < result)
                        {
                            result = cell.GetColumn();
                        }
                        break;
                    }
                    if (cell.GetColumn() > result)
                    {
                        break;
                    }
                }
            }
            if (result == 2147483647)
            {
                return -1;
            }
            return result;
        }

        /// <summary>
        /// Same as RunAt.
        /// </summary>
        internal App.Sequencing.EventList GetBlock(int index)
        {
            return this.RunAt(index);
        }

        /// <summary>
        /// Find-only row lookup through FindRun; returns null when the row has no run.
        /// </summary>
        internal App.Sequencing.EventList GetRow(int key)
        {
            return this.FindRun(key);
        }

        /// <summary>
        /// Forwards to FindOrInsertRun; GetOrCreateRow below does exactly the same.
        /// </summary>
        internal App.Sequencing.EventList GetRow(int key, bool findOnly, bool adjustCursor)
        {
            return this.FindOrInsertRun(key, findOnly, adjustCursor);
        }

        internal App.Sequencing.EventList GetOrCreateRow(int key, bool findOnly, bool adjustCursor)
        {
            return this.FindOrInsertRun(key, findOnly, adjustCursor);
        }

        /// <summary>
        /// Forwards to GetOrCreateEntry with the same flags.
        /// </summary>
        internal Evaluation2.Cell GetOrCreateCell(int row, int column, bool findOnly, bool applyStyle, bool adjustCursor)
        {
            return this.GetOrCreateEntry(row, column, findOnly, applyStyle, adjustCursor);
        }

        /// <summary>
        /// The run index and the position inside the run of the entry at row and column; see
        /// TryFindEntry for the values when there is none.
        /// </summary>
        internal void LocateEntry(int row, int column, out int runIndex, out int entryIndex)
        {
            // The bool result is dropped; callers tell a missing cell by entryIndex being -1.
            this.TryFindEntry(row, column, out runIndex, out entryIndex);
        }
    }
}
