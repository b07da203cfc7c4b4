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
		internal Designer.ProjectDocument oqj;

		/// <summary>Every field of the table.</summary>
		internal Rows.RowCollection oqk;

		/// <summary>The data fields.</summary>
		internal Rows.RowCollection oql;

		/// <summary>The column fields.</summary>
		internal Rows.RowCollection oqm;

		/// <summary>The row fields.</summary>
		internal Rows.RowCollection oqn;

		/// <summary>The page fields.</summary>
		internal Rows.RowCollection oqo;

		/// <summary>The table name.</summary>
		internal string oqp;

		/// <summary>The caption of the data field.</summary>
		internal string oqq;

		/// <summary>The flag word of the view record.</summary>
		internal ushort oqr;

		/// <summary>The auto format index.</summary>
		internal short oqs;

		/// <summary>The page style name.</summary>
		internal string Style;

		internal SeriesDefinition(Designer.ProjectDocument owner, string name)
		{
			this.oqj = owner;
			this.oqp = name;
			this.oqq = "";
			this.oqk = new Rows.RowCollection(owner, Axes2.AxisKind.None);
			this.oql = new Rows.RowCollection(owner, Axes2.AxisKind.Data);
			this.oqm = new Rows.RowCollection(owner, Axes2.AxisKind.Column);
			this.oqn = new Rows.RowCollection(owner, Axes2.AxisKind.Row);
			this.oqo = new Rows.RowCollection(owner, Axes2.AxisKind.Page);
		}

		// The readers and the XML export use these names for the table name, the data caption and
		// the data fields.
		internal string Name { get { return this.oqp; } set { this.oqp = value; } }
		internal string Caption { get { return this.oqq; } set { this.oqq = value; } }
		internal Rows.RowCollection Entries { get { return this.oql; } }

		/// <summary>Replaces the field list with count new fields over the table's cache.</summary>
		internal void oqt(int count)
		{
			this.oqk = new Rows.RowCollection(this.oqj, this.oqj.Model, count);
		}

		/// <summary>
		/// Places the fields on the same axes, in the same order, as in source, and takes its
		/// caption, flags and auto format.
		/// </summary>
		internal void oqu(SeriesDefinition source)
		{
			PlaceLike(this.oql, source.oql);
			PlaceLike(this.oqm, source.oqm);
			PlaceLike(this.oqn, source.oqn);
			PlaceLike(this.oqo, source.oqo);
			this.oqq = source.oqq;
			this.oqr = source.oqr;
			this.oqs = source.oqs;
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
		internal void oqv(bool value, int mask)
		{
			if (value)
				this.oqr |= (ushort)mask;
			else
				this.oqr &= (ushort)~mask;
		}

		/// <summary>True when any bit of mask is set in the flag word.</summary>
		internal bool oqw(int mask)
		{
			return (this.oqr & mask) != 0;
		}
	}
}
