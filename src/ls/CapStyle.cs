namespace ls {
	/// <summary>
	/// Dash style of a line, and further kinds.
	/// </summary>
	public enum CapStyle {
		Solid = 0,
		RoundDot = 1,
		SquareDot = 2,
		Dash = 3,
		DashDot = 4,
		LongDash = 5,
		LongDashDot = 6,
		LongDashDotDot = 7,
		Fixed = 8,
		FixedLeft = 9,
		FixedCenter = 10,
		FixedRight = 11,
		AutofitFirst = 12,
		AutofitWindow = 13,
		TableOriginal = 14,
		AutofitContent = 15,
		Dot = 16,
		Emboss = 17,
		Flat = 18,
		None = 19,
		Linear = 20,
		LinearAngle = 21,
		LinearScaled = 22,
		Circle = 23,
		Oval = 24,
		Rectangle = 25,
		Shape = 26,
		DashDotDot = 27
	}
}
