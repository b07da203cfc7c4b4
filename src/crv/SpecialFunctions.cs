using System;

namespace crv
{
	/// <summary>
	/// The gamma and beta functions and their incomplete (regularized) forms, which the
	/// distribution functions are built on. Arguments outside a function's domain throw
	/// ArgumentException; the callers catch it and report an error value.
	/// </summary>
	internal static class SpecialFunctions
	{
		private const double Epsilon = 1e-15;

		private const int MaxIterations = 1000;

		/// <summary>Coefficients of the Lanczos approximation with g = 7.</summary>
		private static readonly double[] Lanczos = new double[]
		{
			0.99999999999980993, 676.5203681218851, -1259.1392167224028, 771.32342877765313,
			-176.61502916214059, 12.507343278686905, -0.13857109526572012, 9.9843695780195716e-6,
			1.5056327351493116e-7
		};

		/// <summary>
		/// The natural logarithm of |Γ(x)|. Poles (zero and the negative integers) throw.
		/// </summary>
		internal static double LogGamma(double x)
		{
			if (x <= 0.0 && Math.Floor(x) == x)
			{
				throw new ArgumentException("x");
			}
			if (x < 0.5)
			{
				// Reflection: Γ(x)Γ(1 − x) = π / sin(πx).
				return Math.Log(Math.PI / Math.Abs(Math.Sin(Math.PI * x))) - LogGamma(1.0 - x);
			}
			x -= 1.0;
			double sum = Lanczos[0];
			double t = x + 7.5;
			for (int i = 1; i < Lanczos.Length; i++)
			{
				sum += Lanczos[i] / (x + i);
			}
			return 0.5 * Math.Log(2.0 * Math.PI) + (x + 0.5) * Math.Log(t) - t + Math.Log(sum);
		}

		/// <summary>
		/// Γ(x), negative arguments included. Poles throw.
		/// </summary>
		internal static double Gamma(double x)
		{
			if (x <= 0.0 && Math.Floor(x) == x)
			{
				throw new ArgumentException("x");
			}
			if (x < 0.5)
			{
				return Math.PI / (Math.Sin(Math.PI * x) * Gamma(1.0 - x));
			}
			return Math.Exp(LogGamma(x));
		}

		/// <summary>
		/// B(a, b) = Γ(a)Γ(b) / Γ(a + b) for positive a and b.
		/// </summary>
		internal static double Beta(double a, double b)
		{
			if (a <= 0.0 || b <= 0.0)
			{
				throw new ArgumentException("a, b");
			}
			return Math.Exp(LogGamma(a) + LogGamma(b) - LogGamma(a + b));
		}

		/// <summary>
		/// The number of ways to choose k of n, 0 when k lies outside 0..n.
		/// </summary>
		internal static double BinomialCoefficient(int n, int k)
		{
			if (k < 0 || k > n)
			{
				return 0.0;
			}
			if (k > n - k)
			{
				k = n - k;
			}
			double result = 1.0;
			for (int i = 1; i <= k; i++)
			{
				result = result * (n - k + i) / i;
			}
			return Math.Round(result);
		}

		/// <summary>
		/// The regularized incomplete beta function I_x(a, b), the beta distribution function at x.
		/// </summary>
		internal static double IncompleteBeta(double x, double a, double b)
		{
			if (a <= 0.0 || b <= 0.0 || x < 0.0 || x > 1.0)
			{
				throw new ArgumentException("x, a, b");
			}
			if (x == 0.0 || x == 1.0)
			{
				return x;
			}
			double front = Math.Exp(LogGamma(a + b) - LogGamma(a) - LogGamma(b) + a * Math.Log(x) + b * Math.Log(1.0 - x));
			// The continued fraction converges fast below (a + 1) / (a + b + 2); above it the
			// symmetry I_x(a, b) = 1 − I_(1−x)(b, a) is used.
			if (x < (a + 1.0) / (a + b + 2.0))
			{
				return front * BetaContinuedFraction(x, a, b) / a;
			}
			return 1.0 - front * BetaContinuedFraction(1.0 - x, b, a) / b;
		}

