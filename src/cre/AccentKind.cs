namespace cre {
	/// <summary>
	/// How a theme color is lightened or darkened.
	/// </summary>
	public enum AccentKind {
		None = 0,
		Tint = 1,
		Shade = 2
	}
}
