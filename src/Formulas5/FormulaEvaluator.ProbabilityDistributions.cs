/*
 * Evaluates a group of built-in spreadsheet functions for the partial FormulaEvaluator: numeric
 * wrappers around DistributionFunctions, rounding by mode, proper-casing and repeating text, an
 * offset-style range reference, a boolean fold and a maximum. Every method takes a parsed
 * FormulaNode and the Cell being computed. Each first checks the child count and throws a
 * FormulaException with InvalidArguments when the count is wrong, then evaluates the children left
 * to right through EvaluateNode. In the numeric wrappers, each argument passes through
 * FormulaHelpers.ConvertToDouble with the workbook's 1904 date setting, and the first non-double
 * result is returned at once without evaluating the remaining children. Error values found in
 * arguments are returned as results rather than thrown, so they travel up the formula tree.
 * EvaluateRangeReference also labels its node through SetName on each exit path, and it reads the
 * parent node to choose between returning a reference and returning cell values.
 */
namespace Formulas5
{
    partial class FormulaEvaluator
    {
        /// <summary>
        /// Needs exactly four arguments and forwards them to BinomialCdf. The first two are
        /// truncated to int by the cast, so 3.9 becomes 3. The fourth becomes the boolean flag,
        /// which is true for any nonzero value.
        /// </summary>
        private object EvaluateFourNumberFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            int count;
            double[] values;
            int index;
            object value;

            // A node with no child list is rejected with the same InvalidArguments exception as a
            // wrong count. The message joins two fixed fragments with the sheet name and the cell
            // address.
            if (node.GetChildren() == null)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(341526) + cell.GetSheet().Sheet().Name() +
                Config2.FeatureFlags.atbh(341568) + cell.GetAddress());

