namespace bra
{
	/// <summary>
	/// Gives the colours of the 56-entry indexed palette by their public index (1 to 56); other
	/// indices give Color.Empty.
	/// </summary>
	internal interface IPaletteProvider
	{
		System.Drawing.Color GetColor(int index);
	}
}
