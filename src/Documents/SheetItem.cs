/*
 * Represents one item of a named collection. The collection's owner key supplies the first column,
 * the rows and the range, and the item sits at key.FirstColumn() plus its own index. Setting the
 * name or style also writes to the sheet: the name goes into the header-row cell, and the style
 * becomes a formula or an empty value in the last row, but each only when the key reports a header
 * row or data cell style. CopyFrom remaps sort keys across workbooks, and two style buffers are
 * created lazily against the owning workbook.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Documents
{
    [ComVisible(true)]
    public class SheetItem
    {
        private Collections9.NamedItemCollection owner;
        private string name;
        internal zv.LayoutInfo layout;
        internal int columnOffset;
        private string tag;
        private int index;
        private abf.StyleKind style;
        private string label;
        private bool labelVisible;
        private string note;
        private bool noteVisible;
        internal byte[] rawPayload;
        internal byte[] rawData;
        internal int rowIndex;
        internal string title;
        internal string caption;
        private string comment;
        private string formula;
        /// <summary>
        /// Three differential-format indexes, where -1 means none. CopyFrom writes into this array
        /// by the source's length, which relies on both items holding three entries.
        /// </summary>
        internal int[] sortKeys;
        internal Formatting3.CellStyle primaryBuffer;
        internal Formatting3.CellStyle secondaryBuffer;
        internal int extraIndex;
        internal int anchorColumn;
        internal uint flags;
        /// <summary>
        /// Both constructors start this at -1, so -1 means no revision has been recorded.
        /// </summary>
        private int lastRevision;

        /// <summary>
        /// Reached through the collection's owner key, so the collection must have an owner.
        /// </summary>
        internal bool HasPending()
        {
            return this.owner.Owner().IsPending();
        }

        /// <summary>
        /// Both constructors set sortKeys to three -1 entries and set anchorColumn and lastRevision
        /// to -1. Only this one sets name and index; the other leaves name null and index 0.
        /// </summary>
        internal SheetItem(Collections9.NamedItemCollection owner, string name, int index)
        {
            this.sortKeys = new int[]
            {
                -1,
                -1,
                -1
            };
            this.anchorColumn = -1;
            this.lastRevision = -1;
            this.name = name;
            this.owner = owner;
            this.index = index;
        }

        internal SheetItem(Collections9.NamedItemCollection owner)
        {
            this.sortKeys = new int[]
            {
                -1,
                -1,
                -1
            };
            this.anchorColumn = -1;
            this.lastRevision = -1;
            this.owner = owner;
        }

        /// <summary>
        /// Copies names, text, visibility and style straight into fields, bypassing the Style
        /// setter, so no cell is written. Sort keys of -1 are copied as they are. Other keys stay
        /// unchanged when both items share a workbook. Otherwise the source workbook's style at
        /// that index is found or added in this workbook's differential formats, so the stored
        /// index can differ from the source's.
        /// </summary>
        internal void CopyFrom(SheetItem source)
        {
            this.owner.Owner().GetOwner().GetSheet().Book();
            this.name = source.name;
            this.index = source.index;
            this.caption = source.caption;
            this.title = source.title;
            this.style = source.style;
            this.note = source.note;
            this.noteVisible = source.noteVisible;
            this.labelVisible = source.labelVisible;
            this.label = source.label;
            this.formula = source.formula;
            this.comment = source.comment;
            for (int i = 0; i < source.sortKeys.Length; i++)
            {
                this.sortKeys[i] = source.sortKeys[i];
                bool flag2 = source.sortKeys[i] != -1;
                if (flag2)
                {
                    bool flag3 = !ReferenceEquals(this.Workbook(), source.Workbook());
                    if (flag3)
                    {
                        this.sortKeys[i] = this.Workbook().GetDifferentialFormats().GetOrAddIndex(source.Workbook().GetDifferentialFormats().GetStyle(source.sortKeys[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Walks collection, key, owner and sheet to reach the workbook. Sort-key remapping and
        /// buffer creation both depend on this chain.
        /// </summary>
        private Runtime2.Workbook2 Workbook()
        {
            return this.owner.Owner().GetOwner().GetSheet().Book();
        }

        public string Name()
        {
            return this.name;
        }

        /// <summary>
        /// Besides storing the name, writes it into the worksheet cell at key.FirstRow() and
        /// AbsoluteIndex(), but only while key.HasHeaderRow() is true.
        /// </summary>
        public void Name(string value)
        {
            this.name = value;
            Owners.ActionKey key = this.owner.Owner();
            bool active = key.HasHeaderRow();
            if (active)
            {
                Spreadsheet5.Worksheet2 worksheet = key.GetOwner().GetSheet().SheetData();
                worksheet.ResolveCell(key.FirstRow(), this.AbsoluteIndex(), false).SetText(value);
            }
        }

        /// <summary>
        /// Sets only the field, unlike Name(string), which also writes the header cell.
        /// </summary>
        internal void SetName(string value)
        {
            this.name = value;
        }

        internal void SetTag(string value)
        {
            this.tag = value;
        }

        internal int Index()
        {
            return this.index;
        }

        internal void SetIndex(int value)
        {
            this.index = value;
        }

        /// <summary>
        /// The item index is relative to the owner. Adding the owner's FirstColumn() gives the sheet
        /// position; for example, 5 + 2 = 7.
        /// </summary>
        internal int AbsoluteIndex()
        {
            return this.owner.Owner().FirstColumn() + this.Index();
        }

        /// <summary>
        /// The item's layout under the name the table importer uses.
        /// </summary>
        internal zv.LayoutInfo akbl
        {
            get { return this.layout; }
            set { this.layout = value; }
        }

        public abf.StyleKind Style()
        {
            return this.style;
        }

        /// <summary>
        /// Returns at once when the style is unchanged, so the cell is rewritten only on a real
        /// change. The field is set before the sheet is touched.
        /// </summary>
        public void Style(abf.StyleKind value)
        {
            bool flag = this.style == value;
            if (!flag)
            {
                Owners.ActionKey key = this.owner.Owner();
                this.style = value;
                // With a data cell style, the cell in the key's last row at this item's absolute
                // column is updated. abg clears it, and every other kind gets a formula from
                // BuildFormula.
                bool active = key.HasDataCellStyle();
                if (active)
                {
                    Spreadsheet5.Worksheet2 worksheet = key.GetOwner().GetSheet().SheetData();
                    Evaluation2.Cell cell = worksheet.ResolveCell(key.LastRow(), this.AbsoluteIndex(), false);
                    bool flag2 = value == abf.StyleKind.abg;
                    if (flag2)
                    {
                        cell.SetValue(null);
                    }
                    else
                    {
                        cell.SetFormulaText(this.BuildFormula(value));
                    }
                }
            }
        }

        /// <summary>
        /// Sets the style without the change check or the cell write that Style(value) performs.
        /// </summary>
        internal void SetStyleRaw(abf.StyleKind value)
        {
            this.style = value;
        }

        internal void OnCellChanged(int row, int column)
        {
        }

        /// <summary>
        /// Joins fixed text pieces, the number from FunctionCode, and the first and last cell
        /// addresses of the range for this item. The addresses use range.Column and range.Column +
        /// range.Width - 1 with AbsoluteIndex(); for example, Column 2 and Width 5 span 2 to 6.
        /// </summary>
        private string BuildFormula(abf.StyleKind value)
        {
            StringBuilder stringBuilder = new StringBuilder(Config2.FeatureFlags.atbh(396218));
            int num = this.FunctionCode(value);
            stringBuilder.Append(num);
            stringBuilder.Append(Config2.FeatureFlags.atbh(396242));
            Ranges2.Range2 range = this.owner.Owner().GetRange();
            string address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(range.Column, this.AbsoluteIndex());
            stringBuilder.Append(address);
            stringBuilder.Append(Config2.FeatureFlags.atbh(396248));
            address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(range.Column + range.Width - 1, this.AbsoluteIndex());
            stringBuilder.Append(address);
            stringBuilder.Append(Config2.FeatureFlags.atbh(396254));
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Maps each listed kind to a number. Unlisted kinds fall back to 109, the same number as
        /// abm.
        /// </summary>
        private int FunctionCode(abf.StyleKind value)
        {
            switch (value)
            {
                case abf.StyleKind.abh:
                    return 101;
                case abf.StyleKind.abi:
                    return 103;
                case abf.StyleKind.abj:
                    return 102;
                case abf.StyleKind.abk:
                    return 104;
                case abf.StyleKind.abl:
                    return 105;
                case abf.StyleKind.abm:
                    return 109;
                case abf.StyleKind.abn:
                    return 107;
                case abf.StyleKind.abo:
                    return 110;
                default:
                    return 109;
            }
        }

        public Ranges2.Range2 Validate()
        {
            Owners.ActionKey key = this.owner.Owner();
            key.FirstColumn();
            this.Index();
            key.FirstRow();
            key.LastRow();
            return null;
        }

        internal void SetLabel(string value, bool visible)
        {
            this.labelVisible = visible;
            this.label = value;
        }

        internal string Label()
        {
            return this.label;
        }

        internal void SetNote(string value, bool visible)
        {
            this.noteVisible = visible;
            this.note = value;
        }

        internal bool NoteVisible()
        {
            return this.noteVisible;
        }

        internal string Note()
        {
            return this.note;
        }

        internal string Comment()
        {
            return this.comment;
        }

        internal void Comment(string value)
        {
            this.comment = value;
        }

        internal string Formula()
        {
            return this.formula;
        }

        internal void Formula(string value)
        {
            this.formula = value;
        }

        /// <summary>
        /// Returns null for a null style and also when BuildEntries produces no entries, so callers
        /// get either null or a non-empty list.
        /// </summary>
        internal Network.Collections.ActionList BuildRanges(Formatting3.CellStyle cellStyle)
        {
            bool flag = cellStyle != null;
            if (flag)
            {
                Network.Collections.ActionList list = new Network.Collections.ActionList();
                list.BuildEntries(cellStyle);
                bool flag2 = list.Count < 1;
                if (flag2)
                {
                    list = null;
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// Created on first use against the owning workbook with state flags 0, then reused on
        /// later calls. SecondaryBuffer follows the same pattern.
        /// </summary>
        internal Formatting3.CellStyle PrimaryBuffer()
        {
            bool flag = this.primaryBuffer == null;
            if (flag)
            {
                this.primaryBuffer = new Formatting3.CellStyle(this.Workbook());
                this.primaryBuffer.WriteStateFlags(0);
            }

            return this.primaryBuffer;
        }

        internal Formatting3.CellStyle SecondaryBuffer()
        {
            bool flag = this.secondaryBuffer == null;
            if (flag)
            {
                this.secondaryBuffer = new Formatting3.CellStyle(this.Workbook());
                this.secondaryBuffer.WriteStateFlags(0);
            }

            return this.secondaryBuffer;
        }

        /// <summary>
        /// Stays -1 until a value is set.
        /// </summary>
        internal int LastRevision()
        {
            return this.lastRevision;
        }

        internal void LastRevision(int value)
        {
            this.lastRevision = value;
        }
    }
}
