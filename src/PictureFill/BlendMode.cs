namespace PictureFill
{
	/// <summary>
	/// How a picture fill is blended with what lies below it.
	/// </summary>
	internal enum BlendMode
	{
		Normal = 0,
		Multiply = 1,
		Screen = 2,
		Darken = 3,
	}
}
