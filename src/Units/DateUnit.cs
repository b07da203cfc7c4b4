namespace Units {
	/// <summary>
	/// Time unit of a date axis: its base unit and the scale of its major and minor units.
	/// </summary>
	public enum DateUnit {
		Days = 1,
		Months = 2,
		Years = 3
	}
}
