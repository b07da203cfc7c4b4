using System.Collections;

namespace LookupCache
{
	/// <summary>
	/// A block of cell values an evaluator has read and keeps for further lookups. The five key
	/// fields hold the sheet, start row, start column, end row and end column in the layout the
	/// evaluators store and match them with (see Formulas5.FormulaEvaluator.BuildRangeResult);
	/// Values holds the rows of the block, Index the match positions already found in it.
	/// </summary>
	internal class LookupIndex
	{
		internal int FirstRow;

		internal int FirstColumn;

		internal int LastRow;

		internal int LastColumn;

		internal int Generation;

		/// <summary>The block as a jagged array of rows; a row without cells is null.</summary>
		internal object Values;

		/// <summary>Match positions found in the block, by criterion.</summary>
		internal Hashtable Index;

		/// <summary>Formula cells in Values have been evaluated.</summary>
		internal bool IsComplete;

		/// <summary>A cell of the block may have changed, so Values must be read again.</summary>
		internal bool IsSorted;

		internal object ahkx
		{
			get { return this.Values; }
		}
	}
}
