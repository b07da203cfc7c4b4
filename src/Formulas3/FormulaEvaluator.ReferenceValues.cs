/*
 * Turns cell references in formulas into values, depending on how they are used. A single
 * reference is resolved against the name of the function that encloses it. It may come back as a
 * cell value, a row or column number, a constant, a number or boolean, or a fresh RangeReference.
 * Rectangular ranges are read into jagged arrays: doubles for numeric consumers, or raw objects
 * for everything else. Every path that reads a cell calls LinkCells with the calling cell and the
 * target before EvaluateCell. Errors are returned as ErrorValue objects, not thrown.
 */
using System;
using System.Collections.Generic;
using App.Charting.Expressions;
using App.Sequencing;
using App.Spreadsheet;
using App.Spreadsheet3;
using CellRuns;
using Evaluation2;
using Spreadsheet3;

namespace Formulas3
{
    partial class FormulaEvaluator
    {
        /// <summary>
        /// Static cache that maps decoded function names to the case numbers used in
        /// EvaluateReferenceFunction. It is built on first use and then shared by every evaluator
        /// instance.
        /// </summary>
        private static Dictionary<string, int> referenceFunctionNames;

        /// <summary>
        /// Evaluates only the first child of the node. A null result becomes 0.0, a boolean becomes
        /// an invalid-value error, and text must parse to a non-text value. Any other type,
        /// including an error value, is returned unchanged.
        /// </summary>
        object EvaluateArgument(FormulaNode node, Cell cell)
        {
            object value = default;
            FormulaNode argument;
            argument = (FormulaNode)node.GetChildren()[0];
            value = EvaluateOperand(argument, cell);
            if (value == null)
                return 0d;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    {
                        return bcm.ErrorValue.InvalidValue;
                    }

                case TypeCode.String:
                    {
                        // Replace with a null replacement removes every occurrence of the decoded
                        // substring before parsing.
                        var text = value.ToString().Replace(Config2.FeatureFlags.DecodeString(317898), (string)null);
                        if (text != null && text != "")
                        {
                            // If parsing still yields a string, the text was not numeric or
                            // date-like, so it is rejected below. An empty string after stripping
                            // is rejected too.
                            value = WorkbookUtilities.ParseValueOrText(text, true);
                            if (value is string)
                                return bcm.ErrorValue.InvalidValue;
                            return value;
                        }
                        return bcm.ErrorValue.InvalidValue;
                    }
            }
            return value;
        }

