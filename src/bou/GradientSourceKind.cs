namespace bou
{
	/// <summary>
	/// Fill kind of a chart area or line, as the area format keeps it in bits 4 to 7 (0 none, 1 linear
	/// gradient, 2 radial, 3 rectangular, 4 path, 6 texture, 7 pattern, 8 picture); as a line pattern
	/// the values 0 to 8 are those of the line format record.
	/// </summary>
	public enum GradientSourceKind
	{
		None = 0,
		Linear = 1,
		Radial = 2,
		Rectangular = 3,
		Path = 4,
		Solid = 5,
		Texture = 6,
		Pattern = 7,
		Picture = 8,
		Automatic = 9,
		Inherited = 10,
		Gradient = Linear
	}
}
