/*
 * These methods compute statistical, regression, matrix and criteria-based aggregate results for
 * formula nodes. Each one reads its arguments with EvaluateOperand and converts them to doubles or
 * numeric matrices through FormulaHelpers, passing the workbook's 1904 date-system setting so
 * dates become serial numbers consistently. The numeric work is then handed to LinearRegression,
 * DistributionFunctions, TTestCalculator or ArrayOps. An ErrorValue from an argument is generally
 * returned at once. For criteria-based aggregation, each criterion is reduced to text and split by
 * CriteriaEvaluator.SplitOperatorPrefix into an operator and an operand before ArrayOps receives
 * them together with an integer mode.
 */
using Config2;
using App.Spreadsheet3;
using Conversion;
using Formulas6;
using Codes3;
using vk;
using Statistics.Distributions;
using Criteria2;
using Statistics;
using Conversions2;
using HypothesisTesting;
using App.Charting.Expressions;
using App.Formulas3;
using System;
using System.Collections;
using Workbook.ArrayCalc;
using bcm;
using Errors2;
using Evaluation2;
namespace Formulas3
{
	internal partial class FormulaEvaluator
	{
		/// <summary>
		/// Reads four children in order: sample one, sample two, a tails value and a test-type
		/// value. A null from either sample is returned as null rather than as an error. The
		/// test-type child is evaluated only after tails has passed the check, so tails outside 1
		/// or 2 yields Num even when the type argument holds an error. Only a tails of 1 or 2
		/// combined with a type of 1, 2 or 3 reaches TTestCalculator.
		/// </summary>
		private object ComputeTwoWayTest(FormulaNode node, Cell cell)
		{
			object value = this.EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
			if (value == null)
			{
				return null;
			}
			// The non-error result is cast to double[] just below, so FlattenToNumbers must return
			// either a double[] or an ErrorValue for this call.
			value = FormulaHelpers.FlattenToNumbers(value, cell, this.Context.GetSettings().Is1904DateSystem(), true);
			if (value is ErrorValue)
			{
				return (ErrorValue)value;
			}
			double[] firstSample = (double[])value;
			value = this.EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
			if (value == null)
			{
				return null;
			}
			value = FormulaHelpers.FlattenToNumbers(value, cell, this.Context.GetSettings().Is1904DateSystem(), true);
			if (value is ErrorValue)
			{
				return (ErrorValue)value;
			}
			double[] secondSample = (double[])value;
			object tailsValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)node.GetChildren()[2], cell), this.Context.GetSettings().Is1904DateSystem());
			if (tailsValue is ErrorValue)
			{
				return (ErrorValue)tailsValue;
			}
			// The int cast truncates toward zero, so 2.9 becomes 2 and is accepted, while 0.7
			// becomes 0 and falls to the Num error.
			int tails = (int)ValueConverter.ToDouble(tailsValue);
			switch (tails)
			{
			case 1:
			case 2:
			{
				object typeValue = FormulaHelpers.ConvertToDouble(this.EvaluateOperand((FormulaNode)node.GetChildren()[3], cell), this.Context.GetSettings().Is1904DateSystem());
				if (typeValue is ErrorValue)
				{
					return (ErrorValue)typeValue;
				}
				int testType = (int)ValueConverter.ToDouble(typeValue);
				switch (testType)
				{
				case 1:
				case 2:
				case 3:
					return TTestCalculator.TTestPValue(firstSample, secondSample, tails, testType);
				default:
					return ErrorValue.Num;
				}
			}
			default:
				return ErrorValue.Num;
			}
		}

		/// <summary>
		/// Evaluates the first count children, converts each with ToNumberArray, and then
		/// dispatches on the node's name. The four names select, in order of comparison: a
		/// chi-square statistic over first and second, the determinant of first, the inverse of
		/// first, or the product first × second. Any other name returns null. The operand is only
		/// read as second when count is above 1, so the single-operand branches must be called with
		/// count 1 or with a second operand that is ignored.
		/// </summary>
		private object ComputeMatrixOperation(FormulaNode node, Cell cell, int count)
		{
			object[] operands = new object[count];
			for (int i = 0; i < count; i++)
			{
				object operand = this.EvaluateOperand((FormulaNode)node.GetChildren()[i], cell);
				operand = FormulaHelpers.ToNumberArray(operand, this.Context.GetSettings().Is1904DateSystem());
				// A null operand is stored as it is; only an ErrorValue stops evaluation early.
				if (operand != null && operand is ErrorValue)
				{
					return operand;
				}
				operands[i] = operand;
			}
			double[][] first = (double[][])operands[0];
			double[][] second = null;
			if (count > 1)
			{
				second = (double[][])operands[1];
			}
			string text;
			if ((text = node.GetName()) != null)
			{
				if (!(text == FeatureFlags.atbh(328960)))
				{
					if (!(text == FeatureFlags.atbh(328978)))
					{
						if (!(text == FeatureFlags.atbh(328996)))
						{
							if (!(text == FeatureFlags.atbh(329016)))
							{
								return null;
							}
							// For the product, the column count of first's top row must equal the
							// row count of second. For example, a 2×3 and a 3×4 matrix pass (3 ==
							// 3), while a 2×3 and a 2×3 matrix give a Value error.
							if (first[0].Length != second.Length)
							{
								return ErrorValue.Value;
							}
							return FormulaHelpers.CopyToObjectMatrix(LinearRegression.MultiplyMatrices(first, second));
						}
						else
						{
							return FormulaHelpers.CopyToObjectMatrix(LinearRegression.InvertMatrix(first));
						}
					}
					else
					{
						if (first == null)
						{
							return null;
						}
						// The determinant needs a square matrix, and the width is taken from the
						// top row only. A 3×3 matrix passes, and a 2×3 matrix returns Value.
						if (first.Length != first[0].Length)
						{
							return ErrorValue.Value;
						}
						return LinearRegression.Determinant(first);
					}
				}
				else
				{
					return DistributionFunctions.ChiSquareStatistic(first, second);
				}
			}
			return null;
		}

		/// <summary>
		/// Fits a linear model with LinearRegression.FitLinearModel. Child 0 supplies the known
		/// y-values, child 1 optionally supplies known x-values, and child 3, when it is a bool,
		/// sets the cut flag. Child 2 is not evaluated. The y-values must be an array; a scalar
		/// returns null. The shape of the result depends on whether the calling cell is an
		/// array-formula cell.
		/// </summary>
		private object BuildRankedTable(FormulaNode node, Cell cell)
		{
			double[][] knownX = null;
			FormulaNode argument = (FormulaNode)node.GetChildren()[0];
			object value = this.EvaluateOperand(argument, cell);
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
			// Flattens y in row-major order using index r * columnCount + c. For example,
			// [[1,2,3],[4,5,6]] becomes [1,2,3,4,5,6]. The width is taken from row 0, so every row
			// is expected to be at least that long.
			double[] knownY = new double[rowCount * columnCount];
			for (int r = 0; r < rowCount; r++)
			{
				row = matrix[r];
				for (int c = 0; c < columnCount; c++)
				{
					knownY[r * columnCount + c] = row[c];
				}
			}
			value = null;
			if (node.GetChildren().Count > 1)
			{
				argument = (FormulaNode)node.GetChildren()[1];
				value = this.EvaluateOperand(argument, cell);
				if (value != null && value is ErrorValue)
				{
					return value;
				}
			}
			bool cut = false;
			if (node.GetChildren().Count > 3)
			{
				argument = (FormulaNode)node.GetChildren()[3];
				object statsValue = this.EvaluateOperand(argument, cell);
				if (statsValue != null && statsValue is bool)
				{
					cut = (bool)statsValue;
				}
			}
			if (value != null)
			{
				knownX = FormulaHelpers.ToNumberMatrix(value, this.Context.GetSettings().Is1904DateSystem());
			}
			// Known x must supply one row per y-value. When its row count differs but the length
			// of its top row matches, it is transposed. For example, with 5 y-values, a 2×5 x
			// becomes 5×2. When neither dimension matches, the method returns Ref.
			if (knownX != null && knownX.Length != 0)
			{
				if (knownX.Length != knownY.Length)
				{
					if (knownX[0].Length != knownY.Length)
					{
						return ErrorValue.Ref;
					}
					knownX = LinearRegression.Transpose(knownX);
				}
			}
			else
			{
				// With no known x, the default is a single column of positions 1..n. For 4
				// y-values that gives the rows {1},{2},{3},{4}.
				knownX = new double[knownY.Length][];
				for (int i = 0; i < knownY.Length; i++)
				{
					knownX[i] = new double[1];
					knownX[i][0] = (double)(i + 1);
				}
			}
			object[][] table = LinearRegression.FitLinearModel(knownY, knownX);
			// In an ordinary non-array cell with cut false, only the first row of the fitted table
			// is kept, and it is reshaped into a column of one-element rows.
			if (cell != null && !cell.IsArrayFormulaCell() && !cut)
			{
				object[] key = table[0];
				table = new object[key.Length][];
				for (int i = 0; i < key.Length; i++)
				{
					table[i] = new object[] { key[i] };
				}
				return table;
			}
			// Otherwise, in rows 2 to 4, every column from index 2 onward is overwritten with a
			// fixed text value. The table therefore needs at least five rows.
			for (int r = 2; r < 5; r++)
			{
				object[] tableRow = table[r];
				for (int c = 2; c < tableRow.Length; c++)
				{
					tableRow[c] = FeatureFlags.atbh(329030);
				}
			}
			return table;
		}

		/// <summary>
		/// Swaps rows and columns of an array result. A double[][] goes through Transpose, and any
		/// other array is cast to object[][] for TransposeObjects. Scalars, null and errors are
		/// returned unchanged.
		/// </summary>
		private object TransposeMatrix2(FormulaNode node, Cell cell)
		{
			object value = this.EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
			if (value is Array)
			{
				if (value is double[][])
				{
					return LinearRegression.Transpose((double[][])value);
				}
				else
				{
					return LinearRegression.TransposeObjects((object[][])value);
				}
			}
			else
			{
				return value;
			}
		}

		/// <summary>
		/// Fits a straight line to the y-values from child 0 and evaluates it at new x-values.
		/// Children are read in the order 2 (new x), 3 (bool passed to FitSimpleRegression, default
		/// true) and then 1 (known x), so an error in new x is reported before an error in known x.
		/// Each result cell is coefficients[0] * x + coefficients[1]. For example, coefficients {2,
		/// 1} at x = 3 give 7.
		/// </summary>
		private object ComputeNormalizedScores(FormulaNode node, Cell cell)
		{
			FormulaNode argument = (FormulaNode)node.GetChildren()[0];
			object value = this.EvaluateOperand(argument, cell);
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
			// The y-values are flattened row by row exactly as in BuildRankedTable; a non-array
			// first argument returns null.
			double[] knownY = new double[rowCount * columnCount];
			for (int r = 0; r < rowCount; r++)
			{
				row = matrix[r];
				for (int c = 0; c < columnCount; c++)
				{
					knownY[r * columnCount + c] = row[c];
				}
			}
			double[][] newX = null;
			if (node.GetChildren().Count > 2)
			{
				argument = (FormulaNode)node.GetChildren()[2];
				object newXValue = this.EvaluateOperand(argument, cell);
				if (newXValue != null && newXValue is ErrorValue)
				{
					return newXValue;
				}
				newX = FormulaHelpers.ToNumberMatrix(newXValue, this.Context.GetSettings().Is1904DateSystem());
			}
			bool cut = true;
			if (node.GetChildren().Count > 3)
			{
				argument = (FormulaNode)node.GetChildren()[3];
				object constantValue = this.EvaluateOperand(argument, cell);
				if (constantValue != null && constantValue is bool)
				{
					cut = (bool)constantValue;
				}
			}
			double[][] knownX = null;
			if (node.GetChildren().Count > 1)
			{
				argument = (FormulaNode)node.GetChildren()[1];
				object knownXValue = this.EvaluateOperand(argument, cell);
				if (knownXValue != null && knownXValue is ErrorValue)
				{
					return knownXValue;
				}
				knownX = FormulaHelpers.ToNumberMatrix(knownXValue, this.Context.GetSettings().Is1904DateSystem());
			}
			double[] key;
			if (knownX != null && knownX.Length != 0)
			{
				// An n×1 column of known x that matches the y count is turned into a single row.
				// After that, only row 0 is used as the x-values. For example, a 5×1 column
				// becomes 1×5, while a 2×5 block contributes only its top row.
				if (knownX.Length == knownY.Length && knownX[0].Length == 1)
				{
					knownX = LinearRegression.Transpose(knownX);
				}
				key = knownX[0];
				if (key == null || key.Length == 0)
				{
					key = new double[knownY.Length];
					for (int i = 0; i < knownY.Length; i++)
					{
						key[i] = (double)(i + 1);
					}
				}
			}
			else
			{
				// Without known x, positions 1..n act as x. They are also stored as knownX so that
				// the default prediction points are these same positions.
				key = new double[knownY.Length];
				for (int i = 0; i < knownY.Length; i++)
				{
					key[i] = (double)(i + 1);
				}
				knownX = new double[1][];
				knownX[0] = key;
			}
			// The x-vector must pair one-to-one with y; three x-values against four y-values
			// return Ref.
			if (key.Length != knownY.Length)
			{
				return ErrorValue.Ref;
			}
			double[] coefficients = LinearRegression.FitSimpleRegression(knownY, key, cut);
			if (newX == null)
			{
				// With no new x, predictions are made at the known x points, so the result has the
				// same shape as knownX.
				newX = knownX;
			}
			object[][] results = new object[newX.Length][];
			for (int r = 0; r < newX.Length; r++)
			{
				if (newX != null && newX.Length != 0)
				{
					results[r] = new object[newX[r].Length];
					for (int c = 0; c < newX[r].Length; c++)
					{
						results[r][c] = coefficients[0] * newX[r][c] + coefficients[1];
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Follows the same argument handling as ComputeNormalizedScores, except that the known x
		/// child is read before new x. It fits a line to ln(y) rather than y and returns
		/// exp(coefficients[0] * x + coefficients[1]) for each new x. For example, coefficients
		/// {0.5, 1} at x = 2 give exp(2), about 7.389.
		/// </summary>
		private object ComputeLogScores(FormulaNode node, Cell cell)
		{
			FormulaNode argument = (FormulaNode)node.GetChildren()[0];
			object value = this.EvaluateOperand(argument, cell);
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
			double[] knownY = new double[rowCount * columnCount];
			for (int r = 0; r < rowCount; r++)
			{
				row = matrix[r];
				for (int c = 0; c < columnCount; c++)
				{
					knownY[r * columnCount + c] = row[c];
				}
			}
			value = null;
			if (node.GetChildren().Count > 1)
			{
				argument = (FormulaNode)node.GetChildren()[1];
				value = this.EvaluateOperand(argument, cell);
				if (value != null && value is ErrorValue)
				{
					return value;
				}
			}
			double[][] newX = null;
			if (node.GetChildren().Count > 2)
			{
				argument = (FormulaNode)node.GetChildren()[2];
				object newXValue = this.EvaluateOperand(argument, cell);
				if (newXValue != null && newXValue is ErrorValue)
				{
					return newXValue;
				}
				newX = FormulaHelpers.ToNumberMatrix(newXValue, this.Context.GetSettings().Is1904DateSystem());
			}
			bool cut = true;
			if (node.GetChildren().Count > 3)
			{
				argument = (FormulaNode)node.GetChildren()[3];
				object constantValue = this.EvaluateOperand(argument, cell);
				if (constantValue != null && constantValue is bool)
				{
					cut = (bool)constantValue;
				}
			}
			double[][] knownX = null;
			if (value != null)
			{
				knownX = FormulaHelpers.ToNumberMatrix(value, this.Context.GetSettings().Is1904DateSystem());
			}
			double[] key;
			if (knownX != null && knownX.Length != 0)
			{
				// As in the linear variant, a matching n×1 column is transposed, and only its
				// first row is used as the x-values. Unlike that variant, knownX stays null when
				// no known x is supplied.
				if (knownX.Length == knownY.Length && knownX[0].Length == 1)
				{
					knownX = LinearRegression.Transpose(knownX);
				}
				key = knownX[0];
				if (key == null || key.Length == 0)
				{
					key = new double[knownY.Length];
					for (int i = 0; i < knownY.Length; i++)
					{
						key[i] = (double)(i + 1);
					}
				}
			}
			else
			{
				key = new double[knownY.Length];
				for (int i = 0; i < knownY.Length; i++)
				{
					key[i] = (double)(i + 1);
				}
			}
			if (key.Length != knownY.Length)
			{
				return ErrorValue.Ref;
			}
			for (int i = 0; i < knownY.Length; i++)
			{
				// Every y must be strictly positive before the logarithm is taken. The negated
				// comparison also rejects NaN, and the first failing value returns Num, leaving
				// earlier entries already logged.
				if (!(knownY[i] > 0.0))
				{
					return ErrorValue.Num;
				}
				knownY[i] = Math.Log(knownY[i]);
			}
			double[] coefficients = LinearRegression.FitSimpleRegression(knownY, key, cut);
			if (newX == null)
			{
				newX = knownX;
				// When neither new x nor known x is present, the prediction points default to a
				// single row 1..n, matching the x-values used for the fit.
				if (newX == null)
				{
					newX = new double[1][];
					newX[0] = new double[knownY.Length];
					for (int i = 0; i < knownY.Length; i++)
					{
						newX[0][i] = (double)(i + 1);
					}
				}
			}
			object[][] results = new object[newX.Length][];
			for (int r = 0; r < newX.Length; r++)
			{
				if (newX != null && newX.Length != 0)
				{
					results[r] = new object[newX[r].Length];
					for (int c = 0; c < newX[r].Length; c++)
					{
						results[r][c] = Math.Exp(coefficients[0] * newX[r][c] + coefficients[1]);
					}
				}
			}
			return results;
		}

		/// <summary>
		/// With a single argument, the method returns the sum of the double items in a two-level
		/// array, ignoring other items, or returns the scalar unchanged. With several arguments,
		/// each argument becomes a double[][] and the set is passed to
		/// LinearRegression.SumOfProducts. In those matrices, null items become 0, DateTime items
		/// become serial numbers, bools become 1 or 0, any other type becomes 0, and an ErrorValue
		/// item aborts.
		/// </summary>
		private object CollectSampleValues(FormulaNode node, Cell cell)
		{
			double[][][] operands = new double[node.GetChildren().Count][][];
			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				FormulaNode argument = (FormulaNode)node.GetChildren()[i];
				object value = this.EvaluateOperand(argument, cell);
				if (node.GetChildren().Count == 1)
				{
					if (value is Array)
					{
						Array rows = (Array)value;
						double sum = 0.0;
						for (int r = 0; r < rows.Length; r++)
						{
							Array row = (Array)rows.GetValue(r);
							for (int c = 0; c < row.Length; c++)
							{
								if (row.GetValue(c) is double)
								{
									sum += (double)row.GetValue(c);
								}
							}
						}
						return sum;
					}
					else
					{
						return value;
					}
				}
				if (value is Array)
				{
					Array rows = (Array)value;
					object firstRow = rows.GetValue(0);
					if (firstRow is Array)
					{
						Array row = (Array)firstRow;
						operands[i] = new double[rows.Length][];
						for (int r = 0; r < rows.Length; r++)
						{
							operands[i][r] = new double[row.Length];
							row = (Array)rows.GetValue(r);
							for (int c = 0; c < row.Length; c++)
							{
								object item = row.GetValue(c);
								if (item == null)
								{
									operands[i][r][c] = 0.0;
									continue;
								}
								if (item is ErrorValue)
								{
									return item;
								}
								switch (Type.GetTypeCode(item.GetType()))
								{
								case TypeCode.Double:
									operands[i][r][c] = (double)item;
									break;
								case TypeCode.DateTime:
									operands[i][r][c] = SpreadsheetUtils.DateToDouble((DateTime)item, this.Context.GetSettings().Is1904DateSystem());
									break;
								case TypeCode.Boolean:
									if ((bool)item)
									{
										operands[i][r][c] = 1.0;
									}
									else
									{
										operands[i][r][c] = 0.0;
									}
									break;
								default:
									operands[i][r][c] = 0.0;
									break;
								}
							}
						}
					}
					else
					{
						// A one-dimensional array is cast directly to double[] and wrapped as a
						// single row.
						operands[i] = new double[1][];
						operands[i][0] = (double[])rows;
					}
				}
				else
				{
					if (value is ErrorValue)
					{
						return value;
					}
					// Scalar arguments must already be doubles. Text or bool scalars give Value,
					// while null scalars fail the same check and also give Value.
					if (!(value is double))
					{
						return ErrorValue.Value;
					}
					operands[i] = new double[1][];
					operands[i][0] = new double[]
					{
						(double)value
					};
				}
			}
			// Only row counts are compared against the first operand; column counts are left to
			// SumOfProducts. For example, two 3×2 operands pass, while a 3×2 and a 2×3 operand
			// give Value. A scalar, stored as 1×1, only matches other one-row operands.
			int length = -1;
			for (int i = 0; i < operands.Length; i++)
			{
				double[][] operand = operands[i];
				if (i == 0)
				{
					length = operand.Length;
				}
				else
				{
					if (length != operand.Length)
					{
						return ErrorValue.Value;
					}
				}
			}
			return LinearRegression.SumOfProducts(operands);
		}

		/// <summary>
		/// Reads two numeric vectors through EvaluateDoubleVector, returning null if either is
		/// null. It builds a count matrix from them with PairwiseCountMatrix and copies that into
		/// an object matrix. The out flag is received but not consulted.
		/// </summary>
		private object ComputeVectorStatistic(FormulaNode node, Cell cell)
		{
			FormulaNode argument = (FormulaNode)node.GetChildren()[0];
			double[] first = this.EvaluateDoubleVector(argument, cell);
			if (first == null)
			{
				return null;
			}
			argument = (FormulaNode)node.GetChildren()[1];
			double[] second = this.EvaluateDoubleVector(argument, cell);
			if (second == null)
			{
				return null;
			}
			bool flag = false;
			return FormulaHelpers.CopyToObjectMatrix(DistributionFunctions.PairwiseCountMatrix(first, second, out flag));
		}

		/// <summary>
		/// Multiplies every accepted value and returns product^(1/count). For example, 2 and 8 give
		/// 16^(1/2) = 4. Array values are gathered through AppendConvertedValues, and each gathered
		/// item is cast to double. No accepted value at all returns Num.
		/// </summary>
		private object ComputeGeometricMean(FormulaNode node, Cell cell)
		{
			double product = 1.0;
			int count = 0;
			int i = 0;
			while (i < node.GetChildren().Count)
			{
				FormulaNode argument = (FormulaNode)node.GetChildren()[i];
				object value = this.EvaluateOperand(argument, cell);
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
						// A negative array item returns Num. A zero item does not stop the loop,
						// but it makes the product 0, so the final power is 0.
						if ((double)arrayList[j] < 0.0)
						{
							return ErrorValue.Num;
						}
						product *= (double)arrayList[j];
					}
					count += arrayList.Count;
				}
				else
				{
					// A null scalar counts as 0. A zero scalar returns 0 at once, before any later
					// argument is evaluated, so errors in later arguments are not reported.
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
					double number = (double)value;
					if (number == 0.0)
					{
						return 0.0;
					}
					if (number >= 0.0)
					{
						product *= number;
						count++;
					}
					else
					{
						return ErrorValue.Num;
					}
				}
				i++;
			}
			if (count != 0)
			{
				// The running product can grow past double range for many large inputs. It then
				// becomes infinity, and Math.Pow returns infinity.
				return Math.Pow(product, 1.0 / (double)count);
			}
			return ErrorValue.Num;
		}

		/// <summary>
		/// Child 0 is the point x, and a null x becomes 0. Children 1 and 2 are paired by
		/// CollectNumericPairs, which returns either an ErrorValue or an object[] whose first two
		/// slots hold double[] vectors. LinearFitPrediction receives x and those two vectors in
		/// slot order.
		/// </summary>
		private object ComputeDistributionValue(FormulaNode node, Cell cell)
		{
			FormulaNode argument = (FormulaNode)node.GetChildren()[0];
			object value = this.EvaluateOperand(argument, cell);
			object x = FormulaHelpers.ConvertToDouble(value, this.Context.GetSettings().Is1904DateSystem());
			if (x == null)
			{
				x = 0.0;
			}
			else
			{
				if (x is ErrorValue)
				{
					return x;
				}
			}
			argument = (FormulaNode)node.GetChildren()[1];
			object knownY = this.EvaluateOperand(argument, cell);
			argument = (FormulaNode)node.GetChildren()[2];
			object knownX = this.EvaluateOperand(argument, cell);
			object pairs = FormulaHelpers.CollectNumericPairs(knownY, knownX, this.Context.GetSettings());
			if (pairs is ErrorValue)
			{
				return pairs;
			}
			object[] array = (object[])pairs;
			return DistributionFunctions.LinearFitPrediction((double)x, (double[])array[0], (double[])array[1]);
		}

		/// <summary>
		/// Uses the one-pass form sqrt((nΣx² − (Σx)²) / (n(n − 1))). For 2, 4 and 6: n = 3, Σx = 12
		/// and Σx² = 56, giving (168 − 144) / 6 = 4, whose square root is 2. Only double scalars
		/// and double items inside two-level arrays are counted, and any other value is skipped
		/// silently.
		/// </summary>
		private object ComputeSampleStdDev(FormulaNode node, Cell cell)
		{
			double result = 0.0;
			double sumOfSquares = 0.0;
			double sum = 0.0;
			int count = 0;
			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				FormulaNode argument = (FormulaNode)node.GetChildren()[i];
				object value = this.EvaluateOperand(argument, cell);
				if (value is ErrorValue)
				{
					return value;
				}
				if (value is double)
				{
					double number = (double)value;
					sum += number;
					sumOfSquares += number * number;
					count++;
				}
				else
				{
					if (value is Array)
					{
						foreach (object row in ((Array)value))
						{
							if (row is Array)
							{
								foreach (object item in ((Array)row))
								{
									if (item is double)
									{
										double number = (double)item;
										sum += number;
										sumOfSquares += number * number;
										count++;
									}
								}
							}
						}
					}
				}
			}
			// The sample form divides by n − 1, so fewer than two counted numbers returns
			// DivideByZero.
			if (count < 2)
			{
				return ErrorValue.DivideByZero;
			}
			result = Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * (count - 1)));
			return result;
		}

		/// <summary>
		/// Same accumulation as ComputeSampleStdDev, but the method divides by n² instead of n(n −
		/// 1). For 2, 4 and 6 that gives 24 / 9 ≈ 2.667, whose square root is about 1.633. A single
		/// number is enough; zero numbers return DivideByZero.
		/// </summary>
		private object ComputePopulationStdDev(FormulaNode node, Cell cell)
		{
			double result = 0.0;
			double sumOfSquares = 0.0;
			double sum = 0.0;
			int count = 0;
			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				FormulaNode argument = (FormulaNode)node.GetChildren()[i];
				object value = this.EvaluateOperand(argument, cell);
				if (value is ErrorValue)
				{
					return value;
				}
				if (value is double)
				{
					double number = (double)value;
					sum += number;
					sumOfSquares += number * number;
					count++;
				}
				else
				{
					if (value is Array)
					{
						foreach (object row in ((Array)value))
						{
							if (row is Array)
							{
								foreach (object item in ((Array)row))
								{
									if (item is double)
									{
										double number = (double)item;
										sum += number;
										sumOfSquares += number * number;
										count++;
									}
								}
							}
						}
					}
				}
			}
			if (count < 1)
			{
				return ErrorValue.DivideByZero;
			}
			result = Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * count));
			return result;
		}

		/// <summary>
		/// Adds each argument after ConvertToNumber, skipping arguments that evaluate to null and
		/// returning the first error.
		/// </summary>
		private object ComputeSumOfValues(FormulaNode node, Cell cell)
		{
			double sum = 0.0;
			for (int i = 0; i < node.GetChildren().Count; i++)
			{
				FormulaNode argument = (FormulaNode)node.GetChildren()[i];
				object value = this.EvaluateOperand(argument, cell);
				if (value == null)
				{
					continue;
				}
				if (value is ErrorValue)
				{
					return value;
				}
				// The flag passed to ConvertToNumber stays true when the argument has no data. It
				// becomes false when the node is a Reference or when its first data byte is 11,
				// 23, 29, 33 or 34, so direct values and referenced values can be converted
				// differently.
				bool flag = true;
				if (argument.GetData() != null)
				{
					NodeKind kind = argument.GetNodeKind();
					if (kind == NodeKind.Reference)
					{
						flag = false;
					}
					else
					{
						switch (argument.GetData()[0])
						{
						case 11:
						case 23:
						case 29:
						case 33:
						case 34:
							flag = false;
							break;
						}
					}
				}
				value = FormulaHelpers.ConvertToNumber(this.Context, value, flag);
				if (value is ErrorValue)
				{
					return value;
				}
				sum += (double)value;
			}
			return sum;
		}

		/// <summary>
		/// Aggregates over child 0 with the criterion in child 1. When there are exactly three
		/// children, child 2 supplies the values to aggregate; otherwise child 0 is used for that
		/// too. The name chosen for mode here only affects the array-criteria path; the
		/// single-criterion path picks its mode in the second name comparison below. An
		/// unrecognised name in that comparison returns null.
		/// </summary>
		private object InvokeFunctionWithArguments(FormulaNode node, Cell cell)
		{
			int mode = 0;
			string text = node.GetName();
			if (text != null)
			{
				if (!(text == FeatureFlags.atbh(329042)))
				{
					if (!(text == FeatureFlags.atbh(329056)))
					{
						if (text == FeatureFlags.atbh(329078))
						{
							mode = 2;
						}
					}
					else
					{
						mode = 1;
					}
				}
				else
				{
					mode = 0;
				}
			}
			// A criterion array is expanded into a table of criteria only when evaluating inside
			// an array-formula cell or under a named root. Elsewhere an array criterion is reduced
			// to scalar text.
			bool flag = cell != null && cell.IsArrayFormulaCell();
			if (!flag && node.GetParent() != null)
			{
				flag = FormulaReferences.IsInsideNamedRoot(node);
			}
			object range = this.EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
			if (range is ErrorValue)
			{
				return range;
			}
			object sumRange = range;
			if (node.GetChildren().Count == 3)
			{
				sumRange = this.EvaluateOperand((FormulaNode)node.GetChildren()[2], cell);
				if (sumRange is ErrorValue)
				{
					return sumRange;
				}
			}
			object[] ranges = new object[]
			{
				range
			};
			string[] operators = new string[1];
			object[] criteria = new object[1];
			object criterion = this.EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
			// A null criterion short-circuits to 0.0 without aggregating anything.
			if (criterion == null)
			{
				return 0.0;
			}
			if (criterion is ErrorValue)
			{
				// An error criterion is turned into its error-code text and split like any other
				// text criterion, so it is matched rather than propagated.
				criterion = EnumConverter.ErrorCodeText((ErrorValue)criterion);
				object[] parts = CriteriaEvaluator.SplitOperatorPrefix((string)criterion);
				operators[0] = (string)parts[0];
				criteria[0] = parts[1];
			}
			else
			{
				if (flag && criterion is Array)
				{
					Array criteriaRows = (Array)criterion;
					// A null entry in the criteria array leaves its row in both tables null.
					string[][] operatorTable = new string[criteriaRows.Length][];
					object[][] criteriaTable = new object[criteriaRows.Length][];
					for (int r = 0; r < criteriaRows.Length; r++)
					{
						object value = criteriaRows.GetValue(r);
						if (value != null)
						{
							if (value is Array)
							{
								Array row = (Array)value;
								operatorTable[r] = new string[row.Length];
								criteriaTable[r] = new object[row.Length];
								for (int c = 0; c < row.Length; c++)
								{
									object item = row.GetValue(c);
									item = FormulaHelpers.ToScalarText(item);
									if (item is ErrorValue)
									{
										return item;
									}
									string itemText = (string)item;
									object[] parts = CriteriaEvaluator.SplitOperatorPrefix(itemText);
									operatorTable[r][c] = (string)parts[0];
									criteriaTable[r][c] = parts[1];
								}
							}
							else
							{
								operatorTable[r] = new string[1];
								criteriaTable[r] = new object[1];
								object item = FormulaHelpers.ToScalarText(value);
								if (item is ErrorValue)
								{
									return item;
								}
								string itemText = (string)item;
								object[] parts = CriteriaEvaluator.SplitOperatorPrefix(itemText);
								operatorTable[r][0] = (string)parts[0];
								criteriaTable[r][0] = parts[1];
							}
						}
					}
					return ArrayOps.AggregateArray(this, this.Context.Worksheets(), cell, sumRange, ranges, operatorTable, criteriaTable, mode);
				}
				// A numeric criterion skips text parsing and is paired with a fixed operator
				// string, keeping its double value as the operand.
				if (criterion != null && criterion is double)
				{
					operators[0] = FeatureFlags.atbh(329096);
					criteria[0] = criterion;
				}
				else
				{
					object criterionText = FormulaHelpers.ToScalarText(criterion);
					if (criterionText is ErrorValue)
					{
						return criterionText;
					}
					string text2 = (string)criterionText;
					object[] parts = CriteriaEvaluator.SplitOperatorPrefix(text2);
					operators[0] = (string)parts[0];
					criteria[0] = parts[1];
				}
			}
			string text3;
			if ((text3 = node.GetName()) != null)
			{
				if (!(text3 == FeatureFlags.atbh(329102)))
				{
					if (!(text3 == FeatureFlags.atbh(329116)))
					{
						if (!(text3 == FeatureFlags.atbh(329138)))
						{
							return null;
						}
						return ArrayOps.AggregateRange(node, this, this.Context.Worksheets(), cell, sumRange, ranges, operators, criteria, 2);
					}
					else
					{
						return ArrayOps.AggregateRange(node, this, this.Context.Worksheets(), cell, sumRange, ranges, operators, criteria, 1);
					}
				}
				else
				{
					return ArrayOps.AggregateRange(node, this, this.Context.Worksheets(), cell, sumRange, ranges, operators, criteria, 0);
				}
			}
			return null;
		}

		/// <summary>
		/// Child 0 holds the values to aggregate, followed by (criteria range, criterion) pairs.
		/// pairCount is (n − 1) / 2 with integer division, so for 5 children the pairs are children
		/// 1–2 and 3–4, and for 6 children child 5 is ignored. Every criterion, numbers included,
		/// is converted to text and split, and AggregateRange runs with mode 0. Criteria ranges are
		/// passed on without an error check.
		/// </summary>
		private object InvokeWithNamedArgs(FormulaNode node, Cell cell)
		{
			FormulaNode argument = (FormulaNode)node.GetChildren()[0];
			object value = this.EvaluateOperand(argument, cell);
			if (value is ErrorValue)
			{
				return value;
			}
			int offset = 1;
			int pairCount = (node.GetChildren().Count - 1) / 2;
			object[] ranges = new object[pairCount];
			string[] operators = new string[pairCount];
			object[] criteria = new object[pairCount];
			int i = 0;
			while (i < pairCount)
			{
				ranges[i] = this.EvaluateOperand((FormulaNode)node.GetChildren()[i * 2 + offset], cell);
				argument = (FormulaNode)node.GetChildren()[i * 2 + offset + 1];
				object criterion = this.EvaluateOperand(argument, cell);
				criterion = FormulaHelpers.ToScalarText(criterion);
				if (criterion is ErrorValue)
				{
					return criterion;
				}
				string text = (string)criterion;
				object[] parts = CriteriaEvaluator.SplitOperatorPrefix(text);
				operators[i] = (string)parts[0];
				criteria[i] = parts[1];
				i++;
			}
			return ArrayOps.AggregateRange(node, this, this.Context.Worksheets(), cell, value, ranges, operators, criteria, 0);
		}

		/// <summary>
		/// Has no separate value argument. Pairs start at child 0, pairCount is n / 2, and the
		/// first criteria range also serves as the range whose values are aggregated with mode 2.
		/// For example, 4 children give the pairs 0–1 and 2–3.
		/// </summary>
		private object InvokeWithNamedArgsAlt(FormulaNode node, Cell cell)
		{
			int offset = 0;
			int pairCount = node.GetChildren().Count / 2;
			object[] ranges = new object[pairCount];
			string[] operators = new string[pairCount];
			object[] criteria = new object[pairCount];
			int i = 0;
			while (i < pairCount)
			{
				ranges[i] = this.EvaluateOperand((FormulaNode)node.GetChildren()[i * 2 + offset], cell);
				FormulaNode argument = (FormulaNode)node.GetChildren()[i * 2 + offset + 1];
				object criterion = this.EvaluateOperand(argument, cell);
				criterion = FormulaHelpers.ToScalarText(criterion);
				if (criterion is ErrorValue)
				{
					return criterion;
				}
				string text = (string)criterion;
				object[] parts = CriteriaEvaluator.SplitOperatorPrefix(text);
				operators[i] = (string)parts[0];
				criteria[i] = parts[1];
				i++;
			}
			return ArrayOps.AggregateRange(node, this, this.Context.Worksheets(), cell, ranges[0], ranges, operators, criteria, 2);
		}

		/// <summary>
		/// Same pairing as InvokeWithNamedArgs, with child 0 as the value range and pairs from
		/// child 1, but AggregateRange is called with mode 1.
		/// </summary>
		private object InvokeWithNamedArgsLegacy(FormulaNode node, Cell cell)
		{
			FormulaNode argument = (FormulaNode)node.GetChildren()[0];
			object value = this.EvaluateOperand(argument, cell);
			if (value is ErrorValue)
			{
				return value;
			}
			int offset = 1;
			int pairCount = (node.GetChildren().Count - 1) / 2;
			object[] ranges = new object[pairCount];
			string[] operators = new string[pairCount];
			object[] criteria = new object[pairCount];
			int i = 0;
			while (i < pairCount)
			{
				ranges[i] = this.EvaluateOperand((FormulaNode)node.GetChildren()[i * 2 + offset], cell);
				argument = (FormulaNode)node.GetChildren()[i * 2 + offset + 1];
				object criterion = this.EvaluateOperand(argument, cell);
				criterion = FormulaHelpers.ToScalarText(criterion);
				if (criterion is ErrorValue)
				{
					return criterion;
				}
				string text = (string)criterion;
				object[] parts = CriteriaEvaluator.SplitOperatorPrefix(text);
				operators[i] = (string)parts[0];
				criteria[i] = parts[1];
				i++;
			}
			return ArrayOps.AggregateRange(node, this, this.Context.Worksheets(), cell, value, ranges, operators, criteria, 1);
		}

		/// <summary>
		/// Accepts exactly one argument. Null counts as zero and gives true, and a bool gives its
		/// negation, so false yields true. A double or a DateTime serial number gives true only
		/// when it is exactly 0. Strings and every other type give Value, and an ErrorValue
		/// argument is returned as it is.
		/// </summary>
		private object IsZeroValue(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() != null)
			{
				if (node.GetChildren().Count == 1)
				{
					object value = this.EvaluateOperand((FormulaNode)node.GetChildren()[0], cell);
					if (value == null)
					{
						return true;
					}
					else
					{
						if (value is ErrorValue)
						{
							return (ErrorValue)value;
						}
						TypeCode typeCode = Type.GetTypeCode(value.GetType());
						if (typeCode == TypeCode.Boolean)
						{
							return !(bool)value;
						}
						double number;
						switch (typeCode)
						{
						case TypeCode.Double:
							number = (double)value;
							if (number == 0.0)
							{
								return true;
							}
							else
							{
								return false;
							}
						case TypeCode.DateTime:
							number = SpreadsheetUtils.DateToDouble((DateTime)value, this.Context.GetSettings().Is1904DateSystem());
							if (number == 0.0)
							{
								return true;
							}
							else
							{
								return false;
							}
						default:
							return ErrorValue.Value;
						case TypeCode.String:
							return ErrorValue.Value;
						}
					}
				}
			}
			// Any other child count throws FormulaException with InvalidArgumentCount, and the
			// message includes the sheet name and cell address. Building that message dereferences
			// cell, so this path needs a non-null cell.
			throw new FormulaException(ErrorCode.InvalidArgumentCount, FeatureFlags.atbh(329156) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(329198) + cell.GetAddress());
		}
	}
}
