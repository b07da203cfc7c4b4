namespace cqg {
	/// <summary>
	/// Cap drawn at the ends of a chart line.
	/// </summary>
	public enum LayoutNative {
		Default = 0,
		Flat = 1,
		Round = 2,
		Square = 3,
		Triangle = 4
	}
}
