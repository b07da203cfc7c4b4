namespace Charts.Export
{
	/// <summary>
	/// Brings a chart's data up to date (bpr.ChartModel2.RefreshChart, UpdateChart): every data
	/// reference of every series (values, categories, bubble sizes and the custom error bar
	/// ranges) reads its values again from the cells it refers to, so the cached values the
	/// chart is drawn and saved with match the sheet.
	/// </summary>
	internal class ChartWriter
	{
		internal ChartWriter()
		{
		}

		/// <summary>
		/// onClone marks the refresh that follows a copy of the chart; the references were copied
		/// already, so they are read again the same way.
		/// </summary>
		internal void WriteChart(bpr.ChartModel2 chart, bool onClone)
		{
			Spreadsheet7.CellCollection seriesList = chart.GetSeriesCollection();
			for (int i = 0; i < seriesList.Count; i++)
			{
				ae.Cell series = seriesList[i];
				Refresh(series.GetValues());
				Refresh(series.GetCategories());
				Refresh(series.GetBubbleSizes());
				Refresh(series.PeekXErrorBar());
				Refresh(series.PeekYErrorBar());
			}
		}

		private static void Refresh(ChartDataSources.ChartDataSource errorBar)
		{
			if (errorBar == null)
				return;
			Refresh(errorBar.GetValueRange());
			Refresh(errorBar.GetLabelRange());
		}

		private static void Refresh(wt.ControlEntry reference)
		{
			if (reference != null)
				reference.RefreshCache();
		}
	}
}
