/*
 * Evaluates a range operand inside a formula, choosing what to return from the name of the
 * function that encloses the range. EvaluateFormula first handles circular references. In
 * Automatic mode it then registers the range as a dependency and puts the bounds in ascending
 * order. It looks up the parent's name in a lazily built table and, per case, returns an aggregate
 * scanned from the sheet's rows, a count or index, a RangeReference, an error value, or the result
 * of ReadRangeValues or another reader. LinkCells records a dependent cell in Automatic mode only.
 * EvaluateReference parses a cell reference from a record's text, resolves its sheet, shifts
 * relative parts for spill anchors and evaluates that position.
 */
using System;
using System.Collections.Generic;

namespace Formulas3
{
    internal partial class FormulaEvaluator
    {
        /// <summary>
        /// Maps a parent function name to the case number used by the switch in EvaluateFormula. It
        /// is static, so all evaluator instances share it, and it is built on the first call that
        /// gets past the parent checks. Any name not in the table falls back to ReadRangeValues.
        /// </summary>
        private static Dictionary<string, int> functionIndexes;

        /// <summary>
        /// The result may be null for "no data", a double, a bool, an ErrorValue, a RangeReference,
        /// a jagged object array, or whatever the range readers return. Bounds may arrive reversed.
        /// Most cases return from inside the switch, so nothing runs after it.
        /// </summary>
        private object EvaluateFormula(App.Charting.Expressions.FormulaNode node, Spreadsheet3.Sheet sheet, Evaluation2.Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool isArray, bool strict)
        {
            bool isCircular = false;
            // The isArray argument is kept when it is true; otherwise an array formula cell also
            // counts as array evaluation.
            if (!isArray)
            {
                isArray = (cell != null && cell.IsArrayFormulaCell());
            }
            // The circularity test runs only outside array evaluation, so array formulas never
            // take the circular path.
            if (!isArray)
            {
                isCircular = Formulas6.FormulaReferences.IsCircular(node, strict);
            }
            if (isCircular)
            {
                // With ForceRecalc set, the circular node is evaluated at the range's top-left
                // corner with no clipping.
                if (this.ForceRecalc)
                {
                    return this.EvaluateReferenceFunction(node, sheet, cell, firstRow, firstColumn);
                }
                // A non-null result gives the row at index 0 and the column at index 1, and that
                // single position is evaluated. A null result means no usable position, and the
                // error value is returned.
                int[] clipped = Formulas6.FormulaReferences.ClipToRange(cell, firstRow, firstColumn, lastRow, lastColumn);
                if (clipped != null)
                {
                    return this.EvaluateReferenceFunction(node, sheet, cell, clipped[0], clipped[1]);
                }
                return bcm.ErrorValue.Value;
            }
            // These three locals are shared scratch state for several cases below: the current row
            // run, whether any qualifying value was seen, and the running number.
            App.Sequencing.EventList row = null;
            bool isEmpty = true;
            double current = 0.0;
            // The bounds are saved before the swap below; only case 19 uses them. Example: for
            // rows passed as 10..4, originalLastRow is 4 and the swap makes firstRow 4, so case 19
            // yields FirstRow 4 and LastRow 4.
            int originalLastRow = lastRow;
            int originalLastColumn = lastColumn;
            if (this.State == bin.CalculationMode.Automatic)
            {
                // The dependency uses the bounds as passed, before swapping, with columns before
                // rows in the argument order. It runs before every return below, so ranges under
                // unknown functions are registered too.
                sheet.BookName().Dependencies.AddRangeDependency(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
            }
            // Ascending order is needed because every loop below runs from first to last. Example:
            // rows 9..3 become 3..9.
            if (firstRow > lastRow)
            {
                int swapRow = firstRow;
                firstRow = lastRow;
                lastRow = swapRow;
            }
            if (firstColumn > lastColumn)
            {
                int swapColumn = firstColumn;
                firstColumn = lastColumn;
                lastColumn = swapColumn;
            }
            // A range with no enclosing function, or whose parent has a null name, is read as
            // plain values.
            if (node.GetParent() == null)
            {
                return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            string functionName = node.GetParent().GetName();
            if (functionName == null)
            {
                return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            if (functionIndexes == null)
            {
                functionIndexes = new Dictionary<string, int>(44)
                {
                    { Config2.FeatureFlags.atbh(318174), 0 },
                    { Config2.FeatureFlags.atbh(318184), 1 },
                    { Config2.FeatureFlags.atbh(318202), 2 },
                    { Config2.FeatureFlags.atbh(318218), 3 },
                    { Config2.FeatureFlags.atbh(318236), 4 },
                    { Config2.FeatureFlags.atbh(318262), 5 },
                    { Config2.FeatureFlags.atbh(318276), 6 },
                    { Config2.FeatureFlags.atbh(318292), 7 },
                    { Config2.FeatureFlags.atbh(318304), 8 },
                    { Config2.FeatureFlags.atbh(318312), 9 },
                    { Config2.FeatureFlags.atbh(318324), 10 },
                    { Config2.FeatureFlags.atbh(318336), 11 },
                    { Config2.FeatureFlags.atbh(318346), 12 },
                    { Config2.FeatureFlags.atbh(318356), 13 },
                    { Config2.FeatureFlags.atbh(318366), 14 },
                    { Config2.FeatureFlags.atbh(318374), 15 },
                    { Config2.FeatureFlags.atbh(318388), 16 },
                    { Config2.FeatureFlags.atbh(318406), 17 },
                    { Config2.FeatureFlags.atbh(318424), 18 },
                    { Config2.FeatureFlags.atbh(318438), 19 },
                    { Config2.FeatureFlags.atbh(318454), 20 },
                    { Config2.FeatureFlags.atbh(318470), 21 },
                    { Config2.FeatureFlags.atbh(318484), 22 },
                    { Config2.FeatureFlags.atbh(318502), 23 },
                    { Config2.FeatureFlags.atbh(318524), 24 },
                    { Config2.FeatureFlags.atbh(318540), 25 },
                    { Config2.FeatureFlags.atbh(318568), 26 },
                    { Config2.FeatureFlags.atbh(318588), 27 },
                    { Config2.FeatureFlags.atbh(318620), 28 },
                    { Config2.FeatureFlags.atbh(318630), 29 },
                    { Config2.FeatureFlags.atbh(318642), 30 },
                    { Config2.FeatureFlags.atbh(318662), 31 },
                    { Config2.FeatureFlags.atbh(318678), 32 },
                    { Config2.FeatureFlags.atbh(318698), 33 },
                    { Config2.FeatureFlags.atbh(318718), 34 },
                    { Config2.FeatureFlags.atbh(318736), 35 },
                    { Config2.FeatureFlags.atbh(318746), 36 },
                    { Config2.FeatureFlags.atbh(318768), 37 },
                    { Config2.FeatureFlags.atbh(318792), 38 },
                    { Config2.FeatureFlags.atbh(318808), 39 },
                    { Config2.FeatureFlags.atbh(318822), 40 },
                    { Config2.FeatureFlags.atbh(318828), 41 },
                    { Config2.FeatureFlags.atbh(318834), 42 },
                    { Config2.FeatureFlags.atbh(318840), 43 }
                };
            }
            int functionIndex;
            if (!functionIndexes.TryGetValue(functionName, out functionIndex))
            {
                return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            switch (functionIndex)
            {
                // Walks only the stored row runs, stopping at the first run past lastRow, so
                // absent rows cost nothing. Doubles are added directly and DateTimes are added
                // after conversion with the workbook's 1904-date setting. Other types are ignored,
                // and the first error is returned at once. count and isEmpty advance only when the
                // parent's name matches the looked-up entry. Example: 2, 3 and a text cell give
                // sum 5 and count 2.
                case 0:
                case 1:
                {
                    double sum = 0.0;
                    int count = 0;
                    CellRuns.RunCollection rows = sheet.SheetData().GetRows();
                    // A result of -1 means no stored row lies in firstRow..lastRow, so the sum
                    // stays 0.
                    int rowIndex = rows.FindFirstRunInRange(firstRow, lastRow);
                    if (rowIndex != -1)
                    {
                        for (; rowIndex < rows.Count; rowIndex++)
                        {
                            row = rows.GetRunAt(rowIndex);
                            if (row.trackIndex > lastRow)
                            {
                                break;
                            }
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                Evaluation2.Cell target = row.TryFindEvent(column);
                                if (target != null)
                                {
                                    object value = this.EvaluateCell(target);
                                    if (value != null)
                                    {
                                        if (value is bcm.ErrorValue)
                                        {
                                            return value;
                                        }
                                        switch (Type.GetTypeCode(value.GetType()))
                                        {
                                            case TypeCode.Double:
                                                sum += (double)value;
                                                if (node.GetParent().GetName() == Config2.FeatureFlags.atbh(318868))
                                                {
                                                    count++;
                                                    isEmpty = false;
                                                }
                                                break;
                                            case TypeCode.DateTime:
                                                current = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)value, this.Context.GetSettings().Uses1904Dates());
                                                sum += current;
                                                if (node.GetParent().GetName() == Config2.FeatureFlags.atbh(318886))
                                                {
                                                    count++;
                                                    isEmpty = false;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // For this name, a range with no numeric cell gives null. Otherwise LastCount
                    // is set to count minus one; in the example above it is 1.
                    if (node.GetParent().GetName() == Config2.FeatureFlags.atbh(318904))
                    {
                        if (isEmpty)
                        {
                            return null;
                        }
                        this.LastCount = count - 1;
                    }
                    return sum;
                }
                // Returns the first column index plus one; firstColumn 0 gives 1.0.
                case 2:
                    return (double)(firstColumn + 1);
                // Returns the width; columns 2..4 give 3.0.
                case 3:
                    return (double)(lastColumn - firstColumn + 1);
                // These two names always yield the error value for a range operand.
                case 4:
                case 7:
                    return bcm.ErrorValue.Value;
                // Counts cells with a non-null value, returned as a double. For one name only
                // double values count; for the other every non-null value counts, errors included.
                // Each row is looked up directly with FindRun, and missing rows are skipped.
                case 5:
                case 6:
                {
                    double count = 0.0;
                    if (lastRow > sheet.SheetData().GetMaxRowIndex())
                    {
                        // Rows past the sheet's highest row index are never scanned.
                        lastRow = (int)sheet.SheetData().GetMaxRowIndex();
                    }
                    for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
                    {
                        row = sheet.SheetData().GetRows().FindRun(rowNumber);
                        if (row != null)
                        {
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                Evaluation2.Cell target = row.TryFindEvent(column);
                                if (target != null)
                                {
                                    object value = this.EvaluateCell(target);
                                    if (value != null)
                                    {
                                        if (node.GetParent().GetName() == Config2.FeatureFlags.atbh(318922))
                                        {
                                            if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                                            {
                                                count += 1.0;
                                            }
                                        }
                                        else
                                        {
                                            count += 1.0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return count;
                }
                // In array evaluation, or when the cell is an array formula cell, the range is
                // simply read as values.
                case 8:
                {
                    if (!isArray && (cell == null || !cell.IsArrayFormulaCell()))
                    {
                        // Outside array evaluation, the range is read as values unless the
                        // parent's first data byte is 66 or 34.
                        if (node.GetParent().GetData()[0] != 66 && node.GetParent().GetData()[0] != 34)
                        {
                            return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                        }
                        // Under a data byte of 34 with a grandparent of the looked-up name, a
                        // range in any position except the parent's second argument becomes a
                        // RangeReference clipped to the sheet's last row; the second argument is
                        // read as values. Every other path here gives the error value.
                        if (node.GetParent().GetData()[0] == 34 && node.GetParent().GetParent() != null)
                        {
                            App.Charting.Expressions.FormulaNode outer = node.GetParent().GetParent();
                            string outerName = outer.GetName();
                            if (outerName != null && outerName == Config2.FeatureFlags.atbh(318936))
                            {
                                if (node.GetParent().GetChildren().Count < 2 || node.GetParent().GetChildren()[1] != node)
                                {
                                    // Clamps to the sheet's last row. Example: lastRow 65535 with
                                    // GetLastRow(0) returning 20 gives 20.
                                    lastRow = ((sheet.SheetData().GetLastRow(0) < lastRow) ? sheet.SheetData().GetLastRow(0) : lastRow);
                                    return new ask.RangeReference
                                    {
                                        Area = { FirstRow = firstRow, LastRow = lastRow, FirstColumn = firstColumn, LastColumn = lastColumn },
                                        SheetIndex = sheet.SheetIndex()
                                    };
                                }
                                return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                            }
                        }
                        return bcm.ErrorValue.Value;
                    }
                    return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                // Every position up to the sheet's last row is visited, and a missing cell counts
                // as 0.0. Each value goes through ConvertScalarToNumber, and errors return at
                // once. The first value seeds current; after that, one name keeps the maximum and
                // the other the minimum. Example: a missing cell and a 5 give 5 under the maximum
                // name and 0 under the minimum one.
                case 9:
                case 10:
                {
                    for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
                    {
                        // Rows past the sheet's last row are not visited, so a range starting
                        // beyond it never sets isEmpty to false and yields null.
                        if (rowNumber > sheet.SheetData().GetLastRow(0))
                        {
                            break;
                        }
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Evaluation2.Cell target = sheet.SheetData().GetCell((ushort)rowNumber, column);
                            object value;
                            if (target != null)
                            {
                                value = this.EvaluateCell(target);
                                value = App.Formulas3.FormulaHelpers.ConvertScalarToNumber(value, this.Context.GetSettings().Uses1904Dates());
                                if (value is bcm.ErrorValue)
                                {
                                    return value;
                                }
                            }
                            else
                            {
                                value = 0.0;
                            }
                            if (isEmpty)
                            {
                                current = (double)value;
                                isEmpty = false;
                            }
                            else if (node.GetParent().GetName() == Config2.FeatureFlags.atbh(318950))
                            {
                                if ((double)value > current)
                                {
                                    current = (double)value;
                                }
                            }
                            else if ((double)value < current)
                            {
                                current = (double)value;
                            }
                        }
                    }
                    if (isEmpty)
                    {
                        return null;
                    }
                    return current;
                }
                // Unlike cases 9 and 10, missing and null cells are skipped, and only doubles take
                // part after DateTimes are converted. Text and other types are ignored, and errors
                // return at once. Example: 4, text and 7 give 7 for the maximum name and 4 for the
                // minimum; a range of only text gives null.
                case 11:
                case 12:
                {
                    for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
                    {
                        if (rowNumber > sheet.SheetData().GetLastRow(0))
                        {
                            break;
                        }
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Evaluation2.Cell target = sheet.SheetData().GetCell((ushort)rowNumber, column);
                            if (target == null)
                            {
                                continue;
                            }
                            object value = this.EvaluateCell(target);
                            if (value == null)
                            {
                                continue;
                            }
                            if (value is bcm.ErrorValue)
                            {
                                return value;
                            }
                            if (value is DateTime)
                            {
                                value = App.Formulas3.FormulaHelpers.ConvertToDouble(value, this.Context.GetSettings().Uses1904Dates());
                            }
                            if (value is double)
                            {
                                if (node.GetParent().GetName() == Config2.FeatureFlags.atbh(318962))
                                {
                                    if (isEmpty)
                                    {
                                        current = (double)value;
                                        isEmpty = false;
                                    }
                                    else if ((double)value > current)
                                    {
                                        current = (double)value;
                                    }
                                }
                                else if (isEmpty)
                                {
                                    current = (double)value;
                                    isEmpty = false;
                                }
                                else if ((double)value < current)
                                {
                                    current = (double)value;
                                }
                            }
                        }
                    }
                    if (isEmpty)
                    {
                        return null;
                    }
                    return current;
                }
                // Scans the whole range with no last-row clamp. The first double whose magnitude
                // is below double.Epsilon, or the first false bool, returns false at once.
                // Otherwise the result is true if any double or bool was seen, and null if none
                // was.
                case 13:
                {
                    for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
                    {
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Evaluation2.Cell target = sheet.SheetData().GetCell(rowNumber, column);
                            if (target != null)
                            {
                                object value = this.EvaluateCell(target);
                                if (value != null)
                                {
                                    if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                                    {
                                        current = (double)value;
                                        // The negated comparison is also true for NaN, because NaN
                                        // compares false with Epsilon, so a NaN cell returns false
                                        // as zero does.
                                        if (!(Math.Abs(current) >= double.Epsilon))
                                        {
                                            return false;
                                        }
                                        isEmpty = false;
                                    }
                                    if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                                    {
                                        if (!(bool)value)
                                        {
                                            return false;
                                        }
                                        isEmpty = false;
                                    }
                                }
                            }
                        }
                    }
                    if (!isEmpty)
                    {
                        return true;
                    }
                    return null;
                }
                // This case mirrors case 13. A non-zero double or a true bool returns true at
                // once. If only zeros and false values were seen the result is false, and if no
                // double or bool was seen it is null.
                case 14:
                {
                    for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
                    {
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Evaluation2.Cell target = sheet.SheetData().GetCell(rowNumber, column);
                            if (target != null)
                            {
                                object value = this.EvaluateCell(target);
                                if (value != null)
                                {
                                    if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                                    {
                                        current = (double)value;
                                        // The negated comparison is true for NaN too, so a NaN
                                        // cell returns true.
                                        if (!(Math.Abs(current) < double.Epsilon))
                                        {
                                            return true;
                                        }
                                        isEmpty = false;
                                    }
                                    if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                                    {
                                        if ((bool)value)
                                        {
                                            return true;
                                        }
                                        isEmpty = false;
                                    }
                                }
                            }
                        }
                    }
                    if (!isEmpty)
                    {
                        return false;
                    }
                    return null;
                }
                // Only the first argument of the parent becomes a RangeReference; in any other
                // position the range is read as values.
                case 15:
                    if (node.GetParent().GetChildren()[0] == node)
                    {
                        return new ask.RangeReference
                        {
                            Area = { FirstRow = firstRow, LastRow = lastRow, FirstColumn = firstColumn, LastColumn = lastColumn },
                            SheetIndex = sheet.SheetIndex()
                        };
                    }
                    return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                // Only the second argument becomes an unclamped RangeReference; other positions
                // are read as values.
                case 16:
                case 17:
                case 18:
                    if (node.GetParent().GetChildren()[1] == node)
                    {
                        return new ask.RangeReference
                        {
                            Area = { FirstRow = firstRow, LastRow = lastRow, FirstColumn = firstColumn, LastColumn = lastColumn },
                            SheetIndex = sheet.SheetIndex()
                        };
                    }
                    return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                // The third argument becomes a RangeReference whose last row and column are the
                // pre-swap values saved earlier. The Count check means a parent with two or fewer
                // children always reads values.
                case 19:
                    if (node.GetParent().GetChildren().Count > 2 && node.GetParent().GetChildren()[2] == node)
                    {
                        return new ask.RangeReference
                        {
                            Area = { FirstRow = firstRow, LastRow = originalLastRow, FirstColumn = firstColumn, LastColumn = originalLastColumn },
                            SheetIndex = sheet.SheetIndex()
                        };
                    }
                    return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                // Always returns an unclamped reference that also carries the workbook index from
                // the context's sheets.
                case 20:
                    return new ask.RangeReference
                    {
                        Area = { FirstRow = firstRow, LastRow = lastRow, FirstColumn = firstColumn, LastColumn = lastColumn },
                        SheetIndex = sheet.SheetIndex(),
                        WorkbookIndex = this.Context.GetSheets().GetWorkbookIndex()
                    };
                // Any position except the second argument gets a reference clipped to the sheet's
                // last row; the second argument is read as values.
                case 21:
                case 22:
                case 23:
                    if (node.GetParent().GetChildren()[1] != node)
                    {
                        lastRow = ((sheet.SheetData().GetLastRow(0) < lastRow) ? sheet.SheetData().GetLastRow(0) : lastRow);
                        return new ask.RangeReference
                        {
                            Area = { FirstRow = firstRow, LastRow = lastRow, FirstColumn = firstColumn, LastColumn = lastColumn },
                            SheetIndex = sheet.SheetIndex()
                        };
                    }
                    return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                // These names always get a reference with lastRow clipped to the sheet's last row.
                case 24:
                case 25:
                case 26:
                case 27:
                    lastRow = ((sheet.SheetData().GetLastRow(0) < lastRow) ? sheet.SheetData().GetLastRow(0) : lastRow);
                    return new ask.RangeReference
                    {
                        Area = { FirstRow = firstRow, LastRow = lastRow, FirstColumn = firstColumn, LastColumn = lastColumn },
                        SheetIndex = sheet.SheetIndex()
                    };
                // In an array formula cell this returns one single-element row per range row, each
                // holding its row number plus one; rows 4..6 give {{5},{6},{7}}. This checks the
                // cell itself, not the isArray argument. Otherwise it returns firstRow plus one.
                case 28:
                    if (cell != null && cell.IsArrayFormulaCell())
                    {
                        object[][] rowNumbers = new object[lastRow - firstRow + 1][];
                        for (int i = 0; i < rowNumbers.Length; i++)
                        {
                            rowNumbers[i] = new object[] { (double)(firstRow + i + 1) };
                        }
                        return rowNumbers;
                    }
                    return (double)(firstRow + 1);
                // Returns the height; rows 3..7 give 5.0.
                case 29:
                    return (double)(lastRow - firstRow + 1);
                // Any position except the first argument becomes a reference; the first argument
                // is read as values.
                case 30:
                    if (node.GetParent().GetChildren()[0] != node)
                    {
                        return new ask.RangeReference
                        {
                            Area = { FirstRow = firstRow, LastRow = lastRow, FirstColumn = firstColumn, LastColumn = lastColumn },
                            SheetIndex = sheet.SheetIndex()
                        };
                    }
                    return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                // These six names share ReadNumericMatrix, passing the normalized bounds.
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                case 36:
                    return this.ReadNumericMatrix(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                case 37:
                    return this.ReadNumericRange(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                // Both flags passed to ReadRangeAsDoubles are false for this name.
                case 38:
                    return this.ReadRangeAsDoubles(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, false, false);
                // Clamps lastRow to the sheet's last row before reading values, so rows beyond it
                // are never read.
                case 39:
                    if (lastRow > sheet.SheetData().GetLastRow(0))
                    {
                        lastRow = (ushort)sheet.SheetData().GetLastRow(0);
                    }
                    return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                // These names always get an unclamped reference to the normalized area.
                case 40:
                case 41:
                case 42:
                    return new ask.RangeReference
                    {
                        Area = { FirstRow = firstRow, LastRow = lastRow, FirstColumn = firstColumn, LastColumn = lastColumn },
                        SheetIndex = sheet.SheetIndex()
                    };
                // The second argument gets a reference that also carries the Sheet object itself;
                // other positions are read as values.
                case 43:
                    if (node.GetParent().GetChildren()[1] == node)
                    {
                        return new ask.RangeReference
                        {
                            Area = { FirstRow = firstRow, LastRow = lastRow, FirstColumn = firstColumn, LastColumn = lastColumn },
                            SheetIndex = sheet.SheetIndex(),
                            Sheet = sheet
                        };
                    }
                    return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                default:
                    return this.ReadRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
        }

        /// <summary>
        /// Links the cells only in Automatic mode; in any other mode nothing is recorded. The
        /// dependent is added to the precedent's own list.
        /// </summary>
        internal void LinkCells(Evaluation2.Cell dependent, Evaluation2.Cell precedent)
        {
            if (this.State != bin.CalculationMode.Automatic)
            {
                return;
            }
            precedent.AddDependent(dependent);
        }

        /// <summary>
        /// Returns ErrorValue.Ref when references can't be resolved, when the text doesn't parse as
        /// a cell reference, or when the sheet index is out of range. Otherwise it returns whatever
        /// EvaluateReferenceFunction gives for the resolved position.
        /// </summary>
        private object EvaluateReference(App.Records2.PokemonRecord record, App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, int referenceIndex)
        {
            int row;
            int column;
            int sheetIndex;
            string text;
            if (!this.Context.CanResolveReferences())
            {
                return bcm.ErrorValue.Ref;
            }
            // Removes every occurrence of the looked-up substring from the record's text before
            // parsing it; the unmodified text is still used for the '$' checks below.
            text = record.GetSpeciesName().Replace(Config2.FeatureFlags.atbh(318972), "");
            if (!App.Formulas3.FormulaHelpers.TryParseCellReference(text, out row, out column))
            {
                return bcm.ErrorValue.Ref;
            }
            // The reference is resolved before GetSheetIndex reads it, so the index comes from the
            // resolved entry.
            this.Context.GetSheets().GetSheetReferences().ResolveReference(referenceIndex);
            sheetIndex = this.Context.GetSheets().GetSheetReferences().GetSheetIndex(referenceIndex);
            // Accepts only indexes from 0 to Count minus one, since the index is used with
            // GetSheet below.
            if (sheetIndex >= this.Context.GetSheets().Count || sheetIndex < 0)
            {
                return bcm.ErrorValue.Ref;
            }
            // For a spill anchor, the formula bytes hold a base row as a UInt16 at offset 3 and a
            // base column at byte 5. Relative parts are shifted by the cell's distance from that
            // base. Example: base row 2, cell row 5 and parsed row 10 give row 13.
            if (cell.IsSpillAnchor())
            {
                byte[] formula = cell.GetFormulaBytes();
                int baseRow = (int)BitConverter.ToUInt16(formula, 3);
                int baseColumn = (int)formula[5];
                // The row is shifted unless the text starts with '$'.
                if (record.GetSpeciesName().IndexOf('$') != 0)
                {
                    row += cell.GetRow() - baseRow;
                }
                // The column is shifted unless the last '$' is at index 0. With no '$',
                // LastIndexOf gives -1 and the column is shifted; for "$A1" it is not.
                if (record.GetSpeciesName().LastIndexOf('$') != 0)
                {
                    column += cell.GetColumn() - baseColumn;
                }
            }
            // The shifted position is evaluated on the resolved sheet, not the sheet of the
            // calling cell.
            return this.EvaluateReferenceFunction(node, this.Context.GetSheets().GetSheet(sheetIndex), cell, row, column);
        }
    }
}
