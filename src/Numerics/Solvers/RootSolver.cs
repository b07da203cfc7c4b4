/*
 * Finds roots of a function supplied by subclasses. SolveIterative is a Newton iteration driven by
 * EvaluateWithDerivative. SolveBracketed is a bisection driven by Evaluate that first slides its
 * bracket until it straddles the target. Each method uses only its own override; the base versions
 * return 0 or leave the array unchanged.
 */
using System;

namespace Numerics.Solvers
{
    internal abstract class RootSolver
    {
        internal double CurrentValue;
        protected virtual double Evaluate(double x)
        {
            return 0.0;
        }

        /// <summary>
        /// Overrides must put f(x) in values[0] and its derivative in values[1], because
        /// SolveIterative divides the first by the second.
        /// </summary>
        protected virtual void EvaluateWithDerivative(double x, double[] values)
        {
        }

        public RootSolver()
        {
        }

        /// <summary>
        /// Starts from root and stops when both the step and |f| fall below tolerance or when
        /// maxIterations steps are used, then writes the last iterate back. It returns true in
        /// every case; with maxIterations 0, root becomes 0.0.
        /// </summary>
        public bool SolveIterative(ref double root, int maxIterations, double tolerance)
        {
            double next = 0.0;
            double[] values = new double[2];
            int remaining = maxIterations;
            double current = root;
            EvaluateWithDerivative(current, values);
            double error = tolerance + 1.0;
            while (!(error < tolerance) && remaining != 0)
            {
                if (values[1] == 0.0)
                {
                    // A zero derivative is replaced by the largest double, which makes the step
                    // almost zero instead of dividing by zero.
                    values[1] = Math.Abs(double.MinValue);
                }
                next = current - values[0] / values[1];
                if (next <= 0.0)
                {
                    // Iterates are kept positive: any step to zero or below restarts at 0.1.
                    next = Math.Abs(0.1);
                }
                EvaluateWithDerivative(next, values);
                error = Math.Abs(next - current);
                double residual = Math.Abs(values[0]);
                if (residual > error)
                {
                    error = residual;
                }
                current = next;
                remaining--;
            }
            root = next;
            return true;
        }

        /// <summary>
        /// Treats f as decreasing, so when f(root) is above target the root lies higher. Returns
        /// false when the 300 counted steps, shared by the two shift loops and the bisection loop,
        /// are used up.
        /// </summary>
        public bool SolveBracketed(ref double root, double target, double lower, double upper)
        {
            double step = upper - lower;
            double precision = 1E-11;
            int maxIterations = 300;
            int iterations = 0;
            // While both ends are above target, the window slides up by its original width.
            while (Evaluate(lower) > target && Evaluate(upper) > target && iterations < maxIterations)
            {
                lower = upper;
                upper += step;
                iterations++;
            }
            // While both ends are below target, the window slides down by the same width, and
            // lower is clamped at 0.
            while (Evaluate(lower) < target && Evaluate(upper) < target && iterations < maxIterations)
            {
                upper = lower;
                lower -= step;
                iterations++;
                if (lower < 0.0)
                {
                    lower = 0.0;
                }
            }
            // Example: a bracket of [0, 10] ends once its width is at most 1e-10, which takes 37
            // halvings. If this loop does not run, root is left unchanged.
            while (!(Math.Abs(lower - upper) <= step * precision) && iterations < maxIterations)
            {
                root = (lower + upper) / 2.0;
                if (Evaluate(root) > target)
                {
                    lower = root;
                }
                else
                {
                    upper = root;
                }
                iterations++;
            }
            if (iterations == maxIterations)
            {
                return false;
            }
            return true;
        }
    }
}
