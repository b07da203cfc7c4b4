/*
 * Loads delimited text into a worksheet, starting at a given row and column. Each physical line
 * becomes one row, except where a quoted field runs across lines. LoadFile and LoadFromReader each
 * build a fresh loader, and one of the two read methods first calls CheckTargetArea to decide
 * whether the destination is blank. The read method then splits every line into fields and hands
 * each field to StoreCell. StoreCell either writes the text as is or runs ParseValue, which tries
 * column parsers, two fixed Boolean words, the number parser and then the date parser. Number
 * results can be cached by their text so repeats skip parsing.
 */
namespace Workbook.CellText
{
    using App.DateParsing;
    using App.Sequencing;
    using App.Spreadsheet3;
    using cbb;
    using Cells4;
    using Config2;
    using Evaluation2;
    using Formatting3;
    using Parsing3;
    using Results;
    using Spreadsheet.Csv;
    using Spreadsheet5;
    using sq;
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;

    internal partial class CellTextLoader
    {
        // Fields
        private bool targetIsBlank;
        private Worksheet2 worksheet;
        private CsvLoadOptions options;
        /// <summary>
        /// Any text present as a key here is never parsed into a value: ParseValue returns null for
        /// it, so StoreCell keeps it as a string. The lookup uses the exact text.
        /// </summary>
        private Hashtable textOnlyValues;
        private NumberParser numberParser;
        private DateTimeParser dateParser;
        /// <summary>
        /// A single ParseResult reused by every ParseValue call that matches a column parser or a
        /// Boolean word. A caller must read its value, kind and text before the next parse
        /// overwrites them.
        /// </summary>
        private ParseResult result;
        /// <summary>
        /// Maps a field's raw text either to the Cell that first received its Number value or to an
        /// object[] of that Cell and its format string. It is filled only when GetIgnoreBlankRows()
        /// is true.
        /// </summary>
        private Hashtable valueCache;
        /// <summary>
        /// Parsers indexed by field position relative to firstColumn. The array may be null and any
        /// entry may be null; in those cases only the built-in checks run.
        /// </summary>
        private ParserBase[] columnParsers;

        /// <summary>
        /// The number and date parsers are the workbook's own (its locale formatter's), and the
        /// column parsers come from the options. No text is listed as text-only here.
        /// </summary>
        internal CellTextLoader(Worksheet2 worksheet, CsvLoadOptions options)
        {
            this.worksheet = worksheet;
            this.options = options;
            this.result = new ParseResult();
            this.textOnlyValues = new Hashtable();
            this.valueCache = new Hashtable();
            this.columnParsers = options.GetColumnTypes();
            // Both parsers come from the workbook settings' number formats, so parsing follows
            // that formatter rather than anything in the file.
            Formatting4.LocaleFormatter locale = worksheet.GetPageSetup().GetWorkbook().GetSettings().GetNumberFormats();
            this.numberParser = locale.DateFormatter();
            this.dateParser = locale.TimeFormatter();
        }

        // Methods
        internal static void LoadFile(string path, Worksheet2 worksheet, int firstRow, int firstColumn, CsvLoadOptions options)
        {
            // A loader lives for one load only, so its cache and its blank-target flag never carry
            // over from one load to the next.
            new CellTextLoader(worksheet, options).ReadFile(path, firstRow, firstColumn);
        }

        /// <summary>
        /// Reads from a reader the caller supplies. The read methods seek its base stream back to
        /// the start first. The string-separator path closes the reader when it finishes; the
        /// single-character path leaves it open.
        /// </summary>
        internal static void LoadFromReader(StreamReader reader, Worksheet2 worksheet, int firstRow, int firstColumn, CsvLoadOptions options)
        {
            new CellTextLoader(worksheet, options).ReadStream(reader, firstRow, firstColumn);
        }

