/*
 * Least-squares regression plus supporting matrix and correlation routines over jagged double
 * arrays. FitLinearModel solves the centred normal equations through SolveLinearSystem for the
 * slopes and derives the intercept from the means. It then adds a column of ones to X and uses
 * Transpose, MultiplyMatrices and InvertMatrix to get (XᵀX)⁻¹ for the standard errors.
 * FitSimpleRegression handles one predictor, with or without an intercept. The correlation helpers
 * and Determinant are not used by either fit, and SolveLinearSystem and Determinant overwrite the
 * matrix they receive.
 */
using System;
using bcm;

namespace Statistics
{
    class LinearRegression
    {
        /// <summary>
        /// 多重回归分析
        /// </summary>
        /// <param name="Y">因变量</param>
        /// <param name="X">自变量</param>
        /// <returns>
        /// return[0]:系数阵
        /// return[1]:标准误差阵
        /// return[2]:R平方值与估计标准误差
        /// return[3]:F值与自由度
        /// return[4]:Sd与Ss
        /// </returns>
        ///<remarks>Y为相应变量，X是自变量组成的矩阵，返回值中系数按二次项、一次项、常数项存放，标准误差也一样</remarks>
        internal static object[][] FitLinearModel(double[] Y, double[][] X)
        {
            object[][] result;
            int n, m;
            double AveY, Ss, Sd;
            double[] AveX;
            int j;
            double s;
            int k;
            s = 0;
            int i, p;
            int l;
            double t;
            result = new object[5][];
            // n is the number of observations (rows of X, length of Y) and m the number of
            // predictors, taken from the first row; X[i][j] is observation i of predictor j.
            n = Y.Length;
            m = X[0].Length;
            AveY = 0;
            Ss = 0;
            Sd = 0;
            // Each of the five output rows gets m+1 slots, one per predictor plus one for the
            // intercept.
            for (j = 0; j < 5; j++)
                result[j] = new object[m + 1];

            AveX = new double[m];
            for (j = 0; j < m; j++)
            {
                s = 0;
                for (i = 0; i < n; i++)
                    s += X[i][j];
                AveX[j] = s / n;
            }
            for (i = 0; i < n; i++)
                AveY += Y[i];

            AveY = AveY / n;

            //构造系数阵A
            double[][] r;
            r = new double[m][];

            // r[j][k] is the centred cross-product sum Σ(xj − x̄j)(xk − x̄k), and Y1[j] below is
            // Σ(xj − x̄j)(y − ȳ); solving r·b = Y1 gives the slopes, because centring removes the
            // intercept from the equations.
            for (j = 0; j < m; j++)
            {
                r[j] = new double[m];

                for (k = 0; k < m; k++)
                {
                    s = 0;
                    for (l = 0; l < n; l++)
                        s += (X[l][j] - AveX[j]) * (X[l][k] - AveX[k]);

                    r[j][k] = s;
                }
            }

            double[] Y1;
            Y1 = new double[m];
            for (j = 0; j < m; j++)
            {
                Y1[j] = 0;

                for (k = 0; k < n; k++)
                    Y1[j] += (X[k][j] - AveX[j]) * (Y[k] - AveY);
            }

            //构成系数矩阵
            double[][] MatA;
            MatA = new double[m][];

            // Appends Y1 as the last column, giving the m×(m+1) augmented matrix that
            // SolveLinearSystem expects.
            for (i = 0; i < m; i++)
            {
                MatA[i] = new double[m + 1];
                for (j = 0; j < m; j++)
                    MatA[i][j] = r[i][j];

                MatA[i][m] = Y1[i];
            }

            //解线性方程组
            double[] ret;
            ret = SolveLinearSystem(MatA);
            // i counts how many trailing slopes are exactly zero, including those
            // SolveLinearSystem sets to zero for near-zero pivots; each one adds a residual degree
            // of freedom and removes one from the regression count.
            i = 0;
            for (j = ret.Length - 1; j >= 0; j--)
            {
                if (ret[j] != 0)
                    break;
                i += 1;
            }
            double b;
            // Intercept from the means: b = ȳ − Σ slope_j · x̄_j.
            b = AveY;

            for (j = 0; j < AveX.Length; j++)
                b -= ret[j] * AveX[j];

            //输出系数阵与检验值
            for (k = 0; k < m; k++)
                result[0][k] = ret[m - k - 1];

