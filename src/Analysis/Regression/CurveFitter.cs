/*
 * Fits multiple linear regressions by least squares, with or without an intercept, and returns
 * each result as a 5-row table of boxed doubles. Both fit methods build the normal equations as a
 * k×(k+1) augmented matrix and solve it with SolveLinearSystem. They then rebuild fitted values
 * from the stored coefficients to get the residual and regression sums of squares. Standard errors
 * come from the diagonal of the inverse of XᵀX, formed with Transpose, Multiply and InvertMatrix.
 * A separate small settings class holds two System.Drawing string alignments.
 */
using System;
using System.Drawing;

namespace Analysis.Regression
{
    using Calculation = bcm;

    /// <summary>
    /// Stateless helper; every method works only on its arguments and the shared Epsilon threshold.
    /// </summary>
    internal class CurveFitter
    {
        /// <summary>
        /// Elimination results with magnitude below this are treated as exact zero, both when
        /// snapping entries and when testing pivots or diagonals.
        /// </summary>
        private const double Epsilon = 5e-14;

        /// <summary>
        /// y holds n observations and x holds n rows of k predictors each; x[0] must exist. Result
        /// rows are: 0 coefficients, 1 their standard errors, 2 [R², standard error of y], 3 [F,
        /// degrees of freedom], 4 [regression SS, residual SS]. Row 0 lists the predictor
        /// coefficients in reverse order with the intercept last: for k=2 with b1, b2 it is [b2,
        /// b1, intercept].
        /// </summary>
        internal static object[][] FitPolynomial(double[] y, double[][] x)
        {
            object[][] result = new object[5][];
            int n = y.Length;
            int k = x[0].Length;
            double sse = 0d;
            double ssr = 0d;
            double yMean = 0d;

            for (int i = 0; i < 5; i++)
                result[i] = new object[k + 1];

            // Each predictor is centered on its mean, so the intercept drops out of the system
            // solved below and is recovered afterwards.
            double[] means = new double[k];
            for (int col = 0; col < k; col++)
            {
                double sum = 0d;
                for (int row = 0; row < n; row++)
                    sum += x[row][col];
                means[col] = sum / n;
            }

            for (int row = 0; row < n; row++)
                yMean += y[row];
            yMean /= n;

            // Centered sums of cross products of predictors, the left side of the normal
            // equations.
            double[][] covariance = new double[k][];
            for (int i = 0; i < k; i++)
            {
                covariance[i] = new double[k];
                for (int j = 0; j < k; j++)
                {
                    double sum = 0d;
                    for (int row = 0; row < n; row++)
                        sum += (x[row][i] - means[i]) * (x[row][j] - means[j]);
                    covariance[i][j] = sum;
                }
            }

            // Centered cross products of each predictor with y, the right side of the normal
            // equations.
            double[] crossProducts = new double[k];
            for (int i = 0; i < k; i++)
            {
                crossProducts[i] = 0d;
                for (int row = 0; row < n; row++)
                    crossProducts[i] += (x[row][i] - means[i]) * (y[row] - yMean);
            }

            // Last column carries the right-hand side; SolveLinearSystem modifies this matrix in
            // place.
            double[][] augmented = new double[k][];
            for (int i = 0; i < k; i++)
            {
                augmented[i] = new double[k + 1];
                for (int j = 0; j < k; j++)
                    augmented[i][j] = covariance[i][j];
                augmented[i][k] = crossProducts[i];
            }

            double[] coefficients = SolveLinearSystem(augmented);

            // Counts coefficients that came back exactly zero at the end of the solution, stopping
            // at the first nonzero one; SolveLinearSystem yields zero there for a dependent
            // predictor.
            int zeroCount = 0;
            for (int i = coefficients.Length - 1; i >= 0; i--)
            {
                if (coefficients[i] != 0d)
                    break;
                zeroCount++;
            }

            // The fitted line passes through the means: e.g. yMean 5, mean 2 and slope 1.5 give
            // intercept 5 − 3 = 2.
            double intercept = yMean;
            for (int i = 0; i < means.Length; i++)
                intercept -= coefficients[i] * means[i];

            for (int i = 0; i < k; i++)
                result[0][i] = coefficients[k - i - 1];
            result[0][k] = intercept;

            // When every coefficient is zero, fixed values are returned instead of computing the
            // statistics, and row 3 column 0 holds the Calculation.ErrorValue.Num marker rather
            // than a number.
            if (zeroCount == coefficients.Length)
            {
                for (int i = 0; i < k; i++)
                    result[1][i] = 0d;
                result[2][0] = 1d;
                result[2][1] = 0d;
                result[3][0] = Calculation.ErrorValue.Num;
                result[3][1] = (double)(n - k);
                result[4][0] = 0d;
                result[4][1] = 0d;
                return result;
            }

