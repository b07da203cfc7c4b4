/*
 * Exposes distribution, percentile and quartile calculations to formulas, turning numeric failures
 * into the Num error. Most methods forward to a routine in
 * Statistics.Distributions.DistributionFunctions and map a set out flag or a NaN result to #NUM.
 * PoissonDensity is computed locally. ComputeQuantile and ComputeQuartileValue share one path for
 * arrays: AssembleArrayVariables flattens and sorts the numeric cells, then InterpolatedPercentile
 * reads a linearly interpolated value from that sorted list.
 */
using System;
using apt;
using bcm;
using App.Formulas3;
using App.Spreadsheet3;
using Calc;
using StatisticsDistributions = Statistics.Distributions;

namespace Analytics.Distributions
{
	internal class DistributionFunctions
	{
		public static object BinomialCdf(int n, int x, double prob, bool oneTailed)
		{
            // The called method must assign the out flag, so this initial value never survives the
            // call. A true flag afterwards is turned into #NUM; every other wrapper here follows
            // the same pattern.
            bool check = true;
            object value = StatisticsDistributions.DistributionFunctions.BinomialDistribution(n, x, prob, oneTailed, out check);

            if (check)
				value = ErrorValue.Num;

			return value;
		}
		/// <summary>
		/// Forwards to ExponentialDistribution with the arguments in the same order.
		/// </summary>
		public static object GammaCdf(double n, double x, bool prob)
		{
            bool check = true;
			object oneTailed = StatisticsDistributions.DistributionFunctions.ExponentialDistribution(n, x, prob, out check);

			if (check)
				oneTailed = ErrorValue.Num;

			return oneTailed;
		}
		/// <summary>
		/// With cdf set, sums dexp^i/i! for i = 0..size and divides by e^dexp, building each power
		/// and factorial incrementally; for size 2 and dexp 1 that is (1 + 1 + 0.5)/e ≈ 0.920.
		/// Otherwise it returns dexp^size/(e^dexp·size!), which is 1/(2e) ≈ 0.184 for the same
		/// inputs.
		/// </summary>
		internal static double PoissonDensity(int size, double dexp, bool cdf)
		{
			if (cdf)
			{
				if (size == 0)
					return Math.Exp(-dexp);
				double fact = 1;
				double pow = 1;
				double num = 1;
				for (int i = 1; i <= size; i++)
				{
					fact *= i;
					pow *= dexp;
					num += (pow / fact);
				}
				return (num / Math.Exp(dexp));
			}
			else
			{
				// Starting from size and multiplying down to 2 yields size!, e.g. 3·2 = 6. Size 1
				// skips the loop and stays 1, and size 0 is set to 0! = 1 explicitly.
				double fact = size;
				if (size == 0)
					fact = 1;
				else
				{
					for (int i = size - 1; i > 1; i--)
						fact *= i;
				}
				return (MathOps.IntegerPower(dexp, size) / (Math.Exp(dexp) * fact));
			}
		}
		internal static object IntervalProbability(double x, double alpha, double beta, double lower, double upper)
		{
			// Any x outside [lower, upper], an upper not strictly above lower, or a non-positive
			// alpha or beta returns #NUM without calling the library.
			if (x >= lower && x <= upper && upper > lower && alpha > 0 && beta > 0)
			{
				bool check = true;
				object value = StatisticsDistributions.DistributionFunctions.ScaledBetaCdf(x, alpha, beta, lower, upper, out check);

				if (check)
					value = ErrorValue.Num;

				return value;
			}
			else
			{
				return ErrorValue.Num;
			}			
		}
		internal static object BoundedDensity(double asize, double distribution, double odds, double mu, double size)
		{
            bool check = true;
            object value = StatisticsDistributions.DistributionFunctions.ScaledBetaQuantile(asize, distribution, odds, mu, size, out check);

            if (check)
				value = ErrorValue.Num;

			return value;
		}
		/// <summary>
		/// This call has no out flag, so a NaN result is what becomes #NUM.
		/// </summary>
		internal static object ChiSquareQuantile(double x, double alpha, double beta, bool cumulative)
		{
			double result = StatisticsDistributions.DistributionFunctions.GammaDistribution(x, alpha, beta, cumulative);

			if (double.IsNaN(result))
				return ErrorValue.Num;

			return result;
		}
		internal static object WeibullQuantile(double probability, double alpha, double beta)
		{
			double result = StatisticsDistributions.DistributionFunctions.GammaQuantileHelper(probability, alpha, beta);

			if (double.IsNaN(result))
				return ErrorValue.Num;

