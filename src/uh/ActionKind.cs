namespace uh
{
	/// <summary>
	/// Kind of an extended cell-format property; the value is the property type written in the
	/// extended format record (4 fill foreground, 5 fill background, 6 gradient, 7 to 11 border
	/// colours, 13 text colour, 14 font scheme, 15 indent). The second names are those the style
	/// code uses for the same properties.
	/// </summary>
	public enum ActionKind
	{
		FillForeground = 4,
		FillBackground = 5,
		GradientFill = 6,
		TopBorderColor = 7,
		BottomBorderColor = 8,
		LeftBorderColor = 9,
		RightBorderColor = 10,
		DiagonalBorderColor = 11,
		TextColor = 13,
		FontScheme = 14,
		IndentLevel = 15,

		BackgroundColor = FillForeground,
		ForegroundColor = FillBackground,
		FontColor = TextColor,
		Underline = FontScheme,
		Indent = IndentLevel
	}
}
