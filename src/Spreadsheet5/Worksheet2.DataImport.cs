/*
 * Moves data between this worksheet's cells and .NET data objects in both directions.
 * ExportDataTable reads a block of cells into a new DataTable and types each column from the first
 * data row. The Import overloads write into the sheet through three workers:
 * SheetExporter.WriteSheet over a DataCursor adapter, ImportDataReaderCore for forward-only
 * readers, and ImportDataTableCore for DataTables, where the last two can build row runs in bulk
 * and commit them with one ReplaceRuns call. The array setters write cell by cell through
 * GetOrCreateCell and clip at row index 1048575 and column index 16383, and the text-file and
 * stream loaders hand off to CellTextLoader.
 */
namespace Spreadsheet5 {
    public partial class Worksheet2 : System.Collections.IEnumerable {
        /// <summary>
        /// Reads a rowCount by columnCount block that starts at (firstRow, firstColumn). With a
        /// header row, the first sheet row gives the column names and is used up. For example,
        /// firstRow 5 and rowCount 10 then yield data rows 6 to 14. A cell whose kind does not fit
        /// its column's DataType is skipped when SkipErrorValues is on. Otherwise a
        /// FormulaException that names the cell address is thrown.
        /// </summary>
        public System.Data.DataTable ExportDataTable(int firstRow, int firstColumn, int rowCount, int columnCount, nw.ImportOptions options) {
            App.Sequencing.EventList row = null;
            System.Data.DataTable table = null;
            System.Data.DataRow dataRow = null;
            int rowIndex = 0;
            // When flag 372 is set, the whole setup block is skipped and the row loop is entered
            // with resume true, so its first pass creates no new DataRow.
            bool resume = Config2.FeatureFlags.IsSet(372);
            if (!resume) {
                // Only zero counts are rejected here. Any other counts go to ValidateCellRange as
                // an inclusive last index, so firstRow 2 with rowCount 3 is checked as rows 2 to
                // 4.
                if (rowCount == 0 || columnCount == 0) {
                    throw new System.ArgumentException(Config2.FeatureFlags.GetString(14280));
                }
                App.Spreadsheet.WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
                table = new System.Data.DataTable();
                if (options.HasHeaderRow()) {
                    // The header run can come back null. Columns added while it is null keep the
                    // default names that DataColumnCollection.Add() assigns.
                    row = CellStore().FindOrInsertRun(firstRow, true, false);
                    for (int column = firstColumn; column < firstColumn + columnCount; column++) {
                        System.Data.DataColumn dataColumn = table.Columns.Add();
                        if (row != null) {
                            Evaluation2.Cell headerCell = row.TryFindEvent(column);
                            // DataTable column names must be unique, so two header cells with the
                            // same formatted text make this assignment throw.
                            if (headerCell != null) dataColumn.ColumnName = headerCell.GetFormattedText();
                        }
                    }
                    // Moving firstRow down and shrinking rowCount means the header row is never
                    // read again as data.
                    firstRow++;
                    rowCount--;
                } else {
                    // Without a header, the table gets columnCount unnamed columns. Table column 0
                    // maps to sheet column firstColumn.
                    for (int column = 0; column < columnCount; column++) table.Columns.Add();
                }
                // A range that held only the header returns a table with columns and no rows.
                // Those columns keep their default DataType.
                if (rowCount <= 0) return table;
                // Only the first data row decides the column types. A later cell of another kind
                // must match one of the accepted type pairs below, or it is skipped or causes a
                // throw.
                row = CellStore().FindOrInsertRun(firstRow, true, false);
                if (row != null) {
                    for (int column = 0; column < columnCount; column++) {
                        Evaluation2.Cell typeCell = row.TryFindEvent(column + firstColumn);
                        // The loop index is the table column, so the sheet cell is looked up at
                        // column + firstColumn. Missing cells fall back to the fixed type resolved
                        // in the else branch.
                        if (typeCell != null) SetColumnType(table, column, typeCell);
                        else table.Columns[column].DataType = System.Type.GetTypeFromHandle(apo.ReflectionHelper.GetTypeHandle(16777219));
                    }
                } else {
                    for (int column = 0; column < columnCount; column++)
                        table.Columns[column].DataType = System.Type.GetTypeFromHandle(apo.ReflectionHelper.GetTypeHandle(16777219));
                }
                // Rows are counted from the first data row, which is below the header when there
                // is one.
                rowIndex = firstRow;
            }
            // Outside the resume path, each sheet row from firstRow to firstRow + rowCount - 1
            // gets one DataRow, even when the sheet row has no run. Empty rows therefore appear as
            // all-DBNull rows, and the row count matches rowCount.
            for (; resume || rowIndex < firstRow + rowCount; rowIndex++) {
                if (resume) {
                    resume = false;
                } else {
                    dataRow = table.NewRow();
                    // The row is added first and filled afterwards. The assignments below write
                    // into the same DataRow object, which is already in the table.
                    table.Rows.Add(dataRow);
                    row = CellStore().FindOrInsertRun(rowIndex, true, false);
                }
                if (row != null) {
                    // Walks sheet columns. Each table column index is column - firstColumn.
                    for (int column = firstColumn; column < firstColumn + columnCount; column++) {
                        Evaluation2.Cell cell = row.TryFindEvent(column);
                        if (cell != null) {
                            // Boolean, DateTime and Numeric cells either store a value and
                            // continue with the next column, are skipped, or throw. Error, Text
                            // and Unknown cells break out to the formatted-text handling below the
                            // switch. Any other kind is ignored.
                            switch (cell.GetValueKind()) {
                            case Cells4.CellKind.Boolean:
                                // A Boolean is stored only when the column's DataType equals this
                                // one handle-resolved type. No conversion to the other column
                                // types is tried.
                                if (table.Columns[column - firstColumn].DataType == System.Type.GetTypeFromHandle(apo.ReflectionHelper.GetTypeHandle(16777221))) {
                                    dataRow[column - firstColumn] = cell.GetBoolValue();
                                    // Inside the switch, continue moves the enclosing column loop
                                    // on to the next column.
                                    continue;
                                }
                                if (options.SkipErrorValues()) continue;
                                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidData, Config2.FeatureFlags.GetString(13822) + cell.GetAddress() + Config2.FeatureFlags.GetString(13870));
                            // A DateTime cell is stored as a date value or as its formatted text,
                            // whichever matches the column type.
                            case Cells4.CellKind.DateTime:
                                if (table.Columns[column - firstColumn].DataType == System.Type.GetTypeFromHandle(apo.ReflectionHelper.GetTypeHandle(16777369))) {
                                    dataRow[column - firstColumn] = cell.GetDateValue();
                                    continue;
                                }
                                if (table.Columns[column - firstColumn].DataType == System.Type.GetTypeFromHandle(apo.ReflectionHelper.GetTypeHandle(16777219))) {
                                    dataRow[column - firstColumn] = cell.GetFormattedText();
                                    continue;
                                }
                                if (options.SkipErrorValues()) continue;
                                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidData, Config2.FeatureFlags.GetString(13936) + cell.GetAddress() + Config2.FeatureFlags.GetString(13984));
                            // A Numeric cell is checked against four column types in this order,
                            // and the first match wins. A number in a text-typed column is
                            // converted with double.ToString(), which uses the current culture.
                            case Cells4.CellKind.Numeric:
                                if (table.Columns[column - firstColumn].DataType == System.Type.GetTypeFromHandle(apo.ReflectionHelper.GetTypeHandle(16777367))) {
                                    dataRow[column - firstColumn] = cell.GetDoubleValue();
                                    continue;
                                }
                                if (table.Columns[column - firstColumn].DataType == System.Type.GetTypeFromHandle(apo.ReflectionHelper.GetTypeHandle(16777230))) {
                                    dataRow[column - firstColumn] = cell.GetIntValue();
                                    continue;
                                }
                                if (table.Columns[column - firstColumn].DataType == System.Type.GetTypeFromHandle(apo.ReflectionHelper.GetTypeHandle(16777219))) {
                                    dataRow[column - firstColumn] = cell.GetDoubleValue().ToString();
                                    continue;
                                }
                                if (table.Columns[column - firstColumn].DataType == System.Type.GetTypeFromHandle(apo.ReflectionHelper.GetTypeHandle(16777369))) {
                                    // A numeric cell in a date-typed column is read back through
                                    // GetDateValue rather than as a double.
                                    dataRow[column - firstColumn] = cell.GetDateValue();
                                    continue;
                                }
                                if (options.SkipErrorValues()) continue;
                                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidData, Config2.FeatureFlags.GetString(14052) + cell.GetAddress() + Config2.FeatureFlags.GetString(14100));
                            case Cells4.CellKind.Error:
                                break;
                            case Cells4.CellKind.Text:
                                break;
                            case Cells4.CellKind.Unknown:
                                break;
                            default:
                                continue;
                            }
                            // Error, Text and Unknown cells land here. Null or empty formatted
                            // text leaves the field as DBNull with no error, whatever the column
                            // type.
                            string text = cell.GetFormattedText();
                            if ((object)text != null && text != "") {
                                // Non-empty text is stored only in a column of the handle-resolved
                                // text type. In any other column it is dropped when
                                // SkipErrorValues is on and throws when it is off.
                                if (table.Columns[column - firstColumn].DataType == System.Type.GetTypeFromHandle(apo.ReflectionHelper.GetTypeHandle(16777219)))
                                    dataRow[column - firstColumn] = text;
                                else if (!options.SkipErrorValues())
                                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidData, Config2.FeatureFlags.GetString(14168) + cell.GetAddress() + Config2.FeatureFlags.GetString(14216));
                            }
                        }
                    }
                }
            }
            return table;
        }
        /// <summary>
        /// Hands the cursor straight to SheetExporter.WriteSheet, which does all of the writing.
        /// The return value is whatever WriteSheet reports.
        /// </summary>
        public int ImportSource(bmb.DataCursor source, int firstRow, int firstColumn, ExportModels.ExportOptions options) {
            return Export4.SheetExporter.WriteSheet(source, this, firstRow, firstColumn, options);
        }
        /// <summary>
        /// Wraps the DataTable in a DataCursor adapter so that WriteSheet handles tables, views and
        /// readers through the same interface.
        /// </summary>
        public int ImportDataTable(System.Data.DataTable table, int firstRow, int firstColumn, ExportModels.ExportOptions options) {
            bmb.DataCursor cursor = new can.DataTableReader(table);
            return Export4.SheetExporter.WriteSheet(cursor, this, firstRow, firstColumn, options);
        }
        /// <summary>
        /// Same path as ImportDataTable, but the cursor walks the rows of the DataView.
        /// </summary>
        public int ImportDataView(System.Data.DataView view, int firstRow, int firstColumn, ExportModels.ExportOptions options) {
            bmb.DataCursor cursor = new App.Data.Views.DataViewReader(view);
            return Export4.SheetExporter.WriteSheet(cursor, this, firstRow, firstColumn, options);
        }
        public int ImportDataReader(System.Data.IDataReader reader, int firstRow, int firstColumn, ExportModels.ExportOptions options) {
            // The reader is wrapped together with the second argument -1 and then written by
            // WriteSheet, like the other cursor sources.
            bmb.DataCursor cursor = new App.Data.Readers.DataReaderWrapper(reader, -1);
            return Export4.SheetExporter.WriteSheet(cursor, this, firstRow, firstColumn, options);
        }
        /// <summary>
        /// Parses the address string into a row and column, then imports the whole table there,
        /// inserting rows.
        /// </summary>
        public int ImportTableByRange(System.Data.DataTable table, bool showHeader, string address) {
            int row,
                column;
            App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(address, out row, out column);
            return ImportTable(table, showHeader, row, column);
        }
        /// <summary>
        /// Covers every table row and column with no date format, and passes convertStrings through
        /// to ImportDataTableCore.
        /// </summary>
        public int ImportTableWithHeaders(System.Data.DataTable table, bool showHeader, int firstRow, int firstColumn, bool insertRows, bool convertStrings) {
            return ImportDataTableCore(table, showHeader, firstRow, firstColumn, table.Rows.Count, table.Columns.Count, insertRows, null, convertStrings);
        }
        public int ImportTable(System.Data.DataTable table, bool showHeader, int firstRow, int firstColumn) {
            // Goes through ImportDataTableBasic, then ImportDataTableRange, then
            // ImportDataTableCore. Along that chain dateFormat is null and convertStrings is
            // false.
            return ImportDataTableBasic(table, showHeader, firstRow, firstColumn, table.Rows.Count, table.Columns.Count, true);
        }
        public int ImportTableWithFormat(System.Data.DataTable table, bool showHeader, int firstRow, int firstColumn, bool insertRows) {
            // Same chain as ImportTable, but the caller chooses whether rows are inserted.
            return ImportDataTableBasic(table, showHeader, firstRow, firstColumn, table.Rows.Count, table.Columns.Count, insertRows);
        }
        public int ImportTableWithLimits(System.Data.DataTable table, bool showHeader, int firstRow, int firstColumn, int rowCount, int columnCount) {
            // Same chain as ImportTable, with caller-given counts. ImportDataTableCore clamps
            // these to the table size and the sheet bounds.
            return ImportDataTableBasic(table, showHeader, firstRow, firstColumn, rowCount, columnCount, true);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState .Never )]
        [System.Obsolete("Use Cells.ImportDataReader(SqlDataReader,int,int,bool) method. instead.")]
        [System.ComponentModel.BrowsableAttribute(false)]
        public int ImportSqlReaderLegacy(System.Data.SqlClient.SqlDataReader reader, int firstRow, int firstColumn, bool useRuns) {
            // Forwards with showHeader false through ImportSqlReaderWithHeaders,
            // ImportSqlReaderCore and ImportSqlReaderOptions, ending in ImportDataReaderCore.
            return ImportSqlReaderWithHeaders(reader, false, firstRow, firstColumn, useRuns);
        }
        public int ImportSqlReader(System.Data.SqlClient.SqlDataReader reader, int firstRow, int firstColumn, bool useRuns) {
            // Same result as the legacy overload, with one less hop in the call chain.
            return ImportSqlReaderCore(reader, false, firstRow, firstColumn, useRuns);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState .Never )]
        [System.ComponentModel.BrowsableAttribute(false)]
        [System.Obsolete("Use Cells.ImportDataReader(SqlDataReader,bool,int,int,bool) method. instead.")]
        public int ImportSqlReaderWithHeaders(System.Data.SqlClient.SqlDataReader reader, bool showHeader, int firstRow, int firstColumn, bool useRuns) {
            return ImportSqlReaderCore(reader, showHeader, firstRow, firstColumn, useRuns);
        }
        public int ImportSqlReaderCore(System.Data.SqlClient.SqlDataReader reader, bool showHeader, int firstRow, int firstColumn, bool useRuns) {
            // Fills in the defaults, with no date format and no string conversion.
            return ImportSqlReaderOptions(reader, showHeader, firstRow, firstColumn, useRuns, null, false);
        }
        [System.Obsolete("Use Cells.ImportDataReader(SqlDataReader,bool,int,int,bool,string,bool) method. instead.")]
        [System.ComponentModel.BrowsableAttribute(false)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState .Never )]
        public int ImportSqlReaderFull(System.Data.SqlClient.SqlDataReader reader, bool showHeader, int firstRow, int firstColumn, bool useRuns, string dateFormat, bool convertStrings) {
            return ImportSqlReaderOptions(reader, showHeader, firstRow, firstColumn, useRuns, dateFormat, convertStrings);
        }
        public int ImportSqlReaderOptions(System.Data.SqlClient.SqlDataReader reader, bool showHeader, int firstRow, int firstColumn, bool useRuns, string dateFormat, bool convertStrings) {
            // SqlDataReader is passed on as a plain IDataReader, so SQL and OLE DB readers share
            // one worker.
            return ImportDataReaderCore(reader, showHeader, firstRow, firstColumn, useRuns, dateFormat, convertStrings);
        }
        [System.Obsolete("Use Cells.ImportDataReader(OleDbDataReader,bool,int,int,bool,string,bool) method. instead.")]
        [System.ComponentModel.BrowsableAttribute(false)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState .Never )]
        public int ImportOleDbReaderLegacy(System.Data.OleDb.OleDbDataReader reader, bool showHeader, int firstRow, int firstColumn, bool useRuns, string dateFormat, bool convertStrings) {
            return ImportOleDbReaderCore(reader, showHeader, firstRow, firstColumn, useRuns, dateFormat, convertStrings);
        }
        public int ImportOleDbReaderCore(System.Data.OleDb.OleDbDataReader reader, bool showHeader, int firstRow, int firstColumn, bool useRuns, string dateFormat, bool convertStrings) {
            // OLE DB readers take the same IDataReader path as SQL readers.
            return ImportDataReaderCore(reader, showHeader, firstRow, firstColumn, useRuns, dateFormat, convertStrings);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState .Never )]
        [System.Obsolete("Use Cells.ImportDataReader(OleDbDataReader,bool,int,int,bool) method. instead.")]
        [System.ComponentModel.BrowsableAttribute(false)]
        public int ImportOleDbReaderHeaders(System.Data.OleDb.OleDbDataReader reader, bool showHeader, int firstRow, int firstColumn, bool useRuns) {
            return ImportOleDbReaderBasic(reader, showHeader, firstRow, firstColumn, useRuns);
        }
        public int ImportOleDbReaderBasic(System.Data.OleDb.OleDbDataReader reader, bool showHeader, int firstRow, int firstColumn, bool useRuns) {
            // Defaults are a null dateFormat and convertStrings false, the same as for the SQL
            // reader overloads.
            return ImportDataReaderCore(reader, showHeader, firstRow, firstColumn, useRuns, null, false);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState .Never )]
        [System.Obsolete("Use Cells.ImportDataReader(OleDbDataReader,int,int,bool) method. instead.")]
        [System.ComponentModel.BrowsableAttribute(false)]
        public int ImportOleDbReaderLegacyNoHeaders(System.Data.OleDb.OleDbDataReader reader, int firstRow, int firstColumn, bool useRuns) {
            // Forwards with showHeader false through ImportOleDbReaderHeaders to
            // ImportOleDbReaderBasic.
            return ImportOleDbReaderHeaders(reader, false, firstRow, firstColumn, useRuns);
        }
        public int ImportOleDbReaderSimple(System.Data.OleDb.OleDbDataReader reader, int firstRow, int firstColumn, bool useRuns) {
            return ImportOleDbReaderBasic(reader, false, firstRow, firstColumn, useRuns);
        }
        /// <summary>
        /// Writes each record as one sheet row starting at firstColumn, with an optional header row
        /// of field names first. In run mode, rows are collected in a RunCollection and committed
        /// once at the end. Otherwise each value is written straight through GetOrCreateCell.
        /// Returns the rows written, header included: firstRow 3 with a header and 4 records ends
        /// at rowIndex 8 and returns 5.
        /// </summary>
        public int ImportDataReaderCore(System.Data.IDataReader reader, bool showHeader, int firstRow, int firstColumn, bool useRuns, string dateFormat, bool convertStrings) {
            int rowIndex = 0;
            CellRuns.RunCollection runs = null;
            App.Sequencing.EventList row;
            // When flag 376 is set, the marking, validation and header steps are skipped and the
            // loop starts from rowIndex 0.
            if (!Config2.FeatureFlags.IsSet(376)) {
                GetPageSetup().GetWorkbook().MarkModified();
                App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(firstRow, firstColumn);
                // Runs are built in bulk only when firstRow is past the value
                // GetLastRowIndexBefore(0) returns. Otherwise every value goes through
                // GetOrCreateCell one at a time.
                if (firstRow <= GetLastRowIndexBefore(0)) useRuns = false;
                // Rows are written from rowIndex on, starting at firstRow.
                rowIndex = firstRow;
                runs = null;
                // The run collection exists only in run mode. Each later use of runs is guarded by
                // useRuns.
                if (useRuns) runs = new CellRuns.RunCollection(this, DefaultRowHeight, 16);
                row = null;
                if (showHeader) {
                    if (useRuns) {
                        // The header run is sized to FieldCount and holds one text cell per field,
                        // taken from reader.GetName.
                        row = runs.AddRunAtEnd(rowIndex, reader.FieldCount);
                        for (int field = 0; field < reader.FieldCount; field++) {
                            Evaluation2.Cell headerCell = row.AddNewEvent(firstColumn + field);
                            headerCell.SetText(reader.GetName(field));
                        }
                        // totalLength is increased by each run's event count as soon as the run is
                        // filled, here and for every data row below.
                        runs.totalLength += row.EventCount();
                    } else {
                        for (int field = 0; field < reader.FieldCount; field++) GetOrCreateCell(rowIndex, firstColumn + field, false).SetText(reader.GetName(field));
                    }
                    // Data records start one row below the header.
                    rowIndex++;
                }
            }
            // Reading stops when the reader is exhausted or the next row would be past index
            // 1048575. A record read at that point is dropped. For example, starting at row
            // 1048574 without a header writes two rows and breaks on the third.
            while (reader.Read()) {
                // The check runs after Read, so the record that triggers the break has already
                // been taken from the reader.
                if (rowIndex > 1048575) break;
                if (useRuns) {
                    row = runs.AddRunAtEnd(rowIndex, reader.FieldCount);
                    for (int field = 0; field < reader.FieldCount; field++) {
                        // The IDataRecord indexer returns DBNull.Value for database nulls, and
                        // that is not null. Such fields still reach SetCellValue, and only true
                        // null values are skipped.
                        object value = ((System.Data.IDataRecord)reader)[field];
                        if (value != null) {
                            Evaluation2.Cell cell = row.AddNewEvent(firstColumn + field);
                            // The date flag comes from the field's declared type, not from the
                            // runtime type of the value, and SetCellValue receives it with
                            // dateFormat and convertStrings.
                            App.Spreadsheet.WorkbookUtilities.SetCellValue(cell, value, System.Type.GetTypeCode(reader.GetFieldType(field)) == System.TypeCode.DateTime, dateFormat, convertStrings);
                        }
                    }
                    runs.totalLength += row.EventCount();
                } else {
                    for (int field = 0; field < reader.FieldCount; field++) {
                        object value = ((System.Data.IDataRecord)reader)[field];
                        // Per-cell mode follows the same rules as run mode, writing each value
                        // through GetOrCreateCell.
                        if (value != null) App.Spreadsheet.WorkbookUtilities.SetCellValue(GetOrCreateCell(rowIndex, firstColumn + field, false), value, System.Type.GetTypeCode(reader.GetFieldType(field)) == System.TypeCode.DateTime, dateFormat, convertStrings);
                    }
                }
                rowIndex++;
            }
            // Runs are committed in a single ReplaceRuns call, and only when at least one run was
            // added.
            if (useRuns && runs.Count > 0) CellStore().ReplaceRuns(-1, -1, 0, runs);
            // The count includes the header row, because rowIndex was advanced past it.
            return rowIndex - firstRow;
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState .Never )]
        [System.Obsolete("Use Cells.ImportData(DataView,int,int,ImportTableOptions) method instead.")]
        [System.ComponentModel.BrowsableAttribute(false)]
        public int ImportDataViewLegacy(System.Data.DataView view, bool showHeader, int firstRow, int firstColumn, int keyColumn, bool insertRows) {
            ExportModels.ExportOptions options = (new ExportModels.ExportOptions());
            options.AppendHeaderRow = showHeader;
            options.ColumnIndexes = new int[] { keyColumn };
            options.WriteHeader = insertRows;
            return ImportDataView(view, firstRow, firstColumn, options);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState .Never )]
        [System.ComponentModel.BrowsableAttribute(false)]
        [System.Obsolete("Use Cells.ImportData(DataTable,int,int,ImportTableOptions) method instead.")]
        public int ImportDataTableByColumn(System.Data.DataTable table, bool showHeader, int firstRow, int firstColumn, string keyColumnName, bool insertRows) {
            GetPageSetup().GetWorkbook().MarkModified();
            // IndexOf returns -1 when no column has that name, and that case throws a
            // FormulaException that includes the name.
            int keyColumn = table.Columns.IndexOf(keyColumnName);
            if (keyColumn == -1) throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidData, Config2.FeatureFlags.GetString(14368) + keyColumnName + Config2.FeatureFlags.GetString(14424));
            ExportModels.ExportOptions options = (new ExportModels.ExportOptions());
            options.AppendHeaderRow = showHeader;
            options.ColumnIndexes = new int[] { keyColumn };
            options.WriteHeader = insertRows;
            // Once the column is resolved, the rest is the same as ImportDataTableLegacy.
            return ImportDataTable(table, firstRow, firstColumn, options);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState .Never )]
        [System.ComponentModel.BrowsableAttribute(false)]
        [System.Obsolete("Use Cells.ImportData(DataTable,int,int,ImportTableOptions) method instead.")]
        public int ImportDataTableLegacy(System.Data.DataTable table, bool showHeader, int firstRow, int firstColumn, int keyColumn, bool insertRows) {
            ExportModels.ExportOptions options = (new ExportModels.ExportOptions());
            options.AppendHeaderRow = showHeader;
            options.ColumnIndexes = new int[] { keyColumn };
            options.WriteHeader = insertRows;
            return ImportDataTable(table, firstRow, firstColumn, options);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState .Never )]
        [System.ComponentModel.BrowsableAttribute(false)]
        [System.Obsolete("Use Cells.ImportData(DataTable,int,int,ImportTableOptions) method instead.")]
        public int ImportDataTableWithDefault(System.Data.DataTable table, bool showHeader, int firstRow, int firstColumn, int keyColumn, bool insertRows, object defaultValue) {
            ExportModels.ExportOptions options = (new ExportModels.ExportOptions());
            options.AppendHeaderRow = showHeader;
            options.ColumnIndexes = new int[] { keyColumn };
            options.WriteHeader = insertRows;
            // ColumnValues is set only for a non-null default, so passing null leaves the options
            // exactly as ImportDataTableLegacy sets them.
            if (defaultValue != null) options.ColumnValues = new object[] { defaultValue };
            return ImportDataTable(table, firstRow, firstColumn, options);
        }
        public int ImportDataTableRange(System.Data.DataTable table, bool showHeader, int firstRow, int firstColumn, int rowCount, int columnCount, bool insertRows, string dateFormat) {
            // Passes dateFormat through and fixes convertStrings to false.
            return ImportDataTableCore(table, showHeader, firstRow, firstColumn, rowCount, columnCount, insertRows, dateFormat, false);
        }
        /// <summary>
        /// Writes up to rowCount by columnCount table values at (firstRow, firstColumn), with an
        /// optional header row of column captions. Counts are clamped to the table and then to the
        /// sheet. Each target row either reuses the existing run for that row or gets a new one,
        /// collected in newRuns. A single ReplaceRuns call then swaps that collection into the
        /// store. Returns the rows written, header included.
        /// </summary>
        public int ImportDataTableCore(System.Data.DataTable table, bool showHeader, int firstRow, int firstColumn, int rowCount, int columnCount, bool insertRows, string dateFormat, bool convertStrings) {
            int firstRunIndex = 0;
            CellRuns.RunCollection newRuns = null;
            int replacedLength = 0;
            int runIndex = 0;
            int rowOffset = 0;
            System.Data.DataRow dataRow = null;
            int rowIndex;
            App.Sequencing.EventList row = null;
            // When flag 380 is set, all setup is skipped and the row loop is entered with resume
            // true, so its first pass reads no table row.
            bool resume = Config2.FeatureFlags.IsSet(380);
            if (!resume) {
                firstRunIndex = -1;
                GetPageSetup().GetWorkbook().MarkModified();
                App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(firstRow, firstColumn);
                // Negative counts throw. Zero counts are handled below as empty results rather
                // than errors.
                if (columnCount < 0 || rowCount < 0) {
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidData, Config2.FeatureFlags.GetString(14498));
                }
                // With no columns to write, nothing is touched, not even a header.
                if (table.Columns.Count == 0 || columnCount == 0) {
                    return 0;
                }
                // With no rows to write, a header is still written when requested, and the result
                // 1 counts that header row.
                if (table.Rows.Count == 0 || rowCount == 0) {
                    if (showHeader) {
                        WriteColumnHeaders(table, firstRow, firstColumn, columnCount);
                        return 1;
                    }
                    return 0;
                }
                // Clamps to the table. For example, 5 table rows with rowCount 10 gives 5.
                if ((table.Columns.Count) < columnCount) columnCount = table.Columns.Count;
                if ((table.Rows.Count) < rowCount) rowCount = table.Rows.Count;
                // rowCount temporarily includes the header row, so that the sheet clipping and row
                // insertion below cover it.
                if (showHeader) rowCount++;
                // Clipping example: firstRow 1048570 with rowCount 10 gives 1048575 - 1048570 + 1
                // = 6 rows, ending at row 1048575.
                if (firstRow + rowCount > 1048575) rowCount = 1048575 - firstRow + 1;
                // The same clipping applies to columns, with 16383 as the last index.
                if (firstColumn + columnCount > 16383) columnCount = 16383 - firstColumn + 1;
                // Runs InsertColumns, MoveRowRange and ClearCellsInRange in that order. For
                // firstRow 10 and rowCount 5, that is InsertColumns(11, 5), then
                // MoveRowRange(this, 10, 15), then row 10 cleared from column 0 to 16383. Skipped
                // when firstRow is already the last index.
                if (insertRows && firstRow < 1048575) {
                    InsertColumns(firstRow + 1, rowCount);
                    int lastRow = firstRow + rowCount;
                    if (lastRow <= 1048575) MoveRowRange(this, firstRow, lastRow);
                    ClearCellsInRange(firstRow, 0, firstRow, 16383);
                }
                // The header goes on firstRow, and rowCount drops back to the data rows only. It
                // is added back before returning.
                if (showHeader) {
                    WriteColumnHeaders(table, firstRow, firstColumn, columnCount);
                    firstRow++;
                    rowCount--;
                }
                firstRunIndex = -1;
                newRuns = new CellRuns.RunCollection(this, DefaultRowHeight, rowCount);
                rowIndex = firstRow;
                row = null;
                replacedLength = 0;
                // runIndex walks the existing runs in step with the target rows. firstRunIndex
                // remembers where that walk started, which is the start of the span that
                // ReplaceRuns replaces.
                runIndex = cellStore.FindFirstRunInRange(rowIndex, rowIndex + rowCount - 1);
                firstRunIndex = runIndex;
                rowOffset = 0;
            }
            for (; resume || rowOffset < rowCount; rowOffset++) {
                if (resume) resume = false;
                else dataRow = table.Rows[rowOffset];
                rowIndex = firstRow + rowOffset;
                // When the next existing run belongs to this row, its events are added to
                // replacedLength, the run itself goes into newRuns, and runIndex moves on. Because
                // runIndex only advances on a match, existing runs are consumed in order.
                if (runIndex != -1 && runIndex < cellStore.Count) {
                    row = cellStore.RunAt(runIndex);
                    if (row.trackIndex == rowIndex) {
                        replacedLength += row.EventCount();
                        runIndex++;
                        row = newRuns.AddRun(row);
                    }
                    else row = newRuns.AddRunAtEnd(rowIndex, columnCount);
                }
                else row = newRuns.AddRunAtEnd(rowIndex, columnCount);
                // The first columnCount table columns map to sheet columns firstColumn onward.
                for (int column = 0; column < columnCount; column++) {
                    System.Data.DataColumn dataColumn = table.Columns[column];
                    Evaluation2.Cell cell = row.FindOrInsertEvent(firstColumn + column, false, false);
                    // The nested if/else works as follows. A DBNull field clears the cell with
                    // SetText(null). A string with convertStrings on goes through
                    // SetFormulaValue(text, true). Everything else goes through SetValue.
                    if (!dataRow.IsNull(dataColumn)) if (convertStrings)
                          if (dataRow[column] is string)
                                cell.SetFormulaValue((string)dataRow[column], true);
                          else cell.SetValue(dataRow[column]);
                       else cell.SetValue(dataRow[column]);
                       else cell.SetText(null);
                    // A date format is applied only to DateTime columns and only when the format
                    // is non-empty. The cell's style is cloned, given the number format, and set
                    // back.
                    if (dateFormat != null && !( dateFormat == "") && System.Type.GetTypeCode(dataColumn.DataType)
                         == System.TypeCode.DateTime) {
                       Formatting3.CellStyle style = cell.CloneStyle();
                       style.SetNumberFormat(dateFormat);
                       cell.SetStyleIndex(style);
                    }
                }
            }
            // Adds the header row back, so 3 data rows plus a header return 4.
            if (showHeader) (rowCount)++;
            // Replaces the existing runs from firstRunIndex through the last matched one with
            // newRuns, passing on the event count of the runs being replaced.
            if (newRuns.Count > 0) cellStore.ReplaceRuns(firstRunIndex, runIndex - 1, replacedLength, newRuns);
            return rowCount;
        }
        
        
        /// <summary>
        /// Writes the row's values across one sheet row, clipped at column 16383. For example,
        /// firstColumn 16380 with 10 items writes 4 cells. Values are read through the row indexer,
        /// one per ItemArray slot.
        /// </summary>
        public void SetDataRow(System.Data.DataRow dataRow, int row, int firstColumn) {
            GetPageSetup().GetWorkbook().MarkModified();
            App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(row, firstColumn);
            object[] items = dataRow.ItemArray;
            int count = items.Length;
            if (firstColumn + count > 16383) count = 16383 - firstColumn + 1;
            for (int i = 0; i < count; i++) GetOrCreateCell(row, firstColumn + i, false).SetValue(dataRow[i]);
        }
        public int ImportDataTableBasic(System.Data.DataTable table, bool showHeader, int firstRow, int firstColumn, int rowCount, int columnCount, bool insertRows) {
            // Passes dateFormat as null.
            return ImportDataTableRange(table, showHeader, firstRow, firstColumn, rowCount, columnCount, insertRows, null);
        }
        public void SetObjectArray2D(object[,] values, int firstRow, int firstColumn) {
            // Writes values without string conversion or styles.
            SetObjectArray2DWithFlag(values, firstRow, firstColumn, false);
        }
        public void SetObjectArray2DWithFlag(object[,] values, int firstRow, int firstColumn, bool convertStrings) {
            // Passes no style array.
            SetObjectArray2DCore(values, null, firstRow, firstColumn, convertStrings);
        }
        /// <summary>
        /// Writes a 2-D array. Strings that start with one fixed prefix are stored with
        /// SetFormulaText, other strings with SetFormulaValue(text, convertStrings), and all other
        /// values with SetValue. Clipping uses upper bounds: 10 rows (upper bound 9) at firstRow
        /// 1048570 gives lastRow 5, which covers rows 1048570 to 1048575. A zero-length dimension
        /// has upper bound -1, so nothing is written.
        /// </summary>
        public void SetObjectArray2DCore(object[,] values, object[,] styles, int firstRow, int firstColumn, bool convertStrings) {
            // Nothing happens at all when flag 384 is set.
            if (!Config2.FeatureFlags.IsSet(384)) {
                GetPageSetup().GetWorkbook().MarkModified();
                if (firstRow >= 0 && firstRow <= 1048575) {
                    if (firstColumn >= 0 && firstColumn <= 16383) {
                        int lastRow = values.GetUpperBound(0);
                        int lastColumn = values.GetUpperBound(1);
                        if (lastRow + firstRow > 1048575) lastRow = 1048575 - firstRow;
                        if (lastColumn + firstColumn > 16383) lastColumn = 16383 - firstColumn;
                        for (int r = 0; r <= lastRow; r++) {
                            // The row run is fetched once per row and reused for each of that
                            // row's cells.
                            App.Sequencing.EventList row = CellStore().FindOrInsertRun(r + firstRow, false, false);
                            for (int c = 0; c <= lastColumn; c++) {
                                Evaluation2.Cell cell = row.FindOrInsertEvent(firstColumn + c, false, true);
                                if (values[r, c] is string) {
                                    string text = (string)values[r, c];
                                    if (text.StartsWith(Config2.FeatureFlags.GetString(14554))) cell.SetFormulaText(text);
                                    else cell.SetFormulaValue(text, convertStrings);
                                    }
                                else cell.SetValue(values[r, c]);
                                // styles is indexed with the same bounds as values, so a non-null
                                // styles array must be at least as large in both dimensions. Null
                                // entries leave that cell's style alone.
                                if (styles != null && styles[r, c] != null) cell.ApplyStyle(((Formatting3.CellStyle)styles[r, c]));
                                }
                            }
                        }
                    else throw new System.ArgumentException(Config2.FeatureFlags.GetString(14560));
                    }
                else throw new System.ArgumentException(Config2.FeatureFlags.GetString(14634));
                }
        }
        /// <summary>
        /// The body runs only when flag 388 is set. Out-of-range start indexes throw
        /// ArgumentException, after the workbook has already been marked modified.
        /// </summary>
        public void SetObjectArray(object[] values, int firstRow, int firstColumn, bool isVertical) {
            if (Config2.FeatureFlags.IsSet(388)) {
                GetPageSetup().GetWorkbook().MarkModified();
                if (firstRow >= 0 && firstRow <= 1048575) {
                    if (firstColumn >= 0 && firstColumn <= 16383) {
                        int count = values.Length;
                        if (isVertical) {
                            // Vertical clipping example: firstRow 1048574 with 5 values gives a
                            // count of 2.
                            if (firstRow + count > 1048575) count = 1048575 - firstRow + 1;
                            for (int i = 0; i < count; i++) GetOrCreateCell(firstRow + i, firstColumn, false).SetValue(values[i]);
                            }
                        else {
                            // Horizontal clipping works the same way against column 16383.
                            if (firstColumn + count > 16383) count = 16383 - firstColumn + 1;
                            for (int i = 0; i < count; i++) GetOrCreateCell(firstRow, firstColumn + i, false).SetValue(values[i]);
                            }
                        }
                    else throw new System.ArgumentException(Config2.FeatureFlags.GetString(14702));
                    }
                else throw new System.ArgumentException(Config2.FeatureFlags.GetString(14776));
                }
        }
        /// <summary>
        /// Runs unless flag 392 is set. The start cell goes through ValidateCellIndex before the
        /// workbook is marked modified, and the values are then written with the same clipping as
        /// SetObjectArray.
        /// </summary>
        public void SetArrayList(System.Collections.ArrayList values, int firstRow, int firstColumn, bool isVertical) {
            if (!Config2.FeatureFlags.IsSet(392)) {
                App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(firstRow, firstColumn);
                GetPageSetup().GetWorkbook().MarkModified();
                int count = (values).Count;
                if (isVertical) {
                   if (firstRow + count > 1048575) count = 1048575 - firstRow + 1;
                   for (int i = 0; i < count; i++) GetOrCreateCell(firstRow + i, firstColumn, false).SetValue(values[i]);
                   }
                else {
                   if (firstColumn + count > 16383) count = 16383 - firstColumn + 1;
                   for (int i = 0; i < count; i++) GetOrCreateCell(firstRow, firstColumn + i, false).SetValue(values[i]);
                   }
                }
        }
        /// <summary>
        /// Writes values with skip empty cells between them, so the stride is skip + 1. For
        /// example, firstRow 2 with skip 1 fills rows 2, 4 and 6. Writing stops at the first index
        /// past the sheet bound. Only firstRow and skip are checked, and a negative value throws an
        /// ArgumentException with no message.
        /// </summary>
        public void SetObjectArrayWithStep(object[] values, int firstRow, int firstColumn, bool isVertical, int skip) {
            if (!Config2.FeatureFlags.IsSet(396)) {
                GetPageSetup().GetWorkbook().MarkModified();
                if (firstRow >= 0 && skip >= 0) {
                    int count = values.Length;
                    if (isVertical) {
                        for (int i = 0; i < count; i++) {
                            int row = firstRow + i * (skip + 1);
                            if (row > 1048575) break;
                            GetOrCreateCell(row, firstColumn, false).SetValue(values[i]);
                            }
                        }
                    else {
                        for (int i = 0; i < count; i++) {
                            int column = firstColumn + i * (skip + 1);
                            if (column > 16383) break;
                            GetOrCreateCell(firstRow, column, false).SetValue(values[i]);
                            }
                        }
                    }
                else throw new System.ArgumentException();
                }
        }
        /// <summary>
        /// Writes every string with SetText, clipped with the same upper-bound arithmetic as
        /// SetObjectArray2DCore. Runs unless flag 400 is set.
        /// </summary>
        public void SetStringArray2D(string[,] values, int firstRow, int firstColumn) {
            if (!Config2.FeatureFlags.IsSet(400)) {
                GetPageSetup().GetWorkbook().MarkModified();
                if (firstRow >= 0 && firstRow <= 1048575) {
                    if (firstColumn >= 0 && firstColumn <= 16383) {
                        int lastRow = values.GetUpperBound(0);
                        int lastColumn = values.GetUpperBound(1);
                        if (lastRow + firstRow > 1048575) lastRow = 1048575 - firstRow;
                        if (lastColumn + firstColumn > 16383) lastColumn = 16383 - firstColumn;
                        for (int r = 0; r <= lastRow; r++) {
                            for (int c = 0; c <= lastColumn; c++) GetOrCreateCell(firstRow + r, firstColumn + c, false).SetText(values[r, c]);
                            }
                        }
                    else throw new System.ArgumentException(Config2.FeatureFlags.GetString(14844));
                    }
                else throw new System.ArgumentException(Config2.FeatureFlags.GetString(14918));
                }
        }
        /// <summary>
        /// Every element goes through SetFormulaText. No start-index range check is made here, only
        /// end clipping.
        /// </summary>
        public void SetStringArrayAsText(string[] values, int firstRow, int firstColumn, bool isVertical) {
            if (!Config2.FeatureFlags.IsSet(404)) {
                GetPageSetup().GetWorkbook().MarkModified();
                int count = values.Length;
                if (isVertical) {
                   if (firstRow + count > 1048575) count = 1048575 - firstRow + 1;
                   for (int i = 0; i < count; i++) GetOrCreateCell(firstRow + i, firstColumn, false).SetFormulaText(values[i]);
                   }
                else {
                   if (firstColumn + count > 16383) count = 16383 - firstColumn + 1;
                   for (int i = 0; i < count; i++) GetOrCreateCell(firstRow, firstColumn + i, false).SetFormulaText(values[i]);
                   }
                }
        }
        /// <summary>
        /// Same shape as SetObjectArray, but writes through SetText, and the body runs unless flag
        /// 408 is set.
        /// </summary>
        public void SetStringArrayValues(string[] values, int firstRow, int firstColumn, bool isVertical) {
            if (!Config2.FeatureFlags.IsSet(408)) {
                GetPageSetup().GetWorkbook().MarkModified();
                if (firstRow >= 0 && firstRow <= 1048575) {
                    if (firstColumn >= 0 && firstColumn <= 16383) {
                        int count = values.Length;
                        if (isVertical) {
                            if (firstRow + count > 1048575) count = 1048575 - firstRow + 1;
                            for (int i = 0; i < count; i++) GetOrCreateCell(firstRow + i, firstColumn, false).SetText(values[i]);
                            }
                        else {
                            if (firstColumn + count > 16383) count = 16383 - firstColumn + 1;
                            for (int i = 0; i < count; i++) GetOrCreateCell(firstRow, firstColumn + i, false).SetText(values[i]);
                            }
                        }
                    else throw new System.ArgumentException(Config2.FeatureFlags.GetString(14986));
                    }
                else throw new System.ArgumentException(Config2.FeatureFlags.GetString(15060));
                }
        }
        /// <summary>
        /// The body runs only when flag 412 is set, and writes each value with SetIntValue under
        /// the same clipping as the other 2-D setters.
        /// </summary>
        public void SetIntArray2D(int[,] values, int firstRow, int firstColumn) {
            if (Config2.FeatureFlags.IsSet(412)) {
                GetPageSetup().GetWorkbook().MarkModified();
                if (firstRow >= 0 && firstRow <= 1048575) {
                    if (firstColumn >= 0 && firstColumn <= 16383) {
                        int lastRow = values.GetUpperBound(0);
                        int lastColumn = values.GetUpperBound(1);
                        if (lastRow + firstRow > 1048575) lastRow = 1048575 - firstRow;
                        if (lastColumn + firstColumn > 16383) lastColumn = 16383 - firstColumn;
                        for (int r = 0; r <= lastRow; r++) {
                            for (int c = 0; c <= lastColumn; c++) GetOrCreateCell(firstRow + r, firstColumn + c, false).SetIntValue(values[r, c]);
                            }
                        }
                    else throw new System.ArgumentException(Config2.FeatureFlags.GetString(15128));
                    }
                else throw new System.ArgumentException(Config2.FeatureFlags.GetString(15202));
                }
        }
        /// <summary>
        /// The body runs only when flag 416 is set. The clipping is the same as in SetObjectArray.
        /// </summary>
        public void SetIntArray(int[] values, int firstRow, int firstColumn, bool isVertical) {
            if (Config2.FeatureFlags.IsSet(416)) {
                GetPageSetup().GetWorkbook().MarkModified();
                if (firstRow >= 0 && firstRow <= 1048575) {
                    if (firstColumn >= 0 && firstColumn <= 16383) {
                        int count = values.Length;
                        if (isVertical) {
                            if (firstRow + count > 1048575) count = 1048575 - firstRow + 1;
                            for (int i = 0; i < count; i++) GetOrCreateCell(firstRow + i, firstColumn, false).SetIntValue(values[i]);
                            }
                        else {
                            if (firstColumn + count > 16383) count = 16383 - firstColumn + 1;
                            for (int i = 0; i < count; i++) GetOrCreateCell(firstRow, firstColumn + i, false).SetIntValue(values[i]);
                            }
                        }
                    else throw new System.ArgumentException(Config2.FeatureFlags.GetString(15270));
                    }
                else throw new System.ArgumentException(Config2.FeatureFlags.GetString(15344));
                }
        }
        /// <summary>
        /// The body runs only when flag 420 is set. Each value is written with SetDoubleValue.
        /// </summary>
        public void SetDoubleArray2D(double[,] values, int firstRow, int firstColumn) {
            if (Config2.FeatureFlags.IsSet(420)) {
                GetPageSetup().GetWorkbook().MarkModified();
                if (firstRow >= 0 && firstRow <= 1048575) {
                    if (firstColumn >= 0 && firstColumn <= 16383) {
                        int lastRow = values.GetUpperBound(0);
                        int lastColumn = values.GetUpperBound(1);
                        if (lastRow + firstRow > 1048575) lastRow = 1048575 - firstRow;
                        if (lastColumn + firstColumn > 16383) lastColumn = 16383 - firstColumn;
                        for (int r = 0; r <= lastRow; r++) {
                            for (int c = 0; c <= lastColumn; c++) GetOrCreateCell(firstRow + r, firstColumn + c, false).SetDoubleValue(values[r, c]);
                            }
                        }
                    else throw new System.ArgumentException(Config2.FeatureFlags.GetString(15412));
                    }
                else throw new System.ArgumentException(Config2.FeatureFlags.GetString(15486));
                }
        }
        /// <summary>
        /// The body runs only when flag 424 is set. Otherwise it matches SetIntArray, using
        /// SetDoubleValue.
        /// </summary>
        public void SetDoubleArray(double[] values, int firstRow, int firstColumn, bool isVertical) {
            if (Config2.FeatureFlags.IsSet(424)) {
                GetPageSetup().GetWorkbook().MarkModified();
                if (firstRow >= 0 && firstRow <= 1048575) {
                    if (firstColumn >= 0 && firstColumn <= 16383) {
                        int count = values.Length;
                        if (isVertical) {
                            if (firstRow + count > 1048575) count = 1048575 - firstRow + 1;
                            for (int i = 0; i < count; i++) GetOrCreateCell(firstRow + i, firstColumn, false).SetDoubleValue(values[i]);
                            }
                        else {
                            if (firstColumn + count > 16383) count = 16383 - firstColumn + 1;
                            for (int i = 0; i < count; i++) GetOrCreateCell(firstRow, firstColumn + i, false).SetDoubleValue(values[i]);
                            }
                        }
                    else throw new System.ArgumentException(Config2.FeatureFlags.GetString(15554));
                    }
                else throw new System.ArgumentException(Config2.FeatureFlags.GetString(15628));
                }
        }
        /// <summary>
        /// Writes column captions, which default to ColumnName when unset, across one row. The
        /// count is clamped to the table's columns. Column indexes up to 16383 fit the short cast.
        /// </summary>
        private void WriteColumnHeaders(System.Data.DataTable table, int row, int firstColumn, int columnCount) {
            GetPageSetup().GetWorkbook().MarkModified();
            if (table.Columns.Count < columnCount) columnCount = table.Columns.Count;
            for (int i = 0; i < columnCount; i++) {
                string caption = table.Columns[i].Caption;
                Evaluation2.Cell cell = GetOrCreateCell(row, ((short)(firstColumn + i)), false);
                cell.SetText(caption);
                }
        }
        /// <summary>
        /// Builds CSV load options from the separator and applies parseValues to two settings. The
        /// workbook's encoding is copied only when it is not the default. The file is then loaded
        /// into this sheet at (firstRow, firstColumn).
        /// </summary>
        public void ExportToFile(string fileName, string separator, bool parseValues, int firstRow, int firstColumn) {
            Spreadsheet.Csv.CsvLoadOptions options = (new Spreadsheet.Csv.CsvLoadOptions());
            (options).SetSeparator(separator);
            (options).SetUseDefaultFonts(parseValues);
            (options).SetTrimValues(parseValues);
            if (!GetPageSetup().GetWorkbook().GetSettings().IsDefaultEncoding) (options).SetEncoding(GetPageSetup().GetWorkbook().GetSettings().GetEncoding());
            global::Workbook.CellText.CellTextLoader.LoadFile(fileName, this, firstRow, firstColumn, options);
        }
        public void ExportToStream(System.IO.Stream stream, string separator, bool parseValues, int firstRow, int firstColumn) {
            Spreadsheet.Csv.CsvLoadOptions options = (new Spreadsheet.Csv.CsvLoadOptions());
            (options).SetSeparator(separator);
            (options).SetUseDefaultFonts(parseValues);
            (options).SetTrimValues(parseValues);
            System.IO.StreamReader reader;
            // A StreamReader built without an encoding uses its own default with byte-order-mark
            // detection. The workbook encoding is used only when it is non-default, and it is also
            // recorded in the options.
            if (GetPageSetup().GetWorkbook().GetSettings().IsDefaultEncoding) reader = (new System.IO.StreamReader(stream)); else {
                reader = (new System.IO.StreamReader(stream, GetPageSetup().GetWorkbook().GetSettings().GetEncoding()));
                (options).SetEncoding(GetPageSetup().GetWorkbook().GetSettings().GetEncoding());
                }
            global::Workbook.CellText.CellTextLoader.LoadFromReader(reader, this, firstRow, firstColumn, options);
        }
        public void ExportToFileWithOptions(string fileName, Spreadsheet.Csv.CsvLoadOptions options, int firstRow, int firstColumn) {
            // The caller's options are used unchanged.
            global::Workbook.CellText.CellTextLoader.LoadFile(fileName, this, firstRow, firstColumn, options);
        }
        public void ExportToStreamWithOptions(System.IO.Stream stream, Spreadsheet.Csv.CsvLoadOptions options, int firstRow, int firstColumn) {
            System.IO.StreamReader reader;
            // The reader's encoding follows options.UseDefaultEncoding rather than the workbook
            // settings.
            if ((options.UseDefaultEncoding)) reader = (new System.IO.StreamReader(stream)); else reader = (new System.IO.StreamReader(stream, options.GetEncoding()));
            global::Workbook.CellText.CellTextLoader.LoadFromReader(reader, this, firstRow, firstColumn, options);
        }
        public bool GetCalculationEnabled() {
            // Reads IsLocked directly. SetCalculationEnabled writes the same property, so the two
            // always mirror each other.
            return IsLocked;
        }

        public void SetCalculationEnabled(bool value) {
            IsLocked = value;
        }
        public void ApplyStyle(int firstRow, int firstColumn, int totalRows, int totalColumns) {
            // Forwards the region to mergedRegions.InsertRegion without further checks.
            mergedRegions.InsertRegion(this, firstRow, firstColumn, totalRows, totalColumns);
        }
        public void ApplyStyleWithBorder(int firstRow, int firstColumn, int totalRows, int totalColumns, bool flag) {
            // Calls MergeRegion with its first flag fixed to true and its second taken from the
            // caller.
            mergedRegions.MergeRegion(this, firstRow, firstColumn, totalRows, totalColumns, true, flag);
        }
        public void ApplyStyleFull(int firstRow, int firstColumn, int totalRows, int totalColumns, bool first, bool second) {
            // Passes both flags through to MergeRegion.
            mergedRegions.MergeRegion(this, firstRow, firstColumn, totalRows, totalColumns, first, second);
        }
        public void ApplyStyleRange(int firstRow, int firstColumn, int totalRows, int totalColumns) {
            // Forwards to mergedRegions.RemoveRegion.
            mergedRegions.RemoveRegion(firstRow, firstColumn, totalRows, totalColumns);
        }
        public void SetRowHeight(int index) {
            // Calls SetColumnWidth with the value 0.
            SetColumnWidth(index, 0);
        }
        public void SetRowHeightValue(int index, double value) {
            // Passes the value straight to SetColumnWidth.
            SetColumnWidth(index, value);
        }
        /// <summary>
        /// Fetches the run for each of count rows from firstRow and calls SetDisabled(true) on it.
        /// A count of zero or less does nothing.
        /// </summary>
        public void HideRows(int firstRow, int count) {
            for (int i = 0; i < count; i++) {
                App.Sequencing.EventList row = CellStore().FindOrInsertRun(firstRow + i, false, false);
                row.SetDisabled(true);
            }
        }

  }
    
}
