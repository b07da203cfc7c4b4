/*
 * Evaluates a group of worksheet functions for FormulaEvaluator: a two-sample test, matrix
 * operations, straight-line and log-linear fits, sums of products over stacked matrices, geometric
 * mean, sample and population standard deviation, summation, criteria-based aggregation and a
 * blank test. Each method takes a parsed FormulaNode and the Cell being evaluated and evaluates
 * child nodes through EvaluateNode. Results are converted with FormulaHelpers, passing the
 * workbook's 1904 date-system setting, and the numbers go to LinearRegression,
 * DistributionFunctions, TTestCalculator or RangeEvaluator. Failures mostly come back as
 * ErrorValue results rather than exceptions; two argument-count checks throw FormulaException
 * instead. The criteria methods share one pattern: split each criterion into an operator prefix
 * and an operand with CriteriaEvaluator.SplitOperatorPrefix, then call RangeEvaluator with a mode
 * of 0, 1 or 2.
 */
using System;

using System.Collections;

using App.Charting.Expressions;

using App.Formulas3;

using Arrays;

using ask;

using bcm;

using Calc;

using Codes3;

using Config2;

using Conversion;

using Conversions2;

using Criteria2;

using Errors2;

using Evaluation2;

using Formulas.Evaluation;

using HypothesisTesting;

using Statistics;

using Statistics.Distributions;

using vk;

namespace Formulas5
{
	
	internal partial class FormulaEvaluator
	{
		
