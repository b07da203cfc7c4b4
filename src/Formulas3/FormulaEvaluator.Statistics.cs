/*
 * Evaluates a group of worksheet functions, each handled by its own method. Every method gets the
 * call node and reads the argument nodes from GetChildren() by position. Each argument goes
 * through EvaluateOperand against the current cell and is then turned into numbers by
 * FormulaHelpers, always passing the workbook's 1904 date setting from Context. Most methods
 * return the first ErrorValue they meet and otherwise hand the numbers to a date, financial,
 * regression or distribution routine. EvaluateMatrix and EvaluateDoubleVector are shared helpers,
 * and a null from them is passed up unchanged by the methods that call them.
 */
using System;
using System.Collections;
using Metadata7;
using Config2;
using Errors2;
using bcm;
using Codes3;
using Conversions2;
using App.Charting.Expressions;
using App.Formulas3;
using App.Records2;
using App.Spreadsheet;
using App.Spreadsheet3;
using Arrays;
using Calc.Math;
using Evaluation2;
using Finance;
using Geometry3;
using Statistics;
using Statistics2;
using TextFunctions;

namespace Formulas3
{
    internal partial class FormulaEvaluator
    {
        /// <summary>
        /// Returns a boxed bool chosen from the first argument. If that node has no data bytes, the
        /// argument is evaluated: blank gives false, a string or a non-range result gives true only
        /// when the node's name equals a fixed string, and an Extent gives true. Otherwise the
        /// first data byte picks the answer. The listed codes return a fixed false or true. Codes
        /// 35, 67 and 99 look up a named item, and any other code falls back to evaluating the
        /// argument and testing for Extent.
        /// </summary>
        private object ShouldDeferArgument(FormulaNode formula, Cell cell)
        {
            FormulaNode node = (FormulaNode)formula.GetChildren()[0];
            byte[] data = node.GetData();
            if (data == null || data.Length == 0)
            {
                object result = this.EvaluateOperand(node, cell);
                if (result == null)
                {
                    return false;
                }
                if (result is string)
                {
                    return node.GetName() == FeatureFlags.atbh(328556);
                }
                if (result is Extent)
                {
                    return true;
                }
                return node.GetName() == FeatureFlags.atbh(328570);
            }
            byte code = data[0];
            switch (code)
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
                        // With no named items there is nothing to look up, so the answer is false
                        // before the index is read.
                        if (this.Context.Worksheets().GetNamedItems().Count == 0)
                        {
                            return false;
                        }
                        // The two bytes after the code are read as the item index, and it is used
                        // as 1-based: an index of 1 reads item 0.
                        ushort index = BitConverter.ToUInt16(data, 1);
                        PokemonRecord record = this.Context.Worksheets().GetNamedItems().GetAt(index - 1);
                        return record.GetLocationIndices(0, 0, false) != null;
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
                        object obj = this.EvaluateOperand(node, cell);
                        if (obj == null)
                        {
                            return false;
                        }
                        return obj is Extent;
                    }
            }
        }

        private object EvaluatesToNull(FormulaNode formula, Cell cell)
        {
            // Returns a boxed bool that is true only when the first argument evaluates to null,
            // which is how a blank shows up here.
            object obj = this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell);
            return obj == null;
        }

        private object DateSerialValue(FormulaNode formula, Cell cell)
        {
            // Turns a date string into a whole serial number. Blank gives 0, an error is passed
            // through, and any non-string value, including a number, gives #VALUE!.
            FormulaNode node = (FormulaNode)formula.GetChildren()[0];
            object value = this.EvaluateOperand(node, cell);
            if (value == null)
            {
                return 0d;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            if (Type.GetTypeCode(value.GetType()) == TypeCode.String)
            {
                string text = (string)value;
                try
                {
                    // DateTime.Parse with no format provider uses the current culture, so the same
                    // text can parse differently on other machines. Any parse failure is caught
                    // below and becomes #VALUE!.
                    DateTime date = DateTime.Parse(text);
                    // Math.Floor drops the time of day, so a serial of 45000.75 becomes 45000. A
                    // result of 0 or less is rejected just below.
                    double serial = Math.Floor(SpreadsheetUtils.DateToDouble(date, this.Context.GetSettings().Is1904DateSystem()));
                    if (serial <= 0d)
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

        private object DateFractionValue(FormulaNode formula, Cell cell)
        {
            // Same input rules as DateSerialValue, but it returns only the fractional part of the
            // serial, which is the time of day.
            FormulaNode node = (FormulaNode)formula.GetChildren()[0];
            object value = this.EvaluateOperand(node, cell);
            if (value == null)
            {
                return 0d;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            if (Type.GetTypeCode(value.GetType()) == TypeCode.String)
            {
                string text = (string)value;
                try
                {
                    DateTime date = DateTime.Parse(text);
                    double serial = SpreadsheetUtils.DateToDouble(date, this.Context.GetSettings().Is1904DateSystem());
                    if (serial <= 0d)
                    {
                        return ErrorValue.Value;
                    }
                    // Subtracting the truncated integer leaves the fraction: 45000.75 gives 0.75.
                    // The serial is known to be positive here, so truncation and floor agree.
                    return serial - (int)serial;
                }
                catch
                {
                    return ErrorValue.Value;
                }
            }
            return ErrorValue.Value;
        }

        private object FormatByPattern(FormulaNode formula, Cell cell)
        {
            // Converts the first two arguments to numbers. A result that is not a double, such as
            // an ErrorValue, is returned as the answer at once, so the third argument is never
            // evaluated.
            object startValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(startValue is double))
            {
                return startValue;
            }
            double start = (double)startValue;
            object endValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[1], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(endValue is double))
            {
                return endValue;
            }
            double end = (double)endValue;
            object unit = this.EvaluateOperand((FormulaNode)formula.GetChildren()[2], cell);
            // The third argument must be a string. Blank or any other type gives #NUM!, and the
            // string is passed unchanged to DateDifference.
            if (unit == null)
            {
                return ErrorValue.Num;
            }
            if (unit is string)
            {
                return cow.DateFunctions.DateDifference(start, end, (string)unit, this.Context.GetSettings().Is1904DateSystem());
            }
            return ErrorValue.Num;
        }

        private object EvaluateArrayArguments(FormulaNode formula, Cell cell)
        {
            // Evaluates exactly three arguments in order. A blank becomes 0, and the first error
            // is returned before the later arguments are evaluated.
            object[] args = new object[3];
            for (int i = 0; i < 3; i++)
            {
                FormulaNode node = (FormulaNode)formula.GetChildren()[i];
                args[i] = this.EvaluateOperand(node, cell);
                if (args[i] == null)
                {
                    args[i] = 0d;
                }
                else if (args[i] is ErrorValue)
                {
                    return args[i];
                }
            }
            // The grid builder is used only in an array-formula cell where all three arguments
            // came back as jagged arrays. Any other mix, including a single range, goes to
            // MakeDate.
            if (cell.IsArrayFormulaCell() && args[0] is object[][] && args[1] is object[][] && args[2] is object[][])
            {
                return cow.DateFunctions.BuildDateGrid(args, this.Context);
            }
            return cow.DateFunctions.MakeDate(args, this.Context);
        }

        private object ComputeDistribution(FormulaNode formula, Cell cell)
        {
            // Start and end go through the same numeric conversion, and a non-double result is
            // returned as the answer.
            object startValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(startValue is double))
            {
                return startValue;
            }
            double start = (double)startValue;
            object endValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[1], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(endValue is double))
            {
                return endValue;
            }
            double end = (double)endValue;
            bool european = false;
            // The optional third argument is a method flag: any nonzero number sets it, 0 leaves
            // it false, and a conversion error is returned.
            if (formula.GetChildren().Count > 2)
            {
                object methodValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[2], cell), this.Context.GetSettings().Is1904DateSystem());
                if (methodValue is double)
                {
                    if ((double)methodValue != 0d)
                    {
                        european = true;
                    }
                }
                else
                {
                    return methodValue;
                }
            }
            return Calc.Dates.DateFunctions.Days360(start, end, european, this.Context.GetSettings().Is1904DateSystem());
        }

        private object FormatRoundedNumber(FormulaNode formula, Cell cell)
        {
            // Defaults to 2 decimals when only one argument is given.
            int decimals = 2;
            object value = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell), this.Context.GetSettings().Is1904DateSystem());
            // Only an ErrorValue is tested here, so the value is cast to double straight away.
            if (value is ErrorValue)
            {
                return value;
            }
            double number = (double)value;
            if (formula.GetChildren().Count == 2)
            {
                value = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[1], cell), this.Context.GetSettings().Is1904DateSystem());
                if (value is ErrorValue)
                {
                    return value;
                }
                // The (int) cast truncates toward zero, so 2.9 gives 2 and -1.5 gives -1.
                decimals = (int)ValueConverter.ToDouble(value);
            }
            // Counts above 127 give #VALUE!. No lower bound is checked, so any negative count
            // takes the rounding path further down.
            if (decimals > 127)
            {
                return ErrorValue.Value;
            }
            bool negative = false;
            // The sign is removed before formatting and added back below by wrapping the text in
            // fixed strings, so the number itself is always formatted as positive.
            if (number < 0d)
            {
                negative = true;
                number = Math.Abs(number);
            }
            if (decimals >= 0)
            {
                string format;
                if (decimals == 0)
                {
                    format = FeatureFlags.atbh(328584);
                }
                else
                {
                    // The format is a fixed prefix plus one '0' per decimal, so 3 decimals appends
                    // "000". ToString with this format uses the current culture.
                    format = FeatureFlags.atbh(328598) + new string('0', decimals);
                }
                if (negative)
                {
                    return FeatureFlags.atbh(328614) + number.ToString(format) + FeatureFlags.atbh(328622);
                }
                return FeatureFlags.atbh(328628) + number.ToString(format);
            }
            // Negative decimals round the absolute value half-up to a power of ten. For example,
            // 1234.5 with -2 gives Math.Floor(12.345+0.5) = 12, then 12 * 100 = 1200.
            number = Math.Floor(number / Math.Pow(10d, (double)(-decimals)) + 0.5) * Math.Pow(10d, (double)(-decimals));
            // After rounding to a power of ten, the number is written with default ToString
            // formatting and no fixed decimals.
            if (negative)
            {
                return FeatureFlags.atbh(328634) + number.ToString() + FeatureFlags.atbh(328642);
            }
            return FeatureFlags.atbh(328648) + number.ToString();
        }

        private double[][] EvaluateMatrix(FormulaNode formula, Cell cell)
        {
            // Returns null for a blank or for any non-array result. Otherwise the array is turned
            // into a jagged double matrix by ToNumberMatrix.
            object value = this.EvaluateOperand(formula, cell);
            if (value == null)
            {
                return null;
            }
            if (value is Array)
            {
                return FormulaHelpers.ToNumberMatrix(value, this.Context.GetSettings().Is1904DateSystem());
            }
            return null;
        }

        private double[] EvaluateDoubleVector(FormulaNode formula, Cell cell)
        {
            object value = this.EvaluateOperand(formula, cell);
            if (value == null)
            {
                return null;
            }
            // Flattens the value to one list of numbers. A result that is not double[], including
            // an ErrorValue, becomes null, so callers cannot tell an error from a blank.
            value = FormulaHelpers.FlattenToNumbers(value, cell, this.Context.GetSettings().Is1904DateSystem(), true);
            if (value is double[])
            {
                return (double[])value;
            }
            return null;
        }

        private object TransposeMatrix(FormulaNode formula, Cell cell)
        {
            FormulaNode node = (FormulaNode)formula.GetChildren()[0];
            // A null matrix is passed up as null. Otherwise the result is
            // LinearRegression.CorrelationMatrix of the evaluated matrix, copied into object rows
            // for the sheet.
            double[][] matrix = this.EvaluateMatrix(node, cell);
            if (matrix == null)
            {
                return null;
            }
            return FormulaHelpers.CopyToObjectMatrix(LinearRegression.CorrelationMatrix(matrix));
        }

        private object StatisticByName(FormulaNode formula, Cell cell)
        {
            // Gathers numbers from every argument into one list. AppendNumericValues adds to the
            // list and returns an ErrorValue if it meets one, and that first error is the answer.
            ArrayList values = new ArrayList();
            for (int i = 0; i < formula.GetChildren().Count; i++)
            {
                FormulaNode node = (FormulaNode)formula.GetChildren()[i];
                object value = this.EvaluateOperand(node, cell);
                if (value != null)
                {
                    value = FormulaHelpers.AppendNumericValues(values, value, cell, this.Context.GetSettings().Is1904DateSystem());
                    if (value != null && value is ErrorValue)
                    {
                        return value;
                    }
                }
            }
            double[] numbers = new double[values.Count];
            for (int i = 0; i < numbers.Length; i++)
            {
                numbers[i] = (double)values[i];
            }
            // The function is picked by the node's name after all arguments are read. A null or
            // unmatched name gives #NAME?.
            string name = formula.GetName();
            if (name != null)
            {
                if (name == FeatureFlags.atbh(328654))
                {
                    return MathFunctions.GcdOfArray(numbers);
                }
                if (name == FeatureFlags.atbh(328664))
                {
                    return MathFunctions.ReducedProduct(numbers);
                }
                if (name == FeatureFlags.atbh(328674))
                {
                    int count = values.Count;
                    if (count == 0)
                    {
                        return ErrorValue.Num;
                    }
                    // Median branch: sort ascending, then take the middle element for an odd count
                    // or the mean of the two middle elements for an even count. [1,3,5,7] gives
                    // (3+5)/2 = 4, and five values give the one at index 2.
                    values.Sort();
                    if (count % 2 == 0)
                    {
                        double lower = (double)values[count / 2 - 1];
                        double upper = (double)values[count / 2];
                        return (lower + upper) / 2d;
                    }
                    return values[count / 2];
                }
            }
            return ErrorValue.Name;
        }

        private object CompareArrays(FormulaNode formula, Cell cell)
        {
            FormulaNode firstNode = (FormulaNode)formula.GetChildren()[0];
            object first = this.EvaluateOperand(firstNode, cell);
            // Either argument evaluating to blank gives #VALUE!.
            if (first == null)
            {
                return ErrorValue.Value;
            }
            FormulaNode secondNode = (FormulaNode)formula.GetChildren()[1];
            object second = this.EvaluateOperand(secondNode, cell);
            if (second == null)
            {
                return ErrorValue.Value;
            }
            // A scalar first argument never yields a correlation. A range second argument gives
            // #N/A, a conversion error is returned, and two valid numbers give #DIV/0! because a
            // single pair has no spread.
            if (!(first is Array))
            {
                first = FormulaHelpers.ConvertToDouble(first, this.Context.GetSettings().Is1904DateSystem());
                if (first is ErrorValue)
                {
                    return first;
                }
                if (second is Array)
                {
                    return ErrorValue.NA;
                }
                second = FormulaHelpers.ConvertToDouble(second, this.Context.GetSettings().Is1904DateSystem());
                if (second is ErrorValue)
                {
                    return second;
                }
                return ErrorValue.Div0;
            }
            if (!(second is Array))
            {
                return ErrorValue.NA;
            }
            Array firstArray = (Array)first;
            Array secondArray = (Array)second;
            // Both ranges must have the same shape, otherwise #N/A.
            if (!ArrayHelpers.SameShape(firstArray, secondArray))
            {
                return ErrorValue.NA;
            }
            ArrayList xs = new ArrayList();
            ArrayList ys = new ArrayList();
            // CollectNumericPairs fills xs and ys with matching pairs and returns an error object
            // or null. Fewer than two pairs cannot give a correlation, so that case is #DIV/0!.
            object error = ArrayHelpers.CollectNumericPairs(this.Context, firstArray, secondArray, xs, ys);
            if (error != null)
            {
                return error;
            }
            if (xs.Count < 2)
            {
                return ErrorValue.Div0;
            }
            return LinearRegression.PearsonCorrelationList(xs, ys);
        }

        private object DotProduct(FormulaNode formula, Cell cell)
        {
            FormulaNode firstNode = (FormulaNode)formula.GetChildren()[0];
            // Both arguments are flattened to number vectors, and a null from either is returned
            // as the answer. Equal lengths are required, otherwise #N/A. The result is the Pearson
            // coefficient of the two vectors.
            double[] xs = this.EvaluateDoubleVector(firstNode, cell);
            if (xs == null)
            {
                return null;
            }
            FormulaNode secondNode = (FormulaNode)formula.GetChildren()[1];
            double[] ys = this.EvaluateDoubleVector(secondNode, cell);
            if (ys == null)
            {
                return null;
            }
            if (xs.Length != ys.Length)
            {
                return ErrorValue.NA;
            }
            return LinearRegression.PearsonCorrelationCoefficient(xs, ys);
        }

        private object CompareOperands(FormulaNode formula, Cell cell)
        {
            // Both operands are evaluated without any blank or error check and passed as they are,
            // with the settings, to ComputeQuantile.
            object first = this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell);
            object second = this.EvaluateOperand((FormulaNode)formula.GetChildren()[1], cell);
            return Analytics.Distributions.DistributionFunctions.ComputeQuantile(first, second, this.Context.GetSettings());
        }

        private object EvaluateBetaDistribution(FormulaNode formula, Cell cell)
        {
            // Reads six positional arguments in order: rate, start period, end period, present
            // value, optional future value (default 0) and optional type (default 0). The first
            // one that is not a double is returned.
            int count = formula.GetChildren().Count;
            object value = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double rate = (double)value;
            value = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[1], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double startPeriod = (double)value;
            value = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[2], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double endPeriod = (double)value;
            // The start period must be at least 1 and no greater than the end period. Writing the
            // test as !(start <= end) also sends NaN to #NUM!.
            if (startPeriod < 1d || !(startPeriod <= endPeriod))
            {
                return ErrorValue.Num;
            }
            value = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[3], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double presentValue = (double)value;
            double futureValue = 0d;
            double type = 0d;
            if (count > 4)
            {
                value = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[4], cell), this.Context.GetSettings().Is1904DateSystem());
                if (!(value is double))
                {
                    return value;
                }
                futureValue = (double)value;
                if (count > 5)
                {
                    value = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[5], cell), this.Context.GetSettings().Is1904DateSystem());
                    if (!(value is double))
                    {
                        return value;
                    }
                    type = (double)value;
                    // Any nonzero type is treated as 1, so 2 or -1 counts the same as 1.
                    if (type != 0d)
                    {
                        type = 1d;
                    }
                }
            }
            return FinancialFunctions2.CumulativePrincipal(rate, startPeriod, endPeriod, presentValue, futureValue, type);
        }

        private object ProductOfValues(FormulaNode formula, Cell cell)
        {
            // Arguments that are blank or hold nothing countable are skipped. The empty flag stays
            // true until some number is multiplied in, so three blank arguments give 0 and not 1.
            // For example, 2, a blank and 3 give 6.
            double product = 1d;
            bool empty = true;
            for (int i = 0; i < formula.GetChildren().Count; i++)
            {
                FormulaNode node = (FormulaNode)formula.GetChildren()[i];
                object value = this.EvaluateOperand(node, cell);
                if (value == null)
                {
                    continue;
                }
                if (value is ErrorValue)
                {
                    return value;
                }
                double number;
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Double:
                        number = (double)value;
                        if (number == 0d)
                        {
                            // Any zero ends the loop at once, so later arguments are never
                            // evaluated and an error in them is not reported. This exit returns a
                            // double 0, like the all-blank case below.
                            return 0d;
                        }
                        product *= number;
                        empty = false;
                        break;
                    case TypeCode.DateTime:
                        number = SpreadsheetUtils.DateToDouble((DateTime)value, this.Context.GetSettings().Is1904DateSystem());
                        if (number == 0d)
                        {
                            return 0d;
                        }
                        product *= number;
                        empty = false;
                        break;
                    case TypeCode.String:
                        // A string is counted only when its node's first data byte is 23. Strings
                        // from other sources are skipped without any error.
                        if (node.GetData() == null || node.GetData().Length == 0 || node.GetData()[0] != 23)
                        {
                            break;
                        }
                        // A string that fails IsFormattedNumber gives #VALUE!. If the check passes
                        // but double.Parse (current culture) still throws, the failure is
                        // swallowed and the product is left unchanged.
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
                        }
                        break;
                    case TypeCode.Object:
                        // Arrays are treated as rows of rows, so every element is cast to Array.
                        // Inside them only doubles and dates count, a zero ends the loop at once,
                        // and strings and other types are skipped.
                        if (value is Array)
                        {
                            Array rows = (Array)value;
                            for (int r = 0; r < rows.Length; r++)
                            {
                                Array row = (Array)rows.GetValue(r);
                                for (int c = 0; c < row.Length; c++)
                                {
                                    object item = row.GetValue(c);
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
                                            number = (double)item;
                                            if (number == 0d)
                                            {
                                                return 0d;
                                            }
                                            product *= number;
                                            empty = false;
                                            break;
                                        case TypeCode.DateTime:
                                            number = SpreadsheetUtils.DateToDouble((DateTime)item, this.Context.GetSettings().Is1904DateSystem());
                                            if (number == 0d)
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
            if (empty)
            {
                return 0d;
            }
            return product;
        }

        private object SumOfSquaredDifferences(FormulaNode formula, Cell cell)
        {
            // Same vector handling and length check as DotProduct, but the Pearson coefficient is
            // squared, so r = -0.8 gives 0.64. An error from the coefficient is returned before
            // squaring.
            FormulaNode firstNode = (FormulaNode)formula.GetChildren()[0];
            double[] xs = this.EvaluateDoubleVector(firstNode, cell);
            if (xs == null)
            {
                return null;
            }
            FormulaNode secondNode = (FormulaNode)formula.GetChildren()[1];
            double[] ys = this.EvaluateDoubleVector(secondNode, cell);
            if (ys == null)
            {
                return null;
            }
            if (xs.Length != ys.Length)
            {
                return ErrorValue.NA;
            }
            object correlation = LinearRegression.PearsonCorrelationCoefficient(xs, ys);
            if (correlation is ErrorValue)
            {
                return correlation;
            }
            return (double)correlation * (double)correlation;
        }

        private object CombineOperands(FormulaNode formula, Cell cell)
        {
            // Like CompareOperands, both operands are passed unchecked, here to
            // ComputeQuartileValue.
            object first = this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell);
            object second = this.EvaluateOperand((FormulaNode)formula.GetChildren()[1], cell);
            return Analytics.Distributions.DistributionFunctions.ComputeQuartileValue(first, second, this.Context.GetSettings());
        }

        private object RankOfValue(FormulaNode formula, Cell cell)
        {
            // Only 2 or 3 arguments are accepted. Any other count throws a FormulaException whose
            // message includes the sheet name and cell address, so this is not returned as an
            // error value.
            if (formula.GetChildren() == null || (formula.GetChildren().Count != 2 && formula.GetChildren().Count != 3))
            {
                throw new FormulaException(ErrorCode.WrongArgumentCount, FeatureFlags.atbh(328690) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(328732) + cell.GetAddress());
            }
            FormulaNode numberNode = (FormulaNode)formula.GetChildren()[0];
            object number = this.EvaluateOperand(numberNode, cell);
            FormulaNode referenceNode = (FormulaNode)formula.GetChildren()[1];
            object reference = this.EvaluateOperand(referenceNode, cell);
            // The reference is checked before the number, so a non-range reference gives #NUM!
            // even when the number is also invalid. A number that is not a double then gives
            // #VALUE!.
            if (!(reference is object[][]))
            {
                return ErrorValue.Num;
            }
            object[][] rows = (object[][])reference;
            if (!(number is double))
            {
                return ErrorValue.Value;
            }
            object[] firstRow = rows[0];
            ArrayList values = new ArrayList();
            for (int r = 0; r < rows.Length; r++)
            {
                // The width of the first row is used for every row. Only double cells are ranked,
                // and blanks, text and errors in the range are ignored.
                for (int c = 0; c < firstRow.Length; c++)
                {
                    object item = rows[r][c];
                    if (item is double)
                    {
                        values.Add(item);
                    }
                }
            }
            values.Sort();
            double target = (double)number;
            int index;
            // Searches the ascending sorted list for the first equal value. If the number is not
            // in the range the answer is #N/A, and the order argument is not evaluated in that
            // case.
            for (index = 0; index < values.Count; index++)
            {
                if ((double)values[index] == target)
                {
                    break;
                }
            }
            if (index == values.Count)
            {
                return ErrorValue.NA;
            }
            if (formula.GetChildren().Count == 3)
            {
                FormulaNode orderNode = (FormulaNode)formula.GetChildren()[2];
                object order = this.EvaluateOperand(orderNode, cell);
                if (!(order is double))
                {
                    return ErrorValue.Value;
                }
                // A nonzero order gives the ascending rank, which is the first matching position
                // plus one. With sorted values [1,3,3,5] and target 3, that is 2.
                if ((int)ValueConverter.ToDouble(order) != 0)
                {
                    return (double)(index + 1);
                }
            }
            // For descending rank, index moves past the last duplicate and the rank is Count -
            // index + 1. With [1,3,3,5] and target 3, index stops at 3, so 4 - 3 + 1 = 2. Target 5
            // stops at 4, which gives 1.
            index++;
            for (; index < values.Count; index++)
            {
                if ((double)values[index] != target)
                {
                    break;
                }
            }
            return (double)(values.Count - index + 1);
        }

        private object EvaluateDistributionTail(FormulaNode formula, Cell cell)
        {
            // Accepts 3 to 6 arguments: periods, payment, present value, optional future value,
            // optional type and optional guess. Any other count throws a FormulaException.
            int count = formula.GetChildren().Count;
            if (formula.GetChildren() == null || count < 3 || count > 6)
            {
                throw new FormulaException(ErrorCode.WrongArgumentCount, FeatureFlags.atbh(328738) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(328780) + cell.GetAddress());
            }
            object value = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(value is double))
            {
                return value;
            }
            double periods = (double)value;
            double payment = 0d;
            double futureValue = 0d;
            bool futureValueRead = false;
            object paymentValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[1], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(paymentValue is double))
            {
                return paymentValue;
            }
            payment = (double)paymentValue;
            // When payment is 0 or more, the future value (argument 3) is evaluated before the
            // present value (argument 2). Otherwise it is read after. This order decides which
            // error is returned when both arguments fail.
            if (payment >= 0d && count > 3)
            {
                object futureValueValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[3], cell), this.Context.GetSettings().Is1904DateSystem());
                if (futureValueValue is double)
                {
                    futureValue = (double)futureValueValue;
                    futureValueRead = true;
                }
                else
                {
                    return futureValueValue;
                }
            }
            double presentValue = 0d;
            object presentValueValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[2], cell), this.Context.GetSettings().Is1904DateSystem());
            if (!(presentValueValue is double))
            {
                return presentValueValue;
            }
            presentValue = (double)presentValueValue;
            // The flag keeps the future value from being evaluated a second time when it was
            // already read above.
            if (count > 3 && !futureValueRead)
            {
                object futureValueValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[3], cell), this.Context.GetSettings().Is1904DateSystem());
                if (futureValueValue is double)
                {
                    futureValue = (double)futureValueValue;
                }
                else
                {
                    return futureValueValue;
                }
            }
            double type = 0d;
            if (count > 4)
            {
                object typeValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[4], cell), this.Context.GetSettings().Is1904DateSystem());
                if (typeValue is double)
                {
                    type = (double)typeValue;
                    if (type != 0d)
                    {
                        type = 1d;
                    }
                }
                else
                {
                    return typeValue;
                }
            }
            double guess = 0.1;
            if (count > 5)
            {
                object guessValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[5], cell), this.Context.GetSettings().Is1904DateSystem());
                if (guessValue is double)
                {
                    guess = (double)guessValue;
                    // A guess of 0 is replaced by the 0.1 default.
                    if (guess == 0d)
                    {
                        guess = 0.1;
                    }
                }
                else
                {
                    return guessValue;
                }
            }
            // These range checks come after every argument has been read, so an error in any
            // argument is returned ahead of #NUM! or #VALUE! from them.
            if (periods == 0d)
            {
                return ErrorValue.Num;
            }
            if (guess <= -1d)
            {
                return ErrorValue.Value;
            }
            return FinancialFunctions2.RateByIteration(periods, payment, presentValue, futureValue, type, guess);
        }

        private object BuildCrossMatrix(FormulaNode formula, Cell cell)
        {
            // The second argument is the known y range. A blank or non-array value makes the whole
            // result null.
            FormulaNode node = (FormulaNode)formula.GetChildren()[1];
            object known = this.EvaluateOperand(node, cell);
            if (known == null)
            {
                return null;
            }
            if (!(known is Array))
            {
                return null;
            }
            double[][] matrix = FormulaHelpers.ToNumberMatrix(known, this.Context.GetSettings().Is1904DateSystem());
            // Flattens the matrix row by row, using the width of the first row. In a 2x3 range,
            // the cell at row 1, column 2 lands at 1*3+2 = 5.
            double[] row = matrix[0];
            int rowCount = matrix.Length;
            int columnCount = row.Length;
            double[] ys = new double[rowCount * columnCount];
            for (int r = 0; r < rowCount; r++)
            {
                row = matrix[r];
                for (int c = 0; c < columnCount; c++)
                {
                    ys[r * columnCount + c] = row[c];
                }
            }
            node = (FormulaNode)formula.GetChildren()[0];
            double[][] xs = FormulaHelpers.ToNumberMatrix(this.EvaluateOperand(node, cell), this.Context.GetSettings().Is1904DateSystem());
            object[][] fit = LinearRegression.FitLinearModel(ys, xs);
            object[][] result = new object[7][];
            // The output has 7 rows, each as wide as the number of x columns. Rows 0, 1, 3 and 5
            // hold fixed label strings, row 1 with a 1-based column number, and cells left unset
            // stay null.
            int variableCount = xs[0].Length;
            for (int i = 0; i < 7; i++)
            {
                result[i] = new object[variableCount];
                switch (i)
                {
                    case 0:
                        result[0][0] = FeatureFlags.atbh(328786) + variableCount.ToString() + FeatureFlags.atbh(328846);
                        break;
                    case 1:
                        for (int k = 0; k < variableCount; k++)
                        {
                            result[1][k] = FeatureFlags.atbh(328866) + (k + 1).ToString() + FeatureFlags.atbh(328874);
                        }
                        break;
                    case 2:
                        for (int k = 0; k < variableCount; k++)
                        {
                            // Coefficients are copied in reverse order. With 3 variables, column 0
                            // takes fit[0][2] and column 2 takes fit[0][0].
                            result[2][k] = fit[0][variableCount - k - 1];
                        }
                        break;
                    case 3:
                        result[3][0] = FeatureFlags.atbh(328904);
                        break;
                    case 4:
                        // Takes the entry of fit[0] that follows the coefficients.
                        result[4][0] = fit[0][variableCount];
                        break;
                    case 5:
                        result[5][0] = FeatureFlags.atbh(328926);
                        break;
                    case 6:
                        result[6][0] = fit[2][1];
                        break;
                }
            }
            return result;
        }

        private object LogTransformMatrix(FormulaNode formula, Cell cell)
        {
            // Takes the natural log of every y value, fits a linear model on x, and exponentiates
            // the first result row, giving multiplicative factors exp(b) in place of the fitted b
            // values.
            double[][] xs = null;
            FormulaNode node = (FormulaNode)formula.GetChildren()[0];
            object known = this.EvaluateOperand(node, cell);
            if (known == null)
            {
                return null;
            }
            if (!(known is Array))
            {
                return null;
            }
            double[][] matrix = FormulaHelpers.ToNumberMatrix(known, this.Context.GetSettings().Is1904DateSystem());
            double[] row = matrix[0];
            int rowCount = matrix.Length;
            int columnCount = row.Length;
            double[] ys = new double[rowCount * columnCount];
            for (int r = 0; r < rowCount; r++)
            {
                row = matrix[r];
                for (int c = 0; c < columnCount; c++)
                {
                    ys[r * columnCount + c] = row[c];
                }
            }
            // Every y must be strictly positive before its log is taken. Writing the test as !(y >
            // 0) also sends NaN to #NUM!.
            for (int i = 0; i < ys.Length; i++)
            {
                if (!(ys[i] > 0d))
                {
                    return ErrorValue.Num;
                }
                ys[i] = Math.Log(ys[i]);
            }
            if (formula.GetChildren().Count > 1)
            {
                node = (FormulaNode)formula.GetChildren()[1];
                xs = FormulaHelpers.ToNumberMatrix(this.EvaluateOperand(node, cell), this.Context.GetSettings().Is1904DateSystem());
            }
            if (xs != null && xs.Length != 0)
            {
                // A single row of x values that matches the y count is transposed into one column,
                // so each y gets its own row. For example, 4 y values with a 1x4 x range become
                // 4x1.
                if (xs.Length == 1 && xs[0].Length == ys.Length)
                {
                    xs = LinearRegression.Transpose(xs);
                }
            }
            else
            {
                // With no x range, x defaults to 1, 2, ..., n as one column, so 3 y values give
                // {{1},{2},{3}}.
                xs = new double[ys.Length][];
                for (int i = 0; i < ys.Length; i++)
                {
                    xs[i] = new double[1];
                    xs[i][0] = i + 1;
                }
            }
            object[][] fit = LinearRegression.FitLinearModel(ys, xs);
            for (int i = 0; i < fit[0].Length; i++)
            {
                fit[0][i] = Math.Exp((double)fit[0][i]);
            }
            // In rows 2 to 4, every column from index 2 on is overwritten with the same fixed
            // string.
            for (int r = 2; r < 5; r++)
            {
                object[] fitRow = fit[r];
                for (int c = 2; c < fitRow.Length; c++)
                {
                    fitRow[c] = FeatureFlags.atbh(328948);
                }
            }
            return fit;
        }

        private object InterpolateSeries(FormulaNode formula, Cell cell)
        {
            object value = this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell);
            if (value == null)
            {
                return null;
            }
            // The first two arguments are each flattened to number lists. A blank returns null and
            // an error is passed up. The third argument is the lower bound.
            object converted = FormulaHelpers.FlattenToNumbers(value, cell, this.Context.GetSettings().Is1904DateSystem(), true);
            if (converted is ErrorValue)
            {
                return converted;
            }
            double[] values = (double[])converted;
            value = this.EvaluateOperand((FormulaNode)formula.GetChildren()[1], cell);
            if (value == null)
            {
                return null;
            }
            converted = FormulaHelpers.FlattenToNumbers(value, cell, this.Context.GetSettings().Is1904DateSystem(), true);
            if (converted is ErrorValue)
            {
                return converted;
            }
            double[] weights = (double[])converted;
            object lowerValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[2], cell), this.Context.GetSettings().Is1904DateSystem());
            if (lowerValue is ErrorValue)
            {
                return lowerValue;
            }
            double lower = (double)lowerValue;
            // A fourth argument makes this a range query through WeightedSumInRange. Without it,
            // WeightForValue looks up the single lower value.
            if (formula.GetChildren().Count > 3)
            {
                object upperValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)formula.GetChildren()[3], cell), this.Context.GetSettings().Is1904DateSystem());
                if (upperValue is ErrorValue)
                {
                    return upperValue;
                }
                double upper = (double)upperValue;
                return Statistics.Distributions.DistributionFunctions.WeightedSumInRange(values, weights, lower, upper);
            }
            return Statistics.Distributions.DistributionFunctions.WeightForValue(values, weights, lower);
        }

        private object ResolveValue2(FormulaNode formula, Cell cell)
        {
            // The evaluated argument goes to ModeCalculator.Mode as it is, with no blank or error
            // handling here.
            object value = this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell);
            return ModeCalculator.Mode(value);
        }

        private object FirstCharacterCode(FormulaNode formula, Cell cell)
        {
            object value = this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell);
            if (value == null)
            {
                return ErrorValue.Value;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            // Any value is first turned to text with ToString, so the number 65 becomes "65" and
            // the result is the code of '6', which is 54.
            string text = value.ToString();
            if (text.Length == 0)
            {
                return ErrorValue.Value;
            }
            // Returns the UTF-16 code unit of the first character as a double, so "Apple" gives
            // 65.
            return (double)text[0];
        }

        private object ConvertToLogical(FormulaNode formula, Cell cell)
        {
            // The evaluated argument is passed to TextSanitizer.CleanText without any blank or
            // error check.
            object value = this.EvaluateOperand((FormulaNode)formula.GetChildren()[0], cell);
            return TextSanitizer.CleanText(value);
        }
    }
}
