/*
 * Presents an object array as a one-column DataCursor. Position starts at -1 and Advance moves it
 * before checking, so with two values Advance returns true, true, then false. Both indexers ignore
 * their argument and return the value at the current position, which is valid only after Advance
 * has returned true.
 */
namespace App.Data.Rows
{
	internal class ArrayRowReader : bmb.DataCursor
	{
		internal string[] ColumnNames;
		internal object[] values;

		private int position;

		internal ArrayRowReader(string columnName, object[] rowValues)
		{
			this.position = -1;
			this.values = rowValues;
			this.ColumnNames = new string[] { columnName };
		}


		#region DataCursor Members

		public string[] Columns
		{
			get { return this.ColumnNames; }
		}

		public int Count
		{
			get { return this.values.Length; }
		}

		public void Reset()
		{
			this.position = -1;
		}

		public object this[int idx]
		{
			get { return values[position]; }
		}

		public object this[string idx]
		{
			get { return values[position]; }
		}

		public bool Advance()
		{
			position++;
			return position < values.Length;
		}
		#endregion
	}
}
