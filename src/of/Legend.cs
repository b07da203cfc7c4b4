using System;

namespace of
{
	/// <summary>
	/// Legend of a modern chart canvas: where it is docked, its frame, the entries the chart
	/// builder set (deleted entries and their fonts) and the entries the layout lists.
	/// </summary>
	internal class Legend : auq.IChartLegend, IDisposable
	{
		private ChartModel2.ChartArea area;

		private nf.BarFillStyle frame;

		private Charting.Series.SeriesCollection entries;

		private Charting.Series.SeriesCollection modelEntries;

		private bwb.LegendDockStyle position = bwb.LegendDockStyle.Right;

		private bool scaleChanged;

		/// <summary>
		/// True when the legend lists the points of the first series instead of the series.
		/// </summary>
		internal bool aaoe;

		/// <summary>
		/// Same as aaoe.
		/// </summary>
		internal bool showPointEntries
		{
			get { return aaoe; }
		}

		internal Legend(ChartModel2.ChartArea area)
		{
			this.area = area;
			frame = new nf.BarFillStyle(area, this);
			entries = new Charting.Series.SeriesCollection(area);
			modelEntries = new Charting.Series.SeriesCollection(area);
		}

		internal nf.BarFillStyle GetFrame()
		{
			return frame;
		}

		bau.IChartElement auq.IChartLegend.GetFrame()
		{
			return frame;
		}

		/// <summary>
		/// The entries the layout lists.
		/// </summary>
		internal Charting.Series.SeriesCollection GetEntries()
		{
			return entries;
		}

		/// <summary>
		/// The entries the chart builder set.
		/// </summary>
		internal Charting.Series.SeriesCollection GetModelEntries()
		{
			return modelEntries;
		}

		public ahm.ISeriesCollection LegendEntries
		{
			get { return modelEntries; }
		}

		internal bwb.LegendDockStyle GetPosition()
		{
			return position;
		}

		public void SetPosition(bwb.LegendDockStyle value)
		{
			position = value;
		}

		public void SetScaleChanged(bool value)
		{
			scaleChanged = value;
		}

		public void Dispose()
		{
			frame.Dispose();
		}
	}
}
