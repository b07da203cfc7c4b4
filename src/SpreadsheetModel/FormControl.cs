/*
 * Defines a list-box drawing object, a label drawing object that owns a text block, and the text
 * block itself. The list box keeps its source range as encoded formula bytes and its selection as
 * a list of 16-bit row offsets into that range. It encodes text through the workbook's encoder,
 * with a defined-name fallback, and decodes the bytes back to a cell extent to size the list; when
 * a linked cell is set, selection changes are also written there. The text block stores plain
 * text, a default font format and an optional list of styled runs, each a start plus a length read
 * through GetEndIndex. It can merge overlapping runs and build a gap-free run list over the whole
 * text, and most of its setters first tell the owning drawing object that its text is dirty.
 */
using bk = Cells4;
#pragma warning disable 1591

namespace SpreadsheetModel
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class FormControl : bwf.DrawingObject
    {
        /// <summary>
        /// Encoded reference to the list's source range; null means no source, and GetFormulaLength
        /// then reports 0.
        /// </summary>
        private byte[] _formulaBytes;
        /// <summary>
        /// Zero-based row offsets from the first row of the source range, stored as boxed ushort
        /// values because every read unboxes with (ushort); null or empty means nothing is
        /// selected.
        /// </summary>
        private ArrayList _selectedIndexes;
        private bool _isLocked;
        private cdt.AccessKind _protectionMode;
        private int _valueIndex;
        private int _resultIndex;
        private int _flagBits;
        private int _repeatCount;
        private int _maxLength;
        internal FormControl(gl.ItemList items) : base(items, bwq.ItemKind.ListBox, items)
        {
            // New list boxes start with a repeat count of 1 and a max length of 8.
            this._repeatCount = 1;
            this._maxLength = 8;
        }

        internal byte[] GetFormulaBytes()
        {
            return this._formulaBytes;
        }

        internal void SetFormulaBytes(byte[] value)
        {
            this._formulaBytes = value;
        }

        public string GetFormulaText()
        {
            if (this._formulaBytes == null) { return null; }

            string s = this.GetWorkbook().GetFormulaReader().ReadText(
                        0, this._formulaBytes.Length, this._formulaBytes, 0, 0, false);

            // Strips one leading '=', so "=A1:A5" is returned as "A1:A5"; null and empty results
            // pass through unchanged.
            if (s != null && s != "" && s[0] == '=') { return s.Substring(1); }
            return s;
        }

        public void SetFormulaText(string value)
        {
            if (value != null && value != "")
            {
                bool ok = false;
                try
                {
                    // The direct encoding is tried first; the name lookup below runs only when it
                    // reports failure.
                    byte[] toSet = agl.BinaryChecker.TryEncode(
                       this.GetWorkbook(), this.GetSheet().GetIndex(), value, false, true, false, out ok);

                    if (ok)
                    {
                        this._formulaBytes = toSet;
                    }
                    else
                    {
                        // Looks the text up in the name table for this sheet; element 1 of the
                        // result is the name's index, with -1 meaning not found.
                        int[] nameInfo =
                             this.GetWorkbook().GetNameTable().FindName(this.GetSheet().GetIndex(), value, false, false);

                        int nameIndex = nameInfo[1];
                        if (nameIndex != -1)
                        {
                            // Builds a five-byte name token: byte 0 is 35, bytes 1 and 2 hold the
                            // low two bytes of BitConverter's output for nameIndex + 1, and bytes
                            // 3 and 4 stay zero. On a little-endian machine, index 4 gives 35, 5,
                            // 0, 0, 0.
                            toSet = new byte[5];
                            toSet[0] = 35;
                            Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, toSet, 1, 2);
                            this._formulaBytes = toSet;
                        }
                        else
                        {
                            // Text that neither encodes nor names a defined name leaves the
                            // control with no source.
                            this._formulaBytes = null;
                        }
                    }
                }
                catch
                {
                    // An exception from either path falls back to evaluating the text with a
                    // prefix string from the feature-flag table, and whatever bytes that yields
                    // become the source.
                    this._formulaBytes = this.GetWorkbook().GetFormulaService().EvaluateToBytes(
                                    Config2.FeatureFlags.GetString(249140) + value, 0, 0, ayp.ArgumentClass.None, cet.BorderStyle2.None, false, false);
                }
                return;
            }

            // Empty, set to null...
            this._formulaBytes = null;
        }

        internal Geometry3.Extent GetFormulaRange()
        {
            bool ok = false;
            return App.Crypto.ProviderDispatcher.ReadEntry(this.GetWorkbook(), this._formulaBytes, 0, 0, 0, out ok);
        }

        public int GetFormulaLength()
        {
            if (this._formulaBytes == null) { return 0; }
            Geometry3.Extent range = this.GetFormulaRange();
            // Counts rows inclusively and ignores columns: rows 3 to 7 give 5.
            return range.RowEnd - range.RowStart + 1;
        }

        public int GetFirstSelectedIndex()
        {
            if (this._selectedIndexes != null && this._selectedIndexes.Count != 0)
            {
                // Returns the first stored offset, which in a multi-selection is the one added
                // earliest, not the smallest.
                return (ushort)this._selectedIndexes[0];
            }
            return -1;
        }

        public void SetSelectedIndex(int value)
        {
            // The linked cell is written before the value is range-checked further down, so a
            // value above 65535 still updates the cell before the exception.
            if (this.GetLinkedCellBytes() != null)
            {
                byte[] bytes = this.GetLinkedCellBytes();
                bool ok = false;
                Geometry3.Extent range = App.Crypto.ProviderDispatcher.ReadEntry(this.GetWorkbook(), bytes, 0, 0, 0, out ok);
                if (ok)
                {
                    Evaluation2.Cell cell =
                        this.GetSheet().GetCells().GetCell(range.RowStart, range.ColumnStart, false);

                    // In Multiple mode the passed value does not reach the cell: a number already
                    // there is clamped to the list length (9 with five rows becomes 5), and
                    // anything else becomes 0.
                    if (this._protectionMode == cdt.AccessKind.Multiple)
                    {
                        if (cell.GetValueKind() == bk.CellKind.Number)
                        {
                            int current = cell.GetIntValue();
                            int length = this.GetFormulaLength();
                            if (current > length) { current = length; }
                            cell.SetIntValue(current);
                        }
                        else
                        {
                            cell.SetIntValue(0);
                        }
                    }
                    else if (value >= 0)
                    {
                        // The linked cell is one-based and clamped: value 0 writes 1, and value 7
                        // with five rows writes 5. A negative value clears the cell's text.
                        int start = value + 1;
                        int length = this.GetFormulaLength();
                        if (start > length) { start = length; }
                        cell.SetIntValue(start);
                    }
                    else
                    {
                        cell.SetText(null);
                    }
                }
            }

            // -1 clears the selection; any other negative value or one above 65535 throws, and a
            // valid value replaces the whole selection with that one entry.
            if (value == -1)
            {
                this._selectedIndexes = null;
                return;
            }

            if (value >= 0 && value <= 65535)
            {
                if (this._selectedIndexes == null)
                {
                    this._selectedIndexes = new ArrayList();
                }
            }
            else
            {
                throw new ArgumentException(Config2.FeatureFlags.GetString(249146));
            }

            this._selectedIndexes.Clear();
            this._selectedIndexes.Add((ushort)value);
        }

        internal void ResetSelection(int value)
        {
            // Skips the linked cell and the range check; values other than -1 are cast to ushort
            // unchecked, so 65536 is stored as 0.
            if (value == -1)
            {
                this._selectedIndexes = null;
                return;
            }

            this._selectedIndexes = new ArrayList();
            this._selectedIndexes.Add((ushort)value);
        }

        public void ToggleSelection(int startPosition, bool setTo)
        {
            // The position must lie in [0, GetFormulaLength()); with no formula bytes the length
            // is 0, so every call throws.
            if (startPosition >= 0 && startPosition < this.GetFormulaLength())
            {
                // Adds or removes a single entry only when the mode is not Single and a selection
                // already exists; in that case the linked cell is not touched, and adding an entry
                // already present does nothing.
                if (this.GetProtectionMode() != cdt.AccessKind.Single && this._selectedIndexes != null && this._selectedIndexes.Count != 0)
                {
                    bool found = false;
                    int i;
                    for (i = 0; i < this._selectedIndexes.Count; i++)
                    {
                        if ((ushort)this._selectedIndexes[i] == startPosition)
                        {
                            found = true;
                            if (!setTo) { this._selectedIndexes.RemoveAt(i); }
                            break;
                        }
                    }

                    if (setTo && !found)
                    {
                        this._selectedIndexes.Add((ushort)startPosition);
                    }
                    return;
                }

                // Otherwise the call goes through SetSelectedIndex, which replaces the whole
                // selection. false clears it entirely, even when startPosition was not selected:
                // with {2} selected in Single mode, ToggleSelection(4, false) leaves nothing
                // selected.
                if (setTo)
                {
                    this.SetSelectedIndex(startPosition);
                    return;
                }

                this.SetSelectedIndex(-1);
                return;
            }
            else
            {
                throw new ArgumentException(Config2.FeatureFlags.GetString(249196));
            }
        }

        public bool IsSelected(int startPosition)
        {
            if (this._selectedIndexes != null && this._selectedIndexes.Count != 0)
            {
                IEnumerator e = this._selectedIndexes.GetEnumerator();

                ushort selected;
                while (e.MoveNext())
                {
                    selected = (ushort)e.Current;
                    if (selected == startPosition) { return true; }
                }
                return false;
            }
            return false;
        }

        public Evaluation2.Cell[] GetSelectedCells()
        {
            // Returns null unless there is a source and at least one selected offset.
            if (this._formulaBytes != null && this._selectedIndexes != null && this._selectedIndexes.Count != 0)
            {
                ArrayList cells = new ArrayList();
                Spreadsheet5.Worksheet2 sheetCells = this.GetSheet().GetCells();

                bool ok = false;
                Geometry3.Extent range = App.Crypto.ProviderDispatcher.ReadEntry(this.GetWorkbook(), this._formulaBytes, 0, 0, 0, out ok);
                // When the reference decodes to an index other than -1, cells come from the sheet
                // that index maps to; a sheet index outside the workbook's sheet count makes the
                // method return null.
                int externalIndex = Serialization2.PayloadCodec.ReadTypeCode(this.GetWorkbook(), this._formulaBytes, 0);
                if (externalIndex != -1)
                {
                    int sheetIndex = this.GetWorkbook().GetExternalReferences().GetSheetIndex(externalIndex);
                    if (sheetIndex >= 0 && sheetIndex < this.GetWorkbook().Count)
                    {
                        sheetCells = this.GetWorkbook().GetSheetAt(sheetIndex).GetCells();
                    }
                    else
                    {
                        return null;
                    }
                }

                foreach (ushort index in this._selectedIndexes)
                {
                    // Each offset is added to the range's first row, in its first column: offset 2
                    // with the range starting at row 10 gives row 12.
                    cells.Add(sheetCells.GetCell(range.RowStart + index, range.ColumnStart, false));
                }

                // Copies the cells into a typed array, keeping selection order.
                Evaluation2.Cell[] cellArray = new Evaluation2.Cell[cells.Count];
                for (int i = 0; i < cellArray.Length; i++)
                {
                    cellArray[i] = (Evaluation2.Cell)cells[i];
                }
                return cellArray;
            }
            return null;
        }

        internal ArrayList GetSelectedIndexes()
        {
            return this._selectedIndexes;
        }

        internal void SetSelectedIndexes(ArrayList value)
        {
            // Stores the caller's list itself, so later changes to either side are shared; its
            // items must be boxed ushort values.
            this._selectedIndexes = value;
        }

        public bool GetIsLocked()
        {
            return this._isLocked;
        }

        public void SetIsLocked(bool value)
        {
            this._isLocked = value;
        }

        public cdt.AccessKind GetProtectionMode()
        {
            return this._protectionMode;
        }

        public void SetProtectionMode(cdt.AccessKind value)
        {
            this._protectionMode = value;
        }

        internal int GetValueIndex()
        {
            return this._valueIndex;
        }

        internal void SetValueIndex(int value)
        {
            this._valueIndex = value;
        }

        internal int GetResultIndex()
        {
            return this._resultIndex;
        }

        internal void SetResultIndex(int value)
        {
            this._resultIndex = value;
        }

        internal int GetFlagBits()
        {
            return this._flagBits;
        }

        internal void SetFlagBits(int value)
        {
            this._flagBits = value;
        }

        internal int GetRepeatCount()
        {
            return this._repeatCount;
        }

        internal void SetRepeatCount(int value)
        {
            this._repeatCount = value;
        }

        public int GetMaxLength()
        {
            return this._maxLength;
        }

        public void SetMaxLength(int value)
        {
            this._maxLength = value;
        }

        internal void CopyFrom(FormControl field, Display2.DisplayState flags)
        {
            // After the base copy, only the protection mode, the lock flag, the formula bytes
            // (converted from the source workbook to this one) and the selection are taken over.
            // The value index, result index, flag bits, repeat count and max length stay as they
            // were.
            this.CopyBaseFrom(field, flags);

            this._protectionMode = field._protectionMode;
            this._isLocked = field._isLocked;
            this._formulaBytes = FormulaEvaluation.CellFormulaService.ConvertValue(field.GetWorkbook(), this.GetWorkbook(), field._formulaBytes, 0, 0, 0);
            if (field._selectedIndexes != null)
            {
                // The selection is copied item by item, so the two controls do not share one list.
                this._selectedIndexes = new ArrayList();
                foreach (ushort i in field._selectedIndexes) { this._selectedIndexes.Add(i); }
            }
            else
            {
                this._selectedIndexes = null;
            }
        }
    }
}

