/*
 * Solves for the bond yield whose computed price matches a target price, using Newton iteration
 * from the base solver. Value returns price minus target for a trial yield, Derivative estimates
 * its slope numerically, and SolveYield starts FindRoot from a guess.
 */
using RootFinding;
using Finance;
using System;

namespace Finance2
{
	internal class YieldSolver : NewtonSolver
	{
		private DateTime settlement;

		private DateTime maturity;

		private double rate;

		private int frequency;

		private int basis;

		private int mode;

		private double targetPrice;

		private double step;

		public YieldSolver(DateTime settlementDate, DateTime maturityDate, double couponRate, int paymentFrequency, int dayBasis, int priceMode, double price, double derivativeStep)
		{
			settlement = settlementDate;
			maturity = maturityDate;
			rate = couponRate;
			frequency = paymentFrequency;
			basis = dayBasis;
			mode = priceMode;
			targetPrice = price;
			step = derivativeStep;
		}

		public override double Derivative(double yield)
		{
			// This is a central difference: with step 0.001 the slope is the price change between
			// yield + 0.001 and yield - 0.001, divided by 0.002.
			return (Value(yield + step) - Value(yield - step)) / (2.0 * step);
		}

		public override double Value(double yield)
		{
			return (double)FinancialFunctions2.BondPriceFromYield(settlement, maturity, rate, yield, frequency, basis, mode) - targetPrice;
		}

		internal object SolveYield(double guess)
		{
			int errorCode = 0;
			object result = FindRoot(guess, 1E-07, 20, out errorCode);
			if (errorCode == 0)
			{
				return result;
			}
			// A nonzero errorCode returns atbh(105722) in place of a root.
			return Config2.FeatureFlags.atbh(105722);
		}
	}
}
