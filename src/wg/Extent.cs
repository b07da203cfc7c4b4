namespace wg
{
	/// <summary>
	/// Geometry of the plot of a legacy chart area: left and bottom edge, width, height and depth in
	/// pixels, the plot fill and border, and the bar sizes worked out from the category count.
	/// </summary>
	internal class Extent : cai.IWall, iy.IFloor
	{
		private l.ChartArea area;

		private float left;

		private float bottom;

		private float width;

		private float height;

		private float depth;

		private float barGap;

		private bqn.FillStyle fill;

		private cma.LineStyle border;

		internal Extent(l.ChartArea area)
		{
			this.area = area;
			fill = new bqn.FillStyle(area);
			border = new cma.LineStyle(area);
		}

		internal cma.LineStyle GetBorder()
		{
			return border;
		}

		internal bqn.FillStyle GetFill()
		{
			return fill;
		}

		public alc.IArea Area
		{
			get
			{
				return fill;
			}
		}

		public btu.ILineFormat Border
		{
			get
			{
				return border;
			}
		}

		internal void SetLeft(float value)
		{
			left = value;
		}

		internal void SetBottom(float value)
		{
			bottom = value;
		}

		internal void SetPlotWidth(float value)
		{
			width = value;
		}

		internal void SetDepth(float value)
		{
			depth = value;
		}

		internal void SetPlotHeight(float value)
		{
			height = value;
		}

		/// <summary>
		/// Right edge of the plot.
		/// </summary>
		internal float GetRight()
		{
			return left + width;
		}

		/// <summary>
		/// Thickness of one bar when count categories share the plot length (the height for
		/// horizontal bars, else the width) and each holds the given number of bars. The gap
		/// between categories is GapWidth percent of a bar, and bars of one category overlap by the
		/// first series' Overlap percent; the spacing that gives between bars is kept for GetBarGap.
		/// </summary>
		internal float GetBarWidth(bool horizontal, int count, int bars)
		{
			if (count <= 0)
				count = 1;
			if (bars <= 0)
				bars = 1;
			float length = horizontal ? height : width;
			float slot = length / count;
			float overlap = 0f;
			if (area.GetSeriesCollection().Count > 0)
				overlap = area.GetSeriesCollection().SeriesAt(0).Overlap / 100f;
			float units = bars - (bars - 1) * overlap + area.GapWidth / 100f;
			if (units <= 0f)
				units = 1f;
			float bar = slot / units;
			barGap = -bar * overlap;
			return bar;
		}

		/// <summary>
		/// Spacing between two bars of one category from the last yth call: negative when they
		/// overlap.
		/// </summary>
		internal float GetBarGap()
		{
			return barGap;
		}

		// Readable names of the same values, as some renderers call them.

		internal float GetLeft()
		{
			return left;
		}

		internal float GetBottom()
		{
			return bottom;
		}

		internal float GetPlotWidth()
		{
			return width;
		}

		internal float GetPlotHeight()
		{
			return height;
		}

		internal float GetDepth()
		{
			return depth;
		}
	}
}