        /// <summary>
        /// Resolves one cell at (row, column) according to the function that encloses the node. The
        /// parent's name picks a case from the cache; an unknown name or a null name gives index -1
        /// and the default branch. With no node or no parent, the target cell is evaluated
        /// directly, without the empty-cell check the default branch applies.
        /// </summary>
        object EvaluateReferenceFunction(FormulaNode node, Sheet sheet, Cell cell, int row, int column)
        {
            if (node == null || node.GetParent() == null)
            {
                var target = sheet.SheetData().GetCell(row, column, false);
                LinkCells(cell, target);
                object value = EvaluateCell(target);
                return value;
            }
            var name = node.GetParent().GetName();
            int index = -1;
            if (name != null)
            {
                // The table is built on first use; Dictionary.Add throws if two decoded names are
                // equal, so every key must be distinct.
                if (referenceFunctionNames == null)
                {
                    var names = new Dictionary<string, int>(14);
                    names.Add(Config2.FeatureFlags.DecodeString(317904), 0);
                    names.Add(Config2.FeatureFlags.DecodeString(317916), 1);
                    names.Add(Config2.FeatureFlags.DecodeString(317932), 2);
                    names.Add(Config2.FeatureFlags.DecodeString(317950), 3);
                    names.Add(Config2.FeatureFlags.DecodeString(317962), 4);
                    names.Add(Config2.FeatureFlags.DecodeString(317988), 5);
                    names.Add(Config2.FeatureFlags.DecodeString(318002), 6);
                    names.Add(Config2.FeatureFlags.DecodeString(318018), 7);
                    names.Add(Config2.FeatureFlags.DecodeString(318026), 8);
                    names.Add(Config2.FeatureFlags.DecodeString(318034), 9);
                    names.Add(Config2.FeatureFlags.DecodeString(318044), 10);
                    names.Add(Config2.FeatureFlags.DecodeString(318062), 11);
                    names.Add(Config2.FeatureFlags.DecodeString(318078), 12);
                    names.Add(Config2.FeatureFlags.DecodeString(318084), 13);
                    referenceFunctionNames = names;
                }
                // A miss resets index to -1 so the switch falls to the default branch.
                if (!referenceFunctionNames.TryGetValue(name, out index))
                    index = -1;
            }
            switch (index)
            {
                case 9:
                    {
                        // Row is zero-based, so row 0 yields 1.0 and row 4 yields 5.0.
                        return (double)(row + 1);
                    }

                case 10:
                    {
                        var target = sheet.SheetData().GetCell(row, column, false);
                        LinkCells(cell, target);
                        var kind = target.GetKind();
                        // An empty cell gives null here, not the result of EvaluateCell.
                        if (kind == atb.CellType.Empty)
                            return null;
                        object value = EvaluateCell(target);
                        return value;
                    }

                // Both names return a one-cell RangeReference instead of a value, carrying the
                // style index of the cell currently being evaluated and the sheet object.
                case 11:
                case 12:
                    {
                        ask.RangeReference reference;
                        reference = new ask.RangeReference();
                        reference.Area.FirstRow = row;
                        reference.Area.LastRow = row;
                        reference.Area.FirstColumn = column;
                        reference.Area.LastColumn = column;
                        reference.StyleIndex = Context.GetCurrentCell().GetStoredStyleIndex();
                        reference.SheetIndex = sheet.SheetIndex();
                        reference.Sheet = sheet;
                        return reference;
                    }

                case 13:
                    {
                        // Only when the reference is the parent's second argument does it stay a
                        // RangeReference. In any other position the cell's value is read, and an
                        // empty cell gives null.
                        if (node.GetParent().GetChildren()[1] == node)
                        {
                            ask.RangeReference reference;
                            reference = new ask.RangeReference();
                            reference.Area.FirstRow = row;
                            reference.Area.LastRow = row;
                            reference.Area.FirstColumn = column;
                            reference.Area.LastColumn = column;
                            reference.SheetIndex = sheet.SheetIndex();
                            reference.StyleIndex = Context.GetCurrentCell().GetStoredStyleIndex();
                            reference.Sheet = sheet;
                            return reference;
                        }
                        var target = sheet.SheetData().GetCell(row, column, false);
                        LinkCells(cell, target);
                        if (target.GetKind() == atb.CellType.Empty)
                            return null;
                        object value = EvaluateCell(target);
                        return value;
                    }

                case 0:
                    {
                        // The same split by argument position as above. This reference sets only
                        // the area and sheet index, leaving StyleIndex and Sheet at their
                        // defaults.
                        if (node.GetParent().GetChildren()[1] == node)
                        {
                            ask.RangeReference reference;
                            reference = new ask.RangeReference();
                            reference.Area.FirstRow = reference.Area.LastRow = row;
                            reference.Area.FirstColumn = reference.Area.LastColumn = column;
                            reference.SheetIndex = sheet.SheetIndex();
                            return reference;
                        }
                        var target = sheet.SheetData().GetCell(row, column, false);
                        LinkCells(cell, target);
                        if (target.GetKind() == atb.CellType.Empty)
                            return null;
                        object value = EvaluateCell(target);
                        return value;
                    }

                case 1:
                    {
                        // Column is zero-based, so column 2 yields 3.0.
                        return (double)(column + 1);
                    }

                case 2:
                case 3:
                    {
                        // These two names always yield 1.0, whatever the cell holds; the cell is
                        // not read.
                        return 1d;
                    }

                case 4:
                    {
                        // The value is returned as is, with no empty-cell check.
                        var target = sheet.SheetData().GetCell(row, column, false);
                        LinkCells(cell, target);
                        var value = EvaluateCell(target);
                        return value;
                    }

                case 5:
                case 6:
                    {
                        // Yields 1.0 or 0.0. A null value gives 0.0, one specific parent name
                        // gives 1.0 for any non-null value, and otherwise only a double gives 1.0.
                        // A string or boolean gives 0.0.
                        var target = sheet.SheetData().GetCell(row, column, false);
                        LinkCells(cell, target);
                        var value = EvaluateCell(target);
                        if (value == null)
                            return 0d;
                        if (node.GetParent().GetName() == Config2.FeatureFlags.DecodeString(318112))
                            return 1d;
                        if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                            return 1d;
                        return 0d;
                    }

                case 7:
                case 8:
                    {
                        // FindCell is used instead of GetCell, and a null result returns null
                        // before any linking or evaluation.
                        var target = sheet.SheetData().FindCell(row, column);
                        if (target == null)
                            return null;
                        LinkCells(cell, target);
                        var value = EvaluateCell(target);
                        // For one specific parent, any argument other than the first returns the
                        // raw value with no boolean conversion.
                        if (node.GetParent().GetName() == Config2.FeatureFlags.DecodeString(318128) && node.GetParent().GetChildren()[0] != node)
                            return value;
                        if (value == null)
                            return false;
                        if (value is bcm.ErrorValue)
                            return value;
                        // Math.Abs(x) < double.Epsilon holds only for 0 and -0, since Epsilon is
                        // the smallest positive double. So 0 gives false, while 2.5 or 1e-300
                        // gives true.
                        if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                        {
                            var number = (double)value;
                            if (Math.Abs(number) < double.Epsilon)
                                return false;
                            return true;
                        }
                        if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                            return (bool)value;
                        // Text is compared upper-cased against two decoded words giving true and
                        // false. Any other text yields null.
                        var text = value.ToString().ToUpper();
                        if (text != null)
                        {
                            if (text != Config2.FeatureFlags.DecodeString(318136))
                            {
                                if (text != Config2.FeatureFlags.DecodeString(318148))
                                {
                                    return null;
                                }
                                return false;
                            }
                            return true;
                        }
                        return null;
                    }

                default:
                    {
                        // Fallback for unlisted names: an empty cell gives null, and any other
                        // cell gives its evaluated value.
                        var target = sheet.SheetData().GetCell(row, column, false);
                        LinkCells(cell, target);
                        if (target.GetKind() == atb.CellType.Empty)
                            return null;
                        object value = EvaluateCell(target);
                        return value;
                    }
            }
        }

