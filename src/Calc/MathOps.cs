/*
 * Spreadsheet-style arithmetic, comparison and rounding operators over loosely typed cell values:
 * doubles, DateTimes, strings, booleans, arrays and bcm.ErrorValue. The operator methods usually
 * first pass each operand through FormulaHelpers.ConvertToDouble, using the workbook's 1904
 * date-system setting. If the result is not a double (for example an error), they return it
 * unchanged, and only then do the arithmetic on plain doubles. AddOrSubtract and Multiply hand
 * array operands to ArrayHelpers. NearlyEqual reads the shared PowerOfTenTable, and subtraction
 * uses it to snap near-equal results to zero. Round delegates to RoundToPlaces.
 */
using System;

namespace Calc
{
    class MathOps
    {
        /// <summary>
        /// Entry i holds 10^-i for i from 0 to 30 (31 entries), so NearlyEqual can read a tolerance
        /// by index instead of calling Math.Pow.
        /// </summary>
        internal static double[] PowerOfTenTable = new double[]
        {
            1.0, 0.1, 0.01, 0.001, 0.0001, 1e-05, 1e-06, 1e-07, 1e-08, 1e-09,
            1e-10, 1e-11, 1e-12, 1e-13, 1e-14, 1e-15, 1e-16, 1e-17, 1e-18, 1e-19,
            1e-20, 1e-21, 1e-22, 1e-23, 1e-24, 1e-25, 1e-26, 1e-27, 1e-28, 1e-29,
            1e-30
        };

        public MathOps() { }

        /// <summary>
        /// Compare two float numbers.
        /// </summary>
        internal static bool NearlyEqual(double n1, double n2)
        {
            double dabs = System.Math.Abs(n1 - n2);

            // dabs is never negative, so this test is true only for an exact zero difference.
            if (dabs < Double.Epsilon) //4.9406564584124654E-324
                return true;
            // Small differences get a tolerance scaled to n1's magnitude. For n1 = 1000, exp = 3,
            // digits = 11 and the tolerance is 1e-11. For n1 = 0.3, log10 is about -0.52, which
            // truncates to 0, so digits = 14 and a difference of about 5.5e-17 counts as equal.
            if (dabs < 0.0001)
            {
                int exp = (int)System.Math.Log10(System.Math.Abs(n1));
                int digits = 14 - exp;
                // Negative digits means |n1| is at least about 1e15, and such values skip the
                // tolerance and fall through to exact equality.
                if (digits >= 0)
                {
                    if (digits < PowerOfTenTable.Length)
                        return dabs < PowerOfTenTable[digits];
                    // Index 31 or more only happens for very small |n1|, beyond the table's end.
                    return dabs < System.Math.Pow(10, -digits);
                }
            }

            return n1==n2;
        }

        /// <summary>
        /// Null counts as 0.0. Dates become their serial number, with ignorecase passed through as
        /// DateToDouble's second argument. Booleans give 1.0 or 0.0. Strings and any other type
        /// code, including integer types, give ErrorValue.Text.
        /// </summary>
        internal static object AbsoluteValue(object v, bool ignorecase)
        {
            if (null == v)
                return 0.0;

            switch (Type.GetTypeCode(v.GetType()))
            {
                case TypeCode.Double:
                    return System.Math.Abs((double)v);
                case TypeCode.DateTime:
                    return System.Math.Abs(App.Spreadsheet3.SpreadsheetUtils.DateToDouble(((System.DateTime)v), ignorecase));
                case TypeCode.String:
                    return bcm.ErrorValue.Text;
                case TypeCode.Boolean:
                    return (bool)v ? 1.0 : 0.0;
                default:
                    return bcm.ErrorValue.Text;
            }
        }

        public static double Power(double n1, double n2)
        {
            // A negative exponent becomes the reciprocal of the positive power. For example,
            // Power(2, -3) = 1 / Power(2, 3) = 0.125.
            if (n2 < 0) return 1 / Power(n1, -n2);

            int whole = (int)n2;
            // Fractional exponents go to Math.Pow. Whole ones use repeated multiplication, so
            // IntegerPower only ever receives a non-negative n2 from here.
            if (n2 != whole) return System.Math.Pow(n1, n2);

            return IntegerPower(n1, whole);
        }

