/*
 * Evaluates a group of formula functions for the partial FormulaEvaluator: picking a cell, row or
 * column out of a range or array by one-based positions, turning text (A1 or R1C1, optionally
 * sheet-qualified, or a defined name) into a value or range, and several error and type tests.
 * Each method takes the function's parse node and the cell being calculated, evaluates child nodes
 * through EvaluateNode, and returns a double, bool, jagged object array, RangeReference or
 * ErrorValue. Failures are returned as ErrorValue results, and only the two argument-count checks
 * throw FormulaException. Several paths read the parent node's name so that an enclosing function
 * receives a RangeReference or a number instead of cell values. Two name-to-index dictionaries are
 * built lazily on first use and kept in fields of cdo.LookupCache2, where every later call reuses
 * them.
 */
using hn = Codes3;
using bap = Errors2;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Formulas5
{
    internal partial class FormulaEvaluator
    {
        /// <summary>
        /// Picks part of a reference by one-based row and column positions, where 0 stands for
        /// every row or every column. The first child gives the reference, the second the row
        /// position and the third the column position. The result depends on what the reference
        /// evaluates to: a RangeReference is resolved against its worksheet, a jagged object array
        /// is indexed directly, and any other scalar only accepts position 1,1.
        /// </summary>
        private object EvaluateOffset(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            // A node with no children, or with fewer than two or more than four, falls through to
            // the FormulaException at the end of the method.
            if ((node.GetChildren() != null) && ((node.GetChildren().Count >= 2) && (node.GetChildren().Count <= 4)))
            {
                // The reference is evaluated before the positions, so an error in the reference
                // wins over errors in the position arguments.
                object reference = EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
                if ((reference is bcm.ErrorValue))
                    return reference;

                object rowValue = 1d;
                if (node.GetChildren().Count > 1)
                {
                    App.Charting.Expressions.FormulaNode rowNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
                    // A row node flagged IsSpecial is not evaluated and counts as 0, which the
                    // code below treats as selecting every row.
                    if (!rowNode.IsSpecial())
                    {
                        rowValue = EvaluateNode(rowNode, cell);
                        // ConvertToDouble turns the evaluated row argument into a double under the
                        // workbook's date system. When it cannot, it returns an ErrorValue, and
                        // that error is the OFFSET result.
                        rowValue = App.Formulas3.FormulaHelpers.ConvertToDouble(rowValue, Context.GetSettings().Is1904DateSystem());
                        if ((rowValue is bcm.ErrorValue))
                            return rowValue;
                    }
                    else
                        rowValue = 0d;
                }

                // The column defaults to 1 when there is no third child. Unlike the row, a column
                // node flagged IsSpecial keeps this default instead of becoming 0.
                object columnValue = 1d;
                if (node.GetChildren().Count > 2)
                {
                    App.Charting.Expressions.FormulaNode columnNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[2];
                    if (!columnNode.IsSpecial())
                    {
                        columnValue = EvaluateNode(columnNode, cell);
                        columnValue = App.Formulas3.FormulaHelpers.ConvertToDouble(columnValue, Context.GetSettings().Is1904DateSystem());
                        if ((columnValue is bcm.ErrorValue))
                            return columnValue;
                    }
                }

                // After conversion, both positions must be doubles. Any other type gives #VALUE.
                if ((!(rowValue is double)) || (!(columnValue is double)))
                    return bcm.ErrorValue.Valuevalue;

                // A RangeReference carries its sheet index in ahki and its bounds in ahkk. The
                // sheet data comes from that index, not from the calling cell's sheet.
                if ((reference is ask.RangeReference))
                {
                    ask.RangeReference range = (ask.RangeReference)reference;
                    Spreadsheet5.Worksheet2 worksheet = Context.Worksheets().GetSheet(range.ahki).SheetData();
                    Geometry3.Extent extent = range.ahkk;
                    // The cast truncates toward zero, so a position of 2.9 acts as 2.
                    int rowOffset = (int)Conversions2.ValueConverter.ToDouble(rowValue);
                    int columnOffset = (int)Conversions2.ValueConverter.ToDouble(columnValue);
                    int firstColumn;
                    // Row position 0 selects whole columns. A non-zero column narrows them to one
                    // column, and a zero column keeps all of them.
                    if (rowOffset == 0)
                    {
                        firstColumn = 0;
                        int lastColumn;
                        // With a one-based column the selected column is ColumnStart plus column
                        // minus 1. Example: ColumnStart 2 and column 3 select column index 4 as
                        // both first and last column.
                        if (columnOffset != 0)
                            firstColumn = (lastColumn = extent.ColumnStart + (columnOffset - 1));
                        else
                        {
                            firstColumn = extent.ColumnStart;
                            lastColumn = extent.ColumnEnd;
                        }

                        // A single-row range collapses to one cell at firstColumn. When FindCell
                        // finds no stored cell, the result is null rather than an error.
                        if (extent.RowStart == extent.RowEnd)
                        {
                            Evaluation2.Cell target = worksheet.FindCell(extent.RowStart, firstColumn);
                            if (target != null)
                                return EvaluateCell(target);
                            return null;
                        }

                        // When the parent function is INTERIOR, it receives the narrowed range
                        // itself. The new column bounds are written into range.ahkk, and that same
                        // range object is returned instead of its values.
                        if (node.GetParent() != null)
                        {
                            string parentName;
                            if (((parentName = node.GetParent().GetName()) != null) && (parentName == "INTERIOR"))
                            {
                                extent.ColumnStart = firstColumn;
                                extent.ColumnEnd = lastColumn;
                                range.ahkk = extent;
                                return range;
                            }
                        }

                        // Otherwise the selected column block, spanning every row of the range,
                        // goes to EvaluateFunctionCore with the current node and calling cell.
                        return EvaluateFunctionCore(node, worksheet.Sheet(), cell, extent.RowStart, extent.RowEnd, firstColumn, lastColumn, false, true);
                    }
                    else
                        if (columnOffset == 0)
                    {
                        // A non-zero row with column 0 selects one whole row. Decrementing makes
                        // the row offset zero-based. Example: RowStart 5 and row 2 give row 6.
                        rowOffset--;
                        int row = extent.RowStart + rowOffset;
                        // A row past RowEnd gives #REF. Only the upper bound is tested here.
                        if (row > extent.RowEnd)
                            return bcm.ErrorValue.Referencevalue;

                        // A single-column range collapses to the one cell on the chosen row, or
                        // null when no cell is stored there.
                        if (extent.ColumnStart == extent.ColumnEnd)
                        {
                            Evaluation2.Cell target = worksheet.FindCell(row, extent.ColumnStart);
                            if (target != null)
                                return EvaluateCell(target);
                            return null;
                        }

                        // When the parent function is INTEGRAL, it receives the range narrowed to
                        // the chosen row, written back into range.ahkk.
                        if (node.GetParent() != null)
                        {
                            string parentName;
                            if (((parentName = node.GetParent().GetName()) != null) && (parentName == "INTEGRAL"))
                            {
                                extent.RowStart = row;
                                extent.RowEnd = row;
                                range.ahkk = extent;
                                return range;
                            }
                        }

                        // Otherwise the chosen row, across all columns of the range, is handed to
                        // EvaluateFunction.
                        return EvaluateFunction(node, worksheet.Sheet(), cell, row, row, extent.ColumnStart, extent.ColumnEnd, false);
                    }
                    else
                    {
                        // Both positions are non-zero, so both become zero-based offsets from the
                        // range's top-left corner.
                        rowOffset--;
                        columnOffset--;
                        // For a single-row range, a row position above 1 is read as a column
                        // position, and the column position is discarded. Example: a range
                        // starting at column index 1 with row 3 and column 1 gives offsets 2 and
                        // 0, which become 0 and 2, selecting column index 3.
                        if ((extent.RowStart == extent.RowEnd) && (rowOffset > 0))
                        {
                            columnOffset = rowOffset;
                            rowOffset = 0;
                        }

                        // The target must not pass RowEnd or ColumnEnd. Otherwise the result is
                        // #REF.
                        if (((extent.RowStart + rowOffset) <= extent.RowEnd) && ((extent.ColumnStart + columnOffset) <= extent.ColumnEnd))
                        {
                            int row = extent.RowStart + rowOffset;
                            int column = extent.ColumnStart + columnOffset;
                            if (node.GetParent() != null)
                            {
                                string parentName;
                                // When the direct parent is SPILL, the decision below uses the
                                // grandparent's name instead.
                                if ((parentName = node.GetParent().GetName()) ==
                                    "SPILL")
                                    parentName = node.GetParent().GetParent().GetName();
                                if (parentName != null)
                                {
                                    string functionName;
                                    // Under SPILLRANGE or CURRENTREGION, the caller gets the range
                                    // shrunk to the single target cell rather than its value.
                                    if (((functionName = parentName) != null) &&
                                        ((functionName == "SPILLRANGE") ||
                                            (functionName == "CURRENTREGION")))
                                    {
                                        extent.RowStart = extent.RowEnd = row;
                                        extent.ColumnStart = extent.ColumnEnd = column;
                                        range.ahkk = extent;
                                        return range;
                                    }
                                }
                            }

                            // In every other case the target cell's evaluated value is returned,
                            // or null when no cell is stored at that position.
                            Evaluation2.Cell target = worksheet.FindCell(row, column);
                            if (target != null)
                                return EvaluateCell(target);
                            return null;
                        }
                        else
                            return bcm.ErrorValue.Referencevalue;
                    }
                }
                else
                    if (reference is Array)
                {
                    object[] rows = (object[])reference;
                    // An empty outer array gives #REF.
                    if (rows.Length == 0)
                        return bcm.ErrorValue.Referencevalue;

                    // Row position 0 selects one column of the array, using the first row's width
                    // for the bounds check.
                    if ((int)Conversions2.ValueConverter.ToDouble(rowValue) == 0)
                    {
                        int columnIndex = (int)Conversions2.ValueConverter.ToDouble(columnValue);
                        columnIndex--;
                        object[] row = (object[])rows[0];
                        if (columnIndex > (row.Length - 1))
                            return bcm.ErrorValue.Referencevalue;

                        // A one-row array yields the single element instead of a nested array.
                        if (rows.Length == 1)
                            return row[columnIndex];

                        // Otherwise the chosen column is returned as an n-by-1 jagged array.
                        // Example: three rows and column 2 give {{r0[1]},{r1[1]},{r2[1]}}.
                        object[][] result = new object[rows.Length][];
                        for (int i = 0; i < rows.Length; i++)
                        {
                            row = (object[])rows[i];
                            result[i] = new object[] {row[columnIndex]};
                        }

                        return result;
                    }
                    else
                    {
                        int index;
                        // A row position beyond the number of rows is read as a column position
                        // when the array has a single row. Example: {{10,20,30}} with row 2 gives
                        // 20. In every other case it gives #REF.
                        if (((index = (int)Conversions2.ValueConverter.ToDouble(rowValue)) - 1) > (rows.Length - 1))
                        {
                            if (rows.Length == 1)
                            {
                                object[] singleRow = (object[])rows[0];
                                if ((index - 1) < singleRow.Length)
                                    return singleRow[index - 1];
                            }

                            return bcm.ErrorValue.Referencevalue;
                        }

                        // The chosen row replaces rows, so the column position below indexes
                        // within that row.
                        object selected = rows[index - 1];
                        rows = (object[])selected;
                        index = (int)Conversions2.ValueConverter.ToDouble(columnValue);
                        // Column position 0 returns the whole chosen row. A one-element row
                        // collapses to its value, and a longer row is wrapped so the caller still
                        // gets a nested array.
                        if (index == 0)
                        {
                            if (rows.Length == 1)
                                return rows[0];

                            object[] wrapped = new object[1];
                            wrapped[0] = rows;
                            return wrapped;
                        }

                        // The column position is one-based, and anything past the row's last
                        // element gives #REF.
                        index--;
                        if (index > (rows.Length - 1))
                            return bcm.ErrorValue.Referencevalue;
                        else
                            return rows[index];
                    }
                }
                else
                {
                    // A scalar reference acts as a 1-by-1 area, so only positions 1,1 return it
                    // unchanged. Any other pair, including 0, gives #REF.
                    if (((int)Conversions2.ValueConverter.ToDouble(rowValue) == 1) && ((int)Conversions2.ValueConverter.ToDouble(columnValue) == 1))
                        return reference;
                    return bcm.ErrorValue.Referencevalue;
                }
            }
            else
            {
                // The exception message names the calling cell as sheet name, "!" and address.
                throw new bap.FormulaException(hn.ErrorCode.InvalidFormula,
                                  "Incompatible argument to OFFSET function at cell " +
                                      cell.GetSheet().Sheet().Name() + "!" + cell.GetAddress());
            }
        }

        /// <summary>
        /// Accepts one or two children and forwards the first one to ResolveReference with a style
        /// flag. With one child the flag is true, which selects A1 style. Any other child count
        /// throws FormulaException.
        /// </summary>
        private object EvaluateReferenceFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            if (node.GetChildren().Count == 1)
                return ResolveReference(node, cell, true);
            else if (node.GetChildren().Count == 2)
            {
                App.Charting.Expressions.FormulaNode styleNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
                object style = EvaluateNode(styleNode, cell);
                // Zero selects R1C1 style, and any other number keeps A1. Example: 0 gives R1C1
                // and 1 gives A1. A boolean is used
                // directly, with true meaning A1. Any other type gives #REF.
                switch (Type.GetTypeCode(style.GetType()))
                {
                    case TypeCode.Double:
                        double number = (double)style;
                        // Only an exact zero selects R1C1. Example: 0 passes and 2.0 does not.
                        if (number == 0d)
                            return ResolveReference(node, cell, false);
                        else
                            return ResolveReference(node, cell, true);
                    // A boolean second argument is passed straight through as the a1Style flag.
                    case TypeCode.Boolean:
                        return ResolveReference(node, cell, (bool)style);
                    // Strings, nulls, errors and any other non-double, non-boolean style value
                    // give #REF.
                    default:
                        return bcm.ErrorValue.Referencevalue;
                }
            }
            else
            {
                throw new bap.FormulaException(hn.ErrorCode.InvalidFormula,
                                  "Incompatible argument to ROW function at cell " +
                                      cell.GetSheet().Sheet().Name() + "!" + cell.GetAddress());
            }
        }

        /// <summary>
        /// Evaluates the first child and, when it is text, resolves it in one of three ways. A text
        /// containing "!" is split into a sheet name and an area, cell address or sheet-level
        /// defined name. An unqualified cell address is read on the calling cell's sheet. Any other
        /// text is tried as a workbook range name. A result that is not a string gives #REF, and an
        /// ErrorValue from the argument is passed through unchanged.
        /// </summary>
        private object ResolveReference(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, bool a1Style)
        {
            // The array-formula state is read from the calling cell and later forwarded to
            // EvaluateFunctionCore. When it is true, the parent-based shortcuts for workbook names
            // are skipped.
            bool isArrayFormula = ((cell != null) && (cell.IsArrayFormulaCell()));
            App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if ((value is bcm.ErrorValue))
                return value;

            if (value is string)
            {
                // Leading and trailing spaces are removed before any parsing.
                string text = ((string)value).Trim();
                if (!a1Style)
                {
                    // R1C1 text must contain an upper-case R or C, or the result is #REF. The
                    // conversion to A1 is relative to the calling cell's row and column, so a
                    // non-null cell is needed on this path.
                    if ((text.IndexOf('R') == -1) && (text.IndexOf('C') == -1))
                        return bcm.ErrorValue.Referencevalue;
                    text = App.Formulas4.FormulaTools.ConvertR1C1ToA1(text, cell.GetRow(), cell.GetColumn());
                }

                if (text.IndexOf("!") != -1)
                {
                    string[] parts = text.Split('!');
                    // An empty sheet part, such as in "!A1", gives #REF.
                    if ((parts[0] != null) && (!(parts[0] == "")))
                    {
                        // Exactly one "!" is allowed, because more than one produces more than two
                        // parts and ends in #REF.
                        if (parts.Length == 2)
                        {
                            string sheetName = parts[0];
                            // A quoted sheet name loses its first and last characters. Example:
                            // 'My Sheet' becomes My Sheet.
                            if (sheetName[0] == '\'')
                            {
                                sheetName = sheetName.Substring(1, sheetName.Length - 2);
                            }

                            // GetSheetIndex returns -1 for a name it does not know, and that gives
                            // #REF.
                            int sheetIndex = Context.Worksheets().GetSheetIndex(sheetName);
                            if (sheetIndex == -1)
                                return bcm.ErrorValue.Referencevalue;
                            Spreadsheet3.Sheet sheet = Context.Worksheets().GetSheet(sheetIndex);
                            // Upper-casing lets lower-case addresses such as "a1:b2" parse like
                            // their upper-case form.
                            parts[1] = parts[1].ToUpper();
                            if (parts[1].IndexOf(":") != -1)
                            {
                                // An area needs both bounds to parse. The parser also reports,
                                // through the ref flags, whether each end is a whole row or a
                                // whole column.
                                string[] bounds = parts[1].Split(':');
                                bool startFirstFlag = false, startSecondFlag = false, startWholeRow = false, startWholeColumn = false;
                                bool endFirstFlag = false, endSecondFlag = false, endWholeRow = false, endWholeColumn = false;
                                int startRow;
                                int startColumn;
                                int endRow;
                                int endColumn;
                                bool startParsed = FormulaEncoding.FormulaEncoder.TryParseCellAddress(bounds[0], out startRow, out startColumn, true, ref startFirstFlag, ref startSecondFlag, ref startWholeRow,
                                                ref startWholeColumn);
                                bool endParsed = FormulaEncoding.FormulaEncoder.TryParseCellAddress(bounds[1], out endRow, out endColumn, true, ref endFirstFlag, ref endSecondFlag, ref endWholeRow,
                                                ref endWholeColumn);
                                if (startParsed && endParsed)
                                {
                                    // Both ends must agree on the whole-row flag and on the
                                    // whole-column flag. A mismatch gives #REF.
                                    if (startWholeRow == endWholeRow)
                                    {
                                        if (startWholeColumn != endWholeColumn)
                                            return bcm.ErrorValue.Referencevalue;

                                        // Missing bounds are filled in. A whole-row start begins
                                        // at column 0, and a whole-row end stops at the sheet's
                                        // last column index. Whole-column ends are filled the same
                                        // way with row 0 and the last row index.
                                        if (startWholeRow)
                                            startColumn = 0;
                                        if (endWholeRow)
                                            endColumn = sheet.SheetData().GetLastColumnIndexOrDefault(0);
                                        if (startWholeColumn)
                                            startRow = 0;
                                        if (endWholeColumn)
                                            endRow = sheet.SheetData().GetLastRowIndexBefore(0);
                                        // The area is evaluated on the named sheet through
                                        // EvaluateFunction with the final flag set to true.
                                        return EvaluateFunction(node, sheet, cell, startRow, endRow, startColumn, endColumn, true);
                                    }
                                    else
                                        return bcm.ErrorValue.Referencevalue;
                                }
                                else
                                    return bcm.ErrorValue.Referencevalue;
                            }
                            else
                            if (Formulas.References.ReferenceEncoder.IsValidReference(parts[1]))
                            {
                                int row;
                                int column;
                                App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(parts[1].Replace("$", ""), out row, out column);
                                if (node.GetParent() != null)
                                {
                                    string parentName;
                                    if ((parentName = node.GetParent().GetName()) != null)
                                    {
                                        // ROW and COLUMN parents get the parsed index plus 1
                                        // directly, without evaluating the cell.
                                        if (parentName == "ROW")
                                        {
                                            return row + 1d;
                                        }
                                        else
                                            if (parentName == "COLUMN")
                                        {
                                            return column + 1d;
                                        }
                                        else
                                            if ((parentName == "ROWS") || (parentName == "COLUMNS"))
                                        {
                                            return 1d;
                                        }
                                        else
                                            if ((parentName == "INTERIOR") || (parentName == "INTEGRAL"))
                                        {
                                            ask.RangeReference result = new ask.RangeReference();

                                            result.ahkk = new Geometry3.Extent();

                                            result.ahkk.RowStart = row;
                                            result.ahkk.RowEnd = row;
                                            result.ahkk.ColumnStart = column;
                                            result.ahkk.ColumnEnd = column;
                                            result.ahki = sheet.SheetIndex();
                                            return result;
                                        }
                                    }
                                }

                                // With no matching parent, the cell's value is read through
                                // EvaluateReference. Passing null instead of the node keeps the
                                // parent context out of that call.
                                return EvaluateReference(null, sheet, cell, row, column);
                            }
                            else
                            {
                                // Any other text after "!" is looked up as a name scoped to that
                                // sheet. Element 1 of the lookup result is the record index, and
                                // -1 means no match, which ends in #REF.
                                int[] nameLookup = Context.Worksheets().GetNamedItems().ResolveReference(sheetIndex, parts[1], false, false);
                                int recordIndex = nameLookup[1];
                                if (recordIndex != -1)
                                {
                                    App.Records2.PokemonRecord record = Context.Worksheets().GetNamedItems().GetAt(recordIndex);
                                    // A record that fails IsValidForExport is not used, and the
                                    // method falls through to #REF.
                                    if (record.IsValidForExport())
                                    {
                                        int location = 0, firstRow = 0, lastRow = 0, firstColumn = 0, lastColumn;
                                        // The five location indices arrive in the order location,
                                        // first row, first column, last row, last column, matching
                                        // the assignments below.
                                        int[] indices = record.GetLocationIndices(0, 0, false);
                                        location = indices[0];
                                        firstRow = indices[1];
                                        firstColumn = indices[2];
                                        lastRow = indices[3];
                                        lastColumn = indices[4];
                                        // The location is mapped through the external-sheet table
                                        // to a book index and a sheet index. Together they decide
                                        // between the current workbook and another one.
                                        int bookIndex = Context.Worksheets().ExternalSheets().GetSheetAt(location);
                                        int targetSheetIndex = Context.Worksheets().ExternalSheets().GetFirstAt(location);
                                        if (node.GetParent() != null)
                                        {
                                            string parentName;
                                            if ((parentName = node.GetParent().GetName()) != null)
                                            {
                                                // AREAS receives the name's bounds as a
                                                // RangeReference on the target sheet.
                                                if (parentName == "AREAS")
                                                {
                                                    ask.RangeReference result = new ask.RangeReference();

                                                    result.ahkk = new Geometry3.Extent();

                                                    result.ahkk.RowStart = firstRow;
                                                    result.ahkk.RowEnd = lastRow;
                                                    result.ahkk.ColumnStart = firstColumn;
                                                    result.ahkk.ColumnEnd = lastColumn;
                                                    result.ahki = targetSheetIndex;
                                                    return result;
                                                }
                                                else
                                                    if (parentName == "ROW")
                                                {
                                                    return firstRow + 1d;
                                                }
                                                else
                                                    if (parentName == "COLUMN")
                                                {
                                                    return firstColumn + 1d;
                                                }
                                                else
                                                    if (parentName == "ROWS")
                                                {
                                                    // ROWS and COLUMNS count inclusive bounds. Example:
                                                    // rows 4 to 9 give 6.
                                                    return (double)lastRow - (double)firstRow + 1d;
                                                }
                                                else
                                                    if (parentName == "COLUMNS")
                                                {
                                                    return (double)lastColumn - (double)firstColumn + 1d;
                                                }
                                            }
                                        }

                                        // A one-cell name yields that cell's value. A name in the
                                        // current book goes through EvaluateReference, and one in
                                        // another book goes through RangeEvaluator.GetCellValue.
                                        if ((firstRow == lastRow) && (firstColumn == lastColumn))
                                        {
                                            if (bookIndex == Context.Worksheets().GetBookIndex())
                                            {
                                                return EvaluateReference(node, Context.Worksheets().GetSheet(targetSheetIndex), cell, firstRow, firstColumn);
                                            }
                                            else
                                                return Spreadsheet.Formulas.RangeEvaluator.GetCellValue(Context.Worksheets(), bookIndex, targetSheetIndex, firstRow, firstColumn);
                                        }

                                        // A multi-cell name in the current book goes through
                                        // EvaluateFunctionCore with the array-formula state. A
                                        // name in another book goes through
                                        // RangeEvaluator.EvaluateBuiltinFunction, which also gets
                                        // the evaluator's cache.
                                        if (bookIndex == Context.Worksheets().GetBookIndex())
                                        {
                                            return EvaluateFunctionCore(node, Context.Worksheets().GetSheet(targetSheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, isArrayFormula,
                                                        true);
                                        }
                                        else
                                            return Spreadsheet.Formulas.RangeEvaluator.EvaluateBuiltinFunction(node, bookIndex, Context.Worksheets(), targetSheetIndex, firstRow, firstColumn, lastRow, lastColumn,
                                                                cache, null);
                                    }
                                }
                            }
                        }

                        // Every sheet-qualified path that has not returned by now, including
                        // unknown names and records that fail IsValidForExport, ends here as #REF.
                        return bcm.ErrorValue.Referencevalue;
                    }
                    else
                        return bcm.ErrorValue.Referencevalue;
                }
                else
                    if (Formulas.References.ReferenceEncoder.IsValidReference(text))
                {
                    int row;
                    int column;
                    App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(text.Replace("$", ""), out row, out column);
                    if (node.GetParent() != null)
                    {
                        string parentName;
                        if ((parentName = node.GetParent().GetName()) != null)
                        {
                            // GET.CELL receives a one-cell RangeReference on the calling cell's
                            // sheet.
                            if (parentName == "GET.CELL")
                            {
                                ask.RangeReference result = new ask.RangeReference();

                                result.ahkk = new Geometry3.Extent();

                                result.ahkk.RowStart = row;
                                result.ahkk.RowEnd = row;
                                result.ahkk.ColumnStart = column;
                                result.ahkk.ColumnEnd = column;
                                result.ahki = cell.GetSheet().Sheet().SheetIndex();
                                return result;
                            }
                            else
                                if (parentName == "ROW")
                            {
                                return row + 1d;
                            }
                            else
                                if (parentName == "COLUMN")
                            {
                                return column + 1d;
                            }
                        }
                    }

                    // Otherwise the value of that cell on the calling cell's sheet is returned.
                    return EvaluateReference(null, cell.GetSheet().Sheet(), cell, row, column);
                }
                else
                {
                    // Text that is neither a sheet-qualified reference nor a cell address is tried
                    // as a workbook range name. GetRange returning null gives #REF.
                    Ranges2.Range2 namedRange = Context.Worksheets().GetRange(text);
                    if (namedRange != null)
                    {
                        // useFirstCell selects between the value of the name's top-left cell and
                        // an evaluation over its whole area.
                        bool useFirstCell = false;
                        if (!isArrayFormula)
                        {
                            // Without a calling cell, the name's bounds and sheet index are
                            // returned as a RangeReference.
                            if (cell == null)
                                return new ask.RangeReference() {ahkk = namedRange.Bounds, ahki = namedRange.Worksheet.SheetIndex()}
                                ;
                            // A missing parent, or a parent without a name, uses the first cell.
                            if ((node.GetParent() != null) && (node.GetParent().GetName() != null))
                            {
                                string parentName;
                                if ((parentName = node.GetParent().GetName()) != null)
                                {
                                    // The parent-name table is created once and stored in
                                    // cdo.LookupCache2.jaq, so every later call reuses it.
                                    if (cdo.LookupCache2.jaq == null)
                                    {
                                        Dictionary<string, int> functions = new Dictionary<string, int>(11);
                                        functions.Add("ROW", 0);
                                        functions.Add("COL", 1);
                                        functions.Add("SUM", 2);
                                        functions.Add("COUNT", 3);
                                        functions.Add("COUNTA", 4);
                                        functions.Add("MAX", 5);
                                        functions.Add("MIN", 6);
                                        functions.Add("ROWS", 7);
                                        functions.Add("COLUMNS", 8);
                                        functions.Add("ADDRESS", 9);
                                        functions.Add("CELL", 10);
                                        cdo.LookupCache2.jaq = functions;
                                    }

                                    int functionIndex;
                                    // A parent not in the table uses the first cell only when
                                    // FormulaReferences.IsCircular returns true for this node.
                                    if (cdo.LookupCache2.jaq.TryGetValue(parentName, out functionIndex))
                                    {
                                        switch (functionIndex)
                                        {
                                            // ROW, COL and SUM parents keep useFirstCell false and
                                            // receive the whole area.
                                            case 0:
                                            case 1:
                                            case 2:
                                                break;
                                            case 3:
                                                // A COUNT parent gets the whole area when this node
                                                // is its second child, and the first cell otherwise.
                                                if ((node.GetParent().GetChildren().Count > 1) && (node.GetParent().GetChildren()[1] == node))
                                                    break;
                                                useFirstCell = true;
                                                break;
                                            // COUNTA and MAX parents receive the name's bounds as
                                            // a RangeReference.
                                            case 4:
                                            case 5:
                                                return new ask.RangeReference() {ahkk = namedRange.Bounds, ahki = namedRange.Worksheet.SheetIndex()}
                                                ;
                                            case 6:
                                                // A MIN parent receives a RangeReference when this
                                                // node is its first child, and the first cell's
                                                // value otherwise.
                                                if (node.GetParent().GetChildren()[0] == node)
                                                    return new ask.RangeReference()
                                                           {ahkk = namedRange.Bounds, ahki = namedRange.Worksheet.SheetIndex()}

                                                    ;
                                                useFirstCell = true;
                                                break;
                                            case 7:
                                                return (double)(namedRange.Column + 1);
                                            case 8:
                                                return (double)(namedRange.Row + 1);
                                            case 9:
                                                return (double)namedRange.Width;
                                            case 10:
                                                return (double)namedRange.Height;
                                            default:
                                                useFirstCell = Formulas6.FormulaReferences.IsCircular(node, true);
                                                break;
                                        }
                                    }
                                    else
                                        useFirstCell = Formulas6.FormulaReferences.IsCircular(node, true);
                                }
                            }
                            else
                                useFirstCell = true;
                        }

                        if (useFirstCell)
                        {
                            // The top-left cell is evaluated on its own sheet, at its own row and
                            // column, through EvaluateReference.
                            Evaluation2.Cell firstCell = namedRange.GetCell(0, 0);
                            return EvaluateReference(null, firstCell.GetSheet().Sheet(), cell, firstCell.GetRow(), firstCell.GetColumn());
                        }
                        else
                            return EvaluateRangeFallback(node, namedRange.Worksheet, cell, namedRange.Column, namedRange.Column + namedRange.Width - 1, namedRange.Row,
                                        namedRange.Row + namedRange.Height - 1);
                    }

                    return bcm.ErrorValue.Referencevalue;
                }
            }
            else
            {
                // Numbers, booleans, arrays and null arguments all give #REF.
                return bcm.ErrorValue.Referencevalue;
            }
        }

        /// <summary>
        /// Evaluates the single argument and returns FormulaHelpers.ToFlooredNumber of it under the
        /// workbook's date system.
        /// </summary>
        private object EvaluateUnaryValue(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            return App.Formulas3.FormulaHelpers.ToFlooredNumber(value, Context.GetSettings().Is1904DateSystem());
        }

        /// <summary>
        /// Reads four required and two optional numeric arguments and passes them to
        /// FinancialFunctions2.CumulativeInterest. Each argument is converted with ConvertToDouble
        /// in order, and the first conversion that does not give a double is returned as it is. The
        /// fifth and sixth default to 0 when absent. At least four children are needed, because the
        /// fourth is always read once the range test passes.
        /// </summary>
        private object EvaluateDistribution(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            int count = node.GetChildren().Count;
            object value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
            if ((value is double))
            {
                double firstValue = (double)value;
                value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
                if ((value is double))
                {
                    double startValue = (double)value;
                    value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem());
                    if ((value is double))
                    {
                        double endValue = (double)value;
                        // The second number must be at least 1 and no greater than the third, or
                        // the result is #NUM. Example: 3 and 2 give #NUM. This test runs before
                        // the fourth argument is evaluated.
                        if ((startValue >= 1d) && ((startValue <= endValue)))
                        {
                            value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[3], cell), Context.GetSettings().Is1904DateSystem());
                            if ((value is double))
                            {
                                double fourthValue = (double)value;
                                double fifthValue = 0d;
                                double sixthValue = 0d;
                                if (count > 4)
                                {
                                    value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[4], cell),
                                                       Context.GetSettings().Is1904DateSystem());
                                    if ((value is double))
                                    {
                                        fifthValue = (double)value;
                                        if (count > 5)
                                        {
                                            value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[5], cell),
                                                               Context.GetSettings().Is1904DateSystem());
                                            if ((value is double))
                                            {
                                                sixthValue = (double)value;
                                            }
                                            else
                                                return value;
                                        }
                                    }
                                    else
                                        return value;
                                }

                                // A negative sixth number gives #NUM, while 0 or an omitted sixth
                                // argument passes.
                                if (sixthValue < 0d)
                                    return bcm.ErrorValue.Number;

                                return Finance.FinancialFunctions2.CumulativeInterest(firstValue, startValue, endValue, fourthValue, fifthValue, sixthValue);
                            }
                            else
                                return value;
                        }
                        else
                            return bcm.ErrorValue.Number;
                    }
                    else
                        return value;
                }
                else
                    return value;
            }
            else
                return value;
        }

        /// <summary>
        /// Takes an array whose first element is a target number and whose other elements form a
        /// series, then passes them with a guess to SeriesSolver.SolveRate. In a multi-row array,
        /// the first element of each later row is used. In a single-row array, the elements after
        /// the first are used. Example: {{-100},{30},{40},{50}} gives target -100 and series 30,
        /// 40, 50.
        /// </summary>
        private object EvaluatePercentRank(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if ((value is Array))
            {
                Array rows = (Array)value;
                object element = rows.GetValue(0);
                double target = 0d;
                // A flat array whose first element is not a row gives #NUM.
                if ((element is Array))
                {
                    object converted = App.Formulas3.FormulaHelpers.ConvertToDouble(((Array)element).GetValue(0), Context.GetSettings().Is1904DateSystem());
                    // The target must convert to a double, or the conversion result is returned.
                    if ((converted is double))
                    {
                        target = (double)converted;
                        ArrayList values = new ArrayList();
                        if (rows.Length > 1)
                        {
                            for (int i = 1; i < rows.Length; i++)
                            {
                                element = rows.GetValue(i);
                                if ((element is Array))
                                {
                                    object item = ((Array)element).GetValue(0);
                                    if (item != null)
                                    {
                                        // In the multi-row layout an error element ends evaluation
                                        // with that error. Doubles are kept, dates become serial
                                        // numbers, and other types such as text and booleans are
                                        // skipped.
                                        if ((item is bcm.ErrorValue))
                                            return item;

                                        switch (Type.GetTypeCode(item.GetType()))
                                        {
                                            case TypeCode.Double:
                                                values.Add(item);
                                                break;
                                            case TypeCode.DateTime:
                                                values.Add(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)item, Context.GetSettings().Is1904DateSystem()));
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In the single-row layout every non-null element must convert to a
                            // double, or the failed conversion result is returned.
                            rows = (Array)rows.GetValue(0);
                            for (int i = 1; i < rows.Length; i++)
                            {
                                element = rows.GetValue(i);
                                if (element != null)
                                {
                                    element = App.Formulas3.FormulaHelpers.ConvertToDouble(element, Context.GetSettings().Is1904DateSystem());
                                    if ((element is double))
                                        values.Add(element);
                                    else
                                        return element;
                                }
                            }
                        }

                        // An empty series, for example a target with no other numbers, gives #NUM.
                        if (values.Count < 1) return bcm.ErrorValue.Number;
                        double[] series = (double[])values.ToArray(typeof (double));
                        // The guess starts at 0.1 and is replaced only when a second argument
                        // evaluates to a double. Any other value there is ignored.
                        double guess = 0.1;
                        if (node.GetChildren().Count > 1)
                        {
                            argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
                            value = EvaluateNode(argument, cell);
                            if ((value is double))
                                guess = (double)value;
                        }

                        Analytics.Numerics.SeriesSolver solver = new Analytics.Numerics.SeriesSolver();
                        return solver.SolveRate(target, series, guess);
                    }
                    else
                        return converted;
                }
                else
                    return bcm.ErrorValue.Number;
            }
            else
                if ((value is bcm.ErrorValue))
                return value;
            else if ((value is double))
            {
                // A plain number as first argument never produces a solved value. Without a second
                // argument the result is #NUM, and a second argument that is neither a double nor
                // an error gives #VALUE.
                if (node.GetChildren().Count > 1)
                {
                    argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
                    value = EvaluateNode(argument, cell);
                    if ((value is double))
                    {
                        double shifted = (double)value + 1d;
                        if (shifted > double.Epsilon)
                            return bcm.ErrorValue.Number;
                        else
                            return bcm.ErrorValue.Valuevalue;
                    }
                    else
                        if ((value is bcm.ErrorValue))
                        return value;

                    return bcm.ErrorValue.Valuevalue;
                }

                return bcm.ErrorValue.Number;
            }
            else
                return bcm.ErrorValue.Valuevalue;
        }

        /// <summary>
        /// Maps a value or array to booleans that mark error values. A scalar error gives true for
        /// the listed kinds, and any other scalar gives false. An array gives a jagged array of the
        /// same row count holding true where an element is an error of the seven listed kinds.
        /// </summary>
        private object EvaluateBooleanArray(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argument;
            argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if ((value is bcm.ErrorValue))
            {
                switch ((bcm.ErrorValue)value)
                {
                    // For a scalar, GettingData also counts, together with the seven kinds tested
                    // inside arrays.
                    case bcm.ErrorValue.Divisionby0:
                    case bcm.ErrorValue.NA:
                    case bcm.ErrorValue.Namevalue:
                    case bcm.ErrorValue.NULL:
                    case bcm.ErrorValue.Number:
                    case bcm.ErrorValue.Referencevalue:
                    case bcm.ErrorValue.GettingData:
                    case bcm.ErrorValue.Valuevalue:
                        return true;
                    default:
                        return false;
                }
            }
            else
                if ((value is Array))
            {
                Array rows = (Array)value;
                object element = rows.GetValue(0);
                // Each result row is as wide as the first source row. A null row is filled with
                // false, and a row shorter than the first leaves its remaining slots null.
                object[][] result = new object[rows.Length][];
                if ((element is Array))
                {
                    Array firstRow = (Array)element;
                    int width = firstRow.Length;
                    for (int i = 0; i < rows.Length; i++)
                    {
                        result[i] = new object[width];
                        element = rows.GetValue(i);
                        if (element == null)
                        {
                            for (int j = 0; j < width; j++)
                                result[i][j] = false;
                        }
                        else
                        {
                            Array row = (Array)element;
                            for (int j = 0; j < row.Length; j++)
                            {
                                object item = row.GetValue(j);
                                if ((item is bcm.ErrorValue))
                                {
                                    // Array elements count only the seven listed kinds. Any other
                                    // ErrorValue, and any non-error, gives false.
                                    switch ((bcm.ErrorValue)item)
                                    {
                                        case bcm.ErrorValue.Divisionby0:
                                        case bcm.ErrorValue.NA:
                                        case bcm.ErrorValue.Namevalue:
                                        case bcm.ErrorValue.NULL:
                                        case bcm.ErrorValue.Number:
                                        case bcm.ErrorValue.Referencevalue:
                                        case bcm.ErrorValue.Valuevalue:
                                            break;
                                        default:
                                            result[i][j] = false;
                                            continue;
                                    }

                                    result[i][j] = true;
                                }
                                else
                                    result[i][j] = false;
                            }
                        }
                    }
                }
                else
                {
                    // A flat array becomes an n-by-1 column of booleans, one row per element.
                    for (int i = 0; i < rows.Length; i++)
                    {
                        result[i] = new object[] {null};
                        element = rows.GetValue(i);
                        if ((element is bcm.ErrorValue))
                        {
                            switch ((bcm.ErrorValue)element)
                            {
                                case bcm.ErrorValue.Divisionby0:
                                case bcm.ErrorValue.NA:
                                case bcm.ErrorValue.Namevalue:
                                case bcm.ErrorValue.NULL:
                                case bcm.ErrorValue.Number:
                                case bcm.ErrorValue.Referencevalue:
                                case bcm.ErrorValue.Valuevalue:
                                    break;
                                default:
                                    result[i][0] = false;
                                    continue;
                            }

                            result[i][0] = true;
                        }
                        else
                            result[i][0] = false;
                    }
                }

                return result;
            }

            return false;
        }

        /// <summary>
        /// Returns the first argument unless it is one of the seven listed error kinds. In that
        /// case the second argument is evaluated and returned. The second child is evaluated only
        /// on that path, so its own errors stay hidden while the first argument has no error. Other
        /// ErrorValue kinds, arrays and ordinary values pass through unchanged.
        /// </summary>
        private object EvaluateIfError(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if ((value is bcm.ErrorValue))
            {
                switch ((bcm.ErrorValue)value)
                {
                    case bcm.ErrorValue.Divisionby0:
                    case bcm.ErrorValue.NA:
                    case bcm.ErrorValue.Namevalue:
                    case bcm.ErrorValue.Number:
                    case bcm.ErrorValue.Referencevalue:
                    case bcm.ErrorValue.Valuevalue:
                    case bcm.ErrorValue.NULL:
                        argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
                        return EvaluateNode(argument, cell);
                }
            }

            return value;
        }

        /// <summary>
        /// Returns true for any array, and true for the six listed error kinds. NA, other error
        /// kinds and all other values give false.
        /// </summary>
        private object EvaluateIsErrorOrArray(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if ((value is Array))
                return true;
            else
                if ((value is bcm.ErrorValue))
            {
                switch ((bcm.ErrorValue)value)
                {
                    case bcm.ErrorValue.Divisionby0:
                    case bcm.ErrorValue.Namevalue:
                    case bcm.ErrorValue.Number:
                    case bcm.ErrorValue.Referencevalue:
                    case bcm.ErrorValue.Valuevalue:
                    case bcm.ErrorValue.NULL:
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the argument evaluates to the NA error. Every other value,
        /// including other errors and arrays, gives false.
        /// </summary>
        private object EvaluateIsNotApplicable(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if ((value is bcm.ErrorValue))
                return ((bcm.ErrorValue)value) == bcm.ErrorValue.NA;
            else
                return false;
        }

        /// <summary>
        /// Returns whether the argument is numeric. Doubles and DateTime values count, while
        /// strings, booleans and null do not. Arrays are passed to ArrayHelpers.NumericMask.
        /// </summary>
        private object EvaluateIsNumber(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if (value == null)
                return false;

            if ((value is Array))
                return Arrays.ArrayHelpers.NumericMask(value);

            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Double:
                case TypeCode.DateTime:
                    return true;
                default:
                    break;
            }

            return false;
        }

        private object EvaluateCountOrValue(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            // Chooses by the first byte of the argument node's data, without evaluating the node
            // on two of the three paths. Code 21 returns the argument's child count, code 17
            // returns the evaluated argument, and any other code returns 1.
            switch (argument.GetData()[0])
            {
                case 21:
                    return argument.GetChildren().Count;
                case 17:
                    return EvaluateNode(argument, cell);
                default:
                    return 1d;
            }
        }

        /// <summary>
        /// Evaluates its single argument before anything else, then dispatches on the function
        /// node's own name to one ValueConverter helper. The name-to-index table is built once and
        /// kept in cdo.LookupCache2.jar. A name not in the table, or a node without a name, returns
        /// null.
        /// </summary>
        private object EvaluateTypeInfo(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            object value = null;
            App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            value = EvaluateNode(argument, cell);

            string functionName;
            if ((functionName = node.GetName()) != null)
            {
                if (cdo.LookupCache2.jar == null)
                {
                    Dictionary<string, int> functions = new Dictionary<string, int>(8);
                    functions.Add("ISFORMULA", 0);
                    functions.Add("ISLOGICAL", 1);
                    functions.Add("ISERR", 2);
                    functions.Add("ISERROR", 3);
                    functions.Add("ISNA", 4);
                    functions.Add("ISTEXT", 5);
                    functions.Add("ISNONTEXT", 6);
                    functions.Add("ISBLANK", 7);
                    cdo.LookupCache2.jar = functions;
                }

                int functionIndex;
                if (cdo.LookupCache2.jar.TryGetValue(functionName, out functionIndex))
                {
                    // Cases 3, 4 and 6 also pass the workbook's date-system setting, so their
                    // results can depend on whether the 1904 system is on.
                    switch (functionIndex)
                    {
                        case 0:
                            if ((value is bcm.ErrorValue))
                                return value;
                            else
                                return (value != null) && ((value is bool));
                        case 1:
                            return Analytics.Conversion.ValueConverter.TextMask(value);
                        case 2:
                            return Analytics.Conversion.ValueConverter.NonTextMask(value);
                        case 3:
                            return Analytics.Conversion.ValueConverter.IsEven(value, Context.GetSettings().Is1904DateSystem());
                        case 4:
                            return Analytics.Conversion.ValueConverter.IsOdd(value, Context.GetSettings().Is1904DateSystem());
                        case 5:
                            return Analytics.Conversion.ValueConverter.ErrorCodeToNumber(value);
                        case 6:
                            return Analytics.Conversion.ValueConverter.ToNumeric(value, Context.GetSettings().Is1904DateSystem());
                        case 7:
                            return Analytics.Conversion.ValueConverter.TypeWeight(value);
                    }
                }
            }

            return null;
        }
    }
}