			return result;
		}
		/// <summary>
		/// Size is truncated toward zero to a long before the call, so 4.9 is passed as 4. The
		/// wrappers below truncate their integer-like arguments the same way.
		/// </summary>
		internal static object NegativeBinomialCdf(double dexp, double size, int cdf)
		{
            bool check = true;
            object value = StatisticsDistributions.DistributionFunctions.TwoTailedTProbability(dexp, (long)size, cdf, out check);

            if (check)
				value = ErrorValue.Num;

			return value;
		}
		internal static object PoissonCdf(double mean, double confidence)
		{
            bool check = true;
            object value = StatisticsDistributions.DistributionFunctions.StudentTQuantile(mean, (long)confidence, out check);

            if (check)
				value = ErrorValue.Num;

			return value;
		}
		internal static object RegularizedGammaLower(double n, double p)
		{
			// n must be non-negative and p between 1 and 1e10; that upper bound keeps p well
			// inside the long range before it is truncated.
			if (n >= 0 && p >= 1 && p <= 1e10)
			{
				bool check = true;
				object value = StatisticsDistributions.DistributionFunctions.ChiSquareCdf(n, (long)p, out check);

				if (check)
					value = ErrorValue.Num;

				return value;
			}
			return ErrorValue.Num;
		}
		internal static object RegularizedGammaUpper(double n, double p)
		{
            bool check = true;
            object value = StatisticsDistributions.DistributionFunctions.ChiSquareQuantile(n, (long)p, out check);

            if (check)
				value = ErrorValue.Num;

			return value;
		}
		
		internal static object BetaBinomialCdf(double n, double p, double c)
		{
            bool check = true;
            object value = StatisticsDistributions.DistributionFunctions.FCdf(n, (long)p, (long)c, out check);

            if (check)
				value = ErrorValue.Num;

			return value;
		}
		
		internal static object BetaBinomialDensity(double n, double p, double c)
		{
            bool check = true;
            object value = StatisticsDistributions.DistributionFunctions.FQuantile(n, (long)p, (long)c, out check);

            if (check)
				value = ErrorValue.Num;

			return value;
		}
 		/// <summary>
 		/// Flattens a jagged array row by row, where each outer element must be an array or null.
 		/// Null rows and cells are skipped, doubles are kept and DateTimes are converted with the
 		/// given flag. Text, decimals and any other type, including booleans and ints, are ignored.
 		/// The first error value met is returned at once instead of a list. The kept doubles are
 		/// sorted ascending, which InterpolatedPercentile relies on.
 		/// </summary>
 		private static object AssembleArrayVariables(object arr,bool tek)
		{
			System.Collections.ArrayList arrarrlist = new System.Collections.ArrayList();
			System.Array outer = (System.Array)arr;
			for(int i=0; i <outer.Length; i++)
			{
				System.Array inner = (System.Array)outer.GetValue(i);
				if(inner!=null)
				{
					for(int j=0; j <inner.Length; j++)
					{
						if(inner.GetValue(j)!=null)
						{
							if(inner.GetValue(j) is ErrorValue)
								return inner.GetValue(j);
							switch(System.Type.GetTypeCode(inner.GetValue(j).GetType()))
							{
								case System.TypeCode.Double:
									arrarrlist.Add(inner.GetValue(j));
									break;
								case System.TypeCode.Decimal:
									break;
								case System.TypeCode.String:
									break;
								case System.TypeCode.DateTime:
									arrarrlist.Add(SpreadsheetUtils.DateToDouble((DateTime)inner.GetValue(j),tek));
									break;
							}
						}
					}
				}
			}
			arrarrlist.Sort();
			return arrarrlist;
		}
		/// <summary>
		/// Takes a sorted, non-empty list of doubles and a fraction in [0, 1]. The position
		/// (Count−1)·percentile splits into an index and a fraction that weights the two
		/// neighbours: for {1,2,3,4,5} and 0.3 the position is 1.2, giving 0.8·2 + 0.2·3 = 2.2. A
		/// whole position, such as the last index for percentile 1, returns that element directly
		/// and never reads past the end.
		/// </summary>
		internal static object InterpolatedPercentile(System.Collections.ArrayList arr,double percentile)
		{
			double count = (arr.Count-1)*percentile;
   			int porition = (int)count;
		  	double corePosition = count-porition;
			if(corePosition==0)
   				return arr[porition];
    		return (1-corePosition)* (double)(arr[porition])+corePosition*(double)(arr[porition+1]);
		}
		
