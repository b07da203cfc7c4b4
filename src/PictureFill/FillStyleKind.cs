namespace PictureFill
{
	/// <summary>
	/// Where a picture fill places its picture: Picture (the whole area, the default) or one of
	/// the positions of the picture's anchor.
	/// </summary>
	internal enum FillStyleKind
	{
		Picture = 0,
		Top = 1,
		Left = 2,
		Center = 3,
		Right = 4,
		BottomLeft = 5,
		Bottom = 6,
		BottomRight = 7,
	}
}
