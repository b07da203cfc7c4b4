namespace ckp {
	/// <summary>
	/// Color change applied to a picture fill: none, a tint or a shade.
	/// </summary>
	public enum AccentNative {
		None = 0,
		Tint = 1,
		Shade = 2
	}
}
