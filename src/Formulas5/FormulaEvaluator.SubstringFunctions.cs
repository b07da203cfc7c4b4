/*
 * Evaluates a group of worksheet functions from a parsed FormulaNode tree: smallest and largest
 * value, modulo, rounding to a multiple, text length, left/right/middle extraction, text search,
 * replacement, a comparison lookup and an array-aware conditional. Each evaluator takes the node
 * and the Cell being computed, evaluates its children through EvaluateNode, and returns any
 * ErrorValue it meets as the result. Conversions to numbers read the 1904 date-system flag from
 * Context settings. Array values are handled as arrays of row arrays, and a useBytes flag switches
 * the text functions to the byte-based helpers in TextFormulas. A wrong argument count ends in a
 * FormulaException with ErrorCode.OperandMissed whose message includes the sheet name and cell
 * address.
 */
using System;
using App.Charting.Expressions;
using App.Formulas3;
using App.Spreadsheet3;
using Arrays;
using Codes3;
using Config2;
using Conversions2;
using Criteria2;
using DateSystem;
using Errors2;
using Evaluation2;
using TextFunctions2;
using ask;
using bcm;
using bzq;

namespace Formulas5
{
    partial class FormulaEvaluator
    {
        /// <summary>
        /// Finds the smallest number among 1 to 255 arguments. Array items count only when they are
        /// already doubles; scalar dates are turned into serial numbers, while text and booleans
        /// count only for certain child node data codes. With no counted value the result is 0.0.
        /// </summary>
        object EvaluateMin(FormulaNode node, Cell cell)
        {
            // isFirst marks that no value has been counted yet, so the first counted value
            // replaces the 0.0 seed instead of being compared with it.
            double result = 0.0;
            bool isFirst = true;
            // The argument count must be 1 to 255; anything else, including a null child list,
            // falls through to the OperandMissed exception at the end.
            if (node.GetChildren() != null &&
               node.GetChildren().Count > 0 &&
               node.GetChildren().Count <= 255)
            {
                for (int i = 0; i < node.GetChildren().Count; i++)
                {
                    FormulaNode child = (FormulaNode)node.GetChildren()[i];
                    object value = EvaluateNode(child, cell);
                    // Empty arguments are skipped and do not count toward the result.
                    if (value == null) continue;

                    // The first error argument ends the evaluation, even if smaller numbers appear
                    // later.
                    if (value is ErrorValue)
                        return value;
                    else if (value is System.Array)
                    {
                        // Arrays are scanned row by row; null rows and null items are skipped.
                        System.Array rows = (System.Array)value;
                        for (int r = 0; r < rows.Length; r++)
                        {
                            System.Array row = (System.Array)rows.GetValue(r);
                            if (row == null) continue;
                            for (int c = 0; c < row.Length; c++)
                            {
                                object item = row.GetValue(c);
                                if (item == null) continue;
                                // Only double items in an array take part; text, booleans and
                                // errors inside an array are passed over without producing an
                                // error.
                                if (item is double)
                                {
                                    double number = (double)item;
                                    if (isFirst)
                                    {
                                        result = number;
                                        isFirst = false;
                                    }
                                    else if (number < result) result = number;
                                }
                            }
                        }
                        continue;
                    }
                    // Scalars are handled by type code; any type not listed here, and a Decimal,
                    // is ignored.
                    switch (Type.GetTypeCode(value.GetType()))
                    {
                        case TypeCode.Double:
                            double scalar = (double)value;
                            if (isFirst)
                            {
                                result = scalar;
                                isFirst = false;
                                break;
                            }
                            if (scalar < result) result = scalar;
                            break;
                        case TypeCode.DateTime:
                            // A date is turned into its serial number under the workbook's date
                            // system before it is compared.
                            scalar = (double)SpreadsheetUtils.DateToDouble((DateTime)value, Context.GetSettings().Is1904DateSystem());
                            if (isFirst)
                            {
                                result = scalar;
                                isFirst = false;
                                break;
                            }
                            if (scalar < result) result = scalar;
                            break;
                        case TypeCode.String:
                            // A text scalar returns #VALUE! only when its child node's first data
                            // byte equals 23; any other text argument is skipped.
                            if (((FormulaNode)node.GetChildren()[i]).GetData() != null && ((FormulaNode)node.GetChildren()[i]).GetData()[0] == 23)
                                return ErrorValue.Value;
                            continue;
                        case TypeCode.Boolean:
                            // A boolean from a child node with no data breaks out of the switch
                            // and is ignored; otherwise it counts only for the listed data codes.
                            if (((FormulaNode)node.GetChildren()[i]).GetData() == null) break;
                            switch (((FormulaNode)node.GetChildren()[i]).GetData()[0])
                            {
                                case 0x09:
                                case 0x0a:
                                case 0x0b:
                                case 0x0c:
                                case 0x0d:
                                case 0x0e:
                                case 0x1D:
                                case 0x21:
                                case 0x22:
                                    // True counts as 1 and false as 0. Example: arguments 5 and
                                    // true give 1; arguments 5 and false give 0.
                                    bool flag = (bool)value;
                                    if (flag)
                                    {
                                        // For true, the result becomes 1 when nothing was counted
                                        // yet or the current minimum is above 1.
                                        if (result > 1 || isFirst) result = 1;
                                    }
                                    else if (result > 0) result = 0;
                                    if (isFirst) isFirst = false;
                                    break;
                            }
                            continue;

                        // Decimal values are skipped.
                        case TypeCode.Decimal:
                            continue;
                    }
                }
                // If nothing was counted, for example when all arguments are empty, the result is
                // 0.0 rather than an error.
                if (isFirst) return 0.0;
                return result;
            }
            // Reached only when the argument count is outside 1 to 255.
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(342742) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(342784) + cell.GetAddress());
        }
        /// <summary>
        /// Finds the largest value among 1 to 255 arguments. Unlike EvaluateMin, every array item
        /// and every scalar goes through ConvertScalarToNumber, and any conversion error ends the
        /// evaluation.
        /// </summary>
        object EvaluateMax(FormulaNode node, Cell cell)
        {
            if (node.GetChildren() != null &&
                node.GetChildren().Count > 0 &&
                node.GetChildren().Count <= 255)
            {
                double result = 0.0;
                bool isFirst = true;
                for (int i = 0; i < node.GetChildren().Count; i++)
                {
                    FormulaNode child = (FormulaNode)node.GetChildren()[i];
                    object value = EvaluateNode(child, cell);
                    if (value == null) continue;

                    if (value is ErrorValue)
                        return value;
                    else if (value is System.Array)
                    {
                        System.Array rows = (System.Array)value;
                        for (int r = 0; r < rows.Length; r++)
                        {
                            System.Array row = (System.Array)rows.GetValue(r);
                            if (row == null) continue;
                            for (int c = 0; c < row.Length; c++)
                            {
                                object item = row.GetValue(c);
                                // Array items, null ones included, are all passed to the
                                // conversion; the cast below relies on it returning either an
                                // ErrorValue or a double.
                                item = FormulaHelpers.ConvertScalarToNumber(item, Context.GetSettings().Is1904DateSystem());
                                if (item is ErrorValue)
                                    return item;
                                // Example: items 3, 9 and 4 leave result at 9 after the first sets
                                // it to 3.
                                double number = (double)item;
                                if (isFirst)
                                {
                                    result = number;
                                    isFirst = false;
                                }
                                else if (number > result) result = number;
                            }
                        }
                        continue;
                    }

                    // Scalars go through the same conversion as array items, so a date or other
                    // convertible scalar is compared as a number.
                    value = FormulaHelpers.ConvertScalarToNumber(value, Context.GetSettings().Is1904DateSystem());
                    if (value is ErrorValue)
                        return value;
                    double scalar = (double)value;
                    if (isFirst)
                    {
                        result = scalar;
                        isFirst = false;
                    }
                    else if (scalar > result) result = scalar;
                }
                // No counted values gives 0.0.
                if (isFirst) return 0.0;
                return result;
            }
            // Thrown when the argument count is outside 1 to 255 or the child list is null.
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(342790) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(342832) + cell.GetAddress());
        }
        /// <summary>
        /// Finds the smallest value with the same coercion as EvaluateMax: every array item and
        /// scalar is converted, and the first conversion error is returned. This differs from
        /// EvaluateMin, which skips non-numeric array items and treats text and booleans by node
        /// data code.
        /// </summary>
        object EvaluateMinCoerced(FormulaNode node, Cell cell)
        {
            if (node.GetChildren() != null &&
                node.GetChildren().Count > 0 &&
                node.GetChildren().Count <= 255)
            {
                double result = 0.0;
                bool isFirst = true;
                for (int i = 0; i < node.GetChildren().Count; i++)
                {
                    FormulaNode child = (FormulaNode)node.GetChildren()[i];
                    object value = EvaluateNode(child, cell);
                    if (value == null) continue;

                    if (value is ErrorValue)
                        return value;
                    else if (value is System.Array)
                    {
                        System.Array rows = (System.Array)value;
                        for (int r = 0; r < rows.Length; r++)
                        {
                            System.Array row = (System.Array)rows.GetValue(r);
                            if (row == null) continue;
                            for (int c = 0; c < row.Length; c++)
                            {
                                object item = row.GetValue(c);
                                // Unlike EvaluateMin, a non-numeric array item is converted or
                                // yields an error instead of being skipped.
                                item = FormulaHelpers.ConvertScalarToNumber(item, Context.GetSettings().Is1904DateSystem());
                                if (item is ErrorValue)
                                    return item;
                                double number = (double)item;
                                if (isFirst)
                                {
                                    result = number;
                                    isFirst = false;
                                }
                                else if (number < result) result = number;
                            }
                        }
                        // After the array is scanned the loop moves to the next argument, so the
                        // scalar conversion below is not applied to the array itself.
                        continue;
                    }

                    // A scalar argument is converted to a number; an ErrorValue from the
                    // conversion is returned at once.
                    value = FormulaHelpers.ConvertScalarToNumber(value, Context.GetSettings().Is1904DateSystem());
                    if (value is ErrorValue)
                        return value;
                    double scalar = (double)value;
                    if (isFirst)
                    {
                        result = scalar;
                        isFirst = false;
                    }
                    else if (scalar < result) result = scalar;
                }
                // With every argument empty, nothing was counted and the result is 0.0.
                if (isFirst) return 0.0;
                return result;
            }
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(342838) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(342880) + cell.GetAddress());
        }
        /// <summary>
        /// Computes a remainder whose sign follows the divisor. Takes exactly two arguments; both
        /// are evaluated before either is checked.
        /// </summary>
        object EvaluateMod(FormulaNode node, Cell cell)
        {
            if (node.GetChildren() != null &&
                node.GetChildren().Count == 2)
            {
                FormulaNode child = (FormulaNode)node.GetChildren()[0];
                object dividendValue = EvaluateNode(child, cell);
                child = (FormulaNode)node.GetChildren()[1];
                object divisorValue = EvaluateNode(child, cell);
                // The divisor is checked first, so an empty divisor gives #DIV/0! even when the
                // dividend is empty too.
                if (divisorValue == null)
                    return ErrorValue.DivideByZero;
                // An empty dividend with a present divisor gives 0.
                if (dividendValue == null)
                    return 0.0;
                dividendValue = FormulaHelpers.ConvertToDouble(dividendValue, Context.GetSettings().Is1904DateSystem());
                divisorValue = FormulaHelpers.ConvertToDouble(divisorValue, Context.GetSettings().Is1904DateSystem());
                // A value that did not convert to a double is returned as it stands, the
                // dividend's before the divisor's.
                if (!(dividendValue is double))
                    return dividendValue;
                if (!(divisorValue is double))
                    return divisorValue;

                double dividend = (double)dividendValue;
                double divisor = (double)divisorValue;
                // No double has an absolute value below double.Epsilon except zero, so this
                // catches only a divisor of exactly 0 or -0.
                if (Math.Abs(divisor) < double.Epsilon)
                    return ErrorValue.DivideByZero;
                // A zero dividend returns 0.0 directly, before the remainder is computed.
                if (Math.Abs(dividend) < double.Epsilon)
                    return 0.0;
                // The C# % operator gives a remainder with the dividend's sign. Example: -7 % 3 is
                // -1.
                double remainder = dividend % divisor;
                // When signs differ and the remainder is not zero, adding the divisor moves it to
                // the divisor's sign: -7 and 3 give -1 + 3 = 2; 7 and -3 give 1 - 3 = -2.
                if (remainder != 0 && Math.Sign(dividend) != Math.Sign(divisor))
                    remainder += divisor;
                return remainder;
            }
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(342886) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(342928) + cell.GetAddress());
        }
        /// <summary>
        /// Rounds a number to the nearest multiple of a second number. Takes exactly two arguments,
        /// each converted to a double; the first conversion error is returned.
        /// </summary>
        object EvaluateMultipleRound(FormulaNode node, Cell cell)
        {
            if (node.GetChildren() != null &&
                node.GetChildren().Count == 2)
            {
                FormulaNode child = (FormulaNode)node.GetChildren()[0];
                object numberValue = EvaluateNode(child, cell);
                // The first argument is converted and checked before the second is evaluated.
                numberValue = FormulaHelpers.ConvertToDouble(numberValue, Context.GetSettings().Is1904DateSystem());
                if (numberValue is ErrorValue) return numberValue;
                child = (FormulaNode)node.GetChildren()[1];
                object multipleValue = FormulaHelpers.ConvertToDouble(EvaluateNode(child, cell), Context.GetSettings().Is1904DateSystem());
                if (multipleValue is ErrorValue) return multipleValue;

                double number = (double)numberValue;
                double multiple = (double)multipleValue;
                // A zero number or a zero multiple gives 0.0, so a zero divisor is never reached
                // in the division below. Example: 5 with multiple 0 gives 0.
                if (number != 0 &&
                   multiple != 0)
                {
                    // Opposite signs give #NUM!. Example: 7 with multiple -3.
                    if (number * multiple < 0) return ErrorValue.Number;
                    // The signs agree at this point, so the quotient is non-negative, and adding
                    // 0.5 before Math.Floor rounds halves away from zero. Example: 7
                    // with multiple 3 is 2.33 + 0.5, truncated to 2, giving 6; 7.5 with 3 is
                    // exactly 3.0, giving 9; -7 with -3 gives -6.
                    double count = Math.Floor(number / multiple + 0.5);
                    return multiple * count;
                }
                else
                    return 0.0;
            }
            // Thrown when there are not exactly two arguments.
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(342934) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(342976) + cell.GetAddress());
        }
        /// <summary>
        /// Builds a second evaluator from this one and the shared Context, hands it the node and
        /// cell through EvaluateLookup, and returns that result unchanged.
        /// </summary>
        object EvaluateAggregate(FormulaNode node, Cell cell)
        {
            af.FormulaEvaluator evaluator = new af.FormulaEvaluator(this, Context);
            return evaluator.EvaluateLookup(node, cell);
        }
        /// <summary>
        /// Measures text length of one argument, in characters or, when useBytes is set, through
        /// TextFormulas.ByteLength. An array argument gives an array of lengths of the same shape.
        /// </summary>
        object EvaluateTextLength(FormulaNode node, Cell cell, bool useBytes)
        {
            object value;
            if (node.GetChildren() != null &&
                node.GetChildren().Count == 1)
            {
                value = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
                // An empty argument has length 0.
                if (value == null) return 0.0;
                if (value is ErrorValue) return value;
                if (value is System.Array)
                {
                    System.Array rows = (System.Array)value;
                    // The result array has one row for each input row; a null input row leaves its
                    // result row null.
                    object[][] lengths = new object[rows.Length][];
                    for (int r = 0; r < rows.Length; r++)
                    {
                        System.Array row = (System.Array)rows.GetValue(r);
                        if (row == null) continue;
                        lengths[r] = new object[row.Length];
                        for (int c = 0; c < row.Length; c++)
                        {
                            value = row.GetValue(c);
                            // Null items count as 0; other items are measured on their ToString
                            // text, with no date conversion inside arrays.
                            if (value == null)
                                lengths[r][c] = 0.0;
                            else if (useBytes)
                                lengths[r][c] = (double)TextFormulas.ByteLength(value.ToString());
                            else lengths[r][c] = (double)value.ToString().Length;
                        }
                    }
                    return lengths;
                }
                else if (value is DateTime)
                    value = SpreadsheetUtils.DateToDouble((DateTime)value, Context.GetSettings().Is1904DateSystem());
                // Non-text scalars are measured on their ToString form. Example: the double 3.5
                // gives a length of 3.
                string text = value.ToString();
                if (useBytes)
                    return (double)TextFormulas.ByteLength(text);
                else
                    return (double)text.Length;
            }
            // Thrown when there is not exactly one argument.
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(342982) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(343024) + cell.GetAddress());
        }
        ///<summary>计算数据区域字符最左边的后几个字符</summary>
        object EvaluateLeft(FormulaNode node, Cell cell, bool useBytes)
        {
            if (node.GetChildren() != null &&
                (node.GetChildren().Count == 1 ||
                 node.GetChildren().Count == 2))
            {
                // One argument means a single leading character; two arguments mean a leading
                // count given by the second.
                int count = node.GetChildren().Count;
                object value;
                if (count == 1)
                {
                    value = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
                    // The first argument is reduced to scalar text; an ErrorValue from that step
                    // is returned.
                    value = FormulaHelpers.ToScalarText(value);
                    if (value is ErrorValue)
                        return value;
                    string text = value.ToString();
                    // With one argument the byte path uses TextFormulas.LeftChar, otherwise the
                    // first character is taken.
                    if (useBytes)
                        return TextFormulas.LeftChar(text);
                    else
                    {
                        if (text.Length > 0)
                            return text.Substring(0, 1);
                        else
                            return "";
                    }
                }
                else if (count == 2)
                {
                    object textValue = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
                    textValue = FormulaHelpers.ToScalarText(textValue);
                    if (textValue is ErrorValue)
                        return textValue;

                    object lengthValue = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
                    // The count is converted to a number; a conversion error is returned before
                    // the text is cut.
                    lengthValue = FormulaHelpers.ConvertToDouble(lengthValue, Context.GetSettings().Is1904DateSystem());
                    if (lengthValue is ErrorValue)
                        return lengthValue;
                    string text = textValue.ToString();
                    // The cast to int truncates toward zero. Example: 2.9 becomes 2, and -0.5
                    // becomes 0, which is allowed.
                    int length = (int)ValueConverter.ToDouble(lengthValue);
                    if (useBytes)
                        return TextFormulas.LeftBytes(text, length);
                    else
                    {
                        // A negative count gives #VALUE!; a count at or above the text length
                        // returns the whole text. Example: "abc" with 2 gives "ab", with 5 gives
                        // "abc".
                        if (length < 0)
                            return ErrorValue.Value;
                        else if (length < text.Length)
                            return text.Substring(0, length);
                        else
                            return text;
                    }
                }
            }
            // Thrown when the argument count is not 1 or 2.
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(343066) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(343108) + cell.GetAddress());
        }
        ///<summary>计算数据区域字符最右边起的后几个字符</summary>
        object EvaluateRight(FormulaNode node, Cell cell, bool useBytes)
        {
            if (node.GetChildren() != null &&
                (node.GetChildren().Count == 1 ||
                 node.GetChildren().Count == 2))
            {
                // As in EvaluateLeft, one argument takes a single character and two arguments take
                // a count from the end.
                int count = node.GetChildren().Count;
                object value;
                if (count == 1)
                {
                    value = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
                    value = FormulaHelpers.ToScalarText(value);
                    if (value is ErrorValue)
                        return value;
                    string text = value.ToString();
                    if (useBytes)
                        return TextFormulas.RightChar(text);
                    else
                    {
                        // The last character is taken; empty text gives "".
                        if (text.Length > 0)
                            return text.Substring(text.Length - 1, 1);
                        else
                            return "";
                    }
                }
                else if (count == 2)
                {
                    object textValue = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
                    textValue = FormulaHelpers.ToScalarText(textValue);
                    if (textValue is ErrorValue)
                        return textValue;
                    // The direct cast relies on ToScalarText returning a string whenever the
                    // result is not an ErrorValue.
                    string text = (string)textValue;

                    object lengthValue = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
                    lengthValue = FormulaHelpers.ConvertToDouble(lengthValue, Context.GetSettings().Is1904DateSystem());
                    if (lengthValue is ErrorValue)
                        return lengthValue;
                    // The count is truncated toward zero by the int cast.
                    int length = (int)ValueConverter.ToDouble(lengthValue);
                    if (useBytes)
                        return TextFormulas.RightBytes(text, length);
                    else
                    {
                        // A negative count gives #VALUE!. Example: "hello" with 3 takes
                        // Substring(2, 3), giving "llo"; with 9 the whole text is returned.
                        if (length < 0)
                            return ErrorValue.Value;
                        else if (length < text.Length)
                            return text.Substring(text.Length - length, length);
                        else
                            return text;
                    }
                }
            }
            // Thrown when the argument count is not 1 or 2.
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(343162) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(343204) + cell.GetAddress());
        }
        ///<summary>计算数据区域字符中间的几个字符</summary>
        object EvaluateMid(FormulaNode node, Cell cell, bool useBytes)
        {
            if (node.GetChildren() != null &&
                node.GetChildren().Count == 3)
            {
                object source = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
                object startValue = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
                object lengthValue = EvaluateNode((FormulaNode)node.GetChildren()[2], cell);
                // A missing start or length gives #VALUE! before the source is looked at.
                if (startValue == null || lengthValue == null)
                    return ErrorValue.Value;
                // An empty source gives "" and an error source is returned as it stands.
                if (source == null)
                    return "";
                if (source is ErrorValue)
                    return source;
                TypeCode typeCode = Type.GetTypeCode(source.GetType());
                string text;
                // A boolean source is turned into one of two fixed strings from FeatureFlags.atbh
                // before it is cut.
                if (typeCode == TypeCode.Boolean)
                {
                    if ((bool)source)
                        text = FeatureFlags.atbh(343210);
                    else
                        text = FeatureFlags.atbh(343222);
                }
                else if (source is System.Array)
                {
                    System.Array values = (System.Array)source;
                    if (values.Length > 1)
                        return ErrorValue.Value;
                    values = (System.Array)values.GetValue(0);
                    if (values.Length > 1)
                        return ErrorValue.Value;
                    source = values.GetValue(0);
                    if (source == null)
                        return "";
                    if (source is bool)
                    {
                        if ((bool)source)
                            text = FeatureFlags.atbh(343236);
                        else
                            text = FeatureFlags.atbh(343248);
                    }
                    else
                        text = source.ToString();
                }
                else
                    text = source.ToString();
                // Start is moved from 1-based to 0-based. Example: 1 becomes 0, and 0 becomes -1,
                // which gives #VALUE!.
                int start = 0;
                startValue = FormulaHelpers.ConvertToDouble(startValue, Context.GetSettings().Is1904DateSystem());
                if (startValue is double)
                {
                    start = (int)ValueConverter.ToDouble(startValue) - 1;
                    if (start < 0)
                        return ErrorValue.Value;
                    int length = 0;
                    lengthValue = FormulaHelpers.ConvertToDouble(lengthValue, Context.GetSettings().Is1904DateSystem());
                    if (lengthValue is double)
                    {
                        // The length is truncated toward zero; a negative length gives #VALUE!.
                        length = (int)ValueConverter.ToDouble(lengthValue);
                        if (length < 0)
                            return ErrorValue.Value;
                        // The byte path receives the start converted back to 1-based.
                        if (useBytes)
                            return TextFormulas.MidBytes(text, start + 1, length);
                        if (start < 0)
                            return text;
                        // A start past the last character gives "".
                        if (start >= text.Length)
                            return "";
                        // Example: "abcdef" with start 2 and length 3 gives Substring(1, 3) =
                        // "bcd"; with length 10 the length runs past the end and Substring(1)
                        // gives "bcdef".
                        if (length + start <= text.Length && length <= text.Length)
                            return text.Substring(start, length);
                        return text.Substring(start);
                    }
                    // A length that did not convert to a double is returned as it stands; the same
                    // happens for a start at the outer return.
                    return lengthValue;
                }
                return startValue;
            }
            // Thrown when there are not exactly three arguments.
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(343262) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(343304) + cell.GetAddress());
        }
        /// <summary>
        /// Finds the 1-based position of one text inside another, case-sensitively, with an
        /// optional starting index as third argument.
        /// </summary>
        object EvaluateFindPosition(FormulaNode node, Cell cell, bool useBytes)
        {
            object findValue;
            string findText;
            if (node.GetChildren() != null &&
                node.GetChildren().Count >= 2)
            {
                findValue = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
                // An empty or "" search text gives position 1; this path returns an int, not a
                // double.
                if (findValue == null)
                    return 1;
                if (findValue is ErrorValue) return findValue;
                findText = findValue.ToString();
                if (findText == "") return 1;
                object withinValue = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
                if (withinValue == null) return ErrorValue.Value;
                // An array to search in must be a single row with a single item; larger arrays or
                // a null item give #VALUE!.
                if (withinValue is System.Array)
                {
                    System.Array values = (System.Array)withinValue;
                    if (values.Length > 1) return ErrorValue.Value;
                    values = (System.Array)values.GetValue(0);
                    if (values.Length > 1) return ErrorValue.Value;
                    withinValue = values.GetValue(0);
                    if (withinValue == null) return ErrorValue.Value;
                }
                if (withinValue is ErrorValue) return withinValue;
                string withinText = withinValue.ToString();
                // Searching inside empty text gives #VALUE!.
                if (withinText == "") return ErrorValue.Value;
                int position;
                if (node.GetChildren().Count == 2)
                {
                    // The byte path takes its result from TextFormulas.FindExact, converted with
                    // the 1900 date system.
                    if (useBytes) return FormulaHelpers.ConvertToDouble(TextFormulas.FindExact(findText, withinText), false);
                    // string.IndexOf(string) compares with the current culture; -1 means not found
                    // and gives #VALUE!.
                    position = withinText.IndexOf(findText);
                    if (position == -1) return ErrorValue.Value;
                    // The 0-based index is turned into a 1-based position. Example: "b" in "abc"
                    // is found at 1 and returned as 2.
                    position++;
                    return (double)position;
                }
                object startValue = EvaluateNode((FormulaNode)node.GetChildren()[2], cell);
                if (startValue == null) return ErrorValue.Value;
                // The start goes through ToIntegerIndex; a negative result gives #VALUE!, and the
                // byte path is handed start + 1.
                int start = FormulaHelpers.ToIntegerIndex(Context, startValue, true);
                if (start < 0) return ErrorValue.Value;
                if (useBytes) return TextFormulas.FindExactFrom(findText, withinText, start + 1);
                // A start at or beyond the text length gives #VALUE! before searching.
                if (start >= withinText.Length) return ErrorValue.Value;
                int found = withinText.IndexOf(findText, start);
                if (found == -1)
                    return ErrorValue.Value;
                // Example: "a" in "banana" from start 2 is found at index 3 and returned as 4.
                found++;
                return (double)found;
            }
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(343310) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(343352) + cell.GetAddress());
        }
        /// <summary>
        /// Searches for text without regard to case, with an optional start, and delegates the
        /// positioning to TextFormulas.
        /// </summary>
        object EvaluateMatchText(FormulaNode node, Cell cell, bool useBytes)
        {
            object findValue;
            string findText;
            if (node.GetChildren() != null &&
                node.GetChildren().Count >= 2)
            {
                findValue = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
                // An empty search value gives 1 and an error is returned as it stands.
                if (findValue == null)
                    return 1;
                if (findValue is ErrorValue) return findValue;
                // Both texts are upper-cased so that case does not affect the match.
                findText = findValue.ToString().ToUpper();

                object withinValue = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
                if (withinValue == null) return ErrorValue.Value;
                if (withinValue is ErrorValue) return withinValue;
                // An array to search in must be a single row with a single item; larger arrays or
                // a null item give #VALUE!.
                if (withinValue is System.Array)
                {
                    System.Array values = (System.Array)withinValue;
                    if (values.Length > 1)
                        return ErrorValue.Value;
                    values = (System.Array)values.GetValue(0);
                    if (values.Length > 1)
                        return ErrorValue.Value;
                    withinValue = values.GetValue(0);
                    if (withinValue == null)
                        return ErrorValue.Value;
                }
                string withinText = withinValue.ToString().ToUpper();
                if (withinText == "")
                    return ErrorValue.Value;
                // startValue stays null when there are only two arguments; a null third argument
                // gives #VALUE!.
                object startValue = null;
                if (node.GetChildren().Count > 2)
                {
                    startValue = EvaluateNode((FormulaNode)node.GetChildren()[2], cell);
                    if (startValue == null)
                        return ErrorValue.Value;
                }
                // A search value that is an array goes to LookupOverArray without upper-casing its
                // items; a scalar goes to MatchPosition as upper-cased text.
                if (findValue is object[][])
                    return TextFormulas.LookupOverArray((object[][])findValue, withinText, startValue, useBytes, Context.GetSettings());
                else
                    return TextFormulas.MatchPosition(findText, withinText, startValue, useBytes, Context.GetSettings());
            }

            // Thrown when fewer than two arguments are given.
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(343358) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(343400) + cell.GetAddress());
        }
        /// <summary>
        /// Replaces a count of characters at a start position with new text. Takes exactly four
        /// arguments: text, start, count and new text.
        /// </summary>
        object EvaluateReplaceText(FormulaNode node, Cell cell, bool useBytes)
        {
            if (node.GetChildren() != null &&
                node.GetChildren().Count == 4)
            {
                object textValue = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
                textValue = FormulaHelpers.ToScalarText(textValue);
                if (textValue is ErrorValue)
                    return textValue;
                // The direct cast relies on ToScalarText returning a string whenever the result is
                // not an ErrorValue.
                string text = (string)textValue;

                object startValue = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
                if (startValue == null) return ErrorValue.Value;
                // Start and count are converted through ToIntegerIndex, with different second
                // flags; a missing value or a negative result gives #VALUE!.
                int start = FormulaHelpers.ToIntegerIndex(Context, startValue, true);
                if (start < 0) return ErrorValue.Value;
                object countValue = EvaluateNode((FormulaNode)node.GetChildren()[2], cell);
                if (countValue == null) return ErrorValue.Value;
                int count = FormulaHelpers.ToIntegerIndex(Context, countValue, false);
                if (count < 0)
                    return ErrorValue.Value;

                object newValue = EvaluateNode((FormulaNode)node.GetChildren()[3], cell);
                newValue = FormulaHelpers.ToScalarText(newValue);
                if (newValue is ErrorValue)
                    return newValue;
                string newText = (string)newValue;
                // The byte path is handed start + 1.
                if (useBytes)
                    return TextFormulas.ReplaceBytes(text, start + 1, count, newText);
                else
                {
                    // Empty text returns the new text alone, whatever the start.
                    if (text == "") return newText;
                    // A start past the end appends the new text.
                    if (start >= text.Length) return text + newText;
                    // Example: "abcdef" with start index 2, count 2 and "XY" gives "ab" + "XY" +
                    // "ef" = "abXYef".
                    if (start + count <= text.Length)
                        return text.Substring(0, start) + newText + text.Substring(start + count);
                    // When start + count runs past the end, everything from the start on is
                    // replaced.
                    return text.Substring(0, start) + newText;
                }
            }
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(343406) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(343448) + cell.GetAddress());
        }
        /// <summary>
        /// Returns the first argument's text, or the second argument's text when a second argument
        /// is present and not empty. Errors from either conversion are returned at once.
        /// </summary>
        object EvaluateFirstText(FormulaNode node, Cell cell)
        {
            string result;
            object value = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
            // An empty first argument gives null and the second argument is not evaluated.
            if (value == null)
                return null;
            value = FormulaHelpers.ToScalarText(value);
            if (value is ErrorValue)
                return value;
            string text = (string)value;
            result = text;
            if (node.GetChildren().Count > 1)
            {
                value = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
                // An empty second argument leaves the first argument's text as the result.
                if (value != null)
                {
                    value = FormulaHelpers.ToScalarText(value);
                    if (value is ErrorValue)
                        return value;
                    result = (string)value;
                }
            }
            return result;
        }
        /// <summary>
        /// Finds a value in a search array and returns the item at the matching position in a
        /// result source. With two arguments the work goes to ConditionalFunctions.LookupArray.
        /// </summary>
        object EvaluateLookupMatch(FormulaNode node, Cell cell)
        {
            if (node.GetChildren() != null &&
                node.GetChildren().Count >= 2)
            {
                object lookupValue = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
                object searchValue = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
                if (node.GetChildren().Count == 2)
                    return ConditionalFunctions.LookupArray(lookupValue, searchValue, Context.GetSettings().Is1904DateSystem());
                // The third argument is evaluated before the lookup value is checked; an empty
                // lookup value gives #N/A and an array lookup value gives #VALUE!.
                object resultSource = EvaluateNode((FormulaNode)node.GetChildren()[2], cell);
                if (lookupValue == null)
                    return ErrorValue.NotAvailable;
                if (lookupValue is System.Array)
                    return ErrorValue.Value;
                if (resultSource is RangeReference)
                {
                    RangeReference range = (RangeReference)resultSource;
                    // A range result source where ahkk.hyi differs from hyj and hyk also differs
                    // from hyl gives #N/A.
                    if (range.ahkk.hyi != range.ahkk.hyj && range.ahkk.hyk != range.ahkk.hyl)
                        return ErrorValue.NotAvailable;
                }
                // A one-row search array is scanned along its columns, otherwise the first column of
                // each row is scanned. The result is taken from the same position of the result source,
                // whichever way it runs. A search value that is not an array ends at #N/A.
                if (searchValue is System.Array)
                {
                    System.Array array = (System.Array)searchValue;
                    // A single-row search array is scanned along that row; a longer one is scanned
                    // by the first item of each row.
                    if (array.Length == 1)
                    {
                        System.Array cut = (System.Array)array.GetValue(0);
                        // The scan runs from the last position toward the first and stops at the
                        // first position met where CompareObjects returns a non-negative number;
                        // an ErrorValue from the comparison is returned.
                        for (int i = cut.Length - 1; i >= 0; i--)
                        {
                            object val = cut.GetValue(i);
                            if (val != null)
                            {
                                object back = CriteriaEvaluator.CompareObjects(lookupValue, val, Context.GetSettings().Is1904DateSystem(), true);
                                if (back is ErrorValue)
                                    return back;
                                double index = (double)back;
                                if (index >= 0)
                                {
                                    // The offset is given as a row offset when the range's hyi and
                                    // hyj differ, otherwise as a column offset.
                                    if (resultSource is RangeReference && ((RangeReference)resultSource).ahkk.hyi != ((RangeReference)resultSource).ahkk.hyj)
                                        return GetCellOffset(resultSource, i, 0);
                                    return GetCellOffset(resultSource, 0, i);
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = array.Length - 1; i >= 0; i--)
                        {
                            System.Array cut = (System.Array)array.GetValue(i);
                            // Only the first item of each row is compared; null and error items
                            // are skipped here, while the single-row scan skips only nulls.
                            object val = cut.GetValue(0);
                            if (val != null && val is ErrorValue == false)
                            {
                                object back = CriteriaEvaluator.CompareObjects(lookupValue, val, Context.GetSettings().Is1904DateSystem(), true);
                                if (back is ErrorValue)
                                    return back;
                                double index = (double)back;
                                if (index >= 0)
                                {
                                    // The offset is given as a column offset when the range's hyk
                                    // and hyl differ, otherwise as a row offset.
                                    if (resultSource is RangeReference && ((RangeReference)resultSource).ahkk.hyk != ((RangeReference)resultSource).ahkk.hyl)
                                        return GetCellOffset(resultSource, 0, i);
                                    return GetCellOffset(resultSource, i, 0);
                                }
                            }
                        }
                    }
                }
                // No match, or a search value that is not an array, gives #N/A.
                return ErrorValue.NotAvailable;
            }
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(343454) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(343496) + cell.GetAddress());
        }
        /// <summary>
        /// Reads the value at a row and column offset from an array, a range reference or a scalar.
        /// GetCellOffset serves EvaluateLookupMatch for its result.
        /// </summary>
        object GetCellOffset(object source, int rowOffset, int columnOffset)
        {
            object rowValue;
            // A null source gives null.
            if (source == null)
                return source;
            if (source is System.Array)
            {
                System.Array rows = (System.Array)source;
                // An offset beyond the array's rows or a row's items gives null.
                if (rowOffset >= rows.Length)
                    return null;
                rowValue = rows.GetValue(rowOffset);
                if (rowValue is System.Array)
                {
                    System.Array row = (System.Array)rowValue;
                    if (columnOffset >= row.Length)
                        return null;
                    return row.GetValue(columnOffset);
                }
                else if (columnOffset == 0)
                    return rowValue;
                else
                    return null;
            }
            else if (source is RangeReference)//get value from reference
            {
                RangeReference rangeRef = (RangeReference)source;
                // The target is found by adding the offsets to ahkk.hyi and ahkk.hyk, taken as row
                // and column.
                int row = rangeRef.ahkk.hyi + rowOffset;
                int column = rangeRef.ahkk.hyk + columnOffset;

                // The cell is resolved on the sheet chosen by ahki and then evaluated, so the
                // value returned is the cell's computed value.
                Cell target = Context.Worksheets().GetSheet(rangeRef.ahki).GetActiveSheet().ResolveCell(row, column, false);
                return EvaluateCell(target);
            }
            else if (rowOffset == 0 && columnOffset == 0)
                return source;
            return null;
        }

        /// <summary>
        /// Chooses between a true value and a false value by a condition, elementwise when the
        /// condition is an array. Takes two or three arguments.
        /// </summary>
        object EvaluateConditionalArray(FormulaNode node, Cell cell)
        {
            if (node.GetChildren() != null &&
                (node.GetChildren().Count == 2 ||
                 node.GetChildren().Count == 3))
            {
                object condition = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
                if (condition is ErrorValue)
                    return condition;
                // IsSpecial of the second child is read before evaluation and decides what a true
                // element becomes in the array path.
                bool isSpecial = ((FormulaNode)node.GetChildren()[1]).IsSpecial();
                if (condition is object[][])
                {
                    // In the array path both branches are evaluated whatever the conditions hold;
                    // with two arguments the false branch stays null.
                    object trueValue = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
                    object falseValue = null;
                    if (node.GetChildren().Count == 3)
                        falseValue = EvaluateNode((FormulaNode)node.GetChildren()[2], cell);
                    object[] operands = new object[3];
                    operands[0] = condition;
                    operands[1] = trueValue;
                    operands[2] = falseValue;

                    // BroadcastArrays brings the condition and both branches to a common shape, so
                    // each element of the result takes the branch element at the same row and
                    // column.
                    object[] broadcast = ArrayHelpers.BroadcastArrays(operands);
                    object[][] conditions = (object[][])broadcast[0];
                    object[][] trueValues = (object[][])broadcast[1];
                    object[][] falseValues = (object[][])broadcast[2];
                    object[][] result = new object[conditions.Length][];

                    // Null condition rows leave null rows in the result.
                    for (int r = 0; r < conditions.Length; r++)
                        if (conditions[r] != null)
                        {
                            object[] row = conditions[r];
                            result[r] = new object[row.Length];
                            for (int c = 0; c < row.Length; c++)
                            {

                                // Each element is converted to a boolean; the first element that
                                // does not convert is returned as the whole result and any partial
                                // result is dropped.
                                object flag = FormulaHelpers.ToBooleanValue(row[c], Context.GetSettings().Is1904DateSystem());
                                if (flag is bool)
                                {
                                    if ((bool)flag)
                                    {
                                        // A true element becomes DateConstants.ZeroDouble when the
                                        // second child is special; otherwise it takes the true
                                        // branch's element, or stays null when that row is
                                        // missing.
                                        if (isSpecial)
                                            result[r][c] = DateConstants.ZeroDouble;
                                        else if (trueValues != null && trueValues[r] != null)
                                            result[r][c] = trueValues[r][c];
                                    }
                                    else
                                    {
                                        // A false element becomes false when there is no third
                                        // argument; otherwise it takes the false branch's element,
                                        // or stays null when that row is missing.
                                        if (node.GetChildren().Count == 2)
                                            result[r][c] = false;
                                        else if (falseValues != null && falseValues[r] != null)
                                            result[r][c] = falseValues[r][c];
                                    }
                                }
                                else
                                    return flag;
                            }
                        }
                    return result;
                }
                else
                {
                    // In the scalar path only the chosen branch is evaluated, unlike the array
                    // path. Example: a true condition returns the second argument's value, and a
                    // false condition with two arguments returns false.
                    object flag = FormulaHelpers.ToBooleanValue(condition, Context.GetSettings().Is1904DateSystem());
                    if (flag is bool == false)
                        return flag;
                    if ((bool)flag)
                        return EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
                    else if (node.GetChildren().Count == 2)
                        return false;
                    else
                        return EvaluateNode((FormulaNode)node.GetChildren()[2], cell);
                }
            }
            // Thrown when the argument count is not 2 or 3.
            throw new FormulaException(ErrorCode.OperandMissed, FeatureFlags.atbh(343502) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(343544) + cell.GetAddress());
        }
    }
}
