namespace alf {
	/// <summary>
	/// Horizontal or vertical alignment of chart text (Bottom 0, Center 1, Left 7, Right 8, Top 9, as the
	/// chart records code them). The other names are the same alignments under the names the layout code uses.
	/// </summary>
	public enum TextAlignment {
		Bottom = 0,
		Center = 1,
		Left = 7,
		Right = 8,
		Top = 9,
		Default = Center,
		byy = Center,
		Near = Left,
		Far = Right,
		om = Top,
		NoMinLimit = Center,
		yth = Bottom
	}
}
