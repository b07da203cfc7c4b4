namespace awv {
	/// <summary>
	/// How a line or fill gets its color: automatic, a solid (custom) color, none, or a gradient.
	/// </summary>
	public enum ColorMode {
		Automatic = 0,
		Solid = 1,
		Custom = 1,
		None = 2,
		Gradient = 3
	}
}
