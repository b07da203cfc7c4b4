/*
 * Solves by Newton iteration inherited from NewtonSolver for the x where rate + Σ
 * cashFlow[i]/(1+x)^(i+1) is zero. SolveRate must store the fields before FindRoot, because Value
 * and Derivative read them.
 */
using bcm;
using RootFinding;

namespace Analytics.Numerics
{
	internal class SeriesSolver : NewtonSolver
	{
		double rate=0;
		double[] cashFlow=null;
		public override double Derivative(double x)
		{
			double ans = 0.0;
			double denom = (1.0+x)*(1.0+x);
			for (int i=0;i<cashFlow.Length;i++)
			{
				ans -= (i+1)*cashFlow[i]/denom;
				denom *= (1.0+x);
			}
			return ans;
		}
		public override double Value(double x)
		{
			double ans = rate;
			double denom = 1.0+x;
			for (int i=0;i<cashFlow.Length;i++)
			{
				ans += cashFlow[i]/denom;
				denom *= (1.0+x);
			}
			return ans;
		}
		internal object SolveRate(double rate,double[] cashflow,double initialGuess)
		{
			this.rate = rate;
			this.cashFlow = cashflow;

			// This sum equals Value(0), so when it is zero, 0 is already a root; rate −100 with
			// {110} gives 10, and the root is 0.1.
			double count = rate;
			for(int i=0;i<cashflow.Length;i++)
				count+=cashflow[i];
			if(count==0)
				return 0d;
			if(count>0 && initialGuess<0)
				initialGuess=0.1;
			double result = 0;
			int flag=1;
			result = FindRoot(initialGuess,1e-5,60,out flag);
			// Flag 2 triggers one retry from half the guess; only flag 0 with a result of at least
			// −1 is returned.
			if(flag==2)
				result = FindRoot(initialGuess/2,1e-5,60,out flag);
			if(flag==0)
			{
				if(result+1<0)
					return ErrorValue.Num;
				return result;
			}
			else
				return ErrorValue.Num;
		}
	}
}