        public static double IntegerPower(double n1, int n2)
        {
            // Because this check comes before the n2 == 0 check, 0 raised to 0 returns 0.
            if (n1 == 0.0) // n1 ^ n2 == 0 always
                return 0;
            if (n2 == 0) // n1 ^ 0 == 1 always
                return 1;

            double result = 1.0;
            int rest;
            // Binary exponentiation: each pass takes the low bit of n2 and squares n1. For 3^5:
            // result becomes 3 and n1 becomes 9; then n1 becomes 81; then result becomes 3*81 =
            // 243 and n2 reaches 0.
            while (n2 != 0)
            {
                rest = n2 % 2;
                n2 = n2 / 2;
                if (rest != 0)
                    result *= n1;

                //Faster than Pow(n1, 2)
                //Pow is complex function and will be more slower then MUL.
                n1 *= n1;
            }

            return result;
        }

        public static double RoundToPlaces(double value, int digits)
        {
            // Because of this early return, the decimal branch below only ever sees digits 2
            // through 13.
            if (digits > 13) return value; // not suitable for long values

            if ((digits >= 2) && (digits <= 32))
            {
                // This bound is about the largest decimal magnitude, so the cast to decimal cannot
                // overflow. Casting to decimal keeps at most 15 significant digits, so a double
                // 2.675 (stored as 2.67499...) becomes 2.675 and rounds half away from zero to
                // 2.68.
                if (System.Math.Abs(value) < 7.9228162514264337E+28)
                {
                    // we can convert on only 95 bits!
                    decimal preRound = (decimal)value;
                    return (double)System.Math.Round(preRound, digits, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Beyond decimal range, the value is first rounded to 13 places as a double
                    // and then rounded to the requested digits.
                    return System.Math.Round(System.Math.Round((double)value, 13), digits, MidpointRounding.AwayFromZero);
                }
            }
            else
            {
                // Digits below 2, including negatives, scale by 10^digits and round half away from
                // zero. For value 2.5 and digits 0, Floor(3.0) gives 3. For -125 and digits -1, m
                // = 0.1 and Ceiling(-12.5 - 0.5) / 0.1 gives -130.
                double m = System.Math.Pow(10, (int)digits);
                if (value > 0.0)
                    return System.Math.Floor(value * m + 0.5) / m;
                else
                    return System.Math.Ceiling(value * m - 0.5) / m;
            }
        }

        internal static object AddOrSubtract(Metadata7.Workbook2 ds, object val1, object val2, bool add)
        {
            // Null operands act as zero, so an empty cell added to 5 yields 5.0.
            if (val1 == null) val1 = 0.0;
            if (val2 == null) val2 = 0.0;
            double n1, n2;
            // Any array operand sends the whole operation to the element-wise helper, with the add
            // flag deciding between + and -.
            if (val1 is System.Array || val2 is System.Array) return Arrays.ArrayHelpers.ApplyPairwise(ds, val1, val2, add);
            //value type conversions
            n1 = 0.0;
            n2 = 0.0;
            val1 = App.Formulas3.FormulaHelpers.ConvertToDouble(val1, ds.GetSettings().Is1904DateSystem());
            // A conversion result that is not a double is returned as the answer, and val1 is
            // checked before val2.
            if (val1 is double)
            {
                n1 = (double)val1;
                val2 = App.Formulas3.FormulaHelpers.ConvertToDouble(val2, ds.GetSettings().Is1904DateSystem());
                if (val2 is double)
                {
                    n2 = (double)val2;
                    if (add)
                        return Convert.ToDouble((n1 + n2));
                    else
                    {
                        // Subtracting near-equal values gives exactly 0.0. For example,
                        // 0.30000000000000004 - 0.3 yields 0 rather than about 5.55e-17.
                        if (MathOps.NearlyEqual(n1, n2))
                            return 0.0;
                        else
                        {
                            double dresult = n1 - n2;
                            return Convert.ToDouble(dresult);
                        }

                    }
                }
                else
                    return val2;
            }
            else
                return val1;
        }

        internal static object Multiply(Metadata7.Workbook2 ds, object val1, object val2)
        {
            if (val1 == null) return 0.0;
            if (val2 == null) return 0.0;
            // Errors are checked before arrays, so an error operand is returned even when the
            // other operand is an array.
            if (val1 is bcm.ErrorValue) return val1;
            if (val2 is bcm.ErrorValue) return val2;
            if (val1 is System.Array || val2 is System.Array) return Arrays.ArrayHelpers.ApplyPairwiseRows(ds, val1, val2);

            double n1 = 0.0;
            double n2 = 0.0;

            //value type conversions
            val1 = App.Formulas3.FormulaHelpers.ConvertToDouble(val1, ds.GetSettings().Is1904DateSystem());
            if (val1 is bcm.ErrorValue) return val1;
            // The cast assumes ConvertToDouble gave either a double or an ErrorValue, and the
            // error case was returned just above.
            n1 = (double)val1;
            val2 = App.Formulas3.FormulaHelpers.ConvertToDouble(val2, ds.GetSettings().Is1904DateSystem());
            if (val2 is bcm.ErrorValue) return val2;
            n2 = (double)val2;

            return n1 * n2;
        }

        internal static object Divide(Metadata7.Workbook2 ds, object val1, object val2)
        {
            //value type conversions
            val1 = App.Formulas3.FormulaHelpers.ConvertToDouble(val1, ds.GetSettings().Is1904DateSystem());
            if (val1 is bcm.ErrorValue) return val1;
            val2 = App.Formulas3.FormulaHelpers.ConvertToDouble(val2, ds.GetSettings().Is1904DateSystem());
            if (val2 is bcm.ErrorValue) return val2;
            double n1 = (double)val1;
            double n2 = (double)val2;

            // Only a divisor of exactly zero (or negative zero) is rejected; a tiny nonzero
            // divisor still divides and may give infinity.
            if (System.Math.Abs(n2) < Double.Epsilon)
                return bcm.ErrorValue.DivisionByZero; //division by zero is error.

            double result = n1 / n2;
            return result;
        }

        internal static object CompareEqual(Metadata7.Workbook2 ds, object v1, object v2)
        {
            // An error on the left takes precedence over one on the right. Neither operand may be
            // null, because GetType or ToString is called on both.
            if (v1 is bcm.ErrorValue) return v1;
            if (v2 is bcm.ErrorValue) return v2;

            switch (Type.GetTypeCode(v1.GetType()))
            {
                // Numbers compare exactly, with no NearlyEqual tolerance. A date on the right is
                // converted to its serial number in the workbook's date system.
                case TypeCode.Double:
                    double n1 = (double)v1;
                    switch (Type.GetTypeCode(v2.GetType()))
                    {
                        case TypeCode.Double:
                            double n2 = (double)v2;
                            return (n1 == n2) ? true : false;
                        case TypeCode.DateTime:
                            n2 = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)v2, ds.GetSettings().Is1904DateSystem());
                            return (n1 == n2) ? true : false;
                        case TypeCode.String:
                            var s2 = (string)v2;
                            // A numeric-looking string is parsed with Double.Parse. Any other
                            // string is tried as a date, and a parse failure means not equal
                            // rather than an error.
                            if (App.Spreadsheet.WorkbookUtilities.IsFormattedNumber(s2))
                            {
                                n2 = Double.Parse(s2);
                                return (n1 == n2) ? true : false;
                            }
                            else
                            {
                                try
                                {
                                    var d2 = DateTime.Parse(s2);
                                    n2 = App.Spreadsheet3.SpreadsheetUtils.DateToDouble(d2, ds.GetSettings().Is1904DateSystem());
                                    return (n1 == n2) ? true : false;
                                }
                                catch
                                {
                                    return false;
                                }
                            }
                        default:
                            return false;
                    }
                case TypeCode.DateTime:
                    {
                        switch (Type.GetTypeCode(v2.GetType()))
                        {
                            case TypeCode.Double:
                                // The arguments are swapped so that the Double branch does the
                                // date-to-serial conversion.
                                return MathOps.CompareEqual(ds, v2, v1);
                            case TypeCode.DateTime:
                                return ((DateTime)v1 == (DateTime)v2) ? true : false;
                            case TypeCode.String:
                                var s2 = (string)v2;
                                if (App.Spreadsheet.WorkbookUtilities.IsFormattedNumber(s2))
                                {
                                    var n2 = Double.Parse(s2);
                                    // A numeric string is parsed and the call recurses with the
                                    // number on the right. That swaps again into the Double
                                    // branch.
                                    return MathOps.CompareEqual(ds, v1, n2);
                                }
                                else
                                {
                                    try
                                    {
                                        var d2 = DateTime.Parse(s2);
                                        return ((DateTime)v1 == d2) ? true : false;
                                    }
                                    catch
                                    {
                                        return false;
                                    }
                                }
                            default:
                                return false;
                        }
                    }
                case TypeCode.String:
                    switch (Type.GetTypeCode(v2.GetType()))
                    {
                        case TypeCode.String:
                            var txt1 = (string)v1;
                            var txt2 = (string)v2;
                            // String equality is exact and case-sensitive.
                            return (txt1 == txt2);
                        case TypeCode.Double:
                        case TypeCode.DateTime:
                            return MathOps.CompareEqual(ds, v2, v1);
                        default:
                            return false;
                    }
                case TypeCode.Boolean:
                    {
                        // Booleans compare by text, so true equals the string "True" but not
                        // "TRUE", and true vs 1.0 compares "True" with the string form of 1.0,
                        // which is false.
                        return (v1.ToString() == v2.ToString());
                    }
            }

