/*
 * Reads a counted list of packed offsets and the data block they index, checking that each offset
 * is at least 1 and that none is smaller than the one before it.
 */
using Reading;
using System;

namespace Offsets3
{
	internal class OffsetTable
	{
		private readonly int[] offsets;

		private readonly byte[] data;

		private readonly int count;

		private readonly TableReader reader;

		private readonly short offSize;

		internal OffsetTable(TableReader reader)
		{
			this.reader = reader;
			this.count = (int)reader.ReadUInt16();
			this.offSize = reader.ReadEntrySelector();
			this.offsets = reader.ReadPackedInts(this.offSize, this.count + 1);
			for (int i = 0; i <= this.count; i++)
			{
				if (this.offsets[i] < 1 || (i > 0 && this.offsets[i] < this.offsets[i - 1]))
				{
					throw new ArgumentException("Invalid INDEX offset");
				}
			}
			// Offsets start at 1, so the data length is the last offset minus 1: a count of 2 with
			// offsets 1, 4, 9 reads 8 bytes.
			this.data = reader.Source().ReadByteArray(this.offsets[this.count] - 1);
		}

		internal byte[] Data()
		{
			return this.data;
		}
	}
}
