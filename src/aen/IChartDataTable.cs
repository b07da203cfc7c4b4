namespace aen
{
	/// <summary>
	/// The data table of a chart canvas: which borders it shows, its font and its border line.
	/// </summary>
	internal interface IChartDataTable
	{
		System.Drawing.Font Font { get; set; }

		System.Drawing.Color FontColor { get; set; }

		void SetShowBorder(bool value);

		void SetShowOutline(bool value);

		void SetShowFill(bool value);

		bool IsOutlineShown { get; set; }

		btu.ILineFormat Border { get; }
	}
}
