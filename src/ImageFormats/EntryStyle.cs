namespace ImageFormats
{
	/// <summary>
	/// Look of a shape's entry label: the cell-style family it takes its colours from (the same
	/// numbers as bbg.CellStyle).
	/// </summary>
	public enum EntryStyle
	{
		None = 0,
		Normal = 1,
		Good = 2,
		Bad = 3,
		Neutral = 4,
		Heading = 5,
		Title = 6
	}
}
