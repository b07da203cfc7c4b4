namespace crb {
	/// <summary>
	/// How a new chart area fill starts out: filled with its automatic color, or not filled.
	/// </summary>
	public enum FillKind {
		Automatic = 0,
		None = 1
	}
}