namespace Annotations2
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class LabelControl : bwf.DrawingObject
    {
        internal LabelControl(gl.ItemList items) : base(items, bwq.ItemKind.Label, items)
        {
            // Each label gets its own text block at construction, owned by this label.
            this.ktj = new Shapes2.TextContent(this);
        }

        internal void CopyFrom(LabelControl field, Display2.DisplayState flags)
        {
            this.CopyBaseFrom(field, flags);

            // Text is copied only when the source has a text block, into the one GetTextContent
            // returns.
            if (field.ktj != null)
            {
                this.GetTextContent().CopyFrom(field.ktj);
            }
        }
    }
}

namespace Shapes2
{
    using System;
    using System.Collections;
    using App.Formatting2;
    using Spreadsheet.Columns;

    internal class TextContent
    {
        private string _text;
        private CellFormat _fontStyle;
        /// <summary>
        /// ColumnInfo runs, each a start index plus a length read through GetEndIndex; null when
        /// there are none, and SetText resets it to null.
        /// </summary>
        private ArrayList _textRuns;
        private rv.LineStyle _horizontalAlign;
        private rv.LineStyle _verticalAlign;
        private bool _isWrapped;
        private lr.ChannelKind _lineSpacing;
        private crl.BorderStyle2 _outlineStyle;
        private crl.BorderStyle2 _fillStyle;
        /// <summary>
        /// Defaults to true in the constructor; adhs reads the same field.
        /// </summary>
        internal bool CanModifyContent;
        private int _indent;
        private bwf.DrawingObject _owner;
        internal aos.AttributeBag attributeBag;
        /// <summary>
        /// Used only while no font style exists; GetFontSize otherwise reads the style.
        /// </summary>
        private int _fontSize;

