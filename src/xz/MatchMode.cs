namespace xz
{
	/// <summary>
	/// How a find operation matches the searched text: anywhere in the cell text, at its start,
	/// at its end, or against the entire content.
	/// </summary>
	public enum MatchMode
	{
		Contains = 0,
		StartsWith = 1,
		EndsWith = 2,
		EntireContent = 3,
	}
}
