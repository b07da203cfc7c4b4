namespace bkm {
	/// <summary>
	/// Kind of the effect of a shape's text block: none, an outer or inner shadow, a perspective
	/// shadow, a reflection or a glow.
	/// </summary>
	public enum ThemeSettings {
		None = 0,
		Outer = 1,
		Inner = 2,
		Perspective = 3,
		Reflection = 4,
		Glow = 5
	}
}
