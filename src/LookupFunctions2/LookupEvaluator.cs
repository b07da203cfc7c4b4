/*
 * Evaluates a VLOOKUP call. VLookup checks the argument count, evaluates the lookup value, the
 * column number and the optional range-lookup flag, then evaluates the table argument, which may
 * be a jagged array or a RangeReference. FindMatch picks a search by the lookup value's type:
 * FindNumber, BinarySearchText or FindExactText. Each returns the matched row as a double, or an
 * ErrorValue. The searches evaluate any Cell found in the first column and write the result back
 * into the table array, so later reads of that slot see the value rather than the Cell. For a
 * range, the matched row is relative to rowStart, and the returned cell is read from the sheet at
 * column plus columnIndex.
 */
using System;
using App.Charting.Expressions;
using App.Formulas3;
using App.Spreadsheet3;
using Errors2;
using Codes3;
using bcm;
using Config2;
using Conversions2;
using LookupCache;
using Evaluation2;
using Spreadsheet3;
using Formulas5;
using ask;
using i;

namespace LookupFunctions2
{
	/// <summary>
	/// VLOOKUP Function
	/// </summary>
	internal class LookupEvaluator
	{
		/// <summary>
		/// Needs exactly 3 or 4 children. Null children or any other count skips to the final
		/// throw, whose message carries the sheet name and cell address.
		/// </summary>
		internal static object VLookup( FormulaEvaluator evaluator, FormulaNode node, Cell cell )
		{
			object lookupValue;
			int columnIndex;
			bool approximate = false;
			object columnValue;
			object rangeLookup;
			FormulaNode rangeNode;
			double number;
			int rowStart;
			int rowEnd;
			int column;
			Sheet sheet;

