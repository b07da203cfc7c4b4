/*
 * Evaluates cell and range references inside formulas and chooses the result by the function node
 * that holds the reference. It also implements a few single-argument functions: a
 * round-toward-zero, upper and lower case, trim, and text-to-number. EvaluateFunction and
 * EvaluateFunctionCore take a rectangle of cells. They check it for circularity, put its bounds in
 * order, register it as a dependency, and then look up the parent node's name in rangeCodes.
 * EvaluateReference does the same for one cell through referenceCodes. Both tables are filled on
 * first use by BuildCodes, so each case number is a position in its list of text ids. Dependencies
 * are recorded only when ahle is CalculationMode.Normal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using App.Arrays;
using App.Charting.Expressions;
using App.Formulas3;
using App.Sequencing;
using App.Spreadsheet;
using App.Spreadsheet3;
using ask;
using atb;
using bcm;
using bin;
using Config2;
using Conversions2;
using Evaluation2;
using Formulas6;
using LookupCache;
using Models;
using Spreadsheet3;
using TextFunctions2;

namespace Formulas5
{
    internal partial class FormulaEvaluator
    {
        /// <summary>
        /// Maps a parent function name to its position in the id list passed to BuildCodes inside
        /// EvaluateReference. It stays null until the first lookup needs it.
        /// </summary>
        private static Dictionary<string, int> referenceCodes;
        /// <summary>
        /// Maps a parent function name to the case number used by EvaluateFunctionCore. It is
        /// filled lazily in the same way as referenceCodes.
        /// </summary>
        private static Dictionary<string, int> rangeCodes;

        /// <summary>
        /// Turns a list of text ids into a name-to-index map, so the first id maps to 0, the second
        /// to 1 and so on. Dictionary.Add throws if two ids resolve to the same text.
        /// </summary>
        private static Dictionary<string, int> BuildCodes(params int[] textIds)
        {
            // The capacity is set to the id count because each id adds exactly one entry.
            Dictionary<string, int> codes = new Dictionary<string, int>(textIds.Length);
            for (int index = 0; index < textIds.Length; index++)
                codes.Add(FeatureFlags.GetText(textIds[index]), index);
            return codes;
        }

        /// <summary>
        /// Builds a reference covering the given rows and columns on one sheet. Version and Sheet
        /// are left at their default values; callers that need them set them afterwards.
        /// </summary>
        private static RangeReference MakeRange(int firstRow, int lastRow, int firstColumn, int lastColumn, int sheetIndex)
        {
            RangeReference range = default(RangeReference);
            range.Area.FirstRow = firstRow;
            range.Area.LastRow = lastRow;
            range.Area.FirstColumn = firstColumn;
            range.Area.LastColumn = lastColumn;
            range.SheetIndex = sheetIndex;
            return range;
        }

        /// <summary>
        /// Cuts a number toward zero at a given count of decimal places and never rounds up. With
        /// no second argument, digits stays 0 and the fraction is dropped. For example, -2.7 gives
        /// -2. Errors from converting either argument are returned unchanged.
        /// </summary>
        private object EvaluateRound(FormulaNode node, Cell cell)
        {
            int digits = 0;
            FormulaNode numberNode = (FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(numberNode, cell);
            // The workbook's 1904 date option is passed so that date values become the same serial
            // numbers the rest of the evaluator uses.
            value = FormulaHelpers.ConvertToDouble(value, Context.GetOptions().Date1904());
            if (value is ErrorValue)
                return value;
            object digitsValue = null;
            if (node.GetChildren().Count == 2)
            {
                digitsValue = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
                digitsValue = FormulaHelpers.ConvertToDouble(digitsValue, Context.GetOptions().Date1904());
                if (digitsValue is ErrorValue)
                    return digitsValue;
            }
            double number = (double)value;
            // Zero is returned at once. This keeps the sign tests below free of a zero case.
            if (number == 0d)
                return number;
            if (digitsValue != null)
                digits = (int)ValueConverter.ToDouble(digitsValue);
            if (digits == 0)
            {
                if (number > 0d)
                    return Math.Floor(number);
                return Math.Ceiling(number);
            }
            // A positive digit count is applied to the decimal text of the magnitude, which avoids
            // the binary error of multiplying by a power of ten. For example, 3.14159 with 2
            // digits gives the text "3.14159" with the point at 1. The result is 3 + 1/10 + 4/100
            // = 3.14, and the sign is then restored.
            if (digits > 0)
            {
                double magnitude = Math.Abs(number);
                string text = magnitude.ToString(CultureInfo.InvariantCulture);
                // Text in exponent form has no plain digits after a point, so such numbers skip to
                // the scaling path below.
                if (text.IndexOf('E') == -1)
                {
                    int point = text.IndexOf('.');
                    // If the text has no more decimals than requested, nothing needs cutting, and
                    // the number is returned as it came.
                    if (point != -1 && point + digits < text.Length)
                    {
                        double truncated = Math.Floor(magnitude);
                        double scale = 10d;
                        for (int index = 1; index <= digits; index++)
                        {
                            // Each character after the point is turned into its digit value and
                            // added at the next lower decimal place.
                            truncated += (text[index + point] - '0') / scale;
                            scale *= 10d;
                        }
                        if (number > 0d)
                            return truncated;
                        return -truncated;
                    }
                    return number;
                }
            }
            // A negative digit count cuts to the left of the point. For example, 1234.5 with -2
            // gives a factor of 0.01, then 12.345, floored to 12, divided back to 1200. Round is
            // then called with 0 digits.
            double factor = Math.Pow(10d, digits);
            if (digits < 0)
                digits = 0;
            // Above 15 digits Math.Round would throw. From 1e16 on number * factor has no fraction
            // left to drop, and for a large count it overflows, so the number is returned as is.
            if (digits > 15 && Math.Abs(number * factor) >= 1e16)
                return number;
            if (digits > 15)
                return (number > 0d ? Math.Floor(number * factor) : Math.Ceiling(number * factor)) / factor;
            // The final Math.Round clears the small binary error that the division by the factor
            // can leave behind.
            if (number > 0d)
                return Math.Round(Math.Floor(number * factor) / factor, digits);
            return Math.Round(Math.Ceiling(number * factor) / factor, digits);
        }

        /// <summary>
        /// Changes the argument's text to upper or lower case. ToUpper and ToLower without a
        /// culture follow the current culture. An empty argument gives an empty string, and an
        /// error value passes through unchanged.
        /// </summary>
        private object EvaluateCase(FormulaNode node, Cell cell, bool upper)
        {
            FormulaNode argument = (FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if (value == null)
                return "";
            if (value is ErrorValue)
                return value;
            if (upper)
                return value.ToString().ToUpper();
            return value.ToString().ToLower();
        }

        /// <summary>
        /// Trims text. A grid argument is copied first, so the evaluated array is not changed in
        /// place. Each non-null element of the copy becomes its trimmed string form, so numbers
        /// come back as text. A scalar is turned into display text and passed to
        /// TextFormulas.SqueezeSpaces.
        /// </summary>
        private object EvaluateTrim(FormulaNode node, Cell cell)
        {
            FormulaNode argument = (FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if (value == null)
                return "";
            if (value is ErrorValue)
                return value;
            if (value is object[][])
            {
                object[][] rows = ArrayBroadcaster.CopyJaggedArray((object[][])value);
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    object[] items = rows[rowIndex];
                    // Rows of a jagged result may be null; they are skipped and stay null in the
                    // copy.
                    if (items == null)
                        continue;
                    for (int index = 0; index < items.Length; index++)
                    {
                        object item = items[index];
                        if (item != null)
                            items[index] = item.ToString().Trim();
                    }
                }
                return rows;
            }
            value = FormulaHelpers.ToDisplayText(value);
            // ToDisplayText can itself yield an error value, so it is checked before the cast to
            // string.
            if (value is ErrorValue)
                return value;
            return TextFormulas.SqueezeSpaces((string)value);
        }

        /// <summary>
        /// Converts an argument to a number. An empty argument gives 0, a Boolean gives the value
        /// error, and any non-string value, numbers included, is returned as it is. Strings are
        /// parsed after cleaning.
        /// </summary>
        private object EvaluateNumericValue(FormulaNode node, Cell cell)
        {
            FormulaNode argument = (FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if (value == null)
                return 0d;
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Boolean)
                return ErrorValue.Value;
            if (typeCode != TypeCode.String)
                return value;
            // Every occurrence of the text returned by FeatureFlags.GetText(333740) is removed
            // before parsing; Replace with a null replacement deletes the matches.
            string text = value.ToString().Replace(FeatureFlags.GetText(333740), null);
            if (text != null && text != "")
            {
                // If the parser still returns a string, the text was not numeric, so the value
                // error is returned. An empty string after cleaning gives the same error.
                value = WorkbookUtilities.ParseValueOrText(text, true);
                if (value is string)
                    return ErrorValue.Value;
                return value;
            }
            return ErrorValue.Value;
        }

        /// <summary>
        /// Handles a range reference that no earlier rule turned into something else. Normally it
        /// returns the Values of the LookupIndex built for the rectangle, or null when no index is
        /// built.
        /// </summary>
        internal object EvaluateRangeFallback(FormulaNode node, Sheet sheet, Cell cell, int firstRow, int lastRow, int firstColumn,
            int lastColumn)
        {
            if (node.GetParent() != null)
            {
                string name = node.GetParent().GetName();
                // Inside INCORE_REFER, a multi-row range used from a cell that is not an array
                // formula is reduced to a single cell. Only a one-column range qualifies, and the
                // cell is the one on the formula's own row. For example, a formula in row 5
                // reading rows 3 to 9 of column C gets the value of C5. A formula outside that
                // band gets the value error.
                if (name=="INCORE_REFER" && cell!=null && !cell.IsArrayFormulaCell() && firstRow!=lastRow)
                {
                    //静态引用。
                    if (firstColumn!=lastColumn)
                        return ErrorValue.Value;
                    if (cell.GetRow()>=firstRow && cell.GetRow()<=lastRow)
                        return EvaluateReference(node, sheet, cell, cell.GetRow(), firstColumn);
                    return ErrorValue.Value; 
                }               
            }

            LookupIndex result = BuildRangeResult(sheet.SheetIndex(), firstRow, firstColumn, lastRow, lastColumn, true, true, true);
            if (result != null)
                return result.Values;
            return null;
        }
        /// <summary>
        /// Evaluates a range reference with the non-strict circularity check.
        /// </summary>
        private object EvaluateFunction(FormulaNode node, Sheet sheet, Cell cell, int firstRow, int lastRow, int firstColumn,
             int lastColumn, bool isArray)
        {
            return EvaluateFunctionCore(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, isArray, false);
        }
        /// <summary>
        /// Resolves a rectangle reference for the function node that is its parent. With strict
        /// set, the check for a circular reference is stricter. The parent's name chooses, through
        /// rangeCodes, whether the reference comes back as a RangeReference, a count, a row or
        /// column number, a logical result over its cells, a grid of doubles, or the generic result
        /// from EvaluateRangeFallback.
        /// </summary>
        private object EvaluateFunctionCore(FormulaNode node, Sheet sheet, Cell cell, int firstRow, int lastRow, int firstColumn,
             int lastColumn, bool isArray, bool strict)
        {
            bool circular = false;
            // A reference in an array formula cell counts as an array reference even when the
            // caller did not say so. Array references skip the circularity test.
            if (!isArray)
                isArray = cell != null && cell.IsArrayFormulaCell();
            if (!isArray)
                circular = FormulaReferences.IsCircular(node, strict);
            if (circular)
            {
                // On a circular reference with ForceRecalc set, only the top-left cell is
                // evaluated. Otherwise ClipToRange gives a row and column pair, or null, in which
                // case the value error is returned.
                if (this.ForceRecalc)
                    return EvaluateReference(node, sheet, cell, firstRow, firstColumn);
                int[] clipped = FormulaReferences.ClipToRange(cell, firstRow, firstColumn, lastRow, lastColumn);
                if (clipped != null)
                    return EvaluateReference(node, sheet, cell, clipped[0], clipped[1]);
                return ErrorValue.Value;
            }

            bool empty = true;
            double number = 0;
            // The last row and column as written are kept before the bounds are put in order,
            // because case 11 builds its range from them.
            int originalLastRow = lastRow;
            int originalLastColumn = lastColumn;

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

            // The dependency is registered before the name lookup, so every result below, fallback
            // included, leaves the formula cell linked to the whole rectangle.
            if (ahle == CalculationMode.Normal)
            {
                sheet.BookName().Dependencies.RegisterRange(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
            }

            if (node.GetParent() == null)
                return EvaluateRangeFallback(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);

            string name = node.GetParent().GetName();
            int code;
            if (name == null)
                return EvaluateRangeFallback(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            // 47 ids are listed, so the parent name maps to a code from 0 to 46. Each case below
            // is a position in this list.
            if (rangeCodes == null)
                rangeCodes = BuildCodes(333990, 334006, 334024, 334050, 334062, 334070, 334080, 334088, 334102,
                    334120, 334138, 334152, 334168, 334184, 334198, 334216, 334238, 334254, 334282, 334302,
                    334334, 334358, 334394, 334404, 334416, 334436, 334460, 334476, 334496, 334516, 334534,
                    334544, 334566, 334582, 334596, 334614, 334634, 334648, 334664, 334674, 334686, 334696,
                    334708, 334718, 334724, 334730, 334736);
            if (!rangeCodes.TryGetValue(name, out code))
                return EvaluateRangeFallback(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);

            switch (code)
            {
                // Some codes return a reference object only when the range is a particular
                // argument of the function, found by comparing node identity with the parent's
                // children. Otherwise they break out to the fallback.
                case 7:
                    if (node.GetParent().GetChildren()[0] == node)
                        return MakeRange(firstRow, lastRow, firstColumn, lastColumn, sheet.SheetIndex());
                    break;
                case 8:
                case 9:
                case 10:
                    if (node.GetParent().GetChildren()[1] == node)
                        return MakeRange(firstRow, lastRow, firstColumn, lastColumn, sheet.SheetIndex());
                    break;
                case 11:
                    if (node.GetParent().GetChildren().Count > 2)
                    {
                        if (node.GetParent().GetChildren()[2] == node)
                            return MakeRange(firstRow, originalLastRow, firstColumn, originalLastColumn, sheet.SheetIndex());
                    }
                    break;
                // This code always returns a reference stamped with the engine's current version.
                case 12:
                    {
                        RangeReference range = MakeRange(firstRow, lastRow, firstColumn, lastColumn, sheet.SheetIndex());
                        range.Version = Context.GetEngine().GetVersion();
                        return range;
                    }
                case 13:
                case 14:
                case 15:
                    if (node.GetParent().GetChildren()[1] != node)
                    {
                        // For arguments other than the second, the range is cut at the sheet's
                        // last used row as reported by GetLastRow(0), so a whole-column reference
                        // does not run far past the data.
                        lastRow = sheet.SheetData().GetLastRow(0) < lastRow ? sheet.SheetData().GetLastRow(0) : lastRow;
                        return MakeRange(firstRow, lastRow, firstColumn, lastColumn, sheet.SheetIndex());
                    }
                    break;
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                    // Codes 16 to 21 always cut the range at the sheet's last used row, whichever
                    // argument it is.
                    return MakeRange(firstRow, sheet.SheetData().GetLastRow(0) < lastRow ? sheet.SheetData().GetLastRow(0) : lastRow, firstColumn, lastColumn, sheet.SheetIndex());
                case 22:
                    // Rows are stored from zero and reported from one. In an array formula cell,
                    // rows 4 to 6 give the column {5},{6},{7}; in any other cell only 5 is
                    // returned.
                    if (cell != null && cell.IsArrayFormulaCell())
                    {
                        object[][] rowNumbers = new object[lastRow - firstRow + 1][];
                        for (int index = 0; index < rowNumbers.Length; index++)
                            rowNumbers[index] = new object[] { (double)(firstRow + index + 1) };
                        return rowNumbers;
                    }
                    return (double)(firstRow + 1);
                case 23:
                    // The row count uses the ordered bounds, so rows 2 to 6 give 5 whichever way
                    // they were written.
                    return (double)(lastRow - firstRow + 1);
                case 24:
                    if (node.GetParent().GetChildren()[0] != node)
                        return MakeRange(firstRow, lastRow, firstColumn, lastColumn, sheet.SheetIndex());
                    break;
                case 0:
                    return (double)(firstColumn + 1);
                case 1:
                    return (double)(lastColumn - firstColumn + 1);
                case 2:
                case 3:
                    return ErrorValue.Value;
                case 4:
                    {
                        // Array contexts break to the fallback. Otherwise a range is returned only
                        // when the parent's data starts with byte 34 and the grandparent is
                        // GPERCENT. Any other shape gives the value error.
                        if (isArray || (cell != null && cell.IsArrayFormulaCell()))
                            break;

                        FormulaNode parent = node.GetParent();
                        byte[] data = parent.GetData();
                        if (data[0] == 34 && parent.GetParent() != null)
                        {
                            FormulaNode outer = parent.GetParent();
                            string outerName;
                            if ((outerName = outer.GetName()) != null)
                            {
                                if (outerName == "GPERCENT")
                                {
                                    // When the parent has a second child and the range is that
                                    // child, control breaks to the fallback. Otherwise the range
                                    // is cut at the last used row.
                                    if (parent.GetChildren().Count < 2 || parent.GetChildren()[1] != node)
                                    {
                                        lastRow = sheet.SheetData().GetLastRow(0) < lastRow ? sheet.SheetData().GetLastRow(0) : lastRow;
                                        return MakeRange(firstRow, lastRow, firstColumn, lastColumn, sheet.SheetIndex());
                                    }
                                    break;
                                }
                            }
                        }
                        return ErrorValue.Value;
                    }
                // Folds the range to one logical value. Any zero number or false Boolean returns
                // false at once. Text and blanks are ignored. If no number or Boolean is seen, the
                // result is null; otherwise it is true.
                case 5:
                    {
                        for (int row = firstRow; row <= lastRow; row++)
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                Cell target = sheet.SheetData().FindCell(row, column);
                                if (target == null)
                                    continue;
                                object value = EvaluateCell(target);
                                if (value == null)
                                    continue;
                                if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                                {
                                    number = (double)value;
                                    // A magnitude below double.Epsilon can only be zero, so this
                                    // test finds an exact zero. Negative numbers count as true.
                                    if (!(Math.Abs(number) >= double.Epsilon))
                                        return false;
                                    empty = false;
                                }
                                if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                                {
                                    if (!(bool)value)
                                        return false;
                                    empty = false;
                                }
                            }
                        if (!empty)
                            return true;
                        return null;
                    }
                // The opposite fold returns true at the first non-zero number or true Boolean. It
                // returns null when no number or Boolean appears, and false when all of them were
                // zero or false.
                case 6:
                    {
                        for (int row = firstRow; row <= lastRow; row++)
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                Cell target = sheet.SheetData().FindCell(row, column);
                                if (target == null)
                                    continue;
                                object value = EvaluateCell(target);
                                if (value == null)
                                    continue;
                                if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                                {
                                    number = (double)value;
                                    if (!(Math.Abs(number) < double.Epsilon))
                                        return true;
                                    empty = false;
                                }
                                if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                                {
                                    if ((bool)value)
                                        return true;
                                    empty = false;
                                }
                            }
                        if (empty)
                            return null;
                        return false;
                    }
                // Code 25 returns the first error found in the range, while codes 26 to 30 treat
                // errors as zeros.
                case 25:
                    return CollectValueGrid(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, false);
                case 26:
                case 27:
                case 28:
                case 29:
                case 30:
                    return CollectValueGrid(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, true);
                case 31:
                    // The range is cut at the row reported by GetRowLevel for the sheet. If that
                    // row is above the first row, both bounds collapse to that single row.
                    if (lastRow > GetRowLevel(sheet.SheetIndex()))
                    {
                        lastRow = GetRowLevel(sheet.SheetIndex());
                        if (lastRow < firstRow)
                            firstRow = lastRow;
                    }
                    return CollectValueGrid(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, true);
                case 32:
                    return CollectNumberGrid(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                case 33:
                case 34:
                case 35:
                case 36:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                    if (lastRow > GetRowLevel(sheet.SheetIndex()))
                    {
                        lastRow = GetRowLevel(sheet.SheetIndex());
                        if (lastRow < firstRow)
                            firstRow = lastRow;
                    }

                    // After the same cut, these codes use the generic range result.
                    return EvaluateRangeFallback(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                case 42:
                case 43:
                case 44:
                case 45:
                    {
                        // These codes return a reference that carries the sheet object as well as
                        // its index, without a version stamp.
                        RangeReference range = MakeRange(firstRow, lastRow, firstColumn, lastColumn, sheet.SheetIndex());
                        range.Sheet = sheet;
                        return range;
                    }
                case 46:
                    if (node.GetParent().GetChildren()[1] == node)
                    {
                        RangeReference range = MakeRange(firstRow, lastRow, firstColumn, lastColumn, sheet.SheetIndex());
                        range.Sheet = sheet;
                        return range;
                    }
                    break;
                default:
                    break;
            }
            return EvaluateRangeFallback(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        /// <summary>
        /// Resolves a single-cell reference for the function node that is its parent. Depending on
        /// that parent it returns a one-cell RangeReference, a number derived from the position, or
        /// the cell's evaluated value. Calls that read the cell first make the formula cell a
        /// dependent of it through PropagateCell.
        /// </summary>
        private object EvaluateReference(FormulaNode node, Sheet sheet, Cell cell, int row, int column)
        {
            Cell target;
            object value;
            string name;
            int code;

            if (node != null && node.GetParent() != null && (name = node.GetParent().GetName()) != null)
            {
                if (referenceCodes == null)
                    referenceCodes = BuildCodes(333746, 333758, 333774, 333792, 333804, 333830, 333844,
                        333860, 333868, 333878, 333896, 333912, 333918);
                if (referenceCodes.TryGetValue(name, out code))
                {
                    switch (code)
                    {
                        case 10:
                        case 11:
                            {
                                RangeReference range = MakeRange(row, row, column, column, sheet.SheetIndex());
                                range.Version = Context.GetEngine().GetVersion();
                                range.Sheet = sheet;
                                return range;
                            }
                        case 12:
                            if (node.GetParent().GetChildren()[1] == node)
                            {
                                RangeReference range = MakeRange(row, row, column, column, sheet.SheetIndex());
                                range.Version = Context.GetEngine().GetVersion();
                                range.Sheet = sheet;
                                return range;
                            }
                            target = sheet.SheetData().GetCell(row, column, false);
                            PropagateCell(cell, target);
                            // Blank cells give null, not their evaluated value, so callers can
                            // tell an empty cell from one holding a value.
                            if (target.GetKind() == CellType.Blank)
                                return null;
                            return EvaluateCell(target);
                        case 0:
                            if (node.GetParent().GetChildren()[1] == node)
                                return MakeRange(row, row, column, column, sheet.SheetIndex());
                            target = sheet.SheetData().GetCell(row, column, false);
                            PropagateCell(cell, target);
                            if (target.GetKind() == CellType.Blank)
                                return null;
                            return EvaluateCell(target);
                        case 1:
                            // The column number is reported from one, so column index 2 gives 3.
                            return (double)(column + 1);
                        case 2:
                        case 3:
                            return 1d;
                        case 4:
                            // Unlike the other branches, this one evaluates blank cells as well
                            // instead of returning null for them.
                            target = sheet.SheetData().GetCell(row, column, false);
                            PropagateCell(cell, target);
                            return EvaluateCell(target);
                        case 5:
                        case 6:
                            target = sheet.SheetData().GetCell(row, column, false);
                            PropagateCell(cell, target);
                            // Returns 0 for an empty value. Under GSET_BLANK, any other value
                            // gives 1. Otherwise only a double gives 1, and text, Booleans and
                            // errors give 0.
                            value = EvaluateCell(target);
                            if (value == null)
                                return 0d;
                            if (node.GetParent().GetName() == "GSET_BLANK")
                                return 1d;
                            if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                                return 1d;
                            return 0d;
                        case 7:
                            // Under MQUOTE, a reference that is not the first argument becomes a
                            // versioned one-cell range.
                            if (node.GetParent().GetParent() != null && node.GetParent().GetChildren()[0] != node && node.GetParent().GetParent().GetName() == "MQUOTE")
                            {
                                RangeReference range = MakeRange(row, row, column, column, sheet.SheetIndex());
                                range.Version = Context.GetEngine().GetVersion();
                                range.Sheet = sheet;
                                return range;
                            }
                            // FindCell can return null for a cell that is not stored. That case
                            // gives null before any dependency is recorded.
                            target = sheet.SheetData().FindCell(row, column);
                            if (target == null)
                                return null;
                            PropagateCell(cell, target);
                            return EvaluateCell(target);
                        case 8://行数
                            return (double)(row+1);
                        case 9:
                            target = sheet.SheetData().GetCell(row, column, false);
                            PropagateCell(cell, target);
                            if (target.GetKind() == CellType.Blank)
                                return null;
                            return EvaluateCell(target);
                    }
                }
            }
            // The generic path used when the parent has no name or its name is not in the table.
            target = sheet.SheetData().GetCell(row, column, false);
            PropagateCell(cell, target);
            if (target.GetKind() == CellType.Blank)
                return null;
            value = EvaluateCell(target);
            // A dirty formula cell was read by a formula cell that is still clean. The reader is
            // marked dirty and queued for a second pass, so it is worked out again after the cell
            // it depends on.
            if (this.isDirty && target.IsFormula() && target.IsDirty() && cell != null && !cell.IsDirty())
            {
                // The key is the owning workbook's name, "!", and the cell address. A second entry
                // for the same cell replaces the map entry, but it is still appended to
                // pendingEntries.
                string key = cell.GetSheet().GetOwner().Name() + "!" + cell.GetAddress();
                AnalysisState state = new AnalysisState();
                state.Formula = Context.GetEngine().GetParser().ParseFormula(cell);
                state.Depth = 1;
                state.Value = cell.GetValueForFormat();
                state.Resolved = false;
                // The position is the current size of dependencyMap, so queued states follow the
                // entries already in that map.
                state.Position = this.dependencyMap.Count;
                state.TargetCell = cell;
                cell.SetDirty(true);
                GetPendingMap()[key] = state;
                this.pendingEntries.Add(state);
            }
            return value;
        }
        /// <summary>
        /// Reads the rectangle as a strict grid of numbers; the grid is indexed by offset from the
        /// first row and column. Rows missing from the row store are skipped and stay zero. Within
        /// a stored row, a missing cell, an empty value, or any value that is neither a number nor
        /// a date makes the whole result the value error. An error value is returned unchanged.
        /// </summary>
        private object CollectNumberGrid(FormulaNode node, Sheet sheet, Cell cell, int firstRow, int lastRow, int firstColumn,
             int lastColumn)
        {
            double[][] grid = new double[lastRow - firstRow + 1][];
            for (int index = 0; index <= lastRow - firstRow; index++)
                grid[index] = new double[lastColumn - firstColumn + 1];

            for (int row = firstRow; row <= lastRow; row++)
            {
                EventList cells = sheet.SheetData().Rows().GetRow(row);
                if (cells == null)
                    continue;
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    Cell target = cells.TryFindEvent(column);
                    if (target == null)
                        return ErrorValue.Value;
                    object value = EvaluateCell(target);
                    if (value == null) return ErrorValue.Value;
                    if (value is ErrorValue)
                        return value;
                    switch (Type.GetTypeCode(value.GetType()))
                    {
                        case TypeCode.Double:
                            grid[row - firstRow][column - firstColumn] = (double)value;
                            break;
                        case TypeCode.DateTime:
                            grid[row - firstRow][column - firstColumn] = SpreadsheetUtils.DateToDouble((DateTime)value, Context.GetOptions().Date1904()); //减1899年12月30号的日期会更接近excel
                            break;
                        default:
                            return ErrorValue.Value;
                    }
                }
            }
            return grid;
        }
        /// <summary>
        /// Reads the rectangle as a grid of doubles. Missing rows, missing cells and any value that
        /// is not a double all become 0. When ignoreErrors is false, the first error value met, in
        /// row then column order, is returned in place of the grid.
        /// </summary>
        private object CollectValueGrid(FormulaNode node, Sheet sheet, Cell cell, int firstRow, int lastRow, int firstColumn,
             int lastColumn, bool ignoreErrors)
        {
            double[][] grid = new double[lastRow - firstRow + 1][];
            for (int index = 0; index <= lastRow - firstRow; index++)
                grid[index] = new double[lastColumn - firstColumn + 1];

            for (int row = firstRow; row <= lastRow; row++)
            {
                EventList cells = sheet.SheetData().Rows().GetRow(row);
                if (cells == null)
                    continue;
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    Cell target = cells.TryFindEvent(column);
                    if (target == null)
                        continue;
                    object value = EvaluateCell(target);
                    if (!ignoreErrors && value is ErrorValue)
                        return value;
                    if (value is double)
                        grid[row - firstRow][column - firstColumn] = (double)value;
                    else
                        grid[row - firstRow][column - firstColumn] = 0;
                }
            }
            return grid;
        }
        /// <summary>
        /// Makes the formula cell a dependent of the cell it read, so that a change to the target
        /// marks the formula for recalculation. This happens only in CalculationMode.Normal.
        /// </summary>
        internal void PropagateCell(Cell cell, Cell target)
        {
            if (ahle == CalculationMode.Normal)
            {
                target.AddDependent(cell);
            }
        }
    }
}
