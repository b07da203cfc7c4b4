namespace fx
{
	/// <summary>
	/// Searches in sorted arrays.
	/// </summary>
	internal static class SortedArraySearch
	{
		/// <summary>
		/// Binary search for value in array[index .. index + length), which must be ascending:
		/// the position of value when present, else the complement of the position where it
		/// would go.
		/// </summary>
		internal static int BinarySearch(int[] array, int index, int length, int value)
		{
			int low = index;
			int high = index + length - 1;
			while (low <= high)
			{
				int middle = low + ((high - low) >> 1);
				int item = array[middle];
				if (item == value)
					return middle;
				if (item < value)
					low = middle + 1;
				else
					high = middle - 1;
			}
			return ~low;
		}
	}
}
