/*
 * Three independent groups of helpers live here: static tests on a formula node tree, a rate
 * solver for dated cash flows, and normal-distribution math. The formula tests decide their answer
 * from a node's first data bytes, its parent's kind and name, and its position among the parent's
 * children. YieldSolver keeps the cash flows and dates in fields that CalculateYield sets, so
 * Price and Derivative read valid data only after that call. NormalMath is stateless: its public
 * functions reach HalfCdf and Density, which in turn rely on Fn_floor and Fn_evalpoly.
 */
using System;
using System.Collections;
using App.Charting.Expressions;
using Config2;
using Evaluation2;
using vk;

namespace Formulas6 {
    internal class FormulaReferences
    {
        public FormulaReferences() { }

        /// <summary>
        /// Returns true for a null or parentless node; otherwise the result depends on the node's
        /// leading bytes and on where it sits under its parent, and one case recurses one level up
        /// with checkParent forced on.
        /// </summary>
        internal static bool IsCircular(FormulaNode expr, bool checkParent)
        {
            bool ret = false;
            if (expr == null || expr.GetParent() == null)
            {
                return true;
            }
            // With checkParent false, the node's own bytes decide whether the parent must be
            // examined at all; if none match, the method returns false.
            if (!checkParent)
            {
                // Reads GetData()[0], and for code 24 also [1], so the data needs enough bytes for
                // the case taken.
                byte code = expr.GetData()[0];
                switch (code)
                {
                    case 69:
                    case 77:
                    case 89:
                    case 91:
                        checkParent = true;
                        break;
                    case 24:
                        if (expr.GetData()[1] == 7)
                        {
                            checkParent = true;
                        }
                        break;
                    default:
                        // When no code matched, two parent-name cases can still settle the answer
                        // before the general parent check.
                        switch (expr.GetParent().GetNodeKind())
                        {
                            case NodeKind.Function:
                            case NodeKind.MethodCall:
                            case NodeKind.Operator:
                                string callName = expr.GetParent().GetName();
                                if (callName == null)
                                {
                                    break;
                                }
                                if (callName == FeatureFlags.atbh(520604))
                                {
                                    if (expr.GetParent().GetChildren()[0] != expr)
                                    {
                                        // For a child other than the first, the question moves to
                                        // the parent, judged against the grandparent with
                                        // checkParent true.
                                        return IsCircular(expr.GetParent(), true);
                                    }
                                }
                                else if (callName == FeatureFlags.atbh(520612) && expr.GetParent().GetChildren()[2] == expr)
                                {
                                    // A node in the third child slot of this call returns true at
                                    // once; GetChildren()[2] assumes the parent has at least three
                                    // children.
                                    return true;
                                }
                                break;
                        }
                        break;
                }
            }
            if (!checkParent)
            {
                return ret;
            }
            // From here the result depends only on the parent's kind, its name and which child
            // slot expr occupies.
            FormulaNode parent = expr.GetParent();
            switch (parent.GetNodeKind())
            {
                case NodeKind.Function:
                case NodeKind.MethodCall:
                case NodeKind.Operator:
                    string parentName = parent.GetName();
                    if (parentName == null)
                    {
                        break;
                    }
                    if (parentName == FeatureFlags.atbh(520630) || parentName == FeatureFlags.atbh(520648))
                    {
                        ret = true;
                    }
                    else if (parentName == FeatureFlags.atbh(520666))
                    {
                        // Only the first child counts, and only when the parent's own first data
                        // byte is 34.
                        if (parent.GetChildren()[0] == expr && parent.GetData()[0] == 34)
                        {
                            ret = true;
                        }
                    }
                    else if (parentName == FeatureFlags.atbh(520674) || parentName == FeatureFlags.atbh(520686))
                    {
                        if (parent.GetChildren()[0] == expr)
                        {
                            ret = true;
                        }
                    }
                    else if (parentName == FeatureFlags.atbh(520704) || parentName == FeatureFlags.atbh(520724))
                    {
                        // Only odd child positions match: with children [a, b, c, d], b and d give
                        // true, while a and c fall through to false.
                        for (int i = 0; i < parent.GetChildren().Count; i++) if (parent.GetChildren()[i] == expr && i % 2 == 1) return true;
                    }
                    break;
                // Any node directly under a Parameter or Array parent gives true whatever its
                // bytes.
                case NodeKind.Parameter:
                case NodeKind.Array:
                    ret = true;
                    break;
                default:
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Returns a row/column pair for the cell fitted to the given bounds, or null when it
        /// cannot be fitted; row is compared with the page bounds and column with the row bounds.
        /// </summary>
        internal static int[] ClipToRange(Cell pageExpr, int startPage, int startRow, int endPage, int endRow)
        {
            int[] cep = new int[2];
            // A null cell is treated as position {0, 0}.
            if (pageExpr != null)
            {
                cep[0] = pageExpr.GetRow();
                cep[1] = pageExpr.GetColumn();
            }
            // A cell already inside the rectangle comes back unchanged.
            if (cep[0] >= startPage && cep[0] <= endPage && cep[1] >= startRow && cep[1] <= endRow)
            {
                return cep;
            }
            // With pages 3..3 and rows 2..5, cell (7, 4) becomes {3, 4}, while cell (7, 9) returns
            // null; with rows 2..2 as well, any cell gives {3, 2}.
            if (startPage == endPage)
            {
                if (startRow == endRow)
                {
                    cep[0] = startPage;
                    cep[1] = startRow;
                    return cep;
                }
                if (cep[1] >= startRow && cep[1] <= endRow)
                {
                    cep[0] = startPage;
                    return cep;
                }
            }
            else if (startRow == endRow)
            {
                // With a single row bound, a cell whose row lies in the page bounds keeps its row
                // and takes startRow as its column.
                if (cep[0] >= startPage && cep[0] <= endPage)
                {
                    cep[1] = startRow;
                    return cep;
                }
            }
            return null;
        }
        /// <summary>
        /// Walks the ancestors, not expr itself, and returns true at the first Function node with
        /// the matching name; expr must not be null.
        /// </summary>
        internal static bool IsInsideNamedRoot(FormulaNode expr)
        {
            while (expr.GetParent() != null)
            {
                expr = expr.GetParent();
                if (expr.GetNodeKind() == NodeKind.Function)
                {
                    string ppName = expr.GetName();
                    if (ppName != null && ppName == FeatureFlags.atbh(520756)) return true;
                }
            }
            return false;
        }
    }
}

namespace Solvers {
    /// <summary>
    /// The state set by CalculateYield is shared by SolveRate, Price and Derivative.
    /// </summary>
    internal class YieldSolver
    {
        /// <summary>
        /// Dates are whole day numbers; the fractional part is dropped before the day difference
        /// from dates[0] is divided by 365.
        /// </summary>
        private double[] dates;
        private double[] cashFlows;
        public YieldSolver() { }

