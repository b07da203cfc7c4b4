namespace biv {
	/// <summary>
	/// Direction an axis runs in, horizontal or vertical, plain or reversed.
	/// </summary>
	public enum AxisOwner {
		Horizontal = 0,
		HorizontalReversed = 1,
		Vertical = 2,
		VerticalReversed = 3
	}
}
