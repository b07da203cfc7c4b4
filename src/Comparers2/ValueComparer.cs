using System;
using System.Collections;

namespace Comparers2
{
	/// <summary>
	/// Orders the values of pivot items as a sort does: numbers (and dates) first by size, then
	/// text ignoring case, then logical values, then anything else; reverse turns the order
	/// round.
	/// </summary>
	internal class ValueComparer : IComparer
	{
		private bool reverse;

		internal ValueComparer(bool reverse)
		{
			this.reverse = reverse;
		}

		public int Compare(object x, object y)
		{
			int result = CompareValues(x, y);
			return this.reverse ? -result : result;
		}

		private static int CompareValues(object x, object y)
		{
			int xRank = Rank(x);
			int yRank = Rank(y);
			if (xRank != yRank)
			{
				return xRank.CompareTo(yRank);
			}
			switch (xRank)
			{
				case 0:
					return ToNumber(x).CompareTo(ToNumber(y));
				case 1:
					return string.Compare((string)x, (string)y, true);
				case 2:
					return ((bool)x).CompareTo((bool)y);
				default:
					return Comparer.Default.Compare(x, y);
			}
		}

		private static int Rank(object value)
		{
			if (value is string)
			{
				return 1;
			}
			if (value is bool)
			{
				return 2;
			}
			if (value is DateTime || value is double || value is float || value is int || value is long || value is short || value is decimal || value is byte)
			{
				return 0;
			}
			return 3;
		}

		private static double ToNumber(object value)
		{
			if (value is DateTime)
			{
				return ((DateTime)value).ToOADate();
			}
			return Convert.ToDouble(value);
		}
	}
}
