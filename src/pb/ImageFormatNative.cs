namespace pb {
	/// <summary>
	/// Start of a rectangular or radial gradient of the chart drawing API; None when not set.
	/// </summary>
	public enum ImageFormatNative {
		TopLeft = 0,
		TopRight = 1,
		BottomLeft = 2,
		BottomRight = 3,
		Center = 4,
		None = 5
	}
}