        internal int GetIndent()
        {
            return this._indent;
        }
        internal void SetIndent(int value)
        {
            this._indent = value;
        }
        public crl.BorderStyle2 GetOutlineStyle()
        {
            return this._outlineStyle;
        }
        public void SetOutlineStyle(crl.BorderStyle2 value)
        {
            this._outlineStyle = value;
        }
        internal crl.BorderStyle2 GetFillStyle()
        {
            return this._fillStyle;
        }
        internal void SetFillStyle(crl.BorderStyle2 value)
        {
            this._fillStyle = value;
        }
        private afe.Workbook2 GetWorkbook()
        {
            return this._owner.GetWorkbook();
        }
        internal aos.AttributeBag GetAttributeBag()
        {
            // Created on first use, and the same bag is returned afterwards.
            if (this.attributeBag == null)
            {
                this.attributeBag = new aos.AttributeBag();
            }
            return this.attributeBag;
        }

        internal TextContent(bwf.DrawingObject owner)
        {
            // The owner may be null as far as MarkDirty and SetDisplayText go; anything reaching
            // GetWorkbook dereferences it.
            this._horizontalAlign = rv.LineStyle.Left;
            this._verticalAlign = rv.LineStyle.Top;
            this._lineSpacing = lr.ChannelKind.Standard;
            this._fillStyle = crl.BorderStyle2.Solid;
            this.CanModifyContent = true;
            this._owner = owner;
        }

