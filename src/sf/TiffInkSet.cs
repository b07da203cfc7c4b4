namespace sf
{
	/// <summary>
	/// TIFF ink set, as the tag stores it.
	/// </summary>
	public enum TiffInkSet
	{
		Cmyk = 1
	}
}
