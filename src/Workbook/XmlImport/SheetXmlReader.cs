/*
 * Streams a worksheet XML document into the book's current sheet with an XmlTextReader, without
 * building a tree. ReadWorksheet calls ReadRoot to check the root and atomize its namespace, then
 * hands column and sheet-data elements to ReadColumns and ReadSheetData and skips everything else.
 * Each reading method starts on its element and leaves the reader after that element's end. Style
 * ids are translated through the registry's Tables, and shared strings go to the host's shared
 * string table. Compiled shared formulas are kept so later cells in document order can reuse them.
 */
namespace Workbook.XmlImport
{
    using System.Collections;
    using System.Xml;
    using App.Protocol;
    using App.Sequencing;
    using App.Spreadsheet3;
    using Codes3;
    using Config2;
    using Converters2;
    using Errors2;
    using Evaluation2;
    using Geometry3;
    using Spreadsheet3;
    using Tables2;

    internal class SheetXmlReader
    {
        // Fields
        private apc.Book book;
        private Sheet sheet;
        private HeaderRegistry registry;
        private string relationshipNamespace;
        /// <summary>
        /// Compared by reference against reader.NamespaceURI, which works only because ReadRoot
        /// atomizes it through the reader's NameTable.
        /// </summary>
        private string sheetNamespace;
        /// <summary>
        /// Maps a formula's shared-index attribute to the compiled bytes of the cell that defined
        /// it. Cells that refer to an index seen earlier reuse those bytes.
        /// </summary>
        private Hashtable sharedFormulas;
        /// <summary>
        /// When false, the formula branch in ReadCell is never taken.
        /// </summary>
        private bool readFormulas;
        private TableReader tableReader;

        // Methods
        internal SheetXmlReader(HeaderRegistry registry, apc.Book book, bool readFormulas)
        {
            this.registry = registry;
            this.book = book;
            // Cells go to book.mxd, which is fixed when the reader is built.
            this.sheet = book.mxd;
            this.sharedFormulas = new Hashtable();
            this.readFormulas = readFormulas;
        }

        internal void ReadWorksheet(XmlTextReader reader)
        {
            this.ReadRoot(reader);
            if (reader.IsEmptyElement)
            {
                return;
            }
            reader.Read();
            // Loops until the root's end element. Child elements outside the sheet namespace, or
            // with other names, are skipped whole.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace))
                {
                    string name = reader.LocalName;
                    if (name == FeatureFlags.atbh(563598))
                    {
                        // No Skip follows a handler, because each handler already moves past its
                        // own element.
                        this.ReadColumns(reader);
                        continue;
                    }
                    if (name == FeatureFlags.atbh(563610))
                    {
                        this.ReadSheetData(reader);
                        continue;
                    }
                }
                reader.Skip();
            }
        }

