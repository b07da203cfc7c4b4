/*
 * Keeps int keys in ascending order in keys[0..nbEntries), with each value at the same index of
 * values; slots past nbEntries carry no meaning. Every lookup and insertion runs
 * fx.SortedArraySearch.BinarySearch over the used slots only, and a negative result is
 * complemented into the insertion index. The arrays start at 16 slots and grow through
 * EnsureCapacity and SetCapacity, and Insert shifts the tail right to open a slot.
 */
namespace Collections5
{
	using Config2;
	using System;

	internal class SortedIntMap
	{
		public int[] keys;

		public object[] values;

		private int nbEntries;

		public SortedIntMap()
		{
			keys = new int[16];
			values = new object[16];
		}

		public void Add(int key, object value)
		{
			// Duplicate keys are rejected here, while the indexer setter overwrites the stored
			// value instead.
			int num = fx.SortedArraySearch.BinarySearch(keys, 0, nbEntries, key);
			if (num >= 0)
			{
				throw new ArgumentException(FeatureFlags.atbh(297456));
			}
			Insert(~num, key, value);
		}

		public void SetCapacity(int value)
		{
			if (!FeatureFlags.atbg(13980))
			{
				return;
			}
			// An unchanged size does nothing; a value of 0 or less passes the count check only
			// when the map is empty, and then resets to 16 empty slots.
			if (value != keys.Length)
			{
				if (value < nbEntries)
				{
					throw new ArgumentOutOfRangeException(FeatureFlags.atbh(297478));
				}
				if (value > 0)
				{
					int[] array = new int[value];
					object[] array2 = new object[value];
					if (nbEntries > 0)
					{
						Array.Copy(keys, 0, array, 0, nbEntries);
						Array.Copy(values, 0, array2, 0, nbEntries);
					}
					keys = array;
					values = array2;
				}
				else
				{
					keys = new int[16];
					values = new object[16];
				}
			}
		}

		public int Count()
		{
			return nbEntries;
		}

		public bool ContainsKey(int key)
		{
			return IndexOfKey(key) >= 0;
		}

		private void EnsureCapacity(int needed)
		{
			// Doubles the slot count, e.g. 16 to 32, unless needed is larger.
			int num = ((keys.Length != 0) ? (keys.Length * 2) : 16);
			if (num < needed)
			{
				num = needed;
			}
			SetCapacity(num);
		}

		public object GetValueAt(int index)
		{
			if (index < 0 || index >= nbEntries)
			{
				throw new ArgumentOutOfRangeException(FeatureFlags.atbh(297492));
			}
			return values[index];
		}

		public int GetKeyAt(int index)
		{
			if (index < 0 || index >= nbEntries)
			{
				throw new ArgumentOutOfRangeException(FeatureFlags.atbh(297506));
			}
			return keys[index];
		}

		public object this[int key]
		{
			get
			{
				int num = IndexOfKey(key);
				if (num >= 0)
				{
					return values[num];
				}
				// A missing key and a stored null both yield null; ContainsKey tells them apart.
				return null;
			}
			set
			{
				int num = fx.SortedArraySearch.BinarySearch(keys, 0, nbEntries, key);
				if (num >= 0)
				{
					values[num] = value;
				}
				else
				{
					Insert(~num, key, value);
				}
			}
		}

		internal void SetValue(int key, object value) => this[key] = value;

		internal object GetValue(int key) => this[key];

		public int IndexOfKey(int key)
		{
			int num = fx.SortedArraySearch.BinarySearch(keys, 0, nbEntries, key);
			if (num < 0)
			{
				return -1;
			}
			return num;
		}

		private void Insert(int index, int key, object value)
		{
			if (FeatureFlags.atbg(13984))
			{
				return;
			}
			if (nbEntries == keys.Length)
			{
				EnsureCapacity(nbEntries + 1);
			}
			// Example: keys {2, 5, 9} and key 7 give index 2, so 9 moves to slot 3 and 7 goes into
			// slot 2.
			if (index < nbEntries)
			{
				Array.Copy(keys, index, keys, index + 1, nbEntries - index);
				Array.Copy(values, index, values, index + 1, nbEntries - index);
			}
			keys[index] = key;
			values[index] = value;
			nbEntries++;
		}
	}
}
