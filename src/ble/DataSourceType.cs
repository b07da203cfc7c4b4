namespace ble {
	/// <summary>
	/// How empty cells are plotted in a chart.
	/// </summary>
	public enum DataSourceType {
		NotPlotted = 0,
		Default = 1,
		Interpolated = 2
	}
}