        private void ReadSheetData(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            // A row without a row-number attribute takes the previous row plus one, so the first
            // such row is row 0.
            int row = -1;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType != XmlNodeType.Element) || !object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace))
                {
                    reader.Skip();
                    continue;
                }
                // Any other element in the sheet namespace inside sheet data is rejected with an
                // InvalidFormat error that carries its name.
                if (reader.LocalName != FeatureFlags.atbh(563632))
                {
                    reader.Skip();
                    throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(563642) + reader.LocalName);
                }
                row = this.ReadRow(reader, row);
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads one row element: its attributes, its run at the end of the cell store, its style,
        /// outline, height and hidden settings, and then its cells in order. Returns the zero-based
        /// row index so the next row can default to that index plus one.
        /// </summary>
        private int ReadRow(XmlTextReader reader, int previousRow)
        {
            int row = previousRow + 1;
            int styleId = -1;
            double height = -1.0;
            bool customFormat = false;
            bool customHeight = false;
            bool hidden = false;
            bool hasHeight = false;
            short outlineLevel = -1;
            bool collapsed = false;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != string.Empty)
                    {
                        continue;
                    }
                    if (reader.LocalName == FeatureFlags.atbh(563706))
                    {
                        // The attribute is one-based, so 5 becomes row 4.
                        row = EnumTextMapper.ParseInt(reader.Value) - 1;
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(563712))
                    {
                        styleId = EnumTextMapper.ParseInt(reader.Value);
                    }
                    else if ((reader.LocalName == FeatureFlags.atbh(563718)) && (reader.Value == FeatureFlags.atbh(563746)))
                    {
                        customFormat = true;
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(563752))
                    {
                        height = EnumTextMapper.ParseDouble(reader.Value);
                        // Heights above 409.5 are clamped to 409.5.
                        if (height > 409.5)
                        {
                            height = 409.5;
                        }
                        hasHeight = true;
                    }
                    else if ((reader.LocalName == FeatureFlags.atbh(563760)) && (reader.Value == FeatureFlags.atbh(563788)))
                    {
                        customHeight = true;
                    }
                    else if ((reader.LocalName == FeatureFlags.atbh(563794)) && (reader.Value == FeatureFlags.atbh(563810)))
                    {
                        hidden = true;
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(563816))
                    {
                        outlineLevel = EnumTextMapper.ParseShort(reader.Value);
                    }
                    else if ((reader.LocalName == FeatureFlags.atbh(563844)) && (reader.Value == FeatureFlags.atbh(563866)))
                    {
                        collapsed = true;
                    }
                }
                reader.MoveToElement();
            }
            EventList rowEvents = this.sheet.SheetData().CellStore().AddRunAtEnd(row, 0x10);
            // A row style is applied only when a style id is given and the custom-format flag is
            // set. An id missing from the registry raises InvalidFormat naming the row.
            if ((styleId != -1) && customFormat)
            {
                object style = this.registry.Tables[styleId];
                if (style == null)
                {
                    throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(563872) + row);
                }
                rowEvents.Channel((int) style);
                rowEvents.SetHasChannel(true);
            }
            rowEvents.SetMarked(collapsed);
            if (outlineLevel != -1)
            {
                rowEvents.SetLayerIndex((byte) outlineLevel);
            }
            // With the custom-height flag, the height goes to SetColumnWidth keyed by row. Without
            // it, the run's Duration gets twenty times the height (15 becomes 300), and SetEnabled
            // is set.
            if (hasHeight)
            {
                if (customHeight)
                {
                    this.sheet.SheetData().SetColumnWidth(row, height);
                }
                else
                {
                    rowEvents.Duration((ushort) (height * 20.0));
                    rowEvents.SetEnabled(true);
                }
            }
            rowEvents.SetDisabled(hidden);
            // An empty row element has no cells, and Skip moves past it.
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return row;
            }
            // Column positions restart for each row, so a cell without a reference lands at column
            // 0 or just after the previous cell.
            int column = -1;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == FeatureFlags.atbh(563934))
                {
                    // Cell elements are matched by local name only, without the namespace check
                    // used in the other loops.
                    column = this.ReadCell(reader, rowEvents, row, column);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            return row;
        }

        /// <summary>
        /// Must be set before ReadWorksheet for inline string entries to be read; while it is null
        /// they are skipped.
        /// </summary>
        internal TableReader Handler
        {
            set
            {
                this.tableReader = value;
            }
        }

        /// <summary>
        /// Reads one cell element: its reference, style and value-type attributes, then its
        /// formula, value and inline-string children. Returns the column used so the next cell can
        /// default to the one after it.
        /// </summary>
        private int ReadCell(XmlTextReader reader, EventList row, int rowIndex, int previousColumn)
        {
            int styleId = -1;
            // A cell with no type attribute uses this fixed default type.
            string valueType = FeatureFlags.atbh(563940);
            string reference = null;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != string.Empty)
                    {
                        continue;
                    }
                    if (reader.LocalName == FeatureFlags.atbh(563946))
                    {
                        reference = reader.Value;
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(563952))
                    {
                        styleId = EnumTextMapper.ParseInt(reader.Value);
                    }
                    else if (reader.LocalName == FeatureFlags.atbh(563958))
                    {
                        valueType = reader.Value;
                    }
                }
                reader.MoveToElement();
            }
            int column = previousColumn + 1;
            if (reference != null)
            {
                int referenceRow;
                SpreadsheetUtils.ParseCellAddress(reference, out referenceRow, out column);
                // A reference must name the current row and a column after the previous cell, or
                // InvalidFormat is raised. Skipping columns is allowed.
                if ((rowIndex != referenceRow) || (column < (previousColumn + 1)))
                {
                    throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(563964));
                }
            }
            Cell cell = row.FindOrInsertEventIn(this.sheet.SheetData().CellStore(), column, false, false, false, 0);
            // The file's style id is translated through the registry, and a cell with no style id
            // gets 15.
            if (styleId != -1)
            {
                cell.SetStoredStyleIndex((int) this.registry.Tables[styleId]);
            }
            else
            {
                cell.SetStoredStyleIndex(15);
            }
            if (reader.IsEmptyElement)
            {
                // An empty cell element that is a spill anchor has its content cleared; any other
                // existing content stays.
                if (cell.IsSpillAnchor())
                {
                    cell.ClearContent();
                }
                reader.Skip();
                return column;
            }
            // Records whether a formula child came before the value child, which decides below
            // whether a spill anchor is cleared.
            bool noFormula = true;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if ((reader.NodeType != XmlNodeType.Element) || !object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace))
                {
                    reader.Skip();
                    continue;
                }
                if (this.readFormulas && (reader.LocalName == FeatureFlags.atbh(564002)))
                {
                    noFormula = false;
                    string formulaType = reader.GetAttribute(FeatureFlags.atbh(564008));
                    // Two formula types carry a range. One fills the whole range with the formula,
                    // sized by GetRangeSize. The other compiles it with BuildArrayFormula over the
                    // parsed extent and caches the bytes under the shared index when one is given.
                    if ((formulaType == FeatureFlags.atbh(564014)) || (formulaType == FeatureFlags.atbh(564028)))
                    {
                        string range = reader.GetAttribute(FeatureFlags.atbh(564050));
                        string sharedIndex = reader.GetAttribute(FeatureFlags.atbh(564060));
                        string formula = reader.ReadElementString();
                        if ((range != null) && (formula != null))
                        {
                            if (formulaType == FeatureFlags.atbh(564068))
                            {
                                int rows = 0;
                                int columns = 0;
                                GetRangeSize(range, out rows, out columns);
                                // The formula text is given a fixed prefix before it is handed to
                                // the cell.
                                cell.FillRangeFormula(FeatureFlags.atbh(564082) + formula, rows, columns);
                            }
                            else if (formulaType == FeatureFlags.atbh(564088))
                            {
                                Extent extent = EnumTextMapper.ParseRange(range);
                                byte[] compiled = cell.BuildArrayFormula(FeatureFlags.atbh(564104) + formula, extent);
                                if (sharedIndex != null)
                                {
                                    this.sharedFormulas[sharedIndex] = compiled;
                                }
                            }
                        }
                        else if ((formulaType == FeatureFlags.atbh(564110)) && (sharedIndex != null))
                        {
                            // A shared-type formula without range or text reuses the bytes cached
                            // for its index. If the defining cell has not been read yet, nothing
                            // is set.
                            object compiled = this.sharedFormulas[sharedIndex];
                            if (compiled != null)
                            {
                                cell.SetBytes((byte[]) compiled);
                            }
                        }
                    }
                    else
                    {
                        string formula = reader.ReadElementString();
                        // Any other formula type is stored as text with a fixed prefix.
                        cell.SetFormulaText(FeatureFlags.atbh(564044) + formula);
                    }
                    continue;
                }
                if (reader.LocalName == FeatureFlags.atbh(564126))
                {
                    // A value that follows a formula leaves a spill anchor alone; a value without
                    // a formula clears the anchor first.
                    if (noFormula && cell.IsSpillAnchor())
                    {
                        cell.ClearContent();
                    }
                    string value = reader.ReadElementString();
                    // Empty value text sets nothing, so the cell keeps whatever the earlier steps
                    // left.
                    if ((value != null) && (value != string.Empty))
                    {
                        this.SetCellValue(cell, value, valueType);
                    }
                    continue;
                }
                if (reader.LocalName == FeatureFlags.atbh(564132))
                {
                    // Inline strings are read only for the matching value type and only when a
                    // TableReader is set. The entry it returns goes into the shared string table.
                    if ((valueType == FeatureFlags.atbh(564140)) && (this.tableReader != null))
                    {
                        int entry = this.tableReader.ReadEntry(reader);
                        this.registry.Host.Worksheets().SharedStringTable.SetSharedString(cell, entry);
                    }
                    else
                    {
                        reader.Skip();
                    }
                    continue;
                }
                reader.Skip();
            }
            reader.ReadEndElement();
            return column;
        }

        /// <summary>
        /// Converts value text according to the cell's type. Numbers go through ParseDouble,
        /// shared-string indexes go into the shared string table, and two types are kept as raw
        /// text. The Boolean type is set true only when the text equals a fixed string. A null or
        /// unknown type leaves the cell unchanged.
        /// </summary>
        private void SetCellValue(Cell cell, string text, string valueType)
        {
            if (valueType == null)
            {
                return;
            }
            if (valueType == FeatureFlags.atbh(564162))
            {
                double number = EnumTextMapper.ParseDouble(text);
                cell.SetValueKeepFormula(number);
                return;
            }
            if (valueType == FeatureFlags.atbh(564168))
            {
                int index = EnumTextMapper.ParseInt(text);
                this.registry.Host.Worksheets().SharedStringTable.SetSharedString(cell, index);
                return;
            }
            if ((valueType == FeatureFlags.atbh(564174)) || (valueType == FeatureFlags.atbh(564184)))
            {
                cell.SetValueKeepFormula(text);
                return;
            }
            if (valueType == FeatureFlags.atbh(564190))
            {
                bool flag = text == FeatureFlags.atbh(564196);
                cell.SetValueKeepFormula(flag);
            }
        }

        /// <summary>
        /// Reads each column element in the sheet namespace and skips every other child.
        /// </summary>
        private void ReadColumns(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (((reader.NodeType == XmlNodeType.Element) && object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace)) && (reader.LocalName == FeatureFlags.atbh(564202)))
                {
                    this.ReadColumn(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads one column element's attributes and applies them to every column from first to
        /// last, skipping any child content. An element with no attributes applies nothing.
        /// </summary>
        private void ReadColumn(XmlTextReader reader)
        {
            if (!reader.HasAttributes)
            {
                reader.Skip();
                return;
            }
            int first = -1;
            int last = -1;
            int styleId = -1;
            short outlineLevel = -1;
            double width = -1.0;
            bool hasWidth = false;
            bool hidden = false;
            bool customWidth = false;
            bool collapsed = false;
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != string.Empty)
                {
                    continue;
                }
                if (reader.LocalName == FeatureFlags.atbh(564212))
                {
                    // The range start is one-based. With only this attribute present, the range
                    // covers a single column.
                    first = EnumTextMapper.ParseInt(reader.Value) - 1;
                    last = first;
                }
                else if (reader.LocalName == FeatureFlags.atbh(564222))
                {
                    last = EnumTextMapper.ParseInt(reader.Value) - 1;
                }
                else if (reader.LocalName == FeatureFlags.atbh(564232))
                {
                    width = EnumTextMapper.ParseDouble(reader.Value);
                    hasWidth = true;
                }
                else if (reader.LocalName == FeatureFlags.atbh(564246))
                {
                    styleId = EnumTextMapper.ParseInt(reader.Value);
                }
                else if ((reader.LocalName == FeatureFlags.atbh(564260)) && (reader.Value == FeatureFlags.atbh(564276)))
                {
                    hidden = true;
                }
                else if ((reader.LocalName == FeatureFlags.atbh(564282)) && (reader.Value == FeatureFlags.atbh(564308)))
                {
                    customWidth = true;
                }
                else if (reader.LocalName == FeatureFlags.atbh(564314))
                {
                    outlineLevel = EnumTextMapper.ParseShort(reader.Value);
                }
                else if ((reader.LocalName == FeatureFlags.atbh(564342)) && (reader.Value == FeatureFlags.atbh(564364)))
                {
                    collapsed = true;
                }
            }
            reader.MoveToElement();
            reader.Skip();
            for (int column = first; column <= last; column++)
            {
                // Columns above 255 are not stored, and the loop stops at the first one.
                if (column > 0xff)
                {
                    return;
                }
                buu.CellFormatBuilder format = this.sheet.SheetData().GetCellStore().GetOrCreate((byte) column);
                if (hasWidth && customWidth)
                {
                    // Width is set only when both the width and the custom-width flag are present.
                    // It is multiplied by the host's character width and truncated, so width 10 at
                    // character width 7 gives 70.
                    this.sheet.SheetData().SetColumnWidthFromPixels(column, (int) (width * this.registry.Host.Worksheets().GetCharWidth()));
                }
                if (styleId != -1)
                {
                    format.SetStyleIndex((int) this.registry.Tables[styleId]);
                }
                else
                {
                    // Columns without a style id get style 15.
                    format.SetStyleIndex(15);
                }
                if (outlineLevel != -1)
                {
                    format.method_4((byte) outlineLevel);
                }
                format.SetHidden(hidden);
                format.SetCollapsed(collapsed);
            }
        }

        private void ReadRoot(XmlTextReader reader)
        {
            // Only significant whitespace is reported, and with XmlResolver set to null no
            // external resources are resolved.
            reader.WhitespaceHandling = WhitespaceHandling.Significant;
            reader.XmlResolver = null;
            reader.MoveToContent();
            string namespaceURI = reader.NamespaceURI;
            // The root namespace must pass EnumTextMapper.AcceptAnyName and the root element must
            // have the expected local name. Either failure raises InvalidFormat.
            if (!EnumTextMapper.AcceptAnyName(namespaceURI))
            {
                throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(564370) + namespaceURI);
            }
            if ((reader.NodeType != XmlNodeType.Element) || (reader.LocalName != FeatureFlags.atbh(564414)))
            {
                throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(564436));
            }
            XmlNameTable nameTable = reader.NameTable;
            // Atomizing through the reader's NameTable yields the same string instances the reader
            // reports, which every reference comparison depends on.
            this.sheetNamespace = nameTable.Add(namespaceURI);
            this.relationshipNamespace = nameTable.Add(FeatureFlags.atbh(564494));
        }

        /// <summary>
        /// Returns a range's size in rows and columns; text without a colon counts as one cell.
        /// Ends at rows 2 and 5 and columns 1 and 3 give 4 rows and 3 columns.
        /// </summary>
        private static void GetRangeSize(string range, out int rows, out int columns)
        {
            int separator = 0;
            for (; separator < range.Length; separator++)
            {
                if (range[separator] == ':')
                {
                    break;
                }
            }
            if (separator == range.Length)
            {
                rows = 1;
                columns = 1;
                return;
            }
            int firstRow = 0;
            int lastRow = 0;
            int firstColumn = 0;
            int lastColumn = 0;
            SpreadsheetUtils.ParseCellAddress(range.Substring(0, separator), out firstRow, out firstColumn);
            SpreadsheetUtils.ParseCellAddress(range.Substring(separator + 1), out lastRow, out lastColumn);
            rows = (lastRow - firstRow) + 1;
            columns = (lastColumn - firstColumn) + 1;
        }
    }
}