        internal void CopyFrom(TextContent prop)
        {
            this._outlineStyle = prop._outlineStyle;
            this._fillStyle = prop._fillStyle;

            this._text = prop._text;
            // The font style is shared by reference, not cloned, so a later change to it shows in
            // both blocks.
            this._fontStyle = prop._fontStyle;
            this._horizontalAlign = prop._horizontalAlign;
            this._verticalAlign = prop._verticalAlign;
            this._isWrapped = prop._isWrapped;
            this._lineSpacing = prop._lineSpacing;
            this._fontSize = prop._fontSize;
            this._indent = prop._indent;

            // Runs are merged into this block's existing list: each source run finds or adds a run
            // with the same start and length and copies into it, and unmatched runs already here
            // stay.
            if (prop._textRuns != null && prop._textRuns.Count != 0)
            {
                foreach (ColumnInfo run in prop._textRuns)
                {
                    ColumnInfo runNew = this.GetOrAddTextRun(run.GetStartIndex(), run.GetEndIndex());
                    runNew.CopyFrom(run);
                }
            }
        }
        internal lr.ChannelKind GetLineSpacing()
        {
            return this._lineSpacing;
        }
        internal void SetLineSpacing(lr.ChannelKind value)
        {
            this.MarkDirty();

            this._lineSpacing = value;
        }
        internal rv.LineStyle GetHorizontalAlign()
        {
            return this._horizontalAlign;
        }
        internal void SetHorizontalAlign(rv.LineStyle value)
        {
            // The dirty mark is made even when the value is then refused; only Center,
            // Distributed, Justify, Left and Right are stored, and everything else leaves the
            // alignment unchanged.
            this.MarkDirty();

            switch (value)
            {
                case rv.LineStyle.Center:
                    break;
                case rv.LineStyle.CenterAcross:
                    return;
                case rv.LineStyle.Distributed:
                    break;
                case rv.LineStyle.Fill:
                    return;
                case rv.LineStyle.General:
                    return;
                case rv.LineStyle.Justify:
                    break;
                case rv.LineStyle.Left:
                    break;
                case rv.LineStyle.Right:
                    break;
                default:
                    return;
            }
            this._horizontalAlign = value;
        }

