namespace bud
{
	/// <summary>
	/// Colour flags of an object record.
	/// </summary>
	[System.Flags]
	public enum ColorFlag
	{
		Black = 1
	}
}