            // The slopes were just stored in reverse predictor order and the intercept goes in the
            // final slot; with m=2, row 0 is [slope of predictor 1, slope of predictor 0, b].
            result[0][m] = b;
            // When every slope is zero the fit is reported as exact: zero standard errors for the
            // slopes, R² of 1, the number error in place of F, and n−m degrees of freedom, with no
            // residuals computed.
            if (i == ret.Length)
            {
                for (j = 0; j < m; j++)
                    result[1][j] = 0d;

                result[2][0] = 1d;
                result[2][1] = 0d;
                result[3][0] = ErrorValue.Number;
                result[3][1] = (double)(n - m);
                result[4][0] = 0d;
                result[4][1] = 0d;
                return result;
            }
            double[] YY;
            YY = new double[n];
            // Fitted values read the reversed coefficient row back through index m−l−1, so
            // predictor l is paired with its own slope.
            for (k = 0; k < n; k++)
            {
                YY[k] = 0;
                for (l = 0; l < m; l++)
                {
                    t = (double)result[0][m - l - 1];
                    YY[k] += t * X[k][l];
                }
                YY[k] += (double)result[0][m];
            }
            // Ss is the residual sum of squares and Sd the regression sum of squares about ȳ.
            for (k = 0; k < n; k++)
            {
                Ss += (Y[k] - YY[k]) * (Y[k] - YY[k]);
                Sd += (AveY - YY[k]) * (AveY - YY[k]);
            }
            double F;
            // Residual degrees of freedom are n − m − 1, plus one per zero slope; R is the
            // residual mean square and its square root is the standard error of estimate.
            F = n - m - 1 + i;
            double R;
            R = Ss / F;
            double R1;
            R1 = System.Math.Sqrt(R);
            result[2][1] = R1;
            double[][] X1;
            X1 = new double[X.Length][];
            // Design matrix with a leading column of ones for the intercept, so the XᵀX below is
            // (m+1)×(m+1).
            for (j = 0; j < X.Length; j++)
            {
                X1[j] = new double[X[j].Length + 1];
                for (k = 0; k < X[j].Length + 1; k++)
                    if (k == 0)
                        X1[j][k] = 1;
                    else
                        X1[j][k] = X[j][k - 1];
            }
            double[][] x2;
            x2 = Transpose(X1);

            double[][] x3;
            x3 = MultiplyMatrices(x2, X1);

            double[][] x4;
            x4 = InvertMatrix(x3);

            //回填求标准误
            if (x4 != null)
            {
                // Each standard error is sqrt(diagonal of (XᵀX)⁻¹ · R); position p goes to slot
                // m−p, so the ones column (p=0) lands in the intercept slot m and the rest follow
                // the reversed slope order. A singular XᵀX leaves these slots unset.
                for (p = 0; p < x4.Length; p++)
                {
                    for (j = 0; j < x4[p].Length; j++)
                        if (p == j)
                        {
                            t = x4[p][j] * R;
                            t = System.Math.Sqrt(t);
                            result[1][x4.Length - p - 1] = t;
                        }

                }
            }

            double F0;
            // F is the regression mean square Sd/(m − i) over the residual mean square R; R² is
            // the explained share Sd/(Sd + Ss).
            F0 = Sd / (m - i) / R;
            result[3][0] = F0;
            result[3][1] = F;
            result[4][0] = Sd;
            result[4][1] = Ss;
            double R2;
            R2 = Sd / (Sd + Ss);
            result[2][0] = R2;
            return result;
        }