        internal rv.LineStyle GetVerticalAlign()
        {
            return this._verticalAlign;
        }
        internal void SetVerticalAlign(rv.LineStyle value)
        {
            this.MarkDirty();

            // Only Bottom, Center, Distributed, Justify and Top are stored; any other value leaves
            // the alignment unchanged after the dirty mark.
            switch (value)
            {
                case rv.LineStyle.Bottom:
                case rv.LineStyle.Center:
                case rv.LineStyle.Distributed:
                case rv.LineStyle.Justify:
                case rv.LineStyle.Top:
                    break;
                default:
                    return;
            }
            this._verticalAlign = value;
        }
        // The readers and writers reach the text, its runs and its flags under these names as
        // well.
        internal void method_13(ArrayList runs) { this._textRuns = runs; }
        internal bool adhs { get { return this.CanModifyContent; } }
        /// <summary>
        /// Reads the same flag as GetIsWrapped and IsLinked.
        /// </summary>
        internal bool WrapText { get { return this._isWrapped; } }

        /// <summary>
        /// Whether the text runs vertically.
        /// </summary>
        internal bool IsVerticalText { get { return this._isVerticalText; } set { this._isVerticalText = value; } }
        private bool _isVerticalText;

        internal string GetText()
        {
            return this._text;
        }
        internal void SetText(string value)
        {
            this.MarkDirty();

            this._text = value;
            // Dropping the runs keeps old offsets from pointing past the new text; SetTextDirect
            // keeps them.
            this._textRuns = null;
        }
        internal string GetDisplayText()
        {
            return RichText.Html.HtmlImporter.SerializeBlockToXml(this);
        }
        internal void SetDisplayText(string value)
        {
            this.MarkDirty();
            // With no owner, only the dirty mark happens and the value is ignored.
            if (this._owner != null)
            {
                bwf.DrawingObject owner = this._owner;
                RichText.Html.HtmlImporter.ApplyMarkupToBlock(owner, this, value);
            }
        }
        internal void SetTextDirect(string value)
        {
            this.MarkDirty();

            this._text = value;
        }

