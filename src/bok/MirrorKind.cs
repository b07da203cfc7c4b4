namespace bok {
	/// <summary>
	/// How the tiles of a picture fill are mirrored.
	/// </summary>
	public enum MirrorKind {
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = 3
	}
}
