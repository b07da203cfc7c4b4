namespace alv {
	/// <summary>
	/// How the corners of a chart line are joined; Default leaves the renderer's join.
	/// </summary>
	public enum TabNative {
		Miter = 0,
		Default = 1,
		Round = 2,
		Bevel = 3
	}
}
