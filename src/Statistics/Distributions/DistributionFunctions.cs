/*
 * Static helpers for probability distributions and descriptive statistics. Beta, chi-square, gamma
 * and Student-t values come from SpecialFunctions, except the regularized lower gamma, which is
 * computed here by a series or a continued fraction. Quantiles are found by handing small nested
 * adapter classes to RombergIntegrator or RootSolver, and those classes call back into the static
 * methods. Methods with an out error flag set it to true first and clear it only on success. The
 * object-returning statistics return either a double or an ErrorValue code. Several methods sort
 * the caller's arrays in place.
 */
using System;
using System.Windows.Forms;
using System.Security;
using bcm;
using crv;
using FinancialFunctions;
using Numerics.Integration;
using Numerics.Solvers;

namespace Statistics.Distributions
{
    internal class DistributionFunctions
    {
        /// <summary>
        /// Relative convergence threshold shared by GammaContinuedFraction and GammaSeries; both
        /// stop once a step changes the result by at most this fraction.
        /// </summary>
        private static double tolerance = 1E-15;

        /// <summary>
        /// Beta CDF on the unit interval, obtained by calling the scaled version with bounds 0 and
        /// 1.
        /// </summary>
        public static double BetaCdf(double tot, double si, double so, out bool error)
        {
            return ScaledBetaCdf(tot, si, so, 0.0, 1.0, out error);
        }

        /// <summary>
        /// Rescales tot linearly from [lower, upper] onto [0, 1], then evaluates the incomplete
        /// beta there. Invalid input returns 0 with error still true. Example: lower 2, upper 6,
        /// tot 3 maps to 0.25. A zero si passes this check.
        /// </summary>
        public static double ScaledBetaCdf(double tot, double si, double so, double lower, double upper, out bool error)
        {
            error = true;
            if (tot < lower || tot > upper || !(upper > lower)) return 0.0;
            if (si < 0.0 || !(so >= 0.0)) return 0.0;

            tot = (tot - lower) / (upper - lower);
            try
            {
                // The flag is cleared before the call, so the catch block must set it back to
                // true.
                error = false;
                return SpecialFunctions.IncompleteBeta(tot, si, so);
            }
            catch (Exception)
            {
                error = true;
                return 0.0;
            }
        }

        /// <summary>
        /// Gets the unit-interval quantile from InverseIncompleteBeta and maps it back onto [lower,
        /// upper]. Example: a unit result of 0.5 with bounds 2 and 6 gives 4. tot must lie in (0,
        /// 1]. There is no try block, so an exception from InverseIncompleteBeta reaches the
        /// caller.
        /// </summary>
        public static double ScaledBetaQuantile(double tot, double si, double so, double lower, double upper, out bool error)
        {
            error = true;
            if (tot <= 0.0 || tot > 1.0) return 0.0;
            if (si <= 0.0 || so <= 0.0) return 0.0;
            if (!(upper > lower)) return 0.0;

            double res = 0.0;

            error = false;
            res = SpecialFunctions.InverseIncompleteBeta(tot, si, so);
            res = res * (upper - lower) + lower;
            return res;
        }

        /// <summary>
        /// Student-t density for ni degrees of freedom. The gamma ratio is formed as exp of a
        /// LogGamma difference, so large ni does not overflow Gamma.
        /// </summary>
        private static double StudentTDensity(double x, double ni)
        {
            double res1 = Math.Exp(SpecialFunctions.LogGamma((ni + 1.0) / 2.0) - SpecialFunctions.LogGamma(ni / 2.0)) / Math.Sqrt(ni * Math.PI);
            double res2 = Math.Pow((1.0 + x * x / ni), -(ni + 1.0) / 2.0);
            return res1 * res2;
        }

        /// <summary>
        /// Tail probability of |T| beyond tot, with rv choosing one tail (1) or two tails (2).
        /// Numeric integration from 0 to tot is subtracted from 0.5, the mass above zero. Example:
        /// tot 0 gives 0.5 × rv. Invalid input gives NaN with error true.
        /// </summary>
        public static double TwoTailedTProbability(double tot, double ni, int rv, out bool error)
        {
            error = true;
            if (ni < 1.0 || rv > 2 || rv < 1 || !(tot >= 0.0))
                return double.NaN;
            TDensityFunction ins;
            double neu, res1;
            try
            {
                ins = new TDensityFunction(ni);
                // At tot 5 and above, the integral is taken as the sum of the pieces [0, 5] and
                // [5, tot].
                if (tot < 5.0)
                {
                    neu = ins.Integrate(0.0, tot, 1E-20);
                    error = false;
                    neu = 0.5 - neu;
                    res1 = neu * rv;
                }
                else
                {
                    neu = ins.Integrate(0.0, 5.0, 1E-20) + ins.Integrate(5.0, tot, 1E-20);
                    error = false;
                    neu = 0.5 - neu;
                    res1 = neu * rv;
                }
            }
            catch (Exception)
            {
                error = true;
                res1 = double.NaN;
            }
            return res1;
        }

        /// <summary>
        /// Inverts the two-tailed t probability: it finds x with TwoTailedTProbability(x, ni, 2)
        /// equal to tot. The end points are fixed. tot 0 returns the large value 1E7 and tot 1
        /// returns 0, both with error false.
        /// </summary>
        public static double StudentTQuantile(double tot, double ni, out bool error)
        {
            error = true;
            if (ni < 1.0 || tot < 0.0 || !(tot <= 1.0))
                return 0.0;
            if (tot == 0.0)
            {
                error = false;
                return 1E7;
            }
            if (tot == 1.0)
            {
                error = false;
                return 0.0;
            }
            StudentTRootFunction ins;
            double neu, ur;
            try
            {
                ins = new StudentTRootFunction(ni);
                // The root function reads CurrentValue as its target, so it must be set before
                // SolveIterative runs.
                ins.CurrentValue = tot;
                // Iteration starts from x = 1 and is allowed 100 steps with tolerance 1E-12. If it
                // does not converge, the result is 0 with error true.
                neu = 1.0;
                if (ins.SolveIterative(ref neu, 100, 1E-12))
                {
                    error = false;
                    ur = neu;
                }
                else
                {
                    ur = 0.0;
                }
            }
            catch (Exception)
            {
                error = true;
                ur = 0.0;
            }
            return ur;
        }

