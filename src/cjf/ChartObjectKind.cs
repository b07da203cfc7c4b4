namespace cjf {
	/// <summary>
	/// Kind of content a fill or text value holds.
	/// </summary>
	public enum ChartObjectKind {
		Solid = 0,
		Gradient = 1,
		Texture = 2,
		Pattern = 3,
		RichText = 4
	}
}
