namespace bdp {
	/// <summary>
	/// Dash style of a chart line, 0 to 8 in the order of the binary line records (5 draws no
	/// line; the three gray styles draw a solid line in a lighter tone), then the longer dashes.
	/// </summary>
	public enum DashStyleKind {
		Solid = 0,
		Dash = 1,
		Dot = 2,
		DashDot = 3,
		DashDotDot = 4,
		None = 5,
		DarkGray = 6,
		MediumGray = 7,
		LightGray = 8,
		LongDash = 9,
		LongDashDot = 10,
		LongDashDotDot = 11,
		RoundDot = 12
	}
}
