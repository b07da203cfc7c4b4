namespace cle
{
	/// <summary>
	/// Type of a value stored in a record cell; the value is the low three bits of the cell's header
	/// byte.
	/// </summary>
	public enum DataKind
	{
		Empty = 0,
		Number = 1,
		Text = 2,
		Error = 3,
		Boolean = 4
	}
}
