/*
 * Finds the day argument at which MultiPeriodBondYield, for fixed dates, face value and modes,
 * equals a given price, using Newton's method. NewtonSolver runs the iteration over abstract Value
 * and Derivative. EventTimeSolver supplies both, estimating the slope numerically, and SolveAt
 * turns a failed search into another result.
 */
using RootFinding;
using Finance;
using Config2;
using System;

namespace RootFinding
{
	internal abstract class NewtonSolver
	{
		public abstract double Value(double p0);

		public abstract double Derivative(double p0);

		public NewtonSolver()
		{
		}

		/// <summary>
		/// status is 0 when a step falls within eps, 1 when all iterations run out (the last
		/// iterate is still returned), and 2 when the derivative is zero or subnormal.
		/// </summary>
		public double FindRoot(double num, double eps, int times, out int status)
		{
			status = 1;
			for (int i = 0; i < times; i++)
			{
				double x_i = num;
				double num2 = Derivative(x_i);
				if (Math.Abs(num2) < double.Epsilon)
				{
					status = 2;
					break;
				}
				num = x_i - Value(x_i) / num2;
				if (Math.Abs(num - x_i) <= eps)
				{
					status = 0;
					break;
				}
			}
			return num;
		}
	}
}
namespace DateSolver
{
	internal class EventTimeSolver : NewtonSolver
	{
		private DateTime date_start;

		private DateTime date_buy;

		private DateTime date_expir;

		private DateTime date_sell;

		private double facevalue;

		private int mode1;

		private int mode2;

		private int mode3;

		private double price;

		private double step;

		public EventTimeSolver(DateTime date_start, DateTime date_buy, DateTime date_expir, DateTime date_sell, double facevalue, int mode1, int mode2, int mode3, double price, double dh)
		{
			this.date_start = date_start;
			this.date_buy = date_buy;
			this.date_expir = date_expir;
			this.date_sell = date_sell;
			this.facevalue = facevalue;
			this.mode1 = mode1;
			this.mode2 = mode2;
			this.mode3 = mode3;
			this.price = price;
			step = dh;
		}

		public override double Derivative(double day)
		{
			// A central difference costs two Value calls per slope, and step must be nonzero.
			return (Value(day + step) - Value(day - step)) / (2.0 * step);
		}

		public override double Value(double day)
		{
			return price - (double)FinancialFunctions2.MultiPeriodBondYield(date_start, date_buy, date_expir, date_sell, facevalue, day, mode1, mode2, mode3);
		}

		internal object SolveAt(double guess)
		{
			int status = 0;
			// This allows at most 20 iterations with a 1e-7 tolerance on step size. Statuses 1 and
			// 2 both take the branch below.
			object result = FindRoot(guess, 1E-07, 20, out status);
			if (status != 0)
			{
				return FeatureFlags.atbh(105708);
			}
			return result;
		}
	}
}
