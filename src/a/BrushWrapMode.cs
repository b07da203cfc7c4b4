namespace a {
	/// <summary>
	/// Line join of the pen a metafile selects; Tile is the join a fresh playback state starts with.
	/// </summary>
	public enum BrushWrapMode {
		Tile = 0
	}
}
