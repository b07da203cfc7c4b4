namespace sr {
	/// <summary>
	/// Line style of a border, and table style kinds.
	/// </summary>
	public enum ColorRef {
		None = 0,
		Single = 1,
		Double = 2,
		ThickThin = 3,
		ThinThick = 4,
		Triple = 5,
		Classic1 = 6,
		Simple3 = 7,
		Simple2 = 8,
		Simple1 = 9
	}
}
