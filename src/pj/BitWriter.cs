using System;

namespace pj
{
	/// <summary>
	/// A byte buffer written from the front that grows as needed; bytes already written can be
	/// overwritten in place.
	/// </summary>
	internal class BitWriter
	{
		private byte[] buffer;

		private int length;

		internal BitWriter(int capacity)
		{
			this.buffer = new byte[Math.Max(capacity, 16)];
		}

		internal int GetLength()
		{
			return this.length;
		}

		internal void WriteByte(byte value)
		{
			this.Reserve(1);
			this.buffer[this.length++] = value;
		}

		internal void WriteBytes(byte[] data)
		{
			this.WriteBytes(data, 0, data.Length);
		}

		internal void WriteBytes(byte[] data, int offset, int count)
		{
			this.Reserve(count);
			Array.Copy(data, offset, this.buffer, this.length, count);
			this.length += count;
		}

		internal void WriteZeros(int count)
		{
			this.Reserve(count);
			Array.Clear(this.buffer, this.length, count);
			this.length += count;
		}

		/// <summary>
		/// Overwrites count bytes at position with bytes from data, starting at offset.
		/// </summary>
		internal void WriteAt(int position, byte[] data, int offset, int count)
		{
			Array.Copy(data, offset, this.buffer, position, count);
		}

		/// <summary>
		/// Copies the written bytes into target at index.
		/// </summary>
		internal void CopyTo(byte[] target, int index)
		{
			Array.Copy(this.buffer, 0, target, index, this.length);
		}

		private void Reserve(int count)
		{
			if (this.length + count > this.buffer.Length)
			{
				int size = this.buffer.Length * 2;
				while (size < this.length + count)
				{
					size *= 2;
				}
				byte[] grown = new byte[size];
				Array.Copy(this.buffer, grown, this.length);
				this.buffer = grown;
			}
		}
	}
}
