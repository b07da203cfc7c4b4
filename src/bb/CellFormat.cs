namespace bb
{
	/// <summary>
	/// A merged area of a sheet as the page exporter writes it: its first and last row and
	/// column, and the index of the cell style the area is drawn with.
	/// </summary>
	internal class CellFormat
	{
		/// <summary>First row.</summary>
		internal int aqxb;
		/// <summary>Last row.</summary>
		internal int aqxc;
		/// <summary>First column.</summary>
		internal int aqxd;
		/// <summary>Last column.</summary>
		internal int aqxe;
		/// <summary>The index of the cell style of the area.</summary>
		internal int aqxf;

		internal CellFormat(Geometry3.Extent area)
		{
			this.aqxb = area.RowStart;
			this.aqxc = area.RowEnd;
			this.aqxd = area.ColumnStart;
			this.aqxe = area.ColumnEnd;
		}
	}
}