        public static double[] FitSimpleRegression(double[] Y, double[] x, bool ConstantB)
        {
            double[] result;
            double sumXY, Sum2X;
            int i;
            double SumX, SumY;
            double AveX, AveY;
            result = new double[2];
            sumXY = 0;
            Sum2X = 0;
            // Without a constant, the line is forced through the origin with slope Σxy / Σx²;
            // x=1,2,3 and Y=2,4,6 give 28/14 = 2 and intercept 0.
            if (!ConstantB)
            {
                for (i = 0; i < Y.Length; i++)
                {
                    sumXY += Y[i] * x[i];
                    Sum2X += x[i] * x[i];
                }

                result[0] = sumXY / Sum2X;
                result[1] = 0;
                return result;
            }
            SumX = 0;
            SumY = 0;
            // SumX collects the Y values and SumY the x values, so AveY and AveX below are the
            // means of Y and x; both loops index one array by the other's length, so the arrays
            // must be equally long.
            for (i = 0; i < x.Length; i++)
            {
                Sum2X += x[i] * x[i];
                sumXY += x[i] * Y[i];
                SumX += Y[i];
                SumY += x[i];
            }
            AveY = SumX / Y.Length;
            AveX = SumY / x.Length;
            // Slope = (Σxy − n·x̄·ȳ)/(Σx² − n·x̄²); for x=1,2,3 and Y=2,4,6 that is (28 − 24)/(14
            // − 12) = 2, and the intercept is 4 − 2·2 = 0.
            result[0] = (sumXY - x.Length * AveX * AveY) / (Sum2X - x.Length * AveX * AveX);
            result[1] = AveY - result[0] * AveX;
            return result;
        }

        /// <summary>
        ///自定义函数，用于解方程组
        /// </summary>
        private static double[] SolveLinearSystem(double[][] bitmap)
        {
            int h;
            int w;
            double[] t1;
            int i, j, k;
            int f;
            double m;
            double n;
            double c;
            int p;
            double a;
            int q;
            if (bitmap == null)
                return null;

            // Works in place on an h×w augmented matrix whose last column is the right-hand side,
            // so the caller's array is overwritten.
            h = bitmap.Length;
            w = bitmap[0].Length;
            t1 = new double[h];

            for (i = 0; i < h; i++)
            {
                // Partial pivoting: m ends as the largest-magnitude entry in column i at or below
                // row i, and its row f is swapped into row i.
                f = i;
                m = bitmap[i][i];
                for (k = i + 1; k < h; k++)
                    if (System.Math.Abs(m) < System.Math.Abs(bitmap[k][i]))
                    {
                        m = bitmap[k][i];
                        f = k;
                    }
                if (i != f)
                {
                    for (k = 0; k < w; k++)
                    {
                        n = bitmap[i][k];
                        bitmap[i][k] = bitmap[f][k];
                        bitmap[f][k] = n;
                    }
                }
                // Rows already zero in column i are skipped; if the whole column is zero then so
                // is m, and the skip avoids dividing by it. Results below 5e-14 are snapped to
                // exactly zero.
                for (p = i + 1; p < h; p++)
                {
                    if (bitmap[p][i] == 0)
                        continue;
                    c = -(bitmap[p][i] / m);
                    for (q = i; q < w; q++)
                    {
                        bitmap[p][q] = bitmap[p][q] + bitmap[i][q] * c;
                        if (System.Math.Abs(bitmap[p][q]) < 0.00000000000005)
                            bitmap[p][q] = 0;
                    }
                }
            }

            // Back substitution from the last row; an unknown whose pivot is below 5e-14 is set to
            // 0 instead of being divided.
            for (i = h - 1; i >= 0; i--)
            {
                if (i == h - 1)
                {
                    if (System.Math.Abs(bitmap[i][i]) < 0.00000000000005)
                        t1[i] = 0;
                    else
                        t1[i] = bitmap[i][w - 1] / bitmap[i][i];
                }
                else if (System.Math.Abs(bitmap[i][i]) < 0.00000000000005)
                    t1[i] = 0;
                else
                {
                    a = 0;
                    for (j = i + 1; j < w - 1; j++)
                        a += bitmap[i][j] * t1[j];
                    t1[i] = (bitmap[i][w - 1] - a) / bitmap[i][i];
                }
            }
            return t1;
        }

