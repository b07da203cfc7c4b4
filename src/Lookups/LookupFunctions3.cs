using System;
using App.Charting.Expressions;
using App.Formulas3;
using App.Spreadsheet3;
using bcm;
using Config2;
using Evaluation2;

namespace Lookups
{
	/// <summary>
	/// The vertical lookup of the older evaluator (Formulas3.FormulaEvaluator); the newer one has
	/// its own in Spreadsheet.Lookup.LookupFunctions3. The table is read row by row from the
	/// evaluator's range cache, and formula cells in it are evaluated when they are reached.
	/// </summary>
	internal static class LookupFunctions3
	{
		/// <summary>
		/// Finds the lookup value in the first column of the table and returns the entry of the
		/// 1-based column in the same row. Without a fourth argument, or with a true or nonzero
		/// one, the match is approximate: the last row whose value is not greater than the lookup
		/// value (the column is meant to be sorted). Otherwise only an equal value matches; text
		/// compares without case. No match gives #N/A, a column past the table #REF!.
		/// </summary>
		internal static object EvaluateLookup(Formulas3.FormulaEvaluator evaluator, FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 3 && node.GetChildren().Count != 4)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.WrongArgumentCount, FeatureFlags.atbh(333142) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(333184) + cell.GetAddress());
			}
			bool date1904 = evaluator.Context.GetSettings().Is1904DateSystem();
			object lookupValue = evaluator.EvaluateOperand((FormulaNode)node.GetChildren()[0], cell) ?? 0.0;
			if (lookupValue is ErrorValue)
			{
				return lookupValue;
			}
			if (lookupValue is object[][])
			{
				lookupValue = ((object[][])lookupValue)[0][0] ?? 0.0;
			}
			object columnValue = FormulaHelpers.ConvertToDouble(evaluator.EvaluateOperand((FormulaNode)node.GetChildren()[2], cell), date1904);
			if (!(columnValue is double))
			{
				return ErrorValue.Value;
			}
			int columnIndex = (int)(double)columnValue - 1;
			if (columnIndex < 0)
			{
				return ErrorValue.Value;
			}
			object table = evaluator.EvaluateOperand((FormulaNode)node.GetChildren()[1], cell);
			if (table == null)
			{
				return null;
			}
			if (table is ErrorValue)
			{
				return table;
			}
			object[][] rows;
			if (table is ask.RangeReference)
			{
				ask.RangeReference reference = (ask.RangeReference)table;
				if (columnIndex > reference.Area.ColumnEnd - reference.Area.ColumnStart)
				{
					return ErrorValue.Reference;
				}
				rows = (object[][])evaluator.GetRangeCache(reference, true, true, true).Values;
			}
			else if (table is object[][])
			{
				rows = (object[][])table;
			}
			else
			{
				return ErrorValue.Reference;
			}
			bool approximate = true;
			if (node.GetChildren().Count == 4)
			{
				object rangeLookup = evaluator.EvaluateOperand((FormulaNode)node.GetChildren()[3], cell);
				if (rangeLookup is ErrorValue)
				{
					return rangeLookup;
				}
				if (rangeLookup is string)
				{
					return ErrorValue.Value;
				}
				if (rangeLookup is bool)
				{
					approximate = (bool)rangeLookup;
				}
				else if (rangeLookup is double)
				{
					approximate = (double)rangeLookup != 0.0;
				}
				else if (rangeLookup is DateTime)
				{
					approximate = SpreadsheetUtils.DateToDouble((DateTime)rangeLookup, date1904) != 0.0;
				}
			}
			int match = -1;
			for (int row = 0; row < rows.Length; row++)
			{
				object entry = Value(evaluator, rows[row], 0);
				if (entry == null || entry is ErrorValue)
				{
					continue;
				}
				object order = Criteria2.CriteriaEvaluator.CompareObjects(lookupValue, entry, date1904, true);
				if (!(order is double))
				{
					continue;
				}
				if ((double)order == 0.0)
				{
					match = row;
					if (!approximate)
					{
						break;
					}
				}
				else if (approximate)
				{
					if ((double)order < 0.0)
					{
						break;
					}
					match = row;
				}
			}
			if (match == -1)
			{
				return ErrorValue.NotAvailable;
			}
			if (rows[match] != null && columnIndex >= rows[match].Length)
			{
				return ErrorValue.Reference;
			}
			return Value(evaluator, rows[match], columnIndex);
		}

		/// <summary>
		/// The entry of a table row; a row without cells is empty, and a formula cell is evaluated.
		/// </summary>
		private static object Value(Formulas3.FormulaEvaluator evaluator, object[] row, int column)
		{
			if (row == null || column >= row.Length)
			{
				return null;
			}
			object value = row[column];
			if (value is Cell)
			{
				value = evaluator.EvaluateCell((Cell)value);
				row[column] = value;
			}
			return value;
		}
	}
}
