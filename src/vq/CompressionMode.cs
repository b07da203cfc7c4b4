namespace vq {
	/// <summary>
	/// Direction of a deflate stream: read and inflate, or deflate and write.
	/// </summary>
	public enum CompressionMode {
		Decompress = 0,
		Compress = 1
	}
}
