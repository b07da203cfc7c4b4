namespace chd {
	/// <summary>
	/// A run of adjacent columns that share width, format and visibility, written as one column
	/// group of an HTML table.
	/// </summary>
	internal class BlockInfo {
		/// <summary>
		/// The first column of the run.
		/// </summary>
		internal int FirstColumn;

		/// <summary>
		/// Number of columns in the run.
		/// </summary>
		internal int aqtd = 1;

		/// <summary>
		/// Width of each column in pixels (0 when hidden).
		/// </summary>
		internal int Width;

		/// <summary>
		/// The columns are hidden.
		/// </summary>
		internal bool Hidden;

		/// <summary>
		/// Index of the columns' format (15 is the default).
		/// </summary>
		internal int aqtg;

		internal Formatting3.CellStyle Style;

		/// <summary>
		/// The columns have the sheet's default width and format.
		/// </summary>
		internal bool IsDefault;

		internal int ColumnSpan => aqtd;

		internal int StyleIndex => aqtg;

		/// <summary>
		/// True when other can be folded into this run: same width, format and flags.
		/// </summary>
		internal bool CanMerge(BlockInfo other) {
			return other != null && other.Width == Width && other.aqtg == aqtg && other.Hidden == Hidden && other.IsDefault == IsDefault && other.Style == Style;
		}
	}
}
