namespace afg {
	/// <summary>
	/// How a new clip region combines with the current one (the RGN_* modes of a metafile).
	/// </summary>
	public enum FillMode2 {
		And = 1,
		Copy = 5
	}
}
