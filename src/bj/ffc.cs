namespace bj
{
	/// <summary>
	/// TIFF planar configuration, as the tag stores it.
	/// </summary>
	public enum ffc
	{
		Chunky = 1
	}
}
