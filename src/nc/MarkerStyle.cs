namespace nc {
	/// <summary>
	/// Shape of a data marker. Converters3.EnumMapper maps the marker codes of the chart records to these
	/// numbers; B is the style of a series without a marker.
	/// </summary>
	public enum MarkerStyle {
		None = 0,
		Star = 1,
		Triangle = 2,
		LongDash = 3,
		Plus = 4,
		Automatic = 5,
		Circle = 6,
		Square = 7,
		ShortDash = 8,
		X = 9,
		Diamond = 10,
		Dash = 11,
		DashDot = 12,
		Cross2 = 13,
		Cross4 = 14,
		B = None
	}
}
