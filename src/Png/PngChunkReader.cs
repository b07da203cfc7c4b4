/*
 * Walks PNG chunks from a stream for subclasses. After checking the standard 8-byte PNG signature,
 * it reads each chunk's length and type into Header and calls ProcessChunk, which must consume the
 * rest of that chunk (data plus 4-byte CRC) and return whether to go on. The walk stops on a short
 * header read or a false return.
 */
using System.IO;

namespace Png
{
    abstract class PngChunkReader
    {
        internal Stream Source;
        internal byte[] Header;
        private int position;

        public PngChunkReader()
        {
            Header = new byte[8];
        }

        public virtual void ReadChunks(Stream source)
        {
            int read;
            Source = source;

            read = 0;
            read = Source.Read(Header, 0, Header.Length);
            if (read < 8)
                return;

            if (Header[0] != 137 || Header[1] != 80 || Header[2] != 78 || Header[3] != 71 || Header[4] != 13 || Header[5] != 10 || Header[6] != 26 || Header[7] != 10)
                return;

            position += 8;

            read = Source.Read(Header, 0, Header.Length);
            while (read >= 8)
            {
                // Counts header, data and CRC: a chunk with 13 data bytes counts 25.
                int len = 8 + ReadBigEndianInt() + 4;


                bool keepReading = ProcessChunk();

                position += len;

                if (keepReading == false)
                    break;


                read = Source.Read(Header, 0, Header.Length);
            }


        }

        /// <summary>
        /// Decodes Header[0..3] big-endian; for example, 00 00 01 02 gives 258.
        /// </summary>
        protected int ReadBigEndianInt()
        {
            int value = 0;
            for (int i = 0; i < 4; i++)
                value += ((Header[i] & 0xff) << (24 - i * 8));
            return value;
        }


        protected abstract bool ProcessChunk();

        protected void SkipChunk()
        {
            int count = ReadBigEndianInt() + 4;
            SkipBytes(count);
        }

        /// <summary>
        /// Moves by seeking from the current position, so Source must be seekable.
        /// </summary>
        protected void SkipBytes(long count)
        {
            while (count > 0)
            {
                long skipped = Source.Seek(count, SeekOrigin.Current);
                
                if (skipped <= 0)
                    return;
             
                count -= skipped;
            }
        }
    }
}
