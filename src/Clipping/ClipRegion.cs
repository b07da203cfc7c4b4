/*
 * Holds a region made of rectangular Extent ranges plus a list of CellValue items that belong to
 * it, and keeps both lists usable as regions are built, copied, split and cut. Items come from
 * AddItem or AddItemOfKind, which stamp each one with the owning Sheet's running ScrollPosition
 * counter; rects are added one at a time, copied from another region, or parsed from a byte record
 * by LoadFromBytes. Subtract carves a rectangle out of the rect list using the overlap computed by
 * Intersect. GetBounds feeds ApplyClip, and the region packet writers read Rects and IsComplex
 * directly.
 */
using Geometry3;
using App.Grid2;
using App.Spreadsheet2;
using aem;
using Display2;
using Serialization2;
using Spreadsheet3;
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Clipping
{
    [DefaultMember("Item"), ComVisible(true)]
    public class ClipRegion
    {
        /// <summary>
        /// Set only by the RowCollection constructor; a region built from a Sheet leaves it null,
        /// and SplitItems and Overlaps read through it.
        /// </summary>
        internal RowCollection Host;

        /// <summary>
        /// Holds CellValue objects; the index returned by AddItem or AddItemOfKind is the position
        /// here, and RemoveItem shifts later indexes down by one.
        /// </summary>
        private ArrayList items;

        /// <summary>
        /// Holds Extent objects; GetRect, Subtract and the packet writers cast each entry to
        /// Extent.
        /// </summary>
        internal ArrayList Rects;

        /// <summary>
        /// The region packet writers put this into bit 0 of the cY field, and LoadFromBytes reads
        /// it back from bit 0 of byte 2.
        /// </summary>
        internal bool IsComplex;

        /// <summary>
        /// Not set by the constructors; only the copy methods assign it, from the source region.
        /// </summary>
        internal bool IsClipped;

        /// <summary>
        /// Sheet that hands out style indexes through its ScrollPosition counter and receives
        /// split-off regions in SplitItems.
        /// </summary>
        internal Sheet Owner;

        /// <summary>
        /// Owner comes from the collection's own Owner, so both links lead to the same Sheet.
        /// </summary>
        internal ClipRegion(RowCollection owner)
        {
            this.Host = owner;
            Rects = new ArrayList(4);
            items = new ArrayList(3);
            IsComplex = false;
            Owner = owner.Owner;
        }

        /// <summary>
        /// Host stays null here, so members that go through Host need the other constructor.
        /// </summary>
        internal ClipRegion(Sheet owner)
        {
            Rects = new ArrayList(4);
            items = new ArrayList(3);
            IsComplex = false;
            Owner = owner;
        }

        /// <summary>
        /// List containing the items
        /// </summary>
        internal ArrayList Items()
        {
            // Returns the live list rather than a copy, so callers that add or remove through it
            // change this region directly.
            return items;
        }

        /// <summary>
        /// Copies the items of another region
        /// </summary>
        internal void CopyFrom(ClipRegion group)
        {
            // Rects is replaced by an empty list sized to the source's count, so no rectangles are
            // carried over; each source item becomes a new CellValue owned by this region, copied
            // with no DisplayState.
            this.IsComplex = group.IsComplex;
            this.Rects = new ArrayList(group.Rects.Count);
            this.items = new ArrayList(group.ItemCount());
            this.IsClipped = group.IsClipped;
            for (int i = 0; i < group.ItemCount(); i++)
            {
                CellValue formPhase = new CellValue(this);
                formPhase.CopyFrom(group.GetItem(i), null);
                this.items.Add(formPhase);
            }
        }

        internal void CopyWithRect(ClipRegion group, Extent clip)
        {
            // When the atbg check on 7248 is true nothing is copied and this region keeps its
            // current state.
            if (Config2.FeatureFlags.atbg(7248)) return;
            this.IsComplex = group.IsComplex;
            this.Rects = new ArrayList(group.Rects.Count);
            this.items = new ArrayList(group.ItemCount());
            this.IsClipped = group.IsClipped;
            // The result holds exactly one rectangle, the given clip, whatever rects the source
            // had.
            this.Rects.Add(clip);
            for (int i = 0; i < group.ItemCount(); i++)
            {
                CellValue formPhase = new CellValue(this);
                formPhase.CopyFrom(group.GetItem(i), null);
                this.items.Add(formPhase);
            }
        }

        internal void CopyWithRects(ClipRegion group, ArrayList iClips)
        {
            this.IsComplex = group.IsComplex;
            this.Rects = new ArrayList(group.Rects.Count);
            this.items = new ArrayList(group.ItemCount());
            this.IsClipped = group.IsClipped;
            // The caller's list itself becomes Rects, so later changes made through either this
            // region or the caller's reference show up in both.
            this.Rects = iClips;
            for (int i = 0; i < group.ItemCount(); i++)
            {
                CellValue formPhase = new CellValue(this);
                formPhase.CopyFrom(group.GetItem(i), null);
                this.items.Add(formPhase);
            }
        }

        /// <summary>
        /// Only acts when the atbg check on 7252 is true. Every item for which IsDataValidationRule
        /// is true moves into a new region that shares this region's Rects list, and that region is
        /// registered with the Sheet through EnsureCharts().AddExistingEntry. The early returns for
        /// a single item or for all items passing the test (including no items) mean a split never
        /// empties this region.
        /// </summary>
        internal void SplitItems()
        {
            if (Config2.FeatureFlags.atbg(7252))
            {
                if (ItemCount() == 1) return;
                if (AllResolved()) return;
                if (AnyPending())
                {
                    ClipRegion group = new ClipRegion(this.Host);
                    group.Rects = Rects;
                    for (int i = 0; i < ItemCount(); i++)
                    {
                        CellValue ph = new CellValue(group);
                        if (GetItem(i).IsDataValidationRule())
                        {
                            ph = GetItem(i);
                            group.items.Add(ph);
                            // Removing shifts later items down, so i steps back to look at the
                            // item that moved into this slot; with items A (matching) and B, A is
                            // removed, i becomes -1, and the next pass checks B at index 0.
                            items.RemoveAt(i);
                            i--;
                        }
                    }

                    this.Owner.EnsureCharts().AddExistingEntry(group);
                }
            }
        }

        /// <summary>
        /// True when every item passes IsDataValidationRule, including when there are no items.
        /// </summary>
        internal bool AllResolved()
        {
            foreach (CellValue ph in items)
            {
                if (!ph.IsDataValidationRule()) return false;
            }
            return true;
        }

        /// <summary>
        /// True as soon as one item passes IsDataValidationRule; false for an empty list.
        /// </summary>
        internal bool AnyPending()
        {
            if (ItemCount() > 0)
            {
                foreach (CellValue ph in items)
                {
                    if (ph.IsDataValidationRule()) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans items in order and stops at the first one that decides the answer. The first Image
        /// item returns the caller's flag, so items after it are never examined. A value item
        /// counts when IsDataValidationRule is true or its validations are custom. The grid kinds
        /// count when their unquoted value text has at least two characters and starts with '=', so
        /// "=A1" counts but a lone "=" does not. Other kinds are skipped.
        /// </summary>
        internal bool HasBlockingItem(bool inCluding)
        {
            if (ItemCount() > 0)
            {
                foreach (CellValue ph in items)
                {
                    switch (ph.GetRuleKind())
                    {
                        case ItemKind.Image:
                            return inCluding;
                        case ItemKind.value:
                            if (ph.IsDataValidationRule()) return true;
                            if (ph.GetValidations().IsCustom()) return true;
                            break;
                        case ItemKind.valueGridScale:
                        case ItemKind.valueGrid:
                        case ItemKind.valueGridList:
                        case ItemKind.valueGridRoller:
                            string Expression = ph.GetUnquotedValueText();
                            if (Expression != null && Expression.Length > 1)
                            {
                                if (Expression[0] == '=') return true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return false;
        }


        internal void CopyWithClip(ClipRegion group, DisplayState vd)
        {
            // When the atbg check on 7256 is true the method returns without copying.
            if (Config2.FeatureFlags.atbg(7256)) return;
            this.IsComplex = group.IsComplex;
            this.Rects = new ArrayList(group.Rects.Count);
            this.items = new ArrayList(group.ItemCount());
            this.IsClipped = group.IsClipped;
            // Each source rect is copied field by field into a new Extent, so later edits to these
            // rects do not reach the source region's rects.
            foreach (Extent dd in group.Rects)
            {
                Extent cl;
                cl = new Extent();
                cl.RowStart = dd.RowStart;
                cl.ColumnStart = dd.ColumnStart;
                cl.RowEnd = dd.RowEnd;
                cl.ColumnEnd = dd.ColumnEnd;
                this.Rects.Add(cl);
            }

            for (int i = 0; i < group.ItemCount(); i++)
            {
                CellValue oFormPhase = new CellValue(this);
                // Unlike the other copy methods, the display state is passed on to each item copy.
                oFormPhase.CopyFrom(group.GetItem(i), vd);
                this.items.Add(oFormPhase);
            }
        }

        /// <summary>
        /// Adds the item and clip
        /// </summary>
        public int[] AddRectWithOp(Extent clip, ItemKind phase, mt.DataType phaseType, string expression, String data)
        {
            // Element 0 is the new item's index in the item list and element 1 is the clip's index
            // in Rects; the two lists grow independently, so the indexes need not match.
            int[] ret = new int[2];
            ret[0] = AddItem(phase, phaseType, expression, data);
            ret[1] = this.Rects.Add(clip);
            return ret;
        }

        public int AddRect(Extent clip)
        {
            int ret = this.Rects.Add(clip);
            // ArrayList.Add returns the new index, and 0 means the list was empty before this
            // call.
            if (ret == 0)
            {
                //no we have 1 clip so we have to update the otheres aswell
                for (int i = 0; i < this.Items().Count; i++)
                {
                    ((CellValue)this.Items()[i]).EnsureEncoded();
                }
            }
            return ret;
        }

        /// <summary>
        /// The item's style index is the Sheet's current ScrollPosition, which is then raised by
        /// one, so items added across every region of a Sheet get consecutive numbers; with
        /// ScrollPosition 7 the item gets 7 and the Sheet moves to 8. The return value is the
        /// item's position in the list.
        /// </summary>
        public int AddItem(ItemKind phase, mt.DataType phaseType, String expression, String data)
        {
            CellValue ph = new CellValue(this);
            ph.SetRuleKind(phase);
            ph.SetValueKind(phaseType);
            ph.SetFormulaText(expression);
            ph.SetValueText(data);
            items.Add(ph);
            ph.SetStyleIndex(Owner.ScrollPosition());
            this.Owner.SetScrollPosition(this.Owner.ScrollPosition() + 1);
            return items.Count - 1;
        }

        /// <summary>
        /// Same numbering as AddItem but leaves formula and value text unset.
        /// </summary>
        public int AddItemOfKind(ItemKind phase)
        {
            CellValue ph = new CellValue(this);
            ph.SetRuleKind(phase);
            ph.SetStyleIndex(Owner.ScrollPosition());
            this.Owner.SetScrollPosition(this.Owner.ScrollPosition() + 1);
            return items.Add(ph);
        }

        /// <summary>
        /// Appends an existing item without giving it a style index and without moving the Sheet
        /// counter.
        /// </summary>
        internal int AddItemRef(CellValue phase)
        {
            return items.Add(phase);
        }

        public int ItemCount() => items.Count;
        public int RectCount() => Rects.Count;

        /// <summary>
        /// The region list the region belongs to (Host), and its rectangle count, under the
        /// names the formula tools read them by.
        /// </summary>
        internal RowCollection wie => Host;

        public CellValue GetItem(int index)
        {
            // Indexes outside 0..ItemCount()-1 raise ArgumentException with the atbh text followed
            // by the index.
            if (index < 0 || index >= ItemCount()) throw new System.ArgumentException(Config2.FeatureFlags.atbh(220950) + index);
            return (CellValue)items[index];
        }

        /// <summary>
        /// Gets the clip rect at index.
        /// </summary>
        public Extent GetRect(int index)
        {
            ValidateRectIndex(index);
            return (Extent)Rects[index];
        }

        public void RemoveRect(int index)
        {
            ValidateRectIndex(index);
            Rects.RemoveAt(index);
        }

        /// <summary> remove portion out of the region </summary> 
        public bool Subtract(int dst_x1, int dst_y1, int w, int h)
        {
            // Returns true when no rects are left, either because there were none to start with or
            // because the cut removed them all, and false while any rect remains.
            if (Rects != null && Rects.Count != 0)
            {
                // The cut runs along rows from dst_x1 over w and along columns from dst_y1 over h,
                // ends inclusive: dst_x1 3 with w 4 covers rows 3 to 6.
                Extent cl = new Extent();
                cl.RowStart = dst_x1;
                cl.ColumnStart = dst_y1;
                cl.RowEnd = dst_x1 + w - 1;
                cl.ColumnEnd = dst_y1 + h - 1;
                // Walking backwards means pieces appended during this pass sit above index i and
                // are never cut again, and RemoveAt(i) only shifts entries already visited or just
                // added.
                for (int i = Rects.Count - 1; i >= 0; i--)
                {
                    Extent cl2 = (Extent)Rects[i];

                    bool noOverlap = false;
                    Extent overlap = Intersect(cl, cl2, out noOverlap);
                    if (noOverlap)
                    {
                        continue;
                    }

                    // if the clipping rect starts to the right of the rect being edited, 
                    // create a new rect on the left of the editable rect, size: clipping rect to editable rect    
                    if (overlap.RowStart > cl2.RowStart)
                    {
                        Extent newRect = new Extent();
                        newRect.RowStart = cl2.RowStart;
                        newRect.RowEnd = overlap.RowStart - 1;
                        newRect.ColumnStart = cl2.ColumnStart;
                        newRect.ColumnEnd = cl2.ColumnEnd;
                        Rects.Add(newRect);
                    }

                    // if the clipping rect ends to the left of the rect being edited,     
                    // create a new rect on the right of the editable rect, size: clipping rect to editable rect    
                    if (overlap.RowEnd < cl2.RowEnd)
                    {
                        Extent newRect = new Extent();
                        newRect.RowStart = overlap.RowEnd + 1;
                        newRect.RowEnd = cl2.RowEnd;
                        newRect.ColumnStart = cl2.ColumnStart;
                        newRect.ColumnEnd = cl2.ColumnEnd;
                        Rects.Add(newRect);
                    }

                    // Worked case: rect rows 0-9, cols 0-9 minus rows 3-6, cols 3-6 first yields
                    // rows 0-2 and rows 7-9 at full width; the rect is then narrowed to rows 3-6,
                    // so the side pieces become rows 3-6 cols 0-2 and rows 3-6 cols 7-9, four
                    // pieces in all replacing the original.
                    cl2.RowStart = overlap.RowStart;
                    cl2.RowEnd = overlap.RowEnd;

                    if (overlap.ColumnStart > cl2.ColumnStart)
                    {
                        Extent newRect = new Extent();
                        newRect.RowStart = cl2.RowStart;
                        newRect.RowEnd = cl2.RowEnd;
                        newRect.ColumnStart = cl2.ColumnStart;
                        newRect.ColumnEnd = overlap.ColumnStart - 1;
                        Rects.Add(newRect);
                    }

                    if (overlap.ColumnEnd < cl2.ColumnEnd)
                    {
                        Extent newRect = new Extent();
                        newRect.RowStart = cl2.RowStart;
                        newRect.RowEnd = cl2.RowEnd;
                        newRect.ColumnStart = overlap.ColumnEnd + 1;
                        newRect.ColumnEnd = cl2.ColumnEnd;
                        Rects.Add(newRect);
                    }
                    Rects.RemoveAt(i);
                }
                if (Rects.Count == 0)
                {
                    return true;
                }
            }
            else
            {
                //no clip rect
                return true;
            }
            return false;
        }

        /// <summary>
        /// clip b agains a
        /// </summary>
        internal static Extent Intersect(Extent a, Extent b, out bool inAnOverlap)
        {
            // On each axis the result takes the larger start and the smaller end; the out flag is
            // true when that leaves an empty range. Rows 0-5 against rows 3-9 give rows 3-5 with
            // the flag false, while rows 0-5 against rows 7-9 give start 7, end 5 and the flag
            // true.
            Extent ret = new Extent();
            ret.RowStart = a.RowStart < b.RowStart ? b.RowStart : a.RowStart;
            ret.ColumnStart = a.ColumnStart < b.ColumnStart ? b.ColumnStart : a.ColumnStart;
            ret.RowEnd = a.RowEnd < b.RowEnd ? a.RowEnd : b.RowEnd;
            ret.ColumnEnd = a.ColumnEnd < b.ColumnEnd ? a.ColumnEnd : b.ColumnEnd;
            inAnOverlap = ((ret.RowStart > ret.RowEnd) || (ret.ColumnStart > ret.ColumnEnd));
            return ret;
        }

        /// <summary>
        /// Removes the item at index.
        /// </summary>
        public void RemoveItem(int index)
        {
            // No index check here, so ArrayList.RemoveAt throws ArgumentOutOfRangeException for a
            // bad index rather than the ArgumentException of GetItem.
            items.RemoveAt(index);
        }

        /// <summary>
        /// True as soon as any item has kind valueGridScale, valueGrid, onMouseLeave or showRect;
        /// actions and every other kind keep the scan going, and an empty list gives false.
        /// </summary>
        internal bool NeedsUpdate()
        {
            foreach (CellValue ph in items)
            {
                switch (ph.GetRuleKind())
                {
                    case ItemKind.valueGridScale:
                        return true;
                    case ItemKind.valueGrid:
                        return true;
                    case ItemKind.onMouseLeave:
                        return true;
                    case ItemKind.actions:
                        break;
                    case ItemKind.showRect:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each item's formula bytes, and for Transparent or TransparentAlpha items also its value
        /// bytes, go through PayloadCodec.ReadSegmentHeader over the whole buffer (start -1, end at
        /// the last index) with the workbook reached through Host; the first buffer that passes
        /// makes the result true.
        /// </summary>
        internal bool Overlaps()
        {
            foreach (CellValue ph in items)
            {
                byte[] data = ph.GetFormulaBytes();

                if (data != null && PayloadCodec.ReadSegmentHeader(Host.Owner.Book(), data, -1, data.Length - 1))
                {
                    return true;
                }

                if (ph.GetValueKind() == mt.DataType.Transparent || ph.GetValueKind() == mt.DataType.TransparentAlpha)
                    if (ph.GetValueBytes() != null)
                    {
                        data = ph.GetValueBytes();
                        if (data != null && PayloadCodec.ReadSegmentHeader(Host.Owner.Book(), data, -1, data.Length - 1))
                        {
                            return true;
                        }
                    }
            }
            return false;
        }

        /// <summary>
        /// Merge all ClipRects and return the resulting clip rect x y.
        /// </summary>
        internal int[] GetBounds()
        {
            int x1 = 0;
            int y1 = 0;
            // Returns the smallest RowStart and the smallest ColumnStart across all rects, or null
            // when there are none; end fields are not examined. Rects starting at (2,5) and (4,1)
            // give [2,1].
            if (Rects.Count == 0) return null;
            for (int i = 0; i < Rects.Count; i++)
            {
                Extent cl = (Extent)Rects[i];
                if (i == 0)
                {
                    x1 = cl.RowStart;
                    y1 = cl.ColumnStart;
                    continue;
                }
                if (x1 > cl.RowStart) x1 = cl.RowStart;
                if (y1 > cl.ColumnStart) y1 = cl.ColumnStart;
            }
            int[] ret = new int[2];
            ret[0] = x1;
            ret[1] = y1;
            return ret;
        }

        internal void LoadFromBytes(byte[] data, int dataSize)
        {
            // Only reads when the atbg check on 7268 is true. The layout matches what
            // WriteRegionSmall produces: bit 0 of byte 2 is the complex flag, a 16-bit count at
            // offset 12 is read but not used, and 8-byte rect records start at 14. The number of
            // records follows from dataSize instead, so dataSize 30 gives records at 14 and 22.
            if (Config2.FeatureFlags.atbg(7268))
            {
                this.IsComplex = (((int)data[2]) & 1) != 0;
                System.BitConverter.ToInt16(data, 12);

                for (int i = 14; i < dataSize; i += 8)
                {
                    Extent clip;
                    clip = new Extent();
                    // Within a record the order is RowStart, RowEnd, ColumnStart, ColumnEnd, each
                    // an unsigned 16-bit value in BitConverter's machine byte order; rects are
                    // appended to any already present.
                    clip.RowStart = System.BitConverter.ToUInt16(data, i);
                    clip.ColumnStart = System.BitConverter.ToUInt16(data, i + 4);
                    clip.RowEnd = System.BitConverter.ToUInt16(data, i + 2);
                    clip.ColumnEnd = System.BitConverter.ToUInt16(data, i + 6);
                    this.Rects.Add(clip);
                }
            }
        }

        /// <summary>
        /// Calls EnsureEncoded on every item, the same step AddRect runs when the first rect
        /// arrives.
        /// </summary>
        internal void RefreshAll()
        {
            foreach (CellValue ph in items)
            {
                ph.EnsureEncoded();
            }
        }

        private void ValidateRectIndex(int index)
        {
            // Shared bounds check for GetRect and RemoveRect: indexes outside 0..Rects.Count-1
            // raise ArgumentException with the atbh text followed by the index.
            if (index < 0 || index >= Rects.Count) throw new System.ArgumentException(Config2.FeatureFlags.atbh(221028) + index);
        }

        /// <summary>
        /// Does nothing when there are no rects; otherwise passes the top-left corner from
        /// GetBounds and the caller's flag to RaiseChange on every non-null item.
        /// </summary>
        internal void ApplyClip(bool showArea)
        {
            int[] xy = GetBounds();
            if (xy == null) return;
            int x = xy[0];
            int y = xy[1];
            foreach (CellValue ph in Items())
            {
                if (ph != null) ph.RaiseChange(showArea, x, y);
            }
        }
    }
}
