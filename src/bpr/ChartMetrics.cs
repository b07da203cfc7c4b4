namespace bpr
{
	/// <summary>
	/// The size of a chart's frame in points, as the chart records scale their 1/4000 positions
	/// and sizes by it (ShapeRecords.ShapeRecord): the chart object's width and height. The chart
	/// area fills the frame, so the inner (chart area) and outer (frame) sizes are the same.
	/// </summary>
	internal class ChartMetrics
	{
		private float width;
		private float height;

		internal ChartMetrics(ChartModel2 chart)
		{
			br.ChartSeries frame = chart.GetChartObject();
			if (frame != null)
			{
				this.width = (float)frame.GetWidthInPoints();
				this.height = (float)frame.GetHeightInPoints();
			}
		}

		internal float GetInnerWidth()
		{
			return this.width;
		}

		internal float GetInnerHeight()
		{
			return this.height;
		}

		internal float GetOuterWidth()
		{
			return this.width;
		}

		internal float GetOuterHeight()
		{
			return this.height;
		}
	}
}
