/*
 * Evaluates a group of spreadsheet functions for the formula evaluator: text formatting, date
 * arithmetic and date parts, working-day counts, cash-flow sums and yields, rounding, and a few
 * finance and distribution calls. Each method takes a function node and the cell being computed,
 * evaluates the node's children through EvaluateNode, coerces them with shared helpers, and
 * returns a double, DateTime, string, jagged array or error object. An error object produced by an
 * argument is usually returned unchanged as the function's result. A wrong argument count makes
 * several methods throw a FormulaException built from the sheet name and cell address. Conversions
 * between DateTime values and serial numbers all read the workbook's 1904-date-system flag from
 * Context, so the same cell can give different dates under the two systems.
 */
namespace Formulas5
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;

    internal partial class FormulaEvaluator
    {
        /// <summary>
        /// Walks the node's children in order and appends one entry per child to each of values,
        /// texts and rules, so the three lists can be read with the same index. A node whose
        /// children list is null adds nothing to any list.
        /// </summary>
        private void CollectArgumentValues(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, ArrayList values, ArrayList texts, App.Collections.RuleCollection rules)
        {
            if (node.GetChildren() != null)
            {
                for (int i = 0; i < node.GetChildren().Count; i++)
                {
                    App.Charting.Expressions.FormulaNode child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[i];
                    object item = this.EvaluateNode(child, cell);
                    // An error result is stored as its code text from ErrorCodeText, so values
                    // holds a string rather than the error object itself.
                    if ((item != null) && (item is bcm.ErrorValue))
                    {
                        item = Conversion.EnumConverter.ErrorCodeText((bcm.ErrorValue) item);
                    }
                    values.Add(item);
                    StringBuilder builder = new StringBuilder();
                    // The child is rendered back to formula text relative to this cell's row and
                    // column, so relative references read as they would from this cell.
                    this.Context.Worksheets().GetFormulaDecoder().Render(builder, child, cell.GetRow(), cell.GetColumn(), false);
                    texts.Add(builder.ToString());
                    if (child.GetData() != null)
                    {
                        // The count is taken before decoding so the code can tell whether
                        // ReadFieldValue added anything to rules; when it added nothing, a null is
                        // added so this argument still has its own entry.
                        int count = rules.Count;
                        // The child's whole data array is passed, from index 0 to its last index,
                        // together with the cell's position, sheet and sheet name.
                        Serialization2.PayloadCodec.ReadFieldValue(child.GetData(), 0, child.GetData().Length - 1, cell.GetRow(), cell.GetColumn(), this.Context.Worksheets(), cell.GetSheet(), rules, false, null, cell.GetSheet().Sheet().Name());
                        if (rules.Count == count)
                        {
                            rules.AddItem(null);
                        }
                    }
                    else
                    {
                        // A child without data still gets a null entry, keeping rules in step with
                        // values and texts.
                        rules.AddItem(null);
                    }
                }
            }
        }

        /// <summary>
        /// Formats the first argument as text using the second argument as the format. Exactly two
        /// arguments are required, or a FormulaException is thrown. The value is evaluated and
        /// coerced before the format, so an error in the value is returned even when the format is
        /// empty or an error too.
        /// </summary>
        private object EvaluateText(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            if ((node.GetChildren() == null) || (node.GetChildren().Count != 2))
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ValueError, Config2.FeatureFlags.atbh(340890) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(340932) + cell.GetAddress());
            }
            App.Charting.Expressions.FormulaNode child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[0];
            object value = this.EvaluateNode(child, cell);
            // An empty first argument is treated as the number 0, so it is formatted like a zero
            // rather than as empty text.
            if (value == null)
            {
                value = 0.0;
            }
            else if (value is bcm.ErrorValue)
            {
                return value;
            }
            // isNumber records whether the value is formatted as a number or as a date; it decides
            // both the date-token conversion and the decimal-separator normalization below.
            bool isNumber = true;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Double:
                    break;

                // A boolean returns one of two fixed strings at once, and the format argument is
                // never evaluated.
                case TypeCode.Boolean:
                    if ((bool) value)
                    {
                        return Config2.FeatureFlags.atbh(340938);
                    }
                    return Config2.FeatureFlags.atbh(340876);

                case TypeCode.DateTime:
                    isNumber = false;
                    break;

                case TypeCode.String:
                {
                    string input = (string) value;
                    // Text is parsed with the context settings; text that parses to nothing is
                    // returned unchanged without formatting. A parsed value keeps isNumber true
                    // unless its kind is Date.
                    Results.ParseResult parsed = Configuration.SettingsResolver.TryGetCachedValue(input, this.Context.GetSettings());
                    if (parsed == null)
                    {
                        return input;
                    }
                    value = parsed.GetValue();
                    isNumber = parsed.GetKind() != Cells4.CellKind.Date;
                    break;
                }

                // Any type not listed above is returned as its ToString text, and the format
                // argument is not evaluated.
                default:
                    return value.ToString();
            }
            child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[1];
            object formatValue = this.EvaluateNode(child, cell);
            // An empty format argument gives empty text, even for a valid value.
            if (formatValue == null)
            {
                return "";
            }
            if (formatValue is bcm.ErrorValue)
            {
                return formatValue;
            }
            string format = null;
            // A string format is used as is and a numeric one as its ToString text; a boolean
            // format gives a value error, and any other type returns the format's own text as the
            // result.
            switch (Type.GetTypeCode(formatValue.GetType()))
            {
                case TypeCode.String:
                    format = (string) formatValue;
                    break;

                case TypeCode.Double:
                    format = formatValue.ToString();
                    break;

                case TypeCode.Boolean:
                    return bcm.ErrorValue.Value;

                default:
                    return formatValue.ToString();
            }
            // Only formats that match the date-token pattern (case-insensitive) trigger the
            // serial-to-date conversion; other formats leave the value as it is.
            if (Regex.IsMatch(format, App.Formatting4.NumberFormatter.DateTokenPattern, RegexOptions.IgnoreCase))
            {
                if (isNumber)
                {
                    // For these two formats the result is the number of whole hours, a number
                    // rather than text: the value is multiplied by 24 and truncated toward zero.
                    // For example, 1.75 gives 42.
                    if ((format != null) && ((format == Config2.FeatureFlags.atbh(340856)) || (format == Config2.FeatureFlags.atbh(340866))))
                    {
                        return (double) (int) (((double) value) * 24.0);
                    }
                    // A negative serial number cannot become a date and gives a value error.
                    if (((double) value) < 0.0)
                    {
                        return bcm.ErrorValue.Value;
                    }
                    // The serial number becomes a DateTime under the workbook's date system, and
                    // from here the value is formatted as a date.
                    value = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate((double) value, this.Context.GetSettings().Is1904DateSystem());
                    isNumber = false;
                }
            }
            if (isNumber)
            {
                // Only numeric formatting normalizes the decimal separator in the format to the
                // context settings; date formats are passed on as they are.
                format = Configuration.SettingsResolver.NormalizeDecimalSeparator(format, this.Context.GetSettings());
            }
            // The value and the final format are handed to ReadStoredValue, and its text, as an
            // object, is the result.
            return Configuration.SettingsResolver.ReadStoredValue(value, format, this.Context.GetSettings()).TextAsObject();
        }

        /// <summary>
        /// Flattens a values range and a dates range into two parallel double arrays and passes
        /// them with a guess to YieldSolver.CalculateYield. The argument count is not checked; two
        /// children are read and a third, when present, supplies the guess. The guess stays 0.1
        /// unless the third argument evaluates to a double; a null or any other type leaves the
        /// default.
        /// </summary>
        private object EvaluateMatrixPair(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            object values = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell);
            object dates = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell);
            double guess = 0.1;
            if (node.GetChildren().Count == 3)
            {
                object guessValue = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[2], cell);
                if (guessValue != null)
                {
                    TypeCode code = Type.GetTypeCode(guessValue.GetType());
                    if (code == TypeCode.Double)
                    {
                        guess = (double) guessValue;
                    }
                }
            }
            // Both ranges and the guess are evaluated before this check, so an empty values or
            // dates argument gives NotAvailable.
            if ((values == null) || (dates == null))
            {
                return bcm.ErrorValue.NotAvailable;
            }
            // When values is not an array, an error in it is passed through; otherwise an array of
            // dates gives a Number error and a scalar one gives NotAvailable.
            if (!(values is Array))
            {
                if (values is bcm.ErrorValue)
                {
                    return values;
                }
                if (dates is Array)
                {
                    return bcm.ErrorValue.Number;
                }
                return bcm.ErrorValue.NotAvailable;
            }
            // Values is an array but dates is not: an error in dates is passed through, and any
            // other scalar gives a Number error.
            if (!(dates is Array))
            {
                if (dates is bcm.ErrorValue)
                {
                    return dates;
                }
                return bcm.ErrorValue.Number;
            }
            Array valueRows = (Array) values;
            // The column count comes from the first row and is used for every row. Cells are
            // stored row-major at (i * columnCount) + j, so with 2 rows of 3, row 1 column 2 lands
            // at index 5.
            int rowCount = valueRows.Length;
            Array valueRow = (Array) valueRows.GetValue(0);
            int columnCount = valueRow.Length;
            double[] valueArray = new double[rowCount * columnCount];
            for (int i = 0; i < rowCount; i++)
            {
                valueRow = (Array) valueRows.GetValue(i);
                for (int j = 0; j < columnCount; j++)
                {
                    object item = valueRow.GetValue(j);
                    // An empty cell is skipped and leaves 0.0 at its position, since a new double
                    // array starts filled with zeros.
                    if (item == null)
                    {
                        continue;
                    }
                    switch (Type.GetTypeCode(item.GetType()))
                    {
                        case TypeCode.Double:
                            valueArray[(i * columnCount) + j] = (double) item;
                            break;

                        // Dates become serial numbers under the workbook's date system; any other
                        // type, such as text or a boolean, gives a value error for the whole call.
                        case TypeCode.DateTime:
                            valueArray[(i * columnCount) + j] = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime) item, this.Context.GetSettings().Is1904DateSystem());
                            break;

                        default:
                            return bcm.ErrorValue.Value;
                    }
                }
            }
            Array dateRows = (Array) dates;
            // The dates range must have the same row count and first-row width as the values
            // range, or the result is a Number error.
            if (dateRows.Length != rowCount)
            {
                return bcm.ErrorValue.Number;
            }
            Array dateRow = (Array) dateRows.GetValue(0);
            if (dateRow.Length != columnCount)
            {
                return bcm.ErrorValue.Number;
            }
            // dateArray has the same length and layout as valueArray, so each value and its date
            // share an index.
            double[] dateArray = new double[valueArray.Length];
            for (int k = 0; k < rowCount; k++)
            {
                dateRow = (Array) dateRows.GetValue(k);
                for (int m = 0; m < columnCount; m++)
                {
                    object item = dateRow.GetValue(m);
                    if (item == null)
                    {
                        continue;
                    }
                    switch (Type.GetTypeCode(item.GetType()))
                    {
                        case TypeCode.Double:
                            dateArray[(k * columnCount) + m] = (double) item;
                            break;

                        case TypeCode.DateTime:
                            dateArray[(k * columnCount) + m] = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime) item, this.Context.GetSettings().Is1904DateSystem());
                            break;

                        default:
                            return bcm.ErrorValue.Value;
                    }
                }
            }
            // The solver gets both arrays, with zeros where cells were empty, and its result is
            // returned directly.
            Solvers.YieldSolver solver = new Solvers.YieldSolver();
            return solver.CalculateYield(valueArray, dateArray, guess);
        }

        /// <summary>
        /// Computes a discounted sum from a rate, a values range and a dates range through
        /// NormalMath.DiscountedSum. Each argument is evaluated in order, and an error in an
        /// earlier one is returned before a later one is looked at. The rate goes through
        /// ConvertToDouble; anything other than a double, such as an error, is returned as the
        /// result.
        /// </summary>
        private object EvaluateArrayPairs(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            object rateValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(rateValue is double))
            {
                return rateValue;
            }
            double rate = (double) rateValue;
            object values = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell);
            // Errors in values are returned before the array check, so an error argument is not
            // turned into a Number error.
            if ((values != null) && (values is bcm.ErrorValue))
            {
                return values;
            }
            object dates = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[2], cell);
            if ((dates != null) && (dates is bcm.ErrorValue))
            {
                return dates;
            }
            ArrayList valueList = new ArrayList();
            ArrayList dateList = new ArrayList();
            // Values must be an array; a scalar, including an empty argument, gives a Number
            // error.
            if (!(values is Array))
            {
                return bcm.ErrorValue.Number;
            }
            Array valueRows = (Array) values;
            if (dates is Array)
            {
                Array dateRows = (Array) dates;
                // Row counts must match (Number error otherwise) and so must the widths of the
                // first rows (value error otherwise).
                if (valueRows.Length != dateRows.Length)
                {
                    return bcm.ErrorValue.Number;
                }
                Array valueRow = (Array) valueRows.GetValue(0);
                Array dateRow = (Array) dateRows.GetValue(0);
                if (valueRow.Length != dateRow.Length)
                {
                    return bcm.ErrorValue.Value;
                }
                // Each row is read to its own length, and the date in the same position is paired
                // with each value, so valueList and dateList grow together.
                for (int i = 0; i < valueRows.Length; i++)
                {
                    valueRow = (Array) valueRows.GetValue(i);
                    dateRow = (Array) dateRows.GetValue(i);
                    for (int j = 0; j < valueRow.Length; j++)
                    {
                        object item = valueRow.GetValue(j);
                        // Unlike EvaluateMatrixPair, an empty value or date cell here gives a
                        // value error instead of being skipped.
                        if (item == null)
                        {
                            return bcm.ErrorValue.Value;
                        }
                        item = App.Formulas3.FormulaHelpers.ConvertToDouble(item, this.Context.GetSettings().Is1904DateSystem());
                        if (!(item is double))
                        {
                            return item;
                        }
                        valueList.Add(item);
                        object date = dateRow.GetValue(j);
                        if (date == null)
                        {
                            return bcm.ErrorValue.Value;
                        }
                        date = App.Formulas3.FormulaHelpers.ConvertToDouble(date, this.Context.GetSettings().Is1904DateSystem());
                        if (!(date is double))
                        {
                            return date;
                        }
                        // Dates are floored to whole days, dropping any time of day; for example,
                        // 45000.75 becomes 45000.
                        dateList.Add(Math.Floor((double) date));
                    }
                }
            }
            else
            {
                // A scalar dates argument is converted as a single date and, unlike range dates,
                // is not floored.
                object date = App.Formulas3.FormulaHelpers.ConvertToDouble(dates, this.Context.GetSettings().Is1904DateSystem());
                if (!(date is double))
                {
                    return date;
                }
                dateList.Add(date);
                // With a single date, the values range must be exactly one row, or the result is a
                // Number error.
                if (valueRows.Length != 1)
                {
                    return bcm.ErrorValue.Number;
                }
                Array valueRow = (Array) valueRows.GetValue(0);
                // Only a one-cell row adds a value; a wider row adds none, so the lists passed on
                // then hold one date and no values.
                if (valueRow.Length == 1)
                {
                    object item = App.Formulas3.FormulaHelpers.ConvertToDouble(valueRow.GetValue(0), this.Context.GetSettings().Is1904DateSystem());
                    if (!(item is double))
                    {
                        return item;
                    }
                    valueList.Add(item);
                }
            }
            // The rate and the two lists, values and dates, are passed on, and the helper's result
            // is returned as is.
            return FinancialFunctions.NormalMath.DiscountedSum(rate, valueList, dateList);
        }

        /// <summary>
        /// Returns a fraction of a year between two dates under a day-count basis chosen by the
        /// optional third argument, which defaults to 0. Two or three arguments are required, or a
        /// FormulaException is thrown. Each basis puts the earlier date first, so the result does
        /// not depend on argument order and is never negative for valid dates.
        /// </summary>
        private object EvaluateYearFrac(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            if (((node.GetChildren() == null) || (node.GetChildren().Count < 2)) || (node.GetChildren().Count > 3))
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ValueError, Config2.FeatureFlags.atbh(340950) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(340992) + cell.GetAddress());
            }
            App.Charting.Expressions.FormulaNode child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[0];
            object startValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode(child, cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(startValue is double))
            {
                return startValue;
            }
            // Both dates are floored to whole days before any count, so times of day never change
            // the result.
            double start = Math.Floor((double) startValue);
            child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[1];
            object endValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode(child, cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(endValue is double))
            {
                return endValue;
            }
            double end = Math.Floor((double) endValue);
            int basis = 0;
            if (node.GetChildren().Count == 3)
            {
                child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[2];
                object basisValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode(child, cell), this.Context.GetSettings().Is1904DateSystem());
                if (!(basisValue is double))
                {
                    return basisValue;
                }
                // The basis is truncated to an int, so 1.9 selects basis 1.
                basis = (int) Conversions2.ValueConverter.ToDouble(basisValue);
            }
            switch (basis)
            {
                // Basis 0 uses Days360 with its flag false, divided by 360; equal dates give 0.
                case 0:
                    if (start < end)
                    {
                        return (Calc.Dates.DateFunctions.Days360(start, end, false, this.Context.GetSettings().Is1904DateSystem()) / 360.0);
                    }
                    if (start > end)
                    {
                        return (Calc.Dates.DateFunctions.Days360(end, start, false, this.Context.GetSettings().Is1904DateSystem()) / 360.0);
                    }
                    return 0.0;

                // Basis 1 divides the actual day count by the average year length that
                // AverageYearLength gives for the range.
                case 1:
                    if (start < end)
                    {
                        return (end - start) / Calc.Dates.DateFunctions.AverageYearLength(start, end, this.Context.GetSettings().Is1904DateSystem());
                    }
                    if (start > end)
                    {
                        return (start - end) / Calc.Dates.DateFunctions.AverageYearLength(end, start, this.Context.GetSettings().Is1904DateSystem());
                    }
                    return 0.0;

                // Basis 2 divides actual days by 360; 90 days give 0.25.
                case 2:
                    return (Math.Abs((double) (start - end)) / 360.0);

                // Basis 3 divides actual days by 365; 73 days give 0.2.
                case 3:
                    return (Math.Abs((double) (start - end)) / 365.0);

                // Basis 4 matches basis 0 except that Days360 gets its flag as true.
                case 4:
                    if (start < end)
                    {
                        return (Calc.Dates.DateFunctions.Days360(start, end, true, this.Context.GetSettings().Is1904DateSystem()) / 360.0);
                    }
                    if (start > end)
                    {
                        return (Calc.Dates.DateFunctions.Days360(end, start, true, this.Context.GetSettings().Is1904DateSystem()) / 360.0);
                    }
                    return 0.0;

                // Any other basis, including a negative one, gives a Number error.
                default:
                    return bcm.ErrorValue.Number;
            }
        }

        /// <summary>
        /// Returns a weekday number for a date under a numbering type from the optional second
        /// argument. One or two arguments are required, or a FormulaException is thrown. The day
        /// comes from .NET DayOfWeek, where Sunday is 0 and Saturday is 6.
        /// </summary>
        private object EvaluateWeekday(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            if (((node.GetChildren() == null) || (node.GetChildren().Count < 1)) || (node.GetChildren().Count > 2))
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ValueError, Config2.FeatureFlags.atbh(340998) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(341040) + cell.GetAddress());
            }
            object value = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell);
            // ConvertToNumber is called with true; only an error result is checked, and the value
            // is then used as a double serial number.
            value = App.Formulas3.FormulaHelpers.ConvertToNumber(this.Context, value, true);
            if (value is bcm.ErrorValue)
            {
                return value;
            }
            int day = (int) App.Spreadsheet3.SpreadsheetUtils.DoubleToDate((double) value, this.Context.GetSettings().Is1904DateSystem()).DayOfWeek;
            if (node.GetChildren().Count > 1)
            {
                value = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell);
                value = App.Formulas3.FormulaHelpers.ConvertToNumber(this.Context, value, true);
                if (value is bcm.ErrorValue)
                {
                    return value;
                }
                // The type is truncated to an int; any type not handled below, including 1, falls
                // through to the default numbering.
                int type = (int) Conversions2.ValueConverter.ToDouble(value);
                switch (type)
                {
                    // Type 2 numbers Monday 1 through Sunday 7.
                    case 2:
                        if (day == 0)
                        {
                            return 7.0;
                        }
                        return (double) day;

                    // Type 3 numbers Monday 0 through Sunday 6.
                    case 3:
                        day--;
                        if (day < 0)
                        {
                            return 6.0;
                        }
                        return (double) day;

                    // For types 11 to 16, (type % 10) - 1 is the DayOfWeek that gets number 1,
                    // from Monday (11) to Saturday (16). The shift is subtracted, and results at
                    // or below zero wrap by 7. With type 13, Wednesday (3) becomes 1 and Tuesday
                    // (2) becomes 0, then 7.
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                        day -= (type % 10) - 1;
                        if (day <= 0)
                        {
                            day += 7;
                        }
                        return (double) day;
                }
            }
            // Default numbering is Sunday 1 through Saturday 7.
            return (double) (day + 1);
        }

        /// <summary>
        /// Evaluates a single argument node, not a function node, to a DateTime under the
        /// workbook's date system. An empty argument becomes the date for serial 0. Errors, whether
        /// from the node or from ConvertToNumber, are returned as they are, so callers must check
        /// for an error before casting.
        /// </summary>
        private object EvaluateDateValue(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            object value = this.EvaluateNode(node, cell);
            if (value == null)
            {
                return App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(0.0, this.Context.GetSettings().Is1904DateSystem());
            }
            if (value is bcm.ErrorValue)
            {
                return value;
            }
            value = App.Formulas3.FormulaHelpers.ConvertToNumber(this.Context, value, false);
            if (value is bcm.ErrorValue)
            {
                return value;
            }
            return App.Spreadsheet3.SpreadsheetUtils.DoubleToDate((double) value, this.Context.GetSettings().Is1904DateSystem());
        }

        /// <summary>
        /// Evaluates a single argument node to a number: empty gives 0.0, and an error is returned
        /// unchanged. The ConvertToNumber result is returned without a check, so it may itself be
        /// an error that callers test for.
        /// </summary>
        private object EvaluateNumber(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            object value = this.EvaluateNode(node, cell);
            if (value == null)
            {
                return 0.0;
            }
            if (value is bcm.ErrorValue)
            {
                return value;
            }
            return App.Formulas3.FormulaHelpers.ConvertToNumber(this.Context, value, false);
        }

        /// <summary>
        /// Computes a date offset from a start date; functionName is compared with three fixed
        /// strings to choose between adding months, adding workdays, or adding workdays with a
        /// weekend code. An unmatched name returns null. The start date is evaluated first, so its
        /// error is returned whatever the name is.
        /// </summary>
        private object EvaluateDateSpan(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, string functionName)
        {
            object startValue = this.EvaluateDateValue((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell);
            if (startValue is bcm.ErrorValue)
            {
                return startValue;
            }
            DateTime start = (DateTime) startValue;
            object value;
            if (functionName == Config2.FeatureFlags.atbh(341046))
            {
                value = this.EvaluateNumber((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell);
                if (value is bcm.ErrorValue)
                {
                    return value;
                }
                // Months are truncated toward zero, and DateTime.AddMonths moves to the last valid
                // day when needed, so January 31 plus one month gives the last day of February.
                int months = (int) Conversions2.ValueConverter.ToDouble(value);
                return start.AddMonths(months);
            }
            if (functionName == Config2.FeatureFlags.atbh(341060))
            {
                value = this.EvaluateNumber((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell);
                if (value is bcm.ErrorValue)
                {
                    return value;
                }
                // The day count is truncated toward zero before being passed on.
                int days = (int) Conversions2.ValueConverter.ToDouble(value);
                DateTime[] holidays = null;
                // An optional third argument is converted by ToDateArray, and an error from that
                // conversion is returned; without it, holidays stays null.
                if (node.GetChildren().Count >= 3)
                {
                    value = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[2], cell);
                    value = App.Formulas3.FormulaHelpers.ToDateArray(value, cell, this.Context.GetSettings().Is1904DateSystem());
                    if (value is bcm.ErrorValue)
                    {
                        return value;
                    }
                    holidays = (DateTime[]) value;
                }
                // The start date, day count and holidays, possibly null, are passed to
                // cow.DateFunctions.AddWorkdays, whose result is returned.
                return cow.DateFunctions.AddWorkdays(start, days, holidays);
            }
            if (functionName == Config2.FeatureFlags.atbh(341078))
            {
                value = this.EvaluateNumber((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell);
                if (value is bcm.ErrorValue)
                {
                    return value;
                }
                int days = (int) Conversions2.ValueConverter.ToDouble(value);
                // The weekend code defaults to 1. A number is passed on as an Int32 and any other
                // non-empty value as its text.
                object weekend = 1;
                if (node.GetChildren().Count >= 3)
                {
                    value = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[2], cell);
                    if (value is double)
                    {
                        weekend = Conversions2.ValueConverter.DoubleToInt32((double) value);
                    }
                    else if (value != null)
                    {
                        weekend = value.ToString();
                    }
                }
                DateTime[] holidays = null;
                // In this branch the holidays argument is the fourth child, since the third is the
                // weekend code.
                if (node.GetChildren().Count >= 4)
                {
                    value = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[3], cell);
                    value = App.Formulas3.FormulaHelpers.ToDateArray(value, cell, this.Context.GetSettings().Is1904DateSystem());
                    if (value is bcm.ErrorValue)
                    {
                        return value;
                    }
                    holidays = (DateTime[]) value;
                }
                return cow.DateFunctions.WorkdaysByWeekendCode(start, days, weekend, holidays);
            }
            // No branch matched functionName.
            return null;
        }

        /// <summary>
        /// Counts working days between two dates, choosing between a plain form and a weekend-code
        /// form by comparing node.GetName() with two fixed strings. Both dates are evaluated and
        /// checked before the name, so an error in either is returned even when no name matches,
        /// and an unmatched name returns null.
        /// </summary>
        private object EvaluateWorkingDays(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            object startValue = this.EvaluateDateValue((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell);
            if (startValue is bcm.ErrorValue)
            {
                return startValue;
            }
            object endValue = this.EvaluateDateValue((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell);
            if (endValue is bcm.ErrorValue)
            {
                return endValue;
            }
            DateTime start = (DateTime) startValue;
            DateTime end = (DateTime) endValue;
            object value;
            string name = node.GetName();
            if (name == Config2.FeatureFlags.atbh(341106))
            {
                DateTime[] holidays = null;
                // The optional third argument supplies holidays through ToDateArray; an error from
                // that conversion is returned.
                if (node.GetChildren().Count >= 3)
                {
                    value = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[2], cell);
                    value = App.Formulas3.FormulaHelpers.ToDateArray(value, cell, this.Context.GetSettings().Is1904DateSystem());
                    if (value is bcm.ErrorValue)
                    {
                        return value;
                    }
                    holidays = (DateTime[]) value;
                }
                // Unlike the EvaluateDateSpan helpers, this call also receives the
                // 1904-date-system flag.
                return cow.DateFunctions.Networkdays(start, end, holidays, this.Context.GetSettings().Is1904DateSystem());
            }
            if (name == Config2.FeatureFlags.atbh(341132))
            {
                // The weekend code defaults to 1 and is converted as in EvaluateDateSpan: an Int32
                // for numbers, text for any other non-empty value.
                object weekend = 1;
                if (node.GetChildren().Count >= 3)
                {
                    value = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[2], cell);
                    if (value is double)
                    {
                        weekend = Conversions2.ValueConverter.DoubleToInt32((double) value);
                    }
                    else if (value != null)
                    {
                        weekend = value.ToString();
                    }
                }
                // In this form the holidays argument is the fourth child, after the weekend code.
                DateTime[] holidays = null;
                if (node.GetChildren().Count >= 4)
                {
                    value = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[3], cell);
                    value = App.Formulas3.FormulaHelpers.ToDateArray(value, cell, this.Context.GetSettings().Is1904DateSystem());
                    if (value is bcm.ErrorValue)
                    {
                        return value;
                    }
                    holidays = (DateTime[]) value;
                }
                return cow.DateFunctions.NetworkdaysByWeekendCode(start, end, weekend, holidays, this.Context.GetSettings().Is1904DateSystem());
            }
            // Neither name matched.
            return null;
        }

        /// <summary>
        /// Returns a week number for a date. One or two arguments are required, or a
        /// FormulaException is thrown. The optional type defaults to 1 and is truncated to an int;
        /// it is passed to WeekNumber along with the DateTime made under the workbook's date
        /// system.
        /// </summary>
        private object EvaluateWeekOfYear(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            if (((node.GetChildren() == null) || (node.GetChildren().Count < 1)) || (node.GetChildren().Count > 2))
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ValueError, Config2.FeatureFlags.atbh(341168) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(341210) + cell.GetAddress());
            }
            object value = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell);
            value = App.Formulas3.FormulaHelpers.ConvertToNumber(this.Context, value, true);
            if (value is bcm.ErrorValue)
            {
                return value;
            }
            DateTime date = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate((double) value, this.Context.GetSettings().Is1904DateSystem());
            int type = 1;
            if (node.GetChildren().Count > 1)
            {
                value = this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell);
                value = App.Formulas3.FormulaHelpers.ConvertToNumber(this.Context, value, true);
                if (value is bcm.ErrorValue)
                {
                    return value;
                }
                type = (int) Conversions2.ValueConverter.ToDouble(value);
            }
            return cow.DateFunctions.WeekNumber(date, type);
        }

        /// <summary>
        /// Applies DatePart with the given part to one argument, or to every cell of an array
        /// argument. Exactly one argument is required, or a FormulaException is thrown. A null or
        /// scalar argument is passed straight to DatePart, so DatePart also receives empty input.
        /// </summary>
        private object EvaluateArrayMap(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, int part)
        {
            if ((node.GetChildren() == null) || (node.GetChildren().Count != 1))
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ValueError, Config2.FeatureFlags.atbh(341216) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(341258) + cell.GetAddress());
            }
            App.Charting.Expressions.FormulaNode child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[0];
            object value = this.EvaluateNode(child, cell);
            if ((value == null) || !(value is Array))
            {
                return cow.DateFunctions.DatePart(part, value, this.Context.GetSettings());
            }
            Array rows = (Array) value;
            object row = rows.GetValue(0);
            // The result has one row per input row, and every row gets the width of the first row,
            // or 1 when the first row is not an array.
            object[][] result = new object[rows.Length][];
            int width = 1;
            if (row is Array)
            {
                width = ((Array) row).Length;
            }
            for (int i = 0; i < rows.Length; i++)
            {
                result[i] = new object[width];
                row = rows.GetValue(i);
                // A null row leaves its result row filled with nulls.
                if (row != null)
                {
                    if (row is Array)
                    {
                        Array items = (Array) row;
                        for (int j = 0; j < items.Length; j++)
                        {
                            result[i][j] = cow.DateFunctions.DatePart(part, items.GetValue(j), this.Context.GetSettings());
                        }
                    }
                    else
                    {
                        // A row that is a scalar fills only column 0 of its result row.
                        result[i][0] = cow.DateFunctions.DatePart(part, row, this.Context.GetSettings());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Rounds a number to a number of decimals and returns it as text, with group separators
        /// unless the third argument is true. One to three arguments are required, or a
        /// FormulaException is thrown. The decimals default to 2 when the second argument is
        /// missing or empty.
        /// </summary>
        private object EvaluateRound2(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            if (((node.GetChildren() == null) || (node.GetChildren().Count < 1)) || (node.GetChildren().Count > 3))
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ValueError, Config2.FeatureFlags.atbh(341286) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(341328) + cell.GetAddress());
            }
            App.Charting.Expressions.FormulaNode child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[0];
            object value = this.EvaluateNode(child, cell);
            // Only an error result is checked; the converted value is then used as a double.
            value = App.Formulas3.FormulaHelpers.ConvertToDouble(value, this.Context.GetSettings().Is1904DateSystem());
            if (value is bcm.ErrorValue)
            {
                return value;
            }
            object decimalsValue;
            if (node.GetChildren().Count > 1)
            {
                child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[1];
                decimalsValue = this.EvaluateNode(child, cell);
                if (decimalsValue != null)
                {
                    decimalsValue = App.Formulas3.FormulaHelpers.ConvertToDouble(decimalsValue, this.Context.GetSettings().Is1904DateSystem());
                    if (decimalsValue is bcm.ErrorValue)
                    {
                        return decimalsValue;
                    }
                }
                else
                {
                    decimalsValue = 2.0;
                }
            }
            else
            {
                decimalsValue = 2.0;
            }
            // Decimals are truncated to an int; negative decimals give a factor below 1, so the
            // number is rounded to tens, hundreds and so on.
            int decimals = (int) Conversions2.ValueConverter.ToDouble(decimalsValue);
            double factor = Math.Pow(10.0, (double) decimals);
            double number = (double) value;
            double rounded;
            // Adding or subtracting 0.5 before Truncate rounds halves away from zero: 1.25 with
            // one decimal gives Truncate(13.0) / 10 = 1.3, and -1.25 gives -1.3.
            if (number > 0.0)
            {
                rounded = Math.Truncate((number * factor) + 0.5) / factor;
            }
            else
            {
                rounded = Math.Truncate((number * factor) - 0.5) / factor;
            }
            // A third argument that is empty makes the whole result null; a boolean sets noCommas,
            // and any other type leaves grouping on.
            bool noCommas = false;
            if (node.GetChildren().Count == 3)
            {
                child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[2];
                object flag = this.EvaluateNode(child, cell);
                if (flag == null)
                {
                    return null;
                }
                if (flag is bool)
                {
                    noCommas = (bool) flag;
                }
            }
            if (noCommas)
            {
                // Without grouping, the rounded number uses the default ToString form of the
                // current culture, with no fixed count of decimals.
                return rounded.ToString();
            }
            // The pattern uses the invariant group and decimal placeholders, which .NET renders
            // with the current culture's separators, and one placeholder per decimal. Zero or
            // negative decimals produce a pattern with no decimal part.
            StringBuilder builder = new StringBuilder(Config2.FeatureFlags.atbh(341264) + "," + Config2.FeatureFlags.atbh(341270));
            if (decimals > 0)
            {
                builder.Append(".");
                for (int i = 0; i < decimals; i++)
                {
                    builder.Append(Config2.FeatureFlags.atbh(341280));
                }
            }
            return rounded.ToString(builder.ToString());
        }

        /// <summary>
        /// Rounds a number toward zero to a multiple of the significance. Exactly two arguments are
        /// required, or a FormulaException is thrown. An empty number gives 0.0.
        /// </summary>
        private object EvaluateFloor(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            if (node.GetChildren().Count != 2)
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ValueError, Config2.FeatureFlags.atbh(341334) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(341376) + cell.GetAddress());
            }
            App.Charting.Expressions.FormulaNode child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[0];
            object value = this.EvaluateNode(child, cell);
            if (value == null)
            {
                return 0.0;
            }
            value = App.Formulas3.FormulaHelpers.ConvertToDouble(value, this.Context.GetSettings().Is1904DateSystem());
            if (value is bcm.ErrorValue)
            {
                return value;
            }
            // A zero number is returned before the significance is evaluated, so an empty, zero or
            // error significance never affects it.
            if (((double) value) == 0.0)
            {
                return value;
            }
            child = (App.Charting.Expressions.FormulaNode) node.GetChildren()[1];
            object significanceValue = this.EvaluateNode(child, cell);
            if (significanceValue == null)
            {
                // An empty significance counts as zero and gives a division-by-zero error.
                return bcm.ErrorValue.DivisionByZero;
            }
            significanceValue = App.Formulas3.FormulaHelpers.ConvertToDouble(significanceValue, this.Context.GetSettings().Is1904DateSystem());
            if (significanceValue is bcm.ErrorValue)
            {
                return significanceValue;
            }
            double number = (double) value;
            double significance = (double) significanceValue;
            if (significance == 0.0)
            {
                return bcm.ErrorValue.DivisionByZero;
            }
            // A number and significance with opposite signs give a Number error; for example, 5
            // with -2 has a negative product.
            if ((number * significance) < 0.0)
            {
                return bcm.ErrorValue.Number;
            }
            // Math.Truncate rounds toward zero, and the sign check above makes both inputs share
            // a sign, so the result moves toward zero. For example, 7.5 with 2 gives Truncate(3.75)
            // × 2 = 6, and -7.5 with -2 gives -6.
            return (Math.Truncate(number / significance) * significance);
        }

        /// <summary>
        /// Reads a rate, a period count and a payment, plus an optional present value (default 0)
        /// and an optional type (default 0), and returns FinancialFunctions2.FutureValue of them.
        /// Three to five arguments are required, or a FormulaException is thrown. Arguments are
        /// converted in order, and the first one that is not a double is returned, so later
        /// arguments are not evaluated.
        /// </summary>
        private object EvaluateDepreciation(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            int count = (node.GetChildren() != null) ? node.GetChildren().Count : 0;
            if (((node.GetChildren() == null) || (count < 3)) || (count > 5))
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ValueError, Config2.FeatureFlags.atbh(341382) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(341424) + cell.GetAddress());
            }
            object rateValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(rateValue is double))
            {
                return rateValue;
            }
            double rate = (double) rateValue;
            object periodsValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(periodsValue is double))
            {
                return periodsValue;
            }
            double periods = (double) periodsValue;
            object paymentValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[2], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(paymentValue is double))
            {
                return paymentValue;
            }
            double payment = (double) paymentValue;
            double presentValue = 0.0;
            if (count > 3)
            {
                object value = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[3], cell), this.Context.GetSettings().Is1904DateSystem());
                if (!(value is double))
                {
                    return value;
                }
                presentValue = (double) value;
            }
            double type = 0.0;
            if (count > 4)
            {
                object value = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[4], cell), this.Context.GetSettings().Is1904DateSystem());
                if (value is double)
                {
                    type = (double) value;
                    // Any nonzero type becomes 1, so 2 or -1 are treated like 1.
                    if (type != 0.0)
                    {
                        type = 1.0;
                    }
                }
                else
                {
                    return value;
                }
            }
            return Finance.FinancialFunctions2.FutureValue(rate, periods, payment, presentValue, type);
        }

        /// <summary>
        /// Converts three required arguments and an optional fourth to doubles and returns
        /// DistributionFunctions.ChiSquareQuantile of them. Three or four arguments are required,
        /// or a FormulaException is thrown. The fourth becomes a bool that is true for any nonzero
        /// number and false when omitted. The first argument that is not a double is returned
        /// unchanged.
        /// </summary>
        private object EvaluateAnnuity(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            int count = (node.GetChildren() != null) ? node.GetChildren().Count : 0;
            if (((node.GetChildren() == null) || (count < 3)) || (count > 4))
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ValueError, Config2.FeatureFlags.atbh(341430) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(341472) + cell.GetAddress());
            }
            object firstValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(firstValue is double))
            {
                return firstValue;
            }
            double first = (double) firstValue;
            object secondValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(secondValue is double))
            {
                return secondValue;
            }
            double second = (double) secondValue;
            object thirdValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[2], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(thirdValue is double))
            {
                return thirdValue;
            }
            double third = (double) thirdValue;
            bool flag = false;
            if (count > 3)
            {
                object flagValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[3], cell), this.Context.GetSettings().Is1904DateSystem());
                if (!(flagValue is double))
                {
                    return flagValue;
                }
                flag = ((double) flagValue) != 0.0;
            }
            return Analytics.Distributions.DistributionFunctions.ChiSquareQuantile(first, second, third, flag);
        }

        /// <summary>
        /// Converts exactly three arguments, in order, to doubles and returns
        /// DistributionFunctions.WeibullQuantile(probability, alpha, beta). Any other count throws
        /// a FormulaException, and the first argument that does not convert to a double is returned
        /// unchanged as the result.
        /// </summary>
        private object EvaluateLinearDepreciation(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            if ((node.GetChildren() == null) || (node.GetChildren().Count != 3))
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ValueError, Config2.FeatureFlags.atbh(341478) + cell.GetSheet().Sheet().Name() + Config2.FeatureFlags.atbh(341520) + cell.GetAddress());
            }
            object probabilityValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[0], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(probabilityValue is double))
            {
                return probabilityValue;
            }
            double probability = (double) probabilityValue;
            object alphaValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[1], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(alphaValue is double))
            {
                return alphaValue;
            }
            double alpha = (double) alphaValue;
            object betaValue = App.Formulas3.FormulaHelpers.ConvertToDouble(this.EvaluateNode((App.Charting.Expressions.FormulaNode) node.GetChildren()[2], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(betaValue is double))
            {
                return betaValue;
            }
            double beta = (double) betaValue;
            return Analytics.Distributions.DistributionFunctions.WeibullQuantile(probability, alpha, beta);
        }
    }
}
