namespace ki
{
	/// <summary>
	/// The page orientation a sheet prints with: portrait (0) or landscape (1). The page setup
	/// keeps it as its colour mode, and the record readers give the same two values the names
	/// Monochrome and Grayscale (the bit that marks portrait) and Color. Browse and Edit are the
	/// two values of the view toggle text.
	/// </summary>
	public enum ColorMode
	{
		Portrait = 0,
		Landscape = 1,

		Monochrome = Portrait,
		Grayscale = Portrait,
		Color = Landscape,
		Browse = 0,
		Edit = 1,
	}
}