        /// <summary>
        /// Chi-square CDF, formed as one minus the gamma complement at shape ni/2 and argument x/2.
        /// Example: ni 2 and x 2 give 1 − e^-1 ≈ 0.632. Degrees of freedom must lie in [1, 1E10];
        /// otherwise the result is 0 with error true.
        /// </summary>
        public static double ChiSquareCdf(double x, double ni, out bool error)
        {
            error = true;
            if (x < 0.0 || ni < 1.0 || !(ni <= 1E+10)) return 0.0;

            double res1, res2;
            try
            {
                res1 = 1.0 - SpecialFunctions.IncompleteGammaComplement(ni / 2.0, x / 2.0);
                error = false;
                res2 = res1;
            }
            catch (Exception)
            {
                return 0.0;
            }
            return res2;
        }

        /// <summary>
        /// Chi-square quantile via a bracketed RootSolver search, passing tot, 0.5·ni and ni. A
        /// solver that fails returns NaN, while an exception returns 0. Error stays true in both
        /// cases.
        /// </summary>
        public static double ChiSquareQuantile(double tot, double ni, out bool error)
        {
            error = true;
            if (tot <= 0.0 || tot > 1.0 || ni > 1E+10 || !(ni >= 1.0))
                return 0.0;
            double neu = 0.0, res1;
            ChiSquareRootFunction ins;
            try
            {
                ins = new ChiSquareRootFunction(ni);
                if (ins.SolveBracketed(ref neu, tot, 0.5 * ni, ni))
                {
                    error = false;
                    res1 = neu;
                }
                else
                {
                    res1 = double.NaN;
                }
            }
            catch (Exception)
            {
                res1 = 0.0;
            }
            return res1;
        }

        /// <summary>
        /// F density computed in logarithms. Half of si·ln(si·x) + so·ln(so) − (si+so)·ln(si·x+so)
        /// is exponentiated, then divided by x and by Beta(si/2, so/2). Working in logs keeps the
        /// large powers from overflowing. Non-positive x gives 0.
        /// </summary>
        public static double FDensity(double tot, double si, double so)
        {
            if (tot <= 0.0) return 0.0;
            double res = si * Math.Log(si * tot) + so * Math.Log(so) - (si + so) * Math.Log(si * tot + so);
            return Math.Exp(res / 2.0) / tot / SpecialFunctions.Beta(si / 2.0, so / 2.0);
        }

        /// <summary>
        /// Evaluates the beta CDF at so/(so + si·x) with the shape halves swapped, which yields the
        /// upper tail of F. That is why x = 0 returns 1 and FRootFunction uses the negated density
        /// as its derivative. The error flag comes straight from BetaCdf.
        /// </summary>
        public static double FCdf(double tot, double si, double so, out bool error)
        {
            error = true;
            if (tot < 0.0 || si < 1.0 || so < 1.0 || si >= 1E+10 || !(so < 1E+10)) return 0.0;
            if (tot == 0.0)
            {
                error = false;
                return 1.0;
            }

            double tur, res;
            try
            {
                tur = BetaCdf(so / (so + si * tot), so / 2.0, si / 2.0, out error);
                res = tur;
            }
            catch (Exception)
            {
                error = true;
                res = 0.0;
            }
            return res;
        }

        /// <summary>
        /// Upper-tail F quantile, matching FCdf. tot 0 returns the large value 1E9 and tot 1
        /// returns 0. Out-of-range input returns NaN. A solver that fails gives NaN, and an
        /// exception gives 0; error stays true in both cases.
        /// </summary>
        public static double FQuantile(double tot, double si, double so, out bool error)
        {
            error = true;
            if (tot < 0.0 || tot > 1.0 || si < 1.0 || so < 1.0 || si >= 1E+10 || !(so < 1E+10)) 
                return double.NaN;
            if (tot == 0.0)
            {
                error = false;
                return 1E9;
            }
            if (tot == 1.0)
            {
                error = false;
                return 0.0;
            }
            FRootFunction ins;
            double neu, res;
            try
            {
                ins = new FRootFunction(si, so);
                ins.CurrentValue = tot;
                // Very small upper-tail probabilities lie at large F values, so the Newton search
                // starts at 2000 instead of 1.
                if (tot < 0.00001)
                {
                    neu = 2000.0;
                    if (ins.SolveIterative(ref neu, 100, 1E-10))
                    {
                        error = false;
                        res = neu;
                    }
                    else
                    {
                        res = double.NaN;
                    }
                }
                else
                {
                    neu = 1.0;
                    if (ins.SolveIterative(ref neu, 100, 1E-10))
                    {
                        error = false;
                        res = neu;
                    }
                    else
                    {
                        res = double.NaN;
                    }
                }
            }
            catch (Exception)
            {
                res = 0.0;
            }
            return res;
        }

