using System.IO;
using System.Text;

namespace ImageIO
{
    /// <summary>
    /// Reads the big-endian fields of PNG, JPEG and TIFF headers.
    /// </summary>
    internal class ByteReader : BinaryReader
    {
        internal ByteReader(Stream input) : base(input)
        {
        }

        internal Stream GetStream()
        {
            return BaseStream;
        }

        internal int ReadInt32BigEndian()
        {
            return (int)ReadUInt32BigEndian();
        }

        internal uint ReadUInt32BigEndian()
        {
            byte[] bytes = ReadBytes(4);
            if (bytes.Length < 4)
                throw new EndOfStreamException();
            return ((uint)bytes[0] << 24) | ((uint)bytes[1] << 16) | ((uint)bytes[2] << 8) | bytes[3];
        }

        /// <summary>
        /// The TIFF byte-order mark ("II" or "MM"), which reads the same either way.
        /// </summary>
        internal ushort ReadByteOrderMark()
        {
            return ReadUInt16BigEndian();
        }

        internal ushort ReadUInt16BigEndian()
        {
            byte[] bytes = ReadBytes(2);
            if (bytes.Length < 2)
                throw new EndOfStreamException();
            return (ushort)((bytes[0] << 8) | bytes[1]);
        }

        /// <summary>
        /// count one-byte characters, such as a chunk type or a segment identifier.
        /// </summary>
        internal char[] ReadAsciiChars(int count)
        {
            return Encoding.ASCII.GetChars(ReadBytes(count));
        }
    }
}