        /// <summary>
        /// If the flows sum to zero, the rate is 0. Otherwise the guess is halved while Price has
        /// the opposite sign from the sum, and then Newton steps run until two rates differ by no
        /// more than tolerance.
        /// </summary>
        public double SolveRate(double rate, double tolerance, int maxIterations, out bool found)
        {
            double sum = 0;
            double previous = 0;
            double value = 0;
            for (int i = 0; i < cashFlows.Length; i++) sum += cashFlows[i];
            if (sum == 0)
            {
                found = true;
                return 0;
            }
            int attempts = 0;
            // This loop can use up every attempt without a sign match; Newton steps still start
            // from the last halved rate.
            while (attempts < maxIterations)
            {
                value = Price(rate);
                if (value == 0)
                {
                    found = true;
                    return rate;
                }
                if ((sum > 0 && value < 0) || (sum < 0 && value > 0))
                {
                    rate /= 2;
                    attempts++;
                }
                else
                {
                    break;
                }
            }
            found = false;
            for (int i = 0; i < maxIterations; i++)
            {
                previous = rate;
                // Newton step: with Price 0.2 and Derivative -4 at rate 0.1, the next rate is 0.1
                // - 0.2 / -4 = 0.15.
                rate = previous - Price(previous) / Derivative(previous);
                // The negated comparison also ends the loop when the step is NaN.
                if (!(Math.Abs(rate - previous) > tolerance))
                {
                    found = true;
                    break;
                }
            }
            return rate;
        }
        /// <summary>
        /// Derivative of Price with respect to the rate, using d/dL (1+L)^-y = -y(1+L)^(-y-1).
        /// </summary>
        public double Derivative(double L)
        {
            double ret = 0;
            double y = 0;
            L += 1d;
            for (int i = 0; i < cashFlows.Length; i++)
            {
                y = ((int)dates[i] - (int)dates[0]) / 365d;
                if (L >= 0d)
                {
                    // For 1 + L below zero, the power is taken of -(1 + L) and the sign follows
                    // the parity of the whole-year part of y, the same way Price does.
                    ret += -y * cashFlows[i] * Calc.MathOps.Power(L, -y - 1d);
                }
                else if ((int)y % 2 == 0) ret += -y * cashFlows[i] * Calc.MathOps.Power(-L, -y - 1d); else ret += y * cashFlows[i] * Calc.MathOps.Power(-L, -y - 1d);
            }
            return ret;
        }
        /// <summary>
        /// Net value of all flows discounted at rate L: each flow i is divided by (1+L) raised to
        /// its year offset from the first date.
        /// </summary>
        public double Price(double L)
        {
            double ret = 0;
            double y = 0;
            L += 1d;
            for (int i = 0; i < cashFlows.Length; i++)
            {
                y = ((int)dates[i] - (int)dates[0]) / 365d;
                // Example: with L = 0.1 and a flow of 110 dated 365 days after dates[0], the term
                // is 110 * 1.1^-1 = 100.
                if (L >= 0d)
                {
                    ret += cashFlows[i] * Calc.MathOps.Power(L, -y);
                }
                else if ((int)y % 2 == 0) ret += cashFlows[i] * Calc.MathOps.Power(-L, -y); else ret -= cashFlows[i] * Calc.MathOps.Power(-L, -y);
            }
            return ret;
        }
        /// <summary>
        /// Solves with guess g, tolerance 1e-8 and 100 iterations; on failure it retries once with
        /// guess 0.1 and, if that also fails, returns a string instead of a number.
        /// </summary>
        internal object CalculateYield(double[] cf, double[] nr, double g)
        {
            cashFlows = cf;
            dates = nr;
            bool w = false;
            double r = SolveRate(g, 1e-08, 100, out w);
            if (w) return r;

