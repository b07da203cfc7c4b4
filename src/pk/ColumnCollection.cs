using System;
using System.Collections;

namespace pk {
	/// <summary>
	/// The column format entries of a sheet, one per formatted column and kept sorted by column,
	/// with the sheet's standard column width and the default entry that covers the rest.
	/// </summary>
	public class ColumnCollection : CollectionBase {
		private const int DefaultStyle = 15;

		private Spreadsheet3.Sheet sheet;
		private double standardWidth;

		/// <summary>
		/// The entry that applies to the columns without their own entry, or null.
		/// </summary>
		internal buu.CellFormatBuilder defaultColumn;

		internal ColumnCollection(Spreadsheet3.Sheet sheet, double standardWidth) {
			this.sheet = sheet;
			this.standardWidth = standardWidth;
		}

		internal buu.CellFormatBuilder DefaultColumn {
			get { return defaultColumn; }
			set { defaultColumn = value; }
		}

		/// <summary>
		/// The default entry, created on first use.
		/// </summary>
		internal buu.CellFormatBuilder EnsureDefaultColumn() {
			if (defaultColumn == null)
				defaultColumn = new buu.CellFormatBuilder(0, sheet, DefaultStyleIndex());
			return defaultColumn;
		}

		internal int DefaultStyleIndex() => defaultColumn != null ? defaultColumn.GetStyleIndex() : DefaultStyle;

		// ---- widths ----

		internal double GetStandardWidth() => standardWidth;

		internal void SetStandardWidth(double width) {
			standardWidth = width;
		}

		internal double GetDefaultWidth() => standardWidth;

		/// <summary>
		/// The column information records of the sheet: one for each column entry, in column
		/// order.
		/// </summary>
		internal ArrayList GetStyles() {
			ArrayList records = new ArrayList(Count);
			for (int i = 0; i < Count; i++) {
				buu.CellFormatBuilder entry = (buu.CellFormatBuilder)InnerList[i];
				bhh.CellStyleRecord record = new bhh.CellStyleRecord();
				record.WriteCell(entry, 0, 0, entry.Index(), entry.Index());
				records.Add(record);
			}
			return records;
		}

		/// <summary>
		/// Width of a column: its entry's width, else the default entry's when useDefaultEntry is
		/// set and one exists, else the standard width.
		/// </summary>
		internal double GetDefaultWidth(int column, bool useDefaultEntry) {
			int position = IndexOf(column);
			if (position != -1)
				return GetAt(position).Width();
			if (useDefaultEntry && defaultColumn != null && defaultColumn.IsCustomWidth())
				return defaultColumn.Width();
			return standardWidth;
		}

		/// <summary>
		/// Style index of a column: its entry's, else the default one.
		/// </summary>
		internal int GetColumnStyleIndex(int column) {
			int position = IndexOf(column);
			if (position != -1 && GetAt(position).HasStyle())
				return GetAt(position).GetStyleIndex();
			return DefaultStyleIndex();
		}

		internal bool IsColumnFormatted(int column) {
			int position = IndexOf(column);
			return position != -1 ? GetAt(position).HasFormat() : (defaultColumn != null && defaultColumn.HasFormat());
		}

		// ---- entries by position ----

		internal buu.CellFormatBuilder GetAt(int position) => (buu.CellFormatBuilder)InnerList[position];

		internal buu.CellFormatBuilder GetColumn(int position) => GetAt(position);

		// ---- entries by column ----

		/// <summary>
		/// Position of the column's entry, or -1.
		/// </summary>
		internal int IndexOf(int column) => SearchColumn(column, 0, InnerList.Count - 1);

		internal int FindIndex(int column) => IndexOf(column);

		internal bool IsDefined(int column) => IndexOf(column) != -1;

		/// <summary>
		/// Binary search for the column's entry between positions low and high; -1 when absent.
		/// </summary>
		internal int SearchColumn(int column, int low, int high) {
			while (low <= high) {
				int middle = (low + high) >> 1;
				int found = GetAt(middle).Index();
				if (found == column)
					return middle;
				if (found < column)
					low = middle + 1;
				else
					high = middle - 1;
			}
			return -1;
		}

		/// <summary>
		/// The column's entry, or null.
		/// </summary>
		internal buu.CellFormatBuilder Find(int column) {
			int position = IndexOf(column);
			return position == -1 ? null : GetAt(position);
		}

		internal buu.CellFormatBuilder FindColumnFormat(int column) => Find(column);

		/// <summary>
		/// The column's entry, created from the default entry (or the standard width) when absent.
		/// </summary>
		internal buu.CellFormatBuilder GetOrCreate(int column) {
			int low = 0;
			int high = InnerList.Count - 1;
			while (low <= high) {
				int middle = (low + high) >> 1;
				int found = GetAt(middle).Index();
				if (found == column)
					return GetAt(middle);
				if (found < column)
					low = middle + 1;
				else
					high = middle - 1;
			}
			buu.CellFormatBuilder entry = defaultColumn != null
				? new buu.CellFormatBuilder(column, sheet, defaultColumn.Width(), defaultColumn)
				: new buu.CellFormatBuilder(column, sheet, standardWidth);
			InnerList.Insert(low, entry);
			return entry;
		}

		internal buu.CellFormatBuilder GetOrCreateColumn(int column) => GetOrCreate(column);

		// ---- changes ----

		/// <summary>
		/// Removes the entries of columns column to column + count - 1 and moves the later ones
		/// left by count.
		/// </summary>
		internal void RemoveRange(int column, int count) {
			for (int i = InnerList.Count - 1; i >= 0; i--) {
				buu.CellFormatBuilder entry = GetAt(i);
				int index = entry.Index();
				if (index >= column + count)
					entry.SetIndex(index - count);
				else if (index >= column)
					InnerList.RemoveAt(i);
			}
		}

		/// <summary>
		/// Moves the entries at or right of column right by count; entries pushed past the last
		/// column are dropped.
		/// </summary>
		internal void InsertColumns(int column, int count) {
			for (int i = InnerList.Count - 1; i >= 0; i--) {
				buu.CellFormatBuilder entry = GetAt(i);
				int index = entry.Index();
				if (index < column)
					break;
				if (index + count > 16383)
					InnerList.RemoveAt(i);
				else
					entry.SetIndex(index + count);
			}
		}

		/// <summary>
		/// Replaces the entries and widths with copies of another sheet's.
		/// </summary>
		internal void CopyFrom(ColumnCollection source, Display2.DisplayState state) {
			InnerList.Clear();
			standardWidth = source.standardWidth;
			defaultColumn = null;
			if (source.defaultColumn != null)
				defaultColumn = new buu.CellFormatBuilder(source.defaultColumn.Index(), sheet, source.defaultColumn.Width(), source.defaultColumn);
			foreach (buu.CellFormatBuilder entry in source.InnerList)
				InnerList.Add(new buu.CellFormatBuilder(entry.Index(), sheet, entry.Width(), entry));
		}
	}
}
