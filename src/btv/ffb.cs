namespace btv
{
	/// <summary>
	/// TIFF resolution unit, as the tag stores it.
	/// </summary>
	public enum ffb
	{
		None = 1,
		Inch = 2,
		Centimeter = 3
	}
}
