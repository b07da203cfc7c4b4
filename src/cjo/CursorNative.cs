namespace cjo {
	/// <summary>
	/// Kind of a gradient fill of the chart drawing API.
	/// </summary>
	public enum CursorNative {
		Linear = 0,
		Rectangular = 1,
		Radial = 2,
		Path = 3
	}
}
