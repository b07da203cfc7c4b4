namespace PictureFill
{
	/// <summary>
	/// How a picture fill covers its bounds: stretched, tiled, fitted whole, or fitted to the
	/// width with the aspect ratio kept.
	/// </summary>
	internal enum TileAlignment
	{
		Stretch = 0,
		Tile = 1,
		Fit = 2,
		FitWidth = 3,
	}
}
