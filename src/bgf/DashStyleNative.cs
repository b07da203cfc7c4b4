namespace bgf {
	/// <summary>
	/// How the second plot of a pie-of-pie or bar-of-pie chart takes its points: by the default
	/// rule, by position, value, percent, or custom choice.
	/// </summary>
	public enum DashStyleNative {
		Default = 0,
		Position = 1,
		Value = 2,
		Percent = 3,
		Custom = 4
	}
}
