/*
 * Evaluates a position lookup: it evaluates a lookup value, a range and an optional match type
 * from a formula node's children, then returns the 1-based position of the matching entry as a
 * double, or an error value. EvaluateLookup normalises the inputs and trims a sheet range to its
 * used rows, and MatchValue then picks the direction to scan and dispatches on the lookup value's
 * type. MatchString binary-searches for the approximate modes and scans linearly for exact text,
 * while MatchNumber always scans linearly. Both read entries through ReadValue, which evaluates
 * cell entries lazily and stores the results back into the shared value array.
 */
using App.Charting.Expressions;
using App.Formulas3;
using App.Spreadsheet3;
using ask;
using bcm;
using Evaluation2;
using Metadata7;
using Spreadsheet3;
using System;
namespace af
{
    internal class FormulaEvaluator
    {
        /// <summary>
        /// The wrapped evaluator evaluates child nodes and cells and builds range values; the
        /// workbook supplies sheets and the date-system setting.
        /// </summary>
        private Formulas5.FormulaEvaluator evaluator;
        private Workbook2 workbook;

        internal FormulaEvaluator(Formulas5.FormulaEvaluator evaluator, Workbook2 workbook)
        {
            this.evaluator = evaluator;
            this.workbook = workbook;
        }

        /// <summary>
        /// Children are the lookup value, the range, and optionally the match type, which defaults
        /// to 1. A null lookup value counts as 0, and an error is returned at once, before the
        /// range is evaluated.
        /// </summary>
        internal object EvaluateLookup(FormulaNode node, Cell cell)
        {
            object lookupValue = evaluator.EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
            if (lookupValue == null)
            {
                lookupValue = 0.0;
            }
            else
            {
                if (lookupValue is ErrorValue)
                    return lookupValue;
                // Dates become serial numbers under the workbook's date system, so they compare
                // against numeric cells.
                if (lookupValue is DateTime)
                    lookupValue = SpreadsheetUtils.DateToDouble((DateTime)lookupValue, workbook.GetSettings().Is1904DateSystem());
            }
            int matchType = 1;
            if (node.GetChildren().Count == 3)
            {
                object typeValue = FormulaHelpers.ConvertToDouble(evaluator.EvaluateNode((FormulaNode)node.GetChildren()[2], cell), workbook.GetSettings().Is1904DateSystem());
                if (!(typeValue is double))
                    return typeValue;
                // The type is truncated, then reduced to its sign: 2.7 becomes 2 and then 1, -3
                // becomes -1, and -0.5 truncates to 0, giving exact matching. A value that does
                // not convert to a double is returned as the result.
                matchType = (int)(double)typeValue;
                if (matchType < 0)
                    matchType = -1;
                else if (matchType > 0)
                    matchType = 1;
            }
            int firstRow = 0;
            int lastRow = 0;
            int firstColumn = 0;
            int lastColumn = 0;
            object rangeValue = evaluator.EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
            object[][] values;
            if (rangeValue is RangeReference)
            {
                RangeReference range = (RangeReference)rangeValue;
                Sheet sheet = workbook.Worksheets().GetSheet(range.ahki);
                firstRow = range.ahkk.RowStart;
                firstColumn = range.ahkk.ColumnStart;
                lastColumn = range.ahkk.ColumnEnd;
                lastRow = range.ahkk.RowEnd;
                int lastUsedRow = sheet.SheetData().GetLastUsedRow();
                // A sheet with no used rows has nothing to match.
                if (lastUsedRow == -1)
                    return ErrorValue.NotAvailable;
                // For an exact match over one column, the end is cut to the row FindLastMatch
                // returns for that column, but never below firstRow; a result of -1 gives
                // NotAvailable.
                if (matchType == 0 && firstColumn == lastColumn)
                {
                    lastUsedRow = evaluator.FindLastMatch(sheet.SheetIndex(), firstColumn);
                    if (lastUsedRow == -1)
                        return ErrorValue.NotAvailable;
                    if (lastUsedRow < firstRow)
                        lastUsedRow = firstRow;
                    if (lastRow > lastUsedRow)
                        lastRow = lastUsedRow;
                }
                else if (lastRow > lastUsedRow)
                {
                    // For a whole-column approximate match, the end is rounded up to a power of
                    // two minus one. With a last used row of 1000: log2 of 1001 is about 9.97, the ceiling
                    // is 10, 2^10 is 1024, giving 1023. A last used row of 0 gives 0, and the
                    // check below keeps the end at or above firstRow.
                    if (firstRow == 0 && lastRow == 1048575 && matchType != 0)
                    {
                        double rounded = Math.Pow(2.0, Math.Ceiling(Math.Log((double)lastUsedRow + 1.0, 2.0)));
                        lastUsedRow = (int)rounded - 1;
                    }
                    lastRow = lastUsedRow;
                    if (firstRow > lastRow)
                        lastRow = firstRow;
                }
                // BuildRangeResult's ahkx value is used as a jagged array indexed by row and then
                // column, counted from firstRow and firstColumn.
                values = (object[][])evaluator.BuildRangeResult(sheet.SheetIndex(), firstRow, firstColumn, lastRow, lastColumn, true, true, false).ahkx;
            }
            else
            {
                // A value that is not a reference must already be a jagged array; its bounds come
                // from its size, and its first row must exist to supply the column count.
                if (!(rangeValue is object[][]))
                    return ErrorValue.NotAvailable;
                values = (object[][])rangeValue;
                firstRow = 0;
                lastRow = values.Length - 1;
                firstColumn = 0;
                lastColumn = values[0].Length - 1;
            }
            return MatchValue(lookupValue, values, firstRow, lastRow, firstColumn, lastColumn, matchType);
        }