            // Reads back from result[0], so index k − j − 1 undoes the reversed order to pair each
            // coefficient with predictor j.
            double[] fitted = new double[n];
            for (int row = 0; row < n; row++)
            {
                fitted[row] = 0d;
                for (int j = 0; j < k; j++)
                {
                    double coefficient = (double)result[0][k - j - 1];
                    fitted[row] += coefficient * x[row][j];
                }
                fitted[row] += (double)result[0][k];
            }

            // ssr is measured around the mean of y, sse around the fitted values.
            for (int row = 0; row < n; row++)
            {
                sse += (y[row] - fitted[row]) * (y[row] - fitted[row]);
                ssr += (yMean - fitted[row]) * (yMean - fitted[row]);
            }

            // Each dropped trailing coefficient gives back one degree of freedom: n=10, k=3, one
            // zero coefficient gives 10 − 3 − 1 + 1 = 7.
            double degreesOfFreedom = n - k - 1 + zeroCount;
            double variance = sse / degreesOfFreedom;
            double standardError = Math.Sqrt(variance);
            result[2][1] = standardError;

            // The design matrix puts the constant column first, so inverse index 0 belongs to the
            // intercept.
            double[][] design = BuildDesignMatrix(x);
            double[][] designTransposed = Transpose(design);
            double[][] normal = Multiply(designTransposed, design);
            double[][] inverse = InvertMatrix(normal);

            // Writing to inverse.Length − i − 1 reverses the order to match row 0; with k=2 the
            // intercept's error (i=0) lands in column 2, the last slot. If the inverse is null,
            // row 1 keeps whatever it held.
            for (int i = 0; inverse != null && i < inverse.Length; i++)
            {
                if (i < inverse[i].Length)
                {
                    double error = inverse[i][i] * variance;
                    error = Math.Sqrt(error);
                    result[1][inverse.Length - i - 1] = error;
                }
            }

            // Regression SS per effective predictor divided by residual variance.
            double fStatistic = ssr / (k - zeroCount) / variance;
            result[3][0] = fStatistic;
            result[3][1] = degreesOfFreedom;
            result[4][0] = ssr;
            result[4][1] = sse;
            // Share of the total variation (ssr + sse) explained by the fit.
            double rSquared = ssr / (ssr + sse);
            result[2][0] = rSquared;
            return result;
        }

        /// <summary>
        /// Same result layout as FitPolynomial, but the model has no constant term, so the
        /// intercept slot is fixed at zero.
        /// </summary>
        internal static object[][] FitLinearThroughOrigin(double[] y, double[][] x)
        {
            object[][] result = new object[5][];
            int n = y.Length;
            int k = x[0].Length;
            double sse = 0d;
            double ssr = 0d;
            double yMean = 0d;

            for (int i = 0; i < 5; i++)
                result[i] = new object[k + 1];

            for (int row = 0; row < n; row++)
                yMean += y[row];
            yMean /= n;

            // Raw, uncentered sums of products, because no intercept has to be removed.
            double[][] products = new double[k][];
            for (int i = 0; i < k; i++)
            {
                products[i] = new double[k];
                for (int j = 0; j < k; j++)
                {
                    double sum = 0d;
                    for (int row = 0; row < n; row++)
                        sum += x[row][j] * x[row][i];
                    products[i][j] = sum;
                }
            }

            // Raw cross products of each predictor with y.
            double[] crossProducts = new double[k];
            for (int i = 0; i < k; i++)
            {
                crossProducts[i] = 0d;
                for (int row = 0; row < n; row++)
                    crossProducts[i] += y[row] * x[row][i];
            }

            double[][] augmented = new double[k][];
            for (int i = 0; i < k; i++)
            {
                augmented[i] = new double[k + 1];
                for (int j = 0; j < k; j++)
                    augmented[i][j] = products[i][j];
                augmented[i][k] = crossProducts[i];
            }

            double[] coefficients = SolveLinearSystem(augmented);
            double intercept = 0d;
            for (int i = 0; i < k; i++)
                result[0][i] = coefficients[k - i - 1];
            result[0][k] = intercept;

            double[] fitted = new double[n];
            for (int row = 0; row < n; row++)
            {
                fitted[row] = 0d;
                for (int j = 0; j < k; j++)
                {
                    double coefficient = (double)result[0][k - j - 1];
                    fitted[row] += coefficient * x[row][j];
                }
                fitted[row] += (double)result[0][k];
            }

            for (int row = 0; row < n; row++)
            {
                sse += (y[row] - fitted[row]) * (y[row] - fitted[row]);
                ssr += (yMean - fitted[row]) * (yMean - fitted[row]);
            }

            // Only the k slopes are estimated, so k degrees of freedom are used rather than k + 1.
            double degreesOfFreedom = n - k;
            double variance = sse / degreesOfFreedom;
            double standardError = Math.Sqrt(variance);
            result[2][1] = standardError;

