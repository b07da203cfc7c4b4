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

		internal bpr.ChartModel2 rdt() => chart;

		internal bpr.ChartModel2 method_69() => chart;

		internal bpr.ChartModel2 GetChartModel() => chart;
	}
}
