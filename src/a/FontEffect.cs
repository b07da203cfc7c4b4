namespace a {
	/// <summary>
	/// Typographic rule of metafile text playback; None is the starting state.
	/// </summary>
	public enum FontEffect {
		None = 0
	}
}