            // This check stops the retry from recursing forever once the guess is already 0.1.
            if (g == 0.1) return FeatureFlags.atbh(520780);
            return CalculateYield(cf, nr, 0.1);
        }
    }
}

namespace FinancialFunctions {
    internal class NormalMath
    {
        /// <summary>
        /// Inverse of the standard normal cumulative distribution, using rational approximations on
        /// a central band and on two tail ranges.
        /// </summary>
        public static double Probit(double x)
        {
            double fmc;
            // The central band covers x within 0.425 of 0.5, where the rational function is
            // evaluated in 0.180625 - fme².
            double fme = x - 0.5;
            if (Math.Abs(fme) <= 0.425)
            {
                double fme2 = 0.180625 - fme * fme;
                fmc = fme * (((((((fme2 * 2509.0809287301227 + 33430.57558358813) * fme2 + 67265.7709270087) * fme2 + 45921.95393154987) * fme2 + 13731.69376550946) * fme2 + 1971.5909503065513) * fme2 + 133.14166789178438) * fme2 + 3.3871328727963665) / (((((((fme2 * 5226.495278852854 + 28729.085735721943) * fme2 + 39307.89580009271) * fme2 + 21213.794301586597) * fme2 + 5394.196021424751) * fme2 + 687.1870074920579) * fme2 + 42.31333070160091) * fme2 + 1);
                return fmc;
            }
            double fmf;
            // Tails use the smaller of x and 1 - x, so both tails share one formula; x of exactly
            // 0 or 1 takes the log of 0.
            if (fme > 0) fmf = 1 - x; else fmf = x;
            fmf = Math.Sqrt(-Math.Log(fmf));
            // The transformed value picks one coefficient set up to 5 and another beyond it.
            if (fmf <= 5)
            {
                fmf += -1.6;
                fmc = (((((((fmf * 0.0007745450142783414 + 0.022723844989269184) * fmf + 0.2417807251774506) * fmf + 1.2704582524523684) * fmf + 3.6478483247632045) * fmf + 5.769497221460691) * fmf + 4.630337846156546) * fmf + 1.4234371107496835) / (((((((fmf * 1.0507500716444169e-09 + 0.0005475938084995345) * fmf + 0.015198666563616457) * fmf + 0.14810397642748008) * fmf + 0.6897673349851) * fmf + 1.6763848301838038) * fmf + 2.053191626637759) * fmf + 1);
            }
            else
            {
                fmf += -5;
                fmc = (((((((fmf * 2.0103343992922881e-07 + 2.7115555687434876e-05) * fmf + 0.0012426609473880784) * fmf + 0.026532189526576124) * fmf + 0.29656057182850487) * fmf + 1.7848265399172913) * fmf + 5.463784911164114) * fmf + 6.657904643501103) / (((((((fmf * 2.0442631033899397e-15 + 1.421511758316446e-07) * fmf + 1.8463183175100548e-05) * fmf + 0.0007868691311456133) * fmf + 0.014875361290850615) * fmf + 0.1369298809227358) * fmf + 0.599832206555888) * fmf + 1);
            }
            // The lower tail is the mirror of the upper tail, so only the sign changes.
            if (fme < 0) fmc = -fmc;
            return fmc;
        }
        /// <summary>
        /// Scales the standard quantile: x = 0.5, mu = 10, sigma = 2 gives 0 * 2 + 10 = 10.
        /// </summary>
        public static double NormalQuantile(double x, double mu, double sigma) => Probit(x) * sigma + mu;
        /// <summary>
        /// Given x and the mean and standard deviation, computes the normal density, or the cumulative probability when cumulative is set
        /// </summary>
        public static double NormalValue(double x, double mu, double sigma, bool cumulative) => cumulative == false ? (Density((x - mu) / sigma) / sigma) : (0.5 + HalfCdf((x - mu) / sigma));
        /// <summary>
        /// HalfCdf gives the signed area between 0 and x, so adding 0.5 yields the cumulative
        /// probability.
        /// </summary>
        public static double StandardNormalCdf(double x) => 0.5 + HalfCdf(x);
        /// <summary>
        /// Calculates the present value of dated cash flows
        /// </summary>
        public static double DiscountedSum(double r, ArrayList g1lstl, ArrayList o4hrzlstl)
        {
            // Both lists must hold boxed doubles, or the casts throw; an empty date list fails on
            // index 0.
            int numFlows = g1lstl.Count;
            double y = 0;
            double yz = (double)o4hrzlstl[0]; // First day
            // Turns the rate into the growth factor 1 + r before it is used as the base.
            r++;
            // Unlike Price, fractional days are kept here, since date offsets are not truncated to
            // integers.
            for (int i = 0; i < numFlows; i++) y += (double)g1lstl[i] / Math.Pow(r, ((double)o4hrzlstl[i] - yz) / 365d);
            return y;
        }
        /// <summary>
        /// Standard normal density at z; NormalValue divides it by sigma for a scaled distribution.
        /// </summary>
        private static double Density(double z) => 0.3989422804014327 * Math.Exp(-(z * z) / 2d);
        /// <summary>
        /// Returns the signed area under the standard normal curve from 0 to x, chosen by which
        /// whole-number band of |x| it falls in.
        /// </summary>
        private static double HalfCdf(double x)
        {
            double y2;
            double[] q = { 0.3989422804014327, -0.06649038006690546, 0.00997355701003582, -0.00118732821548045, 0.00011543468761616, -9.4446562595e-06, 6.6596935163e-07, -4.122667415e-08, 2.27352982e-09, 1.1301172e-10, 5.11243e-12, -2.1218e-13 };
            double[] n = { 0.4772498680518208, 0.05399096651318805, -0.05399096651318805, 0.02699548325659403, -0.00449924720943234, -0.00224962360471617, 0.0013497741628297, -0.0001178374269137, -0.00011515930357476, 3.704737285544e-05, 2.82690796889e-06, -3.54513195524e-06, 3.7669563126e-07, 1.9202407921e-07, -5.22690859e-08, -4.91799345e-09, 3.66377919e-09, -1.5981997e-10, -1.7381238e-10, 2.624031e-11, 5.60919e-12, -1.72127e-12, -8.634e-14, 7.894e-14 };
            double[] r = { 0.4999683287581669, 0.00013383022576489, -0.00026766045152977, 0.00033457556441221, -0.00028996548915725, 0.00018178605666397, -8.252863922168e-05, 2.551802519049e-05, -3.91665839292e-06, -7.4018205222e-07, 6.4422023359e-07, -1.737015534e-07, 9.09595465e-09, 9.44943118e-09, -3.29957075e-09, 2.9492075e-10, 1.1874477e-10, -4.420396e-11, 3.61422e-12, 1.43638e-12, -4.5848e-13 };
            double[] s = { -1, 1, -3, 15, -105 };
            double z = Math.Abs(x);
            // A value just below an integer rounds up here (see Fn_floor), so it lands in the next
            // band.
            double floorZs = (short)Fn_floor(z);

            y2 = 0;
            // Below 1 the series runs in z² times z; bands 1–2 and 3–4 are centred on 2 and 4;
            // from 5 up, an asymptotic tail term is combined with 0.5.
            if (floorZs == 0)
            {
                y2 = Fn_evalpoly(q, 11, z * z) * z;
            }
            else if (floorZs >= 1 && floorZs <= 2)
                y2 = Fn_evalpoly(n, 23, z - 2);
            else if (floorZs >= 3 && floorZs <= 4)
                y2 = Fn_evalpoly(r, 20, z - 4);
            else
                y2 = 0.5 + Density(z) * Fn_evalpoly(s, 4, 1 / (z * z)) / z;
            if (x < 0) return -y2; else return y2;
        }
        /// <summary>
        /// Rounds down, but snaps values within relative rounding error below an integer up to it:
        /// 2.9999999999999996 gives 3, not 2.
        /// </summary>
        private static double Fn_floor(double x)
        {
            double y = Math.Floor(x);
            if (Ker_is0(x - 1, y) && !Ker_is0(x, y)) return y + 1;
            return y;
        }
        private static bool Ker_is0(double a, double b)
        {
            if (a == b) return true;
            double w = a - b;
            // Relative closeness test: the gap must be under about 16 machine epsilons of |a|, so
            // a = 0 with b ≠ 0 is never close.
            return (w < 0 ? -w : w) < (a < 0 ? -a : a) * 3.552713678800501E-15;
        }
        /// <summary>
        /// Horner evaluation of a polynomial of degree n, with p[0] the constant term; p must hold
        /// at least n + 1 coefficients.
        /// </summary>
        private static double Fn_evalpoly(double[] p, int n, double x)
        {
            double y = p[n]; // HighOrderCf
            for (int i = n - 1; i >= 0; i--) y = p[i] + (y * x);
            return y;
        }
        public NormalMath() { }
    }
}
