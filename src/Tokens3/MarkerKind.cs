namespace Tokens3
{
	/// <summary>
	/// What a smart-marker cell asks for: nothing recognised (the marker is dropped), a formula
	/// written once, a field of a data source filled down or across, or a formula repeated on
	/// every filled row.
	/// </summary>
	public enum MarkerKind
	{
		Unknown = 0,
		Formula = 1,
		Field = 2,
		RowFormula = 3,
	}
}
