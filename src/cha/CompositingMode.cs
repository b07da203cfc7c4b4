namespace cha {
	/// <summary>
	/// Stretch mode of a metafile bit-block transfer (STRETCH_*).
	/// </summary>
	public enum CompositingMode {
		ColorOnColor = 3
	}
}
