/*
 * Holds the TreeItems placed on one axis of a ProjectDocument: page, row, column, data, or none
 * for the document's source list. AddItem and InsertItem first check that the item suits the axis
 * and that its value count is within a limit, through CheckItemLimit. They then either take the
 * item off its previous axis with ReleaseItem or fill it with PopulateFromValues, and finally set
 * its Kind and store it. Placing on the data axis stores a copy, locks the original, and keeps the
 * document's CurrentItem cell list in step through SyncCurrentItem. RemoveItem and DetachItem undo
 * a placement, and DetachItem also tears down CurrentItem when a data field leaves.
 */
using hn = Codes3;
using bap = Errors2;
#pragma warning disable
using awt = Axes2;
using bcb = States;
namespace Rows
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [DefaultMember("Item"), ComVisible(true)]
    public class RowCollection
    {
        #region Fields
        /// <summary>
        /// Items in axis order; IndexOf and the position-based readers depend on this order.
        /// </summary>
        internal ArrayList items;
        internal Designer.ProjectDocument owner;
        /// <summary>
        /// None marks the source list. Both constructors that take a DataTable2 create None
        /// collections, and AddItem rejects items whose Host is not None.
        /// </summary>
        internal awt.AxisKind placement;
        internal int revision;
        #endregion
        #region Constructors
        internal RowCollection(Designer.ProjectDocument document, awt.AxisKind kind)
        {
            this.owner = document;
            this.items = new ArrayList();
            this.placement = kind;
        }

        /// <summary>
        /// Builds a source list with one item per table column and IDs 0 to Columns - 1. Columns
        /// beyond Headers.Count get no Source.
        /// </summary>
        internal RowCollection(Designer.ProjectDocument document, Spreadsheet.DataTable2 table)
        {
            this.owner = document;
            this.items = new ArrayList();
            this.placement = awt.AxisKind.None;
            for (int column = 0; column < table.Columns; column++)
            {
                Sessions.TreeItem item = new Sessions.TreeItem(this);
                if (column < table.Headers.Count)
                    item.Source = (zj.CellData)table.Headers[column];
                item.ItemId(column);
                this.items.Add((object)item);
            }
        }

        /// <summary>
        /// Builds count source items. Each one has a fresh CellData over the same table and an ID
        /// equal to its position.
        /// </summary>
        internal RowCollection(Designer.ProjectDocument document, Spreadsheet.DataTable2 table, int count)
        {
            this.owner = document;
            this.items = new ArrayList();
            this.placement = awt.AxisKind.None;
            for (int position = 0; position < count; position++)
            {
                Sessions.TreeItem item = new Sessions.TreeItem(this);
                item.Source = new zj.CellData(table);
                item.ItemId(position);
                this.items.Add((object)item);
            }
        }
        #endregion

        /// <summary>
        /// Appends a source item with basic flags cleared and the extended flag word set to 0x3410.
        /// The ID is read from Count before the append, so it equals the item's final position.
        /// </summary>
        internal void AddSourceItem(zj.CellData data)
        {
            Sessions.TreeItem item = new Sessions.TreeItem(this);
            item.BasicFlags.ajce = 0;
            item.ExtendedFlags.flags = (ushort)0x3410;
            item.Source = data;
            item.ItemId(this.Count());
            this.items.Add((object)item);
        }

        [SpecialName]
        public awt.AxisKind Placement() { return this.placement; }

        [SpecialName]
        public int Count() { return this.items.Count; }

        [SpecialName]
        public Sessions.TreeItem Item(int index) { return (Sessions.TreeItem)this.items[index]; }

        // The painter, readers and writers use these names for Count and Item.
        internal int GetCount() { return this.Count(); }
        internal Sessions.TreeItem GetAt(int index) { return this.Item(index); }
        internal Sessions.TreeItem ItemAt(int index) { return this.Item(index); }
        internal Sessions.TreeItem GetItem(int index) { return this.Item(index); }

        /// <summary>
        /// Compares captions case-insensitively by upper-casing both sides; items with a null
        /// caption are skipped. name is upper-cased for every captioned item, so it must not be
        /// null.
        /// </summary>
        [SpecialName]
        public Sessions.TreeItem FindByName(string name)
        {
            foreach (Sessions.TreeItem item in this.items)
            {
                if ((object)item.DefaultCaption() != null && item.DefaultCaption().ToUpper().Equals(name.ToUpper()))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Counts the items whose Locked property is set.
        /// </summary>
        internal int CountFlagged()
        {
            int count = 0;
            for (int position = 0; position < this.items.Count; position++)
            {
                Sessions.TreeItem item = (Sessions.TreeItem)this.items[position];
                if (item.Locked)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Takes the index-th item of the document's Items source list and places it here through
        /// AddItem, returning its position on this axis.
        /// </summary>
        public int PlaceAt(int index) { return this.AddItem(this.owner.Items().Item(index)); }

        /// <summary>
        /// Throws when an item's value list holds more than limit entries. The check only runs when
        /// FeatureFlags.atbg(3740) is true, and placeholders and source-enabled items are exempt.
        /// When sharedItems is still null, Results.BuildColumnIndex is asked to fill it first, and the count is checked
        /// afterwards. method_27 is tested both before and after that fill.
        /// </summary>
        private void CheckItemLimit(Sessions.TreeItem item, int limit)
        {
            if (Config2.FeatureFlags.atbg(3740))
            {
                if (item.IsPlaceholder())
                    return;
                if (item.IsSourceEnabled())
                    return;
                zj.CellData data = item.Source;
                if (data != null)
                {
                    if (data.sharedItems == null)
                    {
                        if (data.HasOverflow())
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(128896));
                        if (data.GetCache().Results != null)
                            data.GetCache().Results.BuildColumnIndex(data);
                        if (data.HasOverflow())
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(129046));
                        // If the fill leaves sharedItems null, the item passes; only a filled list
                        // with more than limit entries throws.
                        if (data.sharedItems == null || data.sharedItems.Count <= limit)
                            return;
                        throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(129196));
                    }
                    if (data.sharedItems.Count > limit)
                        throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(129346));
                }
            }
        }

        /// <summary>
        /// Returns the item's position on this axis, or its existing index when it is already here.
        /// When atbg(3744) is true, every check is skipped: the item is populated, given this Kind
        /// and appended. Null items, and items whose Host is not the source list, throw.
        /// </summary>
        public int AddItem(Sessions.TreeItem item)
        {
            // Set only by the Column case. After the switch it decides between ReleaseItem for an
            // item moving off another axis and PopulateFromValues for an item coming fresh from
            // the source list.
            bool release = false;
            if (!Config2.FeatureFlags.atbg(3744))
            {
                if (item == null)
                    throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(129496));
                if (item.Host.placement != awt.AxisKind.None)
                    throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(129604));

                awt.AxisKind previous = item.Kind;
                if (this.placement == previous)
                    return this.IndexOf(item);

                this.owner.ogu = false;

                switch (this.placement)
                {
                    case awt.AxisKind.Page:
                        if (!item.Sortable())
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(130016));
                        if (item.Container != null)
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(130128));

                        this.CheckItemLimit(item, 32767);

                        if (previous == awt.AxisKind.None)
                            item.PopulateFromValues();
                        else
                            this.ReleaseItem(item);

                        // Keeps OriginX ahead of the page count. Example: OriginX 3 with two pages
                        // gives 3 == 3, so OriginX becomes 4; with three pages, 4 > 3 gives 5;
                        // with no pages, OriginX stays 3.
                        if (this.Count() + 1 > this.owner.OriginX)
                            this.owner.OriginX = this.owner.OriginX + 2;
                        else if (this.Count() + 1 == this.owner.OriginX)
                            this.owner.OriginX++;

                        // Page items get a CellAnchor that points back at them. ReleaseItem
                        // unlinks and drops this anchor when the item leaves the page axis.
                        item.Extra = new Anchoring.CellAnchor(item);
                        item.Kind = this.placement;
                        this.items.Add((object)item);
                        return (-1 + this.Count());
                    case awt.AxisKind.Data:
                        // The original is locked and not stored here. A copy built from it is
                        // appended, with its ID taken from the position ArrayList.Add returns, and
                        // SyncCurrentItem then adds a cell for that position.
                        item.IsLocked(true);
                        Sessions.TreeItem copy = new Sessions.TreeItem(this, item);
                        copy.ItemId(this.items.Add((object)copy));
                        this.SyncCurrentItem(true, -1 + this.Count());
                        return (-1 + this.Count());
                    case awt.AxisKind.None:
                        throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(129710));
                    case awt.AxisKind.Row:
                        if (!item.Editable())
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(129790));

                        // The 32767 value limit applies to rows only when GroupingCount is false.
                        if (!this.owner.Host.opd.BookName().GroupingCount())
                            this.CheckItemLimit(item, 32767);

                        if (previous == awt.AxisKind.None)
                            item.PopulateFromValues();
                        else
                            this.ReleaseItem(item);
                        item.Kind = this.placement;
                        int index;
                        index = this.items.Add((object)item);

                        // UpdateUnderlines receives the new item's slot, which here is the last
                        // one.
                        this.UpdateUnderlines(index);
                        return index;
                    case awt.AxisKind.Column:
                        if (!item.Visible())
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(129900));

                        // Columns allow 255 values when GroupingCount is false and 16383
                        // otherwise. The release or populate step and the append happen after the
                        // switch.
                        int limit = 0;
                        if (!this.owner.Host.opd.BookName().GroupingCount())
                            limit = 255;
                        else
                            limit = 16383;
                        this.CheckItemLimit(item, limit);
                        release = previous != awt.AxisKind.None;
                        break;
                    default:
                        // An unlisted placement returns -1 without storing the item.
                        return -1;
                }
            }
            // Reached from the Column case, or from the flag path where release stays false, so
            // the item is populated.
            if (release)
                this.ReleaseItem(item);
            else
                item.PopulateFromValues();
            item.Kind = this.placement;
            this.items.Add((object)item);
            return (-1 + this.Count());
        }

        /// <summary>
        /// Mirrors AddItem but inserts at index on the page, row and column axes. The data case
        /// also rejects items with a Container and still appends its copy at the end. Rows check
        /// the 32767 limit without looking at GroupingCount. A row returns index; the page and
        /// column cases return Count - 1.
        /// </summary>
        internal int InsertItem(Sessions.TreeItem item, int index)
        {
            if (!Config2.FeatureFlags.atbg(3748))
            {
                if (item == null)
                    throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(130226));
                if (item.Host.placement != awt.AxisKind.None)
                    throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(130334));

                awt.AxisKind previous = item.Kind;
                if (this.placement == previous)
                    return this.IndexOf(item);
                this.owner.ogu = false;

                int limit;
                switch (this.placement)
                {
                    case awt.AxisKind.Page:
                        if (!item.Sortable())
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(130746));
                        if (item.Container != null)
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(130858));

                        this.CheckItemLimit(item, 32767);

                        if (previous == awt.AxisKind.None)
                            item.PopulateFromValues();
                        else
                            this.ReleaseItem(item);

                        if (this.Count() + 1 > this.owner.OriginX)
                            this.owner.OriginX = this.owner.OriginX + 2;
                        else if (this.Count() + 1 == this.owner.OriginX)
                            this.owner.OriginX++;

                        item.Extra = new Anchoring.CellAnchor(item);
                        item.Kind = this.placement;
                        this.items.Insert(index, (object)item);
                        return (-1 + this.Count());
                    case awt.AxisKind.Data:
                        if (item.Container != null)
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(130956));

                        item.IsLocked(true);
                        Sessions.TreeItem copy = new Sessions.TreeItem(this, item);
                        copy.ItemId(this.items.Add((object)copy));
                        this.SyncCurrentItem(true, -1 + this.Count());
                        return (-1 + this.Count());
                    case awt.AxisKind.None:
                        throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(130440));
                    case awt.AxisKind.Row:
                        if (!item.Editable())
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(130520));

                        this.CheckItemLimit(item, 32767);

                        if (previous == awt.AxisKind.None)
                            item.PopulateFromValues();
                        else
                            this.ReleaseItem(item);

                        item.Kind = this.placement;
                        this.items.Insert(index, (object)item);

                        this.UpdateUnderlines(index);
                        return index;
                    case awt.AxisKind.Column:
                        if (!item.Visible())
                            throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(130630));

                        limit = 0;
                        if (!this.owner.Host.opd.BookName().GroupingCount())
                            limit = 255;
                        else
                            limit = 16383;
                        this.CheckItemLimit(item, limit);
                        if (previous == awt.AxisKind.None)
                            item.PopulateFromValues();
                        else
                            this.ReleaseItem(item);
                        break;
                    default:
                        return -1;
                }
            }
            // With atbg(3748) true, the item only gets this Kind and is inserted, without checks
            // or populating.
            item.Kind = this.placement;
            this.items.Insert(index, (object)item);
            return (-1 + this.Count());
        }

        /// <summary>
        /// Adjusts underline marks after an item lands at index, according to the document's border
        /// style. Does nothing when atbg(3752) is true, for Style17, or for any style not listed.
        /// </summary>
        private void UpdateUnderlines(int index)
        {
            if (Config2.FeatureFlags.atbg(3752))
                return;
            // With fewer than two items there is no neighbour, and Item(index - 1) or Item(1)
            // below would be out of range.
            if (this.Count() <= 1)
                return;

            switch (this.owner.GetBorderStyle())
            {
                case bcb.AssemblyKind.Style5:
                case bcb.AssemblyKind.Style6:
                case bcb.AssemblyKind.Style7:
                case bcb.AssemblyKind.Style8:
                case bcb.AssemblyKind.Style11:
                    // In this group, an item placed before the end is underlined. One placed last
                    // is not, and the item before it is instead. Example: three items with index 2
                    // leave item 2 plain and underline item 1.
                    if (index != this.Count() - 1)
                    {
                        this.Item(index).Underlined(true);
                        return;
                    }
                    this.Item(index).Underlined(false);
                    this.Item(index - 1).Underlined(true);
                    return;
                case bcb.AssemblyKind.Style2:
                case bcb.AssemblyKind.Style3:
                case bcb.AssemblyKind.Style4:
                case bcb.AssemblyKind.Style9:
                case bcb.AssemblyKind.Style10:
                case bcb.AssemblyKind.Style12:
                case bcb.AssemblyKind.Style13:
                case bcb.AssemblyKind.Style14:
                case bcb.AssemblyKind.Style15:
                case bcb.AssemblyKind.Style16:
                case bcb.AssemblyKind.Style18:
                    // In this group, a new first item is underlined and the former first, now at
                    // 1, loses its mark. An item at any other slot is left plain.
                    if (index == 0)
                    {
                        this.Item(0).Underlined(true);
                        this.Item(1).Underlined(false);
                        return;
                    }
                    this.Item(index).Underlined(false);
                    return;
                case bcb.AssemblyKind.Style17:
                default:
                    return;
            }
        }

        internal void AddRaw(Sessions.TreeItem item) { this.items.Add((object)item); }

        /// <summary>
        /// Does nothing on the source list. A data item is unlocked and keeps its Kind; an item on
        /// any other axis returns to Kind None.
        /// </summary>
        internal void RemoveItem(Sessions.TreeItem item)
        {
            if (this.placement == awt.AxisKind.None)
                return;
            this.owner.ogu = false;
            this.items.Remove((object)item);
            if (this.placement == awt.AxisKind.Data)
            {
                item.IsLocked(false);
                return;
            }
            item.Kind = awt.AxisKind.None;
        }

        /// <summary>
        /// Runs only when atbg(3756) is true and the axis is not None. The header count is read
        /// before the remove and EnsureLoaded, so it reflects the state before detaching.
        /// </summary>
        internal void DetachItem(Sessions.TreeItem item)
        {
            if (!Config2.FeatureFlags.atbg(3756))
                return;
            if (this.placement == awt.AxisKind.None)
                return;
            this.owner.ogu = false;

            int headerCount = this.owner.Headers().Count();

            this.items.Remove((object)item);
            this.owner.EnsureLoaded();
            // Removing a data item requires the document's CurrentItem to be set. That item is
            // detached from Columns or Rows according to its Kind, Segments or Links is cleared to
            // match, and CurrentItem is dropped.
            if (this.placement == awt.AxisKind.Data)
            {
                item.IsLocked(false);

                if (this.owner.CurrentItem.Kind == awt.AxisKind.Row)
                {
                    this.owner.Columns().DetachItem(this.owner.CurrentItem);
                    this.owner.Segments = null;
                }
                else if (this.owner.CurrentItem.Kind == awt.AxisKind.Column)
                {
                    this.owner.Rows().DetachItem(this.owner.CurrentItem);
                    this.owner.Links = null;
                }

                this.owner.CurrentItem = null;
                return;
            }

            // When the item being detached is CurrentItem itself and more than one header existed,
            // the data field list is emptied, CurrentItem is cleared and every locked source item
            // is unlocked.
            if ((object)item == (object)this.owner.CurrentItem && headerCount > 1)
            {
                this.owner.Tables.DataFields.items.Clear();
                this.owner.CurrentItem = null;

                for (int position = 0; position < this.owner.Items().Count(); position++)
                {
                    Sessions.TreeItem other = this.owner.Items().Item(position);
                    if (other.IsLocked())
                        other.IsLocked(false);
                }
            }

            item.Kind = awt.AxisKind.None;
        }

        /// <summary>
        /// Keeps the document's CurrentItem, whose ID is 65534 and which holds one cell per header,
        /// in step with the headers after a data field is added or removed. Does nothing when
        /// atbg(3760) is true.
        /// </summary>
        private void SyncCurrentItem(bool added, int index)
        {
            if (Config2.FeatureFlags.atbg(3760))
                return;

            RowCollection headers = this.owner.Headers();
            Sessions.TreeItem current = this.owner.CurrentItem;
            RowCollection target = null;

            int position;
            if (current != null)
            {
                position = this.owner.Columns().IndexOf(current);
                // IndexOf gives -1 when CurrentItem is not among the columns, and the rows are
                // then assumed to hold it.
                if (position == -1)
                    target = this.owner.Rows();
                else
                    target = this.owner.Columns();
            }

            // With at most one header, CurrentItem is detached and cleared. With none yet, it is
            // created and appended to Columns, and no cell is added in this call.
            if (headers.Count() <= 1)
            {
                if (current == null)
                    return;

                target.DetachItem(current);
                this.owner.CurrentItem = null;
                return;
            }

            if (current == null)
            {
                current = (this.owner.CurrentItem = new Sessions.TreeItem(this.owner, headers));
                current.ItemId(65534);

                target = this.owner.Columns();
                target.items.Add((object)current);
                return;
            }

            Cells.Cell cell;
            // Adding creates a cell that points at headers.Item(index) and carries that index.
            if (added)
            {
                cell = new Cells.Cell(current.ChildItems);
                current.ChildItems.AddCell(cell);
                cell.Index(index);

                cell.rowItem = headers.Item(index);
            }
            else
            {
                int cellCount = current.ChildItems.CellCount();
                current.ChildItems.RemoveCellAt(index);

                // Renumbering is needed only when a cell other than the last was removed. Example:
                // with cells 0 to 3, removing 1 renumbers the rest to 0, 1 and 2.
                if (index != cellCount - 1)
                {
                    int next = 0;
                    foreach (Cells.Cell other in current.ChildItems.cells)
                        other.Index(next++);
                }
            }
        }

        /// <summary>
        /// Matches by reference and returns -1 when the item is absent.
        /// </summary>
        internal int IndexOf(Sessions.TreeItem item)
        {
            int position = -1;
            foreach (Sessions.TreeItem other in this.items)
            {
                position++;
                if ((object)other == (object)item)
                    return position;
            }
            return -1;
        }

        /// <summary>
        /// A null name gives null. Otherwise the comparison is case-insensitive, like FindByName,
        /// but items are not skipped when their caption is null.
        /// </summary>
        internal object LookupByName(string name)
        {
            if ((object)name == null)
                return null;
            foreach (Sessions.TreeItem item in this.items)
            {
                if (item.DefaultCaption().ToUpper().Equals(name.ToUpper()))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Runs only when atbg(3764) is true. Removes the item from the tables list that matches
        /// its current Kind: Row through ColumnFields and Column through RowFields. A page item
        /// also loses its CellAnchor. A data item loses its Host, and its org item is unlocked.
        /// None and unlisted kinds throw, and callers set the new Kind after this returns.
        /// </summary>
        internal void ReleaseItem(Sessions.TreeItem item)
        {
            if (Config2.FeatureFlags.atbg(3764))
            {
                cav.SeriesDefinition tables = this.owner.Tables;
                switch (item.Kind)
                {
                    case awt.AxisKind.None:
                        throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(131054));
                    case awt.AxisKind.Row:
                        tables.ColumnFields.RemoveItem(item);
                        break;
                    case awt.AxisKind.Column:
                        tables.RowFields.RemoveItem(item);
                        break;
                    case awt.AxisKind.Page:
                        item.Extra.cell = null;
                        item.Extra = null;
                        tables.PageFields.RemoveItem(item);
                        break;
                    case awt.AxisKind.Data:
                        item.Host = null;
                        tables.DataFields.RemoveItem(item);
                        item.org.IsLocked(false);
                        break;
                    default:
                        throw new bap.FormulaException(hn.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(131146));
                }
            }
        }
    }
}
