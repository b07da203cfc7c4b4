namespace byh
{
	/// <summary>
	/// The display unit of a value axis and its label.
	/// </summary>
	internal interface IDisplayUnit
	{
		void SetUnit(ot.NativeResult value);

		void SetLabelShown(bool value);

		void SetText(string value);

		int Rotation { get; set; }

		alf.TextAlignment TextHorizontalAlignment { get; set; }

		alf.TextAlignment TextVerticalAlignment { get; set; }

		bau.IChartElement GetLabelFrame();
	}
}
