/*
 * Reads a DataTable as a DataCursor by walking Rows with an index that starts at -1. Advance moves
 * the index first and loads that row only while it is below Rows.Count, which is read on every
 * call. The indexers read the loaded row, so they need a successful Advance after construction or
 * Reset.
 */
using System;

namespace can
{
	internal class DataTableReader : bmb.DataCursor
	{
		internal string[] ColumnNames;
		internal System.Data.DataTable table;

		private int rowIndex;
		private System.Data.DataRow currentRow;

		public DataTableReader(System.Data.DataTable dt) 
		{
			this.rowIndex = -1;
			this.table = dt;
			this.ColumnNames = new string[dt.Columns.Count];
			for (int i = 0; i < dt.Columns.Count; i++)
				ColumnNames[i] = dt.Columns[i].ColumnName;
		}


		#region DataCursor Members

		public string[] Columns
		{
			get { return this.ColumnNames; }
		}

		public int Count
		{
			get { return this.table.Rows.Count; }
		}

		public void Reset()
		{
			this.rowIndex = -1;
			this.currentRow = null;
		}

		public object this[int idx]
		{
			get { return currentRow[idx]; }
		}

		public object this[string idx]
		{
			get { return currentRow[idx]; }
		}

		public bool Advance()
		{
			rowIndex ++;
			if (this.rowIndex < table.Rows.Count)
			{
				currentRow = table.Rows[rowIndex];
				return true;
			}

			return false;
		}
		#endregion
	}
}
