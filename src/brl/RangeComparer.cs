using System.Collections;

namespace brl
{
	/// <summary>
	/// Orders cell areas (Geometry3.Extent) by their first row, then by their first column.
	/// </summary>
	internal class RangeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return Compare((Geometry3.Extent)x, (Geometry3.Extent)y);
		}

		internal static int Compare(Geometry3.Extent x, Geometry3.Extent y)
		{
			if (x.RowStart != y.RowStart)
				return x.RowStart.CompareTo(y.RowStart);
			return x.ColumnStart.CompareTo(y.ColumnStart);
		}
	}
}
