namespace ask
{
	/// <summary>
	/// A range as the evaluators pass it between functions instead of its values: the area, the
	/// sheet it lies on (by index and as the sheet itself) and the index of the workbook link it
	/// comes through. ahkk is the same storage as Area and SheetIndex as ahki, so either name can
	/// set and read them.
	/// </summary>
	internal class RangeReference
	{
		/// <summary>The area, first and last row and column.</summary>
		internal Geometry3.Extent Area;

		/// <summary>The index of the sheet.</summary>
		internal int ahki;

		/// <summary>The index of the workbook link the reference goes through.</summary>
		internal int ahkh;

		/// <summary>The sheet the range lies on.</summary>
		internal Spreadsheet3.Sheet Sheet;

		/// <summary>The stored style index of the cell the reference was made for.</summary>
		internal int StyleIndex;

		/// <summary>The version of the calculation engine that made the reference.</summary>
		internal int Version;

		/// <summary>The index of the range in its script project.</summary>
		internal int RangeIndex;

		/// <summary>The index of the script project the range belongs to.</summary>
		internal int ProjectIndex;

		internal ref Geometry3.Extent ahkk
		{
			get { return ref this.Area; }
		}

		internal int SheetIndex
		{
			get { return this.ahki; }
			set { this.ahki = value; }
		}

		internal int WorkbookIndex
		{
			get { return this.ahkh; }
			set { this.ahkh = value; }
		}

		internal int SheetId
		{
			get { return this.ahki; }
		}

		internal Spreadsheet3.Sheet ahkj
		{
			get { return this.Sheet; }
		}
	}
}
