namespace a {
	/// <summary>
	/// Script position of metafile text playback; None is the starting state.
	/// </summary>
	public enum ShadowMode {
		None = 0
	}
}
