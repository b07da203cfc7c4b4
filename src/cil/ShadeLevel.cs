namespace cil
{
	/// <summary>
	/// The special base items a pivot data field can be shown relative to: the previous item
	/// (32763) or the next item (32764), stored in the same slot as a base item index.
	/// </summary>
	public enum ShadeLevel
	{
		Previous = 32763,
		Next = 32764,
	}
}