		/// <summary>
		/// Reads two samples from children 0 and 1, a tails count from child 2 and a test type from
		/// child 3, then returns TTestCalculator's p-value. If either sample evaluates to null, the
		/// method returns null rather than an error, and later children are not evaluated.
		/// </summary>
		private object EvaluateContingencyTable(FormulaNode node, Cell cell)
		{
			object value = this.EvaluateNode((FormulaNode) node.GetChildren()[0], cell);
			if (value == null)
			{
				return null;
			}
			// The cast to double[] after the error check assumes any non-error result of
			// FlattenToNumbers is a double array.
			value = FormulaHelpers.FlattenToNumbers(value, cell, this.Context.GetSettings().Is1904DateSystem(), true);
			if (value is ErrorValue)
			{
				return value;
			}
			double[] sample1 = (double[]) value;
			value = this.EvaluateNode((FormulaNode) node.GetChildren()[1], cell);
			if (value == null)
			{
				return null;
			}
			value = FormulaHelpers.FlattenToNumbers(value, cell, this.Context.GetSettings().Is1904DateSystem(), true);
			if (value is ErrorValue)
			{
				return value;
			}
			double[] sample2 = (double[]) value;
			object tailsValue = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) node.GetChildren()[2], cell), this.Context.GetSettings().Is1904DateSystem());
			if (tailsValue is ErrorValue)
			{
				return tailsValue;
			}
			// The int cast truncates toward zero, so a tails value of 2.9 becomes 2 and is
			// accepted, while 0.5 becomes 0 and yields Num.
			int tails = (int) ValueConverter.ToDouble(tailsValue);
			if (tails != 1 && tails != 2)
			{
				return ErrorValue.Num;
			}
			object typeValue = FormulaHelpers.ConvertToDouble(this.EvaluateNode((FormulaNode) node.GetChildren()[3], cell), this.Context.GetSettings().Is1904DateSystem());
			if (typeValue is ErrorValue)
			{
				return typeValue;
			}
			// The type is truncated the same way; only 1, 2 and 3 reach the calculator, unchanged,
			// and every other value yields Num.
			int testType = (int) ValueConverter.ToDouble(typeValue);
			switch (testType)
			{
			case 1:
			case 2:
			case 3:
				return TTestCalculator.TTestPValue(sample1, sample2, tails, testType);
			default:
				return ErrorValue.Num;
			}
		}
		
		
		/// <summary>
		/// Evaluates the first count children into jagged double matrices, then picks an operation
		/// by comparing the node name with strings from FeatureFlags.atbh. The four branches are a
		/// chi-square statistic over two matrices, a determinant, an inverse and a product. A name
		/// that matches none of them, or a null name, gives null.
		/// </summary>
		private object EvaluateMatrixOperation(FormulaNode node, Cell cell, int count)
		{
			object[] array = new object[count];
			for (int i = 0; i < count; i++)
			{
				FormulaNode child = (FormulaNode) node.GetChildren()[i];
				object value = this.EvaluateNode(child, cell);
				// ToNumberArray may give null for a child; that null is stored and passed on, and
				// only an ErrorValue stops the loop.
				value = FormulaHelpers.ToNumberArray(value, this.Context.GetSettings().Is1904DateSystem());
				if (value != null && value is ErrorValue)
				{
					return value;
				}
				array[i] = value;
			}
			double[][] first = (double[][]) array[0];
			// With a count of 1 the second matrix stays null; only the chi-square and
			// multiplication branches read it.
			double[][] second = (count <= 1) ? null : ((double[][]) array[1]);
			string text;
			if ((text = node.GetName()) == null)
			{
				return null;
			}
			if (text == FeatureFlags.atbh(344600))
			{
				return DistributionFunctions.ChiSquareStatistic(first, second);
			}
			if (text == FeatureFlags.atbh(344618))
			{
				if (first == null)
				{
					return null;
				}
				// The square check compares the row count with the length of the first row only,
				// so a 2x3 input returns Value.
				if (first.Length != first[0].Length)
				{
					return ErrorValue.Value;
				}
				return LinearRegression.Determinant(first);
			}
			if (text == FeatureFlags.atbh(344636))
			{
				// The inverted matrix is copied into an object matrix, the shape the other array
				// results in this class use.
				return FormulaHelpers.CopyToObjectMatrix(LinearRegression.InvertMatrix(first));
			}
			if (text == FeatureFlags.atbh(344656))
			{
				// The inner dimensions must agree: 2x3 times 3x4 passes and gives a 2x4 product,
				// while 2x3 times 2x2 returns Value.
				if (first[0].Length != second.Length)
				{
					return ErrorValue.Value;
				}
				return FormulaHelpers.CopyToObjectMatrix(LinearRegression.MultiplyMatrices(first, second));
			}
			return null;
		}
		
		
		/// <summary>
		/// Fits a multiple linear model with LinearRegression.FitLinearModel, using y values from
		/// child 0 and known x from child 1. A boolean in child 3 asks for the full result table;
		/// only children 0, 1 and 3 are read.
		/// </summary>
		private object BuildIndexedTable(FormulaNode node, Cell cell)
		{
			double[][] array = null;
			FormulaNode child = (FormulaNode) node.GetChildren()[0];
			object value = this.EvaluateNode(child, cell);
			if (value == null)
			{
				return null;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			if (!(value is Array))
			{
				return null;
			}
			// Flattens y row by row: in a 2x3 range the item at row 1, column 2 lands at index
			// 1*3+2 = 5. The column count comes from the first row, so every row is taken to be
			// that long.
			double[][] matrix = FormulaHelpers.ToNumberMatrix(value, this.Context.GetSettings().Is1904DateSystem());
			double[] row = matrix[0];
			int rowCount = matrix.Length;
			int columnCount = row.Length;
			double[] values = new double[rowCount * columnCount];
			for (int i = 0; i < rowCount; i++)
			{
				row = matrix[i];
				for (int j = 0; j < columnCount; j++)
				{
					values[i * columnCount + j] = row[j];
				}
			}
			object knownXValue = null;
			if (node.GetChildren().Count > 1)
			{
				child = (FormulaNode) node.GetChildren()[1];
				knownXValue = this.EvaluateNode(child, cell);
				if (knownXValue != null && knownXValue is ErrorValue)
				{
					return knownXValue;
				}
			}
			bool flag = false;
			// The flag becomes true only if child 3 evaluates to an actual bool; numbers and text
			// leave it false.
			if (node.GetChildren().Count > 3)
			{
				child = (FormulaNode) node.GetChildren()[3];
				object flagValue = this.EvaluateNode(child, cell);
				if (flagValue != null && flagValue is bool)
				{
					flag = (bool) flagValue;
				}
			}
			if (knownXValue != null)
			{
				array = FormulaHelpers.ToNumberMatrix(knownXValue, this.Context.GetSettings().Is1904DateSystem());
			}
			if (array != null && array.Length != 0)
			{
				// A single row of x as long as y is turned into one column per observation, so 5 y
				// values with a 1x5 x become a 5x1 x. Any other x must have one row per y value,
				// or Ref is returned.
				if (array.Length == 1 && array[0].Length == values.Length)
				{
					array = LinearRegression.Transpose(array);
				}
				else if (array.Length != values.Length)
				{
					return ErrorValue.Ref;
				}
			}
			else
			{
				// Without known x, the predictor is 1..n as a single column: for 3 y values the
				// rows are {1}, {2}, {3}.
				array = new double[values.Length][];
				for (int k = 0; k < values.Length; k++)
				{
					array[k] = new double[1];
					array[k][0] = (double) (k + 1);
				}
			}
			object[][] result = LinearRegression.FitLinearModel(values, array);
			// Outside an array-formula cell and without the flag, only the first result row is
			// returned, reshaped into a column of one-item rows: {a, b, c} becomes {a}, {b}, {c}.
			if (cell != null && !cell.IsArrayFormulaCell() && !flag)
			{
				object[] firstRow = result[0];
				result = new object[firstRow.Length][];
				for (int l = 0; l < firstRow.Length; l++)
				{
					object[] entry = new object[1];
					entry[0] = firstRow[l];
					result[l] = entry;
				}
				return result;
			}
			// In the full table, rows 2 to 4 keep only their first two columns; each later column
			// is overwritten with a string from FeatureFlags.atbh. This loop needs the result to
			// have at least five rows.
			for (int m = 2; m < 5; m++)
			{
				object[] resultRow = result[m];
				for (int n = 2; n < resultRow.Length; n++)
				{
					resultRow[n] = FeatureFlags.atbh(344670);
				}
			}
			return result;
		}
		
		
		/// <summary>
		/// Transposes an array result: double[][] goes through Transpose, and any other array is
		/// cast to object[][] for TransposeObjects. Non-array values, including null and errors,
		/// come back unchanged.
		/// </summary>
		private object ConvertToArray(FormulaNode node, Cell cell)
		{
			FormulaNode child = (FormulaNode) node.GetChildren()[0];
			object value = this.EvaluateNode(child, cell);
			if (value is Array)
			{
				if (value is double[][])
				{
					return LinearRegression.Transpose((double[][]) value);
				}
				return LinearRegression.TransposeObjects((object[][]) value);
			}
			return value;
		}
		
		
		/// <summary>
		/// Fits y = slope*x + intercept to y from child 0 and known x from child 1, then evaluates
		/// the line at new x from child 2 and returns an object matrix shaped like that x. The
		/// boolean in child 3, true by default, is passed to FitSimpleRegression. New x is
		/// evaluated before known x, so an error in new x is returned first.
		/// </summary>
		private object EvaluateLinearTransform(FormulaNode node, Cell cell)
		{
			FormulaNode child = (FormulaNode) node.GetChildren()[0];
			object value = this.EvaluateNode(child, cell);
			if (value == null)
			{
				return null;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			if (!(value is Array))
			{
				return null;
			}
			double[][] matrix = FormulaHelpers.ToNumberMatrix(value, this.Context.GetSettings().Is1904DateSystem());
			double[] row = matrix[0];
			int rowCount = matrix.Length;
			int columnCount = row.Length;
			double[] values = new double[rowCount * columnCount];
			for (int i = 0; i < rowCount; i++)
			{
				row = matrix[i];
				for (int j = 0; j < columnCount; j++)
				{
					values[i * columnCount + j] = row[j];
				}
			}
			double[][] newX = null;
			if (node.GetChildren().Count > 2)
			{
				child = (FormulaNode) node.GetChildren()[2];
				object newXValue = this.EvaluateNode(child, cell);
				if (newXValue != null && newXValue is ErrorValue)
				{
					return newXValue;
				}
				newX = FormulaHelpers.ToNumberMatrix(newXValue, this.Context.GetSettings().Is1904DateSystem());
			}
			bool flag = true;
			if (node.GetChildren().Count > 3)
			{
				child = (FormulaNode) node.GetChildren()[3];
				object flagValue = this.EvaluateNode(child, cell);
				if (flagValue != null && flagValue is bool)
				{
					flag = (bool) flagValue;
				}
			}
			double[][] knownX = null;
			if (node.GetChildren().Count > 1)
			{
				child = (FormulaNode) node.GetChildren()[1];
				object knownXValue = this.EvaluateNode(child, cell);
				if (knownXValue != null && knownXValue is ErrorValue)
				{
					return knownXValue;
				}
				knownX = FormulaHelpers.ToNumberMatrix(knownXValue, this.Context.GetSettings().Is1904DateSystem());
			}
			double[] xs;
			if (knownX != null && knownX.Length != 0)
			{
				// A column of x with one value per y is transposed into a single row; after that
				// only the first row is used as xs.
				if (knownX.Length == values.Length && knownX[0].Length == 1)
				{
					knownX = LinearRegression.Transpose(knownX);
				}
				xs = knownX[0];
				// An empty first row is replaced by 1..n, so the fit still has x values.
				if (xs == null || xs.Length == 0)
				{
					xs = new double[values.Length];
					for (int k = 0; k < values.Length; k++)
					{
						xs[k] = (double) (k + 1);
					}
				}
			}
			else
			{
				// Without known x, xs is 1..n, and it is wrapped in knownX so it can also serve as
				// the new x below.
				xs = new double[values.Length];
				for (int l = 0; l < values.Length; l++)
				{
					xs[l] = (double) (l + 1);
				}
				knownX = new double[1][];
				knownX[0] = xs;
			}
			if (xs.Length != values.Length)
			{
				return ErrorValue.Ref;
			}
			// fit[0] acts as the slope and fit[1] as the intercept: with fit {2, 1}, x = 3
			// predicts 7.
			double[] fit = LinearRegression.FitSimpleRegression(values, xs, flag);
			if (newX == null)
			{
				// Without new x, predictions are made at the known x, shaped like knownX after any
				// transpose, so a column input yields a row of results.
				newX = knownX;
			}
			object[][] result = new object[newX.Length][];
			for (int m = 0; m < newX.Length; m++)
			{
				if (newX != null && newX.Length != 0)
				{
					result[m] = new object[newX[m].Length];
					for (int n = 0; n < newX[m].Length; n++)
					{
						result[m][n] = fit[0] * newX[m][n] + fit[1];
					}
				}
			}
			return result;
		}
		
		
		/// <summary>
		/// Fits a line to ln(y) against x and returns exp(slope*x + intercept) at each new x, which
		/// gives an exponential curve. For example, fit {0.5, 0} at x = 2 gives e^1 ≈ 2.718. The
		/// children and defaults match EvaluateLinearTransform, except that known x is evaluated
		/// before new x.
		/// </summary>
		private object EvaluateLogTransformFit(FormulaNode node, Cell cell)
		{
			FormulaNode child = (FormulaNode) node.GetChildren()[0];
			object value = this.EvaluateNode(child, cell);
			if (value == null)
			{
				return null;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			if (!(value is Array))
			{
				return null;
			}
			double[][] matrix = FormulaHelpers.ToNumberMatrix(value, this.Context.GetSettings().Is1904DateSystem());
			double[] row = matrix[0];
			int rowCount = matrix.Length;
			int columnCount = row.Length;
			double[] values = new double[rowCount * columnCount];
			for (int i = 0; i < rowCount; i++)
			{
				row = matrix[i];
				for (int j = 0; j < columnCount; j++)
				{
					values[i * columnCount + j] = row[j];
				}
			}
			object knownXValue = null;
			if (node.GetChildren().Count > 1)
			{
				child = (FormulaNode) node.GetChildren()[1];
				knownXValue = this.EvaluateNode(child, cell);
				if (knownXValue != null && knownXValue is ErrorValue)
				{
					return knownXValue;
				}
			}
			double[][] newX = null;
			if (node.GetChildren().Count > 2)
			{
				child = (FormulaNode) node.GetChildren()[2];
				object newXValue = this.EvaluateNode(child, cell);
				if (newXValue != null && newXValue is ErrorValue)
				{
					return newXValue;
				}
				newX = FormulaHelpers.ToNumberMatrix(newXValue, this.Context.GetSettings().Is1904DateSystem());
			}
			bool flag = true;
			if (node.GetChildren().Count > 3)
			{
				child = (FormulaNode) node.GetChildren()[3];
				object flagValue = this.EvaluateNode(child, cell);
				if (flagValue != null && flagValue is bool)
				{
					flag = (bool) flagValue;
				}
			}
			double[][] knownX = null;
			if (knownXValue != null)
			{
				knownX = FormulaHelpers.ToNumberMatrix(knownXValue, this.Context.GetSettings().Is1904DateSystem());
			}
			double[] xs;
			if (knownX != null && knownX.Length != 0)
			{
				if (knownX.Length == values.Length && knownX[0].Length == 1)
				{
					knownX = LinearRegression.Transpose(knownX);
				}
				xs = knownX[0];
				if (xs == null || xs.Length == 0)
				{
					xs = new double[values.Length];
					for (int k = 0; k < values.Length; k++)
					{
						xs[k] = (double) (k + 1);
					}
				}
			}
			else
			{
				xs = new double[values.Length];
				for (int l = 0; l < values.Length; l++)
				{
					xs[l] = (double) (l + 1);
				}
			}
			if (xs.Length != values.Length)
			{
				return ErrorValue.Ref;
			}
			for (int m = 0; m < values.Length; m++)
			{
				// Math.Log returns negative infinity for 0 and NaN for a negative y; those values
				// go straight into the fit.
				values[m] = System.Math.Log(values[m]);
			}
			double[] fit = LinearRegression.FitSimpleRegression(values, xs, flag);
			if (newX == null)
			{
				newX = knownX;
				// When neither new nor known x was given, knownX is still null here, so a fresh
				// 1..n row is built for the predictions.
				if (newX == null)
				{
					newX = new double[1][];
					newX[0] = new double[values.Length];
					for (int n = 0; n < values.Length; n++)
					{
						newX[0][n] = (double) (n + 1);
					}
				}
			}
			object[][] result = new object[newX.Length][];
			for (int r = 0; r < newX.Length; r++)
			{
				if (newX != null && newX.Length != 0)
				{
					result[r] = new object[newX[r].Length];
					for (int c = 0; c < newX[r].Length; c++)
					{
						result[r][c] = System.Math.Exp(fit[0] * newX[r][c] + fit[1]);
					}
				}
			}
			return result;
		}
		
		
		/// <summary>
		/// Evaluates every child into a number matrix, requires each to convert and all to share a
		/// row count, then passes them to LinearRegression.SumOfProducts. Only row counts are
		/// compared here, not column counts.
		/// </summary>
		private object EvaluateStackedMatrices(FormulaNode node, Cell cell)
		{
			double[][][] matrices = new double[node.GetChildren().Count][][];
			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				FormulaNode child = (FormulaNode) node.GetChildren()[i];
				object value = this.EvaluateNode(child, cell);
				if (value != null && value is ErrorValue)
				{
					return value;
				}
				double[][] matrix = FormulaHelpers.ToNumberMatrix(value, this.Context.GetSettings().Is1904DateSystem());
				// A child that does not convert leaves a null slot, which the next loop turns into
				// Value.
				if (matrix != null)
				{
					matrices[i] = matrix;
				}
			}
			// Stays -1 until the first matrix sets it. With no children the loop does nothing, and
			// SumOfProducts receives an empty array.
			int rowCount = -1;
			for (int j = 0; j < matrices.Length; j++)
			{
				double[][] matrix = matrices[j];
				if (matrix == null)
				{
					return ErrorValue.Value;
				}
				if (j == 0)
				{
					rowCount = matrix.Length;
				}
				else if (rowCount != matrix.Length)
				{
					return ErrorValue.Value;
				}
			}
			return LinearRegression.SumOfProducts(matrices);
		}
		
		
		/// <summary>
		/// Converts children 0 and 1 to vectors with ToVector; if either is null the result is
		/// null. Otherwise the vectors go to PairwiseCountMatrix, and its output is copied into an
		/// object matrix. The flag returned through out is not used.
		/// </summary>
		private object EvaluateTwoVectorTest(FormulaNode node, Cell cell)
		{
			FormulaNode firstNode = (FormulaNode) node.GetChildren()[0];
			double[] array = this.ToVector(firstNode, cell);
			if (array == null)
			{
				return null;
			}
			FormulaNode secondNode = (FormulaNode) node.GetChildren()[1];
			double[] array2 = this.ToVector(secondNode, cell);
			if (array2 == null)
			{
				return null;
			}
			bool flag = false;
			return FormulaHelpers.CopyToObjectMatrix(DistributionFunctions.PairwiseCountMatrix(array, array2, out flag));
		}
		
		
		/// <summary>
		/// Multiplies every value and takes the count-th root: 2 and 8 give a product of 16, a
		/// count of 2 and a result of 4. Array arguments are gathered through
		/// AppendConvertedValues, and a negative element returns Num. A zero element makes the
		/// product 0 but does not stop evaluation of later arguments.
		/// </summary>
		private object EvaluateGeometricMean(FormulaNode node, Cell cell)
		{
			double product = 1.0;
			int count = 0;
			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				FormulaNode child = (FormulaNode) node.GetChildren()[i];
				object value = this.EvaluateNode(child, cell);
				if (value is Array)
				{
					ArrayList arrayList = new ArrayList();
					value = FormulaHelpers.AppendConvertedValues(arrayList, value, cell, false, false, false, false, this.Context.GetSettings().Is1904DateSystem(), false);
					if (value is ErrorValue)
					{
						return value;
					}
					for (int j = 0; j < arrayList.Count; j++)
					{
						if ((double) arrayList[j] < 0.0)
						{
							return ErrorValue.Num;
						}
						product *= (double) arrayList[j];
					}
					count += arrayList.Count;
					continue;
				}
				if (value == null)
				{
					value = 0.0;
				}
				else
				{
					value = FormulaHelpers.ConvertToNumber(this.Context, value, false);
				}
				if (value is ErrorValue)
				{
					return value;
				}
				double number = (double) value;
				// An empty or zero scalar ends the evaluation with 0 at once, even if later
				// arguments hold errors. Array elements are multiplied without this zero check.
				if (number == 0.0)
				{
					return 0.0;
				}
				// Written as a negated comparison, this test is also true for NaN, so NaN returns
				// Num just as a negative number does.
				if (!(number >= 0.0))
				{
					return ErrorValue.Num;
				}
				product *= number;
				count++;
			}
			// With no numbers at all, for example only empty arrays, the result is Num instead of
			// a root with exponent 1/0.
			if (count == 0)
			{
				return ErrorValue.Num;
			}
			// The root is taken of the whole product, so 1 and 1000 give sqrt(1000) ≈ 31.62.
			return System.Math.Pow(product, 1.0 / (double) count);
		}
		
		
		/// <summary>
		/// Converts child 0 to the x at which to predict, with null becoming 0. CollectNumericPairs
		/// pairs up children 1 and 2, and DistributionFunctions.LinearFitPrediction receives the
		/// two arrays in the order that call returns them.
		/// </summary>
		private object EvaluateDistribution2(FormulaNode node, Cell cell)
		{
			object value = this.EvaluateNode((FormulaNode) node.GetChildren()[0], cell);
			object x = FormulaHelpers.ConvertToDouble(value, this.Context.GetSettings().Is1904DateSystem());
			if (x == null)
			{
				x = 0.0;
			}
			else if (x is ErrorValue)
			{
				return x;
			}
			object knownY = this.EvaluateNode((FormulaNode) node.GetChildren()[1], cell);
			object knownX = this.EvaluateNode((FormulaNode) node.GetChildren()[2], cell);
			object pairs = FormulaHelpers.CollectNumericPairs(knownY, knownX, this.Context.GetSettings());
			if (pairs is ErrorValue)
			{
				return pairs;
			}
			object[] array = (object[]) pairs;
			return DistributionFunctions.LinearFitPrediction((double) x, (double[]) array[0], (double[]) array[1]);
		}
		
		
		/// <summary>
		/// Computes the sample standard deviation in one pass as sqrt((n*sum of squares - sum^2) /
		/// (n(n-1))). For 2, 4 and 6: n = 3, sum = 12, sum of squares = 56, so (168 - 144) / 6 = 4
		/// and the result is 2. Only double values count. A child that evaluates to an error is
		/// returned, but non-double items inside arrays are skipped.
		/// </summary>
		private object EvaluateSampleStdDev(FormulaNode node, Cell cell)
		{
			double result = 0.0;
			double sumOfSquares = 0.0;
			double sum = 0.0;
			int count = 0;
			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				FormulaNode child = (FormulaNode) node.GetChildren()[i];
				object obj = this.EvaluateNode(child, cell);
				if (obj is ErrorValue)
				{
					return obj;
				}
				if (obj is double)
				{
					double number = (double) obj;
					sum += number;
					sumOfSquares += number * number;
					count++;
				}
				else if (obj is Array)
				{
					// Only jagged arrays contribute, because each outer element must itself be an
					// Array; a flat array of doubles adds nothing.
					foreach (object row in (Array) obj)
					{
						if (!(row is Array))
						{
							continue;
						}
						foreach (object item in (Array) row)
						{
							if (!(item is double))
							{
								continue;
							}
							double number = (double) item;
							sum += number;
							sumOfSquares += number * number;
							count++;
						}
					}
				}
			}
			// Fewer than two numbers give DivideByZero, since n - 1 would be 0.
			if (count < 2)
			{
				return ErrorValue.DivideByZero;
			}
			result = System.Math.Sqrt((count * sumOfSquares - sum * sum) / ((double) count * (count - 1)));
			return result;
		}
		
		
		/// <summary>
		/// Uses the same one-pass sums as EvaluateSampleStdDev but divides by n squared. For 2, 4
		/// and 6 that is 24 / 9, whose root is about 1.633. One number is enough; none gives
		/// DivideByZero.
		/// </summary>
		private object EvaluatePopulationStdDev(FormulaNode node, Cell cell)
		{
			double result = 0.0;
			double sumOfSquares = 0.0;
			double sum = 0.0;
			int count = 0;
			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				FormulaNode child = (FormulaNode) node.GetChildren()[i];
				object obj = this.EvaluateNode(child, cell);
				if (obj is ErrorValue)
				{
					return obj;
				}
				if (obj is double)
				{
					double number = (double) obj;
					sum += number;
					sumOfSquares += number * number;
					count++;
				}
				else if (obj is Array)
				{
					foreach (object row in (Array) obj)
					{
						if (!(row is Array))
						{
							continue;
						}
						foreach (object item in (Array) row)
						{
							if (!(item is double))
							{
								continue;
							}
							double number = (double) item;
							sum += number;
							sumOfSquares += number * number;
							count++;
						}
					}
				}
			}
			if (count < 1)
			{
				return ErrorValue.DivideByZero;
			}
			result = System.Math.Sqrt((count * sumOfSquares - sum * sum) / ((double) count * count));
			return result;
		}
		
		
		/// <summary>
		/// Looks up the sheet named by reference.ahki and forwards the four ahkk fields, with the
		/// node, to EvaluateRangeFallback.
		/// </summary>
		private object EvaluateFromReference(FormulaNode node, RangeReference reference, Cell cell)
		{
			return this.EvaluateRangeFallback(node, this.Context.Worksheets().GetSheet(reference.ahki), cell, reference.ahkk.hyi, reference.ahkk.hyj, reference.ahkk.hyk, reference.ahkk.hyl);
		}
		
		
		/// <summary>
		/// Adds up all arguments: null children are skipped, and range references are resolved
		/// through EvaluateFromReference. Each value goes through FormulaHelpers.ConvertToNumber
		/// with a flag chosen from the child's node kind and first data code. The first error found
		/// anywhere is returned.
		/// </summary>
		private object EvaluateSum(FormulaNode node, Cell cell)
		{
			double num = 0.0;
			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				FormulaNode child = (FormulaNode) node.GetChildren()[i];
				object obj = this.EvaluateNode(child, cell);
				if (obj == null)
				{
					continue;
				}
				if (obj is ErrorValue)
				{
					return obj;
				}
				// The flag starts true. For operator nodes it stays true only for data codes 16
				// and 17; for other nodes with data, codes 11, 23, 29, 33 and 34 clear it. Nodes
				// without data keep true.
				bool isMax = true;
				if (obj is RangeReference)
				{
					RangeReference reference = (RangeReference) obj;
					obj = this.EvaluateFromReference(node, reference, cell);
					isMax = true;
				}
				else if (child.GetData() != null)
				{
					NodeKind area = child.GetNodeKind();
					if (area == NodeKind.Operator)
					{
						switch (child.GetData()[0])
						{
						case 16:
						case 17:
							break;
						default:
							isMax = false;
							break;
						}
					}
					else
					{
						switch (child.GetData()[0])
						{
						case 11:
						case 23:
						case 29:
						case 33:
						case 34:
							isMax = false;
							break;
						}
					}
				}
				// Jagged object arrays are summed item by item; null rows and null items are
				// skipped, and an error item is returned immediately.
				if (obj is object[][])
				{
					object[][] rows = (object[][]) obj;
					for (int j = 0; j < rows.Length; j++)
					{
						object[] array = rows[j];
						if (array != null)
						{
							for (int k = 0; k < array.Length; k++)
							{
								if (array[k] != null)
								{
									if (array[k] is ErrorValue)
									{
										return array[k];
									}
									object number = FormulaHelpers.ConvertToNumber(this.Context, array[k], isMax);
									if (number is ErrorValue)
									{
										return number;
									}
									num += (double) number;
								}
							}
						}
					}
				}
				else
				{
					obj = FormulaHelpers.ConvertToNumber(this.Context, obj, isMax);
					if (obj is ErrorValue)
					{
						return obj;
					}
					num += (double) obj;
				}
			}
			return num;
		}
		
		
		/// <summary>
		/// Children are a criteria range (0), a criterion (1) and an optional value range (2),
		/// which defaults to the criteria range. The mode chosen from the name in the first block
		/// is used only on the array-criteria path. The scalar path matches the name again against
		/// other FeatureFlags.atbh strings and passes mode 0, 1 or 2 directly; an unmatched name
		/// returns null.
		/// </summary>
		private object EvaluateCallWithNames(FormulaNode node, Cell cell)
		{
			int num = 0;
			string text;
			if ((text = node.GetName()) != null)
			{
				if (!(text == FeatureFlags.atbh(344682)))
				{
					if (!(text == FeatureFlags.atbh(344696)))
					{
						if (text == FeatureFlags.atbh(344718))
						{
							num = 2;
						}
					}
					else
					{
						num = 1;
					}
				}
				else
				{
					num = 0;
				}
			}
			object range = this.EvaluateNode((FormulaNode) node.GetChildren()[0], cell);
			if (range is ErrorValue)
			{
				return range;
			}
			// The grid path is taken only when the cell is an array-formula cell and the criterion
			// evaluated to an Array.
			bool flag = cell != null && cell.IsArrayFormulaCell();
			object[] ranges = new object[]
			{
				range
			};
			string[] operators = new string[1];
			object[] criteria = new object[1];
			object criterion = this.EvaluateNode((FormulaNode) node.GetChildren()[1], cell);
			object valueRange = range;
			if (node.GetChildren().Count == 3)
			{
				valueRange = this.EvaluateNode((FormulaNode) node.GetChildren()[2], cell);
				if (valueRange is ErrorValue)
				{
					return valueRange;
				}
			}
			// A null criterion returns 0.0. This check runs after the value range is evaluated, so
			// an error in the value range takes precedence.
			if (criterion == null)
			{
				return 0.0;
			}
			// An error criterion is not returned; its error text becomes the criterion to match.
			if (criterion is ErrorValue)
			{
				criterion = EnumConverter.ErrorCodeText((ErrorValue) criterion);
				object[] parts = CriteriaEvaluator.SplitOperatorPrefix((string) criterion);
				operators[0] = (string) parts[0];
				criteria[0] = parts[1];
			}
			else if (flag && criterion is Array)
			{
				Array criteriaArray = (Array) criterion;
				string[][] operatorGrid = new string[criteriaArray.Length][];
				object[][] criteriaGrid = new object[criteriaArray.Length][];
				// Each element of the criteria array may be a row array or a scalar; a scalar
				// becomes a one-item row. Null elements leave null rows in both grids.
				for (int i = 0; i < criteriaArray.Length; i++)
				{
					object value = criteriaArray.GetValue(i);
					if (value != null)
					{
						if (value is Array)
						{
							Array rowArray = (Array) value;
							operatorGrid[i] = new string[rowArray.Length];
							criteriaGrid[i] = new object[rowArray.Length];
							for (int j = 0; j < rowArray.Length; j++)
							{
								object item = rowArray.GetValue(j);
								item = FormulaHelpers.ToScalarText(item);
								if (item is ErrorValue)
								{
									return item;
								}
								string itemText = (string) item;
								object[] parts = CriteriaEvaluator.SplitOperatorPrefix(itemText);
								operatorGrid[i][j] = (string) parts[0];
								criteriaGrid[i][j] = parts[1];
							}
						}
						else
						{
							operatorGrid[i] = new string[1];
							criteriaGrid[i] = new object[1];
							object scalar = FormulaHelpers.ToScalarText(value);
							if (scalar is ErrorValue)
							{
								return scalar;
							}
							string scalarText = (string) scalar;
							object[] parts = CriteriaEvaluator.SplitOperatorPrefix(scalarText);
							operatorGrid[i][0] = (string) parts[0];
							criteriaGrid[i][0] = parts[1];
						}
					}
				}
				return RangeEvaluator.ComputeAggregateGrid(this, this.Context.Worksheets(), cell, valueRange, ranges, operatorGrid, criteriaGrid, num);
			}
			else
			{
				criterion = FormulaHelpers.ToScalarText(criterion);
				if (criterion is ErrorValue)
				{
					return criterion;
				}
				string args = (string) criterion;
				object[] parts = CriteriaEvaluator.SplitOperatorPrefix(args);
				operators[0] = (string) parts[0];
				criteria[0] = parts[1];
			}
			string functionName;
			if ((functionName = node.GetName()) != null)
			{
				if (!(functionName == FeatureFlags.atbh(344736)))
				{
					if (!(functionName == FeatureFlags.atbh(344750)))
					{
						if (functionName == FeatureFlags.atbh(344772))
						{
							return RangeEvaluator.AggregateCriteria(this, this.Context.Worksheets(), cell, valueRange, ranges, operators, criteria, 2, false);
						}
					}
					else
					{
						return RangeEvaluator.AggregateCriteria(this, this.Context.Worksheets(), cell, valueRange, ranges, operators, criteria, 1, false);
					}
				}
				else
				{
					return RangeEvaluator.AggregateCriteria(this, this.Context.Worksheets(), cell, valueRange, ranges, operators, criteria, 0, false);
				}
			}
			return null;
		}
		
		
		/// <summary>
		/// Child 0 is the value range, followed by (range, criterion) pairs from child 1. The pair
		/// count is (children - 1) / 2, so with 6 children there are 2 pairs over children 1 to 4
		/// and child 5 is ignored. The call passes mode 0 with true.
		/// </summary>
		private object EvaluateNamedArguments(FormulaNode node, Cell cell)
		{
			object valueRange = this.EvaluateNode((FormulaNode) node.GetChildren()[0], cell);
			if (valueRange is ErrorValue)
			{
				return valueRange;
			}
			int offset = 1;
			int pairCount = (node.GetChildren().Count - 1) / 2;
			object[] ranges = new object[pairCount];
			string[] operators = new string[pairCount];
			object[] criteria = new object[pairCount];
			for (int i = 0; i < pairCount; i++)
			{
				ranges[i] = this.EvaluateNode((FormulaNode) node.GetChildren()[i * 2 + offset], cell);
				object obj = this.EvaluateNode((FormulaNode) node.GetChildren()[i * 2 + offset + 1], cell);
				// Null and array criteria are reduced to scalar text first; other values pass
				// through unchanged.
				if (obj == null || obj is Array)
				{
					obj = FormulaHelpers.ToScalarText(obj);
				}
				if (obj is ErrorValue)
				{
					return obj;
				}
				if (obj is string)
				{
					string text = (string) obj;
					object[] parts = CriteriaEvaluator.SplitOperatorPrefix(text);
					operators[i] = (string) parts[0];
					criteria[i] = parts[1];
				}
				else
				{
					// Non-string criteria, such as numbers or booleans, keep their value and get
					// the operator from FeatureFlags.atbh instead of a parsed prefix.
					operators[i] = FeatureFlags.atbh(344790);
					criteria[i] = obj;
				}
			}
			return RangeEvaluator.AggregateCriteria(this, this.Context.Worksheets(), cell, valueRange, ranges, operators, criteria, 0, true);
		}
		
		
		/// <summary>
		/// Requires exactly two children; otherwise it throws FormulaException, and building that
		/// message reads the cell's sheet name and address. The first child serves as both the
		/// value range and the single criteria range, and the call uses mode 2 with false.
		/// </summary>
		private object EvaluateSingleNamedArgument(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 2)
			{
				throw new FormulaException(ErrorCode.WrongArgumentCount, FeatureFlags.atbh(344802) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(344844)
					+ cell.GetAddress());
			}
			object value = this.EvaluateNode((FormulaNode) node.GetChildren()[0], cell);
			object obj2 = this.EvaluateNode((FormulaNode) node.GetChildren()[1], cell);
			if (obj2 == null)
			{
				// A null criterion becomes the boxed integer 0, not a double, and takes the
				// non-string branch below.
				obj2 = 0;
			}
			string[] array = new string[1];
			object[] array2 = new object[1];
			if (obj2 is string)
			{
				string text = (string) obj2;
				object[] parts = CriteriaEvaluator.SplitOperatorPrefix(text);
				array[0] = (string) parts[0];
				array2[0] = parts[1];
			}
			else
			{
				array[0] = FeatureFlags.atbh(344796);
				array2[0] = obj2;
			}
			object[] ranges = new object[1];
			ranges[0] = value;
			return RangeEvaluator.AggregateCriteria(this, this.Context.Worksheets(), cell, value, ranges, array, array2, 2, false);
		}
		
		
		/// <summary>
		/// All children form (range, criterion) pairs starting at index 0, and the first range
		/// doubles as the value range. The pair count is children / 2, so with 5 children the last
		/// one is ignored. Every criterion is turned into text, and the call uses mode 2 with true.
		/// </summary>
		private object EvaluateNamedPairs(FormulaNode node, Cell cell)
		{
			int offset = 0;
			int pairCount = node.GetChildren().Count / 2;
			object[] ranges = new object[pairCount];
			string[] operators = new string[pairCount];
			object[] criteria = new object[pairCount];
			for (int i = 0; i < pairCount; i++)
			{
				ranges[i] = this.EvaluateNode((FormulaNode) node.GetChildren()[i * 2 + offset], cell);
				object obj = this.EvaluateNode((FormulaNode) node.GetChildren()[i * 2 + offset + 1], cell);
				obj = FormulaHelpers.ToScalarText(obj);
				if (obj is ErrorValue)
				{
					return obj;
				}
				string text = (string) obj;
				object[] parts = CriteriaEvaluator.SplitOperatorPrefix(text);
				operators[i] = (string) parts[0];
				criteria[i] = parts[1];
			}
			return RangeEvaluator.AggregateCriteria(this, this.Context.Worksheets(), cell, ranges[0], ranges, operators, criteria, 2, true);
		}
		
		
		/// <summary>
		/// Follows EvaluateNamedArguments, with child 0 as the value range and pairs from child 1,
		/// but every criterion is forced to text and the call uses mode 1.
		/// </summary>
		private object EvaluateNamedPairsWithFlag(FormulaNode node, Cell cell)
		{
			object valueRange = this.EvaluateNode((FormulaNode) node.GetChildren()[0], cell);
			if (valueRange is ErrorValue)
			{
				return valueRange;
			}
			int offset = 1;
			int pairCount = (node.GetChildren().Count - 1) / 2;
			object[] ranges = new object[pairCount];
			string[] operators = new string[pairCount];
			object[] criteria = new object[pairCount];
			for (int i = 0; i < pairCount; i++)
			{
				ranges[i] = this.EvaluateNode((FormulaNode) node.GetChildren()[i * 2 + offset], cell);
				object obj = this.EvaluateNode((FormulaNode) node.GetChildren()[i * 2 + offset + 1], cell);
				obj = FormulaHelpers.ToScalarText(obj);
				if (obj is ErrorValue)
				{
					return obj;
				}
				string text = (string) obj;
				object[] parts = CriteriaEvaluator.SplitOperatorPrefix(text);
				operators[i] = (string) parts[0];
				criteria[i] = parts[1];
			}
			return RangeEvaluator.AggregateCriteria(this, this.Context.Worksheets(), cell, valueRange, ranges, operators, criteria, 1, true);
		}
		
		
		/// <summary>
		/// Requires exactly one child; otherwise it throws FormulaException. A null value returns
		/// true, an error is returned as is, and arrays are converted through
		/// ArrayHelpers.ToObjectRows. Any other value goes to MathOps.Not.
		/// </summary>
		private object EvaluateIsBlank(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 1)
			{
				throw new FormulaException(ErrorCode.WrongArgumentCount, FeatureFlags.atbh(344850) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(344892)
					+ cell.GetAddress());
			}
			object value = this.EvaluateNode((FormulaNode) node.GetChildren()[0], cell);
			if (value == null)
			{
				return true;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is Array)
			{
				return ArrayHelpers.ToObjectRows(this.Context, value);
			}
			return MathOps.Not(this.Context, value);
		}
	}
}