        /// <summary>
        /// Chooses the line to search and the index range, then turns the 0-based hit into a
        /// 1-based position.
        /// </summary>
        private object MatchValue(object lookupValue, object[][] values, int firstRow, int lastRow, int firstColumn, int lastColumn, int matchType)
        {
            if (lookupValue == null)
                lookupValue = 0.0;
            if (lookupValue is ErrorValue)
                return lookupValue;
            bool byRows = true;
            int line = 0;
            int start = 0;
            int end = lastRow - firstRow;
            // The assignment inside the condition runs only for a single-row range: byRows becomes
            // false when that row spans several columns, so the search runs across row 0. Every
            // other shape, one cell included, is searched down column 0, up to lastRow - firstRow.
            if (firstRow == lastRow && !(byRows = lastColumn == firstColumn))
            {
                line = 0;
                start = 0;
                end = lastColumn - firstColumn;
            }
            object result = ErrorValue.Unsupported;
            switch (Type.GetTypeCode(lookupValue.GetType()))
            {
                case TypeCode.String:
                    result = MatchString((string)lookupValue, values, start, end, line, byRows, matchType);
                    break;
                case TypeCode.Double:
                    result = MatchNumber((double)lookupValue, values, start, end, line, byRows, matchType);
                    break;
                case TypeCode.DateTime:
                    result = MatchNumber(SpreadsheetUtils.DateToDouble((DateTime)lookupValue, workbook.GetSettings().Is1904DateSystem()), values, start, end, line, byRows, matchType);
                    break;
                default:
                    // Other non-array values, such as booleans, are matched by their ToString
                    // text.
                    if (!(lookupValue is Array))
                    {
                        result = MatchString(lookupValue.ToString(), values, start, end, line, byRows, matchType);
                        break;
                    }
                    // An array lookup value is matched element by element, giving a jagged array
                    // of 1-based positions with the same shape. Null rows and null elements stay
                    // null, and the first non-numeric result, such as NotAvailable, becomes the
                    // result of the whole call.
                    Array rows = (Array)lookupValue;
                    object[][] matches = new object[rows.Length][];
                    for (int row = 0; row < rows.Length; row++)
                    {
                        Array rowValues = (Array)rows.GetValue(row);
                        if (rowValues == null)
                            continue;
                        matches[row] = new object[rowValues.Length];
                        for (int column = 0; column < rowValues.Length; column++)
                        {
                            object item = rowValues.GetValue(column);
                            if (item == null)
                                continue;
                            switch (Type.GetTypeCode(item.GetType()))
                            {
                                case TypeCode.Double:
                                    result = MatchNumber((double)item, values, start, end, line, byRows, matchType);
                                    break;
                                case TypeCode.DateTime:
                                    result = MatchNumber(SpreadsheetUtils.DateToDouble((DateTime)item, workbook.GetSettings().Is1904DateSystem()), values, start, end, line, byRows, matchType);
                                    break;
                                case TypeCode.String:
                                    result = MatchString((string)item, values, start, end, line, byRows, matchType);
                                    break;
                            }
                            if (!(result is double))
                                return result;
                            matches[row][column] = (double)result + 1.0;
                        }
                    }
                    return matches;
            }
            // Adding 1 makes the position 1-based: a hit at index 0 returns 1.
            if (result is double)
                return (double)result + 1.0;
            return result;
        }