		/// <summary>
		/// The continued fraction of the incomplete beta function, evaluated by Lentz's method.
		/// </summary>
		private static double BetaContinuedFraction(double x, double a, double b)
		{
			const double tiny = 1e-300;
			double c = 1.0;
			double d = 1.0 - (a + b) * x / (a + 1.0);
			if (Math.Abs(d) < tiny)
			{
				d = tiny;
			}
			d = 1.0 / d;
			double result = d;
			for (int m = 1; m <= MaxIterations; m++)
			{
				int m2 = 2 * m;
				double numerator = m * (b - m) * x / ((a + m2 - 1.0) * (a + m2));
				d = 1.0 + numerator * d;
				if (Math.Abs(d) < tiny)
				{
					d = tiny;
				}
				c = 1.0 + numerator / c;
				if (Math.Abs(c) < tiny)
				{
					c = tiny;
				}
				d = 1.0 / d;
				result *= d * c;
				numerator = -(a + m) * (a + b + m) * x / ((a + m2) * (a + m2 + 1.0));
				d = 1.0 + numerator * d;
				if (Math.Abs(d) < tiny)
				{
					d = tiny;
				}
				c = 1.0 + numerator / c;
				if (Math.Abs(c) < tiny)
				{
					c = tiny;
				}
				d = 1.0 / d;
				double step = d * c;
				result *= step;
				if (Math.Abs(step - 1.0) < Epsilon)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// The x in [0, 1] with I_x(a, b) = p: bisection narrowed by Newton steps.
		/// </summary>
		internal static double InverseIncompleteBeta(double p, double a, double b)
		{
			if (a <= 0.0 || b <= 0.0 || p < 0.0 || p > 1.0)
			{
				throw new ArgumentException("p, a, b");
			}
			if (p == 0.0 || p == 1.0)
			{
				return p;
			}
			double low = 0.0;
			double high = 1.0;
			double x = a / (a + b);
			double logBeta = LogGamma(a) + LogGamma(b) - LogGamma(a + b);
			for (int i = 0; i < MaxIterations; i++)
			{
				double error = IncompleteBeta(x, a, b) - p;
				if (Math.Abs(error) < Epsilon)
				{
					break;
				}
				if (error < 0.0)
				{
					low = x;
				}
				else
				{
					high = x;
				}
				double density = Math.Exp((a - 1.0) * Math.Log(x) + (b - 1.0) * Math.Log(1.0 - x) - logBeta);
				double next = x - error / density;
				// A Newton step that leaves the bracket is replaced by its midpoint.
				if (double.IsNaN(next) || next <= low || next >= high)
				{
					next = (low + high) / 2.0;
				}
				if (Math.Abs(next - x) < Epsilon * Math.Max(1.0, x))
				{
					x = next;
					break;
				}
				x = next;
			}
			return x;
		}

		/// <summary>
		/// The regularized upper incomplete gamma function Q(a, x) = 1 − P(a, x).
		/// </summary>
		internal static double IncompleteGammaComplement(double a, double x)
		{
			if (a <= 0.0 || x < 0.0)
			{
				throw new ArgumentException("a, x");
			}
			if (x == 0.0)
			{
				return 1.0;
			}
			if (x < a + 1.0)
			{
				return 1.0 - LowerGammaSeries(a, x);
			}
			return UpperGammaFraction(a, x);
		}

		/// <summary>
		/// P(a, x) by its power series, which converges quickly for x below a + 1.
		/// </summary>
		private static double LowerGammaSeries(double a, double x)
		{
			double term = 1.0 / a;
			double sum = term;
			double ap = a;
			for (int n = 0; n < MaxIterations; n++)
			{
				ap += 1.0;
				term *= x / ap;
				sum += term;
				if (Math.Abs(term) < Math.Abs(sum) * Epsilon)
				{
					break;
				}
			}
			return sum * Math.Exp(-x + a * Math.Log(x) - LogGamma(a));
		}

		/// <summary>
		/// Q(a, x) by its continued fraction (Lentz's method), for x at or above a + 1.
		/// </summary>
		private static double UpperGammaFraction(double a, double x)
		{
			const double tiny = 1e-300;
			double b = x + 1.0 - a;
			double c = 1.0 / tiny;
			double d = 1.0 / b;
			double h = d;
			for (int i = 1; i <= MaxIterations; i++)
			{
				double an = -i * (i - a);
				b += 2.0;
				d = an * d + b;
				if (Math.Abs(d) < tiny)
				{
					d = tiny;
				}
				c = b + an / c;
				if (Math.Abs(c) < tiny)
				{
					c = tiny;
				}
				d = 1.0 / d;
				double step = d * c;
				h *= step;
				if (Math.Abs(step - 1.0) < Epsilon)
				{
					break;
				}
			}
			return Math.Exp(-x + a * Math.Log(x) - LogGamma(a)) * h;
		}

		/// <summary>
		/// The quantile of the gamma distribution with shape alpha and scale beta: the x with
		/// P(alpha, x / beta) = p.
		/// </summary>
		internal static double GammaInverse(double p, double alpha, double beta)
		{
			if (p < 0.0 || p >= 1.0 || alpha <= 0.0 || beta <= 0.0)
			{
				throw new ArgumentException("p, alpha, beta");
			}
			if (p == 0.0)
			{
				return 0.0;
			}
			double low = 0.0;
			double high = Math.Max(1.0, alpha);
			// The upper end of the bracket is doubled until it lies above the quantile.
			while (1.0 - IncompleteGammaComplement(alpha, high) < p)
			{
				low = high;
				high *= 2.0;
			}
			double x = (low + high) / 2.0;
			double logGammaAlpha = LogGamma(alpha);
			for (int i = 0; i < MaxIterations; i++)
			{
				double error = 1.0 - IncompleteGammaComplement(alpha, x) - p;
				if (Math.Abs(error) < Epsilon)
				{
					break;
				}
				if (error < 0.0)
				{
					low = x;
				}
				else
				{
					high = x;
				}
				double density = Math.Exp((alpha - 1.0) * Math.Log(x) - x - logGammaAlpha);
				double next = x - error / density;
				if (double.IsNaN(next) || next <= low || next >= high)
				{
					next = (low + high) / 2.0;
				}
				if (Math.Abs(next - x) < Epsilon * Math.Max(1.0, x))
				{
					x = next;
					break;
				}
				x = next;
			}
			return x * beta;
		}
	}
}
