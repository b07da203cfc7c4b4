/*
 * Orders gradient stops by ascending offset for ArrayList.Sort. Equal offsets compare as 0, and
 * because that sort is not stable, stops that share an offset may come out in any order.
 */
using System.Collections.Generic;

namespace Sorting6
{
	class GradientStopComparer : System.Collections.IComparer
	{
		public int Compare(object x, object y)
		{
			GradientData.GradientStop first = (GradientData.GradientStop)x;
			GradientData.GradientStop second = (GradientData.GradientStop)y;
			if (first.GetOffset() < second.GetOffset())
			{
				return -1;
			}
			if (first.GetOffset() > second.GetOffset())
			{
				return 1;
			}
			return 0;
		}

		public GradientStopComparer() { }
	}
}
