namespace jw
{
	/// <summary>
	/// TIFF photometric interpretation, as the tag stores it.
	/// </summary>
	public enum TiffPhotometricInterpretation
	{
		Unknown = -1,
		WhiteIsZero = 0,
		BlackIsZero = 1,
		Rgb = 2,
		Palette = 3,
		Separated = 5
	}
}