        internal CellFormat GetFontStyle()
        {
            if (this._fontStyle == null)
            {
                this._fontStyle = new CellFormat(this.GetWorkbook(), null, true);
                // When the owner is of the Comment kind, the default font gets a name from the
                // feature-flag table, whole size 8 and bold.
                if (this._owner != null
                    && this._owner.GetKind() == bwq.ItemKind.Comment)
                {
                    this._fontStyle.ApplyFontNameWithUnderline(Config2.FeatureFlags.GetString(249246), fv.Alignment.Normal);
                    this._fontStyle.SetWholeFontSize(8);
                    this._fontStyle.SetBold(true);
                }
            }
            return this._fontStyle;
        }
        internal void SetFontStyle(CellFormat value)
        {
            this.MarkDirty();

            // Setting null makes the next GetFontStyle build a fresh default.
            this._fontStyle = value;
        }
        internal CellFormat PeekFontStyle()
        {
            // Unlike GetFontStyle, never creates a style and may return null.
            return this._fontStyle;
        }
        internal bool GetIsWrapped()
        {
            return this._isWrapped;
        }
        internal bool IsLinked()
        {
            return this._isWrapped;
        }
        internal void SetIsWrapped(bool value)
        {
            this.MarkDirty();
            this._isWrapped = value;
        }
        internal int GetFontSize()
        {
            // While a font style exists its GetSourceIndex wins, so SetFontSize has no visible
            // effect through this getter.
            if (this._fontStyle != null)
            {
                return this._fontStyle.GetSourceIndex();
            }
            return this._fontSize;
        }
        internal void SetFontSize(int value)
        {
            this.MarkDirty();
            this._fontSize = value;
        }
        internal void SetFontSizeDirect(int value)
        {
            // Same as SetFontSize without the dirty mark.
            this._fontSize = value;
        }