            // The count is read once, and any count other than four throws.
            count = node.GetChildren().Count;
            if (count != 4)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(341574) + cell.GetSheet().Sheet().Name() +
                Config2.FeatureFlags.atbh(341616) + cell.GetAddress());

            values = new double[count];

            // Arguments are converted in order. The first one that does not come back as a double,
            // for example an error value, is returned as the result, and later arguments are never
            // evaluated.
            for (index = 0; index < count; index++)
            {
                // ConvertToDouble is given the workbook's 1904 flag, so date arguments become the
                // serial numbers for that date system.
                value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[index], cell), Context.GetSettings().Is1904DateSystem());
                if (!(value is double)) return value;
                values[index] = (double)value;
            }

            // Trace: arguments (3, 10, 0.5, 1) give BinomialCdf(3, 10, 0.5, true). A fourth
            // argument of 0 gives false, while -2 or 0.1 give true.
            return Analytics.Distributions.DistributionFunctions.BinomialCdf((int)values[0], (int)values[1], values[2], !(values[3] == 0));
        }

        /// <summary>
        /// Follows the same pattern as EvaluateFourNumberFunction with exactly three arguments,
        /// forwarded to GammaCdf. The first two stay doubles, and only the third is turned into a
        /// flag.
        /// </summary>
        private object EvaluateThreeNumberFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            int count;
            double[] values;
            int index;
            object value;

            if (node.GetChildren() == null)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(341622) + cell.GetSheet().Sheet().Name() +
                Config2.FeatureFlags.atbh(341664) + cell.GetAddress());

            count = node.GetChildren().Count;
            if (count != 3)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(341670) + cell.GetSheet().Sheet().Name() +
                Config2.FeatureFlags.atbh(341712) + cell.GetAddress());

            values = new double[count];

            for (index = 0; index < count; index++)
            {
                value = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[index], cell), Context.GetSettings().Is1904DateSystem());
                if (!(value is double)) return value;
                values[index] = (double)value;
            }

            // values[2] == 0 is an exact comparison, so only a true zero selects false; even
            // 1e-300 selects true.
            return Analytics.Distributions.DistributionFunctions.GammaCdf(values[0], values[1], !(values[2] == 0));
        }

        /// <summary>
        /// Accepts three to five arguments and forwards them to IntervalProbability, filling a
        /// missing fourth with 0 and a missing fifth with 1.
        /// </summary>
        private object EvaluateRateFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            int count;
            double first, second;
            object thirdValue;
            double third, fourth, fifth;
            object firstValue, secondValue;

            // Count is taken as 0 when the child list is missing, so the range test below also
            // rejects that case.
            count = node.GetChildren() == null ? 0 : node.GetChildren().Count;

            if (node.GetChildren() == null ||
                count < 3 || count > 5)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(341718) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(341760) + cell.GetAddress());

            if (!((firstValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return firstValue;
            first = (double)firstValue;
            if (!((secondValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return secondValue;
            second = (double)secondValue;

            // The third argument is required, so this default is overwritten on every path that
            // reaches the call.
            third = 0d;
            if (!((thirdValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return thirdValue;
            third = (double)thirdValue;
            // Defaults apply only when an argument is absent. With three arguments the call
            // receives (a, b, c, 0, 1), and with four it receives (a, b, c, d, 1).
            fourth = 0;
            // Optional arguments are evaluated only when present, so an absent fourth or fifth
            // argument can never produce an error value.
            if (count > 3)
            {
                object fourthValue;
                if (!((fourthValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[3], cell), Context.GetSettings().Is1904DateSystem())) is double))
                    return fourthValue;
                fourth = (double)fourthValue;
            }
            fifth = 1;
            if (count > 4)
            {
                object fifthValue;
                if (!((fifthValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[4], cell), Context.GetSettings().Is1904DateSystem())) is double))
                    return fifthValue;
                fifth = (double)fifthValue;
            }

            return Analytics.Distributions.DistributionFunctions.IntervalProbability(first, second, third, fourth, fifth);
        }

        /// <summary>
        /// Handles arguments exactly as EvaluateRateFunction does, with three to five arguments and
        /// defaults 0 and 1, but the result comes from BoundedDensity.
        /// </summary>
        private object EvaluatePaymentFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            int count;
            double first, second;
            object thirdValue;
            double third, fourth, fifth;
            object firstValue, secondValue;

            count = node.GetChildren() == null ? 0 : node.GetChildren().Count;

            if (node.GetChildren() == null ||
                count < 3 || count > 5)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(341766) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(341808) + cell.GetAddress());

            if (!((firstValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return firstValue;
            first = (double)firstValue;
            if (!((secondValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return secondValue;
            second = (double)secondValue;

            third = 0d;
            if (!((thirdValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return thirdValue;
            third = (double)thirdValue;
            // Trace: arguments (2, 0, 10) produce the call BoundedDensity(2, 0, 10, 0, 1).
            fourth = 0;
            if (count > 3)
            {
                object fourthValue;
                if (!((fourthValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[3], cell), Context.GetSettings().Is1904DateSystem())) is double))
                    return fourthValue;
                fourth = (double)fourthValue;
            }
            fifth = 1;
            if (count > 4)
            {
                object fifthValue;
                if (!((fifthValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[4], cell), Context.GetSettings().Is1904DateSystem())) is double))
                    return fifthValue;
                fifth = (double)fifthValue;
            }

            return Analytics.Distributions.DistributionFunctions.BoundedDensity(first, second, third, fourth, fifth);
        }

        /// <summary>
        /// Needs exactly three arguments, forwarded to NegativeBinomialCdf. The first two stay
        /// doubles and the third is truncated to int.
        /// </summary>
        private object EvaluateDistributionFunction2(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            double first;
            object secondValue;
            int count;
            object firstValue;
            double second;

            count = node.GetChildren() == null ? 0 : node.GetChildren().Count;

            if (node.GetChildren() == null ||
                count != 3)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(341814) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(341856) + cell.GetAddress());

            if (!((firstValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return firstValue;
            first = (double)firstValue;
            second = 0;
            if (!((secondValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return secondValue;
            second = (double)secondValue;
            {
                double third = 0;
                object thirdValue;

                if (!((thirdValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem())) is double))
                    return thirdValue;
                third = (double)thirdValue;
                // The cast truncates toward zero, so a third argument of 4.7 passes 4 and -1.5
                // passes -1.
                return Analytics.Distributions.DistributionFunctions.NegativeBinomialCdf(first, second, (int)third);
            }
        }

        /// <summary>
        /// Needs exactly two arguments, both converted to doubles and passed to PoissonCdf in the
        /// given order. The first failing conversion is returned instead.
        /// </summary>
        private object EvaluateTwoArgFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            double first;
            int count;
            object firstValue;
            double second;

            count = node.GetChildren() == null ? 0 : node.GetChildren().Count;

            if (node.GetChildren() == null ||
                count != 2)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(341862) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(341904) + cell.GetAddress());

            if (!((firstValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return firstValue;
            first = (double)firstValue;

            second = 0;
            {
                object secondValue;

                if (!((secondValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem())) is double))
                    return secondValue;
                second = (double)secondValue;
                return Analytics.Distributions.DistributionFunctions.PoissonCdf(first, second);
            }
        }

        /// <summary>
        /// Two-argument wrapper around RegularizedGammaLower. Apart from its target, it matches
        /// EvaluateTwoArgFunction step for step.
        /// </summary>
        private object EvaluateScaledPair(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            double first;
            int count;
            object firstValue;
            double second;

            count = node.GetChildren() == null ? 0 : node.GetChildren().Count;

            if (node.GetChildren() == null ||
                count != 2)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(341910) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(341952) + cell.GetAddress());

            if (!((firstValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return firstValue;
            first = (double)firstValue;

            second = 0;
            {
                object secondValue;

                if (!((secondValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem())) is double))
                    return secondValue;
                second = (double)secondValue;
                return Analytics.Distributions.DistributionFunctions.RegularizedGammaLower(first, second);
            }
        }

        /// <summary>
        /// Two-argument wrapper around RegularizedGammaUpper, the counterpart of
        /// EvaluateScaledPair, with the argument order kept as given.
        /// </summary>
        private object EvaluateSecondScaledPair(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            double first;
            int count;
            object firstValue;
            double second;

            count = node.GetChildren() == null ? 0 : node.GetChildren().Count;

            if (node.GetChildren() == null ||
                count != 2)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(341958) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(342000) + cell.GetAddress());

            if (!((firstValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return firstValue;
            first = (double)firstValue;

            second = 0;
            {
                object secondValue;

                if (!((secondValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem())) is double))
                    return secondValue;
                second = (double)secondValue;
                return Analytics.Distributions.DistributionFunctions.RegularizedGammaUpper(first, second);
            }
        }

        /// <summary>
        /// Three-argument wrapper around BetaBinomialCdf. Unlike EvaluateDistributionFunction2,
        /// none of the values is truncated, so all three arrive as doubles.
        /// </summary>
        private object EvaluateTripleFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            double first;
            int count;
            object firstValue;
            object secondValue;
            double second;

            count = node.GetChildren() == null ? 0 : node.GetChildren().Count;

            if (node.GetChildren() == null ||
                count != 3)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(342006) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(342048) + cell.GetAddress());

            if (!((firstValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return firstValue;
            first = (double)firstValue;

            second = 0;
            if (!((secondValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return secondValue;
            second = (double)secondValue;
            {
                double third = 0;
                object thirdValue;

                if (!((thirdValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem())) is double))
                    return thirdValue;
                third = (double)thirdValue;
                return Analytics.Distributions.DistributionFunctions.BetaBinomialCdf(first, second, third);
            }
        }

        /// <summary>
        /// Three-argument wrapper around BetaBinomialDensity, with the same validation and
        /// left-to-right conversion as EvaluateTripleFunction.
        /// </summary>
        private object EvaluateSecondTripleFunction(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            double first;
            int count;
            object firstValue;
            object secondValue;
            double second;

            count = node.GetChildren() == null ? 0 : node.GetChildren().Count;

            if (node.GetChildren() == null ||
                count != 3)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(342054) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(342096) + cell.GetAddress());

            if (!((firstValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return firstValue;
            first = (double)firstValue;

            second = 0;
            if (!((secondValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell), Context.GetSettings().Is1904DateSystem())) is double))
                return secondValue;
            second = (double)secondValue;
            {
                double third = 0;
                object thirdValue;

                if (!((thirdValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[2], cell), Context.GetSettings().Is1904DateSystem())) is double))
                    return thirdValue;
                third = (double)thirdValue;
                return Analytics.Distributions.DistributionFunctions.BetaBinomialDensity(first, second, third);
            }
        }

        /// <summary>
        /// Shares one argument check among three rounding operations chosen by mode: -1 selects
        /// Truncate, 0 selects Round and 1 selects RoundUp.
        /// </summary>
        private object EvaluateDispatchByMode(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell, int mode)
        {
            object left, right;

            if (node.GetChildren() == null ||
                node.GetChildren().Count != 2)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(342102) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(342144) + cell.GetAddress());

            // Both arguments are evaluated before any conversion, and the raw values are handed
            // on, so error and type handling is left to MathOps or ArrayHelpers.
            left = EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[0], cell);
            right = EvaluateNode((App.Charting.Expressions.FormulaNode)node.GetChildren()[1], cell);

            // A jagged array on the left is handled by ApplyOperatorGrid with the same mode and
            // the right value as given. Any other left value, including a rectangular array, falls
            // through to the scalar MathOps calls even when the right side is an array.
            if (left != null && left is object[][])
                return Arrays.ArrayHelpers.ApplyOperatorGrid((object[][])left, right, Context, mode);
            switch (mode)
            {
                case -1:
                    // MathOps receives the raw left and right values together with the evaluator's
                    // Context.
                    return Calc.MathOps.Truncate(left, right, Context);
                case 0:
                    return Calc.MathOps.Round(left, right, Context);
                case 1:
                    return Calc.MathOps.RoundUp(left, right, Context);
                // Any mode outside -1..1 returns null rather than an error value.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Takes exactly one argument, converted by ToScalarText. Each run of ASCII letters gets an
        /// upper-case first letter and a lower-case rest. Any other character, including digits,
        /// spaces, apostrophes and non-ASCII letters, is copied unchanged and ends the run.
        /// </summary>
        private object EvaluateToProperCase(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            string text;
            System.Text.StringBuilder builder;
            bool inWord;
            int index;
            char character;

            if (node.GetChildren() == null ||
                node.GetChildren().Count != 1)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(342150) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(342192) + cell.GetAddress());
            {
                App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
                object value;

                value = EvaluateNode(argument, cell);
                // ToScalarText may return an error value, which is passed through; any other
                // result is cast to string, so it must be a string at this point.
                if ((value = App.Formulas3.FormulaHelpers.ToScalarText(value)) is bcm.ErrorValue)
                    return value;
                text = (string)value;
                builder = new System.Text.StringBuilder();
                // inWord is true while the loop is inside a run of ASCII letters. It starts false,
                // so the first letter of the text is capitalised.
                inWord = false;
                for (index = 0; index < text.Length; ++index)
                {
                    character = text[index];
                    // Adding 32 maps 'A'..'Z' onto 'a'..'z' in ASCII, and only letters after the
                    // first one in a run are lowered.
                    if (character >= 'A' && character <= 'Z')
                        if (inWord)
                            builder.Append((char)(character + 32));
                        else
                        {
                            builder.Append(character);
                            inWord = true;
                        }
                    else
                        if (character >= 'a' && character <= 'z')
                            if (!inWord)
                            {
                                // Subtracting 32 maps 'a'..'z' onto 'A'..'Z', and this is applied
                                // to the first letter of a run.
                                builder.Append((char)(character - 32));
                                inWord = true;
                            }
                            else
                                builder.Append(character);
                        else
                        {
                            // Trace: o'nEIL 2go becomes O'Neil 2Go, because the apostrophe, the
                            // space and the digit each restart a word.
                            builder.Append(character);
                            inWord = false;
                        }
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Takes exactly two arguments: the text to repeat and a count.
        /// </summary>
        private object EvaluateRepeatText(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            object text, times;
            App.Charting.Expressions.FormulaNode argument;

            if (node.GetChildren() == null ||
                node.GetChildren().Count != 2)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(342198) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(342240) + cell.GetAddress());

            argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
            text = EvaluateNode(argument, cell);
            // The text argument is converted and checked for an error before the count is
            // evaluated, so an error in the text takes precedence over one in the count.
            text = App.Formulas3.FormulaHelpers.ToScalarText(text);
            if (text is bcm.ErrorValue)
                return (text);
            argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
            times = EvaluateNode(argument, cell);
            // A null text or a null raw count yields null. This is checked before the count is
            // converted.
            if (text == null ||
                times == null)
                return null;
            // The count is converted with the 1904 date flag, and an error from the conversion is
            // returned.
            times = App.Formulas3.FormulaHelpers.ConvertToDouble(times, Context.GetSettings().Is1904DateSystem());
            if (times is bcm.ErrorValue)
                return (times);
            {
                // The count is truncated toward zero, so 2.9 repeats twice and -0.5 becomes 0,
                // which gives an empty string.
                int repeat = (int)Conversions2.ValueConverter.ToDouble(times);

                // A zero count returns an empty string and a negative count returns the error
                // value; both tests run before the length limit.
                if (repeat == 0) return "";
                if (repeat < 0) return bcm.ErrorValue.Value;
                // The length is widened to long before multiplying, so a large count cannot
                // overflow int. The limit is 32767 characters: a 3-character text with count 11000
                // needs 33000 and returns the error value, while count 10922 gives 32766 and
                // passes.
                if ((long)((string)text).Length * repeat > 32767)
                    return bcm.ErrorValue.Value;
                {
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    int index;

                    for (index = 0; index < repeat; ++index)
                        builder.Append((string)text);
                    return builder.ToString();
                }
            }
        }

        /// <summary>
        /// Moves a reference by row and column offsets and can optionally resize it. It takes three
        /// to five arguments: reference, row offset, column offset, height and width. Depending on
        /// the parent node, it returns either the adjusted range object or the value or values read
        /// from the new cells.
        /// </summary>
        private object EvaluateRangeReference(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            if (node.GetChildren() == null ||
                node.GetChildren().Count < 3 ||
                node.GetChildren().Count > 5)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(342582) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(342624) + cell.GetAddress());
            {
                App.Charting.Expressions.FormulaNode referenceNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[0];
                // The reference is evaluated first, and an error from it returns before the
                // offsets are evaluated.
                object reference = EvaluateNode(referenceNode, cell);

                if (reference != null && reference is bcm.ErrorValue)
                    return reference;
                // The node's name is reset here, and each later exit writes its own label through
                // SetName, so the name left on the node records which path was taken.
                node.SetName("");

                App.Charting.Expressions.FormulaNode rowsNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[1];
                object rowsValue = EvaluateNode(rowsNode, cell);
                App.Charting.Expressions.FormulaNode columnsNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[2];
                object columnsValue = EvaluateNode(columnsNode, cell);

                // A non-error value that is not an ask.RangeReference, such as a number, returns
                // null instead of an error value.
                if (!(reference is ask.RangeReference))
                {
                    node.SetName(Config2.FeatureFlags.atbh(342630));
                    return null;
                }

                ask.RangeReference range = (ask.RangeReference)reference;
                // extent holds the bounds read from the range's ahkk member. All later arithmetic
                // works on extent, and it is written back only on the paths that return the range
                // itself.
                Geometry3.Extent extent = range.ahkk;
                int rowOffset;
                int columnOffset;
                string text;

                // A null offset counts as 0 and an error is returned as it is. A double is
                // truncated, a DateTime becomes its serial number under the 1904 setting, and a
                // numeric string is parsed. Any other type, such as a boolean, gives the error
                // value.
                if (rowsValue == null)
                    rowOffset = 0;
                else
                {
                    if (rowsValue is bcm.ErrorValue)
                    {
                        node.SetName(Config2.FeatureFlags.atbh(342246));
                        return rowsValue;
                    }
                    switch (System.Type.GetTypeCode(rowsValue.GetType()))
                    {
                        case System.TypeCode.Double:
                            rowOffset = (int)Conversions2.ValueConverter.ToDouble(rowsValue);
                            break;
                        case System.TypeCode.DateTime:
                            rowOffset = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)rowsValue, Context.GetSettings().Is1904DateSystem());
                            break;
                        case System.TypeCode.String:
                            text = (string)rowsValue;
                            // Row strings are checked with IsLocalizedNumber, and any '.' is
                            // replaced with the current culture's decimal separator before
                            // parsing. On a culture that uses a comma, 2.5 therefore parses as 2.5
                            // and truncates to 2.
                            if (!App.Spreadsheet.WorkbookUtilities.IsLocalizedNumber(text))
                            {
                                node.SetName(Config2.FeatureFlags.atbh(342566));
                                return bcm.ErrorValue.Value;
                            }
                            try
                            {
                                // A parse failure is caught and turned into the error value
                                // instead of propagating.
                                rowOffset = (int)double.Parse(text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                            }
                            catch
                            {
                                node.SetName(Config2.FeatureFlags.atbh(342278));
                                return bcm.ErrorValue.Value;
                            }
                            break;
                        default:
                            node.SetName(Config2.FeatureFlags.atbh(342262));
                            return bcm.ErrorValue.Value;
                    }
                }

                // Column offsets follow the row rules, except that strings are checked with
                // IsFormattedNumber and parsed with the current culture as they are, with no
                // separator replacement.
                if (columnsValue == null)
                    columnOffset = 0;
                else
                {
                    if (columnsValue is bcm.ErrorValue)
                    {
                        node.SetName(Config2.FeatureFlags.atbh(342294));
                        return columnsValue;
                    }
                    switch (System.Type.GetTypeCode(columnsValue.GetType()))
                    {
                        case System.TypeCode.Double:
                            columnOffset = (int)Conversions2.ValueConverter.ToDouble(columnsValue);
                            break;
                        case System.TypeCode.DateTime:
                            columnOffset = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)columnsValue, Context.GetSettings().Is1904DateSystem());
                            break;
                        case System.TypeCode.String:
                            text = (string)columnsValue;
                            if (!App.Spreadsheet.WorkbookUtilities.IsFormattedNumber(text))
                            {
                                node.SetName(Config2.FeatureFlags.atbh(342550));
                                return bcm.ErrorValue.Value;
                            }
                            try
                            {
                                columnOffset = (int)double.Parse(text);
                            }
                            catch
                            {
                                node.SetName(Config2.FeatureFlags.atbh(342326));
                                return bcm.ErrorValue.Value;
                            }
                            break;
                        default:
                            node.SetName(Config2.FeatureFlags.atbh(342310));
                            return bcm.ErrorValue.Value;
                    }
                }

                // Both ends move by the same offset, so the range keeps its size: rows 4..6 with
                // offset 2 become 6..8, and a negative offset moves the range up or left.
                extent.RowStart = extent.RowStart + rowOffset;
                extent.RowEnd = extent.RowEnd + rowOffset;
                extent.ColumnEnd = extent.ColumnEnd + columnOffset;
                extent.ColumnStart = extent.ColumnStart + columnOffset;

                // A fourth argument resizes the height from the shifted top row, unless
                // heightNode.IsSpecial() is true, in which case the shifted height is kept.
                if (node.GetChildren().Count > 3)
                {
                    App.Charting.Expressions.FormulaNode heightNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[3];

                    if (!heightNode.IsSpecial())
                    {
                        object heightValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode(heightNode, cell), Context.GetSettings().Is1904DateSystem());

                        // A height that does not convert to a double, such as an error value, is
                        // returned as the result.
                        if (!(heightValue is double))
                        {
                            node.SetName(Config2.FeatureFlags.atbh(342358));
                            return heightValue;
                        }
                        int height = (int)Conversions2.ValueConverter.ToDouble(heightValue);

                        // A height of zero gives the reference error value. Fractional heights are
                        // truncated first, so 0.7 gives the error too.
                        if (height == 0)
                        {
                            node.SetName(Config2.FeatureFlags.atbh(342342));
                            return bcm.ErrorValue.Reference;
                        }
                        // A positive height counts down from RowStart, while a negative one moves
                        // RowStart up and leaves RowEnd in place. For a single cell at row 10,
                        // height 3 gives rows 10..12 and height -3 gives rows 8..10.
                        if (height > 0)
                            extent.RowEnd = extent.RowStart + height - 1;
                        else
                            extent.RowStart = extent.RowStart + (height + 1);
                    }
                }

                // Width works the same way on columns. For a single column 2, width 4 gives
                // columns 2..5, and width -2 moves ColumnStart to 1 while ColumnEnd stays at 2.
                if (node.GetChildren().Count > 4)
                {
                    App.Charting.Expressions.FormulaNode widthNode = (App.Charting.Expressions.FormulaNode)node.GetChildren()[4];

                    if (!widthNode.IsSpecial())
                    {
                        object widthValue = App.Formulas3.FormulaHelpers.ConvertToDouble(EvaluateNode(widthNode, cell), Context.GetSettings().Is1904DateSystem());

                        if (!(widthValue is double))
                        {
                            node.SetName(Config2.FeatureFlags.atbh(342390));
                            return widthValue;
                        }
                        int width = (int)Conversions2.ValueConverter.ToDouble(widthValue);

                        if (width == 0)
                        {
                            node.SetName(Config2.FeatureFlags.atbh(342374));
                            return bcm.ErrorValue.Reference;
                        }
                        if (width > 0)
                            extent.ColumnEnd = extent.ColumnStart + width - 1;
                        else
                            extent.ColumnStart = extent.ColumnStart + (width + 1);
                    }
                }

                // All four bounds must fall within zero-based columns 0..16383 and rows 0..1048575
                // after shifting and resizing. A shift past the top or left edge, such as row 2
                // with offset -5, gives the reference error value.
                if (!(extent.ColumnStart >= 0 && extent.ColumnStart <= 16383 &&
                    extent.ColumnEnd >= 0 && extent.ColumnEnd <= 16383 &&
                    extent.RowStart >= 0 && extent.RowStart <= 1048575 &&
                    extent.RowEnd >= 0 && extent.RowEnd <= 1048575))
                {
                    node.SetName(Config2.FeatureFlags.atbh(342534));
                    return bcm.ErrorValue.Reference;
                }

                // Start and end are put in ascending order here, for the cell reads below and for
                // the range that is returned.
                if (extent.RowStart > extent.RowEnd)
                {
                    int swap = extent.RowStart;
                    extent.RowStart = extent.RowEnd;
                    extent.RowEnd = swap;
                }
                if (extent.ColumnStart > extent.ColumnEnd)
                {
                    int swap = extent.ColumnStart;
                    extent.ColumnStart = extent.ColumnEnd;
                    extent.ColumnEnd = swap;
                }

                // keepReference decides between returning the range object and reading cell
                // values. The parent node decides it, or, when there is no parent, whether cell is
                // null.
                App.Charting.Expressions.FormulaNode parent = node.GetParent();
                bool keepReference = false;

                if (parent != null)
                {
                    // For a parent that is not a function node, the reference is kept when the
                    // parent's data is non-null and starts with the value 17.
                    if (parent.GetNodeKind() == vk.NodeKind.Function)
                    {
                        string name = parent.GetName();

                        if (name != null)
                        {
                            // A parent function whose name is one of five fixed strings always
                            // keeps the reference. A sixth name keeps it only when the parent has
                            // three arguments and this node is the third.
                            if (name == Config2.FeatureFlags.atbh(342406) ||
                                name == Config2.FeatureFlags.atbh(342416) ||
                                name == Config2.FeatureFlags.atbh(342428) ||
                                name == Config2.FeatureFlags.atbh(342444) ||
                                name == Config2.FeatureFlags.atbh(342462))
                                keepReference = true;
                            else if (name == Config2.FeatureFlags.atbh(342472) &&
                                parent.GetChildren().Count == 3 &&
                                parent.GetChildren()[2] == (object)node)
                                keepReference = true;
                        }
                    }
                    else if (parent.GetData() != null && parent.GetData()[0] == 17)
                        keepReference = true;
                }
                else if (cell == null)
                    keepReference = true;

                // When the reference is kept, the adjusted extent is stored back into ahkk before
                // the range is returned, so callers see the new bounds.
                if (keepReference)
                {
                    range.ahkk = extent;
                    return range;
                }

                object result;

                // A single-cell result is read through EvaluateReference at RowStart, ColumnStart
                // on the sheet looked up from the range's ahki value. Larger areas go to
                // EvaluateRangeFallback with all four bounds.
                if (extent.RowStart == extent.RowEnd && extent.ColumnStart == extent.ColumnEnd)
                {
                    // A parent whose data starts with 17 still receives the range, with the
                    // updated extent stored, instead of the cell's value.
                    if (parent != null && parent.GetData() != null && parent.GetData().Length > 0 && parent.GetData()[0] == 17)
                    {
                        node.SetName(Config2.FeatureFlags.atbh(342486));
                        range.ahkk = extent;
                        return range;
                    }
                    // The label is written after EvaluateReference returns, so it is the name this
                    // node keeps on this path.
                    result = EvaluateReference(node, Context.Worksheets().GetSheet(range.ahki), cell, extent.RowStart, extent.ColumnStart);
                    node.SetName(Config2.FeatureFlags.atbh(342502));
                    return result;
                }
                result = EvaluateRangeFallback(node, Context.Worksheets().GetSheet(range.ahki), cell, extent.RowStart, extent.RowEnd, extent.ColumnStart, extent.ColumnEnd);
                node.SetName(Config2.FeatureFlags.atbh(342518));
                return result;
            }
        }

        /// <summary>
        /// Takes 1 to 255 arguments. The fold returns true as soon as an argument is a nonzero
        /// number, TRUE, or an array holding TRUE. It returns false when only FALSE or zero values
        /// were seen, and the error value when nothing usable was found.
        /// </summary>
        private object EvaluateLogicalAnd(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            if (node.GetChildren() == null ||
                node.GetChildren().Count == 0 ||
                node.GetChildren().Count > 255)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(342646) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(342688) + cell.GetAddress());
            {
                bool result = true;
                int index;
                App.Charting.Expressions.FormulaNode argument;
                object value;

                for (index = 0; index < node.GetChildren().Count; index++)
                {
                    argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[index];
                    value = EvaluateNode(argument, cell);
                    // Null arguments are skipped and leave result unchanged.
                    if (value == null) continue;
                    if (value is bcm.ErrorValue)
                        return value;
                    switch (System.Type.GetTypeCode(value.GetType()))
                    {
                        case System.TypeCode.Double:
                            // Any nonzero number returns true at once, so later arguments, even
                            // ones holding errors, are not evaluated. A 0 records false and the
                            // loop continues.
                            if (!(System.Math.Abs((double)value) < double.Epsilon))
                                return true;
                            result = false;
                            continue;
                        case System.TypeCode.Boolean:
                            // A TRUE argument still evaluates every remaining argument, so that an
                            // error among them is returned instead of true; non-error values there
                            // are ignored.
                            if ((bool)value)
                            {
                                for (index++; index < node.GetChildren().Count; index++)
                                {
                                    argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[index];
                                    value = EvaluateNode(argument, cell);
                                    if (value != null && value is bcm.ErrorValue)
                                        return value;
                                }
                                return true;
                            }
                            result = false;
                            continue;
                        case System.TypeCode.String:
                            // A text argument gives the error value immediately.
                            return bcm.ErrorValue.Value;
                    }
                    // Other non-array types, such as DateTime, are skipped.
                    if (!(value is System.Array))
                        continue;
                    {
                        // Arrays are scanned one or two levels deep, and only the booleans inside
                        // them count. Numbers and text in an array are ignored, and the first TRUE
                        // returns true.
                        System.Array items = (System.Array)value;
                        int itemIndex;

                        for (itemIndex = 0; itemIndex < items.Length; itemIndex++)
                        {
                            object item = items.GetValue(itemIndex);
                            if (item == null) continue;
                            if (item is System.Array)
                            {
                                System.Array innerItems = (System.Array)item;
                                int innerIndex;

                                for (innerIndex = 0; innerIndex < innerItems.Length; innerIndex++)
                                {
                                    object innerItem = innerItems.GetValue(innerIndex);
                                    if (innerItem == null || !(innerItem is bool))
                                        continue;
                                    if ((bool)innerItem)
                                        return true;
                                    result = false;
                                }
                            }
                            else if (item is bool)
                            {
                                if ((bool)item)
                                    return true;
                                result = false;
                            }
                        }
                    }
                }
                // result turns false only after a FALSE or zero value, so (FALSE, 0) gives false.
                // Arguments that were all null, or arrays without booleans, give the error value.
                if (!result) return false;
                return bcm.ErrorValue.Value;
            }
        }

        /// <summary>
        /// Takes 1 to 255 arguments and returns the largest number among them, or 0 when no
        /// argument contributes a number.
        /// </summary>
        private object EvaluateMaximum(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
        {
            double maximum;
            bool isFirst;
            int index;

            if (node.GetChildren() == null ||
                node.GetChildren().Count == 0 ||
                node.GetChildren().Count > 255)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArguments, Config2.FeatureFlags.atbh(342694) + cell.GetSheet().Sheet().Name() +
                 Config2.FeatureFlags.atbh(342736) + cell.GetAddress());
            // isFirst means no number has been taken yet, so the first one seeds maximum whatever
            // its sign, and the starting 0 does not cap negative inputs.
            maximum = 0;
            isFirst = true;
            for (index = 0; index < node.GetChildren().Count; index++)
            {
                App.Charting.Expressions.FormulaNode argument = (App.Charting.Expressions.FormulaNode)node.GetChildren()[index];
                object value = EvaluateNode(argument, cell);
                if (value == null) continue;

                double number;

                if (value is bcm.ErrorValue)
                    return value;
                // Array arguments are read as arrays of rows. Within each non-null row only double
                // items count, so text, booleans and DateTimes in arrays are skipped.
                if (value is System.Array)
                {
                    System.Array rows;
                    int rowIndex;

                    rows = (System.Array)value;
                    for (rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                    {
                        // The cast expects each element of the outer array to be an Array or null.
                        System.Array row = (System.Array)rows.GetValue(rowIndex);

                        if (row != null)
                        {
                            int columnIndex;

                            for (columnIndex = 0; columnIndex < row.Length; columnIndex++)
                            {
                                object item = row.GetValue(columnIndex);

                                if (item != null && item is double)
                                {
                                    number = (double)item;
                                    if (isFirst)
                                    {
                                        maximum = number;
                                        isFirst = false;
                                    }
                                    else if (number > maximum) maximum = number;
                                }
                            }
                        }
                    }
                    continue;
                }
                // Scalars are dispatched by type code, and types not listed here fall out of the
                // switch without contributing.
                switch (System.Type.GetTypeCode(value.GetType()))
                {
                    case System.TypeCode.Double:
                        number = (double)value;
                        if (isFirst)
                        {
                            maximum = number;
                            isFirst = false;
                        }
                        else if (number > maximum) maximum = number;
                        continue;
                    case System.TypeCode.DateTime:
                        // A DateTime competes as its serial number under the workbook's 1904
                        // setting.
                        number = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)value, Context.GetSettings().Is1904DateSystem());
                        if (isFirst)
                        {
                            maximum = number;
                            isFirst = false;
                        }
                        else if (number > maximum) maximum = number;
                        continue;
                    case System.TypeCode.String:
                        // Direct text is skipped unless the argument node's data starts with 23,
                        // in which case it gives the error value. Text whose node has no data is
                        // also skipped.
                        if (((App.Charting.Expressions.FormulaNode)node.GetChildren()[index]).GetData() == null ||
                            ((App.Charting.Expressions.FormulaNode)node.GetChildren()[index]).GetData()[0] != 23)
                            continue;
                        else return bcm.ErrorValue.Value;
                    case System.TypeCode.Boolean:
                        // A boolean counts only when its argument node carries data whose first
                        // value is one of the listed codes; otherwise it is skipped.
                        if (((App.Charting.Expressions.FormulaNode)node.GetChildren()[index]).GetData() == null)
                            continue;
                        switch (((App.Charting.Expressions.FormulaNode)node.GetChildren()[index]).GetData()[0])
                        {
                            case 9: case 10:
                            case 11: case 12:
                            case 13: case 14:
                            case 29: case 33:
                            case 34:
                                // TRUE counts as 1 and FALSE as 0. MAX(-5, FALSE) with a listed
                                // code gives 0, because -5 seeds maximum and FALSE then raises it
                                // to 0.
                                if ((bool)value)
                                { if (maximum < 1 || isFirst) maximum = 1; }
                                else if (maximum < 0) maximum = 0;
                                if (isFirst) isFirst = false;
                                break;
                        }
                        continue;
                }
            }
            // When no argument contributes, for example when all are nulls or text, the result is
            // 0 as a double rather than an error.
            if (isFirst) return 0d;
            return maximum;
        }
    }
}
