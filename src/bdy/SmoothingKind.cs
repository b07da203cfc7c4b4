namespace bdy {
	/// <summary>
	/// Background mode of a metafile: whether text and hatches fill their background.
	/// </summary>
	public enum SmoothingKind {
		Transparent = 1,
		Opaque = 2
	}
}
