/*
 * Integrates the abstract Integrand over [lower, upper] by Romberg's method. It takes trapezoid
 * estimates on steps halved each time and refines each one by Richardson extrapolation. It stops
 * when two successive values agree within the absolute tolerance or after 13 refinements.
 */
using System;

namespace Numerics.Integration
{
    internal abstract class RombergIntegrator
    {
        public abstract double Integrand(double x);

        public RombergIntegrator()
        {
        }

        public double Integrate(double lower, double upper, double tolerance)
        {
            double result = 0.0;
            // Holds the latest row of the extrapolation table; 14 slots cover the starting
            // trapezoid plus 13 refinement levels.
            double[] estimates = new double[14];
            double step = upper - lower;
            estimates[0] = step * (Integrand(lower) + Integrand(upper)) / 2.0;
            int level = 1;
            int intervals = 1;
            // This condition is true for every tolerance, so the loop ends only at its break
            // statements.
            while (!(tolerance + 1.0 < tolerance))
            {
                if (level <= 13)
                {
                    double sum = 0.0;
                    for (int i = 0; i <= intervals - 1; i++)
                    {
                        double x = lower + (i + 0.5) * step;
                        sum += Integrand(x);
                    }
                    // Halving the step adds the midpoints of the current panels: T_new = (T_old +
                    // step * sum) / 2. On the first pass there is one panel, with its midpoint at
                    // lower + step / 2.
                    sum = (estimates[0] + step * sum) / 2.0;
                    double factor = 1.0;
                    for (int i = 1; i <= level; i++)
                    {
                        factor = 4.0 * factor;
                        // The factor runs 4, 16, 64 and so on; at level 1 this gives (4 * T1 - T0)
                        // / 3, which is Simpson's rule.
                        result = (factor * sum - estimates[i - 1]) / (factor - 1.0);
                        estimates[i - 1] = sum;
                        sum = result;
                    }
                    if (Math.Abs(result - estimates[level - 1]) < tolerance)
                    {
                        break;
                    }
                    level++;
                    estimates[level - 1] = result;
                    intervals += intervals;
                    step /= 2.0;
                    continue;
                }
                // Past level 13, the last extrapolation is returned with no sign that the
                // tolerance was missed.
                break;
            }
            return result;
        }
    }
}
