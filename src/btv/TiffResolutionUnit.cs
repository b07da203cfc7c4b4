namespace btv
{
	/// <summary>
	/// TIFF resolution unit, as the tag stores it.
	/// </summary>
	public enum TiffResolutionUnit
	{
		None = 1,
		Inch = 2,
		Centimeter = 3
	}
}
