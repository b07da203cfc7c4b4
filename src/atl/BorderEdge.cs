namespace atl {
	/// <summary>
	/// A border of a cell style, by bit (Right 1, Bottom 2, Top 4, Left 8, diagonals 16 and 32; 63 is all six), and tile-edge directions.
	/// </summary>
	public enum BorderEdge {
		Default = 0,
		Right = 1,
		ujc = Right,
		Bottom = 2,
		ujk = Bottom,
		Top = 4,
		uim = Top,
		Left = 8,
		ujb = Left,
		DiagonalDown = 16,
		OppositeOblique = DiagonalDown,
		DiagonalUp = 32,
		Oblique = DiagonalUp,
		Vertical = 64,
		Horizontal = 128,
		LEFT = 129,
		RIGHT = 130,
		DOWN = 131,
		UP = 132,
		Miss = 133
	}
}
