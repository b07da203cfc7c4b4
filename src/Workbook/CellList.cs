/*
 * Keeps a workbook's list of cell styles, where a style is known by its index in the list, and
 * supplies the font measurement and date and value conversion helpers that go with it. CellList
 * holds CellStyle entries for one Workbook2. InitializeDefaults must first seed an empty list with
 * 21 built-in entries, because AddOrMerge reads entry 15 and the backward searches stop at index
 * 16; the add and find methods then return indices of existing or newly appended entries, and
 * derived entries point to their parent by index. TextMetrics2 turns a font's glyph map, kerning
 * pairs and optional per-size resource tables into pixel and point widths, caching loaded
 * resources in two static synchronized tables shared by all instances. DateConverter and
 * ValueConverter map between DateTime and serial day numbers using the epochs in DateConstants,
 * and ComWrapper hands an object to COM callers.
 */
namespace Workbook
{
    using App.Formatting2;
    using Config2;
    using Formatting3;
    using Runtime2;
    using System;
    using System.Collections;

    /// <summary>
    /// Ordered list of CellStyle entries for one workbook. Derived entries record their parent's
    /// position through ParentIndex, so reordering entries would make those stored indices point at
    /// other entries.
    /// </summary>
    internal class CellList : CollectionBase
    {
        /// <summary>
        /// Workbook that every CellStyle or CellFormat created by this list is bound to, and whose
        /// Fonts() and StyleNames() collections InitializeDefaults fills.
        /// </summary>
        private Workbook2 workbook;

        internal CellList(Workbook2 workbook)
        {
            this.workbook = workbook;
        }

        /// <summary>
        /// Reads and writes the slot directly: setting a slot replaces the entry without any name
        /// or parent bookkeeping, and an index outside 0 to Count - 1 throws from the underlying
        /// ArrayList.
        /// </summary>
        public CellStyle this[int index]
        {
            get { return (CellStyle) base.InnerList[index]; }
            set { base.InnerList[index] = value; }
        }

        /// <summary>
        /// Appends without checking for duplicates and returns the new entry's index, which is
        /// Count - 1 right after the add.
        /// </summary>
        internal int Append(CellStyle style)
        {
            base.InnerList.Add(style);
            return (base.Count - 1);
        }

        // The readers and writers reach the list under other names as well; each one below only
        // forwards.

        internal CellStyle GetStyle(int index) { return this[index]; }

        internal CellStyle GetStyleAt(int index) { return this[index]; }

        internal CellStyle GetAt(int index) { return this[index]; }

        internal CellStyle GetItem(int index) { return this[index]; }

        internal void SetAt(int index, CellStyle style) { this[index] = style; }

        internal int AddStyle(CellStyle style) { return this.Append(style); }

        internal void AppendStyle(CellStyle style) { this.Append(style); }

