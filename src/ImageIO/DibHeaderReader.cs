using System.IO;

namespace ImageIO
{
    /// <summary>
    /// The information header of a device-independent bitmap (the 40-byte BITMAPINFOHEADER part).
    /// </summary>
    internal class DibHeaderReader
    {
        internal uint apku;

        internal int apkv;

        internal int apkw;

        internal ushort apkx;

        internal ushort apky;

        internal uint apkz;

        internal uint apla;

        internal int aplb;

        internal int aplc;

        internal uint apld;

        internal uint aple;

        /// <summary>
        /// Size in bytes of the colour table (and bit masks) that follows the header.
        /// </summary>
        internal int method_0()
        {
            int colors = (int)apld;
            if (colors == 0 && apky <= 8)
                colors = 1 << apky;
            int length = colors * 4;
            // Bit-field bitmaps carry three colour masks after the header.
            if (apkz == 3 && apku == 40)
                length += 12;
            return length;
        }

        /// <summary>
        /// Reads the header and skips any larger-header fields after the first 40 bytes.
        /// </summary>
        internal void aplf(BinaryReader reader)
        {
            apku = reader.ReadUInt32();
            apkv = reader.ReadInt32();
            apkw = reader.ReadInt32();
            apkx = reader.ReadUInt16();
            apky = reader.ReadUInt16();
            apkz = reader.ReadUInt32();
            apla = reader.ReadUInt32();
            aplb = reader.ReadInt32();
            aplc = reader.ReadInt32();
            apld = reader.ReadUInt32();
            aple = reader.ReadUInt32();
            if (apku > 40)
                reader.BaseStream.Seek(apku - 40, SeekOrigin.Current);
        }

        /// <summary>
        /// Writes the header as a 40-byte BITMAPINFOHEADER.
        /// </summary>
        internal void aplg(BinaryWriter writer)
        {
            writer.Write(40u);
            writer.Write(apkv);
            writer.Write(apkw);
            writer.Write(apkx);
            writer.Write(apky);
            writer.Write(apkz);
            writer.Write(apla);
            writer.Write(aplb);
            writer.Write(aplc);
            writer.Write(apld);
            writer.Write(aple);
        }
    }
}