        /// <summary>
        /// 自定义二级函数,求逆矩阵
        /// </summary>
        ///<remarks>此函数仅供四个函数内部使用，Transpose MultiplyMatrices InvertMatrix 矩阵以数组保存，可直接通过数组操作做出相应变化</remarks>
        internal static double[][] InvertMatrix(double[][] bitmap)
        {
            int h, w;
            h = bitmap.Length;
            w = bitmap[0].Length;
            int i, j;
            int k;
            double b1;
            double min;
            int p;
            double x;
            int k1;
            double[][] newbitmap;
            newbitmap = new double[h][];
            // Copies the input into the left half of an h×2w matrix and puts the identity in the
            // right half, leaving the caller's array untouched; the final extraction assumes the
            // input is square.
            for (i = 0; i < h; i++)
            {
                newbitmap[i] = new double[w + w];

                for (j = 0; j < 2 * w; j++)
                    if (j < w)
                        newbitmap[i][j] = bitmap[i][j];
                    else
                    {
                        if (j == (i + w))
                            newbitmap[i][j] = 1;
                    }
            }
            h = newbitmap.Length;

            w = newbitmap[0].Length;

            // Forward elimination with partial pivoting, where min holds the largest absolute
            // value in the column; an exactly zero pivot returns null, and FitLinearModel then
            // skips the standard errors.
            for (k = 1; k <= h; k++)
            {
                min = System.Math.Abs(newbitmap[k - 1][k - 1]);
                p = k - 1;

                for (i = k - 1; i < h; i++)
                    if (System.Math.Abs(newbitmap[i][k - 1]) > min)
                    {
                        min = System.Math.Abs(newbitmap[i][k - 1]);
                        p = i;
                    }
                if (p != k - 1)
                {
                    for (j = 0; j < w; j++)
                    {
                        x = newbitmap[k - 1][j];
                        newbitmap[k - 1][j] = newbitmap[p][j];
                        newbitmap[p][j] = x;
                    }
                }
                for (k1 = k; k1 < h; k1++)
                {
                    if (newbitmap[k - 1][k - 1] == 0)
                        return null;
                    else
                    {
                        b1 = newbitmap[k1][k - 1];
                        b1 /= newbitmap[k - 1][k - 1];
                        for (j = 0; j < w; j++)
                            newbitmap[k1][j] -= b1 * newbitmap[k - 1][j];
                    }

                }
            }

            // The backward pass clears the entries above each diagonal element, leaving the left
            // half diagonal.
            for (k = h - 2; k >= 0; k--)
            {
                for (i = k; i >= 0; i--)
                    if (newbitmap[k + 1][k + 1] == 0)
                        return null;
                    else
                    {
                        b1 = newbitmap[i][k + 1] / newbitmap[k + 1][k + 1];
                        if (System.Math.Abs(newbitmap[k + 1][k + 1]) < 0.00000000000005)
                            b1 = 0;

                        for (j = 0; j < w; j++)
                        {
                            newbitmap[i][j] -= b1 * newbitmap[k + 1][j];
                        }
                    }
            }
            double daa;
            // Scales each row so its diagonal is 1, or zeroes the whole row if the diagonal is
            // below 5e-14; the right half then holds the inverse, which is copied out as an h×h
            // matrix.
            for (i = 0; i < h; i++)
            {
                daa = newbitmap[i][i];

                if (System.Math.Abs(daa) < 0.00000000000005)
                    for (j = 0; j < w; j++)
                        newbitmap[i][j] = 0;

                else
                    for (j = 0; j < w; j++)
                        newbitmap[i][j] = newbitmap[i][j] / daa;

            }
            double[][] resultbitmap;

            resultbitmap = new double[bitmap.Length][];
            for (i = 0; i < h; i++)
            {
                resultbitmap[i] = new double[h];
                for (j = 0; j < h; j++)
                    resultbitmap[i][j] = newbitmap[i][j + h];
            }
            return resultbitmap;
        }
        /// <summary>
        /// 自定义函数，求转置矩阵
        /// </summary>
        internal static double[][] Transpose(double[][] bitmap)
        {
            double[][] result;
            int i, j;
            int k;
            int l;
            if (bitmap == null)
                return null;

            // The shape comes from the first row, so every row is assumed to be that long; null
            // input returns null.
            i = bitmap.Length;
            j = bitmap[0].Length;
            result = new double[j][];

            for (k = 0; k < j; k++)
                result[k] = new double[i];

            for (k = 0; k < j; k++)
                for (l = 0; l < i; l++)
                    result[k][l] = bitmap[l][k];

            return result;
        }
        internal static object[][] TransposeObjects(object[][] matrix)
        {
            object[][] Result;
            int i, j;
            int h;
            int k;
            if (matrix == null)
                return null;

            // Same row and column swap as Transpose, but for object cells; null input returns
            // null.
            i = matrix.Length;
            j = matrix[0].Length;
            Result = new object[j][];

            for (k = 0; k < j; k++)
                Result[k] = new object[i];

            for (h = 0; h < j; h++)
                for (k = 0; k < i; k++)
                    Result[h][k] = matrix[k][h];
            return Result;
        }