            // No constant column is added, so the inverse is k×k and row 1 fills columns k − 1
            // down to 0.
            double[][] design = x;
            double[][] designTransposed = Transpose(design);
            double[][] normal = Multiply(designTransposed, design);
            double[][] inverse = InvertMatrix(normal);

            for (int i = 0; inverse != null && i < inverse.Length; i++)
            {
                if (i < inverse[i].Length)
                {
                    double error = inverse[i][i] * variance;
                    error = Math.Sqrt(error);
                    result[1][inverse.Length - i - 1] = error;
                }
            }

            // Divides by all k predictors; no trailing-zero adjustment is made here.
            double fStatistic = ssr / k / variance;
            result[3][0] = fStatistic;
            result[3][1] = degreesOfFreedom;
            result[4][0] = ssr;
            result[4][1] = sse;
            double rSquared = ssr / (ssr + sse);
            result[2][0] = rSquared;
            return result;
        }

        /// <summary>
        /// Prepends a column of ones to each row: [3, 4] becomes [1, 3, 4].
        /// </summary>
        private static double[][] BuildDesignMatrix(double[][] x)
        {
            double[][] design = new double[x.Length][];
            for (int row = 0; row < x.Length; row++)
            {
                design[row] = new double[x[row].Length + 1];
                for (int col = 0; col < x[row].Length + 1; col++)
                {
                    if (col == 0)
                        design[row][col] = 1d;
                    else
                        design[row][col] = x[row][col - 1];
                }
            }
            return design;
        }

        /// <summary>
        /// Gaussian elimination with partial pivoting on an augmented matrix whose last column is
        /// the right-hand side; the input is overwritten. Null input returns null.
        /// </summary>
        private static double[] SolveLinearSystem(double[][] matrix)
        {
            if (matrix == null)
                return null;

            int rows = matrix.Length;
            int cols = matrix[0].Length;
            double[] solution = new double[rows];

            for (int i = 0; i < rows; i++)
            {
                // Picks the row with the largest magnitude in column i. If that pivot is zero,
                // every entry below is zero too, and the skip at the zero check prevents dividing
                // by it.
                int pivotRow = i;
                double pivot = matrix[i][i];
                for (int r = i + 1; r < rows; r++)
                {
                    if (Math.Abs(pivot) < Math.Abs(matrix[r][i]))
                    {
                        pivot = matrix[r][i];
                        pivotRow = r;
                    }
                }

                if (i != pivotRow)
                {
                    for (int c = 0; c < cols; c++)
                    {
                        double temp = matrix[i][c];
                        matrix[i][c] = matrix[pivotRow][c];
                        matrix[pivotRow][c] = temp;
                    }
                }

                // Clears column i below the pivot by adding a multiple of the pivot row.
                for (int r = i + 1; r < rows; r++)
                {
                    if (matrix[r][i] == 0d)
                        continue;

                    double factor = -(matrix[r][i] / pivot);
                    for (int c = i; c < cols; c++)
                    {
                        matrix[r][c] = matrix[r][c] + matrix[i][c] * factor;
                        // Snaps rounding residue to zero so later tests see exact zeros.
                        if (Math.Abs(matrix[r][c]) < Epsilon)
                            matrix[r][c] = 0d;
                    }
                }
            }

            // Back substitution from the last row upward.
            for (int i = rows - 1; i >= 0; i--)
            {
                if (i == rows - 1)
                {
                    if (Math.Abs(matrix[i][i]) < Epsilon)
                        solution[i] = 0d;
                    else
                        solution[i] = matrix[i][cols - 1] / matrix[i][i];
                }
                else if (Math.Abs(matrix[i][i]) < Epsilon)
                {
                    // A near-zero diagonal sets that unknown to 0 instead of dividing; later rows
                    // then use that 0 in their sums.
                    solution[i] = 0d;
                }
                else
                {
                    double sum = 0d;
                    // Stops before cols − 1 so the right-hand-side column is not mixed into the
                    // sum.
                    for (int c = i + 1; c < cols - 1; c++)
                        sum += matrix[i][c] * solution[c];
                    solution[i] = (matrix[i][cols - 1] - sum) / matrix[i][i];
                }
            }

            return solution;
        }

