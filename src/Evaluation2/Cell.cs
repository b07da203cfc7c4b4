using System;
using System.Collections;
using Cells4;
using Codes3;
using Conversion;
using Drawing2;
using Errors2;
using Formatting3;
using Segments;
using Spreadsheet.Columns;
using Spreadsheet.Formulas4;
using Spreadsheet5;
using Tokens2;

namespace Evaluation2
{
    /// <summary>
    /// One cell of a worksheet. Its content sits in gzo: null for a blank cell, a boxed bool, int
    /// or double, a ScopedName from the workbook's string table (a SegmentMap for rich text), an
    /// error text, or a FormulaEntry whose cachedValue holds the formula's result. styleIndex
    /// points into the workbook's list of formats; -1 means the row or column default applies.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Cell
    {
        private int row;
        private int column;
        private Worksheet2 sheet;
        internal int styleIndex;
        internal object gzo;
        private int calcFlags;
        private bool dirty;
        private ArrayList dependents;

        private static Formatting4.LocaleFormatter formatter;

        /// <summary>
        /// A new cell of the sheet; the sheet's highest used column grows to include it.
        /// </summary>
        internal Cell(int row, int column, Worksheet2 sheet)
        {
            this.row = row;
            this.column = column;
            this.sheet = sheet;
            this.styleIndex = -1;
            if (column > sheet.GetLastColumnIndex())
            {
                sheet.SetLastColumnIndex((short)column);
            }
        }

        /// <summary>
        /// A cell without a position yet, reused by writers for one position after another; it
        /// does not count as a used cell of the sheet.
        /// </summary>
        internal Cell(Worksheet2 sheet)
        {
            this.sheet = sheet;
            this.styleIndex = -1;
        }

        // ---- position ----

        public int GetRow()
        {
            return this.row;
        }

        internal void SetRow(int value)
        {
            this.row = value;
        }

        public int GetColumn()
        {
            return this.column;
        }

        internal virtual void SetColumnIndex(int value)
        {
            this.column = value;
        }

        public Worksheet2 GetSheet()
        {
            return this.sheet;
        }

        /// <summary>
        /// The cell's name, such as "B3".
        /// </summary>
        public string GetAddress()
        {
            return App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(this.row, this.column);
        }

        private Runtime2.Workbook2 Book()
        {
            return this.sheet.GetPageSetup();
        }

        private bool Is1904()
        {
            return this.Book().GetWorkbook().GetSettings().Is1904DateSystem();
        }

        // ---- style ----

        internal int GetStoredStyleIndex()
        {
            return this.styleIndex;
        }

        internal void SetStoredStyleIndex(int value)
        {
            this.styleIndex = value;
        }

        /// <summary>
        /// The format index that applies: the cell's own, else the row's format, else the column's,
        /// else the default cell format 15.
        /// </summary>
        internal int ComputeStyleIndex()
        {
            if (this.styleIndex >= 0)
            {
                return this.styleIndex;
            }
            App.Sequencing.EventList run = this.sheet.CellStore().FindRun(this.row);
            if (run != null && run.HasReference())
            {
                return run.Channel();
            }
            pk.ColumnCollection columns = this.sheet.GetCellStore();
            int index = columns.IndexOf(this.column);
            if (index != -1)
            {
                buu.CellFormatBuilder format = columns.GetAt(index);
                return format.HasStyle() ? format.StyleIndex() : 15;
            }
            return columns.GetColumnStyleIndex(this.column);
        }

        /// <summary>
        /// True when the cell carries a format of its own.
        /// </summary>
        internal bool HasStyle()
        {
            return this.styleIndex >= 0;
        }

        /// <summary>
        /// The workbook's format object that applies to the cell (shared: change a copy from
        /// CloneStyle instead).
        /// </summary>
        public CellStyle GetStyle()
        {
            Workbook.CellList styles = this.Book().Styles();
            int index = this.ComputeStyleIndex();
            if (index < 0 || index >= styles.Count)
            {
                index = 15;
            }
            return styles[index];
        }

        /// <summary>
        /// A copy of the applying format, to change and hand back through SetStyleIndex.
        /// </summary>
        public CellStyle CloneStyle()
        {
            CellStyle style = new CellStyle(this.Book());
            CellStyle current = this.GetStyle();
            style.CopyFrom(current);
            style.SetStyleNameValue(current.StyleName());
            return style;
        }

        public virtual CellStyle CreateStyle()
        {
            return this.CloneStyle();
        }

        /// <summary>
        /// The cell's format, or defaultStyle when the cell only has the default format 15.
        /// </summary>
        internal CellStyle ResolveStyle(CellStyle defaultStyle)
        {
            if (defaultStyle != null && this.ComputeStyleIndex() == 15)
            {
                return defaultStyle;
            }
            return this.GetStyle();
        }

        /// <summary>
        /// Gives the cell the format: the workbook keeps an equal format once and the cell points at
        /// it. Null returns the cell to the row or column default.
        /// </summary>
        public void SetStyleIndex(CellStyle style)
        {
            if (style == null)
            {
                this.styleIndex = -1;
                return;
            }
            this.styleIndex = this.Book().Styles().AddOrMerge(style);
        }

        public virtual void ApplyStyle(CellStyle style)
        {
            this.SetStyleIndex(style);
        }

        /// <summary>
        /// With replace the format is taken as it is; otherwise only the groups the format sets
        /// (number format, font, alignment, borders, fill, protection) replace the cell's own.
        /// </summary>
        public virtual void ApplyStyleWithOptions(CellStyle style, bool replace)
        {
            if (replace || style == null)
            {
                this.SetStyleIndex(style);
                return;
            }
            CellStyle merged = this.CloneStyle();
            CellStyle current = this.GetStyle();
            merged.CopyFrom(style);
            if (!style.IsNumberFormatSet())
            {
                merged.SetNumberFormatIndex(current.NumberFormatIndex());
                merged.SetNumberFormat(current.NumberFormat());
            }
            if (!style.IsPropertiesSet() && current.GetPropertiesRaw() != null)
            {
                merged.Properties().CopyFrom(current.GetPropertiesRaw());
            }
            this.SetStyleIndex(merged);
        }

        /// <summary>
        /// Copies the attributes the filter selects from the format onto the cell's format.
        /// </summary>
        public virtual void ApplyStyleWithFilter(CellStyle style, Features.FeatureFlags filter)
        {
            CellStyle merged = this.CloneStyle();
            App.Spreadsheet.WorkbookUtilities.CopyCellFormatting(style, merged, filter);
            this.SetStyleIndex(merged);
        }

        /// <summary>
        /// The format a conditional format gives the cell inside the area (row, column, rows,
        /// columns): a copy of the cell's format, to which the caller applies the rule.
        /// </summary>
        internal CellStyle CloneWithStyle(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            CellStyle style = this.CloneStyle();
            if (this.row < firstRow || this.row >= firstRow + rowCount || this.column < firstColumn || this.column >= firstColumn + columnCount)
            {
                return style;
            }
            App.Sequencing.EventList run = this.sheet.CellStore().FindRun(this.row);
            if (run != null && run.HasReference() && this.styleIndex < 0)
            {
                style.AssignFromSheet(this.Book(), run.Channel());
            }
            return style;
        }

        // ---- kinds ----

        private object Content()
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            if (entry != null)
            {
                return entry.cachedValue;
            }
            return this.gzo;
        }

