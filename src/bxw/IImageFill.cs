namespace bxw
{
	/// <summary>
	/// A picture (texture) fill: the image, how it is tiled or stretched, and its transparency.
	/// </summary>
	internal interface IImageFill
	{
		void SetImage(System.Drawing.Image image);

		void SetTiled(bool value);

		double OffsetX { get; set; }

		double OffsetY { get; set; }

		double ScaleX { get; set; }

		double ScaleY { get; set; }

		void SetAlignment(ajf.FillMode2 value);

		bok.MirrorKind MirrorType { get; set; }

		double Transparency { get; set; }

		void SetStretchKind(ckp.AccentNative value);

		void SetStretchLeft(double value);

		void SetStretchTop(double value);

		void SetStretchRight(double value);

		void SetStretchBottom(double value);

		void SetStretchOption(bool value);
	}
}
