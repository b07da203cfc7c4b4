namespace bcj {
	/// <summary>
	/// Which sides of an error bar are drawn: both, minus only, none, or plus only.
	/// </summary>
	public enum DisplayMode {
		Both = 0,
		Minus = 1,
		None = 2,
		Hide = None,
		NoDisplay = None,
		Plus = 3,
		Remain = 4
	}
}
