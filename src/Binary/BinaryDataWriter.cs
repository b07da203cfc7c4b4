/*
 * Wraps a BinaryWriter over a caller's stream and writes fixed-size integers, passing each
 * multi-byte value through a swap helper before writing, while single bytes and byte ranges go
 * straight through; Flush passes through to the BinaryWriter.
 */
using System.IO;

namespace Binary
{
	internal class BinaryDataWriter
	{
		private BinaryWriter writer;

		private BinaryDataWriter()
		{
		}

		public BinaryDataWriter(Stream output)
		{
			this.writer = new BinaryWriter(output);
		}

		public Stream Output()
		{
			return this.writer.BaseStream;
		}

		public void WriteInt32(int value)
		{
			this.writer.Write(crq.ConversionHelper.SwapInt32(value));
		}

		public void WriteUInt32(uint value)
		{
			this.writer.Write(crq.ConversionHelper.SwapUInt32(value));
		}

		/// <summary>
		/// The int is cast to short first, keeping only its low 16 bits: 70000 becomes 4464.
		/// </summary>
		public void WriteInt16(int value)
		{
			this.writer.Write(ByteOrder.ByteOrderConverter.SwapInt16((short)value));
		}

		public void WriteUInt16(ushort value)
		{
			this.writer.Write(crq.ConversionHelper.SwapUInt16(value));
		}

		public void WriteByte(byte value)
		{
			this.writer.Write(value);
		}

		public void WriteBytes(byte[] buffer, int index, int count)
		{
			this.writer.Write(buffer, index, count);
		}

		public void Flush()
		{
			this.writer.Flush();
		}
	}
}
