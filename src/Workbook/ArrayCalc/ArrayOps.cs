/*
 * Evaluates conditional aggregates (sum, average or count) over values that arrive either as
 * jagged arrays or as range references. AggregateRange and AggregateArray first bound the walk by
 * the smallest extent among the main argument and the criteria arguments, using GetMinDimensions.
 * At every (row, column) position inside that bound they ask MatchesCriteria whether the criteria
 * hold; on a match they fetch the main value through ResolveElement. ResolveElement is the single
 * accessor for both shapes and evaluates cells on demand. The field argument picks the result: 1
 * averages, 2 counts matches, and any other value sums.
 */
using ask;
using bcm;
using Evaluation2;
using Formulas3;
using System;
using System.Data;

namespace Workbook.ArrayCalc
{
	/// <summary>
	/// Statistical calculation helpers. 
	/// </summary>
	internal class ArrayOps
	{
		/// <summary>
		/// Reads position [i][j] from a jagged array, or the cell at offset (i, j) from a range;
		/// any other object is treated as a scalar and returned for every position. When an array
		/// element is a Cell, it is evaluated and the result is written back into the inner array,
		/// so later reads of the same slot skip evaluation.
		/// </summary>
		internal static object ResolveElement(FormulaEvaluator evaluator, Runtime2.Workbook2 sheet, Cell address, object method, int i, int j)
		{
			object methodValue = null;
			if (method is Array array)
			{
				methodValue = array.GetValue(i);
				if (methodValue == null || !(methodValue is Array outter))
				{
					return methodValue;
				}
				methodValue = outter.GetValue(j);
				if (methodValue == null || !(methodValue is Cell cell))
				{
					return methodValue;
				}
				methodValue = evaluator.EvaluateCell(cell);
				outter.SetValue(methodValue, j);
				return methodValue;
			}
			if (method is RangeReference reference)
			{
				// Range positions are relative to the range start: for a range starting at row 4,
				// column 2, i=1 and j=0 read row 5, column 2. A cell that does not exist yields
				// null rather than an evaluated empty value.
				int num = reference.ahkk.RowStart + i;
				int num2 = reference.ahkk.ColumnStart + j;
				Spreadsheet5.Worksheet2 worksheet = sheet.GetSheet(reference.ahki).SheetData();
				Cell found = worksheet.FindCell(num, num2);
				if (found == null)
				{
					return null;
				}
				return evaluator.EvaluateCell(found);
			}
			return method;
		}

		/// <summary>
		/// ANDs every criterion: argument i is compared with criterias[i] using types[i] at the
		/// same position. The first ErrorValue is returned as is and the first false stops the
		/// loop. A result that is neither bool nor error does not fail the match, and with no
		/// arguments the result is true.
		/// </summary>
		internal static object MatchesCriteria(FormulaEvaluator evaluator, Runtime2.Workbook2 sheet, Cell ap, int row, int column, object[] arguments, String[] types, object[] criterias)
		{
			for (int i = 0; i < arguments.Length; i++)
			{
				object value = ResolveElement(evaluator, sheet, ap, arguments[i], row, column);
				object result = Criteria2.CriteriaEvaluator.EvaluateComparisonWithNulls(value, criterias[i], types[i], sheet.GetWorkbook().GetSettings().Is1904DateSystem());
				if (result is ErrorValue)
				{
					return result;
				}
				if (result is bool && !(bool)result)
				{
					return false;
				}
			}
			return true;
		} 

		/// <summary>
		/// Gets the outter and inner length of any reference
		/// </summary>
		/// <param name="reference">The object to inspect.</param>
		internal static int[] GetDimensions(Object reference)
		{
			Object value;
			// Holds [rows, columns]; scalars and null count as one row by one column.
			int[] sizes = { 1, 1 };
			if (reference is Array)
			{
				Array outerArray = (Array)reference;
				sizes[0] = outerArray.Length;
				value = outerArray.GetValue(0);
			}
			else
			{
				if (reference is RangeReference)
				{
					RangeReference reference2 = (RangeReference)reference;
					// Bounds are inclusive, so rows 3 to 7 give 5.
					sizes[0] = reference2.ahkk.RowEnd - reference2.ahkk.RowStart + 1;
					sizes[1] = reference2.ahkk.ColumnEnd - reference2.ahkk.ColumnStart + 1;
					return sizes;
				}
				return sizes;
			}
			// Columns come from the first row only; a one-dimensional array, whose first element
			// is not an array, reports 0 columns.
			if (value is Array)
			{
				sizes[1] = ((Array)value).Length;
				return sizes;
			}
			else
			{
				sizes[1] = 0;
				return sizes;
			}
		}

