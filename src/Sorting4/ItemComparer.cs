/*
 * Orders bound limits ascending by base value, then by upper value; it returns only 1 or -1, so
 * equal pairs compare as -1.
 */
using System.Collections;

namespace Sorting4
{
	internal class ItemComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			Bounds.BoundLimit first = (Bounds.BoundLimit)x;
			Bounds.BoundLimit second = (Bounds.BoundLimit)y;
			if (first.BaseValue() > second.BaseValue())
			{
				return 1;
			}
			if (first.BaseValue() == second.BaseValue())
			{
				if (first.UpperValue() > second.UpperValue())
				{
					return 1;
				}
				return -1;
			}
			return -1;
		}
	}
}
