/*
 * Evaluates a group of worksheet functions for FormulaEvaluator. Each method takes a parsed
 * FormulaNode and the cell being computed, evaluates child nodes recursively through EvaluateNode,
 * coerces the results, and returns a double, string, array or ErrorValue. Numeric coercion goes
 * through FormulaHelpers.ConvertToDouble with the workbook's 1904-date setting, and most methods
 * return the first ErrorValue they meet unchanged so errors propagate up the tree. Wrong argument
 * counts are raised as FormulaException rather than returned as error values. ResolveReference
 * turns the raw data bytes of a reference node into a four-slot location array, which
 * EvaluateCellInfo uses for its reference-taking keys.
 */
#region Using Directives

using System;
using System.Text;
using System.Data;
using Analytics.Distributions;
using Annotations;
using App.Charting.Expressions;
using App.Formulas3;
using App.Records2;
using App.Spreadsheet;
using App.Spreadsheet3;
using Arrays;
using ask;
using bcm;
using Codes3;
using Config2;
using Debugging;
using Errors2;
using Evaluation2;
using Finance;
using FinancialFunctions;
using Ranges2;
#endregion

namespace Formulas5
{
    internal partial class FormulaEvaluator
    {
        //--------------------------------------------------------
        private object EvaluateRateBasedValue(FormulaNode formula, Cell cell)
        {
            // Takes three arguments and returns NormalMath.NormalQuantile(first, second, third).
            // Each argument is converted to double before the next one is evaluated, so later
            // arguments are never evaluated once an earlier one fails to convert.
            object value;

