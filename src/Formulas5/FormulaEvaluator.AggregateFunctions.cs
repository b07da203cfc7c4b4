/*
 * Implements spreadsheet-style worksheet functions for the formula evaluator, such as character
 * codes, selection, rounding, logical and statistical aggregates, trigonometry, ranking,
 * subtotal-style aggregation, text substitution, depreciation, complex-number text and unit
 * conversion. Each function method receives the call node and the calling cell, evaluates its
 * child nodes through EvaluateNode (and EvaluateCell for cells inside a referenced range), and
 * normalises them with FormulaHelpers and ValueConverter. Bad argument data is reported by
 * returning an ErrorValue, and several methods also throw FormulaException when the argument count
 * is wrong. The methods share the workbook Context, whose 1904 date-system setting changes how
 * dates become serial numbers, and Average reads and resets the carryCount field. The numeric work
 * itself is passed to the distribution, financial and math helper classes.
 */
using System;
using System.Collections;
using App.Charting.Expressions;
using App.Formulas3;
using bcm;
using Config2;
using Conversions2;
using Evaluation2;

namespace Formulas5 {

    /// <summary>
    /// A function evaluator for functions within formulas.
    /// </summary>
    internal partial class FormulaEvaluator {

        /// <summary>
        /// Returns the character for a code between 1 and 255
        /// </summary>
        /// <param name="expression">value of the expression</param>
        /// <param name="address">the caller's address</param>
        /// <returns>result of the evaluator</returns>
        private object Char(FormulaNode expression, Cell address) {
            // Only the first child is read, so any extra arguments are ignored; a call node with
            // no children would fail here on the index.
            FormulaNode argument = (FormulaNode)expression.GetChildren()[0];
            // A null value becomes error 8, and an ErrorValue from the argument is passed through
            // unchanged rather than replaced.
            object value = EvaluateNode(argument, address);
            if (value == null)
                return (ErrorValue)8;
            else if (value is ErrorValue)
                return value;

            // Every branch of the switch either leaves code in the range 1 to 255 or returns error
            // 8, so the final cast to char only ever sees that range.
            int code = 0;
            // The runtime type code of the evaluated value picks the conversion rule. For example,
            // 65.9 truncates to 65 and is accepted, while 0.5 truncates to 0 and is rejected.
            switch (System.Type.GetTypeCode(value.GetType())) {
                case TypeCode.Double:
                    code = (int)ValueConverter.ToDouble(value);
                    if (code <= 0 || code > 255) return (ErrorValue)8;
                    break;
                case TypeCode.DateTime:
                    // A date is turned into its serial number using the workbook's date system, so
                    // the same date can produce a different code, or fall outside 1 to 255,
                    // depending on the 1904 setting.
                    code = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)value, Context.GetSettings().Is1904DateSystem());
                    if (code <= 0 || code > 255) return (ErrorValue)8;
                    break;
                case TypeCode.String:
                    string text = (string)value;
                    // Text is accepted only when IsFormattedNumber approves it. Any exception
                    // thrown by double.Parse is caught and turned into error 8 instead of escaping
                    // the evaluator.
                    if (App.Spreadsheet.WorkbookUtilities.IsFormattedNumber(text)) {
                        try {
                            code = (int)double.Parse(text);
                            // The break leaves the switch with a valid code; a parsed value
                            // outside 1 to 255 returns error 8.
                            if (code > 0 && code <= 255) break;
                            else return (ErrorValue)8;
                        } catch {
                            return (ErrorValue)8;
                        }
                    } else return (ErrorValue)8;
                // A true boolean counts as code 1, and false is an error because code 0 is outside
                // the accepted range.
                case TypeCode.Boolean:
                    if ((bool)value)
                        code = 1;
                    else
                        return (ErrorValue)8;
                    break;
                default:
                    return (ErrorValue)8;
            }