        /// <summary>
        /// Reads the entry at index on the search line: values[index][line] when byRows is set,
        /// otherwise values[line][index], with a missing row or entry giving null. A Cell entry is
        /// evaluated and its value written back into the array, so repeated probes during a binary
        /// search evaluate each cell once.
        /// </summary>
        private object ReadValue(object[][] values, int index, int line, bool byRows)
        {
            object item = null;
            if (byRows)
            {
                if (values[index] != null && values[index][line] != null)
                {
                    item = values[index][line];
                    if (item is Cell)
                    {
                        item = evaluator.EvaluateCell((Cell)item);
                        values[index][line] = item;
                    }
                }
            }
            else if (values[line] != null && values[line][index] != null)
            {
                item = values[line][index];
                if (item is Cell)
                {
                    item = evaluator.EvaluateCell((Cell)item);
                    values[line][index] = item;
                }
            }
            return item;
        }

        /// <summary>
        /// Text is compared case-insensitively by upper-casing both sides. Match types -1 and 1
        /// binary-search between start and end, so the entries must be sorted, descending for -1
        /// and ascending for 1, while type 0 scans from the start. The result is a 0-based index as
        /// a double, or NotAvailable.
        /// </summary>
        private object MatchString(string lookupText, object[][] values, int start, int end, int line, bool byRows, int matchType)
        {
            int found = -1;
            string upper = lookupText.ToUpper();
            object item;
            string text;
            int comparison;
            switch (matchType)
            {
                // For -1, an entry that sorts after the lookup text becomes a candidate and the
                // search moves right, so the result is the last entry still greater than or equal
                // to the text in descending data.
                case -1:
                    {
                        int middle = -1;
                        while (start <= end)
                        {
                            middle = (start + end) / 2;
                            item = ReadValue(values, middle, line, byRows);
                            // An empty probe gives no direction, so the right half is searched
                            // first and then the left, each by a recursive call; if both fail, the
                            // candidate found so far is returned.
                            if (item == null)
                            {
                                object result = MatchString(upper, values, middle + 1, end, line, byRows, matchType);
                                if (result is ErrorValue)
                                    result = MatchString(upper, values, start, middle - 1, line, byRows, matchType);
                                if (result is ErrorValue && found != -1)
                                    return (double)found;
                                return result;
                            }
                            text = item.ToString().ToUpper();
                            comparison = upper.CompareTo(text);
                            // On an exact hit, the scan moves forward over following entries equal
                            // to the text, skipping empty ones, so the last of a run of duplicates
                            // is returned.
                            if (comparison == 0)
                            {
                                found = middle;
                                for (int index = middle + 1; index <= end; index++)
                                {
                                    item = ReadValue(values, index, line, byRows);
                                    if (item != null)
                                    {
                                        text = item.ToString().ToUpper();
                                        if (!(text == upper))
                                            return (double)found;
                                        found = index;
                                    }
                                }
                                return (double)found;
                            }
                            if (comparison < 0)
                            {
                                found = middle;
                                start = middle + 1;
                            }
                            else
                            {
                                end = middle - 1;
                            }
                        }
                        if (found != -1)
                            return (double)found;
                        return ErrorValue.NotAvailable;
                    }
                case 0:
                    // Exact text matching is a linear scan that returns the first index for which
                    // CompareLike gives 0, using the original lookup text rather than the
                    // upper-cased copy.
                    for (int index = start; index <= end; index++)
                    {
                        item = ReadValue(values, index, line, byRows);
                        if (item != null)
                        {
                            text = item.ToString();
                            if (i.TextComparer.CompareLike(lookupText, text, true) == 0)
                                return (double)index;
                        }
                    }
                    return ErrorValue.NotAvailable;
                // For 1, an entry that sorts before the lookup text becomes a candidate. With
                // APPLE, BANANA, CHERRY, DATE and lookup C: middle 1 is BANANA, below C, so 1 is
                // kept and start becomes 2; middle 2 is CHERRY, above C, so end becomes 1 and the
                // loop ends with index 1, later returned as position 2.
                case 1:
                    {
                        int middle = -1;
                        while (start <= end)
                        {
                            middle = (start + end) / 2;
                            item = ReadValue(values, middle, line, byRows);
                            if (item == null)
                            {
                                object result = MatchString(upper, values, middle + 1, end, line, byRows, matchType);
                                if (result is ErrorValue)
                                    result = MatchString(upper, values, start, middle - 1, line, byRows, matchType);
                                if (result is ErrorValue && found != -1)
                                    return (double)found;
                                return result;
                            }
                            text = item.ToString().ToUpper();
                            comparison = upper.CompareTo(text);
                            if (comparison == 0)
                            {
                                found = middle;
                                for (int index = middle + 1; index <= end; index++)
                                {
                                    item = ReadValue(values, index, line, byRows);
                                    if (item != null)
                                    {
                                        text = item.ToString().ToUpper();
                                        if (!(text == upper))
                                            return (double)found;
                                        found = index;
                                    }
                                }
                                return (double)found;
                            }
                            if (comparison > 0)
                            {
                                found = middle;
                                start = middle + 1;
                            }
                            else
                            {
                                end = middle - 1;
                            }
                        }
                        if (found != -1)
                            return (double)found;
                        return ErrorValue.NotAvailable;
                    }
                default:
                    return ErrorValue.NotAvailable;
            }
        }