            #region Uninteresting Variables
            double d;
            #endregion
            //***** Recursive calls to Evaluate(...) *****
            value = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[0], cell), Context.GetSettings().UsesDate1904());
            if (value is double)
            {
                d = (double) value;
                // The first argument must lie in the closed range 0 to 1. A value such as 1.2
                // yields #NUM! without evaluating the other two arguments.
                if (d >= 0 && d <= 1)
                {
                    value = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[1], cell), Context.GetSettings().UsesDate1904());
                    if (value is double)
                    {
                        double y = (double) value;
                        value = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[2], cell), Context.GetSettings().UsesDate1904());
                        if (value is double)
                        {
                            double x = (double) value;
                            // Only a negative third argument is rejected; zero passes through to
                            // NormalQuantile.
                            if (x < 0)
                                return ErrorValue.Number;
                            return NormalMath.NormalQuantile(d, y, x);
                        }
                    }
                    // Reached when the second or third conversion did not produce a double; that
                    // non-double result is returned as is.
                    return value;
                }
                return ErrorValue.Number;
            }

            return value;
        }
        //--------------------------------------------------------
        private object EvaluateIntegerPeriodFunction(FormulaNode formula, Cell cell)
        {
            // Takes three arguments, validated strictly in order, and passes them to
            // DistributionFunctions.PoissonDensity. A failed conversion returns the converted
            // result unchanged, and a range violation returns #NUM!.
            object ret;
            #region Uninteresting Variables
            double d, y;
            #endregion
            //***** Recursive calls to Evaluate(...) *****
            ret = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[0], cell), Context.GetSettings().UsesDate1904());
            if (ret is double == false)
                return ret;
            d = (double) ret;
            // The first argument may be zero but not negative.
            if (d < 0)
                return ErrorValue.Number;
            ret = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[1], cell), Context.GetSettings().UsesDate1904());
            if (ret is double == false)
                return ret;
            y = (double) ret;
            // The second argument must be strictly positive, so 0 gives #NUM!.
            if (y <= 0)
                return ErrorValue.Number;
            ret = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[2], cell), Context.GetSettings().UsesDate1904());
            if (ret is double)
            {
                // The cast truncates toward zero, so 3.7 becomes 3. Any nonzero third argument,
                // including -0.5, is passed as true.
                ret = DistributionFunctions.PoissonDensity((int) d, y, (double) ret != 0.0);
                return ret;
            }
            return ret;
        }
        //--------------------------------------------------------
        private object EvaluateFourArgumentFinancial(FormulaNode formula, Cell cell)
        {
            // Takes four arguments and passes them to NormalMath.NormalValue. Only the third is
            // range-checked, and each conversion failure returns its result immediately.
            object ret;
            #region Uninteresting Variables
            double d, y, x;
            #endregion
            //***** Recursive calls to Evaluate(...) *****
            ret = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[0], cell), Context.GetSettings().UsesDate1904());
            if (ret is double == false)
                return ret;
            d = (double) ret;
            ret = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[1], cell), Context.GetSettings().UsesDate1904());
            if (ret is double == false)
                return ret;
            y = (double) ret;
            ret = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[2], cell), Context.GetSettings().UsesDate1904());
            if (ret is double == false)
                return ret;
            x = (double) ret;
            // A negative third argument gives #NUM!; zero is accepted.
            if (x < 0)
                return ErrorValue.Number;
            ret = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[3], cell), Context.GetSettings().UsesDate1904());
            // The fourth argument becomes a flag: any nonzero value means true.
            if (ret is double)
                return NormalMath.NormalValue(d, y, x, (double) ret != 0.0);

            return ret;
        }
        //--------------------------------------------------------
        private object EvaluateSingleValueFunctionOne(FormulaNode formula, Cell cell)
        {
            // Converts the single argument and returns StandardNormalCdf of it; a non-double
            // conversion result is returned unchanged.
            object ret = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[0], cell), Context.GetSettings().UsesDate1904());
            if (ret is double)
            {
                double x = (double) ret;
                return NormalMath.StandardNormalCdf(x);
            }
            return ret;
        }
        //--------------------------------------------------------
        private object EvaluateSingleValueFunctionTwo(FormulaNode formula, Cell cell)
        {
            // Converts the single argument and returns Probit of it; a non-double conversion
            // result is returned unchanged.
            object ret = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) formula.GetChildren()[0], cell), Context.GetSettings().UsesDate1904());
            if (ret is double)
            {
                double x = (double) ret;
                return NormalMath.Probit(x);
            }
            return ret;
        }
        //--------------------------------------------------------
        private object EvaluateNetPresentValue(FormulaNode formula, Cell cell)
        {
            // Discounts every argument after the first by (1 + rate)^n and sums the results. n
            // advances only when a value is actually discounted, so skipped arguments do not shift
            // later periods. Example: rate 0.1 with 110 and 121 gives 110/1.1 + 121/1.21 = 100 +
            // 100 = 200.
            object value;
            double ret = 0;

            #region Uninteresting Variables
            int node;
            // n starts at 1, so the first cash flow is already discounted by one full period.
            int n = 1;
            double r;
            #endregion
            //***** Recursive calls to Evaluate(...) *****
            value = this.EvaluateNode((FormulaNode) formula.GetChildren()[0], cell);
            value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().UsesDate1904());
            if (value is ErrorValue)
                return value;
            r = (double) value;
            // double.Epsilon is the smallest positive double, so this rejects any rate at or below
            // -1, where 1 + rate is zero or negative. For example, -1 gives 0 and -2 gives -1, and
            // both return #DIV/0!.
            if (r + 1 < double.Epsilon)
                return ErrorValue.DivisionByZero; // cannot divide by zero

            for (node = 1; node < formula.GetChildren().Count; node++)
            {
                FormulaNode arg = (FormulaNode) formula.GetChildren()[node];
                value = this.EvaluateNode(arg, cell);
                // Null results are skipped and consume no period.
                if (value != null)
                {
                    if (value is ErrorValue)
                        return value; // fundamental error

                    switch (System.Type.GetTypeCode(value.GetType()))
                    {
                        // Empty, DBNull and Decimal values contribute nothing and leave n
                        // unchanged.
                        case System.TypeCode.Empty:
                        case System.TypeCode.DBNull:
                        case System.TypeCode.Decimal:
                            break;
                        case System.TypeCode.Double:
                            ret += (double) value / Math.Pow(1 + r, n);
                            n++;
                            break;
                        case System.TypeCode.DateTime:
                            ret += SpreadsheetUtils.DateToDouble((System.DateTime) value, Context.GetSettings().UsesDate1904()) / Math.Pow(1 + r, n);
                            n++;
                            break;
                        // A string must look like a formatted number or the whole call returns
                        // #VALUE!. A parse failure also yields #VALUE!.
                        case System.TypeCode.String:
                            if (!WorkbookUtilities.IsFormattedNumber((string) value))
                                return ErrorValue.Value;
                            try
                            {
                                ret += Double.Parse((string) value) / System.Math.Pow(1 + r, n);
                                n++;
                            }
                            catch
                            {
                                return ErrorValue.Value;
                            }
                            break;
                        // An array is walked as an array of inner arrays. Only Double and DateTime
                        // elements are discounted, nulls and other element types are skipped, and
                        // an ErrorValue element aborts with that error.
                        case System.TypeCode.Object:
                            if (value is System.Array)
                            {
                                System.Array a = (System.Array) value;
                                for (int n2 = 0; n2 < a.Length; n2++)
                                {
                                    System.Array range1 = (System.Array) a.GetValue(n2);
                                    for (int c = 0; c < range1.Length; c++)
                                    {
                                        object val = range1.GetValue(c);
                                        if (val == null)
                                            continue;
                                        if (val is ErrorValue)
                                            return val;
                                        switch (System.Type.GetTypeCode(val.GetType()))
                                        {
                                            case System.TypeCode.Double:
                                                ret += (double) val / Math.Pow(1 + r, n);
                                                n++;
                                                break;
                                            case System.TypeCode.DateTime:
                                                ret += SpreadsheetUtils.DateToDouble((System.DateTime) val, Context.GetSettings().UsesDate1904()) / Math.Pow(1 + r, n);
                                                n++;
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                        // A direct boolean argument counts as 1 or 0 and consumes a period. For
                        // example, TRUE in the first cash-flow position adds 1/(1 + rate).
                        case System.TypeCode.Boolean:
                            ret += ((bool) value ? 1 : 0) / System.Math.Pow(1 + r, n);
                            n++;
                            break;
                    }
                }
            }
            // The accumulated sum is returned boxed as a double. With no cash-flow arguments the
            // result is 0.
            return ret;
        }
        //--------------------------------------------------------
        private object EvaluateFiveValueFunction(FormulaNode formula, Cell cell)
        {
            // init to a set of zeros
            double[] args = new double[5];
            // Fills five slots by argument position and passes them to
            // FinancialFunctions2.PresentValue. Slots for absent or null arguments, and for
            // non-string, non-double values such as booleans or dates, keep their default 0.
            for (int i = 0; i < formula.GetChildren().Count; i++)
            {
                FormulaNode arg = (FormulaNode) formula.GetChildren()[i];
                object res;
                //***** Recursive calls to Evaluate(...) *****
                res = this.EvaluateNode(arg, cell);
                if (res != null)
                {
                    if (res is ErrorValue)
                    {
                        return res; // fundamental error
                    }
                    // A string argument makes the whole call #VALUE!, while an ErrorValue was
                    // already returned above before this type check.
                    TypeCode tc = System.Type.GetTypeCode(res.GetType());

                    // treated as a scalar
                    switch (tc)
                    {
                        case System.TypeCode.Double:
                            args[i] = (double) res;
                            break;
                        case System.TypeCode.String:
                            // string not allowed
                            return ErrorValue.Value;
                    }
                }
            }
            return FinancialFunctions2.PresentValue(args[0], args[1], args[2], args[3], args[4]);
        }
        //--------------------------------------------------------
        private object EvaluateFivePointPairedSummary(FormulaNode formula, Cell cell)
        {
            #region Uninteresting Variables
            // Same positional five-slot filling as EvaluateFiveValueFunction, feeding
            // FinancialFunctions2.Payment. Unfilled slots stay 0 and a string argument yields
            // #VALUE!.
            int node;
            #endregion
            // init to a set of zeros
            double[] args = new double[5];
            for (node = 0; node < formula.GetChildren().Count; node++)
            {
                FormulaNode arg = (FormulaNode) formula.GetChildren()[node];
                object value;
                //***** Recursive calls to Evaluate(...) *****
                value = this.EvaluateNode(arg, cell);
                if (value != null)
                {
                    if (value is ErrorValue)
                        return value; // fundamental error
                    TypeCode tc = System.Type.GetTypeCode(value.GetType());
                    if (tc == System.TypeCode.Double)
                        args[node] = (double) value; // treated as a scalar
                    else if (tc == System.TypeCode.String)
                        return ErrorValue.Value; // string not allowed
                }
            }
            // Returns #DIV/0! only when the first two slots are both zero, including when those
            // arguments were omitted. If either one is nonzero, the values go on to Payment.
            if ((args[0] == 0) && (args[1] == 0))
                return ErrorValue.DivisionByZero;
            // *** if we get here, our arguments are okay ***
            return FinancialFunctions2.Payment(args[0], args[1], args[2], args[3], args[4]);
        }
        //--------------------------------------------------------
        private object EvaluateFivePointCountSummary(FormulaNode formula, Cell cell)
        {
            // Same positional five-slot filling, feeding FinancialFunctions2.NumberOfPeriods with
            // no extra check on the values.
            int node;

            // init to a set of zeros
            double[] args = new double[5];
            for (node = 0; node < formula.GetChildren().Count; node++)
            {
                FormulaNode arg = (FormulaNode) formula.GetChildren()[node];
                object value;
                //***** Recursive calls to Evaluate(...) *****
                value = this.EvaluateNode(arg, cell);
                if (value != null)
                {
                    if (value is ErrorValue)
                        return value; // fundamental error
                    TypeCode tc = System.Type.GetTypeCode(value.GetType());
                    switch (tc)
                    {
                        case System.TypeCode.Double:
                            args[node] = (double) value;
                            break; // treated as a scalar
                        case System.TypeCode.String:
                            return ErrorValue.Value; // string not allowed
                    }
                }
            }
            // *** if we get here, our arguments are okay ***
            return FinancialFunctions2.NumberOfPeriods(args[0], args[1], args[2], args[3], args[4]);
        }
        //--------------------------------------------------------
        private object SumCountingArguments(FormulaNode formula, Cell cell)
        {
            // Produces a count-style total over the arguments. A number, date, boolean,
            // numeric-looking string or non-error object counts as one, and an array adds
            // ArrayHelpers.CountNumbers. A double from a node whose first data byte is one of the
            // listed values is added as its value rather than counted.
            double dbl;
            object value;
            // Accepts 1 to 255 arguments. A null child list, an empty one or more than 255 entries
            // raise FormulaException, whose message carries the sheet name and cell address.
            if (formula.GetChildren() == null || formula.GetChildren().Count == 0 ||
                formula.GetChildren().Count > 255)
                throw new FormulaException(ErrorCode.InvalidArgument,
                    FeatureFlags.GetString(344898) + cell.GetSheet().GetWorksheet().GetName() + FeatureFlags.GetString(344940) + cell.GetAddress());

            dbl = (double) 0.0;
            for (int node = 0; node < formula.GetChildren().Count; node++)
            {
                FormulaNode arg = (FormulaNode) formula.GetChildren()[node];
                //***** Recursive calls to Evaluate(...) *****
                value = this.EvaluateNode(arg, cell);
                if (value != null)
                {
                    switch (System.Type.GetTypeCode(value.GetType()))
                    {
                        // Example: a node whose first data byte is 36 and which evaluates to 4.0
                        // raises the total by 4. A node with data bytes outside the list that
                        // evaluates to 4.0 raises it by 1.
                        case System.TypeCode.Double:
                            // is the argument a reference?
                            if (arg.GetData() != null && arg.GetData().Length > 0)
                                switch (arg.GetData()[0])
                                {
                                    case 23:
                                    case 24:
                                    case 35:
                                    case 36:
                                    case 37:
                                    case 45:
                                    case 59:
                                    case 67:
                                    case 68:
                                    case 69:
                                    case 77:
                                    case 91:
                                    case 99:
                                    case 100:
                                    case 101:
                                    case 109:
                                    case 123:
                                        dbl += (double) value;
                                        break;
                                    default:
                                        dbl++;
                                        break;
                                }
                            else
                                // constant
                                dbl++;
                            break;
                        // Strings count only when IsFormattedNumber accepts them; other strings
                        // are ignored without raising an error.
                        case System.TypeCode.String:
                            string s = (string) value;
                            if (WorkbookUtilities.IsFormattedNumber(s))
                                dbl++;
                            break;
                        case System.TypeCode.Boolean:
                        case System.TypeCode.DateTime:
                            dbl++;
                            break;
                        // ErrorValue results are neither counted nor returned, so one error
                        // argument does not stop the loop. Any other non-array object counts as
                        // one.
                        default:
                            if (value is System.Array)
                                dbl += ArrayHelpers.CountNumbers(value);
                            else if (!(value is ErrorValue))
                                dbl++;
                            break;
                    }
                }
            }
            // The count is returned boxed as a double, not an int.
            return dbl;
        }

        //--------------------------------------------------------
        private object CountNonEmptyArguments(FormulaNode formula, Cell cell)
        {
            // Follows the same scheme as SumCountingArguments with a longer token list for the
            // value-adding case. Every string (even empty), boolean or date counts one, and arrays
            // add ArrayHelpers.CountNonNull.
            double dbl;
            object value;
            // Accepts the same 1 to 255 argument range as SumCountingArguments, with its own
            // message strings.
            if (formula.GetChildren() == null || formula.GetChildren().Count == 0 ||
                formula.GetChildren().Count > 255)
                throw new FormulaException(ErrorCode.InvalidArgument,
                    FeatureFlags.GetString(344946) + cell.GetSheet().GetWorksheet().GetName() + FeatureFlags.GetString(344988) + cell.GetAddress());

            dbl = (double) 0.0;
            for (int node = 0; node < formula.GetChildren().Count; node++)
            {
                FormulaNode arg = (FormulaNode) formula.GetChildren()[node];
                //***** Recursive calls to Evaluate(...) *****
                value = this.EvaluateNode(arg, cell);
                if (value != null)
                {
                    switch (System.Type.GetTypeCode(value.GetType()))
                    {
                        case System.TypeCode.Double:
                            // is the argument a reference?
                            if (arg.GetData() != null && arg.GetData().Length > 0)
                                switch (arg.GetData()[0])
                                {
                                    case 24:
                                    case 35:
                                    case 36:
                                    case 37:
                                    case 44:
                                    case 45:
                                    case 58:
                                    case 59:
                                    case 67:
                                    case 68:
                                    case 69:
                                    case 76:
                                    case 77:
                                    case 90:
                                    case 91:
                                    case 99:
                                    case 100:
                                    case 101:
                                    case 108:
                                    case 109:
                                    case 122:
                                    case 123:
                                        dbl += (double) value;
                                        break;
                                    default:
                                        dbl++;
                                        break;
                                }
                            else
                                // constant
                                dbl++;
                            break;
                        case System.TypeCode.DateTime:
                        case System.TypeCode.String:
                        case System.TypeCode.Boolean:
                            dbl++;
                            break;
                        // Only arrays contribute here. ErrorValue results and other objects are
                        // silently ignored, unlike SumCountingArguments, which counts non-error
                        // objects.
                        default:
                            if (value is System.Array)
                                dbl += ArrayHelpers.CountNonNull(value);
                            break;
                    }
                }
            }
            return dbl;
        }

        //--------------------------------------------------------
        private object EvaluateIsBlank2(FormulaNode formula, Cell cell)
        {
            // Evaluates only the first child. A null result or an empty string gives 1.0, and an
            // array gives the blank count from ArrayHelpers.CountBlanks. Anything else, including
            // 0.0 or an ErrorValue, gives 0.0.
            FormulaNode arr = (FormulaNode) formula.GetChildren()[0];
            object obj = this.EvaluateNode(arr, cell);
            if (obj != null)
            {
                if (obj is System.Array)
                {
                    double isblank = ArrayHelpers.CountBlanks(obj);
                    return isblank;
                }
                else
                {
                    if (obj is string)
                    {
                        // is the argument an empty string
                        if (((string) obj).Length == 0)
                            return 1.0;
                        else
                        {
                            return 0.0;
                        }
                    }
                    else
                    {
                        return 0.0;
                    }
                }
            }
            else
            {
                return 1.0;
            }
        }

        //--------------------------------------------------------
        private object ConcatenateArguments(FormulaNode formula, Cell cell)
        {
            // Joins the text of every argument in order. Null results add nothing, and the first
            // ErrorValue aborts the call with that error.
            StringBuilder ret;
            object value;
            double datetime;

            #region Uninteresting Variables
            int node;
            bool bln;
            #endregion
            ret = new StringBuilder();
            for (node = 0; node < formula.GetChildren().Count; node++)
            {
                FormulaNode arg = (FormulaNode) formula.GetChildren()[node];
                //***** Recursive calls to Evaluate(...) *****
                value = this.EvaluateNode(arg, cell);
                if (value != null)
                {
                    if (value is ErrorValue)
                        return value; // fundamental error
                    switch (System.Type.GetTypeCode(value.GetType()))
                    {
                        // Doubles and dates both leave the switch through the Append after it.
                        // Dates become serial numbers under the 1904 setting, so the appended text
                        // is a number, not a formatted date.
                        case System.TypeCode.Double:
                            datetime = (double) value;
                            break;
                        case System.TypeCode.DateTime:
                            datetime = SpreadsheetUtils.DateToDouble((System.DateTime) value, Context.GetSettings().UsesDate1904());
                            break;
                        // Strings and every unlisted type append ToString(). The continue moves to
                        // the next argument and skips the numeric append below.
                        case System.TypeCode.String:
                        default:
                            ret.Append(value.ToString());
                            continue;
                        // A boolean appends one of two fixed strings, chosen by its value.
                        case System.TypeCode.Boolean:
                            bln = (bool) value;
                            if (bln)
                                ret.Append(FeatureFlags.GetString(344994));
                            else
                                ret.Append(FeatureFlags.GetString(345006));
                            continue;
                    }
                    // StringBuilder.Append(double) formats the number with the current culture.
                    ret.Append(datetime);
                }
            }
            return ret.ToString();
        }

        //--------------------------------------------------------
        private bool HasNamedParent(FormulaNode formula)
        {
            // Walks up the ancestors starting at the immediate parent and returns true as soon as
            // one has a name equal to a fixed string. The node itself is not checked, and a node
            // without a parent returns false.
            FormulaNode p = formula.GetParent();
            bool foundRef = false;

            while (p != null)
            {
                string type = p.GetName();

                if (type != null && type == FeatureFlags.GetString(345020))
                    foundRef = true;
                if (foundRef) break;
                p = p.GetParent();
            }
            if (foundRef) return true;
            return false;
        }
        //--------------------------------------------------------
        private object EvaluateArrayLength(FormulaNode formula, Cell cell)
        {
            // Requires exactly one argument; a null child list or any other count throws
            // FormulaException.
            if (formula.GetChildren() == null || formula.GetChildren().Count != 1)
            {
                throw new FormulaException(ErrorCode.InvalidArgument,
                    FeatureFlags.GetString(345044) + cell.GetSheet().GetWorksheet().GetName() + FeatureFlags.GetString(345086) + cell.GetAddress());
            }
            else
            {
                FormulaNode arr = (FormulaNode) formula.GetChildren()[0];
                // When the argument node has at least two data bytes and its first byte is 30 or
                // 31, the result is 1.0 and the node is never evaluated.
                if (arr.GetData() != null && arr.GetData().Length > 1)
                {
                    switch (arr.GetData()[0])
                    {
                        case 30:
                        case 31:
                            return 1.0;
                    }
                }

                object value;
                //***** Recursive calls to Evaluate(...) *****
                value = this.EvaluateNode(arr, cell);
                if (value is ErrorValue)
                    return value;

                System.Array arrayresult;
                // System.Array.Length counts the elements across all dimensions, so a 3 by 4 array
                // returns 12.0.
                if (value is System.Array)
                {
                    arrayresult = (System.Array) value;
                    return (double) arrayresult.Length;
                }
                else
                {
                    System.TypeCode tc;
                    tc = System.Type.GetTypeCode(value.GetType());
                    // A scalar double result returns that value itself rather than 1; any other
                    // non-array type gives #VALUE!.
                    if (tc == System.TypeCode.Double)
                        return value;

                    return ErrorValue.Value;
                }
            }
        }
        //--------------------------------------------------------
        private object EvaluateRowOrColumn(FormulaNode formula, Cell cell)
        {
            // With one argument, the result is the evaluated value when it is a double or an
            // array, a propagated ErrorValue, or #VALUE! for anything else.
            if (formula.GetChildren() != null && formula.GetChildren().Count != 0)
            {
                // More than one argument raises FormulaException.
                if (formula.GetChildren().Count > 1)
                    throw new FormulaException(ErrorCode.InvalidArgument,
                        FeatureFlags.GetString(345092) + cell.GetSheet().GetWorksheet().GetName() + FeatureFlags.GetString(345134) +
                        cell.GetAddress());
                FormulaNode arr = (FormulaNode) formula.GetChildren()[0];

                // Argument nodes whose first data byte is 23, 29, 30 or 31 are refused with an
                // exception before any evaluation.
                if (arr.GetData() != null)
                {
                    switch (arr.GetData()[0])
                    {
                        case 23:
                        case 29:
                        case 30:
                        case 31:
                            throw new FormulaException(ErrorCode.InvalidArgument,
                                FeatureFlags.GetString(345140) + cell.GetSheet().GetWorksheet().GetName() +
                                FeatureFlags.GetString(345182) + cell.GetAddress());
                    }
                }
                object value;
                //***** Recursive calls to Evaluate(...) *****
                value = this.EvaluateNode(arr, cell);
                if (value is ErrorValue)
                    return value;

                System.TypeCode tc;
                tc = System.Type.GetTypeCode(value.GetType());
                switch (tc)
                {
                    case System.TypeCode.Double:
                        return value;
                    default:
                        if (value is System.Array)
                            return value;
                        else
                        {
                            return ErrorValue.Value;
                        }
                }
            }
            else
            {
                // With no arguments, the result is the evaluating cell's 1-based position: a
                // zero-based row of 4 gives 5.0. Without a cell the result is 1.0.
                if (cell == null)
                    return 1.0;
                // The formula's own name, compared with one fixed string, chooses the row; every
                // other name gives the column.
                if (formula.GetName() == FeatureFlags.GetString(345188))
                    return (double) (cell.GetRow() + 1);
                else
                {
                    return (double) (cell.GetColumn() + 1);
                }
            }
        }
        //--------------------------------------------------------
        private int[] ResolveReference(FormulaNode formula, Cell cell)
        {
            // Decodes a reference node's data bytes into int[4]: two coordinates, then a book
            // index and a sheet index. EvaluateCellInfo reads slot 0 as the row and slot 1 as the
            // column. Returns null for first bytes not listed below and when a defined name has no
            // linked range.
            int[] ret = null;

            #region Uninteresting Variables
            int dim_area;
            int y, sheet_index, p_row, p_col;
            int word;
            #endregion
            // Defaults for the cases that do not decode a location: the sheet is the evaluating
            // cell's worksheet index (0 without a cell) and the book is the own-book index. The
            // cell's row and column serve as bases for the relative-offset cases.
            dim_area = 0;
            if (cell != null)
                dim_area = (int) cell.GetSheet().GetWorksheet().GetIndex();
            sheet_index = Context.GetSheets().GetOwnBookIndex();
            p_row = 0;
            p_col = 0;
            if (cell != null)
            {
                p_row = (int) cell.GetRow();
                p_col = (int) cell.GetColumn();
            }

            // Each case groups three token values that share one byte layout.
            byte token = (byte) formula.GetData()[0];

            switch (token)
            {
                // Bytes 1 and 2 hold an external-reference index, resolved to book and sheet
                // through GetExternalReferences. The coordinates are read at offsets 3 and 7.
                case 58:
                case 90:
                case 122:
                    ret = new int[4];
                    y = (int) System.BitConverter.ToUInt16(formula.GetData(), 1);
                    sheet_index = (int) Context.GetSheets().GetExternalReferences().GetBookIndex(y);
                    dim_area = (int) Context.GetSheets().GetExternalReferences().GetSheetIndex(y);
                    ret[0] = System.BitConverter.ToInt32(formula.GetData(), 3);
                    ret[1] = (int) DebugHelpers.ReadUInt14Value(formula.GetData(), 7);
                    ret[2] = sheet_index;
                    ret[3] = dim_area;
                    break;
                // Uses the same external-reference lookup as the previous case, but the second
                // coordinate is read at offset 11 instead of 7.
                case 59:
                case 91:
                case 123:
                    ret = new int[4];
                    ret[0] = System.BitConverter.ToInt32(formula.GetData(), 3);
                    ret[1] = (int) DebugHelpers.ReadUInt14Value(formula.GetData(), 11);
                    y = (int) System.BitConverter.ToUInt16(formula.GetData(), 1);
                    sheet_index = (int) Context.GetSheets().GetExternalReferences().GetBookIndex(y);
                    dim_area = (int) Context.GetSheets().GetExternalReferences().GetSheetIndex(y);
                    ret[2] = sheet_index;
                    ret[3] = dim_area;
                    break;
                // Coordinates are offsets relative to the evaluating cell's position. Byte 6 is
                // passed to both readers and the result stays on the default book and sheet.
                case 44:
                case 76:
                case 108:
                    ret = new int[4];
                    ret[0] = DebugHelpers.ReadRelativeOffset32(formula.GetData(), 1, p_row, formula.GetData()[6]);
                    ret[1] = DebugHelpers.ReadCompactOffset(formula.GetData(), 5, p_col, formula.GetData()[6]);
                    ret[2] = sheet_index;
                    ret[3] = dim_area;
                    break;
                // Uses the same relative decoding with the longer layout; byte 10 is passed to
                // both readers.
                case 45:
                case 77:
                case 109:
                    ret = new int[4];
                    ret[0] = DebugHelpers.ReadRelativeOffset32(formula.GetData(), 1, p_col, formula.GetData()[10]);
                    ret[1] = DebugHelpers.ReadCompactOffset(formula.GetData(), 9, p_col, formula.GetData()[10]);
                    ret[2] = sheet_index;
                    ret[3] = dim_area;
                    break;
                // Bytes 1 and 2 hold a 1-based index, so a stored 1 selects defined name 0. The
                // location comes from the name's linked range, and the sheet slot is that range's
                // worksheet rather than the evaluating sheet.
                case 35:
                case 67:
                case 99:
                    word = (int) System.BitConverter.ToUInt16(formula.GetData(), 1) - 1;
                    PokemonRecord sheet = Context.GetSheets().GetDefinedNames().GetAt(word);
                    Range2 dim = sheet.GetRecordFromLink();
                    // A name without a linked range yields null, and EvaluateCellInfo then returns
                    // an empty string or leaves its target cell null.
                    if (dim == null)
                        return null;
                    ret = new int[4];
                    ret[0] = dim.Column;
                    ret[1] = dim.Row;
                    ret[2] = sheet_index;
                    ret[3] = dim.Worksheet.GetIndex();
                    break;
                // Reads the coordinates directly at offsets 1 and 5, with the default book and
                // sheet.
                case 36:
                case 68:
                case 100:
                    ret = new int[4];
                    ret[0] = System.BitConverter.ToInt32(formula.GetData(), 1);
                    ret[1] = (int) DebugHelpers.ReadUInt14Value(formula.GetData(), 5);
                    ret[2] = sheet_index;
                    ret[3] = dim_area;
                    break;
                // Reads the coordinates directly at offsets 1 and 9, with the default book and
                // sheet.
                case 37:
                case 69:
                case 101:
                    ret = new int[4];
                    ret[0] = System.BitConverter.ToInt32(formula.GetData(), 1);
                    ret[1] = (int) DebugHelpers.ReadUInt14Value(formula.GetData(), 9);
                    ret[2] = sheet_index;
                    ret[3] = dim_area;
                    break;
            }
            return ret;
        }
        //--------------------------------------------------------
        private object EvaluateCellInfo(FormulaNode formula, Cell cell)
        {
            #region Uninteresting Variables
            // Returns information chosen by a case-insensitive key in the first argument. The
            // information concerns either the evaluating cell or the cell that ResolveReference
            // locates from an optional second argument.
            int count;
            object value;
            #endregion
            count = formula.GetChildren().Count;
            // The cell is registered with the volatile tracker before the argument count is
            // checked, so even a call that then throws has already been registered.
            if (cell != null)
                Context.VolatileTracker.Register(cell);
            // Only one or two arguments are accepted; any other count throws FormulaException.
            switch (count)
            {
                case 1:
                case 2:
                    break;
                default:
                    throw new FormulaException(ErrorCode.InvalidArgument,
                        FeatureFlags.GetString(345198) + cell.GetSheet().GetWorksheet().GetName() + FeatureFlags.GetString(345240) +
                        cell.GetAddress());
            }
            FormulaNode first = (FormulaNode) formula.GetChildren()[0];
            value = this.EvaluateNode(first, cell);
            // A non-string first argument gives #VALUE!. Uppercasing the key makes the comparisons
            // below ignore case.
            if (!(value is string))
                return ErrorValue.Value;

            string str = (string) value;
            string key = str.ToUpper();
            if (key == FeatureFlags.GetString(345246))
            {
                // Returns the evaluating cell's zero-based column plus one, boxed as an int rather
                // than a double.
                if (count == 1)
                    return (cell.GetColumn() + 1);
                int[] range1 = this.ResolveReference((FormulaNode) formula.GetChildren()[1], cell);
                // A reference that cannot be resolved yields an empty string rather than an error.
                if (range1 != null)
                    return range1[1] + 1;
                return "";
            }
            if (key == FeatureFlags.GetString(345256))
            {
                // Same as the previous key but uses the row: zero-based row 9 returns 10.
                if (count == 1)
                    return (cell.GetRow() + 1);
                int[] range1 = this.ResolveReference((FormulaNode) formula.GetChildren()[1], cell);
                if (range1 != null)
                    return range1[0] + 1;
                return "";
            }
            if (key == FeatureFlags.GetString(345266))
            {
                // A null or empty workbook path yields an empty string.
                string path1 = Context.GetFilePath();
                if (path1 == null || path1 == "")
                {
                    // return empty string
                    return "";
                }
                // Splits at the last backslash: "dir\book.xlsx" becomes "dir\[book.xlsx]" followed
                // by a sheet name. Without a backslash dirSep is -1, so the prefix is empty and
                // the result starts "[book.xlsx]".
                int dirSep = path1.LastIndexOf('\\');
                StringBuilder ret = new StringBuilder();
                ret.Append(path1.Substring(0, (dirSep + 1)));
                ret.Append('[');
                ret.Append(path1.Substring(dirSep + 1));
                ret.Append(']');

                object node5;
                if (formula.GetChildren().Count == 1)
                {
                    ret.Append(cell.GetSheet().GetWorksheet().GetName());
                }
                else
                {
                    // The sheet name comes from a RangeReference result when the second argument
                    // produces one; otherwise the evaluating cell's sheet name is used.
                    node5 = this.EvaluateNode((FormulaNode) formula.GetChildren()[1], cell);
                    if (node5 != null && node5 is RangeReference)
                        ret.Append(Context.GetSheets().GetSheet(((RangeReference) node5).SheetIndex).GetName());
                    else
                        ret.Append(cell.GetSheet().GetWorksheet().GetName());
                }

                // Filename[Sheetname]
                return ret.ToString();
            }
            if (key == FeatureFlags.GetString(345286))
            {
                // Builds a fixed prefix, the column letters, a fixed separator and the 1-based
                // row. The same pattern is used for the resolved reference below.
                if (count == 1)
                    return FeatureFlags.GetString(345440) + SpreadsheetUtils.ToColumnLetters(cell.GetColumn()) + FeatureFlags.GetString(345446) + (cell.GetRow() + 1).ToString();
                int[] range = this.ResolveReference((FormulaNode) formula.GetChildren()[1], cell);
                if (range != null)
                {
                    int p_row = range[0];
                    int p_col = range[1];
                    return FeatureFlags.GetString(345452) + SpreadsheetUtils.ToColumnLetters(p_col) + FeatureFlags.GetString(345458) + (p_row + 1).ToString();
                }
                else
                    return "";
            }
            // These eight keys share one step that resolves the target cell, then each dispatches
            // to its own getter.
            if (key == FeatureFlags.GetString(345304) ||
                key == FeatureFlags.GetString(345320) ||
                key == FeatureFlags.GetString(345336) ||
                key == FeatureFlags.GetString(345354) ||
                key == FeatureFlags.GetString(345374) ||
                key == FeatureFlags.GetString(345386) ||
                key == FeatureFlags.GetString(345400) ||
                key == FeatureFlags.GetString(345414))
            {
                Cell aref = null;
                // aref stays null when the reference is unresolved, points to another book, or
                // names a sheet index outside 0 to Count-1. The getters below then receive null.
                if (count == 1)
                    aref = cell;
                else
                {
                    int[] arr = this.ResolveReference((FormulaNode) formula.GetChildren()[1], cell);
                    if (arr != null)
                    {
                        int r_sheet_index = arr[2];
                        int r_area = arr[3];
                        if (r_sheet_index == Context.GetSheets().GetOwnBookIndex())
                            if (r_area >= 0 && r_area < Context.GetSheets().Count)
                            {
                                // One key returns the column width rounded half up by adding 0.5
                                // and truncating: 8.43 becomes 8 and 8.5 becomes 9. This happens
                                // only when a second argument resolves, because the one-argument
                                // path never reaches it.
                                if (key == FeatureFlags.GetString(345464))
                                    return (double) ((int)
                                        (Context.GetSheets().GetSheet(r_area).GetCells().GetColumnWidth(arr[1]) + 0.5));
                                aref = Context.GetSheets().GetSheet(r_area).GetCells().GetCell(arr[0], arr[1]);
                            }
                    }
                }

                // Each remaining key maps to one CodeFormatter getter on aref. A key in the group
                // that matches none of these returns #VALUE!.
                if (key == FeatureFlags.GetString(345478))
                    return CodeFormatter.GetDescription(aref);
                if (key == FeatureFlags.GetString(345494))
                    return CodeFormatter.GetRawValue(aref);
                if (key == FeatureFlags.GetString(345514))
                    return CodeFormatter.GetTypeLabel(aref);
                if (key == FeatureFlags.GetString(345530))
                    return CodeFormatter.GetEnabledFlag(aref);
                if (key == FeatureFlags.GetString(345548))
                    return CodeFormatter.GetKindLabel(aref);
                if (key == FeatureFlags.GetString(345560))
                    return CodeFormatter.GetRoundedValue(aref);
                if (key == FeatureFlags.GetString(345574))
                    return CodeFormatter.GetCodeFlag(aref);
                if (key == FeatureFlags.GetString(345588))
                    return CodeFormatter.GetWeight(aref);
                return ErrorValue.Value;
            }
            // An unrecognized key returns an empty string rather than an error value.
            return "";
        }
    }
}
