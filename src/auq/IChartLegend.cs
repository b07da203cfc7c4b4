namespace auq
{
	/// <summary>
	/// The legend of a chart canvas: position, frame and entries.
	/// </summary>
	internal interface IChartLegend
	{
		void SetPosition(bwb.LegendDockStyle value);

		void SetScaleChanged(bool value);

		bau.IChartElement GetFrame();

		ahm.ISeriesCollection LegendEntries { get; }
	}
}
