namespace mg {
	/// <summary>
	/// Where the other axis crosses this one: automatically, at the maximum, or at CrossAt.
	/// </summary>
	public enum AxisCrossType {
		Automatic = 0,
		Maximum = 1,
		MaximumValue = Maximum,
		Custom = 2,
		CustomValue = Custom
	}
}
