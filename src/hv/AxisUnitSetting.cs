namespace hv {
	/// <summary>
	/// Base unit of a date axis (1 months, 2 years), and further kinds.
	/// </summary>
	public enum AxisUnitSetting {
		Months = 1,
		Years = 2,
		Intact = 3,
		Determined = 4,
		Unknown = 5
	}
}
