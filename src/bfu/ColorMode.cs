namespace bfu {
	/// <summary>
	/// The filter a PDF stream is encoded with, and Monochrome for images reduced to one bit.
	/// </summary>
	public enum ColorMode {
		None = 0,
		Lzw = 1,
		Deflate = 2,
		RunLength = 3,
		Extension = 4,
		Passthrough = 5,
		Monochrome = 6
	}
}
