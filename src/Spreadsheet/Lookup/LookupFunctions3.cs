/*
 * Implements a VLOOKUP-style formula that finds a row by searching the first column of a table and
 * returns the value from a chosen column of that row. EvaluateVLookup checks the arguments, turns
 * a range reference into an array, and decides between exact and approximate matching. FindMatch
 * then picks a strategy based on the type of the lookup value, and FindNumber handles numbers and
 * dates. The matched row index comes back as a double and is read either from the sheet's cell or
 * from the evaluated array.
 */
using System;
using App.Charting.Expressions;
using App.Formulas3;
using App.Spreadsheet3;
using ask;
using bcm;
using Codes3;
using Config2;
using Conversions2;
using Errors2;
using Evaluation2;
using Formulas5;

namespace Spreadsheet.Lookup
{
	internal class LookupFunctions3
	{
		/// <summary>
		/// Returns the matched value, null for a null table or a missing target cell, or an
		/// ErrorValue; argument errors throw FormulaException instead.
		/// </summary>
		internal static object EvaluateVLookup(FormulaEvaluator evaluator, FormulaNode node, Cell cell)
		{
			// Only three or four arguments are accepted: lookup value, table, column number and an
			// optional range-lookup flag.
			if (node.GetChildren() == null || node.GetChildren().Count != 4 && node.GetChildren().Count != 3)
			{
				throw new FormulaException(ErrorCode.WrongArgumentCount, FeatureFlags.atbh(333142) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh(333184) + cell.GetAddress());
			}
			// An empty lookup value is searched as the number 0.
			object lookupValue = evaluator.EvaluateNode((FormulaNode)node.GetChildren()[0], cell) ?? 0.0;
			object table = null;
			bool isReference = false;
			int columnIndex = -1;
			object columnValue = FormulaHelpers.ConvertToDouble(evaluator.EvaluateNode((FormulaNode)node.GetChildren()[2], cell), evaluator.Context.GetSettings().Is1904DateSystem());
			if (!(columnValue is double))
			{
				return ErrorValue.Value;
			}
			// The column number is 1-based and truncated, so 2.7 gives index 1, and 0.5 gives -1,
			// which returns #VALUE.
			columnIndex = (int)ValueConverter.ToDouble(columnValue) - 1;
			if (columnIndex < 0)
			{
				return ErrorValue.Value;
			}
			table = evaluator.EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
			if (table == null)
			{
				return null;
			}
			if (table is ErrorValue)
			{
				return table;
			}
			RangeReference reference = default(RangeReference);
			if (table is RangeReference)
			{
				reference = (RangeReference)table;
				table = evaluator.EvaluateRangeFallback(node, evaluator.Context.Worksheets().GetSheet(reference.ahki), cell, reference.ahkk.hyi, reference.ahkk.hyi, reference.ahkk.hyk, reference.ahkk.hyl);
				isReference = true;
				// For a reference, the column index may not exceed the range's column span. A span
				// of 2 allows indexes 0 to 2, and index 3 returns #REF.
				if (columnIndex > reference.ahkk.hyj - reference.ahkk.hyi)
				{
					return ErrorValue.Reference;
				}
			}
			if (!(table is Array))
			{
				return ErrorValue.Reference;
			}
			// Matching is approximate unless a fourth argument turns it off.
			bool approximate = true;
			if (node.GetChildren().Count == 4)
			{
				object rangeLookup = evaluator.EvaluateNode((FormulaNode)node.GetChildren()[3], cell);
				if (rangeLookup is ErrorValue)
				{
					return rangeLookup;
				}
				// A numeric 0 or a date whose serial is 0 selects exact matching, text returns
				// #VALUE, a boolean is used as given, and any other value (null included) keeps
				// approximate matching.
				switch (rangeLookup == null ? TypeCode.Empty : Type.GetTypeCode(rangeLookup.GetType()))
				{
				case TypeCode.Double:
					if ((double)rangeLookup == 0.0)
					{
						approximate = false;
					}
					break;
				case TypeCode.DateTime:
					if (SpreadsheetUtils.DateToDouble((DateTime)rangeLookup, evaluator.Context.GetSettings().Is1904DateSystem()) == 0.0)
					{
						approximate = false;
					}
					break;
				case TypeCode.String:
					return ErrorValue.Value;
				case TypeCode.Boolean:
					approximate = (bool)rangeLookup;
					break;
				default:
					break;
				}
			}
			int rowIndex = 0;
			// FindMatch yields a double row index on success; any other result is an error that is
			// returned unchanged.
			object match = FindMatch(evaluator, lookupValue, table, approximate);
			if (match is double)
			{
				rowIndex = (int)ValueConverter.ToDouble(match);
				Cell target;
				if (isReference)
				{
					// The target cell is offset from the range's top-left cell by the column and
					// row indexes, and it is evaluated fresh instead of being read from the array.
					target = evaluator.Context.Worksheets().GetSheet(reference.ahki).GetActiveSheet().FindCell(reference.ahkk.hyi + columnIndex, reference.ahkk.hyk + rowIndex);
					if (target == null)
					{
						return null;
					}
					return evaluator.EvaluateCell(target);
				}
				// The array is column-major: each outer element is one column, and the first holds
				// the lookup keys.
				Array columns = (Array)table;
				if (columnIndex >= columns.Length)
				{
					return ErrorValue.Reference;
				}
				Array column = (Array)columns.GetValue(columnIndex);
				return column.GetValue(rowIndex);
			}
			return match;
		}

