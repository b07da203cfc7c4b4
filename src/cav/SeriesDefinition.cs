namespace cav
{
	/// <summary>
	/// The view record of a pivot table: its field lists (all fields, data, column, row and page
	/// fields), its name and data caption, its flag word (grand totals, auto format and the
	/// format parts it applies) and its auto format index.
	/// </summary>
	public class SeriesDefinition
	{
		/// <summary>The pivot table.</summary>
		internal Designer.ProjectDocument Owner;

		/// <summary>Every field of the table.</summary>
		internal Rows.RowCollection Fields;

		/// <summary>The data fields.</summary>
		internal Rows.RowCollection DataFields;

		/// <summary>The column fields.</summary>
		internal Rows.RowCollection ColumnFields;

		/// <summary>The row fields.</summary>
		internal Rows.RowCollection RowFields;

		/// <summary>The page fields.</summary>
		internal Rows.RowCollection PageFields;

		/// <summary>The table name.</summary>
		internal string oqp;

		/// <summary>The caption of the data field.</summary>
		internal string oqq;

		/// <summary>The flag word of the view record.</summary>
		internal ushort Flags;

		/// <summary>The auto format index.</summary>
		internal short AutoFormatIndex;

		/// <summary>The page style name.</summary>
		internal string Style;

		internal SeriesDefinition(Designer.ProjectDocument owner, string name)
		{
			this.Owner = owner;
			this.oqp = name;
			this.oqq = "";
			this.Fields = new Rows.RowCollection(owner, Axes2.AxisKind.None);
			this.DataFields = new Rows.RowCollection(owner, Axes2.AxisKind.Data);
			this.ColumnFields = new Rows.RowCollection(owner, Axes2.AxisKind.Column);
			this.RowFields = new Rows.RowCollection(owner, Axes2.AxisKind.Row);
			this.PageFields = new Rows.RowCollection(owner, Axes2.AxisKind.Page);
		}

		// The readers and the XML export use these names for the table name, the data caption and
		// the data fields.
		internal string Name { get { return this.oqp; } set { this.oqp = value; } }
		internal string Caption { get { return this.oqq; } set { this.oqq = value; } }
		internal Rows.RowCollection Entries { get { return this.DataFields; } }

		/// <summary>Replaces the field list with count new fields over the table's cache.</summary>
		internal void ResetFields(int count)
		{
			this.Fields = new Rows.RowCollection(this.Owner, this.Owner.Model, count);
		}

		/// <summary>
		/// Places the fields on the same axes, in the same order, as in source, and takes its
		/// caption, flags and auto format.
		/// </summary>
		internal void CopyLayoutFrom(SeriesDefinition source)
		{
			PlaceLike(this.DataFields, source.DataFields);
			PlaceLike(this.ColumnFields, source.ColumnFields);
			PlaceLike(this.RowFields, source.RowFields);
			PlaceLike(this.PageFields, source.PageFields);
			this.oqq = source.oqq;
			this.Flags = source.Flags;
			this.AutoFormatIndex = source.AutoFormatIndex;
			this.Style = source.Style;
		}

		private static void PlaceLike(Rows.RowCollection target, Rows.RowCollection source)
		{
			for (int i = 0; i < source.Count(); i++)
			{
				int index = source.Item(i).Index;
				if (index >= 0)
					target.PlaceAt(index);
			}
		}

		/// <summary>Sets (value true) or clears the bits of mask in the flag word.</summary>
		internal void SetFlag(bool value, int mask)
		{
			if (value)
				this.Flags |= (ushort)mask;
			else
				this.Flags &= (ushort)~mask;
		}

		/// <summary>True when any bit of mask is set in the flag word.</summary>
		internal bool HasFlag(int mask)
		{
			return (this.Flags & mask) != 0;
		}
	}
}
