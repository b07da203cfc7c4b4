using System.IO;

namespace ImageIO
{
    /// <summary>
    /// The 14-byte header of a BMP file: the "BM" mark, the file size and the offset of the pixels.
    /// </summary>
    internal class BmpFileHeader
    {
        internal uint FileSize;

        internal uint PixelOffset;

        internal void Write(BinaryWriter writer)
        {
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(FileSize);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write(PixelOffset);
        }
    }
}
