namespace Sorting3
{
    /// <summary>
    /// Represents the comparer for chart series.
    /// </summary>
	internal class DataPointComparer : System.Collections.IComparer
	{      
        /// <summary>
        /// Sorts ascending by vmethod_3, then by GetIndex, and returns 0 only when both are equal.
        /// Anything that is not a ChartSeries throws InvalidCastException; null throws on the first
        /// call.
        /// </summary>
        public int Compare(object x, object y)
        {
            age.ChartSeries x1 = (age.ChartSeries)x;
            age.ChartSeries y1 = (age.ChartSeries)y;

            if (x1.GetPlotOrder() > y1.GetPlotOrder())
            {
                return 1;
            }
            else if (x1.GetPlotOrder() == y1.GetPlotOrder())
            {
                if (x1.GetIndex() < y1.GetIndex())
                {
                    return -1;
                }
                else if (x1.GetIndex() > y1.GetIndex())
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return -1;
            }
        }
    }
}
