namespace clq {
	/// <summary>
	/// How a picture fill is placed (0 to 3); the element renderer reads the same values as the
	/// blend modes Multiply, Screen and Darken.
	/// </summary>
	public enum BrushStyle {
		Tile = 0,
		Center = 1,
		Fit = 2,
		Multiply = Center,
		Screen = Fit,
		Darken = 3
	}
}
