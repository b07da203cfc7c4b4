namespace cnl
{
	/// <summary>
	/// The order of a sort key: ascending (0) or descending (1), as the XML reader and the sort
	/// records store it.
	/// </summary>
	public enum OperandType
	{
		Ascending = 0,
		Descending = 1,
	}
}