        /// <summary>
        /// Gauss–Jordan inversion of a square matrix on a copy [A | I], so the input is left
        /// unchanged. Returns null when a zero pivot turns up during elimination.
        /// </summary>
        internal static double[][] InvertMatrix(double[][] matrix)
        {
            double[][] augmented = new double[matrix.Length][];
            for (int row = 0; row < augmented.Length; row++)
            {
                // Width is twice the column count, and the identity fills the right half.
                augmented[row] = new double[matrix[0].Length + matrix[0].Length];
                for (int col = 0; col < augmented[row].Length; col++)
                {
                    if (col < matrix[0].Length)
                        augmented[row][col] = matrix[row][col];
                    else if (col == row + matrix[0].Length)
                        augmented[row][col] = 1d;
                }
            }

            int n = augmented.Length;
            int width = augmented[0].Length;

            // Forward pass: step is 1-based, so step − 1 is the current pivot column.
            for (int step = 1; step <= n; step++)
            {
                double max = Math.Abs(augmented[step - 1][step - 1]);
                int pivotRow = step - 1;
                for (int r = step - 1; r < n; r++)
                {
                    if (Math.Abs(augmented[r][step - 1]) > max)
                    {
                        max = Math.Abs(augmented[r][step - 1]);
                        pivotRow = r;
                    }
                }

                if (pivotRow != step - 1)
                {
                    for (int c = 0; c < width; c++)
                    {
                        double temp = augmented[step - 1][c];
                        augmented[step - 1][c] = augmented[pivotRow][c];
                        augmented[pivotRow][c] = temp;
                    }
                }

                // The zero check sits inside the loop, so the final step, which has no rows below
                // it, never checks its pivot.
                for (int r = step; r < n; r++)
                {
                    if (augmented[step - 1][step - 1] == 0d)
                        return null;

                    double factor = augmented[r][step - 1] / augmented[step - 1][step - 1];
                    for (int c = 0; c < width; c++)
                        augmented[r][c] -= factor * augmented[step - 1][c];
                }
            }

            // Backward pass clears entries above each diagonal, working from the bottom-right
            // upward.
            for (int step = n - 2; step >= 0; step--)
            {
                for (int r = step; r >= 0; r--)
                {
                    if (augmented[step + 1][step + 1] == 0d)
                        return null;

                    double factor = augmented[r][step + 1] / augmented[step + 1][step + 1];
                    // A diagonal that is nonzero but below Epsilon leaves the rows above untouched
                    // instead of dividing by a tiny number.
                    if (Math.Abs(augmented[step + 1][step + 1]) < Epsilon)
                        factor = 0d;

                    for (int c = 0; c < width; c++)
                        augmented[r][c] -= factor * augmented[step + 1][c];
                }
            }

            // Scales each row to make its diagonal 1; a near-zero diagonal zeroes the whole row,
            // so that row of the inverse comes out as zeros.
            for (int row = 0; row < n; row++)
            {
                double diagonal = augmented[row][row];
                if (Math.Abs(diagonal) < Epsilon)
                {
                    for (int c = 0; c < width; c++)
                        augmented[row][c] = 0d;
                }
                else
                {
                    for (int c = 0; c < width; c++)
                        augmented[row][c] /= diagonal;
                }
            }

            // The right half of the reduced matrix is the inverse.
            double[][] inverse = new double[matrix.Length][];
            for (int row = 0; row < n; row++)
            {
                inverse[row] = new double[n];
                for (int col = 0; col < n; col++)
                    inverse[row][col] = augmented[row][col + n];
            }
            return inverse;
        }

        /// <summary>
        /// Returns null for null input; the column count is taken from row 0, so all rows must be
        /// at least that long.
        /// </summary>
        internal static double[][] Transpose(double[][] matrix)
        {
            if (matrix == null)
                return null;

            int rows = matrix.Length;
            int cols = matrix[0].Length;
            double[][] transposed = new double[cols][];
            for (int i = 0; i < cols; i++)
                transposed[i] = new double[rows];

            for (int col = 0; col < cols; col++)
            {
                for (int row = 0; row < rows; row++)
                    transposed[col][row] = matrix[row][col];
            }
            return transposed;
        }

        /// <summary>
        /// Standard row-by-column product; right must have at least as many rows as left has
        /// columns. Either input null gives null.
        /// </summary>
        internal static double[][] Multiply(double[][] left, double[][] right)
        {
            if (left == null || right == null)
                return null;

            int rows = left.Length;
            int inner = left[0].Length;
            int cols = right[0].Length;
            double[][] product = new double[rows][];
            for (int i = 0; i < rows; i++)
                product[i] = new double[cols];

            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < cols; col++)
                {
                    product[row][col] = 0d;
                    for (int m = 0; m < inner; m++)
                        product[row][col] += left[row][m] * right[m][col];
                }
            }
            return product;
        }
    }
}

namespace Rendering.Text2
{
    /// <summary>
    /// Pairs the two StringAlignment values used to place text.
    /// </summary>
    internal class AlignmentSettings
    {
        /// <summary>
        /// Horizontal placement within the layout box.
        /// </summary>
        public StringAlignment Alignment { get; set; }

        /// <summary>
        /// Vertical placement of the lines within the layout box.
        /// </summary>
        public StringAlignment LineAlignment { get; set; }
    }
}
