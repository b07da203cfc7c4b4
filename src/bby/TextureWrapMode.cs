namespace bby {
	/// <summary>
	/// Where a picture fill is anchored in its area; None when it is not placed by position.
	/// </summary>
	public enum TextureWrapMode {
		None = 0,
		TopLeft = 1,
		Left = 2,
		Center = 3,
		Right = 4,
		BottomLeft = 5,
		Bottom = 6,
		BottomRight = 7
	}
}