        /// <summary>
        /// 自定义函数，进行矩阵乘积运算
        /// </summary>
        /// <param name="Y">m*n矩阵，自变量m，因变量n</param>
        /// <param name="X">n*p矩阵，自变量n，因变量p</param>
        internal static double[][] MultiplyMatrices(double[][] Y, double[][] X)
        {
            int m, n, p;
            double[][] Result;
            int i, j;
            int k;
            if (Y == null || X == null)
                return null;

            // Row-by-column product in which Y is m×n and X must have n rows; the inner length
            // comes from Y's first row, and either argument being null returns null.
            m = Y.Length;
            n = Y[0].Length;
            p = X[0].Length;
            Result = new double[m][];

            for (i = 0; i < m; i++)
                Result[i] = new double[p];

            for (i = 0; i < m; i++)
            {
                for (j = 0; j < p; j++)
                {
                    Result[i][j] = 0;
                    for (k = 0; k < n; k++)
                        Result[i][j] += Y[i][k] * X[k][j];
                }
            }

            return Result;
        }
        /// <summary>
        /// 三级矩阵乘法
        /// </summary>
        internal static double SumOfProducts(double[][][] daa)
        {
            double result;
            int row, line;
            int k, i, j;
            double Sum;
            result = 0;

            //计算三个矩阵对应行内元素的积，并把它们累加在一起

            row = daa[0].Length;
            line = daa[0][0].Length;

            // For each cell position (i, j), multiplies that cell across every matrix and adds up
            // the products; the shape comes from the first matrix, so [1,2] and [3,4] give 1·3 +
            // 2·4 = 11.
            for (i = 0; i < row; i++)
            {
                for (j = 0; j < line; j++)
                {
                    Sum = 1;
                    for (k = 0; k < daa.Length; k++)
                        Sum *= daa[k][i][j];

                    result += Sum;
                }
            }

            return result;
        }
        /// <summary>
        /// 求出相关系数矩阵
        /// </summary>
        internal static double[][] CorrelationMatrix(double[][] bitmap)
        {
            int Len;
            double[][] daw, turnToRow;
            int i, j;
            Len = bitmap[0].Length;
            daw = new double[Len][];
            // Columns of bitmap are the variables, so transposing makes each one a row; the
            // diagonal is set to 1, and each off-diagonal pair is computed by PearsonCorrelation,
            // once per ordering.
            turnToRow = Transpose(bitmap);//矩阵转置
            for (i = 0; i < Len; i++)
            {
                daw[i] = new double[Len];
                daw[i][i] = 1;

                for (j = 0; j < Len; j++)
                {
                    if (j != i)
                        daw[i][j] = PearsonCorrelation(turnToRow[i], turnToRow[j]);
                }
            }
            return daw;
        }

        /// <summary>
        /// 计算相关系数
        /// </summary>
        internal static object PearsonCorrelationList(System.Collections.ArrayList range1, System.Collections.ArrayList range2)
        {
            double result;
            double x1, x2;
            double ssX, ssY, avgSumXY;
            int i;
            result = 0;
            x1 = 0;
            x2 = 0;
            // Each element is unboxed as double, so entries must be boxed doubles; a boxed int
            // throws InvalidCastException.
            for (i = 0; i < range1.Count; i++)
                x1 += (double)range1[i];
            x1 = x1 / range1.Count;
            for (i = 0; i < range2.Count; i++)
                x2 += (double)range2[i];

            x2 = x2 / range2.Count;
            avgSumXY = 0;
            ssX = 0;
            ssY = 0;
            for (i = 0; i < range1.Count; i++)
            {
                avgSumXY += ((double)range1[i] - x1) * ((double)range2[i] - x2);
                ssX += ((double)range1[i] - x1) * ((double)range1[i] - x1);
                ssY += ((double)range2[i] - x2) * ((double)range2[i] - x2);
            }
            // A constant series has a zero sum of squares and yields the division-by-zero error;
            // the divisions by count cancel out, so r equals Σdxdy/√(Σdx²·Σdy²).
            if (ssX != 0)
                if (ssY != 0)
                {
                    avgSumXY = avgSumXY / range1.Count;
                    ssX = ssX / range1.Count;
                    ssY = ssY / range2.Count;
                    ssX = System.Math.Sqrt(ssX);
                    ssY = System.Math.Sqrt(ssY);
                    result = avgSumXY / ssX / ssY;
                    return result;
                }
            return ErrorValue.DivisionByZero;
        }

