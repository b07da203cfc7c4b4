namespace bby {
	/// <summary>
	/// How a picture fill covers its area: tiled, centred, fitted or stretched, or placed at the
	/// top left.
	/// </summary>
	public enum TextureAlignment {
		TopLeft = 0,
		Tile = 1,
		Center = 2,
		Fit = 3,
		Stretch = 4
	}
}
