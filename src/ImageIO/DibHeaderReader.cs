using System.IO;

namespace ImageIO
{
    /// <summary>
    /// The information header of a device-independent bitmap (the 40-byte BITMAPINFOHEADER part).
    /// </summary>
    internal class DibHeaderReader
    {
        internal uint HeaderSize;

        internal int Width;

        internal int Height;

        internal ushort Planes;

        internal ushort BitCount;

        internal uint Compression;

        internal uint ImageSize;

        internal int XPelsPerMeter;

        internal int YPelsPerMeter;

        internal uint ColorsUsed;

        internal uint ColorsImportant;

        /// <summary>
        /// Size in bytes of the colour table (and bit masks) that follows the header.
        /// </summary>
        internal int GetColorTableSize()
        {
            int colors = (int)ColorsUsed;
            if (colors == 0 && BitCount <= 8)
                colors = 1 << BitCount;
            int length = colors * 4;
            // Bit-field bitmaps carry three colour masks after the header.
            if (Compression == 3 && HeaderSize == 40)
                length += 12;
            return length;
        }

        /// <summary>
        /// Reads the header and skips any larger-header fields after the first 40 bytes.
        /// </summary>
        internal void Read(BinaryReader reader)
        {
            HeaderSize = reader.ReadUInt32();
            Width = reader.ReadInt32();
            Height = reader.ReadInt32();
            Planes = reader.ReadUInt16();
            BitCount = reader.ReadUInt16();
            Compression = reader.ReadUInt32();
            ImageSize = reader.ReadUInt32();
            XPelsPerMeter = reader.ReadInt32();
            YPelsPerMeter = reader.ReadInt32();
            ColorsUsed = reader.ReadUInt32();
            ColorsImportant = reader.ReadUInt32();
            if (HeaderSize > 40)
                reader.BaseStream.Seek(HeaderSize - 40, SeekOrigin.Current);
        }

        /// <summary>
        /// Writes the header as a 40-byte BITMAPINFOHEADER.
        /// </summary>
        internal void Write(BinaryWriter writer)
        {
            writer.Write(40u);
            writer.Write(Width);
            writer.Write(Height);
            writer.Write(Planes);
            writer.Write(BitCount);
            writer.Write(Compression);
            writer.Write(ImageSize);
            writer.Write(XPelsPerMeter);
            writer.Write(YPelsPerMeter);
            writer.Write(ColorsUsed);
            writer.Write(ColorsImportant);
        }
    }
}
