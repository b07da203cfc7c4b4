using System;
using bcm;

namespace bzq
{
	/// <summary>
	/// The array form of the lookup function, shared by both evaluators.
	/// </summary>
	internal static class ConditionalFunctions
	{
		/// <summary>
		/// Looks value up in the first row of an array that is wider than tall, or else in its
		/// first column, and returns the entry in the same position of the last row or column. The
		/// match is the last entry that is not greater than value (entries are meant to be sorted),
		/// compared as Criteria2.CriteriaEvaluator.CompareObjects does; empty and error entries are
		/// skipped. No match gives #N/A; a scalar counts as a one-entry array.
		/// </summary>
		internal static object LookupArray(object value, object array, bool date1904)
		{
			if (value == null)
			{
				return ErrorValue.NotAvailable;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is Array)
			{
				return ErrorValue.Value;
			}
			if (array is ErrorValue)
			{
				return array;
			}
			if (array == null)
			{
				return ErrorValue.NotAvailable;
			}
			if (!(array is Array))
			{
				array = new object[][] { new object[] { array } };
			}
			Array rows = (Array)array;
			if (rows.Length == 0)
			{
				return ErrorValue.NotAvailable;
			}
			Array firstRow = rows.GetValue(0) as Array;
			int width = firstRow == null ? 1 : firstRow.Length;
			bool alongRow = width > rows.Length;
			int count = alongRow ? width : rows.Length;
			for (int index = count - 1; index >= 0; index--)
			{
				object entry = alongRow ? Entry(rows, 0, index) : Entry(rows, index, 0);
				if (entry == null || entry is ErrorValue)
				{
					continue;
				}
				object order = Criteria2.CriteriaEvaluator.CompareObjects(value, entry, date1904, true);
				if (order is ErrorValue)
				{
					return order;
				}
				if ((double)order >= 0)
				{
					return alongRow ? Entry(rows, rows.Length - 1, index) : Entry(rows, index, width - 1);
				}
			}
			return ErrorValue.NotAvailable;
		}

		private static object Entry(Array rows, int row, int column)
		{
			object rowValue = rows.GetValue(row);
			if (rowValue is Array)
			{
				Array cells = (Array)rowValue;
				return column < cells.Length ? cells.GetValue(column) : null;
			}
			return column == 0 ? rowValue : null;
		}
	}
}
