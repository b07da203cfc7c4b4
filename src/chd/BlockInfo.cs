namespace chd {
	/// <summary>
	/// A run of adjacent columns that share width, format and visibility, written as one column
	/// group of an HTML table.
	/// </summary>
	internal class BlockInfo {
		/// <summary>
		/// The first column of the run.
		/// </summary>
		internal int aqtc;

		/// <summary>
		/// Number of columns in the run.
		/// </summary>
		internal int aqtd = 1;

		/// <summary>
		/// Width of each column in pixels (0 when hidden).
		/// </summary>
		internal int aqte;

		/// <summary>
		/// The columns are hidden.
		/// </summary>
		internal bool aqtf;

		/// <summary>
		/// Index of the columns' format (15 is the default).
		/// </summary>
		internal int aqtg;

		internal Formatting3.CellStyle aqth;

		/// <summary>
		/// The columns have the sheet's default width and format.
		/// </summary>
		internal bool aqti;

		internal int ColumnSpan => aqtd;

		internal int StyleIndex => aqtg;

		/// <summary>
		/// True when other can be folded into this run: same width, format and flags.
		/// </summary>
		internal bool aqtj(BlockInfo other) {
			return other != null && other.aqte == aqte && other.aqtg == aqtg && other.aqtf == aqtf && other.aqti == aqti && other.aqth == aqth;
		}
	}
}
