namespace alc
{
	/// <summary>
	/// The area fill of a chart element: how it is formatted, its two colors and, for gradient,
	/// pattern and texture fills, the fill format.
	/// </summary>
	internal interface IArea
	{
		cit.TextFormatting2 Formatting { get; set; }

		System.Drawing.Color ForegroundColor { get; set; }

		System.Drawing.Color BackgroundColor { get; set; }

		bool InvertIfNegative { get; set; }

		uy.IFillFormat FillFormat { get; }
	}
}
