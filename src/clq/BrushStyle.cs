namespace clq {
	/// <summary>
	/// How a picture fill is placed.
	/// </summary>
	public enum BrushStyle {
		Tile = 0,
		Center = 1,
		Fit = 2
	}
}
