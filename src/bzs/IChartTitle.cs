namespace bzs
{
	/// <summary>
	/// A chart or axis title as the chart builder sets it up: text or rich text, rotation,
	/// alignment and frame.
	/// </summary>
	internal interface IChartTitle
	{
		string Text { get; set; }

		axm.ILabelCollection GetRichText();

		int Rotation { get; set; }

		alf.TextAlignment TextHorizontalAlignment { get; set; }

		alf.TextAlignment TextVerticalAlignment { get; set; }

		bau.IChartElement GetFrame();
	}
}
