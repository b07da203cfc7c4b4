namespace bzr {
	/// <summary>
	/// Fill mode of a chart area or line.
	/// </summary>
	public enum FillMode2 {
		Automatic = 0,
		None = 1,
		Custom = 2,
		Solid = 3,
		Transparent = 4
	}
}
