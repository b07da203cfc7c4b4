/*
 * Implements worksheet functions as handlers on the evaluator's partial class. Each handler
 * receives a function node and the cell being computed. It evaluates the node's child arguments
 * through EvaluateNode and coerces them to numbers, vectors or matrices. It then either returns an
 * ErrorValue early or passes the numbers to a date, statistics, regression or finance helper.
 * Numeric conversion passes the workbook's 1904-date-system setting, so text dates and serials
 * agree with the workbook. ToMatrix and ToVector are shared converters for the correlation and
 * regression handlers.
 */
namespace Formulas5
{
    using System;
    using System.Collections;
    using App.Charting.Expressions;
    using App.Formulas3;
    using App.Records2;
    using App.Spreadsheet;
    using App.Spreadsheet3;
    using Arrays;
    using bcm;
    using Calc.Math;
    using Codes3;
    using Config2;
    using Conversions2;
    using Errors2;
    using Evaluation2;
    using Finance;
    using Geometry3;
    using Statistics;

    internal partial class FormulaEvaluator
    {
        /// <summary>
        /// Returns a boxed bool telling whether the first argument is a reference. When the
        /// argument carries token bytes, the first byte settles the answer, except for unlisted
        /// codes, which fall back to evaluation. Without token bytes, the argument is evaluated and
        /// the result's type decides.
        /// </summary>
        private object ValidateReferenceArgument(FormulaNode node, Cell cell)
        {
            FormulaNode argument = (FormulaNode)node.GetChildren()[0];
            byte[] data = argument.GetData();
            // An argument with no token bytes cannot be classified by its first byte, so its
            // evaluated value is used instead.
            if (data == null || data.Length == 0)
            {
                object value = EvaluateNode(argument, cell);
                if (value == null)
                {
                    // A null result, such as an empty argument, never counts as a reference.
                    return false;
                }
                if (value is string)
                {
                    // For a string result, the answer depends only on the argument's name matching
                    // a fixed lookup string, not on the string's content.
                    return argument.GetName() == FeatureFlags.atbh(344196);
                }
                if (value is Extent)
                {
                    return true;
                }
                // Any other non-null, non-Extent value is judged by comparing the argument's name
                // with a second lookup string.
                return argument.GetName() == FeatureFlags.atbh(344210);
            }
            // The leading token byte selects a fixed answer for the listed codes. Codes not listed
            // are evaluated in the default branch.
            switch (data[0])
            {
                case 22:
                case 23:
                case 28:
                case 29:
                case 30:
                case 31:
                case 32:
                case 64:
                case 96:
                    return false;
                case 35:
                case 67:
                case 99:
                    {
                        // An empty named-item collection gives false before the record number is
                        // read or looked up.
                        if (Context.Worksheets().GetNamedItems().Count == 0)
                        {
                            return false;
                        }
                        // Bytes 1 and 2 hold a record number that counts from 1, so it is shifted
                        // down to a zero-based index for GetAt. BitConverter reads them in the
                        // machine's byte order.
                        ushort recordNumber = BitConverter.ToUInt16(data, 1);
                        PokemonRecord record = Context.Worksheets().GetNamedItems().GetAt(recordNumber - 1);
                        int[] locations = record.GetLocationIndices(0, 0, false);
                        // The named record counts as a reference only when GetLocationIndices
                        // returns an array. A null array gives false.
                        if (locations != null)
                        {
                            return true;
                        }
                        return false;
                    }
                case 36:
                case 37:
                case 44:
                case 45:
                case 58:
                case 59:
                case 68:
                case 69:
                case 76:
                case 77:
                case 90:
                case 91:
                case 100:
                case 101:
                case 108:
                case 109:
                case 122:
                case 123:
                    return true;
                default:
                    {
                        // Unlisted codes are evaluated, and only an Extent counts. Numbers,
                        // strings, error values and null all give false.
                        object evaluated = EvaluateNode(argument, cell);
                        if (evaluated == null)
                        {
                            return false;
                        }
                        if (evaluated is Extent)
                        {
                            return true;
                        }
                        return false;
                    }
            }
        }

