namespace cii
{
	/// <summary>
	/// Framing around the deflate data of a ZlibBaseStream.
	/// </summary>
	public enum ZlibStreamFlavor
	{
		/// <summary>
		/// RFC 1950: a two-byte header before the deflate data and an Adler-32 checksum after it.
		/// </summary>
		Zlib
	}
}
