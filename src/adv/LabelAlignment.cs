namespace adv {
	/// <summary>
	/// Where an axis sits beside the plot area (Bottom 0, Left 1, Right 2, Top 3), and how its tick labels
	/// are aligned to their tick marks.
	/// </summary>
	public enum LabelAlignment {
		Bottom = 0,
		Left = 1,
		Right = 2,
		Top = 3,
		Center = 4,
		Justify = 5,
		Crossing = 6,
		Start = Left,
		End = Right
	}
}
