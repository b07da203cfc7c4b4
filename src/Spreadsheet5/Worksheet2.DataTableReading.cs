/*
 * Reads rectangular blocks of worksheet cells into System.Data tables. ReadTable, ReadStringTable
 * and ReadTableWithHeader build and return a new DataTable. FillRowsByColumnMap,
 * AppendRowsByOffset and AppendRowsByColumnMap instead add rows to a table the caller has already
 * typed, converting each cell to its column's DataType. Every method fetches rows through
 * CellStore().GetRow and cells through RangeFromRowCol or GetRange, and treats a null row or cell
 * as "nothing there". When headings is set, the first worksheet row of the block names the
 * columns, and the data starts one row lower.
 */
using System;
using System.Collections;
using System.Data;
using Cell = Evaluation2.Cell;
using CellType = Cells4.CellKind;
using ErrorCode = Codes3.ErrorCode;
using ImportException = Errors2.FormulaException;
using RangeValidator = App.Spreadsheet.WorkbookUtilities;
using Row = App.Sequencing.EventList;

namespace Spreadsheet5 {
    public partial class Worksheet2 : IEnumerable {

        /// <summary>
        /// Returns a new table for a block at row Ln and column Col, where Wid counts rows and Hgt
        /// counts columns, as the range check and the column loops use them. With headings, row Ln
        /// supplies column names and only the rows below it become data rows. A zero in either size
        /// throws ArgumentException.
        /// </summary>
        public DataTable ReadTable(int Ln, int Col, int Wid, int Hgt, bool headings) {
            // Only a zero count is rejected here, through the throw after this block; any other
            // bad bounds are left to ValidateCellRange.
            if (Wid != 0 && Hgt != 0) {
                // Example: ReadTable(10, 3, 4, 2, true) validates rows 10 to 13 and columns 3 to
                // 4, takes names from row 10 and data from rows 11 to 13.
                RangeValidator.ValidateCellRange(Ln, Col, Ln + Wid - 1, Col + Hgt - 1);
                Row headerRow = null;
                if (headings) { // ignore first row and use it for column names
                    // When Ln is 1048575 or the block is a single row, there are no data rows
                    // below the heading row, so the result has named columns and no rows.
                    if (Ln == 1048575 || Wid == 1) {
                        DataTable DT = new DataTable();
                        // The heading row can come back null; the columns then keep the default
                        // names DataTable gives them, such as Column1 and Column2.
                        headerRow = CellStore().GetRow(Ln, true, false);
                        for (int x = Col; x < Col + Hgt; x++) {
                            DataColumn column = DT.Columns.Add();
                            if (headerRow != null) {
                                Cell cell = headerRow.RangeFromRowCol(x);
                                // DataTable column names must be unique, so two heading cells with
                                // the same formatted text make this assignment throw.
                                if (cell != null) column.ColumnName = cell.GetFormattedText();
                            }
                        }
                        return DT;
                    } else {
                        // Data is read from the row below the heading row, one row fewer, and this
                        // method relies on the returned table having at least Hgt columns for the
                        // renaming loop.
                        DataTable DT = ExportDataTableValues(Ln + 1, Col, Wid - 1, Hgt);
                        // dc advances only while a heading row exists; if GetRow returns null, no
                        // column is renamed and the loop has no effect.
                        int dc = 0;
                        headerRow = CellStore().GetRow(Ln, true, false);
                        for (int sr = Col; sr < Col + Hgt; sr++) {
                            DataColumn column = DT.Columns[dc];
                            if (headerRow != null) {
                                Cell cell = headerRow.RangeFromRowCol(sr);
                                if (cell != null) column.ColumnName = cell.GetFormattedText();
                                dc++;
                            }
                        }
                        return DT;
                    }
                } else {
                    // Without headings the whole block, heading row included, is read as data.
                    return ExportDataTableValues(Ln, Col, Wid, Hgt);
                }
            }
            throw new ArgumentException("Can't create DataTable of size 0.");
        }

