namespace xa {
	/// <summary>
	/// Format of a picture, as recognised from its first bytes. The two metafile kinds are
	/// played back as shapes, the others drawn as images; the SVG writer names them JPEG and
	/// JPEG2000, and the raster kinds in capitals.
	/// </summary>
	public enum ImageKind {
		Unknown = 0,
		None = Unknown,
		Emf = 1,
		JPEG = Emf,
		Wmf = 2,
		JPEG2000 = Wmf,
		Pict = 3,
		Jpeg = 4,
		Png = 5,
		PNG = Png,
		Bmp = 6,
		BMP = Bmp,
		Gif = 7,
		GIF = Gif,
		Tiff = 8,
		TIFF = Tiff
	}
}
