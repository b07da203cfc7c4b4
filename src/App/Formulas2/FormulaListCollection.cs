using System.Collections;

namespace App.Formulas2 {
	/// <summary>
	/// A list of FormulaList entries owned by one sheet. Add appends an empty list and returns its
	/// index.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FormulaListCollection : System.Collections.CollectionBase {
		internal global::Spreadsheet3.Sheet sheet;
		internal FormulaListCollection(global::Spreadsheet3.Sheet worksheet) {
			sheet = worksheet;
		}

		// Named apart from the Item method, which gives the same list.
		[System.Runtime.CompilerServices.IndexerName("ListAt")]
		public btd.FormulaList this[int index] {
			get { return (btd.FormulaList)InnerList[index]; }
		}

		/// <summary>The list at the index (the same as the indexer).</summary>
		public btd.FormulaList Item(int index) {
			return this[index];
		}

		internal btd.FormulaList GetAt(int index) {
			return this[index];
		}

		public int Add() {
			btd.FormulaList val = new btd.FormulaList();
			InnerList.Add((object)val);
			return InnerList.Count - 1;
		}
	}
}