            // The code becomes a one-character string holding the UTF-16 unit with that number.
            return ((char)code).ToString();
        }

        /// <summary>
        /// Returns the argument selected by the index given in the first argument
        /// </summary>
        /// <param name="expression">value of the expression</param>
        /// <param name="address">the caller's address</param>
        /// <returns>result of the evaluator</returns>
        private object Choose(FormulaNode expression, Cell address) {
            object value = null;
            // Two to 255 children are needed, the index plus at least one choice. A count outside
            // that range throws instead of returning an ErrorValue.
            if (expression.GetChildren() == null || expression.GetChildren().Count < 2 || expression.GetChildren().Count > 255) {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ktw, FeatureFlags.atbh(345614) + address.GetSheet().Sheet().Name() + FeatureFlags.atbh(345656) + address.GetAddress());
            }

            // Only the index and, further down, the single selected child are evaluated, so
            // unselected choices are never evaluated and their errors never appear.
            value = EvaluateNode((FormulaNode)expression.GetChildren()[0], address);
            if (value == null)
                return (ErrorValue)8;

            value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().Is1904DateSystem());
            if (value is ErrorValue) return value;
            // A string left over after conversion means the index was not numeric, which gives
            // error 8.
            if (value is string) return (ErrorValue)8;

            // The index is truncated toward zero, so 2.9 selects the second choice.
            int index = (int)ValueConverter.ToDouble(value);
            if (index <= 0) return (ErrorValue)8;
            // Child 0 holds the index, so valid choices are children 1 to Count-1. With four
            // children, index 2 returns child 2, and index 4 fails this test and gives error 8.
            if (index >= expression.GetChildren().Count)
                return (ErrorValue)8;
            else
                return EvaluateNode((FormulaNode)expression.GetChildren()[index], address);
        }

        /// <summary>
        /// Ceiling function
        /// </summary>
        /// <param name="expression">value of the expression</param>
        /// <param name="address">the caller's address</param>
        /// <returns>result of the evaluator</returns>
        private object Ceiling(FormulaNode expression, Cell address) {
            // Exactly two arguments, the number and the significance, are required; any other
            // count throws.
            if (expression.GetChildren().Count != 2)
                throw new Errors2.FormulaException(Codes3.ErrorCode.ktw, FeatureFlags.atbh(345662) + address.GetSheet().Sheet().Name() + FeatureFlags.atbh(345704) + address.GetAddress());

            object value = EvaluateNode((FormulaNode)expression.GetChildren()[0], address);
            // An empty number gives 0.0 instead of an error, and an empty significance below does
            // the same.
            if (value == null)
                return 0.0;
            value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().Is1904DateSystem());
            if (value is ErrorValue) return value;

            // Anything that was not an ErrorValue after conversion is cast straight to double
            // here.
            double number = (double)value;

            object significanceValue = EvaluateNode((FormulaNode)expression.GetChildren()[1], address);
            if (significanceValue == null)
                return 0.0;
            significanceValue = FormulaHelpers.ConvertToDouble(significanceValue, Context.GetSettings().Is1904DateSystem());
            if (significanceValue is ErrorValue) return significanceValue;

            double significance = (double)significanceValue;

            // A zero number or a zero significance returns 0.0 before the division, so the
            // division never divides by zero.
            if (number == 0.0 || significance == 0.0) return 0.0;

            // The quotient is rounded up and then scaled back. For number 7 and significance 2,
            // Ceiling(3.5) is 4, giving 8. For -7 and -2 the quotient is 3.5, giving 4 and then
            // -8. For -7 and 2, Ceiling(-3.5) is -3, which is negative and returns error 5.
            double result = System.Math.Ceiling(number / significance);
            if (result < 0.0) return (ErrorValue)5;

            // The assignment inside the return yields the product of the rounded quotient and the
            // significance.
            return result *= significance;
        }

        /// <summary>
        /// Logical test that is true only when every counted argument is true
        /// </summary>
        /// <param name="expression">value of the expression</param>
        /// <param name="address">the caller's address</param>
        /// <returns>result of the evaluator</returns>
        private object CountTruthy(FormulaNode expression, Cell address) {
            // One to 255 arguments are accepted; any other count throws.
            if (expression.GetChildren().Count == 0 || expression.GetChildren().Count > 255) {
                throw new Errors2.FormulaException(Codes3.ErrorCode.ktw, FeatureFlags.atbh(345710) + address.GetSheet().Sheet().Name() + FeatureFlags.atbh(345752) + address.GetAddress());
            }

            // count tracks how many arguments supplied a logical value. If it stays zero, the
            // result is error 8 instead of true.
            int count = 0;

            object value = null;
            // result starts true and never turns back to true once it is false, since the array
            // branch only assigns it while it is still true.
            bool result = true;

            for (int i = 0; i < expression.GetChildren().Count; i++) {
                FormulaNode argument = ((FormulaNode)expression.GetChildren()[i]);
                value = EvaluateNode(argument, address);

                if (value == null) {
                    // A null coming from an argument whose node data starts with byte 22 counts as
                    // a false argument. Every other null is skipped without being counted.
                    if (argument.GetData()[0] == 22) {
                        result = false;
                        count++;
                    }

                    continue;
                } else if (value is ErrorValue)
                    return value;
                else if (!result) {
                    count++;
                    continue;
                }

                switch (System.Type.GetTypeCode(value.GetType())) {
                    case TypeCode.Double:
                        double number = (double)value;
                        if (number == 0.0)
                            result = false;
                        break;
                    case TypeCode.String:
                        // A string is skipped without counting when its node's first data byte
                        // passes IsSeparatorToken; any other string gives error 8.
                        if (FormulaHelpers.IsSeparatorToken(argument.GetData()[0]))
                            continue;
                        return (ErrorValue)8;
                    case TypeCode.Int32:
                        int intValue = (int)value;
                        if (intValue == 0)
                            result = false;
                        break;
                    case TypeCode.Boolean:
                        if (!(bool)value)
                            result = false;
                        break;
                    // A date counts as an argument but never changes the result.
                    case TypeCode.DateTime:
                        break;
                    default:
                        // An array is read as an array of row arrays. Errors inside it are
                        // returned at once, and only doubles, ints and booleans are tested while
                        // result is still true.
                        if (value is Array) {
                            Array rows = (Array)value;
                            // The whole array adds at most one to count, and only if at least one
                            // item was tested. For example, {1,0,5} sets result true, then false,
                            // skips 5, and counts once.
                            bool counted = false;
                            for (int r = 0; r < rows.Length; r++) {
                                Array row = (Array)rows.GetValue(r);
                                if (row != null)
                                    for (int c = 0; c < row.Length; c++) {
                                        object item = row.GetValue(c);
                                        if (item != null) {
                                            if (item is ErrorValue)
                                                return item;
                                            if (result) {
                                                switch (System.Type.GetTypeCode(item.GetType())) {
                                                    case TypeCode.Double:
                                                        result = (double)item != 0.0;
                                                        counted = true;
                                                        break;
                                                    case TypeCode.Int32:
                                                        result = (int)item != 0;
                                                        counted = true;
                                                        break;
                                                    case TypeCode.Boolean:
                                                        result = (bool)item;
                                                        counted = true;
                                                        break;
                                                }
                                            }
                                        }
                                    }
                            }
                            // An array whose items were all null, text or dates is not counted, so
                            // it alone cannot prevent error 8.
                            if (counted)
                                count++;
                            continue;
                        }
                        // Any other non-array type is skipped and not counted.
                        continue;
                }

                // Reached by the break in the double, int, boolean and date cases, so each such
                // argument counts once.
                count++;
            }

            // Example: when every argument is an empty cell without the byte-22 marker, count is 0
            // and the result is error 8.
            if (count == 0)
                return (ErrorValue)8;
            else
                return (object)result;
        }

        /// <summary>
        /// Average of all items passed
        /// </summary>
        /// <param name="expression">value of the expression, continuing through 255 of them similar to Excel's AVERAGE</param>
        /// <param name="address">the caller's address</param>
        /// <returns>result of the evaluator</returns>
        private object Average(FormulaNode expression, Cell address) {
            // At least one argument is required; no arguments throws.
            if (expression.GetChildren().Count == 0)
                throw new Errors2.FormulaException(Codes3.ErrorCode.ktw, FeatureFlags.atbh(345758) + address.GetSheet().Sheet().Name() + FeatureFlags.atbh(345800) + address.GetAddress());

            double sum = 0.0;
            int count = 0;

            for (int i = 0; i < expression.GetChildren().Count; i++) {
                FormulaNode argument = (FormulaNode)expression.GetChildren()[i];
                object value = EvaluateNode(argument, address);
                if (value == null)
                    continue;
                else if (value is object[][]) {
                    object[][] rows = (object[][])value;
                    for (int r = 0; r < rows.Length; r++) {
                        foreach (object cell in rows[r]) {
                            object item = cell;
                            if (item == null)
                                continue;
                            else if (item is ErrorValue)
                                return item;
                            switch (System.Type.GetTypeCode(item.GetType())) {
                                case TypeCode.Double:
                                    sum += (double)item;
                                    count++;
                                    break;
                                case TypeCode.String:
                                    continue;
                                case TypeCode.DateTime:
                                    sum += App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)item, Context.GetSettings().Is1904DateSystem());
                                    count++;
                                    break;
                                default:
                                    continue;
                            }
                        }
                    }
                } else {
                    if (value is ErrorValue)
                        return value;
                    // flag1 is passed to ConvertToNumber as its third argument. It is false when
                    // the node's first data byte is 11, 23, 29, 33 or 34, and true otherwise,
                    // including when the node has no data.
                    bool flag1 = true;
                    if (argument.GetData() != null)
                        switch (argument.GetData()[0]) {
                            case 11:
                            case 23:
                                flag1 = false;
                                break;
                            case 29:
                            case 33:
                            case 34:
                                flag1 = false;
                                break;
                        }
                    // Unlike range items, a scalar argument goes through ConvertToNumber, so its
                    // type rules are left to that helper. Any error it returns ends the average.
                    object number = FormulaHelpers.ConvertToNumber(Context, value, flag1);
                    if (number is ErrorValue)
                        return number;
                    sum += (double)number;
                    // carryCount is a field, not a local. Its current value is added to the count
                    // along with this argument, so with carryCount 0 the count rises by exactly
                    // one.
                    count = count + carryCount + 1;
                }
                // The field is cleared after each non-null argument. A null argument skips this
                // line through the continue above.
                carryCount = 0;
            }
            // When no number was gathered, for example when every argument is empty or text inside
            // ranges, error 0 is returned.
            if (count == 0)
                return (ErrorValue)0;
            else {
                // Example: the arguments 2 and a range {4, "x", 6} give sum 12 and count 3, so the
                // result is 4. The field is cleared again before returning.
                sum /= count;
                carryCount = 0;
                return sum;
            }
        }

        /// <summary>
        /// Cosine function
        /// </summary>
        /// <param name="expression">value of the expression</param>
        /// <param name="address">the caller's address</param>
        /// <returns>result of the evaluator</returns>
        private object Cosine(FormulaNode expression, Cell address) {
            // Exactly one argument is required; any other count throws.
            if (expression.GetChildren().Count != 1)
                throw new Errors2.FormulaException(Codes3.ErrorCode.ktw, FeatureFlags.atbh(345806) + address.GetSheet().Sheet().Name() + FeatureFlags.atbh(345848) + address.GetAddress());

            FormulaNode argument = (FormulaNode)expression.GetChildren()[0];
            // The evaluated value, even null, goes straight to ConvertToDouble. Whatever comes
            // back that is not a double, such as an ErrorValue, is returned unchanged.
            object value = FormulaHelpers.ConvertToDouble(EvaluateNode(argument, address), Context.GetSettings().Is1904DateSystem());

            // Math.Cos works in radians, so the argument is taken as an angle in radians.
            return value is double ? System.Math.Cos((double)value) : value;
        }

        /// <summary>
        /// Sine expression evaluator
        /// </summary>
        /// <param name="expression">value of the expression</param>
        /// <param name="address">the caller's address</param>
        /// <returns>result of the evaluator</returns>
        private object Sine(FormulaNode expression, Cell address) {
            // Same single-argument rule as Cosine.
            if (expression.GetChildren().Count != 1)
                throw new Errors2.FormulaException(Codes3.ErrorCode.ktw, FeatureFlags.atbh(345854) + address.GetSheet().Sheet().Name() + FeatureFlags.atbh(345896) + address.GetAddress());

            FormulaNode argument = (FormulaNode)expression.GetChildren()[0];
            object value = FormulaHelpers.ConvertToDouble(EvaluateNode(argument, address), Context.GetSettings().Is1904DateSystem());

            // Math.Sin works in radians; a non-double conversion result is returned as it stands.
            return value is double ? System.Math.Sin((double)value) : value;
        }

        /// <summary>
        /// Arccosine expression evaluator
        /// </summary>
        /// <param name="expression">value of the expression</param>
        /// <param name="address">the caller's address</param>
        /// <returns>result of the evaluator</returns>
        private object ArcCosine(FormulaNode expression, Cell address) {
            // Same single-argument rule as Cosine.
            if (expression.GetChildren().Count != 1)
                throw new Errors2.FormulaException(Codes3.ErrorCode.ktw, FeatureFlags.atbh(345902) + address.GetSheet().Sheet().Name() + FeatureFlags.atbh(345944) + address.GetAddress());

            FormulaNode argument = (FormulaNode)expression.GetChildren()[0];
            object value = FormulaHelpers.ConvertToDouble(EvaluateNode(argument, address), Context.GetSettings().Is1904DateSystem());

            if (value is double) {
                double number = (double)value;
                // Inputs outside -1 to 1 give error 5 instead of the NaN that Math.Acos would
                // return; valid input yields an angle from 0 to pi radians.
                if (System.Math.Abs(number) > 1)
                    return (ErrorValue)5;
                return System.Math.Acos(number);
            } else return value;
        }

        /// <summary>
        /// Arcsine expression evaluator
        /// </summary>
        /// <param name="expression">value of the expression</param>
        /// <param name="address">the caller's address</param>
        /// <returns>result of the evaluator</returns>
        private object ArcSine(FormulaNode expression, Cell address) {
            // Same single-argument rule as Cosine.
            if (expression.GetChildren().Count != 1)
                throw new Errors2.FormulaException(Codes3.ErrorCode.ktw, FeatureFlags.atbh(345950) + address.GetSheet().Sheet().Name() + FeatureFlags.atbh(345992) + address.GetAddress());

            FormulaNode argument = (FormulaNode)expression.GetChildren()[0];
            object value = FormulaHelpers.ConvertToDouble(EvaluateNode(argument, address), Context.GetSettings().Is1904DateSystem());

            if (value is double) {
                double number = (double)value;
                // The negated range test also rejects NaN, because every comparison with NaN is
                // false, so a NaN input gives error 5. Valid results lie between -pi/2 and pi/2.
                if (!(number >= -1 && number <= 1))
                    return (ErrorValue)5;
                return System.Math.Asin((double)value);
            } else return value;
        }

        /// <summary>
        /// Returns the hyperbolic sine of x
        /// </summary>
        /// <param name="expression">expression</param>
        /// <param name="address">the caller's address</param>
        /// <returns></returns>
        private object HyperbolicSine(FormulaNode expression, Cell address) {
            // Same single-argument rule as Cosine.
            if (expression.GetChildren().Count != 1)
                throw new Errors2.FormulaException(Codes3.ErrorCode.ktw, FeatureFlags.atbh(345998) + address.GetSheet().Sheet().Name() + FeatureFlags.atbh(346040) + address.GetAddress());

            FormulaNode argument = (FormulaNode)expression.GetChildren()[0];
            object value = FormulaHelpers.ConvertToDouble(EvaluateNode(argument, address), Context.GetSettings().Is1904DateSystem());

            // Math.Sinh returns an infinity when the result exceeds the double range, roughly
            // beyond an absolute input of 710.
            return value is double ? System.Math.Sinh((double)value) : value;
        }

        /// <summary>
        /// Returns the hyperbolic cosine of x
        /// </summary>
        /// <param name="expression">expression</param>
        /// <param name="address">the caller's address</param>
        /// <returns></returns>
        private object HyperbolicCosine(FormulaNode expression, Cell address) {
            // Same single-argument rule as Cosine.
            if (expression.GetChildren().Count != 1)
                throw new Errors2.FormulaException(Codes3.ErrorCode.ktw, FeatureFlags.atbh(346046) + address.GetSheet().Sheet().Name() + FeatureFlags.atbh(346088) + address.GetAddress());

            FormulaNode argument = (FormulaNode)expression.GetChildren()[0];
            object value = FormulaHelpers.ConvertToDouble(EvaluateNode(argument, address), Context.GetSettings().Is1904DateSystem());

            // Math.Cosh likewise overflows to positive infinity for large inputs of either sign.
            return value is double ? System.Math.Cosh((double)value) : value;
        }

        /// <summary>
        /// Returns the k-th ranked value of an array or range
        /// </summary>
        /// <param name="expression">expression</param>
        /// <param name="address">address</param>
        /// <param name="first">selects the ranking direction and how k is rounded</param>
        /// <returns></returns>
        private object Percentile(FormulaNode expression, Cell address, bool first) {
            // Exactly two arguments, the data and the rank position, are required; any other count
            // throws.
            if (expression.GetChildren() != null && expression.GetChildren().Count == 2) {
                FormulaNode dataNode = (FormulaNode)expression.GetChildren()[0];
                object data = EvaluateNode(dataNode, address);

                if (data != null) {
                    if (data is ErrorValue)
                        return data;

                    // A range reference is turned into its values through EvaluateFromReference
                    // before ranking.
                    if (data is ask.RangeReference) {
                        ask.RangeReference reference = (ask.RangeReference)data;
                        data = EvaluateFromReference(expression, reference, address);
                    }
                }

                FormulaNode positionNode = (FormulaNode)expression.GetChildren()[1];
                object position = EvaluateNode(positionNode, address);
                // Errors in the position are returned before the data is examined.
                if (position != null && position is ErrorValue)
                    return position;

                if (data is object[][]) {
                    object[][] rows = (object[][])data;
                    if (position is double) {
                        // The position becomes k. With first set it is truncated, and otherwise it
                        // is rounded up, so 2.3 gives 2 or 3 respectively.
                        int k = first ? (int)ValueConverter.ToDouble(position) : (int)System.Math.Ceiling(ValueConverter.ToDouble(position));
                        if (k > 0) {
                            // The width of row 0 is used for every row, and rows that are null are
                            // skipped.
                            object[] firstRow = rows[0];
                            // The buffer is built with capacity k, and the negated flag sets its
                            // ordering; GetValue(k - 1) then reads the k-th entry in that order.
                            bbr.SortedBuffer buffer = new bbr.SortedBuffer(k, !first);
                            for (int r = 0; r < rows.Length; r++)
                                if (rows[r] != null)
                                    for (int c = 0; c < firstRow.Length; c++) {
                                        object item = rows[r][c];
                                        // Only double items are ranked. Text, booleans, dates and
                                        // errors inside the data are ignored rather than reported.
                                        if (item is double)
                                            buffer.Add((double)item);
                                    }
                            // If fewer numbers were added than k, there is no k-th value, and the
                            // result is error 5.
                            if (buffer.AddedCount < k)
                                return (ErrorValue)5;
                            return buffer.GetValue(k - 1);
                        } else
                            return (ErrorValue)5;
                    }
                    // Array data with a non-numeric position gives error 8, while a numeric k of
                    // zero or less gives error 5.
                    return (ErrorValue)8;
                } else if (data is double) {
                    if (position is double) {
                        int k = first ? (int)ValueConverter.ToDouble(position) : (int)System.Math.Ceiling(ValueConverter.ToDouble(position));
                        if (k == 1)
                            return data;
                        else
                            return (ErrorValue)5;
                    } else
                        return (ErrorValue)5;
                }

                // Any other data, including null, text or a boolean, gives error 5.
                return (ErrorValue)5;
            } else
                throw new Errors2.FormulaException(Codes3.ErrorCode.ktw, FeatureFlags.atbh(346094) + address.GetSheet().Sheet().Name() + FeatureFlags.atbh(346136) + address.GetAddress());
        }

        /// <summary>
        /// Reads the bounds of a range from a buffer
        /// </summary>
        /// <param name="data">buffer to read</param>
        /// <param name="offset">position in the buffer</param>
        /// <param name="startRow">start row</param>
        /// <param name="startColumn">start column</param>
        /// <param name="endRow">end row</param>
        /// <param name="endColumn">end column</param>
        internal void ReadHeader(byte[] data, int offset, out int startRow, out int startColumn, out int endRow, out int endColumn) {
            // Rows are read as two 32-bit integers at offset and offset+4. BitConverter uses the
            // machine's byte order and throws if the buffer is too short.
            startRow = BitConverter.ToInt32(data, offset);
            endRow = BitConverter.ToInt32(data, offset + 4);
            // Columns follow at offset+8 and offset+10. The buffer stores the end row before the
            // start column, which differs from the order of the out parameters.
            startColumn = Debugging.DebugHelpers.ReadUInt14Value(data, offset + 8);
            endColumn = Debugging.DebugHelpers.ReadUInt14Value(data, offset + 10);
        }

        /// <summary>
        /// Subtotal-style aggregation over values and ranges
        /// </summary>
        /// <param name="expression">expression used for aggregation</param>
        /// <param name="address">the address of the caller</param>
        /// <returns>the result</returns>
        private object Aggregate(FormulaNode expression, Cell address) {
            // The first argument selects the function; the remaining arguments are the data.
            FormulaNode functionNode = (FormulaNode)expression.GetChildren()[0];
            object value = EvaluateNode(functionNode, address);
            value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().Is1904DateSystem());
            if (value is ErrorValue) return value;

            // The function number is truncated, so 9.7 selects 9.
            int function = (int)ValueConverter.ToDouble(value);

            bool ignoreHidden = false;
            // Valid numbers are 1 to 111. Numbers of 100 or more set ignoreHidden and are then
            // reduced by % 100, and the remainder must not exceed 11. For example, 109 becomes 9
            // with hidden rows ignored, and 12 gives error 8. 100 reduces to 0, passes this test,
            // and ends in the default of the final switch.
            if (function <= 111 && function >= 1) {
                if (function >= 100)
                    ignoreHidden = true;

                function %= 100;

                if (function > 11) return (ErrorValue)8;
            } else
                return (ErrorValue)8;

            // Functions 2 and 3 only tally count; every other function collects numbers in values
            // and computes the statistic at the end.
            ArrayList values = new ArrayList();
            int count = 0;

            for (int i = 1; i < expression.GetChildren().Count; i++) {
                FormulaNode argumentNode = ((FormulaNode)expression.GetChildren()[i]);

                int firstRow = 0;
                int lastRow = 0;
                int firstColumn = 0;
                int lastColumn = 0;

                Spreadsheet3.Sheet sheet = null;

                object argument = EvaluateNode(argumentNode, address);
                if (argument == null) continue;

                // Only a reference whose sheet, looked up with reference.ahki, is found goes
                // through the cell scan below. Its inclusive bounds come from the fields of
                // reference.ahkk.
                if (argument is ask.RangeReference) {
                    ask.RangeReference reference = (ask.RangeReference)argument;
                    sheet = Context.Worksheets().GetSheet(reference.ahki);

                    firstRow = reference.ahkk.hyi;
                    firstColumn = reference.ahkk.hyk;

                    lastRow = reference.ahkk.hyj;
                    lastColumn = reference.ahkk.hyl;
                }

                // Without a sheet, the argument is treated as a value: a scalar or an array.
                if (sheet == null) {
                    if (argument == null) continue;

                    if (argument is ErrorValue)
                        return argument;

                    // For function 2, only a scalar double or date adds one, and an array argument
                    // adds nothing. For function 3, any non-null, non-error argument, arrays
                    // included, adds exactly one. Both continue, so the code below is never
                    // reached for them.
                    switch (function) {
                        case 2:
                            switch (System.Type.GetTypeCode(argument.GetType())) {
                                case TypeCode.Double:
                                case TypeCode.DateTime:
                                    count++;
                                    break;
                                default: break;
                            }
                            continue;
                        case 3:
                            count++;
                            continue;
                    }

                    // Scalar numbers are kept, and dates are stored as serial numbers for the
                    // workbook's date system.
                    switch (System.Type.GetTypeCode(argument.GetType())) {
                        case TypeCode.Double:
                            values.Add(argument);
                            continue;
                        case TypeCode.DateTime:
                            values.Add(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)argument, Context.GetSettings().Is1904DateSystem()));
                            continue;
                    }

                    double[][] matrix;
                    // A double matrix takes its column count from row 0, skips null rows, and adds
                    // every cell.
                    if (argument is double[][]) {
                        matrix = ((double[][])argument);
                        int columns = (matrix[0].Length);
                        for (int r = 0; r < matrix.Length; r++)
                            if (matrix[r] != null)
                                for (int c = 0; c < columns; c++) {
                                    switch (function) {
                                        default:
                                            values.Add(matrix[r][c]);
                                            break;
                                        case 2:
                                            count++;
                                            break;
                                        case 3:
                                            count++;
                                            break;
                                    }
                                }
                    }

                    // An object matrix adds doubles and dates and ignores other item types. The
                    // first error item ends the whole aggregation.
                    if (argument is object[][]) {
                        object[][] rows = ((object[][])argument);
                        for (int r = 0; r < rows.Length; r++) {
                            object[] row = rows[r];
                            for (int c = 0; c < row.Length; c++) {
                                object item = row[c];
                                if (item != null) {
                                    if (item is ErrorValue)
                                        return item;
                                    switch (function) {
                                        default:
                                            switch (System.Type.GetTypeCode(item.GetType())) {
                                                case TypeCode.Double:
                                                    values.Add(item);
                                                    break;
                                                case TypeCode.DateTime:
                                                    values.Add(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)item, Context.GetSettings().Is1904DateSystem()));
                                                    break;
                                            }
                                            break;
                                        case 2:
                                            switch (System.Type.GetTypeCode(item.GetType())) {
                                                case TypeCode.Double:
                                                case TypeCode.DateTime:
                                                    count++;
                                                    break;
                                            }
                                            break;
                                        case 3:
                                            count++;
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    // The value path ends here, so only resolved references reach the sheet scan.
                    continue;
                }

                Spreadsheet5.Worksheet2 worksheet = sheet.SheetData();
                Cell cell = null;
                // The scan covers the rectangle including both bounds, row by row.
                for (int row = firstRow; row <= lastRow; row++) {
                    App.Sequencing.EventList rowInfo = worksheet.CellStore().FindRun(row);
                    // A row for which FindRun returns null is skipped entirely. When ignoreHidden
                    // is set, rows reported by IsDisabled are also skipped; columns are never
                    // filtered this way.
                    if (rowInfo == null) continue;
                    if (ignoreHidden && rowInfo.IsDisabled()) continue;
                    for (int column = firstColumn; column <= lastColumn; column++) {
                        cell = worksheet.FindCell(row, column);
                        if (cell == null) continue;

                        // Formula cells whose text starts with the prefix returned by
                        // FeatureFlags.atbh(346142) are skipped and contribute nothing.
                        if (cell.IsFormula())
                            if (cell.GetFormulaText().StartsWith(FeatureFlags.atbh(346142)) == true)
                                continue;

                        // Each cell is evaluated on its own. Empty results are skipped, and the
                        // first error returns at once and discards everything gathered so far.
                        value = EvaluateCell(cell);
                        if (value == null)
                            continue;
                        else if (value is ErrorValue)
                            return value;

                        // These counting and collecting rules match the value path. Example: with
                        // function 9 over cells holding 1, 2 and "x", values holds 1 and 2, and
                        // the sum is 3.
                        switch (function) {
                            case 2:
                                switch (System.Type.GetTypeCode(value.GetType())) {
                                    case TypeCode.Double:
                                    case TypeCode.DateTime:
                                        count++;
                                        break;
                                    default: break;
                                }
                                break;
                            case 3:
                                count++;
                                break;
                            default:
                                switch (System.Type.GetTypeCode(value.GetType())) {
                                    case TypeCode.Double:
                                        values.Add(value);
                                        break;
                                    case TypeCode.DateTime:
                                        values.Add(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)value, Context.GetSettings().Is1904DateSystem()));
                                        break;
                                }
                                break;
                        }
                    }
                }
            }

            // The collected values are copied into a double array and passed to the helper chosen
            // by the function number.
            if (function != 2 && function != 3) {
                double[] numbers = (double[])values.ToArray(typeof(double));
                switch (function) {
                    case 1: return Statistics.Distributions.DistributionFunctions.Mean(numbers);
                    case 4: return Statistics.Distributions.DistributionFunctions.Maximum(numbers);
                    case 5: return Statistics.Distributions.DistributionFunctions.Minimum(numbers);
                    case 6: return Statistics.Distributions.DistributionFunctions.Product(numbers);
                    case 7: return Statistics.Distributions.DistributionFunctions.SampleStdDev(numbers);
                    case 8: return Statistics.Distributions.DistributionFunctions.PopulationStdDev(numbers);
                    case 9: return Statistics.Distributions.DistributionFunctions.Sum(numbers);
                    case 10: return Statistics.Distributions.DistributionFunctions.SampleVariance(numbers);
                    case 11: return Statistics.Distributions.DistributionFunctions.PopulationVariance(numbers);
                    // Only function 0, reached through an input of 100, lands here and gives error
                    // 8.
                    default: return (ErrorValue)8;
                }
            } else
                return (double)count;
        }

        /// <summary>
        /// Replaces old text with new text, either everywhere or only at a given occurrence
        /// </summary>
        /// <param name="expression">expression with the text, old text, new text and optional occurrence</param>
        /// <param name="address">address</param>
        /// <returns>the resulting text</returns>
        private object Substitute(FormulaNode expression, Cell address) {
            // The text, old text and new text come from the first three children, each reduced by
            // ToScalarText and turned into a string. Errors are returned and a call with fewer
            // children fails on the index.
            FormulaNode argument = (FormulaNode)expression.GetChildren()[0];
            object value = EvaluateNode(argument, address);
            value = FormulaHelpers.ToScalarText(value);
            if (value is ErrorValue) return value;
            string text = value.ToString();

            argument = (FormulaNode)expression.GetChildren()[1];
            value = EvaluateNode(argument, address);
            value = FormulaHelpers.ToScalarText(value);
            if (value is ErrorValue) return value;
            string oldText = value.ToString();

            argument = (FormulaNode)expression.GetChildren()[2];
            value = EvaluateNode(argument, address);
            value = FormulaHelpers.ToScalarText(value);
            if (value is ErrorValue) return value;
            string newText = value.ToString();

            // With three arguments every match is replaced. An empty old text returns the text
            // unchanged, which also avoids the exception string.Replace throws for an empty search
            // string.
            if (expression.GetChildren().Count == 3)
                return oldText.Length == 0 ? text : text.Replace(oldText, newText);

            argument = (FormulaNode)expression.GetChildren()[3];
            value = EvaluateNode(argument, address);
            // A boolean occurrence is rejected with error 8 before any numeric conversion.
            if (value != null && value is bool) return (ErrorValue)8;

            value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().Is1904DateSystem());
            if (value is ErrorValue) return value;

            // The occurrence is truncated, and values of zero or less give error 8.
            int occurrence = (int)ValueConverter.ToDouble(value);
            if (occurrence <= 0) return (ErrorValue)8;

            // Each search starts after the end of the previous match, so matches never overlap. If
            // there are fewer matches than the occurrence asks for, the text is returned
            // unchanged.
            int position = 0;
            for (int n = 0; n < occurrence; n++) {
                int found = text.IndexOf(oldText, position);
                if (found == -1)
                    return text;
                position = found + oldText.Length;
            }
            // Example: text "aaaa", old "aa", new "b", occurrence 2. The matches are at 0 and 2,
            // position ends at 4, and the result is "aa" + "b" + "" = "aab".
            return text.Substring(0, position - oldText.Length) + newText + text.Substring(position);
        }

        /// <summary>
        /// Statistical functions over all argument values, selected by the function name
        /// </summary>
        /// <param name="expression">the expression to evaluate</param>
        /// <param name="address">the caller's address</param>
        /// <returns>the statistic, or null for an unknown function name</returns>
        private object StatisticsFunction(FormulaNode expression, Cell address, bool option1, bool option2, bool option3, bool option4) {
            // All arguments pass through AppendConvertedValues with the four option flags and the
            // date-system flag, and that helper decides which values join the list.
            ArrayList values = new ArrayList();
            int i = 0;
            for (; i < expression.GetChildren().Count; i++) {
                FormulaNode argument = ((FormulaNode)expression.GetChildren()[i]);

                object value = EvaluateNode(argument, address);

                value = FormulaHelpers.AppendConvertedValues(values, value, address, option1, option2, option3, option4, Context.GetSettings().Is1904DateSystem(), false);
                // Only an ErrorValue from the helper matters: it ends the evaluation and is
                // returned as the result.
                if (value != null && value is ErrorValue)
                    return value;
            }

            double[] numbers = new double[values.Count];

            // Each collected entry is unboxed as a double, so the list must hold only boxed
            // doubles.
            for (int n = 0; n < values.Count; n++) numbers[n] = (double)values[n];

            // The node's function name is matched against strings from FeatureFlags.atbh, and a
            // name that matches none returns null.
            string name = expression.GetName();
            if (name == FeatureFlags.atbh(346166)) return Statistics.Distributions.DistributionFunctions.MeanAbsoluteDeviation(numbers);
            if (name == FeatureFlags.atbh(346182)) return Statistics.Distributions.DistributionFunctions.SumSquaredDeviations(numbers);
            if (name == FeatureFlags.atbh(346196)) return Statistics.Distributions.DistributionFunctions.HarmonicMean(numbers);
            if (name == FeatureFlags.atbh(346214)) return Statistics.Distributions.DistributionFunctions.SampleKurtosis(numbers);
            if (name == FeatureFlags.atbh(346226)) {
                // The multinomial receives the values truncated to int, so 2.7 counts as 2.
                int[] integers = new int[numbers.Length];

                for (int n = 0; n < integers.Length; n++)
                    integers[n] = (int)numbers[n];

                return Calc.Math.MathFunctions.Multinomial(integers);
            }
            if (name == FeatureFlags.atbh(346252)) return Statistics.Distributions.DistributionFunctions.SampleSkewness(numbers);
            if (name == FeatureFlags.atbh(346264)) return Statistics.Distributions.DistributionFunctions.SampleStdDev(numbers);
            if (name == FeatureFlags.atbh(346280)) return Statistics.Distributions.DistributionFunctions.PopulationStdDev(numbers);
            if (name == FeatureFlags.atbh(346298)) return Calc.Math.MathFunctions.SumOfSquares(numbers);
            // Each of these two lines accepts either of two names for the same sample or
            // population variance.
            if (name == FeatureFlags.atbh(346312) || name == FeatureFlags.atbh(346322)) return Statistics.Distributions.DistributionFunctions.SampleVariance(numbers);
            if (name == FeatureFlags.atbh(346334) || name == FeatureFlags.atbh(346346)) return Statistics.Distributions.DistributionFunctions.PopulationVariance(numbers);
            return null;
        }

        /// <summary>
        /// Depreciation over a range of periods, with an optional factor and switch flag
        /// </summary>
        /// <param name="expression">expression</param>
        /// <param name="address">address of the caller</param>
        /// <returns>result</returns>
        private object Distribution(FormulaNode expression, Cell address) {
            // The first five arguments are required. An empty one counts as 0, and the others go
            // through ConvertToNumber with flag false, returning the first error met.
            double[] values = new double[5];
            object value;

            for (int i = 0; i < 5; i++) {
                value = EvaluateNode((FormulaNode)expression.GetChildren()[i], address);
                if (value == null)
                    values[i] = 0;
                else {
                    if (value is ErrorValue)
                        return value;
                    object number = FormulaHelpers.ConvertToNumber(Context, value, false);
                    if (number is ErrorValue)
                        return number;
                    values[i] = (double)number;
                }
            }

            // The factor is 2 unless a sixth argument supplies another value.
            double factor = 2;

            object factorValue;
            if (expression.GetChildren().Count > 5) {
                // The factor is read through EvaluateNumber, not the conversion used for the first
                // five arguments; any non-error result is cast to double.
                factorValue = EvaluateNumber((FormulaNode)expression.GetChildren()[5], address);
                if (factorValue is ErrorValue)
                    return factorValue;

                factor = (double)factorValue;
            }

            bool noSwitch = false;
            // A seventh argument is turned into a boolean by ToBooleanValue; without it the switch
            // flag stays false.
            if (expression.GetChildren().Count > 6) {
                object switchValue = EvaluateNode((FormulaNode)expression.GetChildren()[6], address);
                switchValue = FormulaHelpers.ToBooleanValue(switchValue, Context.GetSettings().Is1904DateSystem());
                if (switchValue is ErrorValue)
                    return switchValue;

                noSwitch = (bool)switchValue;
            }

            // Arguments 0 to 4, then the factor and the flag, are passed in that order to
            // CumulativeDepreciation.
            return Finance.FinancialFunctions2.CumulativeDepreciation(values[0], values[1], values[2], values[3], values[4], factor, noSwitch);
        }

        /// <summary>
        /// Declining balance depreciation for a period
        /// </summary>
        /// <param name="expression">expression</param>
        /// <param name="address">address of the caller</param>
        /// <returns>the depreciation, or the error value of an argument</returns>
        private object RateFunction(FormulaNode expression, Cell address) {
            // The array matches the argument count, so the call at the end indexes positions 0 to
            // 3 and needs at least four arguments.
            double[] values = new double[expression.GetChildren().Count];

            for (int i = 0; i < expression.GetChildren().Count; i++) {
                object value = EvaluateNode((FormulaNode)expression.GetChildren()[i], address);
                if (value == null) {
                    values[i] = 0;
                    // An empty argument becomes 0, except at position 4, where it becomes 12.
                    if (i == 4)
                        values[4] = 12;
                    continue;
                } else if (value is ErrorValue)
                    return value;

                object number = FormulaHelpers.ConvertToNumber(Context, value, false);
                if (number is ErrorValue)
                    return number;

                values[i] = (double)number;
            }

            // With only four arguments there is no position 4, so 12 is passed as the last value.
            // Example: cost, salvage, life and period alone give the call (cost, salvage, life,
            // period, 12).
            return Finance.FinancialFunctions2.DecliningBalanceDepreciation(values[0], values[1], values[2], values[3], values.Length > 4 ? values[4] : 12);
        }

        /// <summary>
        /// Builds a complex number from its real and imaginary parts
        /// </summary>
        /// <param name="expression">real part, imaginary part and optional suffix</param>
        /// <param name="address">address of the caller</param>
        /// <returns>value</returns>
        private object FormatNumber(FormulaNode expression, Cell address) {
            // The real and imaginary parts come from the first two arguments. Empty ones count as
            // 0, and conversion errors are returned.
            double[] values = new double[2];

            for (int i = 0; i < 2; i++) {
                object value = EvaluateNode((FormulaNode)expression.GetChildren()[i], address);
                if (value == null)
                    values[i] = 0;
                else {
                    if (value is ErrorValue)
                        return value;
                    object number = FormulaHelpers.ConvertToNumber(Context, value, false);
                    if (number is ErrorValue)
                        return number;
                    values[i] = (double)number;
                }
            }

            // The suffix defaults to the string from FeatureFlags.atbh(346360) and is replaced
            // only by a non-null third argument.
            string suffix = FeatureFlags.atbh(346360);

            if (expression.GetChildren().Count > 2) {
                object suffixValue = EvaluateNode((FormulaNode)expression.GetChildren()[2], address);
                if (suffixValue != null) {
                    if (suffixValue is ErrorValue)
                        return suffixValue;
                    // Any value type is accepted here through ToString, so a number such as 5
                    // becomes the suffix "5".
                    suffix = suffixValue.ToString();
                }
            }

            // The two parts and the suffix are formatted into complex-number text by
            // FormatComplex.
            return App.Maths.MathFunctions.FormatComplex(values[0], values[1], suffix);
        }

        /// <summary>
        /// Converts a number from one measurement unit to another
        /// </summary>
        /// <param name="expression">the number, the source unit and the target unit</param>
        /// <param name="address">the caller's address</param>
        /// <returns>the converted number</returns>
        private object TextFormat(FormulaNode expression, Cell address) {
            // The number is converted straight from the evaluated value, even when it is empty,
            // and conversion errors are returned.
            object value = EvaluateNode((FormulaNode)expression.GetChildren()[0], address);
            value = FormulaHelpers.ConvertToNumber(Context, value, false);
            if (value is ErrorValue)
                return value;
            double number = (double)value;

            value = EvaluateNode((FormulaNode)expression.GetChildren()[1], address);
            // Both unit arguments must be present. An empty one gives error 8, errors pass
            // through, and any other value type is turned into text with ToString.
            if (value == null) return (ErrorValue)8;
            if (value is ErrorValue) return value;

            string fromUnit = value.ToString();

            value = EvaluateNode((FormulaNode)expression.GetChildren()[2], address);
            if (value == null) return (ErrorValue)8;
            if (value is ErrorValue) return value;
            string toUnit = value.ToString();

            // The number and both unit strings go to ConvertUnits, which produces the result.
            return App.Maths.MathFunctions.ConvertUnits(number, fromUnit, toUnit);
        }
    }
}
