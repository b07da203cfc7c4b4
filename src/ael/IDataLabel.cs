namespace ael
{
	/// <summary>
	/// Data labels of a chart series or point as the chart builder sets them up: what they show,
	/// their text, format, position, rotation, alignment and frame.
	/// </summary>
	internal interface IDataLabel
	{
		bau.IChartElement GetFrame();

		axm.ILabelCollection GetRichText();

		string Text { get; set; }

		bool IsCategoryNameShown { get; set; }

		bool IsLegendKeyShown { get; set; }

		bool IsPercentageShown { get; set; }

		bool IsSeriesNameShown { get; set; }

		bool IsValueShown { get; set; }

		bool IsBubbleSizeShown { get; set; }

		bxc.LabelSeparator Separator { get; set; }

		void SetPosition(cie.LabelPosition value);

		bool LinkedSource { get; set; }

		void SetNumberFormat(string value);

		string GetNumberFormat();

		int Rotation { get; set; }

		alf.TextAlignment TextHorizontalAlignment { get; set; }

		alf.TextAlignment TextVerticalAlignment { get; set; }
	}
}
