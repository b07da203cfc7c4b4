namespace ahc
{
	/// <summary>
	/// How a colour value is given: not set, automatic, a packed RGB value, a palette index or a
	/// theme index (with a tint). Rgb is 2, Indexed 3 and Theme 4, as the record readers cast them.
	/// Text, Argb and BYCOLOR are other names for Rgb, maximum for Theme and BYINT for Indexed.
	/// </summary>
	public enum ValueKind
	{
		None = 0,
		Automatic = 1,
		Rgb = 2,
		Indexed = 3,
		Theme = 4,

		Text = Rgb,
		Argb = Rgb,
		BYCOLOR = Rgb,
		BYINT = Indexed,
		maximum = Theme,
	}
}
