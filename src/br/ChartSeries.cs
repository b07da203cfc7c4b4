namespace br {
	/// <summary>
	/// A chart placed on a sheet (or the frame of a chart sheet): the drawing object that holds
	/// the chart model.
	/// </summary>
	public class ChartSeries : bwf.DrawingObject {
		private bpr.ChartModel2 chart;

		internal ChartSeries(gl.ItemList items, bpr.ChartModel2 chart) : base(items, bwq.ItemKind.Chart, items) {
			this.chart = chart;
		}

		/// <summary>
		/// The chart this object shows.
		/// </summary>
		internal bpr.ChartModel2 GetChart() => chart;

		internal bpr.ChartModel2 GetChartModel() => chart;

		/// <summary>
		/// True when this object is the frame of a chart sheet (the chart is the sheet's own,
		/// in its first window) rather than a chart placed on a worksheet.
		/// </summary>
		internal bool IsChartSheetFrame() {
			Spreadsheet3.Sheet sheet = GetSheet();
			return sheet != null && sheet.Kind() == agc.ChunkKind.Chart && sheet.Windows().Count > 0
				&& (object)sheet.Windows().GetWindowAt(0) == (object)chart;
		}
	}
}
