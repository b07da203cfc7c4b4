/*
 * Carries the settings of one top-or-bottom filter for RecalculateRange: a direction flag, a flag
 * that makes the threshold a percentage, the threshold itself, and the boundary value
 * RecalculateRange stores after choosing rows.
 */
using System.Runtime.InteropServices;

namespace Spreadsheet.Sorting2
{
	[ComVisible(true)]
	public class SortKey
	{
		internal void CopyFrom(SortKey source)
		{
			this.ascending = source.ascending;
			this.ignoreCase = source.ignoreCase;
			this.threshold = source.threshold;
			this.value = source.value;
		}

		internal SortKey()
		{
		}

		internal SortKey(bool ascending, bool ignoreCase, int threshold)
		{
			this.ascending = ascending;
			this.ignoreCase = ignoreCase;
			this.threshold = threshold;
		}

		public bool GetAscending()
		{
			return this.ascending;
		}

		public void SetAscending(bool ascending)
		{
			this.ascending = ascending;
		}

		public bool GetIgnoreCase()
		{
			return this.ignoreCase;
		}

		public void SetIgnoreCase(bool ignoreCase)
		{
			this.ignoreCase = ignoreCase;
		}

		public int GetThreshold()
		{
			return this.threshold;
		}

		public void SetThreshold(int threshold)
		{
			this.threshold = threshold;
		}

		public object GetValue()
		{
			return this.value;
		}

		public void SetValue(object value)
		{
			this.value = value;
		}

		private bool ascending;

		private bool ignoreCase;

		/// <summary>
		/// Count of rows to keep, or a percentage of the numeric cells when GetIgnoreCase is true;
		/// RecalculateRange converts it with integer division.
		/// </summary>
		private int threshold;

		private object value;
	}
}
