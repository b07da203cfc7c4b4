/*
 * Reads table fields from a ByteReader and builds OffsetTable objects that read onward from the
 * reader's current position.
 */
using cmd;
using Offsets3;
using System;

namespace Reading
{
	internal class TableReader
	{
		private readonly ByteReader reader;

		internal TableReader(ByteReader source)
		{
			this.reader = source;
		}

		internal short ReadInt16()
		{
			// This reads through ReadByteValue, the same call that ReadEntrySelector makes.
			return this.reader.ReadByteValue();
		}

		internal ushort ReadUInt16()
		{
			return this.reader.ReadUInt16();
		}

		internal short ReadEntrySelector()
		{
			return this.reader.ReadByteValue();
		}

		internal int[] ReadPackedInts(short size, int count)
		{
			if (size < 1 || size > 4)
			{
				throw new ArgumentOutOfRangeException("size");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			int[] values = new int[count];
			byte[] bytes = this.reader.ReadByteArray(size * count);
			for (int i = 0; i < count; i++)
			{
				for (int j = 0; j < size; j++)
				{
					// Each group of size bytes is combined big-endian: size 2 with bytes 0x01,
					// 0x02 gives 258, and size 4 with a first byte of 0x80 or more gives a
					// negative int.
					values[i] |= bytes[i * size + j];
					if (size - j - 1 > 0)
					{
						values[i] = values[i] << 8;
					}
				}
			}
			return values;
		}

		internal ByteReader Source()
		{
			return this.reader;
		}

		internal OffsetTable CreateOffsetTable()
		{
			return new OffsetTable(this);
		}
	}
}
