namespace brt {
	/// <summary>
	/// Side of the plot area an axis is drawn on.
	/// </summary>
	public enum AxisFormat {
		Bottom = 0,
		Top = 1,
		Left = 2,
		Right = 3
	}
}
