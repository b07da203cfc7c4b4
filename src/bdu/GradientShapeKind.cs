namespace bdu
{
	/// <summary>
	/// Focus of a gradient fill (FillFormatting.FillFormat): the centre or a corner for path
	/// gradients, or the direction of a chart gradient variant. FromCenter is the centre and
	/// FromCorner the first (top-left) corner.
	/// </summary>
	public enum GradientShapeKind
	{
		Center = 0,
		TopLeft = 1,
		TopRight = 2,
		BottomLeft = 3,
		BottomRight = 4,
		Horizontal = 5,
		Vertical = 6,
		DiagonalUp = 7,
		DiagonalDown = 8,

		FromCenter = Center,
		FromCorner = TopLeft,
	}
}