        /// <summary>
        /// Returns true only when the argument evaluates to null. An empty string, a zero or an
        /// error value all give false, because each is a non-null object.
        /// </summary>
        private object IsBlank(FormulaNode node, Cell cell)
        {
            FormulaNode argument = (FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if (value == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a date written as text to a whole-day serial number. A null argument gives 0.0
        /// and an error argument is passed through unchanged. A number or any other non-string
        /// value gives #VALUE!. The text is read with DateTime.Parse under the current culture,
        /// converted to a serial in the workbook's date system, then floored.
        /// </summary>
        private object ToWholeDays(FormulaNode node, Cell cell)
        {
            FormulaNode argument = (FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if (value == null)
            {
                return 0.0;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.String)
            {
                string text = (string)value;
                try
                {
                    DateTime date = DateTime.Parse(text);
                    // Flooring drops the time of day. A text that converts to serial 45000.75
                    // returns 45000.
                    double serial = Math.Floor(SpreadsheetUtils.DateToDouble(date, Context.GetSettings().Is1904DateSystem()));
                    // A serial of zero or below is rejected with #VALUE!. Unparsable text reaches
                    // the catch block and gets the same error.
                    if (serial <= 0.0)
                    {
                        return ErrorValue.Value;
                    }
                    return serial;
                }
                catch
                {
                    return ErrorValue.Value;
                }
            }
            return ErrorValue.Value;
        }

        /// <summary>
        /// Uses the same input rules as ToWholeDays: null gives 0.0, errors pass through, and
        /// non-strings, unparsable text and non-positive serials give #VALUE!. The difference is
        /// that it returns only the fractional part of the serial, the time of day as a share of
        /// one day.
        /// </summary>
        private object ToTimeFraction(FormulaNode node, Cell cell)
        {
            FormulaNode argument = (FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if (value == null)
            {
                return 0.0;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.String)
            {
                string text = (string)value;
                try
                {
                    DateTime date = DateTime.Parse(text);
                    double serial = SpreadsheetUtils.DateToDouble(date, Context.GetSettings().Is1904DateSystem());
                    if (serial <= 0.0)
                    {
                        return ErrorValue.Value;
                    }
                    // Subtracting the truncated whole part leaves the fraction. For example,
                    // 45000.75 - 45000 = 0.75, which is 18:00. The int cast truncates toward zero,
                    // but the serial is already known to be positive here, so this matches
                    // flooring.
                    return serial - (int)serial;
                }
                catch
                {
                    return ErrorValue.Value;
                }
            }
            return ErrorValue.Value;
        }

        /// <summary>
        /// Takes a start date, an end date and a unit string, and returns
        /// cow.DateFunctions.DateDifference in the workbook's date system. Each date goes through
        /// ConvertToDouble, and any non-double result is returned as is. Because of that, the end
        /// date is not evaluated when the start date fails.
        /// </summary>
        private object EvaluateTextFormat(FormulaNode node, Cell cell)
        {
            object startValue = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
            if (!(startValue is double))
            {
                return startValue;
            }
            double startDate = (double)startValue;
            object endValue = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
            if (!(endValue is double))
            {
                return endValue;
            }
            double endDate = (double)endValue;
            object unit = EvaluateNode((FormulaNode)node.GetChildren()[2], cell);
            // The unit must evaluate to a string. Null gives #NUM!, and so does any other type,
            // including a number.
            if (unit == null)
            {
                return ErrorValue.Number;
            }
            if (!(unit is string))
            {
                return ErrorValue.Number;
            }
            return cow.DateFunctions.DateDifference(startDate, endDate, (string)unit, Context.GetSettings().Is1904DateSystem());
        }

        /// <summary>
        /// Evaluates exactly three arguments in order, replacing each null with 0.0. It stops at
        /// the first error value, so later arguments are not evaluated.
        /// </summary>
        private object EvaluateArrayArguments(FormulaNode node, Cell cell)
        {
            object[] arguments = new object[3];
            for (int index = 0; index < 3; index++)
            {
                FormulaNode argument = (FormulaNode)node.GetChildren()[index];
                arguments[index] = EvaluateNode(argument, cell);
                if (arguments[index] == null)
                {
                    arguments[index] = 0.0;
                }
                else if (arguments[index] is ErrorValue)
                {
                    return arguments[index];
                }
            }
            // The grid path needs two things: the cell must hold an array formula, and all three
            // values must be jagged object arrays. A mix, such as one grid and two numbers, or
            // grids in a normal cell, goes to MakeDate instead.
            if (cell.IsArrayFormulaCell() && arguments[0] is object[][] && arguments[1] is object[][] && arguments[2] is object[][])
            {
                return cow.DateFunctions.BuildDateGrid(arguments, Context);
            }
            return cow.DateFunctions.MakeDate(arguments, Context);
        }

        /// <summary>
        /// Computes Days360 between two date serials. An optional third argument chooses the
        /// method. Any error from converting an argument is returned before Days360 is called.
        /// </summary>
        private object ComputeWithOptionalFlag(FormulaNode node, Cell cell)
        {
            object startValue = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
            if (!(startValue is double))
            {
                return startValue;
            }
            double startDate = (double)startValue;
            object endValue = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
            if (!(endValue is double))
            {
                return endValue;
            }
            double endDate = (double)endValue;
            bool european = false;
            if (node.GetChildren().Count > 2)
            {
                object flagValue = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem());
                if (!(flagValue is double))
                {
                    return flagValue;
                }
                // Only an exact 0 keeps the default method. A flag of 2 or -1 both select the
                // European method, as does 0.5.
                if ((double)flagValue != 0.0)
                {
                    european = true;
                }
            }
            return Calc.Dates.DateFunctions.Days360(startDate, endDate, european, Context.GetSettings().Is1904DateSystem());
        }

        /// <summary>
        /// Formats a number as text with a given count of decimals, defaulting to 2. A negative
        /// number is shown as its absolute value in parentheses instead of with a minus sign. More
        /// than 127 decimals gives #VALUE!, and negative decimals round to tens, hundreds and so
        /// on.
        /// </summary>
        private object FormatFixedDigits(FormulaNode node, Cell cell)
        {
            int decimals = 2;
            object value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
            if (value is ErrorValue)
            {
                return value;
            }
            double number = (double)value;
            if (node.GetChildren().Count == 2)
            {
                value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
                if (value is ErrorValue)
                {
                    return value;
                }
                // The int cast truncates toward zero, so 2.9 decimals become 2 and -1.5 become -1.
                decimals = (int)ValueConverter.ToDouble(value);
            }
            // The limit is checked after truncation, so 127.9 still passes as 127.
            if (decimals > 127)
            {
                return ErrorValue.Value;
            }
            bool negative = false;
            if (number < 0.0)
            {
                negative = true;
                number = Math.Abs(number);
            }
            if (decimals >= 0)
            {
                string format;
                if (decimals == 0)
                {
                    format = "";
                }
                else
                {
                    // Two decimals build the custom format ".00". Then 1234.567 becomes "1234.57"
                    // and -3.1 becomes "(3.10)". With no digit placeholder before the point, 0.5
                    // is written as ".50". The decimal separator follows the current culture.
                    format = "." + new string('0', decimals);
                }
                if (negative)
                {
                    return "(" + number.ToString(format) + ")";
                }
                return number.ToString(format);
            }
            // Negative decimals round to a power of ten. With decimals -2, 1234.5 becomes
            // Math.Floor(12.345 + 0.5) * 100, which is 1200.
            number = Math.Floor(number / Math.Pow(10, -decimals) + 0.5) * Math.Pow(10, -decimals);
            // The rounded value uses the default ToString. With decimals -2, the value -1234.5
            // becomes 1200 and is returned as "(1200)".
            if (negative)
            {
                return "(" + number.ToString() + ")";
            }
            return "" + number.ToString();
        }

        /// <summary>
        /// Evaluates a node and converts it to a jagged double matrix with ToNumberMatrix. A null
        /// result or any non-Array value, including a single number, gives null instead of a 1x1
        /// matrix. Callers treat null as no result.
        /// </summary>
        private double[][] ToMatrix(FormulaNode node, Cell cell)
        {
            object value = EvaluateNode(node, cell);
            if (value == null)
            {
                return null;
            }
            if (value is Array)
            {
                double[][] matrix = FormulaHelpers.ToNumberMatrix(value, Context.GetSettings().Is1904DateSystem());
                return matrix;
            }
            return null;
        }

        /// <summary>
        /// Evaluates a node and flattens the value to a double array with FlattenToNumbers. A null
        /// value, or a flattened result that is not a double[], gives null. So an ErrorValue from
        /// flattening becomes null here rather than being passed on.
        /// </summary>
        private double[] ToVector(FormulaNode node, Cell cell)
        {
            object value = EvaluateNode(node, cell);
            if (value == null)
            {
                return null;
            }
            value = FormulaHelpers.FlattenToNumbers(value, cell, Context.GetSettings().Is1904DateSystem(), true);
            if (value is double[])
            {
                return (double[])value;
            }
            return null;
        }

        /// <summary>
        /// Builds LinearRegression.CorrelationMatrix from the first argument's number matrix. It
        /// copies the result into an object grid so it can be returned as an array result. A null
        /// or non-array argument gives null.
        /// </summary>
        private object ConvertMatrixResult(FormulaNode node, Cell cell)
        {
            FormulaNode argument = (FormulaNode)node.GetChildren()[0];
            double[][] matrix = ToMatrix(argument, cell);
            if (matrix == null)
            {
                return null;
            }
            return FormulaHelpers.CopyToObjectMatrix(LinearRegression.CorrelationMatrix(matrix));
        }

        /// <summary>
        /// Collects numbers from every argument into one list through AppendNumericValues. A null
        /// argument is skipped, and an ErrorValue returned by the helper stops the loop and is
        /// returned. The node's name then picks the calculation. An unrecognised name gives #NAME?,
        /// but only after all arguments have been evaluated.
        /// </summary>
        private object SummarizeStatistic(FormulaNode node, Cell cell)
        {
            ArrayList values = new ArrayList();
            for (int index = 0; index < node.GetChildren().Count; index++)
            {
                FormulaNode argument = (FormulaNode)node.GetChildren()[index];
                object result = EvaluateNode(argument, cell);
                if (result != null)
                {
                    result = FormulaHelpers.AppendNumericValues(values, result, cell, Context.GetSettings().Is1904DateSystem());
                    if (result != null && result is ErrorValue)
                    {
                        return result;
                    }
                }
            }
            // The list holds boxed doubles. They are unboxed into a plain array for the
            // MathFunctions calls, which leaves the list itself unchanged for the median branch.
            double[] numbers = new double[values.Count];
            for (int index = 0; index < numbers.Length; index++)
            {
                numbers[index] = (double)values[index];
            }
            string name = node.GetName();
            if (name == "sum")
            {
                // The "sum" name is handled by MathFunctions.GcdOfArray over the collected
                // numbers.
                return MathFunctions.GcdOfArray(numbers);
            }
            if (name == "avg")
            {
                // The "avg" name is handled by MathFunctions.ReducedProduct over the collected
                // numbers.
                return MathFunctions.ReducedProduct(numbers);
            }
            if (name == "med")
            {
                int count = values.Count;
                if (count == 0)
                {
                    // A median of no numbers gives #NUM!.
                    return ErrorValue.Number;
                }
                // The list is sorted in ascending order. For example, [7, 1, 4, 9] sorts to [1, 4,
                // 7, 9]. Its count of 4 is even, so the result is (4 + 7) / 2 = 5.5.
                values.Sort();
                if (count % 2 == 0)
                {
                    double lower = (double)values[count / 2 - 1];
                    double upper = (double)values[count / 2];
                    return (lower + upper) / 2.0;
                }
                // For an odd count, the middle element is returned as the boxed double. For
                // example, [3, 1, 2] sorts to [1, 2, 3] and gives 2 from index 1.
                return values[count / 2];
            }
            return ErrorValue.Name;
        }

        /// <summary>
        /// Returns the Pearson correlation of two same-shaped arrays. A null argument gives
        /// #VALUE!. An array paired with a non-array, or two arrays of different shapes, gives
        /// #N/A. CollectNumericPairs fills the two lists with matching numeric pairs and may return
        /// an error, which is passed on.
        /// </summary>
        private object CompareRanges(FormulaNode node, Cell cell)
        {
            FormulaNode firstArgument = (FormulaNode)node.GetChildren()[0];
            object first = EvaluateNode(firstArgument, cell);
            if (first == null)
            {
                return ErrorValue.Value;
            }
            FormulaNode secondArgument = (FormulaNode)node.GetChildren()[1];
            object second = EvaluateNode(secondArgument, cell);
            if (second == null)
            {
                return ErrorValue.Value;
            }
            if (first is Array)
            {
                if (!(second is Array))
                {
                    return ErrorValue.NotAvailable;
                }
                Array firstArray = (Array)first;
                Array secondArray = (Array)second;
                if (!ArrayHelpers.SameShape(firstArray, secondArray))
                {
                    return ErrorValue.NotAvailable;
                }
                ArrayList firstValues = new ArrayList();
                ArrayList secondValues = new ArrayList();
                object error = ArrayHelpers.CollectNumericPairs(Context, firstArray, secondArray, firstValues, secondValues);
                if (error != null)
                {
                    return error;
                }
                // Correlation needs at least two pairs. Zero pairs or a single pair gives #DIV/0!.
                if (firstValues.Count < 2)
                {
                    return ErrorValue.DivideByZero;
                }
                return LinearRegression.PearsonCorrelationList(firstValues, secondValues);
            }
            // When the first argument is a scalar, it is converted before the second is checked.
            // So a failing first value is reported ahead of the #N/A for an array second argument.
            first = FormulaHelpers.ConvertToDouble(first, Context.GetSettings().Is1904DateSystem());
            if (first is ErrorValue)
            {
                return first;
            }
            if (second is Array)
            {
                return ErrorValue.NotAvailable;
            }
            second = FormulaHelpers.ConvertToDouble(second, Context.GetSettings().Is1904DateSystem());
            if (second is ErrorValue)
            {
                return second;
            }
            // Two valid scalars form only one pair, so this path always ends in #DIV/0!.
            return ErrorValue.DivideByZero;
        }

        /// <summary>
        /// Flattens both arguments to number vectors and returns their Pearson correlation
        /// coefficient. Either argument failing to flatten gives null. Only the total counts are
        /// compared, not the shapes, so a 2x3 range and a 3x2 range both yield six numbers and are
        /// accepted. Different counts give #N/A.
        /// </summary>
        private object ComputeSumProduct(FormulaNode node, Cell cell)
        {
            FormulaNode firstArgument = (FormulaNode)node.GetChildren()[0];
            double[] first = ToVector(firstArgument, cell);
            if (first == null)
            {
                return null;
            }
            FormulaNode secondArgument = (FormulaNode)node.GetChildren()[1];
            double[] second = ToVector(secondArgument, cell);
            if (second == null)
            {
                return null;
            }
            if (first.Length != second.Length)
            {
                return ErrorValue.NotAvailable;
            }
            return LinearRegression.PearsonCorrelationCoefficient(first, second);
        }

        /// <summary>
        /// Both raw evaluated values are passed, unconverted, with the settings to ComputeQuantile,
        /// which does all the validation. Both arguments are evaluated even when the first is an
        /// error.
        /// </summary>
        private object CompareTwoValues(FormulaNode node, Cell cell)
        {
            object first = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
            object second = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
            return Analytics.Distributions.DistributionFunctions.ComputeQuantile(first, second, Context.GetSettings());
        }

        /// <summary>
        /// Reads the rate, the period, the number of periods and the present value, plus an
        /// optional future value and type, and returns CumulativePrincipal. Each value goes through
        /// ConvertToDouble, and the first non-double result is returned.
        /// </summary>
        private object ComputeDistribution(FormulaNode node, Cell cell)
        {
            int argumentCount = node.GetChildren().Count;
            object value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double rate = (double)value;
            value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double period = (double)value;
            value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double periodCount = (double)value;
            // The period must lie between 1 and the number of periods, inclusive. With 12 periods,
            // a period of 0 or 13 gives #NUM!. This check runs before the present value is
            // evaluated, so an out-of-range period hides any error in that argument.
            if (period >= 1.0 && period <= periodCount)
            {
                // The present value is read at a fixed index, so this path needs at least four
                // arguments. The future value and type keep their 0.0 defaults unless the fifth
                // and sixth arguments exist.
                value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[3], cell), Context.GetSettings().Is1904DateSystem());
                if (!(value is double))
                {
                    return value;
                }
                double presentValue = (double)value;
                double futureValue = 0.0;
                double type = 0.0;
                if (argumentCount > 4)
                {
                    value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[4], cell), Context.GetSettings().Is1904DateSystem());
                    if (!(value is double))
                    {
                        return value;
                    }
                    futureValue = (double)value;
                    if (argumentCount > 5)
                    {
                        value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[5], cell), Context.GetSettings().Is1904DateSystem());
                        if (!(value is double))
                        {
                            return value;
                        }
                        type = (double)value;
                        // Any nonzero type, such as 2 or -1, is collapsed to 1, so only 0 and 1
                        // reach the helper.
                        if (type != 0.0)
                        {
                            type = 1.0;
                        }
                    }
                }
                return FinancialFunctions2.CumulativePrincipal(rate, period, periodCount, presentValue, futureValue, type);
            }
            return ErrorValue.Number;
        }

        /// <summary>
        /// Null arguments and non-numeric values are skipped. The first error is returned. Any zero
        /// factor returns 0 at once, as a double, without evaluating the rest. If no factor was
        /// counted, the result is 0.0 rather than 1.
        /// </summary>
        private object ProductOfValues(FormulaNode node, Cell cell)
        {
            double product = 1.0;
            bool empty = true;
            for (int index = 0; index < node.GetChildren().Count; index++)
            {
                FormulaNode argument = (FormulaNode)node.GetChildren()[index];
                object value = EvaluateNode(argument, cell);
                if (value == null)
                {
                    continue;
                }
                if (value is ErrorValue)
                {
                    return value;
                }
                // Scalars are sorted by type code. Doubles and dates are multiplied in, strings
                // count only under the token check below, and other types, such as booleans, are
                // skipped.
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Double:
                        {
                            double number = (double)value;
                            if (number == 0.0)
                            {
                                return 0d;
                            }
                            product *= number;
                            empty = false;
                            break;
                        }
                    case TypeCode.DateTime:
                        {
                            // A date is first turned into a serial in the workbook's date system,
                            // and that serial is what is multiplied.
                            double number = SpreadsheetUtils.DateToDouble((DateTime)value, Context.GetSettings().Is1904DateSystem());
                            if (number == 0.0)
                            {
                                return 0d;
                            }
                            product *= number;
                            empty = false;
                            break;
                        }
                    case TypeCode.String:
                        {
                            // A string is considered only when the argument's token data exists
                            // and starts with byte 23. Any other string is ignored, the same as a
                            // blank.
                            if (argument.GetData() == null || argument.GetData().Length == 0 || argument.GetData()[0] != 23)
                            {
                                break;
                            }
                            // The text must pass IsFormattedNumber, or the result is #VALUE!. It
                            // is then parsed with double.Parse under the current culture, and a
                            // parse failure also gives #VALUE!.
                            if (!WorkbookUtilities.IsFormattedNumber((string)value))
                            {
                                return ErrorValue.Value;
                            }
                            try
                            {
                                product *= double.Parse((string)value);
                                empty = false;
                            }
                            catch
                            {
                                return ErrorValue.Value;
                            }
                            break;
                        }
                    case TypeCode.Object:
                        {
                            if (!(value is Array))
                            {
                                break;
                            }
                            // Each element of the outer array is cast to an inner Array row.
                            // Inside arrays only doubles and dates count, and strings are skipped
                            // even when numeric. For example, 2 times a range {3, "4", 5} gives 2
                            // * 3 * 5 = 30.
                            Array rows = (Array)value;
                            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                            {
                                Array row = (Array)rows.GetValue(rowIndex);
                                for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                                {
                                    object item = row.GetValue(columnIndex);
                                    if (item == null)
                                    {
                                        continue;
                                    }
                                    if (item is ErrorValue)
                                    {
                                        return item;
                                    }
                                    switch (Type.GetTypeCode(item.GetType()))
                                    {
                                        case TypeCode.Double:
                                            {
                                                double number = (double)item;
                                                if (number == 0.0)
                                                {
                                                    return 0d;
                                                }
                                                product *= number;
                                                empty = false;
                                                break;
                                            }
                                        case TypeCode.DateTime:
                                            {
                                                double number = SpreadsheetUtils.DateToDouble((DateTime)item, Context.GetSettings().Is1904DateSystem());
                                                if (number == 0.0)
                                                {
                                                    return 0d;
                                                }
                                                product *= number;
                                                empty = false;
                                                break;
                                            }
                                    }
                                }
                            }
                            break;
                        }
                }
            }
            // Blank arguments, or arguments that are only text and booleans, leave empty set, so
            // 0.0 is returned instead of the starting product of 1.
            if (empty)
            {
                return 0.0;
            }
            return product;
        }

        /// <summary>
        /// Returns the square of the Pearson correlation of the two flattened vectors. For example,
        /// a correlation of -0.8 gives 0.64. Null inputs give null, different lengths give #N/A,
        /// and an error from the correlation is returned unsquared.
        /// </summary>
        private object SumOfSquaredDifferences(FormulaNode node, Cell cell)
        {
            double[] first = ToVector((FormulaNode)node.GetChildren()[0], cell);
            if (first == null)
            {
                return null;
            }
            double[] second = ToVector((FormulaNode)node.GetChildren()[1], cell);
            if (second == null)
            {
                return null;
            }
            if (first.Length != second.Length)
            {
                return ErrorValue.NotAvailable;
            }
            object correlation = LinearRegression.PearsonCorrelationCoefficient(first, second);
            if (correlation is ErrorValue)
            {
                return correlation;
            }
            return (double)correlation * (double)correlation;
        }

        /// <summary>
        /// Passes both raw evaluated values, with the settings, to ComputeQuartileValue, which does
        /// all the conversion and checking.
        /// </summary>
        private object EvaluatePairwise(FormulaNode node, Cell cell)
        {
            object first = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
            object second = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
            return Analytics.Distributions.DistributionFunctions.ComputeQuartileValue(first, second, Context.GetSettings());
        }

        /// <summary>
        /// Returns the rank of a number among the numeric cells of a range. It throws
        /// FormulaException unless there are two or three arguments. The range must be a jagged
        /// object array, or the result is #NUM!. The value must be a double, or the result is
        /// #VALUE!. Equal values share the best rank.
        /// </summary>
        private object RankOfValue(FormulaNode node, Cell cell)
        {
            if (node.GetChildren() == null || (node.GetChildren().Count != 2 && node.GetChildren().Count != 3))
            {
                throw new FormulaException(ErrorCode.ActionOnlyDesign, "FAbsRank expects design context for node " + cell.GetSheet().Sheet().Name() + " [" + cell.GetAddress());
            }
            FormulaNode valueArgument = (FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(valueArgument, cell);
            FormulaNode rangeArgument = (FormulaNode)node.GetChildren()[1];
            object range = EvaluateNode(rangeArgument, cell);
            if (!(range is object[][]))
            {
                return ErrorValue.Number;
            }
            object[][] rows = (object[][])range;
            if (!(value is double))
            {
                return ErrorValue.Value;
            }
            // The column count comes from the first row and is used for every row. Non-double
            // cells, such as text, blanks and errors, are left out of the ranking.
            object[] firstRow = rows[0];
            ArrayList sorted = new ArrayList();
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < firstRow.Length; columnIndex++)
                {
                    object item = rows[rowIndex][columnIndex];
                    if (item is double)
                    {
                        sorted.Add(item);
                    }
                }
            }
            sorted.Sort();
            double target = (double)value;
            int position = 0;
            // After sorting in ascending order, a linear scan finds the first exact match. If the
            // value is absent, the result is #N/A.
            while (position < sorted.Count && (double)sorted[position] != target)
            {
                position++;
            }
            if (position == sorted.Count)
            {
                return ErrorValue.NotAvailable;
            }
            if (node.GetChildren().Count == 3)
            {
                FormulaNode orderArgument = (FormulaNode)node.GetChildren()[2];
                object order = EvaluateNode(orderArgument, cell);
                if (order is double)
                {
                    // The order is truncated by the int cast, so 0.5 counts as 0. Order 0 gives a
                    // descending rank: the index moves past every equal value, and the rank is
                    // count - index + 1. For example, in {10, 20, 20, 30} the value 20 skips to
                    // index 3, giving 4 - 3 + 1 = 2. A nonzero order gives the ascending rank,
                    // first index + 1, which is also 2.
                    if ((int)ValueConverter.ToDouble(order) == 0)
                    {
                        position++;
                        while (position < sorted.Count && (double)sorted[position] == target)
                        {
                            position++;
                        }
                        return (double)(sorted.Count - position + 1);
                    }
                    return (double)(position + 1);
                }
                // An order that is not a double, including null, gives #VALUE!.
                return ErrorValue.Value;
            }
            // With no order argument, the descending rank is used. For example, 30 in {10, 20, 20,
            // 30} moves to index 4, giving 4 - 4 + 1 = 1.
            position++;
            while (position < sorted.Count && (double)sorted[position] == target)
            {
                position++;
            }
            return (double)(sorted.Count - position + 1);
        }

        /// <summary>
        /// Solves for an interest rate by iteration from the periods, payment and present value,
        /// plus an optional future value, type and guess. It throws FormulaException unless there
        /// are 3 to 6 arguments. Each value goes through ConvertToDouble, and the first non-double
        /// result is returned.
        /// </summary>
        private object ComputeWithDefaults(FormulaNode node, Cell cell)
        {
            int argumentCount = node.GetChildren() == null ? 0 : node.GetChildren().Count;
            if (node.GetChildren() == null || argumentCount < 3 || argumentCount > 6)
            {
                throw new FormulaException(ErrorCode.ActionOnlyDesign, "FIntrate expects 3+ design context for node " + cell.GetSheet().Sheet().Name() + " [" + cell.GetAddress());
            }
            object value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double periods = (double)value;
            double payment = 0.0;
            double futureValue = 0.0;
            bool futureValueRead = false;
            value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            payment = (double)value;
            // When the payment is non-negative and a fourth argument exists, the future value is
            // read before the present value. Otherwise the present value is read first. The order
            // only decides which error is returned when more than one argument fails.
            if (payment >= 0.0 && argumentCount > 3)
            {
                value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[3], cell), Context.GetSettings().Is1904DateSystem());
                if (!(value is double))
                {
                    return value;
                }
                futureValue = (double)value;
                futureValueRead = true;
            }
            value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double presentValue = (double)value;
            if (argumentCount > 3 && !futureValueRead)
            {
                value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[3], cell), Context.GetSettings().Is1904DateSystem());
                if (!(value is double))
                {
                    return value;
                }
                futureValue = (double)value;
            }
            double type = 0.0;
            if (argumentCount > 4)
            {
                value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[4], cell), Context.GetSettings().Is1904DateSystem());
                if (!(value is double))
                {
                    return value;
                }
                type = (double)value;
                if (type != 0.0)
                {
                    type = 1.0;
                }
            }
            double guess = 0.1;
            if (argumentCount > 5)
            {
                value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[5], cell), Context.GetSettings().Is1904DateSystem());
                if (!(value is double))
                {
                    return value;
                }
                guess = (double)value;
                // A guess of exactly 0 is replaced by the 0.1 default.
                if (guess == 0.0)
                {
                    guess = 0.1;
                }
            }
            // These checks run only after every argument has been read. So if the periods are 0
            // and the present value is an error, the error is returned, not #NUM!.
            if (periods == 0.0)
            {
                return ErrorValue.Number;
            }
            if (guess <= -1.0)
            {
                return ErrorValue.Value;
            }
            return FinancialFunctions2.RateByIteration(periods, payment, presentValue, futureValue, type, guess);
        }

        /// <summary>
        /// Builds a 7-row result grid from a linear fit of the known y values (second argument)
        /// against the known x values (first argument). The y values must evaluate to an array, or
        /// the result is null. The grid is as wide as the number of x columns. Rows 3 and 5 hold
        /// empty strings, and cells not set in any row stay null.
        /// </summary>
        private object BuildRegressionSummary(FormulaNode node, Cell cell)
        {
            FormulaNode argument = (FormulaNode)node.GetChildren()[1];
            object value = EvaluateNode(argument, cell);
            if (value == null)
            {
                return null;
            }
            if (!(value is Array))
            {
                return null;
            }
            double[][] knownY = FormulaHelpers.ToNumberMatrix(value, Context.GetSettings().Is1904DateSystem());
            double[] row = knownY[0];
            int rowCount = knownY.Length;
            int columnCount = row.Length;
            // The y matrix is flattened row by row. In a 2x3 matrix, row 1, column 2 goes to index
            // 1 * 3 + 2 = 5.
            double[] flattened = new double[rowCount * columnCount];
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                row = knownY[rowIndex];
                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    flattened[rowIndex * columnCount + columnIndex] = row[columnIndex];
                }
            }
            argument = (FormulaNode)node.GetChildren()[0];
            double[][] knownX = FormulaHelpers.ToNumberMatrix(EvaluateNode(argument, cell), Context.GetSettings().Is1904DateSystem());
            object[][] fit = LinearRegression.FitLinearModel(flattened, knownX);
            object[][] summary = new object[7][];
            // The variable count is the width of the first row of the x matrix.
            int variableCount = knownX[0].Length;
            for (int line = 0; line < 7; line++)
            {
                summary[line] = new object[variableCount];
                switch (line)
                {
                    case 0:
                        // The header cell joins two fixed lookup strings around the variable
                        // count.
                        summary[0][0] = FeatureFlags.atbh(344426) + variableCount.ToString() + FeatureFlags.atbh(344486);
                        break;
                    case 1:
                        for (int index = 0; index < variableCount; index++)
                        {
                            // Each column's label joins lookup strings around its 1-based column
                            // number.
                            summary[1][index] = FeatureFlags.atbh(344506) + (index + 1).ToString() + FeatureFlags.atbh(344514);
                        }
                        break;
                    case 2:
                        for (int index = 0; index < variableCount; index++)
                        {
                            // The coefficients are copied in reverse order. With 3 variables,
                            // column 0 gets fit[0][2] and column 2 gets fit[0][0].
                            summary[2][index] = fit[0][variableCount - index - 1];
                        }
                        break;
                    case 3:
                        summary[3][0] = "";
                        break;
                    case 4:
                        // This row holds the entry that follows the coefficients in the fit's
                        // first row.
                        summary[4][0] = fit[0][variableCount];
                        break;
                    case 5:
                        summary[5][0] = "";
                        break;
                    case 6:
                        summary[6][0] = fit[2][1];
                        break;
                }
            }
            return summary;
        }

        /// <summary>
        /// Fits a linear model to the natural logs of the known y values, then exponentiates every
        /// entry in the fit's first row. The y values must evaluate to an array, or the result is
        /// null. The returned grid is the fit with its rows 2 to 4 trimmed.
        /// </summary>
        private object FitExponentialCurve(FormulaNode node, Cell cell)
        {
            double[][] knownX = null;
            FormulaNode argument = (FormulaNode)node.GetChildren()[0];
            object value = EvaluateNode(argument, cell);
            if (value == null)
            {
                return null;
            }
            if (!(value is Array))
            {
                return null;
            }
            double[][] knownY = FormulaHelpers.ToNumberMatrix(value, Context.GetSettings().Is1904DateSystem());
            double[] row = knownY[0];
            int rowCount = knownY.Length;
            int columnCount = row.Length;
            double[] logValues = new double[rowCount * columnCount];
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                row = knownY[rowIndex];
                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    logValues[rowIndex * columnCount + columnIndex] = row[columnIndex];
                }
            }
            for (int index = 0; index < logValues.Length; index++)
            {
                // The negated test also rejects NaN, because any comparison with NaN is false. A
                // zero, such as in y = {2, 0, 8}, gives #NUM!.
                if (!(logValues[index] > 0.0))
                {
                    return ErrorValue.Number;
                }
                logValues[index] = Math.Log(logValues[index]);
            }
            if (node.GetChildren().Count > 1)
            {
                argument = (FormulaNode)node.GetChildren()[1];
                knownX = FormulaHelpers.ToNumberMatrix(EvaluateNode(argument, cell), Context.GetSettings().Is1904DateSystem());
            }
            if (knownX != null && knownX.Length != 0)
            {
                // A single row of x values with as many entries as there are y values is
                // transposed. For example, 4 y values with x given as one row of 4 become 4 rows
                // of 1 value, so each observation is a row.
                if (knownX.Length == 1 && knownX[0].Length == logValues.Length)
                {
                    knownX = LinearRegression.Transpose(knownX);
                }
            }
            else
            {
                // With no x values given, x defaults to 1, 2, ..., n in one column. Three y values
                // give the rows {1}, {2} and {3}.
                knownX = new double[logValues.Length][];
                for (int index = 0; index < logValues.Length; index++)
                {
                    knownX[index] = new double[1];
                    knownX[index][0] = index + 1;
                }
            }
            object[][] fit = LinearRegression.FitLinearModel(logValues, knownX);
            for (int index = 0; index < fit[0].Length; index++)
            {
                // Exponentiating turns the fitted log values back to the original scale. For
                // example, a coefficient of 0.693 becomes about 2.0.
                fit[0][index] = Math.Exp((double)fit[0][index]);
            }
            // Rows 2 to 4 keep only their first two columns, and every later cell is set to an
            // empty string.
            for (int line = 2; line < 5; line++)
            {
                object[] cells = fit[line];
                for (int index = 2; index < cells.Length; index++)
                {
                    cells[index] = "";
                }
            }
            return fit;
        }

        /// <summary>
        /// Flattens the first two arguments to number arrays and reads a lower bound. When a fourth
        /// argument exists, it is read as the upper bound and WeightedSumInRange is returned.
        /// Otherwise WeightForValue is used for the lower bound alone. A null argument gives null,
        /// and an error is returned as soon as it appears. The two arrays' lengths are not compared
        /// here.
        /// </summary>
        private object ComputeInterpolatedValue(FormulaNode node, Cell cell)
        {
            object value = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
            if (value == null)
            {
                return null;
            }
            object numbers = FormulaHelpers.FlattenToNumbers(value, cell, Context.GetSettings().Is1904DateSystem(), true);
            if (numbers is ErrorValue)
            {
                return numbers;
            }
            double[] values = (double[])numbers;
            value = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
            if (value == null)
            {
                return null;
            }
            numbers = FormulaHelpers.FlattenToNumbers(value, cell, Context.GetSettings().Is1904DateSystem(), true);
            if (numbers is ErrorValue)
            {
                return numbers;
            }
            double[] weights = (double[])numbers;
            value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem());
            if (value is ErrorValue)
            {
                return value;
            }
            double lowerBound = (double)value;
            if (node.GetChildren().Count > 3)
            {
                value = FormulaHelpers.ConvertToDouble(EvaluateNode((FormulaNode)node.GetChildren()[3], cell), Context.GetSettings().Is1904DateSystem());
                if (value is ErrorValue)
                {
                    return value;
                }
                double upperBound = (double)value;
                return Statistics.Distributions.DistributionFunctions.WeightedSumInRange(values, weights, lowerBound, upperBound);
            }
            return Statistics.Distributions.DistributionFunctions.WeightForValue(values, weights, lowerBound);
        }
    }
}
