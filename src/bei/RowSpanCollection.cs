using System.Collections;

namespace bei {
	/// <summary>
	/// Row breaks. Each entry holds a row (BaseValue) and a column span from UpperValue to
	/// MaxValue.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class RowSpanCollection : System.Collections.CollectionBase {
		internal RowSpanCollection() { }

		public Bounds.BoundLimit this[int index] {
			get { return (Bounds.BoundLimit)InnerList[index]; }
		}

		/// <summary>
		/// The address gives a column and a row. The row must equal BaseValue, and the column must
		/// fall inside the entry's span.
		/// </summary>
		public Bounds.BoundLimit Find(string position) {
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(position, out int firstColumn, out int num);
			for (int num2 = 0; num2 < InnerList.Count; num2++) {
				Bounds.BoundLimit val = this[num2];
				if (val.BaseValue() == num && val.UpperValue() <= firstColumn && val.MaxValue() >= firstColumn) {
					return val;
				}
			}
			return null;
		}

		/// <summary>
		/// Throws once the list reaches 1024 entries, unless flag 7120 is set. An entry for the
		/// same row whose span contains firstColumn is overwritten in place, and its index is
		/// returned.
		/// </summary>
		public int Add(int firstColumn, int lastColumn, int row) {
			if (!Config2.FeatureFlags.atbg(7120) && base.InnerList.Count >= 1024) {
				throw new Errors2.FormulaException(Codes3.ErrorCode.qyw, Config2.FeatureFlags.atbh(220226));
			}
			Bounds.BoundLimit val2 = null;
			for (int num = 0; num < base.InnerList.Count; num++) {
				val2 = this[num];
				if (val2.BaseValue() == row && val2.UpperValue() <= firstColumn && val2.MaxValue() >= firstColumn) {
					val2.SetUpperValue(firstColumn);
					val2.SetMaxValue(lastColumn);
					return num;
				}
			}
			val2 = new Bounds.BoundLimit(row);
			val2.SetUpperValue(firstColumn);
			val2.SetMaxValue(lastColumn);
			base.InnerList.Add((object)val2);
			return base.InnerList.Count - 1;
		}

		internal void AddRaw(int firstColumn, int lastColumn, int row) {
			Bounds.BoundLimit val = new Bounds.BoundLimit(row);
			val.SetUpperValue(firstColumn);
			val.SetMaxValue(lastColumn);
			base.InnerList.Add((object)val);
		}

		/// <summary>
		/// Covers the span 0 to 1048575.
		/// </summary>
		public int Add(int value) => Add(0, 1048575, value);

		public int Add(int value, int firstColumn) => Add(0, 1048575, firstColumn);

		/// <summary>
		/// The address form uses the span 0 to 65535 on the parsed row.
		/// </summary>
		public int Add(string position) {
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(position, out int num, out int num2);
			return Add(0, 65535, num2);
		}

		/// <summary>
		/// Unlike the column list, this copy uses AddRaw, so it skips both the merge and the 1024
		/// limit.
		/// </summary>
		internal void CopyFrom(RowSpanCollection rowbreakentries) {
			for (int i = 0; i < rowbreakentries.InnerList.Count; i++) {
				Bounds.BoundLimit val = rowbreakentries[i];
				AddRaw(val.UpperValue(), val.MaxValue(), val.BaseValue());
			}
		}

		// The readers and writers reach the list under these names as well.
		internal Bounds.BoundLimit BreakAt(int index) => this[index];
		internal void AddBreak(int value, int firstColumn) => Add(value, firstColumn);
		internal void AddRangeBreak(int firstColumn, int lastColumn, int row) => Add(firstColumn, lastColumn, row);

		public void RemoveAt2(int index) {
			_ = (Bounds.BoundLimit)InnerList[index];
			RemoveAt(index);
		}
	}
}
