using System.Collections.Generic;

namespace bbr
{
	/// <summary>
	/// Keeps the first values of a ranking as numbers are added: the given number of largest
	/// values, in descending order, or of smallest values, in ascending order. Ranking functions
	/// read the k-th value from it without sorting the whole data.
	/// </summary>
	internal class SortedBuffer
	{
		private List<double> values;

		private int capacity;

		private bool largest;

		/// <summary>The number of values added so far.</summary>
		internal int AddedCount;

		internal SortedBuffer(int capacity, bool largest)
		{
			this.capacity = capacity;
			this.largest = largest;
			this.values = new List<double>(capacity + 1);
		}

		/// <summary>
		/// Adds a value; it is kept only while it ranks among the first values.
		/// </summary>
		internal void Add(double value)
		{
			AddedCount++;
			int position = values.Count;
			while (position > 0 && (largest ? values[position - 1] < value : values[position - 1] > value))
			{
				position--;
			}
			if (position >= capacity)
			{
				return;
			}
			values.Insert(position, value);
			if (values.Count > capacity)
			{
				values.RemoveAt(values.Count - 1);
			}
		}

		/// <summary>
		/// The value at the given rank, 0 being the first.
		/// </summary>
		internal double GetValue(int index)
		{
			return values[index];
		}
	}
}