		/// <summary>
		/// Normalises the lookup value, then searches the first column according to its type and
		/// returns the row index as a double or an ErrorValue.
		/// </summary>
		private static object FindMatch(FormulaEvaluator evaluator, object lookupValue, object table, bool approximate)
		{
			int result = -1;
			if (lookupValue is ErrorValue)
			{
				return lookupValue;
			}
			// An array lookup value is reduced to its top-left element.
			if (lookupValue is object[][])
			{
				lookupValue = ((object[][])lookupValue)[0][0];
			}
			if (lookupValue == null)
			{
				lookupValue = 0.0;
			}
			switch (Type.GetTypeCode(lookupValue.GetType()))
			{
			case TypeCode.Double:
				return FindNumber(evaluator, (double)lookupValue, (Array)table, approximate);
			case TypeCode.DateTime:
			{
				double serial = SpreadsheetUtils.DateToDouble((DateTime)lookupValue, evaluator.Context.GetSettings().Is1904DateSystem());
				return FindNumber(evaluator, serial, (Array)table, approximate);
			}
			case TypeCode.String:
			{
				// Text matching ignores case by upper-casing both sides, and the first exact match
				// wins.
				string text = ((string)lookupValue).ToUpper();
				Array values = (Array)((Array)table).GetValue(0);
				for (int i = 0; i < values.Length; i++)
				{
					object value = values.GetValue(i);
					if (value == null)
					{
						continue;
					}
					string valueText = value.ToString().ToUpper();
					if (valueText == text)
					{
						return (double)i;
					}
					// In approximate mode, a cell whose text occurs inside the lookup text is a
					// candidate, and the last such row is kept. Looking up "APPLEPIE" in
					// ["PIE","APPLE"] gives row 1.
					if (approximate && text.IndexOf(valueText) != -1)
					{
						result = i;
					}
				}
				if (approximate)
				{
					if (result != -1)
					{
						return (double)result;
					}
					return ErrorValue.NotAvailable;
				}
				return ErrorValue.NotAvailable;
			}
			// Booleans match only cells that hold a bool of the same value; there is no
			// approximate case.
			case TypeCode.Boolean:
			{
				bool flag = (bool)lookupValue;
				Array values = (Array)((Array)table).GetValue(0);
				for (int i = 0; i < values.Length; i++)
				{
					object value = values.GetValue(i);
					if (value != null && value is bool && flag == (bool)value)
					{
						return (double)i;
					}
				}
				return ErrorValue.NotAvailable;
			}
			default:
				return ErrorValue.Value;
			}
		}

		/// <summary>
		/// Searches the first column for a number, skipping empty and non-numeric cells. In
		/// approximate mode it returns the last row of an equal run, or else the last row whose
		/// value is below the lookup.
		/// </summary>
		private static object FindNumber(FormulaEvaluator evaluator, double lookupValue, Array table, bool approximate)
		{
			if (approximate)
			{
				int result = -1;
				Array values = (Array)table.GetValue(0);
				int length = values.Length;
				for (int i = 0; i < length; i++)
				{
					object value = values.GetValue(i);
					if (value == null)
					{
						continue;
					}
					value = FormulaHelpers.ConvertToDouble(value, evaluator.Context.GetSettings().Is1904DateSystem());
					if (!(value is double))
					{
						continue;
					}
					double number = (double)value;
					// Values count as equal only when their difference is below double.Epsilon,
					// which in effect means exact equality.
					if (!(Math.Abs(lookupValue - number) >= double.Epsilon))
					{
						if (i == length - 1)
						{
							return (double)i;
						}
						result = i;
						// After an equal value, the scan continues through following equal values.
						// For [1,4,4,7] and a lookup of 4, it returns row 2.
						for (int next = i + 1; next < length; next++)
						{
							object nextValue = values.GetValue(next);
							// Inside the run, an empty or non-numeric cell ends the search only
							// once the run has reached the second half of the column; otherwise
							// that cell is skipped.
							if (nextValue == null && result >= length / 2)
							{
								return (double)result;
							}
							nextValue = FormulaHelpers.ConvertToDouble(nextValue, evaluator.Context.GetSettings().Is1904DateSystem());
							if (nextValue is double)
							{
								if (!(Math.Abs(lookupValue - (double)nextValue) < double.Epsilon))
								{
									return (double)result;
								}
								result = next;
							}
							else if (result >= length / 2)
							{
								return (double)result;
							}
						}
						return (double)result;
					}
					// The last smaller value seen wins, without assuming sorted data. For [1,3,5]
					// and a lookup of 4, it returns row 1; for [5,1], it also returns row 1.
					if (number < lookupValue)
					{
						result = i;
					}
				}
				if (result == -1)
				{
					return ErrorValue.NotAvailable;
				}
				return (double)result;
			}
			// Exact mode returns the first equal row or #N/A.
			Array exactValues = (Array)table.GetValue(0);
			for (int i = 0; i < exactValues.Length; i++)
			{
				object value = exactValues.GetValue(i);
				if (value != null)
				{
					value = FormulaHelpers.ConvertToDouble(value, evaluator.Context.GetSettings().Is1904DateSystem());
					if (value is double && !(Math.Abs(lookupValue - (double)value) >= double.Epsilon))
					{
						return (double)i;
					}
				}
			}
			return ErrorValue.NotAvailable;
		}
	}
}
