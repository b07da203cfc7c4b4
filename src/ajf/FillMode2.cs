namespace ajf {
	/// <summary>
	/// Where a tiled picture fill is anchored in its area.
	/// </summary>
	public enum FillMode2 {
		Bottom = 0,
		BottomLeft = 1,
		Center = 2,
		BottomRight = 3,
		Left = 4,
		Right = 5,
		Top = 6,
		TopLeft = 7,
		TopRight = 8
	}
}
