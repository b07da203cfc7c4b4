namespace aci {
	/// <summary>
	/// Which axis of a chart an axis is: category axes are even (bottom or top), value axes odd
	/// (left or right), and the depth (series) axis of a 3-D chart comes last.
	/// </summary>
	public enum AxisOrientation {
		Category = 0,
		Bottom = Category,
		Horizontal = Category,
		Value = 1,
		Left = Value,
		Vertical = Value,
		ChangeAllValue = Value,
		SecondaryCategory = 2,
		Top = SecondaryCategory,
		SecondaryValue = 3,
		Right = SecondaryValue,
		ChangeTheOtherValue = SecondaryValue,
		Series = 4,
		Depth = Series
	}
}
