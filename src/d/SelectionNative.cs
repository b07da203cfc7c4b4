namespace d {
	/// <summary>
	/// Head drawn at the start or end of a chart line.
	/// </summary>
	public enum SelectionNative {
		None = 0,
		Triangle = 1,
		Stealth = 2,
		Diamond = 3,
		Oval = 4,
		Open = 5
	}
}
