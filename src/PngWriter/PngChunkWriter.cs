/*
 * Copies a PNG from a source stream to output while adding fixed chunks and one chunk carrying
 * drawingData, whose type bytes are the msOG that MsogChunkReader looks for. The base walk calls
 * ProcessChunk per chunk, and insertedCount records progress through the insertions, reaching 3
 * once the drawing chunk is out, after which chunks are copied unchanged. The drawing chunk goes
 * right after the first IDAT; if the walk ends earlier, ReadChunks appends what is still due.
 * Construct with the data and output, then call ReadChunks.
 */
using System;
using System.Text;
using System.IO;

namespace PngWriter
{
    class PngChunkWriter : Png.PngChunkReader
    {
        byte[] drawingData;
        System.IO.Stream output;
        int insertedCount;

        public PngChunkWriter(byte[] drawingData, System.IO.Stream output)
        {
            this.drawingData = drawingData;
            this.output = output;
        }

        public override void ReadChunks(System.IO.Stream source)
        {
            // The base reader consumes the source signature without copying it, so the writer
            // emits the standard PNG signature itself first.
            Header[0] = 137;
            Header[1] = 80;
            Header[2] = 78;
            Header[3] = 71;
            Header[4] = 13;
            Header[5] = 10;
            Header[6] = 26;
            Header[7] = 10;
            output.Write(Header, 0, Header.Length);

            base.ReadChunks(source);


            // Appends what the walk did not place, such as for a source with no IDAT or a bad
            // signature; only ids that InsertChunk knows produce bytes.
            switch (insertedCount)
            {
                case 0:
                    InsertChunk("IHDR"); insertedCount += 1;
                    InsertChunk("iCCP"); insertedCount += 1;
                    WriteDrawingChunk(); insertedCount += 1;
                    break;


                case 1:
                    InsertChunk("cHRM"); insertedCount += 1;
                    WriteDrawingChunk(); insertedCount += 1;
                    break;

                case 2:
                    WriteDrawingChunk();  insertedCount += 1;
                    break;

            }
        }

        override protected bool ProcessChunk()
        {
            // Typical trace: IHDR is copied and iCCP added (count 1); the first IDAT adds pHYs
            // (count 2), is copied, and the drawing chunk follows (count 3); IEND and any later
            // chunks are copied.
            if (insertedCount > 2)
            {
                CopyChunk();
                return true;
            }

            if (Header[4] == 73 && Header[5] == 72 && Header[6] == 68 && Header[7] == 82)
            {   // IHDR
                CopyChunk();
                InsertChunk("iCCP"); insertedCount += 1;
            }
            else if (Header[4] == 98 && Header[5] == 75 && Header[6] == 71 && Header[7] == 68)
            {   // bKGD
                CopyChunk();
                switch (insertedCount)
                {
                    case 0:
                        InsertChunk("pHYs");
                        insertedCount++;
                        InsertChunk("tIME");
                        insertedCount++;
                        break;
                    
                    case 1:
                        InsertChunk("tIME");                        insertedCount += 1;
                        break;
                }
            }
            else if (Header[4] == 99 && Header[5] == 77 && Header[6] == 80 && Header[7] == 80)
            {   // cMPP
                // Unlike bKGD, the added chunks go before the cMPP chunk itself.
                switch (insertedCount)
                {
                    case 0:
                        InsertChunk("pHYs");
                        insertedCount++;
                        InsertChunk("tIME");
                        insertedCount++;
                        break;

                    case 1:
                        InsertChunk("tIME");
                        insertedCount++;
                        break;

                }
                CopyChunk();
            }
            else if (Header[4] == 73 && Header[5] == 68 && Header[6] == 65 && Header[7] == 84)
            {   // IDAT
                switch (insertedCount)
                {
                    case 0:
                        InsertChunk("iCCP");
                        insertedCount += 1;
                        InsertChunk("pHYs");
                        insertedCount += 1;
                        CopyChunk();
                        WriteDrawingChunk();
                        insertedCount += 1;
                        break;

                    case 1:
                        InsertChunk("pHYs");
                        insertedCount += 1;
                        CopyChunk();
                        WriteDrawingChunk();
                        insertedCount += 1;
                        break;

                    case 2:
                        CopyChunk();
                        WriteDrawingChunk();
                        insertedCount += 1;
                        break;
                }
            }
            else
            {
                CopyChunk();
            }
            return true;
        }

        /// <summary>
        /// Expects Header to hold the current chunk's length and type; writes those, then reads and
        /// writes the data plus CRC. A negative or oversized length, or one past the end of a
        /// seekable Source, returns after writing the header only.
        /// </summary>
        private void CopyChunk()
        {
            output.Write(Header, 0, Header.Length);

            int dataLength = ReadBigEndianInt();
            if (dataLength < 0 || dataLength > int.MaxValue - 4)
                return;
            if (Source.CanSeek && dataLength + 4L > Source.Length - Source.Position)
                return;

            int len = dataLength + 4;
            byte[] chunkBody = new byte[len];
            for (; len > 0; )
            {
                int read = Source.Read(chunkBody, chunkBody.Length - len, len);
                if (read <= 0)
                    return;

                len -= read;
            }
            output.Write(chunkBody, 0, chunkBody.Length);
        }


        /// <summary>
        /// Writes a complete prebuilt chunk for pHYs or iCCP; any other id returns without writing,
        /// so those calls only advance insertedCount at the call site.
        /// </summary>
        private void InsertChunk(string id)
        {
            byte[] data;

            switch (id)
            {
                case "pHYs":
                    data = new byte[] {
                            0, 0, 0, 14, 103, 73, 70, 120, 78, 69, 84, 83, 67, 65, 80, 69, 50, 46, 48, 1, 0, 0, 36, 78, 152, 80
                        };
                    break;

                case "iCCP":
                    data = new byte[] {
                            0, 0, 0, 4, 103, 73, 70, 103, 2, 0, 0, 14, 209, 61, 225, 193
                        };
                    break;
                 
                default:
                    return;
            }

            output.Write(data, 0, data.Length);
        }


        private void WriteDrawingChunk()
        {
            // The length field counts the 11 signature bytes after the type plus drawingData; for
            // example, 100 bytes gives 111, and 123 bytes on disk. The CRC covers type, signature
            // and data, starting at all ones and inverted at the end.
            uint crc = 0xFFFFFFFFu;

            WriteBigEndian(drawingData.Length + 11, output);
            byte[] data = new byte[] { 109, 115, 79, 71, 77, 83, 79, 70, 70, 73, 67, 69, 57, 46, 48 };
            output.Write(data, 0, data.Length);
            crc = UpdateCrc32(crc, data);

            output.Write(drawingData, 0, drawingData.Length);
            crc = UpdateCrc32(crc, drawingData);


            WriteBigEndian((int)(crc ^ 0xFFFFFFFFu), output);
        }

        /// <summary>
        /// Writes BitConverter's bytes from index 3 down, so on a little-endian host 300 becomes 00
        /// 00 01 2C.
        /// </summary>
        private void WriteBigEndian(int value, System.IO.Stream stream)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            for (int i = 3; i > -1; i--)
                stream.WriteByte(bytes[i]);
        }

        /// <summary>
        /// Bitwise CRC-32 with the reflected polynomial 0xEDB88320, as PNG uses. The caller
        /// supplies the start value and final inversion, so calls chain across buffers.
        /// </summary>
        private static uint UpdateCrc32(uint crc, byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return crc;
        }

    }
}
