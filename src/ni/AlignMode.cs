namespace ni {
	/// <summary>
	/// Style of a line-end arrow head.
	/// </summary>
	public enum AlignMode {
		None = 0,
		Triangle = 1,
		Stealth = 2,
		Diamond = 3,
		Oval = 4,
		Open = 5
	}
}