		/// <summary>
		/// A scalar number or date is its own quantile for any rank in [0, 1] or no rank. Booleans
		/// and text give #VALUE, null gives the Blank error, and a rank that fails conversion is
		/// returned as its error. For an array, a missing rank counts as 0 and so yields the
		/// minimum, and an array with no numeric cells gives #NUM.
		/// </summary>
		internal static object ComputeQuantile(object number,object rank,CalcContext type)
		{
			if(number==null)
				return ErrorValue.Blank;
            switch (System.Type.GetTypeCode(number.GetType()))
			{
				case System.TypeCode.Boolean:
					return ErrorValue.Value;
				case System.TypeCode.String:
					return ErrorValue.Value;
				case System.TypeCode.Double:
					if(rank!=null)
                  	{
						rank = FormulaHelpers.ConvertToDouble(rank,type.GetPreferred());
						if(rank is Double)
						{
							double dRank = (double)rank;
							if(dRank>=0 && dRank<=1)
								return number;
							else
								return ErrorValue.Num;
						}
						else
							return rank;
                  	}
					else
						return number;
				case System.TypeCode.DateTime:
					if(rank!=null)
                  	{
						rank = FormulaHelpers.ConvertToDouble(rank,type.GetPreferred());
						if(rank is Double)
						{
							double dRank = (double)rank;
							if(dRank>=0 && dRank<=1)
								return SpreadsheetUtils.DateToDouble((DateTime)number,type.GetPreferred());
							else
								return ErrorValue.Num;
						}
						else
							return rank;
                  	}
					else
						return SpreadsheetUtils.DateToDouble((DateTime)number,type.GetPreferred());
			}

  			// Arrays report the Object type code, so they fall through the switch to here.
  			if(number is System.Array)
			{
				double dRank =0d;
				if(rank!=null)
                  	{
						rank = FormulaHelpers.ConvertToDouble(rank,type.GetPreferred());
						if(rank is Double)
							dRank=(double)rank;
						else
							return rank;
                  	}
				if(dRank>=0 && dRank<=1)
				{

					object arr = AssembleArrayVariables(number,type.GetPreferred());
                    if (arr is ErrorValue)
                        return arr;
                      if(arr is String)
                    	return arr;
					System.Collections.ArrayList arrarrlist =(System.Collections.ArrayList)arr;
                  if(arrarrlist.Count==0)
                              return ErrorValue.Num;
					return InterpolatedPercentile(arrarrlist,dRank);
				}
				else
					return ErrorValue.Num;
			}

			return ErrorValue.Value;
		}
		/// <summary>
		/// Unlike ComputeQuantile, a scalar number or date is returned without looking at the rank.
		/// For arrays the rank must lie in [0, 4] and is truncated, so 2.7 selects quartile 2, the
		/// median at 0.5. Rank 0 and rank 4 return the smallest and largest values directly, and a
		/// missing rank means 0.
		/// </summary>
		internal static object ComputeQuartileValue(object number,object rank,CalcContext type)
		{
  			double dRank =0;
  			if(number==null)
				return ErrorValue.Blank;

            switch (System.Type.GetTypeCode(number.GetType()))
  			{
  				case System.TypeCode.Double:
  					return number;
  				case System.TypeCode.DateTime:
  					return SpreadsheetUtils.DateToDouble((DateTime)number,type.GetPreferred());
  				case System.TypeCode.Boolean:
      				return ErrorValue.Value;
  				case System.TypeCode.String:
      				return ErrorValue.Value;
			}
			if(number is System.Array)
			{
				if(rank!=null)
                  	{
						rank = FormulaHelpers.ConvertToDouble(rank,type.GetPreferred());
						if(rank is Double)
							dRank=(double)rank;
						else
							return rank;
                  	}
				if(dRank>=0 && dRank<=4)
				{
					object arr = AssembleArrayVariables(number,type.GetPreferred());
                    if (arr is ErrorValue)
                        return arr;
                      if(arr is String)
                    	return arr;
					System.Collections.ArrayList dblarrlist =(System.Collections.ArrayList)arr;
                  if(dblarrlist.Count==0)
                              return ErrorValue.Num;
                     switch((int)dRank)
					{
						case 0:
							return dblarrlist[0];
						case 1:
							return InterpolatedPercentile(dblarrlist,0.25);
						case 2:
							return InterpolatedPercentile(dblarrlist,0.5);
						case 3:
							return InterpolatedPercentile(dblarrlist,0.75);
						case 4:
							return dblarrlist[dblarrlist.Count-1];
						default:
							return ErrorValue.Num;
					}
				}
				else
					return ErrorValue.Num;
			}

			return ErrorValue.Value;
		}
	}
}
