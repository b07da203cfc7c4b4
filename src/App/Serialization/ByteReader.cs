using System.IO;

namespace App.Serialization
{
	/// <summary>
	/// Reads the records of a binary workbook part: each starts with its type and its size, both
	/// written in 7-bit groups, low group first, the high bit of a byte marking that another byte
	/// follows.
	/// </summary>
	internal class ByteReader : BinaryReader
	{
		internal ByteReader(Stream input) : base(input)
		{
		}

		/// <summary>
		/// Reads a record type: at most two bytes.
		/// </summary>
		internal int ReadCompactInt()
		{
			int value = 0;
			for (int shift = 0; shift < 14; shift += 7)
			{
				byte part = this.ReadByte();
				value |= (part & 127) << shift;
				if ((part & 128) == 0)
				{
					break;
				}
			}
			return value;
		}

		/// <summary>
		/// Reads a record size: at most four bytes.
		/// </summary>
		internal new int Read7BitEncodedInt()
		{
			int value = 0;
			for (int shift = 0; shift < 28; shift += 7)
			{
				byte part = this.ReadByte();
				value |= (part & 127) << shift;
				if ((part & 128) == 0)
				{
					break;
				}
			}
			return value;
		}

		/// <summary>
		/// Moves past count bytes.
		/// </summary>
		internal void Skip(long count)
		{
			if (this.BaseStream.CanSeek)
			{
				this.BaseStream.Seek(count, SeekOrigin.Current);
				return;
			}
			byte[] buffer = new byte[4096];
			while (count > 0)
			{
				int read = this.BaseStream.Read(buffer, 0, (int)System.Math.Min(count, buffer.Length));
				if (read <= 0)
				{
					throw new EndOfStreamException();
				}
				count -= read;
			}
		}
	}
}
