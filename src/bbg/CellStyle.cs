namespace bbg {
	/// <summary>
	/// Look of an entry label of a shape: the cell-style family it borrows its colours from.
	/// </summary>
	public enum CellStyle {
		None = 0,
		Normal = 1,
		Good = 2,
		Bad = 3,
		Neutral = 4,
		Heading = 5,
		Title = 6
	}
}
