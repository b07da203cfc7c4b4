/// <summary>
/// Style of a metafile brush (BS_*): Texture is a bitmap pattern, HatchedDefault a hatch in the
/// default colours, DibPatternPt a device-independent bitmap pattern.
/// </summary>
internal enum BrushKind
{
	Solid = 0,
	Null = 1,
	Hatched = 2,
	Texture = 3,
	HatchedDefault = 4,
	DibPatternPt = 6
}
