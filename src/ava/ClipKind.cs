namespace ava {
	/// <summary>
	/// Region mode of a metafile ExtSelectClipRgn record (RGN_*); Copy replaces the clip.
	/// </summary>
	public enum ClipKind {
		Copy = 5
	}
}