        /// <summary>
        /// Gamma density with shape A and scale B, evaluated at Z = x/B. Direct Pow/Gamma
        /// arithmetic is used only while A &lt; GMAX and, for Z &gt; 1, only while (A−1)·ln Z stays
        /// below ln(double.MaxValue). Otherwise the log-gamma form is used. Any exception returns
        /// 0.
        /// </summary>
        private static double GammaDensity(double x, double A, double B)
        {
            double GMAX = 171.624376956302;

            if (x <= 0.0) return 0.0;
            try
            {
                double Z, EZ;
                Z = x / B;
                if (Z > 1.0)
                {
                    double LLIM = Math.Log(double.MaxValue);
                    if (Math.Log(Z) * (A - 1.0) < LLIM && A < GMAX)
                        return Math.Pow(Z, A - 1.0) * Math.Exp(-Z) / B / SpecialFunctions.Gamma(A);
                    EZ = Math.Exp((A - 1.0) * Math.Log(Z) - Z - Math.Log(B) - SpecialFunctions.LogGamma(A));
                    return EZ;
                }
                if (A < GMAX)
                    return Math.Pow(Z, A - 1.0) * Math.Exp(-Z) / B / SpecialFunctions.Gamma(A);
                // A is at or above GMAX here, so Gamma(A) is obtained as exp(LogGamma(A)) instead.
                EZ = Math.Exp(SpecialFunctions.LogGamma(A));
                return Math.Pow(Z, A - 1.0) * Math.Exp(-Z) / B / EZ;
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Returns the regularized lower incomplete gamma P(A, x), with 0 for non-positive x.
        /// Dividing x by 1.0 leaves it unchanged.
        /// </summary>
        public static double PoissonCdf(double x, double A)
        {
            try
            {
                if (x <= 0.0) return 0.0;
                return RegularizedLowerGamma(A, x / 1.0);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Same as PoissonCdf but evaluates P(A, x/B), scaling x by B first.
        /// </summary>
        public static double ScaledPoissonCdf(double x, double A, double B)
        {
            try
            {
                if (x <= 0.0) return 0.0;
                return RegularizedLowerGamma(A, x / B);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Evaluates the continued fraction for the upper incomplete gamma through a three-term
        /// recurrence on numerators p and denominators q. The convergent p/q is compared with the
        /// previous one until the relative change is within tolerance. If 10000 steps pass without
        /// convergence it returns 0, which makes RegularizedLowerGamma return exactly 1.
        /// </summary>
        private static double GammaContinuedFraction(double A, double x)
        {
            double tiny = double.Epsilon;
            double big = 1.0 / tiny;
            double step = 0.0;
            double factor = 0.0;
            double an = 1.0 - A;
            double bn = x + 2.0 - A;
            double pCurrent = 0.0;
            double pPrevious = x + 1.0;
            double pOlder = 1.0;
            double qCurrent = 1.0;
            double qPrevious = bn * x;
            double qOlder = x;
            double result = pPrevious / qPrevious;
            bool converged = false;
            double next = 0.0;

            while (true)
            {
                step++;
                an++;
                factor = an * step;
                bn += 2.0;
                pCurrent = pPrevious * bn - pOlder * factor;
                qCurrent = qPrevious * bn - qOlder * factor;
                // A zero denominator skips this step's convergent, leaving result and converged as
                // they were.
                if (qCurrent != 0.0)
                {
                    next = pCurrent / qCurrent;
                    converged = Math.Abs((result - next) / next) <= tolerance;
                    result = next;
                }

                pOlder = pPrevious;
                pPrevious = pCurrent;
                qOlder = qPrevious;
                qPrevious = qCurrent;

                // All four terms are multiplied by the same factor, so the ratio p/q is unchanged.
                if (Math.Abs(pCurrent) > big)
                {
                    pOlder *= tiny;
                    pPrevious *= tiny;
                    qOlder *= tiny;
                    qPrevious *= tiny;
                }

                if (converged || !(step < 10000.0)) break;
            }
            if (!converged) return 0.0;
            return result;
        }

        /// <summary>
        /// Series sum over n of x^n / (A(A+1)…(A+n)); multiplying it by x^A·e^-x/Γ(A) gives P(A,
        /// x). Example: A 1 and x 0.5 give terms 1, 0.25, 0.0417, … summing to about 1.2974. Times
        /// the prefactor 0.3033, that is about 0.3935, which equals 1 − e^-0.5. Returns 0 if the
        /// series has not converged after 10000 terms.
        /// </summary>
        private static double GammaSeries(double A, double x)
        {
            double GEST = A, DIF = 1.0 / A, SUM = DIF;
            int I = 1;
            do
            {
                GEST = GEST + 1.0;
                DIF = DIF * x / GEST; SUM = SUM + DIF;
                I++;
            }
            while (!(DIF / SUM <= tolerance) && I <= 10000);
            if (I > 10000) return 0.0;
            return SUM;
        }

        /// <summary>
        /// Computes the prefactor x^A·e^-x/Γ(A) in logs. It then chooses the continued fraction,
        /// giving 1 − Q, when x &gt; A + 1, and the series otherwise. Example: A 3 and x 5 take the
        /// continued-fraction branch.
        /// </summary>
        private static double RegularizedLowerGamma(double A, double x)
        {
            double LNPRE = A * Math.Log(x) - x - SpecialFunctions.LogGamma(A);
            double PRE = Math.Exp(LNPRE);
            if (x > A + 1.0) return 1.0 - PRE * GammaContinuedFraction(A, x);
            return PRE * GammaSeries(A, x);
        }

        /// <summary>
        /// Gamma density or CDF with shape A and scale B, chosen by cumulative. Invalid parameters
        /// return NaN. The CDF is P(A, x/B), and x = 0 gives 0 on both paths.
        /// </summary>
        public static double GammaDistribution(double x, double A, double B, bool cumulative)
        {
            if (x < 0.0 || A <= 0.0 || !(B > 0.0)) return double.NaN;
            if (!cumulative) return GammaDensity(x, A, B);
            try
            {
                double res1;
                if (x <= 0.0)
                {
                    res1 = 0.0;
                }
                else
                {
                    res1 = RegularizedLowerGamma(A, x / B);
                }
                return res1;
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Checks that x is a probability and that A and B are positive, then delegates to
        /// SpecialFunctions.GammaInverse. An exception there returns 0 rather than NaN.
        /// </summary>
        public static double GammaQuantileHelper(double x, double A, double B)
        {
            if (x < 0.0 || x > 1.0 || A <= 0.0 || !(B > 0.0)) return double.NaN;
            double res1;
            try
            {
                res1 = SpecialFunctions.GammaInverse(x, A, B);
            }
            catch (Exception)
            {
                res1 = 0.0;
            }
            return res1;
        }

        /// <summary>
        /// Exponential distribution with rate si. so selects the CDF (true) or the density (false).
        /// Example: rate 2 at tot 0.5 gives a CDF of 1 − e^-1 ≈ 0.632 and a density of 2e^-1 ≈
        /// 0.736. Negative tot or non-positive rate gives NaN.
        /// </summary>
        public static double ExponentialDistribution(double tot, double si, bool so, out bool error)
        {
            error = true;
            if (tot < 0.0 || !(si > 0.0)) return double.NaN;
            double res = 0.0, res1;
            if (so)
            {
                try
                {
                    res = 1.0 - Math.Exp(-si * tot);
                    error = false;
                    res1 = res;
                }
                catch (Exception)
                {
                    return double.NaN;
                }
            }
            else
            {
                try
                {
                    res = si * Math.Exp(-si * tot);
                    error = false;
                    res1 = res;
                }
                catch (Exception)
                {
                    return double.NaN;
                }
            }
            return res1;
        }

        /// <summary>
        /// Binomial probability of tot successes in si trials with success chance so. The
        /// cumulative form adds the point probabilities from k = tot down to 0. Example: si 2, so
        /// 0.5, tot 1 gives 0.25 + 0.5 = 0.75 cumulatively and 0.5 as a point value.
        /// </summary>
        public static double BinomialDistribution(int tot, int si, double so, bool cumulative, out bool error)
        {
            error = true;
            if (tot < 0 || tot > si || so < 0.0 || !(so <= 1.0))
                return double.NaN;
            double res1 = 0.0, res;
            int TOT;
            if (cumulative)
            {
                try
                {
                    TOT = tot;
                    while (TOT >= 0)
                    {
                        res1 = res1 + SpecialFunctions.BinomialCoefficient(si, TOT) * Math.Pow(so, TOT) * Math.Pow(1.0 - so, si - TOT);
                        TOT = TOT - 1;
                    }
                    error = false;
                    res = res1;
                }
                catch (Exception)
                {
                    return double.NaN;
                }
            }
            else
            {
                try
                {
                    res1 = SpecialFunctions.BinomialCoefficient(si, tot) * Math.Pow(so, tot) * Math.Pow(1.0 - so, si - tot);
                    error = false;
                    res = res1;
                }
                catch (Exception)
                {
                    return double.NaN;
                }
            }
            return res;
        }

        /// <summary>
        /// Sorts both arrays in place, then counts how many X values fall in each bin bounded above
        /// by consecutive Y values. Bin i holds X values in (Y[i−1], Y[i]], and the extra last bin
        /// holds X values above the largest Y. Example: X {1, 2, 5} and Y {2, 4} give rows 2, 0, 1.
        /// so is always false.
        /// </summary>
        internal static double[][] PairwiseCountMatrix(double[] X, double[] Y, out bool so)
        {
            Array.Sort(X);
            Array.Sort(Y);
            double[][] obs = new double[Y.Length + 1][];
            for (int I = 0; I < obs.Length; I++) obs[I] = new double[1];
            int XORI = 0;
            for (int I = 0; I < Y.Length; I++)
            {
                // XORI only advances, so every X value is counted in exactly one bin; this relies
                // on both arrays being sorted.
                while (XORI < X.Length && X[XORI] <= Y[I])
                {
                    obs[I][0] = obs[I][0] + 1.0;
                    XORI = XORI + 1;
                }
            }
            obs[Y.Length][0] = X.Length - XORI;
            so = false;
            return obs;
        }

        /// <summary>
        /// Least-squares line through the known points, evaluated at x. Example: points (0, 1) and
        /// (1, 3) give slope 2 and intercept 1, so x = 2 predicts 5. Every knownX index up to
        /// knownY.Length must exist.
        /// </summary>
        internal static object LinearFitPrediction(double x, double[] knownY, double[] knownX)
        {
            double sX, sX2, sXY, sY;

            sX = 0.0; sX2 = 0.0; sXY = 0.0;
            sY = 0.0;
            for (int I = 0; I < knownY.Length; I++)
            {
                sX = sX + knownX[I];
                sX2 = sX2 + knownX[I] * knownX[I];
                sXY = sXY + knownX[I] * knownY[I];
                sY = sY + knownY[I];
            }
            // Q is n·Σx² − (Σx)². It is zero when all x are equal or there are no points, and that
            // case returns DivideByZero instead of a slope.
            double Q = knownY.Length * sX2 - sX * sX;
            if (Math.Abs(Q) < double.Epsilon) return ErrorValue.DivideByZero;
            double b1 = (knownY.Length * sXY - sX * sY) / Q;
            double b0 = (sY - b1 * sX) / knownY.Length;
            return b1 * x + b0;
        }

        internal static double Sum(double[] Z)
        {
            double tot = 0.0;
            for (int I = 0; I < Z.Length; I++) tot += Z[I];
            return tot;
        }
        /// <summary>
        /// An empty array gives DivideByZero; otherwise the result is a boxed double.
        /// </summary>
        internal static object Mean(double[] Z)
        {
            if (Z.Length == 0) return ErrorValue.DivideByZero;
            return Sum(Z) / Z.Length;
        }
        /// <summary>
        /// Returns 0 for an empty array, the same as Maximum.
        /// </summary>
        internal static double Minimum(double[] Z)
        {
            if (Z.Length == 0) return 0.0;
            double tot = Z[0];
            for (int I = 1; I < Z.Length; I++) if (Z[I] < tot) tot = Z[I];
            return tot;
        }
        internal static double Maximum(double[] Z)
        {
            if (Z.Length == 0) return 0.0;
            double tot = Z[0];
            for (int I = 1; I < Z.Length; I++) if (Z[I] > tot) tot = Z[I];
            return tot;
        }
        /// <summary>
        /// An empty array gives 0 rather than the empty-product value 1.
        /// </summary>
        internal static double Product(double[] Z)
        {
            if (Z.Length == 0) return 0.0;
            double tot = 1.0;
            for (int I = 0; I < Z.Length; I++) tot *= Z[I];
            return tot;
        }
        /// <summary>
        /// Sample standard deviation from one pass of sums: (n·Σz² − (Σz)²) / (n(n−1)). Example:
        /// {1, 2, 3} gives (42 − 36)/6 = 1. Fewer than two values give DivideByZero.
        /// </summary>
        internal static object SampleStdDev(double[] Z)
        {
            if (Z.Length < 2) return ErrorValue.DivideByZero;
            double Z2 = 0.0, Zsum = 0.0;
            for (int I = 0; I < Z.Length; I++)
            {
                Zsum = Zsum + Z[I]; Z2 = Z2 + Z[I] * Z[I];
            }
            return Math.Sqrt((Z.Length * Z2 - Zsum * Zsum) / (Z.Length * (Z.Length - 1)));
        }
        /// <summary>
        /// Same one-pass formula as SampleStdDev, without the square root.
        /// </summary>
        internal static object SampleVariance(double[] Z)
        {
            if (Z.Length < 2) return ErrorValue.DivideByZero;
            double Z2 = 0.0, Zsum = 0.0;
            for (int I = 0; I < Z.Length; I++)
            {
                Zsum = Zsum + Z[I]; Z2 = Z2 + Z[I] * Z[I];
            }
            return (Z.Length * Z2 - Zsum * Zsum) / (Z.Length * (Z.Length - 1));
        }
        /// <summary>
        /// Population form, dividing by n² instead of n(n−1). Example: {1, 2, 3} gives the square
        /// root of 6/9.
        /// </summary>
        internal static object PopulationStdDev(double[] Z)
        {
            if (Z.Length == 0) return ErrorValue.DivideByZero;
            double Z2 = 0.0, Zsum = 0.0;
            for (int I = 0; I < Z.Length; I++)
            {
                Zsum = Zsum + Z[I]; Z2 = Z2 + Z[I] * Z[I];
            }
            return Math.Sqrt((Z.Length * Z2 - Zsum * Zsum) / (Z.Length * Z.Length));
        }
        /// <summary>
        /// Population variance. Example: {1, 2, 3} gives 6/9 ≈ 0.667. An empty array gives
        /// DivideByZero.
        /// </summary>
        internal static object PopulationVariance(double[] Z)
        {
            if (Z.Length == 0) return ErrorValue.DivideByZero;
            double Z2 = 0.0, Zsum = 0.0;
            for (int I = 0; I < Z.Length; I++)
            {
                Zsum = Zsum + Z[I]; Z2 = Z2 + Z[I] * Z[I];
            }
            return (Z.Length * Z2 - Zsum * Zsum) / (Z.Length * Z.Length);
        }

        /// <summary>
        /// Weibull distribution with shape si and scale so. neu holds exp(−(x/so)^si), and both the
        /// CDF and the density are built from it. Example: shape 1, scale 2, tot 2 gives a CDF of 1
        /// − e^-1.
        /// </summary>
        internal static object WeibullDistribution(double tot, double si, double so, bool cumulative)
        {
            if (tot < 0.0 || si <= 0.0 || !(so > 0.0))
                return ErrorValue.Number;
            double neu = Math.Pow(tot / so, si);
            neu = Math.Exp(-neu);
            if (cumulative)
                return 1.0 - neu;
            else
                return si / Math.Pow(so, si) * Math.Pow(tot, si - 1.0) * neu;
        }

        /// <summary>
        /// Least-squares slope of Y on X. Empty input, unequal lengths, or all-equal X (a zero
        /// denominator, tested exactly) give NotAvailable.
        /// </summary>
        internal static object LinearRegressionSlope(double[] Y, double[] X)
        {
            double XY = 0.0, X2 = 0.0, sX = 0.0, sY = 0.0;
            int n;
            n = X.Length;
            if (X.Length == 0 || Y.Length == 0 || Y.Length != X.Length) 
                return ErrorValue.NotAvailable;
            for (int I = 0; I < n; I++)
            {
                XY += X[I] * Y[I]; X2 += X[I] * X[I];
                sX += X[I]; sY += Y[I];
            }
            if (n * X2 - sX * sX == 0.0) return ErrorValue.NotAvailable;
            double b = (n * XY - sX * sY) / (n * X2 - sX * sX);
            return b;
        }

        /// <summary>
        /// Binomial coefficient C(floor tot, floor si), computed as a falling factorial divided by
        /// si!. Example: (5, 2) gives 20/2 = 10.
        /// </summary>
        internal static double ChooseRatio(double tot, double si)
        {
            return FallingFactorial(tot, si) / FallingFactorial(si, si);
        }

        /// <summary>
        /// Product of si consecutive descending factors starting at tot, after both are floored.
        /// Example: (5, 2) gives 5·4 = 20. si ≤ 0 gives 1.
        /// </summary>
        internal static double FallingFactorial(double tot, double si)
        {
            double out1 = 1.0;
            tot = Math.Floor(tot); si = Math.Floor(si);
            for (double I = tot; I > tot - si; I--)
                out1 = out1 * I;
            return out1;
        }

        /// <summary>
        /// Standardizes tot by mean si and deviation so; a non-positive deviation returns Number.
        /// </summary>
        internal static object ZScore(double tot, double si, double so)
        {
            if (so <= 0.0) return ErrorValue.Number;
            return (tot - si) / so;
        }

        /// <summary>
        /// Number of ordered selections of si from tot, requiring 0 ≤ si ≤ tot. The values are
        /// floored inside FallingFactorial, so (5.7, 2.2) counts as (5, 2) and gives 20.
        /// </summary>
        internal static object Permutations(double tot, double si)
        {
            if (tot < 0.0 || si < 0.0 || !(tot >= si)) return ErrorValue.Number;
            double out1 = FallingFactorial(tot, si);
            return out1;
        }

        /// <summary>
        /// Builds centered sums of squares and cross-products, combines them, divides by n − 2 and
        /// takes the square root. The length check comes after the means, which is harmless because
        /// StridedMean of an empty array returns 0.
        /// </summary>
        internal static object RegressionStandardError(double[] x, double[] y)
        {
            double ssy = 0.0, ssx = 0.0, sre1 = 0.0;
            double res;
            double mx, my;

            mx = StridedMean(x, 1, x.Length);
            my = StridedMean(y, 1, y.Length);
            if (y.Length == 0 || x.Length == 0 || y.Length != x.Length)
            {
                return ErrorValue.NotAvailable;
            }
            for (int I = 0; I < y.Length; I++)
            {
                ssy = ssy + (y[I] - my) * (y[I] - my);
                ssx = ssx + (x[I] - mx) * (x[I] - mx);
                sre1 = sre1 + (y[I] - my) * (x[I] - mx);
            }
            res = ssx - sre1 * sre1 / ssy;
            res = res / (y.Length - 2);
            return Math.Sqrt(res);
        }

        /// <summary>
        /// Running mean of j elements read with stride r (indices 0, r, 2r, …), updated
        /// incrementally rather than from one large sum. Example: {2, 4, 9} with stride 1 gives 2,
        /// then 3, then 5. j = 0 returns 0.
        /// </summary>
        internal static double StridedMean(double[] arr, int r, int j)
        { 
            double mean = 0.0;
            for (int i = 0; i < j; i += 1) 
                mean += (arr[i * r] - mean) / (i + 1);
            return mean;
        }
        /// <summary>
        /// Reads X[0] without a check, so the array must not be empty.
        /// </summary>
        internal static double TotalSum(double[] X)
        {
            double X2 = X[0];
            for (int I = 1; I < X.Length; I++)
                X2 = X2 + X[I];
            return X2;
        }

        /// <summary>
        /// Sorts X in place. trimCount is floor(n·A), and half of it (rounded down) is taken from
        /// each end. Example: n 10 and A 0.25 give trimCount 2 and half 1. Those positions are set
        /// to zero, and the sum is divided by n − 2·half. A trimCount of 0 falls back to the plain
        /// mean.
        /// </summary>
        internal static object TrimmedMean(double[] X, double A)
        {
            if (A < 0.0 || !(A < 1.0)) return ErrorValue.Number;
            Array.Sort(X);
            double xyz = 0.0;
            int count = X.Length;
            int trimCount = (int)(X.Length * A);
            if (trimCount == 0) 
            {
                xyz = StridedMean(X, 1, X.Length);
                return xyz;
            }
            int half = trimCount / 2;
            for (int O = 0; O < half; O++)
            {
                X[O] = 0.0;
                X[count - 1 - O] = 0.0;
            }
            xyz = Sum(X) / (count - half * 2);
            return xyz;
        }
        /// <summary>
        /// Computes both means, obtains a slope from LinearRegressionSlope, and passes on its
        /// NotAvailable result unchanged.
        /// </summary>
        internal static object RegressionIntercept(double[] X, double[] Y)
        {
            double mx, my;

            mx = StridedMean(X, 1, X.Length);
            my = StridedMean(Y, 1, Y.Length);
            object R = LinearRegressionSlope(X, Y); 
            if (R.Equals(ErrorValue.NotAvailable)) return ErrorValue.NotAvailable;
            return mx - (double)R * my;
        }

        /// <summary>
        /// Sample excess kurtosis: n(n+1)/((n−1)(n−2)(n−3))·Σz⁴ − 3(n−1)²/((n−2)(n−3)), where z is
        /// standardized with the unbiased standard deviation. Fewer than four values, or zero
        /// spread, give DivideByZero.
        /// </summary>
        internal static object SampleKurtosis(double[] A)
        {
            int N = A.Length;
            if (N < 4) return ErrorValue.DivideByZero;
            double mean, SD, out1;

            mean = StridedMean(A, 1, N);
            SD = Math.Sqrt(UnbiasedVariance(A, 1, N)); 
            if (SD == 0.0) return ErrorValue.DivideByZero;
            out1 = 0.0;
            for (int I = 0; I < N; I++)
            {
                double standardized = (A[I] - mean) / SD;
                out1 = out1 + (standardized * standardized * standardized * standardized);
            }
            out1 = (double)(N * (N + 1)) / (double)((N - 1) * (N - 2) * (N - 3)) * out1 - (double)((double)(3 * ((N - 1) * (N - 1))) / (double)((N - 2) * (N - 3)));
            return out1;
        }

        /// <summary>
        /// Sample skewness: n/((n−1)(n−2))·Σz³, with z standardized by the unbiased standard
        /// deviation. Fewer than three values, or zero spread, give DivideByZero.
        /// </summary>
        internal static object SampleSkewness(double[] X)
        {
            int N;
            double mean, SD, K;
            N = X.Length;
            if (N < 3) return ErrorValue.DivideByZero;
            mean = StridedMean(X, 1, N);
            SD = Math.Sqrt(UnbiasedVariance(X, 1, N));
            if (SD == 0.0) return ErrorValue.DivideByZero;
            double out1;

            K = 0.0;
            for (int I = 0; I < N; I++)
            {
                double standardized = (X[I] - mean) / SD;
                K = K + (standardized * standardized * standardized);
            }
            out1 = (double)N / (double)((N - 1) * (N - 2)) * K;
            return out1; 
        }

        /// <summary>
        /// Variance with the n − 1 denominator, built from a running mean and a running mean square
        /// deviation. Example: {1, 2, 3} has mean 2 and mean square deviation 2/3, which the
        /// correction turns into 1.
        /// </summary>
        internal static double UnbiasedVariance(double[] arr, int r, int j)
        {
            double mean = StridedMean(arr, r, j);
            return CorrectedVariance(arr, r, j, mean);
        }

        /// <summary>
        /// Rescales the mean square deviation by j/(j−1); j = 1 divides by zero in doubles.
        /// </summary>
        internal static double CorrectedVariance(double[] arr, int r, int j, double K)
        {
            double variance = MeanSquaredDeviation(arr, r, j, K);
            return variance * ((double)j / (double)(j - 1));
        }

        /// <summary>
        /// Running mean of squared deviations from K, using the same incremental update as
        /// StridedMean.
        /// </summary>
        internal static double MeanSquaredDeviation(double[] arr, int r, int j, double K)
        {
            double variance = 0.0;
            for (int i = 0; i < j; i += 1)
            {
                double T = arr[i * r] - K;
                variance += (T * T - variance) / (i + 1);
            }
            return variance;
        }

        /// <summary>
        /// Adds the weights P whose X lies in [lower, upper], inclusive at both ends. Each weight
        /// must be in (0, 1] and their total at most 1. Example: X {1, 2, 3} with P {0.2, 0.3, 0.5}
        /// over [2, 3] gives 0.8.
        /// </summary>
        internal static object WeightedSumInRange(double[] X, double[] P, double lower, double upper)
        {
            int X1 = X.Length;
            int P1 = P.Length;
            double pr;
            if (X1 != P1)
                return ErrorValue.NotAvailable;
            pr = 0.0;
            for (int I = 0; I < P1; I++)
            {
                if (P[I] <= 0.0 || !(P[I] <= 1.0))
                    return ErrorValue.Number;
            }
            if (Sum(P) > 1.0)
                return ErrorValue.Number;
            for (int J = 0; J < X1; J++)
            {
                if (X[J] <= upper && X[J] >= lower)
                    pr = pr + P[J];
            }
            return pr;
        }

        /// <summary>
        /// Returns the weight of the first X exactly equal to value, or 0 if none matches. The
        /// validation rules are the same as WeightedSumInRange.
        /// </summary>
        internal static object WeightForValue(double[] X, double[] P, double value)
        {
            int X1 = X.Length;
            int P1 = P.Length;
            if (X1 != P1) return ErrorValue.NotAvailable;
            double pr = 0.0;
            for (int I = 0; I < P1; I++)
            {
                if (P[I] <= 0.0 || !(P[I] <= 1.0))
                    return ErrorValue.Number;
            }
            if (Sum(P) > 1.0)
                return ErrorValue.Number;
            for (int J = 0; J < X1; J++)
            {
                if (X[J] == value)
                {
                    pr = P[J];
                    break;
                }
            }
            return pr;
        }

        /// <summary>
        /// Log-normal quantile, exp(mu + sigma·Probit(p)). The p = 0 and p = 1 end points pass
        /// validation and go to Probit.
        /// </summary>
        internal static object LogNormalQuantile(double p, double mu, double sigma)
        {
            if (p < 0.0 || p > 1.0 || !(sigma > 0.0))
                return ErrorValue.Number;
            double ans = NormalMath.Probit(p);
            return Math.Exp(mu + sigma * ans);
        }

        /// <summary>
        /// Log-normal CDF: standardizes ln x with mu and sigma and applies the standard normal CDF.
        /// Non-positive x returns Number.
        /// </summary>
        internal static object LogNormalCdf(double x, double mu, double sigma)
        {
            if (x <= 0.0 || !(sigma > 0.0))
                return ErrorValue.Number;
            double z = (Math.Log(x) - mu) / sigma;
            return NormalMath.StandardNormalCdf(z);
        }

        /// <summary>
        /// Half-width of a normal confidence interval for a mean. Example: p 0.05 uses
        /// Probit(0.975) ≈ 1.96, so s 10 and n 25 give about 1.96·10/5 = 3.92.
        /// </summary>
        internal static object ConfidenceInterval(double p, double s, int n)
        {
            if (p <= 0.0 || p >= 1.0 || s <= 0.0 || n < 1)
                return ErrorValue.Number;
            double a = NormalMath.Probit(1.0 - p / 2.0);
            return a * s / Math.Sqrt(n);
        }

        /// <summary>
        /// Population covariance, dividing the centered cross-product sum by n. Example: x {1, 2,
        /// 3} and y {2, 4, 6} give (2 + 0 + 2)/3 = 4/3. Empty input gives DivideByZero; unequal
        /// lengths give NotAvailable.
        /// </summary>
        internal static object Covariance(double[] x, double[] y)
        {
            if (x.Length == 0 || y.Length == 0) return ErrorValue.DivideByZero;
            if (x.Length != y.Length) return ErrorValue.NotAvailable;
            double mean1, mean2, ssxy;

            mean1 = StridedMean(x, 1, x.Length);
            mean2 = StridedMean(y, 1, y.Length);
            ssxy = 0.0;
            for (int I = 0; I < x.Length; I++)
            {
                double x1 = x[I] - mean1;
                double y1 = y[I] - mean2;
                ssxy = ssxy + x1 * y1;
            }
            return ssxy / x.Length;
        }

        /// <summary>
        /// Smallest count k whose cumulative binomial probability reaches trg, found by adding
        /// point probabilities from 0 upward. Example: n 2, p 0.5, trg 0.7 gives 0.25 and then
        /// 0.75, so the result is 1. If rounding keeps the total below trg, the loop ends at n + 1
        /// and is clamped to n.
        /// </summary>
        internal static object BinomialQuantile(int n, double p, double trg)
        {
            int I;
            double total_p;
            bool err;
            if (n < 0 || p < 0.0 || p > 1.0 || trg < 0.0 || !(trg <= 1.0))
                return ErrorValue.Number;
            total_p = 0.0;
            for (I = 0; I <= n; I++)
            {
                total_p += BinomialDistribution(I, n, p, false, out err);
                if (total_p >= trg) break;
            }
            I = I > n ? n : I;
            return (double)I;
        }

        /// <summary>
        /// Mean absolute deviation about the mean. Example: {1, 2, 3} gives (1 + 0 + 1)/3.
        /// </summary>
        internal static object MeanAbsoluteDeviation(double[] x)
        {
            if (x.Length == 0) return ErrorValue.Number;
            object a1 = Mean(x);
            if (!(a1 is double))
                return ErrorValue.Number;
            double me = (double)a1;
            double mad = 0.0;
            for (int I = 0; I < x.Length; I++) mad += Math.Abs(x[I] - me);
            return mad / x.Length;
        }

        /// <summary>
        /// Sum of squared deviations from the running mean; an empty array gives 0.
        /// </summary>
        internal static object SumSquaredDeviations(double[] Z)
        {
            double Z2;
            int I;
            int N = Z.Length;
            double mean;

            mean = StridedMean(Z, 1, N);
            Z2 = 0.0;
            for (I = 0; I < N; I++)
            {
                double x = (Z[I] - mean) * (Z[I] - mean);
                Z2 += x;
            }
            return Z2;
        }

        /// <summary>
        /// Fisher transform, half of ln((1+r)/(1−r)). Example: r 0.5 gives 0.5·ln 3 ≈ 0.549. r must
        /// lie strictly inside (−1, 1).
        /// </summary>
        internal static object FisherZ(double r)
        {
            if (r <= -1.0 || !(r < 1.0))
                return ErrorValue.Number;
            double out1 = Math.Log((1.0 + r) / (1.0 - r));
            return out1 / 2.0;
        }

        /// <summary>
        /// Inverse of FisherZ, computed as (e^2r − 1)/(e^2r + 1).
        /// </summary>
        internal static object FisherZInverse(double r)
        {
            double out1 = (Math.Exp(2 * r) - 1.0) / (Math.Exp(2 * r) + 1.0);
            return out1;
        }

        /// <summary>
        /// Sums (observed − expected)²/expected over all cells and returns the chi-square CDF of
        /// that sum, not the sum itself. Degrees of freedom are (rows − 1)·(columns of the first
        /// row − 1), so a 2×2 table uses 1. A single row gives 0 degrees of freedom, for which
        /// ChiSquareCdf returns 0. A[0] must exist, and the error flag is discarded.
        /// </summary>
        internal static object ChiSquareStatistic(double[][] A, double[][] E)
        {
            int N;
            double A2, qui_res;
            int df;
            bool im;

            N = A.Length;
            if (N != E.Length) return ErrorValue.NotAvailable;
            A2 = 0.0; im = false;
            df = (N - 1) * (A[0].Length - 1);
            for (int I = 0; I < N; I++)
            {
                for (int J = 0; J < A[I].Length; J++)
                    A2 = A2 + ((A[I][J] - E[I][J]) * (A[I][J] - E[I][J]) / E[I][J]);
            }
            qui_res = ChiSquareCdf(A2, df, out im);
            return qui_res;
        }

        /// <summary>
        /// Negative input returns Number; anything else, including 0, is passed to
        /// SpecialFunctions.LogGamma.
        /// </summary>
        internal static object LogGamma(double tot)
        {
            if (tot < 0.0) return ErrorValue.Number;
            return SpecialFunctions.LogGamma(tot);
        }

        /// <summary>
        /// n divided by the sum of reciprocals. Example: {1, 2, 4} gives 3/1.75 ≈ 1.714. Any
        /// non-positive value returns Number.
        /// </summary>
        internal static object HarmonicMean(double[] values)
        {
            int n = values.Length;
            if (n <= 0) return ErrorValue.Number;
            double hmn = 0.0;
            int I;

            for (I = 0; I < n; I++)
            {
                if (values[I] > 0.0) hmn += 1.0 / values[I];
                else return ErrorValue.Number;
            }
            return (object)(n / hmn);
        }

        /// <summary>
        /// Probability of tot successes when drawing si items from am, of which so are successes:
        /// C(so, tot)·C(am−so, si−tot)/C(am, si). Example: am 10, so 4, si 3, tot 1 gives 4·15/120
        /// = 0.5. Range checks run before flooring.
        /// </summary>
        internal static object HypergeometricPmf(double tot, double si, double so, double am)
        {
            if (tot < 0.0 || tot > (si < so ? si : so) || si < 0.0 || si > am
                || so < 0.0 || so > am || !(am >= 0.0)) return ErrorValue.Number;

            tot = Math.Floor(tot);
            si = Math.Floor(si);
            so = Math.Floor(so);
            am = Math.Floor(am);
            double pr1 = ChooseRatio(so, tot) * ChooseRatio(am - so, si - tot) / ChooseRatio(am, si);
            return pr1;
        }

        /// <summary>
        /// Probability of tot failures before the si-th success. It starts from so^si and
        /// multiplies by (i+si)/(i+1)·q for each failure, which builds C(tot+si−1, tot)·q^tot.
        /// Example: tot 2, si 1, so 0.5 gives 0.5·0.5·0.5 = 0.125.
        /// </summary>
        internal static object NegativeBinomialPmf(double tot, double si, double so)
        {
            if (tot < 0.0 || si < 0.0 || so < 0.0 || !(so <= 1.0)) return ErrorValue.Number;

            double q = 1.0 - so;
            double out1 = Math.Pow(so, si);
            for (double I = 0.0; I < tot; I++)
                out1 *= (I + si) / (I + 1.0) * q;
            return out1;
        }

        /// <summary>
        /// Sorts Y in place and returns where tot falls among the data as a fraction of N − 1,
        /// truncated to si decimal places. An exact match uses the index of the first equal value.
        /// Otherwise it interpolates between its neighbours. Example: Y {1, 2, 4, 5} and tot 3 give
        /// OBS 1 and (1 + 1/2)/3 = 0.5. Values outside the data range give NotAvailable.
        /// </summary>
        internal static object Percentile(double[] Y, double tot, double si)
        {
            if (si < 1.0) return ErrorValue.Number;

            int J, OBS;
            bool exactMatch;
            double p;
            int N;

            J = 0; OBS = -1; exactMatch = false; p = 0.0; N = Y.Length;
            Array.Sort(Y);
            for (J = 0; J < N; J++)
            {
                if (Y[J] < tot)
                {
                    OBS++;
                }
                else if (Y[J] == tot)
                {
                    exactMatch = true;
                    break;
                }
            }
            if (!exactMatch && (OBS < 0 || OBS >= N - 1)) return ErrorValue.NotAvailable;
            if (exactMatch)
                p = (double)J / (double)(N - 1);
            else
                p = (OBS + (tot - Y[OBS]) / (Y[OBS + 1] - Y[OBS])) / (N - 1);
            // Truncates rather than rounds. Example: p 2/3 with si 3 gives 0.666.
            double pw = Math.Pow(10, si);
            return (int)(pw * p) / pw;
        }

        /// <summary>
        /// Percentile with three decimal places.
        /// </summary>
        internal static object PercentRank(double[] Y, double tot)
        {
            return Percentile(Y, tot, 3.0);
        }

        /// <summary>
        /// One-sided upper-tail p-value of the sample mean against tot, using the supplied standard
        /// deviation si.
        /// </summary>
        internal static object ZTestPValue(double[] Y, double tot, double si)
        {
            if (Y.Length == 0) return ErrorValue.NotAvailable;
            double x_mean = StridedMean(Y, 1, Y.Length); 
            double Z = (x_mean - tot) / (si / Math.Sqrt(Y.Length)); 
            double pr = 1.0 - NormalMath.StandardNormalCdf(Z);
            return pr;
        }

        /// <summary>
        /// Same upper-tail test, but the standard error comes from the unbiased sample variance.
        /// </summary>
        internal static object OneSampleZTestPValue(double[] Y, double tot)
        {
            if (Y.Length == 0) return ErrorValue.NotAvailable;
            double mean1 = StridedMean(Y, 1, Y.Length); 
            double va = UnbiasedVariance(Y, 1, Y.Length);       
            double Z = (mean1 - tot) / Math.Sqrt(va / Y.Length); 
            double pr = 1.0 - NormalMath.StandardNormalCdf(Z);
            return pr;
        }

        /// <summary>
        /// Adapter that makes RombergIntegrator integrate the Student-t density for a fixed number
        /// of degrees of freedom.
        /// </summary>
        private class TDensityFunction : RombergIntegrator
        {
            private double degreesOfFreedom;

            public TDensityFunction(double ni)
            {
                degreesOfFreedom = ni;
            }

            public override double Integrand(double x)
            {
                return DistributionFunctions.StudentTDensity(x, degreesOfFreedom);
            }
        }

        /// <summary>
        /// Root-solver adapter for StudentTQuantile. It reports the two-tailed probability minus
        /// the CurrentValue target in y[0] and its derivative, −2 times the density, in y[1].
        /// </summary>
        private class StudentTRootFunction : RootSolver
        {
            private double degreesOfFreedom;

            public StudentTRootFunction(double ni)
            {
                degreesOfFreedom = ni;
            }

            protected override void EvaluateWithDerivative(double x, double[] y)
            {
                bool bA = true;
                y[0] = DistributionFunctions.TwoTailedTProbability(x, degreesOfFreedom, 2, out bA) - CurrentValue;
                y[1] = -2.0 * DistributionFunctions.StudentTDensity(x, degreesOfFreedom);
            }
        }

        /// <summary>
        /// Supplies the raw chi-square CDF to the solver; unlike the other two adapters, it does
        /// not subtract CurrentValue.
        /// </summary>
        private class ChiSquareRootFunction : RootSolver
        {
            private double degreesOfFreedom;

            public ChiSquareRootFunction(double ni)
            {
                degreesOfFreedom = ni;
            }

            protected override double Evaluate(double x)
            {
                bool bA = true;
                return DistributionFunctions.ChiSquareCdf(x, degreesOfFreedom, out bA);
            }
        }

        /// <summary>
        /// Root-solver adapter for FQuantile. It reports the upper-tail F probability minus
        /// CurrentValue in y[0] and the negated F density in y[1], since that tail falls as x
        /// grows.
        /// </summary>
        private class FRootFunction : RootSolver
        {
            private double numeratorDegrees;
            private double denominatorDegrees;

            public FRootFunction(double si, double so)
            {
                numeratorDegrees = si;
                denominatorDegrees = so;
            }

            protected override void EvaluateWithDerivative(double x, double[] y)
            {
                bool bA = true;
                y[0] = DistributionFunctions.FCdf(x, numeratorDegrees, denominatorDegrees, out bA) - CurrentValue;
                y[1] = -DistributionFunctions.FDensity(x, numeratorDegrees, denominatorDegrees);
            }
        }
    }
}
