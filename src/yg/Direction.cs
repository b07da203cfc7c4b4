namespace yg {
	/// <summary>
	/// How a drawing object moves and sizes with cells, and further kinds.
	/// </summary>
	public enum Direction {
		MoveAndSize = 0,
		Move = 1,
		FreeFloating = 2,
		TwoCell = 3,
		Vertical = 4,
		Text = 5,
		Horizontal = 6,
		Absolute = 7,
		None = 8,
		Default = 9,
		Cell = 10,
		Margin = 11,
		Scaled = 12
	}
}
