/*
 * Compresses a metafile's bytes in memory and expands them again into a buffer that can reserve
 * room for a leading header. AddPlaceableHeader inflates into that buffer after the reserved bytes
 * and, for placeable output, fills a 22-byte header with scaled width and height, units per inch
 * and an XOR checksum.
 */
using System;
using System.Text;
using System.IO;

namespace Metafiles
{
    class MetafileCodec
    {
        internal static byte[] Compress(byte[] uncomp)
        {
            byte[] comp;

            MemoryStream buffer = new MemoryStream();

            
            // The deflater is closed, which closes its compressor, before ToArray; leaveOpen is
            // true and buffer is closed separately afterwards.
            Compression.CompressedStream deflater = new Compression.CompressedStream(buffer, vq.CompressionMode.Compress, cbx.CompressionLevel.BestCompression, true);
            deflater.Write(uncomp, 0, uncomp.Length);
            deflater.Close();

            comp = buffer.ToArray();
            buffer.Close();
            return comp;
        }


        internal static byte[] AddPlaceableHeader(bool placeable, bool largeHeader, int width, int height, int unitsPerInch, byte[] compressed, int size)
        {
            byte[] comp=null;

            MemoryStream source = new MemoryStream(compressed);

            Compression.CompressedStream inflater = new Compression.CompressedStream(source, vq.CompressionMode.Decompress);
            // Reserves 22 bytes for a placeable header, else 512 when largeHeader, else none; with
            // size 1000 and placeable, comp is 1022 bytes and the data starts at index 22.
            int offset = 0;
            if (placeable)
                offset = 22;
            else if (largeHeader)
                offset = 512;

            comp = new byte[offset + size];

            int numread = 0;
            // Reads until the buffer is full or Read returns 0, so size must be the inflated
            // length.
            while ((numread = inflater.Read(comp, offset, comp.Length - offset)) > 0)
            {
                if ((offset + numread) >= comp.Length)
                    break;
                offset += numread;
            }

            if (!placeable)
                return comp;

            Array.Copy(BitConverter.GetBytes((uint)0x9AC6CDD7), 0, comp, 0, 4);

            offset = 10;
            ushort value;
            ushort checksum;

            // Rescales from 96 per inch and rounds: width 960 with 1440 units per inch gives
            // 14400. Bytes 4 to 9 and 16 to 19 stay zero from allocation.
            value = (ushort)((width * unitsPerInch) / 96.0f + 0.5);
            Array.Copy(BitConverter.GetBytes(value), 0, comp, 10, 2);

            checksum = (ushort)(0x5711 ^ value);

            value = (ushort)((height * unitsPerInch) / 96.0f + 0.5);
            Array.Copy(BitConverter.GetBytes(value), 0, comp, offset + 2, 2);

            checksum = (ushort)(checksum ^ value);

            value = (ushort)unitsPerInch;
            Array.Copy(BitConverter.GetBytes(value), 0, comp, 14, 2);
            checksum = (ushort)(checksum ^ value);

            Array.Copy(BitConverter.GetBytes(checksum), 0, comp, 20, 2);
        
            return comp;
        }
    }
}
