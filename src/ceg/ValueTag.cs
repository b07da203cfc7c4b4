namespace ceg
{
	/// <summary>
	/// What a conditional-format operand compares: a value, a list of values, a cell or font colour, an
	/// icon, and the four directions DD, DU, UD and UU.
	/// </summary>
	public enum ValueTag
	{
		Value,
		Values,
		CellColor,
		FontColor,
		Icon,
		DD,
		DU,
		UD,
		UU,
	}
}
