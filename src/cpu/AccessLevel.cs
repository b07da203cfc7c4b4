namespace cpu {
	/// <summary>
	/// Page orientation, and further kinds.
	/// </summary>
	public enum AccessLevel {
		Portrait = 0,
		Landscape = 1,
		None = 2,
		OverThenDown = 3,
		xlRowCol = 4,
		Move = 5,
		Copy = 6,
		xlDirection = 7,
		Enabled = 8,
		Restricted = 9,
		Default = 10,
		Full = 11,
		DownThenOver = 12,
		Read = 13
	}
}
