namespace a {
	/// <summary>
	/// Line cap of the pen a metafile selects; Left is the cap a fresh playback state starts with.
	/// </summary>
	public enum TextAlignment {
		Left = 0
	}
}
