// http://www.w3.org/TR/PNG-Chunks.html

namespace OfficeDrawing
{
    /// <summary>
    /// Captures the body of the first msOG chunk for GetChunkData; chunkData stays null if no such
    /// chunk is found or the chunk is cut short.
    /// </summary>
    class MsogChunkReader : Png.PngChunkReader
    {
        private byte[] chunkData;

        public byte[] GetChunkData()
        {
            return chunkData;
        }

        override protected bool ProcessChunk()
        {
            if (Header[4] == 109 && Header[5] == 115 && Header[6] == 79 && Header[7] == 71)
            {   // msOG
                // Header[0..3] give the data length, which counts the signature, so a length under
                // 11 is rejected, as is one past the end of a seekable Source.
                int len = ReadBigEndianInt();
                if (len < 11 || (Source.CanSeek && len > Source.Length - Source.Position))
                {
                    chunkData = null;
                    return false;
                }
                chunkData = new byte[len - 11]; // length includes the 11-byte signature
                SkipBytes(11);

                int total = 0;

                while (total < chunkData.Length) 
                {
                    int read = Source.Read(chunkData, total, chunkData.Length - total);
                    if (read <= 0)
                    {
                        chunkData = null;
                        return false;
                    }
                    total += read;
                }
                // Returning false ends the base loop once the chunk is captured.
                return false;
            }
            else
            {
                SkipChunk();
            }

            return true;
        }
    }
}
