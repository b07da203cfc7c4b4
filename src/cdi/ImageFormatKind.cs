namespace cdi {
	/// <summary>
	/// Where a rectangular or radial gradient starts: from one of the four corners or from the
	/// center; None when the fill is no such gradient. The linear directions (Horizontal,
	/// Vertical, DiagonalUp, DiagonalDown) follow.
	/// </summary>
	public enum ImageFormatKind {
		FromCorner1 = 0,
		TopLeft = FromCorner1,
		FromCorner2 = 1,
		TopRight = FromCorner2,
		FromCorner3 = 2,
		BottomLeft = FromCorner3,
		FromCorner4 = 3,
		BottomRight = FromCorner4,
		FromCenter = 4,
		Center = FromCenter,
		None = 5,
		Horizontal = 6,
		Vertical = 7,
		DiagonalUp = 8,
		DiagonalDown = 9
	}
}
