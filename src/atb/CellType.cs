namespace atb
{
	/// <summary>
	/// What a worksheet cell holds, as Evaluation2.Cell.GetKind() reports it (the value kind of a
	/// formula result is a separate enum, Cells4.CellKind). Double (3) and Integer (8) are the two
	/// number kinds and String (4) and RichText (5) the two text kinds, as the page renderer tests
	/// them by value; Null, Blank and Empty are one kind, as are Text and String, and Number and
	/// Double.
	/// </summary>
	public enum CellType
	{
		Null = 0,
		Boolean = 1,
		Error = 2,
		Double = 3,
		String = 4,
		RichText = 5,
		Formula = 6,
		StringFormula = 7,
		Integer = 8,
		DateTime = 9,
		SharedString = 10,

		Blank = Null,
		Empty = Null,
		Number = Double,
		Text = String,
	}
}
