namespace ajo
{
	/// <summary>
	/// Weight of a chart line as the line format record stores it: -1 hairline, 0 thin, 1 medium, 2
	/// wide.
	/// </summary>
	public enum AutomaticColorIndex
	{
		Hairline = -1,
		Thin = 0,
		Medium = 1,
		Wide = 2,
		None = Thin,
		rqz = Medium
	}
}
