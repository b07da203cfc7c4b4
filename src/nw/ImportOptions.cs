using System.Runtime.InteropServices;

namespace nw
{
	/// <summary>
	/// How a block of cells is turned into a DataTable: whether its first row holds the column
	/// names, and whether cells that do not fit their column's type are skipped rather than
	/// reported.
	/// </summary>
	[ComVisible(true)]
	public class ImportOptions
	{
		private bool hasHeaderRow;

		private bool skipErrorValues;

		public ImportOptions(bool hasHeaderRow, bool skipErrorValues)
		{
			this.hasHeaderRow = hasHeaderRow;
			this.skipErrorValues = skipErrorValues;
		}

		public bool HasHeaderRow()
		{
			return this.hasHeaderRow;
		}

		public bool SkipErrorValues()
		{
			return this.skipErrorValues;
		}
	}
}