        /// <summary>
        /// Builds a (lastRow-firstRow+1) by (lastColumn-firstColumn+1) grid of doubles. For rows
        /// 3..5 and columns 2..3 that is 3x2, and cell (4,3) lands in values[1][1]. Missing or null
        /// cells fail with an invalid-value error unless treatBlankAsZero is set. Error values and
        /// non-numeric types fail unless ignoreErrors is set; the error value itself is returned
        /// for errors. The node and cell parameters are not read.
        /// </summary>
        object ReadRangeAsDoubles(FormulaNode node, Sheet sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool ignoreErrors, bool treatBlankAsZero)
        {
            double[][] values = new double[lastRow - firstRow + 1][];
            for (int i = 0; i <= lastRow - firstRow; i++)
                values[i] = new double[lastColumn - firstColumn + 1];
            for (int row = firstRow; row <= lastRow; row++)
            {
                // A row with no run is skipped and its slots keep their default 0.0. This happens
                // regardless of treatBlankAsZero.
                EventList run = sheet.SheetData().GetRuns().FindRun(row);
                if (run == null)
                    continue;

                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    var target = run.TryFindEvent(column);
                    if (target == null)
                    {
                        if (!treatBlankAsZero)
                            return bcm.ErrorValue.InvalidValue;

                        values[row - firstRow][column - firstColumn] = 0d;
                        continue;
                    }

                    object value = EvaluateCell(target);
                    if (value == null)
                    {
                        if (!treatBlankAsZero)
                            return bcm.ErrorValue.InvalidValue;

                        values[row - firstRow][column - firstColumn] = 0d;
                        continue;
                    }

                    if (value is bcm.ErrorValue)
                    {
                        if (!ignoreErrors)
                            return value;

                        // With ignoreErrors set, the error slot becomes 0.0 and the loop moves on
                        // to the next column.
                        values[row - firstRow][column - firstColumn] = 0d;
                    }
                    else
                    {
                        switch (Type.GetTypeCode(value.GetType()))
                        {
                            case TypeCode.Double:
                                {
                                    values[row - firstRow][column - firstColumn] = (double)value;
                                    break;
                                }

                            case TypeCode.DateTime:
                                {
                                    // Dates are converted to serial numbers using the workbook's
                                    // 1900 or 1904 date system setting.
                                    values[row - firstRow][column - firstColumn] = SpreadsheetUtils.DateToDouble((DateTime)value, Context.GetSettings().Is1904DateSystem());
                                    break;
                                }

                            default:
                                {
                                    if (!ignoreErrors)
                                        return bcm.ErrorValue.InvalidValue;

                                    values[row - firstRow][column - firstColumn] = 0d;
                                    break;
                                }
                        }
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Reads a numeric grid in which missing and null cells count as 0.0. The first error value
        /// found is returned at once, dropping the partial array. Text and booleans hit no case in
        /// the switch, so their slots stay at the default 0.0.
        /// </summary>
        object ReadNumericRange(FormulaNode node, Sheet sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            double[][] values = new double[lastRow - firstRow + 1][];
            for (int i = 0; i <= lastRow - firstRow; i++)
                values[i] = new double[lastColumn - firstColumn + 1];
            for (int row = firstRow; row <= lastRow; row++)
            {
                EventList run = sheet.SheetData().GetRuns().FindRun(row);
                if (run == null)
                    continue;

                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    var target = run.TryFindEvent(column);
                    if (target == null)
                    {
                        values[row - firstRow][column - firstColumn] = 0d;
                        continue;
                    }

                    object value = EvaluateCell(target);
                    if (value == null)
                    {
                        values[row - firstRow][column - firstColumn] = 0d;
                        continue;
                    }

                    if (value is bcm.ErrorValue)
                        return value;

                    switch (Type.GetTypeCode(value.GetType()))
                    {
                        case TypeCode.Double:
                            {
                                values[row - firstRow][column - firstColumn] = (double)value;
                                break;
                            }

                        case TypeCode.DateTime:
                            {
                                values[row - firstRow][column - firstColumn] = SpreadsheetUtils.DateToDouble((DateTime)value, Context.GetSettings().Is1904DateSystem());
                                break;
                            }
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// The most lenient numeric reader. It never returns an error: only double values are
        /// copied, and every other result, including dates and errors, becomes 0.0. Cells and rows
        /// with no data keep the default 0.0.
        /// </summary>
        object ReadNumericMatrix(FormulaNode node, Sheet sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            double[][] values = new double[lastRow - firstRow + 1][];
            object value = default;
            for (int i = 0; i <= lastRow - firstRow; i++)
                values[i] = new double[lastColumn - firstColumn + 1];
            for (int row = firstRow; row <= lastRow; row++)
            {
                EventList run = sheet.SheetData().GetRuns().FindRun(row);
                if (run == null)
                    continue;

                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    var target = run.TryFindEvent(column);
                    if (target == null)
                        continue;

                    value = EvaluateCell(target);
                    if (values != null && value is double)
                        values[row - firstRow][column - firstColumn] = (double)value;
                    else
                        values[row - firstRow][column - firstColumn] = 0d;
                }
            }

            return values;
        }

        /// <summary>
        /// Reads a range as a jagged object array of raw evaluated values. Slots for cells with no
        /// data stay null.
        /// </summary>
        internal object ReadRangeValues(FormulaNode node, Sheet sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            object[][] values = default;
            RunCollection runs = default;
            int index = default;
            // Special case for one named parent function, when the caller is not an array formula
            // and the range spans several rows. A multi-column range is an error. Otherwise only
            // the cell in the caller's own row is read. For example, a range over rows 2..10
            // referenced from row 5 evaluates (5, firstColumn); from row 12 it gives an
            // invalid-value error.
            if (node.GetParent() != null && cell != null && !cell.IsArrayFormulaCell())
            {
                var name = node.GetParent().GetName();
                if (name != null && name == Config2.FeatureFlags.DecodeString(318162) && firstRow != lastRow)
                {
                    if (firstColumn != lastColumn)
                        return bcm.ErrorValue.InvalidValue;
                    if (cell.GetRow() >= firstRow && cell.GetRow() <= lastRow)
                        return EvaluateReferenceFunction(node, sheet, cell, cell.GetRow(), firstColumn);
                    return bcm.ErrorValue.InvalidValue;
                }
            }
            values = new object[lastRow - firstRow + 1][];
            for (int i = 0; i <= lastRow - firstRow; i++)
                values[i] = new object[lastColumn - firstColumn + 1];
            runs = sheet.SheetData().GetRuns();
            // The walk starts at the first run that falls inside the row range, so rows before it
            // are never visited. A result of -1 means no row in range has data, and the all-null
            // grid is returned.
            index = runs.FindFirstRunInRange(firstRow, lastRow);
            if (index == -1)
                return values;

            for (; index < runs.Count; index++)
            {
                EventList run = runs.GetRunAt(index);
                int row = run.trackIndex;
                // The walk stops at the first run past lastRow. This relies on runs being ordered
                // by row index.
                if (row > lastRow)
                    break;

                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    var target = run.TryFindEvent(column);
                    if (target != null)
                    {
                        object value = EvaluateCell(target);
                        values[row - firstRow][column - firstColumn] = value;
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Calls a function by name on the sheet's validation object. The first child must evaluate
        /// to a non-null name. The second child must evaluate to a RangeReference, whose top-left
        /// cell is passed as the position. The remaining children become the arguments: with five
        /// children there are three arguments. A null argument gives an invalid-value error, and an
        /// argument that is an error value is returned as is.
        /// </summary>
        object InvokeNamedFunction(FormulaNode node, Cell cell)
        {
            object functionName = default, target = default;
            object[] arguments = default;
            functionName = EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
            if (functionName == null)
                return bcm.ErrorValue.InvalidValue;
            target = EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
            if (!(target is ask.RangeReference))
                return bcm.ErrorValue.InvalidValue;
            arguments = new object[node.GetChildren().Count - 2];
            for (int i = 2; i < node.GetChildren().Count; i++)
            {
                object argument = EvaluateOperand((FormulaNode)node.GetChildren()[i], cell);
                if (argument == null)
                    return bcm.ErrorValue.InvalidValue;

                if (argument is bcm.ErrorValue)
                    return argument;

                arguments[i - 2] = argument;
            }

            var reference = (ask.RangeReference)target;
            // Uses reference.Sheet, which the case-0 references built above leave unset. Only the
            // RangeReference objects that set Sheet carry a sheet here.
            return reference.Sheet.EnsureValidation().Invoke(reference.Area.FirstRow, reference.Area.FirstColumn, functionName.ToString(), arguments);
        }

        /// <summary>
        /// Forwards every argument to EvaluateFormula and fixes its final flag to false.
        /// </summary>
        object ReadRange(FormulaNode node, Sheet sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool ignoreErrors) => EvaluateFormula(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, ignoreErrors, false);
    }
}
