namespace agf
{
	/// <summary>
	/// Kind of a gradient fill (FillFormatting.FillFormat): a linear blend along an angle, or a
	/// path blend spreading from the focus as a circle (Radial), a rectangle (Rectangular) or the
	/// shape's own outline (Path).
	/// </summary>
	public enum GradientStyle
	{
		Linear = 0,
		Radial = 1,
		Rectangular = 2,
		Path = 3,
	}
}
