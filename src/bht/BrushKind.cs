namespace bht
{
	/// <summary>
	/// Which brush a fill provider hands out: none set (a white solid brush), a gradient built
	/// for the bounds, or the stored texture, hatch or picture brush.
	/// </summary>
	internal enum BrushKind
	{
		None = 0,
		Gradient = 1,
		Texture = 2,
		Hatch = 3,
		Picture = 4,
	}
}
