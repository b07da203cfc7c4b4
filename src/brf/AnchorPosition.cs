namespace brf {
	/// <summary>
	/// Alignment of a shadow or fill rectangle (0 to 8), and pane positions.
	/// </summary>
	public enum AnchorPosition {
		hrt = 0,
		Bottom = 0,
		hrz = 1,
		BottomLeft = 1,
		hrn = 2,
		BottomRight = 2,
		hry = 3,
		Center = 3,
		Left = 4,
		Right = 5,
		Top = 6,
		TopLeft = 7,
		TopRight = 8,
		hrx = 9,
		hrl = 10,
		hrw = 11,
		hrv = 12,
		hrm = 13
	}
}