        /// <summary>
        /// Returns null when the text should stay a plain string: empty text, a listed text-only
        /// value, a negative date serial, or no match. Otherwise it returns either the shared
        /// result field or a parser's own result, carrying a kind, a value and optional
        /// number-format text.
        /// </summary>
        private ParseResult ParseValue(string text, int column)
        {
            if ((text == null) || (text == string.Empty))
            {
                return null;
            }
            if (this.columnParsers != null)
            {
                // A position past the end of the array reuses the last parser. With three parsers,
                // relative column 5 uses parsers[2].
                ParserBase parser = this.columnParsers[(column < this.columnParsers.Length) ? column : (this.columnParsers.Length - 1)];
                if (parser != null)
                {
                    // A column parser that accepts the text wins over every later check. Its
                    // display format becomes the result's text, which StoreCell then applies as
                    // the cell's number format.
                    object value = parser.ParseValue(text);
                    if (value != null)
                    {
                        this.result.SetValue(CellKind.Custom, value);
                        this.result.SetText(parser.GetDisplayFormat());
                        return this.result;
                    }
                }
            }
            // The text is upper-cased before it is compared with the two fixed strings. A match
            // gives Boolean true or false with no format.
            string upper = text.ToUpper();
            if (upper == FeatureFlags.atbh(564646))
            {
                this.result.SetValue(CellKind.Boolean, true);
                this.result.SetText(null);
                return this.result;
            }
            if (upper == FeatureFlags.atbh(564658))
            {
                this.result.SetValue(CellKind.Boolean, false);
                this.result.SetText(null);
                return this.result;
            }
            // This is checked only after the column parsers and Boolean words, so a text-only
            // entry cannot block those matches.
            if (this.textOnlyValues[text] != null)
            {
                return null;
            }
            // Number parsing runs only when GetUseDefaultFonts() is true. The parser's own result
            // object is returned as is.
            if (this.options.GetUseDefaultFonts() && (this.numberParser.Parse(text) != null))
            {
                return this.numberParser.GetResult();
            }
            // Date parsing runs only when GetTrimValues() is true, and only after number parsing
            // has failed or was switched off.
            if (this.options.GetTrimValues() && (this.dateParser.ParseText(text) != null))
            {
                ParseResult parsed = this.dateParser.GetOutput();
                if (parsed.GetKind() == CellKind.DateTime)
                {
                    // A DateTime result becomes a serial number under the workbook's 1904
                    // date-system setting. The result is relabelled Number, so the cell stores the
                    // serial rather than a date.
                    double serial = SpreadsheetUtils.DateToDouble((DateTime) parsed.GetValue(), this.worksheet.GetPageSetup().GetWorkbook().GetSettings().Is1904DateSystem());
                    // A date before the date system's origin gives a negative serial, and such
                    // text is kept as a string.
                    if (serial < 0.0)
                    {
                        return null;
                    }
                    parsed.SetValue(CellKind.Number, serial);
                }
                return parsed;
            }
            return null;
        }

        /// <summary>
        /// Writes the buffered field into the row at the given column, then clears the buffer for
        /// the next field. An empty buffer writes nothing and leaves the cell untouched, even
        /// though the caller has already advanced the column.
        /// </summary>
        private void StoreCell(EventList row, int column, int firstColumn, StringBuilder buffer)
        {
            if (buffer.Length == 0)
            {
                return;
            }
            Cell cell = row.FindEvent(column);
            string text = buffer.ToString();
            // Text of 30 characters or more goes straight in as text, with no parsing and no cache
            // lookup. So does any text when both parse options are off.
            if ((this.options.GetUseDefaultFonts() || this.options.GetTrimValues()) && (text.Length < 30))
            {
                // The cache is consulted only when GetIgnoreBlankRows() is true; otherwise every
                // field is parsed afresh.
                object cached = this.options.GetIgnoreBlankRows() ? this.valueCache[text] : null;
                if (cached != null)
                {
                    // When the target was blank, the cached cell's stored style index is copied as
                    // well. This carries over any format applied when that text was first parsed.
                    if (this.targetIsBlank)
                    {
                        Cell source = (Cell) cached;
                        cell.SetValue(source.GetValueForFormat());
                        cell.SetStoredStyleIndex(source.GetStoredStyleIndex());
                    }
                    else if (cached is Cell)
                    {
                        // The target is not blank and no format was cached, so only the value is
                        // copied and this cell keeps its own style.
                        Cell source = (Cell) cached;
                        cell.SetValue(source.GetValueForFormat());
                    }
                    else
                    {
                        // The target is not blank and a format was cached. The value is copied,
                        // and the format is applied to a clone of this cell's own style, just as
                        // for a fresh parse.
                        object[] entry = (object[]) cached;
                        cell.SetValue(((Cell) entry[0]).GetValueForFormat());
                        this.ApplyFormat(cell, (string) entry[1]);
                    }
                }
                else
                {
                    // ParseValue receives a relative column. With firstColumn 3, a field at sheet
                    // column 5 uses parser index 2.
                    ParseResult parsed = this.ParseValue(text, column - firstColumn);
                    if (parsed != null)
                    {
                        this.SetParsedValue(cell, parsed.GetValue(), parsed.GetKind());
                        string format = parsed.GetText();
                        if (format != null)
                        {
                            this.ApplyFormat(cell, format);
                        }
                        // Only Number results are cached; Boolean, Custom and other kinds are
                        // parsed every time they appear. Hashtable.Add cannot meet a duplicate key
                        // here, because this branch runs only after the lookup found no entry.
                        if (this.options.GetIgnoreBlankRows() && (parsed.GetKind() == CellKind.Number))
                        {
                            // The pair form keeps the format separate, so a later hit can apply it
                            // to that cell's own style. A blank target, or a result with no
                            // format, stores the cell alone.
                            if (!this.targetIsBlank && (format != null))
                            {
                                this.valueCache.Add(text, new object[] { cell, format });
                            }
                            else
                            {
                                this.valueCache.Add(text, cell);
                            }
                        }
                    }
                    else
                    {
                        cell.SetStringValue(text);
                    }
                }
            }
            else
            {
                // Long text, or any text when both parse options are off, is stored through
                // SetText. Short text that failed to parse uses SetStringValue instead.
                cell.SetText(text);
            }
            // Clearing the buffer here is what lets the read loops reuse one StringBuilder for
            // every field in the file.
            buffer.Remove(0, buffer.Length);
        }

