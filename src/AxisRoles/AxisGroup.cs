namespace AxisRoles {
	/// <summary>
	/// Axis group a chart series is plotted on: the primary axes or the secondary axes.
	/// </summary>
	public enum AxisGroup {
		Primary = 0,
		Secondary = 1,
		PrimaryAxes = Primary,
		SecondaryAxes = Secondary,
		XAxis = Primary,
		Point = Primary,
		BottomLeft = Primary,
		Horizontal = Primary,
		Circular = Primary
	}
}
