namespace ava {
	/// <summary>
	/// How the points of a metafile path record are stored: Relative for the "To" records that
	/// start at the current position, Compressed for 16-bit coordinates.
	/// </summary>
	[System.Flags]
	public enum PathFlags {
		None = 0,
		Relative = 1,
		Compressed = 2
	}
}