        /// <summary>
        /// Stores a parsed value according to its kind. A Number or Double that is whole and lies
        /// strictly inside the int range is stored as an int, and anything else as a double. For
        /// example, 42.0 becomes int 42, while 2.5 and 3000000000.0 stay doubles.
        /// </summary>
        private void SetParsedValue(Cell cell, object value, CellKind kind)
        {
            switch (kind)
            {
                case CellKind.Boolean:
                    cell.SetBoolValue((bool) value);
                    return;

                case CellKind.DateTime:
                    cell.SetDateValue((DateTime) value);
                    return;

                case CellKind.Number:
                    break;

                default:
                    // Other kinds, such as Custom from a column parser, are dispatched on the
                    // runtime type of the value. Strings go in as text, and unknown types go
                    // through SetValue.
                    switch (Type.GetTypeCode(value.GetType()))
                    {
                        case TypeCode.Double:
                        {
                            double other = (double) value;
                            if (((other < 2147483647.0) && (other > -2147483648.0)) && (other == ((int) other)))
                            {
                                cell.SetIntValue((int) other);
                                return;
                            }
                            cell.SetDoubleValue(other);
                            return;
                        }
                        case TypeCode.DateTime:
                            cell.SetDateValue((DateTime) value);
                            return;

                        case TypeCode.String:
                            cell.SetText((string) value);
                            return;

                        default:
                            cell.SetValue(value);
                            return;
                    }
            }
            // Reached only for Number, whose value must be a boxed double for this cast to
            // succeed.
            double number = (double) value;
            if (((number < 2147483647.0) && (number > -2147483648.0)) && (number == ((int) number)))
            {
                cell.SetIntValue((int) number);
                return;
            }
            cell.SetDoubleValue(number);
        }

        /// <summary>
        /// Clones the cell's current style so the number-format change affects only this cell, then
        /// stores the modified copy as the cell's style.
        /// </summary>
        private void ApplyFormat(Cell cell, string format)
        {
            CellStyle style = cell.CloneStyle();
            style.SetNumberFormat(format);
            cell.SetStyleIndex(style);
        }

