namespace cko {
	/// <summary>
	/// Compression of a TIFF image export; Lzw is the default of the export options.
	/// </summary>
	public enum CompressionMode {
		None = 0,
		Rle = 1,
		Lzw = 2,
		Ccitt3 = 3,
		Ccitt4 = 4
	}
}
