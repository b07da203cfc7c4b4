namespace Ordering
{
    /// <summary>
    /// Represents the comparer for a trendline.
    /// </summary>
	internal class ItemComparer : System.Collections.IComparer
	{      
        /// <summary>
        /// Sorts ascending by vmethod_0, then by GetIndex, and returns 0 only when both are equal.
        /// Anything that is not an ErrorBar throws InvalidCastException.
        /// </summary>
        public int Compare(object x, object y)
        {
            ccs.ErrorBar x1 = (ccs.ErrorBar)x;
            ccs.ErrorBar y1 = (ccs.ErrorBar)y;

            if (x1.GetSeriesIndex() > y1.GetSeriesIndex())
            {
                return 1;
            }
            else if (x1.GetSeriesIndex() == y1.GetSeriesIndex())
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