            // A left operand whose type code has no case above, such as Int32, is never equal to
            // anything.
            return false;
        }

        internal static object Not(Metadata7.Workbook2 ds, object val)
        {
            // Null is treated like zero, so its negation is true.
            if (val == null) return true;
            double n = 0.0;
            switch (Type.GetTypeCode(val.GetType()))
            {
                case TypeCode.Boolean:
                    return (!(bool)val);
                case TypeCode.Double:
                    n = (double)val;
                    break;
                case TypeCode.DateTime:
                    n = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)val, ds.GetSettings().Is1904DateSystem());
                    break;
                case TypeCode.String:
                    return bcm.ErrorValue.Text;
                // Any other type code, including an ErrorValue operand, gives ErrorValue.Text
                // instead of passing the error through.
                default:
                    return bcm.ErrorValue.Text;

            }

            // Numbers and date serials are false only when exactly zero, so NOT returns true just
            // for 0.
            return (n == 0.0);
        }

        internal static object PowerOf(Metadata7.Workbook2 ds, object val1, object val2)
        {
            double left;
            double right;

            val1 = App.Formulas3.FormulaHelpers.ConvertToDouble(val1, ds.GetSettings().Is1904DateSystem());
            if (val1 is bcm.ErrorValue) return val1;
            val2 = App.Formulas3.FormulaHelpers.ConvertToDouble(val2, ds.GetSettings().Is1904DateSystem());
            if (val2 is bcm.ErrorValue) return val2;

            left = (double)val1;
            right = (double)val2;

            // A zero base with a negative exponent is a division by zero. 0 raised to 0 gives
            // NotAvailable. A zero base with a positive exponent falls through to Math.Pow and
            // gives 0.
            if (System.Math.Abs(left) < Double.Epsilon)
            {
                if ((double)val2 < 0) return bcm.ErrorValue.DivisionByZero;
                if (System.Math.Abs(right) < Double.Epsilon) return bcm.ErrorValue.NotAvailable;
            }

            if (left < 0.0)
            {
                // A negative base raised to 0 gives 1.0 directly.
                if (System.Math.Abs(right) < Double.Epsilon) return 1.0;
                // A negative number such as -2 raised to (1/3) exists
                if (System.Math.Abs(right) < 1.0)
                {
                    // Negative fractional exponents work too. For -8 raised to -1/3, invExponent
                    // is -3, -3 % 2 is -1 (nonzero), and the result is -Pow(8, -1/3) = -0.5. For
                    // -8 raised to 0.5, invExponent is 2, which is even, so the result is
                    // NotAvailable.
                    double invExponent = 1 / right;
                    // Only an odd whole 1/right is computed as the negated root, so -8 raised to
                    // 1/3 becomes -(8 raised to 1/3). Any other value gives NotAvailable.
                    if (MathOps.NearlyEqual(invExponent, System.Math.Round(invExponent)) && (System.Math.Round(invExponent) % 2) != 0.0)
                    {
                        // Check to see whether inverse exponent is odd or even
                        double powVal = -System.Math.Pow(-left, right);
                        if (Double.IsNaN(powVal)) return bcm.ErrorValue.NotAvailable;
                        return powVal;
                    }
                    return bcm.ErrorValue.NotAvailable;
                }
            }


            // This is reached by a negative base only when |right| is at least 1. Math.Pow then
            // gives (-2)^3 = -8 but NaN for a fractional exponent such as 1.5, and NaN becomes
            // NotAvailable.
            double rv = System.Math.Pow((double)val1, (double)val2);
            if (Double.IsNaN(rv)) return bcm.ErrorValue.NotAvailable;

            return rv;
        }

        internal static object Truncate(object v1, object v2, Metadata7.Workbook2 ds)
        {
            v1 = App.Formulas3.FormulaHelpers.ConvertToDouble(v1, ds.GetSettings().Is1904DateSystem());
            // A conversion result that is not a double is returned as the function's result before
            // the second operand is looked at.
            if (!(v1 is double)) return v1;

            double m = (double)v1;

            v2 = App.Formulas3.FormulaHelpers.ConvertToDouble(v2, ds.GetSettings().Is1904DateSystem());
            if (!(v2 is double)) return v2;

            //fix 12.7 = 12.699999999999999
            int digits = (int)Conversions2.ValueConverter.ToDouble(v2);
            // The digit count is truncated toward zero, so 1.9 places means 1.
            if (digits < -308) return bcm.ErrorValue.NotAvailable;
            double mul = System.Math.Pow(10, digits);
            m *= mul; //12.699999999999999*100 = 1269.9999999999998, but need 1270, because last 9 - wrong digit

            // Only when the scaled value fits in an int does this cleanup run. It rounds m so that
            // the integer digits plus the decimals add up to 15.
            if (m < 2147483647 && m > -2147483648)
            {
                //!!!!! double to int ---- and again double
                var v1i = (int)m;
                // The length counts a leading minus sign, and a value below 1 in magnitude counts
                // its single "0". For 0.5 this gives 1, so m is rounded to 14 places.
                var digitsToRoundTo = v1i.ToString().Length;
                //Excel 15 digits
                if (digitsToRoundTo < 15)
                    m = System.Math.Round(m, 15 - digitsToRoundTo);
            }

            // Positive values floor and others ceiling, so the digits are always cut toward zero.
            if (m > 0) return System.Math.Floor(m) / mul; //using full precision here!
            else return System.Math.Ceiling(m) / mul;
        }

        internal static object Round(object val1, object val2, Metadata7.Workbook2 ds)
        {
            val1 = App.Formulas3.FormulaHelpers.ConvertToDouble(val1, ds.GetSettings().Is1904DateSystem());
            if (!(val1 is double)) return val1;

            val2 = App.Formulas3.FormulaHelpers.ConvertToDouble(val2, ds.GetSettings().Is1904DateSystem());
            if (!(val2 is double)) return val2;

            // The digit count is truncated toward zero, then RoundToPlaces picks its rounding path
            // from it.
            int digits = (int)Conversions2.ValueConverter.ToDouble(val2);
            return MathOps.RoundToPlaces((double)val1, digits);
        }

        internal static object RoundUp(object v1, object v2, Metadata7.Workbook2 ds)
        {
            v1 = App.Formulas3.FormulaHelpers.ConvertToDouble(v1, ds.GetSettings().Is1904DateSystem());
            if (!(v1 is double)) return v1;

            double m = (double)v1;

            v2 = App.Formulas3.FormulaHelpers.ConvertToDouble(v2, ds.GetSettings().Is1904DateSystem());
            if (!(v2 is double)) return v2;

            int digits = (int)Conversions2.ValueConverter.ToDouble(v2);
            // From here on the steps match Truncate, apart from the rounding direction at the end.
            if (digits < -308) return bcm.ErrorValue.NotAvailable;
            double mul = System.Math.Pow(10, digits);
            m *= mul;

            if (m < 2147483647 && m > -2147483648)
            {
                //!!!!! double to int ---- and again double
                var v1i = (int)m;
                var digitsToRoundTo = v1i.ToString().Length;
                //Excel 15 digits
                if (digitsToRoundTo < 15)
                    m = System.Math.Round(m, 15 - digitsToRoundTo);
            }

            // Rounding is away from zero. For 3.14159 with digits 2, m = 314.159 is cleaned to 12
            // places, Ceiling gives 315, and the result is 3.15. For -3.141 with digits 1,
            // Floor(-31.41) / 10 gives -3.2.
            if (m > 0) return System.Math.Ceiling(m) / mul;
            else return System.Math.Floor(m) / mul;
        }
    }
}
