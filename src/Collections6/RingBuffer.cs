/*
 * Stores items in a circular object array bounded by start and end, reads and writes them by
 * offset from start with wraparound, and enumerates them backward from end toward start.
 */
using System.Collections;

namespace Collections6
{
	internal class RingBuffer
	{
		private class RingEnumerator : IEnumerator
		{
			private RingBuffer owner;

			private int position;

			private bool contiguous;

			public object Current
			{
				get
				{
					if (position >= 0)
					{
						return owner.items[position];
					}
					return owner.items[owner.items.Length + position];
				}
			}

			public bool MoveNext()
			{
				position--;
				if (contiguous)
				{
					return position >= owner.start;
				}
				if (position < 0)
				{
					return owner.items.Length + position >= owner.start;
				}
				return true;
			}

			public void Reset()
			{
				position = owner.end;
				// Wrapped content lets position run below zero, and Current then reads
				// items.Length + position.
				contiguous = (owner.start == owner.items.Length || owner.end > owner.start);
			}
		}

		private object[] items;

		private int start;

		private int end;

		public object this[int index]
		{
			get
			{
				return items[(start + index) % items.Length];
			}
			set
			{
				items[(start + index) % items.Length] = value;
			}
		}
	}
}
