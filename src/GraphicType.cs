/// <summary>
/// Kind of a graphics object a metafile creates and selects by handle.
/// </summary>
internal enum GraphicType
{
	Pen = 0,
	Brush = 1,
	Font = 2,
	Palette = 3,
	Region = 4
}
