/*
 * Numeric helpers for formula functions: power series and pairwise sums of squares over arrays,
 * rounding to even or odd integers, factorial-based counts, and greatest-common-divisor
 * arithmetic. Gcd underlies GcdOfArray, LeastCommonMultiple and ReducedProduct, and Factorial
 * underlies Multinomial and Combination. Most results are doubles; Combination returns an object
 * holding a double or error value 5, and ToRoman builds a string from a lookup table. No state is
 * shared between calls.
 */
using System;

namespace Calc.Math
{
    internal class MathFunctions
    {
        /// <summary>
        /// Adds coefficients[j] * z^(y + j*x) for each j, so z=2, y=1, x=1 with coefficients {1,1}
        /// gives 2 + 4 = 6. An empty array gives 0.
        /// </summary>
        internal static double GeneralizedPowerSum(double z,double y,double x,double[] coefficients)
        {
            double sum = 0.0;
            double power = 1.0;
            for (int j = 0;j < coefficients.Length;j++)
            {
                power = System.Math.Pow(z,(y + j * x));
                sum = sum + coefficients[j] * power;
            }
            return sum;
        }
        /// <summary>
        /// These sum helpers loop over the length of first, so second must be at least as long or
        /// indexing throws.
        /// </summary>
        internal static double SumOfSquaresDifference(double[] first,double[] second)
        {
            double sum = 0.0;
            for (int k = 0;k < first.Length;k++)
                sum = sum + (first[k] * first[k] - second[k] * second[k]);
            return sum;
        }
        internal static double SumOfSquaresSum(double[] first,double[] second)
        {
            double sum = 0.0;
            for (int k = 0;k < first.Length;k++)
                sum = sum + (first[k] * first[k] + second[k] * second[k]);
            return sum;
        }
        /// <summary>
        /// Adds each squared difference, so {3,1} against {1,1} gives 4 + 0 = 4.
        /// </summary>
        internal static double SumSquaredDeviations(double[] first,double[] second)
        {
            double sum = 0.0;
            for (int k = 0;k < first.Length;k++)
                sum = sum + (first[k] - second[k]) * (first[k] - second[k]);
            return sum;
        }
        internal static double SumOfSquares(double[] values)
        {
            double sum = 0.0;
            for (int k = 0;k < values.Length;k++)
                sum = sum + (values[k] * values[k]);
            return sum;
        }

        /// <summary>
        /// Greedily takes the largest table value that still fits, subtracts it and appends the s1
        /// entry at the same index, then moves to the next smaller value. For example, 1994 appends
        /// the entries for 1000, 900, 90 and 4. Zero or a negative number yields an empty string.
        /// </summary>
        internal static string ToRoman(int inum,int radix)
        {
            int[] i1 = new int[13];
            string[] s1 = new string[13];
            int z = 0;

            String roman = "";    /* Going to store our results in here.   */

            // Create the array which represents our symbols and their significance.
            i1[0] = 1000;
            i1[1] = 900;
            i1[2] = 500;
            i1[3] = 400;
            i1[4] = 100;
            i1[5] = 90;
            i1[6] = 50;
            i1[7] = 40;
            i1[8] = 10;
            i1[9] = 9;
            i1[10] = 5;
            i1[11] = 4;
            i1[12] = 1;
            // Each s1 entry is fetched through Config2.FeatureFlags.atbh and pairs with the i1
            // value at the same index.
            s1[0] = Config2.FeatureFlags.atbh(520514);
            s1[1] = Config2.FeatureFlags.atbh(520520);
            s1[2] = Config2.FeatureFlags.atbh(520528);
            s1[3] = Config2.FeatureFlags.atbh(520534);
            s1[4] = Config2.FeatureFlags.atbh(520542);
            s1[5] = Config2.FeatureFlags.atbh(520548);
            s1[6] = Config2.FeatureFlags.atbh(520556);
            s1[7] = Config2.FeatureFlags.atbh(520562);
            s1[8] = Config2.FeatureFlags.atbh(520570);
            s1[9] = Config2.FeatureFlags.atbh(520576);
            s1[10] = Config2.FeatureFlags.atbh(520584);
            s1[11] = Config2.FeatureFlags.atbh(520590);
            s1[12] = Config2.FeatureFlags.atbh(520598);

            // Loop through each of the symbol of the array, starting at 0.
            while (inum > 0)
            {
                while (inum >= i1[z])
                {
                    // Reduce the number by the value indicated, and add that symbol to our results.
                    inum -= i1[z];
                    roman = roman + s1[z];
                }
                z++;
            }
            return roman;
        }

