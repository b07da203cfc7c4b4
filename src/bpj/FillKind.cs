namespace bpj
{
	/// <summary>
	/// Fill type of a drawing shape as its property table stores it (property 0x180): solid,
	/// pattern, texture, picture, and the shaded (gradient) kinds.
	/// </summary>
	public enum FillKind
	{
		Solid = 0,
		Pattern = 1,
		Texture = 2,
		Picture = 3,
		Shade = 4,
		ShadeCenter = 5,
		ShadeShape = 6,
		ShadeScale = 7,
		ShadeTitle = 8,
		Background = 9,
	}
}
