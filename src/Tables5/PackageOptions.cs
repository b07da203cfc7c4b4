namespace Tables5
{
	/// <summary>
	/// The context of one binary (.xls) save: the workbook's column style map, the visitor that
	/// remaps style and string indexes when sheet cells are streamed from outside the workbook,
	/// and the folder for staging sheet data in a file.
	/// </summary>
	internal class PackageOptions
	{
		/// <summary>
		/// Default cell format of each column of the sheet being written.
		/// </summary>
		internal ColumnStyleMap tpx;

		/// <summary>
		/// Style and string remapping for cells streamed from outside the workbook; null when the
		/// cells are the workbook's own, as the writers test.
		/// </summary>
		internal uj.CellVisitor tpy;

		/// <summary>
		/// Path prefix for a staging file; null stages the sheet data in memory.
		/// </summary>
		internal string tpz;

		internal PackageOptions(Metadata7.Workbook2 document)
		{
			this.tpx = new ColumnStyleMap(document);
		}
	}
}
