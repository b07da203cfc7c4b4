namespace cox {
	/// <summary>
	/// Kind of fill of a chart area.
	/// </summary>
	public enum FillKind {
		Automatic = 0,
		None = 1,
		Solid = 2,
		Gradient = 3,
		Texture = 4,
		Pattern = 5,
		Picture = 6,
		NoFill = 7,
		Reference = 8
	}
}
