namespace ajo
{
	/// <summary>
	/// Weight of a chart line as the line format record stores it: -1 hairline, then 0 to 2 from narrow
	/// to wide.
	/// </summary>
	public enum AutomaticColorIndex
	{
		Hairline = -1,
		None = 0,
		rqz = 1
	}
}
