namespace cbx
{
	/// <summary>
	/// Deflate effort, 0 (store) to 9 (smallest output).
	/// </summary>
	public enum CompressionLevel
	{
		Default = 6,
		Normal = 6,
		BestCompression = 9,
		const_9 = 9
	}
}
