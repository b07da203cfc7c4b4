/*
 * Keeps an ordered list of px.SheetRange entries, each a sheet index with a first and last
 * position, and an entry's list position is the handle callers keep. Lookup methods return an
 * existing position or append a new entry. DeleteSpan, InsertSpan, ShiftSpans and RemapSpans
 * rewrite the positions of entries on one sheet in place, so stored handles keep pointing at the
 * same entries. The value 65535 marks an entry with no position: -1 arguments are turned into it,
 * and deleted entries are set to it.
 */
using System;
using System.Collections;

namespace Ranges
{
    internal class RangeCollection : CollectionBase
    {
        public RangeCollection()
        {
        }

        /// <summary>
        /// Moves every entry for the sheet to the front and keeps the order inside both groups. For
        /// example, sheets [2,1,2,1] with key 1 become [1,1,2,2]. After a remove at i and an insert
        /// at a lower target, the item now at i was already visited, so the loop can continue from
        /// i+1.
        /// </summary>
        internal void MoveKeyToFront(int sheetIndex)
        {
            int target = 0;
            for (int i = 0; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                if (range.SheetIndex == sheetIndex)
                {
                    if (i - target > 0)
                    {
                        this.InnerList.RemoveAt(i);
                        this.InnerList.Insert(target, range);
                    }
                    target++;
                }
            }
        }

        internal void ExportValues(ArrayList values)
        {
            // Appends three values per entry (sheet index, first, last) after whatever the list
            // already held.
            for (int i = 0; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                values.Add(range.SheetIndex);
                values.Add(range.First);
                values.Add(range.Last);
            }
        }

        public px.SheetRange this[int index]
        {
            get
            {
                // An index at or past Count yields null rather than throwing; a negative index
                // still makes ArrayList throw.
                if (index >= this.InnerList.Count)
                {
                    return null;
                }
                return (px.SheetRange)this.InnerList[index];
            }
        }

        internal void CopyFrom(RangeCollection source)
        {
            // Replaces the contents with new SheetRange objects, so later edits on either
            // collection do not affect the other.
            this.InnerList.Clear();
            for (int i = 0; i < source.Count; i++)
            {
                px.SheetRange original = source[i];
                px.SheetRange copy = new px.SheetRange(original.SheetIndex, original.First, original.Last);
                this.InnerList.Add(copy);
            }
        }

        /// <summary>
        /// Returns the position of an entry that matches on all three values and appends only when
        /// none does, so this path adds no duplicates.
        /// </summary>
        internal int FindOrAddExact(ushort sheetIndex, ushort first, ushort last)
        {
            int i = 0;
            for (; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                if (range.SheetIndex == sheetIndex && range.First == first && range.Last == last)
                {
                    return i;
                }
            }
            px.SheetRange added = new px.SheetRange(sheetIndex, first, last);
            this.InnerList.Add(added);
            return this.InnerList.Count - 1;
        }

        internal int AppendSpan(ushort sheetIndex, ushort first, ushort last)
        {
            // Always appends, even when an equal entry already exists.
            px.SheetRange range = new px.SheetRange(sheetIndex, first, last);
            this.InnerList.Add(range);
            return this.Count - 1;
        }

        internal void DeleteSpan(ushort index, int sheetIndex)
        {
            // For each entry on the sheet, an entry covering the deleted index becomes
            // 65535..65535 but keeps its list position, and an entry lying wholly above it moves
            // down by one. With 5..8, deleting 3 gives 4..7, deleting 6 gives the marker, and
            // deleting 9 changes nothing.
            for (int i = 0; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                if (range.SheetIndex == sheetIndex)
                {
                    if (index >= range.First && index <= range.Last)
                    {
                        range.First = 65535;
                        range.Last = 65535;
                    }
                    else
                    {
                        // Entries with an end at 65534 or 65535 are not shifted, so the marker
                        // stays intact.
                        if (index < range.First && index < range.Last && range.First < 65534 && range.Last < 65534)
                        {
                            range.First = (ushort)(range.First - 1);
                            range.Last = (ushort)(range.Last - 1);
                        }
                    }
                }
            }
        }

        internal void InsertSpan(int sheetIndex, int start, int end)
        {
            for (int i = 0; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                if (range.SheetIndex == sheetIndex)
                {
                    // Each end in [start, end) moves up by one on its own. With start 3 and end
                    // 10, 3..12 becomes 4..12 and 1..5 becomes 1..6.
                    if (range.First < end && range.First >= start)
                    {
                        range.First = (ushort)(range.First + 1);
                    }
                    if (range.Last < end && range.Last >= start)
                    {
                        range.Last = (ushort)(range.Last + 1);
                    }
                }
            }
            // The new single-position entry for start is appended after the shift, so it lands at
            // the end of the list.
            px.SheetRange added = new px.SheetRange((ushort)sheetIndex, (ushort)start, (ushort)start);
            this.InnerList.Add(added);
        }

