using System;
using System.Collections;
using App.Charting.Expressions;
using App.Formulas3;
using App.Sequencing;
using Arrays;
using Errors2;
using Codes3;
using Geometry3;
using bcm;
using Config2;
using Conversions2;
using FormulaEvaluation;
using LookupCache;
using App.Spreadsheet3;
using App.Spreadsheet;
using Criteria2;
using Evaluation2;
using Models;


namespace Formulas5
{
	/// <summary>
	/// The actual evaluator
	/// </summary>
	internal partial class FormulaEvaluator
	{
		/// <summary>
		/// Inverse hyperbolic tangent, 0.5·ln((1+x)/(1-x)). It is defined only for -1 &lt; x &lt;
		/// 1; for example, 0.5 gives ln(3)/2 ≈ 0.549. Values outside that range give
		/// ErrorValue.Num. A non-double conversion result, such as an error, is returned unchanged.
		/// </summary>
		private object ArcTanh(FormulaNode node, Cell cell)
		{
			if (node.GetChildren().Count != 1)
				throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348382 ) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh( 348424 ) + cell.GetAddress() );
			FormulaNode child = (FormulaNode)node.GetChildren()[0];
			object value = FormulaHelpers.ConvertToDouble( EvaluateNode( child, cell ), Context.GetSettings().Is1904DateSystem() );
			double number;
			if( value is double )
			{
				number = (double)value;
				if (number > -1.0 && number < 1.0)
					return Math.Log( (1 + number) / (1 - number) ) / 2.0;
				else
					return ErrorValue.Num;
			}
			else
			return value;
		}


		private object ArcTan(FormulaNode node, Cell cell)
		{
			if (node.GetChildren().Count != 1)
				throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348430 ) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh( 348472 ) + cell.GetAddress() );
			FormulaNode child = (FormulaNode)node.GetChildren()[0];
			object value = FormulaHelpers.ConvertToDouble( EvaluateNode( child, cell ), Context.GetSettings().Is1904DateSystem() );
			double number;
			if( value is double )
			{
				number = (double)value;
				return Math.Atan( number );
			}
			else
			return value;
			 
		}

		/// <summary>
		/// Arguments come as (x, y), but Math.Atan2 takes (y, x). For example, x = 1 and y = 1
		/// gives π/4 ≈ 0.785. An error in x is returned before y is evaluated.
		/// </summary>
		private object ArcTan2(FormulaNode node, Cell cell)
		{
			FormulaNode child;
			object x;
			object y;

			// First we evaluate the X value, then the Y value
			if( node.GetChildren() != null && node.GetChildren().Count == 2 )
			{
				child = (FormulaNode)node.GetChildren()[0];
				x = EvaluateNode(child, cell);
				x = FormulaHelpers.ConvertToDouble( x, Context.GetSettings().Is1904DateSystem() );
				if ( x is ErrorValue )
					return x;
				child = (FormulaNode)node.GetChildren()[1];
				// Now get the Y value
				y = EvaluateNode(child, cell);
				y = FormulaHelpers.ConvertToDouble( y, Context.GetSettings().Is1904DateSystem() );
				if ( y is ErrorValue)
					return y;
				// When both are zero there is no angle, so a divide-by-zero error is returned
				// instead of the 0 that Math.Atan2 would give.
				if ((double)y ==  0 && (double)x == 0)
					return ErrorValue.DivideByZero;
			}
			else
				throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348478 ) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh( 348520 ) + cell.GetAddress() );
			return Math.Atan2( (double)y, (double)x );
		}

		private object SquareRoot(FormulaNode node, Cell cell)
		{
			if (node.GetChildren().Count != 1)
				throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348526 ) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh( 348568 ) + cell.GetAddress() );
			FormulaNode child = (FormulaNode)node.GetChildren()[0];
			object value = FormulaHelpers.ConvertToDouble( EvaluateNode( child, cell ), Context.GetSettings().Is1904DateSystem() );
			if( value is double )
			{
				if ((double)value < 0)
					return ErrorValue.Num;
				return Math.Sqrt( (double)value );
			}
			else
			return value;
		}

		private object Exp(FormulaNode node, Cell cell)
		{
			if (node.GetChildren().Count != 1)
				throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348574 ) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh( 348616 ) + cell.GetAddress() );
			FormulaNode child = (FormulaNode)node.GetChildren()[0];
			object value = EvaluateNode(child, cell);
			value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().Is1904DateSystem());
			if( value is ErrorValue )
			return value;
			else
			{
				double result = Math.Exp( (double)value );
				// e^x overflows to infinity from about x = 709.79, so 710 already gives
				// ErrorValue.Num.
				if( Double.IsInfinity( result ) )
				return ErrorValue.Num;
				else
				return result;
			}
		}

		private object NaturalLog(FormulaNode node, Cell cell)
		{
			if (node.GetChildren().Count != 1)
				throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348622 ) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh( 348664 ) + cell.GetAddress() );
			FormulaNode child = (FormulaNode)node.GetChildren()[0];
			object value = EvaluateNode(child, cell);
			value = FormulaHelpers.ConvertToDouble( value, Context.GetSettings().Is1904DateSystem() );
			if( value is ErrorValue )
			return value;
			else
			{
				double number = (double)value;
				// Zero and negatives give ErrorValue.Num instead of the -Infinity or NaN that
				// Math.Log would return.
				if( number <= 0 )
				return ErrorValue.Num;
				return Math.Log( number );
			}
			 
		}

		private object Log10(FormulaNode node, Cell cell)
		{
			if (node.GetChildren().Count != 1)
				throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348670 ) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh( 348712 ) + cell.GetAddress() );
			FormulaNode child = (FormulaNode)node.GetChildren()[0];
			object value = EvaluateNode(child, cell);
			value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().Is1904DateSystem());
			if( value is ErrorValue )
			return value;
			else
			{
				// Zero and negatives give ErrorValue.Num instead of the -Infinity or NaN that
				// Math.Log10 would return.
				if( (double)value <= 0 )
				return ErrorValue.Num;
				return Math.Log10( (double)value );
			}
		}

		private object Sign(FormulaNode node, Cell cell)
		{
			object value;
			if (node.GetChildren().Count != 1)
				throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348718 ) + cell.GetSheet().Sheet().Name() + FeatureFlags.atbh( 348760 ) + cell.GetAddress() );
			FormulaNode child = (FormulaNode)node.GetChildren()[0];
			value = EvaluateNode(child, cell);
			value = FormulaHelpers.ConvertToDouble(value, Context.GetSettings().Is1904DateSystem());
			if (value is ErrorValue)
				return value;
			double number = (double)value;
			// NaN fails both comparisons and so yields 0.0. The result is always a double.
			if (number < 0)
				return -1.0;
			else if (number > 0)
				return 1.0;
				return 0.0;
		}


		/// <summary>
		/// Only the first argument is read. An empty value counts as 0 and arrays go to
		/// ArrayHelpers.AbsoluteValues. Dates become their serial number and booleans become 1 or
		/// 0. Text and any other type give ErrorValue.Value.
		/// </summary>
		private object Absolute(FormulaNode node, Cell cell)
		{
			object value = null;
			FormulaNode child = (FormulaNode)node.GetChildren()[0];
			value = EvaluateNode(child, cell);
			if (value == null)
				return 0.0;
			if (value is ErrorValue)
				return value;
			if( value is System.Array )
			return ArrayHelpers.AbsoluteValues( Context, value );
			TypeCode typeCode = Type.GetTypeCode( value.GetType() );
			switch (typeCode)
			{
				case TypeCode.DateTime:
					return Math.Abs( SpreadsheetUtils.DateToDouble( (DateTime)value, Context.GetSettings().Is1904DateSystem() ) );
				case TypeCode.Double:
					return Math.Abs( (double)value );
				case TypeCode.String:
					return ErrorValue.Value;
				case TypeCode.Boolean:
					if ((bool)value)
						return 1.0;
					else
						return 0.0;
			}
			return ErrorValue.Value;
			 
		}

		/// <summary>
		/// Row and column arguments are 1-based and truncated by the int cast, so 2.9 counts as 2.
		/// Anything below 1 gives ErrorValue.Value.
		/// </summary>
		private object CellAddress(FormulaNode node, Cell cell)
		{
			int row;
			int column;
			bool rowAbsolute;
			bool columnAbsolute;
			FormulaNode columnNode;
			object columnValue;
			FormulaNode modeNode;
			object mode;
			FormulaNode styleNode;
			object sheetValue;
			string sheetName;
			row = 0;
			column = 0;
			// Base reference must be valid
			FormulaNode rowNode = (FormulaNode)node.GetChildren()[0];
			object rowValue = EvaluateNode(rowNode, cell);
			rowValue = FormulaHelpers.ConvertToDouble( rowValue, Context.GetSettings().Is1904DateSystem() );
			if ( rowValue is ErrorValue)
				return rowValue;
			row = (int)ValueConverter.ToDouble(rowValue);
			if (row < 1)
				return ErrorValue.Value;
			// Prepare parameters
			columnNode = (FormulaNode)node.GetChildren()[1];
			columnValue = EvaluateNode(columnNode, cell);
			columnValue = FormulaHelpers.ConvertToDouble( columnValue, Context.GetSettings().Is1904DateSystem() );
			if ( columnValue is ErrorValue)
				return columnValue;
			column = (int)ValueConverter.ToDouble(columnValue);
			if (column < 1)
				return ErrorValue.Value;

			// FormatCellAddress takes 0-based indexes, so row 1, column 1 becomes 0, 0.
			row--;
			column--;
			rowAbsolute = true;
			columnAbsolute = true;
			if (node.GetChildren().Count > 2)
			{
				modeNode = (FormulaNode)node.GetChildren()[2];
				mode = EvaluateNode(modeNode, cell);
				// Special case - Optional values we check the type of the expression.
				// If it's a value expression we use the calc value of it. Otherwise
				// We use the default value
				if (mode == null && modeNode.GetData()[0] == 22)
					mode = 1.0;
				else
					mode = FormulaHelpers.ConvertToDouble(mode, Context.GetSettings().Is1904DateSystem());
				if (mode is ErrorValue)
					return mode;
				if (mode != null)
				{
					// Modes 5 to 8 set the same flags as 1 to 4. Mode 1 keeps both absolute, 2
					// makes the column relative, 3 the row, and 4 both. Any other number gives
					// ErrorValue.Value.
					switch ((int)ValueConverter.ToDouble( mode ))
					{
						case 1:
							break;
						case 2:
							columnAbsolute = false;
							break;
						case 3:
							rowAbsolute = false;
							break;
						case 4:
							rowAbsolute = columnAbsolute = false;
							break;
						case 5:
							break;
						case 6:
							columnAbsolute = false;
							break;
						case 7:
							rowAbsolute = false;
							break;
						case 8:
							rowAbsolute = columnAbsolute = false;
							break;
						default:
							return ErrorValue.Value;
					}
				}
			}
			bool a1Style = true;
			if (node.GetChildren().Count > 3)
			{
				styleNode = (FormulaNode)node.GetChildren()[3];
				EvaluateNode(styleNode, cell);
			}

			// Attach Sheet Name if there's any
			sheetName = null;
			if (node.GetChildren().Count > 4)
			{
				sheetValue = EvaluateNode( (FormulaNode)node.GetChildren()[4], cell );
				if (sheetValue != null)
				{
					sheetValue = FormulaHelpers.ToScalarText( sheetValue );
					if( sheetValue is ErrorValue)
						return sheetValue;
					sheetName = (string)sheetValue;
					// A sheet name with special reference characters is wrapped in marker text on
					// both sides before the separator is added.
					if (sheetName != null && WorkbookUtilities.HasSpecialReferenceChars( sheetName ))
						sheetName = FeatureFlags.atbh( 348766 ) + sheetName + FeatureFlags.atbh( 348772 );
				}
			}

			string address = FeatureFlags.atbh( 348778 );
			if (a1Style)
			{
				address = SpreadsheetUtils.FormatCellAddress( row, column );
				if (rowAbsolute)
				{
					// The row marker goes before the first digit, between the column letters and
					// the row number of the formatted address.
					for (int index = 0; index < address.Length; index++)
					if (address[index] >= '0' && address[index] <= '9')
					{
						address = address.Insert( index, FeatureFlags.atbh( 348778 ) );
						break;
					}
				}
				// The column marker goes at the very start, ahead of the column letters.
				if (columnAbsolute)
					address = address.Insert( 0, FeatureFlags.atbh( 348784 ) );
			}
			// A blank sheet argument leaves sheetName null, so no sheet prefix is added.
			if (sheetName != null)
				address = sheetName + FeatureFlags.atbh( 348790 ) + address;
			return address;
			 
		}


		/// <summary>
		/// Evaluates, in row-major order, the cells in the range sharing cell's formula that carry
		/// the same formula bytes. It stops once stopCell is done. Flags here mean 0 not yet
		/// evaluated, 1 being evaluated, 2 done.
		/// </summary>
		internal void MarkDependents( Cell cell, Cell stopCell)
		{
			// Get the range of cells sharing this cell's formula
			Extent range = cell.GetFormulaInfo().GetRegion();

			for (int row = range.RowStart; row <= range.RowEnd; row++)
			{
				EventList rowCells = cell.GetSheet().CellStore().FindRun( row );
				if (rowCells == null)
					continue;
				for (int column = range.ColumnStart; column <= range.ColumnEnd; column++)
				{
					Cell dependent = rowCells.TryFindEvent( column );
					if (dependent == null)
						continue;
					if (!dependent.IsFormula())
					{
						continue;
					}
					if (!ArrayHelpers.BytesEqual( dependent.GetFormulaBytes(), cell.GetFormulaBytes() ))
						continue;
					// We need a safety plug here
					// If it's on the second evaluation then stop
					if (dependent.GetFlags() != 0)
						break;
					// An already flagged cell ends the scan of the current row only, and later
					// rows are still visited. Flag 1 is set before evaluating, so re-entry through
					// EvaluateCell is treated as a cycle.
					dependent.SetFlags( 1 );

					// Now Get the formula for this Cell and evaluate it

					FormulaNode formula = Context.Worksheets().GetFormulaService().GetCellFormula( dependent );
					// In scoped mode, when GetFormulaService().HasValue() holds, the formula is skipped and the
					// cell is only marked done.
					if (isScoped && Context.Worksheets().GetFormulaService().HasValue())
						formula = null;
					if (formula != null)
					{
						object value = EvaluateNode( formula, dependent );
						// A dirty cell met outside circular resolution keeps its stored value;
						// only its dirty mark is cleared.
						if (dependent.IsDirty() & !isDirty)
						{
							dependent.SetDirty( false );
							dependent.SetFlags( 2 );
						}
						else
							dependent.SetValueWithType( value, 2 );
					}
					else
						dependent.SetFlags( 2 );

					// This is a reference comparison. Cells after stopCell in this order are left
					// unevaluated here.
					if ((object)dependent == (object)stopCell)
						return;
				}
			}
		}

		/// <summary>
		/// Re-evaluates every pending circular cell up to Context.GetSettings().GetMaxIterations() times, storing each
		/// result. It stops early once a whole pass leaves every value equal to the previous one
		/// under CriteriaEvaluator's comparison. A limit of 0 runs no pass.
		/// </summary>
		private void ResolveCircularRefs()
		{
			// isDirty stays true throughout, so nested EvaluateCell calls on pending cells return
			// their last value instead of starting another resolution.
			isDirty = true;
			int start = pendingEntries.Count;
			for (int iteration = 0; iteration < Context.GetSettings().GetMaxIterations(); iteration++)
			{
				bool converged = true;
				// Count is read on every step, so entries added by nested evaluation are included
				// in the same pass.
				for (int index = 0; index < pendingEntries.Count; index++)
				{
					AnalysisState entry = (AnalysisState)pendingEntries[index];
					object value = EvaluateNode( entry.Formula, entry.TargetCell );
					object same = CriteriaEvaluator.EvaluateComparisonSimple( value, entry.Value, FeatureFlags.atbh( 348796 ), Context.GetSettings().Is1904DateSystem() );
					if (same == null || !(same is bool) || !(bool)same)
						converged = false;
					entry.Value = value;
					entry.TargetCell.SetValueWithType( value, 2 );
				}
				if (converged)
					break;
			}

			// Cell values may have changed, so every cached lookup index loses its sorted mark.
			for (int i = 0; i < cachedResults.Count; i++)
				((LookupIndex)cachedResults[i]).IsSorted = false;
			for (int index = start; index < pendingEntries.Count; index++)
				((AnalysisState)pendingEntries[index]).TargetCell.SetDirty( false );
			// Both collections are emptied so the next cycle detection starts from nothing.
			// Resetting isDirty afterwards lets EvaluateCell start a new resolution.
			dependencyMap.Clear();
			pendingEntries.Clear();
			// We no longer need them at this point
			isDirty = false;
			 
		}


		/// <summary>
		/// Non-formula cells return their stored value. Flag 1 means the cell was reached again
		/// while being evaluated, which is a cycle. Any other nonzero flag returns the stored
		/// value.
		/// </summary>
		internal object EvaluateCell(Cell cell)
		{
			object value;
			FormulaNode formula;
			// First we check the input parameter for whether or not it
			// is a formula.  If not, there's nothing to evaluate.
			Cell anchor;
			if (!cell.IsFormula())
			{
				return cell.GetTypedValue();
			}
			switch (cell.GetFlags() )
			{
				case 0:
					break;
				case 1:
					// With IsIterationEnabled set, the first revisit registers the cell with its current value as
					// the starting value, marks it dirty and evaluates once. A later revisit runs
					// ResolveCircularRefs unless one is already running, then returns the last
					// computed value.
					if (Context.GetSettings().IsIterationEnabled())
					{
						string key = cell.GetSheet().Sheet().Name() + FeatureFlags.atbh( 348802 ) + cell.GetAddress();

						if (GetPendingMap()[key] != null)
						{

							AnalysisState existing = (AnalysisState)GetPendingMap()[key] ;
							// Check to see if we are on a recalc or not
							if (!isDirty)
								ResolveCircularRefs();
							return existing.Value;
						}
						else
						{
							// We see this cell for the first time
							AnalysisState state = new AnalysisState();
							formula = Context.Worksheets().GetFormulaService().GetCellFormula( cell );
							state.Formula = formula;
							state.Depth = 1;
							state.Value = cell.GetValueForFormat();
							state.Resolved = false;
							state.Position = dependencyMap.Count;
							state.TargetCell = cell;
							// Mark this dependant node as in rec cycle
							cell.SetDirty(true);
							GetPendingMap()[key] = state;
							pendingEntries.Add( state );
							// Now evaluate the input
							EvaluateNode( formula, cell );
							return cell.GetTypedValue();
						}
					}
					else
					{
						// Without IsIterationEnabled, the cycle is cut by marking the cell done. Scoped
						// evaluation keeps the previous value and marks the cell dirty; otherwise
						// the result is ErrorValue.CircularReference.
						cell.SetFlags( 2 );
						if (isScoped)
						{
							cell.SetDirty(true);
							return cell.GetValueForFormat();
						}
						else
							return ErrorValue.CircularReference;
					}
				default:
					return cell.GetTypedValue();
			}

			// A shared formula is evaluated from its anchor cell first
			if (cell.GetFormulaBytes() != null && Context.Worksheets().GetFormulaService().HasRecordType( 1, cell.GetFormulaBytes() ))
			{
				// MarkDependents from the anchor may already evaluate this cell. Its flag is then
				// no longer 0, and the stored value is returned below.
				anchor = cell.FindAnchorCell();
				if (anchor != null && anchor.GetFlags() == 0 && anchor.GetFormulaInfo() != null && !anchor.GetFormulaInfo().IsLocked())
					MarkDependents( anchor, cell );
			}
			if (cell.GetFlags() != 0)
				return cell.GetTypedValue();

			// Mark this cell as being calculated to prevent stack overflow
			cell.SetFlags(1);

			// Next we read the formula of the input parameter

			formula = Context.Worksheets().GetFormulaService().GetCellFormula( cell );

			if (isScoped && Context.Worksheets().GetFormulaService().HasValue())
				formula = null;

			if (formula == null)
			{
				cell.SetFlags(2);
				return cell.GetValueForFormat();
			}

			// Evaluate the value
			value = EvaluateNode(formula, cell );

			// Check for recalc
			if (cell.IsDirty() & !isDirty)
			{
				// A cell marked dirty as part of a cycle discards this result outside resolution
				// and returns its stored value.
				cell.SetDirty( false );
				cell.SetFlags( 2 );
				return cell.GetTypedValue();
			}

			// Save the value
			if (cell.IsShared())
				CellFormulaService.FillRangeValues( value, cell );
			else
				cell.SetValueWithType( value, 2 );

			// Arrays and null are never returned directly; the value read back from the cell is
			// returned instead.
			if (value != null && !(value is Array))
				return value;
				return cell.GetTypedValue();
			 
		}

		/// <summary>
		/// Creates the map and the pending list together, so the list is non-null whenever the map
		/// is. In this file ResolveCircularRefs is only reached after a call here.
		/// </summary>
		internal Hashtable GetPendingMap()
		{
			if (dependencyMap == null)
			{
				dependencyMap = new Hashtable();
				pendingEntries = new ArrayList();
			}
			return dependencyMap;
		}
	}
}
