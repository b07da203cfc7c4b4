namespace bty
{
	/// <summary>
	/// Cell fill pattern, numbered as in the binary format: 0 none, 1 solid, 2 to 4 the grey
	/// shades, 5 to 16 the dark and light hatches, 17 and 18 the fine greys. The code names several
	/// patterns in more than one way (the XML spreadsheet names, the hatch names of the drawing
	/// code, the colour words of the placement codes); those names are aliases of the same values.
	/// </summary>
	public enum BorderStyle2
	{
		None = 0,
		Solid = 1,
		MediumGray = 2,
		DarkGray = 3,
		LightGray = 4,
		DarkHorizontal = 5,
		DarkVertical = 6,
		DarkDown = 7,
		DarkUp = 8,
		DarkGrid = 9,
		DarkTrellis = 10,
		LightHorizontal = 11,
		LightVertical = 12,
		LightDown = 13,
		LightUp = 14,
		LightGrid = 15,
		LightTrellis = 16,
		Gray125 = 17,
		Gray0625 = 18,

		// Other names for a solid fill.
		REPEAT = Solid,
		color = Solid,

		// The XML spreadsheet pattern names.
		Gray75 = DarkGray,
		Gray50 = MediumGray,
		Gray25 = LightGray,
		Gray12 = Gray125,
		Gray6 = Gray0625,
		HorizontalStripe = DarkHorizontal,
		VerticalStripe = DarkVertical,
		ReverseDiagonalStripe = DarkDown,
		DiagonalStripe = DarkUp,
		DiagonalCrosshatch = DarkGrid,
		ThickDiagonalCrosshatch = DarkTrellis,
		ThinHorizontalStripe = LightHorizontal,
		ThinVerticalStripe = LightVertical,
		ThinReverseDiagonalStripe = LightDown,
		ThinDiagonalStripe = LightUp,
		ThinHorizontalCrosshatch = LightGrid,
		ThinDiagonalCrosshatch = LightTrellis,
		DiagonalCross = DarkGrid,
		ThickDiagonalCross = DarkTrellis,
		ThinHorizontalCross = LightGrid,
		ThinDiagonalCross = LightTrellis,

		// The names the drawing code gives the hatches (see the HatchStyle each one maps to).
		FillPattern10 = MediumGray,
		FillPattern20 = DarkGray,
		FillPattern5 = LightGray,
		Cross = DarkHorizontal,
		Vertical = DarkVertical,
		BackwardDiagonal = DarkDown,
		ForwardDiagonal = DarkUp,
		FillPattern50 = DarkGrid,
		FillPattern60 = DarkTrellis,
		LightDownwardDiagonal = LightDown,
		LightUpwardDiagonal = LightUp,
		FillPattern70 = LightGrid,
		FillPattern40 = LightTrellis,
		FillPattern30 = Gray125,
		FillPattern25 = Gray0625,

		// The colour words a placement code uses for the 19 patterns; each pattern has exactly
		// one word, so a pattern written as a word reads back as the same pattern.
		NotSet = None,
		Black = Solid,
		Blue = MediumGray,
		Cyan = DarkGray,
		Gray = DarkHorizontal,
		Green = DarkVertical,
		Magenta = DarkDown,
		Red = DarkUp,
		White = DarkGrid,
		Yellow = DarkTrellis,
		NewColor = LightHorizontal,
		PowderBlue = LightVertical,
		LightBlue = LightDown,
		SlateBlue = LightUp,
		LightSkyBlue = LightGrid,
		DarkSlateBlue = LightTrellis,
		SkyBlue = Gray125,
		NextColor = Gray0625,
	}
}