        /// <summary>
        /// Numbers are always scanned linearly from start, whatever the match type, skipping empty
        /// and non-numeric entries after dates are turned into serial numbers. Equality needs a
        /// difference below double.Epsilon, the smallest positive double, so only identical values
        /// match.
        /// </summary>
        private object MatchNumber(double lookupNumber, object[][] values, int start, int end, int line, bool byRows, int matchType)
        {
            int found = -1;
            int index = start;
            for (; index <= end; index++)
            {
                object item = ReadValue(values, index, line, byRows);
                if (item == null)
                    continue;
                if (item is DateTime)
                    item = SpreadsheetUtils.DateToDouble((DateTime)item, workbook.GetSettings().Is1904DateSystem());
                if (!(item is double))
                    continue;
                double number = (double)item;
                if (Math.Abs(lookupNumber - number) < double.Epsilon)
                {
                    // Types -1 and 0 return the first equal entry; type 1 walks on over the
                    // following equal entries, ignoring non-numbers between them, and returns the
                    // last of them.
                    if (matchType != 1)
                        return (double)index;
                    found = index;
                    for (index++; index <= end; index++)
                    {
                        item = ReadValue(values, index, line, byRows);
                        if (item is DateTime)
                            item = SpreadsheetUtils.DateToDouble((DateTime)item, workbook.GetSettings().Is1904DateSystem());
                        if (item != null && item is double)
                        {
                            if (!(Math.Abs(lookupNumber - (double)item) < double.Epsilon))
                                return (double)found;
                            found = index;
                        }
                    }
                    return (double)found;
                }
                // For approximate types the scan stops at the first entry past the lookup value
                // and returns the previous candidate. With ascending 1, 3, 5, 7 and lookup 4 under
                // type 1, indexes 0 and 1 become candidates, 5 stops the scan, and index 1 is
                // returned, later as position 2. Under type -1 each entry still greater than or
                // equal to the lookup value becomes the candidate.
                switch (matchType)
                {
                    case -1:
                        if (!(lookupNumber <= number))
                        {
                            if (found == -1)
                                return ErrorValue.NotAvailable;
                            return (double)found;
                        }
                        found = index;
                        break;
                    case 1:
                        if (!(lookupNumber >= number))
                        {
                            if (found == -1)
                                return ErrorValue.NotAvailable;
                            return (double)found;
                        }
                        found = index;
                        break;
                }
            }
            // Reaching the end keeps the last candidate for approximate types; an exact search
            // that found no equal value gives NotAvailable.
            if (matchType != 0 && found != -1)
                return (double)found;
            return ErrorValue.NotAvailable;
        }
    }
}
