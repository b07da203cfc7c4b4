namespace App.ColumnSpans {
	/// <summary>
	/// Column breaks. Each entry holds a column (BaseValue) and a row span from UpperValue to
	/// MaxValue.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ColumnSpanCollection : System.Collections.CollectionBase {
		internal ColumnSpanCollection() { }

		public Limits.RangeLimit this[int index] {
			get { return (Limits.RangeLimit)InnerList[index]; }
		}

		/// <summary>
		/// Returns the first entry for that column whose span contains the row, or null if there is
		/// none.
		/// </summary>
		public Limits.RangeLimit Find(string position) {
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(position, out int num, out int firstRow);
			for (int num2 = 0; num2 < InnerList.Count; num2++) {
				Limits.RangeLimit val = this[num2];
				if (val.BaseValue() == num && val.UpperValue() <= firstRow && val.MaxValue() >= firstRow) {
					return val;
				}
			}
			return null;
		}

		/// <summary>
		/// Throws once the list reaches 1024 entries, unless flag 7108 is set. An entry for the
		/// same column whose span contains firstRow is overwritten in place, and its index is
		/// returned.
		/// </summary>
		public int Add(int col, int firstRow, int endRow) {
			if (!Config2.FeatureFlags.atbg(7108) && base.InnerList.Count >= 1024) {
				throw new Errors2.FormulaException(Codes3.ErrorCode.qyw, Config2.FeatureFlags.atbh(220118));
			}
			Limits.RangeLimit val2 = null;
			for (int num = 0; num < base.InnerList.Count; num++) {
				val2 = this[num];
				if (val2.BaseValue() == col && val2.UpperValue() <= firstRow && val2.MaxValue() >= firstRow) {
					val2.SetUpperValue(firstRow);
					val2.SetMaxValue(endRow);
					return num;
				}
			}
			val2 = new Limits.RangeLimit(col);
			val2.SetUpperValue(firstRow);
			val2.SetMaxValue(endRow);
			base.InnerList.Add((object)val2);
			return base.InnerList.Count - 1;
		}

		/// <summary>
		/// Skips both the limit and the merge.
		/// </summary>
		internal void AddRaw(int col, int firstRow, int endRow) {
			Limits.RangeLimit val = new Limits.RangeLimit(col);
			val.SetUpperValue(firstRow);
			val.SetMaxValue(endRow);
			base.InnerList.Add((object)val);
		}

		/// <summary>
		/// Covers the full row span, 0 to 16383.
		/// </summary>
		public int Add(int value) => Add(value, 0, 16383);

		public int Add(int col, int firstRow) => Add(col, 0, 16383);

		public int Add(string position) {
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(position, out int num, out int num2);
			// The address form uses the span 0 to 255.
			return Add(num, 0, 255);
		}

		/// <summary>
		/// Goes through Add, so the merge and the 1024 limit both apply.
		/// </summary>
		internal void CopyFrom(ColumnSpanCollection colbreakentries) {
			for (int i = 0; i < colbreakentries.InnerList.Count; i++) {
				Limits.RangeLimit val = colbreakentries[i];
				Add(val.BaseValue(), val.UpperValue(), val.MaxValue());
			}
		}

		public void RemoveAt3(int index) {
			_ = (Limits.RangeLimit)InnerList[index];
			RemoveAt(index);
		}

		// The readers, writers and report builders reach the list under these names as well.
		internal Limits.RangeLimit BreakAt(int index) => this[index];
		internal void AddBreak(int col, int firstRow) => Add(col, firstRow);
		internal void AddRangeBreak(int col, int firstRow, int endRow) => Add(col, firstRow, endRow);
		internal void ShiftRows(int index, int delta) => ShiftColumns(index, delta);

		internal int IndexOfColumn(int column) {
			for (int num = 0; num < InnerList.Count; num++) {
				Limits.RangeLimit val = (Limits.RangeLimit)InnerList[num];
				if (val.BaseValue() == column) {
					return num;
				}
			}
			return -1;
		}

		/// <summary>
		/// Entries at or after columnIndex move by deltaCol. On a deletion, entries inside the
		/// removed block are dropped, and i-- keeps the next entry from being skipped. Example:
		/// index 5 with delta -3 drops columns 5, 6 and 7, and column 8 becomes 5.
		/// </summary>
		internal void ShiftColumns(int columnIndex, int deltaCol) {
			if (Config2.FeatureFlags.atbg(7112)) {
				return;
			}
			for (int i = 0; i < InnerList.Count; i++) {
				Limits.RangeLimit val = (Limits.RangeLimit)InnerList[i];
				if (val.BaseValue() >= columnIndex) {
					int num;
					if (deltaCol < 0) {
						if (columnIndex - deltaCol > val.BaseValue()) {
							InnerList.RemoveAt(i--);
							continue;
						}
						num = val.BaseValue() + deltaCol;
						if (num < columnIndex) {
							num = columnIndex;
						}
						val.SetBaseValue(num);
					} else {
						val.SetBaseValue(val.BaseValue() + deltaCol);
					}
				}
			}
		}
	}
}
