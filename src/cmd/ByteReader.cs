/*
 * Wraps a BinaryReader over a stream. The 16- and 32-bit reads return each value after passing it
 * through a ByteUtils.ConversionHelper swap method, while the byte, byte-array and char-array
 * reads return data as read. InnerStream and BaseStream both expose the underlying stream, and
 * callers seek by setting its Position.
 */
using System.Drawing.Printing;
using System.Runtime;

namespace cmd
{
	internal class ByteReader
	{
		private System.IO.BinaryReader reader;
		/// <summary>
		/// The private constructor leaves reader null.
		/// </summary>
		private ByteReader()
		{
		}
		public ByteReader(System.IO.Stream stream)
		{
			this.reader = new System.IO.BinaryReader(stream);
		}
		[System.Runtime.CompilerServices.SpecialName]
		public System.IO.Stream InnerStream()
		{
			return this.reader.BaseStream;
		}

	    public int ReadInt32()
	    {
	         return ByteUtils.ConversionHelper.SwapInt32(this.reader.ReadInt32());
	    }

	    public uint ReadUInt32()
        {
            return ByteUtils.ConversionHelper.SwapUInt32(this.reader.ReadUInt32());
        }

        public short ReadInt16()
        {
            return ByteUtils.ConversionHelper.SwapInt16(this.reader.ReadInt16());
        }

        public ushort ReadUInt16()
		{
			return ByteUtils.ConversionHelper.SwapUInt16(this.reader.ReadUInt16());
		}
		public byte ReadByteValue()
		{
			return this.reader.ReadByte();
		}
		public byte[] ReadByteArray(int count)
		{
			return this.reader.ReadBytes(count);
		}
		/// <summary>
		/// Each byte becomes one char with the same code, 0 to 255, with no text decoding.
		/// </summary>
		public char[] ReadCharArray(int count)
		{
			char[] array = new char[count];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = (char)this.reader.ReadByte();
			}
			return array;
		}

		public System.IO.Stream BaseStream
		{
			get { return this.reader.BaseStream; }
		}

		/// <summary>
		/// Same as ReadByteArray; BinaryReader.ReadBytes returns fewer bytes than count when the
		/// stream ends first.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			return this.ReadByteArray(count);
		}
	}
}
