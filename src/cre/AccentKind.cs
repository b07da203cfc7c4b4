namespace cre {
	/// <summary>
	/// How a theme color or a picture texture is lightened or darkened; the element renderer
	/// reads the same values as the tile modes Tile and Fit.
	/// </summary>
	public enum AccentKind {
		None = 0,
		Tint = 1,
		Shade = 2,
		Tile = Tint,
		Fit = Shade
	}
}
