namespace ey {
	/// <summary>
	/// Whether a gradient uses a built-in color set or custom colors.
	/// </summary>
	public enum ColorModel2 {
		Default = 0,
		Custom = 1
	}
}
