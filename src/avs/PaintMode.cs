namespace avs {
	/// <summary>
	/// Foreground mix mode of a metafile (R2_*): Hidden draws nothing, Background paints white,
	/// Normal copies the pen.
	/// </summary>
	public enum PaintMode {
		Hidden = 11,
		Normal = 13,
		Background = 16
	}
}