        private static bool IsNumber(object value)
        {
            return value is double || value is int || value is float || value is long || value is short || value is byte || value is decimal || value is uint || value is ushort || value is ulong || value is sbyte;
        }

        private static bool IsError(object value)
        {
            string text = value as string;
            return text != null && EnumConverter.IsErrorText(text);
        }

        /// <summary>
        /// The kind of the value (of a formula's result): a number with a date format counts as
        /// DateTime.
        /// </summary>
        public CellKind GetValueKind()
        {
            object value = this.Content();
            if (value == null)
            {
                return CellKind.Null;
            }
            if (value is bool)
            {
                return CellKind.Boolean;
            }
            if (value is DateTime)
            {
                return CellKind.DateTime;
            }
            if (IsNumber(value))
            {
                return this.GetStyle().IsDateFormat() ? CellKind.DateTime : CellKind.Number;
            }
            if (IsError(value) || value is bcm.ErrorValue)
            {
                return CellKind.Error;
            }
            return CellKind.String;
        }

        public CellKind GetValueType()
        {
            return this.GetValueKind();
        }

        /// <summary>
        /// What the cell holds: a formula, or the kind of its stored value.
        /// </summary>
        internal atb.CellType GetKind()
        {
            object value = this.gzo;
            if (value is FormulaEntry)
            {
                return atb.CellType.Formula;
            }
            if (value == null)
            {
                return atb.CellType.Null;
            }
            if (value is bool)
            {
                return atb.CellType.Boolean;
            }
            if (value is int)
            {
                return atb.CellType.Integer;
            }
            if (value is DateTime)
            {
                return atb.CellType.DateTime;
            }
            if (IsNumber(value))
            {
                return atb.CellType.Double;
            }
            if (IsError(value))
            {
                return atb.CellType.Error;
            }
            return atb.CellType.String;
        }

        public bool IsBlank()
        {
            return this.gzo == null;
        }

        public bool IsFormula()
        {
            return this.gzo is FormulaEntry;
        }

        public bool IsRichText()
        {
            return this.gzo is SegmentMap;
        }

