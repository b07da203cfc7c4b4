namespace cit {
	/// <summary>
	/// How a chart line or area is formatted: not at all (None), automatically, or by hand; an area can also
	/// be filled with a gradient, a pattern or a texture. A and UnFormatted mean None, B means Automatic
	/// and Custom means Manual.
	/// </summary>
	public enum TextFormatting2 {
		None = 0,
		Automatic = 1,
		Manual = 2,
		Gradient = 3,
		Pattern = 4,
		Texture = 5,
		A = None,
		UnFormatted = None,
		B = Automatic,
		Custom = Manual
	}
}
