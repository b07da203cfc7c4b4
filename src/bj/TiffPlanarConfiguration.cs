namespace bj
{
	/// <summary>
	/// TIFF planar configuration, as the tag stores it.
	/// </summary>
	public enum TiffPlanarConfiguration
	{
		Chunky = 1
	}
}
