namespace con {
	/// <summary>
	/// Index of a theme colour. The callers only pass values through (as the theme index a
	/// colour choice stores), so no member is named.
	/// </summary>
	public enum ColorRef {
	}
}
