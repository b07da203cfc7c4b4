/*
 * Reads and writes a table directory record made of a four-character tag followed by checksum,
 * offset and length, and computes a table checksum.
 */
using Binary;
using cmd;

namespace Tables3
{
	internal class TableHeader
	{
		internal string tag;

		internal int checksum;

		internal int offset;

		internal int length;

		// The checksum and the offset under the names the font writer uses.
		internal int agdr { get { return checksum; } set { checksum = value; } }

		internal int agds { get { return offset; } set { offset = value; } }

		internal TableHeader(ByteReader reader)
		{
			this.tag = new string(reader.ReadCharArray(4));
			this.checksum = reader.ReadInt32();
			this.offset = reader.ReadInt32();
			this.length = reader.ReadInt32();
		}

		internal void WriteTo(BinaryDataWriter writer)
		{
			for (int i = 0; i < this.tag.Length; i++)
			{
				// Each char is cast to byte, keeping only its low 8 bits, and one byte is written
				// for each char in the tag.
				writer.WriteByte((byte)this.tag[i]);
			}
			writer.WriteInt32(this.checksum);
			writer.WriteInt32(this.offset);
			writer.WriteInt32(this.length);
		}

		internal static int ComputeChecksum(byte[] data, int offset, int length)
		{
			int sum = 0;
			int position = offset;
			int words = length / 4;
			for (int i = 0; i < words; i++)
			{
				int b0 = data[position++];
				int b1 = data[position++];
				int b2 = data[position++];
				int b3 = data[position++];
				// Bytes are summed as big-endian 32-bit words; under C#'s default unchecked
				// arithmetic the sum wraps on overflow.
				sum += b3 | b2 << 8 | b1 << 16 | b0 << 24;
			}
			// Up to three trailing bytes form a last word padded with zeros: bytes 00 00 00 01 02
			// 03 give 1 + 0x02030000.
			int t0 = (position >= offset + length) ? 0 : data[position++];
			int t1 = (position >= offset + length) ? 0 : data[position++];
			int t2 = (position >= offset + length) ? 0 : data[position++];
			sum += 0 | t2 << 8 | t1 << 16 | t0 << 24;
			return sum;
		}
	}
}
