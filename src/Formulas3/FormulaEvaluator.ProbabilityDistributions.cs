/*
 * Evaluates a group of worksheet functions on the FormulaEvaluator partial class:
 * probability-distribution wrappers, a rounding dispatcher, word capitalisation, text repetition,
 * a reference-shifting function, an any-true logical test and a maximum. Each method receives the
 * function's syntax node and the Cell being computed. Each checks the argument count and throws
 * FormulaException with InvalidArgumentCount, naming the sheet and cell address, when the count is
 * wrong. The numeric wrappers evaluate arguments left to right through EvaluateOperand and coerce
 * each with FormulaHelpers.ConvertToDouble under the workbook's 1904-date setting. They return the
 * first conversion result that is not a double as the function's value, and call
 * DistributionFunctions only when every argument converts.
 */
using System;
using System.Text;
using Config2;
using ask;
using bcm;
using Geometry3;
using Arrays;
using Calc;
using App.Charting.Expressions;
using App.Formulas3;
using Conversions2;
using Analytics.Distributions;
using vk;
using Codes3;
using Errors2;
using Evaluation2;
using App.Spreadsheet3;
using App.Spreadsheet;

namespace Formulas3
{
    internal partial class FormulaEvaluator
    {
        /// <summary>
        /// Requires exactly three arguments and converts them one at a time. The first conversion
        /// result that is not a double is returned immediately, so later arguments are never
        /// evaluated once one fails. When all three are numeric, they go in order to
        /// DistributionFunctions.WeibullQuantile.
        /// </summary>
        private object EvalTripleNumeric(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() != null && ast.GetChildren().Count == 3)
            {
                // Each conversion uses the workbook's 1904-date setting, so date operands become
                // serial numbers in the workbook's own date system before reaching the
                // distribution code.
                Object ia = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[0] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
                double a, s, h;
                if (ia is double)
                {
                    a = (double)ia;
                    Object ib = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[1] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
                    if (ib is double)
                    {
                        s = (double)ib;
                        h = 0D;
                        Object ic = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[2] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
                        if (ic is double)
                        {
                            h = (double)ic;
                            return DistributionFunctions.WeibullQuantile(a, s, h);
                        }
                        return ic;
                    }
                    return ib;
                }
                return ia;
            }
            else
            {
                // The message joins text from FeatureFlags.atbh with the sheet name and the cell
                // address; every count check in this class builds its message the same way.
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(325718) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(325760) + bg.GetAddress());
            }
        }
        /// <summary>
        /// Requires exactly four arguments, gathered in order into an array; a null child list and
        /// a wrong count throw separately but with the same error code. The int casts truncate the
        /// first two values toward zero, so 4.9 becomes 4 and -1.7 becomes -1. The fourth value is
        /// a flag: exactly 0 gives false and anything else, including NaN, gives true.
        /// </summary>
        private object EvalQuadNumericFlag(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() == null)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(325766) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(325808) + bg.GetAddress());
            }
            int r = ast.GetChildren().Count;
            if (r != 4)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(325814) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(325856) + bg.GetAddress());
            }
            double[] a = new double[r];
            for (int i = 0; i < r; i++)
            {
                // Arguments fill a in order; a failure at index i returns at once and leaves the
                // later children unevaluated.
                Object o = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[i] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
                if (o is double)
                {
                    a[i] = (double)o;
                }
                else
                {
                    return o;
                }
            }
            return DistributionFunctions.BinomialCdf((int)a[0], (int)a[1], a[2], a[3] == 0D ? false : true);
        }
        /// <summary>
        /// Follows the same pattern as the four-argument method but takes three arguments. The
        /// first two reach DistributionFunctions.GammaCdf unchanged as doubles, and the third
        /// becomes a flag that is false only when it equals 0.
        /// </summary>
        private object EvalTripleNumericFlag(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() == null)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(325862) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(325904) + bg.GetAddress());
            }

            int r = ast.GetChildren().Count;
            if (r != 3)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(325910) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(325952) + bg.GetAddress());
            }
            double[] a = new double[r];
            for (int i = 0; i < r; i++)
            {
                Object o = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[i] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
                if (o is double)
                {
                    a[i] = (double)o;
                }
                else
                {
                    return o;
                }
            }
            return DistributionFunctions.GammaCdf(a[0], a[1], a[2] == 0D ? false : true);
        }
        /// <summary>
        /// Takes three to five arguments. When omitted, the fourth defaults to 0 and the fifth to
        /// 1, so a three-argument call (x, 2, 3) reaches DistributionFunctions.IntervalProbability
        /// as (x, 2, 3, 0, 1). Each argument is converted and checked before the next one is
        /// evaluated.
        /// </summary>
        private object EvalSeriesWithOptionals(FormulaNode ast, Cell bg)
        {
            // r is computed null-safely first, so the combined check below throws for a missing
            // child list as well as for fewer than three or more than five arguments.
            int r = ast.GetChildren() == null ? 0 : ast.GetChildren().Count;
            if (ast.GetChildren() == null || r < 3 || r > 5)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(325958) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326000) + bg.GetAddress());
            }
            Object oa = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[0] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            double a;
            if (oa is double)
            {
                a = (double)oa;
            }
            else
            {
                return oa;
            }
            Object ob = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[1] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            double b;
            if (ob is double)
            {
                b = (double)ob;
            }
            else
            {
                return ob;
            }
            double c = 0D;
            Object oc = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[2] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            if (oc is double)
            {
                c = (double)oc;
            }
            else
            {
                return oc;
            }
            double d = 0D;
            // The optional arguments are read only when present; otherwise the defaults set just
            // above stand.
            if (r > 3)
            {
                Object o = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[3] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
                if (o is double)
                {
                    d = (double)o;
                }
                else
                {
                    return o;
                }
            }
            double e = 1D;
            if (r > 4)
            {
                Object o = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[4] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
                if (o is double)
                {
                    e = (double)o;
                }
                else
                {
                    return o;
                }
            }
            return DistributionFunctions.IntervalProbability(a, b, c, d, e);
        }
        /// <summary>
        /// Handles arguments exactly as EvalSeriesWithOptionals does: three to five arguments, with
        /// defaults of 0 and 1 for the last two. The five values go to
        /// DistributionFunctions.BoundedDensity.
        /// </summary>
        private object EvalSeriesWithOptionalsAlt(FormulaNode ast, Cell bg)
        {
            int r = ast.GetChildren() == null ? 0 : ast.GetChildren().Count;
            if (ast.GetChildren() == null || r < 3 || r > 5)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326006) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326048) + bg.GetAddress());
            }
            Object oa = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[0] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            double a;
            if (oa is double)
            {
                a = (double)oa;
            }
            else
            {
                return oa;
            }
            Object ob = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[1] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            double b;
            if (ob is double)
            {
                b = (double)ob;
            }
            else
            {
                return ob;
            }
            double c = 0D;
            Object oc = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[2] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            if (oc is double)
            {
                c = (double)oc;
            }
            else
            {
                return oc;
            }
            double d = 0D;
            if (r > 3)
            {
                Object o = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[3] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
                if (o is double)
                {
                    d = (double)o;
                }
                else
                {
                    return o;
                }
            }
            double e = 1D;
            if (r > 4)
            {
                Object o = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[4] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
                if (o is double)
                {
                    e = (double)o;
                }
                else
                {
                    return o;
                }
            }
            return DistributionFunctions.BoundedDensity(a, b, c, d, e);
        }
        /// <summary>
        /// Takes exactly three arguments. The first two stay doubles, and the int cast truncates
        /// the third toward zero before DistributionFunctions.NegativeBinomialCdf is called, so 5.8
        /// is passed as 5.
        /// </summary>
        private object EvalDoubleIntTriple(FormulaNode ast, Cell bg)
        {
            int r = ast.GetChildren() == null ? 0 : ast.GetChildren().Count;
            if (ast.GetChildren() == null || r != 3)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326054) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326096) + bg.GetAddress());
            }
            Object oa = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[0] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            double a;
            if (oa is double)
            {
                a = (double)oa;
            }
            else
            {
                return oa;
            }
            double b = 0D;
            Object ob = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[1] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            if (ob is double)
            {
                b = (double)ob;
            }
            else
            {
                return ob;
            }
            double c = 0D;
            Object oc = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[2] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            if (oc is double)
            {
                c = (double)oc;
            }
            else
            {
                return oc;
            }
            return DistributionFunctions.NegativeBinomialCdf(a, b, (int)c);
        }
        /// <summary>
        /// Converts two numeric arguments left to right and passes them unchanged to
        /// DistributionFunctions.PoissonCdf.
        /// </summary>
        private object EvalPairNumeric(FormulaNode ast, Cell bg)
        {
            int r = ast.GetChildren() == null ? 0 : ast.GetChildren().Count;
            if (ast.GetChildren() == null || r != 2)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326102) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326144) + bg.GetAddress());
            }
            Object oa = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[0] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            double a;
            if (oa is double)
            {
                a = (double)oa;
            }
            else
            {
                return oa;
            }
            double b = 0D;
            Object ob = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[1] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            if (ob is double)
            {
                b = (double)ob;
            }
            else
            {
                return ob;
            }
            return DistributionFunctions.PoissonCdf(a, b);
        }
        /// <summary>
        /// Uses the same two-argument pattern and forwards both doubles to
        /// DistributionFunctions.RegularizedGammaLower.
        /// </summary>
        private object EvalPairDoubleFirst(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() == null || ast.GetChildren().Count != 2)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326150) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326192) + bg.GetAddress());
            }
            Object oa = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[0] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            double a;
            if (oa is double)
            {
                a = (double)oa;
            }
            else
            {
                return oa;
            }
            double b = 0D;
            Object ob = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[1] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            if (ob is double)
            {
                b = (double)ob;
            }
            else
            {
                return ob;
            }
            return DistributionFunctions.RegularizedGammaLower(a, b);
        }
        /// <summary>
        /// Uses the same two-argument pattern and forwards both doubles to
        /// DistributionFunctions.RegularizedGammaUpper.
        /// </summary>
        private object EvalPairDoubleSecond(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() == null || ast.GetChildren().Count != 2)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326198) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326240) + bg.GetAddress());
            }
            Object oa = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[0] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            double a;
            if (oa is double)
            {
                a = (double)oa;
            }
            else
            {
                return oa;
            }
            double b = 0D;
            Object ob = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[1] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            if (ob is double)
            {
                b = (double)ob;
            }
            else
            {
                return ob;
            }
            return DistributionFunctions.RegularizedGammaUpper(a, b);
        }
        /// <summary>
        /// All three arguments are required, because the count check rejects any other number. Each
        /// converted value goes unchanged to DistributionFunctions.BetaBinomialCdf.
        /// </summary>
        private object EvalTripleOptionalMiddle(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() == null || ast.GetChildren().Count != 3)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326246) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326288) + bg.GetAddress());
            }
            Object oa = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[0] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            double a;
            if (oa is double)
            {
                a = (double)oa;
            }
            else
            {
                return oa;
            }
            double b = 0D;
            Object ob = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[1] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            if (ob is double)
            {
                b = (double)ob;
            }
            else
            {
                return ob;
            }
            double c = 0D;
            Object oc = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[2] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            if (oc is double)
            {
                c = (double)oc;
            }
            else
            {
                return oc;
            }
            return DistributionFunctions.BetaBinomialCdf(a, b, c);
        }
        /// <summary>
        /// Handles its three required arguments the same way as the method above and ends in
        /// DistributionFunctions.BetaBinomialDensity.
        /// </summary>
        private object EvalTripleOptionalLast(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() == null || ast.GetChildren().Count != 3)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326294) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326336) + bg.GetAddress());
            }
            Object oa = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[0] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            double a;
            if (oa is double)
            {
                a = (double)oa;
            }
            else
            {
                return oa;
            }
            double b = 0D;
            Object ob = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[1] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            if (ob is double)
            {
                b = (double)ob;
            }
            else
            {
                return ob;
            }
            double c = 0D;
            Object oc = FormulaHelpers.ConvertToDouble(EvaluateOperand(ast.GetChildren()[2] as FormulaNode, bg), Context.GetSettings().Is1904DateSystem());
            if (oc is double)
            {
                c = (double)oc;
            }
            else
            {
                return oc;
            }
            return DistributionFunctions.BetaBinomialDensity(a, b, c);
        }
        /// <summary>
        /// Dispatches a two-operand rounding operation chosen by d: -1 truncates, 0 rounds and 1
        /// rounds up through MathOps, while any other d yields null without an error. Both operands
        /// are evaluated before either is inspected. No numeric conversion happens here, so MathOps
        /// receives the raw values with the context.
        /// </summary>
        private object EvalArrayOrOperator(FormulaNode ast, Cell bg, int d)
        {
            Object a = null, b = null;
            if (ast.GetChildren() != null && ast.GetChildren().Count == 2)
            {
                FormulaNode ax0 = ast.GetChildren()[0] as FormulaNode;
                a = EvaluateOperand(ax0, bg);
                ax0 = ast.GetChildren()[1] as FormulaNode;
                b = EvaluateOperand(ax0, bg);
            }
            else
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326342) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326384) + bg.GetAddress());
            }
            // A jagged array as the first operand is handed whole to
            // ArrayHelpers.ApplyOperatorGrid with the same d, so the switch below only sees scalar
            // or other non-grid first operands.
            if (a != null && a is object[][])
            {
                return ArrayHelpers.ApplyOperatorGrid((object[][])a, b, Context, d);
            }
            switch (d)
            {
                case -1:
                    return MathOps.Truncate(a, b, Context);
                case 0:
                    return MathOps.Round(a, b, Context);
                case 1:
                    return MathOps.RoundUp(a, b, Context);
            }
            return null;
        }
        /// <summary>
        /// Capitalises each run of ASCII letters: the first letter at the start or after any
        /// non-letter becomes upper case and the letters after it become lower case. For example,
        /// "hELLO wORLD-x1y" becomes "Hello World-X1Y". Characters outside A-Z and a-z, including
        /// digits and accented letters, are copied unchanged and start a new word.
        /// </summary>
        private object EvalProperCase(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() == null || ast.GetChildren().Count != 1)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326390) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326432) + bg.GetAddress());
            }
            FormulaNode p0 = ast.GetChildren()[0] as FormulaNode;
            Object acu = EvaluateOperand(p0, bg);
            // The operand is reduced to a single text value first, and an error value from that
            // step is returned as the result.
            acu = FormulaHelpers.ToScalarText(acu);
            if (acu is ErrorValue)
            {
                return acu;
            }
            String nm0 = (String)acu;
            StringBuilder sb = new StringBuilder();
            // first is true while inside a word, that is, once a letter has been written since the
            // last non-letter.
            bool first = false;
            for (int i = 0; i < nm0.Length; i++)
            {
                char ch = nm0[i];
                if (ch >= 'A' && ch <= 'Z')
                {
                    if (!first)
                    {
                        first = true;
                    }
                    else
                    {
                        // Adding 32 maps 'A'-'Z' onto 'a'-'z' in ASCII, and subtracting 32 below
                        // maps the other way.
                        ch = (char)(ch + 32);
                    }
                    sb.Append(ch);
                }
                else if (ch >= 'a' && ch <= 'z')
                {
                    if (!first)
                    {
                        ch = (char)(ch - 32);
                        sb.Append(ch);
                        first = true;
                    }
                    else
                    {
                        sb.Append(ch);
                    }
                }
                else
                {
                    sb.Append(ch);
                    // Any non-letter ends the current word, so the next letter is upper-cased.
                    first = false;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Repeats the first argument, as text, the number of times given by the second, truncated
        /// toward zero. If either operand evaluates to null, the result is null rather than an
        /// empty string, and the count is then never converted.
        /// </summary>
        private object EvalRepeatText(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() == null || ast.GetChildren().Count != 2)
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326438) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326480) + bg.GetAddress());
            }
            FormulaNode a1 = ast.GetChildren()[0] as FormulaNode;
            Object oa1 = EvaluateOperand(a1, bg);
            oa1 = FormulaHelpers.ToScalarText(oa1);
            if (oa1 is ErrorValue)
            {
                return oa1;
            }
            a1 = ast.GetChildren()[1] as FormulaNode;
            Object oa2 = EvaluateOperand(a1, bg);
            if (oa1 != null && oa2 != null)
            {
                // Only the count is converted to a number; the text operand was already reduced by
                // ToScalarText above.
                oa2 = FormulaHelpers.ConvertToDouble(oa2, Context.GetSettings().Is1904DateSystem());
            }
            else
            {
                return null;
            }
            if (oa2 is ErrorValue)
            {
                return oa2;
            }
            // The int cast truncates toward zero, so 2.9 repeats twice, and -0.5 becomes 0 and
            // returns an empty string rather than an error.
            int nm = (int)ValueConverter.ToDouble(oa2);
            // A negative count, or a result longer than 32767 characters, returns
            // ErrorValue.Value. The length is multiplied as a long so a large count cannot
            // overflow int. For example, "abc" repeated 10923 times is 32769 characters and is
            // rejected, while 10922 times gives 32766 and is built.
            if (nm == 0)
            {
                return "";
            }
            else if (nm < 0)
            {
                return ErrorValue.Value;
            }
            else if ((((long)((String)oa1).Length) * nm) > 32767)
            {
                return ErrorValue.Value;
            }
            // Empty text with a positive count passes the length check and yields an empty string
            // after the loop.
            StringBuilder sb = new StringBuilder();
            for (int n = 0; n < nm; n++)
            {
                sb.Append((String)oa1);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Shifts a reference by row and column offsets and can resize it with an optional height
        /// and width. It returns either the adjusted reference or the value or values it covers,
        /// depending on the parent node. Three to five arguments are accepted: reference, row
        /// offset, column offset, height, width. The node's name is cleared at the start and
        /// overwritten on most exits with a value from FeatureFlags.atbh.
        /// </summary>
        private object EvalSetRangeStyle(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() != null && ast.GetChildren().Count >= 3 && ast.GetChildren().Count <= 5)
            {
                FormulaNode a1 = ast.GetChildren()[0] as FormulaNode;
                Object oa1 = EvaluateOperand(a1, bg);
                if (oa1 is ErrorValue)
                {
                    return oa1;
                }
                // The name is cleared only after the first operand evaluates without an error; an
                // error there returns with the name unchanged.
                ast.SetName("");
                a1 = ast.GetChildren()[1] as FormulaNode;
                Object oa2 = EvaluateOperand(a1, bg);
                if (oa2 is ErrorValue)
                {
                    return oa2;
                }
                a1 = ast.GetChildren()[2] as FormulaNode;
                // The third operand is evaluated before the first is confirmed to be a
                // RangeReference, and its error value is acted on only inside the reference
                // branch.
                Object oa3 = EvaluateOperand(a1, bg);
                if (oa1 is RangeReference)
                {
                    RangeReference spl = (RangeReference)oa1;
                    // ext holds the bounds of the reference. It is adjusted below and assigned
                    // back to spl.ahkk on each path that returns spl.
                    Extent ext = spl.ahkk;
                    int sr, sg;
                    // Row offset: null counts as 0 and a double is truncated toward zero. A
                    // DateTime becomes its serial number under the workbook's date system. A
                    // string is accepted only when WorkbookUtilities.IsLocalizedNumber approves
                    // it, and any other type returns ErrorValue.Value.
                    if (oa2 == null)
                    {
                        sr = 0;
                    }
                    else if (oa2 is ErrorValue)
                    {
                        ast.SetName(FeatureFlags.atbh(326486));
                        return oa2;
                    }
                    else
                    {
                        // The offset's runtime type is matched through its TypeCode, so boxed
                        // doubles, dates and strings each take their own branch.
                        Type rt = oa2.GetType();
                        TypeCode tc = Type.GetTypeCode(rt);
                        if (tc == TypeCode.Double)
                        {
                            sr = (int)ValueConverter.ToDouble(oa2);
                        }
                        else if (tc == TypeCode.DateTime)
                        {
                            sr = (int)SpreadsheetUtils.DateToDouble((DateTime)oa2, Context.GetSettings().Is1904DateSystem());
                        }
                        else if (tc == TypeCode.String)
                        {
                            String sa2 = (String)oa2;
                            if (WorkbookUtilities.IsLocalizedNumber(sa2))
                            {
                                try
                                {
                                    // Every '.' is replaced with the current culture's decimal
                                    // separator before double.Parse, which also reads with the
                                    // current culture. With a comma separator, "2.5" is parsed as
                                    // 2,5 and truncated to 2. A parse failure is caught and
                                    // returned as a value error.
                                    sr = (int)double.Parse(sa2.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                                }
                                catch
                                {
                                    ast.SetName(FeatureFlags.atbh(326518));
                                    return ErrorValue.Value;
                                }
                            }
                            else
                            {
                                ast.SetName(FeatureFlags.atbh(326782));
                                return ErrorValue.Value;
                            }
                        }
                        else
                        {
                            ast.SetName(FeatureFlags.atbh(326502));
                            return ErrorValue.Value;
                        }
                    }
                    // The column offset follows the same rules, except that strings are checked
                    // with WorkbookUtilities.IsFormattedNumber and parsed by double.Parse with no
                    // separator replacement.
                    if (oa3 == null)
                    {
                        sg = 0;
                    }
                    else if (oa3 is ErrorValue)
                    {
                        ast.SetName(FeatureFlags.atbh(326534));
                        return oa3;
                    }
                    else
                    {
                        Type rt = oa3.GetType();
                        TypeCode tc = Type.GetTypeCode(rt);
                        if (tc == TypeCode.Double)
                        {
                            sg = (int)ValueConverter.ToDouble(oa3);
                        }
                        else if (tc == TypeCode.DateTime)
                        {
                            sg = (int)SpreadsheetUtils.DateToDouble((DateTime)oa3, Context.GetSettings().Is1904DateSystem());
                        }
                        else if (tc == TypeCode.String)
                        {
                            String sa3 = (String)oa3;
                            if (WorkbookUtilities.IsFormattedNumber(sa3))
                            {
                                try
                                {
                                    sg = (int)double.Parse(sa3);
                                }
                                catch
                                {
                                    ast.SetName(FeatureFlags.atbh(326566));
                                    return ErrorValue.Value;
                                }
                            }
                            else
                            {
                                ast.SetName(FeatureFlags.atbh(326766));
                                return ErrorValue.Value;
                            }
                        }
                        else
                        {
                            ast.SetName(FeatureFlags.atbh(326550));
                            return ErrorValue.Value;
                        }
                    }
                    // Both ends of each axis move by the same offset, so the size is kept: rows
                    // 3-5 shifted by 2 become rows 5-7.
                    ext.RowStart += sr;
                    ext.RowEnd += sr;
                    ext.ColumnEnd += sg;
                    ext.ColumnStart += sg;
                    // A height of 0 returns ErrorValue.Ref. A positive height keeps RowStart and
                    // sets RowEnd to RowStart + height - 1. A negative height keeps RowEnd and
                    // moves RowStart up by height + 1, so a single cell at row 10 with height -3
                    // covers rows 8 to 10.
                    if (ast.GetChildren().Count > 3)
                    {
                        FormulaNode a2 = ast.GetChildren()[3] as FormulaNode;
                        // Height and width go through ConvertToDouble, unlike the offsets, and any
                        // non-double result of that conversion is returned as the value.
                        Object oa4 = FormulaHelpers.ConvertToDouble(EvaluateOperand(a2, bg), Context.GetSettings().Is1904DateSystem());
                        if (oa4 is double)
                        {
                            // Truncation happens after conversion, so a height of 0.5 becomes 0
                            // and gives the reference error.
                            int st = (int)ValueConverter.ToDouble(oa4);
                            if (st == 0)
                            {
                                ast.SetName(FeatureFlags.atbh(326582));
                                return ErrorValue.Ref;
                            }
                            else if (st > 0)
                            {
                                ext.RowEnd = ext.RowStart + st - 1;
                            }
                            else if (st < 0)
                            {
                                ext.RowStart += (st + 1);
                            }
                        }
                        else
                        {
                            ast.SetName(FeatureFlags.atbh(326598));
                            return oa4;
                        }
                    }
                    // Width applies the height rules to columns: 0 is a reference error, a
                    // positive width fixes ColumnStart and a negative width fixes ColumnEnd.
                    if (ast.GetChildren().Count > 4)
                    {
                        FormulaNode a2 = ast.GetChildren()[4] as FormulaNode;
                        Object oa5 = FormulaHelpers.ConvertToDouble(EvaluateOperand(a2, bg), Context.GetSettings().Is1904DateSystem());
                        if (oa5 is double)
                        {
                            int sd = (int)ValueConverter.ToDouble(oa5);
                            if (sd == 0)
                            {
                                ast.SetName(FeatureFlags.atbh(326614));
                                return ErrorValue.Ref;
                            }
                            else if (sd > 0)
                            {
                                ext.ColumnEnd = ext.ColumnStart + sd - 1;
                            }
                            else if (sd < 0)
                            {
                                ext.ColumnStart += (sd + 1);
                            }
                        }
                        else
                        {
                            ast.SetName(FeatureFlags.atbh(326630));
                            return oa5;
                        }
                    }
                    // Bounds are checked before start and end are reordered. Columns must lie in
                    // 0-255 and rows in 0-65535, so the grid is 256 columns by 65536 rows, and
                    // anything outside gives ErrorValue.Ref. The row check also keeps the ushort
                    // cast of RowStart below lossless.
                    if (ext.ColumnStart >= 0 && ext.ColumnStart <= 255 && ext.ColumnEnd >= 0 && ext.ColumnEnd <= 255 && ext.RowStart >= 0 && ext.RowStart <= 65535 && ext.RowEnd >= 0 && ext.RowEnd <= 65535)
                    {
                        // Start and end are swapped where needed so each axis runs from low to
                        // high before it is used.
                        if (ext.RowStart > ext.RowEnd)
                        {
                            int t = ext.RowStart;
                            ext.RowStart = ext.RowEnd;
                            ext.RowEnd = t;
                        }
                        if (ext.ColumnStart > ext.ColumnEnd)
                        {
                            int t = ext.ColumnStart;
                            ext.ColumnStart = ext.ColumnEnd;
                            ext.ColumnEnd = t;
                        }
                        // The adjusted reference itself is returned, rather than values, in three
                        // cases. The parent is a function node whose name matches one of four
                        // FeatureFlags.atbh strings. The parent is a non-function node whose data
                        // starts with byte 17. Or there is no parent and the Cell argument is
                        // null.
                        if (ast.GetParent() != null)
                        {
                            if (ast.GetParent().GetNodeKind() == NodeKind.Function)
                            {
                                String pn = ast.GetParent().GetName();
                                if (pn == FeatureFlags.atbh(326646) || pn == FeatureFlags.atbh(326656) ||
                                    pn == FeatureFlags.atbh(326668) || pn == FeatureFlags.atbh(326684))
                                {
                                    spl.ahkk = ext;
                                    return spl;
                                }
                            }
                            else if (ast.GetParent().GetData() != null)
                            {
                                // Only the first byte of the parent's data is examined.
                                byte b1 = ast.GetParent().GetData()[0];
                                if (b1 == 17)
                                {
                                    spl.ahkk = ext;
                                    return spl;
                                }
                            }
                        }
                        else if (bg == null)
                        {
                            spl.ahkk = ext;
                            return spl;
                        }
                        // In all other cases, a single cell is read through
                        // EvaluateReferenceFunction on the sheet chosen by spl.ahki, and a larger
                        // area through ReadRangeValues with its four bounds.
                        if (ext.RowStart == ext.RowEnd && ext.ColumnStart == ext.ColumnEnd)
                        {
                            // A single cell still returns the reference when the parent's data
                            // starts with 17.
                            if (ast.GetParent() != null && ast.GetParent().GetData() != null &&
                                ast.GetParent().GetData().Length > 0 && ast.GetParent().GetData()[0] == 17)
                            {
                                ast.SetName(FeatureFlags.atbh(326702));
                                spl.ahkk = ext;
                                return spl;
                            }
                            else
                            {
                                // The ushort cast cannot lose data because RowStart was bounded to
                                // 0-65535 above.
                                Object o = EvaluateReferenceFunction(ast, Context.Worksheets().GetSheet(spl.ahki), bg,
                                    (ushort)ext.RowStart, ext.ColumnStart);
                                ast.SetName(FeatureFlags.atbh(326718));
                                return o;
                            }
                        }
                        else
                        {
                            // The multi-cell area is read with its normalised bounds, and the name
                            // is set only after the read returns.
                            Object o = ReadRangeValues(ast, Context.Worksheets().GetSheet(spl.ahki), bg,
                                ext.RowStart, ext.RowEnd, ext.ColumnStart, ext.ColumnEnd);
                            ast.SetName(FeatureFlags.atbh(326734));
                            return o;
                        }
                    }
                    // Reached when any bound falls outside the grid after shifting and resizing.
                    ast.SetName(FeatureFlags.atbh(326750));
                    return ErrorValue.Ref;
                }
                else
                {
                    // A first operand that is not a RangeReference gives null rather than an
                    // error.
                    ast.SetName(FeatureFlags.atbh(326846));
                    return null;
                }
            }
            else
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326798) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326840) + bg.GetAddress());
            }
        }
        /// <summary>
        /// Returns true as soon as an argument is a non-zero number or TRUE, or an array argument
        /// holds TRUE. Returns false when at least one zero or FALSE was seen and nothing true.
        /// Takes one to thirty arguments. Arguments after the first true value are never evaluated,
        /// so (0, TRUE, error) gives true while (error, TRUE) gives the error.
        /// </summary>
        private object EvalAnyTrue(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() != null && ast.GetChildren().Count > 0 && ast.GetChildren().Count <= 30)
            {
                // all stays true until a zero or FALSE is seen. If it is still true at the end,
                // nothing logical was found, for example only nulls, DateTimes or arrays without
                // booleans, and the result is ErrorValue.Value.
                bool all = true;
                for (int i = 0; i < ast.GetChildren().Count; i++)
                {
                    FormulaNode a1 = ast.GetChildren()[i] as FormulaNode;
                    Object oa1 = EvaluateOperand(a1, bg);
                    if (oa1 != null)
                    {
                        if (oa1 is ErrorValue)
                        {
                            return oa1;
                        }
                        else
                        {
                            // Non-null scalars are classified by TypeCode; a value that is not a
                            // Double, Boolean or String and not an Array, such as a DateTime, is
                            // ignored.
                            TypeCode tc = Type.GetTypeCode(oa1.GetType());
                            if (tc == TypeCode.Double)
                            {
                                double d = (double)oa1;
                                // double.Epsilon is the smallest positive double, so only an exact
                                // zero, positive or negative, counts as false; 1e-300 counts as
                                // true.
                                if (Math.Abs(d) < double.Epsilon)
                                {
                                    all = false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            else if (tc == TypeCode.Boolean)
                            {
                                bool b = (bool)oa1;
                                if (!b)
                                {
                                    all = false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            else if (tc == TypeCode.String)
                            {
                                // Text given directly as an argument is a value error, whereas
                                // text inside an array is skipped.
                                return ErrorValue.Value;
                            }
                            else if (oa1 is Array)
                            {
                                // Arrays are scanned one or two levels deep, and only bool
                                // elements count, so numbers, text and errors inside an array are
                                // skipped.
                                Array aa1 = (Array)oa1;
                                for (int k0 = 0; k0 < aa1.Length; k0++)
                                {
                                    Object ck0 = aa1.GetValue(k0);
                                    if (ck0 != null)
                                    {
                                        if (ck0 is Array)
                                        {
                                            Array aa2 = (Array)ck0;
                                            for (int k1 = 0; k1 < aa2.Length; k1++)
                                            {
                                                Object ck = aa2.GetValue(k1);
                                                if (ck != null && ck is bool)
                                                {
                                                    bool b = (bool)ck;
                                                    if (!b)
                                                    {
                                                        all = false;
                                                    }
                                                    else
                                                    {
                                                        return true;
                                                    }
                                                }
                                            }
                                        }
                                        else if (ck0 is bool)
                                        {
                                            bool b = (bool)ck0;
                                            if (!b)
                                            {
                                                all = false;
                                            }
                                            else
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (all)
                {
                    return ErrorValue.Value;
                }
                return false;
            }
            else
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326862) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326904) + bg.GetAddress());
            }
        }
        /// <summary>
        /// Returns the largest value among one to thirty arguments, or 0 when nothing counts. The
        /// first counted value seeds d through the first flag, so an all-negative list such as (-5,
        /// -2) gives -2 rather than 0. The first error value met is returned at once.
        /// </summary>
        private object EvalMaxOfArguments(FormulaNode ast, Cell bg)
        {
            if (ast.GetChildren() != null && ast.GetChildren().Count > 0 && ast.GetChildren().Count <= 30)
            {
                double d = 0D;
                bool first = true;
                for (int i = 0; i < ast.GetChildren().Count; i++)
                {
                    FormulaNode ax0 = ast.GetChildren()[i] as FormulaNode;
                    Object oa0 = EvaluateOperand(ax0, bg);
                    if (oa0 != null)
                    {
                        if (oa0 is ErrorValue)
                        {
                            return oa0;
                        }
                        else if (oa0 is Array)
                        {
                            // Each element of an array argument is cast to Array, so the array is
                            // read as rows of cells. Only double cells count; text, booleans and
                            // errors inside are ignored.
                            Array aa0 = (Array)oa0;
                            for (int k0 = 0; k0 < aa0.Length; k0++)
                            {
                                Array aa1 = (Array)aa0.GetValue(k0);
                                if (aa1 != null)
                                {
                                    for (int k1 = 0; k1 < aa1.Length; k1++)
                                    {
                                        Object ck = aa1.GetValue(k1);
                                        if (ck != null && ck is double)
                                        {
                                            double cd = (double)ck;
                                            if (first)
                                            {
                                                d = cd;
                                                first = false;
                                            }
                                            else if (cd > d)
                                            {
                                                d = cd;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            Type t = oa0.GetType();
                            TypeCode tc = Type.GetTypeCode(t);
                            // On the scalar path only numbers, dates and booleans can count;
                            // strings are handled separately below and all other types are
                            // skipped.
                            if (tc == TypeCode.Double || tc == TypeCode.DateTime || tc == TypeCode.Boolean)
                            {
                                if (tc == TypeCode.Double)
                                {
                                    double cd = (double)oa0;
                                    if (first)
                                    {
                                        d = cd;
                                        first = false;
                                    }
                                    else
                                    {
                                        if (cd > d)
                                        {
                                            d = cd;
                                        }
                                    }
                                }
                                else if (tc == TypeCode.DateTime)
                                {
                                    // A date counts as its serial number under the workbook's date
                                    // system.
                                    DateTime dt = (DateTime)oa0;
                                    double cd = SpreadsheetUtils.DateToDouble(dt, Context.GetSettings().Is1904DateSystem());
                                    if (first)
                                    {
                                        d = cd;
                                        first = false;
                                    }
                                    else
                                    {
                                        if (cd > d)
                                        {
                                            d = cd;
                                        }
                                    }
                                }
                                else if (tc == TypeCode.Boolean)
                                {
                                    bool b = (bool)oa0;
                                    // A boolean counts only when the argument node's data starts
                                    // with one of the listed codes; otherwise it is ignored. TRUE
                                    // acts as 1 and FALSE as 0, each written when it exceeds the
                                    // current maximum or is the first value. So (-5, TRUE) gives 1
                                    // and (-5, FALSE) gives 0.
                                    if (((FormulaNode)ast.GetChildren()[i]).GetData() != null)
                                    {
                                        byte b1 = ((FormulaNode)ast.GetChildren()[i]).GetData()[0];
                                        if (b1 == 0x9 || b1 == 10 || b1 == 11 || b1 == 12 ||
                                            b1 == 13 || b1 == 14 || b1 == 29 || b1 == 33 ||
                                            b1 == 34)
                                        {
                                            if (b)
                                            {
                                                if (d < 1D || first)
                                                {
                                                    d = 1D;
                                                }
                                            }
                                            else
                                            {
                                                // For FALSE as the first counted value, d is already
                                                // 0 from its initialiser, so no separate first-value
                                                // case is needed.
                                                if (d < 0D)
                                                {
                                                    d = 0D;
                                                }
                                            }
                                            if (first)
                                            {
                                                first = false;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (tc == TypeCode.String)
                            {
                                // Text yields a value error only when the argument node's data
                                // starts with 23; other text is skipped.
                                if (((FormulaNode)ast.GetChildren()[i]).GetData() != null &&
                                    ((FormulaNode)ast.GetChildren()[i]).GetData()[0] == 23)
                                {
                                    return ErrorValue.Value;
                                }
                            }
                        }
                    }
                }
                // With no counted values, for example only nulls, skipped text or unlisted
                // booleans, the result is 0.
                if (first)
                {
                    return 0D;
                }
                return d;
            }
            else
            {
                throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(326910) + bg.GetSheet().Sheet().Name() + FeatureFlags.atbh(326952) + bg.GetAddress());
            }
        }
    }
}