        /// <summary>
        /// How the binary writer stores the cell: blank, boolean, error, RK number, full number,
        /// formula or string-table entry. value receives the number, the boolean or error byte,
        /// or the string index (-1 for text that is not in the string table).
        /// </summary>
        internal acn.CellKind ParseNumericValue(out double value)
        {
            value = 0.0;
            object content = this.gzo;
            if (content == null)
            {
                return acn.CellKind.Blank;
            }
            if (content is FormulaEntry)
            {
                return acn.CellKind.Formula;
            }
            if (content is bool)
            {
                value = (bool)content ? 1.0 : 0.0;
                return acn.CellKind.Boolean;
            }
            if (content is ScopedName)
            {
                value = ((ScopedName)content).uri;
                return acn.CellKind.SharedString;
            }
            if (content is string)
            {
                string text = (string)content;
                if (EnumConverter.IsErrorText(text))
                {
                    value = ErrorByte(text);
                    return acn.CellKind.Error;
                }
                value = -1.0;
                return acn.CellKind.SharedString;
            }
            if (content is DateTime)
            {
                value = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)content, this.Is1904());
            }
            else
            {
                value = Convert.ToDouble(content);
            }
            return IsRkNumber(value) ? acn.CellKind.RkNumber : acn.CellKind.Number;
        }

        private static readonly byte[] ErrorBytes = new byte[] { 0, 7, 15, 23, 29, 36, 42 };

        private static byte ErrorByte(string text)
        {
            for (int i = 0; i < ErrorBytes.Length; i++)
            {
                if (EnumConverter.ByteErrorText(ErrorBytes[i]) == text)
                {
                    return ErrorBytes[i];
                }
            }
            return 42;
        }

        /// <summary>
        /// True when the number survives the 4-byte RK form exactly (see Numerics.DoubleEncoder):
        /// the high half of the double, a 30-bit integer, or either of them divided by 100.
        /// </summary>
        private static bool IsRkNumber(double value)
        {
            if (HighHalfOnly(value) || IsSmallInteger(value))
            {
                return true;
            }
            double scaled = value * 100.0;
            return (HighHalfOnly(scaled) || IsSmallInteger(scaled)) && scaled / 100.0 == value;
        }

        private static bool HighHalfOnly(double value)
        {
            return (BitConverter.DoubleToInt64Bits(value) & 0x3FFFFFFFFL) == 0;
        }

        private static bool IsSmallInteger(double value)
        {
            return value == Math.Floor(value) && Math.Abs(value) < 536870911.0;
        }

        // ---- value getters ----

        /// <summary>
        /// The value as stored or as the formula last computed it: bool, int, double, text (also
        /// error text) or null.
        /// </summary>
        public object GetValueForFormat()
        {
            object value = this.Content();
            if (value is ScopedName)
            {
                return ((ScopedName)value).Name;
            }
            if (value is bcm.ErrorValue)
            {
                return EnumConverter.ErrorCodeText((bcm.ErrorValue)value);
            }
            return value;
        }

        public object GetRawValue()
        {
            return this.GetValueForFormat();
        }

        /// <summary>
        /// The stored value object itself: the string-table entry for text, so writers can use
        /// its index.
        /// </summary>
        internal object GetDisplayValue()
        {
            return this.Content();
        }

        /// <summary>
        /// The value as the formula engine takes it: numbers as double, errors as ErrorValue.
        /// </summary>
        internal object GetTypedValue()
        {
            object value = this.GetValueForFormat();
            if (value == null || value is bool)
            {
                return value;
            }
            if (value is DateTime)
            {
                return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)value, this.Is1904());
            }
            if (IsNumber(value))
            {
                return Convert.ToDouble(value);
            }
            string text = value as string;
            if (text != null && EnumConverter.IsErrorText(text))
            {
                bool valid;
                return EnumConverter.ParseErrorCode(text, out valid);
            }
            return value;
        }

        /// <summary>
        /// The number the cell holds; a boolean counts 1 or 0, a date its serial number, anything
        /// else 0.
        /// </summary>
        public double GetDoubleValue()
        {
            object value = this.GetValueForFormat();
            if (value is bool)
            {
                return (bool)value ? 1.0 : 0.0;
            }
            if (value is DateTime)
            {
                return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)value, this.Is1904());
            }
            if (IsNumber(value))
            {
                return Convert.ToDouble(value);
            }
            return 0.0;
        }

        /// <summary>
        /// The number truncated to an int.
        /// </summary>
        public int GetIntValue()
        {
            return (int)this.GetDoubleValue();
        }

        public bool GetBoolValue()
        {
            object value = this.GetValueForFormat();
            if (value is bool)
            {
                return (bool)value;
            }
            if (IsNumber(value))
            {
                return Convert.ToDouble(value) != 0.0;
            }
            return false;
        }

        /// <summary>
        /// The number read as a date serial in the workbook's date system.
        /// </summary>
        public DateTime GetDateValue()
        {
            object value = this.GetValueForFormat();
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            return App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(this.GetDoubleValue(), this.Is1904());
        }

        // ---- number formatting ----

        private static Formatting4.LocaleFormatter Formatter()
        {
            if (formatter == null)
            {
                formatter = new Formatting4.LocaleFormatter();
            }
            return formatter;
        }

        /// <summary>
        /// The formatter of the cell's number format.
        /// </summary>
        internal bvg.IFormatBranch GetNumberFormat()
        {
            CellStyle style = this.GetStyle();
            Formatting4.LocaleFormatter locale = Formatter();
            locale.SetEnabled(this.Is1904());
            string pattern = style.NumberFormat();
            if (pattern != null && pattern.Length > 0)
            {
                return locale.GetPatternFormatter(pattern, true);
            }
            return locale.GetFormatter(style.NumberFormatIndex());
        }

        /// <summary>
        /// The text of the cell's number format (the built-in text for a built-in format).
        /// </summary>
        internal string GetFormatPattern()
        {
            CellStyle style = this.GetStyle();
            string pattern = style.NumberFormat();
            if (pattern != null && pattern.Length > 0)
            {
                return pattern;
            }
            return Formatter().GetFormatString(style.NumberFormatIndex());
        }

        /// <summary>
        /// The value formatted with the cell's number format and the given options.
        /// </summary>
        internal Masking.MaskBuffer FormatWith(Options5.PlaceholderOptions options)
        {
            object value = this.GetValueForFormat();
            if (value == null)
            {
                value = "";
            }
            return this.GetNumberFormat().Format(options, Type.GetTypeCode(value.GetType()), value);
        }

        /// <summary>
        /// The text the cell shows. Text and error values show as they are, booleans as TRUE or
        /// FALSE, numbers through the number format.
        /// </summary>
        public string GetFormattedText()
        {
            object value = this.GetValueForFormat();
            if (value == null)
            {
                return "";
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is bool)
            {
                return (bool)value ? "TRUE" : "FALSE";
            }
            return this.FormatWith(Formatter().FormatContext()).Text();
        }

        /// <summary>
        /// The formatted text with the format's fill character repeated count times; with blank,
        /// the format's padding characters come out as spaces.
        /// </summary>
        internal string GetFormattedPart(int count, bool blank)
        {
            object value = this.GetValueForFormat();
            if (value == null || value is string || value is bool)
            {
                return this.GetFormattedText();
            }
            return this.FormatWith(Formatter().FormatContext()).FormatText(count, blank);
        }

        /// <summary>
        /// The text the cell shows: its formatted value.
        /// </summary>
        internal string GetDisplayText()
        {
            return this.GetFormattedText();
        }

        // ---- value setters ----

        /// <summary>
        /// Empties the value; a string-table entry loses the cell's reference.
        /// </summary>
        private void ClearValue()
        {
            ScopedName entry = this.gzo as ScopedName;
            if (entry != null && entry.Order > 0)
            {
                entry.Order--;
            }
            this.gzo = null;
        }

        /// <summary>
        /// Stores a value by its type, replacing any formula: null clears, bool, numbers, dates,
        /// text, errors (ErrorValue) and string-table entries are kept as such.
        /// </summary>
        public void SetValue(object value)
        {
            if (value == null)
            {
                this.ClearValue();
                return;
            }
            if (value is bool)
            {
                this.SetBoolValue((bool)value);
                return;
            }
            if (value is int || value is short || value is byte || value is sbyte || value is ushort)
            {
                this.SetIntValue(Convert.ToInt32(value));
                return;
            }
            if (IsNumber(value))
            {
                this.SetDoubleValue(Convert.ToDouble(value));
                return;
            }
            if (value is DateTime)
            {
                this.SetDateValue((DateTime)value);
                return;
            }
            if (value is string)
            {
                this.SetText((string)value);
                return;
            }
            if (value is bcm.ErrorValue)
            {
                this.gzo = EnumConverter.ErrorCodeText((bcm.ErrorValue)value);
                return;
            }
            if (value is ScopedName || value is FormulaEntry)
            {
                this.gzo = value;
                return;
            }
            this.SetText(value.ToString());
        }

        /// <summary>
        /// Stores text through the workbook's string table. Null clears the cell.
        /// </summary>
        public virtual void SetText(string value)
        {
            if (value == null)
            {
                this.ClearValue();
                return;
            }
            ScopedName entry = this.sheet.Workbook().AddString(value);
            if ((object)entry == (object)this.gzo)
            {
                return;
            }
            this.ClearValue();
            entry.Order++;
            this.gzo = entry;
        }

        public void SetStringValue(string value)
        {
            this.SetText(value);
        }

        public void SetIntValue(int value)
        {
            this.ClearValue();
            this.gzo = value;
        }

        /// <summary>
        /// A NaN or infinite number is refused.
        /// </summary>
        public void SetDoubleValue(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                throw new FormulaException(ErrorCode.InvalidValue, "the number is not finite: " + value);
            }
            this.ClearValue();
            this.gzo = value;
        }

        /// <summary>
        /// Stores the number as read from a file, without the finiteness check.
        /// </summary>
        internal void SetNumberUnchecked(double value)
        {
            this.ClearValue();
            this.gzo = value;
        }

        public void SetBoolValue(bool value)
        {
            this.ClearValue();
            this.gzo = value;
        }

        /// <summary>
        /// Stores the date as its serial number in the workbook's date system; the number format
        /// is left to the caller. A date before the system's first day is refused.
        /// </summary>
        public void SetDateValue(DateTime value)
        {
            double serial = App.Spreadsheet3.SpreadsheetUtils.DateToDouble(value, this.Is1904());
            if (serial < 0.0)
            {
                throw new FormulaException(ErrorCode.InvalidValue, "the date lies before the first day of the date system: " + value);
            }
            this.ClearValue();
            this.gzo = serial;
        }

        private static object NormalizeResult(object value)
        {
            if (value is bcm.ErrorValue)
            {
                return EnumConverter.ErrorCodeText((bcm.ErrorValue)value);
            }
            return value;
        }

        /// <summary>
        /// Sets the value a formula gave (or the value read for it) without removing the formula;
        /// a cell without a formula takes the value, an error text as an error. A FormulaEntry
        /// becomes the cell's formula.
        /// </summary>
        internal void SetValueKeepFormula(object value)
        {
            if (value is FormulaEntry)
            {
                this.gzo = value;
                return;
            }
            FormulaEntry entry = this.gzo as FormulaEntry;
            if (entry != null)
            {
                entry.cachedValue = NormalizeResult(value);
                return;
            }
            if (IsError(value))
            {
                this.gzo = value;
                return;
            }
            this.SetValue(value);
        }

        /// <summary>
        /// Sets a computed (or loaded) value, keeping the formula, and the calculation state.
        /// </summary>
        internal void SetValueWithType(object value, int flags)
        {
            if (value is DateTime)
            {
                value = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)value, this.Is1904());
            }
            FormulaEntry entry = this.gzo as FormulaEntry;
            if (entry != null)
            {
                entry.cachedValue = NormalizeResult(value);
            }
            else if (value is bcm.ErrorValue)
            {
                this.gzo = NormalizeResult(value);
            }
            else
            {
                this.SetValue(value);
            }
            this.calcFlags = flags;
        }

        /// <summary>
        /// Stores text as typed: with convert, text that reads as a formula ("=..."), a boolean, a
        /// number or a date is stored as such (a date with format 14); other text stays text.
        /// </summary>
        internal void SetFormulaValue(string value, bool convert)
        {
            if (value == null || !convert)
            {
                this.SetText(value);
                return;
            }
            string text = value.Trim();
            if (text.Length > 1 && text[0] == '=')
            {
                this.SetFormulaText(text);
                return;
            }
            bool flag;
            if (bool.TryParse(text, out flag))
            {
                this.SetBoolValue(flag);
                return;
            }
            double number;
            if (double.TryParse(text, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.CurrentCulture, out number))
            {
                if (number == Math.Floor(number) && number >= int.MinValue && number <= int.MaxValue)
                {
                    this.SetIntValue((int)number);
                }
                else
                {
                    this.SetDoubleValue(number);
                }
                return;
            }
            DateTime date;
            if (DateTime.TryParse(text, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out date) && App.Spreadsheet3.SpreadsheetUtils.DateToDouble(date, this.Is1904()) >= 0.0)
            {
                this.SetDateValue(date);
                CellStyle style = this.CloneStyle();
                style.SetNumberFormatIndex(14);
                this.SetStyleIndex(style);
                return;
            }
            this.SetText(value);
        }

        /// <summary>
        /// Empties the cell; its format stays.
        /// </summary>
        internal void ClearContent()
        {
            this.ClearValue();
            this.calcFlags = 0;
            this.dirty = false;
        }

        // ---- rich text ----

        internal SegmentMap GetRichText()
        {
            return this.gzo as SegmentMap;
        }

        /// <summary>
        /// The formatted runs of rich text (Spreadsheet.Columns.ColumnInfo); null for other
        /// values.
        /// </summary>
        internal ArrayList GetTextRuns()
        {
            SegmentMap map = this.gzo as SegmentMap;
            if (map == null)
            {
                return null;
            }
            return map.GetSegments(this.Book(), this);
        }

        internal ArrayList GetRuns()
        {
            return this.GetTextRuns();
        }

        internal ColumnInfo[] GetRichTextRuns()
        {
            ArrayList runs = this.GetTextRuns();
            if (runs == null)
            {
                return new ColumnInfo[0];
            }
            return (ColumnInfo[])runs.ToArray(typeof(ColumnInfo));
        }

        /// <summary>
        /// The run covering count characters from start, made into a run of its own; plain text
        /// becomes rich text first.
        /// </summary>
        internal ColumnInfo GetRichTextRun(int start, int count)
        {
            SegmentMap map = this.gzo as SegmentMap;
            if (map == null)
            {
                string text = this.GetFormattedText();
                map = new SegmentMap(text, null);
                map.Segments = new ArrayList();
                this.gzo = map;
            }
            else if (map.HasRunData)
            {
                map.ConvertToSegments(this);
            }
            ArrayList segments = map.Segments;
            for (int i = 0; i < segments.Count; i++)
            {
                ColumnInfo existing = (ColumnInfo)segments[i];
                if (existing.GetStartIndex() == start && existing.GetEndIndex() == count)
                {
                    return existing;
                }
            }
            ColumnInfo run = new ColumnInfo(start, count, this.Book(), false);
            run.GetStyle().CopyFrom(this.GetStyle().GetEffectiveFont());
            segments.Add(run);
            return run;
        }

        /// <summary>
        /// Stores text with its formatted runs (ColumnInfo items).
        /// </summary>
        internal void SetRichTextParts(string text, ArrayList parts)
        {
            SegmentMap map = new SegmentMap(text, null);
            map.Segments = parts;
            this.gzo = map;
        }

        /// <summary>
        /// Copies the rich text of source into this cell; with options, the runs also take the
        /// attributes the options select from this cell's format.
        /// </summary>
        internal void CloneRichText(Cell source, Features.FeatureFlags options)
        {
            SegmentMap sourceMap = source.gzo as SegmentMap;
            if (sourceMap == null)
            {
                this.SetValue(source.GetValueForFormat());
                return;
            }
            SegmentMap map = new SegmentMap(sourceMap.Name, null);
            map.CloneFrom(source, sourceMap, this);
            this.gzo = map;
            if (options != null)
            {
                map.Relocate(this, this.GetStyle(), options);
            }
        }

        // ---- formulas ----

        internal FormulaEntry GetFormulaData()
        {
            return this.gzo as FormulaEntry;
        }

        internal void SetFormulaData(FormulaEntry entry)
        {
            this.gzo = entry;
        }

        private FormulaEntry EnsureFormula()
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            if (entry == null)
            {
                entry = new FormulaEntry(null, null, NormalizeResult(this.GetValueForFormat()));
                this.gzo = entry;
            }
            return entry;
        }

        internal byte[] GetFormulaBytes()
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            return entry == null ? null : entry.formulaBytes;
        }

        internal void SetFormulaBytes(byte[] data)
        {
            this.EnsureFormula().formulaBytes = data;
        }

        internal void SetBytes(byte[] data)
        {
            this.SetFormulaBytes(data);
        }

        /// <summary>
        /// Stores token bytes given without the two-byte length prefix.
        /// </summary>
        internal void SetBytesNormalized(byte[] data)
        {
            byte[] tokens = new byte[data.Length + 2];
            tokens[0] = (byte)(data.Length & 0xFF);
            tokens[1] = (byte)(data.Length >> 8);
            Array.Copy(data, 0, tokens, 2, data.Length);
            this.SetFormulaBytes(tokens);
        }

        /// <summary>
        /// The shared or array definition the cell anchors (locked for an array).
        /// </summary>
        internal SurfaceBuffer GetFormulaInfo()
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            return entry == null ? null : entry.GetSharedDefinition();
        }

        internal void SetFormulaInfo(SurfaceBuffer definition)
        {
            this.EnsureFormula().SetSharedDefinition(definition);
        }

        /// <summary>
        /// The data-table definition of the cell, if any.
        /// </summary>
        internal Identity.ArchiveEntry GetSharedInfo()
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            return entry == null ? null : entry.GetNameDefinition();
        }

        /// <summary>
        /// The cell anchors an array formula.
        /// </summary>
        internal bool IsShared()
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            return entry != null && entry.IsArrayFormula();
        }

        /// <summary>
        /// The cell anchors a shared formula.
        /// </summary>
        internal bool HasSharedFormula()
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            return entry != null && entry.IsSharedFormula();
        }

        /// <summary>
        /// The cell belongs to an array formula.
        /// </summary>
        public bool IsArrayFormulaCell()
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            return entry != null && (entry.HasArrayFlag() || entry.IsArrayFormula());
        }

        /// <summary>
        /// The cell belongs to a shared formula.
        /// </summary>
        internal bool IsSpillAnchor()
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            return entry != null && (entry.HasSharedFlag() || entry.IsSharedFormula());
        }

        /// <summary>
        /// The cell is part of a data table.
        /// </summary>
        internal bool IsArrayElement()
        {
            return this.GetSharedInfo() != null;
        }

        private bool ReadAnchor(out int anchorRow, out int anchorColumn)
        {
            anchorRow = -1;
            anchorColumn = -1;
            byte[] tokens = this.GetFormulaBytes();
            // A member of a shared or array formula holds only an exp token: 1, row, column.
            if (tokens == null || tokens.Length < 6 || tokens[2] != 1)
            {
                return false;
            }
            anchorRow = BitConverter.ToUInt16(tokens, 3);
            anchorColumn = tokens.Length >= 7 ? BitConverter.ToUInt16(tokens, 5) : tokens[5];
            return true;
        }

        /// <summary>
        /// The cell holding the definition of this cell's shared or array formula; the cell itself
        /// when it is the anchor, null when there is none.
        /// </summary>
        internal Cell FindAnchorCell()
        {
            if (this.GetFormulaInfo() != null)
            {
                return this;
            }
            int anchorRow;
            int anchorColumn;
            if (!this.ReadAnchor(out anchorRow, out anchorColumn))
            {
                return null;
            }
            Cell anchor = this.sheet.CellStore().GetOrCreateEntry(anchorRow, anchorColumn, true, false, false);
            if (anchor == null || anchor.GetFormulaInfo() == null)
            {
                return null;
            }
            return anchor;
        }

        /// <summary>
        /// The area of the cell's shared or array formula.
        /// </summary>
        internal Geometry3.Extent GetSharedRange()
        {
            Cell anchor = this.FindAnchorCell();
            if (anchor == null)
            {
                return new Geometry3.Extent { RowStart = this.row, ColumnStart = this.column, RowEnd = this.row, ColumnEnd = this.column };
            }
            return anchor.GetFormulaInfo().GetRegion();
        }

        /// <summary>
        /// True when the cell lies inside the area of anchor's definition (null: its own anchor).
        /// </summary>
        internal bool IsInSharedRange(Cell anchor)
        {
            if (anchor == null)
            {
                anchor = this.FindAnchorCell();
            }
            if (anchor == null || anchor.GetFormulaInfo() == null)
            {
                return false;
            }
            Geometry3.Extent area = anchor.GetFormulaInfo().GetRegion();
            return this.row >= area.RowStart && this.row <= area.RowEnd && this.column >= area.ColumnStart && this.column <= area.ColumnEnd;
        }

        /// <summary>
        /// The formula text; built from the tokens when the text was not kept.
        /// </summary>
        public string GetFormulaText()
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            if (entry == null)
            {
                return null;
            }
            if (entry.sourceName != null)
            {
                return entry.sourceName;
            }
            if (entry.formulaBytes == null)
            {
                return null;
            }
            return this.Book().GetFormulaService().FormulaToText(-1, entry.formulaBytes, this.row, this.column, true);
        }

        /// <summary>
        /// The formula text for writers; a member of a shared or array formula shows its anchor's
        /// formula.
        /// </summary>
        internal string GetFormulaForDisplay()
        {
            if (!this.IsFormula())
            {
                return null;
            }
            Cell anchor = this.FindAnchorCell();
            if (anchor != null && anchor != this)
            {
                return anchor.GetFormulaText();
            }
            return this.GetFormulaText();
        }

        /// <summary>
        /// Compiles the formula for the cell, keeping its text; the last result stays until the
        /// next calculation.
        /// </summary>
        public void SetFormulaText(string formula)
        {
            this.SetFormula(formula, true, false);
        }

        /// <summary>
        /// Compiles the formula; keepText keeps the given text, calculate marks the cell for the
        /// next calculation.
        /// </summary>
        internal void SetFormula(string formula, bool keepText, bool calculate)
        {
            if (formula == null || formula.Length == 0)
            {
                this.ClearContent();
                return;
            }
            this.Book().GetFormulaService().SetFormula(this, formula, 0, keepText);
            if (calculate)
            {
                this.SetDirty(true);
                this.calcFlags = 0;
            }
        }

        internal void SetFormulaInternal(string formula)
        {
            this.SetFormula(formula, true, false);
        }

        /// <summary>
        /// Keeps the formula text without compiling it (it is compiled when first needed).
        /// </summary>
        internal void SetFormulaRaw(string formula)
        {
            this.EnsureFormula().sourceName = formula;
        }

        /// <summary>
        /// Makes the cell the anchor of a shared formula covering rows by columns cells.
        /// </summary>
        internal void FillRangeFormula(string formula, int rows, int columns)
        {
            this.Book().GetFormulaService().SetSharedFormula(this, formula, rows, columns);
        }

        /// <summary>
        /// Compiles an array formula anchored at this cell over area and returns its token bytes.
        /// </summary>
        internal byte[] BuildArrayFormula(string formula, Geometry3.Extent area)
        {
            this.Book().GetFormulaService().SetArrayFormula(this, formula, area.RowEnd - area.RowStart + 1, area.ColumnEnd - area.ColumnStart + 1);
            return this.GetFormulaBytes();
        }

        /// <summary>
        /// Makes the cell the anchor of a data table of rows by columns cells; the flags and the
        /// two input cells are kept in the table's definition.
        /// </summary>
        internal void SetArrayFormula(int rows, int columns, bool twoInputs, bool rowInput, string firstInput, string secondInput, bool firstDeleted, bool secondDeleted)
        {
            FormulaEntry entry = this.EnsureFormula();
            Identity.ArchiveEntry table = new Identity.ArchiveEntry();
            table.Bounds = new Geometry3.Extent { RowStart = this.row, ColumnStart = this.column, RowEnd = this.row + rows - 1, ColumnEnd = this.column + columns - 1 };
            table.SetPrimaryFlag(twoInputs);
            table.SetPrimaryNameFlag(rowInput);
            if (twoInputs)
            {
                table.SetPrimaryName(firstInput);
                table.SetAltName(secondInput);
            }
            else if (rowInput)
            {
                table.SetPrimaryName(firstInput);
            }
            else
            {
                table.SetAltName(firstInput);
            }
            table.SetReadOnly(firstDeleted);
            table.SetHidden(secondDeleted);
            entry.SetNameDefinition(table);
        }

        /// <summary>
        /// Reads the body of a binary FORMULA record: the cached result (bytes 6 to 13), the
        /// options (14) and the token bytes with their length (from 20). kind is the record
        /// version the bytes follow.
        /// </summary>
        internal void LoadFromBytes(byte[] data, cnu.AlgorithmKind kind)
        {
            int length = BitConverter.ToUInt16(data, 20);
            // The tokens keep their length prefix and any extra data that follows them.
            byte[] tokens = new byte[data.Length - 20];
            Array.Copy(data, 20, tokens, 0, tokens.Length);
            object result;
            if (data[12] == 0xFF && data[13] == 0xFF)
            {
                switch (data[6])
                {
                    case 1:
                        result = data[8] != 0;
                        break;
                    case 2:
                        result = EnumConverter.ByteErrorText(data[8]);
                        break;
                    case 3:
                        result = "";
                        break;
                    default:
                        result = null;
                        break;
                }
            }
            else
            {
                result = BitConverter.ToDouble(data, 6);
            }
            FormulaEntry entry = new FormulaEntry(null, tokens, result);
            ushort options = BitConverter.ToUInt16(data, 14);
            bool shared = (options & 0x0008) != 0;
            entry.SetSharedFlag(shared);
            // An exp token alone refers to the anchor of an array formula when the shared bit is
            // clear.
            if (!shared && length == 5 && tokens[2] == 1)
            {
                entry.SetArrayFlag(true);
            }
            this.gzo = entry;
            this.dirty = (options & 0x0002) != 0;
        }

        /// <summary>
        /// Gives a member of a shared formula its own copy of the anchor's formula, so it no longer
        /// depends on the definition.
        /// </summary>
        internal void UpdateSharedFormula()
        {
            Cell anchor = this.FindAnchorCell();
            if (anchor == null)
            {
                return;
            }
            string text = anchor.GetFormulaText();
            if (text == null || anchor == this)
            {
                return;
            }
            FormulaEntry entry = this.gzo as FormulaEntry;
            object result = entry == null ? null : entry.cachedValue;
            byte[] tokens = this.Book().GetFormulaService().ComputeFormulaBytes(this, text, 0);
            FormulaEntry own = new FormulaEntry(null, tokens, result);
            this.gzo = own;
        }

        /// <summary>
        /// Recompiles the anchor's definition from its formula text at the anchor's position.
        /// </summary>
        internal void RefreshSharedFormula()
        {
            SurfaceBuffer definition = this.GetFormulaInfo();
            FormulaEntry entry = this.gzo as FormulaEntry;
            if (definition == null || entry == null || entry.sourceName == null)
            {
                return;
            }
            Geometry3.Extent area = definition.GetRegion();
            if (definition.IsLocked())
            {
                this.Book().GetFormulaService().SetArrayFormula(this, entry.sourceName, area.RowEnd - area.RowStart + 1, area.ColumnEnd - area.ColumnStart + 1);
            }
            else
            {
                this.Book().GetFormulaService().SetSharedFormula(this, entry.sourceName, area.RowEnd - area.RowStart + 1, area.ColumnEnd - area.ColumnStart + 1);
            }
        }

        /// <summary>
        /// Renames references: each key of mapping (a cell name) in the formula text becomes its
        /// value, and the formula is compiled again.
        /// </summary>
        internal void ReplaceAddresses(Hashtable mapping)
        {
            string text = this.GetFormulaText();
            if (text == null)
            {
                return;
            }
            string result = text;
            foreach (DictionaryEntry pair in mapping)
            {
                result = result.Replace(pair.Key.ToString(), pair.Value.ToString());
            }
            if (result != text)
            {
                this.SetFormula(result, true, true);
            }
        }

        // ---- calculation state ----

        internal int GetFlags()
        {
            return this.calcFlags;
        }

        internal void SetFlags(int value)
        {
            this.calcFlags = value;
        }

        internal bool IsDirty()
        {
            return this.dirty;
        }

        internal void SetDirty(bool value)
        {
            this.dirty = value;
        }

        internal void AddDependent(Cell dependent)
        {
            if (this.dependents == null)
            {
                this.dependents = new ArrayList();
            }
            if (!this.dependents.Contains(dependent))
            {
                this.dependents.Add(dependent);
            }
        }

        internal void RemoveDependent(Cell dependent)
        {
            if (this.dependents != null)
            {
                this.dependents.Remove(dependent);
            }
        }

        internal void ClearDependents()
        {
            this.dependents = null;
        }

        /// <summary>
        /// The cells whose formulas refer to this one; null when there are none.
        /// </summary>
        internal IEnumerator GetDependents()
        {
            if (this.dependents == null || this.dependents.Count == 0)
            {
                return null;
            }
            return this.dependents.GetEnumerator();
        }

        /// <summary>
        /// The other existing cells of the array or shared formula this cell anchors.
        /// </summary>
        internal ArrayList GetAffectedCells()
        {
            ArrayList result = new ArrayList();
            SurfaceBuffer definition = this.GetFormulaInfo();
            if (definition == null)
            {
                return result;
            }
            Geometry3.Extent area = definition.GetRegion();
            for (int r = area.RowStart; r <= area.RowEnd; r++)
            {
                for (int c = area.ColumnStart; c <= area.ColumnEnd; c++)
                {
                    if (r == this.row && c == this.column)
                    {
                        continue;
                    }
                    Cell cell = this.sheet.CellStore().GetOrCreateEntry(r, c, true, false, false);
                    if (cell != null)
                    {
                        result.Add(cell);
                    }
                }
            }
            return result;
        }

        // ---- copying ----

        /// <summary>
        /// Takes over everything of source (value, formula, format); used when cells move.
        /// </summary>
        internal void CopyCellFrom(Cell source)
        {
            this.gzo = source.gzo;
            this.styleIndex = source.styleIndex;
            this.calcFlags = source.calcFlags;
            this.dirty = source.dirty;
            this.dependents = source.dependents;
        }

        internal void ShiftRowFrom(Cell source)
        {
            this.CopyCellFrom(source);
        }

        internal void ShiftColumnFrom(Cell source)
        {
            this.CopyCellFrom(source);
        }

        /// <summary>
        /// Copies the value of source (a formula's result, not the formula).
        /// </summary>
        internal void CopyValue(Cell source)
        {
            if (source.gzo is SegmentMap)
            {
                this.CloneRichText(source, null);
                return;
            }
            this.SetValue(source.GetValueForFormat());
            if (source.IsFormula() && source.GetValueKind() == CellKind.Error)
            {
                this.gzo = source.GetValueForFormat();
            }
        }

        /// <summary>
        /// Copies the value of source, or its formula when it has one, moved by the distance
        /// between the two cells.
        /// </summary>
        internal void CopyValueFrom(Cell source)
        {
            FormulaEntry entry = source.gzo as FormulaEntry;
            if (entry == null)
            {
                this.CopyValue(source);
                return;
            }
            FormulaEntry copy = new FormulaEntry();
            Display2.DisplayState state = new Display2.DisplayState(false);
            if (!copy.TryCopyFrom(source, entry, this, state))
            {
                this.CopyValue(source);
                return;
            }
            this.gzo = copy;
        }

        /// <summary>
        /// Copies source into this cell as a paste of kind does; a null source empties what the
        /// kind covers.
        /// </summary>
        internal void CopyFrom(Cell source, wf.PasteKind kind)
        {
            bool values = kind == wf.PasteKind.All || kind == wf.PasteKind.AllExceptBorders || kind == wf.PasteKind.Formulas || kind == wf.PasteKind.Values || kind == wf.PasteKind.FormulasAndNumberFormats || kind == wf.PasteKind.ValuesAndNumberFormats;
            bool formulas = kind == wf.PasteKind.All || kind == wf.PasteKind.AllExceptBorders || kind == wf.PasteKind.Formulas || kind == wf.PasteKind.FormulasAndNumberFormats;
            bool formats = kind == wf.PasteKind.All || kind == wf.PasteKind.AllExceptBorders || kind == wf.PasteKind.Formats;
            bool numberFormats = kind == wf.PasteKind.FormulasAndNumberFormats || kind == wf.PasteKind.ValuesAndNumberFormats;
            if (source == null)
            {
                if (values)
                {
                    this.ClearContent();
                }
                if (formats)
                {
                    this.styleIndex = -1;
                }
                return;
            }
            if (values)
            {
                if (formulas)
                {
                    this.CopyValueFrom(source);
                }
                else
                {
                    this.CopyValue(source);
                }
            }
            if (formats)
            {
                CellStyle style = source.CloneStyle();
                if (kind == wf.PasteKind.AllExceptBorders)
                {
                    CellStyle current = this.GetStyle();
                    if (current.GetBordersIfPresent() != null)
                    {
                        style.Borders().CopyFrom(current.GetBordersIfPresent());
                    }
                }
                this.SetStyleIndex(style);
            }
            else if (numberFormats)
            {
                CellStyle style = this.CloneStyle();
                CellStyle from = source.GetStyle();
                style.SetNumberFormatIndex(from.NumberFormatIndex());
                style.SetNumberFormat(from.NumberFormat());
                this.SetStyleIndex(style);
            }
        }

        /// <summary>
        /// Copies source from another sheet or workbook: value, formula (converted to this
        /// workbook through state) and format.
        /// </summary>
        internal void CopyForPaste(Cell source, Display2.DisplayState state)
        {
            Runtime2.Workbook2 sourceBook = source.Book();
            Runtime2.Workbook2 targetBook = this.Book();
            object content = source.gzo;
            if (content is FormulaEntry)
            {
                FormulaEntry copy = new FormulaEntry();
                copy.CopyFrom((FormulaEntry)content, sourceBook, targetBook, state);
                this.gzo = copy;
            }
            else if (content is ScopedName)
            {
                if (content is SegmentMap)
                {
                    this.CloneRichText(source, null);
                }
                else if ((object)sourceBook == (object)targetBook)
                {
                    this.gzo = content;
                }
                else
                {
                    this.SetText(((ScopedName)content).Name);
                }
            }
            else
            {
                this.gzo = content;
            }
            if ((object)sourceBook == (object)targetBook)
            {
                this.styleIndex = source.styleIndex;
            }
            else if (source.styleIndex >= 0)
            {
                this.SetStyleIndex(source.GetStyle());
            }
        }

        // ---- moving references ----

        /// <summary>
        /// Updates the formula's references for count rows inserted (negative: deleted) at row.
        /// </summary>
        internal void AdjustRows(int row, int count, Spreadsheet3.Sheet sheet, bool adjust)
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            if (entry == null || count == 0)
            {
                return;
            }
            if (entry.formulaBytes != null)
            {
                Serialization2.PayloadCodec.WriteRangeA(sheet, adjust, row, count, this.row, this.row, -1, -1, entry.formulaBytes);
            }
            SurfaceBuffer definition = entry.GetSharedDefinition();
            if (definition != null)
            {
                definition.PaintSpan(sheet, adjust, this.row, this.row, count, row);
            }
        }

        /// <summary>
        /// Updates the formula's references for count columns inserted (negative: deleted) at
        /// column.
        /// </summary>
        internal void AdjustColumns(int column, int count, Spreadsheet3.Sheet sheet, bool adjust)
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            if (entry == null || count == 0)
            {
                return;
            }
            if (entry.formulaBytes != null)
            {
                Serialization2.PayloadCodec.WriteRangeB(sheet, adjust, column, count, this.column, this.column, -1, -1, entry.formulaBytes);
            }
            SurfaceBuffer definition = entry.GetSharedDefinition();
            if (definition != null)
            {
                definition.FillSpan(sheet, adjust, this.column, this.column, count, column);
            }
        }

        /// <summary>
        /// Updates references for an edit of kind inside area (cells inserted or deleted and
        /// shifted by count).
        /// </summary>
        internal void NotifyRangeChange(acx.BoundsSource kind, Geometry3.Extent area, int count, Spreadsheet3.Sheet sheet, bool adjust, int firstIndex, int lastIndex)
        {
            FormulaEntry entry = this.gzo as FormulaEntry;
            if (entry == null)
            {
                return;
            }
            if (entry.formulaBytes != null)
            {
                Serialization2.PayloadCodec.DispatchSegmentWrite(area, count, kind, sheet, adjust, entry.formulaBytes, -1, -1, this.row, this.column, firstIndex, lastIndex);
            }
            SurfaceBuffer definition = entry.GetSharedDefinition();
            if (definition != null)
            {
                definition.PaintShifted(sheet, adjust, area, count, kind, area.RowStart, area.RowEnd, area.ColumnStart, area.ColumnEnd);
            }
        }

        internal void InsertRowsInRange(Geometry3.Extent area, int count, Spreadsheet3.Sheet sheet, bool adjust)
        {
            this.NotifyRangeChange(acx.BoundsSource.RowsInserted, area, count, sheet, adjust, 0, 0);
        }

        internal void InsertColumnsInRange(Geometry3.Extent area, int count, Spreadsheet3.Sheet sheet, bool adjust)
        {
            this.NotifyRangeChange(acx.BoundsSource.ColumnsInserted, area, count, sheet, adjust, 0, 0);
        }

        /// <summary>
        /// Updates references for columns of area deleted; true when the cell itself lies in the
        /// deleted columns and is to be removed.
        /// </summary>
        internal bool RemoveColumnsInRange(Geometry3.Extent area, int count, Spreadsheet3.Sheet sheet, bool adjust)
        {
            this.NotifyRangeChange(acx.BoundsSource.ColumnsDeleted, area, count, sheet, adjust, 0, 0);
            return this.row >= area.RowStart && this.row <= area.RowEnd && this.column >= area.ColumnStart && this.column < area.ColumnStart + count;
        }

        /// <summary>
        /// Updates references for rows of area deleted. Returns 1 when the cell lies in the
        /// deleted rows (to be removed), 2 when it lies below them inside the area's columns (to
        /// be moved up), 0 otherwise.
        /// </summary>
        internal int RemoveRowsInRange(Geometry3.Extent area, int count, Spreadsheet3.Sheet sheet, bool adjust)
        {
            this.NotifyRangeChange(acx.BoundsSource.RowsDeleted, area, count, sheet, adjust, 0, 0);
            if (this.column < area.ColumnStart || this.column > area.ColumnEnd)
            {
                return 0;
            }
            if (this.row >= area.RowStart && this.row < area.RowStart + count)
            {
                return 1;
            }
            if (this.row >= area.RowStart + count)
            {
                return 2;
            }
            return 0;
        }

        // ---- sheet objects ----

        /// <summary>
        /// The merged area containing the cell, or null.
        /// </summary>
        internal Ranges2.Range2 GetTable()
        {
            ArrayList areas = this.sheet.MergedAreas();
            for (int i = 0; i < areas.Count; i++)
            {
                Geometry3.Extent area = (Geometry3.Extent)areas[i];
                if (this.row >= area.RowStart && this.row <= area.RowEnd && this.column >= area.ColumnStart && this.column <= area.ColumnEnd)
                {
                    return this.sheet.CreateRange(area.RowStart, area.ColumnStart, area.RowEnd - area.RowStart + 1, area.ColumnEnd - area.ColumnStart + 1);
                }
            }
            return null;
        }

        /// <summary>
        /// The comment of the cell, or null.
        /// </summary>
        internal Excel.Comments.Model.Note FindHyperlink()
        {
            Excel.Comments.Collections.NoteCollection notes = this.sheet.Sheet().Drawings();
            if (notes == null)
            {
                return null;
            }
            return notes.Item(this.row, this.column);
        }

        /// <summary>
        /// Sets the text of the cell's comment, adding the comment when there is none.
        /// </summary>
        internal void SetComment(string text)
        {
            Excel.Comments.Collections.NoteCollection notes = this.sheet.Sheet().Drawings();
            notes.Item(notes.FindOrAdd(this.row, this.column)).SetText(text);
        }
    }
}
