namespace a {
	/// <summary>
	/// Underline of metafile text playback; None is the starting state.
	/// </summary>
	public enum BorderMode {
		None = 0
	}
}
