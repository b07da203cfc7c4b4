using System.Drawing;

namespace ayc
{
	/// <summary>
	/// Geometry of the plot of a modern chart canvas: left and bottom edge, width, height and
	/// depth in pixels, and the thickness of the bars that share it. bounds is the plot
	/// rectangle, set by UpdateLayout from the edges.
	/// </summary>
	internal class AxisLayout
	{
		private ChartModel2.ChartArea area;

		private float left;

		private float bottom;

		private float width;

		private float height;

		private float depth;

		private float barGap;

		/// <summary>
		/// The plot rectangle. Callers move it field by field.
		/// </summary>
		internal Rectangle bounds;

		internal AxisLayout(ChartModel2.ChartArea area)
		{
			this.area = area;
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
				overlap = area.GetSeriesCollection().GetSeriesAt(0).Overlap / 100f;
			float units = bars - (bars - 1) * overlap + area.GapWidth / 100f;
			if (units <= 0f)
				units = 1f;
			float bar = slot / units;
			barGap = -bar * overlap;
			return bar;
		}

		/// <summary>
		/// Spacing between two bars of one category from the last GetBarWidth call: negative when they
		/// overlap.
		/// </summary>
		internal float GetBarGap()
		{
			return barGap;
		}

		internal float GetLeft()
		{
			return left;
		}

		internal float GetBottom()
		{
			return bottom;
		}

		internal float GetWidth()
		{
			return width;
		}

		internal float GetHeight()
		{
			return height;
		}

		internal float GetDepth()
		{
			return depth;
		}

		internal float GetX()
		{
			return left;
		}

		/// <summary>
		/// Top edge of the plot.
		/// </summary>
		internal float GetY()
		{
			return bottom - height;
		}

		internal void SetX(float value)
		{
			left = value;
		}

		internal void SetY(float value)
		{
			bottom = value + height;
		}

		internal void SetWidth(float value)
		{
			width = value;
		}

		/// <summary>
		/// Changes the height keeping the top edge.
		/// </summary>
		internal void SetHeight(float value)
		{
			float top = GetY();
			height = value;
			bottom = top + value;
		}

		internal void SetDepth(float value)
		{
			depth = value;
		}

		internal float GetCenterX()
		{
			return left + width / 2f;
		}

		/// <summary>
		/// Length of the plot along the category axis.
		/// </summary>
		internal float GetLength()
		{
			return width;
		}

		/// <summary>
		/// The plot rectangle from the edges.
		/// </summary>
		internal RectangleF Frame
		{
			get { return new RectangleF(left, bottom - height, width, height); }
		}

		/// <summary>
		/// True when the plot has no room left to draw in.
		/// </summary>
		internal bool IsHidden()
		{
			return width <= 0f || height <= 0f;
		}

		/// <summary>
		/// True when the plot is too small for any series to be drawn: under two pixels either
		/// way.
		/// </summary>
		internal bool IsCollapsed()
		{
			return width < 2f || height < 2f;
		}

		/// <summary>
		/// Takes the edges as the plot rectangle.
		/// </summary>
		internal void UpdateLayout()
		{
			bounds = Rectangle.Round(Frame);
		}

		/// <summary>
		/// The chart the plot belongs to, which carries its text settings.
		/// </summary>
		internal ChartModel2.ChartArea GetTextSettings()
		{
			return area;
		}
	}
}
