/*
 * Computes two-sample Student t statistics and their p-values. TTestPValue chooses the test by
 * type: 1 is paired on element-wise differences, 2 pools the two variances, and 3 keeps the
 * variances separate and takes its degrees of freedom from WelchDegreesOfFreedom. Any other type
 * gives the number error. The t and df then go to DistributionFunctions.TwoTailedTProbability. The
 * mean and variance helpers read element index*step, and TTestPValue calls them with step 1 on
 * plain arrays.
 */
using bcm;
using Statistics.Distributions;

namespace HypothesisTesting
{
    class TTestCalculator
    {
        /// <summary>
        /// Divides the mean difference by sqrt(pooled variance · (1/nx + 1/ny)); the counts are
        /// cast so that 1/count is not integer division.
        /// </summary>
        internal static object PooledTStatistic(double[] x, int stepX, int countX, double[] y, int stepY, int countY)
        {
            double meanX;
            double meanY;
            double pooledVariance = 0;
            double t;
            meanX = ComputeMean(x, stepX, countX);
            meanY = ComputeMean(y, stepY, countY);
            pooledVariance = ComputePooledVariance(x, stepX, countX, y, stepY, countY);
            t = (meanX - meanY) / System.Math.Sqrt(pooledVariance * (1 / (double)countX + 1 / (double)countY));
            return t;
        }

        internal static object UnpooledTStatistic(double meanX, double meanY, double varianceX, double varianceY, int countX, int countY)
        {
            double t;
            t = (meanX - meanY) / System.Math.Sqrt(varianceX / countX + varianceY / countY);
            return t;
        }

        /// <summary>
        /// Welch–Satterthwaite estimate: with vx=4, nx=4, vy=9, ny=9 each v/n term is 1, so df = 4
        /// / (1/3 + 1/8) ≈ 8.73, which is usually not a whole number.
        /// </summary>
        internal static object WelchDegreesOfFreedom(double varianceX, int countX, double varianceY, int countY)
        {
            double df;
            df = (varianceX / countX + varianceY / countY) * (varianceX / countX + varianceY / countY) / (varianceX / countX * (varianceX / countX) / (countX - 1) + varianceY / countY * (varianceY / countY) / (countY - 1));

            return df;
        }


        /// <summary>
        /// 计算均值
        /// </summary>
        internal static double ComputeMean(double[] values, int step, int count)
        {
            double mean = 0;
            // Running mean: each value moves the mean by (value − mean)/(index+1), so 2, 4, 9
            // gives 2, then 3, then 5; a count of 0 returns 0.
            for (int index = 0; index < count; index++)
                mean += (values[index * step] - mean) / (index + 1);
            return mean;
        }

        /// <summary>
        /// 计算加权均方差
        /// </summary>
        internal static double ComputePooledVariance(double[] x, int stepX, int countX, double[] y, int stepY, int countY)
        {
            double varianceX = SampleVariance(x, stepX, countX);
            double varianceY = SampleVariance(y, stepY, countY);
            return ((countX - 1) * varianceX + (countY - 1) * varianceY) / (countX + countY - 2);
        }

        /// <summary>
        /// 计算方差
        /// </summary>
        internal static double SampleVariance(double[] values, int step, int count)
        {
            double mean = ComputeMean(values, step, count);
            return UnbiasedVariance(values, step, count, mean);
        }

        /// <summary>
        /// 计算方差
        /// </summary>
        internal static double UnbiasedVariance(double[] values, int step, int count, double mean)
        {
            double variance = PopulationVariance(values, step, count, mean);
            // Rescales the divide-by-n variance by n/(n−1); for 2, 4, 9 (mean 5) the population
            // variance 26/3 becomes 13.
            return variance * ((double)count / (double)(count - 1));
        }

        internal static double PopulationVariance(double[] values, int step, int count, double mean)
        {
            double variance = 0;
            for (int index = 0; index < count; index++)
            {
                double deviation = (values[index * step] - mean);
                // Same running-mean update as ComputeMean, applied to squared deviations from the
                // supplied mean.
                variance += (deviation * deviation - variance) / (index + 1);
            }
            return variance;
        }

        /// <summary>
        /// 计算基于配对样本的差值的T值
        /// </summary>
        internal static object PairedTStatistic(double[] x, double[] y)
        {
            double sum = 0;
            double sumSquares = 0;
            double diff = 0;
            int count = x.Length;
            int index = 0;

            for (index = 0; index < count; index++)
            {
                diff = x[index] - y[index];
                sum += diff;
                sumSquares += diff * diff;
            }

            // The denominator is the standard error of the mean difference, since (n·Σd² −
            // (Σd)²)/(n²(n−1)) equals s²/n; differences 1, 2, 3 give 6 / (3·√(1/3)) ≈ 3.46.
            double t = sum / (count * System.Math.Sqrt((count * sumSquares - sum * sum) / ((double)count * count * (count - 1))));
            // Only the magnitude is kept, so the direction of the difference is dropped.
            return System.Math.Abs(t);
        }

        internal static object TTestPValue(double[] x, double[] y, int tails, int type)
        {
            double df = 0;
            object t = null;
            bool failed = false;

            if (type == 1)
            {
                // Paired differences need one y per x, so unequal lengths give the not-available
                // error.
                if (x.Length != y.Length)
                    return ErrorValue.NotAvailable;
                t = PairedTStatistic(x, y);
                df = x.Length - 1;
            }

            else if (type == 2)
            {
                t = PooledTStatistic(x, 1, x.Length, y, 1, y.Length);
                df = x.Length + y.Length - 2;
            }

            else if (type == 3)
            {
                double varianceX = SampleVariance(x, 1, x.Length);
                double varianceY = SampleVariance(y, 1, y.Length);
                double meanX = ComputeMean(x, 1, x.Length);
                double meanY = ComputeMean(y, 1, y.Length);
                t = UnpooledTStatistic(meanX, meanY, varianceX, varianceY, x.Length, y.Length);
                df = (double)WelchDegreesOfFreedom(varianceX, x.Length, varianceY, y.Length);
            }

            else return ErrorValue.Number;

            // tails is passed through unchanged, and a failure reported by the distribution
            // routine becomes the number error.
            double result = DistributionFunctions.TwoTailedTProbability((double)t, df, tails, out failed);
            if (failed)
                return ErrorValue.Number;
            return result;
        }
    }
}