			if (node.GetChildren() != null)
				if (!(node.GetChildren().Count != 4 && node.GetChildren().Count != 3))
				{
					lookupValue = evaluator.EvaluateNode( (FormulaNode)node.GetChildren()[0], cell );
					// An empty lookup value is searched for as the number 0.0.
					if (lookupValue == null)
						lookupValue = 0.0;
					else
					{
						if( lookupValue is ErrorValue)
							return lookupValue; 
					}

					columnIndex = -1;

					columnValue = FormulaHelpers.ConvertToDouble( evaluator.EvaluateNode( (FormulaNode)node.GetChildren()[2], cell ), evaluator.Context.GetSettings().Is1904DateSystem() );
					if ( columnValue is ErrorValue)
						return columnValue;
					if( columnValue is double )
					{
						// Converts to a zero-based offset, truncating first: 3 gives 2, 2.9 gives
						// 1, and anything below 1 gives #VALUE.
						columnIndex = (int)ValueConverter.ToDouble( columnValue ) - 1;
						if (columnIndex < 0)
							return ErrorValue.Value;
						// Matching is approximate by default; only the fourth argument can switch
						// it to exact.
						approximate = true;
						if (node.GetChildren().Count == 4)
						{
							rangeLookup = evaluator.EvaluateNode( (FormulaNode)node.GetChildren()[3], cell );
							// A null fourth argument keeps approximate only when its node's first
							// data byte is 22.
							if (rangeLookup == null)
							{
								rangeNode = (FormulaNode)node.GetChildren()[3];
								// A given value expression still counts as approximate
								if (rangeNode.GetData() != null && rangeNode.GetData()[0] == 22)
									approximate = true;
								else
									approximate = false;
							}
							else
							{
								if( rangeLookup is ErrorValue)
									return rangeLookup;
								switch (Type.GetTypeCode( rangeLookup.GetType() ))
								{
									case TypeCode.Boolean:
										approximate = (bool)rangeLookup;
										break;
									// Only a value of exactly 0 turns approximate off; any other
									// number leaves it on. Decimal and unlisted types leave it
									// unchanged, and text gives #VALUE.
									case TypeCode.Double:
										if ((double)rangeLookup == 0.0)
											approximate = false;
										break;
									case TypeCode.DateTime:
										number = SpreadsheetUtils.DateToDouble( (DateTime)rangeLookup, evaluator.Context.GetSettings().Is1904DateSystem() );
										if (number == 0.0)
											approximate = false;
										break;
									case TypeCode.Decimal:
										break;
									case TypeCode.String:
										return ErrorValue.Value;
									default:
										break;
								}
							}
						}

						rowStart = 0;
						rowEnd = 0;
						column = 0;
						sheet = null;

						object table = evaluator.EvaluateNode( (FormulaNode)node.GetChildren()[1], cell );
						if (table != null && table is ErrorValue)
							return table;

						// Match rows index the array directly; a column beyond a row's length
						// gives #REF.
						if (table is object[][])
						{
							object[][] values = (object[][])table;
							object match = FindMatch( evaluator, lookupValue, values, approximate );
							if (match is double)
							{
								int row = (int)ValueConverter.ToDouble( match );
								if (columnIndex >= values[row].Length)
									return ErrorValue.Reference;
								return values[row][columnIndex];
							}
							return match;
						}

						if (table is RangeReference)
						{
							RangeReference reference = (RangeReference)table;
							sheet = evaluator.Context.Worksheets().GetSheet( reference.ahki );
							rowStart = reference.ahkk.RowStart;
							column = reference.ahkk.ColumnStart;
							rowEnd = reference.ahkk.RowEnd;
							// A result of -1 collapses the search to the single row rowStart.
							// Otherwise rowEnd is clipped to lastRow but never drops below
							// rowStart.
							int lastRow = evaluator.GetRowLevel( reference.ahki );
							double size;
							if (lastRow == -1)
								rowEnd = rowStart;
							else if (rowEnd > lastRow)
							{
								// A whole column is limited to the rows in use
								if (rowStart == 0 && rowEnd == 1048575)
								{
									// For a whole column under approximate matching, the limit
									// becomes a power of two minus one. For example, lastRow 1000
									// gives ceil(log2 1001) = 10, so 1023. lastRow 0 gives log2 1
									// = 0, size 1 and 0, a one-row range.
									if (approximate)
									{
										size = Math.Pow( 2.0, Math.Ceiling( Math.Log( (double)lastRow + 1.0, 2.0 ) ) );
										lastRow = (int)size - 1;
									}
								}
								rowEnd = lastRow;
								if (rowStart > rowEnd)
									rowEnd = rowStart;
							}

							// Only the first column of the range is indexed for searching; the
							// result column is read from the sheet afterwards.
							LookupIndex index = evaluator.BuildRangeResult( sheet.SheetIndex(), rowStart, column, rowEnd, column, true, true, false );
							if (index.Values != null && index.Values is object[][])
							{
								object[][] values = (object[][])index.Values;
								object match = FindMatch( evaluator, lookupValue, values, approximate );
								if (match is double)
								{
									// The match is relative to rowStart, so it is offset back to a
									// sheet row. A missing cell yields null; an existing one goes
									// through EvaluateCell so its formula is computed.
									Cell target = sheet.SheetData().FindCell( (int)ValueConverter.ToDouble( match ) + rowStart, column + columnIndex );
									if (target == null)
										return null;
									return evaluator.EvaluateCell( target );
								}
								return match;
							}
							return ErrorValue.NotAvailable;
						}

						// Any other table value, including null, gives #REF.
						return ErrorValue.Reference;
					}
					else
						return ErrorValue.Value;

				}
			throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348808 ) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh( 348850 ) + cell.GetAddress() );
			 
		}

		/// <summary>
		/// A null lookup value becomes 0.0 and errors pass straight through. Dates become serial
		/// numbers under the workbook's 1904 setting. Strings and all other types are matched as
		/// text, using ToString for non-strings.
		/// </summary>
		private static object FindMatch( FormulaEvaluator evaluator, object lookupValue, object[][] table, bool approximate )
		{
			object result;
			if (lookupValue == null)
				lookupValue = 0.0;
			if( lookupValue is ErrorValue)
			return lookupValue;
			result = ErrorValue.Value;
			switch (Type.GetTypeCode( lookupValue.GetType() ))
			{
				case TypeCode.DateTime:
					result = FindNumber( evaluator, SpreadsheetUtils.DateToDouble( (DateTime)lookupValue, evaluator.Context.GetSettings().Is1904DateSystem() ), table, approximate );
					break;
				case TypeCode.Double:
					result = FindNumber( evaluator, (double)lookupValue, table, approximate );
					break;
				case TypeCode.String:
					if (approximate)
						result = BinarySearchText( evaluator, (string)lookupValue, 0, table.Length - 1, table );
					else
						result = FindExactText( evaluator, (string)lookupValue, table );
					break;
				default:
					if (approximate)
					{
						result = BinarySearchText( evaluator, lookupValue.ToString(), 0, table.Length - 1, table );
					}
					else
						result = FindExactText( evaluator, lookupValue.ToString(), table );

					break;
			}

			return result;
		}

		/// <summary>
		/// The first match wins and case is ignored. A pattern containing ? or * is compared with
		/// TextComparer.CompareLike instead of string.Compare. Null rows and empty first cells are
		/// skipped.
		/// </summary>
		private static object FindExactText( FormulaEvaluator evaluator, string text, object[][] table )
		{
			string pattern;
			bool hasWildcards;
			object value;
			Cell entry = null;
			pattern = text;
			// With ? or *, every row is compared through CompareLike; otherwise through a
			// case-insensitive string.Compare.
			hasWildcards = pattern.IndexOfAny( new char[] { '?', '*' } ) != -1;
			for (int row = 0; row < table.Length; row++)
			{
				if (table[row] == null)
					continue;
				value = table[row][0];
				// The evaluated value replaces the Cell in the table, so a later search reads it
				// directly.
				if ((value != null) && (value is Cell))
				{
					entry = (Cell)value;
					value = evaluator.EvaluateCell( entry );
					table[row][0] = value;
				}
				if (value != null)
				{
					string valueText = value.ToString();
					if (hasWildcards)
					{
						if (TextComparer.CompareLike( pattern, valueText, true ) == 0)
							return (double)row;

					}
					else
					{
						int comparison = string.Compare( pattern, valueText, true );
						if (comparison == 0)
							return (double)row;
					}
				}
			}

			return ErrorValue.NotAvailable;
		}

		/// <summary>
		/// Case is ignored by upper-casing both sides. found remembers the last row whose text
		/// sorted below the target, so a miss returns the nearest smaller entry. Example: first
		/// column A, C, E and lookup D: the middle is C, found becomes 1 and low moves to 2; then E
		/// sets high to 1, the loop ends and row 1 is returned.
		/// </summary>
		private static object BinarySearchText( FormulaEvaluator evaluator, string text, int low, int high, object[][] table )
		{
			int found;
			found = -1;
			Cell entry = null;
			string upperText = text;
			upperText = upperText.ToUpper();
			// Perform a binary search on the array
			for (int middle = -1; low <= high; )
			{
				middle = (low + high) / 2;
				object value = null;
				if (((table[middle] != null) && (table[middle][0] != null)))
				{
					value = table[middle][0];
					if (value is Cell)
					{
						entry = (Cell)value;
						value = evaluator.EvaluateCell( entry );
						table[middle][0] = value;
					}
				}

				if (value == null)
				{
					// An empty middle slot gives no ordering, so the upper half is searched first
					// and the lower half only if that fails. If both fail, the best row found so
					// far is returned.
					object result = BinarySearchText( evaluator, text, middle + 1, high, table );
					if( result is ErrorValue)
						result = BinarySearchText( evaluator, text, low, middle - 1, table );
					if( result is ErrorValue && found != -1)
						return (double)found;
					return result;
				}

				int comparison = 0;
				string valueText;
				if (value is double)
				{
					// Any number sorts below any text here, so the search always moves right past
					// it.
					comparison = 1;
				}
				else
				{
					valueText = value.ToString().ToUpper();
					comparison = upperText.CompareTo( valueText );
				}
				if (comparison == 0)
				{
					found = middle;
					// Look around assume list is sorted - check for multiple
					// occurrences
					for (middle++; middle <= high; middle++)
					{
						value = null;
						if (((table[middle] != null) && (table[middle][0] != null)))
						{
							value = table[middle][0];
							if (value is Cell)
							{
								entry = (Cell)value;
								value = evaluator.EvaluateCell( entry );
								table[middle][0] = value;
							}
						}

						if (value != null)
						{
							string nextText = value.ToString().ToUpper();
							if (nextText != upperText)
								return (double)found;
							found = middle;
						}
					}
					return (double)found;
				}
				else
				{

					if (comparison > 0)
					{
						found = middle;
						low = middle + 1;

					}
					else
					{
						high = middle - 1;
					}

				}

			}

			if (found != -1)
				return (double)found;
			else
				return ErrorValue.NotAvailable;
			 
		}

		/// <summary>
		/// A linear scan. Exact mode returns the first equal row. Approximate mode returns the last
		/// row of a run of equal values, or else the last row whose value is below the number.
		/// Comparing against Double.Epsilon amounts to exact equality.
		/// </summary>
		private static object FindNumber( FormulaEvaluator evaluator, double number, object[][] table, bool approximate )
		{
			int found = -1;
			object value;
			for (int row = 0; row < table.Length; row++)
			{
				if (table[row] == null)
					continue;
				value = table[row][0];
				if (value != null && value is Cell)
				{
					value = evaluator.EvaluateCell( (Cell)value );
					table[row][0] = value;
				}

				if (value != null && value is double)
				{
					if (Math.Abs( number - (double)value ) < Double.Epsilon)
					{
						if (approximate)
						{
							found = row;

							for (row++; row < table.Length; row++)
							{
								if (table[row] == null)
									continue;


								value = table[row][0];

								if (value != null && value is Cell)
								{
									value = evaluator.EvaluateCell( (Cell)value );
									table[row][0] = value;
								}
								if (value == null)
									continue;

								// Non-numeric values inside a run of equal numbers are skipped
								// rather than ending the run.
								if (value is double)
								{
									if (Math.Abs( number - (double)value ) < Double.Epsilon)
										found = row;
									else
										return (double)found;
								}
							}
							return (double)found;
						}

						return (double)row;
					}

					// This keeps the last smaller row seen, not the largest smaller value. For 1,
					// 5, 3 and lookup 4, found is row 0, then row 2.
					if( approximate && number > (double)value)
					found = row;
				}
			}
			if (approximate)
			{
				if (found != -1)
					return (double)found;
				return ErrorValue.NotAvailable;
			}
			return ErrorValue.NotAvailable;
			 
		}
	}
}
