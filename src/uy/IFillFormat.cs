namespace uy
{
	/// <summary>
	/// The gradient, texture or pattern part of an area fill.
	/// </summary>
	internal interface IFillFormat
	{
		cdn.IGradientFill GradientFill { get; }

		bxw.IImageFill TextureFill { get; }

		void SetPattern(System.Drawing.Color foreground, System.Drawing.Color background, System.Drawing.Drawing2D.HatchStyle style);
	}
}
