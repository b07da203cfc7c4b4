namespace vd {
	/// <summary>
	/// Pen alignment state of metafile playback; Standard is the starting state.
	/// </summary>
	public enum InterpolationKind {
		Standard = 0
	}
}
