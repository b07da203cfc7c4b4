namespace bua
{
	/// <summary>
	/// How a chart text or control is positioned: automatically by the chart, by an axis, manually, by
	/// its bounds or scaled.
	/// </summary>
	public enum AnchorMode
	{
		Chart = 0,
		Axis = 1,
		Manual = 2,
		Bounds = 3,
		Scaled = 4,

		// The mode a new title starts in: placed by the chart.
		Automatic = Chart
	}
}
