namespace bjn {
	/// <summary>
	/// How a new chart line starts out: drawn in its automatic color, or not drawn.
	/// </summary>
	public enum LineKind {
		Automatic = 0,
		None = 1
	}
}
