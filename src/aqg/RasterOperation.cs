namespace aqg {
	/// <summary>
	/// Ternary raster operation of a metafile bit-block transfer.
	/// </summary>
	public enum RasterOperation : uint {
		SourceCopy = 0x00CC0020,
		PatternCopy = 0x00F00021
	}
}
