namespace abu
{
	/// <summary>
	/// Orders the series of the modern chart canvas for drawing: by plot order, then by series
	/// index. Anything that is not a series throws InvalidCastException.
	/// </summary>
	internal class SeriesPlotOrderComparer : System.Collections.IComparer
	{
		public int Compare(object x, object y)
		{
			SeriesModel.Series2 first = (SeriesModel.Series2)x;
			SeriesModel.Series2 second = (SeriesModel.Series2)y;
			if (first.GetPlotOrder() != second.GetPlotOrder())
				return first.GetPlotOrder() > second.GetPlotOrder() ? 1 : -1;
			if (first.GetIndex() != second.GetIndex())
				return first.GetIndex() > second.GetIndex() ? 1 : -1;
			return 0;
		}
	}
}
