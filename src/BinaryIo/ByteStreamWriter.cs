/*
 * Thin writer over a Stream for the record output. Byte arrays go straight through, and numbers
 * are turned into bytes by BitConverter, so they come out in the machine's byte order. Every
 * numeric write reuses the buffer field, which holds only the last value written.
 */
using System;
using System.IO;
using System.Text;

namespace BinaryIo
{
	internal class ByteStreamWriter
	{
		protected Stream stream;
		protected byte[] buffer;

		internal ByteStreamWriter(Stream stra)
		{
			stream=stra;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal Stream GetBaseStream()
			=> stream;

		internal void WriteBytes(byte[] bBuf, int size)
			=> stream.Write(bBuf, 0, size);

		internal void WriteBytesRange(byte[] bBuf, int start, int size)
			=> stream.Write(bBuf, start, size);

		internal void WriteBuffer(byte[] bBuf)
			=> stream.Write(bBuf, 0, bBuf.Length);

		internal void WriteByte(byte b)
			=> stream.WriteByte(b);

		internal void WriteUInt32(uint shBuf)
		{
			buffer=System.BitConverter.GetBytes(shBuf);
			WriteBuffer(buffer);
		}

		internal void WriteInt32(int shBuf)
		{
			buffer=System.BitConverter.GetBytes(shBuf);
			WriteBuffer(buffer);
		}

		internal void WriteUInt16(ushort shBuf)
		{
			buffer=System.BitConverter.GetBytes(shBuf);
			WriteBuffer(buffer);
		}

		internal void WriteInt16(short shBuf)
		{
			buffer=System.BitConverter.GetBytes(shBuf);
			WriteBuffer(buffer);
		}

		/// <summary>
		/// Truncates the value to its low 16 bits before writing, so callers can pass int
		/// constants; 0x1ABCD writes as 0xABCD.
		/// </summary>
		internal void WriteInt16Cast(int shBuf)
		{
			buffer=System.BitConverter.GetBytes((short)shBuf);
			WriteBuffer(buffer);
		}

		internal void WriteDouble(double shBuf)
		{
			buffer=System.BitConverter.GetBytes(shBuf);
			WriteBuffer(buffer);
		}

		/// <summary>
		/// Stream.Position throws NotSupportedException on a stream that cannot seek.
		/// </summary>
		internal long GetPosition()
			=> stream.Position;
		/// <summary>
		/// Seeks to an absolute offset from the start of the stream.
		/// </summary>
		internal void SeekTo(long l)
			=> stream.Seek(l, System.IO.SeekOrigin.Begin);
	}
}
