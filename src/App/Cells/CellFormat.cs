namespace App.Cells
{
	/// <summary>
	/// The grouping of a pivot cache field (zj.CellData.fieldGrouping): how its items are grouped (by a
	/// numeric range with a step, or by a date part), the range limits, the field it groups
	/// (msg) and the group items it produced (Children, as App.Data3.NamedValue entries).
	/// </summary>
	public class CellFormat
	{
		internal zj.CellData Owner;

		public System.Collections.ArrayList Children;

		public System.Collections.ArrayList Entries;

		public bko.CellKind Kind;

		public bool Visible;

		public bool Enabled;

		public double NumberStart;

		public double NumberEnd;

		public System.DateTime DateStart;

		public System.DateTime DateEnd;

		public double Scale = 1.0;

		/// <summary>The index of the field whose items are grouped.</summary>
		public int msg;

		/// <summary>The parent field of the grouping, or -1 for none.</summary>
		public int Column = -1;

		public int Row = -1;

		/// <summary>The raw flag bytes of the grouping record.</summary>
		public byte[] Data = new byte[2];

		public CellFormat(zj.CellData owner)
		{
			this.Owner = owner;
		}

		// The painter and the cells read the group items and the grouped field under these names.
		public System.Collections.ArrayList Items
		{
			get { return this.Children; }
		}

		public System.Collections.ArrayList mrz
		{
			get { return this.Children; }
		}

		public int FieldIndex
		{
			get { return this.msg; }
		}
	}
}
