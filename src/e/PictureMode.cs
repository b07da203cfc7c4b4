namespace e
{
	/// <summary>
	/// How a picture (texture) fill covers its area: stretched over it once, or repeated as a
	/// texture.
	/// </summary>
	internal enum PictureMode
	{
		Stretch = 0,
		Texture = 1,
	}
}
