namespace px
{
	/// <summary>
	/// One external-sheet entry of a workbook: the index of the book it points into (SheetIndex)
	/// and the first and last sheet of the span in that book. Formulas refer to sheets through
	/// the position of such an entry in the workbook's list (Ranges.RangeCollection).
	/// </summary>
	public class SheetRange
	{
		public ushort SheetIndex;
		public ushort First;
		public ushort Last;

		public SheetRange(int sheetIndex, int first, int last)
		{
			this.SheetIndex = (ushort)sheetIndex;
			this.First = (ushort)first;
			this.Last = (ushort)last;
		}

		// The formula, name and debugging code read the three values under these names.
		public ushort aehh { get { return this.SheetIndex; } }
		public ushort aehi { get { return this.First; } }
		public ushort aehj { get { return this.Last; } }
		public ushort BookIndex { get { return this.SheetIndex; } }
		public ushort FirstSheet { get { return this.First; } }
		public ushort LastSheet { get { return this.Last; } }
		public ushort Key1 { get { return this.First; } }
		public ushort Key2 { get { return this.Last; } }
	}
}
