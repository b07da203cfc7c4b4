/*
 * A single entry in a CellGroup. It keeps a position into its owner's value lists, a packed flag
 * word and a cached display string. Value resolves that position first against fieldGrouping.mrz
 * and then against sharedItems, both on the source reached through group.owner. GetText,
 * GetNumber, GetDate and the group's FindCell all build on that result. MoveSelection moves the
 * entry inside its group through ShiftCell or ReorderCell. Because lookups go through group, the
 * group set by the constructor must not be null.
 */
#pragma warning disable
namespace Cells
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class Cell
    {
        #region Fields
        internal Grouping2.CellGroup group;
        internal ushort styleIndex;
        /// <summary>
        /// Bit 1 backs Checked, 2 Enabled, 8 Visible and 16 Locked, all through HasFlag and
        /// SetFlag.
        /// </summary>
        internal ushort flags;
        internal string cachedText;
        internal Sessions.TreeItem rowItem;
        /// <summary>
        /// Starts at -1 until Index(int) sets it. Value bound-checks it against each list, and
        /// DisplayText treats -1 as a request for the host's formatted name.
        /// </summary>
        private int index;
        internal bool isDirty;
        internal bool isFormatted;
        internal bool isMerged;
        internal object payload;
        #endregion
        #region Constructors
        internal Cell(Grouping2.CellGroup owner)
        {
            this.group = owner;
            this.styleIndex = 0;
            this.index = -1;
        }
        #endregion

        [SpecialName]
        public bool Checked() { return this.HasFlag(1); }

        [SpecialName]
        public void Checked(bool value) { this.SetFlag(value, 1); }

        /// <summary>
        /// Does nothing when FeatureFlags.atbg(3768) is true. Targets are clamped to the list, so
        /// an offset past either end moves the entry to the first or last slot.
        /// </summary>
        public void MoveSelection(int offset)
        {
            if (Config2.FeatureFlags.atbg(3768))
                return;
            this.Index();
            int from;
            int to;
            if (offset < 0)
            {
                // Backward moves insert at the lower slot first, so ShiftCell removes the old
                // entry at from + 1. Example: index 4 and offset -2 give to 2; the entry is
                // inserted at 2, then removed at 5.
                from = this.Index();
                to = this.Index() + offset;
                if (to < 0)
                    to = 0;

                this.group.ShiftCell(from, to);
                return;
            }

            int current = this.Index();
            // Forward moves use a target one past the wanted slot. ReorderCell inserts before it
            // removes the original, and that removal shifts later entries left. Example: five
            // cells, index 1 and offset 2 give target 4; after the insert and the remove, the
            // entry sits at 3.
            int target = current + offset + 1;
            if (target > this.group.CellCount())
                target = this.group.CellCount();

            this.group.ReorderCell(current, target);
        }

        [SpecialName]
        internal bool Enabled() { return this.HasFlag(2); }

        [SpecialName]
        internal void Enabled(bool value) { this.SetFlag(value, 2); }

        [SpecialName]
        internal bool Visible() { return this.HasFlag(8); }

        [SpecialName]
        internal void Visible(bool value) { this.SetFlag(value, 8); }

        [SpecialName]
        internal bool Locked() { return this.HasFlag(16); }

        [SpecialName]
        internal void Locked(bool value) { this.SetFlag(value, 16); }

        internal bool HasFlag(int mask) { return ((int)this.flags & mask) != 0; }

        internal void SetFlag(bool value, int mask)
        {
            // Clears the mask bits, then sets them again only when value is true. Example: flags
            // 0x0B with mask 2 and value false gives 0x09.
            this.flags = (ushort)(0xffff & ~mask & this.flags);
            this.flags = (ushort)(mask * (int)(value ? (ushort)1 : (ushort)0) | this.flags);
        }

        [SpecialName]
        internal zj.CellData Definition() { return this.group.owner.Source; }

        public string GetText()
        {
            object value = this.Value();
            if (value == null)
                return "";

            return value.ToString();
        }

        /// <summary>
        /// An int is widened and a DateTime goes through DateToDouble. Null or any other type,
        /// strings included, gives 0.0.
        /// </summary>
        public double GetNumber()
        {
            object value = this.Value();
            if (value == null)
                return 0.0;
            if (value is double)
                return (double)value;
            if (value is int)
                return (int)value;
            if (value is DateTime)
                return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)value, false);
            return 0.0;
        }

        public DateTime GetDate()
        {
            object value = this.Value();
            if (value == null)
                return DateTime.MinValue;

            if (value is DateTime)
                return (DateTime)value;
            if (value is double)
                return App.Spreadsheet3.SpreadsheetUtils.DoubleToDate((double)value, false);
            if (value is int)
                return App.Spreadsheet3.SpreadsheetUtils.DoubleToDate((int)value, false);
            return DateTime.MinValue;
        }

        /// <summary>
        /// The grouped list is tried first unless atbg(3772) is true. A list is used only when it
        /// exists, index is within its Count and the entry is non-null; otherwise the next source
        /// is tried, and null is the last result.
        /// </summary>
        [SpecialName]
        public object Value()
        {
            if (!Config2.FeatureFlags.atbg(3772) && (this.Definition() != null && this.Definition().fieldGrouping != null && this.Definition().fieldGrouping.mrz != null && this.index >= 0 && this.index < this.Definition().fieldGrouping.mrz.Count && this.Definition().fieldGrouping.mrz[this.index] != null))
                return ((App.Data3.NamedValue)this.Definition().fieldGrouping.mrz[this.index]).Value;

            if (this.Definition() != null && this.Definition().sharedItems != null && this.index >= 0 && this.index < this.Definition().sharedItems.Count && this.Definition().sharedItems[this.index] != null)
                return ((App.Data3.NamedValue)this.Definition().sharedItems[this.index]).Value;
            return null;
        }

        /// <summary>
        /// With atbg(3776) false, a cached text is returned first. Index -1 caches and returns the
        /// host's FormatName, or falls back to an uncached atbh string when that is null. Otherwise
        /// sharedItems is read when the definition is not range grouped, and fieldGrouping.mrz when
        /// it is; a null entry or value gives null.
        /// </summary>
        [SpecialName]
        public string DisplayText()
        {
            if (!Config2.FeatureFlags.atbg(3776))
            {
                if (this.cachedText != null)
                    return this.cachedText;

                if (this.Index() == -1)
                {
                    this.cachedText = this.group.owner.Host.owner.FormatName();
                    if (this.cachedText == null)
                        return Config2.FeatureFlags.atbh(131186);
                    return this.cachedText;
                }
                if (!this.Definition().IsRangeGrouped())
                {
                    if (this.Definition().sharedItems != null && this.Definition().sharedItems[this.Index()] != null && ((App.Data3.NamedValue)this.Definition().sharedItems[this.Index()]).Value != null)
                        return ((App.Data3.NamedValue)this.Definition().sharedItems[this.Index()]).Value.ToString();
                    return null;
                }
                if (this.Definition().fieldGrouping == null)
                    return null;
            }
            if (this.Definition().fieldGrouping.mrz != null && this.Definition().fieldGrouping.mrz[this.Index()] != null && ((App.Data3.NamedValue)this.Definition().fieldGrouping.mrz[this.Index()]).Value != null)
                return ((App.Data3.NamedValue)this.Definition().fieldGrouping.mrz[this.index]).Value.ToString();
            return null;
        }

        [SpecialName]
        public int Index() { return this.index; }

        [SpecialName]
        public void Index(int value) { this.index = value; }
    }
}
