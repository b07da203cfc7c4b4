namespace Packets.Placement {
	/// <summary>
	/// The font basis of a chart text: the chart size and font height the text was laid out
	/// for, whether it scales with the chart, and the index of the font it applies to.
	/// </summary>
	internal class PlacementInfo {
		private bpr.ChartModel2 source;

		/// <summary>
		/// Index of the chart font this basis belongs to.
		/// </summary>
		internal int aoay;

		/// <summary>
		/// Builds the basis of a chart text whose font has the given size in points (0 when the
		/// size is set later); autoScale tells whether the text scales with the chart.
		/// </summary>
		internal PlacementInfo(bpr.ChartModel2 source, int fontSize, bool autoScale) {
			this.source = source;
			Range = fontSize * 20;
			Scale = autoScale ? 1 : 0;
		}

		internal bpr.ChartModel2 Source => source;

		/// <summary>
		/// Chart width the text was laid out for.
		/// </summary>
		internal int Left { get; set; }

		/// <summary>
		/// Chart height the text was laid out for.
		/// </summary>
		internal int Top { get; set; }

		/// <summary>
		/// Font height the text was laid out for, in twentieths of a point.
		/// </summary>
		internal int Range { get; set; }

		/// <summary>
		/// Scale basis: nonzero when the text scales with the chart.
		/// </summary>
		internal int Scale { get; set; }

		/// <summary>
		/// Lays the text out again for a font of fontSize points: the font height becomes the
		/// basis, and so does the chart's present size (in twips) when the chart has its frame.
		/// </summary>
		internal void ComputeBounds(int fontSize) {
			Range = fontSize * 20;
			if (source != null && source.ChartArea != null) {
				br.ChartSeries frame = source.ChartArea;
				int dpi = frame.GetWorkbook().GetDpi();
				if (dpi > 0) {
					Left = frame.GetWidth() * 1440 / dpi;
					Top = frame.GetHeight() * 1440 / dpi;
				}
			}
		}

		internal void CopyFrom(PlacementInfo other) {
			source = other.source;
			aoay = other.aoay;
			Left = other.Left;
			Top = other.Top;
			Range = other.Range;
			Scale = other.Scale;
		}

		/// <summary>
		/// True when the other basis has the same sizes and scaling, so that the texts can share
		/// one font entry.
		/// </summary>
		internal bool Matches(PlacementInfo other, App.Formatting2.CellFormat format) =>
			other != null && Left == other.Left && Top == other.Top && Range == other.Range && Scale == other.Scale;
	}
}
