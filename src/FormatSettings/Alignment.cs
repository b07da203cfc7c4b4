namespace FormatSettings {
	/// <summary>
	/// Kind of the effect an object style puts on a shape: none, an outer or inner shadow, a
	/// perspective shadow, a reflection or a glow.
	/// </summary>
	public enum Alignment {
		None = 0,
		Outer = 1,
		Inner = 2,
		Perspective = 3,
		Reflection = 4,
		Glow = 5
	}
}