		/// <summary>
		/// Gets the bounds of selected objects
		/// </summary>
		/// <param name="mainArg">The object to inspect.</param>
		internal static int[] GetMinDimensions(Object mainArg, Object[] overArg)
		{
			// Takes the smallest row count and the smallest column count independently, so a 10x3
			// main argument with an 8x4 criteria range walks 8x3.
			int[] mainSizes = GetDimensions(mainArg);
			for (int i = 0; i < overArg.Length; i++)
			{
				int[] sizes = GetDimensions(overArg[i]);
				if (mainSizes[0] > sizes[0]) mainSizes[0] = sizes[0];
				if (mainSizes[1] > sizes[1]) mainSizes[1] = sizes[1];
			}
			return mainSizes;
		}

		/// <summary>
		/// Runs one independent aggregation per criterion: criterias[o][c] with types[o][c] is
		/// applied to every overArg, giving a result grid shaped like types.
		/// </summary>
		internal static object AggregateArray(FormulaEvaluator evaluator, Runtime2.Workbook2 sheet, Cell ap, object mainArg, object[] overArg, string[][] types, object[][] criterias, int field)
		{
			int[] minCount = GetMinDimensions(mainArg, overArg);

			object[][] results = new object[types.Length][];
			for (int o = 0; o < types.Length; o++)
			{
				results[o] = new object[types[o].Length];
				for (int c = 0; c < types[o].Length; c++)
				{
					int processed = 0;
					double sumResult = 0;
					object info = null;
					object refResult = null;
					string[] tArg = { types[o][c] };
					object[] cArg = { criterias[o][c] };

					for (int r = 0; r < minCount[0]; r++)
					{
						for (int i = 0; i < minCount[1]; i++)
						{
							refResult = MatchesCriteria(evaluator, sheet, ap, r, i, overArg, tArg, cArg);
							if (refResult is bool && (bool)refResult)
							{
								// Counting (field 2) never reads the main value, so info stays
								// null and sumResult stays 0.
								if (field != 2)
								{
									info = ResolveElement(evaluator, sheet, ap, mainArg, r, i);
									// An error in a matched main value aborts the whole call.
									// Values that do not convert to double are skipped and not
									// counted, so matched values 2, 4 and one non-numeric value
									// average to 3.
									if (info != null && info is ErrorValue) return info;
									info = App.Formulas3.FormulaHelpers.ConvertToDouble(info, sheet.GetWorkbook().GetSettings().Is1904DateSystem());
									if (!(info is double)) continue;
								}
								processed++;
								if (info != null) sumResult += (double)info;
							}
						}
					}

					switch (field)
					{
						default:
							results[o][c] = sumResult;
							break;
						case 1:
							// With no counted values the average is default(ErrorValue) rather
							// than a division by zero.
							if (processed == 0) results[o][c] = default(ErrorValue); else results[o][c] = (double)(sumResult / processed);
							break;
						case 2:
							results[o][c] = (double)processed;
							break;
					}
				}
			}
			return results;
		}

		internal static object AggregateRange(App.Charting.Expressions.FormulaNode node, FormulaEvaluator evaluator, Runtime2.Workbook2 sheet, Cell cell, object mainArg, object[] overArg, string[] types, object[] criterias, int field)
		{
			// Ranges are replaced by the evaluator's cached value arrays, so the walk below reads
			// array elements. overArg is overwritten in place, so the caller's array holds the
			// cached arrays afterwards.
			if (mainArg != null && mainArg is RangeReference)
			{
				RangeReference mainRange = (RangeReference)mainArg;
				mainArg = evaluator.GetRangeCache(mainRange, true, true, true).ahkx;
			}

			for (int o = 0; o < overArg.Length; o++)
			{
				Object overObject = overArg[o];
				if (overObject != null && overObject is RangeReference)
				{
					RangeReference range = (RangeReference)overObject;
					overArg[o] = evaluator.GetRangeCache(range, true, true, true).ahkx;
				}
			}

			int processed = 0;
			double sumResult = 0;
			object info = null;
			object refResult = null;
			int[] minCount = GetMinDimensions(mainArg, overArg);

			for (int r = 0; r < minCount[0]; r++)
			{
				for (int i = 0; i < minCount[1]; i++)
				{
					// Unlike AggregateArray, all criteria are applied together at each position.
					refResult = MatchesCriteria(evaluator, sheet, cell, r, i, overArg, types, criterias);
					if (refResult is bool && (bool)refResult)
					{
						if (field != 2)
						{
							info = ResolveElement(evaluator, sheet, cell, mainArg, r, i);
							if (info != null && info is ErrorValue) return info;
							// Null main values are skipped and do not count toward the average.
							if (info == null) continue;
							info = App.Formulas3.FormulaHelpers.ConvertToDouble(info, sheet.GetWorkbook().GetSettings().Is1904DateSystem());
							if (!(info is double)) continue;
						}
						processed++;
						if (info != null) sumResult += (double)info;
					}
				}
			}

			switch (field)
			{
				default:
					return sumResult;
				case 1:
					if (processed == 0) return default(ErrorValue);
					return (double)(sumResult / processed);
				case 2:
					return (double)processed;
			}
		}
	}
}
