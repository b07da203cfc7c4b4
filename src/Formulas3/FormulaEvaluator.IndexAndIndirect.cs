/*
 * Evaluates a group of spreadsheet formula functions for FormulaEvaluator. They cover position
 * lookups inside arrays or range references, conversion of reference text into values or
 * references, and several single-argument tests and conversions. The reference text can be A1 or
 * R1C1, can carry a sheet prefix, and can name a cell, a range or a named item. Each method takes
 * the function's parse node and the cell being computed, evaluates child nodes through
 * EvaluateOperand, and returns a value, an array, an ask.RangeReference or a bcm.ErrorValue; only
 * wrong argument counts throw. Several paths check the parent node's name against strings from
 * Config2.FeatureFlags.atbh and, on a match, return an unevaluated reference or a derived row,
 * column or size number instead of reading cells. Row and column numbers taken from formulas count
 * from 1, while Extent bounds and parsed cell addresses count from 0, which explains the recurring
 * +1 and -1 adjustments.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Formulas3
{
    internal partial class FormulaEvaluator
    {
        #region Methods

        /// <summary>
        /// Picks an element, row, column or sub-reference out of the first argument, using the
        /// second and third arguments as 1-based row and column positions inside it. A position of
        /// 0 selects the whole column or row. The source is handled in three ways: as a jagged
        /// array, as a non-array scalar, or as an ask.RangeReference that is narrowed or read
        /// through the worksheet. Position arguments that evaluate to errors are returned as they
        /// are.
        /// </summary>
        private object EvaluateOffset(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            // Only 2 to 4 children are accepted. A null child list or any other count throws a
            // FormulaException whose message joins two atbh strings with the calling cell's sheet
            // name and address.
            if (node.GetChildren() == null || node.GetChildren().Count < 2 || node.GetChildren().Count > 4)
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.atbh(327828) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327870) + cell.GetAddress());
            }
            // The source is evaluated before the positions are checked, so an error value in it is
            // not returned here; it falls through to the non-array, non-reference branch further
            // down.
            object source = this.EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
            // When the row child is missing or reports IsSpecial, the default of 1 is kept, which
            // selects the first row.
            object rowValue = 1.0;
            if (node.GetChildren().Count > 1)
            {
                App.Charting.Expressions.FormulaNode rowNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
                if (!rowNode.IsSpecial())
                {
                    rowValue = this.EvaluateOperand(rowNode, cell);
                    // The position is converted with the workbook's date system, so a date
                    // argument becomes its serial number. An error produced by the conversion
                    // returns at once.
                    rowValue = App.Formulas3.FormulaHelpers.ConvertToDouble(rowValue, this.Context.GetSettings().Is1904DateSystem());
                    if (rowValue != null)
                    {
                        if (rowValue is bcm.ErrorValue)
                        {
                            return rowValue;
                        }
                    }
                }
            }
            // The column position defaults to 1 in the same way as the row position, and errors
            // are handled the same way.
            object columnValue = (object)(double)1.0;
            if (node.GetChildren().Count > 2)
            {
                App.Charting.Expressions.FormulaNode columnNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[2];
                if (!columnNode.IsSpecial())
                {
                    columnValue = this.EvaluateOperand(columnNode, cell);
                    columnValue = App.Formulas3.FormulaHelpers.ConvertToDouble(columnValue, this.Context.GetSettings().Is1904DateSystem());
                    if (columnValue != null)
                    {
                        if (columnValue is bcm.ErrorValue)
                        {
                            return columnValue;
                        }
                    }
                }
            }
            // Anything that did not end up as a double after conversion yields #VALUE!. This check
            // runs before the source is inspected.
            if (!(rowValue is double) || !(columnValue is double))
            {
                return bcm.ErrorValue.Value;
            }
            // Array path: the source is treated as an array of rows, each row itself an object[].
            // For {{1,2},{3,4},{5,6}} with row 2 and column 1, index becomes 1, rows[1] is {3,4},
            // the column index becomes 0, and 3 is returned.
            if (source is System.Array)
            {
                object[] rows = (object[])source;
                if (rows.Length == 0)
                {
                    return bcm.ErrorValue.Reference;
                }
                // The cast to int truncates toward zero, so a position of 2.9 acts as 2.
                int index = (int)Conversions2.ValueConverter.ToDouble(rowValue);
                // A row position of 0 selects a whole column. For the 3x2 array above with column
                // 2, each row's second item is collected, giving {{2},{4},{6}}.
                if (index == 0)
                {
                    index = (int)Conversions2.ValueConverter.ToDouble(columnValue);
                    index--;
                    object[] row = (object[])rows[0];
                    // The column width is taken from the first row only. A column position past
                    // that width yields #REF!.
                    if (index > row.Length - 1)
                    {
                        return bcm.ErrorValue.Reference;
                    }
                    // A single-row array gives back the one element instead of a one-element
                    // column.
                    if (rows.Length == 1)
                    {
                        return row[index];
                    }
                    // The size expression equals rows.Length, so the result has one single-item
                    // row per source row.
                    object[][] result = new object[rows.Length - 1 + 1][];
                    for (int rowIndex = 0; rowIndex <= rows.Length - 1; rowIndex++)
                    {
                        row = (object[])rows[rowIndex];
                        object[] item = new object[1];
                        item[0] = row[index];
                        result[rowIndex] = item;
                    }
                    return (object)result;
                }
                // The row position becomes 0-based.
                index--;
                // A row position past the last row is reinterpreted for a single-row array as a
                // position along that row. With {{7,8,9}} and row 3, index 2 returns 9; otherwise
                // #REF! results.
                if (index > rows.Length - 1)
                {
                    if (rows.Length == 1)
                    {
                        object[] onlyRow = (object[])rows[0];
                        if (index < onlyRow.Length)
                        {
                            return onlyRow[index];
                        }
                    }
                    return bcm.ErrorValue.Reference;
                }
                // The chosen row replaces rows, and the column position is then applied within it.
                if (index >= 0 && index <= rows.Length)
                {
                    object selected = rows[index];
                    rows = (object[])selected;
                    index = (int)Conversions2.ValueConverter.ToDouble(columnValue);
                    // A column position of 0 returns the whole selected row. A single-element row
                    // is unwrapped to its value; any other row is wrapped in a one-item outer
                    // array so the caller still receives rows.
                    if (index == 0)
                    {
                        if (rows.Length == 1)
                        {
                            return rows[0];
                        }
                        object[] wrapped = new object[1];
                        wrapped[0] = rows;
                        return wrapped;
                    }
                    else
                    {
                        // The column position is made 0-based, and a position past the row's width
                        // yields #REF!.
                        index--;
                        if (index > rows.Length - 1)
                        {
                            return bcm.ErrorValue.Reference;
                        }
                        return rows[index];
                    }
                }
                return bcm.ErrorValue.Reference;
            }
            // A plain scalar is only reachable at position (1,1), which returns it unchanged. Any
            // other pair yields #REF!.
            if (!(source is ask.RangeReference))
            {
                if ((int)Conversions2.ValueConverter.ToDouble(rowValue) == 1 && (int)Conversions2.ValueConverter.ToDouble(columnValue) == 1)
                {
                    return source;
                }
                return bcm.ErrorValue.Reference;
            }
            // Reference path: the worksheet is looked up through reference.ahki, and the bounds
            // come from reference.ahkk. The positions are applied relative to those bounds.
            ask.RangeReference reference = (ask.RangeReference)source;
            Spreadsheet5.Worksheet2 worksheet = this.Context.Worksheets().GetSheet(reference.ahki).SheetData();
            Geometry3.Extent extent = reference.ahkk;
            // The row and column positions are truncated to ints, and a 0 in either one means the
            // whole column or row.
            int rowOffset = (int)Conversions2.ValueConverter.ToDouble(rowValue);
            int columnOffset = (int)Conversions2.ValueConverter.ToDouble(columnValue);
            // A row position of 0 selects a column. With extent columns 2..4 and column position
            // 2, firstColumn and lastColumn both become 3; with column position 0, the full span
            // 2..4 is kept.
            if (rowOffset == 0)
            {
                int firstColumn = 0;
                int lastColumn = 0;
                if (columnOffset != 0)
                {
                    columnOffset--;
                    lastColumn = firstColumn = extent.ColumnStart + columnOffset;
                }
                else
                {
                    firstColumn = extent.ColumnStart;
                    lastColumn = extent.ColumnEnd;
                }
                // A column past the extent's right edge yields #REF!.
                if (firstColumn > extent.ColumnEnd)
                {
                    return bcm.ErrorValue.Reference;
                }
                // For a one-row extent, the single cell at that row and the chosen column is
                // evaluated. When no cell exists there, null is returned rather than an error.
                if (extent.RowStart == extent.RowEnd)
                {
                    Evaluation2.Cell target = worksheet.FindCell(extent.RowStart, firstColumn);
                    if (target != null)
                    {
                        return this.EvaluateCell(target);
                    }
                    return null;
                }
                // When the parent node's name matches atbh(327766), the reference's columns are
                // narrowed in place and the reference itself is returned, so the parent receives a
                // range instead of values.
                if (node.GetParent() != null)
                {
                    string parentName = node.GetParent().GetName();
                    if (parentName != null)
                    {
                        if (parentName == Config2.FeatureFlags.atbh(327766))
                        {
                            extent.ColumnStart = firstColumn;
                            extent.ColumnEnd = lastColumn;
                            reference.ahkk = extent;
                            return (object)reference;
                        }
                    }
                }
                // Otherwise all rows of the extent are evaluated over the chosen column span.
                return this.EvaluateFormula(node, worksheet.Sheet(), cell, extent.RowStart, extent.RowEnd, firstColumn, lastColumn, false, true);
            }
            else
            {
                // A column position of 0 selects a row. With extent rows 5..9 and row position 3,
                // row becomes 5 + 2 = 7.
                if (columnOffset == 0)
                {
                    rowOffset--;
                    int row = extent.RowStart + rowOffset;
                    // A row past the extent's bottom edge yields #REF!.
                    if (row > extent.RowEnd)
                    {
                        return bcm.ErrorValue.Reference;
                    }
                    // For a one-column extent, the single cell at the computed row is evaluated,
                    // and a missing cell gives null.
                    if (extent.ColumnStart == extent.ColumnEnd)
                    {
                        Evaluation2.Cell target = worksheet.FindCell(row, extent.ColumnStart);
                        if (target != null)
                        {
                            return this.EvaluateCell(target);
                        }
                        return null;
                    }
                    if (node.GetParent() != null)
                    {
                        string parentName = node.GetParent().GetName();
                        if (parentName != null)
                        {
                            // When the parent's name matches atbh(327782), a one-row reference is
                            // returned instead of values.
                            if (parentName == Config2.FeatureFlags.atbh(327782))
                            {
                                extent.RowStart = row;
                                extent.RowEnd = row;
                                reference.ahkk = extent;
                                return (object)reference;
                            }
                        }
                    }
                    // Otherwise the computed row is read across every column of the extent.
                    return this.ReadRange(node, worksheet.Sheet(), cell, row, row, extent.ColumnStart, extent.ColumnEnd, false);
                }
                else
                {
                    // Both positions are non-zero, so they are made 0-based and a single cell is
                    // addressed.
                    rowOffset--;
                    columnOffset--;
                    // For a one-row extent, a row position above 1 is moved to the column
                    // position. With extent row 4 and positions (3,1), the offsets become row 0
                    // and column 2, so the second argument walks along the row.
                    if (extent.RowStart == extent.RowEnd && rowOffset > 0)
                    {
                        columnOffset = rowOffset;
                        rowOffset = 0;
                    }
                    // Both offsets must stay inside the extent, or #REF! is returned. Only the
                    // upper edges are compared here.
                    if (extent.RowStart + rowOffset <= extent.RowEnd && extent.ColumnStart + columnOffset <= extent.ColumnEnd)
                    {
                        int row = extent.RowStart + rowOffset;
                        int column = extent.ColumnStart + columnOffset;
                        if (node.GetParent() != null)
                        {
                            // When the parent's name is atbh(327798), the grandparent's name is
                            // used instead, which requires the parent to have a parent of its own.
                            string parentName = node.GetParent().GetName();
                            if (parentName == Config2.FeatureFlags.atbh(327798))
                            {
                                parentName = node.GetParent().GetParent().GetName();
                            }
                            if (parentName != null)
                            {
                                // For the two listed parent names, the reference is collapsed to
                                // the single target cell and returned unevaluated.
                                if (parentName == Config2.FeatureFlags.atbh(327806) || parentName == Config2.FeatureFlags.atbh(327822))
                                {
                                    extent.RowStart = (extent.RowEnd = row);
                                    extent.ColumnStart = (extent.ColumnEnd = column);
                                    reference.ahkk = extent;
                                    return (object)reference;
                                }
                            }
                        }
                        // Otherwise the target cell is evaluated, and a missing cell yields null.
                        Evaluation2.Cell target = worksheet.FindCell(row, column);
                        if (target != null)
                        {
                            return this.EvaluateCell(target);
                        }
                        return null;
                    }
                    else
                    {
                        return bcm.ErrorValue.Reference;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the reference style from the optional second argument and hands the text
        /// argument to ResolveReferenceText. With no second argument, A1 style is used.
        /// </summary>
        private object EvaluateIndirect(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            if (node.GetChildren().Count == 1)
            {
                return this.ResolveReferenceText(node, cell, true);
            }
            // Zero children also reach this point and throw, because only exactly 1 or 2 children
            // are accepted.
            if (node.GetChildren().Count != 2)
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, Config2.FeatureFlags.atbh(327876) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(327918) + cell.GetAddress());
            }
            App.Charting.Expressions.FormulaNode styleNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
            object style = this.EvaluateOperand(styleNode, cell);
            // The style is decided by the runtime type of the evaluated second argument.
            System.TypeCode typeCode = System.Type.GetTypeCode(style.GetType());
            switch (typeCode)
            {
                case System.TypeCode.Double:
                    {
                        double styleValue = (double)style;
                        // Because double.Epsilon is the smallest positive double, this test holds
                        // only for 0 or -0, which selects R1C1 style. Any other number selects A1
                        // style.
                        if (Math.Abs(styleValue) < double.Epsilon)
                        {
                            return this.ResolveReferenceText(node, cell, false);
                        }
                        else
                        {
                            return this.ResolveReferenceText(node, cell, true);
                        }
                    }
                case System.TypeCode.Boolean:
                    // A boolean selects the style directly: true means A1 and false means R1C1.
                    return this.ResolveReferenceText(node, cell, (bool)style);
            }
            // A style of any other type, such as text or an error value, yields #REF!.
            return bcm.ErrorValue.Reference;
        }

        /// <summary>
        /// Turns the text in the first argument into a reference result. It handles, in order,
        /// sheet-qualified text, an unqualified single cell, an unqualified range, and finally a
        /// named range. Depending on the parent node's name, the result is a RangeReference, a
        /// derived number or the cell values. A non-A1 style is first converted to A1 relative to
        /// the calling cell.
        /// </summary>
        private object ResolveReferenceText(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, bool isA1Style)
        {
            bool isArrayFormula;
            // Array-formula status affects only the named-range branch and the same-workbook
            // named-item range read.
            isArrayFormula = (cell != null && cell.IsArrayFormulaCell());
            App.Charting.Expressions.FormulaNode argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value;
            value = this.EvaluateOperand(argumentNode, cell);
            // Errors in the argument pass through, and any non-string value yields #REF!.
            if (value is bcm.ErrorValue)
            {
                return value;
            }
            if (!(value is string))
            {
                return (object)bcm.ErrorValue.Reference;
            }
            // Surrounding whitespace is trimmed so that " A1 " resolves like "A1".
            string text = ((string)value).Trim();
            if (!isA1Style)
            {
                // R1C1 text must contain an uppercase R or C to be accepted; lowercase text fails
                // here with #REF!. The conversion uses the calling cell's row and column, so cell
                // must not be null on this path.
                if (text.IndexOf('R') == -1 && text.IndexOf('C') == -1)
                {
                    return (object)bcm.ErrorValue.Reference;
                }
                text = App.Formulas4.FormulaTools.ConvertR1C1ToA1(text, cell.GetRow(), cell.GetColumn());
            }
            // Sheet-qualified path: when the text contains the atbh(327924) string, it is split on
            // '!' into a sheet part and an address part.
            if (text.IndexOf(Config2.FeatureFlags.atbh(327924)) != -1)
            {
                string qualifiedText = text;
                char[] separators = new char[1];
                separators[0] = '!';
                string[] parts = qualifiedText.Split(separators);
                // An empty sheet part yields #REF!, and so does any split that does not give
                // exactly two parts, for example text with two '!' characters.
                if (parts[0] != null)
                {
                    if (!(parts[0] == ""))
                    {
                        if (parts.Length == 2)
                        {
                            string sheetName = parts[0];
                            // A sheet name that starts with an apostrophe has its first and last
                            // characters removed, so 'My Sheet' becomes My Sheet. The code does
                            // not check that the last character is also an apostrophe.
                            if (sheetName[0] == '\'')
                            {
                                sheetName = sheetName.Substring(1, sheetName.Length - 2);
                            }
                            // An unknown sheet name yields #REF!.
                            int sheetIndex = this.Context.Worksheets().GetSheetIndex(sheetName);
                            if (sheetIndex == -1)
                            {
                                return (object)bcm.ErrorValue.Reference;
                            }
                            Spreadsheet3.Sheet sheet = this.Context.Worksheets().GetSheet(sheetIndex);
                            // The address part is upper-cased before parsing, so lowercase
                            // addresses work after a sheet prefix.
                            parts[1] = parts[1].ToUpper();
                            // When the address part contains the atbh(327930) string, it is split
                            // on ':' and both ends are parsed separately.
                            if (parts[1].IndexOf(Config2.FeatureFlags.atbh(327930)) != -1)
                            {
                                string rangeText = parts[1];
                                separators = new char[1];
                                separators[0] = ':';
                                string[] bounds = rangeText.Split(separators);
                                bool startRowAbsolute = false;
                                bool startColumnAbsolute = false;
                                bool startWholeRow = false;
                                bool startWholeColumn = false;
                                bool endRowAbsolute = false;
                                bool endColumnAbsolute = false;
                                bool endWholeRow = false;
                                bool endWholeColumn = false;
                                int startRow;
                                int startColumn;
                                // Each end reports whether it names a whole row or a whole column.
                                // Both ends must parse, and both must agree on those flags, or
                                // #REF! is returned.
                                bool startParsed = Formulas.FormulaCompiler.TryParseCellReference(bounds[0], out startRow, out startColumn, true, ref startRowAbsolute, ref startColumnAbsolute, ref startWholeRow, ref startWholeColumn);
                                int endRow;
                                int endColumn;
                                bool endParsed = Formulas.FormulaCompiler.TryParseCellReference(bounds[1], out endRow, out endColumn, true, ref endRowAbsolute, ref endColumnAbsolute, ref endWholeRow, ref endWholeColumn);
                                if (startParsed)
                                {
                                    if (endParsed)
                                    {
                                        if (startWholeRow == endWholeRow)
                                        {
                                            if (startWholeColumn == endWholeColumn)
                                            {
                                                // A whole-row end stretches to column 255 and a
                                                // whole-column end stretches to row 65535.
                                                if (endWholeRow)
                                                {
                                                    endColumn = 255;
                                                }
                                                if (endWholeColumn)
                                                {
                                                    endRow = 65535;
                                                }
                                                // The end row is then clamped to the value returned
                                                // by GetLastRowIndexBefore(0) on the target sheet,
                                                // which keeps whole-column reads from running over
                                                // every possible row.
                                                if (endRow > sheet.SheetData().GetLastRowIndexBefore(0))
                                                {
                                                    endRow = sheet.SheetData().GetLastRowIndexBefore(0);
                                                }
                                                if (node.GetParent() != null)
                                                {
                                                    string parentName = node.GetParent().GetName();
                                                    if (parentName != null)
                                                    {
                                                        // For the four listed parent names, a RangeReference
                                                        // on the named sheet is returned instead of values.
                                                        if (parentName == Config2.FeatureFlags.atbh(327936) || parentName == Config2.FeatureFlags.atbh(327950) || parentName == Config2.FeatureFlags.atbh(327968) || parentName == Config2.FeatureFlags.atbh(327984))
                                                        {
                                                            return new ask.RangeReference
                                                            {
                                                                ahkk = new Geometry3.Extent
                                                                {
                                                                    RowStart = startRow,
                                                                    RowEnd = endRow,
                                                                    ColumnStart = startColumn,
                                                                    ColumnEnd = endColumn
                                                                },
                                                                ahki = sheet.SheetIndex()
                                                            };
                                                        }
                                                    }
                                                }
                                                // Otherwise the range is read from the named sheet.
                                                // The bounds are cast to ushort rows and byte
                                                // columns for ReadRange.
                                                return this.ReadRange(node, sheet, cell, (ushort)startRow, (ushort)endRow, (byte)startColumn, (byte)endColumn, true);
                                            }
                                        }
                                    }
                                }
                                return (object)bcm.ErrorValue.Reference;
                            }
                            else
                            {
                                // A single-cell address is parsed after the atbh(327990) string is
                                // removed from it. The row and column come back 0-based.
                                if (ul.TextUtilities.IsSingleCellAddress(parts[1]))
                                {
                                    int row;
                                    int column;
                                    App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(parts[1].Replace(Config2.FeatureFlags.atbh(327990), ""), out row, out column);
                                    if (node.GetParent() != null)
                                    {
                                        string parentName = node.GetParent().GetName();
                                        if (parentName != null)
                                        {
                                            // Depending on the parent's name, the result is a
                                            // one-cell reference, the 1-based row or column
                                            // number, or a constant 1 for the last two names. A
                                            // cell at C5 therefore gives row 5 and column 3.
                                            if (parentName == Config2.FeatureFlags.atbh(327996) || parentName == Config2.FeatureFlags.atbh(328002))
                                            {
                                                return new ask.RangeReference
                                                {
                                                    ahkk = new Geometry3.Extent
                                                    {
                                                        RowStart = row,
                                                        RowEnd = row,
                                                        ColumnStart = column,
                                                        ColumnEnd = column
                                                    },
                                                    ahki = sheet.SheetIndex()
                                                };
                                            }
                                            if (parentName == Config2.FeatureFlags.atbh(328018))
                                            {
                                                return (object)(row + 1d);
                                            }
                                            if (parentName == Config2.FeatureFlags.atbh(328028))
                                            {
                                                return (object)(column + 1d);
                                            }
                                            if (parentName == Config2.FeatureFlags.atbh(328044))
                                            {
                                                return (object)1d;
                                            }
                                            if (parentName == Config2.FeatureFlags.atbh(328056))
                                            {
                                                return (object)1d;
                                            }
                                        }
                                    }
                                    // With no matching parent name, the cell on the named sheet is
                                    // evaluated with a null node.
                                    return this.EvaluateReferenceFunction(null, sheet, cell, row, column);
                                }
                                else
                                {
                                    // Any other address part is resolved as a named item scoped to
                                    // the sheet. Element 1 of the result is the record index, and
                                    // -1 leads to #REF! at the end of this branch.
                                    int[] nameInfo = this.Context.Worksheets().GetNamedItems().ResolveReference(sheetIndex, parts[1], false, false);
                                    int recordIndex = nameInfo[1];
                                    if (recordIndex != -1)
                                    {
                                        App.Records2.PokemonRecord record = this.Context.Worksheets().GetNamedItems().GetAt(recordIndex);
                                        // A record that fails IsValidForExport also falls through
                                        // to #REF!.
                                        if (record.IsValidForExport())
                                        {
                                            int referenceIndex = 0;
                                            int firstRow = 0;
                                            int lastRow = 0;
                                            int firstColumn = 0;
                                            int lastColumn = 0;
                                            // The location array is read positionally: reference
                                            // index, first row, first column, last row, last
                                            // column.
                                            int[] location = record.GetLocationIndices(0, 0, false);
                                            referenceIndex = location[0];
                                            firstRow = location[1];
                                            firstColumn = location[2];
                                            lastRow = location[3];
                                            lastColumn = location[4];
                                            // The external-sheet table maps the reference index to
                                            // a workbook index and a sheet index. The workbook
                                            // index decides below whether local or cross-workbook
                                            // evaluation is used.
                                            int workbookIndex = this.Context.Worksheets().ExternalSheets().GetSheetAt(referenceIndex);
                                            int targetSheetIndex = this.Context.Worksheets().ExternalSheets().GetFirstAt(referenceIndex);
                                            if (node.GetParent() != null)
                                            {
                                                string parentName = node.GetParent().GetName();
                                                if (parentName != null)
                                                {
                                                    // For the listed parent names, the result is a
                                                    // reference, the 1-based first row or first column,
                                                    // or the row or column count. For rows 3..7 the row
                                                    // count is 7 - 3 + 1 = 5.
                                                    if (parentName == Config2.FeatureFlags.atbh(328074))
                                                    {
                                                        return new ask.RangeReference
                                                        {
                                                            ahkk = new Geometry3.Extent
                                                            {
                                                                RowStart = firstRow,
                                                                RowEnd = lastRow,
                                                                ColumnStart = firstColumn,
                                                                ColumnEnd = lastColumn
                                                            },
                                                            ahki = targetSheetIndex
                                                        };
                                                    }
                                                    if (parentName == Config2.FeatureFlags.atbh(328080))
                                                    {
                                                        return (object)(firstRow + 1d);
                                                    }
                                                    if (parentName == Config2.FeatureFlags.atbh(328090))
                                                    {
                                                        return (object)(firstColumn + 1d);
                                                    }
                                                    if (parentName == Config2.FeatureFlags.atbh(328106))
                                                    {
                                                        return (object)((double)lastRow - (double)firstRow + 1d);
                                                    }
                                                    if (parentName == Config2.FeatureFlags.atbh(328118))
                                                    {
                                                        return (object)((double)lastColumn - (double)firstColumn + 1d);
                                                    }
                                                }
                                            }
                                            // A one-cell location is evaluated as a single cell,
                                            // and anything larger is evaluated as a range.
                                            if (firstRow == lastRow && firstColumn == lastColumn)
                                            {
                                                // When the workbook index equals the current book
                                                // index, the local sheet is used. Otherwise the
                                                // value is fetched through RangeEvaluator from the
                                                // other workbook.
                                                if (workbookIndex == this.Context.Worksheets().GetBookIndex())
                                                {
                                                    return this.EvaluateReferenceFunction(node, this.Context.Worksheets().GetSheet(targetSheetIndex), cell, firstRow, firstColumn);
                                                }
                                                else
                                                {
                                                    return Spreadsheet.Formulas.RangeEvaluator.GetCellValue(this.Context.Worksheets(), workbookIndex, targetSheetIndex, firstRow, firstColumn);
                                                }
                                            }
                                            else
                                            {
                                                if (workbookIndex == this.Context.Worksheets().GetBookIndex())
                                                {
                                                    // A local range is evaluated with the calling cell's
                                                    // array-formula status. A range in another workbook
                                                    // goes to RangeEvaluator.EvaluateBuiltinFunction
                                                    // together with this evaluator's cache.
                                                    return this.EvaluateFormula(node, this.Context.Worksheets().GetSheet(targetSheetIndex), cell, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, isArrayFormula, true);
                                                }
                                                else
                                                {
                                                    return Spreadsheet.Formulas.RangeEvaluator.EvaluateBuiltinFunction(node, workbookIndex, this.Context.Worksheets(), targetSheetIndex, firstRow, firstColumn, lastRow, lastColumn, this.cache, null);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Every failed check in the qualified branch ends here with #REF!.
                        return (object)bcm.ErrorValue.Reference;
                    }
                }
                return (object)bcm.ErrorValue.Reference;
            }
            // Unqualified single-cell text refers to the calling cell's sheet, so cell must not be
            // null on this path.
            if (ul.TextUtilities.IsSingleCellAddress(text))
            {
                int row;
                int column;
                App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(text.Replace(Config2.FeatureFlags.atbh(328136), ""), out row, out column);
                if (node.GetParent() != null)
                {
                    string parentName = node.GetParent().GetName();
                    if (parentName != null)
                    {
                        // Depending on the parent's name, the result is a one-cell reference on
                        // the calling sheet, or the 1-based row or column. Unlike the qualified
                        // branch, no constant-1 cases exist here.
                        if (parentName == Config2.FeatureFlags.atbh(328142))
                        {
                            return new ask.RangeReference
                            {
                                ahkk = new Geometry3.Extent
                                {
                                    RowStart = row,
                                    RowEnd = row,
                                    ColumnStart = column,
                                    ColumnEnd = column
                                },
                                ahki = cell.GetSheet().Sheet().SheetIndex()
                            };
                        }
                        if (parentName == Config2.FeatureFlags.atbh(328148))
                        {
                            return (object)(row + 1d);
                        }
                        if (parentName == Config2.FeatureFlags.atbh(328158))
                        {
                            return (object)(column + 1d);
                        }
                    }
                }
                // With no matching parent name, the cell is evaluated with a null node.
                return this.EvaluateReferenceFunction(null, cell.GetSheet().Sheet(), cell, row, column);
            }
            // Unqualified range text, identified by the atbh(328174) string, is parsed with the
            // same rules as the qualified range: matching whole-row and whole-column flags,
            // expansion to 255 or 65535, and clamping to the calling sheet.
            if (text.IndexOf(Config2.FeatureFlags.atbh(328174)) != -1)
            {
                string rangeText = text;
                char[] separators = new char[1];
                separators[0] = ':';
                string[] bounds = rangeText.Split(separators);
                bool startRowAbsolute = false;
                bool startColumnAbsolute = false;
                bool startWholeRow = false;
                bool startWholeColumn = false;
                bool endRowAbsolute = false;
                bool endColumnAbsolute = false;
                bool endWholeRow = false;
                bool endWholeColumn = false;
                int startRow;
                int startColumn;
                int endRow;
                int endColumn;
                bool startParsed = Formulas.FormulaCompiler.TryParseCellReference(bounds[0], out startRow, out startColumn, true, ref startRowAbsolute, ref startColumnAbsolute, ref startWholeRow, ref startWholeColumn);
                bool endParsed = Formulas.FormulaCompiler.TryParseCellReference(bounds[1], out endRow, out endColumn, true, ref endRowAbsolute, ref endColumnAbsolute, ref endWholeRow, ref endWholeColumn);
                if (startParsed)
                {
                    if (endParsed)
                    {
                        if (startWholeRow == endWholeRow)
                        {
                            if (startWholeColumn == endWholeColumn)
                            {
                                if (endWholeRow)
                                {
                                    endColumn = 255;
                                }
                                if (endWholeColumn)
                                {
                                    endRow = 65535;
                                }
                                if (endRow > cell.GetSheet().Sheet().SheetData().GetLastRowIndexBefore(0))
                                {
                                    endRow = cell.GetSheet().Sheet().SheetData().GetLastRowIndexBefore(0);
                                }
                                if (node.GetParent() != null)
                                {
                                    string parentName = node.GetParent().GetName();
                                    if (parentName != null)
                                    {
                                        // The four listed parent names receive a RangeReference on
                                        // the calling cell's sheet.
                                        if (parentName == Config2.FeatureFlags.atbh(328180) || parentName == Config2.FeatureFlags.atbh(328194) || parentName == Config2.FeatureFlags.atbh(328212) || parentName == Config2.FeatureFlags.atbh(328228))
                                        {
                                            return new ask.RangeReference
                                            {
                                                ahkk = new Geometry3.Extent
                                                {
                                                    RowStart = startRow,
                                                    RowEnd = endRow,
                                                    ColumnStart = startColumn,
                                                    ColumnEnd = endColumn
                                                },
                                                ahki = cell.GetSheet().Sheet().SheetIndex()
                                            };
                                        }
                                        // Two further parent names read the range through
                                        // ReadRangeValues instead of ReadRange.
                                        if (parentName == Config2.FeatureFlags.atbh(328234) || parentName == Config2.FeatureFlags.atbh(328248))
                                        {
                                            return this.ReadRangeValues(node, cell.GetSheet().Sheet(), cell, (ushort)startRow, (ushort)endRow, (byte)startColumn, (byte)endColumn);
                                        }
                                    }
                                }
                                // All other parents read the range with ReadRange, with bounds
                                // cast to ushort rows and byte columns.
                                return this.ReadRange(node, cell.GetSheet().Sheet(), cell, (ushort)startRow, (ushort)endRow, (byte)startColumn, (byte)endColumn, true);
                            }
                        }
                        // A parse failure or mismatched whole-row or whole-column flags yield
                        // #REF!.
                        return (object)bcm.ErrorValue.Reference;
                    }
                }
                return (object)bcm.ErrorValue.Reference;
            }
            // Any other text is looked up as a workbook range name, and an unknown name yields
            // #REF!.
            Ranges2.Range2 namedRange = this.Context.Worksheets().GetRange(text);
            if (namedRange != null)
            {
                // useFirstCell decides between evaluating only the first cell and reading the
                // whole range. Inside an array formula it stays false, so the whole range is
                // always read there.
                bool useFirstCell = false;
                if (!isArrayFormula)
                {
                    if (node.GetParent() != null && node.GetParent().GetName() != null)
                    {
                        string parentName = node.GetParent().GetName();
                        // For these four parent names nothing is changed, so useFirstCell stays
                        // false and the whole range is read.
                        if (parentName == Config2.FeatureFlags.atbh(328264) || parentName == Config2.FeatureFlags.atbh(328282) || parentName == Config2.FeatureFlags.atbh(328300) || parentName == Config2.FeatureFlags.atbh(328314))
                        {
                        }
                        else if (parentName == Config2.FeatureFlags.atbh(328328) || parentName == Config2.FeatureFlags.atbh(328344))
                        {
                            // These two parent names receive the named range's bounds as a
                            // reference.
                            return new ask.RangeReference
                            {
                                ahkk = namedRange.Bounds,
                                ahki = namedRange.Worksheet.SheetIndex()
                            };
                        }
                        else if (parentName == Config2.FeatureFlags.atbh(328350))
                        {
                            // For this parent name, a reference is returned only when this node is
                            // the parent's first child. In any other argument position, only the
                            // first cell is evaluated.
                            if (node.GetParent().GetChildren()[0] == (object)node)
                            {
                                return new ask.RangeReference
                                {
                                    ahkk = namedRange.Bounds,
                                    ahki = namedRange.Worksheet.SheetIndex()
                                };
                            }
                            useFirstCell = true;
                        }
                        else if (parentName == Config2.FeatureFlags.atbh(328368))
                        {
                            // Some parent names get a 1-based column or row number, or the width
                            // or height, computed directly from the range without reading any
                            // cells.
                            return (object)((double)(namedRange.Column + 1));
                        }
                        else if (parentName == Config2.FeatureFlags.atbh(328378))
                        {
                            return (object)((double)(namedRange.Row + 1));
                        }
                        else if (parentName == Config2.FeatureFlags.atbh(328394))
                        {
                            return (object)((double)namedRange.Width);
                        }
                        else if (parentName == Config2.FeatureFlags.atbh(328406))
                        {
                            return (object)((double)namedRange.Height);
                        }
                        else
                        {
                            // For any other parent name, FormulaReferences.IsCircular decides
                            // whether only the first cell is evaluated.
                            useFirstCell = Formulas6.FormulaReferences.IsCircular(node, true);
                        }
                    }
                    else
                    {
                        // A node with no parent, or a parent with no name, always evaluates just
                        // the first cell.
                        useFirstCell = true;
                    }
                }
                if (useFirstCell)
                {
                    // Only the cell returned by GetCell(0, 0) is evaluated.
                    Evaluation2.Cell firstCell = namedRange.GetCell(0, 0);
                    return this.EvaluateReferenceFunction(null, firstCell.GetSheet().Sheet(), cell, firstCell.GetRow(), firstCell.GetColumn());
                }
                else
                {
                    // The whole range is read with ReadRangeValues, and each end bound is computed
                    // as the start plus the size minus 1.
                    return this.ReadRangeValues(node, namedRange.Worksheet, cell, namedRange.Column, namedRange.Column + namedRange.Width - 1, namedRange.Row, namedRange.Row + namedRange.Height - 1);
                }
            }
            else
            {
                return (object)bcm.ErrorValue.Reference;
            }
        }

        /// <summary>
        /// Evaluates the single argument and passes it to FormulaHelpers.ToFlooredNumber, using the
        /// workbook's date system. No argument-count check is made.
        /// </summary>
        private object EvaluateFormattedValue(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = this.EvaluateOperand(argumentNode, cell);
            return App.Formulas3.FormulaHelpers.ToFlooredNumber(value, this.Context.GetSettings().Is1904DateSystem());
        }

        /// <summary>
        /// Reads three to six numeric arguments, validates them, and returns the result of
        /// FinancialFunctions2.CumulativeInterest. Each argument goes through ConvertToDouble, and
        /// the first result that is not a double, such as an error, is returned as it is. The fifth
        /// and sixth arguments are optional and default to 0.
        /// </summary>
        private object EvaluateTriangularDistribution(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            int count = node.GetChildren().Count;
            object value = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double first = (double)value;
            value = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double lower = (double)value;
            value = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double upper = (double)value;
            // The second argument must be at least 1 and no greater than the third, or #NUM! is
            // returned. For example, 1 and 12 pass, while 0 and 12 or 5 and 3 fail.
            if (lower >= 1.0 && lower <= upper)
            {
                // The fourth argument is evaluated only after that check passes, so an error in it
                // is not seen when the check fails.
                value = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[3], cell), this.Context.GetSettings().Is1904DateSystem());
                if (!(value is double))
                {
                    return value;
                }
                double fourth = (double)value;
                double fifth = 0.0;
                double sixth = 0.0;
                // The optional arguments are read only when present, and each is converted like
                // the required ones.
                if (count > 4)
                {
                    value = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[4], cell), this.Context.GetSettings().Is1904DateSystem());
                    if (!(value is double))
                    {
                        return value;
                    }
                    fifth = (double)value;
                    if (count > 5)
                    {
                        value = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateOperand((App.Charting.Expressions.FormulaNode)node.GetChildren()[5], cell), this.Context.GetSettings().Is1904DateSystem());
                        if (!(value is double))
                        {
                            return value;
                        }
                        sixth = (double)value;
                    }
                }
                // A negative sixth argument yields #NUM!.
                if (sixth < 0.0)
                {
                    return bcm.ErrorValue.Number;
                }
                return Finance.FinancialFunctions2.CumulativeInterest(first, lower, upper, fourth, fifth, sixth);
            }
            return bcm.ErrorValue.Number;
        }

        /// <summary>
        /// Splits a range or array argument into a first value and a series of further numbers,
        /// then solves with SeriesSolver.SolveRate using a guess that defaults to 0.1. Scalar
        /// arguments never reach the solver. For {{-100},{30},{40}}, firstValue is -100 and the
        /// series is [30, 40].
        /// </summary>
        private object EvaluateConfidenceBound(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = this.EvaluateOperand(argumentNode, cell);
            // Array path: the value is expected to be an array of rows, and the first row's first
            // item becomes firstValue.
            if (value is System.Array)
            {
                System.Array rows = (System.Array)value;
                object item = rows.GetValue(0);
                double firstValue = 0.0;
                // A first row that is not itself an array yields #NUM!, and a first item that does
                // not convert to a double is returned as it is.
                if (!(item is System.Array))
                {
                    return bcm.ErrorValue.Number;
                }
                object converted = App.Formulas3.FormulaHelpers.ConvertToDouble(((System.Array)item).GetValue(0), this.Context.GetSettings().Is1904DateSystem());
                if (!(converted is double))
                {
                    return converted;
                }
                firstValue = (double)converted;
                System.Collections.ArrayList values = new System.Collections.ArrayList();
                // With several rows, the layout is read as a column: only the first item of each
                // later row is used.
                if (rows.Length > 1)
                {
                    for (int rowIndex = 1; rowIndex < rows.Length; rowIndex++)
                    {
                        item = rows.GetValue(rowIndex);
                        if (item is System.Array)
                        {
                            object entry = ((System.Array)item).GetValue(0);
                            if (entry != null)
                            {
                                // In the column layout, error entries stop evaluation and are
                                // returned. Doubles are kept, and DateTime values are turned into
                                // serial numbers. Nulls and values of other types, such as text or
                                // booleans, are skipped silently.
                                if (entry is bcm.ErrorValue)
                                {
                                    return entry;
                                }
                                switch (System.Type.GetTypeCode(entry.GetType()))
                                {
                                    case System.TypeCode.Double:
                                        values.Add(entry);
                                        break;
                                    case System.TypeCode.DateTime:
                                        values.Add(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)entry, this.Context.GetSettings().Is1904DateSystem()));
                                        break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With a single row, the remaining items of that row form the series. Here
                    // every non-null item must convert to a double, and the first that does not is
                    // returned.
                    rows = (System.Array)rows.GetValue(0);
                    for (int columnIndex = 1; columnIndex < rows.Length; columnIndex++)
                    {
                        item = rows.GetValue(columnIndex);
                        if (item != null)
                        {
                            item = App.Formulas3.FormulaHelpers.ConvertToDouble(item, this.Context.GetSettings().Is1904DateSystem());
                            if (!(item is double))
                            {
                                return item;
                            }
                            values.Add(item);
                        }
                    }
                }
                // An empty series yields #NUM!. A single-cell input always ends here.
                if (values.Count < 1)
                {
                    return bcm.ErrorValue.Number;
                }
                double[] series = (double[])values.ToArray(typeof(double));
                // The second argument replaces the guess only when it evaluates to a double. Any
                // other type keeps 0.1 without raising an error.
                double guess = 0.1;
                if (node.GetChildren().Count > 1)
                {
                    argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
                    value = this.EvaluateOperand(argumentNode, cell);
                    if (value is double)
                    {
                        guess = (double)value;
                    }
                }
                Analytics.Numerics.SeriesSolver solver = new Analytics.Numerics.SeriesSolver();
                return solver.SolveRate(firstValue, series, guess);
            }
            // An error value passed as the first argument is returned as it is.
            if (value is bcm.ErrorValue)
            {
                return value;
            }
            if (value is double)
            {
                // A numeric first argument cannot be solved. A numeric second argument gives
                // #VALUE! when value + 1 is at most double.Epsilon, which includes -1, and #NUM!
                // otherwise.
                if (node.GetChildren().Count > 1)
                {
                    argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
                    value = this.EvaluateOperand(argumentNode, cell);
                    if (value is double)
                    {
                        if ((double)value + 1.0 <= double.Epsilon)
                        {
                            return bcm.ErrorValue.Value;
                        }
                        return bcm.ErrorValue.Number;
                    }
                    else
                    {
                        // A non-numeric second argument gives #VALUE!, unless it is an error,
                        // which is returned.
                        if (!(value is bcm.ErrorValue))
                        {
                            return bcm.ErrorValue.Value;
                        }
                        return value;
                    }
                }
                // A numeric first argument with no second argument yields #NUM!, and any other
                // non-array, non-error type yields #VALUE!.
                return bcm.ErrorValue.Number;
            }
            return bcm.ErrorValue.Value;
        }

        /// <summary>
        /// Tests the argument for errors. A single error value is decided by
        /// CodeFormatter.IsAcceptedFlag, and a jagged object[][] is mapped through ConvertRowFlags.
        /// Anything else, including other array shapes, returns false.
        /// </summary>
        private object EvaluateIsError(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = this.EvaluateOperand(argumentNode, cell);
            if (value is bcm.ErrorValue)
            {
                return Annotations.CodeFormatter.IsAcceptedFlag((bcm.ErrorValue)value);
            }
            if (value is object[][])
            {
                return Annotations.CodeFormatter.ConvertRowFlags((object[][])value);
            }
            return false;
        }

        /// <summary>
        /// Returns the second argument's value when the first argument evaluates to one of the
        /// seven listed error kinds. Otherwise it returns the first value unchanged.
        /// </summary>
        private object EvaluateIfError(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = this.EvaluateOperand(argumentNode, cell);
            if (value is bcm.ErrorValue)
            {
                switch ((bcm.ErrorValue)value)
                {
                    case bcm.ErrorValue.Null:
                    case bcm.ErrorValue.NotAvailable:
                    case bcm.ErrorValue.DivideByZero:
                    case bcm.ErrorValue.Name:
                    case bcm.ErrorValue.Number:
                    case bcm.ErrorValue.Reference:
                    case bcm.ErrorValue.Value:
                        // The second child is evaluated only on this path, so a fallback that
                        // fails is never reached when the first value is valid.
                        argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
                        return this.EvaluateOperand(argumentNode, cell);
                }
            }
            // Other error values and all non-error values, including arrays containing errors, are
            // returned unchanged.
            return value;
        }

        /// <summary>
        /// Returns true for any array and for six error kinds, and false otherwise. NotAvailable is
        /// not among those six, so it gives false.
        /// </summary>
        private object EvaluateIsErrorOrArray(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = this.EvaluateOperand(argumentNode, cell);
            // Any array counts as true without its contents being inspected.
            if (value is System.Array)
            {
                return true;
            }
            if (value is bcm.ErrorValue)
            {
                switch ((bcm.ErrorValue)value)
                {
                    case bcm.ErrorValue.Null:
                    case bcm.ErrorValue.DivideByZero:
                    case bcm.ErrorValue.Name:
                    case bcm.ErrorValue.Number:
                    case bcm.ErrorValue.Reference:
                    case bcm.ErrorValue.Value:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the argument evaluates to the NotAvailable error value.
        /// </summary>
        private object EvaluateIsNotAvailable(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = this.EvaluateOperand(argumentNode, cell);
            if (value is bcm.ErrorValue)
            {
                return (bcm.ErrorValue)value == bcm.ErrorValue.NotAvailable;
            }
            return false;
        }

        /// <summary>
        /// Tests whether the argument is a number. Null gives false, arrays are mapped element by
        /// element through ArrayHelpers.NumericMask, and Double and DateTime values give true.
        /// </summary>
        private object EvaluateIsNumber(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = this.EvaluateOperand(argumentNode, cell);
            if (value == null)
            {
                return false;
            }
            if (value is System.Array)
            {
                return Arrays.ArrayHelpers.NumericMask(value);
            }
            // Any other type gives false, including text that looks numeric, such as "5", and
            // booleans.
            switch (System.Type.GetTypeCode(value.GetType()))
            {
                case System.TypeCode.Double:
                case System.TypeCode.DateTime:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Branches on the first data byte of the argument node rather than on its value. Code 17
        /// evaluates the argument, code 21 returns the argument's child count, and any other code
        /// returns 1.0.
        /// </summary>
        private object EvaluateCountOrValue(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            switch (argumentNode.GetData()[0])
            {
                case 17:
                    return this.EvaluateOperand(argumentNode, cell);
                case 21:
                    // The count is returned as a boxed int rather than a double.
                    return argumentNode.GetChildren().Count;
                default:
                    return (object)1.0;
            }
        }

        /// <summary>
        /// Evaluates the argument once, then dispatches on this node's own name, compared with atbh
        /// strings, to one of eight tests or conversions. An unrecognised or null name returns null
        /// after the argument has been evaluated.
        /// </summary>
        private object EvaluateTypeOf(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            App.Charting.Expressions.FormulaNode argumentNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            object value = this.EvaluateOperand(argumentNode, cell);
            string name;
            if ((name = node.GetName()) != null)
            {
                if (name == Config2.FeatureFlags.atbh(328424))
                {
                    // For the first name, an error argument is passed through. Otherwise the
                    // result is true only for a boolean value.
                    if (value is bcm.ErrorValue)
                    {
                        return value;
                    }
                    return (object)(value != null && value is bool);
                }
                if (name == Config2.FeatureFlags.atbh(328446))
                {
                    // The remaining names delegate to Analytics.Conversion.ValueConverter. The
                    // even, odd and numeric conversions receive the workbook's date system so that
                    // dates are handled as serial numbers.
                    return Analytics.Conversion.ValueConverter.TextMask(value);
                }
                if (name == Config2.FeatureFlags.atbh(328462))
                {
                    return Analytics.Conversion.ValueConverter.NonTextMask(value);
                }
                if (name == Config2.FeatureFlags.atbh(328484))
                {
                    return Analytics.Conversion.ValueConverter.IsEven(value, this.Context.GetSettings().Is1904DateSystem());
                }
                if (name == Config2.FeatureFlags.atbh(328500))
                {
                    return Analytics.Conversion.ValueConverter.IsOdd(value, this.Context.GetSettings().Is1904DateSystem());
                }
                if (name == Config2.FeatureFlags.atbh(328514))
                {
                    return Analytics.Conversion.ValueConverter.ErrorCodeToNumber(value);
                }
                if (name == Config2.FeatureFlags.atbh(328538))
                {
                    return Analytics.Conversion.ValueConverter.ToNumeric(value, this.Context.GetSettings().Is1904DateSystem());
                }
                if (name == Config2.FeatureFlags.atbh(328544))
                {
                    return Analytics.Conversion.ValueConverter.TypeWeight(value);
                }
            }
            return null;
        }

        #endregion
    } // End Class FormulaEvaluator
}
