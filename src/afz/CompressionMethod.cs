namespace afz
{
	/// <summary>
	/// How a zip entry's data is stored; the values are the zip method numbers.
	/// </summary>
	public enum CompressionMethod
	{
		None = 0,
		Deflate = 8,
		Deflated = 8
	}
}
