namespace bvx
{
	/// <summary>
	/// Format of the floor of a 3-D chart, and the base of the wall formats: the area fill of
	/// chw.AxisLabelStyle plus the border line around it.
	/// </summary>
	public class LineInfo : chw.AxisLabelStyle
	{
		private bpr.ChartModel2 chart;

		private pi.AreaFormatSource line;

		private Formatting7.ShapeFormat shapeFormat;

		internal LineInfo(bpr.ChartModel2 chart) : base(chart, chart)
		{
			this.chart = chart;
		}

		/// <summary>
		/// The border line, created on first use.
		/// </summary>
		internal pi.AreaFormatSource GetLine()
		{
			if (line == null)
				line = new pi.AreaFormatSource(chart, this);
			return line;
		}

		internal pi.AreaFormatSource GetBorder()
		{
			return GetLine();
		}

		/// <summary>
		/// The shape format (fill, line and effects) the XML writers describe the element with.
		/// </summary>
		internal Formatting7.ShapeFormat GetShapeFormat()
		{
			if (shapeFormat == null)
				shapeFormat = new Formatting7.ShapeFormat(chart, this, avz.AnnotationSlot.Line);
			return shapeFormat;
		}

		/// <summary>
		/// Copies the fill and the border line of another element.
		/// </summary>
		internal void CopyFillAndLineFrom(LineInfo source)
		{
			base.CopyFrom(source);
			if (source.line != null)
				GetLine().rxh(source.line);
		}
	}
}