        /// <summary>
        /// 计算相关系数
        /// </summary>
        internal static double PearsonCorrelation(double[] xt, double[] ye)
        {
            double result, x1, x2;
            int Len1, Len2;
            double ssX, ssY, avgSumXY;
            int i;
            result = 0;
            x1 = 0;
            x2 = 0;
            for (Len1 = 0; Len1 < xt.Length; Len1++)
                x1 += xt[Len1];

            x1 = x1 / xt.Length;
            for (Len2 = 0; Len2 < ye.Length; Len2++)
                x2 += ye[Len2];

            x2 = x2 / ye.Length;
            avgSumXY = 0;
            ssX = 0;
            ssY = 0;
            for (i = 0; i < xt.Length; i++)
            {
                avgSumXY += (xt[i] - x1) * (ye[i] - x2);
                ssX += (xt[i] - x1) * (xt[i] - x1);
                ssY += (ye[i] - x2) * (ye[i] - x2);
            }
            // Same computation as PearsonCorrelationList but without the zero check; a constant
            // input makes both the covariance and its deviation zero, so the division gives NaN.
            avgSumXY = avgSumXY / xt.Length;
            ssX = ssX / xt.Length;
            ssY = ssY / xt.Length;
            ssX = System.Math.Sqrt(ssX);
            ssY = System.Math.Sqrt(ssY);
            result = avgSumXY / ssX / ssY;
            return result;
        }

        internal static object PearsonCorrelationCoefficient(double[] X, double[] Y)
        {
            int n;
            double p1, p2, p3, p4, p5;
            int i;
            n = X.Length;
            p1 = 0;
            p2 = 0;
            p3 = 0;
            p4 = 0;
            p5 = 0;
            for (i = 0; i < n; i++)
            {
                p1 += X[i];
                p2 += Y[i];
                p3 += X[i] * Y[i];
                p4 += X[i] * X[i];
                p5 += Y[i] * Y[i];
            }
            double temp;
            // Single-pass formula r = (nΣxy − ΣxΣy)/√((nΣx² − (Σx)²)(nΣy² − (Σy)²)); x=1,2,3 and
            // Y=2,4,6 give 12/√(6·24) = 1. A zero denominator gives the division-by-zero error.
            temp = System.Math.Sqrt((n * p4 - p1 * p1) * (n * p5 - p2 * p2));
            if (temp == 0)
                return ErrorValue.DivisionByZero;

            return (n * p3 - p1 * p2) / temp;
        }

        /// <summary>
        /// 相关矩阵的行列式计算的自定义函数
        /// </summary>
        internal static double Determinant(double[][] bitmap)
        {
            double result;
            double productbitmap;
            int bitmaplen;
            int i, j;
            int k;
            int k1;
            int l1;
            int m;
            result = 1;
            productbitmap = 0;
            bitmaplen = bitmap[0].Length;
            for (i = 0; i < bitmaplen - 1; i++)
            {
                // Elimination without row swaps, overwriting the input; a zero pivot is replaced
                // by subtracting a lower row that has a nonzero entry in that column, which leaves
                // the determinant unchanged, and if no such row exists the determinant is 0.
                if (bitmap[i][i] == 0)
                {
                    k = -1;
                    j = i + 1;
                    for (; j < bitmaplen; j++)
                        if (bitmap[j][i] != 0)
                        {
                            k = j;
                            break;
                        }


                    if (k == -1)
                        return 0;
                    //且算法停止
                    for (k1 = i; k1 < bitmap[0].Length; k1++)
                        bitmap[i][k1] = bitmap[i][k1] - bitmap[k][k1];
                }

                for (l1 = i + 1; l1 < bitmap.Length; l1++)
                {
                    productbitmap = bitmap[l1][i] / bitmap[i][i];
                    bitmap[l1][i] = 0;
                    for (m = i + 1; m < bitmap[0].Length; m++)
                        bitmap[l1][m] = bitmap[l1][m] - productbitmap * bitmap[i][m];
                }
            }
            // The matrix is now upper triangular, so the determinant is the product of its
            // diagonal.
            for (j = 0; j < bitmap.Length; j++)
                result *= bitmap[j][j];

            return result;
        }
    }
}
