using System;
using Formatting3;

namespace buu
{
    /// <summary>
    /// Settings of one sheet column: width in characters, format, hidden, outline level,
    /// collapsed and best-fit state. A style index of -1 means the column has no format of its own.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CellFormatBuilder
    {
        private int index;
        private Spreadsheet3.Sheet sheet;
        private double width;
        private bool customWidth;
        private int styleIndex;
        private bool hidden;
        private byte outlineLevel;
        private bool collapsed;
        private bool bestFit;

        /// <summary>
        /// A column at index with the given width that takes the other settings of source.
        /// </summary>
        internal CellFormatBuilder(int index, Spreadsheet3.Sheet sheet, double width, CellFormatBuilder source)
        {
            this.index = index;
            this.sheet = sheet;
            this.styleIndex = -1;
            if (source != null)
            {
                this.CopyFrom(source);
            }
            if (source == null || !source.customWidth)
            {
                this.width = width;
            }
        }

        /// <summary>
        /// A column at index with the given width and no format of its own.
        /// </summary>
        internal CellFormatBuilder(int index, Spreadsheet3.Sheet sheet, double width)
        {
            this.index = index;
            this.sheet = sheet;
            this.styleIndex = -1;
            this.width = width;
        }

        /// <summary>
        /// A column at index with the format styleIndex and the sheet's default width.
        /// </summary>
        internal CellFormatBuilder(int index, Spreadsheet3.Sheet sheet, int styleIndex)
        {
            this.index = index;
            this.sheet = sheet;
            this.styleIndex = styleIndex;
            this.width = sheet.SheetData().GetCellStore().GetDefaultWidth();
        }

        public int Index()
        {
            return this.index;
        }

        internal int GetIndex()
        {
            return this.index;
        }

        internal Spreadsheet3.Sheet GetSheet()
        {
            return this.sheet;
        }

        internal int GetColumnIndex()
        {
            return this.index;
        }

        internal void SetIndex(int value)
        {
            this.index = value;
        }

        // ---- width ----

        /// <summary>
        /// Width in characters of the default font's digit.
        /// </summary>
        public double Width()
        {
            return this.width;
        }

        internal double GetWidth()
        {
            return this.width;
        }

        public void SetWidth(double value)
        {
            this.width = value;
            this.customWidth = true;
        }

        /// <summary>
        /// Sets the width from pixels, through the width of the default font's digit.
        /// </summary>
        internal void SetWidthInPixels(int pixels)
        {
            int digit = this.sheet.Book().GetCharWidth();
            this.SetWidth(digit > 0 ? (double)pixels / digit : pixels);
        }

        /// <summary>
        /// The width was set rather than taken from the sheet's default.
        /// </summary>
        internal bool IsCustomWidth()
        {
            return this.customWidth;
        }

        /// <summary>
        /// The column has a width, a format or a state of its own, so it has to be written out.
        /// </summary>
        internal bool IsCustom()
        {
            return this.customWidth || this.HasStyle() || this.hidden || this.outlineLevel != 0 || this.collapsed;
        }

        /// <summary>
        /// Brings the settings into the ranges a file record holds: width 0 to 255 characters,
        /// outline level 0 to 7.
        /// </summary>
        internal void Normalize()
        {
            if (this.width < 0.0)
            {
                this.width = 0.0;
            }
            else if (this.width > 255.0)
            {
                this.width = 255.0;
            }
            if (this.outlineLevel > 7)
            {
                this.outlineLevel = 7;
            }
        }

        // ---- format ----

        public bool HasStyle()
        {
            return this.styleIndex != -1;
        }

        internal bool HasFormat()
        {
            return this.HasStyle();
        }

        public int StyleIndex()
        {
            return this.styleIndex;
        }

        public int GetStyleIndex()
        {
            return this.styleIndex;
        }

        public void SetStyleIndex(int value)
        {
            this.styleIndex = value;
        }

        /// <summary>
        /// The workbook's format of the column (the default cell format 15 when it has none).
        /// </summary>
        public CellStyle GetStyle()
        {
            Workbook.CellList styles = this.sheet.Book().Styles();
            int position = this.styleIndex;
            if (position < 0 || position >= styles.Count)
            {
                position = 15;
            }
            return styles[position];
        }

        /// <summary>
        /// A copy of the column's format, to change and store back through the workbook.
        /// </summary>
        public CellStyle CloneStyle()
        {
            CellStyle style = new CellStyle(this.sheet.Book());
            style.CopyFrom(this.GetStyle());
            return style;
        }

        /// <summary>
        /// Applies the attributes of style that options select to the column: to the cells it
        /// holds, to a cell made in each row that has a format of its own, and to the column's
        /// format. With option 1 the style replaces every format outright.
        /// </summary>
        internal void ApplyStyle(CellStyle style, Features.FeatureFlags options)
        {
            Workbook.CellList styles = this.sheet.Book().Styles();
            CellRuns.RunCollection rows = this.sheet.SheetData().CellStore();
            if (options.GetOption01())
            {
                CellStyle copy = new CellStyle(this.sheet.Book());
                copy.CopyFrom(style);
                this.styleIndex = styles.AddOrMerge(copy);
                for (int i = 0; i < rows.Count; i++)
                {
                    Evaluation2.Cell cell = rows.RunAt(i).TryFindEvent(this.index);
                    if (cell != null)
                    {
                        cell.SetStoredStyleIndex(this.styleIndex);
                    }
                }
                return;
            }
            // Keyed by a cell's current format index, so each distinct format is changed once.
            System.Collections.Hashtable done = new System.Collections.Hashtable();
            for (int i = 0; i < rows.Count; i++)
            {
                App.Sequencing.EventList row = rows.RunAt(i);
                Evaluation2.Cell cell = row.TryFindEvent(this.index);
                if (cell == null)
                {
                    if (!row.HasReference())
                    {
                        continue;
                    }
                    cell = this.sheet.SheetData().ResolveCell(row.trackIndex, this.index, false);
                }
                int key = cell.ComputeStyleIndex();
                if (done[key] != null)
                {
                    cell.SetStoredStyleIndex((int)done[key]);
                    continue;
                }
                CellStyle changed = cell.CloneStyle();
                App.Spreadsheet.WorkbookUtilities.CopyCellFormatting(style, changed, options);
                cell.SetStyleIndex(changed);
                done[key] = cell.ComputeStyleIndex();
            }
            CellStyle own = this.CloneStyle();
            App.Spreadsheet.WorkbookUtilities.CopyCellFormatting(style, own, options);
            this.styleIndex = styles.AddOrMerge(own);
        }

        // ---- state ----

        public bool IsHidden()
        {
            return this.hidden;
        }

        public void SetHidden(bool value)
        {
            this.hidden = value;
        }

        /// <summary>
        /// 1 for a hidden column, 0 for a visible one.
        /// </summary>
        internal int GetVisibility()
        {
            return this.hidden ? 1 : 0;
        }

        public byte OutlineLevel()
        {
            return this.outlineLevel;
        }

        /// <summary>
        /// Outline levels run from 0 to 7.
        /// </summary>
        public void SetOutlineLevel(int value)
        {
            if (value < 0 || value > 7)
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "outline level must be between 0 and 7");
            }
            this.outlineLevel = (byte)value;
        }

        internal void method_4(byte value)
        {
            this.SetOutlineLevel(value);
        }

        internal bool IsCollapsed()
        {
            return this.collapsed;
        }

        public void SetCollapsed(bool value)
        {
            this.collapsed = value;
        }

        /// <summary>
        /// The width was fitted to the content.
        /// </summary>
        internal bool IsBestFit()
        {
            return this.bestFit;
        }

        internal void SetBestFit(bool value)
        {
            this.bestFit = value;
        }

        // ---- copy and compare ----

        /// <summary>
        /// Takes every setting of source but its index.
        /// </summary>
        public void CopyFrom(CellFormatBuilder source)
        {
            this.width = source.width;
            this.customWidth = source.customWidth;
            this.hidden = source.hidden;
            this.outlineLevel = source.outlineLevel;
            this.collapsed = source.collapsed;
            this.bestFit = source.bestFit;
            if ((object)source.sheet.Book() == (object)this.sheet.Book() || source.styleIndex == -1)
            {
                this.styleIndex = source.styleIndex;
            }
            else
            {
                // A format of another workbook is added to this one.
                this.styleIndex = this.sheet.Book().Styles().AddOrMerge(source.GetStyle());
            }
        }

        /// <summary>
        /// Same width, format, hidden state, outline level and collapsed state, so neighbouring
        /// columns can be written as one run.
        /// </summary>
        internal bool HasSameFormat(CellFormatBuilder other)
        {
            return other != null && this.width == other.width && this.styleIndex == other.styleIndex && this.hidden == other.hidden && this.outlineLevel == other.outlineLevel && this.collapsed == other.collapsed && this.bestFit == other.bestFit;
        }

        internal bool IsSameAs(CellFormatBuilder other)
        {
            return this.HasSameFormat(other);
        }

        /// <summary>
        /// Same format as other (a missing column has none).
        /// </summary>
        internal bool HasSameStyle(CellFormatBuilder other)
        {
            if (other == null)
            {
                return !this.HasStyle();
            }
            return this.styleIndex == other.styleIndex;
        }

        /// <summary>
        /// Reads a binary COLINFO record body: width in 1/256 characters (with the font's
        /// padding), format, then the option bits: hidden, best fit, outline level and collapsed.
        /// </summary>
        internal void LoadFromBytes(byte[] data)
        {
            int raw = BitConverter.ToUInt16(data, 4);
            int padding = this.sheet.Book().GetPaddingRatio();
            this.width = raw >= 256 + padding ? (raw - padding) / 256.0 : raw / (double)(256 + padding);
            this.customWidth = true;
            this.styleIndex = BitConverter.ToUInt16(data, 6);
            byte options = data[8];
            this.hidden = (options & 0x01) != 0;
            this.bestFit = (options & 0x04) != 0;
            this.outlineLevel = (byte)(data[9] & 0x07);
            this.collapsed = (data[9] & 0x10) != 0;
        }
    }
}
