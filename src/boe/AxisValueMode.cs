namespace boe {
	/// <summary>
	/// Where the crossing axis crosses this axis.
	/// </summary>
	public enum AxisValueMode {
		Automatic = 0,
		Maximum = 1,
		Custom = 2
	}
}
