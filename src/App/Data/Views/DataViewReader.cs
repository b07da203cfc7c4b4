/*
 * Reads a DataView row by row as a DataCursor, taking column names from the view's underlying
 * table. The enumerator is made in the constructor, so Advance works without a prior Reset. Count
 * and the returned rows follow the view's filter and sort. Reset starts a new enumeration and
 * clears the current row, so the indexers need a successful Advance before use.
 */
using System.Data;
using System.Collections;

namespace App.Data.Views
{
	internal class DataViewReader : bmb.DataCursor
	{
		internal string[] ColumnNames;
		internal System.Data.DataView view;
		private System.Data.DataRowView currentRow;
        private IEnumerator enumerator;
		internal DataViewReader(System.Data.DataView dv)
		{
			this.view = dv;
			this.ColumnNames = new string[dv.Table.Columns.Count];
			for (int i = 0; i < dv.Table.Columns.Count; i++)
				ColumnNames[i] = dv.Table.Columns[i].ColumnName;

			enumerator = view.GetEnumerator();
		}


		#region DataCursor Members

		public string[] Columns
		{
			get { return ColumnNames; }
		}

		public int Count
		{
			get { return this.view.Count; }
		}

		public void Reset()
		{
			enumerator = view.GetEnumerator();
			currentRow = null;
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
            if (enumerator == null)
                return false;

            if (enumerator.MoveNext())
            {
                currentRow = (DataRowView)enumerator.Current;
                return true;
            }

            return false;
		}

		#endregion
	}
}