        /// <summary>
        /// Appends one DataRow per worksheet row to a caller-built table, reading worksheet column
        /// xRows[i] into table column i. The table must already have at least xRows.Length columns
        /// with the wanted DataTypes. Any type mismatch throws FormulaException with the cell's
        /// address.
        /// </summary>
        public void FillRowsByColumnMap(System.Data.DataTable oSourceData, int startRow, int[] xRows, int nRows, bool headings) {
            // Zero rows or a table with no columns throws ArgumentException; unlike
            // AppendRowsByOffset, no range check is made on startRow or xRows.
            if (nRows != 0 && oSourceData.Columns.Count != 0) {
                Row row = null;
                if (headings) {
                    // Example: xRows {5, 2}, startRow 1, nRows 3 with headings names column 0 from
                    // row 1, worksheet column 5, and column 1 from row 1, column 2, then reads
                    // rows 2 to 4.
                    row = CellStore().GetRow(startRow, true, false);
                    if (row != null)
                        for (int sr = 0; sr < xRows.Length; sr++) {
                            DataColumn column = oSourceData.Columns[sr];
                            Cell cell = row.RangeFromRowCol(xRows[sr]);
                            if (cell != null) column.ColumnName = cell.GetFormattedText();
                        }
                    // Moving past the heading row means nRows counts data rows only.
                    startRow += 1;
                }
                int xc = 0;
                for (int sr = startRow; sr < startRow + nRows; sr++) {
                    // NewRow fills each field with its column's DefaultValue, normally DBNull; any
                    // field not written below keeps that value.
                    DataRow newRow = oSourceData.NewRow();
                    row = CellStore().GetRow(sr, true, false);
                    // A worksheet row that GetRow returns as null adds no DataRow at all, so the
                    // table can gain fewer than nRows rows.
                    if (row != null) {
                        for (int dc = 0; dc < xRows.Length; dc++) {
                            xc = xRows[dc];
                            Cell cell = row.RangeFromRowCol(xc);
                            // A missing cell skips every check and leaves the field at its
                            // default.
                            if (cell != null) {
                                if (cell.GetValueKind() == CellType.Nothing) {
                                    // An empty cell is allowed only when the column accepts DBNull
                                    // or is itself of type DBNull; otherwise the whole call stops
                                    // here.
                                    if (!(oSourceData.Columns[dc].AllowDBNull || Type.GetTypeCode(oSourceData.Columns[dc].DataType) == TypeCode.DBNull)) {
                                        throw new ImportException(ErrorCode.InvalidData, "Cannot have NULL value in cell " + cell.GetAddress() + ", as that column does not allow nulls.");
                                    }
                                } else {
                                    switch (Type.GetTypeCode(oSourceData.Columns[dc].DataType)) {
                                        case TypeCode.Boolean:
                                            // Only a cell of Boolean kind fits; a number or text
                                            // such as TRUE is rejected.
                                            if (cell.GetValueKind() != CellType.Boolean) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-boolean value " + cell.GetAddress() + " into Boolean column.");
                                            newRow[dc] = cell.GetBoolValue();
                                            break;
                                        case TypeCode.Char:
                                            // Only a one-character string is copied; longer or
                                            // empty text, or a non-string cell, leaves the field
                                            // at its default without an error.
                                            if (cell.GetValueKind() == CellType.String) {
                                                String text = cell.GetFormattedText();
                                                if (text.Length == 1)
                                                    newRow[dc] = text[0];
                                            }
                                            break;

                                        case TypeCode.Int16:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                // The value must be in range and have no fraction:
                                                // 42 is stored, 42.5 fails the equality test and
                                                // 40000 fails the range test (Int16 tops out at
                                                // 32767), both throwing.
                                                if (xd <= Int16.MaxValue && xd >= Int16.MinValue && xd == (Int16)xd) {
                                                    newRow[dc] = (Int16)xd;
                                                } else {
                                                    throw new ImportException(ErrorCode.InvalidData, "Could not copy non-integral number " + cell.GetAddress() + " into Int16 column.");
                                                }
                                            } else {
                                                throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Int16 column.");
                                            }
                                            break;

                                        case TypeCode.Int32:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                // Same rule for Int32: a DateTime cell passes as its
                                                // stored double, so a whole-day date is accepted and
                                                // a date with a time part is rejected.
                                                if (xd <= Int32.MaxValue && xd >= Int32.MinValue && xd == (Int32)xd) {
                                                    newRow[dc] = (Int32)xd;
                                                } else {
                                                    throw new ImportException(ErrorCode.InvalidData, "Could not copy non-integral number " + cell.GetAddress() + " into Int32 column.");
                                                }
                                            } else {
                                                throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Int32 column.");
                                            }
                                            break;

                                        case TypeCode.Int64:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                if (xd <= Int64.MaxValue && xd >= Int64.MinValue && xd == (Int64)xd) {
                                                    newRow[dc] = (Int64)xd;
                                                } else {
                                                    throw new ImportException(ErrorCode.InvalidData, "Could not copy non-integral number " + cell.GetAddress() + " into Int64 column.");
                                                }
                                            } else {
                                                throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Int64 column.");
                                            }
                                            break;

                                        case TypeCode.Double:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                newRow[dc] = cell.GetDoubleValue();
                                            } else {
                                                throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Double column.");
                                            }
                                            break;

                                        case TypeCode.Decimal:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                // Only the range is checked here; a fractional value
                                                // is kept, so 2.75 is stored as the Decimal 2.75.
                                                if (xd <= (double)Decimal.MaxValue && xd >= (double)Decimal.MinValue) {
                                                    newRow[dc] = (Decimal)(Double)xd;
                                                } else {
                                                    throw new ImportException(ErrorCode.InvalidData, "Could not copy out-of-range number " + cell.GetAddress() + " into Decimal column.");
                                                }
                                            } else {
                                                throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Decimal column.");
                                            }
                                            break;

                                        case TypeCode.DateTime:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                // A plain number cell is also accepted; how it
                                                // becomes a date is left to GetDateValue.
                                                newRow[dc] = cell.GetDateValue();
                                            } else {
                                                throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into DateTime column.");
                                            }
                                            break;

                                        case TypeCode.String:
                                            // Any non-empty cell kind is accepted and stored as
                                            // its formatted text, so a number shows as it is
                                            // displayed, not as its raw double.
                                            newRow[dc] = cell.GetFormattedText();
                                            break;

                                        default:
                                            // Column types not listed, such as Object, Single or
                                            // Byte, get no value and keep their default.
                                            break;
                                    }
                                }
                            }
                        }
                        // Rows are added one at a time, so when a later row throws, the rows
                        // already added stay in the table. DataTable still checks its own
                        // constraints here, so a non-null column left at DBNull by a missing cell
                        // makes this Add throw.
                        oSourceData.Rows.Add(newRow);
                    }
                }
            } else {
                throw new ArgumentException("Can't copy DataTable of size 0.");
            }
        }

        /// <summary>
        /// Like FillRowsByColumnMap, but the table columns map to consecutive worksheet columns
        /// from col, with column i read from worksheet column col + i. IgnoreTypeErrors turns each
        /// type or null error into a skipped field that keeps its default.
        /// </summary>
        public void AppendRowsByOffset(DataTable oSourceData, int startRow, int col, int numRows, bool headings, bool IgnoreTypeErrors) {
            // The table's own column count sets the block width, so the caller must add the
            // columns before calling.
            int numCols = oSourceData.Columns.Count;
            if (numRows != 0 && numCols != 0) {
                // Example: startRow 4, col 2, numRows 3 and a three-column table validates rows 4
                // to 6 and columns 2 to 4.
                RangeValidator.ValidateCellRange(startRow, col, startRow + numRows - 1, col + numCols - 1);
                // strict gates every throw in the conversion switch below.
                bool strict = !IgnoreTypeErrors;
                Row row = null;
                if (headings) { // put the headings in
                    row = CellStore().GetRow(startRow, true, false);
                    if (row != null) {
                        int dc = 0;
                        for (; dc < numCols; dc++) {
                            DataColumn column = oSourceData.Columns[dc];
                            // Column dc of the table is named from worksheet column dc + col of
                            // the heading row.
                            Cell cell = row.RangeFromRowCol(dc + col);
                            if (cell != null) column.ColumnName = cell.GetFormattedText();
                        }
                    }
                    // After the heading row, numRows further rows are read, so data ends at
                    // startRow + numRows rather than at the last validated row.
                    startRow += 1;
                }
                for (int sr = startRow; sr < startRow + numRows; sr++) {
                    DataRow newRow = oSourceData.NewRow();
                    row = CellStore().GetRow(sr, true, false);
                    if (row != null) {
                        // dc walks worksheet columns here, so dc - col is the matching table
                        // column index.
                        for (int dc = col; dc < col + numCols; dc++) {
                            Cell cell = row.RangeFromRowCol(dc);
                            if (cell != null) {
                                if (cell.GetValueKind() == CellType.Nothing) {
                                    // When not strict, an empty cell is let through and the field
                                    // keeps its default; DataTable's own null check can still
                                    // reject the row when it is added.
                                    if (!(oSourceData.Columns[dc - col].AllowDBNull || Type.GetTypeCode(oSourceData.Columns[dc - col].DataType) == TypeCode.DBNull || !strict)) {
                                        throw new ImportException(ErrorCode.InvalidData, "Cannot have NULL value in cell " + cell.GetAddress() + ", as that column does not allow nulls.");
                                    }
                                } else {
                                    switch (Type.GetTypeCode(oSourceData.Columns[dc - col].DataType)) {
                                        case TypeCode.Boolean:
                                            if (cell.GetValueKind() == CellType.Boolean) {
                                                newRow[dc - col] = cell.GetBoolValue();
                                            } else {
                                                // When not strict, the non-boolean cell is skipped
                                                // and the field keeps its default.
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-boolean value " + cell.GetAddress() + " into Boolean column.");
                                            }
                                            break;
                                        case TypeCode.Char:
                                            if (cell.GetValueKind() == CellType.String) {
                                                String text = cell.GetFormattedText();
                                                if (text.Length == 1)
                                                    newRow[dc - col] = text[0];
                                            }
                                            break;

                                        case TypeCode.Int16:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                // With IgnoreTypeErrors, 42.5 or 40000 leaves the
                                                // field at its default instead of throwing, and the
                                                // rest of the row is still copied.
                                                if (xd <= Int16.MaxValue && xd >= Int16.MinValue && xd == (Int16)xd) {
                                                    newRow[dc - col] = (Int16)xd;
                                                } else {
                                                    if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-integral number " + cell.GetAddress() + " into Int16 column.");
                                                }
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Int16 column.");
                                            }
                                            break;

                                        case TypeCode.Int32:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                if (xd <= Int32.MaxValue && xd >= Int32.MinValue && xd == (Int32)xd) {
                                                    newRow[dc - col] = (Int32)xd;
                                                } else {
                                                    if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-integral number " + cell.GetAddress() + " into Int32 column.");
                                                }
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Int32 column.");
                                            }
                                            break;

                                        case TypeCode.Int64:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                if (xd <= Int64.MaxValue && xd >= Int64.MinValue && xd == (Int64)xd) {
                                                    newRow[dc - col] = (Int64)xd;
                                                } else {
                                                    if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-integral number " + cell.GetAddress() + " into Int64 column.");
                                                }
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Int64 column.");
                                            }
                                            break;

                                        case TypeCode.Double:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                newRow[dc - col] = cell.GetDoubleValue();
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Double column.");
                                            }
                                            break;

                                        case TypeCode.Decimal:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                if (xd <= (double)Decimal.MaxValue && xd >= (double)Decimal.MinValue) {
                                                    newRow[dc - col] = (Decimal)(Double)xd;
                                                } else {
                                                    if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy out-of-range number " + cell.GetAddress() + " into Decimal column.");
                                                }
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Decimal column.");
                                            }
                                            break;

                                        case TypeCode.DateTime:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                newRow[dc - col] = cell.GetDateValue();
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into DateTime column.");
                                            }
                                            break;

                                        case TypeCode.String:
                                            // Any non-empty cell kind becomes its formatted text,
                                            // whatever strict is.
                                            newRow[dc - col] = cell.GetFormattedText();
                                            break;

                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                        // Each row is added once its cells are copied; a throw leaves earlier rows
                        // in the table.
                        oSourceData.Rows.Add(newRow);
                    }
                }
            } else {
                throw new ArgumentException("Can't copy DataTable of size 0.");
            }
        }

        /// <summary>
        /// Combines the column map of FillRowsByColumnMap with the IgnoreTypeErrors switch of
        /// AppendRowsByOffset. Table column i reads worksheet column xRows[i], and the table needs
        /// at least xRows.Length columns.
        /// </summary>
        public void AppendRowsByColumnMap(DataTable oSourceData, int startRow, int[] xRows, int nRows, bool headings, bool IgnoreTypeErrors) {
            // Computed before the size check, but used only after it passes.
            bool strict = !IgnoreTypeErrors;
            // There is no range check here; the values in xRows and startRow go straight to GetRow
            // and RangeFromRowCol.
            if (nRows != 0 && oSourceData.Columns.Count != 0) {
                Row row = null;
                if (headings) { // put the headings in
                    row = CellStore().GetRow(startRow, true, false);
                    if (row != null) {
                        for (int sr = 0; sr < xRows.Length; sr++) {
                            DataColumn column = oSourceData.Columns[sr];
                            Cell cell = row.RangeFromRowCol(xRows[sr]);
                            if (cell != null) column.ColumnName = cell.GetFormattedText();
                        }
                    }
                    // As in the other methods, nRows counts data rows below the heading row.
                    startRow += 1;
                }
                int xc = 0;
                for (int sr = startRow; sr < startRow + nRows; sr++) {
                    DataRow newRow = oSourceData.NewRow();
                    row = CellStore().GetRow(sr, true, false);
                    // A row that GetRow returns as null is skipped and adds no DataRow.
                    if (row != null) {
                        for (int dc = 0; dc < xRows.Length; dc++) {
                            xc = xRows[dc];
                            Cell cell = row.RangeFromRowCol(xc);
                            if (cell != null) {
                                if (cell.GetValueKind() == CellType.Nothing) {
                                    // When not strict, an empty cell in a non-null column is let
                                    // through here, and DataTable decides when the row is added.
                                    if (!(oSourceData.Columns[dc].AllowDBNull || Type.GetTypeCode(oSourceData.Columns[dc].DataType) == TypeCode.DBNull || !strict)) {
                                        throw new ImportException(ErrorCode.InvalidData, "Cannot have NULL value in cell " + cell.GetAddress() + ", as that column does not allow nulls.");
                                    }
                                } else {
                                    switch (Type.GetTypeCode(oSourceData.Columns[dc].DataType)) {
                                        case TypeCode.Boolean:
                                            if (cell.GetValueKind() == CellType.Boolean) {
                                                newRow[dc] = cell.GetBoolValue();
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-boolean value " + cell.GetAddress() + " into Boolean column.");
                                            }
                                            break;
                                        case TypeCode.Char:
                                            if (cell.GetValueKind() == CellType.String) {
                                                String text = cell.GetFormattedText();
                                                if (text.Length == 1)
                                                    newRow[dc] = text[0];
                                            }
                                            break;

                                        case TypeCode.Int16:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                if (xd <= Int16.MaxValue && xd >= Int16.MinValue && xd == (Int16)xd) {
                                                    newRow[dc] = (Int16)xd;
                                                } else {
                                                    if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-integral number " + cell.GetAddress() + " into Int16 column.");
                                                }
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Int16 column.");
                                            }
                                            break;

                                        case TypeCode.Int32:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                if (xd <= Int32.MaxValue && xd >= Int32.MinValue && xd == (Int32)xd) {
                                                    newRow[dc] = (Int32)xd;
                                                } else {
                                                    if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-integral number " + cell.GetAddress() + " into Int32 column.");
                                                }
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Int32 column.");
                                            }
                                            break;

                                        case TypeCode.Int64:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                if (xd <= Int64.MaxValue && xd >= Int64.MinValue && xd == (Int64)xd) {
                                                    newRow[dc] = (Int64)xd;
                                                } else {
                                                    if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-integral number " + cell.GetAddress() + " into Int64 column.");
                                                }
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Int64 column.");
                                            }
                                            break;

                                        case TypeCode.Double:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                newRow[dc] = cell.GetDoubleValue();
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Double column.");
                                            }
                                            break;

                                        case TypeCode.Decimal:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                double xd = cell.GetDoubleValue();
                                                if (xd <= (double)Decimal.MaxValue && xd >= (double)Decimal.MinValue) {
                                                    newRow[dc] = (Decimal)(Double)xd;
                                                } else {
                                                    if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy out-of-range number " + cell.GetAddress() + " into Decimal column.");
                                                }
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into Decimal column.");
                                            }
                                            break;

                                        case TypeCode.DateTime:
                                            if (cell.GetValueKind() == CellType.Number || cell.GetValueKind() == CellType.DateTime) {
                                                newRow[dc] = cell.GetDateValue();
                                            } else {
                                                if (strict) throw new ImportException(ErrorCode.InvalidData, "Could not copy non-number value " + cell.GetAddress() + " into DateTime column.");
                                            }
                                            break;

                                        case TypeCode.String:
                                            newRow[dc] = cell.GetFormattedText();
                                            break;

                                        default:
                                            break;
                                    }
                                }

                            }
                        }
                        // Rows are added one by one, so a throw part way through keeps the rows
                        // already added.
                        oSourceData.Rows.Add(newRow);
                    }
                }
            } else {
                throw new ArgumentException("Can't copy DataTable of size 0.");
            }
        }

        /// <summary>
        /// Builds a table of numRows by numCols Object columns and fills each field with what
        /// GetFormatPattern returns for the cell at that position. A zero size throws
        /// ArgumentException.
        /// </summary>
        public DataTable ReadStringTable(int startRow, int col, int numRows, int numCols) {
            if (numRows != 0 && numCols != 0) {
                RangeValidator.ValidateCellRange(startRow, col, startRow + numRows - 1, col + numCols - 1);
                DataTable DT = new DataTable();
                int dc;
                for (dc = col; dc < col + numCols; dc++) {
                    DT.Columns.Add();
                    // Object columns accept any value type, so no conversion is needed when the
                    // fields are filled.
                    DT.Columns[dc - col].DataType = typeof(System.Object);
                }
                Row row = null;
                for (int sr = startRow; sr < startRow + numRows; sr++) {
                    DataRow newRow = DT.NewRow();
                    // The row is added before it is filled, so every worksheet row in the block
                    // yields exactly one DataRow, even when GetRow returns null and the row stays
                    // all DBNull.
                    DT.Rows.Add(newRow);
                    row = CellStore().GetRow(sr, true, false);
                    if (row != null)
                        for (dc = col; dc < col + numCols; dc++) {
                            Cell cell = row.RangeFromRowCol(dc);
                            // A missing cell leaves that field as DBNull.
                            if (cell != null) newRow[dc - col] = cell.GetFormatPattern();
                        }
                }
                return DT;
            } else {
                throw new ArgumentException("Can't create DataTable of size 0.");
            }
        }

        /// <summary>
        /// Returns a new table from ReadStringTable's data for the block at startRow and col; with
        /// headings, row startRow names the columns and only the rows below become data. Example:
        /// (5, 2, 3, 4, true) names four columns from row 5 and reads rows 6 and 7.
        /// </summary>
        public DataTable ReadTableWithHeader(int startRow, int col, int numRows, int numCols, bool headings) {
            if (numRows != 0 && numCols != 0) {
                RangeValidator.ValidateCellRange(startRow, col, startRow + numRows - 1, col + numCols - 1);
                if (headings) { // ignore first row and use it for column names
                    // At row 1048575 no data rows are read, so the table has named columns and no
                    // rows.
                    if (startRow == 1048575) {
                        DataTable DT = new DataTable();
                        for (int dc = col; dc < col + numCols; dc++) {
                            DataColumn column = DT.Columns.Add();
                            Cell cell = GetRange(startRow, dc, false);
                            // Only a cell of Text kind renames the column; any other kind keeps
                            // the default name such as Column1.
                            if (cell.GetValueKind() == CellType.Text) column.ColumnName = cell.GetFormattedText();
                        }
                        return DT;
                    } else {
                        DataTable DT;
                        int dc;
                        // ReadStringTable rejects a zero row count, so a one-row block with
                        // headings builds the empty table by hand instead.
                        if (numRows > 1) {
                            DT = ReadStringTable(startRow + 1, col, numRows - 1, numCols);
                        } else {
                            // The columns are built as Object columns, the same shape
                            // ReadStringTable produces, so callers see one layout whether or not
                            // data rows exist.
                            DT = new DataTable();
                            for (dc = col; dc < col + numCols; dc++) {
                                DT.Columns.Add();
                                DT.Columns[dc - col].DataType = typeof(System.Object);
                            }
                        }
                        for (dc = col; dc < col + numCols; dc++) {
                            DataColumn column = DT.Columns[dc - col];
                            Cell cell = GetRange(startRow, dc, false);
                            // Heading text that repeats makes this rename throw, as DataTable
                            // column names must be unique.
                            if (cell.GetValueKind() == CellType.Text) column.ColumnName = cell.GetFormattedText();
                        }
                        return DT;
                    }
                } else {
                    // Without headings the heading row is read as data, like every other row.
                    return ReadStringTable(startRow, col, numRows, numCols);
                }
            } else {
                throw new ArgumentException("Can't create DataTable of size 0.");
            }
        }
    }
}