        /// <summary>
        /// Sets targetIsBlank to true only in two cases: the sheet has no rows, or no row at or
        /// after firstRow has a Channel() other than 15 and no cell at or right of firstColumn in
        /// those rows has a styleIndex other than -1 or 15. Content anywhere below or to the right
        /// of the start counts, not just the area the file will fill.
        /// </summary>
        private void CheckTargetArea(int firstRow, int firstColumn)
        {
            if (this.worksheet.CellStore().Count < 1)
            {
                this.targetIsBlank = true;
                return;
            }
            IEnumerator rows = this.worksheet.CellStore().GetEnumerator();
            try
            {
                while (rows.MoveNext())
                {
                    EventList row = (EventList) rows.Current;
                    // Rows above firstRow are never written by the load, so they are ignored.
                    if (row.TrackIndex() < firstRow)
                    {
                        continue;
                    }
                    // Any row in range whose Channel() is not 15 makes the target non-blank,
                    // without its cells being examined.
                    if (row.Channel() != 15)
                    {
                        this.targetIsBlank = false;
                        return;
                    }
                    // A row with no cells, or whose last cell lies left of firstColumn, is passed
                    // over without scanning its cells.
                    if ((row.EventCount() < 1) || (row.Last().GetColumn() < firstColumn))
                    {
                        continue;
                    }
                    IEnumerator cells = row.GetEvents().GetEnumerator();
                    try
                    {
                        while (cells.MoveNext())
                        {
                            Cell cell = (Cell) cells.Current;
                            // Cells with styleIndex -1 or 15, and cells left of firstColumn, do
                            // not count as content.
                            if ((cell.GetColumn() < firstColumn) || ((cell.styleIndex == -1) || (cell.styleIndex == 15)))
                            {
                                continue;
                            }
                            this.targetIsBlank = false;
                            return;
                        }
                    }
                    finally
                    {
                        IDisposable disposable = cells as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
            }
            finally
            {
                IDisposable disposable2 = rows as IDisposable;
                if (disposable2 != null)
                {
                    disposable2.Dispose();
                }
            }
            // Reached only after every row has been scanned without finding content.
            this.targetIsBlank = true;
        }

        private void ReadFile(string path, int firstRow, int firstColumn)
        {
            // FileShare.ReadWrite lets the file be opened even while another process holds it open
            // for writing.
            FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // When afby is set, the StreamReader takes its encoding from a byte order mark and
            // otherwise uses UTF-8. When afby is clear, the options' encoding is used.
            StreamReader reader = this.options.afby ? new StreamReader(stream) : new StreamReader(stream, this.options.GetEncoding());
            // A single-character separator uses the simpler per-character scan; any other
            // separator needs the multi-character match.
            if (this.options.HasSingleCharSeparator())
            {
                this.ReadWithCharSeparator(reader, firstRow, firstColumn);
            }
            else
            {
                this.ReadWithStringSeparator(reader, firstRow, firstColumn);
            }
            reader.Close();
        }

        private void ReadStream(StreamReader reader, int firstRow, int firstColumn)
        {
            if (this.options.HasSingleCharSeparator())
            {
                this.ReadWithCharSeparator(reader, firstRow, firstColumn);
            }
            else
            {
                this.ReadWithStringSeparator(reader, firstRow, firstColumn);
            }
        }

        /// <summary>
        /// Splits each line on one separator character. A field that begins with a double quote is
        /// read as quoted: doubled quotes become one quote and separators inside it are kept. If
        /// the line ends before the closing quote, the next line is appended after a fixed joining
        /// string, and that field and the rest of its record stay in the current row.
        /// </summary>
        private void ReadWithCharSeparator(StreamReader reader, int firstRow, int firstColumn)
        {
            char separator = this.options.GetSeparatorChar();
            // Rewinds so the stream is read from its start, wherever the reader's stream was
            // positioned before.
            reader.BaseStream.Seek(0L, SeekOrigin.Begin);
            ProgressTracker.Step();
            // Must run before any row is created below; otherwise FindOrInsertRun would add the
            // very rows the check inspects.
            this.CheckTargetArea(firstRow, firstColumn);
            EventList row = null;
            int column = 0;
            int rowIndex = firstRow;
            StringBuilder buffer = new StringBuilder();
            while (reader.Peek() != -1)
            {
                string line = reader.ReadLine();
                column = firstColumn;
                // Every physical line advances the row, including blank lines, which get a row
                // with no cells. Continuation lines of a quoted field do not advance it.
                row = this.worksheet.CellStore().FindOrInsertRun(rowIndex++, false, false);
                for (int i = 0; i < line.Length; i++)
                {
                    if (line[i] == '"')
                    {
                        // A quote inside a field that has already started is an ordinary
                        // character, so the text abc"d stays abc"d.
                        if (buffer.Length != 0)
                        {
                            buffer.Append(line[i]);
                        }
                        else
                        {
                            // Skips the opening quote. The inner loop leaves i on the closing
                            // quote, and the for loop's increment then steps past it.
                            bool inQuotes = true;
                            i++;
                            while (inQuotes)
                            {
                                if (i < line.Length)
                                {
                                    if (line[i] == '"')
                                    {
                                        // A quote that ends the line closes the field. Otherwise
                                        // the next character decides between an escaped quote and
                                        // a close, so "a""b" leaves a"b in the buffer.
                                        if ((i + 1) == line.Length)
                                        {
                                            inQuotes = false;
                                        }
                                        else if (line[i + 1] == '"')
                                        {
                                            buffer.Append(line[i]);
                                            i++;
                                        }
                                        else
                                        {
                                            inQuotes = false;
                                        }
                                    }
                                    else
                                    {
                                        buffer.Append(line[i]);
                                    }
                                    if (inQuotes)
                                    {
                                        i++;
                                    }
                                }
                                else
                                {
                                    // End of file inside quotes keeps whatever was collected.
                                    // Since i is past the end of the line, the for loop exits and
                                    // the field is stored.
                                    if (reader.Peek() == -1)
                                    {
                                        break;
                                    }
                                    // Reading the next line here replaces line, so the outer for
                                    // loop keeps scanning the continued text within the same row.
                                    buffer.Append(FeatureFlags.atbh(564672));
                                    line = reader.ReadLine();
                                    i = 0;
                                }
                            }
                        }
                    }
                    else if (line[i] == separator)
                    {
                        // The column advances even for an empty field, so a,,b puts b two columns
                        // after a.
                        this.StoreCell(row, column++, firstColumn, buffer);
                        // With a space separator, any run of spaces counts as one separator. The
                        // scan stops i on the last space so that the loop's increment lands on the
                        // next field.
                        if (separator == ' ')
                        {
                            i++;
                            while ((i < line.Length) && (line[i] == ' '))
                            {
                                i++;
                            }
                            i--;
                        }
                    }
                    else
                    {
                        buffer.Append(line[i]);
                    }
                }
                // Stores the line's last field. A trailing separator leaves the buffer empty, so
                // no cell is written.
                if (buffer.Length > 0)
                {
                    this.StoreCell(row, column++, firstColumn, buffer);
                }
            }
            if (buffer.Length > 0)
            {
                this.StoreCell(row, column, firstColumn, buffer);
            }
        }

        /// <summary>
        /// Follows the same quoting and row rules as ReadWithCharSeparator, but recognises a
        /// separator by matching each of its characters from the current position. When a later
        /// separator character differs, the first character is kept as field text.
        /// </summary>
        private void ReadWithStringSeparator(StreamReader reader, int firstRow, int firstColumn)
        {
            string separator = this.options.GetSeparator();
            reader.BaseStream.Seek(0L, SeekOrigin.Begin);
            ProgressTracker.Step();
            this.CheckTargetArea(firstRow, firstColumn);
            EventList row = null;
            int column = 0;
            int rowIndex = firstRow;
            StringBuilder buffer = new StringBuilder();
            while (reader.Peek() != -1)
            {
                string line = reader.ReadLine();
                column = firstColumn;
                row = this.worksheet.CellStore().FindOrInsertRun(rowIndex++, false, false);
                for (int i = 0; i < line.Length; i++)
                {
                    if (line[i] == '"')
                    {
                        if (buffer.Length != 0)
                        {
                            buffer.Append(line[i]);
                        }
                        else
                        {
                            bool inQuotes = true;
                            i++;
                            while (inQuotes)
                            {
                                if (i < line.Length)
                                {
                                    if (line[i] == '"')
                                    {
                                        if ((i + 1) == line.Length)
                                        {
                                            inQuotes = false;
                                        }
                                        else if (line[i + 1] == '"')
                                        {
                                            buffer.Append(line[i]);
                                            i++;
                                        }
                                        else
                                        {
                                            inQuotes = false;
                                        }
                                    }
                                    else
                                    {
                                        buffer.Append(line[i]);
                                    }
                                    if (inQuotes)
                                    {
                                        i++;
                                    }
                                }
                                else
                                {
                                    if (reader.Peek() == -1)
                                    {
                                        break;
                                    }
                                    buffer.Append(FeatureFlags.atbh(564678));
                                    line = reader.ReadLine();
                                    i = 0;
                                }
                            }
                        }
                    }
                    else if (line[i] == separator[0])
                    {
                        bool matches = true;
                        for (int k = 1; k < separator.Length; k++)
                        {
                            if ((i + k) >= line.Length)
                            {
                                break;
                            }
                            if (line[i + k] != separator[k])
                            {
                                matches = false;
                                break;
                            }
                        }
                        if (matches)
                        {
                            this.StoreCell(row, column++, firstColumn, buffer);
                            // Skips the rest of the separator. With separator "::" on a::b, i
                            // moves from the first colon to the second, and the loop's increment
                            // lands on b.
                            i += separator.Length - 1;
                        }
                        else
                        {
                            buffer.Append(line[i]);
                        }
                    }
                    else
                    {
                        buffer.Append(line[i]);
                    }
                }
                if (buffer.Length > 0)
                {
                    this.StoreCell(row, column++, firstColumn, buffer);
                }
            }
            if (buffer.Length > 0)
            {
                this.StoreCell(row, column, firstColumn, buffer);
            }
            reader.Close();
        }
    }
}
