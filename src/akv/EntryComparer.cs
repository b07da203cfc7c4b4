using System.Collections;

namespace akv
{
	/// <summary>
	/// Orders pictures (Layout7.ItemLayout) by the row they are anchored in (GetLeft), then by
	/// their column (GetTop).
	/// </summary>
	internal class EntryComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			Layout7.ItemLayout first = (Layout7.ItemLayout)x;
			Layout7.ItemLayout second = (Layout7.ItemLayout)y;
			if (first.GetLeft() != second.GetLeft())
				return first.GetLeft().CompareTo(second.GetLeft());
			return first.GetTop().CompareTo(second.GetTop());
		}
	}
}