        /// <summary>
        /// Linear search returning the first entry whose StyleName() equals key by ordinal string
        /// comparison, or null when none does; a later entry with the same name is never returned.
        /// </summary>
        internal CellStyle FindByKey(string key)
        {
            for (int index = 0; index < base.Count; index++)
            {
                CellStyle style = (CellStyle) base.InnerList[index];
                if (style.StyleName() == key)
                {
                    return style;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the index of an entry after parentIndex that is the same object as style, or
        /// that has parentIndex as its parent and is equivalent to it; otherwise appends a copy
        /// whose parent is parentIndex and returns its index. Only entries after the parent are
        /// searched, so a parent at index 16 is matched against entries 17 and up.
        /// </summary>
        internal int FindOrAddAfter(CellStyle style, int parentIndex)
        {
            // The sheet-index flag is forced on for the comparisons and for the copy below, which
            // therefore carries it; the saved value is written back after a copy is appended.
            bool hadSheetIndex = style.HasSheetIndex();
            style.SetSheetIndexFlag(true);
            for (int index = parentIndex + 1; index < base.Count; index++)
            {
                CellStyle existing = (CellStyle) base.InnerList[index];
                if (((object) style == (object) existing) || ((parentIndex == existing.ParentIndex()) && style.IsEquivalentTo(existing)))
                {
                    return index;
                }
            }
            // The new entry is bound to this workbook even when style belongs to another one.
            CellStyle added = new CellStyle(this.workbook);
            added.CopyFrom(style);
            added.SetParentIndex(parentIndex);
            base.InnerList.Add(added);
            style.SetSheetIndexFlag(hadSheetIndex);
            return (base.Count - 1);
        }

        /// <summary>
        /// Searches from the end down to index 16 and returns the highest index equivalent to
        /// style, or -1; entries 0 to 15 are never matched, so with 21 entries only indices 20 to
        /// 16 are checked.
        /// </summary>
        internal int LastIndexOfMatch(CellStyle style)
        {
            for (int index = base.InnerList.Count - 1; index >= 0x10; index--)
            {
                if (style.IsEquivalentTo((CellStyle) base.InnerList[index]))
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of an entry that stands for style, appending entries when none fits.
        /// The path depends on style: a parent index other than 0 and 0xfff links it under a
        /// parent, a null or empty name treats it as an unnamed format, and any other name makes it
        /// a named style that is stored itself and paired with a derived child entry.
        /// </summary>
        public int AddOrMerge(CellStyle style)
        {
            // Negative parent indices fail this test and fall through to the name-based paths, as
            // do 0 and 0xfff.
            if ((style.ParentIndex() > 0) && (style.ParentIndex() != 0xfff))
            {
                // When style belongs to another workbook, its parent index refers to that
                // workbook's list, so the parent is found here again by name before any child is
                // matched.
                if ((object) style.OwnerSheet() != (object) this.workbook)
                {
                    // Reads the parent from the owner's own style list, where the parent index is
                    // valid.
                    CellStyle parent = style.OwnerSheet().Styles()[style.ParentIndex()];
                    bool found = false;
                    int index;
                    // Takes the first entry whose name equals the parent's name, skipping null
                    // slots.
                    for (index = 0; index < base.InnerList.Count; index++)
                    {
                        CellStyle candidate = (CellStyle) base.InnerList[index];
                        if ((candidate != null) && (candidate.StyleName() == parent.StyleName()))
                        {
                            found = true;
                            break;
                        }
                    }
                    // No parent by that name exists here yet: a copy of the parent is appended
                    // with its name and the flag off, then a copy of style with the flag on whose
                    // parent is the parent copy's index. With 21 entries the parent copy lands at
                    // 21 and the child at 22, and 22 is returned.
                    if (!found)
                    {
                        CellStyle parentCopy = new CellStyle(this.workbook);
                        parentCopy.CopyFrom(parent);
                        parentCopy.SetStyleNameValue(parent.StyleName());
                        parentCopy.SetSheetIndexFlag(false);
                        base.InnerList.Add(parentCopy);
                        CellStyle child = new CellStyle(this.workbook);
                        child.CopyFrom(style);
                        child.SetSheetIndexFlag(true);
                        child.SetParentIndex(base.InnerList.Count - 1);
                        base.InnerList.Add(child);
                        return (base.InnerList.Count - 1);
                    }
                    // Children of the found parent are looked for only after its position,
                    // matching the same object or an equivalent entry with that parent.
                    int parentPosition = index;
                    for (index++; index < base.InnerList.Count; index++)
                    {
                        CellStyle candidate = (CellStyle) base.InnerList[index];
                        if (((object) style == (object) candidate) || ((parentPosition == candidate.ParentIndex()) && style.IsEquivalentTo(candidate)))
                        {
                            return index;
                        }
                    }
                    // The copy gets parentPosition, the parent's index in this list, not the index
                    // the parent had in the other workbook.
                    CellStyle copy = new CellStyle(this.workbook);
                    copy.CopyFrom(style);
                    copy.SetParentIndex(parentPosition);
                    base.InnerList.Add(copy);
                    return (base.InnerList.Count - 1);
                }
                // Same workbook: the parent index is already valid here, so the search starts just
                // after it and needs the same parent plus equivalence, as in FindOrAddAfter but
                // without touching the flag.
                for (int index = style.ParentIndex() + 1; index < base.InnerList.Count; index++)
                {
                    CellStyle candidate = (CellStyle) base.InnerList[index];
                    if (((object) style == (object) candidate) || ((style.ParentIndex() == candidate.ParentIndex()) && style.IsEquivalentTo(candidate)))
                    {
                        return index;
                    }
                }
                // No SetParentIndex call follows on this path, so the copy keeps whatever parent
                // index CopyFrom leaves on it.
                CellStyle sameSheetCopy = new CellStyle(this.workbook);
                sameSheetCopy.CopyFrom(style);
                base.InnerList.Add(sameSheetCopy);
                return (base.InnerList.Count - 1);
            }
            // Unnamed style with no usable parent. Entry 15 is tried first, so the list must hold
            // at least 16 entries here or the indexer throws; after InitializeDefaults, entry 15
            // is the unnamed entry whose flag is on and whose state flags are 0.
            if ((style.StyleName() == null) || (style.StyleName() == ""))
            {
                if (style.IsEquivalentTo((CellStyle) base.InnerList[15]))
                {
                    return 15;
                }
                // Next it looks for the newest equivalent top-level entry, one whose parent index
                // is 0, scanning from the end down to 16, so a recently added format is found
                // before older ones.
                for (int index = base.InnerList.Count - 1; index >= 0x10; index--)
                {
                    CellStyle candidate = (CellStyle) base.InnerList[index];
                    if ((candidate.ParentIndex() == 0) && style.IsEquivalentTo(candidate))
                    {
                        return index;
                    }
                }
                // Nothing matched, so a copy is appended; style itself stays outside the list.
                CellStyle plainCopy = new CellStyle(this.workbook);
                plainCopy.CopyFrom(style);
                base.InnerList.Add(plainCopy);
                return (base.InnerList.Count - 1);
            }
            // Named style: the first entry that is style itself or has the same name marks where
            // the named entry lives. A different object under that name is replaced by style, so
            // the list then holds the caller's object.
            bool replaced = false;
            int position;
            for (position = 0; position < base.InnerList.Count; position++)
            {
                CellStyle existing = (CellStyle) base.InnerList[position];
                if ((existing != null) && (((object) existing == (object) style) || (existing.StyleName() == style.StyleName())))
                {
                    if ((object) existing != (object) style)
                    {
                        base.InnerList[position] = style;
                    }
                    replaced = true;
                    break;
                }
            }
            // New name: style itself goes into the list with the flag off, followed by a copy with
            // the flag on, state flags 0 and style as parent, and the copy's index is returned.
            // With 21 entries, style is stored at 21 and the returned child at 22.
            if (!replaced)
            {
                style.SetSheetIndexFlag(false);
                base.InnerList.Add(style);
                CellStyle child = new CellStyle(this.workbook);
                child.CopyFrom(style);
                child.SetSheetIndexFlag(true);
                child.WriteStateFlags(0);
                child.SetParentIndex(base.InnerList.Count - 1);
                base.InnerList.Add(child);
                return (base.InnerList.Count - 1);
            }
            // key is the named entry's index, which its derived entries record as their parent.
            int key = position;
            // The flag is switched on while matching, and the state flags read now are passed as
            // the mask to IsEquivalentWithMask.
            style.SetSheetIndexFlag(true);
            byte stateFlags = style.ReadStateFlags();
            for (position++; position < base.InnerList.Count; position++)
            {
                CellStyle candidate = (CellStyle) base.InnerList[position];
                // Matches only direct children of key. The first one that is equivalent under the
                // mask is reused, and the stored style's flag is turned off again before
                // returning.
                if ((candidate != null) && (candidate.ParentIndex() == key) && candidate.IsEquivalentWithMask(style, stateFlags))
                {
                    style.SetSheetIndexFlag(false);
                    return position;
                }
            }
            // No child fits: a copy with the flag on and state flags 0 is appended under key, then
            // style's flag is switched off and its state flags are written back from the value
            // read above.
            CellStyle derived = new CellStyle(this.workbook);
            derived.CopyFrom(style);
            derived.SetSheetIndexFlag(true);
            derived.WriteStateFlags(0);
            derived.SetParentIndex(key);
            base.InnerList.Add(derived);
            style.SetSheetIndexFlag(false);
            style.WriteStateFlags(stateFlags);
            return (base.InnerList.Count - 1);
        }

        /// <summary>
        /// Appends style itself with the flag off, without looking for a duplicate name or an
        /// equivalent entry, and returns its index.
        /// </summary>
        internal int AppendCell(CellStyle style)
        {
            style.SetSheetIndexFlag(false);
            base.InnerList.Add(style);
            return (base.Count - 1);
        }

        /// <summary>
        /// Replaces or appends by identity or name. The first entry that is style or has the same
        /// name gets style in its slot and that index is returned; otherwise style is appended.
        /// Because string == treats two null names as equal, a style with a null name takes the
        /// slot of the first entry whose name is also null. The flag is switched off on every path.
        /// </summary>
        internal int InsertOrReplace(CellStyle style)
        {
            style.SetSheetIndexFlag(false);
            for (int index = 0; index < base.InnerList.Count; index++)
            {
                CellStyle existing = (CellStyle) base.InnerList[index];
                if ((existing != null) && (((object) existing == (object) style) || (existing.StyleName() == style.StyleName())))
                {
                    if ((object) existing != (object) style)
                    {
                        base.InnerList[index] = style;
                    }
                    return index;
                }
            }
            base.InnerList.Add(style);
            return (base.Count - 1);
        }

        /// <summary>
        /// Like InsertOrReplace, but an existing entry with the same name is kept and its index
        /// returned instead of being replaced. Style's flag is still switched off even when style
        /// is not stored.
        /// </summary>
        internal int AddIfAbsent(CellStyle style)
        {
            style.SetSheetIndexFlag(false);
            for (int index = 0; index < base.InnerList.Count; index++)
            {
                CellStyle existing = (CellStyle) base.InnerList[index];
                if ((existing != null) && (((object) existing == (object) style) || (existing.StyleName() == style.StyleName())))
                {
                    return index;
                }
            }
            base.InnerList.Add(style);
            return (base.Count - 1);
        }

        /// <summary>
        /// Same steps as InsertOrReplace: flag off, replace the first entry that is style or has
        /// its name, else append. The returned index is where style now sits.
        /// </summary>
        internal int AddOrReplaceChecked(CellStyle style)
        {
            style.SetSheetIndexFlag(false);
            for (int index = 0; index < base.InnerList.Count; index++)
            {
                CellStyle existing = (CellStyle) base.InnerList[index];
                if ((existing != null) && (((object) existing == (object) style) || (existing.StyleName() == style.StyleName())))
                {
                    if ((object) existing != (object) style)
                    {
                        base.InnerList[index] = style;
                    }
                    return index;
                }
            }
            base.InnerList.Add(style);
            return (base.Count - 1);
        }

        /// <summary>
        /// Appends a new copy of every source entry, bound to this workbook, after any entries
        /// already present. Positions therefore match those in source only if this list started
        /// empty.
        /// </summary>
        internal void CopyFrom(CellList source)
        {
            for (int i = 0; i < source.Count; i++)
            {
                CellStyle copy = new CellStyle(this.workbook);
                CellStyle item = (CellStyle) source.InnerList[i];
                copy.CopyFrom(item);
                // The name is set from the source entry explicitly after CopyFrom.
                copy.SetStyleNameValue(item.StyleName());
                base.InnerList.Add(copy);
            }
        }

        /// <summary>
        /// Adds five CellFormat entries to the workbook's Fonts() collection, with source indices 0
        /// to 4, and adds nothing to this style list. Trace: at i = 4 the format gets source index
        /// 4, i is set to 5, the format is added, and the loop increment makes i 6, so the loop
        /// ends after five formats.
        /// </summary>
        internal void CreateStyles()
        {
            for (int i = 0; i < 5; i++)
            {
                CellFormat format = new CellFormat(this.workbook, null, false);
                format.SetSourceIndex(i);
                if (i == 4)
                {
                    i = 5;
                }
                this.workbook.Fonts().Add(format);
            }
        }

        /// <summary>
        /// Seeds the workbook with the same five formats as CreateStyles, then 21 style entries in
        /// a fixed order, then registers the named ones. Call it on an empty list, since AddOrMerge
        /// and LastIndexOfMatch rely on these entries sitting at indices 0 to 20.
        /// </summary>
        internal void InitializeDefaults()
        {
            int i;
            CellStyle style;
            for (i = 0; i < 5; i++)
            {
                CellFormat format = new CellFormat(this.workbook, null, false);
                format.SetSourceIndex(i);
                if (i == 4)
                {
                    i = 5;
                }
                this.workbook.Fonts().Add(format);
            }
            // Index 0 is the only named entry at the front, with source index 0, number format 0
            // and state flags 0xfc.
            style = new CellStyle(this.workbook);
            style.SetSheetIndexFlag(false);
            style.SetStyleNameValue(FeatureFlags.atbh(0x1a006));
            style.Properties().SetSourceIndex(0);
            style.SetNumberFormatIndex(0);
            style.WriteStateFlags(0xfc);
            base.InnerList.Add(style);
            // Indices 1 and 2 use source index 1, and indices 3 and 4 use source index 2, all with
            // number format 0 and state flags 8.
            for (i = 0; i < 2; i++)
            {
                style = new CellStyle(this.workbook);
                style.SetSheetIndexFlag(false);
                style.Properties().SetSourceIndex(1);
                style.SetNumberFormatIndex(0);
                style.WriteStateFlags(8);
                base.InnerList.Add(style);
            }
            for (i = 0; i < 2; i++)
            {
                style = new CellStyle(this.workbook);
                style.SetSheetIndexFlag(false);
                style.Properties().SetSourceIndex(2);
                style.SetNumberFormatIndex(0);
                style.WriteStateFlags(8);
                base.InnerList.Add(style);
            }
            // Indices 5 to 20, where entry i lands at 5 + i. Here i = 10 gives index 15, the only
            // unnamed entry with the flag on and state flags 0, and i = 11 to 15 give the named
            // entries 16 to 20 with their own number formats. The rest keep state flags 8 and get
            // no number format set here.
            for (i = 0; i < 0x10; i++)
            {
                style = new CellStyle(this.workbook);
                style.Properties().SetSourceIndex(0);
                if (i == 10)
                {
                    style.SetSheetIndexFlag(true);
                }
                else
                {
                    style.SetSheetIndexFlag(false);
                }
                switch (i)
                {
                    case 10:
                    {
                        style.WriteStateFlags(0);
                        break;
                    }
                    case 11:
                    {
                        style.SetNumberFormatIndex(9);
                        style.SetStyleNameValue(FeatureFlags.atbh(0x1a016));
                        style.WriteStateFlags(4);
                        break;
                    }
                    case 12:
                    {
                        style.SetNumberFormatIndex(0x2c);
                        style.SetStyleNameValue(FeatureFlags.atbh(0x1a028));
                        style.WriteStateFlags(4);
                        break;
                    }
                    case 13:
                    {
                        style.SetNumberFormatIndex(0x2a);
                        style.SetStyleNameValue(FeatureFlags.atbh(0x1a03c));
                        style.WriteStateFlags(4);
                        break;
                    }
                    case 14:
                    {
                        style.SetNumberFormatIndex(0x2b);
                        style.SetStyleNameValue(FeatureFlags.atbh(0x1a058));
                        style.WriteStateFlags(4);
                        break;
                    }
                    case 15:
                    {
                        style.SetNumberFormatIndex(0x29);
                        style.SetStyleNameValue(FeatureFlags.atbh(0x1a066));
                        style.WriteStateFlags(4);
                        break;
                    }
                    default:
                    {
                        style.WriteStateFlags(8);
                        break;
                    }
                }
                base.InnerList.Add(style);
            }
            // After all entries are added, every entry with a non-empty name, here indices 0 and
            // 16 to 20, is registered in the workbook's StyleNames().
            for (i = 0; i < base.InnerList.Count; i++)
            {
                style = (CellStyle) base.InnerList[i];
                if ((style.StyleNameValue() != null) && (style.StyleNameValue() != ""))
                {
                    this.workbook.StyleNames().Register(style);
                }
            }
        }
    }
}

namespace FontMetrics
{
    using bqq;
    using Config2;
    using cpa;
    using cqp;
    using FixedPoint;
    using Fonts2;
    using Glyphs;
    using ld;
    using PairTables;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.IO;
    using Tables3;
    using Text.Lookup;
    using Text.Maps;
    using Typography;

    /// <summary>
    /// Metrics of one font: header values in font units, a glyph map, kerning pairs and related
    /// tables, with methods that scale advances to pixels or points. The width of each character
    /// comes from GetGlyphInfo, and the string and size measurements add up those widths.
    /// </summary>
    internal class TextMetrics2
    {
        private FontHeader binding;
        private string fontName;
        private string displayName;
        private string description;
        private string caption;
        private string comment;
        private CharacterMap glyphMap;
        private FontStyle style;
        private int pixelSize;
        private int leftInset;
        private int rightInset;
        private int weight;
        private int baseline;
        private int offset;
        private int ascent;
        private int descent;
        private int leading;
        private int spacing;
        private int kerning;
        private int column;
        private int row;
        private int indent;
        private int margin;
        private float scale;
        private int ordinal;
        private ushort code;
        private TableHeader primaryBorder;
        private TableHeader secondaryBorder;
        private KerningReader layout;
        private bool isDirty;
        private PairTable renderer;
        private bool isLocked;
        private LookupTrie theme;
        private bool isReady;
        private bool isCached;
        internal ArrayList Runs;
        /// <summary>
        /// Shared by every instance and keyed by font, size and style or by resource name. They are
        /// wrapped as synchronized and also locked around each check-and-load, so a missing entry
        /// is loaded only once even when calls run concurrently.
        /// </summary>
        private static Hashtable advanceCache;
        private static Hashtable adjustmentCache;

        public TextMetrics2()
        {
            this.Runs = new ArrayList();
        }

        static TextMetrics2()
        {
            advanceCache = Hashtable.Synchronized(new Hashtable());
            adjustmentCache = Hashtable.Synchronized(new Hashtable());
        }

        public string FontName()
        {
            return this.fontName;
        }

        public void FontName(string value)
        {
            this.fontName = value;
        }

        public string DisplayName()
        {
            return this.displayName;
        }

        public void DisplayName(string value)
        {
            this.displayName = value;
        }

        public string Description()
        {
            return this.description;
        }

        public void Description(string value)
        {
            this.description = value;
        }

        public string Caption()
        {
            return this.caption;
        }

        public void Caption(string value)
        {
            this.caption = value;
        }

        public string Comment()
        {
            return this.comment;
        }

        public void Comment(string value)
        {
            this.comment = value;
        }

        public CharacterMap GlyphMap()
        {
            return this.glyphMap;
        }

        public void GlyphMap(CharacterMap value)
        {
            this.glyphMap = value;
        }

        public FontStyle Style()
        {
            return this.style;
        }

        public void Style(FontStyle value)
        {
            this.style = value;
        }

        public int PixelSize()
        {
            return this.pixelSize;
        }

        public void PixelSize(int value)
        {
            this.pixelSize = value;
        }

        public int LeftInset()
        {
            return this.leftInset;
        }

        public void LeftInset(int value)
        {
            this.leftInset = value;
        }

        public int RightInset()
        {
            return this.rightInset;
        }

        public void RightInset(int value)
        {
            this.rightInset = value;
        }

        /// <summary>
        /// Sum of the left and right insets in font units, used by GetGlyphInfo.
        /// </summary>
        public int TotalInset()
        {
            return this.leftInset + this.rightInset;
        }

        public int Weight()
        {
            return this.weight;
        }

        public void Weight(int value)
        {
            this.weight = value;
        }

        /// <summary>
        /// Weight in font units, scaled to size through ScaleToPoints.
        /// </summary>
        public float ScaleWeight(float size)
        {
            return this.ScaleToPoints((float) this.Weight(), size);
        }

        public int Baseline()
        {
            return this.baseline;
        }

        public void Baseline(int value)
        {
            this.baseline = value;
        }

        public float ScaleRightInset(float size)
        {
            return this.ScaleToPoints((float) this.RightInset(), size);
        }

        public int Ascent()
        {
            return this.ascent;
        }

        public void Ascent(int value)
        {
            this.ascent = value;
        }

        public int Descent()
        {
            return this.descent;
        }

        public void Descent(int value)
        {
            this.descent = value;
        }

        public int Leading()
        {
            return this.leading;
        }

        public void Leading(int value)
        {
            this.leading = value;
        }

        public int Spacing()
        {
            return this.spacing;
        }

        public void Spacing(int value)
        {
            this.spacing = value;
        }

        public int Offset()
        {
            return this.offset;
        }

        public void Offset(int value)
        {
            this.offset = value;
        }

        public int Kerning()
        {
            return this.kerning;
        }

        public void Kerning(int value)
        {
            this.kerning = value;
        }

        internal LookupTrie Theme()
        {
            return this.theme;
        }

        internal void Theme(LookupTrie value)
        {
            this.theme = value;
        }

        public int Column()
        {
            return this.column;
        }

        public void Column(int value)
        {
            this.column = value;
        }

        public int Row()
        {
            return this.row;
        }

        public void Row(int value)
        {
            this.row = value;
        }

        public int Indent()
        {
            return this.indent;
        }

        public void Indent(int value)
        {
            this.indent = value;
        }

        public int Margin()
        {
            return this.margin;
        }

        public void Margin(int value)
        {
            this.margin = value;
        }

        public float Scale()
        {
            return this.scale;
        }

        public void Scale(float value)
        {
            this.scale = value;
        }

        /// <summary>
        /// Returns the glyph id the glyph map gives for ch, not a width; GetGlyphInfo uses it to
        /// index the kerning tables.
        /// </summary>
        public int MeasureChar(char ch)
        {
            return this.glyphMap.GetEntryOrDefault(ch).GlyphId();
        }

        /// <summary>
        /// Sums raw glyph advances in font units; scale the result with ScaleToPoints, or call
        /// MeasureStringScaled to get a value for a given size.
        /// </summary>
        public int MeasureText(string text)
        {
            int total = 0;
            for (int index = 0; index < text.Length; index++)
            {
                CharacterGlyph glyph = this.glyphMap.GetEntryOrDefault(text[index]);
                total += glyph.Advance();
            }
            return total;
        }

        /// <summary>
        /// The advance is scaled by size over PixelSize() and then by 1.3334. For example, advance
        /// 1000, PixelSize 2048 and size 12 give 1000 × 12 / 2048 × 1.3334 ≈ 7.81.
        /// </summary>
        public float MeasureCharInPoints(char ch, float size)
        {
            CharacterGlyph glyph = this.glyphMap.GetEntryOrDefault(ch);
            return ((glyph.Advance() * size) / this.PixelSize()) * 1.3334f;
        }

        /// <summary>
        /// Converts size to a pixel count rounded half up and asks GetGlyphInfo for that size. For
        /// example, size 11 gives (11 × 20 × 96 + 720) / 1440 = 21840 / 1440 = 15.17, truncated to
        /// 15.
        /// </summary>
        public float GetGlyphAdvance(char ch, float size)
        {
            int pixels = (int) (((size * 20f) * 96 + 720f) / 1440f);
            // ~pixels + 1 negates pixels, and the call negates it again, so GetGlyphInfo receives
            // the positive count; size is also truncated to whole points for the adjustment
            // lookup.
            pixels = ~pixels + 1;
            return this.GetGlyphInfo(-pixels, ch, (int) size).pxm;
        }

        /// <summary>
        /// Sums per-character pixel advances at size, as GetGlyphAdvance computes them, and divides
        /// by 1.3333. For example, 10 characters of 7 pixels give 70 / 1.3333 ≈ 52.5.
        /// </summary>
        public float MeasureStringPoints(string text, float size)
        {
            int pixels = (int) (((size * 20f) * 96 + 720f) / 1440f);
            pixels = ~pixels + 1;
            int total = 0;
            for (int index = 0; index < text.Length; index++)
            {
                GlyphInfo info = this.GetGlyphInfo(-pixels, text[index], (int) size);
                total += info.pxm;
            }
            return (((float) total) / 1.3333f);
        }

        /// <summary>
        /// Same sum as MeasureStringPoints, left in whole pixels.
        /// </summary>
        public int MeasureStringPixels(string text, float size)
        {
            int pixels = (int) (((size * 20f) * 96 + 720f) / 1440f);
            pixels = ~pixels + 1;
            int total = 0;
            for (int index = 0; index < text.Length; index++)
            {
                GlyphInfo info = this.GetGlyphInfo(-pixels, text[index], (int) size);
                total += info.pxm;
            }
            return total;
        }

        /// <summary>
        /// Scales the raw font-unit total from MeasureText to size, without the kerning and
        /// adjustment tables.
        /// </summary>
        public float MeasureStringScaled(string text, float size)
        {
            return this.ScaleToPoints((float) this.MeasureText(text), size);
        }

        /// <summary>
        /// Multiplies value by size / PixelSize(), written as division by the inverse ratio. For
        /// example, value 1000, PixelSize 2048 and size 11 give a ratio of 186.18 and a result of
        /// about 5.37.
        /// </summary>
        public float ScaleToPoints(float value, float size)
        {
            float ratio = this.PixelSize() / size;
            return (value / ratio);
        }

        public FontHeader Binding()
        {
            return this.binding;
        }

        public void Binding(FontHeader value)
        {
            this.binding = value;
        }

        public int Ordinal()
        {
            return this.ordinal;
        }

        public void Ordinal(int value)
        {
            this.ordinal = value;
        }

        public ushort Code()
        {
            return this.code;
        }

        public void Code(ushort value)
        {
            this.code = value;
        }

        internal PairTable Renderer()
        {
            return this.renderer;
        }

        internal void Renderer(PairTable value)
        {
            this.renderer = value;
        }

        internal KerningReader Layout()
        {
            return this.layout;
        }

        internal void Layout(KerningReader value)
        {
            this.layout = value;
        }

        internal bool IsDirty()
        {
            return this.isDirty;
        }

        internal void IsDirty(bool value)
        {
            this.isDirty = value;
        }

        internal TableHeader PrimaryBorder()
        {
            return this.primaryBorder;
        }

        internal void PrimaryBorder(TableHeader value)
        {
            this.primaryBorder = value;
        }

        internal TableHeader SecondaryBorder()
        {
            return this.secondaryBorder;
        }

        internal void SecondaryBorder(TableHeader value)
        {
            this.secondaryBorder = value;
        }

        internal bool IsLocked()
        {
            return this.isLocked;
        }

        internal void IsLocked(bool value)
        {
            this.isLocked = value;
        }

        /// <summary>
        /// Builds scale factors for pixelSize, then the character's advance pxm in whole pixels,
        /// then pxi, pxj and pxk from the insets; pointSize only selects the row of the adjustment
        /// table. Values carry six fraction bits: shifting left by 6 multiplies by 64, and (v +
        /// 0x20) &gt;&gt; 6 rounds back to whole pixels.
        /// </summary>
        internal GlyphInfo GetGlyphInfo(int pixelSize, char ch, int pointSize)
        {
            GlyphInfo info = default(GlyphInfo);
            int width = pixelSize;
            int height = pixelSize;
            // Sizes are capped at 0xffff before the shift, so the largest shifted value is 0xffff
            // × 64 = 4,194,240.
            if (width >= 0xffff)
            {
                width = 0xffff;
            }
            if (height >= 0xffff)
            {
                height = 0xffff;
            }
            width = width << 6;
            height = height << 6;
            int unitsPerEm = this.PixelSize();
            // pxg and pxh are the shifted size divided by PixelSize() through
            // FixedMath.DivideFixed. They are the factors later multiplied with font-unit values.
            info.pxg = FixedMath.DivideFixed(width, unitsPerEm);
            info.pxh = FixedMath.DivideFixed(height, unitsPerEm);
            // pxe and pxf round the shifted size back to pixels, which gives the capped pixelSize
            // again; for example, 15 becomes 960, and (960 + 32) >> 6 = 15.
            info.pxe = (ushort) ((width + 0x20) >> 6);
            info.pxf = (ushort) ((height + 0x20) >> 6);
            // The inset values are scaled by pxh and stay in sixty-fourths until they are
            // converted near the end of the method, where the pxk computed here is replaced.
            info.pxi = FixedMath.AlignUp64(FixedMath.MultiplyFixed(this.LeftInset(), info.pxh));
            info.pxj = FixedMath.AlignDown64(FixedMath.MultiplyFixed(-this.RightInset(), info.pxh));
            info.pxk = FixedMath.RoundTo64(FixedMath.MultiplyFixed(this.TotalInset(), info.pxh));
            info.pxl = FixedMath.RoundTo64(FixedMath.MultiplyFixed(this.Ordinal(), info.pxg));
            int glyphId = this.MeasureChar(ch);
            // If the layout has a kerning pair table for this exact pixelSize that covers this
            // glyph id, that table gives the advance directly in pixels.
            int kerningValue = FindKerningValue(glyphId, pixelSize, this.Layout());
            int advance;
            // A positive entry counts as whole pixels: it is shifted to sixty-fourths and passed
            // through RoundTo64, and (v + 0x3f) >> 6 rounds up, so 9 becomes 576 and comes back as
            // (576 + 63) >> 6 = 9.
            if (kerningValue > 0)
            {
                advance = kerningValue << 6;
                advance = FixedMath.RoundTo64(advance);
                info.pxm = (advance + 0x3f) >> 6;
            }
            else
            {
                // Otherwise the glyph's advance in font units is scaled by pxg and rounded up to
                // pixels; only this path applies the adjustment table.
                CharacterGlyph glyph = this.GlyphMap().GetEntryOrDefault(ch);
                advance = glyph.Advance();
                advance = FixedMath.MultiplyFixed(advance, info.pxg);
                advance = FixedMath.RoundTo64(advance);
                info.pxm = (advance + 0x3f) >> 6;
                // Returns null outside point sizes 2 to 33 and an empty array when the resource is
                // missing; either one skips the adjustment.
                byte[] adjustments = this.LoadAdjustmentTable(this.FontName(), pointSize, this.Style());
                // Only characters 0x20 to 0x7f are covered, which gives 96 bytes per point size,
                // starting from size 2.
                if ((adjustments != null) && (adjustments.Length > 0) && (ch <= 0x7f) && (ch >= ' '))
                {
                    // Row pointSize - 2, column ch - 0x20; for example, pointSize 10 and 'A'
                    // (0x41) read byte 8 × 96 + 33 = 801.
                    int adjustment = adjustments[(((pointSize - 2) * 0x60) + ch) - 0x20];
                    // Bytes above 0x80 count as negative: 0xfe becomes -2 and narrows the advance
                    // by two pixels.
                    if (adjustment > 0x80)
                    {
                        adjustment -= 0x100;
                    }
                    info.pxm = info.pxm + adjustment;
                }
            }
            // The insets are rounded to whole pixels, the right one as a magnitude, and pxk is
            // recomputed as their sum plus one; for example, 3 and 4 give 8.
            info.pxi = (info.pxi + 0x20) >> 6;
            info.pxj = (Math.Abs(info.pxj) + 0x20) >> 6;
            info.pxk = info.pxi + info.pxj + 1;
            return info;
        }

        /// <summary>
        /// Pixel size of text in one font. The width sums the advances from GetGlyphInfo. The
        /// height is the largest per-character value, taken from the resource read by
        /// TryGetCachedAdvance when it is present and otherwise from the scaled weight times
        /// 1.3333. Empty text yields 0 by 0.
        /// </summary>
        internal static Size MeasureTextSize(string fontName, int pointSize, string text, FontStyle style)
        {
            // Same rounded pixel conversion as GetGlyphAdvance, in integer arithmetic: pointSize
            // 12 gives (23040 + 720) / 1440 = 16.
            int pixels = ((pointSize * 20 * 96) + 720) / 1440;
            pixels = ~pixels + 1;
            TextMetrics2 metrics = FontManager.GetFont(fontName, style, false);
            Size size = default(Size);
            GlyphInfo info = default(GlyphInfo);
            for (int index = 0; index < text.Length; index++)
            {
                char ch = text[index];
                info = metrics.GetGlyphInfo(-pixels, ch, pointSize);
                size.Width += info.pxm;
                int cachedHeight = -1;
                // Point sizes outside 2 to 33, or a missing resource, fall back to scaling
                // Weight(). For example, weight 2400, PixelSize 2048 and size 12 give 14.06 ×
                // 1.3333 ≈ 18.75, truncated to 18.
                if (metrics.TryGetCachedAdvance(fontName, pointSize, style, ref cachedHeight))
                {
                    info.pxk = cachedHeight;
                }
                else
                {
                    info.pxk = (int) (metrics.ScaleToPoints((float) metrics.Weight(), (float) pointSize) * 1.3333f);
                }
                if (size.Height < info.pxk)
                {
                    size.Height = info.pxk;
                }
            }
            return size;
        }

        /// <summary>
        /// Looks up a per-size byte for the font and style; it returns true and sets value only
        /// when one is available. Only point sizes 2 to 33 are served. The resource's first 64
        /// bytes hold 32 for styles without Bold, followed by 32 for styles with Bold.
        /// </summary>
        internal bool TryGetCachedAdvance(string fontName, int pointSize, FontStyle style, ref int value)
        {
            if ((pointSize >= 2) && (pointSize <= 0x21))
            {
                // The key joins the name, size and style text, so font "F", size 10 and Bold give
                // "F10Bold"; a combined style such as Bold plus Underline gets its own key.
                string key = string.Concat(fontName, pointSize, style);
                lock (advanceCache)
                {
                    object cached = advanceCache[key];
                    // First request for this key: a missing resource is remembered as -1, so later
                    // calls return false without touching the store.
                    if (cached == null)
                    {
                        ArchiveEntry entry = FontManager.FontResourceStore.GetEntry(fontName + FeatureFlags.atbh(0x1a07c));
                        if (entry == null)
                        {
                            advanceCache[key] = -1;
                            return false;
                        }
                        BinaryReader reader = new BinaryReader(FontManager.FontResourceStore.OpenEntry(entry));
                        int offsetIndex = 0;
                        // Any style that includes Bold reads the second half.
                        if ((style & FontStyle.Bold) != 0)
                        {
                            offsetIndex = 0x20;
                        }
                        byte[] buffer = reader.ReadBytes(0x40);
                        // The index is pointSize - 2, plus 32 for bold, so sizes 2 to 33 map to 0
                        // to 31 and bold size 12 reads byte 42.
                        value = buffer[(pointSize + offsetIndex) - 2];
                        advanceCache[string.Concat(fontName, pointSize, style)] = value;
                    }
                    else
                    {
                        // Only a missing resource is ever stored as -1, since loaded values are
                        // bytes from 0 to 255.
                        if ((int) cached == -1)
                        {
                            return false;
                        }
                        value = (int) advanceCache[key];
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the whole adjustment resource for the font and style, cached by resource name in
        /// the shared adjustmentCache.
        /// </summary>
        private byte[] LoadAdjustmentTable(string fontName, int pointSize, FontStyle style)
        {
            if ((pointSize >= 2) && (pointSize <= 0x21))
            {
                // Each of Regular, Bold, Italic and Bold plus Italic appends its own suffix. Any
                // other style, such as one with Underline, leaves the name unchanged and so looks
                // up the bare font name.
                if (style == FontStyle.Regular)
                {
                    fontName = fontName + FeatureFlags.atbh(0x1a088);
                }
                else if (style == FontStyle.Bold)
                {
                    fontName = fontName + FeatureFlags.atbh(0x1a0a6);
                }
                else if (style == FontStyle.Italic)
                {
                    fontName = fontName + FeatureFlags.atbh(0x1a0be);
                }
                else if (style == (FontStyle.Bold | FontStyle.Italic))
                {
                    fontName = fontName + FeatureFlags.atbh(0x1a0d6);
                }
                byte[] buffer = null;
                lock (adjustmentCache)
                {
                    if (adjustmentCache[fontName] == null)
                    {
                        ArchiveEntry entry = FontManager.FontResourceStore.GetEntry(fontName);
                        // A missing resource is cached as an empty array, so the store is asked
                        // only once per name.
                        if (entry == null)
                        {
                            buffer = new byte[0];
                            adjustmentCache[fontName] = buffer;
                            return buffer;
                        }
                        BinaryReader reader = new BinaryReader(FontManager.FontResourceStore.OpenEntry(entry));
                        buffer = new byte[(int) entry.GetLength()];
                        reader.Read(buffer, 0, buffer.Length);
                        adjustmentCache[fontName] = buffer;
                    }
                    else
                    {
                        buffer = (byte[]) adjustmentCache[fontName];
                    }
                }
                return buffer;
            }
            return null;
        }

        /// <summary>
        /// Scans the reader's pairs in order. It returns the glyphId entry from the first pair
        /// whose agde equals pixelSize and whose agdg array is long enough, or -1 when the table is
        /// null, empty or has no such pair. GetGlyphInfo treats -1 and 0 alike as no kerning value.
        /// </summary>
        private static int FindKerningValue(int glyphId, int pixelSize, KerningReader reader)
        {
            if ((reader.agdp != null) && (reader.agdp.Length > 0))
            {
                foreach (KerningPair pair in reader.agdp)
                {
                    if ((pair.agde == pixelSize) && (glyphId < pair.agdg.Length))
                    {
                        return pair.agdg[glyphId];
                    }
                }
            }
            return -1;
        }

        internal bool IsReady()
        {
            return this.isReady;
        }

        internal void IsReady(bool value)
        {
            this.isReady = value;
        }

        internal bool IsCached()
        {
            return this.isCached;
        }

        internal void IsCached(bool value)
        {
            this.isCached = value;
        }

        // The PDF font writer asks for the glyph map, the PostScript name (may be null) and the
        // full name by these names.

        public int FontPixelSize()
        {
            // Returns the same field as PixelSize().
            return this.pixelSize;
        }
    }
}

namespace Conversions
{
    using App.Spreadsheet3;
    using System;

    internal class ValueConverter
    {
        public ValueConverter()
        {
        }

        /// <summary>
        /// Returns a boxed double for double, int and DateTime inputs and null for anything else,
        /// including float, long, decimal and numeric strings; dates go through
        /// SpreadsheetUtils.DateToDouble with the same date-system flag.
        /// </summary>
        internal static object NormalizeValue(object value, bool use1904)
        {
            if (value is double)
            {
                return (double) value;
            }
            if (value is int)
            {
                return (double) ((int) value);
            }
            if (value is DateTime)
            {
                return SpreadsheetUtils.DateToDouble((DateTime) value, use1904);
            }
            return null;
        }
    }
}

namespace DateSerialization
{
    using Config2;
    using DateSystem;
    using System;

    /// <summary>
    /// Converts between DateTime and spreadsheet serial day numbers in either date system, and
    /// recognizes error literals by their exact text.
    /// </summary>
    internal class DateConverter
    {
        /// <summary>
        /// Error-value texts checked by IsErrorLiteral; only membership is tested, so their order
        /// has no effect.
        /// </summary>
        private static readonly string[] ErrorLiterals = new string[]
        {
            FeatureFlags.atbh(0x1a0fe),
            FeatureFlags.atbh(0x1a110),
            FeatureFlags.atbh(0x1a11c),
            FeatureFlags.atbh(0x1a12c),
            FeatureFlags.atbh(0x1a13c),
            FeatureFlags.atbh(0x1a14a),
            FeatureFlags.atbh(0x1a158)
        };

        public DateConverter()
        {
        }

        /// <summary>
        /// Converts a serial to a DateTime through DateTime.FromOADate, whose day 0 is 30 December
        /// 1899.
        /// </summary>
        public static DateTime FromSerial(double serial, bool use1904)
        {
            // Values above 2958465.99 return DateTime.MaxValue and do not reach FromOADate.
            if (serial > 2958465.99)
            {
                return DateTime.MaxValue;
            }
            // The 1904 system is moved onto the same scale by adding 1462 days before the other
            // steps.
            if (use1904)
            {
                serial += 1462d;
            }
            // Serials below 60 are moved up one day: 1 becomes 2, which FromOADate maps to 1
            // January 1900, and 59 becomes 60, which is 28 February 1900. Serial 60 is left as is
            // and also gives 28 February, while 61 gives 1 March 1900.
            if (serial < 60d)
            {
                serial += 1d;
            }
            return DateTime.FromOADate(serial);
        }

        /// <summary>
        /// Inverse of FromSerial, returning -1 for dates before the chosen epoch; the time of day
        /// carries into the fraction.
        /// </summary>
        public static double ToSerial(DateTime date, bool use1904)
        {
            TimeSpan timeSpan;
            // 1904 system: whole and fractional days since 1 January 1904; for example, 2 January
            // 1904 at noon gives 1.5.
            if (use1904)
            {
                timeSpan = date - DateConstants.Epoch1904Date;
                double totalDays = timeSpan.TotalDays;
                if (totalDays < 0d)
                {
                    return -1d;
                }
                return totalDays;
            }
            timeSpan = DateTime.MaxValue - date;
            if (timeSpan.TotalDays < 0d)
            {
                return -1d;
            }
            // Dates after midnight on 1 March 1900 count from 30 December 1899, and earlier dates
            // count from 31 December 1899, so 1 January 1900 gives 1 and 28 February 1900 gives
            // 59.
            timeSpan = date - DateConstants.LeapYearBugDate;
            if (timeSpan.TotalDays > 0d)
            {
                timeSpan = date - DateConstants.SerialEpoch;
            }
            else
            {
                timeSpan = date - DateConstants.SerialEpochPlusOne;
            }
            if (timeSpan.TotalDays < 0d)
            {
                return -1d;
            }
            double serial = timeSpan.TotalDays;
            // Midnight on 1 March 1900 takes the second branch and gives 60, which is raised here
            // to 61 so it round-trips through FromSerial; 2 March 1900 gives 62 from the first
            // branch.
            if ((date.Year == 1900) && (date.Month == 3) && (date.Day == 1))
            {
                serial += 1d;
            }
            return serial;
        }

        /// <summary>
        /// True only for a non-empty string that starts with '#' and equals one of ErrorLiterals
        /// exactly, so case and surrounding spaces matter.
        /// </summary>
        internal static bool IsErrorLiteral(string value)
        {
            if ((value == null) || (value.Length == 0))
            {
                return false;
            }
            if (value[0] != '#')
            {
                return false;
            }
            return (Array.IndexOf(ErrorLiterals, value) >= 0);
        }
    }
}

namespace DateSystem
{
    using System;

    /// <summary>
    /// Shared constants: boxed values, unit factors and the day-count epochs used by DateConverter.
    /// </summary>
    internal class DateConstants
    {
        internal static readonly char[] AmMarkers;
        internal static readonly char[] PmMarkers;
        /// <summary>
        /// Boxed once in the static constructor, so every reader gets the same object rather than a
        /// new box.
        /// </summary>
        internal static object TrueValue;
        internal static object FalseValue;
        internal static object ZeroInteger;
        internal static object ZeroDouble;
        internal static double EmuPerPoint;
        internal static int AngleUnitsPerDegree;
        internal static int PercentUnit;
        internal static readonly DateTime LeapYearBugDate;
        internal static readonly DateTime Epoch1904Date;
        internal static readonly DateTime SerialEpoch;
        internal static readonly DateTime SerialEpochPlusOne;

        public DateConstants()
        {
        }

        static DateConstants()
        {
            AmMarkers = new char[] { '上', '午' };
            PmMarkers = new char[] { '下', '午' };
            TrueValue = true;
            FalseValue = false;
            ZeroInteger = 0;
            ZeroDouble = 0d;
            EmuPerPoint = 12700.0;
            AngleUnitsPerDegree = 0xea60;
            PercentUnit = 0x186a0;
            // ToSerial compares dates against 1 March 1900 to choose its epoch. It counts from
            // SerialEpoch for dates after it and from SerialEpochPlusOne for dates up to it, and
            // it uses Epoch1904Date for the 1904 system.
            LeapYearBugDate = new DateTime(1900, 3, 1);
            Epoch1904Date = new DateTime(1904, 1, 1);
            SerialEpoch = new DateTime(1899, 12, 30);
            SerialEpochPlusOne = new DateTime(1899, 12, 31);
        }
    }
}

namespace Interop
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Exposes an object to COM callers only as an opaque value returned by Unwrap; the constructor
    /// is internal, so only this assembly creates wrappers.
    /// </summary>
    [ComVisible(true)]
    public class ComWrapper
    {
        private object target;

        internal ComWrapper(object target)
        {
            this.target = target;
        }

        /// <summary>
        /// Returns the wrapped object as it was stored at construction.
        /// </summary>
        public object Unwrap()
        {
            return this.target;
        }
    }
}
