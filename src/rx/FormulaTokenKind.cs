namespace rx
{
	/// <summary>
	/// What a chart data reference holds: a literal list, a cell, an area, a name or another expression
	/// (2, 3 and 4 as the reference's first token is a 3-D cell, a 3-D area or a name), or a list of
	/// values.
	/// </summary>
	public enum FormulaTokenKind
	{
		None = 0,
		Literal = 1,
		CellReference = 2,
		RangeReference = 3,
		Name = 4,
		Expression = 5,
		ExpressionList = 6,
		Number = 7,
		Text = Literal,
		Reference = CellReference,
		Area = RangeReference,
		Range = RangeReference,
		SheetSpan = Expression,
		Formula = Expression,
		Array = ExpressionList
	}
}