        /// <summary>
        /// Adjusts each entry on the sheet after the item at from moves to to. Traced for an entry
        /// 2..6: from 2 to 9 gives 2..5, from 2 to 4 gives 4..6, from 1 to 4 gives 1..6, from 4 to
        /// 8 gives 2..5, from 4 to 1 gives 3..6, from 6 to 4 gives 2..4, from 9 to 4 gives 2..7,
        /// and from 9 to 1 gives 3..7.
        /// </summary>
        internal void ShiftSpans(int sheetIndex, int from, int to)
        {
            for (int i = 0; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                if (range.SheetIndex == sheetIndex)
                {
                    if (from == range.First)
                    {
                        // A single-position entry simply follows the moved item.
                        if (from == range.Last)
                        {
                            range.First = (ushort)to;
                            range.Last = (ushort)to;
                        }
                        else
                        {
                            if (to >= range.Last)
                            {
                                range.Last = (ushort)(range.Last - 1);
                            }
                            else
                            {
                                range.First = (ushort)to;
                            }
                        }
                    }
                    else
                    {
                        if (from < range.First)
                        {
                            if (to >= range.First)
                            {
                                range.First = (ushort)(range.First - 1);
                                if (to >= range.Last)
                                {
                                    range.Last = (ushort)(range.Last - 1);
                                }
                            }
                        }
                        else
                        {
                            // Here from lies strictly inside the entry; a to that also lies
                            // strictly inside leaves the entry unchanged.
                            if (from < range.Last)
                            {
                                if (to >= range.Last)
                                {
                                    range.Last = (ushort)(range.Last - 1);
                                }
                                else
                                {
                                    if (to <= range.First)
                                    {
                                        range.First = (ushort)(range.First + 1);
                                    }
                                }
                            }
                            else
                            {
                                if (from == range.Last)
                                {
                                    if (to <= range.First)
                                    {
                                        range.First = (ushort)(range.First + 1);
                                    }
                                    else
                                    {
                                        range.Last = (ushort)to;
                                    }
                                }
                                else
                                {
                                    // Here from lies above the entry. Landing at or below Last
                                    // grows Last, and landing at or below First grows First as
                                    // well.
                                    if (to <= range.Last)
                                    {
                                        range.Last = (ushort)(range.Last + 1);
                                        if (to <= range.First)
                                        {
                                            range.First = (ushort)(range.First + 1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like FindOrAddExact but takes ints, which are compared as given and cast to ushort
        /// only when appended.
        /// </summary>
        internal int FindOrAddSpan(int sheetIndex, int first, int last)
        {
            int i = 0;
            for (; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                if (range.SheetIndex == sheetIndex && first == range.First && last == range.Last)
                {
                    return i;
                }
            }
            px.SheetRange added = new px.SheetRange((ushort)sheetIndex, (ushort)first, (ushort)last);
            this.InnerList.Add(added);
            return this.Count - 1;
        }

        internal int FindOrAddSingle(int sheetIndex, int index)
        {
            // -1 is turned into the 65535 marker before the search.
            if (index == -1)
            {
                index = 65535;
            }
            for (int i = 0; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                if (range.SheetIndex == sheetIndex && index == range.First && index == range.Last)
                {
                    return i;
                }
            }
            // Only the marker is appended when missing; any other unmatched position returns -1
            // and adds nothing. For example, (sheet 0, -1) with no match appends 0,65535,65535,
            // while (sheet 0, 7) returns -1.
            if (index == 65535)
            {
                px.SheetRange added = new px.SheetRange((ushort)sheetIndex, (ushort)index, (ushort)index);
                this.InnerList.Add(added);
                return this.Count - 1;
            }
            return -1;
        }

        internal int[] FindIndexes(int sheetIndex, int index)
        {
            if (index == -1)
            {
                index = 65535;
            }
            // Collects every matching position in list order, so duplicates added by AppendSpan
            // are all reported.
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                if (range.SheetIndex == sheetIndex && index == range.First && index == range.Last)
                {
                    arrayList.Add(i);
                }
            }
            if (arrayList.Count != 0)
            {
                int[] array = new int[arrayList.Count];
                for (int j = 0; j < array.Length; j++)
                {
                    array[j] = (int)arrayList[j];
                }
                return array;
            }
            if (index == 65535)
            {
                px.SheetRange added = new px.SheetRange((ushort)sheetIndex, (ushort)index, (ushort)index);
                // ArrayList.Add returns the new entry's position, which becomes the single result.
                return new int[]
                {
                    this.InnerList.Add(added)
                };
            }
            // The result is never empty: a miss that adds nothing is reported as a one-element
            // array holding -1.
            return new int[]
            {
                -1
            };
        }

        /// <summary>
        /// Lookup only; it never appends.
        /// </summary>
        internal int IndexOfSpan(int sheetIndex, int first, int last)
        {
            for (int i = 0; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                if (range.SheetIndex == sheetIndex && first == range.First && last == range.Last)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Combines IndexOfSpan and AppendSpan: a miss appends only when create is true and
        /// otherwise returns -1.
        /// </summary>
        internal int FindOrCreateSpan(int sheetIndex, int first, int last, bool create)
        {
            for (int i = 0; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                if (range.SheetIndex == sheetIndex && first == range.First && last == range.Last)
                {
                    return i;
                }
            }
            if (create)
            {
                return this.AppendSpan((ushort)sheetIndex, (ushort)first, (ushort)last);
            }
            return -1;
        }

        /// <summary>
        /// index must be below Count, because past the end the indexer returns null and the
        /// property read then throws.
        /// </summary>
        internal int GetSheetAt(int index)
        {
            return this[index].SheetIndex;
        }

        internal int GetFirstAt(int index)
        {
            return this[index].First;
        }

        /// <summary>
        /// Rewrites each end of the sheet's entries through map on its own. Keys and values must be
        /// boxed ints, since lookups use int keys and results are unboxed as int. For example, map
        /// {3→7} turns 3..3 into 7..7 and 3..9 into 7..9.
        /// </summary>
        internal void RemapSpans(int sheetIndex, Hashtable map)
        {
            for (int i = 0; i < this.Count; i++)
            {
                px.SheetRange range = (px.SheetRange)this.InnerList[i];
                if (range.SheetIndex == sheetIndex)
                {
                    int first = range.First;
                    int last = range.Last;
                    if (map[first] != null)
                    {
                        range.First = (ushort)((int)map[first]);
                    }
                    if (map[last] != null)
                    {
                        range.Last = (ushort)((int)map[last]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the entry's position only when the entry is one position wide and on the
        /// workbook's active sheet; otherwise it returns -1.
        /// </summary>
        internal int FindSingleCellIndex(Runtime2.Workbook2 workbook, int index)
        {
            px.SheetRange range = this[index];
            if (workbook.GetActiveSheetIndex() != range.SheetIndex)
            {
                return -1;
            }
            if (range.First == range.Last)
            {
                return range.First;
            }
            return -1;
        }

        // The formula, reader and sheet code call the methods above by these names.
        internal px.SheetRange GetAt(int index) { return this[index]; }
        internal px.SheetRange getScriptName(int index) { return this[index]; }
        internal int GetBookIndex(int index) { return GetSheetAt(index); }
        internal int getScriptProjectIndexByAlias(int index) { return GetSheetAt(index); }
        internal int GetSheetIndex(int index) { return GetFirstAt(index); }
        internal int ResolveReference(int index) { return GetSheetAt(index); }
        /// <summary>
        /// Add and Insert with three arguments always append, while AddSelf and getScriptIndex
        /// deduplicate through FindOrAddExact.
        /// </summary>
        internal int Add(int sheetIndex, int first, int last) { return AppendSpan((ushort)sheetIndex, (ushort)first, (ushort)last); }
        internal int Insert(ushort sheetIndex, int first, int last) { return AppendSpan(sheetIndex, (ushort)first, (ushort)last); }
        internal int AddSelf(ushort sheetIndex, ushort first, ushort last) { return FindOrAddExact(sheetIndex, first, last); }
        internal int getScriptIndex(ushort sheetIndex, int first, int last) { return FindOrAddExact(sheetIndex, (ushort)first, (ushort)last); }
        /// <summary>
        /// With two arguments, Add matches single-position entries only and appends nothing but the
        /// 65535 marker.
        /// </summary>
        internal int Add(int sheetIndex, int index) { return FindOrAddSingle(sheetIndex, index); }
        internal int GetOrAddIndex(int sheetIndex, int index) { return FindOrAddSingle(sheetIndex, index); }
        internal int[] FindIndices(int sheetIndex, int index) { return FindIndexes(sheetIndex, index); }
        internal int Find(int sheetIndex, int first, int last) { return IndexOfSpan(sheetIndex, first, last); }
        internal int FindIndex(int sheetIndex, int first, int last) { return IndexOfSpan(sheetIndex, first, last); }
        internal int AddRange(int sheetIndex, int first, int last, bool create) { return FindOrCreateSpan(sheetIndex, first, last, create); }
    }
}