        internal ColumnInfo GetOrAddTextRun(int startField, int lengthField)
        {
            if (this._textRuns == null)
            {
                this._textRuns = new ArrayList();
            }

            // Only an exact match on both start and length is reused; a different but overlapping
            // range is added as a new run, which MergeOverlappingRuns later resolves.
            for (int index = 0; index < this._textRuns.Count; index++)
            {
                ColumnInfo existing = (ColumnInfo)this._textRuns[index];
                if (existing.GetEndIndex() == lengthField
                      && existing.GetStartIndex() == startField)
                {
                    return existing;
                }
            }

            ColumnInfo run = new ColumnInfo(startField, lengthField, this.GetWorkbook(), true);

            // A new run starts as a copy of the default font style, only if one already exists,
            // with its change mask reset so the copied values count as unchanged.
            if (this._fontStyle != null)
            {
                run.GetStyle().CopyFrom(this._fontStyle);

                run.GetStyle().ResetChangeMask();
            }
            this._textRuns.Add(run);
            return run;
        }

        internal void MergeOverlappingRuns()
        {
            ColumnInfo current = null;
            // Compares each run with every later one; the run list must be non-null. Equal-style
            // overlaps merge into one run; otherwise the shared part gets the first style with the
            // second's changes applied, and each run is cut so it no longer covers that part.
            for (int i = 0; i < this._textRuns.Count; i++)
            {
                current = (ColumnInfo)this._textRuns[i];
                bool currentRemoved = false;
                for (int j = i + 1; j < this._textRuns.Count; j++)
                {
                    ColumnInfo next = (ColumnInfo)this._textRuns[j];
                    if (current.GetStartIndex() <= next.GetStartIndex())
                    {
                        if (current.GetStartIndex() + current.GetEndIndex() > next.GetStartIndex())
                        {
                            // Equal styles fold next into current: current [0,5) and next [3,8)
                            // become current [0,8), and next is removed.
                            if (current.GetStyle().EqualsBasic(next.GetStyle()))
                            {
                                if (current.GetStartIndex() + current.GetEndIndex() < next.GetStartIndex() + next.GetEndIndex())
                                {
                                    current.SetEndIndex(next.GetStartIndex() + next.GetEndIndex() - current.GetStartIndex());
                                }
                                this._textRuns.RemoveAt(j--);
                            }
                            else
                            {
                                int lowEnd = current.GetStartIndex() + current.GetEndIndex();
                                int highEnd = next.GetStartIndex() + next.GetEndIndex();
                                // When both start at the same index, current leaves the list, at
                                // most once per outer pass, since the merged overlap and the tail
                                // below cover all of it. Otherwise current is cut to end where
                                // next starts.
                                if (next.GetStartIndex() == current.GetStartIndex())
                                {
                                    if (!currentRemoved)
                                    {
                                        this._textRuns.RemoveAt(i);
                                        i--;
                                        j--;
                                        currentRemoved = true;
                                    }
                                }
                                else
                                {
                                    current.SetEndIndex(next.GetStartIndex() - current.GetStartIndex());
                                }
                                CellFormat merged = new CellFormat(current.group, null, true);
                                merged.CopyFrom(current.GetStyle());
                                merged.ApplyChanges(next.GetStyle());
                                CellFormat tailStyle = next.GetStyle();
                                // The tail keeps the style of whichever run reaches further. For
                                // current [0,10) A and next [4,7) B: current becomes [0,4), next
                                // becomes [4,7) with A plus B's changes, and a tail [7,10) with A
                                // is inserted.
                                if (lowEnd > highEnd)
                                {
                                    int swap = lowEnd;
                                    lowEnd = highEnd;
                                    highEnd = swap;
                                    tailStyle = current.GetStyle();
                                }
                                next.SetEndIndex(lowEnd - next.GetStartIndex());
                                next.SetStyle(merged);
                                if (highEnd != lowEnd)
                                {
                                    ColumnInfo tail = new ColumnInfo(lowEnd, highEnd - lowEnd, current.group, true);
                                    tail.SetStyle(tailStyle);
                                    this._textRuns.Insert(j + 1, tail);
                                    // The inserted tail is skipped for this current but compared
                                    // in later outer passes.
                                    j++;
                                }
                            }
                        }
                    }
                    else if (next.GetStartIndex() + next.GetEndIndex() > current.GetStartIndex())
                    {
                        int lowEnd = current.GetStartIndex() + current.GetEndIndex();
                        int highEnd = next.GetStartIndex() + next.GetEndIndex();
                        next.SetEndIndex(current.GetStartIndex() - next.GetStartIndex());
                        CellFormat tailStyle = current.GetStyle();
                        CellFormat merged = new CellFormat(current.group, null, true);
                        merged.CopyFrom(current.GetStyle());
                        merged.ApplyChanges(next.GetStyle());
                        current.SetStyle(merged);
                        if (lowEnd > highEnd)
                        {
                            int swap = highEnd;
                            highEnd = lowEnd;
                            lowEnd = swap;
                            tailStyle = next.GetStyle();
                        }
                        current.SetEndIndex(lowEnd - current.GetStartIndex());
                        if (lowEnd != highEnd)
                        {
                            ColumnInfo tail = new ColumnInfo(lowEnd, highEnd - lowEnd, current.group, true);
                            tail.SetStyle(tailStyle);
                            this._textRuns.Insert(j + 1, tail);
                            j++;
                        }
                    }
                }
            }
        }

