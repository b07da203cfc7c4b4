/*
 * Solves for the interest rate at which the time-value-of-money equation balances, using the
 * Newton solver it derives from. Solve stores the periods, payment, present value, future value
 * and payment type in fields. Value and Derivative then read those fields on every iteration.
 */
namespace Workbook.Financial
{
    using Config2;
    using RootFinding;
    using System;

    internal class FinancialCalculator : NewtonSolver
    {
        private double periods;
        private double presentValue;
        private double payment;
        private double futureValue;
        private double paymentType;

        public override double Value(double rate)
        {
            double growth = Math.Pow(1.0 + rate, this.periods);
            // Computes pv·(1+r)^n + pmt·(1+r·type)·((1+r)^n−1)/r + fv. With n 1, pv −100, pmt 0
            // and fv 110, this is zero at r 0.1.
            return (((this.presentValue * growth) + (((this.payment * (1.0 + (rate * this.paymentType))) * (growth - 1.0)) / rate)) + this.futureValue);
        }

        public override double Derivative(double rate)
        {
            double growth = Math.Pow(1.0 + rate, this.periods - 1.0);
            double term = this.payment / (rate * rate);
            // The analytic derivative of Value with respect to rate, with the factor (1+r)^(n−1)
            // taken out.
            double factor = (((this.periods * this.presentValue) + ((this.periods * this.payment) * (this.paymentType + (1.0 / rate)))) - (this.payment / rate)) - term;
            return ((factor * growth) + term);
        }

        internal object Solve(double periods, double payment, double presentValue, double futureValue, double paymentType, double guess)
        {
            int status;
            this.paymentType = paymentType;
            this.periods = periods;
            this.payment = payment;
            this.presentValue = presentValue;
            this.futureValue = futureValue;
            // Uses a tolerance of 1E-07 and at most 20 iterations. A nonzero status returns a
            // fixed string from FeatureFlags instead of a number.
            object result = this.FindRoot(guess, 1E-07, 20, out status);
            if (status == 0)
            {
                return result;
            }
            return FeatureFlags.atbh(564632);
        }
    }
}
