namespace aia {
	/// <summary>
	/// Join type of a line's corners; None when the format sets none.
	/// </summary>
	public enum FontRef {
		None = 0,
		Round = 1,
		Bevel = 2,
		Miter = 3
	}
}