        /// <summary>
        /// Divides the factorial of the total by the product of the individual factorials, so {2,1}
        /// gives 3!/(2!*1!) = 3.
        /// </summary>
        internal static double Multinomial(int[] snz)
        {
            int allFact = 0;
            double eachFact = 1;
            for (int z = 0;z < snz.Length;z++)
            {
                allFact = allFact + snz[z];
                eachFact = eachFact * Factorial(snz[z]);
            }
            return Factorial(allFact) / eachFact;
        }
        /// <summary>
        /// Returns exact even numbers unchanged. Otherwise it adds one to the magnitude, floors it,
        /// and adds one more if that lands on an odd number, keeping the sign. So 3.2 gives 4, 2.5
        /// gives 3 then 4, and -3.2 gives -4.
        /// </summary>
        internal static double RoundUpToEven(double number)
        {
            if (System.Math.Abs(number % 2) < 1e-14)
                return number;
            else
            {
                double sign1 = (number >= 0 ? 1 : - 1);
                number = System.Math.Abs(number);
                number = number + 1;
                number = System.Math.Floor(number);
                if (number % 2 < 1e-14)
                    return sign1 * number;
                else
                    return sign1 * (number + 1);
            }
        }
        /// <summary>
        /// Takes the ceiling first, so negatives move toward zero, then pushes an even result one
        /// step away from zero. So 2.3 gives 3, -2.5 becomes -2 then -3, and 0 gives 1.
        /// </summary>
        internal static double RoundUpToOdd(double number)
        {
            number = System.Math.Ceiling(number); //Round up to the nearest integer
            double sign1 = (number >= 0 ? 1 : - 1);
            number = System.Math.Abs(number);
            if (number % 2 <= 1e-14)
                return sign1 * (number + 1);
            else
                return sign1 * number;
        }
        internal static double LeastCommonMultiple(int f1,int f2)
        {
            // The product is formed in long arithmetic, and Gcd divides it exactly, e.g. 4 and 6
            // give 24 / 2 = 12.
            return (long)f1 * f2 / Gcd(f1,f2);
        }
        /// <summary>
        /// Starts from the first number, then multiplies in each further number and divides by the
        /// gcd of the whole array. So {4,6} gives 4*6/2 = 12, and {2,4,8} gives 2*4/2 = 4, then
        /// 4*8/2 = 16.
        /// </summary>
        internal static double ReducedProduct(double[] numbers)
        {
            int is1;
            is1 = (int)GcdOfArray(numbers);
            double result = numbers[0];
            for (int i = 1;i < numbers.Length;i++)
                result = (result * numbers[i]) / is1;
            return result;
        }
        /// <summary>
        /// Folds Gcd over the elements, each truncated to int, so {12,18,8} gives gcd(12,18)=6,
        /// then gcd(6,8)=2.
        /// </summary>
        internal static double GcdOfArray(double[] n)
        {
            int i = (int)n[0];
            for (int j = 1;j < n.Length;j++)
                i = (int)Gcd(i,(int)n[j]);
            return i;
        }
        /// <summary>
        /// A zero argument returns the other one unchanged. Otherwise the larger value goes into b1
        /// and remainders are taken until zero, so 18 and 12 give 18%12=6, then 12%6=0, leaving 6.
        /// </summary>
        internal static double Gcd(int b1,int b2)
        {
        /*Return Greatest Common Divisor in the Set of Integers Using Euclid's Algorithm*/
        /*Return GCD of two numbers If either of the numbers equal 0 then*/

            if (b1 == 0)
                return b2;
            else if (b2 == 0)
                return b1;
            else
            {
                //Switch two numbers if b2 is larger
                if (b1 < b2)
                {
                    int n3 = b1;
                    b1 = b2;
                    b2 = n3;
                }

                //While there is a remainder divide and get remainder
                while (b2 != 0)
                {
                    int temp_b2 = b1 % b2;
                    b1 = b2;
                    b2 = temp_b2;
                }

                return b1;
            }
        }
        /// <summary>
        /// Multiplies ndd, ndd-2 and so on while above 1, so 7 gives 7*5*3 = 105, and 1 or less
        /// gives 1.
        /// </summary>
        internal static double DoubleFactorial(int ndd)
        {
            double dresult = 1;
            for (int i = ndd;i > 1;i = i - 2)
                dresult = dresult * i;
            return dresult;
        }
        /// <summary>
        /// The product grows in double rather than int; any argument below 2 gives 1.
        /// </summary>
        internal static double Factorial(int nf)
        {
            double dresult = 1;
            for (int i = 2;i <= nf;i++)
                dresult = dresult * i;
            return dresult;
        }
        /// <summary>
        /// Negative arguments or k above n give error value 5. Otherwise both are truncated to int
        /// and n!/(k!(n-k)!) is returned, so 5 and 2 give 120/(2*6) = 10.
        /// </summary>
        internal static Object Combination(double n,double k)
        {
            if (!(n < 0 || k < 0 || n < k))
            {
                int i = (int)n;
                int j = (int)k;
                return Factorial(i) / (Factorial(j) * Factorial(i - j));
            }
            else
                return (bcm.ErrorValue)5;
        }
        public MathFunctions()
        {
        }
    }
}
