using System.Collections;

namespace Tokens3
{
	/// <summary>
	/// One smart-marker cell of a template and the options parsed from it. Cell is the marker
	/// cell; NextRow and NextColumn are the row and column the next value goes to while the marker is
	/// filled. A field marker reads column ColumnIndex of data source SourceName, which has RecordCount records;
	/// afia blank rows (or columns) go between two records.
	/// </summary>
	internal class MarkerInfo
	{
		/// <summary>What the marker asks for.</summary>
		internal MarkerKind Kind;

		/// <summary>The marker cell.</summary>
		internal Evaluation2.Cell Cell;

		/// <summary>The row and column the next value is written to.</summary>
		internal int NextRow;
		internal int NextColumn;

		/// <summary>Filled down the rows (true) or across the columns (false).</summary>
		internal bool afhu = true;

		/// <summary>Rows are inserted for the records (true), or the cells below are shifted (afhy).</summary>
		internal bool afhv = true;

		/// <summary>The written cells take the marker cell's style afhx.</summary>
		internal bool afhw;
		internal int afhx;

		/// <summary>The cells below are shifted down instead of inserting rows, by afhz when set.</summary>
		internal bool afhy;
		internal int afhz;

		/// <summary>Blank rows or columns between two records.</summary>
		internal int afia;

		/// <summary>The data source name (or the formula text of a formula marker).</summary>
		internal string SourceName;

		/// <summary>The column name in the data source.</summary>
		internal string ColumnName;

		/// <summary>The column index in the data source.</summary>
		internal int ColumnIndex;

		/// <summary>The rows a row formula repeats over.</summary>
		internal int afie;

		/// <summary>Text values are written as formulas.</summary>
		internal bool afif;

		/// <summary>The marker groups the records by its value, at level afih.</summary>
		internal bool afig;
		internal int afih = -1;

		/// <summary>The row the current group started at, or -1.</summary>
		internal int afii = -1;

		/// <summary>The number of records of the data source.</summary>
		internal int RecordCount;

		/// <summary>How a grouping marker shows its value.</summary>
		internal MarkerMode afik;

		/// <summary>The subtotal function number, its custom formula and the group columns it totals.</summary>
		internal int afil;
		internal string afim;
		internal string[] afin;

		/// <summary>The subtotal labels by group column (FormatInfo entries).</summary>
		internal Hashtable afio;

		/// <summary>A subtotal template row was found below the marker; afiq is its style.</summary>
		internal bool afip;
		internal int afiq = -1;

		/// <summary>The subtotal template row.</summary>
		internal App.Sequencing.EventList afir;

		/// <summary>The footer text below the marker, a formula when afit is set.</summary>
		internal string afis;
		internal bool afit;

		/// <summary>The sort level (1-based, -1 for none) and whether it sorts ascending.</summary>
		internal int afiu = -1;
		internal bool afiv;

		/// <summary>An array source is reduced to its first element.</summary>
		internal bool afiw;

		internal bool afix;

		/// <summary>The values are pictures: fitted to the cell (afiz), scaled by afjk and afjj percent (afja), or placed by afjc, afje, afjg and afji.</summary>
		internal bool afiy;
		internal bool afiz;
		internal bool afja;
		internal bool afjb;
		internal int afjc;
		internal bool afjd;
		internal int afje;
		internal bool afjf;
		internal int afjg;
		internal bool afjh;
		internal int afji;
		internal int afjj;
		internal int afjk;

		/// <summary>The property path read from each value.</summary>
		internal string[] afjl;

		/// <summary>Moves the write position back to the marker cell.</summary>
		internal void ResetPosition()
		{
			this.NextRow = this.Cell.GetRow();
			this.NextColumn = this.Cell.GetColumn();
		}

		/// <summary>
		/// The rows (or columns) the marker fills: one per record plus the blank ones between
		/// them, or afie for a row formula.
		/// </summary>
		internal int GetFillCount()
		{
			if (this.Kind == MarkerKind.RowFormula)
				return this.afie;
			if (this.Kind != MarkerKind.Field || this.RecordCount <= 0)
				return 0;
			return this.RecordCount + (this.RecordCount - 1) * this.afia;
		}

		/// <summary>The rows to insert below the marker: all it fills except its own.</summary>
		internal int GetInsertCount()
		{
			int count = GetFillCount() - 1;
			return count > 0 ? count : 0;
		}

		/// <summary>The rows the cells below are shifted by: afhz when given, else the rows filled below.</summary>
		internal int GetShiftCount()
		{
			if (this.afhz > 0)
				return this.afhz;
			return GetInsertCount();
		}
	}
}
