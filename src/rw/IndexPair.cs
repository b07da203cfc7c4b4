namespace rw
{
	/// <summary>
	/// A pair of numbers, such as a character position and the font from there on, or a row and
	/// its height. A value type: a list keeps a copy of each pair added.
	/// </summary>
	internal struct IndexPair
	{
		internal int anou;

		internal int anov;
	}
}