        internal ArrayList GetTextRuns()
        {
            return this._textRuns;
        }
        internal void SetTextRuns(ArrayList value)
        {
            this.MarkDirty();

            this._textRuns = value;
        }
        internal bool HasTextRuns()
        {
            if (this.GetTextRuns() != null && this.GetTextRuns().Count > 0)
            {
                return true;
            }
            return false;
        }

        internal ArrayList BuildRunList()
        {
            if (!this.HasTextRuns())
            {
                return null;
            }

            // Bubble-sorts the run list itself by start index, so the stored order changes too; a
            // pass with no swap ends the sort early.
            for (int i = 0; i < this._textRuns.Count; i++)
            {
                bool swapped = false;
                for (int j = this._textRuns.Count - 2; j >= i; j--)
                {
                    ColumnInfo right = (ColumnInfo)this._textRuns[j + 1];
                    ColumnInfo left = (ColumnInfo)this._textRuns[j];
                    if (right.GetStartIndex() < left.GetStartIndex())
                    {
                        this._textRuns[j + 1] = left;
                        this._textRuns[j] = right;
                        swapped = true;
                    }
                }
                if (!swapped)
                {
                    break;
                }
            }

            ArrayList result = new ArrayList();
            int position = 0;
            // May create the default font style as a side effect.
            CellFormat defaultStyle = this.GetFontStyle();
            for (int k = 0; k < this._textRuns.Count; k++)
            {
                ColumnInfo run = (ColumnInfo)this._textRuns[k];
                // A run starting exactly where the previous one ended gets no filler; otherwise a
                // run with the default style fills the gap.
                if (run.GetStartIndex() != position)
                {
                    ColumnInfo gap = new ColumnInfo(position, run.GetStartIndex() - position, this.GetWorkbook(), true);
                    gap.GetStyle().CopyFrom(defaultStyle);
                    result.Add(gap);
                }
                result.Add(run);
                position = run.GetStartIndex() + run.GetEndIndex();
            }

            // The text must be non-null here. For text of length 10 with runs [2,5) and [7,8), the
            // result is [0,2), [2,5), [5,7), [7,8), [8,10), with the fillers in the default style.
            string text = this.GetText();
            if (position < text.Length)
            {
                ColumnInfo last = new ColumnInfo(position, text.Length - position, this.GetWorkbook(), true);
                last.GetStyle().CopyFrom(defaultStyle);
                result.Add(last);
            }
            return result;
        }

        internal void MarkDirty()
        {
            if (this._owner != null)
            {
                // Reports a text change to the owner; with no owner nothing happens.
                this._owner.MarkDirty(cax.DirtyFlags.Text);
            }
        }
    }
}
