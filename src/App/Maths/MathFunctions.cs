using System;
using System.Collections.Generic;

namespace App.Maths
{
    /// <summary>
    /// The class holds no state: every member is static and rebuilds its lookup tables and
    /// coefficient arrays on each call, so calls share no data and need no set order.
    /// </summary>
    internal class MathFunctions
    {
        /// <summary>
        /// Accepts only the exact, case-sensitive suffixes "in" or "inch"; any other string returns
        /// bcm.ErrorValue.InvalidSuffix before a number is built, and a null suffix throws
        /// NullReferenceException at the Equals call. Otherwise the two parts and the suffix go to
        /// the ComplexNumber constructor, and its ToString result is returned.
        /// </summary>
        internal static object FormatComplex(double real, double imaginary, string suffix)
        {
            if ((suffix.Equals("in") || suffix.Equals("inch")) == false)
                return (bcm.ErrorValue.InvalidSuffix);
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(real, imaginary, suffix);
            return number.ToString();
        }
        /// <summary>
        /// Looks the unit up in a case-sensitive name-to-index table and returns the factor for
        /// that index. ConvertUnits divides two of these factors, so only their ratios matter. A
        /// null or unlisted unit falls through to 1, the same factor as "m". For example "yd-US"
        /// maps to index 5 and returns 36.
        /// </summary>
        internal static double GetUnitScale(string unit)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8)
            {
                {"in",   0},
                {"ft",   1},
                {"yd",   2},
                {"m",    3},
                {"ft-US",4},
                {"yd-US",5},
                {"mm",   6},
                {"mi",   7}
            };
            int index;
            // The null test comes first because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key.
            if (unit != null && dictionary.TryGetValue(unit, out index))
                switch (index)
                {
                    case 0: return (39.37007874015748);
                    case 1: return (63360);
                    case 2: return (72913.38583);
                    case 3: return (1);
                    case 4: return (12);
                    case 5: return (36);
                    case 6: return (3.93701e-09);
                    case 7: return (0.013888889);
                }
            return (1);
        }
        /// <summary>
        /// Picks a branch by the source unit's group: indexes 0 to 7 are the eight length names
        /// that GetUnitScale knows, and 8 to 10 are the three time names. An unknown or null source
        /// unit returns the input unchanged. A known source paired with a target outside its group
        /// returns bcm.ErrorValue.Value.
        /// </summary>
        internal static object ConvertUnits(double value, string fromUnit, string toUnit)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(11)
            {
                {"in",    0},
                {"ft",    1},
                {"yd",    2},
                {"m",     3},
                {"ft-US", 4},
                {"yd-US", 5},
                {"mm",          6},
                {"mi",          7},
                {"sec",         8}, {"min", 9}, {"hr", 10}
            };
            int index;
            if (fromUnit != null && dictionary.TryGetValue(fromUnit, out index))
                switch (index)
                {
                    case 0: case 1: case 2:
                    case 3: case 4: case 5:
                    case 6: case 7:
                        {
                            Dictionary<string, int> dictionary1 = new Dictionary<string, int>(8)
                            {
                                {"in",    0},
                                {"ft",    1},
                                {"yd",    2},
                                {"m",     3},
                                {"ft-US", 4},
                                {"yd-US", 5},
                                {"mm",          6},
                                {"mi",          7}
                            };
                            int toIndex;
                            // The target must be in the same eight-name length table; a time name
                            // or any other string here falls through to the Value error below.
                            if (toUnit != null && dictionary1.TryGetValue(toUnit, out toIndex))
                                switch (toIndex)
                                {
                                    case 0: case 1: case 2:
                                    case 3: case 4: case 5:
                                    case 6: case 7:
                                        {
                                            // Scales by the ratio of the two factors. Example: 100
                                            // from "m" (factor 1) to "in" (factor
                                            // 39.37007874015748) gives 100 * (1 /
                                            // 39.37007874015748) = 2.54. Equal units give a ratio
                                            // of exactly 1.
                                            return (value * (GetUnitScale(fromUnit) / GetUnitScale(toUnit)));
                                        }
                                }
                            return (bcm.ErrorValue.Value);
                        }
                    case 8: case 9: case 10:
                        {
                            // A switch on a string matches exactly, and a null toUnit matches no
                            // case, so it reaches the Value error instead of throwing.
                            switch (toUnit)
                            {
                                case "sec": case  "min": case "hr":
                                    {
                                        return (FromCelsius(ToCelsius(value, fromUnit), toUnit));
                                    }
                            }
                            return (bcm.ErrorValue.Value);
                        }
                }
            // Reached when fromUnit is null or not in the table; the input comes back boxed, with
            // no error value.
            return (value);
        }
        /// <summary>
        /// Converts from "F", "C" or "K" to Celsius. The match is exact and case-sensitive, and any
        /// other unit, null included, returns the value unchanged. Example: 212 with "F" gives (212
        /// - 32) * 5 / 9 = 100.
        /// </summary>
        internal static double ToCelsius(double value, string unit)
        {
            switch (unit)
            {
                case "F": return ((value - 32) * 5.0 / 9.0);
                case "C": return (value);
                case "K": return (value - 273.15);
            }
            return (value);
        }
        /// <summary>
        /// Inverse of ToCelsius for the same three names, so FromCelsius(ToCelsius(v, a), b)
        /// converts between any two of them. Example: 100 with "K" gives 373.15; unknown names pass
        /// the value through.
        /// </summary>
        internal static double FromCelsius(double value, string unit)
        {
            switch (unit)
            {
                case "F": return (value * 9.0 / 5.0 + 32);
                case "C": return (value);
                case "K": return (value + 273.15);
            }
            return (value);
        }
        /// <summary>
        /// Folds the terms left to right: each string is parsed into a ComplexNumber and added to a
        /// running total that starts as a default-constructed ComplexNumber. An empty array skips
        /// the loop and returns the default value's string; a null array throws at numbers.Length.
        /// </summary>
        internal static object SumComplex(string[] numbers)
        {
            ComplexNumbers.ComplexNumber sum = new ComplexNumbers.ComplexNumber();
            for (int i = 0; i < numbers.Length; i++)
            {
                ComplexNumbers.ComplexNumber term = new ComplexNumbers.ComplexNumber(numbers[i]);
                sum = sum.Add(term);
            }
            return (sum.ToString());
        }
        /// <summary>
        /// Parses both strings and returns the string of first minus second, so operand order
        /// matters.
        /// </summary>
        internal static object SubtractComplex(string first, string second)
        {
            ComplexNumbers.ComplexNumber left = new ComplexNumbers.ComplexNumber(first);
            ComplexNumbers.ComplexNumber right = new ComplexNumbers.ComplexNumber(second);
            ComplexNumbers.ComplexNumber result = left.Subtract(right);
            return (result.ToString());
        }
        /// <summary>
        /// Returns RealPart itself as object rather than as formatted text, unlike the operations
        /// that call ToString.
        /// </summary>
        internal static object GetReal(string text)
        { 
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            return (number.RealPart);
        }
        internal static object GetImaginary(string text)
        {
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            return (number.ImaginaryPart);
        }
        /// <summary>
        /// Seeds the product with the first element and multiplies in the rest, so a one-element
        /// array returns that number's own string. An empty array throws IndexOutOfRangeException
        /// at numbers[0].
        /// </summary>
        internal static object MultiplyComplex(string[] numbers)
        {
            ComplexNumbers.ComplexNumber product = new ComplexNumbers.ComplexNumber(numbers[0]);
            for (int i = 1; i < numbers.Length; i++)
            {
                ComplexNumbers.ComplexNumber factor = new ComplexNumbers.ComplexNumber(numbers[i]);
                product = product.Multiply(factor);
            }
            return (product.ToString());
        }
        /// <summary>
        /// Parses both strings and returns the string of first.Divide(second); what a zero divisor
        /// does is left to ComplexNumber.Divide.
        /// </summary>
        internal static object DivideComplex(string first, string second)
        {
            ComplexNumbers.ComplexNumber left = new ComplexNumbers.ComplexNumber(first);
            ComplexNumbers.ComplexNumber right = new ComplexNumbers.ComplexNumber(second);
            ComplexNumbers.ComplexNumber result = left.Divide(right);
            return (result.ToString());
        }
        /// <summary>
        /// Returns Magnitude() of the parsed number directly as object, without ToString.
        /// </summary>
        internal static object NegateComplex(string text)
        { 
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            return (number.Magnitude());
        }
        /// <summary>
        /// Returns the string form of the parsed number's Log(); Log2 and Log10 take the same Log()
        /// result and rescale it.
        /// </summary>
        internal static object Ln(string text)
        {
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            return (number.Log().ToString());
        }
        internal static object Log2(string text)
        {
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            // Math.Log(Math.E, 2) is log base 2 of e, about 1.4427, so multiplying the natural
            // logarithm by it changes base: ln 8 ≈ 2.0794 times 1.4427 gives 3. The factor is
            // wrapped as a ComplexNumber with zero imaginary part so Multiply can take it.
            ComplexNumbers.ComplexNumber factor = new ComplexNumbers.ComplexNumber(Math.Log(Math.E, 2), 0);
            ComplexNumbers.ComplexNumber result = number.Log().Multiply(factor);
            return (result.ToString());
        }
        internal static object Log10(string text)
        {
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            // Math.Log10(Math.E) is about 0.4343, so ln 100 ≈ 4.6052 times 0.4343 gives 2, the
            // base-10 logarithm.
            ComplexNumbers.ComplexNumber factor = new ComplexNumbers.ComplexNumber(Math.Log10(Math.E), 0);
            ComplexNumbers.ComplexNumber result = number.Log().Multiply(factor);            
            return (result.ToString());
        }
        internal static object Sine(string text)
        { 
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            return (number.Sqrt().ToString());
        }
        internal static object Cosine(string text)
        {
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            return (number.Sin().ToString());
        }
        internal static object Tangent(string text)
        {
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            return (number.Cos().ToString());
        }
        internal static object PowerComplex(string text, double power)
        {
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            return (number.Pow(power).ToString());
        }
        internal static object Reciprocal(string text)
        {
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            return (number.Exp().ToString());
        }
        internal static object Conjugate(string text)
        {
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            return (number.Argument());
        }
        internal static object Exponential(string text)
        {
            ComplexNumbers.ComplexNumber number = new ComplexNumbers.ComplexNumber(text);
            return (number.Conjugate().ToString());
        }
        /// <summary>
        /// Returns the int 1 or 0 boxed as object. The test is exact double equality, so 0.1 + 0.2
        /// against 0.3 gives 0, and NaN against anything, itself included, gives 0.
        /// </summary>
        internal static object AreEqual(double first, double second)
        {
            if (first == second)
                return (1);
            return (0);
        }
        /// <summary>
        /// Compares with 0; since -0.0 == 0.0 under IEEE comparison, negative zero also yields 1.
        /// </summary>
        internal static object IsZero(double value) { return (AreEqual(value, 0)); }
        /// <summary>
        /// Returns 1 when value is at least step and 0 otherwise, including when either is NaN,
        /// because every ordered comparison with NaN is false.
        /// </summary>
        internal static object IsGreaterOrEqual(double value, double step)
        {
            if (value >= step)
                return (1);
            return (0);
        }
        internal static object IsNonNegative(double value) { return (IsGreaterOrEqual(value, 0)); }
        /// <summary>
        /// The binary digits arrive as the decimal digits of a long, for example 1010 for binary
        /// 1010, so the limit applies to the length of its decimal text: more than ten characters
        /// returns Num. A minus sign counts toward that length, and any digit other than 0 or 1
        /// makes Convert.ToInt64 in ConvertBase throw FormatException. Example: 1111111111 has ten
        /// digits and a leading 1, so ConvertBase reads it as -1.
        /// </summary>
        internal static object BinaryToDecimal(long number)
        {
            if (number.ToString().Length > 10)
                return (bcm.ErrorValue.Num);
            return (ConvertBase(number.ToString(), 2, 10));
        }
        /// <summary>
        /// Uses the same length check as the unpadded form and also requires places to be
        /// non-negative. Padding and the ten-digit cut happen in ConvertBaseWithPadding. Example:
        /// 111 with places 4 gives "7", padded to "0007".
        /// </summary>
        internal static object BinaryToOctalPadded(long number, int places)
        {
            if (number.ToString().Length > 10 || places < 0)
                return (bcm.ErrorValue.Num);
            return (ConvertBaseWithPadding(number.ToString(), 2, 8, places));
        }
        internal static object BinaryToOctal(long number)
        {
            if (number.ToString().Length > 10)
                return (bcm.ErrorValue.Num);
            return (ConvertBase(number.ToString(), 2, 8));
        }
        internal static object BinaryToHexPadded(long number, int places)
        {
            if (number.ToString().Length > 10 || places < 0)
                return (bcm.ErrorValue.Num);
            return (ConvertBaseWithPadding(number.ToString(), 2, 16, places));
        }
        internal static object BinaryToHex(long number)
        {
            if (number.ToString().Length > 10)
                return (bcm.ErrorValue.Num);
            return (ConvertBase(number.ToString(), 2, 16));
        }
        /// <summary>
        /// The range -512 to 511 is exactly what ten binary digits hold in two's complement (-2^9
        /// to 2^9 - 1). Example: -1 becomes a 64-digit string of ones from Convert.ToString, which
        /// ConvertBase cuts to its last ten digits, "1111111111".
        /// </summary>
        internal static object DecimalToBinary(long number)
        {
            if (number > 511 || number < -512)
                return (bcm.ErrorValue.Num);
            return (ConvertBase(number.ToString(), 10, 2));
        }
        /// <summary>
        /// Example: 5 with places 8 gives "101", padded to "00000101". A places value smaller than
        /// the digit count leaves the text as it is, since PadLeft never shortens.
        /// </summary>
        internal static object DecimalToBinaryPadded(long number, int places)
        {
            if (number > 511 || number < -512 || places < 0)
                return (bcm.ErrorValue.Num);
            return (ConvertBaseWithPadding(number.ToString(), 10, 2, places));
        }
        /// <summary>
        /// The limits are -2^29 and 2^29 - 1, the span of ten octal digits (30 bits) in two's
        /// complement; -8 comes out as "7777777770".
        /// </summary>
        internal static object DecimalToOctal(long number)
        {
            if (number > 536870911 || number < -536870912)
                return (bcm.ErrorValue.Num);
            return (ConvertBase(number.ToString(), 10, 8));
        }
        internal static object DecimalToOctalPadded(long number, int places)
        {
            if (number > 536870911 || number < -536870912 || places < 0)
                return (bcm.ErrorValue.Num);
            return (ConvertBaseWithPadding(number.ToString(), 10, 8, places));
        }
        /// <summary>
        /// The limits are -2^39 and 2^39 - 1, the span of ten hex digits (40 bits). Example: -1
        /// comes out as "FFFFFFFFFF" once ConvertBase upper-cases the last ten of sixteen "f"
        /// digits.
        /// </summary>
        internal static object DecimalToHex(long number)
        {
            if (number > 549755813887 || number < -549755813888)
                return (bcm.ErrorValue.Num);
            return (ConvertBase(number.ToString(), 10, 16));
        }
        internal static object DecimalToHexPadded(long number, int places)
        {
            if (number > 549755813887 || number < -549755813888 || places < 0)
                return (bcm.ErrorValue.Num);
            return (ConvertBaseWithPadding(number.ToString(), 10, 16, places));
        }
        /// <summary>
        /// Lengths 1 and 2 pass; length 3 must not sort above "1FF"; lengths 4 to 9 and above 10
        /// return Num. A ten-digit value starting with F must not sort below "FFFFFFFE00", which is
        /// -512 in 40-bit two's complement. Together these keep the result within ten binary
        /// digits. The ordering tests use CompareTo on upper-cased text, and any character that is
        /// not a hex digit makes ConvertBase throw.
        /// </summary>
        internal static object HexToBinary(string number)
        {
            if (number.Length > 10)
                return (bcm.ErrorValue.Num);
            if (number.Length == 3 && number.ToUpper().CompareTo("1FF") > 0)
                return (bcm.ErrorValue.Num);
            if (number.Length > 3 && number.Length < 10)
                return (bcm.ErrorValue.Num);
            if (number.Length == 10 && number.ToUpper()[0] == 'F' && number.ToUpper().CompareTo("FFFFFFFE00") < 0)
                return (bcm.ErrorValue.Num);
            return (ConvertBase(number, 16, 2));
        }
        /// <summary>
        /// Applies the same limits as HexToBinary. Inputs longer than 10 and negative places both
        /// land on the final Num return.
        /// </summary>
        internal static object HexToBinaryPadded(string number, int places)
        {
            if (number.Length <= 10 && places >= 0)
            {
                if (number.Length == 3 && number.ToUpper().CompareTo("1FF") > 0)
                    return (bcm.ErrorValue.Num);
                if (number.Length > 3)
                {
                    if (number.Length < 10) return (bcm.ErrorValue.Num);
                }
                if (number.Length == 10 && number.ToUpper()[0] == 'F' && number.ToUpper().CompareTo("FFFFFFFE00") < 0)
                    return (bcm.ErrorValue.Num);
                return (ConvertBaseWithPadding(number, 16, 2, places));
            }
            return (bcm.ErrorValue.Num);
        }
        /// <summary>
        /// Only the length is checked, and a ten-digit value starting with F is read as negative,
        /// so "FFFFFFFFFF" returns "-1".
        /// </summary>
        internal static object HexToDecimal(string number)
        {
            if (number.Length > 10)
                return (bcm.ErrorValue.Num);
            return (ConvertBase(number, 16, 10));
        }
        /// <summary>
        /// Limits the value to what ten octal digits hold. Lengths up to 7 pass, eight digits must
        /// not sort above "1FFFFFFF" (2^29 - 1), and nine digits are rejected. A ten-digit value
        /// starting with F must not sort below "FFE0000000", which is -2^29 in 40-bit form.
        /// </summary>
        internal static object HexToOctal(string number)
        {
            if (number.Length > 10)
                return (bcm.ErrorValue.Num);
            if (number.Length == 8 && number.ToUpper().CompareTo("1FFFFFFF") > 0)
                return (bcm.ErrorValue.Num);
            if (number.Length > 8 && number.Length < 10)
                return (bcm.ErrorValue.Num);
            if (number.Length == 10 && number.ToUpper()[0] == 'F' && number.ToUpper().CompareTo("FFE0000000") < 0)
                return (bcm.ErrorValue.Num);
            return (ConvertBase(number, 16, 8));
        }
        /// <summary>
        /// Same limits as HexToOctal. Inputs longer than 10 and negative places both reach the
        /// final Num return.
        /// </summary>
        internal static object HexToOctalPadded(string number, int places)
        {
            if (number.Length <= 10 && places >= 0)
            {
                if (number.Length == 8 && number.ToUpper().CompareTo("1FFFFFFF") > 0)
                    return (bcm.ErrorValue.Num);
                if (number.Length > 8)
                {
                    if (number.Length < 10) return (bcm.ErrorValue.Num);
                }
                if (number.Length == 10 && number.ToUpper()[0] == 'F' && number.ToUpper().CompareTo("FFE0000000") < 0)
                    return (bcm.ErrorValue.Num);
                return (ConvertBaseWithPadding(number, 16, 8, places));
            }
            return (bcm.ErrorValue.Num);
        }
        /// <summary>
        /// The octal digits arrive as the decimal digits of a long. Inputs shorter than ten digits
        /// must not exceed 777 (octal 511). Ten-digit inputs must be at least 7777777000, which
        /// ConvertBase reads as -512, so the result fits ten binary digits. Example: 7777777777
        /// becomes -1 and then "1111111111"; a digit 8 or 9 makes Convert.ToInt64 throw.
        /// </summary>
        internal static object OctalToBinary(long number)
        {
            if (number.ToString().Length > 10) return (bcm.ErrorValue.Num);
            if (number.ToString().Length < 10 && number > 777) return (bcm.ErrorValue.Num);
            if (number.ToString().Length == 10 && number < 7777777000) return (bcm.ErrorValue.Num);
            return (ConvertBase(number.ToString(), 8, 2));
        }
        /// <summary>
        /// Same limits as OctalToBinary. Inputs longer than 10 and negative places both reach the
        /// final Num return.
        /// </summary>
        internal static object OctalToBinaryPadded(long number, int places)
        {
            if (number.ToString().Length <= 10 && places >= 0)
            {
                if (number.ToString().Length < 10 && number > 777) return (bcm.ErrorValue.Num);
                if (number.ToString().Length == 10 && number < 7777777000) return (bcm.ErrorValue.Num);
                return (ConvertBaseWithPadding(number.ToString(), 8, 2, places));
            }
            return (bcm.ErrorValue.Num);
        }
        /// <summary>
        /// Only the length is checked; for example 17 returns "15".
        /// </summary>
        internal static object OctalToDecimal(long number)
        {
            if (number.ToString().Length > 10)
                return (bcm.ErrorValue.Num);
            return (ConvertBase(number.ToString(), 8, 10));
        }
        /// <summary>
        /// Example: 7777777777 is read as -1, and its 64-bit hex form is cut to "FFFFFFFFFF".
        /// </summary>
        internal static object OctalToHex(long number)
        {
            if (number.ToString().Length > 10) return (bcm.ErrorValue.Num);
            return (ConvertBase(number.ToString(), 8, 16));
        }
        internal static object OctalToHexPadded(long number, int places)
        {
            if( number.ToString().Length > 10 || places < 0) return (bcm.ErrorValue.Num);
            return (ConvertBaseWithPadding(number.ToString(), 8, 16, places)); 
        }
        /// <summary>
        /// Rejects a negative lower bound and any upper bound that is not at least 0; the negated
        /// test also catches a NaN upper bound. The result is Erf(upper) - Erf(lower), which is
        /// negative when upper &lt; lower: (1, 0) gives about -0.8427.
        /// </summary>
        internal static object ErfInterval(double lower, double upper)
        {
            if (lower < 0 || !(upper >= 0))
                return (bcm.ErrorValue.Num);
            double result = Erf(upper) - Erf(lower);
            return (result);
        }
        /// <summary>
        /// Erf works on Math.Abs of its argument, so this wrapper and ErfComplement reject negative
        /// x up front instead of passing it in.
        /// </summary>
        internal static object ErfNonNegative(double x)
        {
            if (x < 0) return (bcm.ErrorValue.Num);
            double result = Erf(x);
            return (result);
        }
        /// <summary>
        /// Computes 1 - Erf(x). For x at or above 6.9, Erf returns exactly 1 and the result is 0.
        /// </summary>
        internal static object ErfComplement(double x)
        {
            if (x < 0) return (bcm.ErrorValue.Num);
            double result = 1.0 - Erf(x);
            return (result);
        }
        /// <summary>
        /// Evaluates erf(|x|) with piecewise degree-12 polynomials. Each of the two tables holds
        /// five blocks of 13 coefficients; the input picks a block and a fractional offset z within
        /// it, and Horner's rule evaluates that block. Only |x| is used.
        /// </summary>
        internal static double Erf(double x)
        {
            double result = 0.0;
            // The first table is indexed by the integer part of y², which is 0 to 4 for y < 2.2.
            // The last coefficient of block 0, 1.1283791670955126, gives erf(y) ≈ 1.1284 * y near
            // zero.
            double[] ischip1acof = {
                5.958930743e-11, -1.13739022964e-09, 1.466005199839e-08,
                -1.635035446196e-07, 1.6461004480962e-06, -1.492559551950604e-05,
                0.00012055331122299264, -0.0008548326981129666, 0.005223977624823223,
                -0.026866170645077334, 0.11283791670954882, -0.3761263890318375,
                1.1283791670955126, 2.372510631e-11, -4.5493253732e-10,
                5.90362766598e-09, -6.642090827576e-08, 6.7595634268133e-07,
                -6.21188515924e-06, 5.10388300970969e-05, -0.00037015410692956176,
                0.00233307631218881, -0.012549884771821921, 0.05657061146827042,
                -0.21379664776456006, 0.8427007929497149, 9.49905026e-12,
                -1.8310229805e-10, 2.39463074e-09, -2.721444369609e-08,
                2.8045522331686e-07, -2.61830022482897e-06, 2.195455056768781e-05,
                -0.00016358986921372656, 0.0010705215356411031, -0.006082847181135901,
                0.029869784652462584, -0.13055593046562267, 0.674933236039655,
                3.82722073e-12, -7.421598602e-11, 9.793057408e-10,
                -1.126008898854e-08, 1.1775134830784e-07, -1.1199275838265e-06,
                9.62023443095201e-06, -7.404402135070773e-05, 0.0005068999365414488,
                -0.003075530514392729, 0.016689778925531657, -0.08548534594781312,
                0.5690907664239364, 1.55296588e-12, -3.032205868e-11,
                4.0424830707e-10, -4.71135111493e-09, 5.011915876293e-08,
                -4.8722516178974e-07, 4.30683284629395e-06, -3.445026145385764e-05,
                0.00024879276133931664, -0.0016294094174807928, 0.009887863739323505,
                -0.05962426839442304, 0.49766113250947636 };
            // The second table is indexed by the integer part of y, from 2 to 6, at block 13 * (n
            // - 2). Its polynomial is raised to the 16th power and subtracted from 1.
            double[] ischip2acof = {
                -2.9734388465e-10, 2.69776334046e-09, -6.40788827665e-09,
                -1.6678201321e-08, -2.1854388148686e-07, 2.66246030457984e-06,
                1.612722157047886e-05, -0.00025616361025506627, 0.00015380842432375364,
                0.00815533022524928, -0.014022836638963193, -0.19746892495383023,
                0.7151172032884284, -1.951073787e-11, -3.2302692214e-10,
                5.22461866919e-09, 3.42940918551e-09, -3.5772874310272e-07,
                1.9999935792654e-07, 2.687044575042908e-05, -0.00011843240273775776,
                -0.0008099172895603227, 0.006610629705022412, 0.009095309223548273,
                -0.20160072778491014, 0.5116969671872764, 3.147682272e-11,
                -4.8465972408e-10, 6.3675740242e-10, 3.377623323271e-08,
                -1.5451139637086e-07, -2.03340624738438e-06, 1.947204525295057e-05,
                2.854147231653228e-05, -0.0010156506315220028, 0.0027118700352009566,
                0.023280950354228107, -0.16725021123116876, 0.32490054966649434,
                2.31936337e-11, -6.303206648e-11, -2.64888267434e-09,
                2.050708040581e-08, 1.1371857327578e-07, -2.11211337219663e-06,
                3.68797328322935e-06, 9.823686253424796e-05, -0.0006586024399045536,
                -0.0007528581489523087, 0.025854344242029606, -0.11637092784486193,
                0.1826733677529661, -3.67789363e-12, 2.0876046746e-10,
                -1.93319027226e-09, -4.35953392472e-09, 1.8006992266137e-07,
                -7.8441223763969e-07, -6.75407647949153e-06, 8.428418334440096e-05,
                -0.00017604388937031816, -0.002397296114350716, 0.02064129023876023,
                -0.06905562880005864, 0.09084526782065479 };
            double y = Math.Abs(x);
            double z = 0.0;
            int n = 0;

            if (y < 2.2)
            {
                // y² is split into its integer part n, which selects the block, and its fraction
                // z. Example: x = 1 gives y² = 1, n = 1 and z = 0, so only ischip1acof[25] =
                // 0.8427007929497149 survives and the result is 0.8427 * 1.
                z = y * y;
                n = (int)z;
                z -= n;
                n *= 13;
                // Horner form of a 12th-degree polynomial in z over the block's 13 coefficients,
                // multiplied by y at the end.
                result = ((((((((((((ischip1acof[n] * z
                        + ischip1acof[n + 1]) * z
                        + ischip1acof[n + 2]) * z
                        + ischip1acof[n + 3]) * z
                        + ischip1acof[n + 4]) * z
                        + ischip1acof[n + 5]) * z
                        + ischip1acof[n + 6]) * z
                        + ischip1acof[n + 7]) * z
                        + ischip1acof[n + 8]) * z
                        + ischip1acof[n + 9]) * z
                        + ischip1acof[n + 10]) * z
                        + ischip1acof[n + 11]) * z
                        + ischip1acof[n + 12]) * y;
            }
            else
            {
                // Beyond 6.9 the result is fixed at 1.0, since erf equals 1 to double precision
                // there.
                if (y < 6.9) {
                    // For 2.2 <= y < 6.9 the integer part of y is 2 to 6, so 13 * (n - 2) starts
                    // one of the five blocks. Example: y = 3.5 uses block 13 with z = 0.5.
                    n = (int)y;
                    z = y - n;
                    n = 13 * (n - 2);
                    result = (((((((((((ischip2acof[n] * z
                            + ischip2acof[n + 1]) * z
                            + ischip2acof[n + 2]) * z
                            + ischip2acof[n + 3]) * z
                            + ischip2acof[n + 4]) * z
                            + ischip2acof[n + 5]) * z
                            + ischip2acof[n + 6]) * z
                            + ischip2acof[n + 7]) * z
                            + ischip2acof[n + 8]) * z
                            + ischip2acof[n + 9]) * z
                            + ischip2acof[n + 10]) * z
                            + ischip2acof[n + 11]) * z
                            + ischip2acof[n + 12];
                    // Three squarings give result^8, and the final result * result gives
                    // result^16, so erf = 1 - p^16 for the block polynomial p.
                    result *= result;
                    result *= result;
                    result *= result;
                    result = 1.0d - result * result;
                } else
                    result = 1.0d;
            }
            return result;
        }
        /// <summary>
        /// Returns Num for a negative order; otherwise it boxes the double from BesselJCore.
        /// BesselYCore casts this object back to double, which holds because it only passes orders
        /// 0 and 1.
        /// </summary>
        internal static object BesselJ(double x, int n)
        {
            if (n < 0) return (bcm.ErrorValue.Num);
            return (BesselJCore(x, n));
        }
        /// <summary>
        /// Builds J_n(x) from J0 and J1. Each comes from a rational approximation in x² when |x|
        /// &lt; 8, and from an amplitude-and-phase form in 8/|x| otherwise. Orders 0 and 1 return
        /// early. Higher orders use forward recurrence J(k+1) = (2k/|x|)J(k) - J(k-1) when |x| &gt;
        /// n, and otherwise a downward recurrence normalised so that J0 + 2(J2 + J4 + ...) = 1.
        /// </summary>
        internal static double BesselJCore(double x, int n)
        {
            double[] jypdplacof = { 57568490574.0, -13362590354.0, 651619640.7, -11214424.18,
                77392.33017, -184.9052456 };
            double[] jypqplacof = { 57568490411.0, 1029532985.0, 9494680.718, 59272.64853, 267.8532712, 1.0 };
            double[] jypplacof = { 72362614232.0, -7895059235.0, 242396853.1, -2972611.439, 15704.4826, -30.16036606 };
            double[] jypeplacof = { 144725228443.0, 2300535178.0, 18583304.74, 99447.43394,
                376.9991397, 1.0 };
            double[] p0acof = { 1.0, -0.001098628627, 2.734510407e-05, -2.073370639e-06, 2.093887211e-07 };
            double[] q0acof = { -0.01562499995, 0.0001430488765, -6.911147651e-06, 7.621095161e-07, -9.34935152e-08 };
            double[] p1acof = { 1.0, 0.00183105, -3.516396496e-05, 2.457520174e-06, -2.40337019e-07 };
            double[] q1acof = { 0.04687499995, -0.0002002690873, 8.449199096e-06, -8.8228987e-07, 1.05787412e-07 };
            double ran, res = 0, den, z, xx = 0, phase;
            double bj0 = 0, bj1;
            int countr;

            ran = Math.Abs(x);
            if (n < 0)
                n = -n;

            // Order 1 skips the J0 block since it does not use it; for n >= 2, J0 is kept as bj0
            // for the recurrence.
            if (n != 1)
                if (ran < 8.0)
                {
                    // Numerator and denominator are degree-5 polynomials in z = x², evaluated by
                    // Horner from the highest coefficient down.
                    z = ran * ran;
                    res = jypdplacof[5];
                    den = jypqplacof[5];
                    for (countr = 4; countr >= 0; countr--)
                    {
                        res = res * z + jypdplacof[countr];
                        den = den * z + jypqplacof[countr];
                    }
                    res /= den;
                } else
                {
                    // For |x| >= 8, the two 5-term series in z = (8/|x|)² give the amplitude
                    // terms. These are combined with the cosine and sine of a shifted phase and
                    // scaled by Math.Sqrt(0.636619772 / ran), which shrinks as |x| grows.
                    xx = 8.0 / ran;
                    z = xx * xx;
                    res = p0acof[4];
                    den = q0acof[4];
                    for (countr = 3; countr >= 0; countr--)
                    {
                        res = res * z + p0acof[countr];
                        den = den * z + q0acof[countr];
                    }
                    phase = ran - 0.785398164;
                    res = res * Math.Cos(phase) - xx * den * Math.Sin(phase);
                    res *= Math.Sqrt(0.636619772 / ran);
                }
            if (n == 0)
                return res;

            bj0 = res;
            if (ran < 8.0)
            {
                z = ran * ran;
                res = jypplacof[5];
                den = jypeplacof[5];
                for (countr = 4; countr >= 0; countr--)
                {
                    res = res * z + jypplacof[countr];
                    den = den * z + jypeplacof[countr];
                }
                // Multiplying by signed x here, and by x in the large-argument branch, carries the
                // sign of x into J1, which is odd.
                res = x * res / den;
            } else
            {
                xx = 8.0 / ran;
                z = xx * xx;
                res = p1acof[4];
                den = q1acof[4];
                for (countr = 3; countr >= 0; countr--)
                {
                    res = res * z + p1acof[countr];
                    den = den * z + q1acof[countr];
                }
                phase = ran - 2.356194491;
                res = res * Math.Cos(phase) - xx * den * Math.Sin(phase);
                res = res * x * Math.Sqrt(0.636619772 / ran) / ran;
            }

            if (n == 1)
                return res;

            bj1 = res;
            // For orders 2 and up J_n(0) is 0, and returning here also keeps tox from dividing by
            // zero.
            if (x == 0.0)
                return 0.0;

            double tox = 2.0 / ran;
            // Forward recurrence is used only while |x| exceeds n. bj1 was built with signed x, so
            // it is negated for negative x to get J1(|x|); the sign is restored after the branch
            // for odd n. Example: n = 2, x = 10 runs once, giving J2 = (2/10) * 1 * J1 - J0.
            if (ran > 1.0 * n)
            {
                if (x < 0.0)
                    bj1 = -bj1;
                for (countr = 1; countr <= n - 1; countr++)
                {
                    res = tox * countr * bj1 - bj0;
                    bj0 = bj1;
                    bj1 = res;
                }
            } else
            {
                // The downward start index m is even: n = 2 gives (2 + 8) / 2 = 5 and m = 10,
                // since (int)Math.Sqrt(80) is 8. Starting from bj = 1 and bjp = 0 at that depth,
                // the loop runs the recurrence down to order 0.
                int m = (n + (int)Math.Sqrt(40.0 * n)) / 2;
                m = 2 * m;
                double sum = 0.0, bj = 1.0, bjp = 0.0, bjm;
                res = 0.0;
                for (countr = m - 1; countr >= 0; countr--)
                {
                    bjm = tox * (countr + 1) * bj - bjp;
                    bjp = bj;
                    bj = bjm;
                    // Values grow quickly going down. Once bj passes 1e10, every running quantity,
                    // including the saved res and the partial sum, is scaled by 1e-10 together, so
                    // their ratios are kept.
                    if (Math.Abs(bj) > 1.0e+10)
                    {
                        bj *= 1.0e-10;
                        bjp *= 1.0e-10;
                        res *= 1.0e-10;
                        sum *= 1.0e-10;
                    }
                    // Even orders are summed for the normalisation. When countr + 1 equals n, bjp
                    // holds the unnormalised J_n and is saved.
                    if ((countr + 2) % 2 == 0)
                        sum += bj;
                    if (countr + 1 == n)
                        res = bjp;
                }
                // The loop added J0 once as an even term, so 2 * sum - bj counts J0 once and every
                // other even order twice. That gives J0 + 2(J2 + J4 + ...), which is 1 for the
                // true values, so dividing by it normalises res.
                sum = 2.0 * sum - bj;
                res /= sum;
            }
            // J_n is odd in x for odd n, so the value computed from |x| is negated for negative x.
            if (x < 0.0 && n % 2 == 1)
                res = -res;
            return res;
        }
        /// <summary>
        /// Returns Num for a negative order; otherwise it boxes the double from BesselYCore.
        /// </summary>
        internal static object BesselY(double x, int n)
        {
            if (n < 0) return (bcm.ErrorValue.Num); 
            return (BesselYCore(x, n));
        }
        /// <summary>
        /// Builds Y_n on |x| from Y0 and Y1. When x &lt; 8, each comes from a rational
        /// approximation plus a logarithmic term that uses BesselJ; otherwise from an
        /// amplitude-and-phase form. Higher orders always use forward recurrence Y(k+1) =
        /// (2k/x)Y(k) - Y(k-1), with no downward branch.
        /// </summary>
        internal static double BesselYCore(double x, int n)
        {
            double result = 0, res;
            double[] YN6 = new double[] { -2957821389.0, 7062834065.0, -512359803.6,
                10879881.29, -86327.92757, 228.4622733 };
            double[] yD6 = new double[] { 40076544269.0, 745249964.8, 7189466.438,
                47447.2647, 226.1030244, 1.0 };
            double[] ypp6 = new double[] { -4.900604943e+12, 1.27527439e+12, -5.153438139e+10,
                7.349264551e+08, -4.237922726e+06, 8511.937935 };
            double[] ypd6 = new double[] { 2.49958057e+13, 4.244419664e+11, 3.733650367e+09,
                2.245904002e+07, 102042.605, 354.9632885, 1.0 };
            double[] p0acof = new double[] { 1.0, -0.001098628627, 2.734510407e-05, -2.073370639e-06, 2.093887211e-07 };
            double[] q0acof = new double[] { -0.01562499995, 0.0001430488765, -6.911147651e-06, 7.621095161e-07, -9.34935152e-08 };
            double[] p1acof = new double[] { 1.0, 0.00183105, -3.516396496e-05, 2.457520174e-06, -2.40337019e-07 };
            double[] q1acof = new double[] { 0.04687499995, -0.0002002690873, 8.449199096e-06, -8.8228987e-07, 1.05787412e-07 };
            double z, xx, phase;
            int countr;

            if (n < 0)
                n = -n;
            if (x < 0)
                x = -x;
            // x = 0 returns the large negative number -1e70 rather than evaluating Math.Log(0).
            if (x == 0.0)
                return -1e+70;

            // Order 1 skips the Y0 block; for n >= 2, Y0 is kept as by0 for the recurrence.
            if (n != 1)
                if (x < 8.0)
                {
                    z = x * x;
                    result = YN6[5];
                    res = yD6[5];
                    for (countr = 4; countr >= 0; countr--)
                    {
                        result = result * z + YN6[countr];
                        res = res * z + yD6[countr];
                    }
                    // Adds 0.636619772 * J0(x) * ln x to the rational part. BesselJ returns
                    // object, and the cast to double holds because order 0 never yields the Num
                    // error.
                    result = result / res + 0.636619772 * (double)BesselJ(x, 0) * Math.Log(x);
                } else {
                    xx = 8.0 / x;
                    z = xx * xx;
                    result = p0acof[4];
                    res = q0acof[4];
                    for (countr = 3; countr >= 0; countr--)
                    {
                        result = result * z + p0acof[countr];
                        res = res * z + q0acof[countr];
                    }
                    phase = x - 0.785398164;
                    result = result * Math.Sin(phase) + xx * res * Math.Cos(phase);
                    result *= Math.Sqrt(0.636619772 / x);
                }

            if (n == 0)
                return result;

            double by0 = result;
            if (x < 8.0)
            {
                z = x * x;
                result = ypp6[5];
                // ypd6 has seven coefficients, one more than ypp6. The loop uses ypd6[6] down to
                // ypd6[1] and the following line adds ypd6[0], giving a degree-6 denominator
                // against a degree-5 numerator.
                res = ypd6[6];
                for (countr = 4; countr >= 0; countr--)
                {
                    result = result * z + ypp6[countr];
                    res = res * z + ypd6[countr + 1];
                }
                res = res * z + ypd6[0];
                // Adds 0.636619772 * (J1(x) ln x - 1/x) to x times the rational part.
                result = x * result / res + 0.636619772
                    * ((double)BesselJ(x, 1) * Math.Log(x) - 1 / x);
            } else
            {
                xx = 8.0 / x;
                z = xx * xx;
                result = p1acof[4];
                res = q1acof[4];
                for (countr = 3; countr >= 0; countr--)
                {
                    result = result * z + p1acof[countr];
                    res = res * z + q1acof[countr];
                }
                phase = x - 2.356194491;
                result = result * Math.Sin(phase) + xx * res * Math.Cos(phase);
                result *= Math.Sqrt(0.636619772 / x);
            }
            
            if (n == 1)
                return result;

            double by1 = result;
            double tox = 2.0 / x;

            // Example: n = 2 runs once, giving Y2 = (2/x) * 1 * Y1 - Y0; orders below 2 have
            // already returned.
            for (countr = 1; countr <= n - 1; countr++)
            {
                result = tox * countr * by1 - by0;
                by0 = by1;
                by1 = result;
            }

            return result;
        }
        /// <summary>
        /// Returns Num for a negative order; otherwise it boxes the double from
        /// ModifiedBesselICore.
        /// </summary>
        internal static object ModifiedBesselI(double x, int n)
        {
            if (n < 0) return (bcm.ErrorValue.Num);
            return (ModifiedBesselICore(x, n));
        }
        /// <summary>
        /// Builds I_n from I0 and I1. Below |x| = 3.75 each is a polynomial in (x/3.75)²; above it,
        /// a polynomial in 3.75/|x| times e^|x| / sqrt|x|. Orders 2 and up run a downward
        /// recurrence from a high start, then scale the result so its order-0 value matches bi0.
        /// </summary>
        internal static double ModifiedBesselICore(double x, int n)
        {
            double result = 0;
            double[] YN1 = { 1.0, 3.5156229, 3.0899424, 1.2067492,
                         0.2659732, 0.0360768, 0.0045813 };
            double[] yD1 = { 0.5, 0.87890594, 0.51498869, 0.15084934,
                        0.02658773, 0.00301532, 0.00032411 };
            double[] ypp1 = { 0.39894228, 0.01328592, 0.00225319,
                          -0.00157565, 0.00916281, -0.02057706,
                           0.02635537, -0.01647633, 0.00392377 };
            double[] ypd1 = { 0.39894228, -0.03988024, -0.00362018,
                           0.00163801, -0.01031555, 0.02282967,
                          -0.02895312, 0.01787654, -0.00420059 };
            double ay, y = 0, u, p;

            double bi0;

            int j, countr;
            if (n < 0)
                n = -n;
            ay = Math.Abs(x);
            if (n != 1)
                if (ay < 3.75)
                {
                    // Degree-6 polynomial in y = (x/3.75)², evaluated by Horner from YN1[6].
                    y = x / 3.75 * (x / 3.75);
                    result = YN1[6];
                    for (countr = 5; countr >= 0; countr--)
                        result = result * y + YN1[countr];
                } else
                {
                    y = 3.75 / ay;
                    result = ypp1[8];
                    for (countr = 7; countr >= 0; countr--)
                        result = result * y + ypp1[countr];
                    // The factor e^|x| / sqrt|x| becomes infinity once Math.Exp overflows, at
                    // about |x| = 709.
                    result = result * Math.Exp(ay) / Math.Sqrt(ay);
                }
            if (n == 0)
                return result;

            bi0 = result;
            if (ay < 3.75)
            {
                y = x / 3.75 * (x / 3.75);
                result = yD1[6];
                for (countr = 5; countr >= 0; countr--)
                    result = result * y + yD1[countr];
                // I1 is odd: the polynomial is multiplied by |x|, and the sign of x is applied
                // below.
                result *= ay;
            } else
            {
                y = 3.75 / ay;
                result = ypd1[8];
                for (countr = 7; countr >= 0; countr--)
                    result = result * y + ypd1[countr];
                result = result * Math.Exp(ay) / Math.Sqrt(ay);
            }
            if (x < 0.0)
                result = -result;
            if (n == 1)
                return result;

            if (x == 0.0)
                return (0.0);

            // y now holds 2/|x|, and ay is reused to hold the saved order-n value, so it starts at
            // 0.
            y = 2.0 / ay;
            ay = 0.0;
            u = 1.0;
            p = 0.0;
            // The start index is j = 2 * (n + (int)Math.Sqrt(40n)); for n = 2 that is 2 * (2 + 8)
            // = 20.
            j = n + (int)Math.Sqrt(40.0 * n);
            j = 2 * j;
            for (countr = j; countr > 0; countr--)
            {
                // Downward recurrence I(k-1) = I(k+1) + (2k/|x|) I(k), with u the current order
                // and p the one above. When countr equals n, p holds the unscaled I_n.
                result = p + countr * y * u;
                p = u;
                u = result;

                // Once u passes 1e10, the saved value and both recurrence terms are scaled by
                // 1e-10 together, keeping their ratios.
                if (Math.Abs(u) > 1.0e+10)
                {
                    ay *= 1.0e-10;
                    p *= 1.0e-10;
                    u *= 1.0e-10;
                }
                if (countr == n)
                    ay = p;
            }

            // After the loop u is proportional to I0, so ay * bi0 / u rescales the saved I_n to
            // match the directly computed I0.
            result = ay * bi0 / u;
            // Odd orders are odd in x, so the sign is flipped for negative x.
            if (x < 0.0 && n % 2 == 1)
                result = -result;
            return result;
        }
        /// <summary>
        /// Returns Num for a negative order; otherwise it boxes the double from
        /// ModifiedBesselKCore.
        /// </summary>
        internal static object ModifiedBesselK(double x, int n)
        {
            if (n < 0) return (bcm.ErrorValue.Num);
            return (ModifiedBesselKCore(x, n));
        }
        /// <summary>
        /// Builds K_n on |x| from K0 and K1. For x &lt;= 2, each is a polynomial in x²/4 plus a
        /// logarithmic term from ModifiedBesselI; above 2, a polynomial in 2/x times e^-x / sqrt x.
        /// Higher orders use forward recurrence K(j+1) = K(j-1) + (2j/x)K(j).
        /// </summary>
        internal static double ModifiedBesselKCore(double x, int n)
        {
            double result = 0;
            double[] YN0 = { -0.57721566, 0.4227842, 0.23069756,
                        0.0348859, 0.00262698, 0.0001075,
                        7.4e-06 };
            double[] yD0 = { 1.0, 0.15443144, -0.67278579, -0.18156897,
                        -0.01919402, -0.00110404, -4.686e-05 };
            double[] ypp0 = { 1.25331414, -0.07832358, 0.02189568,
                          -0.01062446, 0.00587872, -0.0025154,
                           0.00053208 };
            double[] ypd0 = { 1.25331414, 0.23498619, -0.0365562,
                           0.01504268, -0.00780353, 0.00325614,
                          -0.00068245 };

            double z, w, bk0, bk1;

            int j;
            if (n < 0)
                n = -n;
            if (x < 0)
                x = -x;
            // x = 0 returns the large positive number 1e70 rather than evaluating Math.Log(0).
            if (x == 0.0)
                return 1.0E+70;
            if (n != 1)
                if (x <= 2.0)
                {
                    z = x * x / 4.0;
                    result = YN0[6];
                    for (j = 5; j >= 0; j--)
                        result = result * z + YN0[j];
                    // Subtracts I0(x) * ln(x/2). The cast from object holds because order 0 never
                    // yields the Num error.
                    result -= (double)ModifiedBesselI(x, 0) * Math.Log(x / 2.0);
                } else
                {
                    z = 2.0 / x;
                    result = ypp0[6];
                    for (j = 5; j >= 0; j--)
                        result = result * z + ypp0[j];
                    result = result * Math.Exp(-x) / Math.Sqrt(x);
                }
            if (n == 0)
                return result;

            bk0 = result;

            if (x <= 2.0)
            {
                z = x * x / 4.0;
                result = yD0[6];
                for (j = 5; j >= 0; j--)
                    result = result * z + yD0[j];
                // Near zero, K1 is the polynomial divided by x plus I1(x) * ln(x/2), again unboxed
                // from ModifiedBesselI.
                result = result / x + (double)ModifiedBesselI(x, 1)
                        * Math.Log(x / 2.0);
            }
            else
            {
                z = 2.0 / x;
                result = ypd0[6];
                for (j = 5; j >= 0; j--)
                    result = result * z + ypd0[j];
                result = result * Math.Exp(-x) / Math.Sqrt(x);
            }
            if (n == 1)
                return result;

            bk1 = result;
            w = 2.0 / x;
            // Example: n = 3 runs twice, giving K2 = K0 + (2/x) * K1 and then K3 = K1 + 2 * (2/x)
            // * K2.
            for (j = 1; j < n; j++)
            {
                result = bk0 + j * w * bk1;
                bk0 = bk1;
                bk1 = result;
            }

            return result;
        }



        /// <summary>
        /// Parses the same way as ConvertBase, then left-pads the digits with '0' to places before
        /// the ten-digit cut, so a pad wider than 10 is cut back to ten digits. toBase must be a
        /// base that Convert.ToString(long, int) accepts: 2, 8, 10 or 16.
        /// </summary>
        internal static string ConvertBaseWithPadding(string number, int fromBase, int toBase, int places)
        {
            long value = 0;
            if (fromBase == 2)
            {
                // A ten-digit binary text starting with 1 is a negative 10-bit two's-complement
                // value. The low nine digits are inverted with ^ 511, incremented and negated,
                // which gives low - 512. Example: "1111111110" has low 510, and (510 ^ 511) + 1 =
                // 2, so value = -2.
                if (number.Length == 10 && number[0] == '1')
                {
                    value -= ((Convert.ToInt64(number.Substring(1, 9), 2)) ^ 511) + 1;
                }
                else
                {
                    value = Convert.ToInt64(number, 2);
                }
            }
            else
                   if (fromBase == 8)
            {
                // Ten octal digits starting with 7 are read the same way over 27 bits. 134217727
                // is 2^27 - 1, so value = low - 2^27, and "7777777777" gives -1.
                if (number.Length == 10 && number[0] == '7')
                {
                    value -= ((Convert.ToInt64(number.Substring(1, 9), 8)) ^ 134217727) + 1;
                }
                else
                {
                    value = Convert.ToInt64(number, 8);
                }
            }
            else
            {
                if (fromBase == 16)
                {
                    // Ten hex digits starting with F, in either case, use 36 bits. 68719476735 is
                    // 2^36 - 1, so value = low - 2^36, and "FFFFFFFFFF" gives -1.
                    if (number.Length == 10 && number.ToUpper()[0] == 'F')
                        value -= ((Convert.ToInt64(number.Substring(1, 9), 16)) ^ 68719476735) + 1;
                    else
                        value = Convert.ToInt64(number, 16);
                }
                else
                {
                    // Any other source base, such as 10, parses directly, and base-10 text may
                    // carry a minus sign.
                    value = Convert.ToInt64(number, fromBase);
                }
            }
            // Padding comes before the cut, so places has an effect only between the digit count
            // and 10.
            string text = Convert.ToString(value, toBase).PadLeft(places, '0');

            // Negative values become full-width 64-bit text in bases 2, 8 and 16 (64, 22 and 16
            // digits), and keeping the last ten digits leaves the ten-digit two's-complement form.
            // Base-10 text of up to ten characters, sign included, is left whole.
            if (text.Length > 10)
            {
                return (text.Substring(text.Length - 10, 10).ToUpper());
            }
            else
            {
                return text.ToUpper();
            }
        }
        /// <summary>
        /// Parses number in fromBase to a long, reading a ten-digit text whose top digit is the
        /// base's highest (1, 7 or F) as a negative two's-complement value. It then formats the
        /// value in toBase and keeps at most the last ten digits, upper-cased. Invalid digits make
        /// Convert.ToInt64 throw FormatException.
        /// </summary>
        internal static string ConvertBase(string number, int fromBase, int toBase)
        {
            long value = 0;
            if (fromBase == 2)
            {
                if (number.Length == 10 && number[0] == '1')
                {
                    value -= ((Convert.ToInt64(number.Substring(1, 9), 2)) ^ 511) + 1;
                }
                else
                {
                    value = Convert.ToInt64(number, 2);
                }
            }
            else
                   if (fromBase == 8)
            {
                if (number.Length == 10 && number[0] == '7')
                {
                    value -= ((Convert.ToInt64(number.Substring(1, 9), 8)) ^ 134217727) + 1;
                }
                else
                {
                    value = Convert.ToInt64(number, 8);
                }
            }
            else
            {
                if (fromBase == 16)
                {
                    if (number.Length == 10 && number.ToUpper()[0] == 'F')
                        value -= ((Convert.ToInt64(number.Substring(1, 9), 16)) ^ 68719476735) + 1;
                    else
                        value = Convert.ToInt64(number, 16);
                }
                else
                {
                    value = Convert.ToInt64(number, fromBase);
                }
            }
            // Convert.ToString writes hex letters in lower case, so the upper-casing below turns
            // them into A to F; the other bases have no letters.
            string text = Convert.ToString(value, toBase);

            // Example: -2 in base 2 is 63 ones followed by a 0 from Convert.ToString, and the last
            // ten digits give "1111111110".
            if (text.Length > 10)
            {
                return (text.Substring(text.Length - 10, 10).ToUpper());
            }
            else
            {
                return text.ToUpper();
            }
        }
    }
}
