namespace Tables5
{
	/// <summary>
	/// Default cell format index of each column of one sheet at a time, for the cells and blanks a
	/// writer fills in without a format of their own. A column without a format of its own gets
	/// 15, the default cell format.
	/// </summary>
	internal class ColumnStyleMap
	{
		/// <summary>
		/// The workbook being written.
		/// </summary>
		internal Metadata7.Workbook2 Workbook;

		private pk.ColumnCollection columns;

		internal ColumnStyleMap(Metadata7.Workbook2 workbook)
		{
			this.Workbook = workbook;
		}

		/// <summary>
		/// Makes the sheet's columns the ones GetColumnStyle looks up.
		/// </summary>
		internal void SetSheet(Spreadsheet3.Sheet sheet)
		{
			this.columns = sheet.SheetData().GetCellStore();
		}

		internal int GetColumnStyle(int column)
		{
			if (this.columns != null)
			{
				buu.CellFormatBuilder format = this.columns.FindColumnFormat(column);
				if (format != null && format.HasStyle())
				{
					return format.StyleIndex();
				}
			}
			return 15;
		}
	}
}
