using System;
using DataPoints;
using gt;

namespace App.Utilities
{
	/// <summary>
	/// Helpers the sparkline renderers share: which points hold a number, the direction the bars
	/// must take for a set of values, and sorting the values largest first.
	/// </summary>
	internal static class StateHelper
	{
		/// <summary>
		/// True when the point holds a number; other points keep their slot but are not plotted by
		/// value.
		/// </summary>
		internal static bool IsTrueValue(DataPoint point)
		{
			if (point == null || point.Value == null)
				return false;
			switch (Type.GetTypeCode(point.Value.GetType()))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// BarPos when every numeric point is zero or more, BarPosNegInversed when every one is
		/// zero or less, BarNeg when both signs occur; -1 when no point holds a number.
		/// </summary>
		internal static ChartDirection CombineStates(DataPoint[] points)
		{
			bool positive = false;
			bool negative = false;
			bool any = false;
			foreach (DataPoint point in points)
			{
				if (!IsTrueValue(point))
					continue;
				any = true;
				double value = Convert.ToDouble(point.Value);
				if (value > 0d)
					positive = true;
				else if (value < 0d)
					negative = true;
			}
			if (!any)
				return (ChartDirection)(-1);
			if (positive && negative)
				return ChartDirection.BarNeg;
			if (negative)
				return ChartDirection.BarPosNegInversed;
			return ChartDirection.BarPos;
		}

		/// <summary>
		/// Sorts in place, largest first.
		/// </summary>
		internal static void SortDescending(float[] values)
		{
			Array.Sort(values);
			Array.Reverse(values);
		}
	}
}
